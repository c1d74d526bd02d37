using System.Xml.Serialization;

namespace SetUp.ViewModel
{
    /// <summary>
    /// The items sent to the host in one save (QBImportItems); the root element is Items.
    /// </summary>
    [XmlRoot("Items")]
    public class ItemList
    {
        [XmlElement("Item")]
        public Item[] AllItems { get; set; }
    }
}
