/*
 * Top-level window of the lead import. It points its DataContext at the shared view model,
 * registers itself as host with the leads screen, asks the view model to load data, opens help on
 * F1 and, while closing, asks the lead center view model to put focus back on the parent.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SetUp.ViewModel;
using LeadCenter.ViewModel;
using System.Windows.Threading;

namespace SetUp.Windows.ImportLeads
{
    /// <summary>
    /// Interaction logic for ImportLeadWindow.xaml
    /// </summary>
    public partial class ImportLeadWindow : Window
    {
        public ImportLeadWindow()
        {
            InitializeComponent();
            // The pages bind to the view model (SetUpLeadGridPage's grid to Leads).
            DataContext = ImportLeadsWPFViewModel.Instance;
            LeadsScreen.HostImportLeadWindow = this;
           
            ImportLeadsWPFViewModel.Instance.RaiseLoadData();
         
        }
      

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                ImportLeadsWPFViewModel.Instance.RaiseHelpQBCommand();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            LeadCenterViewModel.Instance.RaiseSetFocusOnParent();
        }
    }
}
