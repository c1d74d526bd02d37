using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;

namespace SetUp.ViewModel
{
    /// <summary>
    /// ContactList 
    /// </summary>
    [XmlRoot("Contacts")]
    public class ContactList
    {
        /// <summary>
        /// ContactList - Parameterless constructor for Xml Deserialization.
        /// </summary>
        public ContactList()
        {
            // The list starts empty so Size and ImportedContacts work before any XML is loaded.
            this.emailContacts = new ArrayList();
        }

        /// <summary>
        /// Size - size of contact list array
        /// </summary>
        public int Size
        {
            get
            {
                return emailContacts.Count;
            }
        }

        /// <summary>
        /// ImportedContacts - list of imported contacts
        /// </summary>
        [XmlElement("Contact")]
        public Contact[] ImportedContacts
        {
            get
            {
                // The getter returns a copy, so changing the returned array does not change the
                // stored contacts.
                Contact[] contacts = new Contact[emailContacts.Count];
                this.emailContacts.CopyTo(contacts);
                return contacts;
            }

            set
            {
                // A null assignment keeps the current contacts instead of clearing them.
                if (value == null)
                {
                    return;
                }

                // Clearing first makes assignment a replacement; duplicate entries in the array
                // are kept.
                this.emailContacts.Clear();
                foreach (Contact contact in value)
                {
                    this.emailContacts.Add(contact);
                }
            }
        }

        // Variables
        private ArrayList emailContacts;
    }
}
