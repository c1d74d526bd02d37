using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FormsQB = System.Windows.Forms;
using Button = System.Windows.Controls.Button;
using SetUp.Utils;

//-------------------------------------------------CA Region------------------------------------------------

namespace SetUp.Windows {
    /// <summary>
    /// Interaction logic for CompanyType_CA.xaml
    /// </summary>
    public partial class CompanyType_CA : Window {
    /// <summary>
    /// Input and output of the dialog: DataShow writes it and Loaded reads it, so a caller sets it
    /// between construction and Show. Cancel and Escape leave it unchanged.
    /// </summary>
    public string strCompanyType;
    //BUG 446618 - Start
    private ProxyToQB m_ProxyQB; //BUG 446618 - End
    
    bool isAccessibilityOn;
        // SYDNEY RELEASE - BEGIN
        //Bug - 1382416 - Begin
        public CompanyType_CA()
        {
            InitializeComponent();
            m_ProxyQB = new ProxyToQB();
            //Modified - Bug - 1662233 - Begin - Accessibility keyboard shortcuts issue
            ManagedCommon.Utils.ProxyToQb proxytoqbAccessibility = new ManagedCommon.Utils.ProxyToQb();
            // Read once at construction, so a later change to the flag has no effect until the
            // dialog is built again.
            isAccessibilityOn = proxytoqbAccessibility.ReadConfigFlag("ACCESSIBILITY", "QBACCESSIBILITY");

            // Must run after InitializeComponent, because the automation names below are built
            // from the radio Content and label text set in the XAML.
            GetCompanyTypeInfo();
            this.Loaded += new RoutedEventHandler(CompanyType_Loaded);
            
            // SYDNEY RELEASE - BEGIN
            // Bug 502651 - Setting focus on the Main popup header
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);            
            // Queued at Input priority so the header takes focus after the window is laid out,
            // instead of the first radio button or OK taking it. Loaded sets the same focus again.
            popupHeader.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Threading.ThreadStart(delegate { popupHeader.Focus(); }));
            // SYDNEY RELEASE - END
        }

        // SYDNEY RELEASE - BEGIN
        // Restricting the default Enter key press action for OK button and setting focus for the popup window on popup header
        // Even after pressing Enter key, focus is set to OK button and pressing Enter will close the popup window. 
        // It can start creating a company but the required details are not filled.

        // Bug 502651 - ESC key press action - Close the popup window
        private void HandleEsc(object sender, KeyEventArgs e) {
            // On the window's PreviewKeyDown, so Escape closes the dialog whichever child has
            // focus, before that child sees the key. strCompanyType stays as it was.
            if (e.Key == System.Windows.Input.Key.Escape) { 
                Close(); 
            }
        }
        // SYDNEY RELEASE - END
        // SYDNEY RELEASE - END

        public void GetCompanyTypeInfo()
        {
                // These strings must match the case labels in GetCompanyType and the values
                // written in DataShow exactly. Otherwise an earlier choice is not restored.
                rdbSoleProp.Content = "Sole Proprietorship";
                rdbPartnership.Content = "Partnership";
                rdbCorporation.Content = "Corporation";
                rdbNonProfit.Content = "Non-Profit";
                rdbCharity.Content = "Charity";
                rdbOther.Content = "Other/None";
            try
            {
                // Each name is the option text plus its description label, for example
                // "Partnership,A business owned by two or more partners.". If any piece is null,
                // the empty catch stops the dialog from failing to open, but later names stay
                // unset.
                AutomationProperties.SetName(popupHeader, popupheaderText1o2.Text + ", " + lblSubTitleSelCoType1o2.Text + " " + lblSubTitleSelCoType2o2.Text);
                AutomationProperties.SetName(rdbSoleProp, rdbSoleProp.Content.ToString() + "," + lblSP.Content.ToString());
                AutomationProperties.SetName(rdbPartnership, rdbPartnership.Content.ToString() + "," + lblPartner.Content.ToString());
                AutomationProperties.SetName(rdbCorporation, rdbCorporation.Content.ToString() + "," + lblCorp.Content.ToString());
                AutomationProperties.SetName(rdbNonProfit, rdbNonProfit.Content.ToString() + "," + lblNP.Content.ToString());
                AutomationProperties.SetName(rdbCharity, rdbCharity.Content.ToString() + "," + lblCNP.Content.ToString());
                AutomationProperties.SetName(rdbOther, rdbOther.Content.ToString());
            }
            catch
            {
            }


        }

        private void CompanyType_Loaded(object sender, RoutedEventArgs e) {
            // Runs in Loaded, not the constructor, so a value the caller assigns after
            // construction is still restored.
            GetCompanyType(this.strCompanyType);
            // SYDNEY RELEASE - BEGIN
            // Bug 502651 - Setting focus on the Main popup header
            popupHeader.Focus();           
            // SYDNEY RELEASE - END
        }

        //Bug - 1382416 - End

        private void GetCompanyType(string strCompany)
        {
            // Null also gets past this check, and a switch on null or on an unknown string matches
            // no case, so no option is preselected.
            if (strCompany != "")
            {
                switch (strCompany)
                {

                    case "Sole Proprietorship":
                        {
                            rdbSoleProp.IsChecked = true;
                            break;
                        }
                    case "Partnership":
                        {
                            rdbPartnership.IsChecked = true;
                            break;
                        }
                    case "Corporation":
                        {
                            rdbCorporation.IsChecked = true;
                            break;
                        }

                    case "Non-Profit":
                        {
                            rdbNonProfit.IsChecked = true;
                            break;
                        }
                    case "Charity":
                        {
                            rdbCharity.IsChecked = true;
                            break;
                        }
                    case "Other/None":
                        {
                            rdbOther.IsChecked = true;
                            break;
                        }
                }
            }
        }

        private void CancelWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void DataShow(object sender, RoutedEventArgs e)
        {
            // Only the first checked button counts, and Other/None is tested last. The radio
            // buttons share one group, so at most one is checked.
            if ((bool)rdbSoleProp.IsChecked)
            {
                this.strCompanyType = "Sole Proprietorship";
            }
            else if ((bool)rdbPartnership.IsChecked)
            {
                this.strCompanyType = "Partnership";
            }
            else if ((bool)rdbCorporation.IsChecked)
            {
                this.strCompanyType = "Corporation";
            }
            else if ((bool)rdbNonProfit.IsChecked)
            {
                this.strCompanyType = "Non-Profit";
            }
            else if ((bool)rdbCharity.IsChecked)
            {
                this.strCompanyType = "Charity";
            }
            else if ((bool)rdbOther.IsChecked)
            {
                this.strCompanyType = "Other/None";
            }
            else
            {
                // Returning keeps the dialog open with strCompanyType unchanged, so OK never
                // closes without a choice.
                System.Windows.MessageBox.Show("Please make a selection before continuing.");
                return;
            }
            Close();
        }
        /// <summary>
        /// handle the keypress on the radiobuttons
        /// </summary>
        /// <param name="sender">as object</param>
        /// <param name="e">holds the keydown event object.</param>
        private void rdb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With accessibility off, Up and Down keep WPF's default behaviour of moving between
            // the radio buttons and checking each one.
            if (!isAccessibilityOn)
            {
                return;
            }
            // With accessibility on, the arrow keys are swallowed so that moving through options
            // never changes the selection. Tab and Space still work.
            if ((e.Key == Key.Up) || (e.Key == Key.Down))
            {
                e.Handled = true;
            }
        }
    }
}
