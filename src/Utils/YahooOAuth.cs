/*
 * Runs a three-legged OAuth 1.0a flow against Yahoo and turns the returned contacts XML into
 * Contact or ImportedLead collections. Calls must come in order: getAuthorizationLink obtains and
 * keeps a request token and returns the link the user opens; the code the user then receives is
 * set through VerificationCode; getContacts or GetLeads exchanges token and code for an access
 * token, downloads the contacts document and hands it to parseContactsXML or ParseLeadsXML. Both
 * parsers walk each contact's fields the same way and differ in which properties they fill and how
 * phones and addresses are combined.
 */
using LeadCenter.Model;
using ManagedCommon.Utils.Tracing;
using SetUp.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using DevDefined.OAuth.Consumer;
using DevDefined.OAuth.Framework;

namespace SetUp.Utils
{
    class YahooOAuth
    {
        /// <summary>
        /// Session built from the consumer context and the three endpoints; every network call in
        /// the class goes through it.
        /// </summary>
        private IOAuthSession authSession;
        /// <summary>
        /// Set by getAuthorizationLink and read by getContacts and GetLeads; stays null until that
        /// call succeeds.
        /// </summary>
        private IToken requestToken;
        public string requestUrl = "https://api.login.yahoo.com/oauth/v2/get_request_token";
        public string userAuthorizeUrl = "https://api.login.yahoo.com/oauth/v2/request_auth";
        public string accessUrl = "https://api.login.yahoo.com/oauth/v2/get_token";
        /// <summary>
        /// "oob" asks for out-of-band verification, where the user is shown a code to enter instead
        /// of being redirected to a callback.
        /// </summary>
        public string callBackUrl = "oob";
        private string verificationCode;

        /// <summary>
        /// Write-only; an empty or unset value makes getContacts and GetLeads return null without
        /// any network call.
        /// </summary>
        public string VerificationCode
        {
            set { this.verificationCode = value; }
        }

        public YahooOAuth()
        {
            var consumerContext = new OAuthConsumerContext
            {
                ConsumerKey = "YOUR_CONSUMER_KEY",
                ConsumerSecret = "YOUR_CONSUMER_SECRET",
                SignatureMethod = "HMAC-SHA1"
            };

            // The session takes the request, authorization and access endpoints in that order.
            this.authSession = new OAuthSession(consumerContext, this.requestUrl, this.userAuthorizeUrl, this.accessUrl);
        }

        /// <summary>
        /// Fetches a new request token, replacing any earlier one, and builds the authorization
        /// link for it. Every exception is logged and swallowed, so a null result means no link was
        /// built and requestToken may still be unset.
        /// </summary>
        public string getAuthorizationLink()
        {
            string url = null;

            try
            {
                // The token is kept because the later exchange must use the same token the user
                // authorized.
                this.requestToken = this.authSession.GetRequestToken();
                url = this.authSession.GetUserAuthorizationUrlForToken(this.requestToken, this.callBackUrl);
            }
            catch (OAuthException e)
            {
                TraceMessage.Error("Exception in YahooOAuth.getAuthorizationLink: " + e.Message.ToString());
            }
            catch (Exception e)
            {
                TraceMessage.Error("Exception in YahooOAuth.getAuthorizationLink: " + e.Message.ToString());
            }

            return url;

        }

        /// <summary>
        /// Exchanges the stored request token and verification code for an access token, then
        /// fetches the user's contacts; count=max asks for all of them in one response. Exceptions
        /// from the exchange or the request are not caught here.
        /// </summary>
        public ObservableCollection<Contact> getContacts()
        {
            if (string.IsNullOrEmpty(this.verificationCode))
                return null;

            IToken accessToken = this.authSession.ExchangeRequestTokenForAccessToken(this.requestToken, this.verificationCode);
            // The access token is cast to TokenBase to read the Yahoo GUID that identifies the
            // user in the contacts URL.
            string userId = ((TokenBase)accessToken).YahooGUID;
            string contactsUrl = "https://social.yahooapis.com/v1/user/" + userId + "/contacts?count=max";
            string xmlString = this.authSession.Request().Get().ForUrl(contactsUrl).ToString();

            return this.parseContactsXML(xmlString);
        }

        /// <summary>
        /// Builds one Contact per contact element, in document order. Each contact's fields are
        /// read as parallel type and value lists, so every fields element is expected to hold
        /// exactly one type and one value; phones and addresses are then classified by their first
        /// flags entry.
        /// </summary>
        public ObservableCollection<Contact> parseContactsXML(string xmlString)
        {
            // Throws if xmlString is null or not well-formed XML; a contacts element with no
            // contact children yields an empty collection.
            XPathDocument doc = new XPathDocument(new StringReader(xmlString));
            XPathNavigator nav = doc.CreateNavigator();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);
            // Every path below uses this prefix, since unprefixed names would not match the
            // namespaced elements.
            nsmgr.AddNamespace("yahoo", "http://social.yahooapis.com/v1/schema.rng");

            // Used only for its count; each contact is then addressed by its 1-based XPath
            // position, so contact[i + 1] is the i-th match.
            XPathNodeIterator nodes = nav.Select("/yahoo:contacts/yahoo:contact", nsmgr);
            nav.MoveToRoot();
            int count = nodes.Count;
            ObservableCollection<Contact> contactsList = new ObservableCollection<Contact>();

            for (int i = 0; i < count; i++)
            {
                string path = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields/yahoo:type";
                XPathNodeIterator typeIterator = nav.Select(path, nsmgr);
                string path2 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields/yahoo:value";
                XPathNodeIterator valueIterator = nav.Select(path2, nsmgr); ;
                Contact contact = new Contact();

                // Per-contact working values start empty so that the IsNullOrEmpty checks after
                // the loop treat an absent kind as missing.
                string mobilePhone = "";
                string workPhone = "";
                string homePhone = "";
                string addressType = "";

                string street = "";
                string city = "";
                string state = "";
                string zip = "";
                string country = "";

                // Type and value iterators advance in lockstep, pairing the n-th type with the
                // n-th value; unknown types are ignored but still move both iterators on.
                while (typeIterator.MoveNext())
                {
                    valueIterator.MoveNext();
                    string typeString = typeIterator.Current.Value;
                    if (typeString.ToLower().Equals("email"))
                    {
                        // A later email field overwrites an earlier one; company below behaves the
                        // same way.
                        contact.Email = valueIterator.Current.Value;
                    }
                    else if (typeString.ToLower().Equals("name"))
                    {
                        // Selects givenName and familyName under any value of this contact and
                        // uses only the first match of each, so the result does not depend on
                        // which name field is current.
                        string path3 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields/yahoo:value";
                        string path4 = path3 + "/yahoo:givenName";
                        string path5 = path3 + "/yahoo:familyName";

                        XPathNodeIterator firstNameITerator = nav.Select(path4, nsmgr);
                        XPathNodeIterator lastNameIterator = nav.Select(path5, nsmgr);

                        // Count is checked first because Current is positioned on a node only
                        // after a successful MoveNext.
                        if (firstNameITerator.Count > 0)
                        {
                            firstNameITerator.MoveNext();
                            if (!string.IsNullOrEmpty(firstNameITerator.Current.Value))
                            {
                                contact.FirstName = firstNameITerator.Current.Value;
                            }
                        }

                        if (lastNameIterator.Count > 0)
                        {
                            lastNameIterator.MoveNext();
                            if (!string.IsNullOrEmpty(lastNameIterator.Current.Value))
                            {
                                contact.LastName = lastNameIterator.Current.Value;
                            }
                        }
                    }
                    else if (typeString.ToLower().Equals("phone"))
                    {
                        string phone = valueIterator.Current.Value;
                        // CurrentPosition is the 1-based position of the current value among this
                        // contact's values and is reused as the fields index to reach the matching
                        // flags; only the first flags element counts. A phone with no flags or an
                        // unlisted flag is dropped, and a later phone with the same flag
                        // overwrites an earlier one.
                        string path3 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields[" + valueIterator.CurrentPosition + "]/yahoo:flags";
                        XPathNodeIterator flagsIterator = nav.Select(path3, nsmgr);

                        if (flagsIterator.Count > 0)
                        {
                            flagsIterator.MoveNext();
                            if (!string.IsNullOrEmpty(flagsIterator.Current.Value))
                            {
                                switch (flagsIterator.Current.Value.ToLower())
                                {
                                    case "mobile":
                                        mobilePhone = phone;
                                        break;
                                    case "home":
                                        homePhone = phone;
                                        break;
                                    case "work":
                                        workPhone = phone;
                                        break;
                                    case "fax":
                                        contact.Fax = phone;
                                        break;
                                }
                            }
                        }

                    }
                    else if (typeString.ToLower().Equals("company"))
                    {
                        contact.CompanyName = valueIterator.Current.Value;
                    }
                    else if (typeString.ToLower().Equals("address"))
                    {
                        // Check if current address is of work type and we already have an adddress saved
                        // if yes don't overwrite that
                        string path3 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields[" + valueIterator.CurrentPosition + "]/yahoo:flags";
                        XPathNodeIterator flagsIterator = nav.Select(path3, nsmgr);

                        if (flagsIterator.Count > 0)
                        {
                            flagsIterator.MoveNext();
                            if (!string.IsNullOrEmpty(flagsIterator.Current.Value))
                            {
                                // Flags other than work and home leave addressType unchanged and
                                // the address is still read, so it can overwrite parts of an
                                // earlier work address.
                                switch (flagsIterator.Current.Value.ToLower())
                                {
                                    case "work":
                                        addressType = "work";
                                        break;
                                    case "home":
                                        if (addressType.ToLower().Equals("work"))
                                        {
                                            // continue applies to the enclosing while loop, so the
                                            // rest of this field, including its street and city,
                                            // is skipped.
                                            continue;
                                        }
                                        else
                                        {
                                            addressType = "home";
                                        }
                                        break;
                                }
                            }
                        }

                        string address = valueIterator.Current.Value;
                        string path4 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields[" + valueIterator.CurrentPosition + "]/yahoo:value";
                        string path5 = path4 + "/yahoo:street";
                        string path6 = path4 + "/yahoo:city";
                        string path7 = path4 + "/yahoo:stateOrProvince";
                        string path8 = path4 + "/yahoo:postalCode";
                        string path9 = path4 + "/yahoo:country";

                        // Each part is looked up inside this field's value element, using the same
                        // position-based index as the flags.
                        XPathNodeIterator streetIterator = nav.Select(path5, nsmgr);
                        XPathNodeIterator cityIterator = nav.Select(path6, nsmgr);
                        XPathNodeIterator stateIterator = nav.Select(path7, nsmgr);
                        XPathNodeIterator zipIterator = nav.Select(path8, nsmgr);
                        XPathNodeIterator countryIterator = nav.Select(path9, nsmgr);

                        // Each part replaces the stored one only when present and non-empty, so an
                        // address without a city keeps the city of an earlier address.
                        if (streetIterator.Count > 0)
                        {
                            streetIterator.MoveNext();
                            if (!string.IsNullOrEmpty(streetIterator.Current.Value))
                            {
                                street = streetIterator.Current.Value;
                            }
                        }

                        if (cityIterator.Count > 0)
                        {
                            cityIterator.MoveNext();
                            if (!string.IsNullOrEmpty(cityIterator.Current.Value))
                            {
                                city = cityIterator.Current.Value;
                            }
                        }

                        if (stateIterator.Count > 0)
                        {
                            stateIterator.MoveNext();
                            if (!string.IsNullOrEmpty(stateIterator.Current.Value))
                            {
                                state = stateIterator.Current.Value;
                            }
                        }

                        if (countryIterator.Count > 0)
                        {
                            countryIterator.MoveNext();
                            if (!string.IsNullOrEmpty(countryIterator.Current.Value))
                            {
                                country = countryIterator.Current.Value;
                            }
                        }

                        if (zipIterator.Count > 0)
                        {
                            zipIterator.MoveNext();
                            if (!string.IsNullOrEmpty(zipIterator.Current.Value))
                            {
                                zip = zipIterator.Current.Value;
                            }
                        }
                    }
                }

                // Assigning phone numbers according to the priority
                // Select workPhone if it exist
                // Thne mobile phone
                // And last home phone

                if (!string.IsNullOrEmpty(workPhone))
                {
                    contact.Phone = workPhone;
                }
                else if (!string.IsNullOrEmpty(mobilePhone))
                {
                    contact.Phone = mobilePhone;
                }
                else if (!string.IsNullOrEmpty(homePhone))
                {
                    contact.Phone = homePhone;
                }
                // AltPhone takes the next number in the same order: with work chosen it is mobile,
                // else home; with mobile chosen it is homePhone, which is the empty string when no
                // home number was flagged. With only a home number, AltPhone is left unset.
                if (!string.IsNullOrEmpty(contact.Phone))
                {
                    if (contact.Phone.Equals(workPhone))
                    {
                        if (!string.IsNullOrEmpty(mobilePhone))
                        {
                            contact.AltPhone = mobilePhone;
                        }
                        else if (!string.IsNullOrEmpty(homePhone))
                        {
                            contact.AltPhone = homePhone;
                        }
                    }
                    else if (contact.Phone.Equals(mobilePhone))
                    {
                        if (homePhone != null)
                        {
                            contact.AltPhone = homePhone;
                        }
                    }
                }

                // Name falls back from company to first and last name to email, ending at "None".
                // For example, company "Acme" with first name "Ann" gives Name "Acme", while
                // ContactName still gets the person's name from the check below.
                contact.Name = "None";
                if (!string.IsNullOrEmpty(contact.CompanyName))
                {
                    contact.Name = contact.CompanyName;
                }
                else if (!string.IsNullOrEmpty(contact.LastName) || !string.IsNullOrEmpty(contact.FirstName))
                {
                    contact.Name = contact.FirstName + " " + contact.LastName;
                    contact.ContactName = contact.FirstName + " " + contact.LastName;
                }
                else if (!string.IsNullOrEmpty(contact.Email))
                {
                    contact.Name = contact.Email;
                }

                // Repeats the name assignment so that ContactName is filled even when the company
                // name took precedence for Name.
                if (!string.IsNullOrEmpty(contact.LastName) || !string.IsNullOrEmpty(contact.FirstName))
                {
                    contact.ContactName = contact.FirstName + " " + contact.LastName;
                }

                // The address parts hold the last values kept by the address rules above, or empty
                // strings.
                contact.Street = street;
                contact.City = city;
                contact.State = state;
                contact.Zip = zip;
                contact.Country = country;
                // Every contact element yields an entry, even one with no recognized fields, whose
                // Name is then "None".
                contactsList.Add(contact);
            }

            return contactsList;
        }

        /// <summary>
        /// Performs the same token exchange and contacts request as getContacts, but feeds the
        /// leads parser.
        /// </summary>
        public ObservableCollection<ImportedLead> GetLeads()
        {
            if (string.IsNullOrEmpty(this.verificationCode))
                return null;

            IToken accessToken = this.authSession.ExchangeRequestTokenForAccessToken(this.requestToken, this.verificationCode);
            string userId = ((TokenBase)accessToken).YahooGUID;
            string contactsUrl = "https://social.yahooapis.com/v1/user/" + userId + "/contacts?count=max";
            string xmlString = this.authSession.Request().Get().ForUrl(contactsUrl).ToString();

            return this.ParseLeadsXML(xmlString);
        }

        /// <summary>
        /// Reads fields the same way as parseContactsXML but fills ImportedLead properties. Fax
        /// numbers have no case and are dropped, phones are stored in separate properties instead
        /// of ranked, and the address parts are joined into one string.
        /// </summary>
        public ObservableCollection<ImportedLead> ParseLeadsXML(string xmlString)
        {
            XPathDocument doc = new XPathDocument(new StringReader(xmlString));
            XPathNavigator nav = doc.CreateNavigator();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);
            nsmgr.AddNamespace("yahoo", "http://social.yahooapis.com/v1/schema.rng");

            XPathNodeIterator nodes = nav.Select("/yahoo:contacts/yahoo:contact", nsmgr);
            nav.MoveToRoot();
            int count = nodes.Count;
            ObservableCollection<ImportedLead> contactsList = new ObservableCollection<ImportedLead>();

            for (int i = 0; i < count; i++)
            {
                string path = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields/yahoo:type";
                XPathNodeIterator typeIterator = nav.Select(path, nsmgr);
                string path2 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields/yahoo:value";
                XPathNodeIterator valueIterator = nav.Select(path2, nsmgr); ;
                ImportedLead contact = new ImportedLead();

                string mobilePhone = "";
                string workPhone = "";
                string homePhone = "";
                string addressType = "";

                string street = "";
                string city = "";
                string state = "";
                string zip = "";
                string country = "";

                while (typeIterator.MoveNext())
                {
                    valueIterator.MoveNext();
                    string typeString = typeIterator.Current.Value;
                    if (typeString.ToLower().Equals("email"))
                    {
                        contact.ContactMainEmail = valueIterator.Current.Value;
                    }
                    else if (typeString.ToLower().Equals("name"))
                    {
                        string path3 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields/yahoo:value";
                        string path4 = path3 + "/yahoo:givenName";
                        string path5 = path3 + "/yahoo:familyName";

                        XPathNodeIterator firstNameITerator = nav.Select(path4, nsmgr);
                        XPathNodeIterator lastNameIterator = nav.Select(path5, nsmgr);

                        if (firstNameITerator.Count > 0)
                        {
                            firstNameITerator.MoveNext();
                            if (!string.IsNullOrEmpty(firstNameITerator.Current.Value))
                            {
                                contact.ContactFirstName = firstNameITerator.Current.Value;
                            }
                        }

                        if (lastNameIterator.Count > 0)
                        {
                            lastNameIterator.MoveNext();
                            if (!string.IsNullOrEmpty(lastNameIterator.Current.Value))
                            {
                                contact.ContactLastName = lastNameIterator.Current.Value;
                            }
                        }
                    }
                    else if (typeString.ToLower().Equals("phone"))
                    {
                        string phone = valueIterator.Current.Value;
                        string path3 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields[" + valueIterator.CurrentPosition + "]/yahoo:flags";
                        XPathNodeIterator flagsIterator = nav.Select(path3, nsmgr);

                        if (flagsIterator.Count > 0)
                        {
                            flagsIterator.MoveNext();
                            if (!string.IsNullOrEmpty(flagsIterator.Current.Value))
                            {
                                switch (flagsIterator.Current.Value.ToLower())
                                {
                                    case "mobile":
                                        mobilePhone = phone;
                                        break;
                                    case "home":
                                        homePhone = phone;
                                        break;
                                    case "work":
                                        workPhone = phone;
                                        break;
                                }
                            }
                        }

                    }
                    else if (typeString.ToLower().Equals("company"))
                    {
                        contact.CompanyName = valueIterator.Current.Value;
                    }
                    else if (typeString.ToLower().Equals("address"))
                    {
                        // Check if current address is of work type and we already have an adddress saved
                        // if yes don't overwrite that
                        string path3 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields[" + valueIterator.CurrentPosition + "]/yahoo:flags";
                        XPathNodeIterator flagsIterator = nav.Select(path3, nsmgr);

                        if (flagsIterator.Count > 0)
                        {
                            flagsIterator.MoveNext();
                            if (!string.IsNullOrEmpty(flagsIterator.Current.Value))
                            {
                                switch (flagsIterator.Current.Value.ToLower())
                                {
                                    case "work":
                                        addressType = "work";
                                        break;
                                    case "home":
                                        if (addressType.ToLower().Equals("work"))
                                        {
                                            // As in the Contact parser, a home address that
                                            // follows a work address is skipped for the rest of
                                            // this field.
                                            continue;
                                        }
                                        else
                                        {
                                            addressType = "home";
                                        }
                                        break;
                                }
                            }
                        }

                        string address = valueIterator.Current.Value;
                        string path4 = "/yahoo:contacts/yahoo:contact[" + (i + 1) + "]/yahoo:fields[" + valueIterator.CurrentPosition + "]/yahoo:value";
                        string path5 = path4 + "/yahoo:street";
                        string path6 = path4 + "/yahoo:city";
                        string path7 = path4 + "/yahoo:stateOrProvince";
                        string path8 = path4 + "/yahoo:postalCode";
                        string path9 = path4 + "/yahoo:country";

                        XPathNodeIterator streetIterator = nav.Select(path5, nsmgr);
                        XPathNodeIterator cityIterator = nav.Select(path6, nsmgr);
                        XPathNodeIterator stateIterator = nav.Select(path7, nsmgr);
                        XPathNodeIterator zipIterator = nav.Select(path8, nsmgr);
                        XPathNodeIterator countryIterator = nav.Select(path9, nsmgr);

                        if (streetIterator.Count > 0)
                        {
                            streetIterator.MoveNext();
                            if (!string.IsNullOrEmpty(streetIterator.Current.Value))
                            {
                                street = streetIterator.Current.Value;
                            }
                        }

                        if (cityIterator.Count > 0)
                        {
                            cityIterator.MoveNext();
                            if (!string.IsNullOrEmpty(cityIterator.Current.Value))
                            {
                                city = cityIterator.Current.Value;
                            }
                        }

                        if (stateIterator.Count > 0)
                        {
                            stateIterator.MoveNext();
                            if (!string.IsNullOrEmpty(stateIterator.Current.Value))
                            {
                                state = stateIterator.Current.Value;
                            }
                        }

                        if (countryIterator.Count > 0)
                        {
                            countryIterator.MoveNext();
                            if (!string.IsNullOrEmpty(countryIterator.Current.Value))
                            {
                                country = countryIterator.Current.Value;
                            }
                        }

                        if (zipIterator.Count > 0)
                        {
                            zipIterator.MoveNext();
                            if (!string.IsNullOrEmpty(zipIterator.Current.Value))
                            {
                                zip = zipIterator.Current.Value;
                            }
                        }
                    }
                }

                // Each flagged number goes to its own property: work to MainPhone, mobile to
                // ContactMobilePhone, and the home number to ContactWorkPhone.
                if (!string.IsNullOrEmpty(workPhone))
                {
                    contact.MainPhone = workPhone;
                }
                if (!string.IsNullOrEmpty(mobilePhone))
                {
                    contact.ContactMobilePhone = mobilePhone;
                }
                if (!string.IsNullOrEmpty(homePhone))
                {
                    contact.ContactWorkPhone = homePhone;
                }
                // When MainPhone holds the work number, WorkPhone also gets homePhone, which is
                // the empty string if no home number was flagged.
                if (!string.IsNullOrEmpty(contact.MainPhone))
                {
                    if (contact.MainPhone.Equals(workPhone))
                    {
                        if (homePhone != null)
                        {
                            contact.WorkPhone = homePhone;
                        }
                    }
                }

                // Same fallback as for Contact: company, then first and last name, then email,
                // then "None".
                contact.LeadName = "None";
                if (!string.IsNullOrEmpty(contact.CompanyName))
                {
                    contact.LeadName = contact.CompanyName;
                }
                else if (!string.IsNullOrEmpty(contact.ContactLastName) || !string.IsNullOrEmpty(contact.ContactFirstName))
                {
                    contact.LeadName = contact.ContactFirstName + " " + contact.ContactLastName;
                }
                else if (!string.IsNullOrEmpty(contact.ContactMainEmail))
                {
                    contact.LeadName = contact.ContactMainEmail;
                }

                // Parts are appended in the order street, city, state, zip, country, separated by
                // ", ". For example, "1 Main" and "Springfield" give "1 Main, Springfield".
                // Empty parts are skipped.
                StringBuilder addressBuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(street))
                {
                    addressBuilder.Append(addressBuilder.Length > 0 ? ", " : "").Append(street);
                }
                if (!string.IsNullOrEmpty(city))
                {
                    addressBuilder.Append(addressBuilder.Length > 0 ? ", " : "").Append(city);
                }
                if (!string.IsNullOrEmpty(state))
                {
                    addressBuilder.Append(addressBuilder.Length > 0 ? ", " : "").Append(state);
                }
                if (!string.IsNullOrEmpty(zip))
                {
                    addressBuilder.Append(addressBuilder.Length > 0 ? ", " : "").Append(zip);
                }
                if (!string.IsNullOrEmpty(country))
                {
                    addressBuilder.Append(addressBuilder.Length > 0 ? ", " : "").Append(country);
                }
                contact.Address = addressBuilder.ToString();
                // City is kept on its own as well as inside Address.
                contact.City = city;
                contactsList.Add(contact);
            }

            return contactsList;
        }
    }
}
