using LeadCenter.Model;
using ManagedCommon.Utils.Tracing;
using ManagedConfigEngine;
using SetUp.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using DevDefined.OAuth.Consumer;
using DevDefined.OAuth.Framework;

namespace SetUp.Utils
{
    /// <summary>
    /// Google's twin of YahooOAuth: the same out-of-band OAuth flow. getAuthorizationLink stores
    /// the request token; the code the approval page shows (GoogleSignIn) is set through
    /// VerificationCode; then getContacts or GetLeads exchange the token and read the contacts
    /// feed (Atom, with the contact fields in the gd namespace). The endpoints come from the
    /// GoogleOAuth section of the configuration when it sets them.
    /// </summary>
    class GoogleOAuth
    {
        private const string kConfigSection = "GoogleOAuth";
        private const string kRel = "http://schemas.google.com/g/2005#";

        private IOAuthSession authSession;
        private IToken requestToken;
        public string requestUrl = ConfigEngine.Instance.GetValue(kConfigSection, "RequestTokenUrl") ?? "https://www.google.com/accounts/OAuthGetRequestToken?scope=https%3A%2F%2Fwww.google.com%2Fm8%2Ffeeds%2F";
        public string userAuthorizeUrl = ConfigEngine.Instance.GetValue(kConfigSection, "AuthorizeUrl") ?? "https://www.google.com/accounts/OAuthAuthorizeToken";
        public string accessUrl = ConfigEngine.Instance.GetValue(kConfigSection, "AccessTokenUrl") ?? "https://www.google.com/accounts/OAuthGetAccessToken";
        public string contactsUrl = ConfigEngine.Instance.GetValue(kConfigSection, "ContactsUrl") ?? "https://www.google.com/m8/feeds/contacts/default/full?max-results=10000&v=3.0";
        /// <summary>
        /// "oob": the approval page shows the verification code instead of redirecting.
        /// </summary>
        public string callBackUrl = "oob";
        private string verificationCode;

        /// <summary>
        /// Write-only. getContacts and GetLeads return null until a non-empty code has been set.
        /// </summary>
        public string VerificationCode
        {
            set { this.verificationCode = value; }
        }

        public GoogleOAuth()
        {
            var consumerContext = new OAuthConsumerContext
            {
                ConsumerKey = ConfigEngine.Instance.GetValue(kConfigSection, "ConsumerKey") ?? "anonymous",
                ConsumerSecret = ConfigEngine.Instance.GetValue(kConfigSection, "ConsumerSecret") ?? "anonymous",
                SignatureMethod = "HMAC-SHA1"
            };
            this.authSession = new OAuthSession(consumerContext, this.requestUrl, this.userAuthorizeUrl, this.accessUrl);
        }

        /// <summary>
        /// Returns null if the request token or the link cannot be had; the error is traced.
        /// </summary>
        public string getAuthorizationLink()
        {
            string url = null;
            try
            {
                this.requestToken = this.authSession.GetRequestToken();
                url = this.authSession.GetUserAuthorizationUrlForToken(this.requestToken, this.callBackUrl);
            }
            catch (Exception e)
            {
                TraceMessage.Error("Exception in GoogleOAuth.getAuthorizationLink: " + e.Message);
            }
            return url;
        }

        public ObservableCollection<Contact> getContacts()
        {
            string xmlString = this.getContactsFeed();
            return xmlString == null ? null : this.parseContactsXML(xmlString);
        }

        public ObservableCollection<ImportedLead> GetLeads()
        {
            string xmlString = this.getContactsFeed();
            return xmlString == null ? null : this.ParseLeadsXML(xmlString);
        }

        /// <summary>
        /// Exchanges the request token for the access token and downloads the feed; like Yahoo's,
        /// only one exchange per authorization is expected to succeed.
        /// </summary>
        private string getContactsFeed()
        {
            if (string.IsNullOrEmpty(this.verificationCode))
                return null;

            this.authSession.ExchangeRequestTokenForAccessToken(this.requestToken, this.verificationCode);
            return this.authSession.Request().Get().ForUrl(this.contactsUrl).ToString();
        }

        /// <summary>
        /// One Contact per feed entry, in document order, with Yahoo's rules: phone work, then
        /// mobile, then home, and the next one down as AltPhone; the work address before the home
        /// one; the name from the company, else the person's name, else the email, else "None".
        /// </summary>
        public ObservableCollection<Contact> parseContactsXML(string xmlString)
        {
            ObservableCollection<Contact> contactsList = new ObservableCollection<Contact>();
            foreach (Dictionary<string, string> entry in readEntries(xmlString))
            {
                Contact contact = new Contact();
                contact.FirstName = entry["givenName"];
                contact.LastName = entry["familyName"];
                contact.CompanyName = entry["orgName"];
                contact.Email = entry["email"];
                contact.Fax = entry["fax"];

                List<string> phones = new List<string>();
                foreach (string kind in new[] { "work", "mobile", "home" })
                {
                    if (!string.IsNullOrEmpty(entry[kind]))
                        phones.Add(entry[kind]);
                }
                if (phones.Count > 0)
                    contact.Phone = phones[0];
                if (phones.Count > 1)
                    contact.AltPhone = phones[1];

                contact.Name = listName(entry);
                if (!string.IsNullOrEmpty(entry["personName"]))
                    contact.ContactName = entry["personName"];

                contact.Street = entry["street"];
                contact.City = entry["city"];
                contact.State = entry["region"];
                contact.Zip = entry["postcode"];
                contact.Country = entry["country"];
                contactsList.Add(contact);
            }
            return contactsList;
        }

        /// <summary>
        /// The same feed as leads, with the lead fields the other sources fill: work phone as
        /// MainPhone, mobile as ContactMobilePhone, home as ContactWorkPhone, and the address
        /// flattened into Address.
        /// </summary>
        public ObservableCollection<ImportedLead> ParseLeadsXML(string xmlString)
        {
            ObservableCollection<ImportedLead> leadsList = new ObservableCollection<ImportedLead>();
            foreach (Dictionary<string, string> entry in readEntries(xmlString))
            {
                ImportedLead lead = new ImportedLead();
                lead.ContactFirstName = entry["givenName"];
                lead.ContactLastName = entry["familyName"];
                lead.CompanyName = entry["orgName"];
                lead.ContactMainEmail = entry["email"];
                lead.MainPhone = entry["work"];
                lead.ContactMobilePhone = entry["mobile"];
                lead.ContactWorkPhone = entry["home"];
                lead.WorkFax = entry["fax"];

                lead.LeadName = listName(entry);

                StringBuilder addressBuilder = new StringBuilder();
                foreach (string part in new[] { entry["street"], entry["city"], entry["region"], entry["postcode"], entry["country"] })
                {
                    if (!string.IsNullOrEmpty(part))
                        addressBuilder.Append(addressBuilder.Length > 0 ? ", " : "").Append(part);
                }
                lead.Address = addressBuilder.ToString();
                lead.City = entry["city"];
                leadsList.Add(lead);
            }
            return leadsList;
        }

        /// <summary>
        /// The name a contact or lead is listed under: the company, else the person, else the
        /// email, else "None".
        /// </summary>
        private static string listName(Dictionary<string, string> entry)
        {
            foreach (string key in new[] { "orgName", "personName", "email" })
            {
                if (!string.IsNullOrEmpty(entry[key]))
                    return entry[key];
            }
            return "None";
        }

        /// <summary>
        /// Reads each feed entry into its field values ("" where the entry has none). Malformed
        /// XML throws from XPathDocument.
        /// </summary>
        private List<Dictionary<string, string>> readEntries(string xmlString)
        {
            XPathDocument doc = new XPathDocument(new StringReader(xmlString));
            XPathNavigator nav = doc.CreateNavigator();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);
            nsmgr.AddNamespace("atom", "http://www.w3.org/2005/Atom");
            nsmgr.AddNamespace("gd", "http://schemas.google.com/g/2005");

            List<Dictionary<string, string>> entries = new List<Dictionary<string, string>>();
            XPathNodeIterator nodes = nav.Select("/atom:feed/atom:entry", nsmgr);
            while (nodes.MoveNext())
            {
                XPathNavigator entry = nodes.Current;
                Func<string, string> first = (path) =>
                {
                    XPathNavigator node = entry.SelectSingleNode(path, nsmgr);
                    return node == null ? "" : node.Value.Trim();
                };
                Dictionary<string, string> fields = new Dictionary<string, string>();
                fields["givenName"] = first("gd:name/gd:givenName");
                fields["familyName"] = first("gd:name/gd:familyName");
                string personName = (fields["givenName"] + " " + fields["familyName"]).Trim();
                fields["personName"] = personName.Length > 0 ? personName : first("atom:title");
                fields["orgName"] = first("gd:organization/gd:orgName");
                // The primary address is taken when one is marked, else the first.
                string email = first("gd:email[@primary='true']/@address");
                fields["email"] = email.Length > 0 ? email : first("gd:email/@address");
                fields["work"] = first("gd:phoneNumber[@rel='" + kRel + "work']");
                fields["mobile"] = first("gd:phoneNumber[@rel='" + kRel + "mobile']");
                fields["home"] = first("gd:phoneNumber[@rel='" + kRel + "home']");
                string fax = first("gd:phoneNumber[@rel='" + kRel + "work_fax']");
                fields["fax"] = fax.Length > 0 ? fax : first("gd:phoneNumber[@rel='" + kRel + "home_fax']");

                // Work address first, then home, then whichever comes first.
                XPathNavigator address = entry.SelectSingleNode("gd:structuredPostalAddress[@rel='" + kRel + "work']", nsmgr)
                    ?? entry.SelectSingleNode("gd:structuredPostalAddress[@rel='" + kRel + "home']", nsmgr)
                    ?? entry.SelectSingleNode("gd:structuredPostalAddress", nsmgr);
                foreach (string part in new[] { "street", "city", "region", "postcode", "country" })
                {
                    XPathNavigator node = address == null ? null : address.SelectSingleNode("gd:" + part, nsmgr);
                    fields[part] = node == null ? "" : node.Value.Trim();
                }
                entries.Add(fields);
            }
            return entries;
        }
    }
}
