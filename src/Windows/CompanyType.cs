/*
 * Lets the user pick a business entity type, with the choice passed in and out through the public
 * string strCompanyType. The constructor fills the radio-button labels and their screen-reader
 * names, reads an accessibility flag and queues focus to the title. On Loaded, the incoming string
 * preselects the matching button. The confirm handler copies the checked button's label into
 * strCompanyType and closes; cancel or Escape closes without changing it. An LLC heading button
 * enables and gates two sub-options for single- and multi-member LLCs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using SetUp.Utils;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Threading;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for CompanyType.xaml
    /// </summary>
    public partial class CompanyType : Window
    {
        /// <summary>
        /// The caller sets this before showing the window and reads it after it closes. It keeps
        /// its prior value if the window closes without a confirmed choice.
        /// </summary>
        public string strCompanyType;

        ProxyToQB m_ProxyQB;
        private bool isAccessibilityOn;

        public CompanyType()
        {
            InitializeComponent();
            m_ProxyQB = new ProxyToQB();
            ManagedCommon.Utils.ProxyToQb proxyToQb = new ManagedCommon.Utils.ProxyToQb();
            // Read once here; rdb_PreviewKeyDown uses it to decide whether to swallow arrow keys.
            isAccessibilityOn = proxyToQb.ReadConfigFlag("ACCESSIBILITY", "QBACCESSIBILITY");
            this.GetCompanyTypeInfo();
            this.Loaded += new System.Windows.RoutedEventHandler(this.CompanyType_Loaded);
            this.PreviewKeyDown += HandleEsc;

            // Focus is posted to the dispatcher at Input priority instead of being set in the
            // constructor, so it runs after construction has finished.
            title.Dispatcher.BeginInvoke(
               System.Windows.Threading.DispatcherPriority.Input,
               new System.Threading.ThreadStart(delegate
               {
                   title.Focus();
               }));
        }
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape is caught in the preview phase at window level, so it closes from any
                // focused control without storing a choice.
                Close();
            }
        }
        public void GetCompanyTypeInfo()
        {
            rdbSoleProp.Content = "Sole Proprietorship";
            rdbPartnllb.Content = "Partnership or LLP";
            rdbllc.Content = "Single-Member LLC (Form-1040)";
            rdbllc2.Content = "Multi-Member LLC (Form-1065)";
            rdbCorp.Content = "Corporation";
            rdbScorp.Content = "S Corporation";
            rdbNonProfit.Content = "Non-Profit";
            rdbOther.Content = "Other / None";
            rdbllcHead.Content = "LLC";
            try
            {
                // Each name joins a button's text with the label beside it, so screen readers
                // announce the description too. If any Content is null, a ToString call throws,
                // the remaining names are skipped and the catch hides the error.
                AutomationProperties.SetName(title, titleText1o2.Text + ", " + lblSubTitleSelCoType1o2.Text + " " + lblSubTitleSelCoType2o2.Text);
                AutomationProperties.SetName(rdbSoleProp, rdbSoleProp.Content + "," + lblSP.Content);
                AutomationProperties.SetName(rdbPartnllb, rdbPartnllb.Content + "," + lblParnter.Content);
                AutomationProperties.SetName(rdbllc, rdbllc.Content.ToString());
                AutomationProperties.SetName(rdbllc2, rdbllc2.Content.ToString());
                AutomationProperties.SetName(rdbCorp, rdbCorp.Content.ToString() + lblCorp1.Content + "," + lblCorp.Content);
                AutomationProperties.SetName(rdbScorp, rdbScorp.Content + "," + lblSCorp.Content);
                AutomationProperties.SetName(rdbNonProfit, rdbNonProfit.Content + "," + lblNP.Content);
                AutomationProperties.SetName(rdbOther, rdbOther.Content.ToString());
                AutomationProperties.SetName(rdbllcHead, rdbllcHead.Content + "," + lblLLC.Content);
            }
            catch { }
        }

        private void CompanyType_Loaded(object sender, RoutedEventArgs e)
        {
            GetCompanyType(strCompanyType);
        }

        private void GetCompanyType(string strCompany)
        {
            // The cases match the labels set in GetCompanyTypeInfo, and DataShow stores those
            // labels, so a value returned earlier preselects the same button.
            switch (strCompany)
            {
                case "Sole Proprietorship":
                    rdbSoleProp.IsChecked = true;
                    break;
                case "Partnership or LLP":
                    rdbPartnllb.IsChecked = true;
                    break;
                case "LLC":
                    rdbllc.IsChecked = true;
                    break;
                // Setting IsChecked in code does not raise Click, so this case does what rdb_Click
                // would do: it checks the heading and enables both sub-options.
                case "Single-Member LLC (Form-1040)":
                    rdbllcHead.IsChecked = true;
                    rdbllc.IsChecked = true;
                    rdbllcHead.IsEnabled = true;
                    rdbllc.IsEnabled = true;
                    rdbllc2.IsEnabled = true;
                    break;
                case "Multi-Member LLC (Form-1065)":
                    rdbllcHead.IsChecked = true;
                    rdbllcHead.IsEnabled = true;
                    rdbllc2.IsChecked = true;
                    rdbllc2.IsEnabled = true;
                    rdbllc.IsEnabled = true;
                    break;
                case "Corporation":
                    rdbCorp.IsChecked = true;
                    break;
                case "S Corporation":
                    rdbScorp.IsChecked = true;
                    break;
                case "Non-Profit":
                    rdbNonProfit.IsChecked = true;
                    break;
                case "Other / None":
                    rdbOther.IsChecked = true;
                    break;
                // A null or unknown value leaves every button unchecked.
                default:
                    break;
            }
        }

        private void CancelWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The branches are tried in order. An LLC sub-option counts only while the heading is
        /// checked; for example, rdbllc checked with the heading unchecked falls through to the
        /// later branches.
        /// </summary>
        private void DataShow(object sender, RoutedEventArgs e)
        {
            if (rdbSoleProp.IsChecked == true)
            {
                strCompanyType = Convert.ToString(rdbSoleProp.Content);
                Close();
            }
            else if (rdbPartnllb.IsChecked == true)
            {
                strCompanyType = Convert.ToString(rdbPartnllb.Content);
                Close();
            }
            else if (rdbllc.IsChecked == true && rdbllcHead.IsChecked == true)
            {
                strCompanyType = Convert.ToString(rdbllc.Content);
                Close();
            }
            else if (rdbllc2.IsChecked == true && rdbllcHead.IsChecked == true)
            {
                strCompanyType = Convert.ToString(rdbllc2.Content);
                Close();
            }
            else if (rdbCorp.IsChecked == true)
            {
                strCompanyType = Convert.ToString(rdbCorp.Content);
                Close();
            }
            else if (rdbScorp.IsChecked == true)
            {
                strCompanyType = Convert.ToString(rdbScorp.Content);
                Close();
            }
            else if (rdbPartnllb.IsChecked == true)
            {
                strCompanyType = Convert.ToString(rdbPartnllb.Content);
                Close();
            }
            else if (rdbNonProfit.IsChecked == true)
            {
                strCompanyType = Convert.ToString(rdbNonProfit.Content);
                Close();
            }
            else if (rdbOther.IsChecked == true)
            {
                strCompanyType = Convert.ToString(rdbOther.Content);
                Close();
            }
            else
            {
                // when none of the radio buttons are selected, an error message pops up
                MessageBox.Show("Please make a selection before continuing.");
            }
        }
        #region Help Link

        private void HandleQBPreferenceRequestNavigate(object sender, RoutedEventArgs e)
        {
            // The click is recorded first, then the page opens with the shell's default handler.
            // Handled stops the event from routing further.
            this.m_ProxyQB.TrackFormObjEvent(Constants.TrackingCode.QuickBooksSetupHelpLinkClick);
            Process.Start(new ProcessStartInfo(@"http://www.advisor-directory.example/Ref-InProd_2009_Pro-Prem-ES_Interview-LeftNav"));
            e.Handled = true;
        }
        #endregion

        private void rdb_Click(object sender, RoutedEventArgs e)
        {
            // Shared click handler: every click re-checks the heading state to keep the
            // sub-options in step with it.
            if (rdbllcHead.IsChecked == true)
            {
                rdbllc.IsEnabled = true;
                rdbllc2.IsEnabled = true;
                // Picking LLC defaults to single-member unless multi-member is already chosen, so
                // a choice between the sub-options is always present.
                if (rdbllc2.IsChecked != true)
                    rdbllc.IsChecked = true;

            }
            else
            {
                // When another type is picked, the sub-options are disabled and cleared, so a
                // stale LLC sub-type can't satisfy DataShow later.
                rdbllc.IsEnabled = false;
                rdbllc2.IsEnabled = false;
                rdbllc.IsChecked = false;
                rdbllc2.IsChecked = false;
            }
        }

        private void rdb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!isAccessibilityOn)
                return;

            // With accessibility on, Up and Down are marked handled, so they never reach the radio
            // buttons' own key handling.
            if (e.Key == Key.Up || e.Key == Key.Down)
                e.Handled = true;
        }
    }
}
