/*
 * Models a dashboard entry that reads every answer afresh from host variables through
 * SubscriptionHelperSingleton.GetAceVariableValue, with no cached field. IsHidden depends on
 * IsTSheetsAvailable. FeatureStatus and IsFeatureStatusConfigured depend on IsTSheetsConfigured,
 * which repeats the availability conditions and also needs deep or web-connector integration.
 * ConfiguredQbCommand picks its command from the same two integration flags, and HasInstructions
 * stays false.
 */
using SetUp.Resources;
using SetUp.ViewModel;
using System;
using System.ComponentModel.Composition;

namespace SetUp.Model
{

    [Export(typeof(SubscriptionFeatureBase))]
    public class TSheetsSubscriptionFeature : SubscriptionFeatureBase
    {
        public const string Abbreviation = "TS";

        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                // Each read re-queries all the host variables through IsTSheetsConfigured.
                return IsTSheetsConfigured() ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured;
            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.TSheetsFeatureName;
            }

        }

        public override string FeatureDetails
        {
            get
            {
                return SubscriptionFeaturesSetupResource.TSheetsFeatureDetails;
            }

        }

        public override string NotConfiguredQbCommand => "qbw:tsheets_integrate?utmsource=intuit_qbd_ipd_esdashboard_activate";

        public override string ConfiguredQbCommand
        {
            get
            {
                // Deep integration wins when both flags are "1"; the web-connector command is used
                // only when deep integration is not "1".
                if (IsDeepIntegrated())
                {
                    return "qbw:tsheets_use?utmsource=intuit_qbd_ipd_esdashboard_use";
                }
                else if (IsWebConnectorIntegrated())
                {
                    return "qbw:RunQBWebConnector";
                }
                // Reached when neither flag is "1": a tracking event carrying this text is sent
                // and the empty command is returned.
                SubscriptionHelperSingleton.GetInstance().TrackESDScreenEvents("Either TSheets should be WebIntegrated or DeepIntegrated");
                return string.Empty;
            }
        }
        public override bool HasInstructions
        {
            get
            {
                return false;
            }

        }

        public override string UnconfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.TSheetsUnconfiguredLinkText;
            }
        }
        public override string ConfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.TSheetsConfiguredLinkText;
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
                return SubscriptionFeaturesSetupResource.TSheetsTooltip;
            }
        }
        public override bool IsHidden
        {
            get
            {
                // Visibility needs only availability, so an entry can be shown yet NotConfigured
                // when neither integration flag is "1".
                return !IsTSheetsAvailable();
            }
        }

        public override int FeatureIndex
        {
            get
            {
                return 4;
            }
        }

        protected override bool IsFeatureStatusConfigured()
        {
            return IsTSheetsConfigured();
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }

        private bool IsDeepIntegrated()
        {
            // Only the exact value "1" counts; any other value means not integrated.
            bool isDeepIntegrated = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue("TSheets.DeepIntegrated").Equals("1");
            return isDeepIntegrated;
        }

        private bool IsWebConnectorIntegrated()
        {
            bool isWebConnectorIntegrated = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue("TSheets.WebConnectorIntegrated").Equals("1");
            return isWebConnectorIntegrated;
        }

        private bool IsTSheetsConfigured()
        {
            Func<string, string> _aceValueHelper = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;
            // Int32.Parse throws on a non-numeric version value, and nothing here catches it.
            int major = Int32.Parse(_aceValueHelper("Application.MajorVersion"));
            string locale = _aceValueHelper("Application.Locale");
            string varient = _aceValueHelper("Application.FSPVariant");
            bool isTSheetsAvailable = _aceValueHelper("TSheets.IsAvailable").Equals("1");
            // The && short-circuits, so the integration flags are read only if the earlier checks
            // pass. Example: 30, "US", "Diamond", available "1", deep "0" and web "1" give true,
            // and ConfiguredQbCommand then returns the web-connector command.
            bool isTSheetsConfigured = (major >= 30 && locale.Equals("US") && varient.Equals("Diamond") && isTSheetsAvailable && (IsDeepIntegrated() || IsWebConnectorIntegrated()));
            return isTSheetsConfigured;
        }

        private bool IsTSheetsAvailable()
        {
            Func<string, string> _aceValueHelper = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;
            bool isValidMajorVersion = Int32.Parse(_aceValueHelper("Application.MajorVersion")) >= 30;
            bool isValidLocale = _aceValueHelper("Application.Locale").Equals("US");
            // Unlike IsTSheetsConfigured, this variant check uses IsDiamond instead of comparing
            // Application.FSPVariant with "Diamond".
            bool isValidVariant = SubscriptionHelperSingleton.GetInstance().IsDiamond();
            bool isTSheetsAvailable = _aceValueHelper("TSheets.IsAvailable").Equals("1");
            // All four checks were already evaluated above; & combines them, and any false one
            // hides the entry.
            bool isTSheetsAvailArguments = isValidMajorVersion & isValidLocale & isValidVariant & isTSheetsAvailable;
            return isTSheetsAvailArguments;
        }

    }
}
