// Stand-in for the Outlook program's profile data, shared by the Outlook object model stand-in (Outlook.cs)
// and the Redemption stand-in (Redemption.cs): stores, their folders (nested) and the items in them, read from
// an XML data file: the path in the environment variable SETUP_OUTLOOK_DATA, else outlook-data.xml beside
// the Stubs assembly. No data file means Outlook is not installed.
namespace Microsoft.Office.Interop.Outlook {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using System.Xml.Linq;
  using Redemption;

  internal class OutlookProfile {
    public string Version;
    public readonly List<OutlookStore> Stores = new List<OutlookStore>();

    public static OutlookProfile Load() {
      string path = Environment.GetEnvironmentVariable("SETUP_OUTLOOK_DATA");
      if (string.IsNullOrEmpty(path)) {
        path = Path.Combine(Path.GetDirectoryName(typeof(OutlookProfile).Assembly.Location), "outlook-data.xml");
      }
      if (!File.Exists(path)) {
        // What creating the Outlook COM object gives when Outlook is not installed.
        throw new COMException("Class not registered (no Outlook profile data at " + path + ").", unchecked((int)0x80040154));
      }
      XElement root = XDocument.Load(path).Root;
      // A data file whose root has no Version attribute gives an empty Version, which Outlook
      // itself never reports.
      OutlookProfile profile = new OutlookProfile { Version = (string)root.Attribute("Version") ?? "" };
      foreach (XElement store in root.Elements("Store")) {
        profile.Stores.Add(new OutlookStore { Name = (string)store.Attribute("Name"), Root = new OutlookFolder(store) });
      }
      return profile;
    }
  }

  internal class OutlookStore : RDOStore {
    public string Name { get; set; }
    public OutlookFolder Root;
    public RDOFolder IPMRootFolder => Root;
  }

  internal class OutlookFolder : MAPIFolder, RDOFolder {
    readonly List<OutlookFolder> m_folders = new List<OutlookFolder>();
    readonly List<object> m_items = new List<object>();

    public OutlookFolder(XElement element) {
      Name = (string)element.Attribute("Name");
      DefaultItemType = (OlItemType)Enum.Parse(typeof(OlItemType), (string)element.Attribute("DefaultItemType") ?? "olMailItem");
      foreach (XElement child in element.Elements()) {
        switch (child.Name.LocalName) {
          case "Folder": m_folders.Add(new OutlookFolder(child)); break;
          case "Contact": m_items.Add(new OutlookContact(child)); break;
          default: m_items.Add(new OutlookMail()); break; // a distribution list, mail...: not a contact
        }
      }
    }

    public string Name { get; set; }
    public OlItemType DefaultItemType { get; }
    public RDOFolders Folders => new OutlookList(m_folders);
    Items MAPIFolder.Items => new OutlookItems(m_items);
    RDOItems RDOFolder.Items => new OutlookItems(m_items);

    public OutlookContact FindContact(string entryId) {
      OutlookContact found = m_items.OfType<OutlookContact>().FirstOrDefault(c => c.EntryID == entryId);
      for (int i = 0; found == null && i < m_folders.Count; i++) {
        found = m_folders[i].FindContact(entryId);
      }
      return found;
    }
  }

  /// <summary>Stores or folders, as Redemption hands them out.</summary>
  internal class OutlookList : RDOStores, RDOFolders {
    readonly IList m_list;
    public OutlookList(IList list) { m_list = list; }
    public int Count => m_list.Count;
    public IEnumerator GetEnumerator() => m_list.GetEnumerator();
  }

  internal class OutlookItems : Items, RDOItems {
    readonly List<object> m_items;
    int m_cursor = -1;

    public OutlookItems(List<object> items) { m_items = items; }

    public int Count => m_items.Count;

    public object this[object Index] {
      get {
        // Only a number works as the index here, and a non-numeric value throws in
        // Convert.ToInt32, whereas Outlook's Items also accepts a value of an item's default
        // property.
        int index = Convert.ToInt32(Index);
        if (index < 1 || index > m_items.Count) {
          throw new COMException("Array index out of bounds.", unchecked((int)0x8002000B));
        }
        return m_items[index - 1];
      }
    }

    public object GetFirst() {
      m_cursor = 0;
      return m_items.Count > 0 ? m_items[0] : null;
    }

    public object GetNext() {
      if (m_cursor + 1 >= m_items.Count) {
        m_cursor = m_items.Count;
        return null;
      }
      return m_items[++m_cursor];
    }

    public IEnumerator GetEnumerator() => m_items.GetEnumerator();
  }

  /// <summary>
  /// Has no members here, unlike a Redemption RDOMail, which exposes the message's subject, body
  /// and other properties.
  /// </summary>
  internal class OutlookMail : RDOMail {
  }

  /// <summary>
  /// A contact: its fields are the attributes of its element. As in Outlook, an unset field reads as "",
  /// and FullName and the full addresses are made from their parts unless set themselves.
  /// </summary>
  internal class OutlookContact : ContactItem, RDOContactItem, RDOAddressEntry {
    readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();

    public OutlookContact(XElement element) {
      foreach (XAttribute attribute in element.Attributes()) {
        m_fields[attribute.Name.LocalName] = attribute.Value;
      }
    }

    string Get([CallerMemberName] string name = null) {
      string value;
      return m_fields.TryGetValue(name, out value) ? value : "";
    }

    /// <summary>
    /// A set value changes only this in-memory copy and is never written back to the data file,
    /// while Outlook keeps a change once the item is saved.
    /// </summary>
    void Set(string value, [CallerMemberName] string name = null) { m_fields[name] = value; }

    static string Join(string separator, params string[] parts) => string.Join(separator, parts.Where(p => !string.IsNullOrEmpty(p)));

    string Address(string kind, string set) {
      if (!string.IsNullOrEmpty(set)) {
        return set;
      }
      return Join("\r\n", Get(kind + "Street"), Join(" ", Get(kind + "City"), Get(kind + "State"), Get(kind + "PostalCode")));
    }

    /// <summary>
    /// A contact element without an EntryID attribute reads as an empty id, which Outlook never
    /// gives a saved item; FindContact("") then returns the first such contact found.
    /// </summary>
    public string EntryID => Get();
    public string SMTPAddress => Email1Address;

    public string FullName { get => Get() != "" ? Get() : Join(" ", FirstName, MiddleName, LastName); set => Set(value); }
    public string FirstName { get => Get(); set => Set(value); }
    public string MiddleName { get => Get(); set => Set(value); }
    public string LastName { get => Get(); set => Set(value); }
    public string Title { get => Get(); set => Set(value); }
    public string JobTitle { get => Get(); set => Set(value); }
    public string CompanyName { get => Get(); set => Set(value); }
    public string Email1Address { get => Get(); set => Set(value); }
    public string Email2Address { get => Get(); set => Set(value); }
    public string Email3Address { get => Get(); set => Set(value); }
    public string BusinessTelephoneNumber { get => Get(); set => Set(value); }
    public string Business2TelephoneNumber { get => Get(); set => Set(value); }
    public string MobileTelephoneNumber { get => Get(); set => Set(value); }
    public string HomeTelephoneNumber { get => Get(); set => Set(value); }
    public string Home2TelephoneNumber { get => Get(); set => Set(value); }
    public string BusinessFaxNumber { get => Get(); set => Set(value); }
    public string OtherFaxNumber { get => Get(); set => Set(value); }
    public string HomeFaxNumber { get => Get(); set => Set(value); }
    public string WebPage { get => Get(); set => Set(value); }
    public string BusinessAddress { get => Address("BusinessAddress", Get()); set => Set(value); }
    public string BusinessAddressStreet { get => Get(); set => Set(value); }
    public string BusinessAddressCity { get => Get(); set => Set(value); }
    public string BusinessAddressState { get => Get(); set => Set(value); }
    public string BusinessAddressPostalCode { get => Get(); set => Set(value); }
    public string HomeAddress { get => Address("HomeAddress", Get()); set => Set(value); }
    public string HomeAddressStreet { get => Get(); set => Set(value); }
    public string HomeAddressCity { get => Get(); set => Set(value); }
    public string HomeAddressState { get => Get(); set => Set(value); }
    public string HomeAddressPostalCode { get => Get(); set => Set(value); }
    public string OtherAddress { get => Address("OtherAddress", Get()); set => Set(value); }
    public string OtherAddressStreet { get => Get(); set => Set(value); }
    public string OtherAddressCity { get => Get(); set => Set(value); }
    public string OtherAddressState { get => Get(); set => Set(value); }
    public string OtherAddressPostalCode { get => Get(); set => Set(value); }
  }
}
