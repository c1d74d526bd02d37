/*
 * Shows a WPF window for activating an e-commerce add-on and binds it to a shared view model that
 * does the authorization work. The constructor sets the data context, fills labels and the
 * learn-more link from constants and configuration, and hooks window closing and hyperlink
 * navigation. Clicking activate disables the button, records a tracking event and asks the view
 * model to authorize and activate. Closing cancels an unfinished authorization, and it keeps the
 * window open while the view model reports background work still running.
 */
using PAuthHelper.Utils;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ManagedCommon.Utils.Tracing;

namespace SetUp.Windows.ECommerce
{
    /// <summary>
    /// Interaction logic for ECommerceAddOnIntegrationWindow.xaml
    /// </summary>
    public partial class ECommerceAddOnIntegrationWindow : Window
    {
        #region private members        
        #region UI strings
        /// <summary>
        /// Key names passed to the config engine, together with the e-commerce configuration
        /// section key, to look up link addresses.
        /// </summary>
        private const string _TermsURLKey = "TermsUrl";
        private const string _PrivacyURLKey = "PrivacyUrl";
        private const string _LearnMoreURLKey = "LearnMoreUrl";
        private const string _WindowTitle = "E-commerce";
        private const string _QuickBooksBrandingName = "QuickBooks Desktop";
        /// <summary>
        /// The embedded newline forces a line break in the text block, and the branding constant is
        /// joined in at compile time.
        /// </summary>
        private const string _ECommerceIntegrationPendingText = "Already purchased? Activate your account to simplify \n e-commerce management with " + _QuickBooksBrandingName + ".";
        private const string _ECommerceIntegrationPendingButtonText = "Activate";
        private const string _ECommerceIntegrationDoneText = "Webgility connected to \n" + _QuickBooksBrandingName + " company file.";
        private const string _ECommerceIntegrationDoneButtonText = "Done";
        #endregion
        /// <summary>
        /// Taken from the view model's static Instance, so any state it holds is shared with other
        /// users of that instance.
        /// </summary>
        private SetUp.ViewModel.ECommerceAddOnIntegrationViewModel viewModel;
        #endregion

        #region properties
        public string m_privacyTOSURL { get { return _m_privacyTOSURL; } set { this._m_privacyTOSURL = value; } }
        private string _m_privacyTOSURL = "https://quickbooks.webgility.com/terms-and-conditions";

        public string m_privacyStURL { get { return _m_privacyStURL; } set { this._m_privacyStURL = value; } }
        private string _m_privacyStURL = "https://www.webgility.com/privacy-policy";

        public string m_learnMoreURL { get { return _m_learnMoreURL; } set { this._m_learnMoreURL = value; } }
        /// <summary>
        /// Default learn-more address, used when the configuration lookup returns null.
        /// </summary>
        private string _m_learnMoreURL = "https://quickbooks.webgility.com";
        #endregion

        #region events
        public ECommerceAddOnIntegrationWindow()
        {
            viewModel = SetUp.ViewModel.ECommerceAddOnIntegrationViewModel.Instance;
            // InitializeComponent must run before IntitializeUIElementContent, because that method
            // writes to named elements created here.
            InitializeComponent();
            this.DataContext = viewModel;
            IntitializeUIElementContent();
            Closing += new System.ComponentModel.CancelEventHandler(ECommerceIntegrationWindow_Closing);
            // Registered as a routed handler on the window, so navigation requests from any
            // Hyperlink inside it reach Hyperlink_Click.
            this.AddHandler(Hyperlink.RequestNavigateEvent, new RoutedEventHandler(Hyperlink_Click));
        }

        void ECommerceIntegrationWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If the signin routine is not completed we need to cancel it.
            if (viewModel.WebgilityAuthorizationState != AuthorizationState.AuthorizationCompleted)
            {
                // Runs on every close attempt until authorization reaches the completed state,
                // including attempts that are then cancelled below.
                viewModel.CancelBackgroundWorker();
            }

            // if the background routines are not complete we need to not close the window
            if (viewModel.IsBackgroundWorkComplete == false)
            {
                // Cancelling keeps the window open, so the user cannot close it until the view
                // model reports that background work is complete.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// To click on the privacy and terms of use Link which redirects to webgillity website terms page
        /// To click on the learn more link which redirects to the webgility website services page
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a Hyperlink source is opened; for any other source nothing starts, but the
                // event is still marked handled.
                var hyperlink = e.OriginalSource as Hyperlink;
                if (hyperlink != null)
                {
                    var uri = hyperlink.NavigateUri.ToString();
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri));

                    // Only the learn-more link is tracked, matched by comparing address strings;
                    // the other links open without a tracking event.
                    if (uri.Equals(hlECommerceIntegrationPendingLearnMore.NavigateUri.ToString()))
                    {
                        ViewModel.NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "ECOMMERCE_LEARN_MORE_HYPERLINK_CLICKED", "ECOMMERCE_INTEGRATION_POPUP");
                    }
                }

                // If Process.Start throws, this line is skipped, so the event stays unhandled and
                // the failure is only logged.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Exception occured in launching the url : " + ex.Message);
            }
        }

        /// <summary>
        /// Button for Connect Webgility Click Event
        /// This launches the webgility authentication sequence and will create the account & intialize the desktop
        /// </summary>
        private void btnECommerceIntegrationPendingConnectWebgility_Click(object sender, RoutedEventArgs e)
        {
            Style grayButtonStyle = this.FindResource("GrayButtonStyle") as Style;
            // The gray style and the disabled state block a second activation from starting while
            // the first is still running.
            btnECommerceIntegrationPendingConnectWebgility.Style = grayButtonStyle;

            btnECommerceIntegrationPendingConnectWebgility.IsEnabled = false;

            ViewModel.NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "ECOMMERCE_ACTIVATE_CLICKED", "ECOMMERCE_INTEGRATION_POPUP");

            viewModel.ExecuteWebgilityAuthAndActivate();
        }

        /// <summary>
        /// Button for getting done click event
        /// This will close the ECommerce Integration Window
        /// </summary>
        private void btnECommerceIntegrationDone_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closing, so while background work is still running, this click leaves
            // the window open.
            this.Close();
        }
        #endregion

        #region private/ helper functions

        private void IntitializeUIElementContent()
        {
            this.Title = _WindowTitle;
            tbECommerceIntegrationPendingText.Text = _ECommerceIntegrationPendingText;
            btnECommerceIntegrationPendingConnectWebgility.Content = _ECommerceIntegrationPendingButtonText;
            tbECommerceIntegrationDoneText.Text = _ECommerceIntegrationDoneText;
            btnECommerceIntegrationDone.Content = _ECommerceIntegrationDoneButtonText;

            // A null config value falls back to the default address; a malformed configured value
            // makes the Uri constructor throw out of the window constructor.
            hlECommerceIntegrationPendingLearnMore.NavigateUri = new System.Uri(ManagedConfigEngine.ConfigEngine.Instance.GetValue(SetUp.Utils.Utility.ECOMMERCE_DCE_KEY, _LearnMoreURLKey) ?? _m_learnMoreURL);
        }
        #endregion
    }
}
