using System;
using ManagedCommon.Utils.Tracing;

namespace SetUp.Utils
{
    /// <summary>
    /// Process-wide state of the sign-in prompt (PreROAWindow and the windows after it), and the
    /// host's skip records.
    /// </summary>
    public static class Helper
    {
        public static bool ShowPreROAScreen;
        public static bool ShowRemindMeOption;
        public static bool CanWindowClose;
        public static bool IsEnableSomeOneElse;
        public static bool IsLimitedSkipEnabledforAdmin;
        public static string SourceWorkflow = "";
        /// <summary>
        /// Days the user has already skipped signing in; -1 hides the remind-me option.
        /// </summary>
        public static int noOfDaysUserHasSkipped;

        /// <summary>
        /// The number of days the host allows signing in to be skipped, as text. "0" when the host
        /// cannot be asked.
        /// </summary>
        public static string GetTotalSkipDays(bool status = false)
        {
            string totalSkipDays = "0";
            try
            {
                totalSkipDays = OIIREALMMGMT.GetTotalSkipDays(status).ToString();
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error fetching the total skip days -" + ex);
            }
            return totalSkipDays;
        }

        /// <summary>
        /// Records a skipped sign-in with the host; frequency "1" records one skip.
        /// </summary>
        public static void updateOIISkipCount(string userId, string frequency)
        {
            try
            {
                FEATURESBRIDGE.UpdateOIISkipCount(userId, frequency);
                TraceMessage.Info("OII SkipCount updated with frequency " + frequency);
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error updating the OII SkipCount -" + ex);
            }
        }
    }
}
