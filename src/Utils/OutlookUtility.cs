/*
 * Reads contact folders from the local Outlook profile through a Redemption RDO session bound to
 * Outlook's MAPI session, and turns their items into Contact or ImportedLead objects. GetInstance
 * creates one shared instance lazily; its constructor starts Outlook, attaches the RDO session and
 * caches the contact folders found one level under each store's root. The folder-name lookups
 * search that cache and then walk the chosen folder's items with GetFirst and GetNext. Each
 * contact item goes through a field-mapping method that drops items without a display name.
 * GetDisplayName picks that name in a fixed order: company, full name, assembled name parts, then
 * an email address.
 */
namespace SetUp.Utils {
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Runtime.InteropServices;
  using System.Windows;
  using DataSyncUtils;
  using LeadCenter.Model;
  using ManagedCommon.Utils.Tracing;
  using Newtonsoft.Json;
  using Outlook = Microsoft.Office.Interop.Outlook;
  using Redemption;
  using SetUp.ViewModel;

  /// <summary>
  /// This class deals with the Outlook and provides and abstracts the commands exposed by SDK into friendly commands used by Outlook add on
  /// </summary>
  public class OutlookUtility {
    /// <summary>
    /// Instance of the outlook application
    /// </summary>
    static Outlook.Application m_oApplication;

    /// <summary>
    /// OutlookManager Singleton Instance
    /// </summary>
    static OutlookUtility m_singleInstance;

    /// <summary>
    /// RDO Session
    /// </summary> 
    RDOSession m_rSession = null;

    /// <summary>
    /// Maps contact folders to their names and is filled once by the constructor. Folders added in
    /// Outlook later are not seen, because GetInstance builds at most one successful instance.
    /// </summary>
    Dictionary<RDOFolder, string> folderCollection;

    /// <summary>
    /// Every name lookup below searches this cache rather than querying the stores again.
    /// </summary>
    public Dictionary<RDOFolder, string> FolderCollection {
      get {
        return folderCollection;
      }
    }

    /// <summary>
    /// Private constructor. Constructors is used to initialize instance of outlook application
    /// </summary>
    private OutlookUtility() {
      // Creating the application or the session can throw COM errors; GetInstance turns any such
      // failure into a null result.
      m_oApplication = new Outlook.ApplicationClass();
      m_rSession = new RDOSessionClass();
      // Sharing the MAPI object makes the RDO session work on the same logged-on profile as the
      // Outlook application.
      m_rSession.MAPIOBJECT = m_oApplication.Session.MAPIOBJECT;

      folderCollection = GetFolderCollection();
    }

    /// <summary>
    /// Builds the shared instance on first use. A failed construction returns null and leaves the
    /// field null, so a later call tries again.
    /// </summary>
    public static OutlookUtility GetInstance() {
      try {
        if (m_singleInstance == null) {
          m_singleInstance = new OutlookUtility();
        }
      } catch (Exception) {
        return null;
      }
      return m_singleInstance;
    }

    public virtual string GetSmtpAddress(string emailEntryId) {
      // Resolves an address entry from its entry ID and returns that entry's SMTP address.
      return m_rSession.GetAddressEntryFromID(emailEntryId, false).SMTPAddress;
    }

    /// <summary>
    /// Only folders directly under each store's root are checked here; deeper subfolders are not
    /// searched. Public-folder stores and the sync-issues, search and deleted-items folders are
    /// skipped by name. Only folders whose default item type is contact are kept.
    /// </summary>
    public virtual Dictionary<RDOFolder, string> GetFolderCollection() {
      Dictionary<RDOFolder, string> hTable = new Dictionary<RDOFolder, string>();
      RDOFolders rFolders = null;
      RDOStores rStores = m_rSession.Stores;
      if (rStores != null && rStores.Count > 0) {
        foreach (RDOStore rStore in rStores) {
          // A COM error inside one store drops the rest of that store and moves on to the next
          // store.
          try {
            if (rStore.Name != Constants.PUBLIC_FOLDERS) {
              rFolders = rStore.IPMRootFolder.Folders;
              if (rFolders != null && rFolders.Count > 0) {
                foreach (RDOFolder rFolder in rFolders) {
                  if (rFolder.Name != Constants.SYNCH_ISSUES && rFolder.Name != Constants.SEARCH_FOLDERS && rFolder.Name != Constants.DELETED_ITEMS) {
                    if (rFolder.DefaultItemType == Outlook.OlItemType.olContactItem) {
                      hTable.Add(rFolder, rFolder.Name);
                    }
                  }
                }
              }
            }
          } catch (COMException) {
          }
        }
      }
      return hTable;
    }

    /// <summary>
    /// Depth-first walk that adds every contact folder below the given folder, at any depth, to the
    /// dictionary. It recurses into non-contact folders as well, so contact folders nested under
    /// them are still found.
    /// </summary>
    private void QuerySubFolders(RDOFolder givenRDOFolder, Dictionary<RDOFolder, string> hTable, RDOStore rStore) {
      if (givenRDOFolder.Folders != null && givenRDOFolder.Folders.Count > 0) {
        foreach (RDOFolder subRDOFolder in givenRDOFolder.Folders) {
          if (subRDOFolder.DefaultItemType == Outlook.OlItemType.olContactItem) {
            hTable.Add(subRDOFolder, subRDOFolder.Name);
          }
          QuerySubFolders(subRDOFolder, hTable, rStore);
        }
      }
    }

    public virtual ObservableCollection<Contact> GetContactItems(String folderName) {

      // The name match is exact and case-sensitive. The first cached folder with that name wins,
      // and null means no cached folder has that name.
      foreach (var rfolder in FolderCollection.Keys) {
        if (rfolder.Name.Equals(folderName)) {
          return GetContactItems(rfolder);
        }
      }

      return null;
    }

    /// <summary>
    /// Returns null when the item is null or GetDisplayName yields an empty string, and callers
    /// then skip that item.
    /// </summary>
    private Contact getContactItem(RDOContactItem contactItem) {
      if (contactItem == null) return null;

      Contact contact = new Contact();
      var displayName = GetDisplayName(contactItem);
      if (!string.IsNullOrEmpty(displayName)) {
        contact.Name = displayName;
      } else {
        return null;
      }

      contact.FirstName = contactItem.FirstName;
      contact.LastName = contactItem.LastName;

      contact.CompanyName = contactItem.CompanyName;

      // The first non-empty email slot is used. The phone below follows the same first-non-empty
      // rule, in the order business, second business, mobile, home, second home.
      if (!string.IsNullOrEmpty(contactItem.Email1Address)) {
        contact.Email = contactItem.Email1Address;
      } else if (!string.IsNullOrEmpty(contactItem.Email2Address)) {
        contact.Email = contactItem.Email2Address;
      } else if (!string.IsNullOrEmpty(contactItem.Email3Address)) {
        contact.Email = contactItem.Email3Address;
      }

      if (!string.IsNullOrEmpty(contactItem.BusinessTelephoneNumber)) {
        contact.Phone = contactItem.BusinessTelephoneNumber;
      } else if (!string.IsNullOrEmpty(contactItem.Business2TelephoneNumber)) {
        contact.Phone = contactItem.Business2TelephoneNumber;
      } else if (!string.IsNullOrEmpty(contactItem.MobileTelephoneNumber)) {
        contact.Phone = contactItem.MobileTelephoneNumber;
      } else if (!string.IsNullOrEmpty(contactItem.HomeTelephoneNumber)) {
        contact.Phone = contactItem.HomeTelephoneNumber;
      } else if (!string.IsNullOrEmpty(contactItem.Home2TelephoneNumber)) {
        contact.Phone = contactItem.Home2TelephoneNumber;
      }

      // The full address string only decides which block is used, trying business, then home, then
      // other. Street, city, state and postal code then all come from that same block.
      if (!string.IsNullOrEmpty(contactItem.BusinessAddress)) {
        contact.Street = contactItem.BusinessAddressStreet;
        contact.City = contactItem.BusinessAddressCity;
        contact.State = contactItem.BusinessAddressState;
        contact.Zip = contactItem.BusinessAddressPostalCode;
      } else if (!string.IsNullOrEmpty(contactItem.HomeAddress)) {
        contact.Street = contactItem.HomeAddressStreet;
        contact.City = contactItem.HomeAddressCity;
        contact.State = contactItem.HomeAddressState;
        contact.Zip = contactItem.HomeAddressPostalCode;
      } else if (!string.IsNullOrEmpty(contactItem.OtherAddress)) {
        contact.Street = contactItem.OtherAddressStreet;
        contact.City = contactItem.OtherAddressCity;
        contact.State = contactItem.OtherAddressState;
        contact.Zip = contactItem.OtherAddressPostalCode;
      }

      return contact;
    }

    /// <summary>
    /// The first item is read with GetFirst and the rest with GetNext, so the loop from 1 to
    /// Count-1 reads the remaining items. For example, with 5 items, GetFirst plus four GetNext
    /// calls cover all five. Non-contact items are skipped.
    /// </summary>
    public virtual ObservableCollection<Contact> GetContactItems(RDOFolder rContactsFolder) {
      ObservableCollection<Contact> contactsCollection = null;
      RDOItems rItemList = null;

      contactsCollection = new ObservableCollection<Contact>();
      // Lets see if we have any items in the folder
      if (rContactsFolder.Items.Count > 0) {
        rItemList = rContactsFolder.Items;
        // Lets get the first Item
        if (rItemList.GetFirst() is RDOContactItem) {// If the item is a contact. Else ignore


          RDOContactItem firstContactItem = (RDOContactItem)rItemList.GetFirst();
          Contact firstContact = getContactItem(firstContactItem);
          if (firstContact != null && !string.IsNullOrEmpty(firstContact.Name)) {

            contactsCollection.Add(firstContact);
          }

        }// If the item is a COntact. Else ignore
        // We already got the first item, so start with #2 and get till the end
        for (int i = 1; i < rContactsFolder.Items.Count; i++) {
          // The as-cast gives null for objects that are not RDOMail, and the type test below then
          // rejects them.
          RDOMail mailItem = rItemList.GetNext() as RDOMail;
          if (mailItem is RDOContactItem) {
            {
              RDOContactItem contactItem = (RDOContactItem)mailItem;
              Contact contact = getContactItem(contactItem);
              if (contact != null && !string.IsNullOrEmpty(contact.Name)) {
                contactsCollection.Add(contact);
              }
            }
          }
        }
      }
      return contactsCollection;
    }

    public virtual ObservableCollection<ImportedLead> GetImportedLeadItemsTemp(RDOFolder rContactsFolder) {
      // Built on the Contact mapping, so only the name, company and the single chosen phone carry
      // over. That phone goes into both MainPhone and WorkPhone.
      var contacts = GetContactItems(rContactsFolder);
      ObservableCollection<ImportedLead> leads = new ObservableCollection<ImportedLead>();
      foreach (var contact in contacts) {
        ImportedLead importedLead = new ImportedLead();
        importedLead.LeadName = contact.Name;
        importedLead.CompanyName = contact.CompanyName;
        importedLead.MainPhone = contact.Phone;
        importedLead.WorkPhone = contact.Phone;
        importedLead.WorkFax = contact.Fax;
        leads.Add(importedLead);
      }
      return leads;
    }

    /// <summary>
    /// Uses the same exact-name lookup as GetContactItems and returns null when no cached folder
    /// matches.
    /// </summary>
    public virtual ObservableCollection<ImportedLead> GetLeadItems(String folderName) {

      foreach (var rfolder in FolderCollection.Keys) {
        if (rfolder.Name.Equals(folderName)) {
          return GetLeadItems(rfolder);
        }
      }

      return null;
    }

    /// <summary>
    /// Unlike the Contact mapping, phones are kept in separate fields instead of one pick. Business
    /// goes to main, second business to work, mobile to mobile, and home or second home to the
    /// contact work phone.
    /// </summary>
    private ImportedLead GetLeadItem(RDOContactItem contactItem) {
      if (contactItem == null) return null;

      ImportedLead lead = new ImportedLead();
      var displayName = GetDisplayName(contactItem);
      if (!string.IsNullOrEmpty(displayName)) {
        lead.LeadName = displayName;
      } else {
        return null;
      }

      lead.ContactFirstName = contactItem.FirstName;
      lead.ContactLastName = contactItem.LastName;
      lead.ContactSalutation = contactItem.Title;
      lead.ContactJobTitle = contactItem.JobTitle;

      lead.CompanyName = contactItem.CompanyName;

      if (!string.IsNullOrEmpty(contactItem.Email1Address)) {
        lead.ContactMainEmail = contactItem.Email1Address;
      } else if (!string.IsNullOrEmpty(contactItem.Email2Address)) {
        lead.ContactMainEmail = contactItem.Email2Address;
      } else if (!string.IsNullOrEmpty(contactItem.Email3Address)) {
        lead.ContactMainEmail = contactItem.Email3Address;
      }

      if (!string.IsNullOrEmpty(contactItem.BusinessTelephoneNumber)) {
        lead.MainPhone = contactItem.BusinessTelephoneNumber;
      }
      if (!string.IsNullOrEmpty(contactItem.Business2TelephoneNumber)) {
        lead.WorkPhone = contactItem.Business2TelephoneNumber;
      }
      if (!string.IsNullOrEmpty(contactItem.MobileTelephoneNumber)) {
        lead.ContactMobilePhone = contactItem.MobileTelephoneNumber;
      }
      if (!string.IsNullOrEmpty(contactItem.HomeTelephoneNumber)) {
        lead.ContactWorkPhone = contactItem.HomeTelephoneNumber;
      } else if (!string.IsNullOrEmpty(contactItem.Home2TelephoneNumber)) {
        lead.ContactWorkPhone = contactItem.Home2TelephoneNumber;
      }

      // Address takes the whole formatted address of the first non-empty block (business, home,
      // then other), and City comes from that same block.
      if (!string.IsNullOrEmpty(contactItem.BusinessAddress)) {
        lead.City = contactItem.BusinessAddressCity;
        lead.Address = contactItem.BusinessAddress;
      } else if (!string.IsNullOrEmpty(contactItem.HomeAddress)) {
        lead.City = contactItem.HomeAddressCity;
        lead.Address = contactItem.HomeAddress;
      } else if (!string.IsNullOrEmpty(contactItem.OtherAddress)) {
        lead.City = contactItem.OtherAddressCity;
        lead.Address = contactItem.OtherAddress;
      }

      if (!string.IsNullOrEmpty(contactItem.WebPage)) {
        lead.Website = contactItem.WebPage;
      }

      // The fax number falls back from business to other to home.
      if (!string.IsNullOrEmpty(contactItem.BusinessFaxNumber)) {
        lead.WorkFax = contactItem.BusinessFaxNumber;
      } else if (!string.IsNullOrEmpty(contactItem.OtherFaxNumber)) {
        lead.WorkFax = contactItem.OtherFaxNumber;
      } else if (!string.IsNullOrEmpty(contactItem.HomeFaxNumber)) {
        lead.WorkFax = contactItem.HomeFaxNumber;
      }

      return lead;
    }

    /// <summary>
    /// Uses the same GetFirst/GetNext walk as GetContactItems, but maps items through GetLeadItem,
    /// and leads without a name are dropped.
    /// </summary>
    public virtual ObservableCollection<ImportedLead> GetLeadItems(RDOFolder rContactsFolder) {
      RDOItems rItemList = null;

      ObservableCollection<ImportedLead> leadsCollection = new ObservableCollection<ImportedLead>();
      // Lets see if we have any items in the folder
      if (rContactsFolder.Items.Count > 0) {
        rItemList = rContactsFolder.Items;
        // Lets get the first Item
        if (rItemList.GetFirst() is RDOContactItem) {// If the item is a contact. Else ignore

          RDOContactItem firstContactItem = (RDOContactItem)rItemList.GetFirst();
          ImportedLead firstLead = GetLeadItem(firstContactItem);
          if (firstLead != null && !string.IsNullOrEmpty(firstLead.LeadName)) {

            leadsCollection.Add(firstLead);
          }

        }// If the item is a COntact. Else ignore
        // We already got the first item, so start with #2 and get till the end
        for (int i = 1; i < rContactsFolder.Items.Count; i++) {
          RDOMail mailItem = rItemList.GetNext() as RDOMail;
          if (mailItem is RDOContactItem) {

            RDOContactItem contactItem = (RDOContactItem)mailItem;
            ImportedLead lead = GetLeadItem(contactItem);
            if (lead != null && !string.IsNullOrEmpty(lead.LeadName)) {
              leadsCollection.Add(lead);
            }

          }
        }
      }
      return leadsCollection;
    }

    /// <summary>
    /// Example: with no company or full name, last "Doe", first "Jane" and middle "Q" give "Doe,
    /// Jane Q"; last only gives "Doe"; first and middle only give "Jane Q". Email addresses are
    /// used only when every name part is empty. The result may still be empty, and the mapping
    /// methods treat that as no item.
    /// </summary>
    public string GetDisplayName(RDOContactItem rContact) {
      string result = "";
      string company = rContact.CompanyName;
      string fullName = rContact.FullName;
      string firstName = rContact.FirstName;
      string lastName = rContact.LastName;
      string middleName = rContact.MiddleName;
      string email1 = rContact.Email1Address;
      string email2 = rContact.Email2Address;
      string email3 = rContact.Email3Address;

      //try to take company
      if (!string.IsNullOrEmpty(company)) {
        return company;
      }

      //try to take full name
      if (!string.IsNullOrEmpty(fullName)) {
        return fullName;
      }

      //try to take another name fields
      if (!string.IsNullOrEmpty(lastName)) {
        if (!string.IsNullOrEmpty(firstName) || !string.IsNullOrEmpty(middleName)) {
          result += lastName + ", ";
        } else {
          result += lastName;
        }
      }
      if (!string.IsNullOrEmpty(firstName)) {
        if (!string.IsNullOrEmpty(middleName)) {
          result += firstName + " ";
        } else {
          result += firstName;
        }
      }
      if (!string.IsNullOrEmpty(middleName)) {
        result += middleName;
      }

      //if there are all name fields empty lets try take email addresses
      if (string.IsNullOrEmpty(result)) {
        if (!string.IsNullOrEmpty(email1)) {
          return email1;
        } else if (!string.IsNullOrEmpty(email2)) {
          return email2;
        } else if (!string.IsNullOrEmpty(email3)) {
          return email3;
        }
      }
      return result;
    }
  }
}
