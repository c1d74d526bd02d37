/*
 * Provides one shared, lazily created view model for the setup screens. It holds the contact, item
 * and account collections, the names already known from the XML strings (QBContactsList,
 * QBItemsList), and the duplicate lists. It also holds category counts that drive the Has flags
 * and summary texts, the grid rows with rejected account names, and the window position.
 * resolveContactsDuplicates and resolveItemsDuplicates split their collection into kept entries,
 * names repeated within the source, and names found in the known lists. contactNameXML or
 * qbItemsXML must therefore be set before those calls for the known-name check to match anything.
 * The count setters recompute the Has flags, whose notifications refresh the summary texts.
 * Cleanup drops the instance so that the next Instance access builds an empty one.
 */
using System;
using System.Xml.XPath;
using System.IO;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using SetUp.Commands;
using SetUp.Resources;
using System.Windows;
using SetUp.Controls;
using SetUp.Utils;
using System.Xml;
using System.Data;

namespace SetUp.ViewModel
{
    public class SetUpTasksWPFViewModel : BaseItem
    {
        /// <summary>
        /// Raised by RaiseCommandExecuted, with the acted-on item as sender.
        /// </summary>
        public event EventHandler<ExecutedCommandEventArgs> SetUpTasksWPFCommandExecuted;
        /// <summary>
        /// Raised by RaiseLoadData and RaiseSetupPosition respectively, with this view model as
        /// sender.
        /// </summary>
        public event RoutedEventHandler SetupTasksLoadDataExecuted;
        public event RoutedEventHandler SetupInitPositionExecuted;

        /// <summary>
        /// The grid is static, so it is shared and survives Cleanup, unlike the instance state.
        /// </summary>
        public static Grid CefGrid;

        private int _startX;
        private int _startY;
        private int _swidth;
        private int _sheight;

        public string getHapID()
        {
            return kHapId;
        }

        /// <summary>
        /// Returned as-is by getHapID.
        /// </summary>
        const string kHapId = "HAP_RPT_FIND";

        /// <summary>
        /// Per-category counts; each setter, and setContacts, setAccounts and setItems, recomputes
        /// the matching Has flag from them.
        /// </summary>
        private int mCustomers = 0;

        private int mVendors = 0;

        private int mEmployees = 0;

        private int mBankAccounts = 0;

        private int mCCAccounts = 0;

        private int mServItems = 0;

        private int mNonInvItems = 0;

        private int mInvItems = 0;

        private bool _hasAccounts = false;
        private bool _hasContacts = false;
        private bool _hasItems = false;

        private static SetUpTasksWPFViewModel _ViewModel;

        /// <summary>
        /// Builds the instance on first read with no locking. After Cleanup, the next read creates
        /// a fresh one with empty collections and default flags.
        /// </summary>
        public static SetUpTasksWPFViewModel Instance
        {
            get
            {
                if (_ViewModel == null)
                {
                    _ViewModel = new SetUpTasksWPFViewModel();
                }
                return _ViewModel;
            }
        }

        /// <summary>
        /// Backing field of doContactNameValidation; it is public, so it can also be set directly.
        /// </summary>
        public bool _doContactNameValidation = true;

        /// <summary>
        /// Removes null, blank or none-type contacts, then moves every contact whose name occurs more
        /// than once to DuplicateContactsFromSource and any remaining one whose name is in
        /// QBContactsList to DuplicateContactsFromQB. Only the Contacts list is changed in place.
        /// </summary>
        public void resolveContactsDuplicates()
        {
            // Only the name grouping is reset. The two duplicate lists keep entries from earlier
            // calls, so calling this again adds to them.
            NameListOfContactsDictionary.Clear();
            if (this.Contacts.Count > 0)
            {
                ObservableCollection<Contact> contactList = this.Contacts;
                ObservableCollection<Contact> duplicateContactsFromSourceList = this.DuplicateContactsFromSource;
                ObservableCollection<Contact> duplicateContactsFromQBList = this.DuplicateContactsFromQB;

                // Iterating a snapshot lets entries be removed from the live collection inside the
                // loop.
                foreach (Contact contact in contactList.ToArray())
                {
                    if (contact != null)
                    {
                        //first remove if null type or blank name             
                        if (contact.NoneType || string.IsNullOrEmpty(contact.Name))
                        {
                            contactList.Remove(contact);
                        }
                        else
                        {
                            // now set them to dictionary for duplicate names
                            if (NameListOfContactsDictionary.ContainsKey(contact.Name))
                            {
                                NameListOfContactsDictionary[contact.Name].Add(contact);
                            }
                            else
                            {
                                List<Contact> sameNameContacts = new List<Contact>();
                                sameNameContacts.Add(contact);
                                NameListOfContactsDictionary.Add(contact.Name, sameNameContacts);
                            }
                        }
                    }
                    else
                    {
                        contactList.Remove(contact);
                    }
                }

                //from dictionary move the duplicate values to seperate list.  
                foreach (Contact contact in contactList.ToArray())
                {
                    if (NameListOfContactsDictionary.ContainsKey(contact.Name)
                        && NameListOfContactsDictionary[contact.Name].Count > 1)
                    {
                        foreach (Contact contactObj in NameListOfContactsDictionary[contact.Name].ToArray())
                        {
                            if (!duplicateContactsFromSourceList.Contains(contactObj))
                            {
                                duplicateContactsFromSourceList.Add(contactObj);
                            }
                            contactList.Remove(contactObj);
                        }
                    }
                    else
                    {
                        // The known-name match is exact and case-sensitive (List.Contains). Unlike
                        // the source list, the target list is not checked for an existing entry
                        // before adding.
                        if (QBContactsList.Contains(contact.Name))
                        {
                            duplicateContactsFromQBList.Add(contact);
                            contactList.Remove(contact);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same two-pass split as resolveContactsDuplicates, keyed by ItemName. Null items and
        /// items with an empty name are dropped, and there is no NoneType filter.
        /// </summary>
        public void resolveItemsDuplicates()
        {
            NameListOfItemsDictionary.Clear();
            if (this.Items.Count > 0)
            {
                ObservableCollection<Item> itemsList = this.Items;
                ObservableCollection<Item> duplicateItemsFromSourceList = this.DuplicateItemsFromSource;
                ObservableCollection<Item> duplicateItemsFromQBList = this.DuplicateItemsFromQB;

                foreach (Item item in itemsList.ToArray())
                {
                    if (item == null || string.IsNullOrEmpty(item.ItemName))
                    {
                        itemsList.Remove(item);
                    }
                    else
                    {
                        // now set them to dictionary for duplicate names
                        if (NameListOfItemsDictionary.ContainsKey(item.ItemName))
                        {
                            NameListOfItemsDictionary[item.ItemName].Add(item);
                        }
                        else
                        {
                            List<Item> sameNameItems = new List<Item>();
                            sameNameItems.Add(item);
                            NameListOfItemsDictionary.Add(item.ItemName, sameNameItems);
                        }
                    }
                }

                //from dictionary move the duplicate values to seperate list.
                foreach (Item item in itemsList.ToArray())
                {
                    if (item != null && item.ItemName != null
                        && NameListOfItemsDictionary.ContainsKey(item.ItemName)
                        && NameListOfItemsDictionary[item.ItemName].Count > 1)
                    {
                        foreach (Item itemObj in NameListOfItemsDictionary[item.ItemName].ToArray())
                        {
                            if (!duplicateItemsFromSourceList.Contains(itemObj))
                            {
                                duplicateItemsFromSourceList.Add(itemObj);
                            }
                            itemsList.Remove(itemObj);
                        }
                    }
                    else
                    {
                        // A uniquely named item whose name is among the known item names moves to
                        // DuplicateItemsFromQB; the match is exact and case-sensitive.
                        if (QBItemsList.Contains(item.ItemName))
                        {
                            duplicateItemsFromQBList.Add(item);
                            itemsList.Remove(item);
                        }
                    }
                }
            }
        }

        bool _bAllowMPaste = true;
        List<string> _QBContactsList = new List<string>();
        List<string> _QBItemsList = new List<string>();
        /// <summary>
        /// Row indexes of account grid rows whose name was rejected; negatives are never stored and
        /// each index appears at most once.
        /// </summary>
        IList<int> _BadAccountCellList = new List<int>();

        /// <summary>
        /// -1 means no row; the bad-row methods ignore negative indexes, so a rejection before any
        /// row is recorded marks nothing.
        /// </summary>
        private int _previousAccountCellRowIndex = -1;
        private ObservableCollection<Item> _Items = new ObservableCollection<Item>();
        private ObservableCollection<Item> _DuplicateItemsFromSource = new ObservableCollection<Item>();
        private ObservableCollection<Item> _DuplicateItemsFromQB = new ObservableCollection<Item>();

        private Dictionary<String, List<Item>> _NameListOfItemsDictionary = new Dictionary<String, List<Item>>();

        private ObservableCollection<Account> _Accounts = new ObservableCollection<Account>();

        private ObservableCollection<Contact> _Contacts = new ObservableCollection<Contact>();
        private ObservableCollection<Contact> _DuplicateContactsFromSource = new ObservableCollection<Contact>();
        private ObservableCollection<Contact> _DuplicateContactsFromQB = new ObservableCollection<Contact>();

        private Dictionary<String, List<Contact>> _NameListOfContactsDictionary = new Dictionary<String, List<Contact>>();

        /// <summary>
        /// Private, so the class is only reached through Instance.
        /// </summary>
        private SetUpTasksWPFViewModel()
        {
        }

        public static void Cleanup()
        {
            _ViewModel = null;
        }

        public ObservableCollection<Item> Items
        {
            get
            {
                return _Items;
            }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                }
            }
        }

        public ObservableCollection<Account> Accounts
        {
            get
            {
                return _Accounts;
            }
            set
            {
                if (_Accounts != value)
                {
                    _Accounts = value;
                }
            }
        }

        /// <summary>
        /// Rebuilt from scratch at the start of each resolveContactsDuplicates call.
        /// </summary>
        public Dictionary<String, List<Contact>> NameListOfContactsDictionary
        {
            get
            {
                return _NameListOfContactsDictionary;
            }
        }

        /// <summary>
        /// Rebuilt at the start of each resolveItemsDuplicates call and emptied by
        /// clearNameListOfItemsDictionary.
        /// </summary>
        public Dictionary<String, List<Item>> NameListOfItemsDictionary
        {
            get
            {
                return _NameListOfItemsDictionary;
            }
        }

        public void clearNameListOfItemsDictionary()
        {
            _NameListOfItemsDictionary.Clear();
        }

        public ObservableCollection<Contact> DuplicateContactsFromQB
        {
            get
            {
                try
                {
                    // Each read prunes entries with an empty name or NoneType. It walks back to
                    // front so RemoveAt never shifts an index still to be visited. Any exception,
                    // such as a null entry failing on Name, is swallowed and the list is returned
                    // as it stands.
                    for (int z = _DuplicateContactsFromQB.Count - 1; z >= 0; z--)
                    {
                        if (String.IsNullOrEmpty(_DuplicateContactsFromQB[z].Name) || _DuplicateContactsFromQB[z].NoneType)
                        {
                            _DuplicateContactsFromQB.RemoveAt(z);
                        }
                    }
                }
                catch (Exception )
                {
                }

                return _DuplicateContactsFromQB;
            }
            set
            {
                _DuplicateContactsFromQB = value;
                NotifyPropertyChanged("DuplicateContactsFromQB");
            }
        }

        public ObservableCollection<Contact> DuplicateContactsFromSource
        {
            get
            {
                try
                {
                    // Same pruning on read as DuplicateContactsFromQB.
                    for (int z = _DuplicateContactsFromSource.Count - 1; z >= 0; z--)
                    {
                        if (String.IsNullOrEmpty(_DuplicateContactsFromSource[z].Name) || _DuplicateContactsFromSource[z].NoneType)
                        {
                            _DuplicateContactsFromSource.RemoveAt(z);
                        }
                    }
                }
                catch (Exception )
                {
                }

                return _DuplicateContactsFromSource;
            }
            set
            {
                _DuplicateContactsFromSource = value;
                NotifyPropertyChanged("DuplicateContactsFromSource");
            }
        }

        public ObservableCollection<Item> DuplicateItemsFromQB
        {
            get
            {
                return _DuplicateItemsFromQB;
            }
            set
            {
                _DuplicateItemsFromQB = value;
            }
        }

        public ObservableCollection<Item> DuplicateItemsFromSource
        {
            get
            {
                return _DuplicateItemsFromSource;
            }
            set
            {
                _DuplicateItemsFromSource = value;
            }
        }

        /// <summary>
        /// Reading this also prunes the two contact duplicate lists through their getters.
        /// </summary>
        public int TotalUnresolvedContacts
        {
            get
            {
                return this.DuplicateContactsFromQB.Count + this.DuplicateContactsFromSource.Count;
            }
        }

        public int TotalUnresolvedItems
        {
            get
            {
                return this.DuplicateItemsFromQB.Count + this.DuplicateItemsFromSource.Count;
            }
        }

        /// <summary>
        /// Builds a new collection on each read from the contacts marked as customers; the setter
        /// discards the value.
        /// </summary>
        public ObservableCollection<Contact> CustomerList
        {
            get
            {
                ObservableCollection<Contact> contactList = new ObservableCollection<Contact>();
                foreach (Contact contactObj in Contacts)
                {
                    if (contactObj.IsCustomer)
                    {
                        contactList.Add(contactObj);
                    }
                }
                return contactList;
            }
            set
            {
            }
        }

        /// <summary>
        /// Same as CustomerList, for contacts marked as vendors.
        /// </summary>
        public ObservableCollection<Contact> VendorList
        {
            get
            {
                ObservableCollection<Contact> contactList = new ObservableCollection<Contact>();
                foreach (Contact contactObj in Contacts)
                {
                    if (contactObj.IsVendor)
                    {
                        contactList.Add(contactObj);
                    }
                }

                return contactList;
            }
            set
            {
            }
        }

        public ObservableCollection<Contact> Contacts
        {
            get
            {
                return _Contacts;
            }
            set
            {
                if (_Contacts != value)
                {
                    _Contacts = value;
                    NotifyPropertyChanged("Contacts");
                }
            }
        }

        bool _needToLaunchQBPad = false;

        public bool needToLaunchQBPad
        {
            get { return _needToLaunchQBPad; }
            set { _needToLaunchQBPad = value; }
        }

        public string _AccntXML;
        public string accntNameXML
        {
            get { return _AccntXML; }
            set { _AccntXML = value; }
        }

        private string _QBContactXML;
        private string _qbItemsXML;

        public string qbItemsXML
        {
            get
            {
                return _qbItemsXML;
            }
            set
            {
                // An identical string is ignored; any other value is stored first, so a parse
                // failure further down propagates with the new text already kept.
                if (_qbItemsXML != null && _qbItemsXML.Equals(value))
                {
                    return;
                }
                else
                {
                    _qbItemsXML = value;
                }

                // Reads the item nodes and appends each non-null value to QBItemsList. The list is
                // not cleared first, so names from earlier strings remain.
                XPathDocument doc = new XPathDocument(XmlReader.Create(new StringReader(_qbItemsXML)));

                XPathNodeIterator docNavigator = doc.CreateNavigator().Select("QBItems/QBItemName");

                while (docNavigator.MoveNext())
                {
                    XPathNodeIterator nI = docNavigator.Current.SelectChildren(XPathNodeType.Element);
                    // Retrieve the localalname - without prefix etc
                    string elementName = nI.Current.Name;

                    string itemName = nI.Current.Value;
                    if (itemName != null)
                    {
                        QBItemsList.Add(itemName);
                    }
                }
            }
        }

        public bool doContactNameValidation
        {
            get
            {
                return _doContactNameValidation;
            }
            set
            {
                _doContactNameValidation = value;
            }
        }

        public bool _showNonServColumn = false;

        public bool ShowNonServColumn
        {
            set
            {
                _showNonServColumn = value;
                NotifyPropertyChanged("ShowNonServColumn");
            }
            get
            {
                return _showNonServColumn;
            }
        }

        public bool _showItemCheckBoxColumn = false;

        public bool ShowItemCheckBoxColumn
        {
            set
            {
                _showItemCheckBoxColumn = value;
                NotifyPropertyChanged("ShowItemCheckBoxColumn");
            }
            get
            {
                return _showItemCheckBoxColumn;
            }
        }

        public int PreviousAccountCellRowIndex
        {
            set { _previousAccountCellRowIndex = value; }
            get { return _previousAccountCellRowIndex; }
        }

        SetUp.Controls.EnhancedDataGrid _accntDataGrid;

        public SetUp.Controls.EnhancedDataGrid AccntDataGrid
        {
            set { _accntDataGrid = value; }
            get { return _accntDataGrid; }
        }

        public bool _showInvOnlyColumn = false;

        public bool ShowInvOnlyColumn
        {
            set
            {
                _showInvOnlyColumn = value;
                NotifyPropertyChanged("ShowInvOnlyColumn");
            }
            get
            {
                return _showInvOnlyColumn;
            }
        }

        private bool _showInventoryRadioButton = false;

        public bool ShowInventoryRadioButton
        {
            set
            {
                _showInventoryRadioButton = value;
                NotifyPropertyChanged("ShowInventoryRadioButton");
                NotifyPropertyChanged("DoNotShowInventoryRadioButton");
            }
            get
            {
                return _showInventoryRadioButton;
            }
        }
        public bool DoNotShowInventoryRadioButton
        {
            get
            {
                return !_showInventoryRadioButton;
            }
        }

        public string contactNameXML
        {
            get
            {
                return _QBContactXML;
            }
            set
            {
                // An identical string is ignored, so the list is not rebuilt for the same text.
                if (_QBContactXML != null && _QBContactXML.Equals(value))
                {
                    return;
                }
                else
                {
                    _QBContactXML = value;
                }

                try
                {
                    DataSet contactDS = new DataSet();
                    XmlReader xmlR = XmlReader.Create(new StringReader(_QBContactXML));
                    // ReadXml with XmlReadMode.Auto infers tables from the element names; the
                    // first column of each QBContactName row is taken as a name.
                    contactDS.ReadXml(xmlR, XmlReadMode.Auto);

                    DataTable contactTable = contactDS.Tables["QBContactName"];
                    // The old names are cleared only when that table exists. Any exception is
                    // swallowed, which can leave the list emptied or partly refilled.
                    if (contactTable != null)
                    {
                        QBContactsList.Clear();
                        for (int i = 0; i < contactTable.Rows.Count; i++)
                        {
                            string contactName = (contactTable.Rows[i][0]).ToString();
                            if (contactName != null)
                            {
                                QBContactsList.Add(contactName);
                            }
                        }
                    }
                }
                catch (Exception )
                {
                }
            }
        }

        public List<string> QBContactsList
        {
            get { return _QBContactsList; }
        }

        public List<string> QBItemsList
        {
            get { return _QBItemsList; }
        }

        public bool BadAccountCellExist()
        {
            if (_BadAccountCellList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores negative indexes and indexes already present, so adding 3 twice leaves a single
        /// 3.
        /// </summary>
        public void AddBadAccountCell(int cellRowIdxFromUI)
        {
            if (cellRowIdxFromUI < 0)
            {
                return;
            }
            foreach (int cellRowIdxFromList in _BadAccountCellList)
            {
                if (cellRowIdxFromUI == cellRowIdxFromList)
                {
                    return;
                }
            }
            _BadAccountCellList.Add(cellRowIdxFromUI);
        }

        public void ClearBadAccountCellList()
        {
            _BadAccountCellList.Clear();
        }
        
        /// <summary>
        /// Linear scan; a negative index is never bad.
        /// </summary>
        public bool IsBadAccountCell(int cellRowIdxFromUI)
        {
            if (cellRowIdxFromUI < 0)
            {
                return false;
            }
            foreach (int cellRowIdxFromList in _BadAccountCellList)
            {
                if (cellRowIdxFromUI == cellRowIdxFromList)
                {
                    return true;
                }
            }
            return false;
        }

        public void RemoveCellFromBadAccountCellList(int cellRowIdxFromUI)
        {
            if (cellRowIdxFromUI < 0)
            {
                return;
            }
            // List.Remove drops only the first match, which is enough because Add stores no
            // duplicates.
            _BadAccountCellList.Remove(cellRowIdxFromUI);
        }

        /// <summary>
        /// Bank and credit card accounts both count toward HasAccounts.
        /// </summary>
        private void SetHasAccountsFlag()
        {
            if ((mBankAccounts > 0) || (mCCAccounts > 0))
            {
                this.HasAccounts = true;
            }
            else
            {
                this.HasAccounts = false;
            }
        }

        /// <summary>
        /// Sets the fields directly and recomputes the flag once, instead of once per property
        /// setter.
        /// </summary>
        public void setContacts(int customers, int vendors, int employees)
        {
            mCustomers = customers;
            mVendors = vendors;
            mEmployees = employees;
            this.SetHasContactsFlag();
        }

        public int BankAccounts
        {
            get
            {
                return mBankAccounts;
            }
            set
            {
                mBankAccounts = value;
                this.SetHasAccountsFlag();
            }
        }

        public int CCAccounts
        {
            get
            {
                return mCCAccounts;
            }
            set
            {
                mCCAccounts = value;
                this.SetHasAccountsFlag();
            }
        }

        private void SetHasItemsFlag()
        {
            if ((mServItems > 0) || (mNonInvItems > 0) || (mInvItems > 0))
            {
                this.HasItems = true;
            }
            else
            {
                this.HasItems = false;
            }
        }

        public int ServiceItems
        {
            get
            {
                return mServItems;
            }
            set
            {
                mServItems = value;
                this.SetHasItemsFlag();
            }
        }

        public int NonInvItems
        {
            get
            {
                return mNonInvItems;
            }
            set
            {
                mNonInvItems = value;
                this.SetHasItemsFlag();
            }
        }

        public int InventoryItems
        {
            get
            {
                return mInvItems;
            }
            set
            {
                mInvItems = value;
                this.SetHasItemsFlag();
            }
        }

        /// <summary>
        /// Goes through the property setters, so the account flag is recomputed, and notified,
        /// twice.
        /// </summary>
        public void setAccounts(int bankAccounts, int ccAccounts)
        {
            this.BankAccounts = bankAccounts;
            this.CCAccounts = ccAccounts;
        }

        private void SetHasContactsFlag()
        {
            if ((mCustomers > 0) || (mVendors > 0) || (mEmployees > 0))
            {
                this.HasContacts = true;
            }
            else
            {
                this.HasContacts = false;
            }
        }

        /// <summary>
        /// Sets the fields directly and recomputes the item flag once.
        /// </summary>
        public void setItems(int serv, int nonInv, int inv)
        {
            mServItems = serv;
            mNonInvItems = nonInv;
            mInvItems = inv;
            this.SetHasItemsFlag();
        }

        public int Customers
        {
            get
            {
                return mCustomers;
            }
            set
            {
                mCustomers = value;
                this.SetHasContactsFlag();
            }
        }

        public int Vendors
        {
            get
            {
                return mVendors;
            }
            set
            {
                mVendors = value;
                this.SetHasContactsFlag();
            }
        }

        public int Employees
        {
            get
            {
                return mEmployees;
            }
            set
            {
                mEmployees = value;
                this.SetHasContactsFlag();
            }
        }

        /// <summary>
        /// Written by the Account name setter with the result of its name check.
        /// </summary>
        public bool AllowMPaste
        {
            get
            {
                return _bAllowMPaste;
            }
            set
            {
                _bAllowMPaste = value;
            }
        }

        private bool _bIsMPaste = false;
        /// <summary>
        /// While true, Account skips the name lookup and ignores blank names.
        /// </summary>
        public bool IsMPaste
        {
            get
            {
                return _bIsMPaste;
            }
            set
            {
                _bIsMPaste = value;
            }
        }

        public bool HasAccounts
        {
            get
            {
                return _hasAccounts;
            }
            set
            {
                _hasAccounts = value;
                NotifyPropertyChanged("HasAccounts");
                // The summary text is re-announced only when the flag becomes true; when it turns
                // false, its getter returns "" without a notification.
                if (value)
                {
                    NotifyPropertyChanged("AccountInfoText");
                }
            }
        }

        public bool HasItems
        {
            get
            {
                return _hasItems;
            }
            set
            {
                _hasItems = value;
                NotifyPropertyChanged("HasItems");
                if (value)
                {
                    NotifyPropertyChanged("ItemInfoText");
                }
            }
        }

        public bool HasContacts
        {
            get
            {
                return _hasContacts;
            }
            set
            {
                _hasContacts = value;
                NotifyPropertyChanged("HasContacts");
                if (value)
                {
                    NotifyPropertyChanged("ContactInfoText");
                }
            }
        }

        /// <summary>
        /// Builds the sentence from the counts. With 2 customers, 1 vendor and 0 employees, the
        /// output is "You've added 2 customers , and 1 vendor ". With 1 employee added, it becomes
        /// "You've added 2 customers , 1 vendor , and 1 employee ".
        /// </summary>
        public string ContactInfoText
        {
            get
            {
                string infoText = "";

                if (!this.HasContacts)
                    return infoText;

                infoText = "You've added ";
                if (Customers > 0)
                {
                    infoText = infoText + Customers + " customer";
                    if (Customers > 1)
                        infoText = infoText + "s";
                    infoText += " ";
                }

                if (Vendors > 0)
                {
                    if (Customers > 0)
                    {
                        infoText += ", ";
                        if (Employees == 0)
                            infoText += "and ";
                    }
                    infoText = infoText + Vendors + " vendor";
                    if (Vendors > 1)
                        infoText = infoText + "s";
                    infoText += " ";
                }

                if (Employees > 0)
                {
                    if ((Vendors > 0) || (Customers > 0))
                        infoText += ", and ";
                    infoText = infoText + Employees + " employee";
                    if (Employees > 1)
                        infoText = infoText + "s";
                    infoText += " ";
                }

                return infoText;
            }
        }

        public string ItemInfoText
        {
            get
            {
                string infoText = "";

                if (!this.HasItems)
                    return infoText;

                infoText = "You've added ";
                if (ServiceItems > 0)
                {
                    infoText = infoText + ServiceItems + " service";
                }
                // The plural "s" and the following space are added even when there are no
                // services. For example, 0 services and 2 non-inventory parts give "You've added
                // 2 non-inventory parts ", with two spaces after "added".
                if (ServiceItems > 1)
                    infoText = infoText + "s";
                infoText += " ";

                if (NonInvItems > 0)
                {
                    if (ServiceItems > 0)
                    {
                        infoText += ", ";

                        if (InventoryItems == 0)
                            infoText += "and ";
                    }

                    infoText = infoText + NonInvItems + " non-inventory part";
                    if (NonInvItems > 1)
                        infoText = infoText + "s";
                    infoText += " ";
                }

                // No trailing space is added after the last part; 3 services and 1 inventory part
                // give "You've added 3 services , and 1 inventory part".
                if (InventoryItems > 0)
                {
                    if ((NonInvItems > 0) || (ServiceItems > 0))
                        infoText += ", and ";
                    infoText = infoText + InventoryItems + " inventory part";
                    if (InventoryItems > 1)
                        infoText = infoText + "s";
                }
                return infoText;
            }
        }

        public string AccountInfoText
        {
            get
            {
                string infoText = "";

                if (!this.HasAccounts)
                    return infoText;

                infoText = "You've added ";
                // Only bank accounts are named. With credit card accounts alone, HasAccounts is
                // true and the text is just "You've added ".
                if (BankAccounts > 0)
                {
                    infoText = infoText + BankAccounts + " bank account";
                    if (BankAccounts > 1)
                        infoText = infoText + "s";
                }

                return infoText;
            }
        }

        public void SetHostingGrid(ref Grid cefGrid)
        {
            CefGrid = cefGrid;
        }

        public Grid GetHostingGrid()
        {
            return CefGrid;
        }

        /// <summary>
        /// FinishedDataLoading is reached only when at least one load-data handler is attached,
        /// after all handlers have returned.
        /// </summary>
        internal void RaiseLoadData()
        {
            if (SetupTasksLoadDataExecuted != null)
            {
                SetupTasksLoadDataExecuted(this, new RoutedEventArgs());
                FinishedDataLoading();
            }
        }

        internal void RaiseSetupPosition()
        {
            if (SetupInitPositionExecuted != null)
            {
                SetupInitPositionExecuted(this, new RoutedEventArgs());
            }
        }

        private void FinishedDataLoading()
        {
        }

        /// <summary>
        /// The item is passed as the sender, so handlers receive it rather than this view model.
        /// </summary>
        internal void RaiseCommandExecuted(object item, CommandKind command)
        {
            if (SetUpTasksWPFCommandExecuted != null)
            {
                SetUpTasksWPFCommandExecuted(item, new ExecutedCommandEventArgs(command));
            }
        }

        /// <summary>
        /// Start position and size values; they are stored only and raise no change notification.
        /// </summary>
        public int StartX
        {
            get
            {
                return _startX;
            }
            set
            {
                _startX = value;
            }
        }

        public int StartY
        {
            get
            {
                return _startY;
            }
            set
            {
                _startY = value;
            }
        }

        public int SWidth
        {
            get
            {
                return _swidth;
            }
            set
            {
                _swidth = value;
            }
        }

        public int SHeight
        {
            get
            {
                return _sheight;
            }
            set
            {
                _sheight = value;
            }
        }
    }
}
