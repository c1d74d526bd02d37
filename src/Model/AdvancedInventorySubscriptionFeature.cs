/*
 * Models one dashboard entry whose status depends on
 * SubscriptionHelperSingleton.AreAdvancedInventoryItemsConfigured. FeatureStatus, HasInstructions
 * and IsFeatureStatusConfigured each query it again on every read instead of caching it. The base
 * class builds on these overrides: ConfigureButtonText and IconImageKey follow FeatureStatus, and
 * GetCurrentFeatureStatus follows IsFeatureStatusConfigured. GrabInstructions runs
 * GrabInstructionQbCommand only while HasInstructions is true, which here means only while the
 * items are not configured.
 */
using SetUp.Resources;
using SetUp.ViewModel;
using System.ComponentModel.Composition;

namespace SetUp.Model
{

    /// <summary>
    /// The MEF Export makes this class available to imports of the SubscriptionFeatureBase
    /// contract.
    /// </summary>
    [Export(typeof(SubscriptionFeatureBase))]
    public class AdvancedInventorySubscriptionFeature : SubscriptionFeatureBase
    {
        /// <summary>
        /// Returned by GetAbbreviation, so the tracking string built in GrabInstructions ends in
        /// Feature=AI.
        /// </summary>
        public const string Abbreviation = "AI";
        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                return (SubscriptionHelperSingleton.GetInstance().AreAdvancedInventoryItemsConfigured() ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured);
            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedInventoryFeatureName;
            }

        }

        public override string FeatureDetails
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedInventoryFeatureDetails;
            }

        }

        public override string NotConfiguredQbCommand => "qbw:preferences?tab=inventory";

        public override string ConfiguredQbCommand => "qbw:qbhelp?action=show&hapid=HAP_ADV_INV_TURN_ON_02&scope=topic&mode=default";

        public override bool HasInstructions
        {
            get
            {
                // True exactly when FeatureStatus is NotConfigured, so the base GrabInstructions
                // returns early once the items are configured.
                return !(SubscriptionHelperSingleton.GetInstance().AreAdvancedInventoryItemsConfigured());
            }

        }

        public override string ConfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedInventoryConfiguredLinkText;
            }
        }
        public override bool HasToolTip
        {
            get
            {
                // Stays false even though FeatureToolTip returns resource text.
                return false;
            }

        }
        public override string FeatureToolTip
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedInventoryTooltip;
            }
        }
        public override bool IsHidden
        {
            get
            {
                // The entry is hidden unless the host expression Application.IsMLI evaluates to
                // true.
                return !(SubscriptionHelperSingleton.GetInstance().EvaluateAceExpression("Application.IsMLI"));
            }
        }

        public override int FeatureIndex
        {
            get
            {
                return 5;
            }
        }

        protected override bool IsFeatureStatusConfigured()
        {
            return SubscriptionHelperSingleton.GetInstance().AreAdvancedInventoryItemsConfigured();
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }

        public override string GrabInstructionQbCommand
        {
            get
            {
                // Chooses between two help-topic commands by the current status; the
                // not-configured one is the same string as ConfiguredQbCommand.
                if (this.FeatureStatus.Equals(SubscriptionFeatureStatus.Configured))
                {
                    return "qbw:qbhelp?action=show&hapid=HAP_ADV_INV_Turn_ON_01&scope=topic&mode=default";
                }
                else
                {
                    return "qbw:qbhelp?action=show&hapid=HAP_ADV_INV_TURN_ON_02&scope=topic&mode=default";
                }
            }
        }
    }
}
