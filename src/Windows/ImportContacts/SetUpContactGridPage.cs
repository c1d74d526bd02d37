/*
 * Code-behind for a page that hosts the contact import grid: it commits a pending cell edit before
 * asking the shared setup view model to resolve duplicate contacts, and it can put the grid's
 * first row into edit mode.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using SetUp.Utils;

namespace SetUp.Windows.ImportContacts
{
    public partial class SetUpContactGridPage
    {
        private SetUpContacts mainContactsScreen;
        /// <summary>
        /// Write-only: a caller can set the screen reference but cannot read it back through this
        /// property.
        /// </summary>
        public SetUpContacts SetUpContactsScreen
        {
            set
            {
                mainContactsScreen = value;
            }
        }

        /// <summary>
        /// Call if showing resolveDuplicates screen in another place
        /// this function will commit the textBox update (current edit) before going to the next screen
        /// </summary>
        public void resolveDuplicates()
        {
            // Does nothing while the page is hidden or collapsed.
            if (Visibility == Visibility.Visible)
            {
                if (null != contactImportGrid.dataGridContacts)
                {
                    // Pushes the value still held in an editing text box into the bound row, so
                    // duplicate resolution sees what the user typed last.
                    contactImportGrid.dataGridContacts.CommitEdit();
                }
                ViewModel.SetUpTasksWPFViewModel.Instance.resolveContactsDuplicates();
            }
        }

        private String UTF8ByteArrayToString(Byte[] characters)
        {

            // Decodes the bytes as UTF-8; with default settings, invalid sequences become
            // replacement characters rather than throwing.
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(characters);
        }

        /// <summary>
        /// Constructor for the page
        /// </summary>
        public SetUpContactGridPage()
        {
            InitializeComponent();
        }

        public void SetFocusToFirstNameCell()
        {
            var dg = WPFVisualTreeHelper.GetVisualChild<System.Windows.Controls.DataGrid>(this);
            WPFVisualTreeHelper.GetRow(dg, 0).IsSelected = true;
            // Column index 4 of row 0; the null check skips focus and edit when no cell comes
            // back.
            System.Windows.Controls.DataGridCell cell = WPFVisualTreeHelper.GetCell(dg, 0, 4);
            if (null != cell)
            {
                cell.Focus();
                // Focus comes first so that BeginEdit opens the focused cell.
                dg.BeginEdit();
            }

        }

    }
}
