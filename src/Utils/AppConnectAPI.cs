/*
 * Calls two AppConnect GET endpoints: one registers an asset for a chosen CRM and one fetches the
 * details of an asset. Each method checks its inputs, fills a URL template from
 * ServiceConfigHelper, and sends the request through CRMNetworkCommands.SendRequest with OAuth
 * headers. It then deserializes the JSON body into the out model. Progress is logged as Initiated,
 * Succeeded or Failed CRM events built from the shared constants. Exceptions are traced and
 * swallowed, so callers see only the bool result and a possibly null out value.
 */
using System;
using ManagedCommon.Utils.Tracing;
using System.Web.Script.Serialization;
using System.Net;
using SetUp.ViewModel;

namespace SetUp.Utils
{
    /// <summary>
    /// To interact with AppConnect ZentaVia services
    /// </summary>
    class AppConnectAPI
    {
        #region Class constants

        /// <summary>
        /// Prefixes for the CRM event names; a suffix of " Initiated", " Succeeded" or " Failed" is
        /// added at each stage.
        /// </summary>
        private const string kRegisterAPI = "RegisterAsset AppConnect API call";
        private const string kAssetAPI = "GetAsset AppConnect API call";
        #endregion Class constants

        /// <summary>
        /// Generic method to be used for calling AppConnect API for Registering assets in CRMs of user choice (like Salesforce, Zoho etc).
        /// </summary>
        /// <param name="assetId"></param>
        /// <param name="accountNumber"></param>
        /// <param name="companyFileId"></param>
        /// <param name="companyName"></param>
        /// <param name="crm"></param>
        /// <returns></returns>
        public static bool registerCRM(string assetId, string accountNumber, string companyFileId, string companyName, string crm, out ZentaViaCRMRegister deserializeCRMRegister)
        {
            bool result = false;
            deserializeCRMRegister = null;

            // If any of the five inputs is null or empty, the method logs one Failed event and
            // returns false with a null out value, and no request is made.
            if (string.IsNullOrEmpty(assetId) || string.IsNullOrEmpty(accountNumber) || string.IsNullOrEmpty(companyFileId) || string.IsNullOrEmpty(companyName) || string.IsNullOrEmpty(crm))
            {
                CRMAddOnIntegrationHelper.LogCRMEvent(kRegisterAPI + " Failed", "CRM");

                return result;
            }

            ServiceConfigHelper servConfigHelper = new ServiceConfigHelper();
            string url = servConfigHelper.getAppConnectRegisterURL();
            // The template fills {0} account number, {1} asset id, {2} company file id, {3}
            // company name and {4} crm. Only the company name is escaped, so "A & B" becomes
            // "A%20%26%20B" and cannot break the query string.
            url = string.Format(url, accountNumber, assetId, companyFileId, Uri.EscapeDataString(companyName), crm);

            string response = string.Empty;
            try
            {
                CRMAddOnIntegrationHelper.LogCRMEvent(kRegisterAPI + " Initiated", "CRM");
                // With the OAuth flow on, SendRequest throws InvalidOperationException when no
                // credentials are available; the general catch below traces it and the method
                // returns false.
                HttpStatusCode ret = CRMNetworkCommands.SendRequest(url, null, "GET", "application/json", servConfigHelper.getTimeoutInMilliseconds(), out response, true, "");
                // These status branches only write trace messages. The returned result depends on
                // whether the deserialization below completes without throwing.
                if (ret == HttpStatusCode.BadRequest) //Asset already exists
                {
                    TraceMessage.Error("Register Asset failed as the provided asset already exists");
                }
                else if (ret == HttpStatusCode.Unauthorized) //User does not have OAuth credentials
                {
                    TraceMessage.Error("Register Asset failed as user did not have valid OAuth2 token");
                }
                else if (ret == HttpStatusCode.Created || ret == HttpStatusCode.OK)  // Indicates fresh registration or already registered asset
                {
                    TraceMessage.Info("Asset succesfully registered");
                }
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                deserializeCRMRegister = serializer.Deserialize<ZentaViaCRMRegister>(response);
                // This line is reached only when neither SendRequest nor Deserialize has thrown.
                result = true;
                CRMAddOnIntegrationHelper.LogCRMEvent(kRegisterAPI + " Succeeded", "CRM");
            }
            catch (WebException webEx)
            {
                if (webEx != null)
                {
                    TraceMessage.Error("WebException thrown by AppConnectAPI.SendRequest." + "Details : " + webEx.ToString());
                }
                else
                {
                    TraceMessage.Error("WebException thrown by AppConnectAPI.SendRequest.");
                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                {
                    TraceMessage.Error("Exception thrown by AppConnectAPI.SendRequest." + "Details : " + ex.ToString());
                }
                else
                {
                    TraceMessage.Error("Exception thrown by AppConnectAPI.SendRequest.");
                }
            }
            // Both catch paths leave result false, so a single Failed event covers every
            // exception.
            if (!result)
            {
                CRMAddOnIntegrationHelper.LogCRMEvent(kRegisterAPI + " Failed", "CRM");
            }
            return result;
        }

        /// <summary>
        /// Generic method to be called by client for processing AppConnect API to fetch asset details.
        /// </summary>
        /// <param name="assetId"></param>
        /// <param name="deserializeCRMGetAsset"></param>
        /// <returns></returns>
        public static bool getAssetDetails(string assetId, out ZentaViaCRMAsset deserializeCRMGetAsset)
        {
            deserializeCRMGetAsset = null;
            bool result = false;

            // Unlike registerCRM, an empty id here produces only a trace message and no CRM event.
            if (String.IsNullOrEmpty(assetId))
            {
                TraceMessage.Error("GetAssetDetails : Asset Id is null");
                return result;
            }

            ServiceConfigHelper servConfigHelper = new ServiceConfigHelper();
            string url = servConfigHelper.getAppConnectAssetURL();
            // The asset id fills {0} without escaping.
            url = string.Format(url, assetId);
            string response = string.Empty;
            try
            {
                CRMAddOnIntegrationHelper.LogCRMEvent(kAssetAPI + " Initiated", "CRM");
                HttpStatusCode ret = CRMNetworkCommands.SendRequest(url, null, "GET", "application/json", servConfigHelper.getTimeoutInMilliseconds(), out response, true, "");
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // Deserialization runs before the status check, so the out value can be filled
                // even when the method returns false, for example from an error body returned with
                // a 404.
                deserializeCRMGetAsset = serializer.Deserialize<ZentaViaCRMAsset>(response);
                // Both OK and BadRequest count as success. Any other status, such as
                // RequestTimeout or ServiceUnavailable from SendCommand, leads to the Failed
                // event.
                if (HttpStatusCode.OK == ret || HttpStatusCode.BadRequest == ret)
                {
                    result = true;
                    CRMAddOnIntegrationHelper.LogCRMEvent(kAssetAPI + " Succeeded", "CRM");
                }
            }
            catch (WebException webEx)
            {
                result = false;

                if (webEx != null)
                {
                    TraceMessage.Error("WebException thrown by AppConnectAPI.SendRequest." + "Details : " + webEx.ToString());
                }
                else
                {
                    TraceMessage.Error("WebException thrown by AppConnectAPI.SendRequest.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                if (ex != null)
                {
                    TraceMessage.Error("Exception thrown by AppConnectAPI.SendRequest." + "Details : " + ex.ToString());
                }
                else
                {
                    TraceMessage.Error("Exception thrown by AppConnectAPI.SendRequest.");
                }
            }
            if (!result)
            {
                CRMAddOnIntegrationHelper.LogCRMEvent(kAssetAPI + " Failed", "CRM");
            }
            return result;
        }
    }
}
