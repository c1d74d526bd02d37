/*
 * Models the dashboard entry for the e-commerce add-on, using the same cached-flag scheme as the
 * CRM entry. FeatureStatus, FeatureDetails and ShouldShowButton read _bisECommerceConfigured, and
 * only IsECommerceConfigured refreshes it, reached through the base GetCurrentFeatureStatus.
 * Availability is used by IsHidden and by the refresh. It needs major version 32 or higher, locale
 * "US" and the kill switch off, with no variant check. Failures while reading those values are
 * logged through TraceMessage and count as unavailable.
 */
using SetUp.Resources;
using SetUp.ViewModel;
using System;
using System.ComponentModel.Composition;
using ManagedCommon.Utils.Tracing;

namespace SetUp.Model
{

    [Export(typeof(SubscriptionFeatureBase))]
    public class ECommerceAddOnSubscriptionFeature : SubscriptionFeatureBase
    {
        /// <summary>
        /// Last result of IsECommerceConfigured; it stays false until that method runs, so a new
        /// instance reports NotConfigured.
        /// </summary>
        public bool _bisECommerceConfigured = false;
        public const string Abbreviation = "ECOM";

        public override SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                return _bisECommerceConfigured ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured;
            }
        }

        public override string FeatureName
        {
            get
            {
                return SubscriptionFeaturesSetupResource.ECommerceAddOnFeatureName;
            }
        }

        public override string FeatureDetails
        {
            get
            {
                // Both text choices follow the cached flag, not a fresh query.
                return _bisECommerceConfigured ? SubscriptionFeaturesSetupResource.ECommerceAddOnFeatureDetails : SubscriptionFeaturesSetupResource.ECommerceAddOnFeatureNotConfiguredDetails;
            }
        }

        public override string NotConfiguredQbCommand => "qbw:ecommerceaddon_integrate?utmsource=ESDashboard";

        public override string ConfiguredQbCommand => "qbw:ecommerceaddon_integrate?utmsource=ESDashboard";
        public override bool HasInstructions
        {
            get
            {
                // With no instructions, the base GrabInstructions returns at once.
                return false;
            }
        }

        public override string UnconfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.ECommerceAddOnUnconfiguredLinkText;
            }
        }
        public override string ConfiguredLinkText
        {
            get
            {
                return SubscriptionFeaturesSetupResource.ECommerceAddOnConfiguredLinkText;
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
                return SubscriptionFeaturesSetupResource.ECommerceAddOnTooltip;
            }
        }
        public override bool IsHidden
        {
            get
            {
                return !IsECommerceAvailable();
            }
        }

        public override int FeatureIndex
        {
            get
            {
                return 1;
            }
        }

        protected override bool IsFeatureStatusConfigured()
        {
            return IsECommerceConfigured();
        }

        public override string GetAbbreviation()
        {
            return Abbreviation;
        }

        public override bool ShouldShowButton
        {
            get
            {
                // The button appears only while the cached flag is false.
                return !_bisECommerceConfigured;
            }
        }

        private bool IsECommerceAvailable()
        {
            bool bisECommerceAvailable = false;
            try
            {
                Func<string, string> _aceValueHelper = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;
                // Example: a major version of 31 makes the result false even for locale "US". A
                // non-numeric value makes Int32.Parse throw, which the catch turns into false.
                int major = Int32.Parse(_aceValueHelper("Application.MajorVersion"));
                string locale = _aceValueHelper("Application.Locale");
                bool isKillSwitchEnabled = SetUp.ViewModel.ECommerceAddOnIntegrationHelper.iskillswitchEnabled();
                bisECommerceAvailable = (major >= 32 && locale.Equals("US") && !isKillSwitchEnabled);
            }
            catch(Exception ex)
            {
                // Any exception, including one from the kill-switch check, is logged and leaves
                // the result at its initial false, so IsHidden returns true.
                TraceMessage.Error("Exception in IsECommerceAvailable " + ex);
            }
            return bisECommerceAvailable;
        }

        private bool IsECommerceConfigured()
        {
            // Cleared before the check, so an add-on that has become unavailable reads as not
            // configured.
            _bisECommerceConfigured = false;
            if (IsECommerceAvailable())
            {
                Func<string, string> _aceValueHelper = SubscriptionHelperSingleton.GetInstance().GetAceVariableValue;
                // This read sits outside the try in IsECommerceAvailable, so an exception here
                // reaches the caller; only the exact value "1" counts as connected.
                _bisECommerceConfigured = _aceValueHelper("Application.IsECommerceConnected").Equals("1");
            }
            return _bisECommerceConfigured;
        }

    }
}
