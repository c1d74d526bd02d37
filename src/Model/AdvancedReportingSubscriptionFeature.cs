/*
 * Models the dashboard entry whose status is read from SubscriptionHelperSingleton.IsQBARPresent
 * on each access to FeatureStatus or IsFeatureStatusConfigured. It keeps the base HasInstructions
 * of false and the empty base GrabInstructionQbCommand. As a result, the base GrabInstructions
 * returns before running any command. The same launch command is returned whichever status is
 * shown.
 */
using SetUp.Resources;
using SetUp.ViewModel;
using System.ComponentModel.Composition;

namespace SetUp.Model
{

    [Export(typeof(SubscriptionFeatureBase))]
    public class AdvancedReportingSubscriptionFeature : SubscriptionFeatureBase
    {
        /// <summary>
        /// Used by GetAbbreviation for the Feature= part of tracking strings.
        /// </summary>
        public const string Abbreviation = "AR";
        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                return (SubscriptionHelperSingleton.GetInstance().IsQBARPresent() ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured);
            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedReportingFeatureName;
            }

        }

        public override string FeatureDetails
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedReportingFeatureDetails;
            }

        }

        /// <summary>
        /// Both command properties return this string, so only the link text changes with the
        /// status; the unconfigured text is the base "Enable".
        /// </summary>
        public override string NotConfiguredQbCommand => "qbw:launch_qbar";
        public override string ConfiguredQbCommand => "qbw:launch_qbar";
        public override string ConfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedReportingConfiguredLinkText;
            }
        }
        public override bool HasToolTip
        {
            get
            {
                // No tooltip is shown, though FeatureToolTip returns resource text.
                return false;
            }

        }
        public override string FeatureToolTip
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AdvancedReportingTooltip;
            }
        }
        public override bool IsHidden
        {
            get
            {
                // Hidden unless the host expression Application.HasCAR2 evaluates to true.
                return !(SubscriptionHelperSingleton.GetInstance().EvaluateAceExpression("Application.HasCAR2"));
            }
        }
        public override int FeatureIndex
        {
            get
            {
                return 7;
            }
        }
        protected override bool IsFeatureStatusConfigured()
        {
            return SubscriptionHelperSingleton.GetInstance().IsQBARPresent();
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }
    }
}
