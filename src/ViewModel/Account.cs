/*
 * Holds one editable account row (name, number, opening balance and opening date) and keeps string
 * copies of the balance and date that the XML serializer writes as attributes. Each setter for the
 * name, number, balance or date ends by calling validateMe, which recomputes HasErrors. The name
 * setter also checks the name against the shared SetUpTasksWPFViewModel.Instance whenever a grid
 * is attached. It records the rejected grid row there and throws to reject the edit. Setting the
 * string attributes directly, as deserialization does, only stores the text and never rebuilds
 * OpenBal or OpenBalDate.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using SetUp.Resources;
using SetUp.Utils;
using System.Windows;

namespace SetUp.ViewModel
{
    public class Account : BaseItem
    {
        private String _accntNumber;
        private String _accntname;
        [NonSerialized]private Double? _openBal;
        [NonSerialized]private DateTime? _openBalDate;
        /// <summary>
        /// Upper limit for OpenBal; a larger value sets IsValidOpenBalance to false and stores "0"
        /// as the serialized text.
        /// </summary>
        private const double sMaxOpenBalance = 9999999999999.99;

        /// <summary>
        /// Day, month and year of OpenBalDate as text, filled by its setter and written as separate
        /// XML attributes.
        /// </summary>
        private String _dayxml;
        private String _monxml;
        private String _yearxml;
        /// <summary>
        /// Serialized text of OpenBal: "" when the balance is null, "0" when it is over the limit.
        /// </summary>
        private String _openBalStr;

        private Boolean _hasErrors;

        // regular expression to check whether the opening balance feild have only numbers
        readonly Regex accntBalEx = new Regex(@"^([-]|[0-9])[0-9]*\.?[0-9]?[0-9]?$");
        private bool _isValidOpenBalance = true;

        public Account()
        {
        }

        /// <summary>
        /// Trims the account number, then flags an error only when the name is empty while any
        /// other field is filled. For example, an empty name with number "100" gives HasErrors
        /// true, and a row with every field empty gives false.
        /// </summary>
        private void validateMe()
        {
            if (_accntNumber != null)
                _accntNumber = _accntNumber.Trim();

            if (String.IsNullOrEmpty(_accntname))
            {
                if ( (!(String.IsNullOrEmpty(_accntNumber))) ||
                     (_openBal != null) || (_openBalDate != null) )
                {
                    HasErrors = true;
                    return;
                }
            }

            HasErrors = false;
            return;
        }

        [XmlAttribute("AccountName")]
        public string AccntName
        {
            get
            {
                return _accntname;
            }

            set
            {
                // Only a non-empty name is checked, cleaned and stored here.
                if (value != null && value != String.Empty)
                {                    
                    // The check runs only when an account grid is attached and the name actually
                    // changed; during IsMPaste the lookup is skipped and the name counts as valid.
                    if (SetUpTasksWPFViewModel.Instance.AccntDataGrid != null && value != _accntname)
                    {
                        bool isValidAccntName = true;
                        if (!SetUpTasksWPFViewModel.Instance.IsMPaste)
                        {
                            isValidAccntName = Utility.IsValidAccntName(value);
                        }
                        // The paste flag on the shared view model receives this check's result, so
                        // the paste code can see the rejection.
                        SetUpTasksWPFViewModel.Instance.AllowMPaste = isValidAccntName;
                        if (!isValidAccntName)
                        {
                            // The row from PreviousAccountCellRowIndex is marked bad. The rejected
                            // text is still stored raw (colons kept, no length cap), validated and
                            // announced before the throw, so the grid shows what was typed.
                            SetUpTasksWPFViewModel.Instance.AddBadAccountCell(SetUpTasksWPFViewModel.Instance.PreviousAccountCellRowIndex);
                            MessageBox.Show(String.Format(Resource.errMsgAccntNameExistsInQB, value));
                            _accntname = value;
                            validateMe();
                            NotifyPropertyChanged("AccntName");
                            throw new ArgumentException("Please correct Account Name");
                        }
                        else
                        {
                            SetUpTasksWPFViewModel.Instance.RemoveCellFromBadAccountCellList(SetUpTasksWPFViewModel.Instance.PreviousAccountCellRowIndex);
                        }
                    }
                    // Colons are removed and the name is then cut to 31 characters; for example
                    // "Bank:Checking" becomes "BankChecking", which is 12 characters.
                    string sTmp = value.Replace(":", "");
                    if(sTmp.Length >31)
                    {
                        sTmp = sTmp.Substring(0, 31);
                    }
                    _accntname = sTmp;
                    NotifyPropertyChanged("AccntName");
                }
                else if (!SetUpTasksWPFViewModel.Instance.IsMPaste)
                {
                    _accntname = value;
                    NotifyPropertyChanged("AccntName");
                }
                // Reached on every path except the rejected one, which throws before this line.
                validateMe();
            }
        }

        [XmlAttribute("AccountNo")]
        public string AccntNumber
        {
            get
            {
                return _accntNumber;
            }

            set
            {
                _accntNumber = value;
                if (_accntNumber != null)
                {
                    // The number is cut to 25 characters here, and validateMe then trims
                    // whitespace, so the stored result can end up shorter than 25.
                    if (_accntNumber.Length > 25)
                    {
                        _accntNumber = _accntNumber.Substring(0, 25);
                    }
                }
                validateMe();
                NotifyPropertyChanged("AccntNumber");
            }
        }

        [XmlIgnore]
        public Nullable<Double> OpenBal
        {
            get
            {
                return _openBal;
            }

            set
            {
                _openBal = value;
                if (value == null)
                {
                    _openBalStr = "";
                }
                else
                {
                    double balance = (Double)_openBal;
                    // Only the upper bound is tested, so negative values count as valid. For
                    // 10000000000000 the flag turns false and the text becomes "0", but _openBal
                    // keeps the large value.
                    if (balance > sMaxOpenBalance)
                    {
                        IsValidOpenBalance = false;
                    }
                    else
                    {
                        IsValidOpenBalance = true;
                    }
                    if (IsValidOpenBalance)
                    {
                        _openBalStr = Convert.ToString(balance);
                    }
                    else
                    {
                        _openBalStr = "0";
                    }
                }
                validateMe();
                NotifyPropertyChanged("OpenBal");
            }
        }

        [XmlAttribute("AccountOpenBal")]
        public string OpeningBalanceStr
        {
            get
            {
                return _openBalStr;
            }
            // Stores the text alone; OpenBal and IsValidOpenBalance are left unchanged.
            set
            {
                _openBalStr = value;
            }
        }

        [XmlIgnore]
        public Nullable<DateTime> OpenBalDate
        {
            get
            {
                return _openBalDate;
            }

            set
            {
                _openBalDate = value;
                if (value != null)
                {
                    // The parts are written without padding, so day 5 becomes "5", not "05".
                    DateTime dtOpenBal = (DateTime)_openBalDate;

                    _dayxml = Convert.ToString(dtOpenBal.Day);
                    _monxml = Convert.ToString(dtOpenBal.Month);
                    _yearxml = Convert.ToString(dtOpenBal.Year);
                }
                else
                {
                    _dayxml = "";
                    _monxml = "";
                    _yearxml = "";
                }
                validateMe();
                NotifyPropertyChanged("OpenBalDate");
            }
        }

        [XmlAttribute("AccountOpenDay")]
        public string DayXML
        {
            get
            {
                return _dayxml;
            }
            // Like the other date attribute setters, this does not rebuild OpenBalDate.
            set
            {
                _dayxml = value;
            }
        }

        [XmlAttribute("AccountOpenMon")]
        public string MonXML
        {
            get
            {
                return _monxml;
            }
            set
            {
                _monxml = value;
            }
        }

        [XmlAttribute("AccountOpenYear")]
        public string year
        {
            get
            {
                return _yearxml;
            }
            set
            {
                _yearxml = value;
            }
        }

        //Function to check the validity of the opening balance
        public Boolean IsValidOpenBalance
        {
            get
            {
                return _isValidOpenBalance;
            }
            // Raises a change notification so the view can mark an out-of-range balance.
            set
            {
                _isValidOpenBalance = value;
                NotifyPropertyChanged("IsValidOpenBalance");
            }
        }

        public Boolean HasErrors
        {
            get
            {
                return _hasErrors;
            }
            set
            {
                _hasErrors = value;
                NotifyPropertyChanged("HasErrors");
            }
        }
    }
}
