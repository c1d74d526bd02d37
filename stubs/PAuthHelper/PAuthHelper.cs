// Stand-in for the host's PAuthHelper library (partner authorization service), reading
// ROAHelper.Utils.IUSSession: no token while signed out. With an [PAUTH] AuthorizationURL setting
// the user is sent there; without one the stand-in approves at once by sending the browser straight
// back to the redirect URL with a response token.
using System;
using System.Security.Cryptography;
using System.Text;
using ManagedConfigEngine;
using ROAHelper.Utils;

namespace PAuthHelper.Model
{
    public class PAUTHOptions
    {
        public string RedirectURL { get; set; }
        public string INTUIT_PROPERTY { get; set; }
        public string PARTNER_UID { get; set; }
        public string AuthorizationScopes { get; set; }
    }
}

namespace PAuthHelper.Utils
{
    using PAuthHelper.Model;

    public enum AuthorizationErrorCode
    {
        ACCESSDENIED
    }

    public enum AuthorizationState
    {
        Initial,
        ActionRequired,
        AuthorizationCompleted,
        ErrorCompleted,
        ErrorCancelled,
        ErrorRolledBack
    }

    public class AuthorizationException : Exception
    {
        public AuthorizationErrorCode ErrorCode { get; set; }
    }

    public static class PAUTHelper
    {
        public static string GetAuthorizationURI(string authHeader, PAUTHOptions options)
        {
            string user = SignedInUser(authHeader);
            if (user == null)
            {
                throw new AuthorizationException { ErrorCode = AuthorizationErrorCode.ACCESSDENIED };
            }
            string authorizationUrl = ConfigEngine.Instance.GetValue("PAUTH", "AuthorizationURL");
            if (string.IsNullOrEmpty(authorizationUrl))
            {
                return options.RedirectURL + "?response_token=" + Uri.EscapeDataString(Hash("response", user, options.PARTNER_UID));
            }
            return authorizationUrl + "?redirect_uri=" + Uri.EscapeDataString(options.RedirectURL ?? "")
                + "&partner_uid=" + Uri.EscapeDataString(options.PARTNER_UID ?? "")
                + "&scope=" + Uri.EscapeDataString(options.AuthorizationScopes ?? "")
                + "&property=" + Uri.EscapeDataString(options.INTUIT_PROPERTY ?? "");
        }

        /// <summary>Exchanges a response token for the signed-in user's token name; null when signed out.</summary>
        public static string GetPAUTTokens(string authHeader, string responseToken)
        {
            string user = SignedInUser(authHeader);
            if (user == null || string.IsNullOrEmpty(responseToken))
            {
                return null;
            }
            return user + "." + Hash("pauth", user, responseToken);
        }

        /// <summary>The access token for a token name the signed-in user was given; null otherwise.</summary>
        public static string GetAccessToken(string tokenName, string authHeader, bool forceRefresh)
        {
            string user = SignedInUser(authHeader);
            if (user == null || tokenName == null || !tokenName.StartsWith(user + ".", StringComparison.Ordinal))
            {
                return null;
            }
            return Hash("access", tokenName, forceRefresh ? DateTime.UtcNow.Ticks.ToString() : "");
        }

        /// <summary>An id of the signed-in user when the header is theirs, else null.</summary>
        private static string SignedInUser(string authHeader)
        {
            string token = IUSHelper.BearerToken();
            if (token == null || authHeader == null || !authHeader.Contains("Bearer " + token))
            {
                return null;
            }
            return Hash("user", IUSSession.AuthId, "");
        }

        private static string Hash(string kind, string a, string b)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(kind + "|" + a + "|" + b));
                return BitConverter.ToString(bytes, 0, 16).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
