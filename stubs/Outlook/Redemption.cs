// Stand-in for Redemption, the MAPI library the library reads Outlook's address books through
// (RDOSession and its stores, folders and items). It works on the profile of the Outlook stand-in
// (OutlookProfile.cs): a session sees stores only once it is given Outlook's MAPIOBJECT.
namespace Redemption {
  using System.Collections;
  using System.Runtime.InteropServices;
  using Microsoft.Office.Interop.Outlook;

  public interface RDOSession {
    object MAPIOBJECT { get; set; }
    RDOStores Stores { get; }
    RDOAddressEntry GetAddressEntryFromID(string EntryID, object MAPIProps);
  }

  public interface RDOAddressEntry {
    string SMTPAddress { get; }
  }

  public interface RDOStores : IEnumerable {
    int Count { get; }
  }

  public interface RDOStore {
    string Name { get; }
    RDOFolder IPMRootFolder { get; }
  }

  public interface RDOFolders : IEnumerable {
    int Count { get; }
  }

  public interface RDOFolder {
    string Name { get; set; }
    OlItemType DefaultItemType { get; }
    RDOFolders Folders { get; }
    RDOItems Items { get; }
  }

  /// <summary>Each Items object keeps its own cursor for GetFirst/GetNext.</summary>
  public interface RDOItems : IEnumerable {
    int Count { get; }
    object GetFirst();
    /// <summary>The item after the cursor, or null past the last one.</summary>
    object GetNext();
  }

  public interface RDOMail {
  }

  public interface RDOContactItem : RDOMail {
    string FullName { get; set; }
    string FirstName { get; set; }
    string MiddleName { get; set; }
    string LastName { get; set; }
    string Title { get; set; }
    string JobTitle { get; set; }
    string CompanyName { get; set; }
    string Email1Address { get; set; }
    string Email2Address { get; set; }
    string Email3Address { get; set; }
    string BusinessTelephoneNumber { get; set; }
    string Business2TelephoneNumber { get; set; }
    string MobileTelephoneNumber { get; set; }
    string HomeTelephoneNumber { get; set; }
    string Home2TelephoneNumber { get; set; }
    string BusinessFaxNumber { get; set; }
    string OtherFaxNumber { get; set; }
    string HomeFaxNumber { get; set; }
    string WebPage { get; set; }
    string BusinessAddress { get; set; }
    string BusinessAddressStreet { get; set; }
    string BusinessAddressCity { get; set; }
    string BusinessAddressState { get; set; }
    string BusinessAddressPostalCode { get; set; }
    string HomeAddress { get; set; }
    string HomeAddressStreet { get; set; }
    string HomeAddressCity { get; set; }
    string HomeAddressState { get; set; }
    string HomeAddressPostalCode { get; set; }
    string OtherAddress { get; set; }
    string OtherAddressStreet { get; set; }
    string OtherAddressCity { get; set; }
    string OtherAddressState { get; set; }
    string OtherAddressPostalCode { get; set; }
  }

  public class RDOSessionClass : RDOSession {
    OutlookProfile m_profile;

    /// <summary>Logs the session on to the MAPI session that Outlook's NameSpace.MAPIOBJECT hands out.</summary>
    public object MAPIOBJECT {
      get { return m_profile; }
      set {
        m_profile = value as OutlookProfile;
        if (m_profile == null) {
          throw new COMException("MAPIOBJECT is not a MAPI session.", unchecked((int)0x80070057));
        }
      }
    }

    public RDOStores Stores => new OutlookList(Profile.Stores);

    /// <summary>Finds the address book entry (a contact) with that entry id.</summary>
    public RDOAddressEntry GetAddressEntryFromID(string EntryID, object MAPIProps) {
      foreach (OutlookStore store in Profile.Stores) {
        OutlookContact contact = store.Root.FindContact(EntryID);
        if (contact != null) {
          return contact;
        }
      }
      throw new COMException("No address entry has the id " + EntryID + ".", unchecked((int)0x8004010F));
    }

    OutlookProfile Profile {
      get {
        if (m_profile == null) {
          throw new COMException("The session is not logged on.", unchecked((int)0x80040111));
        }
        return m_profile;
      }
    }
  }
}
