/*
 * Checks the add-on feature cards the dashboard shows by driving the native host through two
 * imported bridge functions. HostSet writes a host value. HostGet reads a value, or what the host
 * recorded for the last command, a tracking event or a preference. Most tests first call Host,
 * which rewrites every key in its default list before applying its overrides, and some then change
 * single values with HostSet. Most card properties read the host when asked, but the CRM card
 * keeps its status until GetCurrentFeatureStatus is called.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using SetUp.Model;
using SetUp.ViewModel;
using Xunit;
using SubscriptionFeatureStatus = SetUp.Model.SubscriptionFeatureStatus;

namespace SetUp.Tests
{
    /// <summary>
    /// The add-on features dashboard's features, as the dashboard reads and runs them, through the
    /// program's helper over the native host stand-in.
    /// </summary>
    [Collection("Host")]
    public class FeaturesTests
    {
        /// <summary>
        /// Writes one named host value; tests call it through Host and also directly, to change a
        /// single value without resetting the others.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        private static extern void HostSet(string name, string value);

        /// <summary>
        /// Reads back from the host; the last:, track: and pref: keys used below return the
        /// recorded last command, tracking event or stored preference.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        private static extern string HostGet(string key);

        /// <summary>
        /// One shared helper instance, used to run host commands and to read and write the
        /// dashboard's preferences.
        /// </summary>
        private static readonly ISubscriptionFeaturesHelper Helper = SubscriptionHelperSingleton.GetInstance();

        /// <summary>A US Diamond host of version 32 with nothing turned on.</summary>
        private static void Host(params string[] settings)
        {
            // The base state: version 32, US locale, Diamond variant, every flag at 0 and an empty
            // Payments.AuthId.
            var values = new[] { "Application.MajorVersion=32", "Application.Locale=US", "Application.FSPVariant=Diamond",
                "Application.IsMLI=0", "Application.HasEPRICE=0", "Application.HasCAR2=0", "Payroll.IsBundlePayroll=0",
                "Payroll.DiamondEnabledAndActive=0", "TSheets.IsAvailable=0", "Application.IsCRMConnected=0",
                "AdvancedInventory.IsConfigured=0", "OnlineBackup.IsSetUp=0", "Payments.AuthId=", "SampleCompanyFile=0" };
            // The overrides come after the defaults, so a key given in settings is written after
            // its default. Split with a limit of 2 cuts at the first '=' only, so an empty value
            // still yields two parts.
            foreach (var pair in values.Concat(settings).Select(s => s.Split(new[] { '=' }, 2)))
            {
                HostSet(pair[0], pair[1]);
            }
        }

        /// <summary>
        /// One instance of each of the eleven cards, shared by all tests; their properties are
        /// reread at each use, so they follow whatever the host holds at that moment.
        /// </summary>
        private static readonly SubscriptionFeatureBase[] All =
        {
            new AdvancedInventorySubscriptionFeature(), new AdvancedPricingSubscriptionFeature(), new AdvancedReportingSubscriptionFeature(),
            new AssistedPayrollSubscriptionFeature(), new CRMAddOnSubscriptionFeature(), new ECommerceAddOnSubscriptionFeature(),
            new FieldServiceManagementSubscriptionFeature(), new IntuitDataProtectSubscriptionFeature(), new PaymentsSubscriptionFeature(),
            new PayrollSubscriptionFeature(), new TSheetsSubscriptionFeature()
        };

        /// <summary>
        /// Abbreviations of the cards that are not hidden, sorted so the expected arrays do not
        /// depend on the order of All.
        /// </summary>
        private static string[] Visible()
        {
            return All.Where(f => !f.IsHidden).Select(f => f.GetAbbreviation()).OrderBy(a => a).ToArray();
        }

        [Fact]
        public void DashboardShowsTheFeaturesTheHostOffers()
        {
            Host();
            // With only the defaults, five cards show and the cards gated on a host flag stay
            // hidden.
            Assert.Equal(new[] { "CRM", "ECOM", "FSM", "IDP", "PM" }, Visible());

            // Turning on these five flags adds exactly AI, AP, AR, ASP and TS; PR stays hidden.
            Host("Application.IsMLI=1", "Application.HasEPRICE=1", "Application.HasCAR2=1", "Payroll.DiamondEnabledAndActive=1", "TSheets.IsAvailable=1");
            Assert.Equal(new[] { "AI", "AP", "AR", "ASP", "CRM", "ECOM", "FSM", "IDP", "PM", "TS" }, Visible());

            // Bundled payroll shows outside Diamond only; CRM and time tracking need Diamond, e-commerce version 32.
            Host("Payroll.IsBundlePayroll=1", "Application.FSPVariant=Pro", "TSheets.IsAvailable=1", "Application.MajorVersion=31");
            // The flags from the previous call are back to 0 because Host rewrote them, so only
            // four cards remain.
            Assert.Equal(new[] { "FSM", "IDP", "PM", "PR" }, Visible());
        }

        [Fact]
        public void EveryFeatureCardHasItsIconsInTheDashboard()
        {
            string dir = AppContext.BaseDirectory;
            // Walks up from the test output folder until it finds the one holding the window's
            // XAML, so the source file itself is checked.
            while (!File.Exists(Path.Combine(dir, "src", "Windows", "SubscriptionFeaturesWindow.xaml")))
            {
                // Trimming a trailing separator first makes GetDirectoryName return the parent
                // folder instead of the same folder.
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            // The XAML namespace, needed to read x:Key; an element without a key adds a null entry
            // to the list.
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var keys = XDocument.Load(Path.Combine(dir, "src", "Windows", "SubscriptionFeaturesWindow.xaml"))
                .Descendants().Where(e => e.Name.LocalName == "DrawingImage").Select(e => (string)e.Attribute(x + "Key")).ToList();

            Assert.Contains("AppsAndServicesDrawingImage", keys);
            // Advanced inventory is made available but left unconfigured, so its key is read in
            // the not-configured state.
            Host("Application.IsMLI=1", "AdvancedInventory.IsConfigured=0");
            foreach (var feature in All)
            {
                Assert.Contains(feature.IconImageKey, keys);
                // Each key must also exist in its Enabled form; a key without "Disabled" is
                // unchanged by Replace and simply checked again.
                Assert.Contains(feature.IconImageKey.Replace("Disabled", "Enabled"), keys);
            }
        }

        [Fact]
        public void PaymentsIsConfiguredOnceTheHostHasAPaymentAuthId()
        {
            var payments = new PaymentsSubscriptionFeature();
            // An auth id of only spaces still counts as not configured, and the card shows the
            // Disabled icon.
            Host("Payments.AuthId=  ");
            Assert.Equal(SubscriptionFeatureStatus.NotConfigured, payments.FeatureStatus);
            Assert.Equal("PaymentsDisabledDrawingImage", payments.IconImageKey);

            // A non-blank id makes the card configured: FeatureStatus and GetCurrentFeatureStatus
            // agree, and the button text and icon follow.
            Host("Payments.AuthId=A1");
            Assert.Equal(SubscriptionFeatureStatus.Configured, payments.FeatureStatus);
            Assert.Equal(SubscriptionFeatureStatus.Configured, payments.GetCurrentFeatureStatus());
            Assert.Equal("Receive Payments", payments.ConfigureButtonText);
            Assert.Equal("PaymentsEnabledDrawingImage", payments.IconImageKey);
        }

        [Fact]
        public void StartAndOpenRunTheFeaturesCommandsInTheHost()
        {
            // These payroll keys are outside Host's defaults, so each one is set explicitly:
            // Diamond payroll active and assisted, not yet Diamond-assisted, every other flag 0.
            Host("Payroll.DiamondEnabledAndActive=1", "Payroll.Assisted=1", "Payroll.DiamondAssisted=0", "Payroll.StandardOrEnhanced=0",
                "Payroll.StandardOrEnhancedDisk=0", "PROutsourced=0", "Payroll.AllowManualCalc=0", "Payroll.BoughtButNotActivated=0",
                "Payroll.MenuStateStandard=0", "Payroll.MenuStateEnhanced=0");
            var payroll = new AssistedPayrollSubscriptionFeature();
            // Unconfigured, the card offers its not-configured command, and that command is the
            // one run next.
            Assert.Equal(SubscriptionFeatureStatus.NotConfigured, payroll.FeatureStatus);
            Assert.True(Helper.ExecQBCommand(payroll.NotConfiguredQbCommand));
            Assert.Equal("qbw:activate_diamond_assisted?Action=EnableDAP&AccessPoint=ESDashboard", HostGet("last:command"));

            // Changing only this flag, without calling Host, makes the card configured on the next
            // read of FeatureStatus.
            HostSet("Payroll.DiamondAssisted", "1");
            Assert.Equal(SubscriptionFeatureStatus.Configured, payroll.FeatureStatus);
            Assert.Equal("Payroll Center", payroll.ConfigureButtonText);
            // Once configured, the card runs its other command, which replaces the recorded last
            // command.
            Assert.True(Helper.ExecQBCommand(payroll.ConfiguredQbCommand));
            Assert.Equal("qbw:employee_domain?context=Dashboard", HostGet("last:command"));
        }

        [Fact]
        public void SetupInstructionsOpenTheFeaturesHelpInTheHost()
        {
            Host();
            // Unconfigured advanced inventory runs its help command and also sends a tracking
            // event naming the card by its abbreviation.
            new AdvancedInventorySubscriptionFeature().GrabInstructions();
            Assert.Equal("qbw:qbhelp?action=show&hapid=HAP_ADV_INV_TURN_ON_02&scope=topic&mode=default", HostGet("last:command"));
            Assert.Equal("EventTypeName=ESDDashBoard ESDContext=GrabInstructionsClick Feature=AI", HostGet("track:ESDScreenEvents"));

            // Configured, or a feature without instructions: nothing runs.
            Helper.ExecQBCommand("qbw:none");
            // With advanced inventory configured, and for payments, which has no instructions,
            // GrabInstructions runs nothing, so the marker command sent just before stays last.
            Host("AdvancedInventory.IsConfigured=1");
            new AdvancedInventorySubscriptionFeature().GrabInstructions();
            new PaymentsSubscriptionFeature().GrabInstructions();
            Assert.Equal("qbw:none", HostGet("last:command"));
        }

        [Fact]
        public void ReminderChoiceAndFirstLaunchAreKeptInTheHost()
        {
            // True until SetESDFirstLaunchPref is called; after that the read returns false.
            Assert.True(Helper.GetESDFirstLaunchPref());
            Helper.SetESDFirstLaunchPref();
            Assert.False(Helper.GetESDFirstLaunchPref());

            // The stored date is the given day plus the day count, written year-month-day;
            // fourteen days from late December lands in the next year. The count is stored as
            // text.
            Helper.SetReminderDate(new DateTime(2026, 12, 25), 14);
            Assert.Equal("14", HostGet("pref:ESD_REMIND_ME_LATER_DAYS"));
            Assert.Equal("2027-01-08", HostGet("pref:ESD_REMIND_ME_LATER_DATE"));

            // The don't-show preference round-trips as a plain boolean in both directions.
            Helper.SetDontShowFeaturesConfigScreenAtStartupPreference(true);
            Assert.True(Helper.GetDontShowFeaturesConfigScreenAtStartupPreference());
            Helper.SetDontShowFeaturesConfigScreenAtStartupPreference(false);
            Assert.False(Helper.GetDontShowFeaturesConfigScreenAtStartupPreference());
        }

        [Fact]
        public void LiveStatusFollowsTheHost()
        {
            Host();
            var dataProtect = new IntuitDataProtectSubscriptionFeature();
            // GetCurrentFeatureStatus reads the host at each call, so setting OnlineBackup.IsSetUp
            // alone makes it configured.
            Assert.Equal(SubscriptionFeatureStatus.NotConfigured, dataProtect.GetCurrentFeatureStatus());
            HostSet("OnlineBackup.IsSetUp", "1");
            Assert.Equal(SubscriptionFeatureStatus.Configured, dataProtect.GetCurrentFeatureStatus());
            // The model hands the new status to the card, whose icon and button text then refresh.
            var changed = new System.Collections.Generic.List<string>();
            // Records property names in the order they are raised.
            dataProtect.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // Assigning FeatureStatus raises four notifications in this fixed order: the status
            // first, then the icon key, its image and the button text.
            dataProtect.FeatureStatus = dataProtect.GetCurrentFeatureStatus();
            Assert.Equal(new[] { "FeatureStatus", "IconImageKey", "IconImageSource", "ConfigureButtonText" }, changed);
            Assert.Equal("Open", dataProtect.ConfigureButtonText);

            // The connector card caches its state: the dashboard's status read refreshes what the card shows.
            var crm = new CRMAddOnSubscriptionFeature();
            HostSet("Application.IsCRMConnected", "1");
            // The CRM card's FeatureStatus still holds the state from before the host flag
            // changed.
            Assert.Equal(SubscriptionFeatureStatus.NotConfigured, crm.FeatureStatus);
            Assert.Equal(SubscriptionFeatureStatus.Configured, crm.GetCurrentFeatureStatus());
            // GetCurrentFeatureStatus also updates the cached FeatureStatus, and a connected card
            // hides its button.
            Assert.Equal(SubscriptionFeatureStatus.Configured, crm.FeatureStatus);
            Assert.False(crm.ShouldShowButton);
        }
    }
}
