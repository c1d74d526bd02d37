/*
 * Drives the feature dashboard, starting from every SubscriptionFeatureBase export in the
 * executing assembly, which MEF gathers into subscriptionFeatures. Per-feature Start and Go
 * handlers route clicks to helper commands, prompts and analytics tracking strings. Some features
 * only show their outcome after an external command runs; these are queued in
 * _featuresTobeUpdatedByTimer, and a 5-second dispatcher tick polls each one until it leaves
 * NotConfigured. Login state changes arrive through re-hooked event handlers that queue
 * UpdateIppAppsState on the dispatcher, which finishes an IDP flow left pending by IdpStart. All
 * status changes go through SetFeatureStatus, which raises change notifications via Refresh.
 */
using LeftNavigationPane.MyApplications.Model;
using LeftNavigationPane.MyApplications.ViewModel;
using ManagedCommon.Model;
using ManagedCommon.Utils.Tracing;
using ManagedConfigEngine;
using SetUp.Utils;
using SetUp.ViewModel;
using SetUp.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Windows.Threading;
using ManagedCommon.Utils;
using ROAHelper.Utils;
using System.Collections;
using System.Reflection;

namespace SetUp.Model
{
    public class SubscriptionFeaturesModel : INotifyPropertyChanged
    {
        private CompositionContainer _container;
        private ISubscriptionFeaturesHelper _subscriptionFeaturesHelper;
        private DispatcherTimer _dispatcherTimerDashBoard;
        /// <summary>
        /// Holds the abbreviations awaiting a status change. StartUpdateTimerForFeature appends to
        /// it and the timer tick removes from it. Duplicates are allowed.
        /// </summary>
        private List<string> _featuresTobeUpdatedByTimer = new List<string>();
        private LoginState _loginState;
        /// <summary>
        /// When true, UpdateIppAppsState calls EnsureIppAppExists for FSM and then clears it.
        /// </summary>
        private bool _fsmFlowIncomplete;
        /// <summary>
        /// Set by IdpStart when a login is needed; UpdateIppAppsState then runs IppAppGo, starts
        /// polling and clears it.
        /// </summary>
        private bool _idpFlowIncomplete;
        /// <summary>
        /// Both are passed to ConfigEngine.GetValue. Any result other than the exact string "false"
        /// selects the OAuth2 commands with the appContext suffix.
        /// </summary>
        private const string kIDPOAuth2 = "IDPOAuth2";
        private const string kESDshBrd = "ESDashBrd";

        /// <summary>
        /// True only while ExecQBCommand runs inside AdvancedInventoryStart; a finally block resets
        /// it.
        /// </summary>
        public bool IsAdvancedInventorySetupInProgress
        {
            get;
            private set;
        }
        /// <summary>
        /// True only while ExecQBCommand runs inside AdvancedPricingStart; a finally block resets
        /// it.
        /// </summary>
        public bool IsAdvancedPricingSetupInProgress
        {
            get;
            private set;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Filled by ComposeParts in the constructor. Every feature lookup in this class enumerates
        /// it, so composition must happen before any handler runs.
        /// </summary>
        [ImportMany]
        public IEnumerable<SubscriptionFeatureBase> subscriptionFeatures;
        public SubscriptionFeaturesModel()
        {
            // The timer is created stopped. StartUpdateTimerForFeature starts it, and the tick
            // stops it once the queue empties.
            _dispatcherTimerDashBoard = new DispatcherTimer();
            _dispatcherTimerDashBoard.Tick += DispatcherTimerDashBoardTick;
            _dispatcherTimerDashBoard.Interval = TimeSpan.FromSeconds(5);

            _subscriptionFeaturesHelper = SubscriptionHelperSingleton.GetInstance();
            // Depends on the helper assigned on the previous line.
            InitializeLoginState();

            AssemblyCatalog assemblyCatalog = new AssemblyCatalog(Assembly.GetExecutingAssembly());
            _container = new CompositionContainer(assemblyCatalog);
            try
            {
                // Composition errors are only traced, so construction still completes.
                AttributedModelServices.ComposeParts(_container, this);
            }
            catch (CompositionException compositionException)
            {
                TraceMessage.Error("MEF failed with error : " + compositionException);
            }
        }

        /// <summary>
        /// Initializes an instance of Login state object.
        /// </summary>
        private void InitializeLoginState()
        {
            // The login state is fetched once and cached; a null result leaves nothing hooked.
            if (_loginState == null)
            {
                _loginState = _subscriptionFeaturesHelper.GetLoginState();
            }
            if (_loginState != null)
            {
                // Removing the handler before adding it keeps exactly one handler, even if the
                // same state is hooked again.
                _loginState.StateChanged -= LoginState_StateChanged;
                _loginState.StateChanged += LoginState_StateChanged;
            }
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Refresh()
        {
            // Raised without checking whether anything changed, so bound views re-read all three
            // properties after any status update.
            OnPropertyChanged("ActivatedFeaturesInfo");
            OnPropertyChanged("TotalFeatures");
            OnPropertyChanged("ActiveFeatures");
        }

        public void SetFeatureStatus(string featureAbbreviation, SubscriptionFeatureStatus status)
        {
            // Uses an exact, case-sensitive match on the abbreviation. An unknown abbreviation
            // changes nothing and raises no notification.
            var feature = subscriptionFeatures.FirstOrDefault(f => f.GetAbbreviation().Equals(featureAbbreviation));
            if (feature != null)
            {
                feature.FeatureStatus = status;
                Refresh();
            }
        }

        public bool EnsureIppAppExists(SubscriptionFeatureBase feature)
        {
            // Each of the three guards returns false, meaning there is no signed-in session to
            // check apps against.
            var loginState = _subscriptionFeaturesHelper.GetLoginState();
            if(loginState == null)
            {
                return false;
            }

            if(loginState.CurrentState != IAMLoginState.SignInState)
            {
                return false;
            }

            var signInState = loginState as SignInState;
            if (signInState == null)
            {
                return false;
            }

            // Takes the first subscribed app whose name contains the feature name. A null
            // SubscribedApps list also yields no match.
            var appInfo = signInState.SubscribedApps?.FirstOrDefault(x => x.AppName.Contains(feature.FeatureName));

            string trackingString;

            // With no matching app, the user gets a contact message and tracking records
            // AppNotProvisioned.
            if (appInfo == null)
            {
                trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} AfterClick=AppNotProvisioned"
                    , feature.GetAbbreviation());

                _subscriptionFeaturesHelper.ShowMessage("We'll help you activate this feature. \nContact Support at 555-010-0100");
            }
            else
            {
                trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} AfterClick=Configured"
                    , feature.GetAbbreviation());
            }

            _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);

            // True means the check ran, whether or not the app was found.
            return true;
        }

        /// <summary>
        /// Returns false with no side effects unless the user is signed in. Otherwise it launches
        /// IDP as chosen by config, or shows the FSM help-link message for any other feature, and
        /// then tracks a GoFeatureClick.
        /// </summary>
        private bool IppAppGo(SubscriptionFeatureBase feature)
        {
            var loginState = _subscriptionFeaturesHelper.GetLoginState();
            if (loginState == null || loginState.CurrentState != IAMLoginState.SignInState)
            {
                return false;
            }

            if (feature.GetAbbreviation() == "IDP")
            {
                // A config value of "false" runs the configured command; any other value runs the
                // not-configured command with the appContext query suffix.
                if (ConfigEngine.Instance.GetValue(kIDPOAuth2, kESDshBrd) == "false")
                {
                    _subscriptionFeaturesHelper.ExecQBCommand(feature.ConfiguredQbCommand);
                }
                else
                {
                    _subscriptionFeaturesHelper.ExecQBCommand(feature.NotConfiguredQbCommand + @"?appContext = AppCard");
                }
            }
            else
            {
                //FSM
                ProxyToQB pQB = new ProxyToQB();
                string FSMArticleURL = string.Empty;
                // The help URL comes back through the ref argument and starts out as an empty
                // string.
                QBURLBundleProxy.GetHelpUrl("article000027", ref FSMArticleURL);
                pQB.ShowQBMessageWithLink(@"To activate or access Field Service Management, <a href=""" + FSMArticleURL + @""">click here.</a>");
            }

            string trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=GoFeatureClick Feature={0}"
                    , feature.GetAbbreviation()
            );
            _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);

            return true;
        }

        public void IdpGo(SubscriptionFeatureBase idpFeature)
        {
            // When the user is not signed in, IppAppGo does nothing, so the same command choice is
            // made here instead, without tracking.
            if (IppAppGo(idpFeature) == false)
            {
                if (ConfigEngine.Instance.GetValue(kIDPOAuth2, kESDshBrd) != "false")
                {
                    _subscriptionFeaturesHelper.ExecQBCommand(idpFeature.NotConfiguredQbCommand + @"?appContext = AppCard");
                    return;
                }
                _subscriptionFeaturesHelper.ExecQBCommand(idpFeature.ConfiguredQbCommand);
            }
        }

        public void FsmGo(SubscriptionFeatureBase feature)
        {
            // The return value is ignored, so when the user is not signed in nothing happens.
            IppAppGo(feature);
        }

        /// <summary>
        /// Runs through the dispatcher after login changes. It re-reads the live FSM and IDP status
        /// and completes any flow flagged incomplete.
        /// </summary>
        public void UpdateIppAppsState()
        {
            var fsmFeature = subscriptionFeatures.FirstOrDefault(f => f.GetAbbreviation().Equals("FSM"));
            if (fsmFeature != null)
            {
                SetFeatureStatus(fsmFeature.GetAbbreviation(), fsmFeature.GetCurrentFeatureStatus());
                if (_fsmFlowIncomplete)
                {
                    EnsureIppAppExists(fsmFeature);
                    _fsmFlowIncomplete = false;
                }
            }

            var idpFeature = subscriptionFeatures.FirstOrDefault(f => f.GetAbbreviation().Equals("IDP"));
            if (idpFeature != null)
            {
                SetFeatureStatus(idpFeature.GetAbbreviation(), idpFeature.GetCurrentFeatureStatus());
                if (_idpFlowIncomplete)
                {
                    // Finishes the IDP launch deferred by IdpStart and polls until its status
                    // changes.
                    IppAppGo(idpFeature);
                    StartUpdateTimerForFeature(idpFeature.GetAbbreviation());
                    _idpFlowIncomplete = false;
                }
            }
        }

        public void AdvancedPricingStart(SubscriptionFeatureBase apFeature)
        {
            // In multi-user mode the user is asked to confirm a switch. Either the switch command
            // runs or a cancelled_mode_switch event is tracked, and setup does not start in either
            // case.
            if (_subscriptionFeaturesHelper.IsMultiUserMode())
            {
                if(_subscriptionFeaturesHelper.SwitchSingleUserModeConfirmation())
                {
                    _subscriptionFeaturesHelper.ExecQBCommand("*qbw:switch_to_multiuser");
                    return;
                }
                else
                {
                    var trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} BeforeClick=NotConfigured AfterClick=cancelled_mode_switch"
                    , apFeature.GetAbbreviation()
                    );
                    _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
                    return;
                }
            }

            // With no not-configured command there is nothing to launch and nothing is tracked.
            if (string.IsNullOrEmpty(apFeature.NotConfiguredQbCommand))
            {
                return;
            }

            try
            {
                IsAdvancedPricingSetupInProgress = true;
                _subscriptionFeaturesHelper.ExecQBCommand(apFeature.NotConfiguredQbCommand);
            }
            finally
            {
                // The finally block tracks and clears the flag even if the command throws.
                // AfterClick reads the status after the command ran.
                var trackingString = string.Format(
                "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} BeforeClick=NotConfigured AfterClick={1}"
                , apFeature.GetAbbreviation()
                , apFeature.GetCurrentFeatureStatus()
                );
                _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
                IsAdvancedPricingSetupInProgress = false;
            }
        }

        public void AdvancedInventoryStart(SubscriptionFeatureBase aiFeature)
        {
            // Applies the same mode check and cancellation tracking as AdvancedPricingStart.
            if (_subscriptionFeaturesHelper.IsMultiUserMode())
            {
                if(_subscriptionFeaturesHelper.SwitchSingleUserModeConfirmation())
                {
                    _subscriptionFeaturesHelper.ExecQBCommand("*qbw:switch_to_multiuser");
                    return;
                }
                else
                {
                    //Analytics
                    var trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} BeforeClick=NotConfigured AfterClick=cancelled_mode_switch"
                    , aiFeature.GetAbbreviation()
                    );
                    _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
                    return;
                }
            }

            if (string.IsNullOrEmpty(aiFeature.NotConfiguredQbCommand))
            {
                return;
            }

            // The flag is raised only for the synchronous command call; the finally block tracks
            // the post-command status and resets it.
            try
            {
                IsAdvancedInventorySetupInProgress = true;
                _subscriptionFeaturesHelper.ExecQBCommand(aiFeature.NotConfiguredQbCommand);
            }
            finally
            {
                var trackingString = string.Format(
                "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} BeforeClick=NotConfigured AfterClick={1}"
                , aiFeature.GetAbbreviation()
                , aiFeature.GetCurrentFeatureStatus()
                );
                _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
                IsAdvancedInventorySetupInProgress = false;
            }
        }

        public void PayrollStart(SubscriptionFeatureBase prFeature)
        {
            // The feature is queued before the command runs, and nothing is tracked here. The
            // timer tracks the result once the status leaves NotConfigured.
            if (!string.IsNullOrEmpty(prFeature.NotConfiguredQbCommand))
            {
                StartUpdateTimerForFeature(prFeature.GetAbbreviation());
                _subscriptionFeaturesHelper.ExecQBCommand(prFeature.NotConfiguredQbCommand);
            }
        }

        public void AdvancedReportingStart(SubscriptionFeatureBase arFeature)
        {
            // Unlike pricing and inventory, reporting needs multi-user mode; in single-user mode
            // the user is asked to switch instead.
            if (_subscriptionFeaturesHelper.IsMultiUserMode())
            {
                if (!string.IsNullOrEmpty(arFeature.NotConfiguredQbCommand))
                {
                    _subscriptionFeaturesHelper.ExecQBCommand(arFeature.NotConfiguredQbCommand);
                    // The cached status is updated right after the command, and the live status is
                    // then read again for tracking.
                    SetFeatureStatus(arFeature.GetAbbreviation(), arFeature.GetCurrentFeatureStatus());
                    var trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} BeforeClick=NotConfigured AfterClick={1}"
                    , arFeature.GetAbbreviation()
                    , arFeature.GetCurrentFeatureStatus().ToString()
                    );
                    _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
                }
                
            }
            else
            {
                if (_subscriptionFeaturesHelper.SwitchMultiUserModeConfirmation())
                {
                    _subscriptionFeaturesHelper.ExecQBCommand("*qbw:switch_to_multiuser");
                    return;
                }
                else
                {
                    var trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} BeforeClick=NotConfigured AfterClick=cancelled_mode_switch"
                    , arFeature.GetAbbreviation()
                    );
                    _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
                }
                return;
            }
        }

        public void AdvancedReportingGo(SubscriptionFeatureBase arFeature)
        {
            // Follows the same mode rule as AdvancedReportingStart, but runs the configured
            // command and tracks a GoFeatureClick.
            if (_subscriptionFeaturesHelper.IsMultiUserMode())
            {
                if (!string.IsNullOrEmpty(arFeature.ConfiguredQbCommand))
                {
                    _subscriptionFeaturesHelper.ExecQBCommand(arFeature.ConfiguredQbCommand);
                    var trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=GoFeatureClick Feature={0}"
                    , arFeature.GetAbbreviation()
                    );
                    _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
                }

            }
            else
            {
                if (_subscriptionFeaturesHelper.SwitchMultiUserModeConfirmation())
                {
                    _subscriptionFeaturesHelper.ExecQBCommand("*qbw:switch_to_multiuser");
                    return;
                }
                else
                {
                    var trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=GoFeatureClick Feature={0} status=cancelled_mode_switch"
                    , arFeature.GetAbbreviation()
                    );
                    _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
                }
                return;
            }
        }

        public void IdpStart(SubscriptionFeatureBase idpFeature)
        {
            // A sample company file gets a message and nothing else.
            if (_subscriptionFeaturesHelper.IsSampleCompanyFile())
            {
                _subscriptionFeaturesHelper.ShowMessage("This feature is not available in a sample company file.");
                return;
            }
            // Any value other than "false" takes the OAuth2 path.
            if (ConfigEngine.Instance.GetValue(kIDPOAuth2, kESDshBrd) != "false")
            {
                // NeedsIppLogin has already triggered the login prompt. The flag lets
                // UpdateIppAppsState finish the launch once the login state changes.
                if (NeedsIppLogin())
                {
                    // The not-configured command runs only when an OAuth2 header can be obtained
                    // for the signed-in user name. Polling starts either way.
                    var oauth2Header = ROAHelper.Utils.IUSHelper.GetOAuth2Header(new ROAHelper.Model.IUSOptions(LeftNavigationPane.MyApplications.Model.QIMWrapper.GetSignedInUserName()));
                    if (oauth2Header != null)
                    {
                        _subscriptionFeaturesHelper.ExecQBCommand(idpFeature.NotConfiguredQbCommand + @"?appContext = AppCard");
                    }
                    _idpFlowIncomplete = true;
                    StartUpdateTimerForFeature(idpFeature.GetAbbreviation());
                    return;
                }
                else
                {
                    // If IppAppGo returns false, nothing further happens here.
                    if (IppAppGo(idpFeature))
                    {
                        StartUpdateTimerForFeature(idpFeature.GetAbbreviation());
                        return;
                    }
                }
            }
            else
            {
                // The non-OAuth2 path runs the plain not-configured command, with no tracking and
                // no polling.
                _subscriptionFeaturesHelper.ExecQBCommand(idpFeature.NotConfiguredQbCommand);
            }
        }
         
        public void FsmStart(SubscriptionFeatureBase fsmFeature)
        {
            if (_subscriptionFeaturesHelper.IsSampleCompanyFile())
            {
                _subscriptionFeaturesHelper.ShowMessage("This feature is not available in a sample company file.");
                return;
            }
            // FSM is not launched here. The user gets a help-link message and a StartFeatureClick
            // is tracked.
            ProxyToQB pQB = new ProxyToQB();
            string FSMArticleURL = string.Empty;
            QBURLBundleProxy.GetHelpUrl("article000027", ref FSMArticleURL);
            pQB.ShowQBMessageWithLink( @"To activate or access Field Service Management, <a href=""" + FSMArticleURL  + @""">click here.</a>");
            //Track ESDDashBoard Start Feature
            var trackingString = string.Format(
            "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0}"
            , fsmFeature.GetAbbreviation());
            _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
        }

        /// <summary>
        /// Returns true unless the user is signed in or signing in. For sign-out, catch-all and
        /// offline states it also triggers that state's prompt with the dashboard context. It hooks
        /// StateChanged so the outcome reaches LoginState_StateChanged.
        /// </summary>
        public bool NeedsIppLogin()
        {
            var loginState = _subscriptionFeaturesHelper.GetLoginState();
            if (loginState == null)
            {
                return false;
            }
            loginState.StateChanged -= LoginState_StateChanged;
            loginState.StateChanged += LoginState_StateChanged;
                
            // Computed before any prompt runs, so the result reflects the state at the time of the
            // call.
            var needsIppLogin = loginState.CurrentState != IAMLoginState.SignInState && loginState.CurrentState != IAMLoginState.SigningInState;

            if (loginState.CurrentState == IAMLoginState.SignOutState)
            {
                (loginState as SignOutState).OnSignInCommandExecuted("Subscription_features_dashboard");
                return needsIppLogin;
            }
            if (loginState.CurrentState == IAMLoginState.CatchAllState)
            {
                (loginState as CatchAllState).OnCatchAllCommandExecuted("Subscription_features_dashboard");
                return needsIppLogin;
            }

            if (loginState.CurrentState == IAMLoginState.OfflineState)
            {
                (loginState as OfflineState).OnOfflineDialogCommandExecuted("Subscription_features_dashboard");
            }

            return needsIppLogin;
        }

        /// <summary>
        /// Does not check for duplicates. If the same abbreviation is queued twice, both entries
        /// are removed and tracked once each when its status changes.
        /// </summary>
        private void StartUpdateTimerForFeature(string featureAbbreviation)
        {
            _featuresTobeUpdatedByTimer.Add(featureAbbreviation);

            if (!_dispatcherTimerDashBoard.IsEnabled)
            {
                // The first queued feature starts polling; later ones join the running timer.
                _dispatcherTimerDashBoard.Start();
            }
        }

        private void DispatcherTimerDashBoardTick(object sender, EventArgs e)
        {
            // Walks backwards so that RemoveAt does not shift entries not yet visited. An entry
            // stays queued until the host no longer reports it NotConfigured.
            for (int index = _featuresTobeUpdatedByTimer.Count - 1; index >= 0; index--)
            {
                var feature = subscriptionFeatures.FirstOrDefault(x => x.GetAbbreviation().Equals(_featuresTobeUpdatedByTimer[index]));
                // An abbreviation with no matching feature is never removed, so the timer keeps
                // running while it is queued.
                if (feature != null && feature.GetCurrentFeatureStatus() != SubscriptionFeatureStatus.NotConfigured)
                {
                    SetFeatureStatus(feature.GetAbbreviation(), feature.GetCurrentFeatureStatus());
                    //Analytics
                    var trackingString = string.Format(
                    "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} BeforeClick=NotConfigured AfterClick={1}"
                    , feature.GetAbbreviation()
                    , feature.FeatureStatus
                    );
                    _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
                    _featuresTobeUpdatedByTimer.RemoveAt(index);
                }
            }

            // Polling stops only after every queued feature has changed status.
            if (!_featuresTobeUpdatedByTimer.Any())
            {
                _dispatcherTimerDashBoard.Stop();
            }
        }

        public void StopDispatcherTimer()
        {
            // Stops polling but leaves the queue intact; a later StartUpdateTimerForFeature starts
            // it again.
            _dispatcherTimerDashBoard.Stop();
        }

        public void PaymentsStart(SubscriptionFeatureBase featurepayment)
        {
            _subscriptionFeaturesHelper.ExecQBCommand(featurepayment.NotConfiguredQbCommand);
            // BeforeClick reads the cached FeatureStatus and AfterClick reads the live status.
            // SetFeatureStatus updates the cache afterwards, and this order keeps the two values
            // distinct.
            var trackingString = string.Format(
            "EventTypeName=ESDDashBoard ESDContext=StartFeatureClick Feature={0} BeforeClick={1} AfterClick={2}"
            , featurepayment.GetAbbreviation(), featurepayment.FeatureStatus.ToString(), featurepayment.GetCurrentFeatureStatus().ToString());
            _subscriptionFeaturesHelper.TrackESDScreenEvents(trackingString);
            SetFeatureStatus(featurepayment.GetAbbreviation(), featurepayment.GetCurrentFeatureStatus());
        }

        #region Events

        public void SignInState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SubscribedApps" ||
                e.PropertyName == "RecoApps"
                )
            {
                // Only app list changes trigger a refresh. Dispatcher.CurrentDispatcher belongs to
                // the raising thread, and BeginInvoke queues the update rather than running it
                // inline.
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(UpdateIppAppsState));
            }
        }

        /// <summary>
        /// Called with each new login state object, and re-hooks itself on that object so later
        /// transitions keep arriving.
        /// </summary>
        public void LoginState_StateChanged(LoginState newState)
        {
            // A signed-in state defers the refresh until its app lists change; any other state
            // queues a refresh at once.
            if (newState.CurrentState == IAMLoginState.SignInState)
            {
                var loginState = newState as SignInState;
                if (loginState != null)
                {
                    loginState.PropertyChanged -= SignInState_PropertyChanged;
                    loginState.PropertyChanged += SignInState_PropertyChanged;
                }

            }
            else
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(UpdateIppAppsState));
            }

            newState.StateChanged -= LoginState_StateChanged;
            newState.StateChanged += LoginState_StateChanged;
        }
        #endregion

        public void CRMStart(SubscriptionFeatureBase crmFeature)
        {
            if (_subscriptionFeaturesHelper.IsSampleCompanyFile())
            {
                // Configured values override the sample-file title and body; empty or missing
                // values fall back to built-in text.
                var title = ConfigEngine.Instance.GetValue("CRM", "SampleCFMessageTitle");

                if (string.IsNullOrEmpty(title))
                {
                    title = "CRM Connector";
                }

                var body = ConfigEngine.Instance.GetValue("CRM", "SampleCFMessageBody");

                if (string.IsNullOrEmpty(body))
                {
                    body = "This feature is not available in a sample company file.";
                }

                CustomMessageBox.Show(body, title);
                return;
            }
            ProxyToQB pQB = new ProxyToQB();
            // Runs the configured command through a new ProxyToQB, with no tracking and no status
            // refresh.
            pQB.ExecQBCommand(crmFeature.ConfiguredQbCommand); 
        }

        public void ECommerceStart(SubscriptionFeatureBase ecommerceFeature)
        {
            if (_subscriptionFeaturesHelper.IsSampleCompanyFile())
            {
                // Reads the same configuration keys as CRMStart; only the fallback title differs.
                var title = ConfigEngine.Instance.GetValue("CRM", "SampleCFMessageTitle");

                if (string.IsNullOrEmpty(title))
                {
                    title = "ECommerce Connector";
                }

                var body = ConfigEngine.Instance.GetValue("CRM", "SampleCFMessageBody");

                if (string.IsNullOrEmpty(body))
                {
                    body = "This feature is not available in a sample company file.";
                }

                CustomMessageBox.Show(body, title);
                return;
            }
            ProxyToQB pQB = new ProxyToQB();
            pQB.ExecQBCommand(ecommerceFeature.ConfiguredQbCommand);
        }
    }

}
