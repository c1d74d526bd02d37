using ManagedCommon.Utils.Tracing;
using ROAHelper.Model;
using ROAHelper.Utils;

namespace SetUp.QIM
{
    /// <summary>
    /// The library's view of the user signed in to the host (its identity session); every answer
    /// is null while nobody is signed in.
    /// </summary>
    public class QBIdentityManager
    {
        private static readonly QBIdentityManager m_instance = new QBIdentityManager();

        private QBIdentityManager()
        {
        }

        public static QBIdentityManager Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// The signed-in user's OAuth2 authorization headers, or null when signed out.
        /// </summary>
        public object GetOauthTokens()
        {
            return IUSHelper.GetOAuth2Header(new IUSOptions(GetCurrentIAMUser(), false, null));
        }

        public string GetCurrentIAMUser()
        {
            return IUSSession.UserName;
        }

        public string GetFirstName()
        {
            return IUSSession.FirstName;
        }

        public string GetLastName()
        {
            return IUSSession.LastName;
        }

        public string GetIAMUserEmailID()
        {
            return IUSSession.Email;
        }

        public string GetUserAuthID()
        {
            return IUSSession.AuthId;
        }

        /// <summary>
        /// Signing in is the host's own dialog; this reports whether a user is signed in with it.
        /// </summary>
        public bool Login(bool showUI, bool forceLogin, string userName, bool isModal, string source)
        {
            bool signedIn = IUSSession.IsSignedIn;
            TraceMessage.Info("QBIdentityManager::Login from '" + source + "' - signed in: " + signedIn);
            return signedIn;
        }
    }
}
