/*
 * Models the dashboard entry whose status comes from
 * SubscriptionHelperSingleton.IsAdvancedPricingEnabled. FeatureStatus, HasInstructions and
 * IsFeatureStatusConfigured each call it again on every read, so their values track the current
 * setting without any cached field. The base class turns FeatureStatus into the button text and
 * the icon key, and compares it with GetCurrentFeatureStatus to detect a change. GrabInstructions
 * uses HasInstructions and GrabInstructionQbCommand to decide whether to run a command and which
 * one.
 */
using SetUp.Resources;
using SetUp.ViewModel;
using System.ComponentModel.Composition;

namespace SetUp.Model
{

    /// <summary>
    /// Exported through MEF under the SubscriptionFeatureBase contract, like the other feature
    /// classes here.
    /// </summary>
    [Export(typeof(SubscriptionFeatureBase))]
    public class AdvancedPricingSubscriptionFeature : SubscriptionFeatureBase
    {
        /// <summary>
        /// GetAbbreviation returns this, and GrabInstructions appends it to its tracking string as
        /// Feature=AP.
        /// </summary>
        public const string Abbreviation = "AP";
        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                return (SubscriptionHelperSingleton.GetInstance().IsAdvancedPricingEnabled() ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured);
            }
        }
        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedPricingFeatureName;
            }
        }

        public override string FeatureDetails
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedPricingFeatureDetails;
            }

        }

        /// <summary>
        /// Paired with the NotConfigured status; it names the sales preferences tab.
        /// </summary>
        public override string NotConfiguredQbCommand => "qbw:preferences?tab=sales";
        public override string ConfiguredQbCommand => "qbw:qbhelp?action=show&hapid=HAP_ADV_PRICING_TURN_ON_02&scope=topic&mode=default";
        public override bool HasInstructions
        {
            get
            {
                // Negation of the enabled check, so instructions exist only while FeatureStatus is
                // NotConfigured.
                return !(SubscriptionHelperSingleton.GetInstance().IsAdvancedPricingEnabled());
            }

        }
        public override string ConfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedPricingConfiguredLinkText;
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
                return SubscriptionFeaturesSetupResource.AdvancedPricingTooltip;
            }
        }
        public override bool IsHidden
        {
            get
            {
                // Hidden unless the host expression Application.HasEPRICE evaluates to true.
                return !(SubscriptionHelperSingleton.GetInstance().EvaluateAceExpression("Application.HasEPRICE"));
            }
        }
        public override int FeatureIndex
        {
            get
            {
                return 6;
            }
        }
        protected override bool IsFeatureStatusConfigured()
        {
            return SubscriptionHelperSingleton.GetInstance().IsAdvancedPricingEnabled();
        }
        public override string GetAbbreviation()
        {
            return Abbreviation;
        }
        public override string GrabInstructionQbCommand
        {
            get
            {
                // Selects the help topic by status; the NotConfigured branch returns the same
                // command as ConfiguredQbCommand.
                if (this.FeatureStatus.Equals(SubscriptionFeatureStatus.Configured))
                {
                    return "qbw:qbhelp?action=show&hapid=HAP_ADV_Pricing_Turn_On_01&scope=topic&mode=default";
                }
                else
                {
                    return "qbw:qbhelp?action=show&hapid=HAP_ADV_PRICING_TURN_ON_02&scope=topic&mode=default";
                }
            }
        }
    }
}
