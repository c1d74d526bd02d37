/*
 * Hosts the step where duplicate leads are fixed and the final list is saved. Two buttons each
 * open DuplicateLeads as a modal dialog bound to one of the view model's duplicate collections,
 * and after the dialog closes the page's counts are refreshed from the view model. saveQBLeads
 * sends ImportLeadsWPFViewModel.Instance.Leads to the lead request object on a background worker
 * while a progress window is shown over the host window. It then reports the outcome and, on
 * success, closes the host window. The SetUpLeadsScreen setter must be given the owning screen
 * before saving, because both the progress window and the final close go through its
 * HostImportLeadWindow.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using LeadCenter.Model;
using SetUp.ViewModel;
using SetUp.Utils;
using LeadCenter.Interfaces;
using System.ComponentModel;
using System.Windows.Threading;
using LeadCenter.ViewModel;

namespace SetUp.Windows.ImportLeads
{
    /// <summary>
    /// Interaction logic for FixLeadsScreen.xaml
    /// </summary>
    public partial class FixLeadsScreen : UserControl
    {
        /// <summary>
        /// saveQBLeads will save the leads to QB using Leadcenter
        /// </summary>
        SetUpLeads mainLeadsScreen;
        /// <summary>
        /// Kept in a field so the completion handler can close the same progress window that was
        /// opened.
        /// </summary>
        ProgressMessage progressMessage;
        public FixLeadsScreen()
        {
            InitializeComponent();
        }
        public SetUpLeads SetUpLeadsScreen
        {
            set
            {
                mainLeadsScreen = value;
            }
        }
        public void saveQBLeads()
        {
            ObservableCollection<ImportedLead> listOfImportedLeads = ImportLeadsWPFViewModel.Instance.Leads;
            
            // With nothing to send, no progress window is shown.
            if (listOfImportedLeads.Count == 0) return;
           

            progressMessage = new ProgressMessage();
            progressMessage.ProgressText = "Hang on, we're adding your leads... This may take a moment.";
            // Assumed cost per lead, multiplied below by the lead count to give the progress
            // window's time per percent.
            int averageAddTime = 300;
            // For example, 250 leads gives 250 * 300 / 100 = 750.
            progressMessage.TimePerPercent = listOfImportedLeads.Count * averageAddTime / 100;

                Action action = delegate()
                {
                    // The request object is created when the queued action runs, before the worker
                    // starts, and is then used only by the worker.
                    ILeadRequest leadRequest = LeadCenterFactory.GetLeadRequest();
                    BackgroundWorker importBackgroundWorker = new BackgroundWorker();
                    importBackgroundWorker.DoWork += (object o, DoWorkEventArgs e) =>
                    {
                        try
                        {
                            // Any exception is caught and turned into a false result, so the
                            // completion handler sees only success or failure.
                            leadRequest.ImportLeads(listOfImportedLeads);
                            e.Result = true;
                        }
                        catch (Exception)
                        {
                            e.Result = false;
                        }
                    };

                    // RunWorkerCompleted is raised through the synchronisation context of the
                    // thread that started the worker, here the dispatcher running the action, so
                    // the handler can touch windows.
                    importBackgroundWorker.RunWorkerCompleted += (object o, RunWorkerCompletedEventArgs e) =>
                    {
                        progressMessage.closeWindow(mainLeadsScreen.HostImportLeadWindow);
                        if (!(bool)e.Result)
                        {
                            MessageBox.Show("Importing of leads failed due to some error in data", "Import Leads");
                            return;
                        }
                        else
                        {
                            // The count comes from the same collection that was passed to
                            // ImportLeads.
                            MessageBox.Show(String.Format("Import of {0} lead(s) completed successfully.", listOfImportedLeads.Count), "Import Leads");
                            mainLeadsScreen.HostImportLeadWindow.Close();
                        }
                    };

                    importBackgroundWorker.RunWorkerAsync();
                };
                // The work is queued on the progress window's dispatcher at Send priority instead
                // of being started directly, and showWindow is called after it is queued.
                progressMessage.Dispatcher.BeginInvoke(DispatcherPriority.Send, action);
                progressMessage.showWindow(mainLeadsScreen.HostImportLeadWindow);
            }
        
        private void dispatcherOp_Completed(object sender, EventArgs e)
        {
           progressMessage.closeWindow(SetupWindow.Instance);
        }

        private void FixSourceDuplicates_Click(object sender, RoutedEventArgs e)
        {
            // With nothing to fix, the dialog is not opened.
            if (ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromSource.Count == 0)
            {
                MessageBox.Show("There are no duplicate leads to be fixed.", "Import Leads");
                return;
            }
            DuplicateLeads wdw = new DuplicateLeads();
            wdw.DuplicateLeadType = DuplicateType.FromSource;
            // DataContext is bound to the named view-model property instead of receiving the
            // collection directly, so the dialog's DataContext follows that property.
            var dataContextBinding = new System.Windows.Data.Binding("DuplicateLeadsFromSource");

            dataContextBinding.Source = ImportLeadsWPFViewModel.Instance;

            wdw.SetBinding(System.Windows.FrameworkElement.DataContextProperty, dataContextBinding); // bind child's DataContect property for display
            // ShowDialog blocks until the dialog closes, so the counts refreshed next already
            // reflect its changes.
            wdw.ShowDialog();

            //To modify the text in the fixleads page after edting the duplicate leads
           ModifyStatusText();

        }

        private void FixQBDuplicates_Click(object sender, RoutedEventArgs e)
        {
            if (ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromQB.Count == 0)
            {
                MessageBox.Show("There are no duplicate leads from Quickbooks to be fixed.", "Import Leads");
                return;
            }
            DuplicateLeads wdw = new DuplicateLeads();
            wdw.DuplicateLeadType = DuplicateType.FromQB;
            var dataContextBinding = new System.Windows.Data.Binding("DuplicateLeadsFromQB");

            dataContextBinding.Source = ImportLeadsWPFViewModel.Instance;

            wdw.SetBinding(System.Windows.FrameworkElement.DataContextProperty, dataContextBinding); // bind child's DataContect property for display
            wdw.ShowDialog();
            ModifyStatusText();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Recounts whenever the page is shown or hidden.
            ModifyStatusText();
        }

        /// <summary>
        /// The resolved count is the size of Leads; the unresolved total is taken as-is from the
        /// view model.
        /// </summary>
        private void ModifyStatusText()
        {
            ResolvedImportedLeads.Content = ImportLeadsWPFViewModel.Instance.Leads.Count;
            TotalunresolvedLeads.Content = ImportLeadsWPFViewModel.Instance.TotalUnresolvedLeads;
            UnresolvedFromSource.Content = ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromSource.Count + " duplicates exist in the import list.";
            UnresolvedFromQB.Content = ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromQB.Count + " leads already exist in QuickBooks.";
        }

        private void EnterOpeningBalance_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
