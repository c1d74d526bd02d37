/*
 * The page of the item setup flow that holds the editable items DataGrid. It can put the keyboard
 * into the first row's second cell, ready to edit. It can also ask the view model to resolve item
 * duplicates while the page is visible.
 */
using System.Windows;
using System.Windows.Controls;
using SetUp.Utils;
using SetUp.ViewModel;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridRow = System.Windows.Controls.DataGridRow;
using DataGridCell = System.Windows.Controls.DataGridCell;

namespace SetUp.Windows.ImportItems
{
    /// <summary>
    /// Interaction logic for SetUpItemGridPage.xaml
    /// </summary>
    public partial class SetUpItemGridPage : UserControl
    {
        // reference to the actual setup items screen
        private SetUpItems mainItemsScreen;


        // interface for setting the actual screen
        public SetUpItems SetUpItemsScreen
        {
            set { this.mainItemsScreen = value; }
        }

        public SetUpItemGridPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Row 0 is selected and focused only if its container exists. The cell at row 0, column 1
        /// is then focused and editing starts on the grid. Either step is skipped if the row or
        /// cell lookup returns null, for example when the grid has no rows.
        /// </summary>
        public void SetFocusToFirstCell()
        {
            DataGrid itemDataGrid = WPFVisualTreeHelper.GetVisualChild<DataGrid>(this);

            itemDataGrid.Focus();
            DataGridRow gridRow = WPFVisualTreeHelper.GetRow(itemDataGrid, 0);
            if (gridRow != null)
            {
                gridRow.IsSelected = true;
                gridRow.Focus();
            }

            DataGridCell itemNameCell = WPFVisualTreeHelper.GetCell(itemDataGrid, 0, 1);
            if (itemNameCell != null)
            {
                itemNameCell.Focus();
                itemDataGrid.BeginEdit();
            }
        }

        /// <summary>
        /// Does nothing while the page is hidden, so duplicate resolution only runs for the page
        /// the user is on.
        /// </summary>
        public void resolveItemDuplicates()
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
                SetUpTasksWPFViewModel.Instance.resolveItemsDuplicates();
        }
    }
}
