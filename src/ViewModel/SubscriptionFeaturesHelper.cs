using LeftNavigationPane.MyApplications.Model;
using LeftNavigationPane.MyApplications.ViewModel;
using ManagedCommon.Model;
using SetUp.Resources;
using SetUp.Utils;
using System;
using System.Globalization;
using System.Windows;

namespace SetUp.ViewModel
{
    /// <summary>
    /// The program's ISubscriptionFeaturesHelper: every answer comes from the host, through its
    /// bridge (ace variables and expressions, preferences, commands, tracking) and its sign-in state.
    /// </summary>
    public class SubscriptionFeaturesHelper : ISubscriptionFeaturesHelper
    {
        // Host ace expressions for the feature states the dashboard shows.
        private const string kMultiUserMode = "Application.IsMultiUser";
        private const string kAdvancedReportingPresent = "AdvancedReporting.IsInstalled";
        private const string kIDPSetupDone = "OnlineBackup.IsSetUp";
        private const string kActivePayrollSubscription = "Payroll.HasActiveSubscription";
        private const string kAdvancedInventoryConfigured = "AdvancedInventory.IsConfigured";
        private const string kAdvancedPricingEnabled = "AdvancedPricing.IsEnabled";
        private const string kPaymentAuthId = "Payments.AuthId";
        private const string kVariant = "Application.FSPVariant";

        // Host preferences the dashboard keeps.
        private const string kESDFirstLaunchPref = "ESD_FIRST_LAUNCH";
        private const string kDontShowAtStartupPref = "ESD_DONT_SHOW_AT_STARTUP";
        private const string kRemindMeLaterDaysPref = "ESD_REMIND_ME_LATER_DAYS";
        private const string kRemindMeLaterDatePref = "ESD_REMIND_ME_LATER_DATE";

        private readonly ProxyToQB _proxyToQB = new ProxyToQB();

        /// <summary>
        /// An unknown variable reads as an empty string.
        /// </summary>
        public string GetAceVariableValue(string aceVariable)
        {
            return FEATURESBRIDGE.GetAceVariableValue(aceVariable) ?? string.Empty;
        }

        public bool EvaluateAceExpression(string expression)
        {
            return FEATURESBRIDGE.EvaluateAceExpression(expression);
        }

        public string GetPaymentAuthId()
        {
            return GetAceVariableValue(kPaymentAuthId);
        }

        public bool IsDiamond()
        {
            return GetAceVariableValue(kVariant).Equals("Diamond");
        }

        public bool IsQBARPresent()
        {
            return EvaluateAceExpression(kAdvancedReportingPresent);
        }

        public bool IsIDPSetupDone()
        {
            return EvaluateAceExpression(kIDPSetupDone);
        }

        public bool HasActivePayrollSubscription()
        {
            return EvaluateAceExpression(kActivePayrollSubscription);
        }

        public bool AreAdvancedInventoryItemsConfigured()
        {
            return EvaluateAceExpression(kAdvancedInventoryConfigured);
        }

        public bool IsAdvancedPricingEnabled()
        {
            return EvaluateAceExpression(kAdvancedPricingEnabled);
        }

        public bool IsMultiUserMode()
        {
            return EvaluateAceExpression(kMultiUserMode);
        }

        public bool IsSampleCompanyFile()
        {
            return ProxyToQB.IsSampleCompanyFile();
        }

        public void OpenSurveyLink(string surveyUrl)
        {
            _proxyToQB.OpenURLinQBBrowser(surveyUrl);
        }

        public void ShowBubbleUnderHelpMenu()
        {
            FEATURESBRIDGE.ShowBubbleUnderHelpMenu();
        }

        public void TrackESDScreenEvents(string eventString)
        {
            FEATURESBRIDGE.TrackESDScreenEventsMsg(eventString);
        }

        public bool ExecQBCommand(string cmd)
        {
            return _proxyToQB.ExecQBCommand(cmd);
        }

        public LoginState GetLoginState()
        {
            return LoginStateFactory.GetStateManager().GetLoginState();
        }

        public void ShowMessage(string message)
        {
            CustomMessageBox.Show(message, SubscriptionFeaturesSetupResource.WindowTitle);
        }

        public bool SwitchSingleUserModeConfirmation()
        {
            return Confirm("This feature needs single-user mode. Switch to single-user mode now?");
        }

        public bool SwitchMultiUserModeConfirmation()
        {
            return Confirm("This feature needs multi-user mode. Switch to multi-user mode now?");
        }

        private bool Confirm(string message)
        {
            return CustomMessageBox.ShowYesNo(message, SubscriptionFeaturesSetupResource.WindowTitle, "Yes", "No", MessageBoxImage.Question, 12) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// True until SetESDFirstLaunchPref has been called once.
        /// </summary>
        public bool GetESDFirstLaunchPref()
        {
            return _proxyToQB.getCompanyInfoFromPref(kESDFirstLaunchPref) != "0";
        }

        public void SetESDFirstLaunchPref()
        {
            NativeMethods.WritePreferencesToDB(kESDFirstLaunchPref, "0", false);
        }

        public bool GetDontShowFeaturesConfigScreenAtStartupPreference()
        {
            return _proxyToQB.getCompanyInfoFromPref(kDontShowAtStartupPref) == "1";
        }

        public void SetDontShowFeaturesConfigScreenAtStartupPreference(bool value)
        {
            NativeMethods.WritePreferencesToDB(kDontShowAtStartupPref, value ? "1" : "0", false);
        }

        /// <summary>
        /// Keeps the chosen number of days and the date they lead to (yyyy-MM-dd).
        /// </summary>
        public void SetReminderDate(DateTime currentDate, int numberOfDaysAfterToRemind)
        {
            NativeMethods.WritePreferencesToDB(kRemindMeLaterDaysPref, numberOfDaysAfterToRemind.ToString(CultureInfo.InvariantCulture), false);
            NativeMethods.WritePreferencesToDB(kRemindMeLaterDatePref, currentDate.AddDays(numberOfDaysAfterToRemind).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), false);
        }
    }
}
