using System;
using System.Windows;
using System.Windows.Interop;
using ManagedCommon.Utils.Tracing;
using SetUp.QIM;
using SetUp.Utils;

namespace SetUp.Windows
{
    /// <summary>
    /// The administrator's choice after the pre-sign-in prompt: sign in to the account now,
    /// or be reminded later while the company file still has skip days left.
    /// </summary>
    public partial class RemindMeLoginWindow : Window
    {
        /// <summary>
        /// Company file preferences holding the next reminder date and the day signing in was
        /// skipped, both MM/dd/yyyy.
        /// </summary>
        private const string PREF_REMINDTOLOGIN = "REMINDTOLOGIN";
        private const string PREF_REMINDMESTARTDATE = "REMINDMESTARTDATE";

        /// <summary>
        /// Days until the administrator is reminded, when REALMMANAGEMENT/RemindMeFrequency is not
        /// set; the same default as someone else's reminder.
        /// </summary>
        private const int DefaultRemindMeDays = 7;

        private string m_sourceWorkflow;
        private int m_remindMeDays;
        private int m_remainingSkipDays;

        public RemindMeLoginWindow(string sourceWorkflow, Window caller)
        {
            InitializeComponent();
            m_sourceWorkflow = sourceWorkflow;
            realmManagmentUtils.bUserClosedManually = true;
            realmManagmentUtils.CURRENT_TRACKING_WINDOW = sourceWorkflow == "OIIADDUSER" ? "ESI::AddUser" : "ESI::FileOpen";

            // The caller is hidden, or already closed (its handle is then zero, and the window has
            // no owner).
            if (caller != null)
                new WindowInteropHelper(this).Owner = new WindowInteropHelper(caller).Handle;
        }

        /// <summary>
        /// Fills the window before it is shown: the days left to skip, and the reminder only while
        /// the remind-me option is on, the admin's skip days are not used up and someone else's
        /// skips are under their maximum. A reminder never falls after the last skip day.
        /// </summary>
        public void ShowTheWindow()
        {
            m_remainingSkipDays = realmManagmentUtils.getAdminRemainingDaysforSkip();
            if (!Int32.TryParse(realmManagmentUtils.getDCEConfigValue(realmManagmentUtils.DCE_CONFIG_GROUP, Constants.RemindMeFrequency, DefaultRemindMeDays.ToString()), out m_remindMeDays) || m_remindMeDays <= 0)
                m_remindMeDays = DefaultRemindMeDays;

            bool canRemind = Helper.ShowRemindMeOption;
            bool limitedForAdmin = realmManagmentUtils.isLimitedSkipEnabledforAdmin();
            if (limitedForAdmin)
            {
                if (m_remainingSkipDays <= 0)
                    canRemind = false;
                else if (m_remindMeDays > m_remainingSkipDays)
                    m_remindMeDays = m_remainingSkipDays;
            }
            if (realmManagmentUtils.isLimitedSkipEnabledforSomeoneElse() &&
                realmManagmentUtils.getSomeOneElseSkipCount() >= realmManagmentUtils.getsomeOneElseMaxSkipCount())
                canRemind = false;

            if (canRemind)
            {
                tMessage.Text = "Sign in now to connect this company file to your account.";
                if (limitedForAdmin)
                    tMessage.Text += string.Format("\n\nYou can skip signing in for {0} more days.", m_remainingSkipDays);
                btnRemindMeLater.Visibility = Visibility.Visible;
            }
            else
            {
                tMessage.Text = "Sign in to your account now to continue accessing your company file.";
                btnRemindMeLater.Visibility = Visibility.Collapsed;
            }
            realmManagmentUtils.LogMessage(realmManagmentUtils.CURRENT_TRACKING_WINDOW + ":RemindMe window shown, remaining skip days " + m_remainingSkipDays + ", remind me later " + (canRemind ? "offered" : "hidden"));
        }

        /// <summary>
        /// Stores when to remind the user to sign in and the day the sign-in was skipped in the
        /// company file's preferences. An empty reminder date means no reminder.
        /// </summary>
        public static void SetTheReminderDate(string remindMeDate, string skipClickedDate)
        {
            try
            {
                NativeMethods.WritePreferencesToDB(PREF_REMINDTOLOGIN, remindMeDate, false);
                NativeMethods.WritePreferencesToDB(PREF_REMINDMESTARTDATE, skipClickedDate, false);
            }
            catch (Exception ex)
            {
                TraceMessage.Error("RemindMeLoginWindow::SetTheReminderDate has thrown error" + ex.ToString());
            }
        }

        private void btnSignInNow_Click(object sender, RoutedEventArgs e)
        {
            realmManagmentUtils.LogMessage(realmManagmentUtils.CURRENT_TRACKING_WINDOW + ":RemindMe-User clicked SIGNINNOW");
            // The host's sign-in dialog; the window stays open when the user does not sign in.
            if (QBIdentityManager.Instance.Login(true, false, string.Empty, true, m_sourceWorkflow))
            {
                new ProxyToQB().HideLoginIconOnSuccessfulSignin();
                realmManagmentUtils.bUserClosedManually = false;
                Close();
            }
        }

        private void btnRemindMeLater_Click(object sender, RoutedEventArgs e)
        {
            string remindMeDate = realmManagmentUtils.getRemindMeDate(m_remindMeDays.ToString());
            SetTheReminderDate(remindMeDate, DateTime.Today.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            realmManagmentUtils.LogMessage(realmManagmentUtils.CURRENT_TRACKING_WINDOW + ":RemindMe-User clicked REMINDMELATER, reminder on " + remindMeDate);

            ManagedCommon.Model.CustomMessageBox.ShowOKMsg(this, realmManagmentUtils.returnDisplayMessageforAdmin(m_remindMeDays, m_remainingSkipDays), "Sign in reminder",
                MessageBoxButton.OK, MessageBoxImage.Exclamation, 14, m_remindMeDays.ToString(), m_remainingSkipDays.ToString());
            realmManagmentUtils.bUserClosedManually = false;
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (realmManagmentUtils.bUserClosedManually)
                realmManagmentUtils.LogMessage(realmManagmentUtils.CURRENT_TRACKING_WINDOW + ":RemindMe-User closed the form");
        }
    }
}
