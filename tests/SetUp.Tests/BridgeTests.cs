/*
 * Drives ProxyToQB through FeaturesBridge.dll. HostSet sets a named host value that the proxy then
 * reads, and each test checks what the proxy returns or leaves in QuickSetupViewModel. The company
 * test writes a business contact and reads its fields back. The contacts test checks which lists
 * the host accepts. The content test points a host name at a temp file.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SetUp.Utils;
using SetUp.ViewModel;
using Xunit;

namespace SetUp.Tests
{
    /// <summary>
    /// The library's bridge to the host, as its screens call it, against the native stand-in.
    /// </summary>
    [Collection("Native host")]
    public class BridgeTests
    {
        /// <summary>
        /// Sets a named host value that the proxy reads, as GetADRContent does for "Interview"
        /// below.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        private static extern void HostSet(string name, string value);

        /// <summary>
        /// Begins with a byte order mark and an XML declaration; the escaped ampersand must come
        /// back as "Acme &amp; Sons", and IndustryListID 12 is read back as the STARTERINDUSTRYID
        /// preference.
        /// </summary>
        private const string Business = "\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?><BusinessContact xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">"
            + "<BusinessName>Acme &amp; Sons</BusinessName><IndustryListID>12</IndustryListID><IndustryName>Retail</IndustryName>"
            + "<TaxTypeForPaaf>S Corporation</TaxTypeForPaaf><Address1>1 Main St</Address1><City>Austin</City><TaxId>12-3456789</TaxId>"
            + "<StateName>TX</StateName><Zip>78701</Zip></BusinessContact>";

        [Fact]
        public void CreatedCompanyIsWhatTheUpdateScreenReadsBack()
        {
            var proxy = new ProxyToQB();
            // Unclosed XML must make creation report false.
            Assert.False(proxy.CreateCompany("/data/Broken", "<BusinessContact><BusinessName>x", new int[0], 0, IntPtr.Zero));

            Assert.True(proxy.CreateCompany("/data" + Path.DirectorySeparatorChar + "Acme", Business, new[] { 4, 7 }, 2, IntPtr.Zero));
            Assert.Equal("Acme & Sons", proxy.GetCompanyName());
            // The name on disk is the last path segment, "Acme", not the business name.
            Assert.Equal("Acme", proxy.GetCompanyFilenameFromDisk());
            Assert.Equal("S Corporation", proxy.GetCompanyType());
            Assert.Equal("TX", proxy.GetState());
            Assert.Equal("1 Main St", proxy.getCompanyInfoFromPref("LEGALADDR1"));
            Assert.Equal("12", proxy.getCompanyInfoFromPref("STARTERINDUSTRYID"));
        }

        [Fact]
        public void SaveQBContactsIsFalseWhenTheHostRefusesTheList()
        {
            var proxy = new ProxyToQB();
            Assert.True(proxy.SaveQBContacts("<Contacts xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><Contact><Name>Ann</Name></Contact></Contacts>"));
            // Empty text and a truncated list must both come back false.
            Assert.False(proxy.SaveQBContacts(""));
            Assert.False(proxy.SaveQBContacts("<Contacts><Contact>"));
        }

        [Fact]
        public void GetADRContentLeavesTheTextInTheViewModel()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<AppDef />");
            try
            {
                var proxy = new ProxyToQB();
                HostSet("Interview", file);
                Assert.True(proxy.GetADRContent("Interview"));
                Assert.Equal("<AppDef />", QuickSetupViewModel.Instance.ADRContent);

                // An empty host value must fail, and it also clears the text the first read left
                // in the singleton.
                HostSet("Interview", "");
                Assert.False(proxy.GetADRContent("Interview"));
                Assert.Null(QuickSetupViewModel.Instance.ADRContent);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
