// Stand-in for DevDefined.OAuth (namespace DevDefined.OAuth.Framework), the OAuth 1.0a consumer library:
// the token and the error the consumer (Consumer.cs) hands out.
using System;

namespace DevDefined.OAuth.Framework
{
    public interface IToken
    {
        string Token { get; }
        string TokenSecret { get; }
    }

    public class TokenBase : IToken
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
        /// <summary>The provider's id of the user (xoauth_yahoo_guid in the access-token response).</summary>
        public string YahooGUID { get; set; }
    }

    public class OAuthException : Exception
    {
        public OAuthException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
