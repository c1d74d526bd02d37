/*
 * Runs the business-details step of a setup wizard. It collects the business name, industry, tax
 * structure, tax ID, owner email, address and phone, and checks them as the user types or leaves a
 * field. It keeps the Continue and Review Settings buttons enabled only while those checks pass.
 * When the control becomes visible, it parses the industry XML from QuickSetupViewModel into
 * dttblIndustryInfo and the suggestion word lists. Picking an industry stores that row's chart
 * name in StrIDIndustryList, which BindGridDataAccounts later uses to choose a StarterFile and
 * build dttblIndustryAccountList. Most input handlers end with CheckButtonState and
 * SetFieldDataChanged, so button state and the unsaved-data warning are recomputed from the whole
 * form each time, and the modal popups hand values back through their Closed handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SetUp.ViewModel;
using SetUp.Utils;
using System.Diagnostics;
using System.Xml;
using System.Data;
using System.IO;
using System.ComponentModel;
using System.Text.RegularExpressions;


namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for DetailScreen.xaml
    /// </summary>

    public partial class DetailScreen : UserControl
    {
        #region privates
        /// <summary>
        /// Proxy used to query OIIDuringCreateCompany, send tracking events and run HAP commands.
        /// It is created in the constructor before the handlers that use it are attached.
        /// </summary>
        private SetUp.Utils.ProxyToQB m_ProxyQB;
     
        /// <summary>
        /// Company-type labels in the order produced by SortCompanyType, used as the tax structure
        /// combo's DataContext.
        /// </summary>
        private string[] ComboBoxItems;
        private string[] ComboBoxItemsHaveEmployees = { "Yes", "No", "No, but I might in the future" };
        /// <summary>
        /// Set from the business name on Continue, before the tax ID check, and written to the
        /// trace log in that method's finally block.
        /// </summary>
        public string FileName;
        /// <summary>
        /// Digit count a U.S. phone number must have. Formatting characters are not counted, so
        /// "(123) 456-7890" passes with exactly 10.
        /// </summary>
        const int phoneNumberDigits = 10;
        /// <summary>
        /// IDs taken from dttblIndustryAccountList by GetDefaultChartofAccounts. They are replaced
        /// by whatever the review window holds when it closes.
        /// </summary>
        public int[] ChartofAccounts;
        /// <summary>
        /// Account rows for the current industry, built by BindGridDataAccounts with the columns
        /// ID, AccountName, Type, Group, IsSelected and AccountType. It stays null until an
        /// industry ID has been resolved and the accounts have been built.
        /// </summary>
        public DataTable dttblIndustryAccountList;
        /// <summary>
        /// Filled on Continue. StateID is the StateList value as text, or "0" with an empty
        /// StateName when no state is chosen; CountryID is the CountryList value as text.
        /// </summary>
        public string StateID;
        public string StateName;
        public string CountryID;
        /// <summary>
        /// Folder passed to and read back from the review window. It defaults to the view model's
        /// defaultFilePath the first time the control becomes visible while it is unset.
        /// </summary>
        public string FolderPath;
        /// <summary>
        /// Result of the owner email check. CheckButtonState recomputes it on every call, so a
        /// value set by ManageEmailID only lasts until the next recompute.
        /// </summary>
        private bool ValidateAdminEmailID;
        /// <summary>
        /// Account table as edited in the review window. It is sent again when the review reopens
        /// for the same industry; otherwise a fresh copy of dttblIndustryAccountList is sent.
        /// </summary>
        private DataTable ChangedDatatable;
        /// <summary>
        /// Industry rows parsed from the interview XML, with columns by index 0 IndustryName, 1
        /// IsSubIndustry, 2 ChartAcName, 3 Type and 4 SurveyIndustryName. Column 2 is what becomes
        /// StrIDIndustryList.
        /// </summary>
        private DataTable dttblIndustryInfo;
        /// <summary>
        /// Shared by every TextBox through the static class handlers. A single click on an
        /// unfocused box sets it, and the next GotFocus consumes it so that this focus gain skips
        /// select-all.
        /// </summary>
        private static bool gotLogicalFocus;
        /// <summary>
        /// wordList feeds the suggestion list and the AutoSuggestAlgorithm, while completeWordList
        /// is only used for exact-name checks. Both receive the same names, each added once, and
        /// neither is cleared when the XML is parsed again.
        /// </summary>
        private List<string> wordList = new List<string>();
        private List<string> completeWordList = new List<string>();
        String CURRENT_TRACKING_WINDOW = "ESIDetailsScreen";
        /// <summary>
        /// Survey keys matched by position to the Industry elements in the XML: the i-th element
        /// gets the i-th key, and elements past the 33rd get an empty key. Reordering either the
        /// array or the XML changes which industry a stored survey answer prefills.
        /// </summary>
        private string[] SURVEY_INDUSTRY_NAME = { "accounting_bookkeeping", "advertising_pr", "agriculture", "art_writing_photo",
            "auto_sales_repair", "church_religious", "construction_contractor", "construction_trade", "design_arch_eng",
            "financial_services", "salon_barber", "information_tech", "insurance_agent_broker", "lawncare_landscaping",
            "law_legal", "lodging", "sales_manufacturers-rep", "manufacturing", "medical_dental_health", "nonprofit",
            "consulting", "property_management", "real_estate", "rental_co", "repair_maint", "restaurant_cater_bar",
            "retail_online_commerce", "sales_indep_agent", "trans_trucking", "wholesale_distribution",
            "gen_prod-based_bus", "gen_service-based_bus", "other" };
        /// <summary>
        /// prevIDIndustryList is the industry ID the account table was last built for, and
        /// prevSelectedIndustryStr is the ID the review window was last opened with. Keeping them
        /// apart lets the account rebuild and the reuse of edited data be decided independently.
        /// </summary>
        private string prevIDIndustryList = string.Empty;
        private string prevSelectedIndustryStr = string.Empty;
        #endregion

        #region Events
        /// <summary>
        /// Both events are invoked directly with null arguments and no null check, so a subscriber
        /// must be attached before Back or Continue is clicked.
        /// </summary>
        public event btn_Back_ScreenChanged BackScreenNavigation;
        public event btn_Next_ScreenChanged NextScreenNavigation;
        #endregion

        #region enums
        /// <summary>
        /// The description texts are what the tax structure combo shows. On Continue,
        /// ESIUtility.enumValueOf maps the chosen text back, and its integer value becomes
        /// StrIDCompanyType.
        /// </summary>
        enum CompanyTypeID
        {
            [Description("Sole Proprietorship")]
            SoleProprietor = 3,
            [Description("Partnership or LLP")]
            PartnershiporLLP = 1613,
            [Description("Single-Member LLC (Form-1040)")]
            LLCSingleMemberForm1040 = 3000,
            [Description("Multi-Member LLC (Form-1065)")]
            LLCMultiMemberForm1065 = 4000,
            [Description("Corporation")]
            Corporation = 1000,
            [Description("S Corporation")]
            SCorporation = 1255,
            [Description("Non-Profit")]
            NonProfit = 2000,
            [Description("Other / None")]
            Other = 9990,
        };


        /// <summary>
        /// Descriptions fill the country combo, sorted alphabetically, and the integer value of the
        /// chosen entry becomes CountryID. Several handlers compare the selected item with the
        /// literal "U.S.", so that description must stay unchanged.
        /// </summary>
        enum CountryList
        {
            [Description("U.S.")]
            COUNTRY_US = 0,
            [Description("Other")]
            COUNTRY_OTHER = 1,
            [Description("Canada")]
            COUNTRY_CANADA = 2,
            [Description("UK")]
            COUNTRY_UK = 3,
            [Description("Australia")]
            COUNTRY_AU = 19,
            [Description("Japan")]
            COUNTRY_JP = 21,
            [Description("Mexico")]
            COUNTRY_MX = 22,
            [Description("China")]
            COUNTRY_CN = 23,
            [Description("South Korea")]
            COUNTRY_SK = 24,
            [Description("Taiwan")]
            COUNTRY_TW = 25,
            [Description("Brazil")]
            COUNTRY_BR = 26,
            [Description("Singapore")]
            COUNTRY_SG = 27,
            [Description("Malaysia")]
            COUNTRY_MY = 28,
            [Description("Venezuela")]
            COUNTRY_VZ = 29,
        };

        /// <summary>
        /// The two-letter descriptions fill the state combo in declaration order, and the chosen
        /// entry's integer becomes StateID. PreFillDataFromServerEIS only applies a state whose
        /// text equals one of these exactly.
        /// </summary>
        enum StateList
        {
            [Description("AK")]
            STATE_AK = 1,
            [Description("AL")]
            STATE_AL = 2,
            [Description("AR")]
            STATE_AR = 3,
            [Description("AZ")]
            STATE_AZ = 4,
            [Description("CA")]
            STATE_CA = 5,
            [Description("CO")]
            STATE_CO = 6,
            [Description("CT")]
            STATE_CT = 7,
            [Description("DC")]
            STATE_DC = 8,
            [Description("DE")]
            STATE_DE = 9,
            [Description("FL")]
            STATE_FL = 10,
            [Description("GA")]
            STATE_GA = 11,
            [Description("HI")]
            STATE_HI = 12,
            [Description("IA")]
            STATE_IA = 13,
            [Description("ID")]
            STATE_ID = 14,
            [Description("IL")]
            STATE_IL = 15,
            [Description("IN")]
            STATE_IN = 16,
            [Description("KS")]
            STATE_KS = 17,
            [Description("KY")]
            STATE_KY = 18,
            [Description("LA")]
            STATE_LA = 19,
            [Description("MA")]
            STATE_MA = 20,
            [Description("MD")]
            STATE_MD = 21,
            [Description("ME")]
            STATE_ME = 22,
            [Description("MI")]
            STATE_MI = 23,
            [Description("MN")]
            STATE_MN = 24,
            [Description("MO")]
            STATE_MO = 25,
            [Description("MS")]
            STATE_MS = 26,
            [Description("MT")]
            STATE_MT = 27,
            [Description("NC")]
            STATE_NC = 28,
            [Description("ND")]
            STATE_ND = 29,
            [Description("NE")]
            STATE_NE = 30,
            [Description("NH")]
            STATE_NH = 31,
            [Description("NJ")]
            STATE_NJ = 32,
            [Description("NM")]
            STATE_NM = 33,
            [Description("NV")]
            STATE_NV = 34,
            [Description("NY")]
            STATE_NY = 35,
            [Description("OH")]
            STATE_OH = 36,
            [Description("OK")]
            STATE_OK = 37,
            [Description("OR")]
            STATE_OR = 38,
            [Description("PA")]
            STATE_PA = 39,
            [Description("PR")]
            STATE_PR = 40,
            [Description("RI")]
            STATE_RI = 41,
            [Description("SC")]
            STATE_SC = 42,
            [Description("SD")]
            STATE_SD = 43,
            [Description("TN")]
            STATE_TN = 44,
            [Description("TX")]
            STATE_TX = 45,
            [Description("UT")]
            STATE_UT = 46,
            [Description("VA")]
            STATE_VA = 47,
            [Description("VT")]
            STATE_VT = 48,
            [Description("WA")]
            STATE_WA = 49,
            [Description("WI")]
            STATE_WI = 50,
            [Description("WV")]
            STATE_WV = 51,
            [Description("WY")]
            STATE_WY = 52
        };


        #endregion

        #region Properties
        /// <summary>
        /// Holds the ChartAcName (column 2) of the chosen industry rather than a numeric ID.
        /// BindGridDataAccounts looks it up as a StarterFile ID attribute.
        /// </summary>
        public string StrIDIndustryList { get; set; }
        /// <summary>
        /// Set on Continue to the integer value of the chosen CompanyTypeID, as text.
        /// </summary>
        public string StrIDCompanyType { get; set; }
        public string StrNameIndustryList { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Order matters here: m_ProxyQB must exist before the email block check, and the country
        /// combo must be filled before U.S. can be found and selected by index.
        /// </summary>
        public DetailScreen()
        {
            InitializeComponent();
            m_ProxyQB = new ProxyToQB();
            this.IsVisibleChanged +=new DependencyPropertyChangedEventHandler(DetailScreen_IsVisibleChanged);
            this.txtBox_BusinessName.TextChanged += new TextChangedEventHandler(txtBox_BusinessName_TextChanged);
            this.txtBox_IndustryList.TextChanged += new TextChangedEventHandler(txtBox_IndustryList_TextChanged);
            this.txtBox_IndustryList.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(txtBox_IndustryList_LostKeyboardFocus);
            lstBox_Industry.MouseUp += new MouseButtonEventHandler(lstBox_Industry_MouseUp);
            this.lstBox_Industry.KeyDown += new KeyEventHandler(lstBox_Industry_KeyDown);
            this.lstBox_Industry.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(lstBox_Industry_LostKeyboardFocus);
            this.txtBox_IndustryList.KeyUp += new KeyEventHandler(txtBox_IndustryList_KeyUp);
            this.txtBox_BusinessName.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(txtBox_BusinessName_LostKeyboardFocus);
            this.txtBox_OwnerEmailId.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(txtBox_OwnerEmailId_LostKeyboardFocus);

            // The admin email block is hidden unless OIIDuringCreateCompany(false) returns true.
            // CheckButtonState uses the same call to decide whether an empty email is allowed.
            if (!m_ProxyQB.OIIDuringCreateCompany(false))
            {
                this.AdminEmailIDBlock.Visibility = Visibility.Hidden;
            }

            this.txtBox_OwnerEmailId.TextChanged += new TextChangedEventHandler(txtBox_OwnerEmailId_TextChanged);
            this.txtBox_TaxID.TextChanged += new TextChangedEventHandler(txtBox_TaxID_TextChanged);
            this.cmbBox_TaxStructure.SelectionChanged += new SelectionChangedEventHandler(cmbBox_TaxStructure_SelectionChanged);
            // SortCompanyType reads fixed positions up to index 7, so the enum list must hold at
            // least eight labels; CompanyTypeID declares eight members.
            ComboBoxItems = SortCompanyType(ESIUtility.EnumToList(typeof(CompanyTypeID)));
            cmbBox_TaxStructure.DataContext = ComboBoxItems;

            string[] arrCountryNames = ESIUtility.EnumToList(typeof(CountryList));

            // Countries are shown sorted by description, so the index of U.S. is looked up rather
            // than assumed.
            CmbBox_CountryName.ItemsSource = arrCountryNames.OrderBy(name => name);

            // A freshly filled combo has SelectedIndex -1, so this makes U.S. the default. If the
            // description were absent, IndexOf would give -1 and nothing would be selected.
            if (CmbBox_CountryName.SelectedIndex <= 0)
            {
                int iCountryIndex = CmbBox_CountryName.Items.IndexOf("U.S.");

                CmbBox_CountryName.SelectedIndex = iCountryIndex;
            }

            CmbBox_StateName.ItemsSource = ESIUtility.EnumToList(typeof(StateList));

            txtBoxPhone.KeyUp += new System.Windows.Input.KeyEventHandler(txtBox_Phone_KeyUp);
            this.txtBoxPhone.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.txtBox_Phone_MouseUp);
            this.txtBoxPhone.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtBox_Phone_TextChanged);
            this.txtBoxPhone.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.txtBox_Phone_LostKeyboardFocus);

            //Provinding name to the textbox to make it accessible

            AutomationProperties.SetName(txtBox_BusinessName, Lbl_CoName.Content + ", " + AutomationProperties.GetName(tbSampleBusinessName));
            // The accessible names join each field's label with its sample text. The industry box
            // also gets a search edit combo suffix, and the tax ID box takes its label from the
            // label's automation name rather than its Content.
            AutomationProperties.SetName(txtBox_IndustryList, Lbl_Industryv.Content + ", " + AutomationProperties.GetName(tbSampleIndustry) + ", Search Edit Combo");
            AutomationProperties.SetName(txtBox_TaxID, AutomationProperties.GetName(Lbl_TaxID_) + ", " + AutomationProperties.GetName(tbSampleEIN));

            // The focus call is queued on the dispatcher at Input priority, so it runs after the
            // constructor returns.
            this.Txt_Tell_us_abt.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Threading.ThreadStart(delegate
            {
                this.Txt_Tell_us_abt.Focus();
            }));
        }

        /// <summary>
        /// Validates the industry when focus leaves the box for anything except a suggestion item,
        /// so arrowing into the list does not flag a partly typed name. A null NewFocus skips
        /// validation.
        /// </summary>
        void txtBox_IndustryList_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != null && (!(e.NewFocus.GetType().Equals(typeof(ListBoxItem)))))
            {
                this.ManageIndustryStatus(false);
            }
        }
        /// <summary>
        /// Validates only when focus moves to an element of a different type than the one losing
        /// it, so moving between ListBoxItems does not validate.
        /// </summary>
        void lstBox_Industry_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != null && (e.NewFocus.GetType() != e.OldFocus.GetType()))
            {
                this.ManageIndustryStatus(false);
            }
        }
        /// <summary>
        /// A non-blank email is validated. A blank one only clears the error when
        /// OIIDuringCreateCompany(false) is false, which is the case where CheckButtonState treats
        /// an empty email as acceptable.
        /// </summary>
        void txtBox_OwnerEmailId_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != null)
            {
                if (!ManagedCommon.Utils.StringExtensions.IsNullOrWhiteSpace(this.txtBox_OwnerEmailId.Text))
                {
                    this.ManageEmailID();
                }
                else if (!m_ProxyQB.OIIDuringCreateCompany(false) && ManagedCommon.Utils.StringExtensions.IsNullOrWhiteSpace(this.txtBox_OwnerEmailId.Text))
                {
                    this.lblErrorOwnerEmail.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Net effect of the two checks: a valid address hides the error and sets
        /// ValidateAdminEmailID to true, while anything else, including blank, shows it and sets
        /// false. The second check runs last, so for valid input it hides the error the first check
        /// showed.
        /// </summary>
        void ManageEmailID()
        {
            // Show the error while the owner's email is filled in but not a valid address

            string TextBoxValue = this.txtBox_OwnerEmailId.Text;
            if ((!this.IsTextBoxBlank(TextBoxValue)) ||
                (!ESIUtility.IsMailAddressValid(this.txtBox_OwnerEmailId.Text)))
            {
                this.ValidateAdminEmailID = false;
                this.lblErrorOwnerEmail.Visibility = Visibility.Visible;
            }
            if (ESIUtility.IsMailAddressValid(this.txtBox_OwnerEmailId.Text))
            {
                this.lblErrorOwnerEmail.Visibility = Visibility.Hidden;
                this.ValidateAdminEmailID = true;
            }

            // You might inadvertently enable the button when
            // the text field is not active but the button state
            // is not back to active yet
            this.CheckButtonState();
        }

        /// <summary>
        /// Leaving a non-blank name hides lblBusinessName and runs the file name check; leaving it
        /// blank hides the error label instead.
        /// </summary>
        void txtBox_BusinessName_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != null)
            {
                if (!ManagedCommon.Utils.StringExtensions.IsNullOrWhiteSpace(this.txtBox_BusinessName.Text))
                {
                    this.lblBusinessName.Visibility = Visibility.Hidden;
                    this.ManageBusinessName();
                }
                else if (ManagedCommon.Utils.StringExtensions.IsNullOrWhiteSpace(this.txtBox_BusinessName.Text))
                {
                    this.lblErrorBusinessName.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// The name is stored as FileName on Continue, so the error ends visible only while the
        /// name contains a character from Path.GetInvalidFileNameChars. For example, "Acme/West"
        /// shows it and "Acme West" does not, and a blank name ends hidden because the second check
        /// clears it.
        /// </summary>
        void ManageBusinessName()
        {
            char[] invalidFilenameChars = Path.GetInvalidFileNameChars();

            string TextBoxValue = this.txtBox_BusinessName.Text;
            if ((!this.IsTextBoxBlank(TextBoxValue)) ||
                (this.txtBox_BusinessName.Text.IndexOfAny(invalidFilenameChars) != -1)) 
            {
                this.lblErrorBusinessName.Visibility = Visibility.Visible;
            }
            if (this.txtBox_BusinessName.Text.IndexOfAny(invalidFilenameChars) == -1)
            {
                this.lblErrorBusinessName.Visibility = Visibility.Hidden;
            }

            // You might inadvertently enable the button when
            // the text field is not active but the button state
            // is not back to active yet
            this.CheckButtonState();
        }

        /// <summary>
        /// Every caller shown passes false. With true, nothing is validated and only the button
        /// state is refreshed.
        /// </summary>
        void ManageIndustryStatus(bool bInsideList)
        {
            if (!bInsideList)
            {
                string TextBoxValue = this.txtBox_IndustryList.Text;
                // IsStringMatching is true when the text is not an exact industry name, so this
                // branch flags a non-blank unknown name. For example, "Constr" shows the error,
                // while a full name from the list clears it.
                if (!this.IsTextBoxBlank(TextBoxValue) && this.IsStringMatching())
                {
                    this.SetIndustryError(true);
                }
                else if (this.IsTextBoxBlank(TextBoxValue))
                {
                    this.SetIndustryError(false);
                }
                else if (!this.IsTextBoxBlank(TextBoxValue) && !this.IsStringMatching())
                {
                    this.SetIndustryError(false);
                    // An industry typed in full counts as picked, so its ID is taken as well.
                    foreach (DataRow row in dttblIndustryInfo.Rows)
                    {
                        if (TextBoxValue == row.ItemArray[0].ToString())
                        {
                            this.StrNameIndustryList = TextBoxValue;
                            this.StrIDIndustryList = row.ItemArray[2].ToString();
                        }
                    }
                }
                // After validation from outside the list, the suggestion list is always closed.
                this.lstBox_Industry.Visibility = Visibility.Hidden;
            }

            // You might inadvertently enable the button when
            // the text field is not active but the button state
            // is not back to active yet
            this.CheckButtonState();
        }

        #endregion

        #region EventHandlers

        #region TextBoxCombo
        /// <summary>
        /// UpdateDataAccounts must run first so that dttblIndustryAccountList and ChartofAccounts
        /// match the current industry before copies are handed to the window.
        /// </summary>
        private void Click_ReviewCompanySettings(object sender, RoutedEventArgs e)
        {
            // If Industry Selected then update Chart of Accounts
            UpdateDataAccounts();

            // Track the user selection for this IPP tracking element.
            m_ProxyQB.TrackFormObjEvent(Constants.TrackingCode.QuickBooksSetupPreviewYourSettings);

            ReviewCompanySettings window = new ReviewCompanySettings();
            // Setting the interop Owner makes ESIConstants.QBParent the owner of the dialog.
            System.Windows.Interop.WindowInteropHelper uWindowInteropHelper = new System.Windows.Interop.WindowInteropHelper(window);
            uWindowInteropHelper.Owner = ESIConstants.QBParent;
            // The window always gets an unedited copy as its default list. Edits it makes reach
            // this screen only when its Closed handler copies them back.
            window.DefaultdtIndustryList = this.dttblIndustryAccountList.Copy();
            // Edited data is reused only when a previous review left a table and the industry ID
            // is unchanged, so switching industry discards earlier edits. For example: review
            // industry A and edit it, then switch to B; B's table is sent fresh and
            // prevSelectedIndustryStr becomes B's ID.
            if (this.ChangedDatatable == null || prevSelectedIndustryStr != StrIDIndustryList)
            {
                window.dttIndustryList = this.dttblIndustryAccountList.Copy();
                prevSelectedIndustryStr = StrIDIndustryList;
            }
            else
            {
                window.dttIndustryList = this.ChangedDatatable.Copy();
            }
            window.strSelectedIndustry = StrIDIndustryList;
            window.ChartofAccounts = this.ChartofAccounts;
            window.FolderPath = this.FolderPath;
            window.Closed += new System.EventHandler(PopupReviewCompanySettings_Closed);
            ESIMainUserControl.Instance.showModalDialog(window);
        }

        /// <summary>
        /// Takes back the account IDs, the edited table (as a copy, or null if the window has none)
        /// and the folder path, so reopening the review starts from these values.
        /// </summary>
        private void PopupReviewCompanySettings_Closed(object sender, EventArgs e)
        {
            ReviewCompanySettings objReviewCompanySettings = (ReviewCompanySettings)sender;
            this.ChartofAccounts = objReviewCompanySettings.ChartofAccounts;
            if (objReviewCompanySettings.dttIndustryList != null)
            {
                this.ChangedDatatable = objReviewCompanySettings.dttIndustryList.Copy();
            }
            else
            {
                this.ChangedDatatable = null;
            }
            this.FolderPath = objReviewCompanySettings.FolderPath;
        }

        /// <summary>
        /// Rebuilds the accounts only when the industry ID is non-empty and differs from the last
        /// build. The ID is recorded after the build, so a repeated call for the same industry
        /// keeps the existing table and ChartofAccounts.
        /// </summary>
        private void UpdateDataAccounts()
        {
            if (prevIDIndustryList != StrIDIndustryList && !String.IsNullOrEmpty(StrIDIndustryList))
            {
                // Update the new Data First
                BindGridDataAccounts();

                this.ChartofAccounts = GetDefaultChartofAccounts();
                prevIDIndustryList = StrIDIndustryList;
            }
        }

        /// <summary>
        /// Commits the clicked suggestion. TextChanged is detached while the text is set, because
        /// otherwise the assignment would reopen the list. Removing with a new delegate works
        /// because delegates for the same target and method compare equal.
        /// </summary>
        private void lstBox_Industry_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lstBox_Industry.ItemsSource != null && lstBox_Industry.SelectedIndex != -1)
                {
                    txtBox_IndustryList.TextChanged -= new TextChangedEventHandler(this.txtBox_IndustryList_TextChanged);
                    lstBox_Industry.Visibility = Visibility.Hidden;
                    txtBox_IndustryList.Text = this.StrNameIndustryList = this.lstBox_Industry.SelectedItem.ToString();
                    // The chosen name is looked up in dttblIndustryInfo to get its column-2 value
                    // as the ID. The loop does not stop at the first match, so with duplicate
                    // names the last row wins.
                    for (int i = 0; i < dttblIndustryInfo.Rows.Count; ++i)
                    {
                        if (txtBox_IndustryList.Text == dttblIndustryInfo.Rows[i].ItemArray[0].ToString())
                        {
                            this.StrIDIndustryList = dttblIndustryInfo.Rows[i].ItemArray[2].ToString();
                        }
                    }
                    txtBox_IndustryList.TextChanged += new TextChangedEventHandler(this.txtBox_IndustryList_TextChanged);
                    this.ManageIndustryStatus(false);
                }
                // Buttons and the warning flag are refreshed even when the click did not land on a
                // selected suggestion.
                this.CheckButtonState();
                this.SetFieldDataChanged();
            }
            catch (Exception exMsg)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Error occured at lstBox_Industry_MouseUp: " + exMsg.ToString());
            }
        }

        /// <summary>
        /// Down arrow moves keyboard focus to the first suggestion, but only when the list is shown
        /// and its first container has been generated. Because the new focus is a ListBoxItem, the
        /// box's LostKeyboardFocus handler does not validate.
        /// </summary>
        private void txtBox_IndustryList_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                ListBoxItem FirstLstBoxItem = lstBox_Industry.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (FirstLstBoxItem != null && lstBox_Industry.Visibility != System.Windows.Visibility.Hidden)
                {
                    lstBox_Industry.SelectedIndex = 0; ;
                    FirstLstBoxItem.Focus();
                    Keyboard.Focus(FirstLstBoxItem);
                }
            }
        }

        /// <remarks>
        /// Shows or hides the industry error message
        /// </remarks>
        private void SetIndustryError(bool bError)
        {
            if (bError)
            {
                this.lblErrorIndustry.Visibility = Visibility.Visible;
                return;
            }
            this.lblErrorIndustry.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// When the error label becomes visible, focus moves to it through a dispatcher call queued
        /// at Input priority, so the new message becomes the focused element.
        /// </summary>
        private void LblIndustryError_VisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.lblErrorIndustry.Visibility == Visibility.Visible)
            {
                this.lblErrorIndustry.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Threading.ThreadStart(delegate
                {
                    this.lblErrorIndustry.Focus();
                }));
            }
        }

        /// <summary>
        /// Same deferred focus move as for the industry error, applied to the email error label.
        /// </summary>
        private void LblOwnersEmailError_VisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.lblErrorOwnerEmail.Visibility == Visibility.Visible)
            {
                this.lblErrorOwnerEmail.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Threading.ThreadStart(delegate
                {
                    this.lblErrorOwnerEmail.Focus();
                }));
            }
        }

        /// <summary>
        /// Same deferred focus move, applied to the business name error label.
        /// </summary>
        private void LblBusinessNameError_VisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.lblErrorBusinessName.Visibility == Visibility.Visible)
            {
                this.lblErrorBusinessName.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Threading.ThreadStart(delegate
                {
                    this.lblErrorBusinessName.Focus();
                }));
            }
        }

        /// <summary>
        /// Return or Tab with a selected suggestion commits it as a click would, then moves to the
        /// tax structure combo. Escape, or Tab with nothing selected, just closes the list, moves
        /// on and validates the typed text.
        /// </summary>
        private void lstBox_Industry_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // If return or tab key is pressed
                if (lstBox_Industry.ItemsSource != null && lstBox_Industry.SelectedIndex != -1 &&
                    (e.Key == Key.Return || e.Key == Key.Tab))
                {
                    this.txtBox_IndustryList.TextChanged -= new TextChangedEventHandler(this.txtBox_IndustryList_TextChanged);
                    lstBox_Industry.Visibility = Visibility.Hidden;
                    txtBox_IndustryList.Text = this.StrNameIndustryList = this.lstBox_Industry.SelectedItem.ToString();
                    for (int i = 0; i < dttblIndustryInfo.Rows.Count; ++i)
                    {
                        if (txtBox_IndustryList.Text == dttblIndustryInfo.Rows[i].ItemArray[0].ToString())
                        {
                            this.StrIDIndustryList = dttblIndustryInfo.Rows[i].ItemArray[2].ToString();
                        }
                    }
                    this.txtBox_IndustryList.TextChanged += new TextChangedEventHandler(this.txtBox_IndustryList_TextChanged);
                    this.ManageIndustryStatus(false);
                    this.cmbBox_TaxStructure.Focus();
                }
                else if (e.Key == Key.Escape || e.Key == Key.Tab)
                {
                    this.cmbBox_TaxStructure.Focus();
                    lstBox_Industry.Visibility = Visibility.Hidden;
                    this.ManageIndustryStatus(false);
                }
                this.CheckButtonState();
                this.SetFieldDataChanged();
            }
            catch (Exception exMsg)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Error occured at lstBox_Industry_KeyDown: " + exMsg.ToString());
            }
        }
        #endregion

        #region Window, Control, Navigation
        /// <summary>
        /// These class handlers apply to every TextBox in the application, not just this control.
        /// They are registered with handledEventsToo, so they run even after another handler marks
        /// the event handled, and each initialized instance registers them again.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(SelectAllTextBox), true);
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(SelectiveMouseButtonEvent), true);

            base.OnInitialized(e);
        }

        /// <summary>
        /// A single click on a box without keyboard focus sets the shared flag, so the GotFocus
        /// that follows leaves the caret where the user clicked. Double clicks and clicks in an
        /// already focused box do not set it.
        /// </summary>
        private static void SelectiveMouseButtonEvent(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                // If user clicks on a textbox and doesn't already have it focused,
                // make sure the handler for GotFocus only sets gotLogicalFocus = True
                if (!tb.IsKeyboardFocusWithin && e.ClickCount == 1)
                {
                    gotLogicalFocus = true;
                }
            }
        }

        /// <summary>
        /// Selects all text when a TextBox gains focus from the keyboard or from code. After a
        /// qualifying click it only resets the flag, and it uses OriginalSource so the box that
        /// actually received focus is selected.
        /// </summary>
        private static void SelectAllTextBox(object sender, RoutedEventArgs e)
        {
            if (gotLogicalFocus)
            {
                // This handler gets called in a variety of situations, only select the entire
                // text if the keyboard focus was newly established
                gotLogicalFocus = false;
                return;
            }
            TextBox tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
            }
        }

        /// <summary>
        /// This function gets the IndustryList values from the xml
        /// and binds it to the UI to implement the AutoSuggestList
        /// </summary>
        public void BindGridDataIndustryList()
        {
            // The interview XML arrives from the view model as a string. Any parse or attribute
            // error is logged, keeps the rows added so far and leaves the list box without the new
            // binding.
            string strQB = ViewModel.QuickSetupViewModel.Instance.interviewADR;
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlDocument xdoc = new XmlDocument();
                string IndName = "";
                string IsSubInd = "";
                string ChartAcName = "";
                string strType = "";

                String SurveyIndustryName = String.Empty;

                doc.LoadXml(strQB);
                XmlNodeList objXmlNodeList;
                // Each Industry element needs Name and IsSubIndustry attributes. Its inner XML
                // must be a single ChartOfAccounts element with Name and Type, because it is
                // loaded as a document of its own.
                objXmlNodeList = doc.GetElementsByTagName("Industry");

                // The table is recreated on each call, so the rows are replaced every time the
                // control becomes visible, while the word lists only ever gain names.
                dttblIndustryInfo = new DataTable();
                dttblIndustryInfo.Columns.Add("IndustryName", typeof(String));
                dttblIndustryInfo.Columns.Add("IsSubIndustry", typeof(String));
                dttblIndustryInfo.Columns.Add("ChartAcName", typeof(String));
                dttblIndustryInfo.Columns.Add("Type", typeof(String));
                dttblIndustryInfo.Columns.Add("SurveyIndustryName", typeof(String));

                int surveyIndustriesLength = SURVEY_INDUSTRY_NAME.Length;

                for (int i = 0; i < objXmlNodeList.Count; i++)
                {
                   
                    IndName = objXmlNodeList[i].Attributes["Name"].Value;
                    IsSubInd = objXmlNodeList[i].Attributes["IsSubIndustry"].Value;
                    // The Contains checks keep each name once, even though this runs on every
                    // visibility change.
                    if (!this.wordList.Contains(IndName))
                        this.wordList.Add(IndName);
                    if (!this.completeWordList.Contains(IndName))
                        this.completeWordList.Add(IndName);
                    // The inner XML is loaded as a separate document. With no child element or
                    // more than one, LoadXml throws and the whole bind stops in the catch.
                    String outerXML = objXmlNodeList[i].InnerXml;
                    xdoc.LoadXml(outerXML);
                    XmlNode node = xdoc.SelectSingleNode("ChartOfAccounts");
                    ChartAcName = node.Attributes["Name"].Value;
                    strType = node.Attributes["Type"].Value;
                    SurveyIndustryName = string.Empty;

                    // Survey keys are assigned by index, so the first Industry element gets
                    // accounting_bookkeeping. Rows beyond the array get an empty key and can never
                    // be prefilled from the survey.
                    if (surveyIndustriesLength > i)
                    {
                        SurveyIndustryName = SURVEY_INDUSTRY_NAME[i];
                    }

                    dttblIndustryInfo.Rows.Add(IndName, IsSubInd, ChartAcName, strType, SurveyIndustryName);
                }
                // The list starts bound to the table's view, but the TextChanged handler rebinds
                // it to wordList as soon as text is entered.
                lstBox_Industry.ItemsSource = dttblIndustryInfo.DefaultView;
            }
            catch (Exception exMsg)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("error Occured at BindGridDataIndustryList() of Detail Screen: " + exMsg.ToString());
            }
        }

        /// <summary>
        /// Clicking the industry area opens the industry picker. Unlike PopupIndustryList, it does
        /// not validate afterwards and leaves that to PopupIndustry_Closed.
        /// </summary>
        private void grid_IndustryList(object sender, MouseButtonEventArgs e)
        {
            this.OpenIndustryListWindow();
        }

        private void txtBox_TaxID_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.SetFieldDataChanged();
        }

        /// <summary>
        /// Typing an email only refreshes state; the visible error is updated when focus leaves the
        /// box.
        /// </summary>
        private void txtBox_OwnerEmailId_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.SetFieldDataChanged();
            this.CheckButtonState();
        }

        /// <remarks>
        /// Set the list of all matching industry values as per the string entered
        /// </remarks>
        private void txtBox_IndustryList_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Display the Completion ListView only if you have one or more characters as input
            this.lstBox_Industry.Visibility = this.txtBox_IndustryList.Text != ""
               ? Visibility.Visible
               : Visibility.Hidden;
            // Non-empty text binds the list to wordList, and empty text unbinds it so no items
            // remain attached.
            if (lstBox_Industry.Visibility == Visibility.Visible)
            {
                lstBox_Industry.ItemsSource = wordList;
            }
            else
            {
                lstBox_Industry.DataContext = null;
                lstBox_Industry.ItemsSource = null;
            }
            // With one non-space character, the count uses a case-insensitive prefix match;
            // otherwise it uses a substring match. The list stays hidden when nothing matches or
            // everything matches, so a letter that starts every name, or empty text (contained in
            // every name), shows no list. Only visibility is decided here; the counts do not
            // filter the items.
            if (this.CountNonSpaceChars(this.txtBox_IndustryList.Text) == 1)
            {
                int iCount = this.wordList.Where(w => w.StartsWith(this.txtBox_IndustryList.Text.ToLower(),
                    StringComparison.CurrentCultureIgnoreCase)).Count();
                if (iCount < 1 || iCount == this.wordList.Count)
                {
                    lstBox_Industry.Visibility = Visibility.Hidden;
                }
                else
                {
                    lstBox_Industry.Visibility = Visibility.Visible;
                }
            }
            else
            {
                int iCount = this.wordList.Where(w => w.ToLower().Contains(this.txtBox_IndustryList.Text.ToLower()))
                    .Count();
                if (iCount < 1 || iCount == this.wordList.Count)
                {
                    lstBox_Industry.Visibility = Visibility.Hidden;
                }
                else
                {
                    lstBox_Industry.Visibility = Visibility.Visible;
                }
            }
            this.CheckButtonState();
            this.SetFieldDataChanged();
        }

        // Handler to identify the count of non-space caracters
        public int CountNonSpaceChars(string s)
        {
            // Counts characters that char.IsWhiteSpace rejects; for example, " a b " gives 2 and
            // an empty string gives 0.
            int count = 0;
            foreach (char c in s)
                if (!char.IsWhiteSpace(c)) count++;
            return count;
        }


        private void cmbBox_TaxStructure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The tax structure is one of the Continue conditions, so the buttons are recomputed
            // on every selection change.
            this.CheckButtonState();
            this.SetFieldDataChanged();
        }

        private void txtBox_BusinessName_TextChanged(object sender, TextChangedEventArgs e)
        {
            
            // The business name is checked in CheckButtonState on each keystroke; the error label
            // itself only changes when focus leaves the box.
            this.CheckButtonState();
            this.SetFieldDataChanged();
        }

        public void ClearDataFilledFromServerEIS()
        {
            // Resets the address and phone to blank with U.S. as country, and returns the email
            // box to an editable, transparent state with the help link visible. Unlike
            // ClearAdminEmailID, it leaves the email error label as it is.
            this.txtBoxAddress1.Text = string.Empty;
            this.txtBoxAddress2.Text = string.Empty;
            this.txtBoxCity.Text = string.Empty;
            this.CmbBox_StateName.Text = string.Empty;
            this.txtBoxZip.Text = string.Empty;
            this.CmbBox_CountryName.SelectedItem = "U.S.";
            this.txtBoxPhone.Text = string.Empty;
            this.txtBox_OwnerEmailId.Text = string.Empty;
            this.txtBox_OwnerEmailId.IsEnabled = true;
            this.txtBox_OwnerEmailId.Background = System.Windows.Media.Brushes.Transparent;
            this.AdminHelpMeChoose.Visibility = Visibility.Visible;
        }
        public void ClearAdminEmailID()
        {
            // Empties and re-enables the email box and also hides its error label, so a stale
            // message does not stay on screen.
            this.txtBox_OwnerEmailId.Text = string.Empty;
            this.txtBox_OwnerEmailId.IsEnabled = true;
            this.AdminHelpMeChoose.Visibility = Visibility.Visible;
            this.txtBox_OwnerEmailId.Background = System.Windows.Media.Brushes.Transparent;
            this.lblErrorOwnerEmail.Visibility = Visibility.Hidden;
        }
        public void EnableTheAdminEmailID()
        {
            this.txtBox_OwnerEmailId.IsEnabled = true;
            this.txtBox_OwnerEmailId.Background = System.Windows.Media.Brushes.Transparent;

        }
        /// <summary>
        /// Copies the customer's primary address and phone into the fields. State and country are
        /// applied only when the value equals an existing combo item exactly, so "California"
        /// instead of "CA" leaves the state unchanged. A null customer changes nothing.
        /// </summary>
        public void PreFillDataFromServerEIS(EISIntegration.EISCustomer cust)
        {
            if (cust == null)
            {
                return;
            }

            this.txtBoxAddress1.Text = cust.BusinessInfo.PrimaryAddress.Address1;
            this.txtBoxAddress2.Text = cust.BusinessInfo.PrimaryAddress.Address2;
            this.txtBoxCity.Text = cust.BusinessInfo.PrimaryAddress.City;
            if (CmbBox_StateName.Items.Contains(cust.BusinessInfo.PrimaryAddress.StateOrProvince))
            {
                this.CmbBox_StateName.Text  = cust.BusinessInfo.PrimaryAddress.StateOrProvince;
            }
            this.txtBoxZip.Text = cust.BusinessInfo.PrimaryAddress.PostalCode;
            var countryContainsElement = CmbBox_CountryName.Items.Contains(cust.BusinessInfo.PrimaryAddress.Country);
            if (countryContainsElement)
            {
                this.CmbBox_CountryName.SelectedItem = cust.BusinessInfo.PrimaryAddress.Country;
            }

            this.txtBoxPhone.Text = cust.BusinessInfo.MainPhoneNumber;
        }



        private bool IsAccountantSKU()
        {
            // The Review Settings button is shown only when _flavor is one of these three values.
            return ViewModel.QuickSetupViewModel.Instance._flavor == "accountant" || ViewModel.QuickSetupViewModel.Instance._flavor == "belacct" || ViewModel.QuickSetupViewModel.Instance._flavor == "bookkeeper";
        }

        /// <summary>
        /// On becoming visible, the industry data is rebuilt every time. The AutoSuggestAlgorithm
        /// is given the default collection view of wordList and the industry box, and no reference
        /// to it is kept here.
        /// </summary>
        void DetailScreen_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When this User Control becomes Visibile fill GridControls with Data
            if (Convert.ToBoolean(e.NewValue))
            {
                if (IsAccountantSKU())
                {
                    btn_ReviewSettings.Visibility = Visibility.Visible;
                }
                else
                {
                    btn_ReviewSettings.Visibility = Visibility.Collapsed;
                }
                // FolderPath is defaulted only when unset, so a folder chosen in the review window
                // survives later visits.
                if (FolderPath == null)
                {
                    FolderPath = ViewModel.QuickSetupViewModel.Instance.defaultFilePath;
                }
                BindGridDataIndustryList();

                AutoSuggestAlgorithm autoSuggest = new AutoSuggestAlgorithm(System.Windows.Data.CollectionViewSource.GetDefaultView(this.wordList), txtBox_IndustryList);
                this.lstBox_Industry.Visibility = Visibility.Hidden;
                this.CheckButtonState();
                this.SetFieldDataChanged();
            }
        }

        /// <summary>
        /// This method will be called by the event Handlers to evaluate the states of the 2 buttons i.e review setting and cont.
        /// </summary>
        private void CheckButtonState()
        {
            // Continue needs a tax structure, non-empty industry text that exactly matches an
            // industry, and a non-blank business name without invalid file name characters. It
            // also needs a valid email when one is required. The email is required when
            // OIIDuringCreateCompany(false) is true; otherwise only a non-empty email must be
            // valid.
            char[] invalidFilenameChars = Path.GetInvalidFileNameChars();
            if (m_ProxyQB.OIIDuringCreateCompany(false) || !String.IsNullOrEmpty(this.txtBox_OwnerEmailId.Text))
                this.ValidateAdminEmailID = ESIUtility.IsMailAddressValid(this.txtBox_OwnerEmailId.Text);
            else
                this.ValidateAdminEmailID = true;

            if (cmbBox_TaxStructure.SelectedItem != null && txtBox_IndustryList.Text != ""
                && !IsTextBoxBlank(this.txtBox_BusinessName.Text) && this.txtBox_BusinessName.Text.IndexOfAny(invalidFilenameChars) == -1
                && !IsStringMatching() && this.ValidateAdminEmailID)
            {
                btn_Continue.IsEnabled = true;
            }
            else
            {
                btn_Continue.IsEnabled = false;
            }

            // The phone rule runs only when the other rules already enabled Continue, so it can
            // keep or remove that state but never enable it alone. For example, a 9-digit U.S.
            // phone turns an otherwise complete form back off.
            if (btn_Continue.IsEnabled)
            {
                this.UpdateContinueButtonStateForPhoneNumber();
            }

            // Enable Review Settings Button if a valid Industry List is selected.
            if (txtBox_IndustryList.Text != "" && lblErrorIndustry.Visibility == Visibility.Hidden)
            {
                // This button depends only on the industry text and its error label, regardless of
                // the other fields.
                btn_ReviewSettings.IsEnabled = true;
            }
            else
            {
                btn_ReviewSettings.IsEnabled = false;
            }
        }

        /// <summary>
        /// Sets the view model's showWarn flag once any field holds data. This method only ever
        /// sets it to true, so clearing the fields afterwards does not reset it.
        /// </summary>
        private void SetFieldDataChanged()
        {
            // If any information is changed then show warning on save
            if (this.cmbBox_TaxStructure.SelectedItem != null || !this.IsTextBoxBlank(txtBox_BusinessName.Text) ||
                !this.IsTextBoxBlank(this.txtBox_IndustryList.Text) || !String.IsNullOrEmpty(this.txtBox_TaxID.Text) ||
                !this.IsTextBoxBlank(this.txtBox_OwnerEmailId.Text))
            {
                ViewModel.QuickSetupViewModel.Instance.showWarn = true;
            }
        }

        /// <summary>
        /// Returns true when the industry text is not an exact industry name and false when it is;
        /// callers treat true as an invalid industry.
        /// </summary>
        private bool IsStringMatching()
        {
            if (this.IsIndustryStringMatching(this.txtBox_IndustryList.Text))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        // Will check if the entered string is exactly matching the industry
        private bool IsIndustryStringMatching(string industry)
        {
            // Exact, case-sensitive comparison against completeWordList, so "retail" does not
            // match an entry "Retail".
            bool isMatching = false;

            if (completeWordList.Find((String str) => str.Equals(industry)) != null)
            {
                isMatching = true;
            }
            return isMatching;
        }

        public void PreFillIndustryUsedInSurveyRegistration()
        {
            // Reads the industry key stored by web registration and, when it equals a row's survey
            // key (column 4), fills the industry box, name and ID from that row. It needs
            // dttblIndustryInfo, so BindGridDataIndustryList must have run first. Setting the text
            // fires the suggestion handler, so the list is hidden afterwards.
            string gatheredIndustry = String.Empty;

            Utils.ProxyToQB.GetQBInfoPrivateProfileString("WEBREGISTRATION", "XSell.SurveyIndustry", ref gatheredIndustry);
            #region Pre fill Industry
            if ((gatheredIndustry != null) && (gatheredIndustry != String.Empty))
            {
                for (int i = 0; i < dttblIndustryInfo.Rows.Count; ++i)
                {
                    if (gatheredIndustry == dttblIndustryInfo.Rows[i].ItemArray[4].ToString())
                    {
                        // industry exists. Pre - fill respective fields
                        this.StrIDIndustryList = dttblIndustryInfo.Rows[i].ItemArray[2].ToString();
                        txtBox_IndustryList.Text = this.StrNameIndustryList = dttblIndustryInfo.Rows[i].ItemArray[0].ToString();
                        lstBox_Industry.Visibility = Visibility.Hidden;
                        return;
                    }
                }
            }
            #endregion
        }
        #endregion

        #region Button Eventhandlers
        /// <summary>
        /// Checks whether the text is empty or only white space.
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        private bool IsTextBoxBlank(String Text)
        {
            // Trim removes leading and trailing whitespace, so "   " counts as blank. A null
            // argument would throw.
            return Text.Trim().Length == 0;
        }

        /// <summary>
        /// This function gets the User Entered Value and passes it to the Next Custom Screen.
        /// </summary>
        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If Industry Selected then update Chart of Accounts
                UpdateDataAccounts();

                // The selected texts are mapped back to enum values. For example, Canada gives
                // COUNTRY_CANADA and CountryID "2", and the STATE_CA entry gives StateID "5".
                CountryList PhysicalAddrCountryEnum = (CountryList)Utils.ESIUtility.enumValueOf(CmbBox_CountryName.SelectedItem.ToString(), typeof(CountryList));

                CountryID = Convert.ToInt32(PhysicalAddrCountryEnum).ToString();

                if (CmbBox_StateName.SelectedItem != null)
                {
                    StateID = Convert.ToInt32(Utils.ESIUtility.enumValueOf(CmbBox_StateName.SelectedItem.ToString(), typeof(StateList))).ToString();
                    StateName = CmbBox_StateName.SelectedItem.ToString();
                }
                else
                {
                    StateID = "0";
                    StateName = string.Empty;
                }

                // FileName and the view model's FileName are set even when the tax ID check then
                // fails, so they reflect the last Continue attempt.
                FileName = txtBox_BusinessName.Text;
                StrIDCompanyType = Convert.ToInt32(Utils.ESIUtility.enumValueOf(cmbBox_TaxStructure.SelectedItem.ToString(), typeof(CompanyTypeID))).ToString();
                // The tax ID is checked last. On failure, a message box has already been shown and
                // focus returns to the tax ID box instead of navigating.
                Boolean noValidationError = CheckValidationforTaxID();

                ViewModel.QuickSetupViewModel.Instance.FileName = txtBox_BusinessName.Text;

                if (noValidationError)
                {
                    // The tracking message carries the name, industry text and company type, but
                    // not the tax ID.
                    string strTrackingMsg = "CompanyName='" + FileName + "' Industry='" + txtBox_IndustryList.Text + "' Company Type='" + cmbBox_TaxStructure.SelectedItem.ToString();
                    m_ProxyQB.TrackUserSelection(strTrackingMsg);
                    NextScreenNavigation(null, null);
                }
                else
                {
                    this.txtBox_TaxID.Focus();
                }

            }
            catch (Exception exMsg)
            {
                // Errors are logged and rethrown, so a failure propagates to the caller after the
                // finally block logs the entered values.
                ManagedCommon.Utils.Tracing.TraceMessage.Error("error occured at btnContinue_Click: " + exMsg.ToString());
                throw;
            }
            finally
            {
                // all IOPTracking
                ManagedCommon.Utils.Tracing.TraceMessage.Info("Business Name: " + FileName);
                ManagedCommon.Utils.Tracing.TraceMessage.Info("Company Type: " + cmbBox_TaxStructure.SelectedItem.ToString());
                ManagedCommon.Utils.Tracing.TraceMessage.Info("Selected Industry: " + StrNameIndustryList);
                // Only whether a tax ID was entered reaches the log; its value is masked.
                ManagedCommon.Utils.Tracing.TraceMessage.Info("Tax ID: " + (String.IsNullOrEmpty(txtBox_TaxID.Text) ? String.Empty : "********"));
            }
        }

        private bool CheckValidationforTaxID()
        {
            // An empty tax ID passes. Otherwise only 123-45-6789, 12-3456789 or nine digits
            // without dashes are accepted; "12-345-6789" fails and shows the warning. An exception
            // is logged and counts as passing, since noValidationError is still true.
            bool noValidationError = true;
            try
            {
                if (!String.IsNullOrEmpty(txtBox_TaxID.Text))
                {
                    if (Regex.IsMatch(txtBox_TaxID.Text, @"^\d{3}-\d{2}-\d{4}$") || Regex.IsMatch(txtBox_TaxID.Text, @"^\d{2}-\d{7}$") || Regex.IsMatch(txtBox_TaxID.Text, @"^\d{9}$"))
                    {
                        if (txtBox_TaxID.Text.Replace("-", "").Length != 9)
                        {
                            System.Windows.Forms.MessageBox.Show("Looks like you entered your tax ID incorrectly. " +
                                "Please use one of the following formats:\r\n123-45-6789 for your SSN " +
                                "(common if you don’t have employees)\r\n12-3456789 for your EIN " +
                                "(required if you have employees)", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            noValidationError = false;
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Looks like you entered your tax ID incorrectly. " +
                                "Please use one of the following formats:\r\n123-45-6789 for your SSN " +
                                "(common if you don’t have employees)\r\n12-3456789 for your EIN " +
                                "(required if you have employees)", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        noValidationError = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("error occured at CheckValidationforTaxID: " + ex.ToString());
            }
            return noValidationError;
        }



        /// <summary>
        /// back screen navigation
        /// </summary>
        private void btn_Back_Click(object sender, RoutedEventArgs e)
        {
            // Back is raised without reading or saving any field values.
            BackScreenNavigation(null, null);
        }

        #endregion

        #region Popup Windows
        private void PopupCompanyType_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter or Space on the help control acts like a click.
            if (e.Key == Key.Return || e.Key == Key.Space) //Open the Popup HelpWindow if Enter or Space key is pressed
            {
                this.PopupCompanyType(sender, e);
            }
        }
        private void PopupCompanyType(object sender, RoutedEventArgs e)
        {
            // Track the user selection for this IPP tracking element.
            m_ProxyQB.TrackFormObjEvent(Constants.TrackingCode.QuickBooksSetupSeeDescriptions);

            // Open the popup window for selecting Company Type popup.
            CompanyType window = new CompanyType();
            System.Windows.Interop.WindowInteropHelper uWindowInteropHelper = new System.Windows.Interop.WindowInteropHelper(window);
            uWindowInteropHelper.Owner = ESIConstants.QBParent;
            window.Closed += new System.EventHandler(PopupCompanyType_Closed);
            if (cmbBox_TaxStructure.SelectedIndex > -1)
            {
                window.strCompanyType = Convert.ToString(cmbBox_TaxStructure.SelectedItem);
            }
            ESIMainUserControl.Instance.showModalDialog(window);
        }

        /// <summary>
        /// Selects the item equal to the popup's strCompanyType. If none matches, IndexOf gives -1,
        /// the selection is cleared, and the SelectionChanged handler then disables Continue.
        /// </summary>
        private void PopupCompanyType_Closed(object sender, EventArgs e)
        {
            CompanyType objCompanyType = (CompanyType)sender;
            cmbBox_TaxStructure.SelectedIndex = cmbBox_TaxStructure.Items.IndexOf(objCompanyType.strCompanyType);
        }


        #endregion

        #region Textbox Eventhandlers
        private void PopupIndustryList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space) //Open the Popup HelpWindow if Enter or Space key is pressed
            {
                this.PopupIndustryList(sender, e);
            }
        }
        /// <summary>
        /// Opens the picker and then validates the text present after showModalDialog returns.
        /// </summary>
        private void PopupIndustryList(object sender, RoutedEventArgs e)
        {
            this.OpenIndustryListWindow();
            this.ManageIndustryStatus(false);
        }
        /// <summary>
        /// Passes the current text to the popup when it is non-empty; results are applied in
        /// PopupIndustry_Closed.
        /// </summary>
        private void OpenIndustryListWindow()
        {
            // Open the popup window for selecting Industry List popup.
            IndustryList window = new IndustryList();
            System.Windows.Interop.WindowInteropHelper uWindowInteropHelper = new System.Windows.Interop.WindowInteropHelper(window);
            uWindowInteropHelper.Owner = ESIConstants.QBParent;
            if (txtBox_IndustryList.Text != "")
            {
                window.strIndustryList = txtBox_IndustryList.Text;
            }
            window.Closed += new System.EventHandler(PopupIndustry_Closed);
            ESIMainUserControl.Instance.showModalDialog(window);
        }

        /// <summary>
        /// A non-empty result replaces the text and name and is validated. Setting the text also
        /// runs the suggestion handler, which may show the list, so the list is hidden again when
        /// the text is an exact industry.
        /// </summary>
        private void PopupIndustry_Closed(object sender, EventArgs e)
        {
            IndustryList objIndustryList = (IndustryList)sender;
            if (objIndustryList.strIndustryList != "")
            {
                txtBox_IndustryList.Text = StrNameIndustryList = objIndustryList.strIndustryList;
                this.ManageIndustryStatus(false);
            }

            // The popup gives an ID only when OK picked an industry; a cancel keeps the chosen one.
            if (objIndustryList.StrIdIndustryList != null)
                this.StrIDIndustryList = objIndustryList.StrIdIndustryList;
            if (!this.IsStringMatching())
            {
                lstBox_Industry.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region TaxIDTextBox
        private void txtBox_TaxID_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
        }
        /// <summary>
        /// Returns true as soon as any character is a digit or '.', so "a1" gives true; an empty
        /// string gives false.
        /// </summary>
        private bool AreAllValidNumericChars(string str)
        {
            foreach (Char c in str)
            {
                if (Char.IsNumber(c) || c == '.')
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Hyperlinks
        private void HelpLink_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                this.HandleRequestNavigate(sender, e);
            }
        }
        private void PrivacyLink_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                // Navigate to privacy link.
                this.HandleRequestPrivacyNavigate(sender, e);
            }
        }
        /// <summary>
        /// Opens the privacy address from ESIUtility and marks the routed event handled so it does
        /// not travel further.
        /// </summary>
        private void HandleRequestPrivacyNavigate(object sender, RoutedEventArgs e)
        {
            ESIUtility.HandleRequestUriNavigate(ESIUtility.URL_IPPLOGIN_PRIVACY);
            e.Handled = true;



        }
        private void HelpMeChooseAdminEmailID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                this.HelpMeChooseAdminEmailIDNavigate(sender, e);
            }
        }
        /// <summary>
        /// Looks up the help id for the admin email topic and asks m_ProxyQB to run it as a
        /// command.
        /// </summary>
        private void HelpMeChooseAdminEmailIDNavigate(object sender, RoutedEventArgs e)
        {
            string strHAPAdminId = ESIUtility.GetQBHAPId("HAP_ADMINMAILID");
            m_ProxyQB.ExecQBCommand(strHAPAdminId);
        }
        private void SkipForNow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                this.SkipForNowNavigate(sender, e);
            }
        }
        /// <summary>
        /// Shows the company info popup through the shared modal helper, then logs and sends a
        /// tracking message prefixed with CURRENT_TRACKING_WINDOW.
        /// </summary>
        public void SkipForNowNavigate(object sender, RoutedEventArgs e)
        {
            CompanyinfoPopup window = new CompanyinfoPopup();
            System.Windows.Interop.WindowInteropHelper uWindowInteropHelper = new System.Windows.Interop.WindowInteropHelper(window);
            uWindowInteropHelper.Owner = ESIConstants.QBParent;
            ESIMainUserControl.Instance.showModalDialog(window);
            ManagedCommon.Utils.Tracing.TraceMessage.Info("ESIUpdateScreen : Companyinfo popup shown to User");
            m_ProxyQB.TrackUserSelection(CURRENT_TRACKING_WINDOW + " : Companyinfo popup shown to User");
        }
        private void HandleRequestNavigate(object sender, RoutedEventArgs e)
        {
            // Track the user selection for this IPP tracking element.
            m_ProxyQB.TrackFormObjEvent(Constants.TrackingCode.QuickBooksSetupHelpLinkClick);

            // The help address is resolved into myHelpURL through QBURLBundleProxy and opened with
            // Process.Start, and the event is marked handled.
            string myHelpURL = String.Empty;
            ManagedCommon.Utils.QBURLBundleProxy.GetHelpUrl("article000696", ref myHelpURL, "");
            ProcessStartInfo processStartInfo = new ProcessStartInfo(myHelpURL);
            Process.Start(processStartInfo);
            e.Handled = true;
        }
        #endregion
        #endregion
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            //Record KeyEvent on some Key say Keyboard Tab
            try
            {
                // Tab while a combo's drop-down is open commits the focused item, closes the list
                // and moves focus to the next control. Marking the event handled stops the default
                // Tab processing, and any exception is ignored.
                ComboBox combox = sender as ComboBox;


                if (combox != null && e.Key == Key.Tab &&
                    combox.IsDropDownOpen)
                {
                    ComboBoxItem item =
                        System.Windows.Input.FocusManager.GetFocusedElement(this) as ComboBoxItem;
                    if (item != null)
                        item.IsSelected = true;

                    combox.IsDropDownOpen = false;
                    combox.MoveFocus(
                        new TraversalRequest(FocusNavigationDirection.Next));

                    e.Handled = true;
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Reorders by fixed positions: the output takes input items 0, 3, 5, 6, 1, 2, 4, 7 in that
        /// order. The input needs at least eight entries or indexing throws, and items past the
        /// eighth are dropped.
        /// </summary>
        public string[] SortCompanyType(string[] CompanyTypeArray)
        {
            // sort Combobox List Items here
            return new string[]{CompanyTypeArray[0],
                    CompanyTypeArray[3],
                    CompanyTypeArray[5],
                    CompanyTypeArray[6],
                    CompanyTypeArray[1],
                    CompanyTypeArray[2],
                    CompanyTypeArray[4],
                    CompanyTypeArray[7]};
        }


        #region HelpPages

        /// <summary>
        /// Opens the federal ID help topic through m_ProxyQB. The event args are not read, which
        /// lets Image_KeyDown pass null.
        /// </summary>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            string strHAP = ESIUtility.GetQBHAPId("HAP_INFO_FEDERAL_ID_NUMBER_QBSETUP");
            m_ProxyQB.ExecQBCommand(strHAP);
        }

        private void Image_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                Image_MouseDown(sender, null);
            }
        }

        #endregion

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Compares the new value's text with "True", so it acts only when the control becomes
            // visible. Focus waits for ApplicationIdle, then lands in the business name box with
            // the caret after its text.
            if (e.NewValue.ToString() == true.ToString())
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new System.Threading.ThreadStart(delegate
                {
                    this.txtBox_BusinessName.Focus();
                    this.txtBox_BusinessName.SelectionStart = this.txtBox_BusinessName.Text.Length;
                }));
            }

        }

        private void UpdateContinueButtonStateForPhoneNumber()
        {
            // An empty phone always passes. For U.S., the number needs exactly phoneNumberDigits
            // digits and only digits, whitespace, parentheses and hyphens, so "(123) 456-7890"
            // passes and "123-4567" fails; other countries accept any text. A failing U.S. number
            // only disables Continue, since the validation label is shown by
            // CmbBox_CountryName_SelectionChanged.
            if (string.IsNullOrEmpty(this.txtBoxPhone.Text.Trim()))
            {
                btn_Continue.IsEnabled = true;
                this.labelPhoneValidaiton.Visibility = Visibility.Collapsed;
            }
            else if (CmbBox_CountryName.SelectedItem.ToString() == "U.S.")
            {
                if (phoneNumberDigits != DigitCountInString(this.txtBoxPhone.Text) ||
                    IsPhoneValid(this.txtBoxPhone.Text) == false)
                {
                    btn_Continue.IsEnabled = false;
                }
                else
                {
                    btn_Continue.IsEnabled = true;
                    this.labelPhoneValidaiton.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                btn_Continue.IsEnabled = true;
                this.labelPhoneValidaiton.Visibility = Visibility.Collapsed;
            }
        }


        private void txtBox_Phone_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Phone key, mouse, text and focus events all just recompute the buttons, and that
            // recompute includes the phone rule.
            this.CheckButtonState();
        }

        private void txtBox_Phone_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.CheckButtonState();
        }

        private void txtBox_Phone_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.CheckButtonState();
        }

        private void txtBox_Phone_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.CheckButtonState();
        }

        private int DigitCountInString(string text)
        {
            // Counts characters that char.IsDigit accepts and ignores formatting, so "(123)
            // 456-7890" gives 10.
            return text.Count(c => Char.IsDigit(c));
        }

        private bool IsPhoneValid(string textPhoneNo)
        {
            bool phoneNumberIsValid = true;
            // Whitespace is removed first; then any character other than a digit, parenthesis or
            // hyphen makes the number invalid. For example, "123.456.7890" fails on the dots.
            string numericText = Regex.Replace(textPhoneNo, @"[\s]", "");         //Replace spaces
            Regex regex = new Regex(@"[^0-9()-]+");

            if (regex.IsMatch(numericText))
            {
                phoneNumberIsValid = false;
            }
            return phoneNumberIsValid;
        }




        private void CmbBox_CountryName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switching to U.S. shows the phone label for a non-empty number that fails the digit
            // count or character rule, and hides it otherwise; other countries always hide it.
            // Buttons are recomputed afterwards because the phone rule depends on the country.
            if (CmbBox_CountryName.SelectedItem.ToString() == "U.S.")
            {
                if (this.txtBoxPhone.Text.Trim() != "")
                {
                    if (phoneNumberDigits != DigitCountInString(this.txtBoxPhone.Text) ||
                        IsPhoneValid(this.txtBoxPhone.Text) == false)
                    {
                        this.labelPhoneValidaiton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        if (this.labelPhoneValidaiton.Visibility == Visibility.Visible)
                        {
                            this.labelPhoneValidaiton.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    if (this.labelPhoneValidaiton.Visibility == Visibility.Visible)
                    {
                        this.labelPhoneValidaiton.Visibility = Visibility.Collapsed;
                    }

                }
            }
            else
            {
                if (this.labelPhoneValidaiton.Visibility == Visibility.Visible)
                {
                    this.labelPhoneValidaiton.Visibility = Visibility.Collapsed;
                }
            }
            this.CheckButtonState();
        }

        public string GetAccountType(string strAccountType)
        {
            // Turns starter file Type codes into display labels, so "CostofGoodsSold" gives "Cost
            // of Goods Sold". Any other non-empty code becomes "Other", and an empty code stays
            // empty.
            string accountType = "";
            if (strAccountType != "")
            {
                switch (strAccountType)
                {
                    case "Income":
                        accountType = "Income";
                        break;
                    case "FixedAsset":
                        accountType = "Fixed Asset";
                        break;
                    case "CostofGoodsSold":
                        accountType = "Cost of Goods Sold";
                        break;
                    case "Expense":
                        accountType = "Expense";
                        break;
                    case "OtherIncome":
                        accountType = "Other Income";
                        break;
                    case "OtherExpense":
                        accountType = "Other Expense";
                        break;
                    case "OtherCurrentAsset":
                        accountType = "Other Current Asset";
                        break;
                    default:
                        accountType = "Other";
                        break;
                }
            }
            return accountType;
        }

        int[] GetDefaultChartofAccounts()
        {
            // Collects the IDs of rows whose IsSelected column (index 4) is false, meaning
            // accounts whose Group was not "core". An empty table gives an empty array; a null
            // table throws inside the try, is logged, and also yields an empty array.
            List<int> tempAccountList = new List<int>();
            try
            {

                for (int i = 0; i < dttblIndustryAccountList.Rows.Count; i++)
                {
                    if (!Convert.ToBoolean(dttblIndustryAccountList.Rows[i].ItemArray[4]))
                    {
                        tempAccountList.Add(Convert.ToInt32(dttblIndustryAccountList.Rows[i].ItemArray[0]));
                    }
                }
            }
            catch (Exception exMsg)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("error occured at GetDefaultChartofAccounts: " + exMsg.ToString());
            }
            return tempAccountList.ToArray();
        }

        public void BindGridDataAccounts()
        {
            // Builds dttblIndustryAccountList for StrIDIndustryList from the starter file XML held
            // by the view model. Each child of the matching StarterFile that loads as an Account
            // element with a Group attribute adds a row, and each of its children adds a
            // SubAccount row indented by three spaces. If no StarterFile has that ID, nodeCore is
            // null, the error is logged and the previous table stays.
            string finlStarterFileADR = ViewModel.QuickSetupViewModel.Instance.starterFilesADR;
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlDocument childdoc = new XmlDocument();
                XmlDocument subchilddoc = new XmlDocument();
                string accountGroup = "";
                string accountName = "";
                string accountType = "";
                bool isAccountSelected = false;
                string strAccountType = "";
                int myAccountID = 0;


                doc.LoadXml(finlStarterFileADR);
                if (!String.IsNullOrEmpty(this.StrIDIndustryList))
                {
                    // Selects the StarterFile whose ID attribute equals the chart name stored for
                    // the chosen industry.
                    XmlNode nodeCore = doc.SelectSingleNode("//AppDef/StarterFile[@ID='" + this.StrIDIndustryList + "']");
                    DataTable tempDtTable = new DataTable();
                    tempDtTable.Columns.Add("ID", typeof(Int32));
                    tempDtTable.Columns.Add("AccountName", typeof(String));
                    tempDtTable.Columns.Add("Type", typeof(String));
                    tempDtTable.Columns.Add("Group", typeof(String));
                    tempDtTable.Columns.Add("IsSelected", typeof(bool));
                    tempDtTable.Columns.Add("AccountType", typeof(string));
                    for (int i = 0; i < nodeCore.ChildNodes.Count; ++i)
                    {
                        string outerXML = nodeCore.ChildNodes[i].OuterXml;
                        // A child node that does not load, such as a comment, is skipped.
                        try
                        {
                            childdoc.LoadXml(outerXML);
                        }
                        catch (Exception exMsg)
                        {
                            ManagedCommon.Utils.Tracing.TraceMessage.Error("error occured at BindGridDataAccounts in LoadXML: " + exMsg.ToString());
                            continue;
                        }
                        // Children that are not Account elements, or that lack a Group attribute,
                        // are skipped together with any sub-accounts they hold.
                        XmlNode node = childdoc.SelectSingleNode("Account");
                        if (node != null)
                        {
                            if (node.Attributes["Group"] != null)
                            {
                                accountName = node.Attributes["Name"].Value;
                                accountType = node.Attributes["Type"].Value;
                                myAccountID = Convert.ToInt32(node.Attributes["ID"].Value);

                                accountGroup = node.Attributes["Group"].Value;
                                // IsSelected is true only for Group "core", and
                                // GetDefaultChartofAccounts later picks the rows where it is
                                // false.
                                if (node.Attributes["Group"].Value == "core")
                                {
                                    isAccountSelected = true;
                                }
                                else
                                {
                                    isAccountSelected = false;
                                }
                                strAccountType = GetAccountType(accountType);

                                tempDtTable.Rows.Add(myAccountID, accountName, accountType, accountGroup, isAccountSelected, strAccountType); //accounts

                                // Each sub-account child must be a SubAccount element with Name,
                                // Type, ID and Group. One that fails to load or lacks an attribute
                                // throws to the outer catch and ends the build before the new
                                // table is assigned, so the previous table stays.
                                if (nodeCore.ChildNodes[i].HasChildNodes)
                                {
                                    for (int k = 0; k < nodeCore.ChildNodes[i].ChildNodes.Count; ++k)
                                    {
                                        string subOuterXML = nodeCore.ChildNodes[i].ChildNodes[k].OuterXml;
                                        subchilddoc.LoadXml(subOuterXML);
                                        XmlNode subnode = subchilddoc.SelectSingleNode("SubAccount");

                                        accountName = "   " + subnode.Attributes["Name"].Value;
                                        accountType = subnode.Attributes["Type"].Value;
                                        myAccountID = Convert.ToInt32(subnode.Attributes["ID"].Value);

                                        accountGroup = subnode.Attributes["Group"].Value;
                                        if (subnode.Attributes["Group"].Value == "core")
                                        {
                                            isAccountSelected = true;
                                        }
                                        else
                                        {
                                            isAccountSelected = false;
                                        }
                                        strAccountType = GetAccountType(accountType);

                                        tempDtTable.Rows.Add(myAccountID, accountName, accountType, accountGroup, isAccountSelected, strAccountType);
                                    }

                                }
                            }
                        }
                    }
                    // The final table is assembled by type in a fixed order: Income,
                    // CostofGoodsSold, Expense, OtherIncome, OtherExpense. Rows of any other type,
                    // such as FixedAsset or OtherCurrentAsset, do not reach
                    // dttblIndustryAccountList.
                    tempDtTable.DefaultView.Sort = "Type ASC";
                    this.dttblIndustryAccountList = new DataTable();
                    // Clone copies only the schema, so the table starts empty and is filled by the
                    // loops below.
                    this.dttblIndustryAccountList = tempDtTable.Clone();

                    DataRow[] foundRowsIncome = tempDtTable.Select("Type='Income'");
                    if (foundRowsIncome.Length != 0)
                    {
                        for (int i = 0; i < foundRowsIncome.Length; i++)
                        {
                            // Each copied name gets two more leading spaces, so accounts show with
                            // two and sub-accounts with five; for example, "   Fuel" becomes "
                            // Fuel".
                            this.dttblIndustryAccountList.Rows.Add(Convert.ToInt32(foundRowsIncome[i].ItemArray[0]),
                                        "  " + Convert.ToString(foundRowsIncome[i].ItemArray[1]),
                                        Convert.ToString(foundRowsIncome[i].ItemArray[2]),
                                        Convert.ToString(foundRowsIncome[i].ItemArray[3]),
                                        Convert.ToBoolean(foundRowsIncome[i].ItemArray[4]),
                                        Convert.ToString(foundRowsIncome[i].ItemArray[5])
                                        );
                        }
                    }
                    DataRow[] foundRowsCostofGoods = tempDtTable.Select("Type='CostofGoodsSold'");
                    if (foundRowsCostofGoods.Length != 0)
                    {
                        for (int i = 0; i < foundRowsCostofGoods.Length; i++)
                        {
                            this.dttblIndustryAccountList.Rows.Add(Convert.ToInt32(foundRowsCostofGoods[i].ItemArray[0]),
                                        "  " + Convert.ToString(foundRowsCostofGoods[i].ItemArray[1]),
                                        Convert.ToString(foundRowsCostofGoods[i].ItemArray[2]),
                                        Convert.ToString(foundRowsCostofGoods[i].ItemArray[3]),
                                        Convert.ToBoolean(foundRowsCostofGoods[i].ItemArray[4]),
                                        Convert.ToString(foundRowsCostofGoods[i].ItemArray[5])
                                        );
                        }
                    }
                    DataRow[] foundRowsExpense = tempDtTable.Select("Type='Expense'");
                    if (foundRowsExpense.Length != 0)
                    {
                        for (int i = 0; i < foundRowsExpense.Length; i++)
                        {

                            this.dttblIndustryAccountList.Rows.Add(Convert.ToInt32(foundRowsExpense[i].ItemArray[0]),
                                        "  " + Convert.ToString(foundRowsExpense[i].ItemArray[1]),
                                        Convert.ToString(foundRowsExpense[i].ItemArray[2]),
                                        Convert.ToString(foundRowsExpense[i].ItemArray[3]),
                                        Convert.ToBoolean(foundRowsExpense[i].ItemArray[4]),
                                        Convert.ToString(foundRowsExpense[i].ItemArray[5])
                                        );
                        }
                    }
                    DataRow[] foundRowsOtherIncome = tempDtTable.Select("Type='OtherIncome'");
                    if (foundRowsOtherIncome.Length != 0)
                    {
                        for (int i = 0; i < foundRowsOtherIncome.Length; i++)
                        {
                            this.dttblIndustryAccountList.Rows.Add(Convert.ToInt32(foundRowsOtherIncome[i].ItemArray[0]),
                                        "  " + Convert.ToString(foundRowsOtherIncome[i].ItemArray[1]),
                                        Convert.ToString(foundRowsOtherIncome[i].ItemArray[2]),
                                        Convert.ToString(foundRowsOtherIncome[i].ItemArray[3]),
                                        Convert.ToBoolean(foundRowsOtherIncome[i].ItemArray[4]),
                                        Convert.ToString(foundRowsOtherIncome[i].ItemArray[5])
                                        );
                        }
                    }
                    DataRow[] foundRowsOtherExpense = tempDtTable.Select("Type='OtherExpense'");
                    if (foundRowsOtherExpense.Length != 0)
                    {
                        for (int i = 0; i < foundRowsOtherExpense.Length; i++)
                        {
                            this.dttblIndustryAccountList.Rows.Add(Convert.ToInt32(foundRowsOtherExpense[i].ItemArray[0]),
                                        "  " + Convert.ToString(foundRowsOtherExpense[i].ItemArray[1]),
                                        Convert.ToString(foundRowsOtherExpense[i].ItemArray[2]),
                                        Convert.ToString(foundRowsOtherExpense[i].ItemArray[3]),
                                        Convert.ToBoolean(foundRowsOtherExpense[i].ItemArray[4]),
                                        Convert.ToString(foundRowsOtherExpense[i].ItemArray[5])
                                        );
                        }
                    }
                }
            }
            catch (Exception exMsg)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("error occured at BindGridDataAccounts: " + exMsg.ToString());
            }
        }
        private static bool IsTextAllowed(string text)
        {
            // True when the text has no character outside digits, parentheses and hyphens; a typed
            // space fails.
            Regex regex = new Regex(@"[^0-9()-]+");
            return !regex.IsMatch(text);
        }

        private void txtBoxPhone_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // For U.S. numbers, typed text that fails IsTextAllowed is rejected by marking the
            // input handled; other countries accept any input.
            if (CmbBox_CountryName.SelectedItem.ToString() == "U.S.")
            {
                e.Handled = !IsTextAllowed(e.Text);
            }
        }
        public string GetOwnersEmailID()
        {

            // Returns the email text as typed, whether or not it passed validation.
            return this.txtBox_OwnerEmailId.Text;

        }
    }
}
