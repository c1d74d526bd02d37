/*
 * Runs a setup screen that collects a business's address, country, state and phone, and builds the
 * chosen industry's starter account list for a settings preview. On construction it fetches two
 * ADR payloads through ProxyToQB and stores them on the shared QuickSetupViewModel singleton. Each
 * time the control becomes visible, BindGridDataAccounts parses the starter-file payload for
 * strSelectedIndustry into dttblIndustryAccountList, and ChartofAccounts is rebuilt from defaults
 * unless preview edits for the same industry are being kept. The preview popup receives copies of
 * that table and hands its edits back through its Closed handler. The create button is enabled
 * only while the phone and zip checks pass; clicking it stores CountryID, StateID and StateName
 * and then raises NextScreenNavigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Navigation;
using System.IO;

using SetUp.Utils;
using SetUp.ViewModel;
using EISIntegration;
using System.Data;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for BusinessInformation.xaml
    /// </summary>
    public partial class BusinessInformation : UserControl
    {
        #region International Country and State enumeration
        /// <summary>
        /// The country box is filled from ESIUtility.EnumToList of this enum, and the class later
        /// compares its items with the text "U.S.". That Description must therefore stay in step
        /// with those comparisons. The numeric values become CountryID and are not contiguous,
        /// jumping from 3 to 19.
        /// </summary>
        private enum CountryList 
        {
            [Description("U.S.")]
            COUNTRY_US=0,

            [Description("Other")]
            COUNTRY_OTHER=1,

            [Description("Canada")]
            COUNTRY_CANADA=2,

            [Description("UK")]
            COUNTRY_UK=3,

            [Description("Australia")]
            COUNTRY_AU=19,

            [Description("Japan")]
            COUNTRY_JP=21,

            [Description("Mexico")]
            COUNTRY_MX=22,

            [Description("China")]
            COUNTRY_CN=23,

            [Description("South Korea")]
            COUNTRY_SK=24,

            [Description("Taiwan")]
            COUNTRY_TW=25,

            [Description("Brazil")]
            COUNTRY_BR=26,

            [Description("Singapore")]
            COUNTRY_SG=27,

            [Description("Malaysia")]
            COUNTRY_MY=28,

            [Description("Venezuela")]
            COUNTRY_VZ=29,

        }

        /// <summary>
        /// Values start at 1, so the "0" that btnCreateCompany_Click writes when no state is chosen
        /// matches no member. This list is bound without the OrderBy that is applied to the country
        /// list.
        /// </summary>
        private enum StateList 
        {
            [Description("AK")]
            STATE_AK=1,

            [Description("AL")]
            STATE_AL=2,

            [Description("AR")]
            STATE_AR=3,

            [Description("AZ")]
            STATE_AZ=4,

            [Description("CA")]
            STATE_CA=5,

            [Description("CO")]
            STATE_CO=6,

            [Description("CT")]
            STATE_CT=7,

            [Description("DC")]
            STATE_DC=8,

            [Description("DE")]
            STATE_DE=9,

            [Description("FL")]
            STATE_FL=10,

            [Description("GA")]
            STATE_GA=11,

            [Description("HI")]
            STATE_HI=12,

            [Description("IA")]
            STATE_IA=13,

            [Description("ID")]
            STATE_ID=14,

            [Description("IL")]
            STATE_IL=15,

            [Description("IN")]
            STATE_IN=16,

            [Description("KS")]
            STATE_KS=17,

            [Description("KY")]
            STATE_KY=18,

            [Description("LA")]
            STATE_LA=19,

            [Description("MA")]
            STATE_MA=20,

            [Description("MD")]
            STATE_MD=21,

            [Description("ME")]
            STATE_ME=22,

            [Description("MI")]
            STATE_MI=23,

            [Description("MN")]
            STATE_MN=24,

            [Description("MO")]
            STATE_MO=25,

            [Description("MS")]
            STATE_MS=26,

            [Description("MT")]
            STATE_MT=27,

            [Description("NC")]
            STATE_NC=28,

            [Description("ND")]
            STATE_ND=29,

            [Description("NE")]
            STATE_NE=30,

            [Description("NH")]
            STATE_NH=31,

            [Description("NJ")]
            STATE_NJ=32,

            [Description("NM")]
            STATE_NM=33,

            [Description("NV")]
            STATE_NV=34,

            [Description("NY")]
            STATE_NY=35,

            [Description("OH")]
            STATE_OH=36,

            [Description("OK")]
            STATE_OK=37,

            [Description("OR")]
            STATE_OR=38,

            [Description("PA")]
            STATE_PA=39,

            [Description("PR")]
            STATE_PR=40,

            [Description("RI")]
            STATE_RI=41,

            [Description("SC")]
            STATE_SC=42,

            [Description("SD")]
            STATE_SD=43,

            [Description("TN")]
            STATE_TN=44,

            [Description("TX")]
            STATE_TX=45,

            [Description("UT")]
            STATE_UT=46,

            [Description("VA")]
            STATE_VA=47,

            [Description("VT")]
            STATE_VT=48,

            [Description("WA")]
            STATE_WA=49,

            [Description("WI")]
            STATE_WI=50,

            [Description("WV")]
            STATE_WV=51,

            [Description("WY")]
            STATE_WY=52,
        }
        #endregion

        /// <summary>
        /// Account IDs handed to the preview popup and taken back from it. By default it holds the
        /// IDs of rows whose IsSelected column is false, as gathered by GetDefaultChartofAccounts.
        /// </summary>
        public int[] ChartofAccounts;
        /// <summary>
        /// Starter accounts of the selected industry, grouped by type in a fixed order. The table
        /// is rebuilt every time the screen becomes visible, and only copies of it are handed to
        /// the popup.
        /// </summary>
        public DataTable dttblIndustryAccountList;
        /// <summary>
        /// Proxy used here for the ADR fetches, usage tracking and running the legal-name command.
        /// </summary>
        private ProxyToQB m_ProxyQB;

        /// <summary>
        /// Matched against the StarterFile ID attribute. An empty value makes BindGridDataAccounts
        /// leave the account table as it was.
        /// </summary>
        public string strSelectedIndustry;
        public string strNameSelectedIndustry;

        /// <summary>
        /// Written only when the create button is clicked, as the enum's number in text form.
        /// </summary>
        public string CountryID;//added for newly added items in Country combobox
        /// <summary>
        /// Holds "0" when no state is selected.
        /// </summary>
        public string StateID;
        public string StateName;//added for US phonenumber region
        /// <summary>
        /// Falls back to the view model's defaultFilePath if it is still null when the screen
        /// shows. It is overwritten by whatever the popup returns.
        /// </summary>
        public string FolderPath;
        /// <summary>
        /// Both events are raised directly, with null sender and arguments, so a handler must be
        /// attached before the buttons are clicked.
        /// </summary>
        public event btnCreateCompany_BusinessInfoScreenNavigate NextScreenNavigation;
        public event btnBack_BusinessInfoScreenNavigate BackScreenNavigation;

        /// <summary>
        /// The popup's edited account table. It is kept only while previousSelectedIndustry still
        /// equals strSelectedIndustry; otherwise it is dropped the next time the screen shows.
        /// </summary>
        private DataTable ChangedDatatable;
        /// <summary>
        /// The industry that the kept preview edits belong to. It is set on the first show and
        /// again whenever a fresh default table is handed to the popup.
        /// </summary>
        private string  previousSelectedIndustry  = string.Empty;
        /// <summary>
        /// The U.S. phone rule counts digits only, so "(555) 123-4567" qualifies with ten digits
        /// despite its punctuation.
        /// </summary>
        private const int phoneNumberDigits = 10;


        public BusinessInformation()
        {
            InitializeComponent();

            m_ProxyQB = new ProxyToQB();

            // The code reads each fetched result back from the shared ADRContent. Each result is
            // therefore copied into its own field and ADRContent is cleared before the next fetch.
            // Reordering these steps would store the wrong payload in a field.
            m_ProxyQB.GetADRContent("Interview");
            QuickSetupViewModel.Instance.interviewADR = QuickSetupViewModel.Instance.ADRContent;
            QuickSetupViewModel.Instance.ADRContent = null;

            m_ProxyQB.GetADRContent("StarterFiles");

            QuickSetupViewModel.Instance.starterFilesADR = QuickSetupViewModel.Instance.ADRContent;
            QuickSetupViewModel.Instance.ADRContent = null;

            // Bug 10554 : Overriding In Activation Of Screens In Setup Manager
            // Handle Visibility Of Current Screen
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(BusinessInformation_IsVisibleChanged);
            // Load country, state name
            string[] CountryNames;
            // Country names are sorted alphabetically for display, so "U.S." comes after names
            // such as "Australia". It is therefore located by its text rather than by a fixed
            // index.
            CountryNames = ESIUtility.EnumToList(typeof(CountryList));
            this.CmbBox_CountryName.DataContext = CountryNames.OrderBy(name => name);


            CmbBox_StateName.DataContext = ESIUtility.EnumToList(typeof(StateList));
            // Bug 10554 : Overriding In Activation Of Screens In Setup Manager
            // Handle Visibility Of Current Screen
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(BusinessInformation_IsVisibleChanged);

            // Register Validation Event Change -- Properly Disable And Enable Create Company File Button
            txtBoxPhone.KeyUp += new KeyEventHandler(txtBox_Phone_KeyUp);
            // Phone and zip each get key, mouse, text-change and focus-loss handlers. Every one of
            // them only recomputes the create button state.
            txtBoxPhone.MouseUp += new MouseButtonEventHandler(txtBox_Phone_MouseUp);
            txtBoxPhone.TextChanged += new TextChangedEventHandler(txtBox_Phone_TextChanged);
            txtBoxPhone.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(txtBox_Phone_LostKeyboardFocus);

            txtBoxZip.KeyUp += new KeyEventHandler(txtBox_Zip_KeyUp);
            txtBoxZip.MouseUp += new MouseButtonEventHandler(txtBox_Zip_MouseUp);
            txtBoxZip.TextChanged += new TextChangedEventHandler(txtBox_Zip_TextChanged);
            txtBoxZip.LostKeyboardFocus+=new KeyboardFocusChangedEventHandler(txtBox_Zip_LostKeyboardFocus); 
            // Focus is queued on the dispatcher at Input priority, so it runs after the
            // constructor has finished rather than during it.
            label1.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input,
                            new System.Threading.ThreadStart(delegate
                            {
                                label1.Focus();
                            }));

        }

        void BusinessInformation_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This method is called when screen is visible
            if (Convert.ToBoolean(e.NewValue))
            {
                // The table is rebuilt on every show, so a changed strSelectedIndustry is picked
                // up before the default account IDs are recomputed below.
                BindGridDataAccounts();
                // The accounts chosen in the preview are kept while the industry is the one they
                // were chosen for; otherwise the choice and the edits start from the defaults.
                if (ChangedDatatable == null || previousSelectedIndustry != strSelectedIndustry)
                {
                    // The default IDs are read from the table rebuilt just above, so this must
                    // follow BindGridDataAccounts.
                    ChartofAccounts = GetDefaultChartofAccounts();
                    ChangedDatatable = null;
                }
                if (FolderPath == null)
                {
                    FolderPath = QuickSetupViewModel.Instance.defaultFilePath;
                }

                // With nothing chosen, U.S. is selected.
                if (CmbBox_CountryName.SelectedIndex < 0)
                {
                    // IndexOf returns -1 if "U.S." is not among the items, which leaves the box
                    // with no selection.
                    int indexofUS = (CmbBox_CountryName.Items.IndexOf("U.S."));
                    CmbBox_CountryName.SelectedIndex = indexofUS;
                }
                // Bug 10554 : Overriding In Activation Of Screens In Setup Manager
                // In Case the previous selected indsutry is empty
                if (previousSelectedIndustry == string.Empty)
                {
                    // This is set only on the first show, when the value is still empty. After
                    // that it moves only when the popup is opened, so a later industry change is
                    // detected by the comparison above.
                    previousSelectedIndustry = strSelectedIndustry;
                }


                // The legal-info text and grid height change only when SKU and _flavor are both
                // set, the SKU lacks "bel", the flavor lacks "bookkeeper" and IsSingleLicense
                // returns true. In every other case the layout defaults stay.
                if (!String.IsNullOrEmpty(QuickSetupViewModel.Instance.SKU) && !String.IsNullOrEmpty(QuickSetupViewModel.Instance._flavor))
                {
                    string fetchedSKU = QuickSetupViewModel.Instance.SKU;
                    string fetchedFlavor = QuickSetupViewModel.Instance._flavor;
                    if (!fetchedSKU.Contains("bel") && !fetchedFlavor.Contains("bookkeeper") && ProxyToQB.IsSingleLicense())
                    {
                        grid3.Height = 155.25d;
                        TextBlockLegalInfo.Text = "";
                        TextBlockLegalInfo.Text = "Enter basic contact information so you can instantly print and email invoices and other forms.\n\nWe value your privacy and security. This information is stored safely on Intuit servers.";
                    }
                }
            }
        }

        /// <summary>
        /// To Bind DataGrid with Industry List
        /// </summary>
        public void BindGridDataAccounts()
        {
            // If the payload fails to parse, the error is traced by the outer catch and
            // dttblIndustryAccountList keeps its previous contents.
            string adrStarterFile = QuickSetupViewModel.Instance.starterFilesADR;

            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                System.Xml.XmlDocument innerDoc = new System.Xml.XmlDocument();
                System.Xml.XmlDocument subInnerDoc = new System.Xml.XmlDocument();
                string strGroup = "", strName = "", strAccountType = "";
                bool isSelected = false;
                string strGroupType = "";
                int accountID = 0;

                doc.LoadXml(adrStarterFile);

                if (!string.IsNullOrEmpty(this.strSelectedIndustry))
                {
                    // The industry ID is spliced into the XPath, so this selects the StarterFile
                    // under AppDef whose ID attribute matches the string exactly.
                    XmlNode selectedIndustryNode = doc.SelectSingleNode("//AppDef/StarterFile[@ID='" + this.strSelectedIndustry + "']");

                    // Columns are read back by position elsewhere (0 = ID, 4 = IsSelected, and all
                    // six in the copy loops), so their order must not change.
                    DataTable dttblIndustryAccounts = new DataTable();
                    dttblIndustryAccounts.Columns.Add("ID", typeof(int));
                    dttblIndustryAccounts.Columns.Add("AccountName", typeof(String));
                    dttblIndustryAccounts.Columns.Add("Type", typeof(String));
                    dttblIndustryAccounts.Columns.Add("Group", typeof(String));
                    dttblIndustryAccounts.Columns.Add("IsSelected", typeof(bool));
                    dttblIndustryAccounts.Columns.Add("AccountType", typeof(String));

                    // Each child of the StarterFile is reparsed as its own document. A child whose
                    // OuterXml does not load as one, such as a text node, is traced and skipped.
                    for (int i = 0; i < selectedIndustryNode.ChildNodes.Count; i++)
                    {
                        String outerAccXML= selectedIndustryNode.ChildNodes[i].OuterXml;
                        try
                        {
                            innerDoc.LoadXml(outerAccXML);
                        }
                        catch (Exception e)
                        {
                            ManagedCommon.Utils.Tracing.TraceMessage.Error("error occured at BindGridDataAccounts in LoadXML: " +e.ToString());
                            continue;
                        }
                        // Only a root element named Account that has a Group attribute becomes a
                        // row. Name, Type and ID are then required, and ID must parse as an
                        // integer. If any of these is missing or invalid, the outer catch ends the
                        // whole build.
                        XmlNode chldNode = innerDoc.SelectSingleNode("Account");
                        if (chldNode != null && chldNode.Attributes["Group"] != null)
                        {
                            strName = chldNode.Attributes["Name"].Value;
                            strAccountType = chldNode.Attributes["Type"].Value;
                            accountID = Convert.ToInt32(chldNode.Attributes["ID"].Value);

                            strGroup = chldNode.Attributes["Group"].Value;
                            // Accounts in the "core" group start selected and every other group
                            // starts unselected. For example, Group="core" gives IsSelected true,
                            // while Group="optional" gives false.
                            if (chldNode.Attributes["Group"].Value == "core")
                            {
                                isSelected = true;
                            }
                            else
                            {
                                isSelected = false;
                            }

                     // The readable label goes into the sixth column, so the raw Type stays
                     // available for the per-type filters below.
                     strGroupType= GetAccountType(strAccountType);

                            dttblIndustryAccounts.Rows.Add(new object[] { accountID, strName, strAccountType, strGroup, isSelected, strGroupType });
                            // Sub-accounts nested under an Account become rows right after their
                            // parent, with three leading spaces in the name. They have no per-node
                            // catch, so a child that is not a SubAccount element, or lacks an
                            // attribute, aborts the whole build.
                            if (selectedIndustryNode.ChildNodes[i].HasChildNodes == true)
                            {
                                for (int j = 0; j < selectedIndustryNode.ChildNodes[i].ChildNodes.Count; j++)
                                {
                                    String subAccXML= selectedIndustryNode.ChildNodes[i].ChildNodes[j].OuterXml;
                                    subInnerDoc.LoadXml(subAccXML);
                                    XmlNode subChldNode = subInnerDoc.SelectSingleNode("SubAccount");
                                    strName = "   " + subChldNode.Attributes["Name"].Value;
                                    strAccountType = subChldNode.Attributes["Type"].Value;
                                    accountID = Convert.ToInt32(subChldNode.Attributes["ID"].Value);
                                    strGroup = subChldNode.Attributes["Group"].Value;
                                    if (subChldNode.Attributes["Group"].Value == "core")
                                    {
                                        isSelected = true;
                                    }
                                    else
                                    {
                                        isSelected = false;
                                    }

                                    strGroupType = GetAccountType(strAccountType);

                                    dttblIndustryAccounts.Rows.Add(new object[] { accountID, strName, strAccountType, strGroup, isSelected, strGroupType });
                                }
                            }

                        }

                    }
                    dttblIndustryAccounts.DefaultView.Sort = "Type ASC";
                    this.dttblIndustryAccountList = new DataTable();

                    // Clone copies the six-column schema without any rows, so the list starts
                    // empty with the same column order.
                    this.dttblIndustryAccountList = dttblIndustryAccounts.Clone();

                    // Rows are copied one type at a time: Income, CostofGoodsSold, Expense,
                    // OtherIncome, then OtherExpense. Each name gets two more leading spaces, so a
                    // sub-account "Fuel" ends up with five. Rows of any other Type, such as
                    // FixedAsset, are left out.
                    DataRow[] foundRowsIncome = dttblIndustryAccounts.Select("Type='Income'");
                    if (foundRowsIncome.Length != 0)
                    {
                        for (int i = 0; i < foundRowsIncome.Length; i++)
                        {
                            this.dttblIndustryAccountList.Rows.Add(new object[] { Convert.ToInt32(foundRowsIncome[i].ItemArray[0]), "  " + Convert.ToString(foundRowsIncome[i].ItemArray[1]), Convert.ToString(foundRowsIncome[i].ItemArray[2]), Convert.ToString(foundRowsIncome[i].ItemArray[3]), Convert.ToBoolean(foundRowsIncome[i].ItemArray[4]), Convert.ToString(foundRowsIncome[i].ItemArray[5]) });
                        }
                    }

                    // Cost of goods sold rows follow all income rows and keep their original
                    // relative order.
                    DataRow[] foundRowsCostofGoods = dttblIndustryAccounts.Select("Type='CostofGoodsSold'");
                    if (foundRowsCostofGoods.Length != 0)
                    {
                        for (int i = 0; i < foundRowsCostofGoods.Length; i++)
                        {
                            this.dttblIndustryAccountList.Rows.Add(new object[] { Convert.ToInt32(foundRowsCostofGoods[i].ItemArray[0]), "  " + Convert.ToString(foundRowsCostofGoods[i].ItemArray[1]), Convert.ToString(foundRowsCostofGoods[i].ItemArray[2]), Convert.ToString(foundRowsCostofGoods[i].ItemArray[3]), Convert.ToBoolean(foundRowsCostofGoods[i].ItemArray[4]), Convert.ToString(foundRowsCostofGoods[i].ItemArray[5]) });
                        }
                    }

                    // Expense rows come third.
                    DataRow[] foundRowsExpense = dttblIndustryAccounts.Select("Type='Expense'");
                    if (foundRowsExpense.Length != 0)
                    {
                        for (int i = 0; i < foundRowsExpense.Length; i++)
                        {
                            this.dttblIndustryAccountList.Rows.Add(new object[] { Convert.ToInt32(foundRowsExpense[i].ItemArray[0]), "  " + Convert.ToString(foundRowsExpense[i].ItemArray[1]), Convert.ToString(foundRowsExpense[i].ItemArray[2]), Convert.ToString(foundRowsExpense[i].ItemArray[3]), Convert.ToBoolean(foundRowsExpense[i].ItemArray[4]), Convert.ToString(foundRowsExpense[i].ItemArray[5]) });
                        }
                    }

                    // Other income rows come fourth.
                    DataRow[] foundRowsOtherIncome = dttblIndustryAccounts.Select("Type='OtherIncome'");
                    if (foundRowsOtherIncome.Length != 0)
                    {
                        for (int i = 0; i < foundRowsOtherIncome.Length; i++)
                        {
                            this.dttblIndustryAccountList.Rows.Add(new object[] { Convert.ToInt32(foundRowsOtherIncome[i].ItemArray[0]), "  " + Convert.ToString(foundRowsOtherIncome[i].ItemArray[1]), Convert.ToString(foundRowsOtherIncome[i].ItemArray[2]), Convert.ToString(foundRowsOtherIncome[i].ItemArray[3]), Convert.ToBoolean(foundRowsOtherIncome[i].ItemArray[4]), Convert.ToString(foundRowsOtherIncome[i].ItemArray[5]) });
                        }
                    }

                    // Other expense rows come last. No pass exists for other types, so those rows
                    // never reach the list.
                    DataRow[] foundRowsOtherExpense = dttblIndustryAccounts.Select("Type='OtherExpense'");
                    if (foundRowsOtherExpense.Length != 0)
                    {
                        for (int i = 0; i < foundRowsOtherExpense.Length; i++)
                        {
                            this.dttblIndustryAccountList.Rows.Add(new object[] { Convert.ToInt32(foundRowsOtherExpense[i].ItemArray[0]), "  " + Convert.ToString(foundRowsOtherExpense[i].ItemArray[1]), Convert.ToString(foundRowsOtherExpense[i].ItemArray[2]), Convert.ToString(foundRowsOtherExpense[i].ItemArray[3]), Convert.ToBoolean(foundRowsOtherExpense[i].ItemArray[4]), Convert.ToString(foundRowsOtherExpense[i].ItemArray[5]) });
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Failures are traced and swallowed, including a StarterFile ID with no match. The
                // caller then continues with whatever dttblIndustryAccountList held at that point.
                ManagedCommon.Utils.Tracing.TraceMessage.Error("error occured at BindGridDataAccounts: " +e.ToString());
            }
        }

        /// <summary>
        /// Maps the raw Type attribute to the label stored in the AccountType column. An empty
        /// string stays empty, and listed types get spaced labels, such as "CostofGoodsSold"
        /// becoming "Cost of Goods Sold". Any unlisted type, and null, becomes "Other".
        /// </summary>
        public string GetAccountType(string strAccountType)
        {
            string strAccType = "";
            if (strAccountType != "")
            {
                switch (strAccountType)
                {
                    case "Income": 
                        strAccType = "Income";
                        break;
                    case "FixedAsset": 
                        strAccType = "Fixed Asset";
                        break;
                    case "CostofGoodsSold": 
                        strAccType = "Cost of Goods Sold";
                        break;
                    case "Expense": 
                        strAccType = "Expense";
                        break;
                    case "OtherIncome": 
                        strAccType = "Other Income";
                        break;
                    case "OtherExpense": 
                        strAccType = "Other Expense";
                        break;
                    case "OtherCurrentAsset": 
                        strAccType = "Other Current Asset";
                        break;
                    default: 
                        strAccType = "Other";
                        break;
                }
            }
            return strAccType;
        }

        /// <summary>
        /// To navigate back to Industry List(IndustrySelection)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Just Go Back To Previous(Industry Selection) Screen
            BackScreenNavigation(null, null);
        }

        /// <summary>
        /// Stores the selected country and state and navigates to the next screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreateCompany_Click(object sender, RoutedEventArgs e)
        {
            // The tracking event is sent before the selections are read, so it is recorded even if
            // a conversion below throws.
            m_ProxyQB.TrackFormObjEvent(Constants.TrackingCode.QuickBooksSetupCreateCompanyFile);//Create company file Button In Business Information Screen Click
            // Get CountryID
            Int32 iCountryID =
                Convert.ToInt32(
                    ESIUtility.enumValueOf(this.CmbBox_CountryName.SelectedItem.ToString(), typeof(CountryList)));
            // The stored value is the enum number, not the position in the sorted box. For
            // example, "Japan" gives "21".
            CountryID = iCountryID.ToString();
            //Get state id
            if (this.CmbBox_StateName.SelectedItem != null)
            {
                // The state's enum number is stored alongside the abbreviation itself. For
                // example, "CA" gives StateID "5" and StateName "CA".
                StateID = (Convert.ToInt32(
                    ESIUtility.enumValueOf(this.CmbBox_StateName.SelectedItem.ToString(), typeof(StateList)))).
                    ToString();

                StateName = this.CmbBox_StateName.SelectedItem.ToString();//Added for US phonenumber region
            }
            else
            {
                // With no state chosen, StateID becomes "0", a value that no StateList member
                // uses, and StateName is left empty.
                StateID = "0";
                StateName = string.Empty;
            }
            // Navigate To Next Screen
            NextScreenNavigation(null, null);
        }

        /// <summary>
        /// To Navigate To Review Company Settings Screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_ReviewCompanySettings(object sender, RoutedEventArgs e)
        {
            // The tracking event fires before the popup is built, each time the preview is opened.
            m_ProxyQB.TrackFormObjEvent(Constants.TrackingCode.QuickBooksSetupPreviewYourSettings);//Preview your settings ie Review comapany settings
            // Create Popup
            ReviewCompanySettings myPopup = new ReviewCompanySettings();

            // Propogate ownership to display in same instance            
            WindowInteropHelper helper = new WindowInteropHelper(myPopup);
            // The popup's native owner is set to the window handle held in ESIConstants.QBParent
            // through WindowInteropHelper.
            helper.Owner = ESIConstants.QBParent;

            // Set Default States
            myPopup.DefaultdtIndustryList = dttblIndustryAccountList.Copy();

            // Fresh defaults go to the popup when there are no kept edits or the industry has
            // changed since they were made. Apart from the first show, this is the only place
            // where previousSelectedIndustry moves to the current industry.
            if (ChangedDatatable == null || previousSelectedIndustry != strSelectedIndustry)
            {
                myPopup.dttIndustryList = dttblIndustryAccountList.Copy();
                previousSelectedIndustry = strSelectedIndustry;
            }
            else
            {
                // Kept edits are passed as a copy, so the popup's changes stay local until its
                // Closed handler copies them back.
                myPopup.dttIndustryList = ChangedDatatable.Copy();
            }
            

            myPopup.strSelectedIndustry = this.strNameSelectedIndustry;
            // The array is shared rather than copied, and the Closed handler takes back whatever
            // array the popup ends with.
            myPopup.ChartofAccounts = ChartofAccounts;
            myPopup.FolderPath = FolderPath;
           
            // Register To Recieve Popup Changes
            myPopup.Closed += new EventHandler(PopupReviewCompanySettings_Closed);
            // Show Popup
            ESIMainUserControl.Instance.showModalDialog(myPopup);
        }

        /// <summary>
        /// Runs each time the popup's Closed event fires, so its ChartofAccounts, table and
        /// FolderPath are taken back every time. A null table clears the kept edits, and
        /// ChartofAccounts is then reset to defaults the next time this screen becomes visible.
        /// </summary>
        void PopupReviewCompanySettings_Closed(object sender, EventArgs e)
        {
            ReviewCompanySettings myPopup = (ReviewCompanySettings)sender;
            ChartofAccounts = myPopup.ChartofAccounts;
            if (myPopup.dttIndustryList != null)
            {
                ChangedDatatable = myPopup.dttIndustryList.Copy();
            }
            else
            {
                ChangedDatatable = null;
            }
            FolderPath = myPopup.FolderPath;
        }

        /// <summary>
        /// Collects the IDs of rows whose IsSelected column (position 4) is false, that is,
        /// accounts outside the "core" group. For example, rows (10, core) and (11, optional) give
        /// [11]. Read errors, including a table that was never built, are traced, and the IDs
        /// gathered so far are returned.
        /// </summary>
        private int[] GetDefaultChartofAccounts()
        {
            List<int> myChartofAccounts = new List<int>();
            try
            {
                for (Int32 i = 0; i < this.dttblIndustryAccountList.Rows.Count; i++)
                {
                    if (Convert.ToBoolean(this.dttblIndustryAccountList.Rows[i].ItemArray[4]) == false)
                    {
                        myChartofAccounts.Add(Convert.ToInt32(this.dttblIndustryAccountList.Rows[i].ItemArray[0]));
                    }
                }
            }
            catch (Exception e)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("error occured at GetDefaultChartofAccounts: " +e.ToString());
            }
            return myChartofAccounts.ToArray();
        }
        /// <summary>
        /// Added  as per the new QB 14 changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //Execute the HTML code on click event of link.
            string htmlAppPoint = ESIUtility.GetQBHAPId("HAP_LEGAL_NAME");

            // The ID looked up for "HAP_LEGAL_NAME" is run as a command through the proxy. The
            // event arguments are never read, which lets Image_KeyDown call this with null.
            m_ProxyQB.ExecQBCommand(htmlAppPoint);
        }

        /// <summary>
        /// Added  as per the new QB 14 changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_KeyDown(object sender, KeyEventArgs e)
        {
            // Return and Space trigger the same action as a click, so the image can be used from
            // the keyboard.
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                Image_MouseDown(sender, null);
            }
        }

        /// <summary>
        /// Sets the focus when the screen becomes visible and updates the Create Company File button state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Compares the text forms of the new value and true, so the block runs only when the
            // control becomes visible.
            if (e.NewValue.ToString() == true.ToString())
            {
                // Focus and caret placement wait until ApplicationIdle, after higher-priority
                // dispatcher work such as layout and rendering. The caret is then placed at the
                // end of the legal name.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                new System.Threading.ThreadStart(delegate
                {
                    label1.Focus();
                    txtBoxLegalName.SelectionStart = txtBoxLegalName.Text.Length;
                }));
            }


            // Runs on both showing and hiding, refreshing the button from the current country,
            // phone and zip.
            UpdateCreateCompanyFileButtonState();
        }

        /// <summary>
        /// Switching to U.S. re-checks any phone already typed and shows or hides the warning.
        /// Switching away hides the warning, since the ten-digit rule applies only to U.S. Both
        /// paths then refresh the button.
        /// </summary>
        private void CmbBox_CountryName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CmbBox_CountryName.SelectedItem.ToString() == "U.S.")
            {
                if (txtBoxPhone.Text.Trim() != string.Empty)
                {
                    // For example, "555-123-4567" has ten digits and only allowed characters, so
                    // the warning hides; "555-1234" has seven digits, so the warning shows.
                    if (phoneNumberDigits == DigitCountInString(txtBoxPhone.Text) && (IsPhoneValid(txtBoxPhone.Text)))
                    {
                        if (labelPhoneValidaiton.Visibility == Visibility.Visible)
                        {
                            labelPhoneValidaiton.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        labelPhoneValidaiton.Visibility = Visibility.Visible;
                    }

                }
                else if (labelPhoneValidaiton.Visibility == Visibility.Visible)
                {
                    labelPhoneValidaiton.Visibility = Visibility.Hidden;
                }

                UpdateCreateCompanyFileButtonState();

            }
            else
            {
                if (labelPhoneValidaiton.Visibility == Visibility.Visible)
                {
                    labelPhoneValidaiton.Visibility = Visibility.Hidden;
                }
                UpdateCreateCompanyFileButtonState();
            }
            
        }
        /// <summary>
        /// Every country needs a zip that is not blank and a phone that is not empty. For U.S., the
        /// phone must also hold exactly ten digits and, once whitespace is removed, contain only
        /// digits, parentheses and hyphens.
        /// </summary>
        private void UpdateCreateCompanyFileButtonState()
        {
            bool bIsCreateCompanyFileButtonEnabled = true;
            // For example, "(555) 123 4567" enables the button for U.S. because spaces are
            // stripped before the character check. "555.123.4567" has ten digits, but its dots
            // fail IsPhoneValid, so the button stays disabled.
            if (this.CmbBox_CountryName.SelectedItem.ToString() == "U.S.")
            {
                // Check For Phone Number And ZIP Code
                if (string.IsNullOrEmpty(txtBoxPhone.Text) || string.IsNullOrEmpty(txtBoxZip.Text) ||
                    txtBoxZip.Text.Trim() == string.Empty ||
                    (phoneNumberDigits != DigitCountInString(txtBoxPhone.Text)
                    || !IsPhoneValid(txtBoxPhone.Text)))
                {
                    bIsCreateCompanyFileButtonEnabled = false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(txtBoxPhone.Text) || string.IsNullOrEmpty(txtBoxZip.Text)
                    || txtBoxZip.Text.Trim() == string.Empty)
                {
                    bIsCreateCompanyFileButtonEnabled = false;
                }
            }
            btnCreateCompany.IsEnabled = bIsCreateCompanyFileButtonEnabled;
        }
        private void txtBox_Phone_KeyUp(object sender, KeyEventArgs e)
        {
            UpdateCreateCompanyFileButtonState();
        }
        private void txtBox_Phone_MouseUp(object sender, MouseButtonEventArgs e)
        {
            UpdateCreateCompanyFileButtonState();
        }
        private void txtBox_Phone_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateCreateCompanyFileButtonState();
        }
        private void txtBox_Phone_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateCreateCompanyFileButtonState();
        }
        private void txtBox_Zip_KeyUp(object sender, KeyEventArgs e)
        {
            UpdateCreateCompanyFileButtonState();
        }
        private void txtBox_Zip_MouseUp(object sender, MouseButtonEventArgs e)
        {
            UpdateCreateCompanyFileButtonState();
        }
        private void txtBox_Zip_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateCreateCompanyFileButtonState();
        }
        private void txtBox_Zip_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateCreateCompanyFileButtonState();
        }



        /// <summary>
        /// For U.S. only, a typed chunk containing anything other than digits, parentheses or
        /// hyphens is rejected. For example, "5" passes and "." is blocked. Other countries accept
        /// any typed text.
        /// </summary>
        private void txtBoxPhone_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Phone number validation for US
            if (this.CmbBox_CountryName.SelectedItem.ToString() == "U.S.")
            {
                e.Handled = !IsTextAllowed(e.Text);

            }
        }
        /// <summary>
        /// Applies the same warning rules as the country-change handler when the phone box loses
        /// focus. It leaves the button alone because the phone's LostKeyboardFocus handler already
        /// refreshes it.
        /// </summary>
        private void txtBoxPhone_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.CmbBox_CountryName.SelectedItem.ToString() == "U.S.")
            {
                if (txtBoxPhone.Text.Trim() != string.Empty)
                {
                    if (phoneNumberDigits == DigitCountInString(txtBoxPhone.Text) && (IsPhoneValid(txtBoxPhone.Text)))
                    {

                        if (labelPhoneValidaiton.Visibility == Visibility.Visible)
                        {
                            labelPhoneValidaiton.Visibility = Visibility.Hidden;
                        }

                    }
                    else
                    {

                        labelPhoneValidaiton.Visibility = Visibility.Visible;
                    }
                }
                else if (labelPhoneValidaiton.Visibility == Visibility.Visible)
                {
                    labelPhoneValidaiton.Visibility = Visibility.Hidden;
                }
            }
            else if (labelPhoneValidaiton.Visibility == Visibility.Visible)
            {
                labelPhoneValidaiton.Visibility = Visibility.Hidden;
            }
        }

        private static bool IsTextAllowed(string text)
        {
            // Matches any run of characters outside 0-9, "(", ")" and "-". The trailing hyphen in
            // the class is literal, and an empty string is allowed.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9()-]+");
            return !regex.IsMatch(text);
        }

        private Int32 DigitCountInString(String text)
        {
            // Char.IsDigit also counts non-ASCII digits, but IsPhoneValid's [0-9] class rejects
            // them, so such input still fails the U.S. checks.
            return text.Count(c => Char.IsDigit(c));
        }

        private bool IsPhoneValid(string textPhoneNo)
        {
            bool isValidNo = true;

            // Whitespace is stripped first, so "(555) 123-4567" is checked as "(555)123-4567" and
            // passes. The digit count is checked separately by the callers.
            string strippedValue = System.Text.RegularExpressions.Regex.Replace(textPhoneNo, @"[\s]", "");
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9()-]+");
            if (regex.IsMatch(strippedValue))
            {
                isValidNo = false;
            }

            return isValidNo;
        }

        ///<summary>
        /// To Clear Server Data
        ///</summary>
        ///<returns>Void</returns>
        public void ClearDataFilledFromServerEIS()
        {
            // Blanks the address, phone and email fields. The phone and zip TextChanged handlers
            // recompute the create button as each text changes.
            this.txtBoxAddress1.Text = string.Empty;
            this.txtBoxAddress2.Text = string.Empty;
            this.txtBoxCity.Text = string.Empty;
            this.CmbBox_StateName.Text = string.Empty;
            this.txtBoxZip.Text = string.Empty;
            // The country goes back to the screen's default, U.S.; the box is never left with no
            // selection.
            this.CmbBox_CountryName.SelectedItem = "U.S.";
            this.txtBoxPhone.Text = string.Empty;
            this.txtBoxEmail.Text = string.Empty;
        }

        ///<summary>
        /// To initiate reqd data from server
        /// Added as per EIS SSO
        ///</summary>
        ///<param name="cust">EISCustomer reference with prefilled server data</param>
        ///<returns></returns>
        public void PreFillDataFromServerEIS(EISCustomer cust)
        {
            // Only the customer itself is checked for null. A null customer leaves every field
            // unchanged.
            if (cust == null)
                return;
            this.txtBoxAddress1.Text = cust.BusinessInfo.PrimaryAddress.Address1;
            this.txtBoxAddress2.Text = cust.BusinessInfo.PrimaryAddress.Address2;
            this.txtBoxCity.Text = cust.BusinessInfo.PrimaryAddress.City;
            // State and country are applied only when the server value exactly matches an item's
            // text. For example, "CA" is taken, but "California" leaves the state as it was.
            if (this.CmbBox_StateName.Items.Contains(cust.BusinessInfo.PrimaryAddress.StateOrProvince))
                this.CmbBox_StateName.Text = cust.BusinessInfo.PrimaryAddress.StateOrProvince;

            this.txtBoxZip.Text = cust.BusinessInfo.PrimaryAddress.PostalCode;
            bool isCountryPresent = this.CmbBox_CountryName.Items.Contains(cust.BusinessInfo.PrimaryAddress.Country);
            if (isCountryPresent)
                this.CmbBox_CountryName.SelectedItem = cust.BusinessInfo.PrimaryAddress.Country;
            // The phone is filled after the country, so its TextChanged button check runs against
            // the new country.
            this.txtBoxPhone.Text = cust.BusinessInfo.MainPhoneNumber;
        }
        /// <summary>
        /// To Navigate to QuickBooks Privacy and Security Statement.
        /// </summary>
        /// <param name="sender">NavigatedEventHandler</param>
        /// <param name="e">RoutedEventHandler</param>
        /// <returns>NA</returns>
        private void HandleRequestPrivacyNavigate(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the click, or the key press forwarded by
            // Privacy_KeyDown, from routing further.
            ESIUtility.HandleRequestUriNavigate(ESIUtility.URL_IPPLOGIN_PRIVACY);
            e.Handled = true;
        }

        /// <summary>
        /// Working :Redirect Privacy statement on Keyboard Press
        /// </summary>
        /// <param name="sender">NavigatedEventHandler</param>
        /// <param name="e">RoutedEventHandler</param>
        /// <returns>NA</returns>
        private void Privacy_KeyDown(object sender, KeyEventArgs e)
        {
            // Return and Space open the same page as a click, and the callee marks the key event
            // handled.
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                HandleRequestPrivacyNavigate(sender, e);
            }
        }
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                ComboBox comboBox = sender as ComboBox;
                // Tab with the drop-down open commits the item that has keyboard focus, closes the
                // list and moves focus to the next control. Handling the key keeps Tab from acting
                // a second time.
                if ((comboBox != null) && (e.Key == Key.Tab) && (comboBox.IsDropDownOpen))
                {
                    ComboBoxItem selectedItem = FocusManager.GetFocusedElement(this) as ComboBoxItem;
                    if (selectedItem != null)
                    {
                        selectedItem.IsSelected = true;
                    }
                    comboBox.IsDropDownOpen = false;
                    comboBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            catch{}
         }

        public void CheckForInternet()
        {
            // Shows one of two message boxes depending on InternetConnection.isGoogleAccessible.
            // It only reports the result and changes no state.
            if (!InternetConnection.isGoogleAccessible())
            {
                MessageBox.Show("Internet is not available to call the services");
            }
            else
            {
                MessageBox.Show("Internet is Alive");
            }
        }
    }
}
