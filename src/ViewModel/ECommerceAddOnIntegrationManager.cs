/*
 * Opens the add-on integration dialog for a given launch source. It records the source and tracks
 * the click, then asks the helper to validate prerequisites: availability, kill switch and OII
 * sign-in. The result is mapped onto the window state of the shared view model instance, and the
 * window is shown modally over the main QB window. utmSource is static and is read by the helper's
 * logging during validation, so it has to be set first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Windows.Shell;
using System.Windows.Interop;
using System.Windows.Automation;

using SetUp;
using SetUp.QIM;
using SetUp.Utils;
using SetUp.Windows;
using SetUp.Resources;
using SetUp.Windows.ECommerce; 
using SetUp.ViewModel;

using ManagedCommon.Utils.Tracing;


using LeftNavigationPane.MyApplications.Model;

using ROAHelper;
using ManagedConfigEngine;
using PAuthHelper.Utils;
using Newtonsoft.Json.Linq;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace SetUp.ViewModel
{
    /// <summary>
    /// [DESCRIPTION] Handles all events received from ECommerce
    /// </summary>
    public class ECommerceAddOnIntegrationManager
    {
        /// <summary>
        /// Instance of the view model class that binds to all UI controls
        /// in the ECommerceIntegration page, provides events to manage all UserActions performed on UI 
        /// </summary>
        ECommerceAddOnIntegrationViewModel viewModel;

       
        public ECommerceAddOnIntegrationManager()
        {          
            viewModel = ECommerceAddOnIntegrationViewModel.Instance;            
        }

        /// <summary>
        /// Overwritten on every execECommerce call, so it holds the source of the latest launch;
        /// the helper's sign-in, PreROA and realm-wait logging passes it as the screen type.
        /// </summary>
        internal static string utmSource;

        /// <summary>
        /// Event labels passed to LogECommerceEvent, which formats them as "DiamondV3ECommerce :
        /// {screenType} : {label}".
        /// </summary>
        internal const string kGetStarted = "Get Started Clicked";
        internal const string kECommerceNotIntegratedScreen = "ECommerce Integration is pending";
        internal const string kPCAMNumberScreenAfterEULA = "PCAM number screen after eula acceptance";
        internal const string kECommerceNotPurchased = "ECommerce not purchased screen";
        internal const string kECommerceNotEntitled = "ECommerce not entitled";
        internal const string kAcceptScreen = "Customer accepted the terms and conditions";
        internal const string kAlreadyConnectedScreen = "ECommerce is integrated for different realm";
        internal const string kECommercePreROAScreen = "ECommerce PreROA screen";
        internal const string kOIISignIn = "OII Login Screen";
        internal const string kOIISignInNotCompleted = "OII login not completed";
        internal const string kRealmIsEmpty = "Realm is empty";
        internal const string kerrorScreen = "Error Screen";
        internal const string kECommerceIsConnected = "ECommerce is Connected";
        internal const string kEULAScreen = "EULA Screen shown to user";
        internal const string kwaitingForRealmCreation = "Waiting for realm creation";

        /// <summary>
        /// Returns true when the dialog was shown and also when sign-in was not completed. It
        /// returns false only if an exception is caught inside the try block. A null utmSrc throws
        /// at the Equals call before the try, so that exception reaches the caller.
        /// </summary>
        public bool execECommerce(string utmSrc)
        {
            utmSource = utmSrc;

            ECommerceAddOnIntegrationHelper.LogECommerceEvent(kGetStarted, utmSrc);

            // Only these two sources send a tracking event; any other value goes straight on to
            // validation.
            if (utmSrc.Equals("ESDashboard"))
            {
                NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "ECOMMERCE_ES_DASHBOARD_CLICKED", "ES_DASHBOARD");
            }
            else if (utmSrc.Equals("MyCompany"))
            {
                NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "ECOMMERCE_MY_COMPANY_CLICKED", "MY_COMPANY");
            }


            bool returnVal = false;
            TraceMessage.Info("ECommerce::ExecECommerce started by ECommerceAddOnIntegrationManager");            

            SetUp.Windows.ECommerce.ECommerceAddOnIntegrationWindow eCommerceWindow = new SetUp.Windows.ECommerce.ECommerceAddOnIntegrationWindow();

            try
            {
                // Until validation returns, which can block on the sign-in window or the realm
                // wait of up to about 60 seconds, the view model reads Processing rather than a
                // state left from an earlier launch.
                viewModel.ECommerceWindowState = ECommerceIntegrationWindowState.Processing;

                TraceMessage.Info("ECommerce::execECommerce - validatingPreRequisites for ECommerce app");

                //STEP 1 : Validate pre-requisites for ECommerce Addon Integration
                viewModel.ECommerceWindowState = ECommerceAddOnIntegrationHelper.Instance.validatePreRequsites();

                // Returns before the window is shown, and the return value is true, so callers
                // cannot tell this case from a shown dialog.
                if(viewModel.ECommerceWindowState == ECommerceIntegrationWindowState.RequiresOIISignIn)
                {
                    //this is a special case, where user signin is required. 
                    ECommerceAddOnIntegrationHelper.LogECommerceEvent(kOIISignInNotCompleted, utmSrc);
                    
                    TraceMessage.Info("ECommerce::User has not completed OII Sign in , hence not launching ECommerce");
                    return true;
                }

                // Processing from validation means the checks passed, so the state becomes
                // ECommerceIntegrationPending. An Error result is left unchanged, so the window
                // still opens in that state.
                if (viewModel.ECommerceWindowState == ECommerceIntegrationWindowState.Processing)
                {
                    viewModel.ECommerceWindowState = ECommerceIntegrationWindowState.ECommerceIntegrationPending;
                }

                //pass the main QB window as the parent Window
                WindowInteropHelper eCommerceWindowInteropHelper = new WindowInteropHelper(eCommerceWindow);
                // The owner is a native handle rather than a WPF Window, so it is set through
                // WindowInteropHelper; this keeps the modal dialog attached to the main window.
                eCommerceWindowInteropHelper.Owner = NativeExternMethods.GetQBMainWindow();

                TraceMessage.Info("ECommerce::execECommerce - displaying window to user with current state - " + viewModel.ECommerceWindowState.ToString());

                NativeEcommerceMethods.ECommerceTracking("ECOMMERCE", "ECOMMERCE_POPUP_OPENED", "ECOMMERCE_INTEGRATION_POPUP");

                //show the window
                eCommerceWindow.ShowDialog();

                // Reached only after ShowDialog returns, when the user has closed the window.
                returnVal = true;
            }
            catch (Exception ex)
            {
                // Exceptions from validation or from showing the dialog are logged and not
                // rethrown, and the method returns false.
                TraceMessage.Error("ECommerce::Unknown exception while initializing integration window." + ex?.ToString());
            }

            return returnVal;
        }
    }
}
