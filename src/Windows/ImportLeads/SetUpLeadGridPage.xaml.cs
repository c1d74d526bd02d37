/*
 * Page that hosts the lead grid where names are entered, and hands off to the view model for
 * duplicate detection. Loading the page, or calling Initialize, puts focus on the first name cell
 * in edit mode. resolveDuplicates commits any pending edit before asking the view model to split
 * the leads into unique and duplicate lists.
 */
using System.Windows;
using System.Windows.Controls;
using SetUp.Utils;
using System.Windows.Navigation;
using SetUp.ViewModel;
using LeadCenter.Model;
using SetUp.Controls;

namespace SetUp.Windows.ImportLeads
{
    /// <summary>
    /// Interaction logic for SetUpLeadGridPage.xaml
    /// </summary>
    public partial class SetUpLeadGridPage : UserControl
    { 
        SetUpLeads mainLeadsScreen;
        public SetUpLeads SetUpLeadsScreen
        {
            set
            {
                mainLeadsScreen = value;
            }
        }

        //To resolve duplicate lead names
        public void resolveDuplicates()
        {
            // Does nothing while hidden. CommitEdit first pushes a half-typed name into its lead
            // so resolveLeadsDuplicates sees it.
            if (this.Visibility == Visibility.Visible)
            {
                if (LeadImportGrid.dataGridImportedLeads != null)
                {
                    LeadImportGrid.dataGridImportedLeads.CommitEdit();
                }
                 ImportLeadsWPFViewModel.Instance.resolveLeadsDuplicates();
            }
        }
        public SetUpLeadGridPage()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            // Resets the counter text before focusing; the grid's count handlers replace it later.
            LeadImportGrid.NameCounter.Text = "0";
            SetFocusToFirstNameCell();

        }
        public void SetFocusToFirstNameCell()
        {
            LeadImportGrid.dataGridImportedLeads.CommitEdit();
            System.Windows.Controls.DataGrid localDataGrid = LeadImportGrid.dataGridImportedLeads;
            // With no rows there is nothing to focus. The cell lookup can return null when the
            // cell isn't generated, and then edit mode isn't started.
            if (localDataGrid.Items.Count > 0)
            {
                WPFVisualTreeHelper.GetRow(localDataGrid, 0).IsSelected = true;
                System.Windows.Controls.DataGridCell cellEntry = WPFVisualTreeHelper.GetCell(localDataGrid, 0, 0);
                if (cellEntry != null)
                {
                    cellEntry.Focus();
                    localDataGrid.BeginEdit();
                }
            }
        }
       
         private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetFocusToFirstNameCell();
        }

         private void NavigateToHelp(object sender, RequestNavigateEventArgs e)
         {
             ImportLeadsWPFViewModel.Instance.RaiseHelpQBCommand();
             // Marked handled so the request goes no further up the element tree.
             e.Handled = true;
         }
    }    
}
