// Stand-in for the host's LeftNavigationPane.MyApplications.Model (login state of the host's
// sign-in service), reading ROAHelper.Utils.IUSSession.
using System;
using LeftNavigationPane.MyApplications.ViewModel;
using ROAHelper.Utils;

namespace LeftNavigationPane.MyApplications.Model
{
    public enum IAMLoginState
    {
        SignOutState,
        SigningInState,
        SignInState,
        CatchAllState,
        OfflineState,
        Online,
        REGISTRATION_SIGNED_OUT,
        PURCHASE_COMPLETE
    }

    public interface ILoginStateManager
    {
        /// <summary>The sign-in flow's state: PURCHASE_COMPLETE once signed in, else SignOutState.</summary>
        IAMLoginState GetCurrentState();

        /// <summary>The current state object (SignInState or SignOutState); a new one each time the session changes.</summary>
        LoginState GetLoginState();
    }

    public static class LoginStateFactory
    {
        private static readonly LoginStateManager s_manager = new LoginStateManager();

        public static ILoginStateManager GetStateManager()
        {
            return s_manager;
        }

        private class LoginStateManager : ILoginStateManager
        {
            private LoginState m_state;

            public LoginStateManager()
            {
                m_state = NewState();
                IUSSession.Changed += Session_Changed;
            }

            public IAMLoginState GetCurrentState()
            {
                return IUSSession.IsSignedIn ? IAMLoginState.PURCHASE_COMPLETE : IAMLoginState.SignOutState;
            }

            public LoginState GetLoginState()
            {
                return m_state;
            }

            private void Session_Changed(object sender, EventArgs e)
            {
                LoginState oldState = m_state;
                m_state = NewState();
                oldState.RaiseStateChanged(m_state);
                SignInState signedIn = m_state as SignInState;
                if (signedIn != null)
                {
                    // The app list arrives after the state change, as the host's does.
                    signedIn.SubscribedApps = new SubscribedApp[0];
                }
            }

            private static LoginState NewState()
            {
                return IUSSession.IsSignedIn ? (LoginState)new SignInState() : new SignOutState();
            }
        }
    }

    public static class QIMWrapper
    {
        /// <summary>Null when signed out.</summary>
        public static string GetSignedInUserName()
        {
            return IUSSession.UserName;
        }
    }
}
