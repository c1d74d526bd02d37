/*
 * Offers a link to order checks online and a remind-me-later choice; the click first reports a
 * tracking event through ProxyToQB, then starts a browser process at a fixed address.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using SetUp.ViewModel;
using SetUp.Utils;

namespace SetUp.Windows.ImportAccounts
{
    public partial class OrderChecks : UserControl
    {
        ProxyToQB m_proxyToQB;
        SetUpAccounts mainAccountsScreen;
        public SetUpAccounts AccountsScreen
        {
           set {
              mainAccountsScreen = value;
              }
        }
        public OrderChecks()
        {
            m_proxyToQB = new ProxyToQB();
            this.InitializeComponent();
        }
        private void orderOnline_Click(object sender, RoutedEventArgs e)
        {
            m_proxyToQB.TrackFormObjEvent(Constants.TrackingCode.AddBankAcctOrderNow);
            System.Diagnostics.Process.Start("IExplore.exe", "http://www.orderchecks.example/checks");
        }

        public bool RemindMeLater
        {
            get
            { 
                // IsChecked is a nullable bool, so an unchecked box and an indeterminate box both
                // read as false.
                if (remindMeLater.IsChecked == true) return true;
            return false;
            }
        }
	}
}
