using ManagedCommon.Utils.Tracing;
using SetUp.QIM;
using SetUp.Utils;

namespace SetUp.IPPAPIs
{
    /// <summary>
    /// The online sign-in operation of one run of the set-up interview: the realm the signed-in
    /// user's company is given, and whether the user cancelled the sign-in. ESIMainUserControl
    /// resets it when the interview starts.
    /// </summary>
    public class IPPOperationMgr
    {
        private static readonly IPPOperationMgr m_instance = new IPPOperationMgr();

        private string m_ippRealmId = string.Empty;
        private bool m_loginCancelled;

        public static IPPOperationMgr IPPinstance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Taken from the host once a user is signed in (and the sign-in was not cancelled), then
        /// kept for the rest of the interview; empty before that.
        /// </summary>
        public string IppRealmId
        {
            get
            {
                if (string.IsNullOrEmpty(m_ippRealmId) && !m_loginCancelled &&
                    QBIdentityManager.Instance.GetOauthTokens() != null)
                {
                    m_ippRealmId = new ProxyToQB().GetRealmId() ?? string.Empty;
                }
                return m_ippRealmId;
            }
        }

        public void ResetIPPOpsMgr()
        {
            m_ippRealmId = string.Empty;
            m_loginCancelled = false;
        }

        public void CancelLogin()
        {
            TraceMessage.Info("IPPOperationMgr::CancelLogin - sign-in cancelled, realm dropped");
            m_loginCancelled = true;
            m_ippRealmId = string.Empty;
        }

        /// <summary>
        /// The realm this interview's sign-in was given, for when the host has none yet.
        /// </summary>
        public static string GetRealmToBeUsed()
        {
            return m_instance.m_ippRealmId;
        }
    }
}
