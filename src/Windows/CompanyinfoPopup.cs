/*
 * A popup with two exits, each logged to trace output and to usage tracking. Skip stores a
 * preference flag, clears the setup view model's warning flag, then hides and closes the owner
 * window too. Go Back closes only the popup.
 */
using ManagedCommon.Utils.Tracing;
using SetUp.Utils;
using SetUp.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace SetUp.Windows
{
    public partial class CompanyinfoPopup : Window
    { 
        private ProxyToQB m_ProxyToQB;
        public CompanyinfoPopup()
        {
            InitializeComponent();
            m_ProxyToQB = new ProxyToQB(); 
        }
        private void btn_SkipForNow_Click(object sender, RoutedEventArgs e)
        {
            TraceMessage.Info("CompanyinfoPopup: SkipForNow Button clicked");
            m_ProxyToQB.TrackUserSelection("CompanyinfoPopup: SkipForNow Button clicked");
            NativeMethods.WritePreferencesToDB("CFNAME_UPDATE_SCREEN_SKIPPED", "true", false);

            // The popup closes first. Owner must be set, since Window.GetWindow throws on null.
            Close();
            QuickSetupViewModel.Instance.showWarn = false;
            Window.GetWindow(Owner).Hide();
            Window.GetWindow(Owner).Close();
        }
        private void btn_GoBack_Click(object sender, RoutedEventArgs e)
        {
            TraceMessage.Info("CompanyinfoPopup: Go Back Button clicked");
            m_ProxyToQB.TrackUserSelection("CompanyinfoPopup: Go Back Button clicked");
            Close();
        }
    }
}
