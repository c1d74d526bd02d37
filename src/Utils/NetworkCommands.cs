/*
 * Sends HTTP requests carrying an OAuth2 Authorization header and a tid header, and retries server
 * errors. SendRequest builds the headers once through GetRequestHeaders and then calls
 * SendCommand. SendCommand opens an HttpWebRequest, writes the UTF-8 body, reads the whole
 * response as a string, and turns every outcome, exceptions included, into an HttpStatusCode
 * instead of throwing. When the first status is 500 or 503, SendRequest repeats the same call up
 * to RETRY_COUNT more times with a short pause; any other status is returned at once.
 */
namespace SetUp.Utils {
  using DataSyncUtils;
  using ManagedCommon;
  using ManagedCommon.Utils.Tracing;
  using SetUp.QIM;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Net;
  using System.Text;
  using System.Threading;

  /// <summary>
  /// Networking utilities
  /// </summary>
  public class NetworkCommands {
    #region Members

    /// <summary>
    /// Number of extra attempts after a first 500 or 503 reply, not the total number of requests.
    /// </summary>
    private const int RETRY_COUNT = 3;

    #endregion

    #region Public Methods

    /// <summary>
    /// Sends a command to REST/HTTP server
    /// </summary>
    public static HttpStatusCode SendRequest(string url, string payload, string verb,
      string contentType, int timeout, out string response, string intuitTid = "", string realmId = "") {
      // Headers are fetched once and reused for every retry, so all attempts carry the same
      // Authorization value and tid.
      IEnumerable<string> headers = GetRequestHeaders(true, intuitTid, realmId);
      response = string.Empty;
      HttpStatusCode statusCode = HttpStatusCode.OK;
      try {
        Stopwatch stopwatch = Stopwatch.StartNew();
        // The timing logged below covers only this first attempt; retries are not timed.
        statusCode = SendCommand(url, verb, timeout, out response,
                    headers, contentType, null, payload);
        stopwatch.Stop();
        TraceMessage.Info($"Time Taken To send {verb} Request : {stopwatch.ElapsedMilliseconds.ToString()}");

        if (statusCode != HttpStatusCode.OK) {
          switch (statusCode) {
            // SendCommand also reports 500 for unexpected exceptions and 503 for network errors
            // that bring no response, so those cases are retried too. Timeouts (408) and 4xx codes
            // fall through without a retry.
            case HttpStatusCode.InternalServerError:
            case HttpStatusCode.ServiceUnavailable:
              uint retryCount = 0;
              // The post-increment runs the body for retryCount 1..3, so there are at most four
              // requests in all.
              while (retryCount++ < RETRY_COUNT) {
                // The pause is a fixed 20 ms with no backoff, so all retries finish within a
                // fraction of a second plus request time.
                Thread.Sleep(20);
                TraceMessage.Info($"Retrying CRMAddOnRestClient.SendRequest attempt # {retryCount}");
                statusCode = SendCommand(url, verb, timeout, out response,
                    headers, contentType, null, payload);
                if (statusCode == HttpStatusCode.OK) {
                  break;
                }
              }
              // After the loop, statusCode holds the last attempt's code and response holds that
              // attempt's body, or empty on failure.
              if (statusCode != HttpStatusCode.OK) {
                TraceMessage.Error("Giving up CRMAddOnRestClient.SendRequest after failed retries!");
              }
              break;
          }
        }
      } catch (Exception ex) {
        TraceMessage.Error($"CRMAddOnRestClient.SendRequest failed with {ex.Message}");
      }
      return statusCode;
    }

    /// <summary>
    /// Sends a custom command to HTTP REST server.
    /// </summary>
    static HttpStatusCode SendCommand(string url, string method, int timeout,
      out string response_data, IEnumerable<string> headers = null,
      string contentType = null, string accept = null, string data = null) {
      // Every path below overwrites this value; OK is set only after the full response body has
      // been read.
      HttpStatusCode status = HttpStatusCode.InternalServerError;
      try {
        // This sets the protocol process-wide for later ServicePointManager connections, not only
        // for this request.
        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        string userAgent = "Quickbooks Desktop";
        var request = (HttpWebRequest)WebRequest.Create(url);

        request.UserAgent = userAgent;
        request.Method = method;
        // The same millisecond value bounds both the wait for a response and each stream read or
        // write.
        request.Timeout = timeout;
        request.ReadWriteTimeout = timeout;

        // A blank or null content type falls back to JSON.
        if (!string.IsNullOrWhiteSpace(contentType)) {
          request.ContentType = contentType;
        } else {
          request.ContentType = "application/json";
        }

        if (!string.IsNullOrWhiteSpace(accept)) {
          request.Accept = contentType;
        } else {
          request.Accept = "application/json";
        }

        // append the custom request headers
        if (headers != null) {
          foreach (var header in headers) {
            // Each entry must be in "name:value" form for WebHeaderCollection.Add(string). A
            // restricted header such as Content-Type throws here, and the general catch turns that
            // into 500.
            request.Headers.Add(header);
          }
        }

        // Write the JSON payload to the request body.
        // Construct the payload and append it to the request
        // Note - the content-len is generated automatically
        if (!string.IsNullOrWhiteSpace(data)) {
          // Content-Length is the UTF-8 byte count, not the character count; for example "é" is
          // one character but two bytes.
          byte[] payload = Encoding.UTF8.GetBytes(data);
          request.ContentLength = payload.Length;
          using (Stream dataStream = request.GetRequestStream()) {
            dataStream.Write(payload, 0, payload.Length);
          }
        }

        // Execute web request and get the result as string
        using (WebResponse r = request.GetResponse()) {
          using (Stream rs = r.GetResponseStream()) {
            using (StreamReader sr = new StreamReader(r.GetResponseStream())) {
              // The whole body is read into memory. A non-2xx reply never reaches this point,
              // because GetResponse throws WebException for it.
              response_data = sr.ReadToEnd();
            }
          }
        }
        status = HttpStatusCode.OK;
      } catch (WebException webEx) {
        response_data = string.Empty;
        // A timeout maps to 408 even though the server sent nothing.
        if (webEx.Status == WebExceptionStatus.Timeout) {
          TraceMessage.Error($"{nameof(SendCommand)}:: Request Timeout");
          status = HttpStatusCode.RequestTimeout;
        } else if (webEx.Response != null) {
          HttpWebResponse response = (HttpWebResponse)webEx.Response;
          // An HTTP error response such as 4xx or 5xx keeps its real status code. The error body
          // is not read; the response is closed so its connection goes back to the pool.
          status = response.StatusCode;
          response.Close();
        } else {
          // Other failures with no response, such as name resolution or connection errors, map to
          // 503, which SendRequest retries.
          status = HttpStatusCode.ServiceUnavailable;
        }
      } catch (Exception ex) {
        response_data = string.Empty;
        status = HttpStatusCode.InternalServerError;
        TraceMessage.Error($"Failed to execute send command. Exception:{ex}");
      }
      return status;
    }
    /// <summary>
    /// Returns "name:value" strings for SendCommand. These are the Authorization value from the
    /// current identity's OAuth2 header collection plus the tid header. Only the tid header is
    /// returned when addAuth2Header is false or no collection comes back.
    /// </summary>
    private static IEnumerable<string> GetRequestHeaders(bool addAuth2Header = true, string intuitTid = "", string realmId = "") {
      string[] headers = null;
      WebHeaderCollection auth2HeaderCollection = null;

      if (addAuth2Header) {
        auth2HeaderCollection = ROAHelper.Utils.IUSHelper.GetOAuth2Header(new ROAHelper.Model.IUSOptions(QBIdentityManager.Instance.GetCurrentIAMUser(), false, null));
      }

      if (auth2HeaderCollection == null) {
        TraceMessage.Error("authorization header is null for tid " + intuitTid);
        headers = new[] { "intuit_tid:" + intuitTid };
      } else {
        headers = new[] { "Authorization:" + auth2HeaderCollection["Authorization"], "intuit_tid:" + intuitTid };
      }
      return headers;
    }
    #endregion Public Methods
  }
}
