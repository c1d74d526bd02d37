/*
 * Hosts the account-entry grid and turns its rows into an add-accounts request. The rows live in
 * SetUpTasksWPFViewModel.Instance.Accounts, which the grid edits and this control validates; the
 * view model also holds, as XML, the account names already known on the QB side. Cell edits are
 * checked one at a time against the opening-balance limit. SaveAccounts runs the whole-list checks
 * in order: flagged bad cells, then ValidateBeforeSave, then SaveToQB, which serializes the list
 * and hands the XML to ProxyToQB. The list is cleared only after a successful send.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using SetUp.Controls;
using SetUp.Resources;
using SetUp.Utils;
using SetUp.ViewModel;

namespace SetUp.Windows.ImportAccounts
{
    public partial class AddAccounts : UserControl
    {
        ProxyToQB m_ProxyToQB;
        SetUpAccounts mainAccountsScreen;

		/// <summary>
		/// Publishes the grid to the shared view model once the control has loaded, so view-model
		/// code can reach it.
		/// </summary>
		void Account_Loaded(object sender,System.Windows.RoutedEventArgs e)
 {
            SetUpTasksWPFViewModel.Instance.AccntDataGrid = AccountDataGrid;
        }

        /// <summary>
        /// Write-only link to the parent accounts screen, kept in mainAccountsScreen.
        /// </summary>
        public SetUpAccounts AccountsScreen
        {
           set {
              mainAccountsScreen = value;
              }
        }

        /// <summary>
        /// Largest opening balance a cell may hold. The check is strictly greater-than, so
        /// 9999999999999.99 itself is accepted and 10000000000000 is rejected.
        /// </summary>
        private readonly double openBalLimit = 9999999999999.99;
        /// <summary>
        /// Tag literals for the account XML: the root, one element per account, and child elements
        /// for name, number, opening balance and the balance date's month, day and year.
        /// </summary>
        string QBACCNTS_TAG = "<QBAccountsAdd>";
        string QBACCNTS_ENDTAG = "</QBAccountsAdd>";
        string QBACCNT_TAG = "<QBAccount>";
        string QBACCNT_ENDTAG = "</QBAccount>";
        string ACCNTNM_TAG = "<AccountName>";
        string ACCNTNM_ENDTAG = "</AccountName>";
        string ACCNTNO_TAG = "<AccountNo>";
        string ACCNTNO_ENDTAG = "</AccountNo>";
        string ACCNTOB_TAG = "<AccountOpenBal>";
        string ACCNTOB_ENDTAG = "</AccountOpenBal>";
        string ACCNTMON_TAG = "<AccountOpenMon>";
        string ACCNTMON_ENDTAG = "</AccountOpenMon>";
        string ACCNTDAY_TAG = "<AccountOpenDay>";
        string ACCNTDAY_ENDTAG = "</AccountOpenDay>";
        string ACCNTYEAR_TAG = "<AccountOpenYear>";
        string ACCNTYEAR_ENDTAG = "</AccountOpenYear>";

        /// <summary>
        /// Builds the proxy that SaveToQB uses, then asks the view model to raise its load-data
        /// request.
        /// </summary>
        public AddAccounts()
        {
            this.InitializeComponent();
            m_ProxyToQB = new ProxyToQB();
            SetUpTasksWPFViewModel.Instance.RaiseLoadData();
        }


        private void DataGrid_RowEditEnding(object sender, System.Windows.Controls.DataGridRowEditEndingEventArgs e)
        {
        }

        private void DataGrid_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            // Records the edited row even when the edit is later cancelled, so the view model
            // always has the last row touched.
            SetUpTasksWPFViewModel.Instance.PreviousAccountCellRowIndex = e.Row.GetIndex();
            // The opening-balance column is identified by its header text, so the header resource
            // and this comparison must stay in step.
            if (e.Column.Header.ToString() == Resource.DGOpenBalHeader)
            {
                if (e != null)
                {
                    System.Windows.Controls.TextBox t = (System.Windows.Controls.TextBox)e.EditingElement;
                    if (t.Text != "")
                    {
                        double f;
                        // Parsed as en-US currency whatever the user's culture, so "$1,234.50"
                        // gives 1234.5; text that fails to parse leaves f at 0 and passes the
                        // limit check.
                        double.TryParse(t.Text, System.Globalization.NumberStyles.Currency,
                            System.Globalization.CultureInfo.GetCultureInfo("en-US"), out f);
                        // An over-limit value is not committed: the cell stays in edit.
                        if (f > openBalLimit)
                        {
                            System.Windows.MessageBox.Show(String.Format(Resource.errMsgAccntOpenBalFormat, ((Account)e.Row.Item).AccntName));
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects and focuses row 0, then focuses cell (0,0) and starts editing it; each step is
        /// skipped when its row or cell has not been generated yet.
        /// </summary>
        public void SetFocusToFirstCell()
        {
            AccountDataGrid.Focus();
            System.Windows.Controls.DataGridRow row = WPFVisualTreeHelper.GetRow(AccountDataGrid, 0);
            if (row != null)
            {
                row.IsSelected = true;
                row.Focus();
            }
            System.Windows.Controls.DataGridCell cell = WPFVisualTreeHelper.GetCell(AccountDataGrid, 0, 0);
            if (cell != null)
            {
                cell.Focus();
                AccountDataGrid.BeginEdit();
            }
        }
        /// <summary>
        /// Checks every account in list order and stops at the first problem, showing one message
        /// and returning false. A row with no name passes the first check only if its number,
        /// balance and balance date are also empty. A name that matches any name in the view
        /// model's QB list, ignoring case, is rejected, and so is a name that appears twice in the
        /// list: "Checking" and "checking" bring the count to 2.
        /// </summary>
        private bool ValidateBeforeSave()
        {
            System.Collections.ObjectModel.ObservableCollection<Account> accnts = SetUpTasksWPFViewModel.Instance.Accounts;
            foreach (Account acnt in accnts)
            {
                string accntNm2Search = acnt.AccntName;
                if (string.IsNullOrEmpty(accntNm2Search))
                {
                    if (!string.IsNullOrEmpty(acnt.AccntNumber) || acnt.OpenBal != null || acnt.OpenBalDate != null)
                    {
                        System.Windows.MessageBox.Show(Resource.errMsgAccntNameIsNull);
                        return false;
                    }
                }

                //verify if accntnm exists in QB
                String qbaccnts = SetUpTasksWPFViewModel.Instance.accntNameXML;
                // The known-names XML is parsed again for each account. Rows of the QBAccountName
                // table hold one name in their first column; if that table is missing, the check
                // is skipped.
                DataSet accnmDataSet = new DataSet();
                XmlReader reader = XmlReader.Create(new StringReader(qbaccnts));
                accnmDataSet.ReadXml(reader, XmlReadMode.Auto);
                DataTable dt = accnmDataSet.Tables["QBAccountName"];
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        object accntnm = dt.Rows[i][0];
                        if (string.Equals(accntnm.ToString(), accntNm2Search,
                            System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            System.Windows.MessageBox.Show(String.Format(Resource.errMsgAccntNameExistsInQB, accntNm2Search));
                            return false;
                        }
                    }
                }

                //verify if there is any duplicate accntnm
                int howManyOccurences = 0;
                // The scan includes the account itself, so a count of 2 means one other row has
                // the same name; rows with empty names are never counted.
                foreach (Account accnt in accnts)
                {
                    if (!string.IsNullOrEmpty(accnt.AccntName) && string.Equals(accntNm2Search, accnt.AccntName,
                        System.StringComparison.CurrentCultureIgnoreCase))
                        howManyOccurences++;
                    if (howManyOccurences == 2)
                    {
                        System.Windows.MessageBox.Show(String.Format(Resource.errMsgAccntNameDup, accntNm2Search));
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Returns true only when the list was sent or was empty. Cells already flagged bad block
        /// the save before any other check, and the duplicate-name message reports the first
        /// flagged account's name. A failed validation clears the flag list, while a successful
        /// send clears the accounts and sets AllowMPaste.
        /// </summary>
        public bool SaveAccounts()
        {
            if (SetUpTasksWPFViewModel.Instance.BadAccountCellExist())
            {
               string badName = SetUpTasksWPFViewModel.Instance.Accounts.Where((a, i) => SetUpTasksWPFViewModel.Instance.IsBadAccountCell(i)).Select(a => a.AccntName).FirstOrDefault();
               System.Windows.MessageBox.Show(String.Format(Resource.errMsgAccntNameDup, badName));
               return false;
            }

            if (ValidateBeforeSave())
            {
                if (!SaveToQB())
                {
                    System.Windows.MessageBox.Show("Adding of bank accounts failed", "Add Bank Accounts");
                    return false;
                }
                SetUpTasksWPFViewModel.Instance.Accounts.Clear();
                SetUpTasksWPFViewModel.Instance.AllowMPaste = true;
                return true;
            }
            else
            {
                SetUpTasksWPFViewModel.Instance.ClearBadAccountCellList();
                return false;
            }
        }

        /// <summary>
        /// An empty list counts as success and nothing is sent. Otherwise the accounts are
        /// serialized as an AccountList into UTF-8 bytes in memory and decoded back to a string.
        /// The string is then trimmed to start at "&lt;QBAccountsAdd", which drops the XML
        /// declaration and anything before it; the serialized text must contain that tag for
        /// Substring to get a valid start.
        /// </summary>
        bool SaveToQB()
        {
            if (SetUpTasksWPFViewModel.Instance.Accounts.Count > 0)
            {
                AccountList accountList = new AccountList();
                accountList.AllAccounts = SetUpTasksWPFViewModel.Instance.Accounts.ToArray();

                string xmlData = null;
                MemoryStream memStream = new MemoryStream();
                XmlSerializer ser = new XmlSerializer(typeof(AccountList));

                XmlTextWriter xmlWriter = new XmlTextWriter(memStream, System.Text.Encoding.UTF8);
                ser.Serialize(xmlWriter, accountList);
                memStream = (MemoryStream)xmlWriter.BaseStream;
                xmlData = UTF8ByteArrayToString(memStream.ToArray());

                int nStartPos = xmlData.IndexOf("<QBAccountsAdd");
                xmlData = xmlData.Substring(nStartPos);
                return m_ProxyToQB.SaveQBAccounts(xmlData);
            }
            return true;
        }

        /// <summary>
        /// Decodes the serializer's bytes. A byte-order mark written by the UTF-8 writer decodes as
        /// a leading character, and the trimming in SaveToQB removes it.
        /// </summary>
        String UTF8ByteArrayToString(Byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(characters);
        }
	}
}
