/*
 * Checks that the business record sent by the create step reaches the native host intact. The
 * record is serialized to XML with XmlSerializer and passed to ProxyToQB.CreateCompany. Each field
 * is then read back through the proxy's getters, or through the host's company key.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using SetUp.Utils;
using SetUp.Windows;
using Xunit;

namespace SetUp.Tests
{
    /// <summary>
    /// The company set-up interview (issue 8): the record its create step sends to the host (the
    /// addendum text its screens read is BridgeTests'). The screens themselves are controls.
    /// </summary>
    [Collection("Native host")]
    public class InterviewTests
    {
        [DllImport("FeaturesBridge.dll")]
        private static extern string HostGet(string key);

        [Fact]
        public void CreateCompanySendsTheBusinessContactTheHostReadsBack()
        {
            BusinessContact contact = new BusinessContact
            {
                BusinessName = "Bay Books", LegalName = "Bay Books", FolderPath = "/data", IndustryListID = "Accounting",
                IndustryName = "Accounting or Bookkeeping", TaxTypeForPaaf = "S Corporation", CompanyType = "1255",
                Address1 = "1 Pier St", Address2 = "", City = "Oakland", TaxId = "12-3456789", Country = "0",
                State = "5", StateName = "CA", Website = "", Zip = "94607", Phone = "(510) 555-0100"
            };
            // As the create step (ESIMainUserControl.BusinessInformation_NextScreenNavigation) serializes it.
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            new XmlSerializer(typeof(BusinessContact)).Serialize(writer, contact);
            string xml = ESIUtility.UTF8ByteArrayToString(((MemoryStream)writer.BaseStream).ToArray());
            // XmlSerializer writes no element for a property left null, so the unset email does
            // not appear.
            Assert.DoesNotContain("<Email", xml);

            ProxyToQB proxy = new ProxyToQB();
            // The path is the folder, a separator and the business name; the count 2 passed after
            // the two-element array is what the host keeps under company:deselectedAccounts.
            Assert.True(proxy.CreateCompany(contact.FolderPath + Path.DirectorySeparatorChar + contact.BusinessName, xml, new[] { 102, 112 }, 2, IntPtr.Zero));
            Assert.Equal("Bay Books", proxy.GetCompanyName());
            // The file name read back is the last part of that path, the business name.
            Assert.Equal("Bay Books", proxy.GetCompanyFilenameFromDisk());
            Assert.Equal("Accounting or Bookkeeping", proxy.GetIndustryName());
            Assert.Equal("Accounting", proxy.getCompanyInfoFromPref("STARTERINDUSTRYID"));
            Assert.Equal("S Corporation", proxy.GetCompanyType());
            Assert.Equal("12-3456789", proxy.GetEIN());
            Assert.Equal("1 Pier St", proxy.getCompanyInfoFromPref("LEGALADDR1"));
            Assert.Equal("Oakland", proxy.GetCity());
            // GetState returns StateName, not the State code.
            Assert.Equal("CA", proxy.GetState());
            Assert.Equal("94607", proxy.GetZip());
            Assert.Equal("(510) 555-0100", proxy.GetPhoneNumber());
            Assert.Equal("2", HostGet("company:deselectedAccounts"));
        }
    }
}
