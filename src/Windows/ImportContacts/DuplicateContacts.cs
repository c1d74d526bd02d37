namespace SetUp.Windows.ImportContacts
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using SetUp.ViewModel;

    /// <summary>
    /// Interaction logic for DuplicateContacts.xaml: the contacts of one duplicate list (the
    /// DataContext), to rename or skip.
    /// </summary>
    public partial class DuplicateContacts : Window
    {
        private DuplicateType _duplicateType;

        public DuplicateContacts()
        {
            InitializeComponent();
        }

        /// <summary>
        /// FromSource gets its own wording; every other value gets the "already in the company
        /// file" wording.
        /// </summary>
        public DuplicateType DuplicateContactType
        {
            get { return _duplicateType; }
            set
            {
                _duplicateType = value;
                if (value == DuplicateType.FromSource)
                {
                    HeaderText.Text = "These contacts have duplicate names";
                    SubHeaderText.Text = "Each contact name needs to be unique. To keep a name more than once, vary it slightly. E.g: Name_A, Name_B, etc.";
                }
                else
                {
                    HeaderText.Text = "These contacts are already in your company file";
                    SubHeaderText.Text = "Rename the ones you want to add. Skip the ones you don't.";
                }
            }
        }

        /// <summary>
        /// Named rows go back into Contacts, then the duplicate check runs again over all of them,
        /// so a name still repeated or still in the company file comes back to its list.
        /// </summary>
        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            dataGridDuplicates.CommitEdit();
            ObservableCollection<Contact> duplicateContacts = this.DataContext as ObservableCollection<Contact>;
            foreach (Contact contact in duplicateContacts.ToArray())
            {
                if (contact != null && !string.IsNullOrEmpty(contact.Name))
                {
                    duplicateContacts.Remove(contact);
                    SetUpTasksWPFViewModel.Instance.Contacts.Add(contact);
                }
            }
            SetUpTasksWPFViewModel.Instance.resolveContactsDuplicates();
            this.Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void closeButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
