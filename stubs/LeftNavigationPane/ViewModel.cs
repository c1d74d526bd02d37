// Stand-in for the host's LeftNavigationPane.MyApplications.ViewModel login states. The host's
// dialogs (sign in, catch-all, offline) are not rebuilt: their commands are traced.
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using LeftNavigationPane.MyApplications.Model;

namespace LeftNavigationPane.MyApplications.ViewModel
{
    public delegate void LoginStateChangedHandler(LoginState newState);

    public abstract class LoginState
    {
        public event LoginStateChangedHandler StateChanged;

        public abstract IAMLoginState CurrentState { get; }

        internal void RaiseStateChanged(LoginState newState)
        {
            StateChanged?.Invoke(newState);
        }
    }

    public class SubscribedApp
    {
        public SubscribedApp(string appName)
        {
            AppName = appName;
        }

        public string AppName { get; private set; }
    }

    public class SignInState : LoginState, INotifyPropertyChanged
    {
        private IEnumerable<SubscribedApp> m_subscribedApps;

        public event PropertyChangedEventHandler PropertyChanged;

        public override IAMLoginState CurrentState
        {
            get { return IAMLoginState.SignInState; }
        }

        /// <summary>Null until the list has arrived; empty unless a test sets it (nothing is bought here).</summary>
        public IEnumerable<SubscribedApp> SubscribedApps
        {
            get { return m_subscribedApps; }
            set
            {
                m_subscribedApps = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SubscribedApps"));
            }
        }
    }

    public class SignOutState : LoginState
    {
        public override IAMLoginState CurrentState
        {
            get { return IAMLoginState.SignOutState; }
        }

        public void OnSignInCommandExecuted(string source)
        {
            Trace.TraceInformation("SignOutState: sign-in asked from " + source);
        }
    }

    public class CatchAllState : LoginState
    {
        public override IAMLoginState CurrentState
        {
            get { return IAMLoginState.CatchAllState; }
        }

        public void OnCatchAllCommandExecuted(string source)
        {
            Trace.TraceInformation("CatchAllState: command from " + source);
        }
    }

    public class OfflineState : LoginState
    {
        public override IAMLoginState CurrentState
        {
            get { return IAMLoginState.OfflineState; }
        }

        public void OnOfflineDialogCommandExecuted(string source)
        {
            Trace.TraceInformation("OfflineState: offline dialog from " + source);
        }
    }
}
