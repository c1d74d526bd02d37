/*
 * Lets the user pick an industry and previews the core accounts that come with it. The constructor
 * fetches two XML strings through m_ProxyQB and keeps them on the shared QuickSetupViewModel
 * instance. The interview content supplies the flavour's default industry and the Industry items
 * bound to lstIndustryList. The industry names also fill wordList, which drives the suggestion
 * list lstBox_Industry under the text box. Choosing a suggestion by mouse, Enter or Tab selects
 * the row with the same name, and any selection in lstIndustryList rebinds lstIndustryListaccounts
 * from the starter-files content. DataShowIndustry copies the chosen name and ChartAcName into
 * public members before closing, so a caller reads strIndustryList and StrIdIndustryList after the
 * window has closed.
 */
using SetUp.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using static SetUp.Utils.Constants;
using System.Windows.Automation;
using ManagedCommon.Utils.Tracing;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for IndustryList.xaml
    /// </summary>
    public partial class IndustryList : Window
    {
        /// <summary>
        /// Fetches the XML content in the constructor and records the tracking event when the help
        /// link is used.
        /// </summary>
        SetUp.Utils.ProxyToQB m_ProxyQB;
        /// <summary>
        /// Strings Used to Pass and Bind Data.
        /// </summary>
        public string strIndustryList;
        /// <summary>
        /// Name of the flavour's default industry, set once in the constructor by GetFlavour. It is
        /// the fallback selection used by GetIndustryList and Window_Loaded.
        /// </summary>
        private string strIndustryFlavor;
        public string FileName;
        /// <summary>
        /// Set only by DataShowIndustry, to the ChartAcName of the chosen industry.
        /// </summary>
        public string StrIdIndustryList
        {
            get;
            set;
        }


        /// <summary>
        /// Industry names in document order, filled by BindGridDataIndustryList. It is the
        /// suggestion source and the list IsStringMatching searches.
        /// </summary>
        private List<string> wordList = new List<string>();

        /// <summary>
        /// Window Consturctor.
        /// Loads the ADR content and binds the industry list.
        /// </summary>
        public IndustryList()
        {
            InitializeComponent();
            m_ProxyQB = new SetUp.Utils.ProxyToQB();
            // ADRContent is read right after each GetADRContent call and then set to null, so it
            // acts only as a hand-off slot. The two results stay in interviewADR and
            // starterFilesADR.
            m_ProxyQB.GetADRContent("Interview");
            SetUp.ViewModel.QuickSetupViewModel.Instance.interviewADR = SetUp.ViewModel.QuickSetupViewModel.Instance.ADRContent;
            SetUp.ViewModel.QuickSetupViewModel.Instance.ADRContent = null;
            // The flavour's industry is looked up in the interview content just fetched.
            strIndustryFlavor = GetFlavour();
            m_ProxyQB.GetADRContent("StarterFiles");
            SetUp.ViewModel.QuickSetupViewModel.Instance.starterFilesADR = SetUp.ViewModel.QuickSetupViewModel.Instance.ADRContent;
            SetUp.ViewModel.QuickSetupViewModel.Instance.ADRContent = null;
            // Runs after both strings are stored. It parses interviewADR and fills wordList, and
            // the suggestion view built below is taken over that list.
            BindGridDataIndustryList();

            txtBox_Industry.TextChanged += new TextChangedEventHandler(txtBox_Industry_TextChanged);
            lstBox_Industry.SelectionChanged += new SelectionChangedEventHandler(lstBox_Industry_SelectionChanged);
            lstBox_Industry.MouseUp += new MouseButtonEventHandler(lstBox_Industry_MouseUp);
            // Passes the default collection view over wordList and the text box to
            // AutoSuggestAlgorithm.
            var autoSuggest = new AutoSuggestAlgorithm(System.Windows.Data.CollectionViewSource.GetDefaultView(this.wordList), txtBox_Industry);
            txtBox_Industry.KeyUp += new System.Windows.Input.KeyEventHandler(txtBox_Industry_KeyUp);
            lstBox_Industry.KeyUp += new System.Windows.Input.KeyEventHandler(lstBox_Industry_KeyUp);
            lstBox_Industry.KeyDown += new System.Windows.Input.KeyEventHandler(lstBox_Industry_KeyDown);
            lstIndustryList.GotKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(lstIndustryList_GotKeyboardFocus);
            lstIndustryList.KeyUp += new System.Windows.Input.KeyEventHandler(lstIndustryList_KeyUp);
            // PreviewKeyDown tunnels from the window down to the focused control, so Escape closes
            // the window before any child's KeyDown handler sees it.
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);

            // Queuing at Input priority runs the focus call after the constructor has returned and
            // the window is up, instead of while the visual tree is still being built.
            this.title.Dispatcher.BeginInvoke(DispatcherPriority.Input, new ThreadStart(delegate
            {
                //WHILE SET FOCUS TO MAIN HEADER OMIT EXTRA TAB, NEED TO SET FOCUS TO LAYOUT MEHTOD.
                title.Focus();
            }));
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            // Any other key passes through untouched.
            if (e.Key == Key.Escape)
                Close();

        }
        /// <summary>
        /// To select particular item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstBox_Industry_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click on empty space leaves SelectedItem null, so ToString throws and the error is
            // only traced. The list is hidden after the text is set, because setting Text raises
            // txtBox_Industry_TextChanged, which can make the list visible again.
            try
            {
                txtBox_Industry.Text = (sender as ListBox).SelectedItem.ToString();
                lstBox_Industry.Visibility = Visibility.Hidden;

                for (int i = 0; i < lstIndustryList.Items.Count; i++)
                {
                    // The comparison is exact and case-sensitive, and the first row with that name
                    // wins.
                    if (((Industry)lstIndustryList.Items[i]).IndustryName == txtBox_Industry.Text)
                    {
                        lstIndustryList.SelectedIndex = i;
                        this.lstIndustryList.ScrollIntoView(lstIndustryList.Items[lstIndustryList.SelectedIndex]);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error occurred while selecting the industry" + ex.ToString());
            }
        }
        private void lstIndustryList_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter in the industry list acts like the confirm button. DataShowIndustry ignores
            // its arguments and only reads the current selection.
            if (e.Key == Key.Return)
                DataShowIndustry(null, null);
        }
        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // The handler is detached while the hovered item takes focus. Any selection change
            // caused by the focus move then does not reach lstBox_Industry_SelectionChanged, which
            // would fill the text box and hide the list.
            lstBox_Industry.SelectionChanged -= new SelectionChangedEventHandler(lstBox_Industry_SelectionChanged);
            Keyboard.Focus(sender as ListBoxItem);
            lstBox_Industry.SelectionChanged += new SelectionChangedEventHandler(lstBox_Industry_SelectionChanged);
        }
        private void lstIndustryList_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Runs only when the left button is up, so a click can still focus the row it hit.
            // Otherwise focus moves from the ListView to the selected row's container, so arrow
            // keys continue from the selection. The container is null when nothing is selected or
            // no container has been generated for it, and then focus stays on the list.
            if (System.Windows.Input.Mouse.LeftButton != MouseButtonState.Pressed)
            {
                var item = this.lstIndustryList.ItemContainerGenerator.ContainerFromItem(this.lstIndustryList.SelectedItem) as ListViewItem;

                if (item != null)
                {
                    item.Focus();
                    System.Windows.Input.Keyboard.Focus(item);
                }
            }
        }
        private void lstBox_Industry_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter commits the selected suggestion, then GetIndustryList selects the row with
            // that text, or the flavour default if none matches.
            if (e.Key == Key.Return)
            {
                lstBox_Industry_SelectionChanged(null, null);
                GetIndustryList(null, null);
            }
        }
        private void lstBox_Industry_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return and Tab commit only when there is a suggestion list with a selected item. The
            // Escape/Tab check below runs either way, so Tab with a selection both commits and
            // hides the list.
            if (lstBox_Industry.ItemsSource != null && lstBox_Industry.SelectedIndex != -1)
            {
                if (e.Key == Key.Return || e.Key == Key.Tab)
                {
                    lstBox_Industry_SelectionChanged(null, null);
                    GetIndustryList(null, null);

                }
            }
            if (e.Key == Key.Escape || e.Key == Key.Tab)
            { lstBox_Industry.Visibility = Visibility.Hidden; }
        }
        //hides the suggestions when the search button gets the focus
        private void Search_GotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // Only a visible list is collapsed. A hidden one keeps its state.
                if (lstBox_Industry.Visibility == Visibility.Visible)
                    lstBox_Industry.Visibility = Visibility.Collapsed;
            }
            catch
            { }
        }
        private void txtBox_Industry_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+C copies the text box selection explicitly, on key release.
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                (sender as TextBox).Copy();
            // Moves the caret one further place on top of the key's normal handling.
            if (e.Key == Key.Right)
                (sender as TextBox).SelectionStart = (sender as TextBox).SelectionStart + 1;
            // The guard keeps SelectionStart from going below 0.
            if (e.Key == Key.Left)
                if ((sender as TextBox).SelectionStart > 0)
                    (sender as TextBox).SelectionStart = (sender as TextBox).SelectionStart - 1;
            // GetIndustryList runs only when the text equals no name in wordList. Because wordList
            // holds the same names as the rows, that call then finds no exact row and falls back
            // to the flavour default. For example, "xyz" plus Enter selects the flavour's
            // industry. Text that exactly matches a name does nothing on Enter.
            if (e.Key == Key.Return)
                if (!IsStringMatching())
                    GetIndustryList(null, null);
            if (e.Key == Key.Down)
            {
                // Down moves focus to the first suggestion with SelectionChanged detached, so
                // selecting index 0 does not commit it. With no generated first container, for
                // example an empty list, nothing changes.
                lstBox_Industry.SelectionChanged -= new SelectionChangedEventHandler(lstBox_Industry_SelectionChanged);
                var item = this.lstBox_Industry.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (item != null)
                {
                    lstBox_Industry.SelectedIndex = 0;
                    item.Focus();
                    Keyboard.Focus(item);
                }
                lstBox_Industry.SelectionChanged += new SelectionChangedEventHandler(lstBox_Industry_SelectionChanged);
            }
        }
        /// <summary>
        /// Returns true when no wordList entry equals the text exactly, case included. With
        /// wordList ["Retail"], the text "retail" gives true and "Retail" gives false.
        /// </summary>
        private bool IsStringMatching()
        {
            bool retVal = true;
            if (wordList.Find(str => (str == txtBox_Industry.Text)) != null)
                retVal = false;
            return retVal;
        }
        /// <summary>
        /// Close window.
        /// </summary> 
        private void CancelWindowIndustry(object sender, RoutedEventArgs e)
        {
            // Closes without touching strIndustryList or StrIdIndustryList, so they keep whatever
            // values they held before.
            Close();

        }
        /// <summary>
        /// Stores the selected industry and closes the window.
        /// </summary>
        private void DataShowIndustry(object sender, RoutedEventArgs e)
        {
            // With nothing selected this does nothing and the window stays open. Both members are
            // set before Close, so they are ready when the caller resumes.
            try
            {
                if (lstIndustryList.SelectedIndex > -1)
                {

                    string strIndustry = ((Industry)lstIndustryList.SelectedItems[0]).IndustryName;

                    this.strIndustryList = strIndustry;
                    this.StrIdIndustryList = ((Industry)lstIndustryList.SelectedItems[0]).ChartAcName;

                    Close();

                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error("error occured at DataShowIndustry: " + ex.ToString());
            }

        }
        /// <summary>
        /// Binds the industry list from the interview ADR content.
        /// </summary>
        public void BindGridDataIndustryList()
        {
            // interviewADR may be null or malformed, or an Industry may lack an attribute. In
            // those cases the exception is traced and ItemsSource is never set, because the
            // Industry list is bound only after the loop, while names already added stay in
            // wordList.
            string strADR = SetUp.ViewModel.QuickSetupViewModel.Instance.interviewADR;
            try
            {
                XmlDocument interviewADR = new XmlDocument();
                XmlDocument chartOfAccsNode = new XmlDocument();
                string IndustryID = "";
                string IsSubIndustry = "";
                string IndustryName = "";
                string ChartAcID = "";
                List<Industry> industries = new List<Industry>();
                //reading ADR content for QuickSetup at server
                interviewADR.LoadXml(strADR);
                XmlNodeList industryList = interviewADR.GetElementsByTagName("Industry");

                DataTable dt = new DataTable();
                dt.Columns.Add("IndustryName", typeof(System.String));
                dt.Columns.Add("IsSubIndustry", typeof(System.String));
                dt.Columns.Add("ChartAcName", typeof(System.String));
                dt.Columns.Add("Type", typeof(System.String));
                // Industry elements are taken from anywhere in the document, in document order.
                for (int i = 0; i < industryList.Count; i++)
                {
                    IndustryName = industryList[i].Attributes["Name"].Value;
                    IsSubIndustry = industryList[i].Attributes["IsSubIndustry"].Value;

                    wordList.Add(IndustryName);

                    string strInnerXML = industryList[i].InnerXml;
                    // chartOfAccsNode is reused, and each LoadXml replaces its content. LoadXml
                    // needs a single root element, so ChartOfAccounts must be the Industry
                    // element's only top-level child element, or the whole bind stops in the
                    // catch.
                    chartOfAccsNode.LoadXml(strInnerXML);
                    XmlNode chartOfAccs = chartOfAccsNode.SelectSingleNode("ChartOfAccounts");
                    ChartAcID = chartOfAccs.Attributes["Name"].Value;
                    string strIndustryType = chartOfAccs.Attributes["Type"].Value;
                    dt.Rows.Add(IndustryName, IsSubIndustry, ChartAcID, strIndustryType);
                    industries.Add(new Industry(IndustryName, IsSubIndustry, ChartAcID, strIndustryType));
                }

                // Replaces the whole list, which is why the constructor must call this only once
                // the interview content is present.
                lstIndustryList.ItemsSource = industries;
            }
            catch (Exception ex)
            {
                TraceMessage.Error("error occured at BindGridDataIndustryList: " + ex.ToString());
            }
        }

        public void BindGridDataAccounts(string strIndustryId)
        {
            // strIndustryId is the ChartAcName of the selected industry and is matched against a
            // StarterFile ID. If no StarterFile has that ID, accountNode is null, the loop throws,
            // the error is traced, and the accounts list keeps its previous content.
            string strADR = SetUp.ViewModel.QuickSetupViewModel.Instance.starterFilesADR;
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlDocument accountDoc = new XmlDocument();
                XmlDocument subAccountDoc = new XmlDocument();
                string group = "";
                string accountsName = "";
                string accountsType = "";
                int accountId = 0;
                doc.LoadXml(strADR);
                XmlNode accountNode = doc.SelectSingleNode("//AppDef/StarterFile[@ID='" + strIndustryId + "']");
                DataTable dt = new DataTable();
                dt.Columns.Add("ID", typeof(System.Int32));
                dt.Columns.Add("AccountName", typeof(System.String));
                dt.Columns.Add("Type", typeof(System.String));
                dt.Columns.Add("Group", typeof(System.String));

                // Each child is re-parsed on its own. A child that cannot form a document, such as
                // one without a root element, is traced and skipped.
                for (int i = 0; i < accountNode.ChildNodes.Count; i++)
                {
                    string strAccountXML = accountNode.ChildNodes[i].OuterXml;
                    try
                    {
                        accountDoc.LoadXml(strAccountXML);
                    }
                    catch (Exception ex)
                    {
                        TraceMessage.Error("error occured at BindGridDataAccounts: " + ex.ToString());
                        continue;
                    }
                    XmlNode childAccountNode = accountDoc.SelectSingleNode("Account");
                    // Only Account elements that have a Group attribute are considered, and only
                    // those in group "core" are kept.
                    if (childAccountNode != null && childAccountNode.Attributes["Group"] != null)
                    {
                        if (childAccountNode.Attributes["Group"].Value == "core")
                        {
                            accountsName = childAccountNode.Attributes["Name"].Value;
                            accountsType = childAccountNode.Attributes["Type"].Value;
                            accountId = Convert.ToInt32(childAccountNode.Attributes["ID"].Value);
                            group = childAccountNode.Attributes["Group"].Value;
                            dt.Rows.Add(accountId, accountsName, accountsType, group);
                        }
                        // Sub-accounts are read whether or not their parent Account was kept. A
                        // sub-account child that fails to parse or has no Group attribute throws
                        // out of the whole method, unlike the skip above.
                        if (accountNode.ChildNodes[i].HasChildNodes)
                        {
                            for (int j = 0; j < accountNode.ChildNodes[i].ChildNodes.Count; j++)
                            {
                                string strSubAccountsXML = accountNode.ChildNodes[i].ChildNodes[j].OuterXml;
                                subAccountDoc.LoadXml(strSubAccountsXML);
                                XmlNode subAccountNode = subAccountDoc.SelectSingleNode("SubAccount");
                                if (subAccountNode.Attributes["Group"].Value == "core")
                                {
                                    // The three leading spaces indent sub-accounts under their
                                    // parent in the preview.
                                    accountsName = "   " + subAccountNode.Attributes["Name"].Value;
                                    accountsType = subAccountNode.Attributes["Type"].Value;
                                    accountId = Convert.ToInt32(subAccountNode.Attributes["ID"].Value);
                                    group = subAccountNode.Attributes["Group"].Value;
                                    dt.Rows.Add(accountId, accountsName, accountsType, group);
                                }
                            }
                        }
                    }
                }
                dt.DefaultView.Sort = "Type ASC";

                DataTable orderedTable = new DataTable();
                orderedTable.Columns.Add("ID", typeof(System.Int32));
                orderedTable.Columns.Add("AccountName", typeof(System.String));
                orderedTable.Columns.Add("Type", typeof(System.String));
                orderedTable.Columns.Add("Group", typeof(System.String));

                // Built in a fixed order of six types: Income, CostofGoodsSold, Expense,
                // OtherIncome, OtherExpense and OtherCurrentAsset. Each type with matches gets a
                // heading entry (ID 1, type "Head") and then its accounts, indented two more
                // spaces. For example, Income "Sales" (40) and Expense "Rent" (60) become "Income
                // Accounts", "  Sales", "Expense Accounts", "  Rent". A sub-account "   Fees" ends
                // up with five leading spaces. Accounts of any other type are not shown.
                List<IndustryAccount> industryAccounts = new List<IndustryAccount>();

                DataRow[] foundRowsIncome;
                // The filter is an exact string comparison on the Type column.
                foundRowsIncome = dt.Select("Type='Income'");
                if (foundRowsIncome.Length != 0)
                {
                    orderedTable.Rows.Add("1", "Income Accounts", "Head", "core");
                    industryAccounts.Add(new IndustryAccount(1, "Income Accounts", "Head", "core"));
                    for (int i = 0; i < foundRowsIncome.Length; i++)
                    {
                        orderedTable.Rows.Add(Convert.ToInt32(foundRowsIncome[i].ItemArray[0]), "  " + Convert.ToString(foundRowsIncome[i].ItemArray[1]), Convert.ToString(foundRowsIncome[i].ItemArray[2]), Convert.ToString(foundRowsIncome[i].ItemArray[3]));
                        industryAccounts.Add(new IndustryAccount(Convert.ToInt32(foundRowsIncome[i].ItemArray[0]), "  " + Convert.ToString(foundRowsIncome[i].ItemArray[1]), Convert.ToString(foundRowsIncome[i].ItemArray[2]), Convert.ToString(foundRowsIncome[i].ItemArray[3])));
                    }
                }
                DataRow[] foundRowsCOS;
                foundRowsCOS = dt.Select("Type='CostofGoodsSold'");
                if (foundRowsCOS.Length != 0)
                {
                    orderedTable.Rows.Add("1", "Cost of Goods Sold Accounts", "Head", "core");
                    industryAccounts.Add(new IndustryAccount(1, "Cost of Goods Sold Accounts", "Head", "core"));
                    for (int i = 0; i < foundRowsCOS.Length; i++)
                    {
                        orderedTable.Rows.Add(Convert.ToInt32(foundRowsCOS[i].ItemArray[0]), "  " + Convert.ToString(foundRowsCOS[i].ItemArray[1]), Convert.ToString(foundRowsCOS[i].ItemArray[2]), Convert.ToString(foundRowsCOS[i].ItemArray[3]));
                        industryAccounts.Add(new IndustryAccount(Convert.ToInt32(foundRowsCOS[i].ItemArray[0]), "  " + Convert.ToString(foundRowsCOS[i].ItemArray[1]), Convert.ToString(foundRowsCOS[i].ItemArray[2]), Convert.ToString(foundRowsCOS[i].ItemArray[3])));
                    }
                }
                DataRow[] foundRowsEXP;
                foundRowsEXP = dt.Select("Type='Expense'");
                if (foundRowsEXP.Length != 0)
                {
                    orderedTable.Rows.Add("1", "Expense Accounts", "Head", "core");
                    industryAccounts.Add(new IndustryAccount(1, "Expense Accounts", "Head", "core"));
                    for (int i = 0; i < foundRowsEXP.Length; i++)
                    {
                        orderedTable.Rows.Add(Convert.ToInt32(foundRowsEXP[i].ItemArray[0]), "  " + Convert.ToString(foundRowsEXP[i].ItemArray[1]), Convert.ToString(foundRowsEXP[i].ItemArray[2]), Convert.ToString(foundRowsEXP[i].ItemArray[3]));
                        industryAccounts.Add(new IndustryAccount(Convert.ToInt32(foundRowsEXP[i].ItemArray[0]), "  " + Convert.ToString(foundRowsEXP[i].ItemArray[1]), Convert.ToString(foundRowsEXP[i].ItemArray[2]), Convert.ToString(foundRowsEXP[i].ItemArray[3])));
                    }
                }
                DataRow[] foundRowsOI;
                foundRowsOI = dt.Select("Type='OtherIncome'");
                if (foundRowsOI.Length != 0)
                {
                    orderedTable.Rows.Add("1", "Other Income Accounts", "Head", "core");
                    industryAccounts.Add(new IndustryAccount(1, "Other Income Accounts", "Head", "core"));
                    for (int i = 0; i < foundRowsOI.Length; i++)
                    {
                        orderedTable.Rows.Add(Convert.ToInt32(foundRowsOI[i].ItemArray[0]), "  " + Convert.ToString(foundRowsOI[i].ItemArray[1]), Convert.ToString(foundRowsOI[i].ItemArray[2]), Convert.ToString(foundRowsOI[i].ItemArray[3]));
                        industryAccounts.Add(new IndustryAccount(Convert.ToInt32(foundRowsOI[i].ItemArray[0]), "  " + Convert.ToString(foundRowsOI[i].ItemArray[1]), Convert.ToString(foundRowsOI[i].ItemArray[2]), Convert.ToString(foundRowsOI[i].ItemArray[3])));
                    }
                }
                DataRow[] foundRowsOE;
                foundRowsOE = dt.Select("Type='OtherExpense'");
                if (foundRowsOE.Length != 0)
                {
                    orderedTable.Rows.Add("1", "Other Expense Accounts", "Head", "core");
                    industryAccounts.Add(new IndustryAccount(1, "Other Expense Accounts", "Head", "core"));
                    for (int i = 0; i < foundRowsOE.Length; i++)
                    {
                        orderedTable.Rows.Add(Convert.ToInt32(foundRowsOE[i].ItemArray[0]), "  " + Convert.ToString(foundRowsOE[i].ItemArray[1]), Convert.ToString(foundRowsOE[i].ItemArray[2]), Convert.ToString(foundRowsOE[i].ItemArray[3]));
                        industryAccounts.Add(new IndustryAccount(Convert.ToInt32(foundRowsOE[i].ItemArray[0]), "  " + Convert.ToString(foundRowsOE[i].ItemArray[1]), Convert.ToString(foundRowsOE[i].ItemArray[2]), Convert.ToString(foundRowsOE[i].ItemArray[3])));
                    }
                }
                DataRow[] foundRowsOCA;
                foundRowsOCA = dt.Select("Type='OtherCurrentAsset'");
                if (foundRowsOCA.Length != 0)
                {
                    orderedTable.Rows.Add("1", "Other Current Asset Accounts", "Head", "core");
                    industryAccounts.Add(new IndustryAccount(1, "Other Current Asset Accounts", "Head", "core"));
                    for (int i = 0; i < foundRowsOCA.Length; i++)
                    {
                        orderedTable.Rows.Add(Convert.ToInt32(foundRowsOCA[i].ItemArray[0]), "  " + Convert.ToString(foundRowsOCA[i].ItemArray[1]), Convert.ToString(foundRowsOCA[i].ItemArray[2]), Convert.ToString(foundRowsOCA[i].ItemArray[3]));
                        industryAccounts.Add(new IndustryAccount(Convert.ToInt32(foundRowsOCA[i].ItemArray[0]), "  " + Convert.ToString(foundRowsOCA[i].ItemArray[1]), Convert.ToString(foundRowsOCA[i].ItemArray[2]), Convert.ToString(foundRowsOCA[i].ItemArray[3])));
                    }
                }

                // Replaces the previous preview in one assignment.
                lstIndustryListaccounts.ItemsSource = industryAccounts;
            }
            catch (Exception ex)
            {

                TraceMessage.Error("error occured at BindGridDataAccounts: " + ex.ToString());
            }
        }
        /// <summary>
        /// When user selects a row it calls chart of accounts.
        /// </summary>
        private void lstIndustryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Runs for user clicks and for every SelectedIndex set in code, so each selection
                // path refreshes the accounts. When the selection is cleared, SelectedItem is
                // null, the cast throws, and the exception is swallowed, leaving the old preview.
                string chartOfAccountId = ((Industry)(sender as ListView).SelectedItem).ChartAcName;
                BindGridDataAccounts(chartOfAccountId);
            }
            catch (Exception)
            { }
        }
        //Selects the industry matching the text in the Textbox.
        public void GetIndustryList(object sender, RoutedEventArgs e)
        {
            // An exact, case-sensitive match on the text wins. Otherwise the flavour's default
            // industry is used, and if neither name is present the selection does not change.
            bool finditem = false;
            for (int i = 0; i < lstIndustryList.Items.Count; i++)
            {
                if (((Industry)lstIndustryList.Items[i]).IndustryName == txtBox_Industry.Text)
                {
                    lstIndustryList.SelectedIndex = i;
                    finditem = true;
                    break;
                }
            }
            //If the industry is not found then select the default industry of the selected flavour
            if (!finditem)
            {
                for (int i = 0; i < lstIndustryList.Items.Count; i++)
                {
                    if (((Industry)lstIndustryList.Items[i]).IndustryName == strIndustryFlavor)
                    {
                        lstIndustryList.SelectedIndex = i;
                        break;
                    }
                }
            }
            this.lstIndustryList.ScrollIntoView(lstIndustryList.SelectedItem);
        }

        /// <summary>
        /// To select particular item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstBox_Industry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Called both as an event and directly with null arguments from the key handlers,
                // so it reads only the list's own state.
                if (lstBox_Industry.ItemsSource != null && lstBox_Industry.SelectedIndex != -1)
                {
                    // While Up or Down is held the user is moving through suggestions, so nothing
                    // is committed until the key is released.
                    if (!Keyboard.IsKeyDown(Key.Down) && !Keyboard.IsKeyDown(Key.Up))
                    {
                        // TextChanged is detached while the chosen suggestion is written, so the
                        // write does not re-show or re-filter the suggestion list.
                        this.txtBox_Industry.TextChanged -= new TextChangedEventHandler(txtBox_Industry_TextChanged);
                        lstBox_Industry.Visibility = Visibility.Hidden;
                        txtBox_Industry.Text = lstBox_Industry.SelectedItem.ToString();
                        lstBox_Industry.Visibility = Visibility.Hidden;
                        this.txtBox_Industry.TextChanged += new TextChangedEventHandler(txtBox_Industry_TextChanged);
                        for (int i = 0; i < lstIndustryList.Items.Count; i++)
                        {
                            if (((Industry)lstIndustryList.Items[i]).IndustryName == txtBox_Industry.Text)
                            {
                                lstIndustryList.SelectedIndex = i;
                                this.lstIndustryList.ScrollIntoView(lstIndustryList.Items[lstIndustryList.SelectedIndex]);
                                break;
                            }
                        }
                        // Moving focus to the search button takes it out of the suggestion list
                        // once a choice is made.
                        searchBtn.Focus();
                    }

                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error while selecting the industry " + ex.ToString());
            }
        }
        /// <summary>
        /// Display list box when user search for each key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBox_Industry_TextChanged(object sender, TextChangedEventArgs e)
        {

            // The first pass sets visibility from whether the text is empty and binds or clears
            // the source. The CountWords branch below then overrides visibility.
            lstBox_Industry.Visibility = (txtBox_Industry.Text != "") ? Visibility.Visible : Visibility.Hidden;


            if (lstBox_Industry.Visibility == Visibility.Visible)
            {
                lstBox_Industry.ItemsSource = wordList;
                if (lstBox_Industry.Items != null && lstBox_Industry.Items.Count > 0)
                {
                    // Gives screen readers a hint that suggestions are open, whenever wordList has
                    // entries.
                    AutomationProperties.SetName(txtBox_Industry, "Auto Suggestions list is opened, use arrow keys to select");
                }

            }
            else
            {
                lstBox_Industry.DataContext = null;
                lstBox_Industry.ItemsSource = null;
            }

            // CountWords counts non-whitespace characters, so this branch is taken for exactly one
            // typed character. It uses a case-insensitive prefix match, while longer text uses a
            // substring match.
            if (CountWords(txtBox_Industry.Text) == 1)
            {
                int iCount = wordList.Where(w => w.StartsWith(txtBox_Industry.Text.ToLower(), StringComparison.CurrentCultureIgnoreCase)).Count();
                // The list is hidden when nothing matches or when everything matches. With
                // ["Retail","Restaurant","Law"], "r" matches 2 and is shown, and "e" matches no
                // prefix and is hidden. Empty text has CountWords 0, and Contains("") matches all
                // 3, so it stays hidden.
                if (iCount < 1 || iCount == wordList.Count)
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
                int iCount = wordList.Where(w => w.ToLower().Contains(txtBox_Industry.Text.ToLower())).Count();
                if (iCount < 1 || iCount == wordList.Count)
                {
                    lstBox_Industry.Visibility = Visibility.Hidden;
                }
                else
                {
                    lstBox_Industry.Visibility = Visibility.Visible;
                }
            }

        }
        /// <summary>
        /// To Count the non-whitespace characters
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public int CountWords(string s)
        {
            // Counts characters, not words: "Auto Repair" gives 10.
            int c = 0;
            foreach (char ch in s)
            {
                if (!Char.IsWhiteSpace(ch))
                {
                    c++;
                }
            }
            return c;
        }
        /// <summary>
        /// strIndustryList is public, so a caller can set it before the window loads to preselect
        /// an earlier choice. If that name is not in the list, nothing is selected and there is no
        /// fallback to the flavour default. Any selection made here also binds the accounts preview
        /// through lstIndustryList_SelectionChanged.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Selects the industry chosen before, else the default industry of the flavour.
            if (this.strIndustryList != null)
            {
                for (int i = 0; i < lstIndustryList.Items.Count; i++)
                {
                    if (((Industry)lstIndustryList.Items[i]).IndustryName == strIndustryList)
                    {
                        lstIndustryList.SelectedIndex = i;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < lstIndustryList.Items.Count; i++)
                {
                    if (((Industry)lstIndustryList.Items[i]).IndustryName == strIndustryFlavor)
                    {
                        lstIndustryList.SelectedIndex = i;
                        break;
                    }
                }
            }
            this.lstIndustryList.ScrollIntoView(lstIndustryList.SelectedItem);


        }
        private string GetFlavour()
        {
            // Looks for the FlavorIndustryMapping whose Flavor attribute equals the view model's
            // _flavor and returns its Industry attribute. With no match, a parse error or a
            // missing Industry attribute, the fixed default below is returned, and errors are also
            // traced.
            string strFlavour = SetUp.ViewModel.QuickSetupViewModel.Instance._flavor;
            string strIndustry = "General Service-based Business";
            try
            {
                string sADR = SetUp.ViewModel.QuickSetupViewModel.Instance.interviewADR;
                XmlDocument xdoc = new XmlDocument();
                xdoc.LoadXml(sADR);
                XmlNode xn = xdoc.SelectSingleNode("//AppDef/FlavorDefaultIndustryList/FlavorIndustryMapping[@Flavor='" + strFlavour + "']");
                if (xn != null)
                    strIndustry = xn.Attributes["Industry"].Value;
            }
            catch (Exception ex)
            {
                TraceMessage.Error("error occured at GetFlavour: " + ex.ToString());
            }
            return strIndustry;
        }
        /// <summary>
        ///Used to navigate Help Links
        /// </summary>
        private void HandleQBPreferenceRequestNavigate(object sender, RoutedEventArgs e)
        {
            // Records the tracking event first, then opens the help address through the system
            // shell. Marking the event handled stops it from routing further.
            m_ProxyQB.TrackFormObjEvent(TrackingCode.QuickBooksSetupHelpLinkClick);
            Process.Start(new ProcessStartInfo("http://www.advisors.example/Ref-InProd_2009_Pro-Prem-ES_Interview-LeftNav"));
            e.Handled = true;
        }

        private void txtBox_Industry_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // Does only the first half of txtBox_Industry_TextChanged. Visibility follows whether
            // the text is empty, with no match counting, so any non-empty text shows the full
            // wordList.
            lstBox_Industry.Visibility = (txtBox_Industry.Text != "") ? Visibility.Visible : Visibility.Hidden;


            if (lstBox_Industry.Visibility == Visibility.Visible)
            {
                lstBox_Industry.ItemsSource = wordList;
                if (lstBox_Industry.Items != null && lstBox_Industry.Items.Count > 0)
                {
                    AutomationProperties.SetName(txtBox_Industry, "Auto Suggestions list is opened, use arrow keys to select");
                }

            }
            else
            {
                lstBox_Industry.DataContext = null;
                lstBox_Industry.ItemsSource = null;
            }
        }

        private void txtIndustry_GotFocus(object sender, EventArgs e)
        {
            // Restores the text box's accessible name, replacing the suggestions-open hint set
            // while typing.
            AutomationProperties.SetName(txtBox_Industry, "Enter Your Industry");
        }

        private void lstIndustries_KeyDown(object sender, KeyEventArgs e)
        {
            // The key is not marked handled, so the normal Shift+Tab move happens first. The
            // queued call then runs afterwards and puts focus on GridHeading instead.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift && e.Key == Key.Tab)
            {
                this.GridHeading.Dispatcher.BeginInvoke(DispatcherPriority.Input, new ThreadStart(delegate
                {
                    //SET FOCUS TO DATA GRID HEADER BEFORE GO TO DATAGRID COLUMNS.
                    GridHeading.Focus();
                }));
            }
        }
        private void lstBoxIndustry_VisibilityChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Only when the list becomes visible and has items is its first entry preselected. The
            // cast throws if sender is not a ListBox, and the null check covers only a null
            // sender.
            ListBox sentLstBoxIndustry = (ListBox)sender;
            if (sentLstBoxIndustry != null)
            {
                if (sentLstBoxIndustry.Items != null && sentLstBoxIndustry.Items.Count > 0)
                {
                    if (sentLstBoxIndustry.Visibility == Visibility.Visible)
                    {
                        sentLstBoxIndustry.SelectedIndex = 0;
                    }
                }
            }
        }

    }
}
