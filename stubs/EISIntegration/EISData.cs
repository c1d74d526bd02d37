// Stand-in for the host's EISIntegration library (customer details service): the signed-in
// customer's record comes from the [EIS] section of the ManagedConfigEngine settings file, and only
// for the header and AuthId of the user signed in through ROAHelper.Utils.IUSSession.
using ManagedConfigEngine;
using ROAHelper.Model;
using ROAHelper.Utils;

namespace EISIntegration
{
    public class EISData
    {
        private static readonly EISData s_instance = new EISData();
        private string m_authorizationHeader;
        private string m_authId;

        public static EISData GetEISDataInstance()
        {
            return s_instance;
        }

        public void SetOAuth2(string authorizationHeader)
        {
            m_authorizationHeader = authorizationHeader;
        }

        public void SetAuthID(string authId)
        {
            m_authId = authId;
        }

        /// <summary>Null when the caller is not the signed-in user or no customer record is set.</summary>
        public EISCustomer GetCustomerDetails()
        {
            var headers = IUSHelper.GetOAuth2Header(new IUSOptions(IUSSession.UserName));
            if (headers == null || headers["Authorization"] != m_authorizationHeader || m_authId != IUSSession.AuthId)
            {
                return null;
            }
            string businessName = Value("BusinessName");
            if (businessName == null)
            {
                return null;
            }
            return new EISCustomer
            {
                BusinessInfo = new EISBusinessInfo
                {
                    BusinessName = businessName,
                    MainPhoneNumber = Value("MainPhoneNumber"),
                    PrimaryAddress = new EISAddress
                    {
                        Address1 = Value("Address1"),
                        Address2 = Value("Address2"),
                        City = Value("City"),
                        StateOrProvince = Value("StateOrProvince"),
                        PostalCode = Value("PostalCode"),
                        Country = Value("Country")
                    }
                }
            };
        }

        private static string Value(string key)
        {
            return ConfigEngine.Instance.GetValue("EIS", key);
        }
    }

    public class EISCustomer
    {
        public EISBusinessInfo BusinessInfo { get; internal set; }
    }

    public class EISBusinessInfo
    {
        public string BusinessName { get; internal set; }
        public string MainPhoneNumber { get; internal set; }
        public EISAddress PrimaryAddress { get; internal set; }
    }

    public class EISAddress
    {
        public string Address1 { get; internal set; }
        public string Address2 { get; internal set; }
        public string City { get; internal set; }
        public string StateOrProvince { get; internal set; }
        public string PostalCode { get; internal set; }
        public string Country { get; internal set; }
    }
}
