using System;
using System.Net;
using ManagedCommon.Utils.Tracing;

namespace SetUp.Utils
{
    /// <summary>
    /// Checks, before a contacts or leads import signs in to Yahoo or Google, that their servers
    /// answer.
    /// </summary>
    public static class InternetConnection
    {
        private const int TIMEOUT_MS = 10000;

        public static bool isYahooAccessible()
        {
            return isSiteAccessible("https://api.login.yahoo.com");
        }

        public static bool isGoogleAccessible()
        {
            return isSiteAccessible("https://www.google.com");
        }

        /// <summary>
        /// True when the server sends any HTTP answer, an error status included.
        /// </summary>
        private static bool isSiteAccessible(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                request.Timeout = TIMEOUT_MS;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    ex.Response.Close();
                    return true;
                }
                TraceMessage.Error("InternetConnection: " + url + " not reachable - " + ex.Message);
            }
            catch (Exception ex)
            {
                TraceMessage.Error("InternetConnection: " + url + " not reachable - " + ex.Message);
            }
            return false;
        }
    }
}
