// Stand-in for the host's IUSIntegrator library: the company (realm) record sent to the cloud.
namespace IUSIntegrator
{
    public class IRealm
    {
        public class _taxIdentifier
        {
            public string taxIdentifierId { get; set; }
            public string taxRegion { get; set; }
            public string taxIdentifierType { get; set; }
            public string taxIdentifierValue { get; set; }
        }

        public string realmId { get; set; }
        public string companyDisplayName { get; set; }
        public string companyRealmName { get; set; }
        public string email { get; set; }
        public string phoneNumber { get; set; }
        public string faxNumber { get; set; }
        public string website { get; set; }
        public string Ein { get; set; }
        public _taxIdentifier[] taxIdentifier { get; set; }
        public IRLegalAddress LegalAddress { get; set; }
        public IRCompanyAddress CompanyAddress { get; set; }
        public string VersionYear { get; set; }
        public string Release { get; set; }
        public string QBFlavor { get; set; }
    }

    public class IRLegalAddress
    {
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string country { get; set; }
        public string Zip { get; set; }
    }

    public class IRCompanyAddress
    {
    }
}
