/*
 * Drives a three-step contacts import wizard inside one control: a choose screen, an edit grid and
 * a duplicate-fixing screen, shown one at a time. Continue advances according to the current page.
 * The last step saves, asks the shared SetUpTasksWPFViewModel singleton to reload its data, hides
 * the control and resets it to the first page. Cancel records a tracking event, hides the control
 * and clears the same shared contact and duplicate collections, so the wizard starts empty the
 * next time it is shown.
 */
using System.Windows;
using System.Windows.Controls;
using SetUp.Utils;
using SetUp.ViewModel;
using System.Collections.ObjectModel;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for SetUpContacts.xaml
    /// </summary>
    public partial class SetUpContacts : UserControl
    {
        /// <summary>
        /// The visible child screen; setActivePage hides it before showing the next, and
        /// continueButton_Click compares against it to pick the step.
        /// </summary>
        private UserControl currentActivePage;
        public enum ActivePage
        {
            IMPORT_SCREEN = 1,
            EDIT_CONTACTS_SCREEN,
            FIX_CONTACTS_SCREEEN,
        }
        private ProxyToQB m_ProxyToQB;

        public SetUpContacts()
        {
            InitializeComponent();
            // Each child screen receives this control before any page is shown.
            chooseContactsScreen.SetUpContactsScreen = this;
            editContactsScreen.SetUpContactsScreen = this;
            fixContactsScreen.SetUpContactsScreen = this;
            this.setActivePage(ActivePage.IMPORT_SCREEN);
            m_ProxyToQB = new ProxyToQB();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            m_ProxyToQB.TrackFormObjEvent(Constants.TrackingCode.ImportContactsCancelClick);
            this.Visibility = Visibility.Hidden;
            // Contacts is replaced with a new empty collection, while the two duplicate lists are
            // cleared in place.
            SetUpTasksWPFViewModel.Instance.Contacts = new ObservableCollection<Contact>();
            SetUpTasksWPFViewModel.Instance.DuplicateContactsFromSource.Clear();
            SetUpTasksWPFViewModel.Instance.DuplicateContactsFromQB.Clear();
            this.setActivePage(ActivePage.IMPORT_SCREEN);
            SetUpTasksWPFViewModel.Instance.AllowMPaste = true;
        }
        public void setActivePage(ActivePage activepage)
        {
            if (currentActivePage != null)
            {
                currentActivePage.Visibility = Visibility.Hidden;
            }
            // The edit page shows the manual-entry info panel when the Excel option was checked on
            // the choose screen and the import info panel otherwise; IsChecked is a nullable bool,
            // so null counts as unchecked.
            if (activepage == ActivePage.EDIT_CONTACTS_SCREEN)
            {
                editContactsScreen.Visibility = Visibility.Visible;
                if ((chooseContactsScreen.excelButton.IsChecked == true))
                {
                    editContactsScreen.ManualGridInfo.Visibility = Visibility.Visible;
                    editContactsScreen.ImportGridInfo.Visibility = Visibility.Hidden;
                }
                else
                {
                    editContactsScreen.ManualGridInfo.Visibility = Visibility.Hidden;
                    editContactsScreen.ImportGridInfo.Visibility = Visibility.Visible;
                }
                currentActivePage = editContactsScreen;
                // Name validation is switched on as the edit grid is entered, before focus moves
                // to its first name cell.
                SetUpTasksWPFViewModel.Instance.doContactNameValidation = true;
                editContactsScreen.SetFocusToFirstNameCell();
            }
            else if (activepage == ActivePage.IMPORT_SCREEN)
            {
                chooseContactsScreen.Visibility = Visibility.Visible;
                currentActivePage = chooseContactsScreen;
            }
            else if (activepage == ActivePage.FIX_CONTACTS_SCREEEN)
            {
                fixContactsScreen.Visibility = Visibility.Visible;
                currentActivePage = fixContactsScreen;
            }
        }
        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            m_ProxyToQB.TrackFormObjEvent(Constants.TrackingCode.ImportContactsContinueClick);
            if (currentActivePage == chooseContactsScreen)
            {
                // If GetContacts returns false, the wizard stays on the choose screen; blank rows
                // are appended only when CanAddEmptyRows allows it.
                if (chooseContactsScreen.GetContacts())
                {
                    if (chooseContactsScreen.CanAddEmptyRows())
                    {
                        addEmptyContacts();
                    }
                    this.setActivePage(ActivePage.EDIT_CONTACTS_SCREEN);
                }
            }
            else if (currentActivePage == editContactsScreen)
            {
                editContactsScreen.resolveDuplicates();
                this.setActivePage(ActivePage.FIX_CONTACTS_SCREEEN);
            }
            else if (currentActivePage == fixContactsScreen)
            {
                // The finishing step saves, reloads and then resets to the same empty state as
                // Cancel, except that AllowMPaste is left unchanged.
                fixContactsScreen.saveQBContacts();
                SetUpTasksWPFViewModel.Instance.RaiseLoadData();
                this.Visibility = Visibility.Hidden;
                SetUpTasksWPFViewModel.Instance.Contacts = new ObservableCollection<Contact>();
                SetUpTasksWPFViewModel.Instance.DuplicateContactsFromSource.Clear();
                SetUpTasksWPFViewModel.Instance.DuplicateContactsFromQB.Clear();
                this.setActivePage(ActivePage.IMPORT_SCREEN);
            }
        }

        private void addEmptyContacts()
        {
            // Appends ten blank Contact rows to whatever the shared collection already holds,
            // without clearing it first.
            for (int i = 0; i < 10; i++)
            {
                Contact c = new Contact();
                SetUpTasksWPFViewModel.Instance.Contacts.Add(c);
            }
        }
    }
}
