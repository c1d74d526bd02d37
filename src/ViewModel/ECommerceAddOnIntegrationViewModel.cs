/*
 * Runs a browser-based authorization for an e-commerce add-on, then activates the add-on with the
 * resulting token and shows the outcome in a WPF window through visibility properties. The public
 * start method builds the options and authorization URL on the calling thread and starts a
 * BackgroundWorker. The worker's DoWork opens the URL in the browser, waits on a loopback
 * HttpListener for the redirect, and exchanges the returned token. RunWorkerCompleted then calls
 * the activation API, stores subscriber data and sets ECommerceWindowState, which shows at most
 * one panel. The authorization state is written by the calling thread, the worker and
 * CancelBackgroundWorker, and it is how cancellation and outcomes pass between them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using ManagedCommon.Utils.Tracing;

using Newtonsoft.Json.Linq;
using SetUp.Utils;
using PAuthHelper.Utils;
using PAuthHelper.Model;
#pragma warning disable 

namespace SetUp.ViewModel
{
    public class ECommerceAddOnIntegrationViewModel : INotifyPropertyChanged
    {
        private ECommerceIntegrationWindowState _ECommerceWindowState;
        #region Pauth Variables
        /// <summary>
        /// A new worker is created by InitBackgroundWorker for each run. CancelBackgroundWorker and
        /// DoWork's wait loop both read it.
        /// </summary>
        private BackgroundWorker m_primaryBackgroundWorker;
        /// <summary>
        /// Built once per run. DoWork listens on its RedirectURL, so the listener prefix matches
        /// the redirect the authorization URL was built with.
        /// </summary>
        private PAUTHOptions m_PauthOptions;
        private string _m_AuthHeader = string.Empty;
        /// <summary>
        /// Set by the start method and opened in the browser by DoWork.
        /// </summary>
        private string m_pauthAuthorizationURL = string.Empty;
        /// <summary>
        /// DoWork polls this for ErrorCancelled, and RunWorkerCompleted goes on to activation only
        /// when it holds ActionRequired.
        /// </summary>
        private AuthorizationState m_AuthorizationState;
        private string _m_redirectURL = string.Empty;
        /// <summary>
        /// Defaults used while configuration returns null. The getters below overwrite them with
        /// any non-null configured value.
        /// </summary>
        private string _m_intuitProperty = "qbdt";
        private string _m_partnerUID = "webgility_qbdt";
        private string _m_authorizationScope = "openid profile";
        private string _m_postAuthNav = "https://quickbooks.webgility.com/quickbooks/";
        private bool _showCallUs;
        #endregion Pauth Variables

        //Binding Propeties
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check means a raise with no subscribers does nothing instead of throwing.
        /// </summary>
        void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        /// <summary>
        /// Each read asks for a bearer token for the signed-in user. A non-empty result X is cached
        /// and returned as "Authorization: X". An empty result returns the last cached header,
        /// which starts out empty.
        /// </summary>
        private string m_AuthHeader { get { { string headerStr = SetUp.Utils.Utility.PopulateBearerToken(LeftNavigationPane.MyApplications.Model.QIMWrapper.GetSignedInUserName()); if (!string.IsNullOrEmpty(headerStr)) { _m_AuthHeader = "Authorization: " + headerStr; } ; return _m_AuthHeader; } } set { _m_AuthHeader = value; } }
        public AuthorizationState WebgilityAuthorizationState
        {
            get
            {
                return m_AuthorizationState;
            }
            set
            {
                m_AuthorizationState = value;
            }
        }

        public string m_redirectURL
        {
            get
            {
                _m_redirectURL = string.Format("http://{0}:{1}/", IPAddress.Loopback, Utility.GetRandomUnusedPort());
                return _m_redirectURL;
            }
            set
            {
                _m_redirectURL = value;
            }
        }

        /// <summary>
        /// Each read looks up this key under the e-commerce and APIs sections. A non-null value
        /// replaces the stored one, so once a value has been seen, a later null lookup still
        /// returns it.
        /// </summary>
        public string m_intuitProperty
        {
            get
            {
                _m_intuitProperty = ManagedConfigEngine.ConfigEngine.Instance.GetValue(Utility.ECOMMERCE_DCE_KEY, Utility.APIS_DCE_KEY, INTUITPROPERTY_DCE_KEY) ?? _m_intuitProperty;
                return _m_intuitProperty;
            }
            set
            {
                _m_intuitProperty = value;
            }
        }

        /// <summary>
        /// Same lookup pattern as m_intuitProperty, keyed by PartnerUID_DCE_KEY.
        /// </summary>
        public string m_partnerUID
        {
            get
            {
                _m_partnerUID = ManagedConfigEngine.ConfigEngine.Instance.GetValue(Utility.ECOMMERCE_DCE_KEY, Utility.APIS_DCE_KEY, PartnerUID_DCE_KEY) ?? _m_partnerUID;
                return _m_partnerUID;
            }
            set
            {
                _m_partnerUID = value;
            }
        }
        /// <summary>
        /// Same lookup pattern, keyed by AUTHORIZATIONSCOPE_DCE_KEY. The result becomes the
        /// options' AuthorizationScopes.
        /// </summary>
        public string m_authorizationScope
        {
            get
            {
                _m_authorizationScope = ManagedConfigEngine.ConfigEngine.Instance.GetValue(Utility.ECOMMERCE_DCE_KEY, Utility.APIS_DCE_KEY, AUTHORIZATIONSCOPE_DCE_KEY) ?? _m_authorizationScope;
                return _m_authorizationScope;
            }
            set
            {
                _m_authorizationScope = value;
            }
        }

        /// <summary>
        /// Same lookup pattern, keyed by POSTAUTHNAV_DCE_KEY. DoWork uses the result as the
        /// browser's refresh target.
        /// </summary>
        public string m_postAuthNav
        {
            get
            {
                _m_postAuthNav = ManagedConfigEngine.ConfigEngine.Instance.GetValue(Utility.ECOMMERCE_DCE_KEY, Utility.APIS_DCE_KEY, POSTAUTHNAV_DCE_KEY) ?? _m_postAuthNav;
                return _m_postAuthNav;
            }
            set
            {
                _m_postAuthNav = value;
            }
        }

        public ECommerceIntegrationWindowState ECommerceWindowState
        {
            get
            {
                return _ECommerceWindowState;
            }
            // Hides all five panels, shows the one that matches the new state, then raises
            // notifications for all six visibility names. The Visibility auto-properties raise
            // nothing themselves, so this setter is the only path by which their changes reach the
            // view.
            set
            {
                _ECommerceWindowState = value;
                ErrorGridVisbility = Visibility.Hidden;
                SpinnerVisibility = Visibility.Hidden;
                NoInternetVisibility = Visibility.Hidden;
                ECommerceIntegrationPendingViewVisibility = Visibility.Hidden;
                ECommerceIntegrationCompleteVisibility = Visibility.Hidden;
                switch (_ECommerceWindowState)
                {

                    case ECommerceIntegrationWindowState.ECommerceIntegrationPending:
                        this.ECommerceIntegrationPendingViewVisibility = Visibility.Visible;
                        break;
                    case ECommerceIntegrationWindowState.ECommerceIntegrated:
                        this.ECommerceIntegrationCompleteVisibility = Visibility.Visible;
                        break;
                    case ECommerceIntegrationWindowState.NoInternet:
                        this.NoInternetVisibility = Visibility.Visible;
                        break;
                    case ECommerceIntegrationWindowState.Processing:
                        this.SpinnerVisibility = Visibility.Visible;
                        break;
                    // Error and RequiresOIISignIn both show the error grid. A state not listed
                    // here leaves every panel hidden.
                    case ECommerceIntegrationWindowState.Error:
                    case ECommerceIntegrationWindowState.RequiresOIISignIn:
                        this.ErrorGridVisbility = Visibility.Visible;
                        break;
                }
                OnPropertyRaised("NoInternetVisibility");
                OnPropertyRaised("SpinnerVisibility");
                OnPropertyRaised("ECommerceIntegrationPendingViewVisibility");
                OnPropertyRaised("ErrorGridVisbility");
                OnPropertyRaised("ProcessingViewVisibility");
                OnPropertyRaised("ECommerceIntegrationCompleteVisibility");
            }
        }

        private bool _showEula = true;
        public bool ShowEula
        {
            get
            {
                return _showEula;
            }
            set
            {
                _showEula = value;
                this.OnPropertyRaised("ShowEula");
            }
        }

        public bool ShowCallUs
        {
            get
            {
                return _showCallUs;
            }
            set
            {
                _showCallUs = value;
                this.OnPropertyRaised("ShowCallUs");
            }
        }
        public Visibility NoInternetVisibility { get; set; }
        public Visibility SpinnerVisibility { get; set; }
        public Visibility ECommerceIntegrationPendingViewVisibility { get; set; }
        public Visibility ErrorGridVisbility { get; set; }
        public Visibility ProcessingViewVisibility { get; set; }
        public Visibility ECommerceIntegrationCompleteVisibility { get; set; }
        /// <summary>
        /// Private, so instances come only from Instance. It starts in Processing, which shows only
        /// the spinner.
        /// </summary>
        private ECommerceAddOnIntegrationViewModel()
        {
            ECommerceWindowState = ECommerceIntegrationWindowState.Processing;
        }
        private bool _isBackgroundWorkComplete = true;
        public bool IsBackgroundWorkComplete
        {
            get
            {
                return _isBackgroundWorkComplete;
            }
            // Raises a notification on every set, even when the value is unchanged.
            set
            {
                _isBackgroundWorkComplete = value;
                OnPropertyRaised("IsBackgroundWorkComplete");
            }
        }
        /// <summary>
        /// Makes a new worker for each run, so the handlers attached to an earlier worker stay on
        /// that worker. WorkerSupportsCancellation must be true, or CancelAsync throws
        /// InvalidOperationException.
        /// </summary>
        private void InitBackgroundWorker()
        {
            m_primaryBackgroundWorker = new BackgroundWorker();
            m_primaryBackgroundWorker.DoWork += PrimaryBackgroundWorker_DoWork;
            m_primaryBackgroundWorker.RunWorkerCompleted += PrimaryBackgroundWorker_RunWorkerCompleted;
            m_primaryBackgroundWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Activation runs only if DoWork stored a token and set ActionRequired. The window
        /// switches to Integrated only when the response carries both a subscriber id and a
        /// subscription status; otherwise it shows the error panel.
        /// </summary>
        private void PrimaryBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // DoWork sets ActionRequired only after it has stored a non-empty token.
                // Cancellation, denial, an empty exchange result and exceptions all leave other
                // states and take the else branch.
                if (WebgilityAuthorizationState == AuthorizationState.ActionRequired)
                {

                    // The token is read back from storage because DoWork hands it over there, not
                    // through the worker's result.
                    string PauthTokenFromStorage = Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_PAUTHTOKEN);
                    if (!string.IsNullOrEmpty(PauthTokenFromStorage))
                    {
                        string accessToken = PAUTHelper.GetAccessToken(PauthTokenFromStorage, m_AuthHeader, false);

                        if (!string.IsNullOrEmpty(accessToken))
                        {
                            string activationResponse = WebgilityAPI.Activate(accessToken);
                            if (!string.IsNullOrEmpty(activationResponse))
                            {
                                // Malformed JSON or a missing "Profile" object throws and is
                                // caught below. That sets ErrorCompleted.
                                JObject jsonActivationResponse = JObject.Parse(activationResponse);
                                string subscriberId = (string)jsonActivationResponse["Profile"]["SubscriberId"];
                                if (!string.IsNullOrEmpty(subscriberId))
                                {
                                    // The subscriber id is stored even when the status then turns
                                    // out empty. In that case the window still ends on Error.
                                    Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIBER_ID, subscriberId);
                                    string subscriptionStatus = (string)jsonActivationResponse["Profile"]["SubscriptionStatus"];

                                    if (!string.IsNullOrEmpty(subscriptionStatus))
                                    {
                                        Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS, subscriptionStatus); 
                                        ECommerceWindowState = ECommerceIntegrationWindowState.ECommerceIntegrated;
                                        NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "ECOMMERCE_ACTIVATION_SUCCESSFUL", "ECOMMERCE_INTEGRATION_SUCCESSFUL_POPUP");
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    TraceMessage.Error("Authorization Pending");
                }
            }
            catch (Exception ex)
            {
                WebgilityAuthorizationState = AuthorizationState.ErrorCompleted;
                TraceMessage.Error("ECommerceAddOnIntegrationViewModel.PrimaryBackgroundWorker_RunWorkerCompleted Exception: " + ex.ToString());
            }
            // Reached on every path, caught exceptions included. Any outcome short of Integrated,
            // such as a rolled-back denial or a cancellation, ends on the error panel.
            if (ECommerceWindowState != ECommerceIntegrationWindowState.ECommerceIntegrated)
            {
                ECommerceWindowState = ECommerceIntegrationWindowState.Error;
            }
        }

        /// <summary>
        /// Keys for the configuration lookups in the four properties above.
        /// </summary>
        private const string INTUITPROPERTY_DCE_KEY = "IntuitProperty";
        private const string PartnerUID_DCE_KEY = "PartnerUID";
        private const string AUTHORIZATIONSCOPE_DCE_KEY = "AuthorizationScope";
        private const string POSTAUTHNAV_DCE_KEY = "PostAuthNav";

        /// <summary>
        /// Runs on a pool thread. It reports only through the authorization state and storage,
        /// never through e.Result.
        /// </summary>
        private void PrimaryBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                using (HttpListener Listner = new HttpListener())
                {
                    // HttpListener needs a prefix ending in '/', which the redirect URL format
                    // supplies. Start throws if the port has been taken since it was chosen, and
                    // the general catch turns that into ErrorCompleted.
                    Listner.Prefixes.Add(m_PauthOptions.RedirectURL);
                    Listner.Start();

                    // Opens the authorization URL with the shell's default handler. The redirect
                    // back to the listener is the only signal that the user has finished.
                    Process.Start(m_pauthAuthorizationURL);

                    // Blocks the worker thread until the browser makes one request or the user
                    // cancels; cancellation is checked every half second while it waits.
                    Task<HttpListenerContext> contextTask = Listner.GetContextAsync();
                    while (!contextTask.Wait(500) && !m_primaryBackgroundWorker.CancellationPending && WebgilityAuthorizationState != AuthorizationState.ErrorCancelled)
                    {
                    }
                    // Either signal cancels. e.Cancel marks the run as cancelled for
                    // RunWorkerCompleted, and Close stops listening before the using block
                    // disposes the listener.
                    if (m_primaryBackgroundWorker.CancellationPending || WebgilityAuthorizationState == AuthorizationState.ErrorCancelled)
                    {
                        e.Cancel = true;
                        Listner.Close();
                        return;
                    }

                    // The task has already completed here, so reading Result does not block.
                    HttpListenerContext context = contextTask.Result;
                    // The query string is captured before the response is written and the listener
                    // is closed.
                    var queryString = context.Request.QueryString;

                    HttpListenerResponse response = context.Response;
                    // The page refreshes to the post-auth navigation address after 2 seconds, so
                    // the browser moves off the loopback page.
                    string responseString = string.Format("<html><head><meta http-equiv='refresh' content='2;url={0}'></head><body></body></html>", m_postAuthNav);
                    byte[] buffer = Encoding.UTF8.GetBytes(responseString);
                    // HttpListener requires the length to be set before the first write to the
                    // output stream.
                    response.ContentLength64 = buffer.Length;
                    using (Stream output = response.OutputStream)
                    {
                        // The response and the listener are closed once the write has finished,
                        // which is awaited before the stream is disposed.
                        output.WriteAsync(buffer, 0, buffer.Length).ContinueWith((task) =>
                        {

                            response.Close();
                            Listner.Close();
                        }).Wait();


                    }

                    // A response_token means consent was given. It is exchanged, and the result is
                    // stored for RunWorkerCompleted. An empty exchange result leaves the state at
                    // Initial, which the completion handler logs as pending before it shows the
                    // error panel.
                    if (!string.IsNullOrEmpty(queryString["response_token"]))
                    {

                        string pauthToken = PAUTHelper.GetPAUTTokens(m_AuthHeader, queryString["response_token"]);
                        if (!string.IsNullOrEmpty(pauthToken))
                        {
                            Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_PAUTHTOKEN, pauthToken);
                            WebgilityAuthorizationState = AuthorizationState.ActionRequired;
                        }
                    }
                    else if (queryString["error"] == "access_denied" || queryString["error_code"] == "access_denied")
                    {
                        WebgilityAuthorizationState = AuthorizationState.ErrorRolledBack;
                    }
                    else
                    {
                        // Any other callback is logged with its query and thrown into the catch
                        // below, which records the same ErrorCompleted state.
                        WebgilityAuthorizationState = AuthorizationState.ErrorCompleted;
                        TraceMessage.Error("ECommerceAddOnIntegrationViewModel.PrimaryBackgroundWorker_DoWork Error in callback: " + queryString.ToString());
                        throw new AuthorizationException { ErrorCode = AuthorizationErrorCode.ACCESSDENIED };
                    }
                }

            }
            catch (AuthorizationException ex)
            {
                WebgilityAuthorizationState = AuthorizationState.ErrorCompleted;
                TraceMessage.Error("ECommerceAddOnIntegrationViewModel.PrimaryBackgroundWorker_DoWork Exception: " + ex.ToString());
            }
            catch (Exception ex)
            {
                WebgilityAuthorizationState = AuthorizationState.ErrorCompleted;
                TraceMessage.Error("ECommerceAddOnIntegrationViewModel.PrimaryBackgroundWorker_DoWork Exception: " + ex.ToString());
            }
        }

        private static ECommerceAddOnIntegrationViewModel _viewModel;
        /// <summary>
        /// Created lazily on the first read, without a lock. Setting it to null makes the next read
        /// build a fresh instance in Processing.
        /// </summary>
        public static ECommerceAddOnIntegrationViewModel Instance
        {
            get
            {
                if (_viewModel == null)
                {
                    _viewModel = new ECommerceAddOnIntegrationViewModel();
                }
                return _viewModel;
            }
            set
            {
                _viewModel = value;
            }
        }
        /// <summary>
        /// Resets the state to Initial, builds the options and authorization URL, then starts the
        /// worker. Failures before the worker starts end in ErrorCompleted and the error panel.
        /// </summary>
        public void ExecuteWebgilityAuthAndActivate()
        {
            try
            {
                // Resetting to Initial clears a cancelled or failed state from an earlier run.
                // Without this, the new worker's wait loop would exit at once on ErrorCancelled.
                WebgilityAuthorizationState = AuthorizationState.Initial;

                // This is the single read of m_redirectURL for the run. Its port is shared by the
                // authorization URL and the listener.
                m_PauthOptions = new PAUTHOptions { RedirectURL = m_redirectURL, INTUIT_PROPERTY = m_intuitProperty, PARTNER_UID = m_partnerUID, AuthorizationScopes = m_authorizationScope };

                if (WebgilityAuthorizationState == AuthorizationState.Initial)
                {
                    // An AuthorizationException thrown while the URL is built lands in the first
                    // catch, before any worker exists.
                    m_pauthAuthorizationURL = PAUTHelper.GetAuthorizationURI(m_AuthHeader, m_PauthOptions);
                    InitBackgroundWorker();
                    // Returns immediately. The outcome arrives later through RunWorkerCompleted.
                    m_primaryBackgroundWorker.RunWorkerAsync();
                }
            }
            catch (AuthorizationException ex)
            {
                WebgilityAuthorizationState = AuthorizationState.ErrorCompleted;
                ECommerceWindowState = ECommerceIntegrationWindowState.Error;
                TraceMessage.Error("ECommerceAddOnIntegrationViewModel.ExecuteWebgilityAuthAndActivate Exception: " + ex.ToString());
            }
            catch (Exception ex)
            {
                WebgilityAuthorizationState = AuthorizationState.ErrorCompleted;
                ECommerceWindowState = ECommerceIntegrationWindowState.Error;
                TraceMessage.Error("ECommerceAddOnIntegrationViewModel.ExecuteWebgilityAuthAndActivate Exception: " + ex.ToString());
            }
        }
        public void CancelBackgroundWorker()
        {
            // Set before CancelAsync because DoWork's loop checks this state as well as
            // CancellationPending, so the loop exits within about half a second. The state is set
            // even when no worker is running.
            WebgilityAuthorizationState = AuthorizationState.ErrorCancelled;

            try
            {
                // CancelAsync is called only on a running worker. The catch records
                // ErrorCompleted, which replaces ErrorCancelled.
                if (m_primaryBackgroundWorker != null && m_primaryBackgroundWorker.IsBusy)
                {
                    m_primaryBackgroundWorker.CancelAsync();

                }
            }
            catch (Exception ex)
            {
                WebgilityAuthorizationState = AuthorizationState.ErrorCompleted;
                TraceMessage.Error("ECommerceAddOnIntegrationViewModel.CancelBackgroundWorker Exception: " + ex.ToString());
            }
        }
    }
}
