/*
 * Holds one contact's data: name, company, person, phones, address parts, an opening balance with
 * its date, and one contact kind chosen from several exclusive options. Most string setters rerun
 * validateMe, which sets HasErrors only when the name is empty while some other identifying field
 * has text, and then raise a change notification. The Address and CityStZip getters fall back to
 * values built from Street or from City, State and Zip, and cache them. The IsCustomer, IsVendor,
 * IsEmployee and NoneType flags clear each other and write the matching ContactType string. A
 * static counter shared by all instances hands out Index values in groups of four.
 */
using System;
using System.Xml.Serialization;
using SetUp.ViewModel;

namespace SetUp.ViewModel
{
    public class Contact : BaseItem
    {
        /// <summary>
        /// Upper limit for an opening balance. OpeningBalance marks any larger value invalid, so
        /// 10000000000000.0 is invalid but exactly this value stays valid.
        /// </summary>
        const double sMaxOpenBalance = 9999999999999.0;

        /// <summary>
        /// Starts true, and _contactType starts as "NoneType", so a new contact begins with no kind
        /// chosen.
        /// </summary>
        [NonSerialized]  bool _nonetype = true;
        [NonSerialized]  bool _iscustomer;
        [NonSerialized]  bool _isvendor;
        [NonSerialized]  bool _isemployee;
        string _name;
        string _oldName;
        string _companyName;
        string _firstName;
        string _lastName;
        string _email;
        string _phone;
        string _altphone;
        string _fax;
        string _contactType = "NoneType";
        string _address;
        string _citystzip;
        string _contactname;
        string _source;
        string _state = "";
        string _zip = "";
        string _country = "";
        double? _openingBalance = 0.0;
        [NonSerialized]
        DateTime _openBalDate = DateTime.Today;
        
        bool _hasErrors = false;
        bool _isValidOpenBalance = true;

        /// <summary>
        /// Shared by every Contact instance together with count. Only Index and ResetIndexCount
        /// change these two fields.
        /// </summary>
        [NonSerialized]
        static int _index = 0;
        [NonSerialized]
        static int count = 1;

        public Contact()
        {
        }

        /// <summary>
        /// A blank row is not an error, but a partly filled row without a name is: HasErrors
        /// becomes true only when the name is null or empty and at least one listed field has text.
        /// AltPhone, Fax, Country and ContactType are not checked, even though their setters call
        /// this. _state and _zip start as empty strings, which counts as no text.
        /// </summary>
        private void validateMe()
        {
            if (string.IsNullOrEmpty(_name))
            {
                if (!string.IsNullOrEmpty(_companyName) ||
                    !string.IsNullOrEmpty(_firstName) ||
                    !string.IsNullOrEmpty(_email) ||
                    !string.IsNullOrEmpty(_phone) ||
                    !string.IsNullOrEmpty(_address) ||
                    !string.IsNullOrEmpty(_city) ||
                    !string.IsNullOrEmpty(_citystzip) ||
                    !string.IsNullOrEmpty(_contactname) ||
                    !string.IsNullOrEmpty(_lastName) ||
                    !string.IsNullOrEmpty(_state) ||
                    !string.IsNullOrEmpty(_street) ||
                    !string.IsNullOrEmpty(_zip))
                    HasErrors = true;
                else
                    HasErrors = false;
            }
            else
                HasErrors = false;
        }

        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            // A new non-empty name has every ':' removed and clears HasErrors directly. A null or
            // empty name is stored as given, and validateMe decides the error from the other
            // fields. _oldName takes the previous value even when the name is unchanged, so after
            // a repeated set OldName equals Name.
            set
            {
                _oldName = _name;
                if (value != _name)
                {
                    if (value != null && value != string.Empty) 
                    {
                        _name = value.Replace(":", ""); //bug582. ':' is not a valid char in QB name
                        SetUpTasksWPFViewModel.Instance.AllowMPaste = true; //781- allow paste while adding name
                        HasErrors = false;
                    }
                    else
                    {
                        _name = value;
                        validateMe(); 
                    }
                    // The 41-character limit applies after colon removal, so a 45-character value
                    // keeps its first 41 characters. A null name skips the cut.
                    if (_name != null && _name.Length > 41)
                        _name = _name.Substring(0, 41);
                }
                else
                    _name = value;

                NotifyPropertyChanged("Name");
            }
        }

        public string OldName
        {
            get { return _oldName; }
        }

        public bool HasErrors
        {
            get { return _hasErrors; }
            set { 
                _hasErrors = value;
                NotifyPropertyChanged("HasErrors");
            }
        }

        [XmlAttribute("companyname")]
        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                _companyName = value;
                validateMe();
                NotifyPropertyChanged("CompanyName");
            }
        }

        [XmlAttribute("firstname")]
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                validateMe();
                NotifyPropertyChanged("FirstName");
            }
        }

        [XmlAttribute("lastname")]
        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                validateMe();
                NotifyPropertyChanged("LastName");
            }
        }

        [XmlAttribute("email")]
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                validateMe();
                NotifyPropertyChanged("Email");
            }
        }

        [XmlAttribute("phone")]
        public string Phone
        {
            get { return _phone; }
            set
            {
                _phone = value;
                validateMe();
                NotifyPropertyChanged("Phone");
            }
        }

        [XmlAttribute("altphone")]
        public string AltPhone
        {
            get { return _altphone; }
            set
            {
                _altphone = value;
                validateMe();
                NotifyPropertyChanged("AltPhone");
            }
        }

        [XmlAttribute("fax")]
        public string Fax
        {
            get { return _fax; }
            set
            {
                _fax = value;
                validateMe();
                NotifyPropertyChanged("Fax");
            }
        }

        [XmlAttribute("address")]
        public string Address
        {
            // Falls back to Street and stores that in _address. Once Address has been read, later
            // Street changes do not reach it unless Address is cleared again.
            get { 
                if(string.IsNullOrEmpty(_address))
                    _address = Street;
                return _address; 
            }
            set
            {
                _address = value;
                validateMe();
                NotifyPropertyChanged("Address");
            }
        }

        [XmlAttribute("citystatezip")]
        public string CityStZip
        {
            get
            {
                // Built only when the field is empty and at least one part has text, then cached.
                // Empty parts keep their separators: City "Austin", State "TX" and an empty Zip
                // give "Austin, TX, ".
                if (string.IsNullOrEmpty(_citystzip))
                {
                    if(!string.IsNullOrEmpty(City) ||
                        !string.IsNullOrEmpty(State) ||
                        !string.IsNullOrEmpty(Zip))
                        _citystzip = City + ", " + State + ", " + Zip;
                }
                return _citystzip;
            }
            set
            {
                _citystzip = value;
                validateMe();
                NotifyPropertyChanged("CityStZip");
            }
        }

        string _street;
        [XmlAttribute("street")]
        public string Street
        {
            get { return _street; }
            set
            {
                _street = value;
                validateMe();
                NotifyPropertyChanged("Street");
            }
        }

        string _city;
        [XmlAttribute("city")]
        public string City
        {
            get { return _city; }
            set
            {
                _city = value;
                validateMe();
                NotifyPropertyChanged("City");
            }
        }

        [XmlAttribute("state")]
        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                validateMe();
                NotifyPropertyChanged("State");
            }
        }

        [XmlAttribute("zip")]
        public string Zip
        {
            get { return _zip; }
            set
            {
                _zip = value;
                validateMe();
                NotifyPropertyChanged("Zip");
            }
        }

        [XmlAttribute("country")]
        public string Country
        {
            get { return _country; }
            set
            {
                _country = value;
                validateMe();
                NotifyPropertyChanged("Country");
            }
        }

        [XmlAttribute("contactname")]
        public string ContactName
        {
            get { return _contactname; }
            set
            {
                _contactname = value;
                validateMe();
                NotifyPropertyChanged("ContactName");
            }
        }

        [XmlAttribute("openingBalance")]
        public double OpeningBalanceValue
        {
            // This is the serialized value. It reports 0.0 when the balance is null or above
            // sMaxOpenBalance, so an out-of-range entry is written as zero. The setter goes
            // through OpeningBalance so that validity is recomputed.
            get
            {
                if (!OpeningBalance.HasValue || !IsValidOpenBalance)
                    return 0.0;
                else
                    return OpeningBalance.Value;
            }
            set
            {
                OpeningBalance = value;
            }
        }
        [XmlIgnore]
        public double? OpeningBalance
        {
            get { return _openingBalance; }
            set
            {
                // Only a non-null value updates IsValidOpenBalance. Setting null leaves the
                // previous validity flag in place.
                if (value.HasValue)
                {
                    _openingBalance = value.Value;
                    if (_openingBalance > sMaxOpenBalance)
                        IsValidOpenBalance = false;
                    else
                        IsValidOpenBalance = true;
                }
                _openingBalance = value;
                NotifyPropertyChanged("OpeningBalance");
            }
        }
        /// <summary>
        /// date, month and year expose the day, month and year of _openBalDate as separate XML
        /// attributes. Their setters leave the field unchanged, so _openBalDate keeps its current
        /// value, today's date by default.
        /// </summary>
        [XmlAttribute("date")]
        public int date
        {
            get { return _openBalDate.Day;}
            set
            {               
            }
        }

        [XmlAttribute("month")]
        public int month
        {
            get { return _openBalDate.Month; }
            set
            {
            }
        }

        [XmlAttribute("year")]
        public int year
        {
            get { return _openBalDate.Year; }
            set
            {
            }
        }

        [XmlIgnore]
        public Nullable<DateTime> OpenBalDate
        {
            get { return _openBalDate; }
            set {
                // A null value is ignored and the previous date is kept, but the change
                // notification is still raised.
                if (value.HasValue)
                    _openBalDate = value.Value;
                NotifyPropertyChanged("OpenBalDate");
            }
        }

        [XmlAttribute("source")]
        public string Source
        {
            get { return _source; }
            set
            {
                _source = value;
                NotifyPropertyChanged("Source");
            }
        }

        [XmlAttribute("contacttype")]
        public string ContactType
        {
            get { return _contactType; }
            set
            {
                _contactType = value;
                validateMe();
                NotifyPropertyChanged("ContactType");
            }
        }

        [XmlIgnore]
        public bool IsCustomer
        {
            get { return _iscustomer; }
            // Setting true clears the other flags through their setters. With false, those setters
            // only store and notify, so there is no loop. Setting false changes only this flag and
            // leaves ContactType as it was.
            set
            {
                _iscustomer = value;
                if (value)
                {
                    IsVendor=false;
                    IsEmployee=false;
                    NoneType = false;
                    ContactType = "Customer";
                }
                    NotifyPropertyChanged("IsCustomer");
            }
        }      

        [XmlIgnore]
        public bool IsVendor
        {
            get { return _isvendor; }
            // Same exclusion as IsCustomer, writing "Vendor".
            set
            {
                _isvendor = value;
                if (value)
                {
                    IsCustomer = false;
                    IsEmployee = false;
                    NoneType = false;
                    ContactType = "Vendor";
                }                
                NotifyPropertyChanged("IsVendor");
            }
        }

        [XmlIgnore]
        public bool IsEmployee
        {
            get { return _isemployee; }
            // Same exclusion as IsCustomer, writing "Employee".
            set
            {
                _isemployee = value;
                if (value)
                {
                    IsCustomer = false;
                    IsVendor = false;
                    NoneType = false;
                    ContactType = "Employee";
                }                
                NotifyPropertyChanged("IsEmployee");
            }
        }

        [XmlIgnore]
        public bool NoneType
        {
            get { return _nonetype; }
            // Setting true turns an empty-string name into null through Name, whose null path
            // reruns validateMe. It then clears the three kind flags. The other kind setters set
            // this to false, which does nothing beyond storing and notifying.
            set
            {
                _nonetype = value;
                if (value)
                {
                    if (_name == string.Empty)
                        Name = null;
                    IsCustomer = false;
                    IsVendor = false;
                    IsEmployee = false;
                    ContactType = "NoneType";
                }
                NotifyPropertyChanged("NoneType");
            }
        }

        /// <summary>
        /// Each read advances the shared counter. With count starting at 1, four reads return 0, 0,
        /// 0, 0 and the fifth returns 1, so every value is handed out four times across all
        /// instances. Any read, including one from a binding, changes what the next reader gets.
        /// </summary>
        public int Index
        {
            get
            {
                if (count < 4) { count++; return _index; }
                else { count = 1; return _index++; }
            }
        }

        /// <summary>
        /// Puts the shared counter back to its start, so the next four Index reads return 0.
        /// </summary>
        public static void ResetIndexCount()
        {
            _index = 0;
            count = 1;
        }

        /// <summary>
        /// Set by OpeningBalance from the range check. OpeningBalanceValue reads it to decide
        /// whether to report zero.
        /// </summary>
        public bool IsValidOpenBalance
        {
            get { return _isValidOpenBalance; }
            set
            {
                _isValidOpenBalance = value;
                NotifyPropertyChanged("IsValidOpenBalance");
            }
        }

    }
}
