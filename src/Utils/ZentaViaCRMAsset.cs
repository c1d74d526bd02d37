using System;

namespace SetUp.Utils
{
    /// <summary>
    /// Class to create deserialized response from an AppConnect request encoded in JSON as : ZentaVia Get Asset
    /// </summary>
    public class ZentaViaCRMAsset
    {
        public Header header { get; set; }
        public string success { get; set; }
        public string error { get; set; }
        public CRMAssetOutput[] outputCollection { get; set; }
    }

    /// <summary>
    /// Class to create deserialized response from an AppConnect request encoded in JSON as : outputCollection
    /// </summary>
    public class CRMAssetOutput
    {
        /// <summary>
        /// Parsed as DateTime by the serializer, so a date string in an unrecognized format makes
        /// the whole deserialization throw.
        /// </summary>
        public DateTime createdDate { get; set; }
        public string assetId { get; set; }
        public string companyFileId { get; set; }
        public string setup { get; set; }
        public string accountNumber { get; set; }
        public string status { get; set; }
        public string crm { get; set; }
    }

    /// <summary>
    /// Class to create deserialized response from an AppConnect request encoded in JSON as : header
    /// </summary>
    public class Header
    {
        public string name { get; set; }
        public string status { get; set; }
        public string message { get; set; }
    }
}
