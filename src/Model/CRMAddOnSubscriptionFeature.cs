/*
 * Models the dashboard entry for the CRM add-on, whose status lives in the _bisCRMConfigured field
 * rather than being queried on each read. FeatureStatus, FeatureDetails and ShouldShowButton read
 * that field. Only IsCRMConfigured refreshes it, reached through the base GetCurrentFeatureStatus;
 * until then the entry reports NotConfigured. IsHidden and IsCRMConfigured both run
 * IsCRMAvailable, which reads host variables through GetAceVariableValue and the kill switch from
 * CRMAddOnIntegrationHelper.
 */
using SetUp.Resources;
using SetUp.ViewModel;
using System;
using System.ComponentModel.Composition;

namespace SetUp.Model
{

    [Export(typeof(SubscriptionFeatureBase))]
    public class CRMAddOnSubscriptionFeature : SubscriptionFeatureBase
    {
        /// <summary>
        /// Cached result of the last IsCRMConfigured call; false until that method first runs.
        /// </summary>
        public bool _bisCRMConfigured = false;
        public const string Abbreviation = "CRM";

        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                return _bisCRMConfigured ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured;
            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.CRMAddOnFeatureName;
            }

        }

        public override string FeatureDetails
        {
            get
            {
                // The details text switches with the cached flag, so it changes only after
                // IsCRMConfigured has run.
                return _bisCRMConfigured ? SubscriptionFeaturesSetupResource.CRMAddOnFeatureDetails : SubscriptionFeaturesSetupResource.CRMAddOnFeatureNotConfiguredDetails;
            }

        }

        public override string NotConfiguredQbCommand => "qbw:crmaddon_integrate?utmsource=ESDashboard";

        public override string ConfiguredQbCommand => "qbw:crmaddon_integrate?utmsource=ESDashboard";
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
                return SubscriptionFeaturesSetupResource.CRMAddOnUnconfiguredLinkText;
            }
        }
        public override string ConfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.CRMAddOnConfiguredLinkText;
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
                return SubscriptionFeaturesSetupResource.CRMAddOnTooltip;
            }
        }
        public override bool IsHidden
        {
            get
            {
                return !IsCRMAvailable();
            }
        }

        public override int FeatureIndex
        {
            get
            {
                return 2;
            }
        }

        protected override bool IsFeatureStatusConfigured()
        {
            return IsCRMConfigured();
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }

        public override bool ShouldShowButton
        {
            get
            {
                // The button is shown only while the cached flag says not connected.
                return !_bisCRMConfigured;
            }
        }

        private bool IsCRMAvailable()
        {
            Func<string, string> _aceValueHelper = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;
            bool bisCRMFeatureAvailable = false;
            // Int32.Parse throws on a non-numeric version value, and nothing here catches it. The
            // exception reaches whoever read IsHidden or called IsCRMConfigured.
            int major = Int32.Parse(_aceValueHelper("Application.MajorVersion"));
            string locale = _aceValueHelper("Application.Locale");
            string varient = _aceValueHelper("Application.FSPVariant");
            bool isKillSwitchEnabled = SetUp.ViewModel.CRMAddOnIntegrationHelper.iskillswitchEnabled();
            // Every condition must hold. For example, major 30, locale "US", variant "Diamond" and
            // the kill switch off give true. Major 29 or locale "us" give false, because
            // string.Equals compares ordinally and case-sensitively.
            bisCRMFeatureAvailable = (major >= 30 && locale.Equals("US") && varient.Equals("Diamond") && !isKillSwitchEnabled);
            return bisCRMFeatureAvailable;
        }

        private bool IsCRMConfigured()
        {
            // Reset first, so an unavailable feature reports not configured even if an earlier
            // call found it connected.
            _bisCRMConfigured = false;
            if (IsCRMAvailable())
            {
                Func<string, string> _aceValueHelper = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;
                // Only the exact value "1" counts as connected; "0" or "true" leave the flag
                // false.
                _bisCRMConfigured = _aceValueHelper("Application.IsCRMConnected").Equals("1");
            }
            return _bisCRMConfigured;
        }

    }
}
