/*
 * Models a dashboard entry that is never hidden. Its status is Configured exactly when
 * SubscriptionHelperSingleton.GetLoginState returns a state whose CurrentState is
 * IAMLoginState.Online. FeatureStatus and IsFeatureStatusConfigured repeat that test on every
 * read. Both command strings are empty and HasInstructions is false, so the entry supplies no
 * command and the base GrabInstructions returns at once.
 */
using LeftNavigationPane.MyApplications.Model;
using SetUp.Resources;
using SetUp.ViewModel;
using System.ComponentModel.Composition;

namespace SetUp.Model
{

    [Export(typeof(SubscriptionFeatureBase))]
    public class FieldServiceManagementSubscriptionFeature : SubscriptionFeatureBase
    {
        public const string Abbreviation = "FSM";

        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                // The && skips the second GetLoginState call when the first returns null, and a
                // null state gives NotConfigured.
                return (SubscriptionHelperSingleton.GetInstance().GetLoginState() != null && SubscriptionHelperSingleton.GetInstance().GetLoginState().CurrentState == IAMLoginState.Online) ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured;
            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.FieldServiceManagementFeatureName;
            }

        }

        public override string FeatureDetails
        {
            get
            {
                return SubscriptionFeaturesSetupResource.FieldServiceManagementFeatureDetails;
            }

        }

        public override string NotConfiguredQbCommand => string.Empty;

        public override string ConfiguredQbCommand => string.Empty;
        public override bool HasInstructions
        {
            get
            {
                return false;
            }
        }

        public override string ConfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.FieldServiceManagemenConfiguredLinkText;
            }
        }
        public override bool HasToolTip
        {
            get
            {
                return false;
            }

        }

        public override string FeatureToolTip
        {
            get
            {
                // A literal rather than a SubscriptionFeaturesSetupResource entry; HasToolTip is
                // false.
                return "Safeguard your most valuable information with automatic backups.";
            }
        }

        public override bool IsHidden
        {
            get
            {
                // Always shown, unlike the base default of hidden.
                return false;
            }
        }

        public override int FeatureIndex
        {
            get
            {
                // The highest FeatureIndex among the feature classes here.
                return 11;
            }
        }

        protected override bool IsFeatureStatusConfigured()
        {
            return (SubscriptionHelperSingleton.GetInstance().GetLoginState() != null && SubscriptionHelperSingleton.GetInstance().GetLoginState().CurrentState == IAMLoginState.Online) ;
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }
    }
}
