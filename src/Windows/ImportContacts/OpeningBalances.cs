/*
 * Window for classifying contacts and settling source duplicates before import. Bulk buttons and
 * per-row radio buttons set type flags on the view model's contacts. Continue then runs
 * resolveCustomers and resolveDuplicates, in that order, against NameListOfContactsDictionary,
 * which maps each name to the contacts that carry it. resolveCustomers moves source duplicates
 * whose name is now unique back into Contacts. resolveDuplicates drops NoneType contacts and moves
 * every contact of a still-shared name out to the duplicates. Cancel and the close button leave
 * the lists unchanged, though flags already set by the buttons stay set.
 */
namespace SetUp.Windows.ImportContacts
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SetUp.ViewModel;
    using System.Linq;
    using System.Windows.Interop;
    using System.Collections.ObjectModel;
    using SetUp.Utils;
    using ManagedCommon.Utils.Tracing;

    /// <summary>
    /// Interaction logic for OpeningBalances.xaml
    /// </summary>
    public partial class OpeningBalances : Window
    {
        public OpeningBalances()
        {
            this.InitializeComponent();
        }

        private void SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the grid control, a button without a string DataContext is not skipped: a
            // null value falls through to the NoneType branch.
            string selected = (string)((Button)sender).DataContext;

            foreach (Contact DoT in (SetUpTasksWPFViewModel.Instance.Contacts))
            {
                if (selected == "Vendor")
                {
                    DoT.IsVendor = true;
                }
                else if ((selected == "Customer"))
                {
                    DoT.IsCustomer = true;
                }
                else if ((selected == "Employee"))
                {
                    DoT.IsEmployee = true;
                }
                else
                {
                    DoT.NoneType = true;
                }
            }
            e.Handled = true;
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Finds the row of the clicked radio button and makes it the only selected row.
            System.Windows.Controls.DataGridRow dataGridRow = sender as RadioButton != null
                                        ? WPFVisualTreeHelper.FindVisualParent<System.Windows.Controls.DataGridRow>(
                                            sender as RadioButton)
                                        : null;
            int sent_index = dataGridRow.GetIndex();
            int selectedIndex = dataGridContacts.SelectedIndex;

            //if previously selected index and current index are not equal, then select the current index
            if (sent_index != selectedIndex)
            {
                dataGridRow.IsSelected = true;
                // The previous row is deselected through SelectedItems by its item, which needs no
                // generated row container.
                if (selectedIndex >= 0)
                    dataGridContacts.SelectedItems.Remove(dataGridContacts.Items[selectedIndex]);
            }
        }

        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            // Order matters: contacts returned to Contacts by resolveCustomers are checked again
            // by resolveDuplicates, which drops NoneType ones and moves out any whose name is
            // still shared.
            resolveCustomers();
            resolveDuplicates();
            this.Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void resolveCustomers()
        {
            // Nothing happens unless the window is visible and there is at least one source
            // duplicate.
            if (this.Visibility == System.Windows.Visibility.Visible && SetUpTasksWPFViewModel.Instance.DuplicateContactsFromSource.Count > 0)
            {
                ObservableCollection<Contact> dupContact = SetUpTasksWPFViewModel.Instance.DuplicateContactsFromSource;

                //First removing all the contacts entries which are resolved through
                foreach (Contact Dot in dupContact.ToArray())
                {
                    // The loop runs over a ToArray snapshot so the collection can change inside
                    // it; duplicates without a name stay where they are.
                    if (Dot != null && Dot.Name != null)
                    {
                        // Reads as (known name with at most one entry) or (unknown name); e.g. if
                        // "Ann" now lists one contact, that duplicate returns to Contacts, but if
                        // it lists two, it stays.
                        if (SetUpTasksWPFViewModel.Instance.NameListOfContactsDictionary.ContainsKey(Dot.Name) &&
                            SetUpTasksWPFViewModel.Instance.NameListOfContactsDictionary[Dot.Name].Count <= 1 ||
                            !SetUpTasksWPFViewModel.Instance.NameListOfContactsDictionary.ContainsKey(Dot.Name))
                        {
                            dupContact.Remove(Dot);
                            // NoneType contacts leave the duplicate list without joining Contacts.
                            if (!Dot.NoneType)
                            {
                                SetUpTasksWPFViewModel.Instance.Contacts.Add(Dot);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// To resolve duplicate contacts present in source of list of contacts
        /// </summary>
        private void resolveDuplicates()
        {
            if (this.Visibility == System.Windows.Visibility.Visible && SetUpTasksWPFViewModel.Instance.Contacts.Count > 0)
            {
                ObservableCollection<Contact> finalContact = SetUpTasksWPFViewModel.Instance.Contacts;
                ObservableCollection<Contact> dupContact = SetUpTasksWPFViewModel.Instance.DuplicateContactsFromSource;

                //First removing all the contacts entries which are resolved through SetUp screens
                //After that, we are separating contacts having duplicate names
                foreach (Contact Dot in finalContact.ToArray())
                {
                    // Contacts marked NoneType are taken out of the list to import.
                    if (Dot.NoneType)
                    {
                        finalContact.Remove(Dot);
                    }
                    else if (Dot != null && Dot.Name != null && SetUpTasksWPFViewModel.Instance.NameListOfContactsDictionary.ContainsKey(Dot.Name) &&
                            SetUpTasksWPFViewModel.Instance.NameListOfContactsDictionary[Dot.Name].Count > 1)
                    {
                        // Every contact listed under the name moves to the duplicates once,
                        // including ones not in Contacts. Remove simply returns false for those.
                        foreach (Contact tempdot in SetUpTasksWPFViewModel.Instance.NameListOfContactsDictionary[Dot.Name].ToArray())
                        {
                            // Contains keeps a contact from being added twice when several
                            // contacts of one name appear in the snapshot; e.g. two contacts named
                            // Bob each move exactly once.
                            if (!dupContact.Contains(tempdot))
                                dupContact.Add(tempdot);
                            finalContact.Remove(tempdot);
                        }
                    }
                }
            }
        }

        private void closeButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the press handled so it does not bubble on to the window.
            e.Handled = true;
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the left button anywhere on the window and dragging moves it.
            this.DragMove();
        }

    }
}
