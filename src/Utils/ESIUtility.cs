using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IUSIntegrator;
using ManagedCommon.Utils.Tracing;
using Newtonsoft.Json;

namespace SetUp.Utils
{
    /// <summary>
    /// Helpers of the company set-up interview: the [Description] texts of its enums, the e-mail
    /// check, help and privacy links, and the company record sent to the cloud.
    /// </summary>
    public static class ESIUtility
    {
        public const string URL_IPPLOGIN_PRIVACY = "https://security.example/privacy";

        /// <summary>
        /// Settings key (section CompanyfileCreate) of the service the company record is sent to.
        /// When it is not set, nothing is sent.
        /// </summary>
        private const string REALM_UPDATE_URL_KEY = "RealmUpdateUrl";

        private static readonly Regex mailAddressEx = new Regex(
            @"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}$");

        /// <summary>
        /// The [Description] text of each member (its name when it has none), in declaration
        /// order; SortCompanyType picks the company types by position in this list.
        /// </summary>
        public static string[] EnumToList(Type enumType)
        {
            List<string> names = new List<string>();
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                names.Add(GetDescription(field));
            }
            return names.ToArray();
        }

        /// <summary>
        /// The member of enumType whose [Description] text (or name) is value, boxed as that enum,
        /// so callers can cast it or pass it to Convert.ToInt32. Throws ArgumentException when no
        /// member matches.
        /// </summary>
        public static object enumValueOf(string value, Type enumType)
        {
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (GetDescription(field) == value)
                {
                    return field.GetValue(null);
                }
            }
            return Enum.Parse(enumType, value);
        }

        private static string GetDescription(FieldInfo field)
        {
            DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description != null ? description.Description : field.Name;
        }

        public static bool IsMailAddressValid(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }
            return mailAddressEx.IsMatch(email.Trim());
        }

        /// <summary>
        /// Decodes UTF-8 bytes, such as an XmlTextWriter's output, leaving out the byte order mark
        /// the writer puts in front.
        /// </summary>
        public static string UTF8ByteArrayToString(byte[] bytes)
        {
            UTF8Encoding encoding = new UTF8Encoding(true);
            byte[] preamble = encoding.GetPreamble();
            int start = 0;
            if (bytes.Length >= preamble.Length &&
                bytes[0] == preamble[0] && bytes[1] == preamble[1] && bytes[2] == preamble[2])
            {
                start = preamble.Length;
            }
            return encoding.GetString(bytes, start, bytes.Length - start);
        }

        /// <summary>
        /// The host command that shows the help topic hapKey; callers run it with ExecQBCommand.
        /// </summary>
        public static string GetQBHAPId(string hapKey)
        {
            return "qbw:qbhelp?action=show&hapid=" + hapKey + "&scope=topic&mode=default";
        }

        /// <summary>
        /// Opens url in the default browser; a failure is only traced.
        /// </summary>
        public static void HandleRequestUriNavigate(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url));
            }
            catch (Exception ex)
            {
                TraceMessage.Error("ESIUtility::HandleRequestUriNavigate failed for " + url + " - " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the company record as JSON to the cloud service named in the settings, on a
        /// background task, with the signed-in user's authorization: POST for a new company, PUT
        /// when isUpdate. onCompleted (may be null) gets whether the service accepted it. Failures
        /// are only traced.
        /// </summary>
        public static void UpdateCompanyDataToCloudAsync(bool isUpdate, IRealm realm, Action<bool> onCompleted, string eventName)
        {
            string url = ManagedConfigEngine.ConfigEngine.Instance.GetValue(Constants.COMPANYFILECREATE, REALM_UPDATE_URL_KEY);
            if (string.IsNullOrEmpty(url))
            {
                TraceMessage.Info("ESIUtility::UpdateCompanyDataToCloudAsync - no realm update service configured, " + eventName + " not sent");
                if (onCompleted != null)
                {
                    onCompleted(false);
                }
                return;
            }
            string payload = JsonConvert.SerializeObject(realm);
            string realmId = realm.realmId;
            Task.Run(() =>
            {
                bool sent = false;
                try
                {
                    string response;
                    HttpStatusCode status = NetworkCommands.SendRequest(url, payload, isUpdate ? "PUT" : "POST",
                        "application/json", 30000, out response, "", realmId);
                    sent = (int)status >= 200 && (int)status < 300;
                    TraceMessage.Info("ESIUtility::UpdateCompanyDataToCloudAsync - " + eventName + " returned " + status);
                }
                catch (Exception ex)
                {
                    TraceMessage.Error("ESIUtility::UpdateCompanyDataToCloudAsync - " + eventName + " failed: " + ex.Message);
                }
                if (onCompleted != null)
                {
                    onCompleted(sent);
                }
            });
        }

        /// <summary>
        /// True once the host has written a realm into the company file.
        /// </summary>
        public static bool checkIfRealmisWrittenSuccessfully()
        {
            try
            {
                return !string.IsNullOrEmpty(FEATURESBRIDGE.GetRealmId());
            }
            catch (Exception ex)
            {
                TraceMessage.Error("ESIUtility::checkIfRealmisWrittenSuccessfully - " + ex.Message);
            }
            return false;
        }
    }
}
