/*
 * Static helpers for the setup screens. They check a new account name against an XML list and the
 * view model's accounts, check connectivity and sign-in, fetch a bearer token, find a free
 * loopback port, and keep a key-value store in the "Ecommerce" preference group. Each store write
 * reads the whole dictionary through DBPreferenceHelper, merges in the changes, stamps the
 * last-update time and writes everything back. The token and storage helpers trace exceptions
 * instead of throwing, so callers see null, empty strings or a silent no-op on failure.
 */
using ManagedCommon.Utils.Tracing;
using Newtonsoft.Json.Linq;
using ROAHelper.Model;
using ROAHelper.Utils;
using SetUp.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;

namespace SetUp.Utils
{
    class Utility
    {
        #region Public Members
        /// <summary>
        /// Returns false on a match that ignores case under the current culture, either against the
        /// first column of a QBAccountName row or against a non-null AccntName in the view model's
        /// Accounts. For example, "cash" is rejected when "Cash" exists. An empty name returns true
        /// without any lookup.
        /// </summary>
        public static bool IsValidAccntName(string acctName)
        {
            if (acctName != "")
            {
                var strAccntNameXML = SetUpTasksWPFViewModel.Instance.accntNameXML;

                DataSet accntDataSet = new DataSet();
                XmlReader xmlReaderAcc = XmlReader.Create(new StringReader(strAccntNameXML));
                // Auto infers the schema from the XML. There is no try here, so a parse error from
                // malformed XML reaches the caller.
                accntDataSet.ReadXml(xmlReaderAcc, XmlReadMode.Auto);

                // When the XML has no such table, only the Accounts list is checked.
                System.Data.DataTable accntDataTable = accntDataSet.Tables["QBAccountName"];

                if (accntDataTable != null)
                {
                    for (int i = 0; i < accntDataTable.Rows.Count; i++)
                    {
                        if (string.Equals(accntDataTable.Rows[i][0].ToString(), acctName,
                                          StringComparison.CurrentCultureIgnoreCase))
                        {
                            return false;
                        }
                    }
                }

                // Runs whenever the XML check found no match, so both sources must be free of the
                // name.
                foreach (var acc in SetUpTasksWPFViewModel.Instance.Accounts)
                {
                    var name = acc.AccntName;

                    if (name != null && string.Equals(name, acctName,
                                          StringComparison.CurrentCultureIgnoreCase))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Check whether internet connection is available
        /// </summary>
        public static bool IsInternetConnectionAvailable()
        {
            int lpdwFlags;
            // Only the boolean result is used; the connection flags written to lpdwFlags are
            // discarded.
            return NativeExternMethods.InternetGetConnectedState(out lpdwFlags, 0);
        }

        public static bool IsOIISignedIn(string signedInUser)
        {
            var authProperties = new IUSOptions(signedInUser, false, null);
            // Counts the user as signed in whenever IUSHelper can build a header for them.
            return IUSHelper.GetOAuth2Header(authProperties) != null;
        }
        public static string getCompanyFileName()
        {
            return NativeExternMethods.GetCompanyName();
        }

        public static string PopulateBearerToken(string signedInUser)
        {
            string token = string.Empty;
            try
            {
                var authProperties = new IUSOptions(signedInUser, false, null);
                WebHeaderCollection oAuth2Header = IUSHelper.GetOAuth2Header(authProperties);

                if (oAuth2Header != null)
                {
                    // GetValues returns null when the header is absent; ElementAt then throws, and
                    // the catch leaves token empty.
                    token = oAuth2Header.GetValues("Authorization").ElementAt(0);
                }
                else
                {
                    TraceMessage.Error("Ecommerce::Utility::PopulateBearerToken: Bearer Token is null");
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Ecommerce::Utility::PopulateBearerToken Exception: " + ex.ToString());
            }

            // Empty when no header was built or when an exception was traced.
            return token;
        }

        /// <summary>
        /// Find an available port on the loopback address
        /// </summary>
        public static int GetRandomUnusedPort()
        {
            // Port 0 lets the OS pick any free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);

            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping releases the port, so the returned number is not reserved for the caller.
            listener.Stop();

            return port;
        }

        public static void writeToStorageEcom(Dictionary<string, string> inpObj)
        {
            if (inpObj != null)
            {
                try
                {
                    // Writes into the caller's own dictionary, using local time with a 12-hour
                    // clock and an AM/PM marker.
                    inpObj[CF_PREF_KEY_ROW_LAST_UPDATE_DATE] = DateTime.Now.ToString("MM/dd/yyyy h:mm:ss tt");

                    // A null result from the read makes the indexer below throw; the catch traces
                    // it and nothing is written.
                    var dict = readFromStorageEcom();

                    foreach (var item in inpObj)
                    {
                        // Incoming keys overwrite stored ones, and stored keys missing from inpObj
                        // are kept, so nothing is ever deleted.
                        dict[item.Key] = item.Value;
                    }
                    if (!DBPreferenceHelper.WritePreferencesToCF(dict, ECOMMERCE))
                    {
                        TraceMessage.Error("Utility::writeToStorageEcom method failed.");
                    }
                }
                catch (Exception e)
                {
                    if (e != null)
                    {
                        TraceMessage.Error("Utility::writeToStorageEcom threw an exception" + e.ToString());
                    }
                }
            }
        }


        /// <summary>
        /// Returns whatever ReadPreferencesFromCF puts in the out parameter; that method's own
        /// return value is ignored.
        /// </summary>
        private static Dictionary<string, string> readFromStorageEcom()
        {
            Dictionary<string, string> preferences;

            DBPreferenceHelper.ReadPreferencesFromCF(out preferences, ECOMMERCE);
            return preferences;
        }

        /// <summary>
        /// Both branches end in writeToStorageEcom, which reads the store again and merges. A null
        /// read writes nothing.
        /// </summary>
        public static void setValueByKeyToStorageEcom(string key, string value)
        {
            TraceMessage.Info($"Utility:: writing Key-{key} to storage");
            try
            {
                var dictEcomObj = readFromStorageEcom();
                if (dictEcomObj != null)
                {
                    if (dictEcomObj.ContainsKey(key))
                    {
                        TraceMessage.Info($"Utility::Writing value for key {key} to storage");
                        dictEcomObj[key] = value;
                        // Passes the whole stored dictionary, so every entry is written back along
                        // with a fresh timestamp.
                        writeToStorageEcom(dictEcomObj);
                    }
                    else
                    {
                        TraceMessage.Info($"Utility::No existing etries found. Now writing value for key {key} to storage");
                        // Only this one entry, plus the timestamp, is merged into the stored
                        // values.
                        writeToStorageEcom(new Dictionary<string, string>()
                        {
                            {key, value}
                        });
                    }                   
                }
            }
            catch (Exception e)
            {
                if (e != null)
                {
                    TraceMessage.Error("Utility::getValueByKeyFromStorage threw an exception" + e.ToString());
                }
            }
        }

        /// <summary>
        /// Returns null when the store is null, when the key is absent (traced as an error) or when
        /// an exception occurs.
        /// </summary>
        public static string getValueByKeyFromStorageEcom(string key)
        {
            TraceMessage.Info($"Utility::reading Key-{key} from storage");
            try
            {
                var dictEcomObj = readFromStorageEcom();
                if (dictEcomObj != null && dictEcomObj.ContainsKey(key))
                {
                    string readValue = dictEcomObj[key];
                    TraceMessage.Info($"Utility::Fetched value for key {key} from storage");
                    return readValue;
                }
                else
                {
                    TraceMessage.Error("Utility::Key-Value collection from storage is empty");
                    return null;
                }
            }
            catch (Exception e)
            {
                if (e != null)
                {
                    TraceMessage.Error("Utility::getValueByKeyFromStorageEcom threw an exception" + e.ToString());
                }
            }
            return null;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Key that writeToStorageEcom stamps on every write.
        /// </summary>
        private static string CF_PREF_KEY_ROW_LAST_UPDATE_DATE = "ROW_LAST_UPDATED_DATE";
        #endregion

        #region Constants

        /// <summary>
        /// These are writable static fields, not const, so any code can reassign them at run time.
        /// </summary>
        public static string CF_PREF_KEY_PAUTHTOKEN             = "CF_PREF_KEY_PAUTHTOKEN";
        public static string CF_PREF_KEY_ECOM_SUBSCRIBER_ID     = "CF_PREF_KEY_ECOM_SUBSCRIBER_ID";
        public static string CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS = "CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS";
        public static string ECOMMERCE_DCE_KEY                  = "ECommerce";
        public static string APIS_DCE_KEY                       = "APIs";
        public static string SUBSCRIPTION_STATUS_ACTIVE         = "Active";
        /// <summary>
        /// Preference group name passed to every DBPreferenceHelper read and write above.
        /// </summary>
        public static string ECOMMERCE                          = "Ecommerce";
        #endregion
    }
}
