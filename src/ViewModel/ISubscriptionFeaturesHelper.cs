/*
 * Contract for the host operations the subscription features code calls. It covers ACE variable
 * lookup and expression evaluation, login and company-file state, startup and first-launch
 * preferences, command execution, user prompts, and reminders. An implementation supplies all of
 * them, so callers depend only on this interface.
 */
namespace SetUp.ViewModel
{
    using LeftNavigationPane.MyApplications.ViewModel;
    using System;

    public interface ISubscriptionFeaturesHelper
    {
        string GetAceVariableValue(string aceVariable);
        string GetPaymentAuthId();
        bool IsDiamond();
        bool IsQBARPresent();
        bool IsIDPSetupDone();
        bool EvaluateAceExpression(string expression);
        void OpenSurveyLink(string surveyUrl);
        void ShowBubbleUnderHelpMenu();
        void TrackESDScreenEvents(string eventString);
        /// <summary>
        /// LoginState comes from the LeftNavigationPane.MyApplications.ViewModel namespace.
        /// </summary>
        LoginState GetLoginState();
        /// <summary>
        /// Paired with the setter below, so a value written there is read back here.
        /// </summary>
        bool GetDontShowFeaturesConfigScreenAtStartupPreference();
        void SetDontShowFeaturesConfigScreenAtStartupPreference(bool value);
        void SetESDFirstLaunchPref();
        bool GetESDFirstLaunchPref();
        void ShowMessage(string message);
        bool ExecQBCommand(string cmd);
        bool IsMultiUserMode();
        bool IsSampleCompanyFile();
        bool HasActivePayrollSubscription();
        /// <summary>
        /// Both switch confirmations return a bool for the user's answer, letting the caller decide
        /// whether to change the user mode.
        /// </summary>
        bool SwitchSingleUserModeConfirmation();
        bool SwitchMultiUserModeConfirmation();
        bool AreAdvancedInventoryItemsConfigured();
        bool IsAdvancedPricingEnabled();
        /// <summary>
        /// Takes a reference date and a day count rather than a target date.
        /// </summary>
        void SetReminderDate(DateTime currentDate, int numberOfDaysAfterToRemind);
    }
}
