/*
 * Models a dashboard entry whose status is
 * SubscriptionHelperSingleton.HasActivePayrollSubscription, queried on every read of FeatureStatus
 * and IsFeatureStatusConfigured. Visibility combines two checks made through
 * SubscriptionHelperSingleton: a host expression and IsDiamond. The entry offers no instructions
 * and has one command string for each status.
 */
using SetUp.Resources;
using SetUp.ViewModel;
using System.ComponentModel.Composition;

namespace SetUp.Model
{

    [Export(typeof(SubscriptionFeatureBase))]
    public class PayrollSubscriptionFeature : SubscriptionFeatureBase
    {
        public const string Abbreviation = "PR";

        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                return (SubscriptionHelperSingleton.GetInstance().HasActivePayrollSubscription() ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured);
            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.PayrollSubscriptionFeatureName;
            }

        }

        public override string FeatureDetails
        {
            get
            {
                return SubscriptionFeaturesSetupResource.PayrollSubscriptionFeatureDetails;
            }

        }

        public override string NotConfiguredQbCommand => "qbw:service_keys";

        public override string ConfiguredQbCommand => "qbw:employee_domain?context=Dashboard";
        public override bool HasInstructions
        {
            get
            {
                // With HasInstructions false, the base GrabInstructions returns before running any
                // command.
                return false;
            }

        }
        public override string ConfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.PayrollSubscriptionFeatureConfiguredLinkText;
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
                return SubscriptionFeaturesSetupResource.PayrollSubscriptionTooltip;
            }
        }

        public override bool IsHidden
        {
            get
            {
                // Hidden when Payroll.IsBundlePayroll evaluates false or IsDiamond is true, so the
                // entry shows only when the expression is true and IsDiamond is false. The ||
                // short-circuits, so IsDiamond is called only when the expression is true.
                return !(SubscriptionHelperSingleton.GetInstance().EvaluateAceExpression("Payroll.IsBundlePayroll")) || SubscriptionHelperSingleton.GetInstance().IsDiamond();
            }
        }

        public override int FeatureIndex
        {
            get
            {
                return 8;
            }
        }

        protected override bool IsFeatureStatusConfigured()
        {
            return SubscriptionHelperSingleton.GetInstance().HasActivePayrollSubscription();
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }
    }
}
