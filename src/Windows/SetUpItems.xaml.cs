/*
 * Drives a three-step items import wizard: a choose screen with an item-type selection, an edit
 * grid and a duplicate-fixing screen, shown one at a time through setActivePage. Continue advances
 * according to the current page. On entering the edit grid, it refills the shared Items collection
 * with ten blank rows and sets which grid columns and instruction texts the selected type shows.
 * The final step saves using the type still selected on the choose screen and stays put if saving
 * fails. Cancel and a successful save both clear the shared name dictionary and duplicate lists,
 * hide the control and return to the choose screen.
 */
using System.Windows;
using System.Windows.Controls;
using SetUp.ViewModel;
using SetUp.Utils;


namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for SetUpItems.xaml
    /// </summary>
    public partial class SetUpItems : UserControl
    {
        /// <summary>
        /// The visible child screen; continueButton_Click compares against it to decide which step
        /// runs.
        /// </summary>
        private UserControl currentActivePage;
        private ProxyToQB m_proxyToQB;
       

        public enum ActivePage
        {
            IMPORT_MAIN_SCREEN = 1,
            EDIT_ITEMS_SCREEN = 2,
            FIX_ITEMS_SCREEN = 3
        }


        /// <summary>
        /// The item type picked on the choose screen, numbered from 1; SelectedType returns it, and
        /// both the column setup and saveQBItems depend on it.
        /// </summary>
        public enum ChosenRadioButton
        {
            SERV_BTN = 1,
            NONINV_BTN,
            INVBTN
        }

        public SetUpItems()
        {
            InitializeComponent();
            m_proxyToQB = new ProxyToQB();
            chooseItemsScreen.SetUpItemsScreen = this;
            editItemsScreen.SetUpItemsScreen = this;
            fixItemsScreen.SetUpItemsScreen = this;
            this.setActivePage(ActivePage.IMPORT_MAIN_SCREEN);
        }
        public void setActivePage(ActivePage activepage)
        {
            if (currentActivePage != null)
            {
                currentActivePage.Visibility = Visibility.Hidden;
            }
            // Besides hiding currentActivePage, the edit and fix branches also explicitly hide the
            // screen that precedes them.
            if (activepage == ActivePage.EDIT_ITEMS_SCREEN)
            {
                editItemsScreen.Visibility = Visibility.Visible;
                chooseItemsScreen.Visibility = Visibility.Hidden;
                currentActivePage = editItemsScreen;
                editItemsScreen.SetFocusToFirstCell();
            }
            else if (activepage == ActivePage.IMPORT_MAIN_SCREEN)
            {
                chooseItemsScreen.Visibility = Visibility.Visible;
                currentActivePage = chooseItemsScreen;
            }
            else if (activepage == ActivePage.FIX_ITEMS_SCREEN)
            {
                fixItemsScreen.Visibility = Visibility.Visible;
                editItemsScreen.Visibility = Visibility.Hidden;
                currentActivePage = fixItemsScreen;
            }
        }
        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            if (currentActivePage == chooseItemsScreen)
            {
                this.addEmptyItems();
                HideShowGridColumnsUpdateText();
                // The checkbox column is off in the edit grid and is switched on for the
                // duplicate-fixing screen.
                SetUpTasksWPFViewModel.Instance.ShowItemCheckBoxColumn = false;
                this.setActivePage(ActivePage.EDIT_ITEMS_SCREEN);
            }
            else if (currentActivePage == editItemsScreen)
            {
                this.editItemsScreen.resolveItemDuplicates();
                SetUpTasksWPFViewModel.Instance.ShowItemCheckBoxColumn = true;
                this.setActivePage(ActivePage.FIX_ITEMS_SCREEN);
            }
            else if (currentActivePage == fixItemsScreen)
            {
                ChosenRadioButton itemType = this.chooseItemsScreen.SelectedType();
                // When saving returns false, the wizard stays on the fix screen with every shared
                // list left as it was.
                if (!this.fixItemsScreen.saveQBItems(itemType))
                    return;
                SetUpTasksWPFViewModel.Instance.clearNameListOfItemsDictionary();
                SetUpTasksWPFViewModel.Instance.DuplicateItemsFromSource.Clear();
                SetUpTasksWPFViewModel.Instance.DuplicateItemsFromQB.Clear();
                this.Visibility = Visibility.Hidden;
                // Items is refilled with ten blank rows here, whereas Cancel leaves it empty;
                // either way, the next Continue from the choose screen clears and refills it.
                addEmptyItems();
                this.setActivePage(ActivePage.IMPORT_MAIN_SCREEN);
            }
        }

        /// <summary>
        /// Maps the selected type to column flags and texts. INVBTN shows both the inventory-only
        /// and non-service columns, NONINV_BTN shows only the non-service column, and any other
        /// value hides both. The product texts show for the first two types and the service texts
        /// for the rest.
        /// </summary>
        private void HideShowGridColumnsUpdateText()
        {
            if (this.chooseItemsScreen.SelectedType() == ChosenRadioButton.INVBTN)
            {
                SetUpTasksWPFViewModel.Instance.ShowInvOnlyColumn = true;
                SetUpTasksWPFViewModel.Instance.ShowNonServColumn = true;
                editItemsScreen.AddItemTextprod.Visibility = Visibility.Visible;
                editItemsScreen.InstruProd.Visibility = Visibility.Visible;
                editItemsScreen.AddItemTextServ.Visibility = Visibility.Hidden;
                editItemsScreen.InstruServ.Visibility = Visibility.Hidden;
            }
            else if (this.chooseItemsScreen.SelectedType() == ChosenRadioButton.NONINV_BTN)
            {
                SetUpTasksWPFViewModel.Instance.ShowInvOnlyColumn = false;
                SetUpTasksWPFViewModel.Instance.ShowNonServColumn = true;
                editItemsScreen.AddItemTextprod.Visibility = Visibility.Visible;
                editItemsScreen.InstruProd.Visibility = Visibility.Visible;
                editItemsScreen.AddItemTextServ.Visibility = Visibility.Hidden;
                editItemsScreen.InstruServ.Visibility = Visibility.Hidden;
            }
            else
            {
                editItemsScreen.AddItemTextprod.Visibility = Visibility.Hidden;
                editItemsScreen.InstruProd.Visibility = Visibility.Hidden;
                editItemsScreen.AddItemTextServ.Visibility = Visibility.Visible;
                editItemsScreen.InstruServ.Visibility = Visibility.Visible;

                SetUpTasksWPFViewModel.Instance.ShowInvOnlyColumn = false;
                SetUpTasksWPFViewModel.Instance.ShowNonServColumn = false;
            }
        }
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            m_proxyToQB.TrackFormObjEvent(Constants.TrackingCode.AddItemsCancel);
            this.Visibility = Visibility.Hidden;
            SetUpTasksWPFViewModel.Instance.clearNameListOfItemsDictionary();
            // Items is cleared in place and left empty, with no blank rows added.
            SetUpTasksWPFViewModel.Instance.Items.Clear();
            SetUpTasksWPFViewModel.Instance.DuplicateItemsFromSource.Clear();
            SetUpTasksWPFViewModel.Instance.DuplicateItemsFromQB.Clear();
            this.setActivePage(ActivePage.IMPORT_MAIN_SCREEN);
        }

        private void addEmptyItems()
        {
            // Clearing first means the grid starts with exactly ten blank Item rows.
            SetUpTasksWPFViewModel.Instance.Items.Clear();
            for (int i = 0; i < 10; i++)
            {
                SetUpTasksWPFViewModel.Instance.Items.Add(new Item());
            }
        }
    }
}
