using System;
using System.Windows.Interop;
using SetUp.Windows.CRM;
using ManagedCommon.Utils.Tracing;
using System.Threading.Tasks;

namespace SetUp.ViewModel
{
    /// <summary>
    /// Runs the CRM add-on flow: validates prerequisites, settles the window state, then shows the
    /// integration window modally.
    /// </summary>
    public class CRMAddOnIntegrationManager
    {
		/// <summary>
		/// Default constructor 
		/// </summary>
		public CRMAddOnIntegrationManager()
		{
			viewModel = CRMAddOnIntegrationViewModel.Instance;
		}

		/// <summary>
		/// execCRM - Main method where it takes care of figuring out what should be shown to the user
		///           depending on the pre-requisite conditions
		/// </summary>
		/// <returns></returns>
		public bool execCRM(string utmSrc)
		{
			// Kept in a static field so other code can read the source of the latest launch.
			utmSource = utmSrc;
			CRMAddOnIntegrationHelper.LogCRMEvent(CRMAddOnIntegrationManager.kGetStarted, utmSrc);
			try
			{
				bool retVal = false;
				TraceMessage.Info("CRM::ExecCRM started by CRMAddOnIntegrationManager");

				CRMAddOnIntegrationWindow integrationWindow = new CRMAddOnIntegrationWindow();
				try
				{
					// User should wait until everything is determined. Set the state to wait.
					viewModel.CRMWindowState = CRMIntegrationWindowState.Processing;

					TraceMessage.Info("CRM::execCRM - validatingPreRequisites for CRM app");

					viewModel.CRMWindowState = CRMAddOnIntegrationHelper.Instance.validatePreRequsites();

					// Returns true without showing the window, so a missing sign-in counts as a
					// handled launch, not a failure.
					if (viewModel.CRMWindowState == CRMIntegrationWindowState.RequiresOIISignIn)
					{
						CRMAddOnIntegrationHelper.LogCRMEvent(CRMAddOnIntegrationManager.kOIISignInNotCompleted, utmSrc);
						TraceMessage.Info("CRM::User has not completed OII Sign in , hence not launching CRM");
						return true;
					}

					// Check whether CRM integration state is determined by Ace Variable already
					// Or fale back to manual user flow
					if (viewModel.CRMWindowState == CRMIntegrationWindowState.Processing)
					{
						TraceMessage.Info("CRM::execCRM - check if status is determined previously by AceVariable");
						// this is determined by the AceVariable in backgroud
						if (CRMAddOnIntegrationHelper.Instance.CRMWindowState != null)
						{
							TraceMessage.Info("CRM::execCRM - Ace variable has determined the status in background");
							// A background result already cached on the helper is reused instead
							// of being worked out again.
							viewModel.CRMWindowState = CRMAddOnIntegrationHelper.Instance.CRMWindowState.Value;
						}
						else
						{
							TraceMessage.Info("CRM::execCRM - status has not been determined in background.Hence doing in async mode now");
							// Fire-and-forget: the window opens at Processing and its state
							// changes when the task finishes.
							setCRMIntegrationWindowStateAsync();
						}
					}

					WindowInteropHelper helper = new WindowInteropHelper(integrationWindow);
					// Making the main application window the owner keeps this dialog above it.
					helper.Owner = NativeExternMethods.GetQBMainWindow();
					TraceMessage.Info("CRM::execCRM - displaying window to user with current state - " + viewModel.CRMWindowState.ToString());
					// Blocks until the user closes the window; retVal is true only if it was shown
					// without an exception.
					integrationWindow.ShowDialog();
					retVal = true;
				}
				catch (Exception exception)
				{
					TraceMessage.Error("CRM::Unknown exception in execCRM method" + exception);
					retVal = false;
				}

				return retVal;
			}
			catch (Exception ex)
			{
				TraceMessage.Error("CRM::Unknown exception while initializing integration window." + ex);
				return false;
			}
		}

		/// <summary>
		/// async void, so an exception from the task is caught here, where it ends in the Error state;
		/// execCRM's try blocks never see it.
		/// </summary>
		internal async void setCRMIntegrationWindowStateAsync()
		{
			CRMIntegrationWindowState state;
			try
			{
				state = await Task<CRMIntegrationWindowState>.Run(() =>
				{
					return CRMAddOnIntegrationHelper.Instance.determineCRMIntegrationWindowState();
				});
			}
			catch (Exception ex)
			{
				TraceMessage.Error("CRM::Unknown exception while determining the window state in background." + ex);
				state = CRMIntegrationWindowState.Error;
			}

			// The result is cached on the helper first so later launches skip the work, then
			// pushed to the view model after the await.
			CRMAddOnIntegrationHelper.Instance.CRMWindowState = state;
			viewModel.CRMWindowState = state;
		}

		private CRMAddOnIntegrationViewModel viewModel;
		internal static string utmSource;

		internal const string kGetStarted = "Get Started Clicked";
		internal const string kCRMNotIntegratedScreen = "CRM Integration is pending";
		internal const string kPCAMNumberScreenAfterEULA = "PCAM number screen after eula acceptance";
		internal const string kCRMNotPurchased = "CRM not purchased screen";
		internal const string kCRMNotEntitled = "CRM not entitled";
		internal const string kAcceptScreen = "Customer accepted the terms and conditions";
		internal const string kAlreadyConnectedScreen = "CRM is integrated for different realm";
		internal const string kCRMPreROAScreen = "CRM PreROA screen";
		internal const string kOIISignIn = "OII Login Screen";
		internal const string kOIISignInNotCompleted = "OII login not completed";
		internal const string kRealmIsEmpty = "Realm is empty";
		internal const string kerrorScreen = "Error Screen";
		internal const string kCRMIsConnected = "CRM is Connected";
		internal const string kEULAScreen = "EULA Screen shown to user";
		internal const string kwaitingForRealmCreation = "Waiting for realm creation";
	}
}
