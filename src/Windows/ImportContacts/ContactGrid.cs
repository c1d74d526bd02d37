/*
 * Hosts a contact grid where radio buttons in each row and bulk buttons set contact types, and
 * keeps the NameCounter label showing how many contacts will be imported. A radio click moves the
 * grid selection to the clicked row. A bulk button flags each contact in the control's DataContext
 * collection. Cell changes trigger a recount. The radio and cell handlers count from the shared
 * view model's Contacts, while the bulk handler counts the DataContext list, so the two counts
 * agree only when both hold the same contacts. CounterVisible raises PropertyChanged so bindings
 * can follow it.
 */
namespace SetUp.Windows.ImportContacts
{
    using System;
    using SetUp.Utils;
    using SetUp.ViewModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;
    using ManagedCommon.Utils.Tracing;

    /// <summary>
    ///  Interaction logic for ContactGrid.xaml
    /// </summary>
    public partial class ContactGrid : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        private Visibility _counterVisible;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, so bound elements
        /// re-read it each time.
        /// </summary>
        public Visibility CounterVisible
        {
            get { return this._counterVisible; }
            set
            {
                this._counterVisible = value;
                this.NotifyPropertyChanged("CounterVisible");
            }
        }

        public ContactGrid()
        {
            InitializeComponent();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree from the clicked radio button to the row that holds it;
            // that row's index is then compared with the grid's current selection.
            System.Windows.Controls.DataGridRow dataGridRow = sender as RadioButton != null
                                        ? WPFVisualTreeHelper.FindVisualParent<System.Windows.Controls.DataGridRow>(
                                            sender as RadioButton)
                                        : null;
            int sent_index = dataGridRow.GetIndex();
            int selectedIndex = dataGridContacts.SelectedIndex;

            // if previously selected index and current index are not equal, then select the current index
            if (sent_index != selectedIndex)
            {
                dataGridRow.IsSelected = true;
                try
                {
                    // A previous row may have no generated container, for example one scrolled out
                    // of view under row virtualization; setting IsSelected on it then throws, and
                    // the error is logged instead of ending the click.
                    if (selectedIndex >= 0)
                        ((System.Windows.Controls.DataGridRow)
                            dataGridContacts.ItemContainerGenerator.ContainerFromIndex(selectedIndex)).IsSelected = false;
                }
                catch (Exception exception)
                {
                    TraceMessage.Error(" Exception on radio button click while changing selection. Previous row index may not be valid" + exception +"Previous Index=" + selectedIndex);

                }
            }
            // Counts contacts that are not marked NoneType and have a non-empty name; with
            // contacts named A, empty and B, where B is NoneType, the label shows 1.
            int contactCount = 0;

            foreach (Contact dot in SetUpTasksWPFViewModel.Instance.Contacts)
            {
                if (!dot.NoneType && dot.Name != null && dot.Name.Length > 0)
                {
                    contactCount++;
                }
            }
            NameCounter.Text = contactCount.ToString();
        }

        private void SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is a string naming the choice; a button without one
            // does nothing.
            var selected = (string)((Button)sender).DataContext;

            if (selected == null)
            {
                return;
            }

            var finalList = this.DataContext as ObservableCollection<Contact>;
            // Starts from the full list size and subtracts each unnamed contact, so with 5
            // contacts of which 2 have empty names, choosing Vendor shows 3.
            int cCounter = finalList.Count;
            if (selected == "Skip")
            {
                // Skip means nothing is imported, so the counter is zero; every contact is then
                // flagged NoneType in the loop below.
                cCounter = 0;
            }
            else
            {
                // Commits any pending cell edit before the type flags are written to the bound
                // contacts.
                this.dataGridContacts.CommitEdit();
            }

            foreach (var DoT in finalList)
            {
                if (selected == "Vendor")
                {
                    DoT.IsVendor = true;
                    if (DotNameCount(DoT) == 0)
                    {
                        cCounter--;
                    }
                }
                else if (selected == "Customer")
                {
                    DoT.IsCustomer = true;
                    if (DotNameCount(DoT) == 0)
                    {
                        cCounter--;
                    }
                }
                else if ((selected == "Employee"))
                {
                    DoT.IsEmployee = true;
                    if (DotNameCount(DoT) == 0)
                    {
                        cCounter--;
                    }
                }
                else
                {
                    // Any string other than the three type names lands here, but only Skip set the
                    // counter to zero, so another string leaves it at the full count.
                    DoT.NoneType = true;
                }
            }
            // Marks the click handled so it does not bubble further up the tree.
            e.Handled = true;

            NameCounter.Text = cCounter.ToString();
        }

        /// <summary>
        /// If the Name is null or empty string then the count is 0 otherwise 1
        /// </summary>
        /// <param name="eachContact"></param>
        /// <returns></returns>
        private int DotNameCount(Contact eachContact)
        {
            if (eachContact.Name != null && eachContact.Name.Length != 0)
                return 1;
            else
                return 0;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Recounts after each cell change so edits to names or types show in the label; unlike the
        /// radio handler, it also skips null entries.
        /// </summary>
        private void dataGridContacts_CurrentCellChanged(object sender, EventArgs e)
        {
            int contactCount = 0;

            foreach (Contact dot in SetUpTasksWPFViewModel.Instance.Contacts)
            {
                if (dot != null && !dot.NoneType && dot.Name != null && dot.Name.Length > 0)
                {
                    contactCount++;
                }
            }
            NameCounter.Text = contactCount.ToString();
        }
    }
}
