using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using SetUp.Utils;

namespace SetUp.Windows
{
    /// <summary>
    /// Preview of the company settings for accountant editions: the user keeps or drops the
    /// accounts of the chosen industry's chart and picks the folder of the new file. The caller
    /// sets the fields before showing it and reads them back on Closed; only OK changes them.
    /// </summary>
    public partial class ReviewCompanySettings : Window
    {
        /// <summary>
        /// The industry's accounts as first built (columns ID, AccountName, Type, Group,
        /// IsSelected, AccountType), for Restore Defaults.
        /// </summary>
        public DataTable DefaultdtIndustryList;
        /// <summary>
        /// The accounts with the user's choices; IsSelected false drops an account.
        /// </summary>
        public DataTable dttIndustryList;
        public string strSelectedIndustry;
        /// <summary>
        /// IDs of the accounts the new file leaves out.
        /// </summary>
        public int[] ChartofAccounts;
        public string FolderPath;

        private DataTable m_EditedList;
        private ProxyToQB m_ProxyQB;

        public ReviewCompanySettings()
        {
            InitializeComponent();
            m_ProxyQB = new ProxyToQB();
            this.Loaded += new RoutedEventHandler(ReviewCompanySettings_Loaded);
        }

        void ReviewCompanySettings_Loaded(object sender, RoutedEventArgs e)
        {
            lblSelectedIndustry.Text = strSelectedIndustry;
            txtFolderPath.Text = FolderPath;
            ShowAccounts(dttIndustryList);
        }

        /// <summary>
        /// The grid edits a copy, so Cancel leaves the caller's table as it was.
        /// </summary>
        private void ShowAccounts(DataTable accounts)
        {
            m_EditedList = accounts != null ? accounts.Copy() : null;
            dgAccounts.ItemsSource = m_EditedList != null ? m_EditedList.DefaultView : null;
        }

        private void btnRestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            ShowAccounts(DefaultdtIndustryList);
        }

        private void btnChangeLocation_Click(object sender, RoutedEventArgs e)
        {
            m_ProxyQB.TrackFormObjEvent(Constants.TrackingCode.QuickBooksSetupChangeLocation);
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.SelectedPath = txtFolderPath.Text;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    txtFolderPath.Text = dialog.SelectedPath;
                }
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            dgAccounts.CommitEdit(DataGridEditingUnit.Row, true);
            if (m_EditedList != null)
            {
                List<int> deselectedAccounts = new List<int>();
                foreach (DataRow row in m_EditedList.Rows)
                {
                    if (!Convert.ToBoolean(row["IsSelected"]))
                    {
                        deselectedAccounts.Add(Convert.ToInt32(row["ID"]));
                    }
                }
                dttIndustryList = m_EditedList;
                ChartofAccounts = deselectedAccounts.ToArray();
            }
            FolderPath = txtFolderPath.Text;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
