/*
 * Shows a sign-in prompt window. Cancel logs and tracks the choice, then closes. Sign In Now
 * closes the window first, then branches: an admin user with an empty realm id gets a delayed
 * command for the preROA screen, and every other case is only logged and tracked.
 */
using System.Windows;
using ManagedCommon.Utils.Tracing;
using SetUp.Utils;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for AccountSignInPopup.xaml
    /// </summary>
    public partial class AccountSignInPopup : Window
    {
        /// <summary>
        /// One proxy per window serves tracking, the realm lookup and the command, while
        /// IsAdminUser is called statically.
        /// </summary>
        private ProxyToQB m_ProxyToQB;

        public AccountSignInPopup()
        {
            InitializeComponent();
            m_ProxyToQB = new ProxyToQB();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            TraceMessage.Info("AccountSignInPopup: Cancel Button clicked");
            m_ProxyToQB.TrackUserSelection("AccountSignInPopup: Cancel Button clicked");
            Close();
        }

        private void btn_SignInNow_Click(object sender, RoutedEventArgs e)
        {
            // Closing comes before the realm check, so both branches run after the popup is gone.
            Close();
            var realm = m_ProxyToQB.GetRealmId();
            //an admin user without a realm is taken to the preROA screen
            if (ProxyToQB.IsAdminUser() && string.IsNullOrEmpty(realm))
            {
                m_ProxyToQB.ExecQBCommandDelayed("qbw:PREROAROA?source=ESIMissingCFSignIn");
                TraceMessage.Info("AccountSignInPopup: SigninNow Button clicked by Admin, preROA screen shown to User");
                m_ProxyToQB.TrackUserSelection("AccountSignInPopup: SigninNow Button clicked by Admin, preROA screen shown to User");
            }
            else
            {
                // This branch is reached by any non-admin user and also by an admin whose realm id
                // is non-empty.
                TraceMessage.Info("AccountSignInPopup: SignInNow Button clicked but User is not Admin");
                m_ProxyToQB.TrackUserSelection("AccountSignInPopup: SignInNow Button clicked but User is not Admin");
            }
        }
    }
}
