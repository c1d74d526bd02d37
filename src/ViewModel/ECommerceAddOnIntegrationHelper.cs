using System;
using System.Net;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Forms;

using SetUp;
using SetUp.Utils;
using SetUp.Windows;
using SetUp.QIM;

using SetUp.Windows.ECommerce;
using SetUp.ViewModel;

using ManagedCommon.Utils.Tracing;


using ROAHelper;

using LeftNavigationPane.MyApplications.Model;

using PAuthHelper.Utils;


using ManagedConfigEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Interop;

namespace SetUp.ViewModel
{
    /// <summary>
    /// [DESCRIPTION] This class is used to perform all the core logic of ECommerce whose results
    /// update the data bindings in ECommerceAddOnIntegrationViewModel which intern reflects on the ui 
    /// controls of the ECommerceAddOnIntegrationWindow window .
    /// </summary>
    public class ECommerceAddOnIntegrationHelper
    {
        /// <summary>
        /// Instance of the view model class 
        /// </summary>
        private static ECommerceAddOnIntegrationManager startMgr = null;
        private static ECommerceAddOnIntegrationHelper _instance = null;

        /// <summary>
        /// Temporarily storing auth header as instance variable for first time, if authheader is empty
        /// </summary>
        private static string _m_AuthHeader = string.Empty;
         
        #region Kill SWitch
        internal const string ECommerce_DCE_KILLSWITCH_TAG = "AddOnKillSwitchEnabled";
        #endregion

        #region PREROA
        internal const string ECommerce_QB_PREROA_COMMAND  ="qbw:PREROAROA?source=ECommerce";
        #endregion

        internal const string CF_PREF_KEY_REGISTRATION_STATUS = "REG_STATUS";
        internal const string CF_PREF_KEY_CONNECTOR_STATUS = "CONNECTOR_STATUS";
        internal const string CF_PREF_KEY_CREATION_DATE = "CREATION_DATE";
        internal const string CF_PREF_KEY_EULA_ACCEPTED = "EULA_ACCEPTED";
        internal const string CF_PREF_KEY_ROW_LAST_UPDATE_DATE = "ROW_LAST_UPDATED_DATE";

        private bool? _isECommerceConfigured;
  

        #region private constructor.

        /// <summary>
        /// Prevents a default instance of the <see cref="ECommerceAddOnIntegrationHelper "/> class from being created. 
        /// Instance to this class is provided via singleton pattern
        /// </summary>
        private ECommerceAddOnIntegrationHelper()
        {
            
        }
        /// <summary>
        /// <p>
        /// Gets the singleton instance of <see cref="ECommerceAddOnIntegrationHelper"/> object.
        /// </p>
        /// </summary>
        public static ECommerceAddOnIntegrationHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ECommerceAddOnIntegrationHelper();
                }

                return _instance;
            }
        }

        #endregion
        /// <summary>
        /// Rebuilt on every read from the signed-in user's bearer token. When the token comes back
        /// empty, the last header built is returned instead.
        /// </summary>
        private static string m_AuthHeader
        {
            get
            {
                string authToken = Utility.PopulateBearerToken(LeftNavigationPane.MyApplications.Model.QIMWrapper.GetSignedInUserName());
                if (!String.IsNullOrEmpty(authToken))
                    _m_AuthHeader = "Authorization: " + authToken;
                return _m_AuthHeader;
            }
            set
            {
                _m_AuthHeader = value;
            }
        }

        #region 
        /// <summary>
        /// Starts the ECommerce integration workflow for the given source.
        /// </summary>
        public void startECommerce(string utm_code)
        {
            TraceMessage.Info("ECommerce:: ECommerceAddOnIntegrationHelper startECommerce is now executing");

            startMgr = new ECommerceAddOnIntegrationManager();
            startMgr.execECommerce(utm_code);

            TraceMessage.Info("ECommerce: ECommerceAddOnIntegrationManager startECommerce is exiting");
        }
        #endregion

        /// <summary>
        /// <p>
        /// This method check the kill switch if it's enabled or not.
        /// </p>
        /// </summary>
        public static bool iskillswitchEnabled()
        {
            String enabled = ConfigEngine.Instance.GetValue(Utility.ECOMMERCE_DCE_KEY, ECommerce_DCE_KILLSWITCH_TAG);
            bool retVal = false;

            //disable the execution of this functionality
            if (!String.IsNullOrEmpty(enabled) && enabled.CompareTo("1") == 0)
            {
                retVal = true;
            }

            return retVal;

        }

        /// <summary>
        /// So far, getting real realm is avaialble only for OII and for ECommerce we need
        /// to fetch it explciitly. Hence this method has been added.
        /// </summary>
        /// <returns>Realm</returns>
        public static string getRealmId(bool bwaitForRelamCreation = true)
        {
            TraceMessage.Info("ECommerce::Fetching CF realmId");

            string existingRealm = FEATURESBRIDGE.GetRealmId();

            //This check is need to ensure even after OII login existingRealm is still coming
            //empty. 
            if (string.IsNullOrEmpty(existingRealm) && Utility.IsOIISignedIn(QIMWrapper.GetSignedInUserName()))
            {
                TraceMessage.Warning("ECommerce::getRealmID - User is OII Signed but realm is empty.Hence waiting for 60seconds");
                if (bwaitForRelamCreation)
                {
                    WaitForRealmCreation();
                }

                existingRealm = FEATURESBRIDGE.GetRealmId();
            }

            TraceMessage.Info("ECommerce::getRealmID - Exiting from getRealmId with user realm value - " + existingRealm);

            return existingRealm;
        }


        /// <summary>
        /// Checks whether a realm exists for the company file.
        /// </summary>
        /// <returns>True if a realm is available</returns>
        private static bool doesRealmExists()
        {
            // This can block for about a minute while waiting for the realm.
            return !String.IsNullOrEmpty(ECommerceAddOnIntegrationHelper.getRealmId(true));
        }


        /// <summary>
        /// Handle waiting of Realm Creation
        /// </summary>
        /// <returns>True if the realm was created</returns>
        private static bool WaitForRealmCreation()
        {
            // The loop continues while the counter is zero or more. That gives up to 61 checks
            // with a one-second sleep after each failure, about 61 seconds in all, blocking the
            // calling thread.
            int iSleepcntr = 60;
            bool realmWritestatus = false;
            TraceMessage.Info("ECommerce Addon Manager::Waiting for Realm Creation");

            ECommerceAddOnIntegrationHelper.LogECommerceEvent(ECommerceAddOnIntegrationManager.kwaitingForRealmCreation, ECommerceAddOnIntegrationManager.utmSource);

            do
            {
                realmWritestatus = ESIUtility.checkIfRealmisWrittenSuccessfully();
                if (!realmWritestatus)
                {
                    System.Threading.Thread.Sleep(1000);
                    iSleepcntr--;
                }
                else
                {
                    TraceMessage.Info("ECommerce OII::Realm is now created");
                    realmWritestatus = true;
                }
            }
            while (!realmWritestatus && iSleepcntr >= 0)
            ;

            return realmWritestatus;
        }

        internal ECommerceIntegrationWindowState? ECommerceWindowState;

        /// <summary>
        /// Returns Error, RequiresOIISignIn or Processing. The caller turns Processing into the
        /// pending screen and returns without showing a dialog on RequiresOIISignIn.
        /// </summary>
        public ECommerceIntegrationWindowState validatePreRequsites()
        {

            // IsECommerceAvailable throws when the major version is not an integer. That exception
            // reaches the caller's catch.
            if (!IsECommerceAvailable() || iskillswitchEnabled())
            {
                TraceMessage.Info("ECommerce is disabled through kill switch or not available for current QB configuration");
                return ECommerceIntegrationWindowState.Error;
            }

            //pre-requisite verification stage
            //this will launch OII login page if required ,
            //if OII login is not successful,
            //no ECommerce suggestions will be served to the user.
            if (!Utility.IsOIISignedIn(QIMWrapper.GetSignedInUserName()))
            {
                NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "OII_LOGIN_REQUIRED", "ECOMMERCE_INTEGRATION_POPUP");

                // If user clicks x or if it fails to login.Exit from ECommerce.
                if(!ShowOIILoginWindow())
                {
                    TraceMessage.Error("User did not complete OII sign in workflow. Hence not executing further operations.");

                    return ECommerceIntegrationWindowState.RequiresOIISignIn;
                }

                NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "OII_LOGIN_SUCCESSFUL", "ECOMMERCE_INTEGRATION_POPUP");


            }



            return ECommerceIntegrationWindowState.Processing;
        }


        /// <summary>
        /// This method is used to show OII Login window 
        /// </summary>
        /// <returns>True if the user is OII signed in</returns>
        
        public static bool ShowOIILoginWindow()
        {
            // The pre-ROA command result is only traced. The sign-in check runs whether or not the
            // command succeeded.
            if(!execPreROAScreen())
            {
                TraceMessage.Info("ECommerce::PreROAScreen - Execute QB Command retured false.");
                
            }

            //check if user is in signed out state , if yes show the OII login window
            if (!Utility.IsOIISignedIn(QIMWrapper.GetSignedInUserName()) && ProxyToQB.IsAdminUser() && (doesRealmExists()))
            {
                ECommerceAddOnIntegrationHelper.LogECommerceEvent(ECommerceAddOnIntegrationManager.kOIISignIn, ECommerceAddOnIntegrationManager.utmSource);


                TraceMessage.Info("ECommerce::ShowOIILoginWindow - Realm does exists but user is in signed out state.Hence showing OII login window");
                return VerifyOIILoginState();
            }

            return Utility.IsOIISignedIn(QIMWrapper.GetSignedInUserName());
        }


        private static bool VerifyOIILoginState()
        {
            LeftNavigationPane.MyApplications.Model.IAMLoginState userLoginState;
            bool bRetVal = true;

            //fetch the signed in state of the user
            userLoginState = LeftNavigationPane.MyApplications.Model.LoginStateFactory.GetStateManager().GetCurrentState();

            // A signed-out registration fails without prompting, and PURCHASE_COMPLETE passes
            // without prompting. Any other state triggers a login that must end in
            // PURCHASE_COMPLETE to pass.
            if (userLoginState != LeftNavigationPane.MyApplications.Model.IAMLoginState.REGISTRATION_SIGNED_OUT)
            {
                if (userLoginState != LeftNavigationPane.MyApplications.Model.IAMLoginState.PURCHASE_COMPLETE)
                {
                    if (SetUp.QIM.QBIdentityManager.Instance.Login(false, true, "", false, ""))
                    {
                        //if after login the user has not reached the expected state, dont launch ecommerce further.
                        if (LeftNavigationPane.MyApplications.Model.LoginStateFactory.GetStateManager().GetCurrentState() != LeftNavigationPane.MyApplications.Model.IAMLoginState.PURCHASE_COMPLETE)
                        {
                            bRetVal = false;
                        }
                    }
                    else
                    {
                        bRetVal = false;
                    }
                }
            }
            else
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        private static bool execPreROAScreen()
        {
            ECommerceAddOnIntegrationHelper.LogECommerceEvent(ECommerceAddOnIntegrationManager.kECommercePreROAScreen, ECommerceAddOnIntegrationManager.utmSource);


            return ExecQBCommand(ECommerce_QB_PREROA_COMMAND);
        }

        private static bool ExecQBCommand(string cmd)
        {
            bool bRetval = false;
            try
            {
                int retCode = FEATURESBRIDGE.StartWorksExecuteQBCommand(cmd);
                // The command reports success with a zero return code. An exception counts as
                // failure.
                bRetval = retCode == 0;
            }
            catch (Exception e)
            {
                TraceMessage.Error(e.ToString());
            }
            return bRetval;
        }

        /// <summary>
        /// Revalidates the subscription status with Ecommerce backend service
        /// </summary>
        public static void RevalidateSubscriptionStatus()
        {
            try
            {
                if (!IsECommerceAvailable()) { return; }

                String accessTokeName = Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_PAUTHTOKEN);
                //get user profile
                String subscriberId = Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIBER_ID);
                String subscriptionStatus = Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS);
                //check and validate user profile's subscription API
                if (!String.IsNullOrEmpty(accessTokeName) && !String.IsNullOrEmpty(subscriberId) && !String.IsNullOrEmpty(subscriptionStatus) && (subscriptionStatus == "Active"))
                {

                    String accessToken = PAuthHelper.Utils.PAUTHelper.GetAccessToken(accessTokeName, m_AuthHeader, false);
                    // Stays true, meaning failure, unless the service returns a non-empty status.
                    // A missing token, an empty response or an empty status all end in the error
                    // trace below.
                    bool retVal = true;
                    if (!string.IsNullOrEmpty(accessToken))
                    {
                        String response = WebgilityAPI.Status(accessToken, subscriberId);

                        if (!string.IsNullOrEmpty(response))
                        {
                            JObject jo = JObject.Parse(response);
                            // A response without a Profile object makes the next line throw, and
                            // the outer catch traces it.
                            var userprofile = jo["Profile"];
                            String subsStatus = (string)userprofile["SubscriptionStatus"];
                            if (!string.IsNullOrEmpty(subsStatus))
                            {
                                retVal = false;
                                // Any status that differs from the stored one, including a
                                // difference only in case, is saved and tracked as inactive.
                                if (String.Compare(subsStatus, subscriptionStatus) != 0)
                                {
                                    Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS, subsStatus);
                                    TraceMessage.Info("ECommerceAddonIntegrationManager::RevalidateSubscriptionStatus subscription invalidated.");
                                    NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "ECOMMERCE_SUBSCRIPTION_STATUS_INACTIVE", "ECOMMERCE_TIMER");
                                }
                                else
                                {
                                    TraceMessage.Info("ECommerceAddonIntegrationManager::RevalidateSubscriptionStatus subscription revalidated.");
                                    NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "ECOMMERCE_SUBSCRIPTION_STATUS_ACTIVE", "ECOMMERCE_TIMER");

                                }
                            }
                        }
                    }

                    if (retVal)
                    {
                        TraceMessage.Error("ECommerceAddonIntegration::RevalidationSubsciptionStatus subscription revalidation, error in accestoken/response/parsing response");
                    }
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error("ECommerceAddonIntegrationManager::RevalidateSubscriptionStatus Uknown exception occurred while revalidating subscription" + ex?.ToString());
            }
        }

        

        public static bool IsECommerceAvailable()
        {
            if (iskillswitchEnabled())
                return false;

            var ace = new Func<string, string>(SubscriptionHelperSingleton.GetInstance().GetAceVariableValue);

            var lang = ace("Application.Locale");
            // int.Parse throws when the major version is missing or not an integer. Only locale
            // "US" with major version 32 or later is available: "US" with 32 passes, while 31 or
            // "CA" does not.
            var version = int.Parse(ace("Application.MajorVersion"));
            return lang.Equals("US") && version >= 32;
        }
   
        /// <summary>
        /// This method checks if ECommerce is configured.
        /// So if ECommerce is configured then upsell message shouldn't show.
        /// </summary>
        public bool IsECommerceConfigured()
        {
            bool ret = false;

            if (IsECommerceAvailable())
            {
                String subscriptionStatus = Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS);

                // Configured requires both availability and a stored status equal to the active
                // constant. Nothing here contacts the service.
                if (!ManagedConfigEngine.Helper.IsNullOrEmpty(subscriptionStatus) && subscriptionStatus == Utility.SUBSCRIPTION_STATUS_ACTIVE)
                {
                    ret = true;
                }
            }
            return ret;
        }
        internal static void LogECommerceEvent(string str, string screenType = "ECommerce")
        {
            // The screen type comes before the event text, so ("Get Started Clicked", "MyCompany")
            // gives "DiamondV3ECommerce : MyCompany : Get Started Clicked". Callers pass utmSource
            // as the screen type, so each event carries the launch source.
            FEATURESBRIDGE.TrackESDScreenEventsMsg(String.Format("DiamondV3ECommerce : {0} : {1}", screenType, str));
        }

    }
}
