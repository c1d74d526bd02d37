/*
 * Runs a WPF window that walks the user through a series of screens and then either creates a new
 * company file or, in update mode, saves edited company info. The screens are a setup choice, an
 * optional login and the business details. Navigation only swaps the visibility of child controls
 * in response to their next and back events. Which screen comes next depends on OII mode,
 * IsReadyToShowIPP, a config switch and the for-someone-else choice. Continuing from the detail
 * screen serializes a BusinessContact to XML for the proxy call; on success the window pushes data
 * to the cloud, may start a background merchant order, clears showWarn and closes. The Closing
 * handler reads showWarn, and PreFillDataFromServer uses the last processed email to skip repeat
 * server calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using ManagedCommon.Utils.Tracing;
using SetUp.ViewModel;
using SetUp.Utils;
using System.Net;
using System.Xml.Serialization;
using System.IO;
using SetUp.QIM;
using SetUp.IPPAPIs;
using System.Windows.Interop;
using System.ComponentModel;
using System.Windows.Automation.Peers;
using NAAUTHTOOLLib;
using OnBoardingServiceAccess.Consumer;
using System.Reflection;
using OnBoardingServiceAccess.CDM;
using DataSyncUtils;
using System.Text.RegularExpressions;
using ROAHelper.Utils;
using ROAHelper.Model;
using IUSIntegrator;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for ESIMainUserControl.xaml
    /// </summary>
    public partial class ESIMainUserControl : Window
    {
        /// <summary>
        /// Both the forward and the back navigation handlers show this message and title together
        /// whenever the user chose to set up the file for someone else while the login screen would
        /// otherwise appear.
        /// </summary>
        string MSG_STR_SKIPMESSAGE = "This step will be completed by your client when they\nare online and open their company file for the first time.";
        string MSG_STR_SKIPMESSAGE_TITLE = "Skip this step";

        /// <summary>
        /// The progress images come in pairs. The constructor loads the NOLOGIN pair when
        /// mgrVisibility reports that login cannot be shown and the YESLOGIN pair otherwise, then
        /// assigns them to the BusinessInformation and DetailScreen images.
        /// </summary>
        const string BUSINESS_NOLOGIN = "/SetUp;Component/Resources/Images/ProgressImage-02.png";
        const string BUSINESS_YESLOGIN = "/SetUp;Component/Resources/Images/progress_ESILogin_03.png";
        const string DETAIL_NOLOGIN = "/SetUp;Component/Resources/Images/ProgressImage-03.png";
        const string DETAIL_YESLOGIN = "/SetUp;Component/Resources/Images/progress_meter_2a.png";

        /// <summary>
        /// Prefix for every TrackUserSelection and TrackLoginSync string sent from this window,
        /// e.g. "ESI : ESIUpdateScreen Save button clicked".
        /// </summary>
        string CURRENT_TRACKING_WINDOW = "ESI";

        /// <summary>
        /// These are the target ownership values for the merchant order; GetMappedCompanyType maps
        /// the tax-structure combo text onto exactly these five strings.
        /// </summary>
        const string OWNERSHIPTYPE_SOLEPROPRIETORSHIP = "Sole Proprietorship";
        const string OWNERSHIPTYPE_PARTNERSHIP = "Partnership";
        const string OWNERSHIPTYPE_LLC = "Limited Liability Corp";
        const string OWNERSHIPTYPE_CORPORATION = "Corporation";
        const string OWNERSHIPTYPE_NONPROFIT = "Non-Profit Organization";

        const string LOCALEENUS = "en-US";

        /// <summary>
        /// The realm ID read from IPPOperationMgr just before the merchant order is built.
        /// CallServiceForMerchantOrder puts it on the order when it is non-empty, and the
        /// completion handler falls back to the order's own realm only when it is still empty.
        /// </summary>
        private string realmIdForCreateCompany = string.Empty;

        private Utils.ProxyToQB m_ProxyToQB;
        /// <summary>
        /// Set at the start of the constructor to the most recently constructed window; SaveClick
        /// reaches the dialog helper through it.
        /// </summary>
        static ESIMainUserControl instance = null;
        
        /// <summary>
        /// Emails longer than this are not copied from the login control: a 100-character address
        /// leaves the contact email unset and the BusinessInformation email box unfilled.
        /// </summary>
        int MAX_QB_EMAIL_LENGTH = 99;

        private IntPtr _qbParent = new IntPtr(0);

        public static ESIMainUserControl Instance
        {
            get
            {
                return instance;
            }
        }

        public IntPtr QBParent
        {
            get
            {
                return _qbParent;
            }
            set
            {
                _qbParent = value;
            }
        }

        /// <summary>
        /// Filled by LoadOnBoardingServiceAccessConsumerObject on the background worker each time
        /// FindAndCreateMerchantAccount runs; it stays null if the loaded factory returns null.
        /// </summary>
        IOnBoardingServiceAccessConsumer onBoardingServiceConsumer;
       
        /// <summary>
        /// The optional string flag switches the window into update mode, which opens directly on
        /// DetailScreen, relabels it and prefills it from the open company file. Any value other
        /// than "true" starts on the setup screen instead. Navigation handlers are attached only
        /// after the mode-specific setup.
        /// </summary>
        public ESIMainUserControl(IntPtr Parent, string skipsSetUpUserscreen = "false")
        {
            // Assigning the static first makes Instance refer to this window until another window
            // of this type is constructed.
            instance = this;
            m_ProxyToQB = new Utils.ProxyToQB();
            // The argument-less OIIDuringCreateCompany overload is the one the handlers below
            // consult to choose their OII branches.
            m_ProxyToQB.OIIDuringCreateCompany(true);
             InitializeComponent();
            // Resets the shared IPPOperationMgr singleton before any login on this window;
            // post-processing later reads its IppRealmId.
            IPPOperationMgr.IPPinstance.ResetIPPOpsMgr();
            // mgrVisibility is a field initializer, so it already exists here. Its system check
            // runs before the IsReadyToShowIPP calls below that pick the images and the
            // navigation.
            mgrVisibility.DoSystemCheck();
            this.Closing += new System.ComponentModel.CancelEventHandler(FormClosingEventCancle_Closing);
           // This is a plain string comparison: only the exact lowercase "true" selects update
           // mode, and "True" does not.
           if (skipsSetUpUserscreen == "true")
            {
               
                SetupScreenUserControl.Visibility = Visibility.Hidden;
                DetailScreen.Visibility = Visibility.Visible;
               
                // In update mode the detail screen is retitled and its continue button is
                // relabelled "Save". BusinessInformation_NextScreenNavigation later checks that
                // exact label to save rather than create.
                this.DetailScreen.Txt_Tell_us_abt.Content = "Update Business Info";
                this.DetailScreen.Txt_Enter_the.FontSize = 13.0;
                this.DetailScreen.Txt_Enter_the.Content =
                    "Verify your business info and make updates, if required. These are captured from the company file you imported.";
                this.DetailScreen.Lbl_CoName.Content = "Company name";
                this.DetailScreen.btn_Continue.Content = "Save";
                this.DetailScreen.btn_Back.Visibility = Visibility.Hidden;
                this.DetailScreen.lblBusinessName.Visibility = Visibility.Visible;

                // This pref decides whether the skip link may be offered again; a literal "true"
                // hides it, and any other value, including empty, shows it.
                string skipvalueForCompanyFileName = m_ProxyToQB.getCompanyInfoFromPref("CFNAME_UPDATE_SCREEN_SKIPPED");
                if (skipvalueForCompanyFileName == "true")
                {
                    this.DetailScreen.textBlock_skipForNow.Visibility = Visibility.Hidden;
                    TraceMessage.Info("Max no of skips reached, SkipNow button is hidden");
                    m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : Max no of skips reached, SkipNow button is hidden");
                }
                else
                {
                    this.DetailScreen.textBlock_skipForNow.Visibility = Visibility.Visible;
                    TraceMessage.Info("Max no of skips not reached, SkipNow button is visible");
                    m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : Max no of skips not reached, SkipNow button is visible");
                }

                // The business name box is seeded from the company file name on disk, not from a
                // stored preference.
                this.DetailScreen.txtBox_BusinessName.Text = m_ProxyToQB.GetCompanyFilenameFromDisk();

                // The stored industry ID is kept even when GetIndustryName returns empty; in that
                // case the industry box stays editable.
                this.DetailScreen.StrIDIndustryList = m_ProxyToQB.getCompanyInfoFromPref("STARTERINDUSTRYID");
                string industryName = m_ProxyToQB.GetIndustryName();

                // When the file already has an industry, the field is locked and its help link and
                // required marker are hidden, so the user cannot change it here.
                if (!string.IsNullOrEmpty(industryName))
                {
                    this.DetailScreen.txtBox_IndustryList.Text = this.DetailScreen.StrNameIndustryList = industryName;
                    this.DetailScreen.txtBox_IndustryList.IsEnabled = false;
                    this.DetailScreen.Txt_Helpme.Visibility = Visibility.Hidden;
                    this.DetailScreen.Astrx_Industry.Visibility = Visibility.Hidden;
                    TraceMessage.Info("IndustryName Info present in Company File");
                    m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : IndustryName Info present in Company File");
                }

                String companyType = m_ProxyToQB.GetCompanyType();

                // The company type follows the same locking rule: a non-empty value is selected in
                // the combo and the combo is disabled.
                if (!string.IsNullOrEmpty(companyType))
                {
                    this.DetailScreen.cmbBox_TaxStructure.SelectedItem = companyType;
                    this.DetailScreen.cmbBox_TaxStructure.IsEnabled = false;
                    this.DetailScreen.textBlock1.Visibility = Visibility.Hidden;
                    this.DetailScreen.Astrx_CoType.Visibility = Visibility.Hidden;
                    TraceMessage.Info("CompanyType Info present in Company File");
                    m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : CompanyType Info present in Company File");
                }



                // The remaining fields are prefilled from prefs and the proxy but stay editable.
                this.DetailScreen.txtBox_OwnerEmailId.Text = m_ProxyToQB.getCompanyInfoFromPref("ADMINEMAILID");
                this.DetailScreen.txtBox_TaxID.Text = m_ProxyToQB.GetEIN();
                this.DetailScreen.txtBoxPhone.Text = m_ProxyToQB.GetPhoneNumber();
                this.DetailScreen.txtBoxAddress1.Text = m_ProxyToQB.getCompanyInfoFromPref("LEGALADDR1");
                this.DetailScreen.txtBoxAddress2.Text = m_ProxyToQB.getCompanyInfoFromPref("LEGALADDR2");
                this.DetailScreen.txtBoxCity.Text = m_ProxyToQB.GetCity();
                this.DetailScreen.CmbBox_StateName.SelectedItem = m_ProxyToQB.GetState();
                this.DetailScreen.txtBoxZip.Text = m_ProxyToQB.GetZip();
                TraceMessage.Info("ESIUpdateScreen loaded with prefilled data");
                m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : ESIUpdateScreen loaded with prefilled data");

            }
            else
            {
                // Outside update mode the skip link is always hidden and the setup screen is the
                // first screen shown.
                SetupScreenUserControl.Visibility = Visibility.Visible;
                this.DetailScreen.textBlock_skipForNow.Visibility = Visibility.Hidden;
            }       
            // DetailScreen's next event goes straight to BusinessInformation_NextScreenNavigation,
            // so continuing from the detail screen creates or saves the company without passing
            // through the BusinessInformation screen.
            this.SetupScreenUserControl.ScreenChanged += new btn_QuickSetup_ScreenChanged(SetupScreenUserControl_ScreenChanged);
            this.DetailScreen.BackScreenNavigation += new btn_Back_ScreenChanged(DetailScreen_BackScreenNavigation);
            this.DetailScreen.NextScreenNavigation += new btn_Next_ScreenChanged(BusinessInformation_NextScreenNavigation);

            this.ReviewScreen.BackScreenNavigation += new btnBack_ReviewScreenNavigate(ReviewScreen_BackScreenNavigation);
            this.ReviewScreen.NextScreenNavigation += new btnCreateCompany_ReviewScreenNavigate(ReviewScreen_NextScreenNavigation);

            this.BusinessInformation.NextScreenNavigation += new btnCreateCompany_BusinessInfoScreenNavigate(BusinessInformation_NextScreenNavigation);
            this.BusinessInformation.BackScreenNavigation += new btnBack_BusinessInfoScreenNavigate(BusinessInformation_BackScreenNavigation);

            this.IPPLogin.BackScreenNavigation += new IPPLogin.btn_IPPBack_ScreenChanged(IPPLogin_BackScreenNavigation);
            this.IPPLogin.NextScreenNavigation += new IPPLogin.btn_IPPNext_ScreenChanged(IPPLogin_NextScreenNavigation);

            // PreviewKeyDown tunnels from the window down, so Escape is seen here even when a
            // child text box has focus. The resulting Close still runs the Closing handler and its
            // leave prompt.
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);
           
            m_ProxyToQB.QuickSetupInitializeMiscFields();
            // Stored globally so that SaveClick can make the sign-in popup owned by this native
            // parent handle.
            Utils.ESIConstants.QBParent = Parent;
            BitmapImage bimpPsdLayer;
            BitmapImage bimpDetailImage;
            // When login cannot be shown, the privacy link on BusinessInformation is hidden as
            // well.
            if (!mgrVisibility.IsReadyToShowIPP())
            {
                bimpPsdLayer = new BitmapImage(new Uri(BUSINESS_NOLOGIN, UriKind.Relative));
                bimpDetailImage = new BitmapImage(new Uri(DETAIL_NOLOGIN, UriKind.Relative));
                //not ready to show IPP
                this.BusinessInformation.linkPrivacy.Visibility = Visibility.Hidden;
            }
            else
            {
                bimpPsdLayer = new BitmapImage(new Uri(BUSINESS_YESLOGIN, UriKind.Relative));
                bimpDetailImage = new BitmapImage(new Uri(DETAIL_YESLOGIN, UriKind.Relative));
            }
            this.BusinessInformation.PsdLayer.Source = bimpPsdLayer;
            this.DetailScreen.progress_01.Source = bimpDetailImage;
                // Only SKUs containing "bel" swap the window icon; if the icon resource cannot be
                // loaded, the error is logged and the default icon stays.
                string Sku = QuickSetupViewModel.Instance.SKU;
                if (!string.IsNullOrEmpty(Sku))
                {
                    if (Sku.Contains("bel"))
                    {
                        try
                        {
                            Uri BelLogo = new Uri(@"pack://application:,,,/SetUp;Component/Resources/Images/qbbel.ico", UriKind.RelativeOrAbsolute);
                            this.Icon = BitmapFrame.Create(BelLogo);

                        }
                        catch (Exception e)
                        {
                            TraceMessage.Info("Bel Logo not found:" + e.ToString());
                        }
                    }
                }
   

        }


        #region Events

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Back from BusinessInformation returns to DetailScreen and records the back-to-home
        /// tracking code.
        /// </summary>
        private void BusinessInformation_BackScreenNavigation(object sender, RoutedEventArgs e)
        {
            BusinessInformation.Visibility = Visibility.Hidden;
            m_ProxyToQB.TrackFormObjEvent(Constants.TrackingCode.QuickBooksSetupBackToHome);
            DetailScreen.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Collects the detail screen into a BusinessContact, serializes it to UTF-8 XML, and
        /// passes that XML to SaveCompanyInfo in update mode or to CreateCompany otherwise. Only
        /// when that call succeeds does it push data to the cloud, log the OII outcome, start the
        /// PaaF merchant order, clear showWarn and close the window. Exceptions are logged and not
        /// rethrown; one raised before the success branch leaves the window open.
        /// </summary>
        private void BusinessInformation_NextScreenNavigation(object sender, RoutedEventArgs e)
        {
            MemoryStream memStmBusinessInfo = new MemoryStream();
            XmlTextWriter xmlTxtWriterBusinessInfo = null;
            try
            {
                //First fetch the business information into the structure BusinessContact and then serialize it to an Xml.

                BusinessContact busContactStruct = new BusinessContact();
                // BusinessName also serves as LegalName, and together with FolderPath it forms the
                // new file's path in the create call.
                busContactStruct.BusinessName = DetailScreen.txtBox_BusinessName.Text;
                busContactStruct.FolderPath = DetailScreen.FolderPath;
                busContactStruct.IndustryListID = DetailScreen.StrIDIndustryList;
                busContactStruct.IndustryName = DetailScreen.StrNameIndustryList;
                // If no tax structure is selected, SelectedItem is null and ToString throws. The
                // outer catch logs this, so nothing is saved or created.
                busContactStruct.TaxTypeForPaaf = DetailScreen.cmbBox_TaxStructure.SelectedItem.ToString();
                busContactStruct.CompanyType = DetailScreen.StrIDCompanyType;
                busContactStruct.LegalName = DetailScreen.txtBox_BusinessName.Text;
                busContactStruct.Address1 = DetailScreen.txtBoxAddress1.Text;
                busContactStruct.Address2 = DetailScreen.txtBoxAddress2.Text;
                busContactStruct.City = DetailScreen.txtBoxCity.Text;
                busContactStruct.TaxId = DetailScreen.txtBox_TaxID.Text;
               
                // Null country and state IDs are sent as empty strings.
                // updateCompanyDataToIUSCloud sets a cloud country only when Country is "0".
                if (DetailScreen.CountryID != null)
                    busContactStruct.Country = DetailScreen.CountryID;
                else
                    busContactStruct.Country = "";
                // The email is taken from the login control only outside OII mode, when login can
                // be shown, and when it fits MAX_QB_EMAIL_LENGTH; otherwise Email stays unset.
                if (!m_ProxyToQB.OIIDuringCreateCompany() && mgrVisibility.IsReadyToShowIPP() &&
                    IPPLogin.GetCurrentEmailid().Length <= MAX_QB_EMAIL_LENGTH)
                {
                    busContactStruct.Email = IPPLogin.GetCurrentEmailid();
                }
                if (DetailScreen.StateID != null)
                {
                    busContactStruct.State = DetailScreen.StateID;
                    busContactStruct.StateName = DetailScreen.StateName;
                }
                else
                {
                    busContactStruct.State = "";
                    busContactStruct.StateName = "";
                }
                
                busContactStruct.Website = "";
                busContactStruct.Zip = DetailScreen.txtBoxZip.Text;
                busContactStruct.Phone = DetailScreen.txtBoxPhone.Text;
                // HasUserCreatedRealm is set only when OAuth tokens exist; otherwise it keeps the
                // default of the BusinessContact type.
                if (FEATURESBRIDGE.CheckIdentityManagerOAuthTokensExist())
                {
                    busContactStruct.HasUserCreatedRealm = "TRUE";
                }
                //If the OII is enabled, we pass more parameters to initialize the OII realm in the preferences.
                if (m_ProxyToQB.OIIDuringCreateCompany())
                {
                    // In OII mode MaxSkipDays is always filled; the remaining reminder fields
                    // depend on whether this is a someone-else setup.
                    busContactStruct.MaxSkipDays = Utils.Helper.GetTotalSkipDays(true);
                    if (IPPLogin.OIINonAdminSkip)
                    {
                        // For someone-else setups the reminder date is today plus
                        // GetSomeoneElseRemindMeDays and the start date is today. Both use
                        // MM/dd/yyyy in invariant culture, so the stored text does not follow the
                        // user's locale; with 3 days, for example, the reminder is three days
                        // after today.
                        int remdaysManual;
                        remdaysManual = OIIREALMMGMT.GetSomeoneElseRemindMeDays();
                        busContactStruct.NonAdminOIISkipped = "true";
                        busContactStruct.RemindToLogin = System.DateTime.Today.AddDays(remdaysManual).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        busContactStruct.RemindMeStartDate = System.DateTime.Today.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        if (IPPLogin.loginDeferredFor == -1)
                        {//for first time default value, { -1 = 7 days, 0 = never, positive number = days chosen by the user }
                            // Writing 7 back into IPPLogin.loginDeferredFor matters later: the
                            // post-processing log then reports "FORMYSELF WITH 7 DAYS SKIP",
                            // whereas -1 would take neither of its branches.
                            IPPLogin.loginDeferredFor = 7;
                        }
                        // A positive deferral such as 7 sets RemindToLogin to seven days from
                        // today and starts OIISkipCount at "1". A value of 0 instead stores "-1"
                        // as the reminder and sets no skip count or start date.
                        if (IPPLogin.loginDeferredFor > 0)
                        { // user has deferred the login for some days
                            busContactStruct.RemindToLogin = System.DateTime.Today.AddDays(IPPLogin.loginDeferredFor).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            busContactStruct.OIISkipCount = "1";
                            busContactStruct.RemindMeStartDate = System.DateTime.Today.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        if (IPPLogin.loginDeferredFor == 0)
                        {//User selected the option Never
                            busContactStruct.RemindToLogin = "-1";
                        }
                    } 
                    // In OII mode the admin email comes from the owner email box; the
                    // post-processing log writes it in masked form.
                    busContactStruct.AdminEmailID = DetailScreen.txtBox_OwnerEmailId.Text;
                }
                XmlSerializer busContactSer = new XmlSerializer(typeof(BusinessContact));
                //Serializing the structure to the Xml stream

                xmlTxtWriterBusinessInfo = new XmlTextWriter(memStmBusinessInfo, Encoding.UTF8);
                busContactSer.Serialize(xmlTxtWriterBusinessInfo, busContactStruct);
                // The writer's BaseStream is the same MemoryStream it was built on, so ToArray
                // returns the serialized XML bytes.
                memStmBusinessInfo = (MemoryStream)xmlTxtWriterBusinessInfo.BaseStream;
                string stringXmlInfo = ESIUtility.UTF8ByteArrayToString(memStmBusinessInfo.ToArray());

                TraceMessage.Info("Business Info XML: " + stringXmlInfo);

                // The chart-of-accounts IDs are joined only for the trace; for example, {1, 5, 9}
                // becomes "1,5,9". CreateCompany receives the int array itself together with its
                // length.
                string[] strCOA = Array.ConvertAll(DetailScreen.ChartofAccounts, new Converter<int, string>(ConvertIntToString));
                string strQbXml = string.Join(",", strCOA);
                TraceMessage.Info("COA: " + strQbXml);

                // The native handle of this window is passed to the create call as the parent.
                IntPtr QBParent = new WindowInteropHelper(this).Handle;
                bool createCompanyResult = false;
                // Content is compared with the literal "Save" that the constructor sets in update
                // mode; any other label takes the create path.
                if(DetailScreen.btn_Continue.Content.Equals("Save")){
                    createCompanyResult = m_ProxyToQB.SaveCompanyInfo(stringXmlInfo);
                    TraceMessage.Info("ESIUpdateScreen : Save button clicked");
                    m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : ESIUpdateScreen Save button clicked");
                    if(createCompanyResult){
                        // After a successful save the sign-in popup is shown modally, so execution
                        // waits here until the user closes it before post-processing continues.
                        SaveClick(sender, e);
                        TraceMessage.Info("ESIUpdateScreen : AccountSignIn popup launched");
                        m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : AccountSignIn popup launched");
                    }
                }else{
                    // The file path is FolderPath, the platform separator, then BusinessName: for
                    // example, "C:\Data" and "Shop" give "C:\Data\Shop".
                    createCompanyResult = m_ProxyToQB.CreateCompany(busContactStruct.FolderPath + System.IO.Path.DirectorySeparatorChar + busContactStruct.BusinessName, stringXmlInfo, DetailScreen.ChartofAccounts, DetailScreen.ChartofAccounts.Length, QBParent);
                }

                #region Post processing
                if (createCompanyResult)
                {

                    // The cloud update runs after either a successful save or a successful create.
                    updateCompanyDataToIUSCloud(busContactStruct);

                    if (m_ProxyToQB.OIIDuringCreateCompany())
                    {

                        string LogMessage = "COMPANYFILECREATE";
                        // Masks the admin email as its first character, four asterisks, then
                        // everything from the character before '@'. For "abcd@x", '@' is at index
                        // 4, so Substring(3) gives "d@x" and the result is "a****d@x".
                        string AdminEmailIDformatted = string.Format("{0}****{1}", busContactStruct.AdminEmailID[0], busContactStruct.AdminEmailID.Substring(busContactStruct.AdminEmailID.IndexOf('@') - 1));
                        // The log text records which flow ran: for someone else, for myself with a
                        // day count or "never", or without internet. A for-myself run whose
                        // loginDeferredFor is still -1 adds nothing before the email part.
                        if (SetupScreenUserControl.IsSetUpFileForOthersFlow())
                        {
                            LogMessage += " FORSOMEONEELSE ";
                        }
                        else
                        {
                            if (IPPLogin.IsInternetLive())
                            {
                                if (IPPLogin.loginDeferredFor > -1)
                                {
                                    if (IPPLogin.loginDeferredFor > 0)
                                    {
                                        LogMessage += " FORMYSELF WITH " + IPPLogin.loginDeferredFor.ToString() + " DAYS SKIP";
                                    }
                                    else
                                    {
                                        LogMessage += " FORMYSELF  WITHNEVER ";
                                    }
                                }
                            }
                            else
                            {
                                LogMessage += " WITHOUTINTERNET ";
                            }
                        }
                        LogMessage += " with admin email ID " + AdminEmailIDformatted;
                        // The login-sync event is tracked only when no OAuth2 header can be
                        // obtained for the current user.
                        if (IUSHelper.GetOAuth2Header(new IUSOptions(IPPLogin.GetCurrentEmailidOrUserID(), false, null)) == null)
                        {
                            m_ProxyToQB.TrackLoginSync(CURRENT_TRACKING_WINDOW + LogMessage);
                            TraceMessage.Info("ESIMainusercontroller "+ LogMessage);
                        }

                    }
                }
                // PaaF work needs all of the following: a successful create or save, PaaF enabled,
                // a SKU without "bel", a flavor without "bookkeeper", a single license and
                // existing OAuth tokens.
                bool isPaaFEnabled = m_ProxyToQB.IsPaaFEnabled();
                if (createCompanyResult && isPaaFEnabled)
                {
                    var sku = SetUp.ViewModel.QuickSetupViewModel.Instance.SKU;
                    var  flavor = SetUp.ViewModel.QuickSetupViewModel.Instance._flavor;
                    if (!sku.Contains("bel") && !flavor.Contains("bookkeeper") && ProxyToQB.IsSingleLicense() && QBIdentityManager.Instance.GetOauthTokens() != null)
                    {
                        // The status is set to 1 before the order is attempted; the worker's
                        // completion handler later sets it again, to 1 or 0 depending on the
                        // outcome.
                        m_ProxyToQB.SetPaafStatusFromESI(1);
                        try
                        {
                            // The realm is read inside its own try, so a failure here is logged
                            // and the merchant order is still attempted without a realm ID.
                            IPPOperationMgr ippOperation = IPPOperationMgr.IPPinstance;
                            if (ippOperation != null && !string.IsNullOrEmpty(ippOperation.IppRealmId))
                            {
                                realmIdForCreateCompany = ippOperation.IppRealmId;
                            }
                        }
                        catch (Exception ex)
                        {
                            TraceMessage.Error(ex.ToString());
                        }

                        // CallServiceForMerchantOrder returns as soon as its background worker
                        // starts, so the state is stored and the window may close before the order
                        // finishes.
                        CallServiceForMerchantOrder();
                        var stateName = DetailScreen.StateName;
                        m_ProxyToQB.SetCompanyState(stateName);
                    }

                }
                // The Closing handler reads showWarn: true keeps the leave-confirmation prompt
                // armed, and false lets the Hide and Close below pass without a prompt.
                if (!createCompanyResult)
                {
                    QuickSetupViewModel.Instance.showWarn = true;
                }
                else
                {
                    QuickSetupViewModel.Instance.showWarn = false;
                    // Close raises Closing, which runs the ROA cleanup; the follow-up commands
                    // below are still issued after the window has closed.
                    Window.GetWindow(this).Hide();
                    Window.GetWindow(this).Close();

                    // Accountant-type flavors go on to the set-up tasks. Other flavors open the
                    // marketing page only when not setting up for someone else, and show progress
                    // there only when login can be shown.
                    if (SetUp.ViewModel.QuickSetupViewModel.Instance._flavor == "accountant" || SetUp.ViewModel.QuickSetupViewModel.Instance._flavor == "belacct" || SetUp.ViewModel.QuickSetupViewModel.Instance._flavor == "bookkeeper")
                        m_ProxyToQB.ExecQBCommand("qbw:" + "SetUpTasks" + "?" + "Option" + "=" + "FromESI");
                    else if (!IPPLogin.IsSetUpFileForOthersFlow)
                    {
                        if (mgrVisibility.IsReadyToShowIPP())
                        {
                            m_ProxyToQB.ExecQBCommandDelayed("qbw:ShowESIMarketingPage?Option=ShowProgress");
                        }
                        else
                        {
                            m_ProxyToQB.ExecQBCommandDelayed("qbw:ShowESIMarketingPage");
                        }
                    }

                    // PredictTokenExpiry.SetHardExpiryAndMigrationFlags checks
                    // 1. If access token can be expired "Predicted Hard Expiry Time"
                    // 2. If migration flags are needed to enable.
                    PredictTokenExpiry.SetHardExpiryAndMigrationFlags();

                    //Sets the hard expiry time as the company file creation time (not the login time)
                    PredictTokenExpiry.SetPaymentHardExpiryFlag();
                }


                #endregion
              }
            catch (Exception exStore)
            {
                TraceMessage.Error(exStore.ToString());
            }
            finally
            {
                memStmBusinessInfo.Dispose();
                if (xmlTxtWriterBusinessInfo != null)
                    xmlTxtWriterBusinessInfo.Flush();
            }


        }

        /// <summary>
        /// Dims this window to 30% opacity while the child dialog runs. ShowDialog blocks, so the
        /// opacity is restored only after the dialog closes.
        /// </summary>
        public void showModalDialog(Window modelWin)
        {
            this.Opacity = .3;
            modelWin.Owner = this;
            modelWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            modelWin.ShowDialog();
            this.Opacity = 1;
        }

        /// <summary>
        /// Gives the sign-in popup two owners: the native parent handle through WindowInteropHelper
        /// and, inside showModalDialog, this window. It then shows the popup modally and tracks the
        /// event.
        /// </summary>
        public void SaveClick(object sender, RoutedEventArgs e)
        {
            // Reference to the AccountSignInPopup
            AccountSignInPopup accountSigninWindow = new AccountSignInPopup();
            WindowInteropHelper accountSigninWindowHelper = new WindowInteropHelper(accountSigninWindow);
            accountSigninWindowHelper.Owner = SetUp.Utils.ESIConstants.QBParent;

            ESIMainUserControl.Instance.showModalDialog(accountSigninWindow);

            TraceMessage.Info("ESIUpdateScreen : AccountSignIn popup shown to User");
            m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : AccountSignIn popup shown to User");
        }

        /// <summary>
        /// Builds an IRealm from the contact plus the installation and flavor info, and hands it to
        /// UpdateCompanyDataToCloudAsync with the "CREATECOMPANY" tag. Any exception, including a
        /// failure to parse InstallationInfo, is logged by its message and not rethrown.
        /// </summary>
        void updateCompanyDataToIUSCloud(BusinessContact busContactStruct)
        {
            try
            {

                IRealm irinfo = new IRealm();
                QuickBooksInfoLib.ProfileInfo pi = new QuickBooksInfoLib.ProfileInfo();

                QuickBooksInfoLib.ProfileInfo2 profileInfo2 = new QuickBooksInfoLib.ProfileInfo2();

                String profileInstallInfo = pi.InstallationInfo;
                var ser = new System.Web.Script.Serialization.JavaScriptSerializer();
                // InstallationInfo is a JSON string read into InstallInfo; only its VersionYear
                // and Release are used.
                var installInfo = ser.Deserialize<Windows.InstallInfo>(profileInstallInfo);

                irinfo.companyDisplayName = busContactStruct.BusinessName;
                irinfo.companyRealmName = busContactStruct.LegalName;
                irinfo.email = busContactStruct.Email;
                irinfo.phoneNumber = busContactStruct.Phone;
                irinfo.faxNumber = busContactStruct.Fax;
                irinfo.website = busContactStruct.Website;
                irinfo.Ein = busContactStruct.TaxId;
                // taxIdentifier stays null for an empty tax ID. Otherwise it is a one-element
                // array, tagged as a US EIN, that carries the tax ID text as entered.
                irinfo.taxIdentifier = null;
                if (!string.IsNullOrEmpty(busContactStruct.TaxId))
                {
                    irinfo.taxIdentifier = new IRealm._taxIdentifier[1];
                    irinfo.taxIdentifier[0] = new IRealm._taxIdentifier();
                    irinfo.taxIdentifier[0].taxIdentifierId = null;
                    irinfo.taxIdentifier[0].taxRegion = "US";
                    irinfo.taxIdentifier[0].taxIdentifierType = "EIN";
                    irinfo.taxIdentifier[0].taxIdentifierValue = busContactStruct.TaxId;
                }



                irinfo.LegalAddress = new IRLegalAddress();

                irinfo.LegalAddress.address1 = busContactStruct.Address1;
                irinfo.LegalAddress.address2 = busContactStruct.Address2;
                irinfo.LegalAddress.city = busContactStruct.City;
                irinfo.LegalAddress.state = busContactStruct.StateName;
                // The country is set only for "0"; an empty or any other country ID leaves
                // LegalAddress.country unset.
                if (busContactStruct.Country == "0")
                {
                    irinfo.LegalAddress.country = "US";
                    
                }
                irinfo.LegalAddress.Zip = busContactStruct.Zip;

                // CompanyAddress is created empty; only the legal address is filled in.
                irinfo.CompanyAddress = new IRCompanyAddress();
                IPPOperationMgr ippOperation = IPPOperationMgr.IPPinstance;
                // realmId is IPPOperationMgr's current realm, or empty when the manager is null.
                if (ippOperation != null)
                    irinfo.realmId = ippOperation.IppRealmId;
                else irinfo.realmId = string.Empty;

                irinfo.VersionYear = installInfo.VersionYear;
                irinfo.Release = installInfo.Release;
                irinfo.QBFlavor = profileInfo2.QBFlavor;

                Utils.ESIUtility.UpdateCompanyDataToCloudAsync(false, irinfo, null, "CREATECOMPANY");
            }
            catch (Exception e)
            {
                TraceMessage.Error(e.Message);
            }
        }
        #region PaaFEnhancements Start
        /// <summary>
        /// Builds a merchant order from the detail screen and login data on the UI thread, then
        /// runs FindAndCreateMerchantAccount on a BackgroundWorker. DoWork writes the result and
        /// token into captured locals. RunWorkerCompleted then reads them to store the outcome; it
        /// runs on the UI thread when the worker is started from there.
        /// </summary>
        private void CallServiceForMerchantOrder()
        {
            OnBoardingServiceAccess.CDM.MerchantOrder companyMerchantOrder = new OnBoardingServiceAccess.CDM.MerchantOrder();
            string autoLoginToken;
            string ownershipType = string.Empty;
            string ownerFirstName = string.Empty;
            string ownerLastName = string.Empty;
            bool isSSNEnabled = false;
            OnBoardingServiceAccess.CDM.MerchantOrder merchantOrderToBeCreated = new OnBoardingServiceAccess.CDM.MerchantOrder();
            #region CreateAccountTask
            int fedTaxIdOrSSN;
            BusinessOwner businessOwner;
            // A realm ID is added only when one was captured before this call; otherwise the order
            // is sent without it.
            if (!string.IsNullOrEmpty(realmIdForCreateCompany))
            {
                merchantOrderToBeCreated.RealmId = realmIdForCreateCompany;
            }
            merchantOrderToBeCreated.ApplicationChannel = OnBoardingServiceAccess.CDM.ApplicationChannelTypeEnum.DesktopOnBoarding;
            merchantOrderToBeCreated.Locale = LOCALEENUS;
            merchantOrderToBeCreated.BusinessInfo = new OnBoardingServiceAccess.CDM.BusinessInfo();
            // new string(...ToCharArray()) copies each field so the worker never reads the live
            // text boxes.
            merchantOrderToBeCreated.BusinessInfo.DBA = new string(DetailScreen.txtBox_BusinessName.Text.ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.LegalName = new string(DetailScreen.txtBox_BusinessName.Text.ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.IndustryName = new string(DetailScreen.StrNameIndustryList.ToCharArray());
            // The selected combo text is mapped to one of the five ownership strings; for example,
            // "S Corporation" becomes "Corporation".
            ownershipType = GetMappedCompanyType(DetailScreen.cmbBox_TaxStructure.SelectedItem.ToString());
            merchantOrderToBeCreated.BusinessInfo.OwnershipType = ownershipType;
            string originalEIN = string.Empty;
            originalEIN = DetailScreen.txtBox_TaxID.Text;
            // A tax ID in EIN form is sent with non-digits stripped, e.g. "12-3456789" becomes
            // "123456789". An SSN form is held back for the owner record instead, and any other
            // text sends neither.
            if (!string.IsNullOrEmpty(originalEIN))
            {
                fedTaxIdOrSSN = 0;
                fedTaxIdOrSSN = FedTaxIdOrSSN(originalEIN);
                if (fedTaxIdOrSSN == 1)
                {
                    string strModified = string.Empty;
                    strModified = Regex.Replace(originalEIN, "[^\\d]", "");
                    merchantOrderToBeCreated.BusinessInfo.EIN = strModified;
                }
                else if (fedTaxIdOrSSN == 2)
                {
                    //SSN
                    isSSNEnabled = true;
                }

            }

            merchantOrderToBeCreated.BusinessInfo.BusinessAddress = new OnBoardingServiceAccess.CDM.PhysicalAddress();
            merchantOrderToBeCreated.BusinessInfo.BusinessAddress.Line1 = new string(DetailScreen.txtBoxAddress1.Text.ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.BusinessAddress.Line2 = new string(DetailScreen.txtBoxAddress2.Text.ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.BusinessAddress.City = new string(DetailScreen.txtBoxCity.Text.ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.BusinessAddress.CountrySubDivisionCode = new string(DetailScreen.StateName.ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.BusinessAddress.PostalCode = new string(DetailScreen.txtBoxZip.Text.ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.BusinessEmail = new OnBoardingServiceAccess.CDM.EmailAddress();
            // The business email always comes from the login control here. The contact built in
            // BusinessInformation_NextScreenNavigation, by contrast, skips it in OII mode or when
            // it is too long.
            merchantOrderToBeCreated.BusinessInfo.BusinessEmail.Address = new string(IPPLogin.GetCurrentEmailid().ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.BusinessWebSite = new OnBoardingServiceAccess.CDM.WebSiteAddress();
            merchantOrderToBeCreated.BusinessInfo.BusinessWebSite.URI = new string(BusinessInformation.txtBoxWebsite.Text.ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.BusinessPhone = new OnBoardingServiceAccess.CDM.TelephoneNumber();
            // The phone is reduced to digits; for example, "(555) 010-2000" gives "5550102000".
            string modifiedPhone = Regex.Replace(DetailScreen.txtBoxPhone.Text, "[^\\d]", "");
            merchantOrderToBeCreated.BusinessInfo.BusinessPhone.FreeFormNumber = new string(modifiedPhone.ToCharArray());
            merchantOrderToBeCreated.BusinessInfo.BusinessOwner = new List<BusinessOwner>();
            businessOwner = new BusinessOwner();
            // Owner names come from the login control and fall back to the identity manager when
            // empty.
            ownerFirstName = IPPLogin.GetFirstName();
            if (string.IsNullOrEmpty(ownerFirstName))
            {
                ownerFirstName = QBIdentityManager.Instance.GetFirstName();
            }
            businessOwner.FirstName = ownerFirstName;
            ownerLastName = IPPLogin.GetLastName();
            if (string.IsNullOrEmpty(ownerLastName))
            {
                ownerLastName = QBIdentityManager.Instance.GetLastName();
            }
            businessOwner.LastName = ownerLastName;

            // The SSN is stored on the owner with its dashes removed; for example, "123-45-6789"
            // becomes "123456789".
            if (isSSNEnabled)
            {
                string ssnWithoutDashes = Regex.Replace(originalEIN, "[^\\d]", "");
                businessOwner.SSN = ssnWithoutDashes;
            }
            merchantOrderToBeCreated.BusinessInfo.BusinessOwner.Add(businessOwner);
            autoLoginToken = string.Empty;
            BackgroundWorker worker = new BackgroundWorker();
            // DoWork runs on a thread-pool thread. It only assigns the captured
            // companyMerchantOrder and autoLoginToken locals, which are read after completion.
            worker.DoWork += delegate(object s, DoWorkEventArgs args)
            {
                companyMerchantOrder = FindAndCreateMerchantAccount(merchantOrderToBeCreated, out autoLoginToken);
                
            };
            worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
            {
                // Success requires a non-null order whose Status is Approved and whose Id is
                // non-empty; any other result sets the PaaF status to 0.
                if (companyMerchantOrder != null && companyMerchantOrder.Status == OnBoardingServiceAccess.CDM.DecisionEnum.Approved
                    && !string.IsNullOrEmpty(companyMerchantOrder.Id) && companyMerchantOrder.Id != "")
                {
                    m_ProxyToQB.SetPaafStatusFromESI(1);
                    try
                    {
                        // Stores the auto-login token as the default credentials for the slot
                        // returned by GetCredentialsAccess and turns auto-login on for it. Any
                        // failure here is ignored, and the order ID is still saved below.
                        NAAUTHTOOLLib.AuthInfo auth = new NAAUTHTOOLLib.AuthInfo();
                        auth.RootID = companyMerchantOrder.RealmId;
                        NAAUTHTOOLLib.AccessCredentials creds = new NAAUTHTOOLLib.AccessCredentials();
                        Int32 ret = 0;
                        NAAUTHTOOLLib.CredentialsInfo cred_out = ((NAAUTHTOOLLib.IAccessCredentialsNonScriptable)creds).GetCredentialsAccess(out ret);
                        cred_out.set_AutoLoginStatus(ret, true);
                        ((NAAUTHTOOLLib.ICredentialsInfo)cred_out)[ret] = true;
                        cred_out.set_DefaultCredentials(ret, autoLoginToken);
                    }
                    catch (Exception)
                    {
                    }
                    m_ProxyToQB.SetMerchantOrderID(companyMerchantOrder.Id);
                    // The merchant order's realm becomes the setup realm only when no realm was
                    // captured before the order was built.
                    if (string.IsNullOrEmpty(realmIdForCreateCompany))
                    {
                        DataSyncUtils.QBInformation.SetRealmToBeUsedForSetup(companyMerchantOrder.RealmId);
                    }
                }
                else
                {
                    m_ProxyToQB.SetPaafStatusFromESI(0);
                }
            };
            // RunWorkerAsync returns at once, so this method ends before the order exists.
            worker.RunWorkerAsync();

            #endregion
        }

        /// <summary>
        /// Loads OnBoardingServiceAccessImpl.dll from the folder of the running assembly and calls
        /// its public GetInstanceForNewCompany method through reflection with no arguments. The
        /// result is kept only when it is non-null.
        /// </summary>
        private void LoadOnBoardingServiceAccessConsumerObject()
        {
            string executingAssemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            TraceMessage.Info("ESI dll location - " + executingAssemblyPath);
            string esiDllDirectoryPath = System.IO.Directory.GetParent(executingAssemblyPath).FullName;
            Assembly onBoardingWrapperDLL = null;
            // Load the dll from its own path instead of letting the operating system take care of loading.
            onBoardingWrapperDLL = Assembly.LoadFrom(System.IO.Path.Combine(esiDllDirectoryPath, @"OnBoardingServiceAccessImpl.dll"));
            TraceMessage.Info("PaaF onboarding service access dll location - " + onBoardingWrapperDLL.Location);
            object instanceForNewCompany = onBoardingWrapperDLL.GetType("OnBoardingServiceAccess.Consumer.OnBoardingServiceAccessConsumerImpl").GetMethod("GetInstanceForNewCompany").Invoke(new object(), new object[] { });
            if (instanceForNewCompany != null)
            {
                onBoardingServiceConsumer = (IOnBoardingServiceAccessConsumer)instanceForNewCompany;
            }
        }

        /// <summary>
        /// Runs on the background worker. It creates an order only when findAccounts returns a
        /// non-null, empty list, and then fetches an auto-login token for the new order's realm.
        /// Service failures are caught and ignored; when the create call is not reached or throws,
        /// the method returns the fresh MerchantOrder made at its start with autoLoginToken empty.
        /// </summary>
        private OnBoardingServiceAccess.CDM.MerchantOrder FindAndCreateMerchantAccount(OnBoardingServiceAccess.CDM.MerchantOrder merchantOrderToBeCreated, out string autoLoginToken)
        {
            OnBoardingServiceAccess.CDM.MerchantOrder oMerchantOrder = new OnBoardingServiceAccess.CDM.MerchantOrder();
            LoadOnBoardingServiceAccessConsumerObject();
            autoLoginToken = string.Empty;
            try
            {
                if (onBoardingServiceConsumer != null)
                {
                    try
                    {
                        List<OnBoardingServiceAccess.CDM.MasterAccount> masterAccounts = onBoardingServiceConsumer.findAccounts();
                        if (masterAccounts != null)
                        {
                            // If any accounts already exist (a count above zero), no new order is
                            // created.
                            if (masterAccounts.Count == 0)
                            {
                                try
                                {
                                    oMerchantOrder = onBoardingServiceConsumer.CreateMerchantOrder(merchantOrderToBeCreated);
                                    if (oMerchantOrder != null)
                                    {
                                        autoLoginToken = onBoardingServiceConsumer.GetAutoLogin(oMerchantOrder.RealmId);
                                    }
                                }
                                catch (Exception)
                                {
                                    //merchant order is not created.
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //find account is not successful
                    }
                }
            }
            catch (Exception)
            {
                //The OnBoardingServiceAccessConsumerImpl is not initialized properly.
            }
            return oMerchantOrder;
        }


        /// <summary>
        /// Translates the tax-structure combo text into an ownership type. Both LLC forms map to
        /// the LLC string, "S Corporation" to Corporation, "Partnership or LLP" to Partnership and
        /// "Non-Profit" to the non-profit string. "Other / None" and any text not listed fall to
        /// Sole Proprietorship.
        /// </summary>
        private string GetMappedCompanyType(string originalCompanyType)
        {
            string mappedCompanyType = string.Empty;
            switch (originalCompanyType)
            {
                case OWNERSHIPTYPE_SOLEPROPRIETORSHIP:
                    mappedCompanyType = OWNERSHIPTYPE_SOLEPROPRIETORSHIP;
                    break;
                case "Partnership or LLP":
                    mappedCompanyType = OWNERSHIPTYPE_PARTNERSHIP;
                    break;
                case "Single-Member LLC (Form-1040)":
                    mappedCompanyType = OWNERSHIPTYPE_LLC;
                    break;
                case "Multi-Member LLC (Form-1065)":
                    mappedCompanyType = OWNERSHIPTYPE_LLC;
                    break;
                case OWNERSHIPTYPE_CORPORATION:
                    mappedCompanyType = OWNERSHIPTYPE_CORPORATION;
                    break;
                case "S Corporation":
                    mappedCompanyType = OWNERSHIPTYPE_CORPORATION;
                    break;
                case "Non-Profit":
                    mappedCompanyType = OWNERSHIPTYPE_NONPROFIT;
                    break;
                case "Other / None":
                    mappedCompanyType = OWNERSHIPTYPE_SOLEPROPRIETORSHIP;
                    break;
                default:
                    mappedCompanyType = OWNERSHIPTYPE_SOLEPROPRIETORSHIP;
                    break;
            }
            return mappedCompanyType;
        }

        //The below method finds whether the text is a federal tax id or an SSN
        private int FedTaxIdOrSSN(string strTextIsNumeric)
        {
            //returns 0 for neither, 1 for a federal tax id and 2 for an SSN
            int _retFedTaxIdOrSSN = 0;
            //Input is a SSN
            if (Regex.IsMatch(strTextIsNumeric, "^\\d{3}-\\d{2}-\\d{4}$"))
            {//text Input is  a SSN
                // Only the exact form ddd-dd-dddd, e.g. "123-45-6789", counts as an SSN; the
                // anchors reject extra characters, so "123-45-67890" does not match.
                _retFedTaxIdOrSSN = 2;
                return _retFedTaxIdOrSSN;
            }
            //Input is a numeric that matches a Federal tax id 
            else if (Regex.IsMatch(strTextIsNumeric, "^\\d{2}-\\d{7}$") || Regex.IsMatch(strTextIsNumeric, @"^\d{9}$"))
            {//text Input is a federal tax id
                // Two digits, a dash and seven digits, or nine bare digits, count as a federal tax
                // ID, so "123456789" is always treated as an EIN and never as an SSN.
                _retFedTaxIdOrSSN = 1;
                return _retFedTaxIdOrSSN;
            }
            //if none of the criteria matches then the input is some invalid input
            else
            {//text Input is neither a federal tax id or SSN
                // Anything else, such as "12345-6789", returns 0, and the caller then sends no tax
                // ID at all.
                return _retFedTaxIdOrSSN;
            }
        }



        #endregion PaaFEnhancements End.
        /// <summary>
        /// The converter that Array.ConvertAll uses to turn chart-of-accounts IDs into strings for
        /// the trace.
        /// </summary>
        private string ConvertIntToString(int intParameter)
        {
            return intParameter.ToString();
        }

        private void ReviewScreen_NextScreenNavigation(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// Runs on every close, including the programmatic one after success. The ROA cleanup
        /// happens first, even if the user then cancels. When showWarn is true the user is asked:
        /// No cancels the close, while Yes cancels any pending login and lets the window close.
        /// </summary>
        private void FormClosingEventCancle_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IUSHelper.FileCloseROACleanup(null);
            if (QuickSetupViewModel.Instance.showWarn)
            {
                if (MessageBoxResult.No == MessageBox.Show("If you leave the QuickBooks Setup now, none of your information will be saved. Click Yes to leave the setup.", "QuickBooks Setup", MessageBoxButton.YesNo))
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    try
                    {
                        IPPOperationMgr.IPPinstance.CancelLogin();
                    }
                    catch (Exception ex)
                    {

                        TraceMessage.Error(ex.ToString());
                    }

                }

            }
            
           
        }

        /// <summary>
        /// Back from ReviewScreen swaps visibility back to DetailScreen.
        /// </summary>
        private void ReviewScreen_BackScreenNavigation(object sender, RoutedEventArgs e)
        {
            this.ReviewScreen.Visibility = Visibility.Hidden;
            this.DetailScreen.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides DetailScreen and shows BusinessInformation, seeding its legal name and email only
        /// when those boxes are empty, so values typed there are kept. The email is copied only
        /// when login can be shown and the address fits MAX_QB_EMAIL_LENGTH.
        /// </summary>
        private void DetailScreen_NextScreenNavigation(object sender, RoutedEventArgs e)
        {
            this.DetailScreen.Visibility = Visibility.Hidden;
           
                if (this.BusinessInformation.txtBoxLegalName.Text == "")
                    this.BusinessInformation.txtBoxLegalName.Text = this.DetailScreen.txtBox_BusinessName.Text;

                if (mgrVisibility.IsReadyToShowIPP() && this.BusinessInformation.txtBoxEmail.Text == "" && IPPLogin.GetCurrentEmailid().Length <= MAX_QB_EMAIL_LENGTH)
                    this.BusinessInformation.txtBoxEmail.Text = IPPLogin.GetCurrentEmailid();

                this.BusinessInformation.strSelectedIndustry = this.DetailScreen.StrIDIndustryList;
                this.BusinessInformation.strNameSelectedIndustry = DetailScreen.StrNameIndustryList;

                this.BusinessInformation.Visibility = Visibility.Visible;
            
        }

        /// <summary>
        /// Outside OII mode, back goes to the setup screen when login cannot be shown and to the
        /// login screen otherwise; a for-others flow shows the skip message and returns to the
        /// setup screen. In OII mode, back goes to the setup screen for someone-else setups or when
        /// the config disables the login page, and to the login screen otherwise.
        /// </summary>
        private void DetailScreen_BackScreenNavigation(object sender, RoutedEventArgs e)
        {
            
            if (!m_ProxyToQB.OIIDuringCreateCompany())
            {
                TraceMessage.Info("DetailScreen_BackScreenNavigation::DetailScreen_BackScreenNavigation is disabled and it started.");

                this.DetailScreen.Visibility = Visibility.Hidden;

                if (!mgrVisibility.IsReadyToShowIPP())
                {
                    this.SetupScreenUserControl.Visibility = Visibility.Visible;
                }
                else
                {
                    this.IPPLogin.Visibility = Visibility.Visible;
                    this.IPPLogin.IsSetUpFileForOthersFlow = SetupScreenUserControl.IsSetUpFileForOthersFlow();
                    m_ProxyToQB.TrackLoginSync(CURRENT_TRACKING_WINDOW + " : ESIBackToSyncLoginPage");

                    if (this.IPPLogin.IsSetUpFileForOthersFlow)
                    {
                        MessageBox.Show(MSG_STR_SKIPMESSAGE, MSG_STR_SKIPMESSAGE_TITLE, MessageBoxButton.OK);
                        this.IPPLogin.Visibility = Visibility.Hidden;
                        this.SetupScreenUserControl.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                try
                {
                    TraceMessage.Info("DetailScreen_BackScreenNavigation::DetailScreen_BackScreenNavigation started.");

                    m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : ESIBackToSetupScreen");

                    // Only the exact config string "1" disables the login page; null or any other
                    // value keeps it enabled.
                    string isIPPLoginPageDisiabled = ManagedConfigEngine.ConfigEngine.Instance.GetValue("CompanyfileCreate", "IPPloginPageDisabled");
                    bool isIPPLoginPageDisiabledbool = false;
                    if (isIPPLoginPageDisiabled != null && isIPPLoginPageDisiabled.CompareTo("1") == 0)
                    {
                        isIPPLoginPageDisiabledbool = true;
                    }


                    if (this.SetupScreenUserControl.IsSetUpFileForOthersFlow() || isIPPLoginPageDisiabledbool == true)
                    {
                        this.DetailScreen.Visibility = Visibility.Hidden;
                        this.SetupScreenUserControl.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.DetailScreen.Visibility = Visibility.Hidden;
                        this.IPPLogin.Visibility = Visibility.Visible;
                    }
                    TraceMessage.Info("DetailScreen_BackScreenNavigation::DetailScreen_BackScreenNavigation is Ends.");
                }
                catch (Exception exp)
                {
                    TraceMessage.Error("Exception in DetailScreen_BackScreenNavigation" + exp.Message);
                }

            }
        }

        /// <summary>
        /// Back from the login screen always returns to the setup screen.
        /// </summary>
        private void IPPLogin_BackScreenNavigation(object sender, RoutedEventArgs e)
        {
            this.SetupScreenUserControl.Visibility = Visibility.Visible;
            this.IPPLogin.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Acts only in OII mode: fills the owner email from the identity manager, disables the box
        /// with a gray background and hides its help link.
        /// </summary>
        void DisableTheEmailIDFieldAndSetTheData()
        {
            if (m_ProxyToQB.OIIDuringCreateCompany())
            {
                DetailScreen.txtBox_OwnerEmailId.Text = QBIdentityManager.Instance.GetIAMUserEmailID();
                DetailScreen.txtBox_OwnerEmailId.IsEnabled = false;
                DetailScreen.AdminHelpMeChoose.Visibility = Visibility.Hidden;
                DetailScreen.txtBox_OwnerEmailId.Background = Brushes.LightGray;
                TraceMessage.Info("ESIMainUsercontrol::PrefillDataFromServer, EmailID is prefilled.");
            }
        }

        /// <summary>
        /// Fills the business data from the server when the server has data associated with the logged-in user.
        /// </summary>
        void PreFillDataFromServer()
        {
            TraceMessage.Info("PreFillDataFromServer Begins ...");
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The last processed user's data is already on the screen, so the server is
                // skipped and only the email field is locked again.
                if (m_strLastProcessedIAMEmail == IPPLogin.GetCurrentEmailidOrUserID())
                {
                    TraceMessage.Info("Avoiding server calls since same email id processed earlier");
                    DisableTheEmailIDFieldAndSetTheData();
                    return;
                }

                //If a different user was processed earlier, clear the data filled from the server.
                if (m_strLastProcessedIAMEmail != string.Empty)
                {
                    // A different user was processed earlier, so the business name and the
                    // server-filled fields are cleared before fetching again.
                    DetailScreen.txtBox_BusinessName.Text = string.Empty;
                    this.DetailScreen.ClearDataFilledFromServerEIS();
                }

                // The industry prefill happens before the login checks, so it runs even when the
                // method returns early below.
                this.DetailScreen.PreFillIndustryUsedInSurveyRegistration();
                if (!IPPLogin.LoginStatus)
                {
                    TraceMessage.Error("Error: Invalid login status");
                    return;
                }

                // New users have no server data. Their email is not recorded, so the next pass for
                // them runs these checks again.
                if (IPPLogin.IsNewUser)
                {
                    TraceMessage.Info("New IAM user");
                    return;
                }

                //save the last processed email id, so that we dont process it again.
                m_strLastProcessedIAMEmail = IPPLogin.GetCurrentEmailidOrUserID();

                // The email was recorded just above, before the OAuth and auth-ID checks, so if
                // those fail the same user is not retried on the next pass.
                if (IPPLogin.GetoAuthCredentials() == null)
                {
                    TraceMessage.Error("Oauth is Null");
                    return;

                }
                string UserAuthID = QBIdentityManager.Instance.GetUserAuthID();
                if (String.IsNullOrEmpty(UserAuthID))
                {
                    TraceMessage.Error("QIM: Failed to get user data");
                    return;
                }

                // The EIS client needs both the Authorization header value and the auth ID before
                // GetCustomerDetails. headers is indexed directly, so a null header collection
                // throws here, and the catch logs it.
                EISIntegration.EISData eisENT = EISIntegration.EISData.GetEISDataInstance();
                //set the oAuth Header and authid.
                WebHeaderCollection headers = IUSHelper.GetOAuth2Header(new IUSOptions(IPPLogin.GetCurrentEmailidOrUserID(), false, null));

                eisENT.SetOAuth2(headers["Authorization"]);

                //Set the Auth ID
                eisENT.SetAuthID(UserAuthID);

                EISIntegration.EISCustomer customer = eisENT.GetCustomerDetails();
                DisableTheEmailIDFieldAndSetTheData();
                // Server data is used only when the customer, its business info and its primary
                // address all exist.
                if ((customer != null) && customer.BusinessInfo != null
                    && customer.BusinessInfo.PrimaryAddress != null)
                {
                    DetailScreen.txtBox_BusinessName.Text = customer.BusinessInfo.BusinessName;
                    this.DetailScreen.PreFillDataFromServerEIS(customer);
                }
                else
                {
                    TraceMessage.Error("Error: EIS Customer Object data is Null");
                }

            }
            catch (Exception e)
            {
                TraceMessage.Error(e.Message);
            }
            finally
            {
                // The finally block resets the wait cursor on every path, including the early
                // returns.
                Mouse.OverrideCursor = null;
            }
            TraceMessage.Info("PreFillDataFromServer Ends ...");
        }

        /// <summary>
        /// After login the detail screen is always shown; a failed login clears the admin email and
        /// skips the server prefill.
        /// </summary>
        private void IPPLogin_NextScreenNavigation(object sender, RoutedEventArgs e)
        {
            IPPLogin.Visibility = Visibility.Hidden;
            this.DetailScreen.Visibility = Visibility.Visible;

            if (!this.IPPLogin.LoginStatus)
            {
                this.DetailScreen.ClearAdminEmailID();
                return;
            }

            PreFillDataFromServer();
        }

        /// <summary>
        /// Handles forward navigation from the setup screen. Outside OII mode it shows DetailScreen
        /// when login cannot be shown, and the login screen otherwise, unless the for-others flow
        /// is chosen, which shows the skip message and moves on to DetailScreen. In OII mode, a
        /// for-others choice or a disabled login page sets OIINonAdminSkip, enables the admin email
        /// box and shows DetailScreen; otherwise it clears the flag and shows the login screen.
        /// </summary>
        private void SetupScreenUserControl_ScreenChanged(object sender, RoutedEventArgs e)
        {
            if (!m_ProxyToQB.OIIDuringCreateCompany())
            {
                if (!mgrVisibility.IsReadyToShowIPP())
                {
                    this.SetupScreenUserControl.Visibility = Visibility.Hidden;
                    this.DetailScreen.Visibility = Visibility.Visible;
                }
                else
                {
                    this.SetupScreenUserControl.Visibility = Visibility.Hidden;
                    this.IPPLogin.Visibility = Visibility.Visible;
                    this.IPPLogin.IsSetUpFileForOthersFlow = SetupScreenUserControl.IsSetUpFileForOthersFlow();
                    if (this.IPPLogin.IsSetUpFileForOthersFlow)
                    {
                        MessageBox.Show(MSG_STR_SKIPMESSAGE, MSG_STR_SKIPMESSAGE_TITLE, MessageBoxButton.OK);
                        this.IPPLogin.Visibility = Visibility.Hidden;
                        this.DetailScreen.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        m_ProxyToQB.TrackLoginSync(CURRENT_TRACKING_WINDOW + ":ESILoginSyncLaunch");
                    }
                }
            }
            else
            {
                try
                {
                    TraceMessage.Info("SetupScreenUserControl_ScreenChanged::NewCompanyCreateEnabled is started.");

                    string isIPPLoginPageDisiabled = ManagedConfigEngine.ConfigEngine.Instance.GetValue("CompanyfileCreate", "IPPloginPageDisabled");
                    bool isIPPLoginPageDisiabledbool = false;
                    if (isIPPLoginPageDisiabled != null && isIPPLoginPageDisiabled.CompareTo("1") == 0)
                    {
                        isIPPLoginPageDisiabledbool = true;
                    }

                    if (this.SetupScreenUserControl.IsSetUpFileForOthersFlow() || isIPPLoginPageDisiabledbool == true)
                    {
                        // BusinessInformation_NextScreenNavigation checks OIINonAdminSkip to store
                        // the someone-else reminder instead of the deferral reminder.
                        IPPLogin.OIINonAdminSkip = true;
                        TraceMessage.Info("SetupScreenUserControl_ScreenChanged::for somebody else is selected.");
                        this.SetupScreenUserControl.Visibility = Visibility.Hidden;
                        DetailScreen.EnableTheAdminEmailID();
                        this.DetailScreen.Visibility = Visibility.Visible;
                        // A disabled login page reaches DetailScreen by the same path but is not
                        // tracked as a for-someone-else selection.
                        if (!isIPPLoginPageDisiabledbool)
                        {
                            m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + ":FORSOMEONEELSESELECTED");
                        }
                    }
                    else
                    {
                        IPPLogin.OIINonAdminSkip = false;
                        this.SetupScreenUserControl.Visibility = Visibility.Hidden;
                        this.IPPLogin.Visibility = Visibility.Visible;
                        TraceMessage.Info("SetupScreenUserControl_ScreenChanged::for myself is selected.");
                        m_ProxyToQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + ":FORMYSELFLAUNCHED");
                    }
                    TraceMessage.Info("SetupScreenUserControl_ScreenChanged::NewCompanyCreateEnabled is enabled starts.");
                }
                catch (Exception exp)
                {
                    TraceMessage.Error("Exception in SetupScreenUserControl_ScreenChanged" + exp.Message);
                }

            }



        }
        #endregion

        /// <summary>
        /// Returning null means the window supplies no automation peer of its own to UI Automation
        /// clients.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return null;
        }

        #region Properties
        /// <summary>
        /// Field initializers run before the constructor body, so this manager is ready for the
        /// DoSystemCheck call there.
        /// </summary>
        IPPVisibilityManager mgrVisibility = new IPPVisibilityManager();
        /// <summary>
        /// Starts empty, meaning no user has been processed yet; PreFillDataFromServer compares
        /// against it and sets it.
        /// </summary>
        string m_strLastProcessedIAMEmail = string.Empty;
        #endregion
    }
}
