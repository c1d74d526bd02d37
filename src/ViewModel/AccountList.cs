using System.Xml.Serialization;

namespace SetUp.ViewModel
{
    /// <summary>
    /// The bank accounts sent to the host in one save (QBImportAccounts); the root element is
    /// QBAccountsAdd, one QBAccount element per account.
    /// </summary>
    [XmlRoot("QBAccountsAdd")]
    public class AccountList
    {
        [XmlElement("QBAccount")]
        public Account[] AllAccounts { get; set; }
    }
}
