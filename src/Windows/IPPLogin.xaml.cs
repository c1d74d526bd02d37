using System;
using System.Windows;
using System.Windows.Controls;
using ManagedCommon.Utils.Tracing;
using SetUp.QIM;
using SetUp.Utils;

namespace SetUp.Windows
{
    /// <summary>
    /// Sign-in step of the interview. The user signs in through the host's sign-in, or skips and
    /// chooses when to be reminded; Back and Next are handed to ESIMainUserControl. Everything it
    /// reports about the user comes from QBIdentityManager, so it is empty while signed out.
    /// </summary>
    public partial class IPPLogin : UserControl
    {
        public delegate void btn_IPPBack_ScreenChanged(object sender, RoutedEventArgs e);
        public delegate void btn_IPPNext_ScreenChanged(object sender, RoutedEventArgs e);

        public event btn_IPPBack_ScreenChanged BackScreenNavigation;
        public event btn_IPPNext_ScreenChanged NextScreenNavigation;

        /// <summary>
        /// Set by ESIMainUserControl from the route chosen on the first screen.
        /// </summary>
        public bool IsSetUpFileForOthersFlow { get; set; }

        /// <summary>
        /// Set by ESIMainUserControl when the sign-in is skipped as a non-admin (someone else's
        /// file, or the sign-in page disabled).
        /// </summary>
        public bool OIINonAdminSkip { get; set; }

        /// <summary>
        /// Days the user put off signing in: -1 not chosen yet, 0 never, a positive value the days.
        /// </summary>
        public int loginDeferredFor { get; set; }

        public IPPLogin()
        {
            InitializeComponent();
            loginDeferredFor = -1;
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(IPPLogin_IsVisibleChanged);
        }

        /// <summary>
        /// True while a user is signed in, that is while the host gives OAuth credentials.
        /// </summary>
        public bool LoginStatus
        {
            get { return GetoAuthCredentials() != null; }
        }

        /// <summary>
        /// A signed-in identity with no profile yet (no first or last name): the server has no
        /// business data of it to fill in.
        /// </summary>
        public bool IsNewUser
        {
            get { return LoginStatus && string.IsNullOrEmpty(GetFirstName()) && string.IsNullOrEmpty(GetLastName()); }
        }

        /// <summary>
        /// The signed-in user's email, or "" when signed out.
        /// </summary>
        public string GetCurrentEmailid()
        {
            return QBIdentityManager.Instance.GetIAMUserEmailID() ?? string.Empty;
        }

        /// <summary>
        /// The email, else the user id, of the signed-in user; "" when signed out.
        /// </summary>
        public string GetCurrentEmailidOrUserID()
        {
            string emailId = GetCurrentEmailid();
            if (string.IsNullOrEmpty(emailId))
            {
                emailId = QBIdentityManager.Instance.GetCurrentIAMUser() ?? string.Empty;
            }
            return emailId;
        }

        public string GetFirstName()
        {
            return QBIdentityManager.Instance.GetFirstName();
        }

        public string GetLastName()
        {
            return QBIdentityManager.Instance.GetLastName();
        }

        /// <summary>
        /// The signed-in user's OAuth credentials, or null when signed out.
        /// </summary>
        public object GetoAuthCredentials()
        {
            return QBIdentityManager.Instance.GetOauthTokens();
        }

        public bool IsInternetLive()
        {
            return Utility.IsInternetConnectionAvailable();
        }

        void IPPLogin_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Convert.ToBoolean(e.NewValue))
            {
                ShowLoginStatus();
            }
        }

        private void ShowLoginStatus()
        {
            if (LoginStatus)
            {
                txtLoginStatus.Text = "You are signed in as " + GetCurrentEmailidOrUserID() + ".";
                btn_SignIn.Visibility = Visibility.Collapsed;
                RemindMeBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                txtLoginStatus.Text = "You are not signed in.";
                btn_SignIn.Visibility = Visibility.Visible;
                RemindMeBlock.Visibility = Visibility.Visible;
            }
        }

        private void btn_SignIn_Click(object sender, RoutedEventArgs e)
        {
            bool signedIn = QBIdentityManager.Instance.Login(true, false, string.Empty, true, "ESI");
            TraceMessage.Info("IPPLogin: sign-in finished, signed in: " + signedIn);
            ShowLoginStatus();
        }

        private void cmbBox_RemindMe_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cmbBox_RemindMe.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                loginDeferredFor = Convert.ToInt32(item.Tag);
            }
        }

        private void btn_IPPBack_Click(object sender, RoutedEventArgs e)
        {
            if (BackScreenNavigation != null)
            {
                BackScreenNavigation(sender, e);
            }
        }

        private void btn_IPPNext_Click(object sender, RoutedEventArgs e)
        {
            if (NextScreenNavigation != null)
            {
                NextScreenNavigation(sender, e);
            }
        }
    }
}
