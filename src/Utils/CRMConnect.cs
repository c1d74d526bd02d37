using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Web.Script.Serialization;
using ManagedCommon.Utils.Tracing;
using SetUp.ViewModel;

namespace SetUp.Utils
{
    /// <summary>
    /// Class to implement any services requested by CRM partners (like Salesforce, Zoho etc) using EBPI APIs
    /// </summary>
    class CRMConnect
    {
        #region Class constants

        /// <summary>
        /// Relative path appended to the configured EBPI base URL; {0} is the license with its
        /// dashes removed.
        /// </summary>
        private const string kEntitlements = "licensemgmt/license/{0}";
        private const string kEntitlementOfferings = "entitledofferings?licenseId={0}&entitlementId={1}";
        /// <summary>
        /// Entitlement name that marks the CRM offering; it is compared with Entitlement.name by
        /// exact ordinal match.
        /// </summary>
        private const string CRM_OFFERING_ID = "1400145";
        #endregion
        #region Properties
        /// <summary>
        /// To save entitlements for class internal usage
        /// </summary>
        private static Entitlements entitlementsObj;

        /// <summary>
        /// To save entitled offerings for class internal usage
        /// </summary>
        private static EntitledOfferings entitledOfferingsObj;
        #endregion
        #region Public Methods
        /// <summary>
        /// Obtains CRM EOC in a deserialized response obtained from EBPI query
        /// </summary>
        /// <returns>Success: string indicating CRM EOC, Failure: Blank string</returns>
        public static string getCRMEOC()
        {
            string result = string.Empty;

            if (entitlementsObj != null)
            {
                // With no enabled entitlement of the CRM name the result stays blank. A null
                // licenses, entitlements, name or state throws. Callers reach this inside try blocks
                // that log and swallow those exceptions.
                result = entitlementsObj.licenses.SelectMany(lic => lic.entitlements).Where(entitlement => entitlement.name.Equals(CRM_OFFERING_ID) && (entitlement.state.Equals("Enabled"))).Select(e => e.eoc).FirstOrDefault() ?? string.Empty;
            }

            return result;
        }
        /// <summary>
        /// Obtains Customer Account Number in a deserialized response obtained from EBPI query
        /// </summary>
        /// <returns>Success : String indicating customer account number associated with the license key with which Asset ID is being fetched.
        /// Failure: Empty string
        /// </returns>
        public static string getCAN()
        {
            string CAN = string.Empty;

            if (entitlementsObj != null)
            {
                // Takes the account id of the first license only; throws on an empty licenses
                // array.
                CAN = entitlementsObj.licenses.Select(cust => cust.customer).Select(accId => accId.accountId).First();
            }

            return CAN;
        }
        /// <summary>
        /// Obtains Asset ID in a deserialized response obtained from EBPI query
        /// </summary>
        /// <returns>Success: String indicating Asset ID, Failure: Blank string</returns>
        public static string getCRMAssetId()
        {
            string assetID = string.Empty;

            if (entitledOfferingsObj != null)
            {
                // Takes the first offering's id; throws on an empty array, and that exception is
                // caught inside the GetAssetID overload.
                assetID = entitledOfferingsObj.entitledOfferings.Select(offering => offering.entitledOfferingId).First();
            }
            return assetID;
        }
        /// <summary>
        /// Generic method to be used for creating request for obtaining Asset ID corresponding to license key.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="assetId"></param>
        /// <returns></returns>
        public static bool GetAssetID(string license, out string assetId)
        {
            assetId = string.Empty;
            bool result = false;

            if (string.IsNullOrEmpty(license))
            {
                return false;
            }

            // Dashes are removed so that "ABCD-1234" and "ABCD1234" map to the same URL and the
            // same ini section.
            license = license.Replace("-", string.Empty);

            ServiceConfigHelper servConfigHelper = new ServiceConfigHelper();
            string url = servConfigHelper.getEBPiURL() + "/" + kEntitlements;
            url = string.Format(url, license);
            string response = string.Empty;
            try
            {
                CRMAddOnIntegrationHelper.LogCRMEvent("GetAsset EBPi call Initiated", "CRM");
                HttpStatusCode ret = CRMNetworkCommands.SendRequest(url, null, "GET", "application/json", servConfigHelper.getTimeoutInMilliseconds(), out response, true, "");
                if (HttpStatusCode.OK == ret)
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    entitlementsObj = serializer.Deserialize<Entitlements>(response);
                    string crmEOC = getCRMEOC();
                    if (!string.IsNullOrEmpty(crmEOC))
                    {
                        // An empty asset id is still reported as success when the license has no
                        // enabled CRM entitlement, or when the offerings call fails.
                        assetId = GetAssetID(license, crmEOC);
                    }
                    // True only on HTTP 200 with parseable entitlements; callers should check
                    // assetId for emptiness separately.
                    result = true;
                    CRMAddOnIntegrationHelper.LogCRMEvent("GetAsset EBPi call Succeeded", "CRM");
                }
            }
            catch (WebException webEx)
            {
                if (webEx != null)
                {
                    TraceMessage.Error("WebException thrown by CRMConnect.SendRequest." + "Details : " + webEx.ToString());
                }
                else
                {
                    TraceMessage.Error("WebException thrown by CRMConnect.SendRequest.");
                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                {
                    TraceMessage.Error("Exception thrown by CRMConnect.SendRequest." + "Details : " + ex.ToString());
                }
                else
                {
                    TraceMessage.Error("Exception thrown by CRMConnect.SendRequest.");
                }
            }
            if (!result)
            {
                CRMAddOnIntegrationHelper.LogCRMEvent("GetAsset EBPi call Failed", "CRM");
            }
            return result;
        }

        /// <summary>
        /// method overload to obtain AssetId based on license and CRM_EOC
        /// </summary>
        /// <param name="license"></param>
        /// <param name="crmEOC"></param>
        /// <returns></returns>
        public static string GetAssetID(string license, string crmEOC)
        {
            ServiceConfigHelper servConfigHelper = new ServiceConfigHelper();
            string url = servConfigHelper.getEBPiURL() + "/" + kEntitlementOfferings;
            url = string.Format(url, license, crmEOC);
            string response = string.Empty;
            string assetId = string.Empty;
            try
            {
                HttpStatusCode ret = CRMNetworkCommands.SendRequest(url, null, "GET", "application/json", servConfigHelper.getTimeoutInMilliseconds(), out response, true, "");
                if (HttpStatusCode.OK != ret)
                {
                    TraceMessage.Error("Failed to send Get request.Error : " + ret.ToString());
                }

                else
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    entitledOfferingsObj = serializer.Deserialize<EntitledOfferings>(response);
                    assetId = getCRMAssetId();

                }
            }
            catch (WebException webEx)
            {
                if (webEx != null)
                {
                    TraceMessage.Error("WebException thrown by CRMConnect.SendRequest." + "Details : " + webEx.ToString());
                }
                else
                {
                    TraceMessage.Error("WebException thrown by CRMConnect.SendRequest.");
                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                {
                    TraceMessage.Error("Exception thrown by CRMConnect.SendRequest." + "Details : " + ex.ToString());
                }
                else
                {
                    TraceMessage.Error("Exception thrown by CRMConnect.SendRequest.");
                }

            }
            return assetId;
        }

        /// <summary>
        /// Generic method to be used for writing Asset ID for a license key to qbw.ini for later usage.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="assetID"></param>
        /// <returns></returns>
        public static bool WriteAssetIDInIni(string license, string assetID)
        {

            // Must strip dashes the same way ReadAssetIdFromINI does, or the two would use
            // different sections. A null license throws here.
            license = license.Replace("-", string.Empty);
            string path = FEATURESBRIDGE.GetQBDataFolder();
            path += "qbw.ini";
            // The Win32 write returns nonzero on success. The section name is "EntitlementState_"
            // plus the license, and the key is CRM_EOID.
            return FEATURESBRIDGE.WritePrivateProfileString(string.Format(sectionKey, license), paramKey, assetID, path) != 0;
        }
        /// <summary>
        /// Generic method to be used for reading saved Asset ID from qbw.ini
        /// </summary>
        /// <param name="license"></param>
        /// <param name="resultValue"></param>
        /// <returns></returns>
        public static int ReadAssetIdFromINI(string license, out string resultValue)
        {
            license = license.Replace("-", string.Empty);
            int result = 0;
            resultValue = "";
            // The buffer size must equal the size argument passed below; longer values are
            // truncated.
            StringBuilder temp = new StringBuilder(16000);
            string path = FEATURESBRIDGE.GetQBDataFolder();
            path += "qbw.ini";
            try
            {
                result = FEATURESBRIDGE.GetPrivateProfileString(string.Format(sectionKey, license), paramKey, "", temp, 16000, path);
                // The return value is the number of characters copied; 0 means missing or empty,
                // in which case resultValue stays "".
                if (result > 0)
                {
                    resultValue = temp.ToString();
                }
            }
            catch (Exception)
            {
                resultValue = "";
            }
            return result;

        }
        #endregion Public Methods

        #region Class Private Constants

        private const string kAssetEBPi = "GetAsset EBPi call";
        /// <summary>
        /// Section name shared by the write and read methods; {0} is the license without dashes.
        /// </summary>
        private const string sectionKey = "EntitlementState_{0}";
        private const string paramKey = "CRM_EOID";

        #endregion Class Private Constants
    }
    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : entitlements
    /// </summary>
    public class Entitlements
    {
        public int pageNumber { get; set; }
        public int maxEntitlementsDisplayPerLicense { get; set; }
        public License[] licenses { get; set; }
    }
    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : license
    /// </summary>
    public class License
    {
        public string licenseNumber { get; set; }
        public string registrationDate { get; set; }
        public string createdDate { get; set; }
        public bool siteLicense { get; set; }
        public string type { get; set; }
        public int totalNumberOfEntitlement { get; set; }
        public Customer customer { get; set; }
        public Entitlement[] entitlements { get; set; }
    }
    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : customer
    /// </summary>
    public class Customer
    {
        public string accountId { get; set; }
        public string contactId { get; set; }
        public string scheme { get; set; }
    }
    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : entitlement
    /// </summary>
    public class Entitlement
    {
        public string eoc { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string state { get; set; }
        public string createdDate { get; set; }
        public string lastChangedDate { get; set; }
        public int graceUnit { get; set; }
        public int purchasedUnit { get; set; }
        public int activatedUnits { get; set; }
    }
}
