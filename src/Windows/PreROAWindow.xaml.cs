/*
 * Code-behind for the window that asks, before sign-in, whether the admin or someone else is
 * opening the company file. The parameterised constructor copies its flags into static Helper
 * state, which Window_Loaded and the handlers read later; when the prompt is turned off,
 * Window_Loaded goes straight to the modal RemindMeLoginWindow. The admin path validates the
 * entered ID, passes a changed ID to ProxyToQB, records the remaining skip days and opens
 * RemindMeLoginWindow. The someone-else path stores a reminder date, records the skip and shows a
 * notice. bUserClosedManually tells programmatic closes from user closes, and only user closes get
 * the confirmation in Window_Closing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ManagedCommon.Utils.Tracing;
using SetUp.Utils;

namespace SetUp.Windows
{
    using static ManagedCommon.Utils.Tracing.TraceMessage;
    using static SetUp.Utils.Helper;
    using static SetUp.Utils.realmManagmentUtils;

    /// <summary>
    /// Interaction logic for PreROAWindow.xaml
    /// </summary>
    public partial class PreROAWindow : Window
    {
        /// <summary>
        /// Prefix for every log line; the constructor switches it to the add-user value in the
        /// OIIADDUSER flow.
        /// </summary>
        private string CURRENT_TRACKING_WINDOW = "ESI::FileOpen";
        private string MessageBoxTitle = "Intuit account";

        /// <summary>
        /// GWL_STYLE is the GetWindowLong index of the window style; clearing WS_SYSMENU from that
        /// style removes the title-bar system menu and its close button.
        /// </summary>
        private const int GWL_STYLE = -16; //hex constant for style changing
        private const int WS_SYSMENU = 0x80000; //window menu's hex constant

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Used by LogMessage and the help link; both constructors create it before any handler can
        /// run.
        /// </summary>
        private SetUp.Utils.ProxyToQB m_ProxyToQB = null;

        /// <summary>
        /// This boolean is used to track whether user closed the remindmewindow manually or later
        /// by clicking REMINDMELATER
        /// </summary>
        private bool bUserClosedManually = true;

        /// <summary>
        /// Watermark texts: the Continue check, the focus handler and the key handler all treat a
        /// box holding either of them as empty.
        /// </summary>
        private string AdminDefText = " Enter admin’s email or user ID";

        private string AdminDefTextAddUser = " Enter admin’s email or admin’s user ID";

        /// <summary>
        /// Set to true once Continue is pressed with the someone-else option selected.
        /// </summary>
        public bool IsPreROANonAdminSkip;

        /// <summary>
        /// Leaves every Helper flag as it already was, unlike the parameterised constructor.
        /// </summary>
        public PreROAWindow()
        {
            InitializeComponent();
            m_ProxyToQB = new SetUp.Utils.ProxyToQB();
        }

        /// <summary>
        /// The flags go into static Helper fields, so they persist after this window closes and
        /// also feed realmManagmentUtils, e.g. SourceWorkflow in getTotalAdminSkipDays.
        /// </summary>
        public PreROAWindow(bool ShowPreROA, bool ShowRemindMe, bool CanWindowClose, bool issomeoneElse, string SourceFlow = "", string noOfDaysUserHasSkipped = "-1")
        {
            InitializeComponent();
            m_ProxyToQB = new SetUp.Utils.ProxyToQB();

            // The skipped-days text below is read with TryParse, so non-numeric text leaves 0 and
            // keeps the remind option, while the default "-1" hides it.
            SetUp.Utils.Helper.ShowPreROAScreen = ShowPreROA;
            SetUp.Utils.Helper.ShowRemindMeOption = ShowRemindMe;
            SetUp.Utils.Helper.CanWindowClose = CanWindowClose;
            SetUp.Utils.Helper.IsEnableSomeOneElse = issomeoneElse;
            SetUp.Utils.Helper.SourceWorkflow = SourceFlow;

            //SKIPDAYS:number of days the user has skipped
            Int32.TryParse(noOfDaysUserHasSkipped, out SetUp.Utils.Helper.noOfDaysUserHasSkipped);

            //set show remind me to false when number of skip days equal to -1 i.e to hide remind me later button on the form
            if (SetUp.Utils.Helper.noOfDaysUserHasSkipped == -1)
                SetUp.Utils.Helper.ShowRemindMeOption = false;

            // Only these two flow names record a "shown" fact; any other SourceFlow, including the
            // empty default, keeps the file-open tracking name and records nothing.
            if (SourceFlow == "OIIADDUSER")
            {
                CURRENT_TRACKING_WINDOW = @"ESI::AddUser";
                ProxyToQB.UpdateFactsForTracking(ProxyToQB.OIIFactsFields.OII_FACTS_PRE_ADDUSER_PREROA_SHOWN, "");
            }
            else if (SourceFlow == "OIIFILEOPEN")
                ProxyToQB.UpdateFactsForTracking(ProxyToQB.OIIFactsFields.OII_FACTS_PRE_FILEOPEN_PREROA_SHOWN, "");
        }

        /// <summary>
        /// If neither radio button is checked, nothing happens, because both branches test
        /// IsChecked against true.
        /// </summary>
        private void btnContinue_click(object sender, RoutedEventArgs e)
        {
            string emailId = "";
            emailId = tAdminMail.Text;

            if (rbAdmin.IsChecked == true)
            {
                string err;

                // Empty text, or text containing either watermark (compared lower-cased and
                // trimmed), counts as no entry: the user is warned, focus returns to the box and
                // the watermark styling is applied again.
                if (string.IsNullOrEmpty(emailId) ||
                    emailId.ToLower().Trim().Contains(AdminDefText.ToLower().Trim()) ||
                    emailId.ToLower().Trim().Contains(AdminDefTextAddUser.ToLower().Trim()))
                {
                    err = "Enter the admin's email or admin's user ID to proceed.\n\nNote that this email will be used for all subsequent logins\nto Intuit connected services like Payments, Payroll and\nTsheets.";

                    ManagedCommon.Model.CustomMessageBox.ShowOK(Window.GetWindow(this), err,
                        MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation, 14, true);
                    tAdminMail.Focus();
                    Keyboard.Focus(tAdminMail);
                    TextBoxWatermark();
                    return;
                }

                // Only raises Helper.IsLimitedSkipEnabledforAdmin; when the setting is off, the
                // flag keeps whatever value it already had.
                if (SetUp.Utils.realmManagmentUtils.isLimitedSkipEnabledforAdmin())
                    SetUp.Utils.Helper.IsLimitedSkipEnabledforAdmin = true;

                // The stored admin ID is replaced only when the typed text differs exactly,
                // including case and surrounding spaces.
                if (tAdminMail.Text != SetUp.Utils.ProxyToQB.GetTheAdminEmailID())
                {
                    SetUp.Utils.realmManagmentUtils.LogMessage(CURRENT_TRACKING_WINDOW + ":PreROA-User entered emailID/User ID varies from comapny Admin emailID");
                    ProxyToQB.SetOwnersEmailIDFromPrefs(tAdminMail.Text);
                }

                ProxyToQB.UpdateFactsForTracking(ProxyToQB.OIIFactsFields.OII_FACTS_CF_FOR_MYSELF, "");

                // Remaining days are the Helper total minus the days already skipped, e.g. 28 - 10
                // = 18; Int32.Parse throws if that total is not numeric.
                int remainingSkipdays = Int32.Parse(SetUp.Utils.Helper.GetTotalSkipDays()) - SetUp.Utils.Helper.noOfDaysUserHasSkipped;
                ProxyToQB.UpdateFactsForTracking(ProxyToQB.OIIFactsFields.OII_FACTS_OII_REMAININGSKIP_DAYS, remainingSkipdays.ToString());

                LogMessage(CURRENT_TRACKING_WINDOW + ":PreROA-User is Admin and Procedding to OII from PreROA");
                this.Hide();

                // ShowTheWindow runs before ShowDialog, and this handler blocks in ShowDialog
                // until the sign-in window closes.
                RemindMeLoginWindow wizard = new RemindMeLoginWindow(SetUp.Utils.Helper.SourceWorkflow, this);
                wizard.ShowTheWindow();
                wizard.ShowDialog();
                // The sign-in dialog has closed: the hidden prompt closes too, a programmatic close.
                bUserClosedManually = false;
                this.Close();
            }
            else if (rbNonAdmin.IsChecked == true)
            {
                IsPreROANonAdminSkip = true;
                // The reminder is scheduled and announced unless this is the add-user flow with
                // the remind option hidden; in that case the window simply closes. Either way the
                // choice is logged and the close skips the confirmation.
                if (!(SetUp.Utils.Helper.SourceWorkflow == "OIIADDUSER" && !SetUp.Utils.Helper.ShowRemindMeOption))
                {
                    // The reminder date is today plus the configured someone-else days, 7 by
                    // default; a zero or negative setting yields an empty reminder date.
                    int frequencyNonAdminRemindDays = SetUp.Utils.realmManagmentUtils.getsomeOneElseLimitedDays();
                    string remindmeDate = SetUp.Utils.realmManagmentUtils.getRemindMeDate(frequencyNonAdminRemindDays.ToString());
                    string skipClickedDate = DateTime.Today.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    RemindMeLoginWindow.SetTheReminderDate(remindmeDate, skipClickedDate);

                    //directly update the backoffice count on skipping the login instead of updating it on closing of form
                    realmManagmentUtils.updatesomeOneElseSkipCount();

                    ProxyToQB.UpdateFactsForTracking(ProxyToQB.OIIFactsFields.OII_FACTS_CF_FOR_SOMEONEELSE, "");
                    // The skipped fact carries the native someone-else count read after
                    // updatesomeOneElseSkipCount has run; a failed read reports 0.
                    ProxyToQB.UpdateFactsForTracking(ProxyToQB.OIIFactsFields.OII_FACTS_OII_SKIPPED, realmManagmentUtils.getSomeOneElseSkipCount().ToString());

                    string messageforsomeoneelse = SetUp.Utils.realmManagmentUtils.returnDisplayMessageforSomeoneElse(frequencyNonAdminRemindDays);

                    ManagedCommon.Model.CustomMessageBox.ShowOKMsg(this, messageforsomeoneelse, "Sign in reminder",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation, 14, frequencyNonAdminRemindDays.ToString(), "0");
                }
                // Marks the close as programmatic so Window_Closing lets it through without
                // asking.
                bUserClosedManually = false;
                LogMessage(CURRENT_TRACKING_WINDOW + ":PreROA-User is SomeOneElse and Procedding to workflow without realm");
                this.Close();
            }
        }

        /// <summary>
        /// Only fills an empty box, but always applies the grey italic styling, even when the box
        /// already holds an address. The add-user flow gets AdminDefText and every other flow gets
        /// AdminDefTextAddUser.
        /// </summary>
        private void TextBoxWatermark()
        {
            if (tAdminMail.Text.Length < 1)
            {
                if (SetUp.Utils.Helper.SourceWorkflow == "OIIADDUSER")
                {
                    tAdminMail.Text = AdminDefText;
                }
                else
                {
                    tAdminMail.Text = AdminDefTextAddUser;
                }
            }
            tAdminMail.Foreground = Brushes.LightGray;
            tAdminMail.FontStyle = FontStyles.Italic;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!SetUp.Utils.Helper.CanWindowClose)
            {
                // The handle exists once Loaded fires, so the style change can be applied here.
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
            }

            // Prefills the stored admin ID; an empty result lets TextBoxWatermark put the
            // placeholder in.
            tAdminMail.Text = SetUp.Utils.ProxyToQB.GetTheAdminEmailID();

            TextBoxWatermark();
            // With the prompt turned off the window is hidden, not closed, so it stays alive as the
            // owner of the modal sign-in dialog; once that dialog returns the window closes and
            // loading stops.
            if (!SetUp.Utils.Helper.ShowPreROAScreen)
            {
                this.Hide();
                RemindMeLoginWindow wizard = new RemindMeLoginWindow(SetUp.Utils.Helper.SourceWorkflow, this);
                wizard.ShowTheWindow();
                wizard.ShowDialog();
                bUserClosedManually = false;
                this.Close();
                return;
            }

            // Hidden, not collapsed, so the option keeps its space in the layout.
            if (!SetUp.Utils.Helper.IsEnableSomeOneElse)
            {
                rbNonAdmin.Visibility = Visibility.Hidden;
            }

            // The add-user flow shows the cancel link, changes the header texts and moves the
            // header and help icon to the left with fixed margins.
            if (SetUp.Utils.Helper.SourceWorkflow == "OIIADDUSER")
            {
                lCancel.Visibility = Visibility.Visible;
                lHeader.Content = "Successfully logged in as QuickBooks Administrator";
                lHeader.Margin = new Thickness(83, 0, 0, 0);
                lHeader.HorizontalAlignment = HorizontalAlignment.Left;
                ImageHelp.HorizontalAlignment = HorizontalAlignment.Left;
                ImageHelp.Margin = new Thickness(53, -2, 0, 0);
                tHeaderInfo.Text = "You need an Intuit account to assign\n user roles and permissions.";
            }

            LogMessage(CURRENT_TRACKING_WINDOW + " :PreROA window loaded");
        }

        /// <summary>
        /// Selecting either option enables Continue and switches the emphasis of the admin section.
        /// </summary>
        private void rbNonAdmin_Click(object sender, RoutedEventArgs e)
        {
            EnableAdminControls(false);
        }

        private void rbAdmin_Click(object sender, RoutedEventArgs e)
        {
            EnableAdminControls(true);
        }

        /// <summary>
        /// In admin mode, a real address gets black normal text and the method returns early; a
        /// watermark keeps its earlier grey italic look. Non-admin mode disables and greys the box
        /// without clearing its text.
        /// </summary>
        private void EnableAdminControls(bool IsAdmin)
        {
            btnContinue.IsEnabled = true;

            if (IsAdmin)
            {
                AdminInfo1.FontFamily = new System.Windows.Media.FontFamily("AvenirNextforINTUIT-Demi");
                AdminInfo2.FontFamily = new System.Windows.Media.FontFamily("AvenirNextforINTUIT-Demi");
                AdminInfo1.FontWeight = FontWeights.DemiBold;
                AdminInfo2.FontWeight = FontWeights.DemiBold;

                imgAdminTickLight1.Visibility = Visibility.Hidden;
                imgAdminTickSel1.Visibility = Visibility.Visible;
                imgAdminTickLight2.Visibility = Visibility.Hidden;
                imgAdminTickSel2.Visibility = Visibility.Visible;

                tAdminMail.IsEnabled = true;

                if (!(tAdminMail.Text == AdminDefText) && !(tAdminMail.Text == AdminDefTextAddUser))
                {
                    tAdminMail.Foreground = Brushes.Black;
                    tAdminMail.FontStyle = FontStyles.Normal;
                    return;
                }
            }
            else
            {
                AdminInfo1.FontFamily = new System.Windows.Media.FontFamily("AvenirNextforINTUIT-Regular");
                AdminInfo2.FontFamily = new System.Windows.Media.FontFamily("AvenirNextforINTUIT-Regular");
                AdminInfo1.FontWeight = FontWeights.Regular;
                AdminInfo2.FontWeight = FontWeights.Regular;
                imgAdminTickLight2.Visibility = Visibility.Visible;
                imgAdminTickSel2.Visibility = Visibility.Hidden;

                imgAdminTickLight1.Visibility = Visibility.Visible;
                imgAdminTickSel1.Visibility = Visibility.Hidden;
                tAdminMail.IsEnabled = false;
                tAdminMail.Foreground = Brushes.LightGray;
                tAdminMail.FontStyle = FontStyles.Italic;
            }
        }

        /// <summary>
        /// Looks up the command ID for HAP_WHYDOINEEDTHIS and has the proxy execute it; failures
        /// are only traced, never shown.
        /// </summary>
        private void WhyDoIneedThis_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                LogMessage(CURRENT_TRACKING_WINDOW + ":PreROA-User clicked WHYDOINEEDTHIS");

                string qbQBHApID = SetUp.Utils.ESIUtility.GetQBHAPId(@"HAP_WHYDOINEEDTHIS");
                m_ProxyToQB.ExecQBCommand(qbQBHApID);
            }
            catch (Exception ex)
            {
                TraceMessage.Error(CURRENT_TRACKING_WINDOW + @"PreROAWindow::WhyDoIneedThis_MouseDown changed has thrown error" + ex.ToString());
            }
        }

        /// <summary>
        /// Return or Space act like a click by calling the mouse handler with null arguments, which
        /// that handler does not read.
        /// </summary>
        private void WhyDoIneedThis_KeyDown(object sender, KeyEventArgs e)
        {
            if (e != null)
            {
                if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Space)
                {
                    WhyDoIneedThis_MouseDown(sender, null);
                }
            }
        }

        /// <summary>
        /// A No answer logs the cancel and closes the window as a programmatic close; any other
        /// answer leaves it open. The watermark is applied again in both cases, after Close on the
        /// No path.
        /// </summary>
        private void lCancel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ManagedCommon.Model.CustomMessageBox.ShowYesNo("To continue assinging user roles and permissions,\nyou'll need to sign in to your Intuit account here.",
                MessageBoxTitle, "Continue to Sign in", "Cancel",
                MessageBoxImage.Exclamation, 14) == MessageBoxResult.No)
            {
                LogMessage(CURRENT_TRACKING_WINDOW + " :PreROA-User clicked cancel in PreROA AddUser ");

                bUserClosedManually = false;
                this.Close();
            }
            TextBoxWatermark();
        }

        /// <summary>
        /// Runs for every close. Programmatic closes set bUserClosedManually to false first and
        /// pass straight through. On a user close, Yes cancels the close and keeps the window; any
        /// other answer lets it close and is logged.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (bUserClosedManually)
            {
                if (ManagedCommon.Model.CustomMessageBox.ShowYesNo("To continue assinging user roles and permissions,\nyou'll need to sign in to your Intuit account here.",
                    MessageBoxTitle, "Continue to Sign in", "Cancel",
                    MessageBoxImage.Exclamation, 14) == MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                }
                else
                    LogMessage(CURRENT_TRACKING_WINDOW + " :PreROA-User closed the form");
            }
        }

        /// <summary>
        /// This instance method hides the static realmManagmentUtils.LogMessage brought in by using
        /// static, so unqualified calls in this window go through this window's own proxy.
        /// </summary>
        private void LogMessage(string message)
        {
            m_ProxyToQB.TrackLoginSync(message);
            ManagedCommon.Utils.Tracing.TraceMessage.Info(message);
        }

        private void tAdminMail_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void tAdminMail_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The box is only cleared on focus when there is no stored admin email and it holds
            // the watermark, so a prefilled or typed address is kept.
            if (string.IsNullOrEmpty(SetUp.Utils.ProxyToQB.GetTheAdminEmailID()) && (tAdminMail.Text == AdminDefText || tAdminMail.Text == AdminDefTextAddUser))
            {
                tAdminMail.Foreground = Brushes.Black;
                tAdminMail.FontStyle = FontStyles.Normal;
                tAdminMail.Text = "";
            }
        }

        /// <summary>
        /// Clears the box on the first key while a watermark still shows, detected by the prefix
        /// both placeholders share or by grey text. A prefilled address still shown in grey is
        /// therefore also cleared.
        /// </summary>
        private void tAdminMail_KeyDown(object sender, KeyEventArgs e)
        {
            if (tAdminMail.Text.Contains("Enter admin’s email or") ||
                tAdminMail.Foreground == Brushes.LightGray)
            {
                tAdminMail.Foreground = Brushes.Black;
                tAdminMail.FontStyle = FontStyles.Normal;
                tAdminMail.Text = "";
            }
        }
    }
}
