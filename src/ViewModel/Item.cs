using System;
using System.Globalization;
using System.Xml.Serialization;

namespace SetUp.ViewModel
{
    /// <summary>
    /// One row of the item grid, serialized as XML attributes like Account; the price and the
    /// quantity on hand are written only when entered, in invariant format.
    /// </summary>
    public class Item : BaseItem
    {
        private String _itemName;
        private Decimal? _price;
        private Decimal? _onHand;
        private bool _isForImport;

        public Item()
        {
        }

        [XmlAttribute("ItemName")]
        public string ItemName
        {
            get
            {
                return _itemName;
            }
            set
            {
                _itemName = value;
                NotifyPropertyChanged("ItemName");
            }
        }

        [XmlIgnore]
        public Nullable<Decimal> Price
        {
            get
            {
                return _price;
            }
            set
            {
                _price = value;
                NotifyPropertyChanged("Price");
            }
        }

        [XmlIgnore]
        public Nullable<Decimal> OnHand
        {
            get
            {
                return _onHand;
            }
            set
            {
                _onHand = value;
                NotifyPropertyChanged("OnHand");
            }
        }

        [XmlAttribute("ItemPrice")]
        public string PriceXML
        {
            get { return ToXml(_price); }
            set { _price = FromXml(value); }
        }

        [XmlAttribute("ItemOnHand")]
        public string OnHandXML
        {
            get { return ToXml(_onHand); }
            set { _onHand = FromXml(value); }
        }

        /// <summary>
        /// Marked in the duplicates dialog for the rows that go back to the item list; not sent to
        /// the host.
        /// </summary>
        [XmlIgnore]
        public bool IsForImport
        {
            get
            {
                return _isForImport;
            }
            set
            {
                _isForImport = value;
                NotifyPropertyChanged("IsForImport");
            }
        }

        private static string ToXml(Decimal? value)
        {
            return value == null ? null : ((Decimal)value).ToString(CultureInfo.InvariantCulture);
        }

        private static Decimal? FromXml(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }
            return Decimal.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
