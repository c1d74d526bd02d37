/*
 * Tests the set-up tasks window's contact import. It covers duplicate resolution against the names
 * already in the company file, the Contact rules, the save through ProxyToQB, and the Outlook,
 * Yahoo and Google sources. The view model is a singleton: a test that uses it calls Cleanup
 * first, and the collection attribute makes xUnit run these tests one after another with
 * TasksItemsTests, which shares the instance. Saved data is read back from the bridge with
 * HostGet. The Google sign-in test serves the OAuth endpoints from a local HttpListener, and a
 * temporary config file named by SETUP_CONFIG points the client at it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using SetUp.Utils;
using SetUp.ViewModel;
using Xunit;

namespace SetUp.Tests
{
    /// <summary>
    /// The set-up tasks window's contact import (issue 5): sources, duplicates, the contact rules and
    /// the save, through the view model, the parsers and the bridge the screens call.
    /// </summary>
    [Collection("SetUpTasksWPFViewModel")]
    public class TasksContactsTests
    {
        /// <summary>
        /// Reads back what the host recorded under a key such as "import:contacts".
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        private static extern string HostGet(string key);

        /// <summary>
        /// Only "Customer" or "Vendor" sets a flag; any other type, null included, leaves the
        /// contact with neither.
        /// </summary>
        private static Contact NewContact(string name, string type)
        {
            Contact contact = new Contact { Name = name };
            if (type == "Customer") contact.IsCustomer = true;
            if (type == "Vendor") contact.IsVendor = true;
            return contact;
        }

        [Fact]
        public void DuplicatesSplitIntoRepeatedInTheImportAndAlreadyInTheCompanyFile()
        {
            // Cleanup drops the singleton, so Instance builds a fresh view model with empty lists.
            SetUpTasksWPFViewModel.Cleanup();
            SetUpTasksWPFViewModel vm = SetUpTasksWPFViewModel.Instance;
            // These are the names already in the company file; "Zed Co" here makes the zed row a
            // company-file duplicate.
            vm.contactNameXML = "<QBContactNames><QBContactName>Zed Co</QBContactName><QBContactName>Acme</QBContactName></QBContactNames>";
            Contact ann1 = NewContact("Ann", "Customer"), ann2 = NewContact("Ann", "Vendor"), zed = NewContact("Zed Co", "Vendor");
            Contact bob = NewContact("Bob", "Customer"), skipped = NewContact("Cal", null);
            // The null entry and the unnamed Contact are added on purpose; neither is expected in
            // any list afterwards.
            foreach (Contact c in new[] { ann1, bob, zed, ann2, skipped, null, new Contact() })
                vm.Contacts.Add(c);

            // Trace: ann1 and ann2 share "Ann", so both go to DuplicateContactsFromSource, and zed
            // matches the company file, so it goes to DuplicateContactsFromQB. Cal has no type,
            // and it leaves every list together with the null and unnamed rows. Only bob stays in
            // Contacts, and the unresolved count is 2 + 1 = 3.
            vm.resolveContactsDuplicates();
            Assert.Equal(new[] { bob }, vm.Contacts);
            Assert.Equal(new[] { ann1, ann2 }, vm.DuplicateContactsFromSource);
            Assert.Equal(new[] { zed }, vm.DuplicateContactsFromQB);
            Assert.Equal(3, vm.TotalUnresolvedContacts);

            // What the duplicates dialog's Continue does: named rows back into Contacts, check again.
            ann2.Name = "Ann B";
            // Clearing zed's type makes the second pass drop it instead of flagging it again as a
            // company-file duplicate.
            zed.NoneType = true;
            // ToArray takes a snapshot first, because the loop removes from the same collections
            // it walks.
            foreach (Contact c in vm.DuplicateContactsFromSource.Concat(vm.DuplicateContactsFromQB).ToArray())
            {
                vm.DuplicateContactsFromSource.Remove(c);
                vm.DuplicateContactsFromQB.Remove(c);
                vm.Contacts.Add(c);
            }
            // On the second pass "Ann B" no longer repeats "Ann". The rows stay in insertion
            // order, nothing is unresolved, and CustomerList and VendorList split the rows by
            // their flags.
            vm.resolveContactsDuplicates();
            Assert.Equal(new[] { bob, ann1, ann2 }, vm.Contacts);
            Assert.Equal(0, vm.TotalUnresolvedContacts);
            Assert.Equal(new[] { bob, ann1 }, vm.CustomerList);
            Assert.Equal(new[] { ann2 }, vm.VendorList);
        }

        [Fact]
        public void ContactRulesForNameTypeAndOpeningBalance()
        {
            Contact contact = new Contact();
            // A new contact starts with no type, and NoneType reads true.
            Assert.True(contact.NoneType);
            contact.Email = "a@b.example";
            // An email alone is not enough: without a name the contact reports errors.
            Assert.True(contact.HasErrors);
            // The input here is 47 characters long; the setter is expected to return it at 41
            // characters with no colon.
            contact.Name = "Smith: " + new string('x', 40);
            Assert.False(contact.HasErrors);
            Assert.Equal(41, contact.Name.Length);
            Assert.DoesNotContain(":", contact.Name);

            // Customer and vendor exclude each other: setting IsCustomer clears IsVendor and
            // NoneType, and ContactType names the flag that is set.
            contact.IsVendor = true;
            contact.IsCustomer = true;
            Assert.False(contact.IsVendor);
            Assert.False(contact.NoneType);
            Assert.Equal("Customer", contact.ContactType);
            // Setting NoneType clears IsCustomer in turn.
            contact.NoneType = true;
            Assert.False(contact.IsCustomer);
            Assert.Equal("NoneType", contact.ContactType);

            contact.OpeningBalance = 12.5;
            Assert.Equal(12.5, contact.OpeningBalanceValue);
            // 12.5 is within range, but 1e14 is not: the balance is then flagged invalid and
            // OpeningBalanceValue reads 0.0 instead of the entered amount.
            contact.OpeningBalance = 1e14;
            Assert.False(contact.IsValidOpenBalance);
            Assert.Equal(0.0, contact.OpeningBalanceValue);
        }

        /// <summary>The XML as FixContactsScreen.saveQBContacts builds it.</summary>
        private static string SaveXml(params Contact[] contacts)
        {
            ContactList contactList = new ContactList();
            contactList.ImportedContacts = contacts;
            MemoryStream memoryStream = new MemoryStream();
            // The list is serialized through an XmlTextWriter into memory and decoded as UTF-8.
            new XmlSerializer(typeof(ContactList)).Serialize(new XmlTextWriter(memoryStream, Encoding.UTF8), contactList);
            string xmlString = new UTF8Encoding().GetString(memoryStream.ToArray());
            // The text is cut at "<Contacts", so it starts at the root element that the host
            // receives.
            return xmlString.Substring(xmlString.IndexOf("<Contacts"));
        }

        [Fact]
        public void SaveSendsTheContactListWithBalancesAndTheHostMayRefuseIt()
        {
            Contact ann = NewContact("Ann", "Customer");
            ann.OpeningBalance = 250;
            ann.OpenBalDate = new DateTime(2024, 3, 9);
            string xml = SaveXml(ann, NewContact("Bob", "Vendor"));

            ProxyToQB proxy = new ProxyToQB();
            // The save returns true when the host accepts the XML. The host then stores it under
            // "import:contacts", which the test parses.
            Assert.True(proxy.SaveQBContacts(xml));
            XmlDocument saved = new XmlDocument();
            saved.LoadXml(HostGet("import:contacts"));
            XmlElement first = (XmlElement)saved.SelectSingleNode("/Contacts/Contact[@name='Ann']");
            Assert.Equal("Customer", first.GetAttribute("contacttype"));
            Assert.Equal("250", first.GetAttribute("openingBalance"));
            // The open date travels as separate date, month and year attributes; here they are
            // joined day first to compare against one string.
            Assert.Equal("9/3/2024", first.GetAttribute("date") + "/" + first.GetAttribute("month") + "/" + first.GetAttribute("year"));
            Assert.Equal("Vendor", ((XmlElement)saved.SelectSingleNode("/Contacts/Contact[@name='Bob']")).GetAttribute("contacttype"));

            // Dropping the last five characters leaves the closing root tag incomplete, and the
            // save is expected to return false.
            Assert.False(proxy.SaveQBContacts(xml.Substring(0, xml.Length - 5)));
        }

        [Fact]
        public void OutlookContactsComeFromTheChosenAddressBook()
        {
            // FolderCollection lists the address book folders; the test expects the contacts
            // folder in it and the deleted items folder left out.
            OutlookUtility outlook = OutlookUtility.GetInstance();
            Assert.Contains("Contacts", outlook.FolderCollection.Values);
            Assert.DoesNotContain("Deleted Items", outlook.FolderCollection.Values);

            Contact[] contacts = outlook.GetContactItems("Contacts").ToArray();
            // The third Name is an email address, so a contact with no name is expected to take
            // its name from its email.
            Assert.Equal(new[] { "Berg Plumbing", "Carl J Diaz", "orders@fern.example" }, contacts.Select(c => c.Name));
            Assert.Equal("ann@berg.example", contacts[0].Email);
            Assert.Equal("555-0101", contacts[0].Phone);
            Assert.Equal("Springfield", contacts[0].City);
            Assert.Equal("555-0102", contacts[1].Phone);
            Assert.Equal("4 Oak Ave", contacts[1].Street);
            // An unknown folder name gives null, not an empty sequence.
            Assert.Null(outlook.GetContactItems("No Such Book"));
        }

        [Fact]
        public void YahooContactsAreParsedFromTheFeed()
        {
            // Each contact is a list of typed fields, with optional flags that mark a phone or an
            // address as HOME or WORK.
            const string feed = "<contacts xmlns='http://social.yahooapis.com/v1/schema.rng'>"
                + "<contact><fields><type>name</type><value><givenName>Ann</givenName><familyName>Berg</familyName></value></fields>"
                + "<fields><type>email</type><value>ann@berg.example</value></fields>"
                + "<fields><type>phone</type><value>555-0103</value><flags>HOME</flags></fields>"
                + "<fields><type>phone</type><value>555-0101</value><flags>WORK</flags></fields>"
                + "<fields><type>address</type><value><street>12 Elm St</street><city>Springfield</city><stateOrProvince>IL</stateOrProvince><postalCode>62701</postalCode></value><flags>WORK</flags></fields></contact>"
                + "<contact><fields><type>company</type><value>Gale Paper Co</value></fields></contact>"
                + "</contacts>";
            Contact[] contacts = new YahooOAuth().parseContactsXML(feed).ToArray();
            // The given and family names are joined with a space, and a contact with only a
            // company field takes the company as its name.
            Assert.Equal(new[] { "Ann Berg", "Gale Paper Co" }, contacts.Select(c => c.Name));
            Assert.Equal("ann@berg.example", contacts[0].Email);
            // The HOME phone comes first in the feed, yet the WORK phone becomes Phone and the
            // HOME phone becomes AltPhone.
            Assert.Equal("555-0101", contacts[0].Phone);
            Assert.Equal("555-0103", contacts[0].AltPhone);
            Assert.Equal("Springfield", contacts[0].City);
            Assert.Equal("62701", contacts[0].Zip);
            // For leads, the street, city, state and postal code are joined with ", " into one
            // Address.
            Assert.Equal("12 Elm St, Springfield, IL, 62701", new YahooOAuth().ParseLeadsXML(feed).First().Address);
        }

        /// <summary>
        /// Ann has two emails (the second is primary), home, mobile and fax phones, and home and
        /// work addresses. The second entry has only an organization and a work phone, and the
        /// third has only an email.
        /// </summary>
        private const string GoogleFeed = "<feed xmlns='http://www.w3.org/2005/Atom' xmlns:gd='http://schemas.google.com/g/2005'>"
            + "<entry><title>Ann Berg</title><gd:name><gd:givenName>Ann</gd:givenName><gd:familyName>Berg</gd:familyName></gd:name>"
            + "<gd:email rel='http://schemas.google.com/g/2005#home' address='ann@home.example'/>"
            + "<gd:email rel='http://schemas.google.com/g/2005#work' primary='true' address='ann@berg.example'/>"
            + "<gd:phoneNumber rel='http://schemas.google.com/g/2005#home'>555-0103</gd:phoneNumber>"
            + "<gd:phoneNumber rel='http://schemas.google.com/g/2005#mobile'>555-0102</gd:phoneNumber>"
            + "<gd:phoneNumber rel='http://schemas.google.com/g/2005#work_fax'>555-0109</gd:phoneNumber>"
            + "<gd:structuredPostalAddress rel='http://schemas.google.com/g/2005#home'><gd:street>4 Oak Ave</gd:street><gd:city>Shelbyville</gd:city></gd:structuredPostalAddress>"
            + "<gd:structuredPostalAddress rel='http://schemas.google.com/g/2005#work'><gd:street>12 Elm St</gd:street><gd:city>Springfield</gd:city><gd:region>IL</gd:region><gd:postcode>62701</gd:postcode></gd:structuredPostalAddress></entry>"
            + "<entry><title></title><gd:organization><gd:orgName>Gale Paper Co</gd:orgName></gd:organization>"
            + "<gd:phoneNumber rel='http://schemas.google.com/g/2005#work'>555-0104</gd:phoneNumber></entry>"
            + "<entry><title></title><gd:email address='orders@fern.example'/></entry>"
            + "</feed>";

        [Fact]
        public void GmailContactsAndLeadsAreParsedFromTheFeed()
        {
            GoogleOAuth google = new GoogleOAuth();
            Contact[] contacts = google.parseContactsXML(GoogleFeed).ToArray();
            Assert.Equal(new[] { "Ann Berg", "Gale Paper Co", "orders@fern.example" }, contacts.Select(c => c.Name));
            // The primary email wins over the first one listed, and the work address supplies
            // Street and State even though the home address comes first.
            Assert.Equal("ann@berg.example", contacts[0].Email);
            // The mobile number becomes Phone, the home number AltPhone and the work_fax number
            // Fax.
            Assert.Equal("555-0102", contacts[0].Phone);
            Assert.Equal("555-0103", contacts[0].AltPhone);
            Assert.Equal("555-0109", contacts[0].Fax);
            Assert.Equal("12 Elm St", contacts[0].Street);
            Assert.Equal("IL", contacts[0].State);
            // Gale's only phone is a work number, and it becomes Phone.
            Assert.Equal("555-0104", contacts[1].Phone);

            var leads = google.ParseLeadsXML(GoogleFeed).ToArray();
            // Entries with an empty title take the organization name or the email as LeadName, as
            // contacts do.
            Assert.Equal(new[] { "Ann Berg", "Gale Paper Co", "orders@fern.example" }, leads.Select(l => l.LeadName));
            Assert.Equal("555-0102", leads[0].ContactMobilePhone);
            // The home number is expected in ContactWorkPhone, and Gale's work number in
            // MainPhone.
            Assert.Equal("555-0103", leads[0].ContactWorkPhone);
            Assert.Equal("12 Elm St, Springfield, IL, 62701", leads[0].Address);
            Assert.Equal("555-0104", leads[1].MainPhone);
        }

        [Fact]
        public void GmailSignInExchangesTheCodeAndDownloadsTheContacts()
        {
            HttpListener server = new HttpListener();
            int port = 0;
            // The loop tries ports upward from a fixed start until Start succeeds; after a failed
            // try a fresh listener is made for the next port.
            for (int p = 18650; port == 0; p++)
            {
                try { server.Prefixes.Clear(); server.Prefixes.Add("http://127.0.0.1:" + p + "/"); server.Start(); port = p; }
                catch (HttpListenerException) { server = new HttpListener(); }
            }
            // The server thread sets these, and the asserts read them after getContacts returns.
            string accessAuthorization = null, feedAuthorization = null;
            Thread serving = new Thread(() =>
            {
                // The server answers exactly three requests: the request token, the access token
                // and then the feed. Any path other than /request and /access gets the feed.
                for (int i = 0; i < 3; i++)
                {
                    HttpListenerContext context = server.GetContext();
                    string path = context.Request.Url.AbsolutePath, body;
                    // Token replies are form-encoded pairs: "rt"/"rs" for the request token and
                    // "at"/"as" for the access token.
                    if (path == "/request") body = "oauth_token=rt&oauth_token_secret=rs";
                    else if (path == "/access") { accessAuthorization = context.Request.Headers["Authorization"]; body = "oauth_token=at&oauth_token_secret=as"; }
                    else { feedAuthorization = context.Request.Headers["Authorization"]; body = GoogleFeed; }
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            serving.Start();

            string config = Path.GetTempFileName();
            // Defaults come from the config.ini beside the ManagedConfigEngine assembly when it
            // exists. The appended [GoogleOAuth] section points every endpoint at the local
            // server.
            string defaults = Path.Combine(Path.GetDirectoryName(typeof(ManagedConfigEngine.ConfigEngine).Assembly.Location), "config.ini");
            string host = "http://127.0.0.1:" + port;
            File.WriteAllText(config, (File.Exists(defaults) ? File.ReadAllText(defaults) : "") + "\n[GoogleOAuth]\nRequestTokenUrl=" + host + "/request\n"
                + "AuthorizeUrl=" + host + "/authorize\nAccessTokenUrl=" + host + "/access\nContactsUrl=" + host + "/feed?v=3.0\n");
            Environment.SetEnvironmentVariable("SETUP_CONFIG", config);
            try
            {
                GoogleOAuth google = new GoogleOAuth();
                // Before a verification code is set, getContacts returns null.
                Assert.Null(google.getContacts());
                // The authorization link carries the request token "rt" and an out-of-band
                // callback.
                Assert.Equal(host + "/authorize?oauth_token=rt&oauth_callback=oob", google.getAuthorizationLink());
                google.VerificationCode = "4567";
                // With the code set, getContacts exchanges it for the access token and downloads
                // the feed, which holds three contacts.
                Assert.Equal(3, google.getContacts().Count);
                // The access request is signed with the verifier and the request token, and the
                // feed request with the access token "at".
                Assert.Contains("oauth_verifier=\"4567\"", accessAuthorization);
                Assert.Contains("oauth_token=\"rt\"", accessAuthorization);
                Assert.Contains("oauth_token=\"at\"", feedAuthorization);
            }
            finally
            {
                // The cleanup runs even when an assert fails. Join waits at most five seconds,
                // because the server thread blocks in GetContext if fewer than three requests
                // arrive; then Close stops the listener.
                Environment.SetEnvironmentVariable("SETUP_CONFIG", null);
                File.Delete(config);
                serving.Join(5000);
                server.Close();
            }
        }
    }
}
