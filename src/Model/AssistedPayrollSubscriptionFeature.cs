/*
 * Represents the assisted payroll entry in a set of subscription features, exported for
 * composition under the SubscriptionFeatureBase type. Its status, commands, link texts and
 * visibility all come from string flags read through SubscriptionHelperSingleton's
 * GetAceVariableValue and compared against "1" or "0". Three private predicates (active, upgrade
 * and enhanced) combine those flags. IsFeatureStatusConfigured joins the first two, and
 * FeatureStatus, HasInstructions and GrabInstructionQbCommand all build on it. Nothing is cached,
 * so each property read queries the flags again.
 */
using ManagedCommon.Utils.Tracing;
using SetUp.Resources;
using SetUp.ViewModel;
using System;
using System.ComponentModel.Composition;

namespace SetUp.Model
{
    /// <summary>
    /// Exporting under the base type lets composition collect this class together with every other
    /// SubscriptionFeatureBase export.
    /// </summary>
    [Export(typeof(SubscriptionFeatureBase))]
    public class AssistedPayrollSubscriptionFeature : SubscriptionFeatureBase
    {
        public const string Abbreviation = "ASP";

        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                // Configured means active and not in the upgrade state. Active needs
                // Payroll.DiamondAssisted to be "1" and upgrade needs it to be "0", so while that
                // flag reads the same on both calls, only the active check decides the result.
                if (!IsFeatureStatusConfigured())
                {
                    return SubscriptionFeatureStatus.NotConfigured;
                }
                else
                {
                    return SubscriptionFeatureStatus.Configured;
                }
            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AssistedPayrollFeatureName;
            }
        }

        public override string FeatureDetails
        {
            get
            {
                return SubscriptionFeaturesSetupResource.AssistedPayrollFeatureDetails;
            }
        }

        public override string NotConfiguredQbCommand
        {
            get
            {
                // Upgrade alone can already hold through Payroll.Assisted = "1", so the enhanced
                // check narrows the switch action. For example, Assisted "1" with both
                // StandardOrEnhanced flags "0" gives upgrade true and enhanced false, which yields
                // the EnableDAP command.
                if (IsUpgradeToAssistedPayroll() && IsEnhancedPayroll())
                {
                    return "qbw:activate_diamond_assisted?Action=SwitchToDAP&AccessPoint=ESDashboard";
                }
                else
                {
                    return "qbw:activate_diamond_assisted?Action=EnableDAP&AccessPoint=ESDashboard";
                }
            }
        }

        public override string ConfiguredQbCommand
        {
            get
            {
                // This property is only meaningful once the feature is active. Otherwise it logs
                // an error and returns an empty command.
                if (IsActiveAssistedDiamondPayroll())
                {
                    return "qbw:employee_domain?context=Dashboard";
                }
                else
                {
                    TraceMessage.Error("Active assisted payroll should be true after configuration");
                    return string.Empty;
                }
            }
        }

        public override bool HasInstructions
        {
            get
            {
                return !IsFeatureStatusConfigured();
            }
        }

        public override string GrabInstructionQbCommand
        {
            get
            {
                // This test has the same condition as HasInstructions, so the help command is
                // returned exactly when instructions are offered.
                if (!FeatureStatus.Equals(SubscriptionFeatureStatus.Configured))
                {
                    return "qbw:qbhelp?action=show&hapid=HAP_ASS_PAYROLL_INSTR&scope=topic&mode=default";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override string UnconfiguredLinkText
        {
            get
            {
                // The text is chosen under the same condition as NotConfiguredQbCommand, so the
                // link text and its command stay paired.
                if (IsUpgradeToAssistedPayroll() && IsEnhancedPayroll())
                {
                    return SubscriptionFeaturesSetupResource.AssistedPayrollUnconfiguredLinkTextUpgradeAssisted;
                }
                else
                {
                    return SubscriptionFeaturesSetupResource.AssistedPayrollUnconfiguredLinkText;
                }
            }
        }

        public override string ConfiguredLinkText
        {
            get
            {
                if (IsActiveAssistedDiamondPayroll())
                {
                    return SubscriptionFeaturesSetupResource.AssistedPayrollConfiguredLinkTextPayrollCenter;
                }
                else
                {
                    TraceMessage.Error("Active assisted payroll should be true after configuration");
                    return string.Empty;
                }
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
                return SubscriptionFeaturesSetupResource.AssistedPayrollTooltip;
            }
        }

        public override bool IsHidden
        {
            get
            {
                // The feature is hidden whenever Payroll.DiamondEnabledAndActive is anything but
                // "1".
                return !ShouldShowAssistedPayroll();
            }
        }

        public override int FeatureIndex { get => 3; }

        protected override bool IsFeatureStatusConfigured()
        {
            return IsActiveAssistedDiamondPayroll() &&
                !IsUpgradeToAssistedPayroll();
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }

        /// <summary>
        /// Active requires all four groups to hold. Each flag is compared as an exact string, so
        /// any other value, such as "" or "true", counts as a mismatch and makes the result false.
        /// </summary>
        private bool IsActiveAssistedDiamondPayroll()
        {
            Func<string, string> getAceVariableValue = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;

            var P1_ActiveAssistedDiamond = getAceVariableValue("Payroll.DiamondEnabledAndActive").Equals("1");
            var P2_ActiveAssistedDiamond = getAceVariableValue("Payroll.DiamondAssisted").Equals("1") &&
                getAceVariableValue("Payroll.Assisted").Equals("1");
            var P3_ActiveAssistedDiamond = getAceVariableValue("Payroll.MenuStateStandard").Equals("0")
                && getAceVariableValue("Payroll.MenuStateEnhanced").Equals("0");
            var P4_ActiveAssistedDiamond =
                getAceVariableValue("PROutsourced").Equals("0") &&
                getAceVariableValue("Payroll.AllowManualCalc").Equals("0") &&
                getAceVariableValue("Payroll.BoughtButNotActivated").Equals("0");
            var isActiveAssistedDiamondPayroll = P1_ActiveAssistedDiamond && P2_ActiveAssistedDiamond && P3_ActiveAssistedDiamond && P4_ActiveAssistedDiamond;
            return isActiveAssistedDiamondPayroll;
        }

        private bool ShouldShowAssistedPayroll()
        {
            Func<string, string> getAceVariableValue = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;

            var ShouldShowAssistedDiamond =
                getAceVariableValue("Payroll.DiamondEnabledAndActive").Equals("1");

            return ShouldShowAssistedDiamond;
        }

        /// <summary>
        /// The upgrade state needs the diamond flag enabled, assisted or enhanced payroll already
        /// present, and DiamondAssisted, PROutsourced, AllowManualCalc and BoughtButNotActivated
        /// all "0". These are the same last three checks that the active test applies.
        /// </summary>
        private bool IsUpgradeToAssistedPayroll()
        {
            Func<string, string> getAceVariableValue = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;

            var P1_UpgradeToAP =
                getAceVariableValue("Payroll.DiamondEnabledAndActive").Equals("1") &&
                (getAceVariableValue("Payroll.Assisted").Equals("1") || (IsEnhancedPayroll()));
            var isUpgradeToAP = P1_UpgradeToAP && getAceVariableValue("Payroll.DiamondAssisted").Equals("0") &&
                getAceVariableValue("PROutsourced").Equals("0") && getAceVariableValue("Payroll.AllowManualCalc").Equals("0") &&
                getAceVariableValue("Payroll.BoughtButNotActivated").Equals("0");
            return isUpgradeToAP;
        }

        /// <summary>
        /// Either the standard/enhanced flag or its disk counterpart reading "1" is enough to count
        /// as enhanced payroll.
        /// </summary>
        private bool IsEnhancedPayroll()
        {
            Func<string, string> getAceVariableValue = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;
            return (getAceVariableValue("Payroll.StandardOrEnhanced").Equals("1") || getAceVariableValue("Payroll.StandardOrEnhancedDisk").Equals("1"));
        }
    }
}
