using System;
using ManagedConfigEngine;
using ManagedCommon.QBEnvironment;

namespace SetUp.Utils
{
    /// <summary>
    /// To serve configurations and URLs on request
    /// </summary>
    public class ServiceConfigHelper : IServiceConfigHelper
    {
        private const string CRM_EBPI_KEY = "CRM_EBPI_URL";
        private const string CRM_APPCONNECT_ASSET_KEY = "CRM_APPCONNECT_ASSET_URL";
        private const string CRM_APPCONNECT_REGISTER_KEY = "CRM_APPCONNECT_REGISTER_URL";

        private const string EBPI_PROD_URL = "https://entitlement.platform.example/v1";

        private const string APPCONNECT_GETASSETID_PROD_URL = "https://api.appconnect.example/appconnect/connector/qbdt-zentavia/api/get-ByAssetId.json?asset_Id={0}&appId=YOUR_APP_ID";

        private const string APPCONNECT_REGISTERASSETID_PROD_URL = "https://api.appconnect.example/appconnect/connector/qbdt-zentavia/api/register.json?accountNumber={0}&assetId={1}&companyFileId={2}&companyName={3}&crm={4}&appId=YOUR_APP_ID";

        public ServiceConfigHelper() : base()
        {
            
        }

        /// <summary>
        /// Method to fetch applicable CF URL for EBPI.
        /// </summary>
        /// <returns></returns>
        public string getEBPiURL()
        {
            // A null or empty value from config falls back to the production URL.
            return getUrlInternal(CRM_EBPI_KEY) ?? EBPI_PROD_URL;
        }

        
        /// <summary>
        /// Method to fetch applicable CF URL for AppConnect GetAsset API.
        /// </summary>
        /// <returns></returns>
        public string getAppConnectAssetURL()
        {
            return getUrlInternal(CRM_APPCONNECT_ASSET_KEY) ?? APPCONNECT_GETASSETID_PROD_URL;
        }

        /// <summary>
        /// Method to fetch applicable CF URL for AppConnect RegisterAsset API.
        /// </summary>
        /// <returns></returns>
        public string getAppConnectRegisterURL()
        {
            return getUrlInternal(CRM_APPCONNECT_REGISTER_KEY) ?? APPCONNECT_REGISTERASSETID_PROD_URL;
        }


        /// <summary>
        /// Method to fetch applicable CF URL based on key
        /// </summary>
        /// <returns></returns>
        public string getUrlInternal(string key)
        {
            string returnUrl = null;
            try
            {
                // The environment's base URL takes precedence, then the "CRM" config section,
                // then, via the callers, the built-in URL. An empty value or any exception yields
                // null, which selects the built-in default.
                QBEnvironment environment = QBEnvironment.CreateQBEnvironment();
                if (environment != null)
                {
                    returnUrl = environment.ReadBaseURLForKey(key);
                }
                if (string.IsNullOrEmpty(returnUrl))
                {
                    returnUrl = ManagedConfigEngine.ConfigEngine.Instance.GetValue("CRM", key);
                }
            }
            catch (Exception)
            {
                returnUrl = null;
            }
            return string.IsNullOrEmpty(returnUrl) ? null : returnUrl;
        }

        public int getTimeoutInMilliseconds()
        {
            int timeoutInMilliSeconds = 5000;

            try
            {
                string timeOutVal = ManagedConfigEngine.ConfigEngine.Instance.GetValue("CRM", "TimeOut"); 

                if (!string.IsNullOrEmpty(timeOutVal))
                {
                    // A malformed value such as "5s" keeps the 5000 ms default.
                    if (!int.TryParse(timeOutVal, out timeoutInMilliSeconds))
                    {
                        timeoutInMilliSeconds = 5000;
                    }
                }
            }

            catch (Exception)
            {
                timeoutInMilliSeconds = 5000;
            }

            return timeoutInMilliSeconds;
        }
    }
}
