using System;
using System.ComponentModel;
using System.Windows;

namespace SetUp.ViewModel
{
    /// <summary>
    /// Singleton view model of the CRM connector window. CRMWindowState picks the one panel the
    /// window shows; it may be set from worker threads.
    /// </summary>
    public class CRMAddOnIntegrationViewModel : INotifyPropertyChanged
    {
        private static CRMAddOnIntegrationViewModel _viewModel;
        private CRMIntegrationWindowState _CRMWindowState;
        private bool _isBackgroundWorkComplete = true;

        public event PropertyChangedEventHandler PropertyChanged;

        private CRMAddOnIntegrationViewModel()
        {
            CRMWindowState = CRMIntegrationWindowState.Processing;
        }

        public static CRMAddOnIntegrationViewModel Instance
        {
            get
            {
                if (_viewModel == null)
                {
                    _viewModel = new CRMAddOnIntegrationViewModel();
                }
                return _viewModel;
            }
        }

        public Visibility NotOptedVisibility { get; private set; }
        public Visibility OptedVisibility { get; private set; }
        public Visibility AcceptEulaVisibility { get; private set; }
        public Visibility MultipleIntegrationVisibility { get; private set; }
        public Visibility ErrorGridVisibility { get; private set; }
        public Visibility SpinnerVisibility { get; private set; }
        public Visibility NoInternetVisibility { get; private set; }

        public CRMIntegrationWindowState CRMWindowState
        {
            get
            {
                return _CRMWindowState;
            }
            set
            {
                _CRMWindowState = value;
                NotOptedVisibility = OptedVisibility = AcceptEulaVisibility = MultipleIntegrationVisibility = Visibility.Collapsed;
                ErrorGridVisibility = SpinnerVisibility = NoInternetVisibility = Visibility.Collapsed;
                switch (value)
                {
                    case CRMIntegrationWindowState.CRMNotOpted:
                        NotOptedVisibility = Visibility.Visible;
                        break;
                    case CRMIntegrationWindowState.CRMOpted:
                        OptedVisibility = AcceptEulaVisibility = Visibility.Visible;
                        break;
                    // The EULA is accepted: the same panel, with the number to call and no button.
                    case CRMIntegrationWindowState.CRMPendingIntegration:
                        OptedVisibility = Visibility.Visible;
                        break;
                    case CRMIntegrationWindowState.CRMIntegrated:
                    case CRMIntegrationWindowState.CRMAddedForDifferentRealm:
                        MultipleIntegrationVisibility = Visibility.Visible;
                        break;
                    case CRMIntegrationWindowState.NoInternet:
                        NoInternetVisibility = Visibility.Visible;
                        break;
                    case CRMIntegrationWindowState.Processing:
                        SpinnerVisibility = Visibility.Visible;
                        break;
                    default:
                        ErrorGridVisibility = Visibility.Visible;
                        break;
                }
                foreach (string name in new[] { "CRMWindowState", "NotOptedVisibility", "OptedVisibility", "AcceptEulaVisibility", "MultipleIntegrationVisibility", "ErrorGridVisibility", "SpinnerVisibility", "NoInternetVisibility" })
                {
                    OnPropertyRaised(name);
                }
            }
        }

        /// <summary>
        /// False while the EULA acceptance runs; the window refuses to close meanwhile.
        /// </summary>
        public bool IsBackgroundWorkComplete
        {
            get
            {
                return _isBackgroundWorkComplete;
            }
            set
            {
                _isBackgroundWorkComplete = value;
                OnPropertyRaised("IsBackgroundWorkComplete");
            }
        }

        /// <summary>
        /// "I accept": registers the company with the add-on service. The window runs it through
        /// Task.Run, so it touches no control.
        /// </summary>
        public void OnEulaAccept(object sender, RoutedEventArgs e)
        {
            IsBackgroundWorkComplete = false;
            try
            {
                CRMAddOnIntegrationHelper.LogCRMEvent(CRMAddOnIntegrationManager.kAcceptScreen, CRMAddOnIntegrationManager.utmSource);
                CRMWindowState = CRMIntegrationWindowState.Processing;
                CRMIntegrationWindowState state = CRMAddOnIntegrationHelper.Instance.registerCompany();
                // A failure is not kept, so the next launch works the state out again.
                CRMAddOnIntegrationHelper.Instance.CRMWindowState = state == CRMIntegrationWindowState.Error ? (CRMIntegrationWindowState?)null : state;
                CRMWindowState = state;
            }
            finally
            {
                IsBackgroundWorkComplete = true;
            }
        }

        private void OnPropertyRaised(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
