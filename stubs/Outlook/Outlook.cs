// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the part of the Outlook
// program the library talks to. "Starting" Outlook reads the profile from a data file (see OutlookProfile.cs);
// with no data file Outlook counts as not installed.
namespace Microsoft.Office.Interop.Outlook {
  using System.Collections;
  using System.Runtime.InteropServices;

  public enum OlItemType { olMailItem = 0, olContactItem = 2 }

  public enum OlDefaultFolders { olFolderContacts = 10 }

  /// <summary>
  /// The code writes "new Outlook.Application()", which the compiler turns into new ApplicationClass().
  /// </summary>
  [ComImport, Guid("f12bd345-bfa9-4d0f-93c6-1aafdb2e7cd5"), CoClass(typeof(ApplicationClass))]
  public interface Application {
    string Version { get; }
    NameSpace Session { get; }
    NameSpace GetNamespace(string Type);
  }

  public interface NameSpace {
    object MAPIOBJECT { get; }
    MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
  }

  public interface MAPIFolder {
    string Name { get; set; }
    Items Items { get; }
  }

  public interface Items : IEnumerable {
    int Count { get; }
    /// <summary>1-based, as in Outlook.</summary>
    object this[object Index] { get; }
  }

  public interface ContactItem {
    string FullName { get; set; }
    string FirstName { get; set; }
    string LastName { get; set; }
    string CompanyName { get; set; }
    string Email1Address { get; set; }
    string Email2Address { get; set; }
    string Email3Address { get; set; }
    string BusinessTelephoneNumber { get; set; }
    string Business2TelephoneNumber { get; set; }
    string MobileTelephoneNumber { get; set; }
    string HomeTelephoneNumber { get; set; }
    string Home2TelephoneNumber { get; set; }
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

  public class ApplicationClass : Application, NameSpace {
    readonly OutlookProfile m_profile;

    public ApplicationClass() {
      m_profile = OutlookProfile.Load();
    }

    public string Version => m_profile.Version;

    public NameSpace Session => this;

    public NameSpace GetNamespace(string Type) {
      if (Type != "MAPI") {
        throw new COMException("Unknown namespace type: " + Type, unchecked((int)0x80070057));
      }
      return this;
    }

    /// <summary>The MAPI session: a Redemption session that is given it sees the same stores.</summary>
    public object MAPIOBJECT => m_profile;

    /// <summary>The first contacts folder of the default (first) store.</summary>
    public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) {
      foreach (OutlookStore store in m_profile.Stores) {
        foreach (OutlookFolder folder in store.IPMRootFolder.Folders) {
          if (folder.DefaultItemType == OlItemType.olContactItem) {
            return folder;
          }
        }
        break;
      }
      throw new COMException("The default folder could not be found.", unchecked((int)0x8004010F));
    }
  }
}
