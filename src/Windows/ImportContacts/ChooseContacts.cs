/*
 * Lets the user pick a contact source (Excel or manual entry, Gmail, Yahoo, or an Outlook address
 * book), then loads that source's contacts into SetUpTasksWPFViewModel.Instance.Contacts when the
 * parent screen calls GetContacts. The radio-button handlers show or hide help text and enable the
 * parent's continue button, which is taken from the screen passed to SetUpContactsScreen, so that
 * setter must run before any handler that uses continueButton without a null check. Gmail and
 * Yahoo follow the same sequence: connectivity check, refusal in a 64-bit process, authorization
 * link, modal sign-in dialog, then a BackgroundWorker download behind a progress window that ends
 * by switching the parent to the edit-contacts page. Outlook folders are read through Outlook
 * Interop when the installed Outlook is 64-bit and through OutlookUtility otherwise, and their
 * names are cached in ContactFolderCollection to fill the folder combo box.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using SetUp.Utils;
using static SetUp.Utils.Constants;
using SetUp.ViewModel;
using Redemption;

namespace SetUp.Windows.ImportContacts
{
    /// <summary>
    /// Interaction logic for ChooseContacts.xaml
    /// </summary>
    public partial class ChooseContacts : System.Windows.Controls.UserControl
    {
        #region Private Members

        /// <summary>
        /// Parent screen, used after a Gmail or Yahoo download to switch to the edit-contacts page;
        /// null until SetUpContactsScreen is assigned.
        /// </summary>
        private SetUpContacts mainContactsScreen;
        /// <summary>
        /// Belongs to the parent screen, not this control; every handler and import path enables or
        /// disables it to control whether the user can move on.
        /// </summary>
        private System.Windows.Controls.Button continueButton;
        /// <summary>
        /// Cached Outlook contact folder names; outlookExcel_Checked fills it only while it is
        /// empty, so later checks of the Outlook button reuse the first result.
        /// </summary>
        private List<string> _ContactFolderCollection = new List<string>();
        /// <summary>
        /// Used only to send one tracking event per GetContacts call for the chosen source.
        /// </summary>
        private ProxyToQB m_proxyToQB;
        /// <summary>
        /// Replaced on each Gmail or Yahoo download; the worker's completion handler closes
        /// whichever instance is current.
        /// </summary>
        private ProgressMessage progressMessage;
        #endregion

        #region Public Members

        /// <summary>
        /// Write-only; besides storing the screen, it takes that screen's continue button.
        /// </summary>
        public SetUpContacts SetUpContactsScreen
        {
            set
            {
                mainContactsScreen = value;
                continueButton = mainContactsScreen.continueButton;
            }
        }

        /// <summary>
        /// The setter swaps the whole list; the 64-bit Outlook path replaces it, while the other
        /// path appends to the existing list.
        /// </summary>
        public List<string> ContactFolderCollection
        {
            get
            {
                return _ContactFolderCollection;
            }
            set
            {
                _ContactFolderCollection = value;
            }
        }

        /// <summary>
        /// Returns false only while Gmail is the chosen source; every other choice, including none,
        /// gives true.
        /// </summary>
        public bool CanAddEmptyRows()
        {
            if (gmailButton.IsChecked == true)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Constructor

        public ChooseContacts()
        {
            m_proxyToQB = new ProxyToQB();
            this.InitializeComponent();
        }

        #endregion

        #region YahooRadioButton methods

        /// <summary>
        /// Only enables moving on; the Yahoo import itself runs from GetContacts.
        /// </summary>
        private void yahooButton_Checked(object sender, RoutedEventArgs e)
        {
            this.yahooHelpText.Visibility = Visibility.Visible;
            continueButton.IsEnabled = true;
        }

        /// <summary>
        /// Returns true once the download has run and the progress window is back; each failure
        /// path unchecks the Yahoo button and disables continue so the user must pick a source
        /// again.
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
            FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Yahoo Initiated");
            // A 64-bit process is refused before any authorization attempt and is logged apart
            // from a null link, so tracking can tell the two causes apart even though the user
            // sees the same message.
            if (Environment.Is64BitProcess)
            {
                FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Yahoo failed, unable to get authorization link in 64 bit");
                ErrorMessage.Show(SetupWindow.Instance, "FenriVex is unable to authenticate its connection to Yahoo. Please verify your system date is correct then try again.");
                continueButton.IsEnabled = false;
                yahooButton.IsChecked = false;
                return false;
            }
            YahooOAuth yahooAuth = new YahooOAuth();
            string url = yahooAuth.getAuthorizationLink();
            if (url == null)
            {
                FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Yahoo failed, unable to get authorization link");
                ErrorMessage.Show(SetupWindow.Instance, "FenriVex is unable to authenticate its connection to Yahoo. Please verify your system date is correct then try again.");
                continueButton.IsEnabled = false;
                yahooButton.IsChecked = false;
                return false;
            }
            YahooSignIn yahooSignIn = new YahooSignIn();
            yahooSignIn.Url = url;
            // The dialog is modal, so VerificationCode is read only after the sign-in window
            // closes; an empty code means the user never finished signing in.
            SetupWindow.Instance.showModalDialog(yahooSignIn); // Show sign in page.
            if (!string.IsNullOrEmpty(yahooSignIn.VerificationCode))
            {
                yahooAuth.VerificationCode = yahooSignIn.VerificationCode;
                progressMessage = new ProgressMessage();
                progressMessage.ProgressText = "We are downloading contacts from your Yahoo! account";
                // The worker is created inside this delegate, so the download cannot start before
                // the delegate runs on the progress window's dispatcher.
                Action newAction = delegate
                {
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += (sen, doWorkEventArgs) =>
                    {
                        // Runs on a background thread; the view model's Contacts is replaced from
                        // that thread, not the UI thread.
                        ObservableCollection<Contact> contacts = yahooAuth.getContacts();
                        SetUpTasksWPFViewModel.Instance.Contacts = contacts;
                    };

                    // Closes the progress window, moves the parent to the edit-contacts page and
                    // re-enables continue, all after the download finishes.
                    worker.RunWorkerCompleted += (sen, ev) =>
                    {
                        progressMessage.closeWindow(SetupWindow.Instance);
                        this.mainContactsScreen.setActivePage(SetUpContacts.ActivePage.EDIT_CONTACTS_SCREEN);
                        this.continueButton.IsEnabled = true;
                    };

                    worker.RunWorkerAsync();
                };

                // Queued with BeginInvoke instead of called directly, so the download begins only
                // when the dispatcher processes the queue, after showWindow has been reached.
                progressMessage.Dispatcher.BeginInvoke(DispatcherPriority.Send, newAction);

                progressMessage.showWindow(SetupWindow.Instance);
                // Checked after showWindow returns; an empty downloaded list still counts as
                // success and the method returns true.
                if (SetUpTasksWPFViewModel.Instance.Contacts.Count == 0)
                {
                    ErrorMessage.Show(SetupWindow.Instance, "You don't have any contacts in your Yahoo! account.");
                }
            }
            else
            {
                FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Yahoo failed, authentication to Yahoo failed");
                ErrorMessage.Show(SetupWindow.Instance, "The authentication to Yahoo! failed. Please try again.");

                // If this code executed, then the user did not provide the verification code. In this case, do not continue to the next page.
                continueButton.IsEnabled = false;
                yahooButton.IsChecked = false;

                // If SetupWindow was issued a close request, then we are closing the application at this point.
                // Setting its opacity to 1 will prevent it from becoming hidden after it is closed.
                SetupWindow.Instance.Opacity = 1;
                return false;
            }

            // Unchecking the source after a successful import hides its help text through
            // yahooButton_Unchecked but leaves the continue button as the completion handler set
            // it.
            yahooButton.IsChecked = false;

            // Re-enable the opacity for SetupWindow.
            SetupWindow.Instance.Opacity = 1;
            FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Yahoo successful");
            return true;
        }

        /// <summary>
        /// Only hides help text; unlike outlookButton_Unchecked it does not disable the continue
        /// button.
        /// </summary>
        private void yahooButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.yahooHelpText.Visibility = Visibility.Hidden;
        }



        #endregion

        #region GmailRadioButton methods

        /// <summary>
        /// Only enables moving on; the Gmail import itself runs from GetContacts.
        /// </summary>
        private void gmailButton_Checked(object sender, RoutedEventArgs e)
        {
            continueButton.IsEnabled = true;
            this.googleHelpText.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Same steps, results and failure handling as importFromYahoo, using the Google OAuth and
        /// sign-in classes and Gmail messages.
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
            FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Google Initiated");
            // 64-bit processes are refused here too, with their own tracking text.
            if (Environment.Is64BitProcess)
            {
                FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Google failed, unable to get authorization link in 64 bit");
                ErrorMessage.Show(SetupWindow.Instance, "FenriVex is unable to authenticate its connection to Gmail. Please verify your system date is correct then try again.");
                continueButton.IsEnabled = false;
                gmailButton.IsChecked = false;
                return false;
            }
            GoogleOAuth googleAuth = new GoogleOAuth();
            string url = googleAuth.getAuthorizationLink();
            if (url == null)
            {
                FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Google failed, unable to get authorization link");
                ErrorMessage.Show(SetupWindow.Instance, "FenriVex is unable to authenticate its connection to Gmail. Please verify your system date is correct then try again.");
                continueButton.IsEnabled = false;
                gmailButton.IsChecked = false;
                return false;
            }
            GoogleSignIn googleSignIn = new GoogleSignIn();
            googleSignIn.Url = url;
            SetupWindow.Instance.showModalDialog(googleSignIn);
            // An empty code means the modal sign-in closed without authorization.
            if (!string.IsNullOrEmpty(googleSignIn.VerificationCode))
            {
                googleAuth.VerificationCode = googleSignIn.VerificationCode;

                progressMessage = new ProgressMessage();
                progressMessage.ProgressText = "We are downloading contacts from your Gmail account";
                Action newAction = delegate
                {
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += (sen, doWorkEventArgs) =>
                    {
                        ObservableCollection<Contact> contacts = googleAuth.getContacts();
                        SetUpTasksWPFViewModel.Instance.Contacts = contacts;
                    };
                    worker.RunWorkerCompleted += (sen, ev) =>
                    {
                        progressMessage.closeWindow(SetupWindow.Instance);
                        this.mainContactsScreen.setActivePage(SetUpContacts.ActivePage.EDIT_CONTACTS_SCREEN);
                        this.continueButton.IsEnabled = true;
                    };
                    worker.RunWorkerAsync();
                };
                // Queued on the progress window's dispatcher so the worker starts only once the
                // dispatcher processes it.
                progressMessage.Dispatcher.BeginInvoke(DispatcherPriority.Send, newAction);
                progressMessage.showWindow(SetupWindow.Instance);
                // Read after the progress window returns; zero contacts shows a notice but still
                // returns true.
                if (SetUpTasksWPFViewModel.Instance.Contacts.Count == 0)
                {
                    ErrorMessage.Show(SetupWindow.Instance, "You don't have any contacts in your Gmail account.");
                }
            }
            else
            {
                FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Google failed, authentication to Gmail failed");
                ErrorMessage.Show(SetupWindow.Instance, "The authentication to GMail failed. Please try again.");
                continueButton.IsEnabled = false;
                gmailButton.IsChecked = false;
                // If SetupWindow was issued a close request, then we are closing the application at this point.
                // Setting its opacity to 1 will prevent it from becoming hidden after it is closed.
                SetupWindow.Instance.Opacity = 1;
                return false;
            }
            // Unchecking hides the Gmail help text through gmailButton_Unchecked.
            gmailButton.IsChecked = false;

            // Re-enable the opacity for SetupWindow.
            SetupWindow.Instance.Opacity = 1;
            FEATURESBRIDGE.TrackOAuth2Info("Import Contacts from Google successful");
            return true;

        }

        /// <summary>
        /// Only hides help text; the continue button keeps its state.
        /// </summary>
        private void gmailButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.googleHelpText.Visibility = Visibility.Hidden;
        }



        #endregion

        #region Import from Outlook

        /// <summary>
        /// Reads the Bitness string for one Office version from the 64-bit view of HKLM, so the
        /// result is the same whether this process is 32- or 64-bit. For "16.0" it reads
        /// SOFTWARE\Microsoft\Office\16.0\Outlook\Bitness. Returns null when the key or value is
        /// missing or the value is not a string.
        /// </summary>
        private string getOutlookBitness(String outlookVersion)
        {
            string registryPath = @"SOFTWARE\Microsoft\Office\" + outlookVersion + @"\Outlook\";
            RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            key = key == null ? null : key.OpenSubKey(registryPath);
            string bitness = key == null ? null : key.GetValue("Bitness") as string;
            if (key != null)
                key.Close();
            return bitness;
        }

        /// <summary>
        /// Starts an Outlook Interop application to learn the installed version, then reads the
        /// registry Bitness value for it; true only when that value is exactly "x64". Any
        /// exception, such as Outlook not being installed, gives false, which sends callers down
        /// the OutlookUtility path.
        /// </summary>
        private bool Is64bitOutlook()
        {
            bool isOutlook64bit = false;

            try
            {
                // Initialize Outlook object
                var outlookApp = new Microsoft.Office.Interop.Outlook.Application();

                String outlookVersion = null;

                if (outlookApp != null)
                {
                    // Get installed version of Microsoft Outlook.
                    outlookVersion = outlookApp.Version.Substring(0, 4);
                }
                else
                    return false;

                string rValue = null;
                // For these two versions the 14.0 key is tried first whichever one was reported,
                // and the 15.0 key only when no 14.0 key exists; Registry.LocalMachine follows
                // this process's registry view, unlike getOutlookBitness.
                if (outlookVersion.Equals("14.0") || outlookVersion.Equals("15.0"))
                {
                    String Outlook2010_BitnessRegistyPath = @"SOFTWARE\Microsoft\Office\14.0\Outlook\";
                    String Outlook2013_BitnessRegistyPath = @"SOFTWARE\Microsoft\Office\15.0\Outlook\";
                    String keyName = "Bitness";

                    var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Outlook2010_BitnessRegistyPath);
                    if (registryKey == null)
                    {
                        registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Outlook2013_BitnessRegistyPath);
                        if (registryKey != null)
                        {
                            rValue = (String)registryKey.GetValue(keyName);
                        }
                    }
                    else
                    {
                        rValue = (String)registryKey.GetValue(keyName);
                    }
                }
                else
                { // For Outlook 2016 and above versions.
                    int i = 0;
                    int index = outlookVersion.IndexOf(".");
                    // Parses the major number before the dot, e.g. "16.0" gives 16; a major below
                    // 16 or text that does not parse leaves rValue null and the result false.
                    if (index > 0 && Int32.TryParse(outlookVersion.Substring(0, index), out i) && (i >= 16))
                        rValue = getOutlookBitness(outlookVersion);
                }

                if (!String.IsNullOrEmpty(rValue))
                {
                    // Exact, case-sensitive match; "x86" or any other value leaves the result
                    // false.
                    if (String.Equals(rValue, "x64"))
                    {
                        isOutlook64bit = true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return isOutlook64bit;
        }

        /// <summary>
        /// Shared Checked handler for the Excel and Outlook buttons; Excel is tested first, so it
        /// wins if both are checked. The null checks let it run when some named controls or
        /// continueButton have not been assigned yet.
        /// </summary>
        private void outlookExcel_Checked(object sender, RoutedEventArgs e)
        {
            if (excelButton != null && excelButton.IsChecked == true)
            {
                this.excelHelpText.Visibility = Visibility.Visible;
                if (continueButton != null)
                    continueButton.IsEnabled = true;
                return;
            }
            if (outlookButton != null && outlookButton.IsChecked == true)
            {
                // The folder list is built only while empty, so Outlook is queried once; if
                // ContactFolderCollection was set to null the whole lookup is skipped.
                if (ContactFolderCollection!=null && ContactFolderCollection.Count == 0)
                {
                    // With 64-bit Outlook only the default contacts folder is offered, because
                    // GetContacts can read only that folder through Interop on this path.
                    if (Is64bitOutlook() )
                    {
                        try
                        {
                            var app = new Outlook.Application();

                            List<string> contactFolderCollection = new List<string>();

                            Outlook.MAPIFolder folder = app.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
                            // The default folder's display name is what GetContacts later compares
                            // against the selection.
                            contactFolderCollection.Add(folder.Name);

                            ContactFolderCollection = contactFolderCollection;
                        }
                        catch (Exception ex)
                        {
                            ErrorMessage.Show(SetupWindow.Instance, ex.Message);
                            outlookButton.IsChecked = false;
                            return;
                        }
                    }
                    else
                    {

                        // A null instance is treated as Outlook not being installed.
                        OutlookUtility outlookUtil = OutlookUtility.GetInstance();
                        if (outlookUtil == null)
                        {
                            ErrorMessage.Show(SetupWindow.Instance, "Outlook is not installed on this machine.");
                            outlookButton.IsChecked = false;
                            return;
                        }
                        Dictionary<Redemption.RDOFolder, string> FolderCollection = outlookUtil.FolderCollection;
                        // Null and empty folder maps get the same message and leave the Outlook
                        // button unchecked.
                        if (FolderCollection == null || FolderCollection.Count==0)
                        {
                            ErrorMessage.Show(SetupWindow.Instance, "Either outlook is not installed or there are no address books in your outlook profile");
                            outlookButton.IsChecked = false;
                            return;
                        }
                      
                        // Only the map's values, the folder names, are kept; GetContacts passes
                        // the chosen name back to OutlookUtility.
                        foreach (string str in FolderCollection.Values)
                        {
                            ContactFolderCollection.Add(str);
                        }
                    }
                }
                if (folderComboBox != null)
                {
                    folderComboBox.ItemsSource = ContactFolderCollection;
                    // Selects the first folder, which on the 64-bit path is the only one.
                    folderComboBox.SelectedIndex = 0;
                }
                // Continue is enabled only when at least one folder name is available.
                if (ContactFolderCollection != null && ContactFolderCollection.Count > 0)
                {
                    OutlookAddressBook.Visibility = Visibility.Visible;  
                    if (continueButton != null)
                        continueButton.IsEnabled = true;
                    return;
                }
                else
                {
                    continueButton.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Copies each Outlook contact into a Contact for the grid. Outlook item collections are
        /// 1-based, hence i + 1. Email takes the first non-empty of addresses 1 to 3; phone takes
        /// the first non-empty of business, business 2, mobile, home and home 2; the address block
        /// is chosen by whichever full business, home or other address is non-empty first. Fields
        /// with no match stay unset.
        /// </summary>
        private ObservableCollection<Contact> GetContactList(Outlook.Items oContactItem)
        {
            ObservableCollection<Contact> contactCollection = new ObservableCollection<Contact>();
            for (int i = 0; i < oContactItem.Count; i++)
            {
                //Filling the data to the CustomObject and Collecting that CustomObject to List.
                //This Custom Object is used for bind in wpf Grid.
                Contact oContact = new Contact();

                // An item that is not a ContactItem makes this cast throw, which GetContacts
                // catches and shows as an error.
                Outlook.ContactItem contactItem = (Outlook.ContactItem)oContactItem[i + 1];

                oContact.Name = contactItem.FullName;
                oContact.FirstName = contactItem.FirstName;
                oContact.LastName = contactItem.LastName;
                oContact.CompanyName = contactItem.CompanyName;
                // Any one of the following email address would be non empty
                if (!String.IsNullOrEmpty(contactItem.Email1Address))
                {
                    oContact.Email = contactItem.Email1Address;
                }
                else if (!String.IsNullOrEmpty(contactItem.Email2Address))
                {
                    oContact.Email = contactItem.Email2Address;
                }
                else if (!String.IsNullOrEmpty(contactItem.Email3Address))
                {
                    oContact.Email = contactItem.Email3Address;
                }

                if (!String.IsNullOrEmpty(contactItem.BusinessTelephoneNumber))
                {
                    oContact.Phone = contactItem.BusinessTelephoneNumber;
                }
                else if (!String.IsNullOrEmpty(contactItem.Business2TelephoneNumber))
                {
                    oContact.Phone = contactItem.Business2TelephoneNumber;
                }
                else if (!String.IsNullOrEmpty(contactItem.MobileTelephoneNumber))
                {
                    oContact.Phone = contactItem.MobileTelephoneNumber;
                }
                else if (!String.IsNullOrEmpty(contactItem.HomeTelephoneNumber))
                {
                    oContact.Phone = contactItem.HomeTelephoneNumber;
                }
                else if (!String.IsNullOrEmpty(contactItem.Home2TelephoneNumber))
                {
                    oContact.Phone = contactItem.Home2TelephoneNumber;
                }

                // The full address string only selects which block to copy; its street, city,
                // state and postal code parts are copied separately.
                if (!String.IsNullOrEmpty(contactItem.BusinessAddress))
                {
                    oContact.Street = contactItem.BusinessAddressStreet;
                    oContact.City = contactItem.BusinessAddressCity;
                    oContact.State = contactItem.BusinessAddressState;
                    oContact.Zip = contactItem.BusinessAddressPostalCode;
                }
                else if (!String.IsNullOrEmpty(contactItem.HomeAddress))
                {
                    oContact.Street = contactItem.HomeAddressStreet;
                    oContact.City = contactItem.HomeAddressCity;
                    oContact.State = contactItem.HomeAddressState;
                    oContact.Zip = contactItem.HomeAddressPostalCode;
                }
                else if (!String.IsNullOrEmpty(contactItem.OtherAddress))
                {
                    oContact.Street = contactItem.OtherAddressStreet;
                    oContact.City = contactItem.OtherAddressCity;
                    oContact.State = contactItem.OtherAddressState;
                    oContact.Zip = contactItem.OtherAddressPostalCode;
                }

                contactCollection.Add(oContact);
                contactItem = null;
            }

            return contactCollection;
        }

        /// <summary>
        /// Tests the buttons in the order Excel, Gmail, Yahoo, Outlook and acts only on the first
        /// that is checked; with none checked it returns true and changes nothing. A false result
        /// means the chosen import did not finish.
        /// </summary>
        public bool GetContacts()
        {
            if (excelButton.IsChecked == true)
            {
                m_proxyToQB.TrackFormObjEvent(TrackingCode.ImportContactsFromExcelOrManual);
                // Excel or manual entry starts from an empty contact list for the user to fill.
                SetUpTasksWPFViewModel.Instance.Contacts = new ObservableCollection<Contact>();
                return true;
            }
            if (gmailButton.IsChecked == true)
            {
                m_proxyToQB.TrackFormObjEvent(TrackingCode.ImportContactsFromGmail);
                return importFromGmail();
            }
            if (yahooButton.IsChecked == true)
            {
                m_proxyToQB.TrackFormObjEvent(TrackingCode.ImportContactsFromYahoo);
                return importFromYahoo();
            }
            if (outlookButton.IsChecked == true)
            {
                m_proxyToQB.TrackFormObjEvent(TrackingCode.ImportContactsFromOutlook);
                // The selected folder name chosen in the combo box filled by outlookExcel_Checked.
                string value = folderComboBox.SelectedValue.ToString();
                if (!string.IsNullOrEmpty(value))
                {
                    ObservableCollection<Contact> contacts = null;
                    // The bitness test is repeated here, so the path taken matches the one that
                    // built the folder list.
                    if (Is64bitOutlook())
                    {
                        try
                        {
                            var app = new Outlook.Application();
                            Outlook.MAPIFolder folder = app.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
                            Outlook.Items items = null;
                            
                            // In some of the newer versions of Outlook (2010 and 2013), the displayed folder name is in the form of
                            // {email address} - {mailbox name} - {folder name}. The bracketed items are both based on Outlook
                            // presentation settings and, in the case of the {folder name}, can be overriden by the user. This means
                            // that not only can the user change the folder's name in Outlook, they can change how the name is
                            // displayed.
                            //
                            // In this case, Outlook DCOM sees the name that Outlook itself sees. For this reason, a simple Folder.Name
                            // check will resolve to the folder's used/displayed name. If this changes (meaning that the folder
                            // exposed in the COM has a different name or the COM allows both forms), then this will need to be
                            // adapted.
                            if (string.Compare(folder.Name, value) == 0)
                            {
                                items = folder.Items;
                            }

                            if (items == null)
                            {
                                return false;
                            }

                            contacts = GetContactList(items);
                        }
                        catch (Exception ex)
                        {
                            ErrorMessage.Show(SetupWindow.Instance, ex.Message);
                            outlookButton.IsChecked = false;
                            return false;
                        }
                    }
                    else
                    {
                        // On this path the folder is looked up by the name the user selected.
                        OutlookUtility outlookUtil = OutlookUtility.GetInstance();
                        if (outlookUtil == null)
                        {
                            ErrorMessage.Show(SetupWindow.Instance, "Outlook is not installed on this machine");
                            outlookButton.IsChecked = false;
                            return false;
                        }
                        contacts = outlookUtil.GetContactItems(value);
                    }
                    // Replaces the view model's contacts only after the chosen path has produced a
                    // list.
                    SetUpTasksWPFViewModel.Instance.Contacts = contacts;
                }
                // An empty folder name still returns true, leaving the existing Contacts
                // untouched.
                return true;
            }

            return true;
        }

        /// <summary>
        /// Leaving Outlook hides the folder picker and disables continue until another source's
        /// Checked handler enables it again.
        /// </summary>
        private void outlookButton_Unchecked(object sender, RoutedEventArgs e)
        {
            OutlookAddressBook.Visibility = Visibility.Hidden;
            continueButton.IsEnabled = false;
        }
        /// <summary>
        /// Only hides the Excel help text; the continue button keeps its state.
        /// </summary>
        private void excelButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.excelHelpText.Visibility = Visibility.Hidden;
        }

        #endregion
    }
}
