using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FormsQB = System.Windows.Forms;
using Button = System.Windows.Controls.Button;
using SetUp.Utils;

//-------------------------------------------------UK Region------------------------------------------------

namespace SetUp.Windows {
    /// <summary>
    /// Interaction logic for CompanyType_UK.xaml
    /// </summary>
    public partial class CompanyType_UK : Window
    {
    /// <summary>
    /// Input and output of the dialog: DataShow writes it and Loaded reads it, so a caller sets it
    /// before Show. Cancel and Escape leave it unchanged.
    /// </summary>
    public string strCompanyType;
    //BUG 446618 - Start
    private ProxyToQB m_ProxyQB; //BUG 446618 - End
    bool isAccessibilityOn;
    //Bug - 1382416 - Begin
    public CompanyType_UK()
        {
            InitializeComponent();
            m_ProxyQB = new ProxyToQB();
            //Modified - Bug - 1662233 - Begin - Accessibility keyboard shortcuts issue
            ManagedCommon.Utils.ProxyToQb proxytoqbAccessibility = new ManagedCommon.Utils.ProxyToQb();
            // Read once here. Toggling the flag affects only dialogs built after the change.
            isAccessibilityOn = proxytoqbAccessibility.ReadConfigFlag("ACCESSIBILITY", "QBACCESSIBILITY");
            // Needs InitializeComponent first, since the automation names are built from XAML
            // content.
            GetCompanyTypeInfo();
            this.Loaded += new RoutedEventHandler(CompanyType_Loaded);

            // SYDNEY RELEASE - BEGIN
            // Bug 502651 - Setting focus on the Main popup header
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);            
            // Deferred to Input priority so focus lands on the header after layout rather than on
            // an option or OK.
            popupHeader.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Threading.ThreadStart(delegate { popupHeader.Focus(); }));
            // SYDNEY RELEASE - END
        }

        // SYDNEY RELEASE - BEGIN
        // Restricting the default Enter key press action for OK button and setting focus for the popup window on popup header
        // Even after pressing Enter key, focus is set to OK button and pressing Enter will close the popup window. 
        // It can start creating a company but the required details are not filled.

        // Bug 502651 - ESC key press action - Close the popup window
        private void HandleEsc(object sender, KeyEventArgs e) {
            // Window-level preview, so Escape closes the dialog from any focused control and keeps
            // the earlier strCompanyType.
            if (e.Key == System.Windows.Input.Key.Escape) { 
                Close(); 
            }
        }
        // SYDNEY RELEASE - END

        // SYDNEY RELEASE - END

        public void GetCompanyTypeInfo()
        {
            // Must equal the case labels in GetCompanyType and the values in DataShow, including
            // "Company - Limited liability or unlimited".
            rdbSoleTrader.Content = "Sole Trader";
            rdbPartnership.Content = "Partnership";
            rdbCompany.Content = "Company - Limited liability or unlimited";
            rdbNonProfit.Content = "Non-Profit";
            rdbOther.Content = "Other/None";
            try
            {
                // Each name joins option text and its description with a comma. A null piece
                // throws, and the empty catch leaves the rest unset so the dialog still opens.
                AutomationProperties.SetName(popupHeader, popupheaderText1o2.Text + ", " + lblSubTitleSelCoType1o2.Text + " " + lblSubTitleSelCoType2o2.Text);
                AutomationProperties.SetName(rdbSoleTrader, rdbSoleTrader.Content.ToString() + "," + lblST.Content.ToString());
                AutomationProperties.SetName(rdbPartnership, rdbPartnership.Content.ToString() + "," + lblPartner.Content.ToString());
                AutomationProperties.SetName(rdbCompany, rdbCompany.Content.ToString() + "," + lblLL.Content.ToString());
                AutomationProperties.SetName(rdbNonProfit, rdbNonProfit.Content.ToString() + "," + lblNP.Content.ToString());
                AutomationProperties.SetName(rdbOther, rdbOther.Content.ToString());
            }
            catch
            {
            }
        }

        private void CompanyType_Loaded(object sender, RoutedEventArgs e) {
            // Restoring here lets the caller assign strCompanyType after construction.
            GetCompanyType(this.strCompanyType);
            // SYDNEY RELEASE - BEGIN
            // Bug 502651 - Setting focus on the Main popup header
            popupHeader.Focus();           
            // SYDNEY RELEASE - END
        }

        //Bug - 1382416 - End

        private void GetCompanyType(string strCompany)
        {
            // Null passes this check too. The switch then matches nothing, as with an unknown
            // string, and no option is checked.
            if (strCompany != "")
            {
                switch (strCompany)
                {
                    case "Sole Trader":
                        {
                            rdbSoleTrader.IsChecked = true;
                            break;
                        }
                    case "Partnership":
                        {
                            rdbPartnership.IsChecked = true;
                            break;
                        }
                    case "Company - Limited liability or unlimited":
                        {
                            rdbCompany.IsChecked = true;
                            break;
                        }

                    case "Non-Profit":
                        {
                            rdbNonProfit.IsChecked = true;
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
            // First checked button wins. There is no Charity option in this variant.
            if ((bool)rdbSoleTrader.IsChecked)
            {
                this.strCompanyType = "Sole Trader";
            }
            else if ((bool)rdbPartnership.IsChecked)
            {
                this.strCompanyType = "Partnership";
            }
            else if ((bool)rdbCompany.IsChecked)
            {
                this.strCompanyType = "Company - Limited liability or unlimited";
            }
            else if ((bool)rdbNonProfit.IsChecked)
            {
                this.strCompanyType = "Non-Profit";
            }
            else if ((bool)rdbOther.IsChecked)
            {
                this.strCompanyType = "Other/None";
            }
            else
            {
                // The dialog stays open and strCompanyType keeps its old value.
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
            // Without accessibility, the arrow keys move and check options as WPF does by default.
            if (!isAccessibilityOn)
            {
                return;
            }
            // With accessibility on, Up and Down are consumed so that moving around does not
            // change the chosen type.
            if ((e.Key == Key.Up) || (e.Key == Key.Down))
            {
                e.Handled = true;
            }
        }
    }
}
