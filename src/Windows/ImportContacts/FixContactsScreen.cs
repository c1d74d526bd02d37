/*
 * Shows a summary of the imported contacts, with links to fix duplicates and to enter opening
 * balances, and sends the final contact list off to be saved. saveQBContacts serializes the view
 * model's Contacts to XML and shows a progress window. It then runs the save on a
 * BackgroundWorker; when the worker completes, it closes the window, reports any failure and
 * reloads data. The duplicate dialogs edit collections on the shared view model. ModifyStatusText
 * re-reads those collections after each dialog and whenever the screen's visibility changes.
 */
namespace SetUp.Windows.ImportContacts
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using SetUp.ViewModel;
    using SetUp.Utils;
    using System.Collections.ObjectModel;
    using System;
    using System.Windows.Threading;
    using System.IO;
    using System.Xml.Serialization;
    using System.Xml;
    using System.Text;
    using ManagedCommon.Utils.Tracing;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Interaction logic for FixContactsScreen.xaml
    /// </summary>
    public partial class FixContactsScreen : UserControl
    {
        #region Member Variables

        private SetUpContacts mainContactsScreen;
        /// <summary>
        /// Created in saveQBContacts and closed by the worker's completion handler, so both work on
        /// the same window.
        /// </summary>
        private ProgressMessage progressMessage;

        #endregion

        #region constructors

        public FixContactsScreen()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        public SetUpContacts SetUpContactsScreen
        {
            set { this.mainContactsScreen = value; }
        }

        #endregion

        #region Public methods

        public void saveQBContacts()
        {
            ObservableCollection<Contact> observableContacts = SetUpTasksWPFViewModel.Instance.Contacts;
            // With no contacts the method returns at once and no progress window appears.
            if (observableContacts.Count == 0)
            {
                return;
            }
            ContactList contactList = new ContactList();

            contactList.ImportedContacts = observableContacts.ToArray();
            String xmlString = null;
            MemoryStream memoryStream = new MemoryStream();
            // Serializes through an in-memory UTF-8 writer; the bytes are read back from the
            // writer's base stream and decoded to a string.
            XmlSerializer xs = new XmlSerializer(typeof(ContactList));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            xs.Serialize(xmlTextWriter, contactList);
            memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
            xmlString = UTF8ByteArrayToString(memoryStream.ToArray());

            // Keeps the text from the first "<Contacts" onward, dropping whatever the serializer
            // wrote before it, such as the XML declaration.
            int startxmlindex = xmlString.IndexOf("<Contacts");
            xmlString = xmlString.Substring(startxmlindex);
            progressMessage = new ProgressMessage();
            progressMessage.ProgressText = "Hang on, we're adding your contacts... This may take a moment.";
            int ThreeHundredSec = 300;
            // A Size of 250 gives 250 * 300 / 100 = 750.
            progressMessage.TimePerPercent = contactList.Size * ThreeHundredSec / 100;

            // The worker is created inside a dispatcher callback; DoWork runs on a pool thread,
            // and RunWorkerCompleted comes back to the dispatcher thread the worker was started
            // from.
            Action asyncWork = () =>
            {
                BackgroundWorker backgroundworker = new BackgroundWorker();

                backgroundworker.DoWork += (object o, DoWorkEventArgs e) =>
                {
                    try
                    {
                        TraceMessage.Info("Importing Contacts from Setup Window for a Customer/Vendor/Employee started.");
                        ProxyToQB proxyToQbProxy = new ProxyToQB();
                        // The proxy's return value becomes the worker result, which the completion
                        // handler casts to bool.
                        e.Result = proxyToQbProxy.SaveQBContacts(xmlString);
                        TraceMessage.Info("Importing of contacts finished, result: " + e.Result);
                    }
                    catch (Exception ex)
                    {
                        // A failure is turned into false so the completion handler shows the error
                        // box rather than receiving an exception.
                        e.Result = false;
                        TraceMessage.Error("Importing of Contacts failed:" + ex.ToString());
                    }
                };

                backgroundworker.RunWorkerCompleted += (object o, RunWorkerCompletedEventArgs e) =>
                {
                    try
                    {
                        TraceMessage.Info("Calling close on progressMessage window");
                        // The progress window is closed first, whatever the outcome of the save.
                        progressMessage.closeWindow(SetupWindow.Instance);
                        TraceMessage.Info("ProgressMessage window closed");
                        if (!(bool)e.Result)
                        {
                            MessageBox.Show("Importing of Contacts failed", "Import Contacts");
                        }
                        // Data is reloaded after success or a reported failure; if closing the
                        // window or the bool cast throws, the catch skips the reload and shows the
                        // failure message.
                        ProxyToQB proxyToQbProxy = new ProxyToQB();
                        proxyToQbProxy.getData();
                    }
                    catch (Exception genEx)
                    {
                        TraceMessage.Error("Exception while the Backgroundworker thread returned after import contacts" + genEx);
                        MessageBox.Show("Importing of Contacts failed", "Import Contacts");
                    }
                };
                backgroundworker.RunWorkerAsync();

            };
            // BeginInvoke only queues the work on the progress window's dispatcher, so the worker
            // starts once that dispatcher runs its queue, and showWindow is reached without
            // waiting for it.
            progressMessage.Dispatcher.BeginInvoke(DispatcherPriority.Send, asyncWork);
            progressMessage.showWindow(SetupWindow.Instance);
        }

        /// <summary>
        /// Closes the progress window the same way the worker's completion handler does.
        /// </summary>
        void dispatcherOp_Completed(object sender, EventArgs e)
        {
            progressMessage.closeWindow(SetupWindow.Instance);
        }

        /// <summary>
        /// Decodes the serialized bytes back into text as UTF-8.
        /// </summary>
        string UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(characters);
        }

        private void FixSourceDuplicates_Click(object sender, RoutedEventArgs e)
        {
            // The dialog's DataContext is bound to the view model's source-duplicate list, so
            // changes made in the dialog land in that shared collection.
            DuplicateContacts dupCon = new DuplicateContacts();
            dupCon.DuplicateContactType = DuplicateType.FromSource;
            dupCon.SetBinding(DataContextProperty, new Binding("DuplicateContactsFromSource") { Source = SetUpTasksWPFViewModel.Instance });
            SetupWindow.Instance.showModalDialog(dupCon);
            // Counts are refreshed after the dialog call returns so the labels reflect what was
            // resolved.
            this.ModifyStatusText();
        }

        private void FixQBDuplicates_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the source case, but bound to the FromQB duplicate list.
            DuplicateContacts dupCon = new DuplicateContacts();
            dupCon.DuplicateContactType = DuplicateType.FromQB;
            dupCon.SetBinding(DataContextProperty, new Binding("DuplicateContactsFromQB") { Source = SetUpTasksWPFViewModel.Instance });
            SetupWindow.Instance.showModalDialog(dupCon);
            ModifyStatusText();
        }

        /// <summary>
        /// Refreshes the counts each time the screen is shown or hidden.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.ModifyStatusText();
        }

        private void ModifyStatusText()
        {
            // The size of Contacts is shown as the resolved number; the duplicate labels are built
            // from their list sizes, e.g. 4 gives "4 contacts are duplicated in Email".
            this.ResolvedContacts.Content = SetUpTasksWPFViewModel.Instance.Contacts.Count;
            this.TotalunresolvedContacts.Content = SetUpTasksWPFViewModel.Instance.TotalUnresolvedContacts;
            this.UnresolvedFromSource.Content = SetUpTasksWPFViewModel.Instance.DuplicateContactsFromSource.Count + " contacts are duplicated in Email";
            this.UnresolvedFromQB.Content = SetUpTasksWPFViewModel.Instance.DuplicateContactsFromQB.Count + " contacts are duplicated from QuickBooks";
        }

        private void EnterOpeningBalance_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the opening-balance window as a modal dialog; its Continue button moves
            // contacts between the view model's lists.
            OpeningBalances openingBalance = new OpeningBalances();
            SetupWindow.Instance.showModalDialog(openingBalance);
        }
        #endregion
    }
}
