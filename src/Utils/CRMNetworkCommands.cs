/*
 * Sends HTTP requests for the CRM services and turns every outcome into an HttpStatusCode.
 * SendRequest optionally builds OAuth headers through GetRequestHeaders and then hands off to
 * SendCommand. SendCommand runs a single HttpWebRequest, returns the body through an out string,
 * and catches all of its own exceptions. SendRequest's only thrown exception comes from missing
 * OAuth credentials. Callers check the returned status and deserialize the body themselves.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using ManagedCommon.Utils.Tracing;
using ROAHelper.Utils;
using SetUp.QIM;
using ROAHelper.Model;

namespace SetUp.Utils
{
    class CRMNetworkCommands
    {
        /// <summary>
        /// Returns null unless the OAuth flow is requested and a header collection is obtained.
        /// Otherwise it returns two "name:value" strings, the format that
        /// WebHeaderCollection.Add(string) accepts.
        /// </summary>
        private static IEnumerable<string> GetRequestHeaders(bool isOIIFlow = false, string intuitTid = "")
        {
            string[] headers = null;
            if (isOIIFlow)
            {
                WebHeaderCollection oAuth2Headers = IUSHelper.GetOAuth2Header(new IUSOptions(QBIdentityManager.Instance.GetCurrentIAMUser()));

                if (oAuth2Headers != null)
                {
                    headers = new string[2];
                    headers[0] = "Authorization:" + oAuth2Headers["Authorization"];
                    // The transaction id header is always sent together with Authorization, in the
                    // same array.
                    headers[1] = "intuit_tid:" + intuitTid;
                }
            }
            return headers;
        }

        /// <summary>
        /// Handles the processing for multiple EBPI requests like GetEntitlements, Custom endpoints to register or modify subscription status on customers CRMs for
        /// our addon etc.
        /// This method parses some common errors and also supports OIIFlow to collect OAuth tokens wherever applicable.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="payload"></param>
        /// <param name="verb"></param>
        /// <param name="contentType"></param>
        /// <param name="timeout"></param>
        /// <param name="response"></param>
        /// <param name="isOIIFlow"></param>
        /// <returns></returns>
        public static HttpStatusCode SendRequest(string url, string payload, string verb, string contentType, int timeout, out string response, bool isOIIFlow = false, string intuitTid = "")
        {
            IEnumerable<string> headers = null;
            // Without the OAuth flow, headers stays null and SendCommand adds no extra headers.
            if (isOIIFlow)
            {
                headers = GetRequestHeaders(isOIIFlow,intuitTid);

                if (headers == null)
                {
                    // This throw sits outside the try below, so it reaches the caller.
                    // AppConnectAPI and CRMConnect catch it as a general Exception.
                    throw new InvalidOperationException("Null OAuth credentials, cannot continue");
                }
            }
            response = String.Empty;
            HttpStatusCode result = HttpStatusCode.OK;

            try
            {
                result = SendCommand(url, verb, timeout, out response, headers, contentType, data: payload);
                // A status other than OK is only traced; the status itself still goes back to the
                // caller.
                if (result != HttpStatusCode.OK)
                {
                    TraceMessage.Error("Failed to Get response.Error :" + result.ToString());
                 
                }
            }
            catch (WebException webEx)
            {
                if (webEx != null)
                {
                    TraceMessage.Error("WebException details : " + webEx.ToString());
                }
                else
                {
                    TraceMessage.Error("WebException thrown.");
                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                {
                    TraceMessage.Error("Exception details : " + ex.ToString());
                }
                else
                {
                    TraceMessage.Error("Exception thrown.");
                }

            }
            return result;
        }

        /// <summary>
        /// Sends a request for Get, Post, Put etc based on Verb specified over the Url endpoint with request body as payload
        /// </summary>
        /// <param name="url"></param>
        /// <param name="method"></param>
        /// <param name="timeout"></param>
        /// <param name="response_data"></param>
        /// <param name="headers"></param>
        /// <param name="contentType"></param>
        /// <param name="accept"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static HttpStatusCode SendCommand(string url, string method, int timeout /*ms*/, out string response_data, IEnumerable<string> headers = null, string contentType = null, string accept = null, string data = null)
        {
            // This value stays in place only if an unexpected exception skips the later
            // assignments.
            HttpStatusCode result = HttpStatusCode.InternalServerError;

            try
            {
                // This sets the process-wide protocol to TLS 1.2 only, which affects every later
                // connection the process makes through ServicePointManager.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                string user_agent = "Quickbooks Desktop";
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.UserAgent = user_agent;
                req.Accept = "application/json";
                req.Method = method;
                // The timeout is in milliseconds and covers both getting the response and reading
                // the streams. For example, ServiceConfigHelper's default of 5000 allows 5 seconds
                // for each.
                req.Timeout = timeout;
                req.ReadWriteTimeout = timeout;
                // A null, empty or whitespace content type falls back to application/json.
                if (!string.IsNullOrWhiteSpace(contentType))
                {
                    req.ContentType = contentType;
                }
                else
                {
                    req.ContentType = "application/json";
                }
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        req.Headers.Add(header);
                    }

                }

                // A body is written only for non-blank data, so GET calls with a null payload send
                // none. ContentLength counts UTF-8 bytes, not characters: "é" counts as 2.
                if (!string.IsNullOrWhiteSpace(data))
                {
                    var data_bytes = Encoding.UTF8.GetBytes(data);
                    req.ContentLength = data_bytes.Length;
                    using (var request_stream = req.GetRequestStream())
                    {
                        request_stream.Write(data_bytes, 0, data_bytes.Length);
                    }
                }

                // GetResponse throws WebException for error statuses, which sends them to the
                // catch below.
                using (var response = req.GetResponse())
                {
                    using (response.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                        {
                            response_data = sr.ReadToEnd();
                        }
                    }
                }

                // Any response that GetResponse returns without throwing is reported as OK,
                // whatever its actual success status.
                result = HttpStatusCode.OK;
            }
            catch (WebException webEx)
            {
                response_data = string.Empty;

                // A timeout yields RequestTimeout with an empty body.
                if (webEx.Status == WebExceptionStatus.Timeout)
                {
                    TraceMessage.Error("SendCommand:: Request Timeout");
                    result = HttpStatusCode.RequestTimeout;
                }
                else
                {
                    // When the server answered, its real status code and error body are passed
                    // back so the caller can still deserialize the error JSON.
                    if (webEx.Response != null)
                    {
                        HttpWebResponse r = (HttpWebResponse)webEx.Response;
                        result = r.StatusCode;
                        using (var errorResponse = r.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(errorResponse))
                            {
                                response_data = reader.ReadToEnd();
                            }
                        }
                    }
                    else
                    {
                        // With no response at all, such as a failed connection or name lookup, the
                        // method reports ServiceUnavailable.
                        result = HttpStatusCode.ServiceUnavailable;
                    }
                }
            }
            catch (Exception e)
            {
                // Any other failure yields InternalServerError and an empty body, so the out
                // string is always assigned.
                response_data = string.Empty;
                result = HttpStatusCode.InternalServerError;
                TraceMessage.Error("Failed to execute send command. Exception:" + e);
            }
            TraceMessage.Debug("sendCommand() completed.");
            return result;
        }
    }
}
