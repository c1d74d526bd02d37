/*
 * Code-behind for a CRM connector window whose visible strings come from ConfigEngine, with a
 * built-in constant used for any key whose lookup returns null. The constructor binds to the
 * shared CRMAddOnIntegrationViewModel instance, fills the named text elements and wires load,
 * close and hyperlink navigation handlers. Hyperlinks anywhere in the window open through one
 * routed handler, including those parsed into the EULA rich text box, and the Learn more button
 * reuses that handler. Accepting the EULA runs the view model's handler on a thread-pool task.
 * Closing is refused until the view model reports its background work complete.
 */
using ManagedCommon.Utils.Tracing;
using SetUp.ViewModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using static ManagedCommon.Utils.Tracing.TraceMessage;
using System.Threading.Tasks;
using ManagedConfigEngine;
using System.ComponentModel;

namespace SetUp.Windows.CRM
{
    /// <summary>
    /// Interaction logic for CRMAddOnIntegrationWindow.xaml
    /// </summary>
    public partial class CRMAddOnIntegrationWindow : Window
    {
        /// <summary>
        /// Holds the shared Instance rather than a new view model; the same object serves as
        /// DataContext and supplies IsBackgroundWorkComplete for the close check.
        /// </summary>
        private CRMAddOnIntegrationViewModel viewModel;
        /// <summary>
        /// These two names select the configuration section that every UI string below is looked up
        /// in.
        /// </summary>
        private const string _APPNAME = "CRM";
        private const string _UIELEMENTBLOCK = "UI ElementSection";
        /// <summary>
        /// This is not const because IntitializeUIElementContent may replace it from configuration
        /// before the Learn more button reads it.
        /// </summary>
        private string _CRMNotOptedLearnMoreLink = "https://quickbooks.intuit.example/desktop/enterprise/resources/switch-to-enterprise/diamond/";
        private const string _WindowTitle = "CRM connector";
        /// <summary>
        /// This and the other text constants are fallbacks, used only when the lookup for the
        /// matching key returns null.
        /// </summary>
        private const string _CRMNotOptedHeaderGetCRMText = "Get CRM Connector";
        private const string _CRMNotOptedBodyGetCRMDesc = "Simplify your work by connecting QuickBooks Enterprise Diamond with your CRM.";
        private const string _CRMNotOptedButtonText = "Learn more";
        private const string _CRMOptedCRMHeaderText = "Seamlessly connect QuickBooks Enterprise Diamond with your CRM";
        /// <summary>
        /// The fallback EULA holds inline XAML Hyperlink elements, so it must stay well-formed for
        /// convertTextToFlowDocument to load it.
        /// </summary>
        private const string _CRMOptedEulaText = "By completing this purchase,  you have created an account with ZentaVia and acknowledge that you have read and agree to ZentaVia’s Terms of Service and Privacy Statement. You can review the Terms and Privacy Statement prior to moving forward if you choose at <Hyperlink NavigateUri=\"https://www.zentavia.example/eula\">Terms of Service</Hyperlink> and <Hyperlink NavigateUri=\"https://www.zentavia.example/privacy-policy\">Privacy Statement</Hyperlink>";
        private const string _CRMOptedCallUsText = "Call us now";
        private const string _CRMOptedPhoneNumber = "800-555-0100";
        private const string _CRMOptedAcceptButtonName = "I accept";        
        private const string _CRMAlreadyIntegratedText = "Looks like CRM connector is already connected to QuickBooks Enterprise Diamond";
        private const string _GetNewCRMText = " Get a new CRM connector.";
        private const string _GetdisconnectCrmText = "";
        private const string _CRMMultiIntegrationGetassitance = "For additional information, call us ";
        private const string _CRMMultiIntegrationPhoneNumber = "800-555-0100";
        private const string _SomethingWentWrongText = "Something went wrong";
        private const string _UnableToProcessReqText = "We're unable to process the request at this time. Try again later.";
        private const string _InternetNotConnectedText = "No internet connection";
        private const string _CheckInternetConnectionText = "Check you internet connection and try again.";

        public CRMAddOnIntegrationWindow()
        {
            viewModel = CRMAddOnIntegrationViewModel.Instance;
            // InitializeComponent must run before IntitializeUIElementContent, which writes to the
            // named elements it creates.
            InitializeComponent();
            DataContext = viewModel;
            IntitializeUIElementContent();
            Loaded += CRMIntegrationWindow_Loaded;
            Closing += CRMIntegrationWindow_Closing;
            // Handling the bubbling RequestNavigate event at window level catches navigation from
            // every Hyperlink below it, including those built from the EULA XAML.
            AddHandler(Hyperlink.RequestNavigateEvent, new RoutedEventHandler(Hyperlink_Click));

        }

        /// <summary>
        /// CRMIntegrationWindow_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CRMIntegrationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The header image is set on Loaded from a resource rather than in the constructor.
            ShowHeaderImage();
        }

        /// <summary>
        /// Dynamically populate image 
        /// </summary>
        private void ShowHeaderImage()
        {
            // The as cast gives null if the resource is not an ImageSource, and FindResource
            // itself throws if the key is not found.
            HeaderImage.Source = FindResource("bannerLogoImage") as System.Windows.Media.ImageSource;
        }

        /// <summary>
        /// Keeps the window open until the background work is complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CRMIntegrationWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window open, and the close request is dropped rather than
            // queued, so the user must close again once the work is done.
            if (!viewModel.IsBackgroundWorkComplete)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// RequestNavigate Method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a Hyperlink source launches anything; other sources are still marked
                // handled.
                var hyperlink = e.OriginalSource as Hyperlink;
                if (hyperlink != null)
                    Process.Start(new ProcessStartInfo(hyperlink.NavigateUri.ToString()));
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // If launching throws, for example when NavigateUri is null, the error is logged
                // and the event is left unhandled.
                Error("Exception occured in launching the url : " + ex.Message);
            }
        }

        /// <summary>
        /// btnCRMNotOptedLearnMore_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCRMNotOptedLearnMore_Click(object sender, RoutedEventArgs e)
        {
            // automatically launch default browser 
            Hyperlink hyperlink = new Hyperlink();
            // This constructor sets OriginalSource to the hyperlink, which Hyperlink_Click reads;
            // the routed event lets it mark the args handled.
            RoutedEventArgs args = new RoutedEventArgs(Hyperlink.ClickEvent, hyperlink);
            // Setting NavigateUri after the args are built still works because the args refer to
            // this hyperlink object; a malformed configured link makes new Uri throw here, outside
            // any catch.
            hyperlink.NavigateUri = new Uri(_CRMNotOptedLearnMoreLink);
            Hyperlink_Click(sender, args);
        }

        /// <summary>
        /// Accepts the EULA on a background thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnEulaAccept(object sender, RoutedEventArgs e)
        {
            // Task.Run keeps the UI thread free while the view model handles acceptance, and the
            // await resumes on the UI thread afterwards.
            await Task.Run(() =>
                   viewModel.OnEulaAccept(sender, e));
        }


        /// <summary>
        /// Close button click to close the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_CloseClick(object sender, RoutedEventArgs e)
        {
            // Close goes through CRMIntegrationWindow_Closing, so this button has no effect while
            // background work is running.
            Close();
        }

        /// <summary>
        /// IntitializeUIElementContent
        /// </summary>
        private void IntitializeUIElementContent()
        {

            // Each lookup falls back with ??, so only a null result picks the built-in text, and a
            // blank configured value is shown as is.
            Title = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "WindowTitle") ?? _WindowTitle;
            tbNotOptedGetCRMText.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMNotOptedHeaderGetCRMText") ?? _CRMNotOptedHeaderGetCRMText;
            tbCRMNotOptedGetCRMDesc.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMNotOptedBodyGetCRMDesc") ?? _CRMNotOptedBodyGetCRMDesc;
            btnCRMNotOptedLearnMore.Content = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMNotOptedButtonText") ?? _CRMNotOptedButtonText;
            // Read here, once, so a configured link replaces the field for the life of this
            // window.
            _CRMNotOptedLearnMoreLink = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "LearnMoreLink") ?? _CRMNotOptedLearnMoreLink;
            tbCRMOptedCRMHeaderText.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMOptedCRMHeaderText") ?? _CRMOptedCRMHeaderText;
            // The EULA value is parsed as inline XAML inside one Paragraph. A configured override
            // must be valid inline content, with links given as Hyperlink NavigateUri; a blank or
            // unparsable one gives way to the built-in text.
            rtbCRMOptedEulaText.Document = convertTextToFlowDocument(ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMOptedEulaText") ?? _CRMOptedEulaText) ?? convertTextToFlowDocument(_CRMOptedEulaText);
            tbCRMOptedCallUsText.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMOptedCallUsText") ?? _CRMOptedCallUsText;
            tbCRMOptedPhoneNumber.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMOptedPhoneNumber") ?? _CRMOptedPhoneNumber;
            btnCRMOptedAcceptEula.Content = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMOptedAcceptButtonName") ?? _CRMOptedAcceptButtonName;
            tbCRMAlreadyIntegrated.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMAlreadyIntegratedText") ?? _CRMAlreadyIntegratedText;
            tbGetNewCrm.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "GetNewCrmText") ?? _GetNewCRMText;
            tbGetdisconnectCrm.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "GetdisconnectCrmText") ?? _GetdisconnectCrmText;
            tbCRMMultiIntegrationGetassitance.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMMultiIntegrationGetassitance") ?? _CRMMultiIntegrationGetassitance;
            tbCRMMultiIntegrationPhoneNumber.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CRMMultiIntegrationPhoneNumber") ?? _CRMMultiIntegrationPhoneNumber;
            // The error and connection texts are set here once, whatever state the window later
            // shows.
            tbSomethingWentWrong.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "SomethingWentWrongText") ?? _SomethingWentWrongText;
            tbUnableToProcessReq.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "UnableToProcessReqText") ?? _UnableToProcessReqText;
            tbInternetNotConnected.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "InternetNotConnectedText") ?? _InternetNotConnectedText;
            tbCheckInternetConnectionText.Text = ConfigEngine.Instance.GetValue(_APPNAME, _UIELEMENTBLOCK, "CheckInternetConnectionText") ?? _CheckInternetConnectionText;
        }

        /// <summary>
        /// Converts EULA text to RichText Box
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private FlowDocument convertTextToFlowDocument(string text)
        {
            try
            {
                // Together these checks reject null, empty and whitespace-only text by returning
                // null, so the caller can fall back.
                if (!string.IsNullOrEmpty(text) && text.Trim() != string.Empty)
                {
                    // The text is spliced inside one Paragraph of a FlowDocument in the
                    // presentation namespace, so it must be inline content with markup characters
                    // escaped.
                    string xaml = "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
                    xaml += "<Paragraph>";
                    xaml += text;
                    xaml += "</Paragraph></FlowDocument>";
                    // The string is encoded as UTF-8 and parsed by XamlReader; a parse error lands
                    // in the catch below, is logged, and yields null.
                    return (FlowDocument)XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(xaml)));
                }

            }
            catch (Exception e)
            {
                Error("Error occured in converting text to flow document" + e.Message);
            }
            return null;
        }

    }
}
