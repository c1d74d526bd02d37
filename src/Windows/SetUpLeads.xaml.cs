/*
 * Runs a three-page lead import wizard inside a host window, with a choose page, an edit page and
 * a fix page, each sharing lead collections held by ImportLeadsWPFViewModel.Instance.
 * setActivePage hides the page on show and reveals the requested one; the edit branch reloads
 * leads and pads the collection with blank rows. The continue button advances choose to edit to
 * fix, validating before duplicates are resolved, then saves and empties the shared collections.
 * Cancel empties them too and closes HostImportLeadWindow, which must be set before either button
 * is used.
 */
using LeadCenter.Model;
using SetUp.Utils;
using SetUp.ViewModel;
using SetUp.Windows.ImportLeads;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SetUp.Windows
{
    internal class InstallInfo
    {
        /// <summary>
        /// Both fields start as empty strings rather than null.
        /// </summary>
        public string VersionYear;
        public string Release;

        public InstallInfo()
        {
            VersionYear = string.Empty;
            Release = string.Empty;
        }
    }    

    /// <summary>
    /// Interaction logic for SetUpLeads.xaml
    /// </summary>
    public partial class SetUpLeads : UserControl
    {        

        private System.Windows.Controls.UserControl currentActivePage;
        public ImportLeadWindow HostImportLeadWindow { get; set; }
        private ProxyToQB m_ProxyToQB;
        public SetUpLeads()
        {
            InitializeComponent();

            // Each screen gets a back-reference to this control, so it can reach back into the
            // wizard.
            chooseLeadsScreen.SetUpLeadsScreen = this;
            editLeadsScreen.SetUpLeadsScreen = this;
            fixLeadsScreen.SetUpLeadsScreen = this;


            // The wizard opens on the edit page, so GetLeads and editLeadsScreen.Initialize
            // already run during construction, before m_ProxyToQB is assigned.
            setActivePage(ActivePage.EDIT_LEADS_SCREEN);

            m_ProxyToQB = new ProxyToQB();

        }

        /// <summary>
        /// IMPORT_SCREEN is 1, so EDIT_LEADS_SCREEN is 2 and FIX_LEADS_SCREEEN is 3.
        /// </summary>
        public enum ActivePage { IMPORT_SCREEN = 1, EDIT_LEADS_SCREEN, FIX_LEADS_SCREEEN }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Leads is swapped for a new collection, while the duplicate lists are cleared in
            // place.
            ImportLeadsWPFViewModel.Instance.Leads = new ObservableCollection<ImportedLead>();
            ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromSource.Clear();
            ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromQB.Clear();
            SetUpTasksWPFViewModel.Instance.AllowMPaste = true;
            HostImportLeadWindow.Close();
        }



        public void setActivePage(ActivePage activepage)
        {
            // currentActivePage is null only on the first call.
            if (currentActivePage != null)
            {
                currentActivePage.Visibility = System.Windows.Visibility.Hidden;
            }

            if (activepage == ActivePage.EDIT_LEADS_SCREEN)
            {
                editLeadsScreen.Visibility = System.Windows.Visibility.Visible;
                chooseLeadsScreen.excelButton.IsChecked = true; // this must be initialized when come back from other windows, or will be missing the mandatory fields
                // Blank rows are added only when leads load and the choose page allows padding.
                if (chooseLeadsScreen.GetLeads() && chooseLeadsScreen.CanAddEmptyRows())
                {                
                    addEmptyLeads();
                }

                if (chooseLeadsScreen.excelButton.IsChecked == true)
                    editLeadsScreen.ManualGridInfo.Visibility = Visibility.Visible;
                else
                    editLeadsScreen.ManualGridInfo.Visibility = Visibility.Hidden;



                currentActivePage = editLeadsScreen;
                ImportLeadsWPFViewModel.Instance.doContactNameValidation = true;

                editLeadsScreen.Initialize();
            }
            else if (activepage == ActivePage.IMPORT_SCREEN)
            {
                chooseLeadsScreen.Visibility = System.Windows.Visibility.Visible;
                currentActivePage = chooseLeadsScreen;
            }
            else if (activepage == ActivePage.FIX_LEADS_SCREEEN)
            {
                fixLeadsScreen.Visibility = System.Windows.Visibility.Visible;
                currentActivePage = fixLeadsScreen;
            }
        }

        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            if (currentActivePage == chooseLeadsScreen)
            {
                if (chooseLeadsScreen.GetLeads())
                {
                    if (chooseLeadsScreen.CanAddEmptyRows())
                    {
                        // setActivePage repeats the GetLeads and CanAddEmptyRows check before
                        // showing the edit page.
                        addEmptyLeads(); // we need empty leads for insertion of rows in datagrid
                    }

                    setActivePage(ActivePage.EDIT_LEADS_SCREEN);
                }
            }
            else if (currentActivePage == editLeadsScreen)
            {
                // Invalid leads are reported first; only if every lead is valid is the dirty check
                // reached, so a list of untouched valid blank rows gets the second message.
                if (ImportLeadsWPFViewModel.Instance.Leads.Any(contact => !contact.IsValid))
                {
                    MessageBox.Show("There are errors/missing information in the data entered, highlighted in red. Please scroll through the values and correct them before continuing.", "Import Leads");
                }
                else if (!ImportLeadsWPFViewModel.Instance.Leads.Any(q => q.IsDirty))
                {
                    MessageBox.Show("No Leads are entered or copied. Please add some Leads.", "Import Leads");
                }
                else
                {
                    // Duplicates are resolved before switching, so the fix page opens with the
                    // duplicate lists already filled.
                    editLeadsScreen.resolveDuplicates();

                    setActivePage(ActivePage.FIX_LEADS_SCREEEN);
                }

            }
            else if (currentActivePage == fixLeadsScreen)
            {
                // The lead lists are emptied only after saveQBLeads returns.
                fixLeadsScreen.saveQBLeads();

                // we still need them to exist to test if they cancel out or not, but they shouldn't persist in views
                ImportLeadsWPFViewModel.Instance.Leads = new ObservableCollection<ImportedLead>();
                ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromSource.Clear();
                ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromQB.Clear();
            }
        }

     
        private void addEmptyLeads()
        {
            // Appends 14 blank leads to whatever is already there, so 3 loaded leads become 17
            // rows.
            for (int i = 0; i < 14; i++)
            {
                ImportedLead emptyCustomer = new ImportedLead();
                ImportLeadsWPFViewModel.Instance.Leads.Add(emptyCustomer);
            }
        }

    }
}
