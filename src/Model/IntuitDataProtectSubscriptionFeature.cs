/*
 * Models a dashboard entry that is never hidden and whose status is
 * SubscriptionHelperSingleton.IsIDPSetupDone, read again by FeatureStatus and
 * IsFeatureStatusConfigured. Each status has its own command string. The button text is
 * ConfiguredLinkText when configured and the base "Enable" otherwise, since UnconfiguredLinkText
 * is not overridden.
 */
using SetUp.Resources;
using SetUp.ViewModel;
using System.ComponentModel.Composition;

namespace SetUp.Model
{

    [Export(typeof(SubscriptionFeatureBase))]
    public class IntuitDataProtectSubscriptionFeature : SubscriptionFeatureBase
    {
        public const string Abbreviation = "IDP";
        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                return (SubscriptionHelperSingleton.GetInstance().IsIDPSetupDone() ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured);
            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.IntuitDataProtectFeatureName;
            }

        }

        public override string FeatureDetails
        {
            get
            {
                return SubscriptionFeaturesSetupResource.IntuitDataProtectFeatureDetails;
            }

        }

        public override string NotConfiguredQbCommand => "qbw:olbu_auth_and_setup";

        public override string ConfiguredQbCommand => "qbw:olbu_openolbu";
        public override bool HasInstructions
        {
            get
            {
                // No instructions, so GrabInstructions returns early and no
                // GrabInstructionQbCommand override is needed.
                return false;
            }

        }

        public override string ConfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.IntuitDataProtectConfiguredLinkText;
            }
        }
        public override bool HasToolTip
        {
            get
            {
                // No tooltip, despite the resource text in FeatureToolTip.
                return false;
            }

        }

        public override string FeatureToolTip
        {
            get
            {
                return SubscriptionFeaturesSetupResource.IntuitDataProtectTooltip;
            }
        }

        public override bool IsHidden
        {
            get
            {
                // Always shown; the base default is hidden.
                return false;
            }
        }

        public override int FeatureIndex
        {
            get
            {
                return 10;
            }
        }

        protected override bool IsFeatureStatusConfigured()
        {
            return SubscriptionHelperSingleton.GetInstance().IsIDPSetupDone();
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }
    }
}
