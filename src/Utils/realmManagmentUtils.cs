/*
 * Reads the REALMMANAGEMENT configuration group through ConfigEngine and turns it into the flags,
 * counts, dates and message texts that decide how long a sign-in can be put off. Each lookup
 * catches its own exceptions and falls back to a default string, so the integer getters fail only
 * when a stored or default value does not parse. The someone-else skip count comes from the native
 * getOIINonAdminSkipCount export and is recorded through Helper. The admin allowance subtracts
 * Helper.noOfDaysUserHasSkipped from the configured total. LogMessage sends each line to the login
 * tracker of a shared, lazily created ProxyToQB and to the trace log.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;

namespace SetUp.Utils
{
    using static ManagedCommon.Utils.Tracing.TraceMessage;
    using static SetUp.Utils.Helper;

    /// <summary>
    /// Everything here is static except the constructor, which replaces the shared m_ProxyToQB each
    /// time an instance is built.
    /// </summary>
    public class realmManagmentUtils
    {
        #region file wide constants

        /// <summary>
        /// Group name passed as the section argument by every wrapper below (the skip flags, the
        /// someone-else day and count getters and getTotalAdminSkipDays).
        /// </summary>
        public static string DCE_CONFIG_GROUP = "REALMMANAGEMENT";

        ///distribution 1- someonelse remind after 7 days
        ///distribution 2- someonelse limit skip count enabled
        ///distribution 3- limit admin skip days enabled
        ///distribution 4- max skipdays of admin 28 days

        /// someOne else remind me after days
        public static string someoneElseLimitedDaysSection = @"SOMEONEELSE_REMINDME_DAYS";
        /// <summary>
        /// Default reminder interval in days, used when the key is missing or empty;
        /// getsomeOneElseLimitedDays parses it with Int32.Parse.
        /// </summary>
        public static string someoneElsLimitedDaysDefValue = "7";

        /// is someone else - max allowed skip days enabled
        public static string someoneElseLimitedSkipEnabledSection = @"SOMEONEELSE_SKIP_ENABLED";
        /// <summary>
        /// Only the exact text "1" means enabled, so this default turns the someone-else limit on
        /// when the key is absent.
        /// </summary>
        public static string someoneElseLimitedSkipStatusDefValue = "1";

        /// someone else max skip count
        public static string maxSomeoneElseSkipCountSection = @"SOMEONEELSE_MAX_SKIPCOUNT";
        /// <summary>
        /// Default maximum number of someone-else skips, returned by getsomeOneElseMaxSkipCount
        /// when nothing is stored.
        /// </summary>
        public static string someoneElseLimitedMaxSkipCount = "4";

        /// is max allowed skip days for admin enabled
        public static string adminLimitedSkipEnabledSection = @"ADMIN_SKIP_ENABLED";
        public static string adminLimitedSkipStatusDefValue = "1";

        /// admin max allowed skip days
        public static string adminLimitedMaxSkipDaysSection = @"ADMIN_MAX_SKIP_DAYS";
        /// <summary>
        /// adminLimitedMaxSkipDays is the lookup default, while defaultAllowedSkipDays is what
        /// getTotalAdminSkipDays keeps when the value found is not a positive integer or the lookup
        /// throws.
        /// </summary>
        public static string adminLimitedMaxSkipDays = "28";
        public const string defaultAllowedSkipDays = "28";

        //this boolean is used to track whether user closed the remindmewindow manually or later by clicking REMINDMELATER
        public static bool bUserClosedManually = true;

        public static bool IsPreROANonAdminSkip = false;
        /// <summary>
        /// PreROAWindow declares its own field with this name, which hides this one inside that
        /// window.
        /// </summary>
        public static string CURRENT_TRACKING_WINDOW = "ESI::FileOpen";
        /// <summary>
        /// Shared by all callers: the constructor sets it and LogMessage creates it on demand if no
        /// instance was ever built.
        /// </summary>
        private static ProxyToQB m_ProxyToQB = null;

        #endregion file wide constants

        /// <summary>
        /// Native export read by getSomeOneElseSkipCount; a missing DLL or entry point throws at
        /// call time, and that method catches it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("FeaturesBridge.DLL")]
        public static extern int getOIINonAdminSkipCount();

        /// <summary>
        /// Each new instance overwrites the shared proxy, so the latest one built is the proxy
        /// LogMessage uses.
        /// </summary>
        public realmManagmentUtils()
        {
            m_ProxyToQB = new ProxyToQB();
        }

        /// <summary>
        /// This method return true or false. Generic API created to read AB distribution  data
        /// </summary>
        /// <param DCE Section="section" Key="key"></param>
        /// <param DefaultValue="defaultValue" if DCE not exist></param>
        /// <returns></returns>
        static public bool isFeatureEnabledinDCE(string section, string key, string defaultValue)
        {
            string value = null;
            try
            {
                // A stored non-empty value decides on its own; the default is only consulted when
                // the lookup returns null or empty. Only the exact text "1" is true, so "true",
                // "yes" or " 1" all read as false.
                value = ManagedConfigEngine.ConfigEngine.Instance.GetValue(section, key);
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.ToLower().CompareTo("1") == 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (defaultValue.ToLower().CompareTo("1") == 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A throwing lookup yields false whatever the default is, unlike
                // getDCEConfigValue, which returns its default in that case.
                ManagedCommon.Utils.Tracing.TraceMessage.Warning("Unable to read status value from DCE. " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// This method return configured value in DCE
        /// </summary>
        /// <param DCE Section="section" Key="key"></param>
        /// <param DefaultValue="defaultValue" if DCE not exist></param>
        /// <returns></returns>
        static public string getDCEConfigValue(string section, string key, string defaultValue)
        {
            string value = null;
            try
            {
                // The stored text is returned as is, without trimming or checking; null, empty or
                // a thrown lookup give back defaultValue, e.g. a missing SOMEONEELSE_REMINDME_DAYS
                // yields "7".
                value = ManagedConfigEngine.ConfigEngine.Instance.GetValue(section, key);
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Warning("Unable to read status value from DCE. " + ex.Message);
            }

            return defaultValue;
        }

        /// <summary>
        /// Same fallback rules as the two-key overload, with an extra key passed through to
        /// GetValue; getTotalAdminSkipDays uses it with Helper.SourceWorkflow as the middle key.
        /// </summary>
        static public string getDCEConfigValue(string section, string key1, string key2, string defaultValue)
        {
            string value = null;
            try
            {
                value = ManagedConfigEngine.ConfigEngine.Instance.GetValue(section, key1, key2);
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Warning("Unable to read status value from DCE. " + ex.Message);
            }
            return defaultValue;
        }

        /// <summary>
        /// Creates the shared proxy on first use if no instance has set it, then sends the message
        /// to the login tracker before writing it to the trace log.
        /// </summary>
        static public void LogMessage(string message)
        {
            if (m_ProxyToQB == null)
            {
                m_ProxyToQB = new ProxyToQB();
            }
            m_ProxyToQB.TrackLoginSync(message);
            ManagedCommon.Utils.Tracing.TraceMessage.Info(message);
        }

        /// <summary>
        /// Returns 0 when the native call throws, so a failed read looks the same as a real count
        /// of zero.
        /// </summary>
        static public int getSomeOneElseSkipCount()
        {
            int getNonAdminSettingsSkipCount = 0;
            try
            {
                getNonAdminSettingsSkipCount = getOIINonAdminSkipCount();
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Error fetching the NonAdmin OII SkipCount -" + ex);
            }
            return getNonAdminSettingsSkipCount;
        }

        /// <summary>
        /// Int32.Parse throws on non-numeric text. A positive count is added to today and formatted
        /// as invariant MM/dd/yyyy, so "7" gives the date a week from today; zero or a negative
        /// count returns an empty string.
        /// </summary>
        static public string getRemindMeDate(string frequencyDays)
        {
            int skipDays = Int32.Parse(frequencyDays);
            string date = "";
            if (skipDays > 0)
            {
                DateTime dt = DateTime.Today;
                dt = dt.AddDays(skipDays);
                date = dt.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
                date = "";
            return date;
        }

        /// <summary>
        /// This method used to record the skip count in backoffice
        /// takes skip count from previous day screen(pre-ROA, RemindMeLater, Max screens)
        /// </summary>
        static public void updatesomeOneElseSkipCount()
        {
            // Nothing is recorded when the someone-else limit is switched off in configuration;
            // with the key absent the limit is on.
            if (realmManagmentUtils.isLimitedSkipEnabledforSomeoneElse())
            {
                string frequency = "1"; //this frequency is needs be sucessful in recording skipcount in BO
                Helper.updateOIISkipCount("", frequency);
            }
        }

        /// <summary>
        /// The day count fills {0}, e.g. 7 gives "...another &lt;Bold&gt; 7 &lt;Bold&gt; days...";
        /// the &lt;Bold&gt; markers stay in the returned string.
        /// </summary>
        static public string returnDisplayMessageforSomeoneElse(int frequencyDays)
        {
            string messageforsomeoneelse = "We'll remind you in another <Bold> {0} <Bold> days to sign in to your\nIntuit account.\n";
            return String.Format(messageforsomeoneelse, frequencyDays.ToString());
        }

        /// <summary>
        /// Returns the SOMEONEELSE_SKIP_ENABLED flag as read by isFeatureEnabledinDCE, which is on
        /// when the key is absent because the default is "1".
        /// </summary>
        static public bool isLimitedSkipEnabledforSomeoneElse()
        {
            bool isMaxSomeOneElseSkipEnabled = false;
            try
            {
                isMaxSomeOneElseSkipEnabled = isFeatureEnabledinDCE(DCE_CONFIG_GROUP, someoneElseLimitedSkipEnabledSection, someoneElseLimitedSkipStatusDefValue);
            }

            catch (Exception e)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Exception in updateMaxCountForNonAdmin: " + e.Message.ToString());
            }
            return isMaxSomeOneElseSkipEnabled;
        }

        /// <summary>
        /// Returns the ADMIN_SKIP_ENABLED flag, also on by default; a stored value other than "1"
        /// turns it off.
        /// </summary>
        static public bool isLimitedSkipEnabledforAdmin()
        {
            bool isLimitedAdminSkipEnabled = false;
            try
            {
                isLimitedAdminSkipEnabled = isFeatureEnabledinDCE(DCE_CONFIG_GROUP, adminLimitedSkipEnabledSection, adminLimitedSkipStatusDefValue);
            }
            catch (Exception e)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Exception in isMaxSkipEnabledAdmin: " + e.Message.ToString());
            }
            return isLimitedAdminSkipEnabled;
        }

        /// <summary>
        /// Int32.Parse throws if the stored text is not an integer; an empty value cannot reach it
        /// because getDCEConfigValue substitutes "7".
        /// </summary>
        public static int getsomeOneElseLimitedDays()
        {
            return Int32.Parse(getDCEConfigValue(DCE_CONFIG_GROUP, someoneElseLimitedDaysSection, someoneElsLimitedDaysDefValue));
        }

        /// <summary>
        /// Same parsing rule as above, with "4" substituted when nothing is stored.
        /// </summary>
        public static int getsomeOneElseMaxSkipCount()
        {
            return Int32.Parse(getDCEConfigValue(DCE_CONFIG_GROUP, maxSomeoneElseSkipCountSection, someoneElseLimitedMaxSkipCount));
        }

        /// <summary>
        /// Total admin days minus days already skipped, e.g. 28 - 10 = 18; the result goes negative
        /// if more days were skipped than allowed, and a skipped count of -1 gives 29.
        /// </summary>
        static public int getAdminRemainingDaysforSkip()
        {
            return Int32.Parse(getTotalAdminSkipDays()) - Helper.noOfDaysUserHasSkipped;
        }

        /// <summary>
        /// {0} takes the reminder interval and {1} the admin days still left.
        /// </summary>
        static public string returnDisplayMessageforAdmin(int skipdays, int remainingSkipDays)
        {
            return string.Format("We'll remind you in another <Bold> {0} <Bold> days to sign in to your\nIntuit account.\n\nNote that you'll have to do this within next <Bold> {1} <Bold> days to\ncontinue accessing your company file.", skipdays, remainingSkipDays.ToString());
        }

        public static string getTotalAdminSkipDays()
        {
            // Starts from the fixed "28" and replaces it only with a value that parses as a
            // positive integer. "0" or "-3" keep 28; text such as "abc" throws in Int32.Parse, is
            // caught and logged, and still returns 28.
            string totalAdminSkipDays = defaultAllowedSkipDays;
            try
            {
                //get the total allowed skip days for admin
                string allowedAdminSkipDaysDCE = getDCEConfigValue(DCE_CONFIG_GROUP, Helper.SourceWorkflow, adminLimitedMaxSkipDaysSection, adminLimitedMaxSkipDays);
                if (!string.IsNullOrEmpty(allowedAdminSkipDaysDCE) && Int32.Parse(allowedAdminSkipDaysDCE) > 0)
                {
                    totalAdminSkipDays = allowedAdminSkipDaysDCE;
                }
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("GetListRemindMeToLogin () is throwing exception because wrong data in DCE" + ex.ToString());
            }
            return totalAdminSkipDays;
        }
    }
}
