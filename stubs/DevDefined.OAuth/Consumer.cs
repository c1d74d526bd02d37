// Stand-in for DevDefined.OAuth (namespace DevDefined.OAuth.Consumer), the OAuth 1.0a consumer library:
// a small working consumer (RFC 5849): request token, authorization URL, access token and signed GET
// requests, signed with HMAC-SHA1 and sent over HttpWebRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using DevDefined.OAuth.Framework;

namespace DevDefined.OAuth.Consumer
{
    public class OAuthConsumerContext
    {
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
        public string SignatureMethod { get; set; } = "HMAC-SHA1";
    }

    public interface IOAuthSession
    {
        IToken GetRequestToken();
        string GetUserAuthorizationUrlForToken(IToken token, string callbackUrl);
        IToken ExchangeRequestTokenForAccessToken(IToken requestToken, string verificationCode);
        IConsumerRequest Request();
    }

    /// <summary>A signed request for a protected resource; ToString() sends it and returns the response body.</summary>
    public interface IConsumerRequest
    {
        /// <summary>
        /// This stub's request builder has only Get and ForUrl. The library's IConsumerRequest also
        /// has members such as Post and ReadBody.
        /// </summary>
        IConsumerRequest Get();
        IConsumerRequest ForUrl(string url);
    }

    public class OAuthSession : IOAuthSession
    {
        readonly OAuthConsumerContext m_context;
        readonly string m_requestTokenUrl;
        readonly string m_userAuthorizeUrl;
        readonly string m_accessTokenUrl;
        /// <summary>Set by ExchangeRequestTokenForAccessToken; Request() signs with it.</summary>
        IToken m_accessToken;

        public OAuthSession(OAuthConsumerContext consumerContext, string requestTokenUrl, string userAuthorizeUrl, string accessTokenUrl)
        {
            m_context = consumerContext;
            m_requestTokenUrl = requestTokenUrl;
            m_userAuthorizeUrl = userAuthorizeUrl;
            m_accessTokenUrl = accessTokenUrl;
        }

        /// <summary>Temporary credentials (RFC 5849 2.1); the verifier is shown to the user ("oob").</summary>
        public IToken GetRequestToken()
        {
            return ParseToken(Send("POST", m_requestTokenUrl, null, "oauth_callback", "oob"));
        }

        public string GetUserAuthorizationUrlForToken(IToken token, string callbackUrl)
        {
            string url = m_userAuthorizeUrl + (m_userAuthorizeUrl.Contains("?") ? "&" : "?") + "oauth_token=" + Encode(token.Token);
            if (!string.IsNullOrEmpty(callbackUrl))
            {
                url += "&oauth_callback=" + Encode(callbackUrl);
            }
            return url;
        }

        /// <summary>Token credentials (RFC 5849 2.3); later requests are signed with them.</summary>
        public IToken ExchangeRequestTokenForAccessToken(IToken requestToken, string verificationCode)
        {
            if (requestToken == null)
            {
                throw new OAuthException("There is no request token to exchange.");
            }
            m_accessToken = ParseToken(Send("POST", m_accessTokenUrl, requestToken, "oauth_verifier", verificationCode));
            return m_accessToken;
        }

        public IConsumerRequest Request()
        {
            return new ConsumerRequest(this);
        }

        class ConsumerRequest : IConsumerRequest
        {
            readonly OAuthSession m_session;
            string m_method = "GET";
            string m_url;

            public ConsumerRequest(OAuthSession session)
            {
                m_session = session;
            }

            public IConsumerRequest Get()
            {
                m_method = "GET";
                return this;
            }

            public IConsumerRequest ForUrl(string url)
            {
                m_url = url;
                return this;
            }

            public override string ToString()
            {
                return m_session.Send(m_method, m_url, m_session.m_accessToken);
            }
        }

        static TokenBase ParseToken(string response)
        {
            Dictionary<string, string> values = ParseQuery(response).GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.First().Value);
            if (!values.ContainsKey("oauth_token") || !values.ContainsKey("oauth_token_secret"))
            {
                throw new OAuthException("The token response holds no token: " + response);
            }
            string guid;
            values.TryGetValue("xoauth_yahoo_guid", out guid);
            return new TokenBase { Token = values["oauth_token"], TokenSecret = values["oauth_token_secret"], YahooGUID = guid };
        }

        /// <summary>
        /// Sends a request signed as RFC 5849 3 says, the protocol parameters in the Authorization header,
        /// and returns the response body. An error answer becomes an OAuthException holding its body.
        /// </summary>
        string Send(string method, string url, IToken token, params string[] extraParameters)
        {
            List<KeyValuePair<string, string>> oauth = new List<KeyValuePair<string, string>>
            {
                Pair("oauth_consumer_key", m_context.ConsumerKey),
                Pair("oauth_nonce", Guid.NewGuid().ToString("N")),
                Pair("oauth_signature_method", m_context.SignatureMethod),
                Pair("oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()),
                Pair("oauth_version", "1.0")
            };
            if (token != null)
            {
                oauth.Add(Pair("oauth_token", token.Token));
            }
            for (int i = 0; i + 1 < extraParameters.Length; i += 2)
            {
                oauth.Add(Pair(extraParameters[i], extraParameters[i + 1]));
            }
            Uri uri = new Uri(url);
            oauth.Add(Pair("oauth_signature", Sign(method, uri, oauth, token == null ? "" : token.TokenSecret)));

            HttpWebRequest request = WebRequest.CreateHttp(uri);
            request.Method = method;
            request.Headers[HttpRequestHeader.Authorization] = "OAuth " + string.Join(", ", oauth.Select(p => Encode(p.Key) + "=\"" + Encode(p.Value) + "\""));
            if (method == "POST")
            {
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = 0;
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                {
                    return ReadBody(response);
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                throw new OAuthException(method + " " + url + " failed (" + (int)((HttpWebResponse)e.Response).StatusCode + "): " + ReadBody(e.Response), e);
            }
        }

        string Sign(string method, Uri uri, List<KeyValuePair<string, string>> oauth, string tokenSecret)
        {
            // This stub signs only with HMAC-SHA1 and throws for any other method, whereas the
            // DevDefined library also has PLAINTEXT and RSA-SHA1 signing.
            if (m_context.SignatureMethod != "HMAC-SHA1")
            {
                throw new OAuthException("Unsupported signature method: " + m_context.SignatureMethod);
            }
            // Base string (RFC 5849 3.4.1): method, base URI, then all query and protocol parameters,
            // encoded and sorted by name, then value.
            string baseUri = uri.Scheme.ToLowerInvariant() + "://" + uri.Host.ToLowerInvariant() + (uri.IsDefaultPort ? "" : ":" + uri.Port) + uri.AbsolutePath;
            string parameters = string.Join("&", ParseQuery(uri.Query.TrimStart('?')).Concat(oauth)
                .Select(p => new[] { Encode(p.Key), Encode(p.Value) })
                .OrderBy(p => p[0], StringComparer.Ordinal).ThenBy(p => p[1], StringComparer.Ordinal)
                .Select(p => p[0] + "=" + p[1]));
            string baseString = method.ToUpperInvariant() + "&" + Encode(baseUri) + "&" + Encode(parameters);
            string key = Encode(m_context.ConsumerSecret) + "&" + Encode(tokenSecret);
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
        }

        static KeyValuePair<string, string> Pair(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value ?? "");
        }

        static IEnumerable<KeyValuePair<string, string>> ParseQuery(string query)
        {
            foreach (string part in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = part.IndexOf('=');
                string name = equals < 0 ? part : part.Substring(0, equals);
                string value = equals < 0 ? "" : part.Substring(equals + 1);
                yield return Pair(Uri.UnescapeDataString(name.Replace('+', ' ')), Uri.UnescapeDataString(value.Replace('+', ' ')));
            }
        }

        /// <summary>Percent-encoding of RFC 5849 3.6: UTF-8, all but unreserved characters as %XX.</summary>
        static string Encode(string value)
        {
            StringBuilder encoded = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value ?? ""))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                {
                    encoded.Append(c);
                }
                else
                {
                    encoded.Append('%').Append(b.ToString("X2"));
                }
            }
            return encoded.ToString();
        }

        static string ReadBody(WebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
