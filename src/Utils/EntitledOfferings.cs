namespace SetUp.Utils
{
    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : entitledOfferings
    /// </summary>
    public class EntitledOfferings
    {
        public Entitledoffering[] entitledOfferings { get; set; }
    }

    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : entitledoffering
    /// </summary>
    public class Entitledoffering
    {
        public string entitledOfferingResourceId { get; set; }
        public string entitledOfferingId { get; set; }
        public string type { get; set; }
        public string status { get; set; }
        public string name { get; set; }
        public Purchaseprice purchasePrice { get; set; }
        public string serviceAccountNumber { get; set; }
        public Entitlementinformation entitlementInformation { get; set; }
        public Billinginformation billingInformation { get; set; }
        public string signupDate { get; set; }
        /// <summary>
        /// Fields typed as object accept any JSON shape, including null, without making
        /// deserialization fail.
        /// </summary>
        public object activationDate { get; set; }
        public string startDate { get; set; }
        public object endDate { get; set; }
        public object cancellationDate { get; set; }
        public Itemreference itemReference { get; set; }
        public bool isCancelAllowed { get; set; }
        public bool isUpdateAllowed { get; set; }
        public bool isResumeAllowed { get; set; }
        public string productLine { get; set; }
        public string purchaseChannel { get; set; }
        public object childEntitledOfferings { get; set; }
    }

    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : purchasePrice
    /// </summary>
    public class Purchaseprice
    {
        /// <summary>
        /// A float holds about seven significant digits, so large prices can lose precision.
        /// </summary>
        public float value { get; set; }
        public string currency { get; set; }
    }

    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : entitlementInformation
    /// </summary>
    public class Entitlementinformation
    {
        public string entitlementId { get; set; }
        public string licenseNumber { get; set; }
    }

    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : billingInformation
    /// </summary>
    public class Billinginformation
    {
        public string billingProfileId { get; set; }
        public string billingType { get; set; }
        public string billingPeriod { get; set; }
        public object nextBillDate { get; set; }
        public object nextBillAmount { get; set; }
    }

    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : itemReference
    /// </summary>
    public class Itemreference
    {
        public string itemNumber { get; set; }
        public Attributes attributes { get; set; }
    }

    /// <summary>
    /// Class to create deserialized response from an EBPI request encoded in JSON as : attributes
    /// </summary>
    public class Attributes
    {
        public object[] transactionAttributes { get; set; }
    }
}
