/*
 * Drives the subscription features screen: it loads the visible features from a
 * SubscriptionFeaturesModel, orders them, and exposes counts, titles and commands for the view. A
 * feature button runs HandleFeatureActivate, which sends a configured feature to HandleGo and an
 * unconfigured one to HandleStart. Each of these first looks for a delegate registered under the
 * feature's abbreviation and otherwise runs the feature's own QB command string through the
 * helper. Choosing a reminder option saves the reminder date and the startup preference, may show
 * a help message, and closes the window through CloseParentWindow. Usage events go to
 * TrackESDScreenEvents as text strings, beginning with one that lists each feature's status at
 * construction.
 */
using SetUp.Model;
using SetUp.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ManagedCommon.Commands;
using ManagedCommon.Utils;
using System.Linq;
using System.Text;
using ManagedCommon.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SetUp.ViewModel
{
    public class SubscriptionFeaturesViewModel : INotifyPropertyChanged
    {
        #region delegate handlers
        // for QBSD which wants to send Start commands dynamically
        // while customization file can only send Start or Go commands
        private readonly Dictionary<string, Action<SubscriptionFeatureBase>> _startClickHandlers = new Dictionary<string, Action<SubscriptionFeatureBase>>();

        // for FSM which wants to send context pane commands as well as qbw commands
        // while customization file can only send QBW commands
        private readonly Dictionary<string, Action<SubscriptionFeatureBase>> _goClickHandlers = new Dictionary<string, Action<SubscriptionFeatureBase>>();

        #endregion

        #region Class Properties

        /// <summary>
        /// Taken from SubscriptionHelperSingleton in the constructor. It serves preferences,
        /// tracking, QB commands and Diamond detection for the members here.
        /// </summary>
        private readonly ISubscriptionFeaturesHelper _subscriptionFeaturesHelper;

        /// <summary>
        /// Filled once in the constructor from VisibleFeaturesInSortedOrder. The count properties
        /// read it, and it is not re-sorted when statuses change.
        /// </summary>
        public ObservableCollection<SubscriptionFeatureBase> FeaturesList { get; set; }
        private ReminderItem selectedReminderItem = null;
        /// <summary>
        /// True only when the helper reported a first launch during construction. While true,
        /// choosing any reminder option shows the help message.
        /// </summary>
        private readonly bool _isFirstLaunch = false;
        public ICommand FeatureActivateCommand { get; set; }

        public ICommand GrabInstructionsCommand { get; set; }

        public ICommand CheckOutEnterpriseCommand { get; set; }

        /// <summary>
        /// Diamond editions get their own title, description and learn-more text. Other editions
        /// use the standard resources.
        /// </summary>
        public String SetupWindowTitle
        {
            get
            {
                if (_subscriptionFeaturesHelper.IsDiamond()) return SubscriptionFeaturesSetupResource.WindowTitleDiamond;

                return SubscriptionFeaturesSetupResource.WindowTitle;
            }
        }

        public String SetupWindowDescription
        {
            get
            {
                if (_subscriptionFeaturesHelper.IsDiamond()) return SubscriptionFeaturesSetupResource.WindowDescriptionDiamond;

                return SubscriptionFeaturesSetupResource.WindowDescription;
            }
        }

        public String LearnMoreAboutText
        {
            get
            {
                if (_subscriptionFeaturesHelper.IsDiamond()) return SubscriptionFeaturesSetupResource.LearnMoreDiamondText;

                return SubscriptionFeaturesSetupResource.LearnMoreText;
            }
        }

        private void TrackRemindMeLaterClick(int numberOfDays)
        {
            // Reads the days from the stored selectedReminderItem, so it must run after the setter
            // has assigned that field.
            string eventTrackingString = String.Format("EventTypeName=ESDDashBoard ESDContext=RemindMeLaterClick RemindMeLater_Days={0}", selectedReminderItem.NumberOfDays);
            _subscriptionFeaturesHelper.TrackESDScreenEvents(eventTrackingString);
        }

        private void ShowHelpBubbbleIfNecessary(int numberOfDays)
        {
            // -1 is the "Never" option added by SetupReminderComboBox.
            if (numberOfDays == -1 || _isFirstLaunch)
            {
                CustomizedIconMessageBoxOK.ShowMessageBox(
                    SubscriptionFeaturesSetupResource.AppsServicesMsgBoxText,
                    SubscriptionFeaturesSetupResource.AppsServicesMsgBoxCaption,
                    SubscriptionFeaturesSetupResource.AppsServicesMsgBoxButton,
                    SubscriptionFeatureResourceHelper.FindResource("AppsAndServicesDrawingImage") as DrawingImage);

                _subscriptionFeaturesHelper.ShowBubbleUnderHelpMenu();
            }
        }

        public ReminderItem SelectedReminderItem
        {
            get { return selectedReminderItem; }
            // Expects a non-null item. The order matters: the timer is stopped and the item stored
            // before tracking, which reads selectedReminderItem, and the window closes last.
            set
            {
                // Not only that user selected a option in remindMe combobox, but also the window is closed
                Model.StopDispatcherTimer();

                selectedReminderItem = value;

                // Save remind me later days and remind me later date
                var now = DateTime.UtcNow;
                var numberOfDays = selectedReminderItem.NumberOfDays;
                _subscriptionFeaturesHelper.SetReminderDate(now, numberOfDays);

                TrackRemindMeLaterClick(numberOfDays);
                ShowHelpBubbbleIfNecessary(numberOfDays);

                // The startup preference is reset to false on every choice and set true only for
                // "Never". A later timed choice therefore turns the startup screen back on.
                _subscriptionFeaturesHelper.SetDontShowFeaturesConfigScreenAtStartupPreference(false);
                if (numberOfDays == -1)
                {
                    _subscriptionFeaturesHelper.SetDontShowFeaturesConfigScreenAtStartupPreference(true);
                }

                // Close the window 
                CloseParentWindow?.Invoke();
            }
        }

        public IList<ReminderItem> ReminderItemList { get; private set; } = new ObservableCollection<ReminderItem>();

        public Action CloseParentWindow { get; set; }

        public SubscriptionFeaturesModel Model { get; private set; }
        #endregion
        #region Constructor

        public SubscriptionFeaturesViewModel()
        {
            _subscriptionFeaturesHelper = SubscriptionHelperSingleton.GetInstance();
            FeaturesList = new ObservableCollection<SubscriptionFeatureBase>();
            Model = new SubscriptionFeaturesModel();
            // Model notifications are raised again under the same property name, so bindings to
            // this view model also see model changes.
            Model.PropertyChanged += (sender, e) => OnPropertyChanged(e.PropertyName);

            // sorting features by status and featureIndex
            foreach (var subscriptionFeature in VisibleFeaturesInSortedOrder)
            {
                FeaturesList.Add(subscriptionFeature);
            }

            // adding the delegate handlers
            SetStartClickHandler("AI", Model.AdvancedInventoryStart);
            SetStartClickHandler("AP", Model.AdvancedPricingStart);
            SetStartClickHandler("PR", Model.PayrollStart);
            SetStartClickHandler("PM", Model.PaymentsStart);

            // AR, IDP and FSM also get Go handlers. Features with only a Start handler fall back
            // to their ConfiguredQbCommand for Go.
            SetStartClickHandler("AR", Model.AdvancedReportingStart);
            SetGoClickHandler("AR", Model.AdvancedReportingGo);

            SetStartClickHandler("IDP", Model.IdpStart);
            SetGoClickHandler("IDP", Model.IdpGo);

            SetStartClickHandler("FSM", Model.FsmStart);
            SetGoClickHandler("FSM", Model.FsmGo);

            SetStartClickHandler("CRM", Model.CRMStart);
            SetStartClickHandler("ECOM", Model.ECommerceStart);

            FeatureActivateCommand = new DelegateCommand<string>(HandleFeatureActivate, CanHandleFeatureActivate);
            CheckOutEnterpriseCommand = new DelegateCommand<object>(CheckoutEnterpriseClicked, CanCheckoutEnterpriseClicked);
            GrabInstructionsCommand = new DelegateCommand<string>(GrabInstructions, CanGrabInstructions);

            // Check whether this is the first launch of the ESD screen
            if (_subscriptionFeaturesHelper.GetESDFirstLaunchPref())
            {
                // The flag is captured before the helper's first-launch preference is set, so it
                // stays true for this instance's whole lifetime.
                _isFirstLaunch = true;
                _subscriptionFeaturesHelper.SetESDFirstLaunchPref();
            }

            SetupReminderComboBox();

            _subscriptionFeaturesHelper.TrackESDScreenEvents(GetInitStateForTracking());
        }

        public IEnumerable<SubscriptionFeatureBase> VisibleFeaturesInSortedOrder
        {
            get
            {
                // OrderBy on a bool puts false first, so features whose current status is not
                // Configured come before configured ones. Each group is ordered by FeatureIndex,
                // and hidden features are left out.
                return
                    Model.subscriptionFeatures.Where(feature => !feature.IsHidden)
                        .OrderBy(
                            feature =>
                                feature.GetCurrentFeatureStatus().Equals(SetUp.Model.SubscriptionFeatureStatus.Configured))
                        .ThenBy(feature => feature.FeatureIndex);
            }
        }

        private void SetupReminderComboBox()
        {
            // SelectedReminderItem reads these day counts. 0 means every launch, and -1 is the
            // "Never" value that also sets the don't-show preference.
            ReminderItemList.Add(new ReminderItem("Everytime", 0));
            ReminderItemList.Add(new ReminderItem("Next week", 7));
            ReminderItemList.Add(new ReminderItem("In 14 days", 14));
            ReminderItemList.Add(new ReminderItem("Never", -1));
        }


        /// <summary>
        /// Produces one string such as "EventTypeName=ESDDashBoard ESDContext=Startup AI=Configured
        /// PR=NotConfigured", with one pair per feature in list order.
        /// </summary>
        private string GetInitStateForTracking()
        {
            var sb = new StringBuilder();
            sb.Append("EventTypeName=ESDDashBoard ESDContext=Startup");
            foreach (var item in FeaturesList)
            {
                sb.AppendFormat(" {0}={1}", item.GetAbbreviation(), item.FeatureStatus.ToString());
            }

            return sb.ToString();
        }

        #endregion

        #region Feature counts
        public int TotalFeatures
        {
            get
            {
                return FeaturesList.Count;
            }
        }

        public int ActiveFeatures
        {
            get
            {
                return FeaturesList.Count(x => x.FeatureStatus.Equals(SetUp.Model.SubscriptionFeatureStatus.Configured));
            }
        }

        public String ActivatedFeaturesInfo
        {
            get
            {
                // With 3 of 4 features configured this gives "3/4".
                var activeFeaturesCnt = FeaturesList.Count(x => x.FeatureStatus.Equals(SetUp.Model.SubscriptionFeatureStatus.Configured));
                var totalCount = FeaturesList.Count;
                return String.Format("{0}/{1}", activeFeaturesCnt, totalCount);
            }
        }

        public double ActiveAndTotalFeaturesRatio
        {
            get
            {
                // Guards against an empty list. 3 of 4 configured gives 0.75.
                return TotalFeatures == 0 ? 0 : (double)ActiveFeatures / TotalFeatures;
            }
        }

        #endregion

        #region SetClickHandler methods

        /// <summary>
        /// Assigning by key replaces any handler already registered for that abbreviation. Keys
        /// must match abbreviations exactly, case included.
        /// </summary>
        public void SetStartClickHandler(string featureAbbreviation, Action<SubscriptionFeatureBase> handlerAction)
        {
            _startClickHandlers[featureAbbreviation] = handlerAction;
        }

        public void SetGoClickHandler(string featureAbbreviation, Action<SubscriptionFeatureBase> handlerAction)
        {
            _goClickHandlers[featureAbbreviation] = handlerAction;
        }

        #endregion

        #region CommandHandler methods

        /// <summary>
        /// Searches only FeaturesList, so hidden features and unknown abbreviations do nothing. A
        /// registered Start handler wins over NotConfiguredQbCommand, and with neither the click is
        /// ignored.
        /// </summary>
        public void HandleStart(String featureAbbreviation)
        {
            var feature = FeaturesList.FirstOrDefault(x => x.GetAbbreviation().Equals(featureAbbreviation));
            if (feature == null) return;
            if (_startClickHandlers.ContainsKey(feature.GetAbbreviation()))
            {
                _startClickHandlers[feature.GetAbbreviation()](feature);
            }
            else if (!string.IsNullOrEmpty(feature.NotConfiguredQbCommand))
            {
                _subscriptionFeaturesHelper.ExecQBCommand(feature.NotConfiguredQbCommand);
            }
        }

        public void HandleGo(String featureAbbreviation)
        {
            var feature = FeaturesList.FirstOrDefault(x => x.GetAbbreviation().Equals(featureAbbreviation));
            if (feature == null) return;
            // Only the command-string path sends the GoFeatureClick tracking event. Registered Go
            // handlers are called without it.
            if (_goClickHandlers.ContainsKey(feature.GetAbbreviation()))
            {
                _goClickHandlers[feature.GetAbbreviation()](feature);
            }
            else if (!string.IsNullOrEmpty(feature.ConfiguredQbCommand))
            {
                _subscriptionFeaturesHelper.ExecQBCommand(feature.ConfiguredQbCommand);

                var trackGoFeature = String.Format("EventTypeName=ESDDashBoard ESDContext=GoFeatureClick Feature={0}",
                    feature.GetAbbreviation());

                _subscriptionFeaturesHelper.TrackESDScreenEvents(trackGoFeature); // track user go to feature 
            }
        }

        #endregion

        private bool CanCheckoutEnterpriseClicked(object arg) { return true; }

        /// <summary>
        /// The Everything Enterprise help link is fetched first. For Diamond, the questions help
        /// link replaces both the URL and the tracking context. The resulting URL is opened through
        /// a qbw:qbbrowser command.
        /// </summary>
        private void CheckoutEnterpriseClicked(object obj)
        {
            const String hapEverythingEnterprise = "HAP_EVERYTHING_ENTERPRISE";
            const String hapQuestions = "HAP_QUESTIONS_DIAMOND";
            string url = String.Empty;
            const String enterpriseCheckoutText = "EventTypeName = ESDDashBoard ESDContext = ";

            var trackEnterprise = enterpriseCheckoutText;

            trackEnterprise += "EverythingEnterpriseClick";
            QBURLBundleProxy.GetHelpUrl(hapEverythingEnterprise, ref url, "");

            if (_subscriptionFeaturesHelper.IsDiamond())
            {
                trackEnterprise = enterpriseCheckoutText;
                trackEnterprise += "QuestionsHelpClick";

                QBURLBundleProxy.GetHelpUrl(hapQuestions, ref url, "");
            }
            _subscriptionFeaturesHelper.ExecQBCommand("qbw:qbbrowser?url=" + url);

            _subscriptionFeaturesHelper.TrackESDScreenEvents(trackEnterprise);
        }

        /// <summary>
        /// This opens the instructions page of the particular feature.
        /// </summary>
        /// <param name="featureName">The name of the feature whose instructions are to be opened.</param>
        public void GrabInstructions(string featureName)
        {
            // First throws InvalidOperationException if no listed feature has that name.
            var requestedFeature = FeaturesList.First(x => x.FeatureName.Equals(featureName));
            requestedFeature.GrabInstructions();
        }

        public bool CanGrabInstructions(string arg) { return true; }

        public void HandleFeatureActivate(string featureName)
        {
            // Like GrabInstructions, this throws when the name is not in FeaturesList. Configured
            // features go to HandleGo and NotConfigured ones to HandleStart. Any other status does
            // nothing.
            var requestedFeature = FeaturesList.First(x => x.FeatureName.Equals(featureName));
            var requestedFeatureStatus = requestedFeature.FeatureStatus;
            var requestedFeatureAbbreviation = requestedFeature.GetAbbreviation();

            if (requestedFeatureStatus.Equals(SetUp.Model.SubscriptionFeatureStatus.Configured))
            {
                HandleGo(requestedFeatureAbbreviation);
                return;
            }
            if (requestedFeatureStatus.Equals(SetUp.Model.SubscriptionFeatureStatus.NotConfigured))
            {
                HandleStart(requestedFeatureAbbreviation);
            }
        }

        public bool CanHandleFeatureActivate(string str) { return true; }

        #region INotifyPropertyHandler Impl

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied before the null check, so a subscriber removed in between cannot
        /// cause a call through null.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
