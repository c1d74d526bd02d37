namespace SetUp.Utils
{
    /// <summary>
    /// Class to create deserialized response from an AppConnect request encoded in JSON as : ZentaVia Register Asset
    /// </summary>
    public class ZentaViaCRMRegister
    {
        public Header header { get; set; }
        public string success { get; set; }
        public string error { get; set; }
        public string status { get; set; }
        public string setup { get; set; }
        /// <summary>
        /// Kept as a string, unlike the asset response, so any date format deserializes.
        /// </summary>
        public string createdDate { get; set; }
    }
}
