using System;
using System.Linq;

using SetUp.Utils;

using ManagedCommon.Utils.Tracing;
using ManagedConfigEngine;
using LeftNavigationPane.MyApplications.Model;
using DataSyncUtils;

namespace SetUp.ViewModel
{
    /// <summary>
    /// Core logic of the CRM add-on connector: the prerequisites, the window state worked out from
    /// the host and the add-on services, and the company's registration once the EULA is accepted.
    /// Its results are shown through CRMAddOnIntegrationViewModel.
    /// </summary>
    public class CRMAddOnIntegrationHelper
    {
        internal const string CRM_DCE_KEY = "CRM";
        internal const string CRM_DCE_KILLSWITCH_TAG = "AddOnKillSwitchEnabled";
        internal const string CRM_QB_PREROA_COMMAND = "qbw:PREROAROA?source=CRM";
        internal const string CRM_CONNECTED_ACE_VARIABLE = "Application.IsCRMConnected";

        private static CRMAddOnIntegrationHelper _instance = null;

        private CRMAddOnIntegrationHelper()
        {
        }

        /// <summary>
        /// Gets the singleton instance of <see cref="CRMAddOnIntegrationHelper"/>.
        /// </summary>
        public static CRMAddOnIntegrationHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CRMAddOnIntegrationHelper();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The state worked out in the background; null until it has been determined.
        /// </summary>
        public CRMIntegrationWindowState? CRMWindowState { get; set; }

        /// <summary>
        /// Tracks a CRM screen event, tagged with the source of the launch.
        /// </summary>
        public static void LogCRMEvent(string eventName, string source)
        {
            FEATURESBRIDGE.TrackESDScreenEventsMsg(String.Format("DiamondV3CRM : {0} : {1}", source, eventName));
        }

        /// <summary>
        /// True when the CRM add-on is switched off through the config ("1").
        /// </summary>
        public static bool iskillswitchEnabled()
        {
            String enabled = ConfigEngine.Instance.GetValue(CRM_DCE_KEY, CRM_DCE_KILLSWITCH_TAG);

            return !String.IsNullOrEmpty(enabled) && enabled.CompareTo("1") == 0;
        }

        /// <summary>
        /// Returns Error, RequiresOIISignIn or Processing. A signed-out user is sent to the host's
        /// sign-in instead of the dialog.
        /// </summary>
        public CRMIntegrationWindowState validatePreRequsites()
        {
            if (iskillswitchEnabled())
            {
                TraceMessage.Info("CRM::CRM add-on is disabled through kill switch");
                return CRMIntegrationWindowState.Error;
            }

            if (!Utility.IsOIISignedIn(QIMWrapper.GetSignedInUserName()))
            {
                LogCRMEvent(CRMAddOnIntegrationManager.kCRMPreROAScreen, CRMAddOnIntegrationManager.utmSource);
                if (FEATURESBRIDGE.StartWorksExecuteQBCommand(CRM_QB_PREROA_COMMAND) != 0)
                {
                    TraceMessage.Info("CRM::PreROAScreen - Execute QB Command returned false.");
                }

                if (!Utility.IsOIISignedIn(QIMWrapper.GetSignedInUserName()))
                {
                    return CRMIntegrationWindowState.RequiresOIISignIn;
                }
            }

            return CRMIntegrationWindowState.Processing;
        }

        /// <summary>
        /// Works out the window state from the host's ace variable, the licence's CRM asset and
        /// the asset's registration. Makes network calls: run it off the UI thread.
        /// </summary>
        public CRMIntegrationWindowState determineCRMIntegrationWindowState()
        {
            CRMIntegrationWindowState state = CRMIntegrationWindowState.Error;
            string source = CRMAddOnIntegrationManager.utmSource;
            try
            {
                string assetId;
                if (!Utility.IsInternetConnectionAvailable())
                {
                    state = CRMIntegrationWindowState.NoInternet;
                }
                else if (SubscriptionHelperSingleton.GetInstance().GetAceVariableValue(CRM_CONNECTED_ACE_VARIABLE) == "1")
                {
                    LogCRMEvent(CRMAddOnIntegrationManager.kCRMIsConnected, source);
                    state = CRMIntegrationWindowState.CRMIntegrated;
                }
                else if (!getAssetId(false, out assetId))
                {
                    LogCRMEvent(CRMAddOnIntegrationManager.kCRMNotPurchased, source);
                    state = CRMIntegrationWindowState.CRMNotOpted;
                }
                else
                {
                    string realm = FEATURESBRIDGE.GetRealmId();
                    ZentaViaCRMAsset asset;
                    if (string.IsNullOrEmpty(realm))
                    {
                        LogCRMEvent(CRMAddOnIntegrationManager.kRealmIsEmpty, source);
                    }
                    else if (AppConnectAPI.getAssetDetails(assetId, out asset) && asset != null)
                    {
                        // An asset nobody registered yet waits for the EULA; a registration for
                        // another company file is reported as such.
                        CRMAssetOutput registration = asset.outputCollection?.FirstOrDefault();
                        if (registration == null)
                        {
                            LogCRMEvent(CRMAddOnIntegrationManager.kEULAScreen, source);
                            state = CRMIntegrationWindowState.CRMOpted;
                        }
                        else if (registration.companyFileId != realm)
                        {
                            LogCRMEvent(CRMAddOnIntegrationManager.kAlreadyConnectedScreen, source);
                            state = CRMIntegrationWindowState.CRMAddedForDifferentRealm;
                        }
                        else
                        {
                            LogCRMEvent(CRMAddOnIntegrationManager.kCRMNotIntegratedScreen, source);
                            state = CRMIntegrationWindowState.CRMPendingIntegration;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error("CRM::Unknown exception while determining the window state." + ex);
                state = CRMIntegrationWindowState.Error;
            }

            if (state == CRMIntegrationWindowState.Error)
            {
                LogCRMEvent(CRMAddOnIntegrationManager.kerrorScreen, source);
            }
            return state;
        }

        /// <summary>
        /// Registers the company file with the add-on service for the licence's CRM asset, after
        /// the user accepted the EULA. Returns CRMPendingIntegration on success, else Error.
        /// </summary>
        internal CRMIntegrationWindowState registerCompany()
        {
            try
            {
                string assetId;
                ZentaViaCRMRegister registration;
                // The account number comes with the licence's entitlements, so they are fetched
                // again rather than taken from the ini.
                if (getAssetId(true, out assetId)
                    && AppConnectAPI.registerCRM(assetId, CRMConnect.getCAN(), FEATURESBRIDGE.GetRealmId(), Utility.getCompanyFileName(), CRMType.SALESFORCE.ToString(), out registration)
                    && registration != null && "true".Equals(registration.success, StringComparison.OrdinalIgnoreCase))
                {
                    LogCRMEvent(CRMAddOnIntegrationManager.kPCAMNumberScreenAfterEULA, CRMAddOnIntegrationManager.utmSource);
                    return CRMIntegrationWindowState.CRMPendingIntegration;
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error("CRM::Unknown exception while registering the CRM asset." + ex);
            }

            LogCRMEvent(CRMAddOnIntegrationManager.kerrorScreen, CRMAddOnIntegrationManager.utmSource);
            return CRMIntegrationWindowState.Error;
        }

        /// <summary>
        /// The licence's CRM asset id: the one kept in the host's ini, else (or when fetch is set)
        /// the one the entitlement service gives, which is then kept in the ini.
        /// False when the licence has none.
        /// </summary>
        private static bool getAssetId(bool fetch, out string assetId)
        {
            assetId = string.Empty;
            string license = QBInformation.GetLicenseKey();
            if (string.IsNullOrEmpty(license))
            {
                return false;
            }

            if (!fetch)
            {
                CRMConnect.ReadAssetIdFromINI(license, out assetId);
            }

            if (string.IsNullOrEmpty(assetId) && CRMConnect.GetAssetID(license, out assetId) && !string.IsNullOrEmpty(assetId))
            {
                CRMConnect.WriteAssetIDInIni(license, assetId);
            }

            return !string.IsNullOrEmpty(assetId);
        }
    }
}
