// Stand-in for the host's ROAHelper library (sign-in headers and token expiry flags), reading IUSSession.
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using ROAHelper.Model;

namespace ROAHelper.Model
{
    public class IUSOptions
    {
        public IUSOptions(string userName)
        {
            UserName = userName;
        }

        public IUSOptions(string userName, bool forceRefresh, object owner)
            : this(userName)
        {
        }

        public string UserName { get; private set; }
    }
}

namespace ROAHelper.Utils
{
    public static class IUSHelper
    {
        /// <summary>
        /// Null when nobody is signed in or the options name another user; else an "Authorization"
        /// header with a bearer token made from the signed-in AuthId.
        /// </summary>
        public static WebHeaderCollection GetOAuth2Header(IUSOptions options)
        {
            string token = BearerToken();
            if (token == null || options == null
                || (!string.IsNullOrEmpty(options.UserName)
                    && !string.Equals(options.UserName, IUSSession.UserName, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(options.UserName, IUSSession.Email, StringComparison.OrdinalIgnoreCase)))
            {
                return null;
            }
            WebHeaderCollection headers = new WebHeaderCollection();
            headers.Add("Authorization", "Bearer " + token);
            return headers;
        }

        public static void FileCloseROACleanup(object arg)
        {
            Trace.TraceInformation("IUSHelper: file closed, nothing held for it");
        }

        /// <summary>The signed-in user's token, or null when signed out.</summary>
        internal static string BearerToken()
        {
            if (!IUSSession.IsSignedIn || string.IsNullOrEmpty(IUSSession.AuthId))
            {
                return null;
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes("ius:" + IUSSession.AuthId));
        }
    }

    public static class PredictTokenExpiry
    {
        /// <summary>The host sets its expiry flags here; the stand-in only records the call.</summary>
        public static void SetHardExpiryAndMigrationFlags()
        {
            Trace.TraceInformation("PredictTokenExpiry: hard expiry flags set, signed in: " + IUSSession.IsSignedIn);
        }

        public static void SetPaymentHardExpiryFlag()
        {
            Trace.TraceInformation("PredictTokenExpiry: payment hard expiry set to " + DateTime.UtcNow.ToString("o"));
        }
    }
}
