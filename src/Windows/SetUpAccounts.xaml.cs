using System.Windows;
using System.Windows.Controls;
using SetUp.ViewModel;
using SetUp.Utils;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for SetUpAccounts.xaml: the add bank accounts task, the account grid
    /// above the order checks offer.
    /// </summary>
    public partial class SetUpAccounts : UserControl
    {
        private ProxyToQB m_proxyToQB;

        public SetUpAccounts()
        {
            InitializeComponent();
            m_proxyToQB = new ProxyToQB();
            addAccountsScreen.AccountsScreen = this;
            orderChecksScreen.AccountsScreen = this;
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                addAccountsScreen.SetFocusToFirstCell();
            }
        }

        /// <summary>
        /// Stays on the task when the accounts do not validate or the host refuses them; the
        /// grid is cleared by SaveAccounts once they are saved.
        /// </summary>
        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            m_proxyToQB.TrackFormObjEvent(Constants.TrackingCode.AddBankAcctContinue);
            if (addAccountsScreen.SaveAccounts())
            {
                SetUpTasksWPFViewModel.Instance.RaiseLoadData();
                this.leaveTask();
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            m_proxyToQB.TrackFormObjEvent(Constants.TrackingCode.AddBankAcctCancel);
            SetUpTasksWPFViewModel.Instance.Accounts.Clear();
            SetUpTasksWPFViewModel.Instance.ClearBadAccountCellList();
            SetUpTasksWPFViewModel.Instance.AllowMPaste = true;
            this.leaveTask();
        }

        /// <summary>
        /// The order checks choice is acted on when the task is left, saved or cancelled.
        /// </summary>
        private void leaveTask()
        {
            if (orderChecksScreen.RemindMeLater)
            {
                m_proxyToQB.TrackFormObjEvent(Constants.TrackingCode.AddBankAcctOrderChecksRemindMe);
                m_proxyToQB.SetChecksReminder();
            }
            else if (orderChecksScreen.noThanks.IsChecked == true)
            {
                m_proxyToQB.TrackFormObjEvent(Constants.TrackingCode.AddBankAcctOrderChecksNotNow);
            }
            this.Visibility = Visibility.Hidden;
        }
    }
}
