// Stand-in for the host's OnBoardingServiceAccess library (merchant on-boarding service): its data
// classes and consumer interface. The implementation, OnBoardingServiceAccessImpl.dll, is loaded by
// reflection by the caller and is not provided here: without it no merchant order is made.
using System.Collections.Generic;
using OnBoardingServiceAccess.CDM;

namespace OnBoardingServiceAccess.CDM
{
    public enum ApplicationChannelTypeEnum
    {
        DesktopOnBoarding
    }

    public enum DecisionEnum
    {
        Pending,
        Approved
    }

    public class PhysicalAddress
    {
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string City { get; set; }
        public string CountrySubDivisionCode { get; set; }
        public string PostalCode { get; set; }
    }

    public class EmailAddress
    {
        public string Address { get; set; }
    }

    public class WebSiteAddress
    {
        public string URI { get; set; }
    }

    public class TelephoneNumber
    {
        public string FreeFormNumber { get; set; }
    }

    public class BusinessOwner
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string SSN { get; set; }
    }

    public class BusinessInfo
    {
        public string DBA { get; set; }
        public string LegalName { get; set; }
        public string IndustryName { get; set; }
        public string OwnershipType { get; set; }
        public string EIN { get; set; }
        public PhysicalAddress BusinessAddress { get; set; }
        public EmailAddress BusinessEmail { get; set; }
        public WebSiteAddress BusinessWebSite { get; set; }
        public TelephoneNumber BusinessPhone { get; set; }
        public List<BusinessOwner> BusinessOwner { get; set; }
    }

    public class MerchantOrder
    {
        public string Id { get; set; }
        public string RealmId { get; set; }
        public ApplicationChannelTypeEnum ApplicationChannel { get; set; }
        public string Locale { get; set; }
        public BusinessInfo BusinessInfo { get; set; }
        public DecisionEnum Status { get; set; }
    }

    public class MasterAccount
    {
    }
}

namespace OnBoardingServiceAccess.Consumer
{
    public interface IOnBoardingServiceAccessConsumer
    {
        List<MasterAccount> findAccounts();
        MerchantOrder CreateMerchantOrder(MerchantOrder order);
        string GetAutoLogin(string realmId);
    }
}
