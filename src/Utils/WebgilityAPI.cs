/*
 * Calls a subscriber REST API to send an activation request or read a subscriber's status, and
 * returns the raw response text. Each property getter recomputes its value on every read: the
 * realm ID, the asset ID built from the license key and product ID, the flavor info, a fresh GUID
 * tid, and the URL from configuration with the last known value as fallback. Activate posts these
 * values as JSON with a bearer token. Status sends a GET to the URL with the subscriber ID
 * appended. Both go through SendCommand and return an empty string on failure.
 */
namespace SetUp.Utils {
  using DataSyncUtils;
  using ManagedCommon.Utils.Tracing;
  using Newtonsoft.Json;
  using System;
  using System.ComponentModel;
  using System.Net;

  /// <summary>
  /// Webgility API class
  /// </summary>
  class WebgilityAPI {

    /// <summary>
    /// Last key of the three-part configuration path that m_WebgilityUrl reads.
    /// </summary>
    const string WEBGILITYAPIURL_DCE_KEY = "WebgilityAPIUrl";

    /// <summary>
    /// The setters write the backing fields, but each getter overwrites them before returning, so a
    /// value that was set is never returned.
    /// </summary>
    static string m_RealmID {
      get {
        _m_RealmID = FEATURESBRIDGE.GetRealmId();
        return _m_RealmID;
      }
      set { _m_RealmID = value; }
    }

    static string m_AssetID {
      get {
        // This is reset on every read, so the asset ID stays empty unless both the key and the
        // product ID are still non-empty after dashes are removed (for example "A-B" becomes
        // "AB").
        _m_AssetID = string.Empty;
        string QBKey = QBInformation.GetLicenseKey();
        string ProdId = QBInformation.GetProductId();
        if (!String.IsNullOrEmpty(QBKey) && !string.IsNullOrEmpty(ProdId)) {
          QBKey = QBKey.Replace("-", string.Empty);
          ProdId = ProdId.Replace("-", string.Empty);
          if (!String.IsNullOrEmpty(QBKey) && !string.IsNullOrEmpty(ProdId)) {
            _m_AssetID = CRMConnect.GetAssetID(QBKey, ProdId);
          }
        }
        return _m_AssetID;
      }
      set { _m_AssetID = value; }
    }

    static string m_MetalInfo {
      get {
        _m_MetalInfo = ProxyToQB.GetFlavor();
        return _m_MetalInfo;
      }
      set { _m_MetalInfo = value; }
    }

    /// <summary>
    /// Each read makes a new GUID, so every request gets its own tid and two reads never match.
    /// </summary>
    static string m_IntuitTid {
      get {
        _m_IntuitTid = Guid.NewGuid().ToString();
        return _m_IntuitTid;
      }
      set { _m_IntuitTid = value; }
    }

    static string m_WebgilityUrl {
      get {
        // A null configuration value keeps the previous URL, which starts as the built-in default.
        _m_WebgilityUrl = ManagedConfigEngine.ConfigEngine.Instance.GetValue(Utility.ECOMMERCE_DCE_KEY, Utility.APIS_DCE_KEY, WEBGILITYAPIURL_DCE_KEY) ?? _m_WebgilityUrl;
        return _m_WebgilityUrl;
      }
      set { _m_WebgilityUrl = value; }
    }

    static string _m_RealmID = string.Empty;
    static string _m_AssetID = string.Empty;
    static string _m_MetalInfo = string.Empty;
    static string _m_WebgilityUrl = "https://portal-api.webgility.com/partners/subscriber/";
    static string _m_IntuitTid = string.Empty;

    private class ExternalInfo {
      /// <summary>
      /// AccountNumber is left out of the JSON when the asset ID equals the empty default. RealmId
      /// and MetalInfo have no handling setting, so they are always written.
      /// </summary>
      [JsonProperty(PropertyName = "AccountNumber", DefaultValueHandling = DefaultValueHandling.Ignore)]
      [DefaultValue("")]
      public string assetID { get; set; }
      [JsonProperty(PropertyName = "RealmId")]
      [DefaultValue("")]
      public string realmID { get; set; }
      [DefaultValue("")]
      [JsonProperty(PropertyName = "MetalInfo")]
      public string metalInfo { get; set; }
    }

    /// <summary>
    /// sends activation request to webgility server and gets success / false
    /// </summary>
    public static string Activate(string accesstoken) {
      string response = string.Empty;
      try {
        HttpStatusCode status = HttpStatusCode.OK;
        var method = "POST";
        var contentType = "text/plain";
        string[] headers = null;

        ServiceConfigHelper config = new ServiceConfigHelper();
        var AccessToken = "bearer " + accesstoken;

        // Each property read calls its source again, so the realm and flavor are fetched once for
        // this check and again for the payload.
        if (!string.IsNullOrEmpty(m_RealmID) && !string.IsNullOrEmpty(m_MetalInfo)) {
          var data = new ExternalInfo {
            realmID = m_RealmID,
            assetID = m_AssetID,
            metalInfo = m_MetalInfo
          };
          var payload = JsonConvert.SerializeObject(data);
          // These headers are built here rather than through GetRequestHeaders, using the caller's
          // token with "bearer " in front.
          headers = new[] { "Authorization:" + AccessToken, "intuit_tid:" + m_IntuitTid };
          // The empty accept string makes SendCommand fall back to a JSON Accept header.
          status = CRMNetworkCommands.SendCommand(m_WebgilityUrl, method, config.getTimeoutInMilliseconds(), out response, headers, contentType, "", payload);
          // An OK status with an empty body falls through and still returns the empty string.
          if (status == HttpStatusCode.OK) {
            if (!string.IsNullOrEmpty(response)) {
              return response;
            }
          } else {
            TraceMessage.Error("Failed to Get response.Error :" + status.ToString());
            return response;
          }
        } else {
          TraceMessage.Error("Empty assetId, realmId, metalInfo sent :");
          return response;
        }

      } catch (Exception ex) { TraceMessage.Error("WebgilityAPI.Activate Exception: " + ex.ToString()); }
      return response;
    }

    /// <summary>
    /// gets subscriber (realmid) information from webgility
    /// </summary>
    public static string Status(string accessToken, string subscriberId) {
      string response = string.Empty;
      string extension = string.Empty;
      try {
        HttpStatusCode status = HttpStatusCode.OK;

        if (!string.IsNullOrEmpty(subscriberId)) {
          // The subscriber ID becomes one path segment with a trailing slash, e.g. the base URL
          // plus "123" plus "/".
          extension = m_WebgilityUrl + subscriberId + "/";
        } else {
          TraceMessage.Error("Empty subscriber-id sent :");
          return response;
        }
        var method = "GET";
        var contentType = "text/plain";
        string[] headers = null;

        ServiceConfigHelper config = new ServiceConfigHelper();
        var AccessToken = "bearer " + accessToken;

        headers = new[] { "Authorization:" + AccessToken, "intuit_tid:" + m_IntuitTid };

        // No data is passed, so the GET carries no body and no Content-Length.
        status = CRMNetworkCommands.SendCommand(extension, method, config.getTimeoutInMilliseconds(), out response, headers, contentType, "");
        if (status == HttpStatusCode.OK) {
          if (!string.IsNullOrEmpty(response)) {
            return response;
          }
        } else {
          TraceMessage.Error("Failed to Get response.Error :" + status.ToString());
          return response;
        }

      } catch (Exception ex) { TraceMessage.Error("WebgilityAPI.Status Exception: " + ex.ToString()); }
      return response;
    }
  }
}
