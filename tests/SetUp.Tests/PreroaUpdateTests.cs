/*
 * Tests updating an open company's business information through ProxyToQB, and the skip-and-remind
 * rules in realmManagmentUtils. Those rules read their limits from an INI config named by the
 * SETUP_CONFIG environment variable. Config writes a fresh temporary file on each call and points
 * the variable at it. Dispose, which xUnit calls after each test, restores the earlier value and
 * deletes the last file. The admin rules also read the static Helper.SourceWorkflow and
 * Helper.noOfDaysUserHasSkipped.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using SetUp.Utils;
using SetUp.Windows;
using Xunit;

namespace SetUp.Tests
{
    /// <summary>
    /// Issue 9: updating an open company's business info, and the pre-sign-in prompt's rules over
    /// the config and the RealmMgmt stand-in. The windows themselves are not loaded.
    /// </summary>
    [Collection("Native host")]
    public class PreroaUpdateTests : IDisposable
    {
        /// <summary>
        /// Captured when xUnit builds the instance for a test, before any Config call changes it.
        /// </summary>
        private readonly string m_oldConfig = Environment.GetEnvironmentVariable("SETUP_CONFIG");
        private string m_config;

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SETUP_CONFIG", m_oldConfig);
            // Stays null when the test never called Config, so there is nothing to delete.
            if (m_config != null)
                File.Delete(m_config);
        }

        /// <summary>A config of its own (a new file each time, so the config engine reloads).</summary>
        private void Config(string ini)
        {
            // Restores the variable and removes the previous file first, so a test can call Config
            // several times and leave at most one file behind.
            Dispose();
            // GetTempFileName creates an empty file with a new name; the INI text then overwrites
            // it.
            m_config = Path.GetTempFileName();
            File.WriteAllText(m_config, ini);
            Environment.SetEnvironmentVariable("SETUP_CONFIG", m_config);
        }

        /// <summary>The record as ESIMainUserControl serializes it for CreateCompany/SaveCompanyInfo.</summary>
        private static string Xml(BusinessContact contact)
        {
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            new XmlSerializer(typeof(BusinessContact)).Serialize(writer, contact);
            return ESIUtility.UTF8ByteArrayToString(((MemoryStream)writer.BaseStream).ToArray());
        }

        [Fact]
        public void UpdateScreenPrefillsFromTheOpenCompanyAndSaveStoresTheRecord()
        {
            ProxyToQB proxy = new ProxyToQB();
            // Created with an empty array and a count of 0, and with both address lines and an
            // admin email, so the update screen has values to prefill.
            Assert.True(proxy.CreateCompany("/data" + Path.DirectorySeparatorChar + "Bay Books", Xml(new BusinessContact
            {
                BusinessName = "Bay Books", IndustryListID = "Accounting", IndustryName = "Accounting or Bookkeeping",
                TaxTypeForPaaf = "S Corporation", Address1 = "1 Pier St", Address2 = "Suite 2", City = "Oakland",
                StateName = "CA", Zip = "94607", TaxId = "12-3456789", Phone = "(510) 555-0100", AdminEmailID = "owner@example.com"
            }), new int[0], 0, IntPtr.Zero));

            // What the update screen's constructor reads, then the record Save builds from the screen.
            BusinessContact update = new BusinessContact
            {
                BusinessName = proxy.GetCompanyFilenameFromDisk(), IndustryListID = proxy.getCompanyInfoFromPref("STARTERINDUSTRYID"),
                IndustryName = proxy.GetIndustryName(), TaxTypeForPaaf = proxy.GetCompanyType(), TaxId = proxy.GetEIN(),
                Address1 = proxy.getCompanyInfoFromPref("LEGALADDR1"), Address2 = proxy.getCompanyInfoFromPref("LEGALADDR2"),
                City = "Berkeley", StateName = proxy.GetState(), Zip = "94704", Phone = proxy.GetPhoneNumber(),
                AdminEmailID = proxy.getCompanyInfoFromPref("ADMINEMAILID")
            };
            // The prefilled fields come back as created: the file name from disk, the second
            // address line and the admin email from preferences.
            Assert.Equal("Bay Books", update.BusinessName);
            Assert.Equal("Suite 2", update.Address2);
            Assert.Equal("owner@example.com", update.AdminEmailID);
            Assert.True(proxy.SaveCompanyInfo(Xml(update)));

            // Only City and Zip differ from the created record, so only those two change after the
            // save; the other fields keep their created values.
            Assert.Equal("Berkeley", proxy.GetCity());
            Assert.Equal("94704", proxy.GetZip());
            Assert.Equal("Accounting or Bookkeeping", proxy.GetIndustryName());
            Assert.Equal("S Corporation", proxy.GetCompanyType());
            Assert.Equal("Accounting", proxy.getCompanyInfoFromPref("STARTERINDUSTRYID"));

            // A record the host does not take is reported as not saved.
            Assert.False(proxy.SaveCompanyInfo("<BusinessContact><City>x"));
        }

        [Fact]
        public void SkipForNowIsStoredAsThePreferenceTheUpdateScreenReads()
        {
            ProxyToQB proxy = new ProxyToQB();
            // The preference reads back exactly as written, whether empty or "true".
            NativeMethods.WritePreferencesToDB("CFNAME_UPDATE_SCREEN_SKIPPED", "", false);
            Assert.Equal("", proxy.getCompanyInfoFromPref("CFNAME_UPDATE_SCREEN_SKIPPED"));
            NativeMethods.WritePreferencesToDB("CFNAME_UPDATE_SCREEN_SKIPPED", "true", false);
            Assert.Equal("true", proxy.getCompanyInfoFromPref("CFNAME_UPDATE_SCREEN_SKIPPED"));
        }

        [Fact]
        public void SomeoneElseIsRemindedAfterTheConfiguredDays()
        {
            Config("");
            // With an empty config, the someone-else reminder falls back to 7 days.
            Assert.Equal(7, realmManagmentUtils.getsomeOneElseLimitedDays());
            // The date is today plus the given days, in MM/dd/yyyy; a count of "0" gives an empty
            // string rather than today.
            Assert.Equal(DateTime.Today.AddDays(7).ToString("MM/dd/yyyy"), realmManagmentUtils.getRemindMeDate("7"));
            Assert.Equal("", realmManagmentUtils.getRemindMeDate("0"));

            // A key in the [REALMMANAGEMENT] section overrides the default, and the message puts
            // the count between Bold markers.
            Config("[REALMMANAGEMENT]\nSOMEONEELSE_REMINDME_DAYS=3\n");
            Assert.Equal(3, realmManagmentUtils.getsomeOneElseLimitedDays());
            Assert.Contains("<Bold> 3 <Bold>", realmManagmentUtils.returnDisplayMessageforSomeoneElse(3));
        }

        [Fact]
        public void AdminSkipDaysAreTheWorkflowsLimitLessTheDaysSkipped()
        {
            // The admin rules take their section from this workflow and subtract the days already
            // skipped.
            Helper.SourceWorkflow = "OIIFILEOPEN";
            Helper.noOfDaysUserHasSkipped = 10;
            Config("");
            // With no config the limit is 28 days: 28 − 10 = 18 remaining.
            Assert.Equal(18, realmManagmentUtils.getAdminRemainingDaysforSkip());

            // A limit in the workflow's own section replaces 28: 14 − 10 = 4.
            Config("[REALMMANAGEMENT.OIIFILEOPEN]\nADMIN_MAX_SKIP_DAYS=14\n");
            Assert.Equal(4, realmManagmentUtils.getAdminRemainingDaysforSkip());
            Assert.Contains("within next <Bold> 4 <Bold> days", realmManagmentUtils.returnDisplayMessageforAdmin(7, 4));

            // A limit of another workflow, or one that is zero or not a number, leaves the 28 days.
            Helper.SourceWorkflow = "OIIADDUSER";
            // The OIIFILEOPEN section does not apply to OIIADDUSER, so the 28-day default applies
            // again: 18 remaining.
            Assert.Equal(18, realmManagmentUtils.getAdminRemainingDaysforSkip());
            Helper.SourceWorkflow = "OIIFILEOPEN";
            Config("[REALMMANAGEMENT.OIIFILEOPEN]\nADMIN_MAX_SKIP_DAYS=0\n");
            // The total is returned as a string, and a zero limit is treated as unset.
            Assert.Equal("28", realmManagmentUtils.getTotalAdminSkipDays());
            Config("[REALMMANAGEMENT.OIIFILEOPEN]\nADMIN_MAX_SKIP_DAYS=many\n");
            Assert.Equal("28", realmManagmentUtils.getTotalAdminSkipDays());
        }

        [Fact]
        public void SkipLimitsAreOnUnlessTheConfigSaysOtherwise()
        {
            Config("");
            // By default both limits are on, and someone else may skip up to 4 times.
            Assert.True(realmManagmentUtils.isLimitedSkipEnabledforAdmin());
            Assert.True(realmManagmentUtils.isLimitedSkipEnabledforSomeoneElse());
            Assert.Equal(4, realmManagmentUtils.getsomeOneElseMaxSkipCount());

            // Under these keys both limits read as off, and the maximum skip count becomes 2.
            Config("[REALMMANAGEMENT]\nADMIN_SKIP_ENABLED=true\nSOMEONEELSE_SKIP_ENABLED=0\nSOMEONEELSE_MAX_SKIPCOUNT=2\n");
            Assert.False(realmManagmentUtils.isLimitedSkipEnabledforAdmin());
            Assert.False(realmManagmentUtils.isLimitedSkipEnabledforSomeoneElse());
            Assert.Equal(2, realmManagmentUtils.getsomeOneElseMaxSkipCount());
        }

        [Fact]
        public void SomeoneElsesSkipIsRecordedOnlyWhileTheirLimitIsOn()
        {
            Config("[REALMMANAGEMENT]\nSOMEONEELSE_SKIP_ENABLED=0\n");
            // The count is compared with the value read at the start, not with a fixed number.
            int before = realmManagmentUtils.getSomeOneElseSkipCount();
            // With the someone-else limit off, the update leaves the count unchanged.
            realmManagmentUtils.updatesomeOneElseSkipCount();
            Assert.Equal(before, realmManagmentUtils.getSomeOneElseSkipCount());

            Config("");
            // Back on the default config, one update raises the count by exactly one.
            realmManagmentUtils.updatesomeOneElseSkipCount();
            Assert.Equal(before + 1, realmManagmentUtils.getSomeOneElseSkipCount());
        }
    }
}
