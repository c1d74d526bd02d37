using System;
using ManagedCommon.Utils.Tracing;
using SetUp.Utils;

namespace SetUp.IPPAPIs
{
    /// <summary>
    /// Decides once per interview whether the online sign-in screen may be shown: the host must
    /// allow it and its edition must support the online services.
    /// </summary>
    public class IPPVisibilityManager
    {
        private bool m_bReadyToShowIPP = false;

        public void DoSystemCheck()
        {
            try
            {
                m_bReadyToShowIPP = new ProxyToQB().CanShowIPPWindow() && ProxyToQB.IsSupportedSKUForEcosysytem();
            }
            catch (Exception ex)
            {
                m_bReadyToShowIPP = false;
                TraceMessage.Error("IPPVisibilityManager::DoSystemCheck - " + ex.Message);
            }
            TraceMessage.Info("IPPVisibilityManager::DoSystemCheck - ready to show sign-in: " + m_bReadyToShowIPP);
        }

        public bool IsReadyToShowIPP()
        {
            return m_bReadyToShowIPP;
        }
    }
}
