using System.Windows;
using SetUp.Utils;
using SetUp.ViewModel;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for SetupWindow.xaml: the set-up tasks window. Each task's screen stays
    /// hidden until its task is chosen and hides itself when it is done or cancelled.
    /// </summary>
    public partial class SetupWindow : Window
    {
        /// <summary>
        /// The window last created; the import screens open their dialogs over it.
        /// </summary>
        public static SetupWindow Instance { get; private set; }

        private ProxyToQB m_proxyToQB = new ProxyToQB();

        public SetupWindow()
        {
            InitializeComponent();
            Instance = this;
            // The host answers with the current counts and the names already in the company file.
            SetUpTasksWPFViewModel.Instance.RaiseLoadData();
        }

        /// <summary>
        /// Shows the dialog modally, owned by this window.
        /// </summary>
        public void showModalDialog(Window modalWindow)
        {
            modalWindow.Owner = this;
            modalWindow.ShowDialog();
        }

        private void contactsTask_Click(object sender, RoutedEventArgs e)
        {
            m_proxyToQB.TrackFormObjEvent(Constants.TrackingCode.AddPeopleLinkClick);
            setUpContacts.Visibility = Visibility.Visible;
        }

        private void itemsTask_Click(object sender, RoutedEventArgs e)
        {
            m_proxyToQB.TrackFormObjEvent(Constants.TrackingCode.AddItemsLinkClick);
            setUpItems.Visibility = Visibility.Visible;
        }

        private void accountsTask_Click(object sender, RoutedEventArgs e)
        {
            m_proxyToQB.TrackFormObjEvent(Constants.TrackingCode.AddBankAcctsLinkClick);
            setUpAccounts.Visibility = Visibility.Visible;
        }
    }
}
