/*
 * Models a dashboard entry that is never hidden. It counts as configured when
 * SubscriptionHelperSingleton.GetPaymentAuthId returns text that is non-empty after trimming.
 * FeatureStatus and IsFeatureStatusConfigured apply that same test on each read, so they agree
 * unless the id changes between the two calls. No instructions are offered, so only the status,
 * the command strings and the link text vary.
 */
using SetUp.Resources;
using SetUp.ViewModel;
using System.ComponentModel.Composition;


namespace SetUp.Model
{

    [Export(typeof(SubscriptionFeatureBase))]
    public class PaymentsSubscriptionFeature : SubscriptionFeatureBase
    {
        public const string Abbreviation = "PM";
        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                // Trim runs before the emptiness test, so the id must be non-null here. An id of "
                // " trims to "" and gives NotConfigured, while " 12 " gives Configured.
                return (string.IsNullOrEmpty(SubscriptionHelperSingleton.GetInstance().GetPaymentAuthId().Trim()) ? SubscriptionFeatureStatus.NotConfigured : SubscriptionFeatureStatus.Configured);

            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.PaymentsSubscriptionFeatureName;
            }

        }

        public override string FeatureDetails
        {
            get
            {
                return SubscriptionFeaturesSetupResource.PaymentsSubscriptionFeatureDetails;
            }

        }

        public override string NotConfiguredQbCommand => "qbw:LearnCCProcessingOptionsOnMainMenu"
                                                             ;
        public override string ConfiguredQbCommand => "qbw:recvpmts"
                                                         ;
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
                return SubscriptionFeaturesSetupResource.PaymentsSubscriptionConfiguredLinkText;
            }
        }
        public override bool HasToolTip
        {
            get
            {
                // No tooltip, though FeatureToolTip returns resource text.
                return false;
            }

        }

        public override string FeatureToolTip
        {
            get
            {
                return SubscriptionFeaturesSetupResource.PaymentsSubscriptionTooltip;
            }
        }

        public override bool IsHidden
        {
            get
            {
                // Always shown, overriding the base default of hidden.
                return false;
            }
        }

        public override int FeatureIndex
        {
            get
            {
                return 9;
            }
        }

        protected override bool IsFeatureStatusConfigured()
        {
            // Same test as FeatureStatus, so GetCurrentFeatureStatus matches it for the same id.
            return !(string.IsNullOrEmpty(SubscriptionHelperSingleton.GetInstance().GetPaymentAuthId().Trim()));
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }
    }
}
