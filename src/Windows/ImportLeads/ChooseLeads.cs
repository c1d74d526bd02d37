/*
 * Lets the user pick where leads come from and loads them into
 * ImportLeadsWPFViewModel.Instance.Leads. GetLeads acts on the chosen radio button. The
 * spreadsheet option only resets Leads to an empty collection for manual entry, and the
 * outlookButton option reads the folder picked in folderComboBox. The Gmail and Yahoo options run
 * a sign-in dialog, then download contacts on a background worker while a progress window shows.
 * The Checked and Unchecked handlers toggle help text and the parent screen's continue button,
 * which SetUpLeadsScreen must supply before those handlers run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using LeadCenter.Model;
using SetUp.Model;
using SetUp.Utils;
using SetUp.Windows.ImportContacts;
using SetUp.ViewModel;
using Redemption;

namespace SetUp.Windows.ImportLeads
{
    public partial class ChooseLeads : UserControl
    {
        SetUpLeads mainLeadsScreen;
        Button continueButton;
        ProxyToQB m_proxyToQB;
        ProgressMessage progressMessage;
       
        private List<string> _ContactFolderCollection = new List<string>();
        
        /// <summary>
        /// Setting the parent screen also captures its continueButton, which most handlers here
        /// enable or disable; until this is set, that field is null.
        /// </summary>
        public SetUpLeads SetUpLeadsScreen
        {
            set
            {
                mainLeadsScreen = value;
                continueButton = mainLeadsScreen.continueButton;
            }
        }
     

        /// <summary>
        /// Folder names shown in folderComboBox. outlookExcel_Checked fills the list from
        /// OutlookUtility and reuses it on later checks while it is non-empty.
        /// </summary>
        public List<string> ContactFolderCollection
        {
            get
            {
                return this._ContactFolderCollection;
            }
            set
            {
                this._ContactFolderCollection = value;
            }
        }
        
        /// <summary>
        /// Only the Gmail source forbids adding blank rows; every other source allows them,
        /// including when none is selected.
        /// </summary>
        public bool CanAddEmptyRows()
        {
            if (gmailButton.IsChecked == true) return false;
            return true;
        }


        /// <summary>
        /// Acts on the first checked source, in the order spreadsheet, Gmail, Yahoo, outlookButton,
        /// and returns true when none is checked. A false result means the import failed and its
        /// radio button has been cleared.
        /// </summary>
        public bool GetLeads()
        {
            if (this.excelButton.IsChecked == true)
            {
                if (ImportLeadsWPFViewModel.Instance.Leads != null)
                {
                    // The old collection is emptied before the new empty one replaces it, so
                    // anything still holding the old instance sees it emptied too.
                    ImportLeadsWPFViewModel.Instance.Leads.Clear();
                }
                ImportLeadsWPFViewModel.Instance.Leads = new ObservableCollection<ImportedLead>(); //empty object so that a row can be added
                return true;
            }

            if (gmailButton.IsChecked == true)
            {
                return importFromGmail();
            }

            if (yahooButton.IsChecked == true)
            {
                return importFromYahoo();
            }

            if (this.outlookButton.IsChecked == true)
            {

                // With an empty folder name, Leads is left unchanged and the method still returns
                // true.
                if (!string.IsNullOrEmpty(this.folderComboBox.SelectedValue.ToString()))
                {
                    OutlookUtility outlookUtility = OutlookUtility.GetInstance();
                    // A null instance is reported as the mail client being missing; clearing the
                    // button lets the user pick another source.
                    if (outlookUtility == null)
                    {
                        ErrorMessage.Show(SetupWindow.Instance, "Outlook is not installed on this machine");
                        this.outlookButton.IsChecked = false;
                        return false;
                    }
                    else
                    {
                        ObservableCollection<ImportedLead> imported_leads =
                       outlookUtility.GetLeadItems(this.folderComboBox.SelectedValue.ToString());
                        ImportLeadsWPFViewModel.Instance.Leads = imported_leads;
                    }
                }
                
                return true;
            }
            return true;
        }
        
        public ChooseLeads()
        {
            m_proxyToQB = new ProxyToQB();
            this.InitializeComponent();
        }


        /// <summary>
        /// Checking this option only shows help and enables continue; the import itself waits until
        /// GetLeads is called.
        /// </summary>
        private void yahooButton_Checked(object sender, RoutedEventArgs e)
        {
            this.yahooHelpText.Visibility = Visibility.Visible;
            continueButton.IsEnabled = true;
        }

        /// <summary>
        /// Each failure path shows a message, disables continue and clears the radio button, which
        /// also hides the help text through yahooButton_Unchecked. A null authorization link is
        /// reported as a likely clock problem. The sign-in dialog is shown modally, and an empty
        /// verification code after it closes counts as a failed sign-in.
        /// </summary>
        private bool importFromYahoo()
        {
            if (!InternetConnection.isYahooAccessible())
            {
                ErrorMessage.Show(SetupWindow.Instance, "Unable to connect to Yahoo!. Try opening a browser and logging in to check your connection.");
                continueButton.IsEnabled = false;
                yahooButton.IsChecked = false;
                return false;
            }


            YahooOAuth yahooAuth = new YahooOAuth();
            String url = yahooAuth.getAuthorizationLink();

            if (url == null)
            {
                ErrorMessage.Show(SetupWindow.Instance , "QuickBooks is unable to authenticate its connection to Yahoo. Please verify your system date is correct then try again.");
                continueButton.IsEnabled = false;
                yahooButton.IsChecked = false;
                return false;
            }

            YahooSignIn yahooSignIn = new YahooSignIn();
            yahooSignIn.Url = url;
            yahooSignIn.ShowDialog();
            
            if (!String.IsNullOrEmpty(yahooSignIn.VerificationCode))
            {
                yahooAuth.VerificationCode = yahooSignIn.VerificationCode;

                this.progressMessage = new ProgressMessage();
                progressMessage.ProgressText = "We are downloading contacts from your Yahoo! account";

                // BeginInvoke only queues this action, so the worker is created after showWindow
                // has been called. DoWork runs off the UI thread and replaces Leads there.
                // RunWorkerCompleted comes back on the dispatcher thread that started the worker;
                // it closes the progress window, switches to the edit-leads page and re-enables
                // continue.
                Action action = () =>
                {
                    var worker = new BackgroundWorker();
                    worker.DoWork += (s, ev) =>
                    {
                        ObservableCollection<ImportedLead> leadsCollection = yahooAuth.GetLeads();
                        ImportLeadsWPFViewModel.Instance.Leads = leadsCollection;
                    };
                    worker.RunWorkerCompleted += (s, ev) =>
                    {
                        progressMessage.closeWindow(SetupWindow.Instance);
                        mainLeadsScreen.setActivePage(SetUpLeads.ActivePage.EDIT_LEADS_SCREEN);
                        continueButton.IsEnabled = true;
                    };
                    worker.RunWorkerAsync();
                };

                progressMessage.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, action);
                progressMessage.showWindow(SetupWindow.Instance);
            }
            else
            {
                ErrorMessage.Show(SetupWindow.Instance, "The authentication to Yahoo! failed. Please try again.");
                continueButton.IsEnabled = false;
                yahooButton.IsChecked = false;
                SetupWindow.Instance.Opacity = 1.0;
                return false;
            }
            // Both this path and the failed sign-in path restore full window opacity and clear the
            // radio button.
            yahooButton.IsChecked = false;
            SetupWindow.Instance.Opacity = 1.0;
            return true;
        }


        private void yahooButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.yahooHelpText.Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Same as the Yahoo handler: it shows help text and enables continue, and the import waits
        /// for GetLeads.
        /// </summary>
        private void gmailButton_Checked(object sender, RoutedEventArgs e)
        {
            continueButton.IsEnabled = true;
            this.googleHelpText.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Mirrors importFromYahoo step for step, using GoogleOAuth and GoogleSignIn. It checks
        /// connectivity, gets an authorization link and runs a modal sign-in that must yield a
        /// verification code. It then downloads into Leads in the background behind a progress
        /// window.
        /// </summary>
        private bool importFromGmail()
        {
            if (!InternetConnection.isGoogleAccessible())
            {
                ErrorMessage.Show(SetupWindow.Instance, "Unable to connect to Gmail. Try opening a browser and logging in to check your connection.");
                continueButton.IsEnabled = false;
                gmailButton.IsChecked = false;
                return false;
            }

            GoogleOAuth googleAuth = new GoogleOAuth();
            String url = googleAuth.getAuthorizationLink();

            if (url == null)
            {
                ErrorMessage.Show(SetupWindow.Instance, "QuickBooks is unable to authenticate its connection to Gmail. Please verify your system date is correct then try again.");
                continueButton.IsEnabled = false;
                gmailButton.IsChecked = false;
                return false;
            }

            GoogleSignIn googleSignIn = new GoogleSignIn();
            googleSignIn.Url = url;
            googleSignIn.ShowDialog();

            if (!String.IsNullOrEmpty(googleSignIn.VerificationCode))
            {
                googleAuth.VerificationCode = googleSignIn.VerificationCode;
                progressMessage = new ProgressMessage();
                 
                progressMessage.ProgressText = "We are downloading contacts from your Gmail account";

                // Queued rather than run at once, as in the Yahoo path; the download assigns Leads
                // off the UI thread, and the completion handler switches to the edit-leads page.
                Action action = () =>
                {
                    var worker = new BackgroundWorker();
                    worker.DoWork += (s, ev) =>
                    {
                        ObservableCollection<ImportedLead> leadsCollection = googleAuth.GetLeads();
                        ImportLeadsWPFViewModel.Instance.Leads = leadsCollection;
                    };
                    worker.RunWorkerCompleted += (s, ev) =>
                    {
                        progressMessage.closeWindow(SetupWindow.Instance);
                        mainLeadsScreen.setActivePage(SetUpLeads.ActivePage.EDIT_LEADS_SCREEN);
						continueButton.IsEnabled = true;
                    };
                    worker.RunWorkerAsync();
                    
                };
				progressMessage.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, action);
                progressMessage.showWindow(SetupWindow.Instance);

               
            }
            else
            {
                ErrorMessage.Show(SetupWindow.Instance , "The authentication to GMail failed. Please try again.");
                continueButton.IsEnabled = false;
                gmailButton.IsChecked = false;
                SetupWindow.Instance.Opacity = 1.0;
                return false;
            }
            // As in the Yahoo path, success also clears the radio button and restores full
            // opacity.
            gmailButton.IsChecked = false;
            SetupWindow.Instance.Opacity = 1.0;
            return true;
        }

        private void gmailButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.googleHelpText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shared Checked handler for the spreadsheet and outlookButton options. The null checks
        /// let it run while the XAML is still loading, or before SetUpLeadsScreen has supplied
        /// continueButton. The spreadsheet branch wins when both read as checked.
        /// </summary>
        private void outlookExcel_Checked(object sender, RoutedEventArgs e)
        {
           
             if (this.excelButton!=null && this.excelButton.IsChecked == true)
            {
                this.excelHelpText.Visibility = Visibility.Visible;
                if (continueButton != null)
                    continueButton.IsEnabled = true;
            }
            else
            {

                if (this.outlookButton != null && this.outlookButton.IsChecked == true)
                {
                    // Folders are fetched only while the cached list is empty; a null list skips
                    // loading and falls through to disabling continue.
                    if (ContactFolderCollection != null && ContactFolderCollection.Count == 0)
                    {
                        OutlookUtility outlookUtility = OutlookUtility.GetInstance();
                        if (outlookUtility == null)
                        {
                            ErrorMessage.Show(SetupWindow.Instance, "Outlook is not installed on this machine.");
                            this.outlookButton.IsChecked = false;
                            return;
                        }
                        else
                        {
                            // Only the dictionary's string values, the folder names, are kept; the
                            // RDOFolder keys are not stored here.
                            Dictionary<RDOFolder, string> folderCollection = outlookUtility.FolderCollection;
                            if (folderCollection == null || folderCollection.Count == 0)
                            {
                                ErrorMessage.Show(SetupWindow.Instance, "Either outlook is not installed or there are no address books in your outlook profile");
                                this.outlookButton.IsChecked = false;
                                return;
                            }
                            foreach (String bookName in folderCollection.Values)
                            {
                                ContactFolderCollection.Add(bookName);
                            }
                            if (this.folderComboBox != null)
                            {
                                this.folderComboBox.ItemsSource = ContactFolderCollection;
                                // Selecting index 0 gives GetLeads a folder name to read even if
                                // the user never touches the combo box.
                                this.folderComboBox.SelectedIndex = 0;
                            }
                        }
                    }
                    // Continue is enabled only when at least one folder name is available.
                    if (ContactFolderCollection != null && ContactFolderCollection.Count > 0)
                    {
                        this.OutlookAddressBook.Visibility = Visibility.Visible;
                        if (continueButton != null)
                            continueButton.IsEnabled = true;
                    }
                    else
                    {
                        continueButton.IsEnabled = false;
                    }

                }
            }
        }
			

        /// <summary>
        /// Leaving this option hides the folder picker and disables continue until another option's
        /// Checked handler enables it again.
        /// </summary>
        private void outlookButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.OutlookAddressBook.Visibility = Visibility.Collapsed;
            continueButton.IsEnabled = false;
        }

        /// <summary>
        /// Only hides the help text; the next option's Checked handler sets the continue button's
        /// state.
        /// </summary>
        private void excelButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.excelHelpText.Visibility = Visibility.Collapsed;
        }
	}
}
