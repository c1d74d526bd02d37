using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PAuthHelper.Model;
using PAuthHelper.Utils;
using ROAHelper.Utils;
using SetUp.Model;
using SetUp.Utils;
using SetUp.ViewModel;
using Xunit;

namespace SetUp.Tests
{
    /// <summary>
    /// The CRM connector and the e-commerce add-on, against the host stand-ins and add-on services
    /// played by a server on 127.0.0.1 that the config points at.
    /// </summary>
    [Collection("Host")]
    public class CrmEcomTests : IDisposable
    {
        /// <summary>
        /// The tests reset a name by setting it to an empty string.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        private static extern void HostSet(string name, string value);

        /// <summary>
        /// The prerequisite tests read "last:command" to see which command was last sent to the
        /// host.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        private static extern string HostGet(string key);

        /// <summary>
        /// Captured when xUnit builds the instance for a test, so Dispose can put back whatever
        /// SETUP_CONFIG held before.
        /// </summary>
        private readonly string m_oldConfig = Environment.GetEnvironmentVariable("SETUP_CONFIG");
        private readonly List<string> m_files = new List<string>();
        private static readonly string[] HostNames = { "Application.IsCRMConnected", "Application.IsECommerceConnected", "Application.MajorVersion", "Application.Locale", "RealmId", "Flavor", "QBDataFolder", "Online" };

        public CrmEcomTests()
        {
            foreach (string name in HostNames)
            {
                HostSet(name, "");
            }
            // Cleared with the rest, then set back to "1"; a test that needs the offline case sets
            // "0" itself.
            HostSet("Online", "1");
        }

        public void Dispose()
        {
            // Sign-out comes first so that a test which failed while signed in leaves no session
            // for the next one.
            IUSSession.SignOut();
            Environment.SetEnvironmentVariable("SETUP_CONFIG", m_oldConfig);
            foreach (string name in HostNames)
            {
                HostSet(name, "");
            }
            HostSet("Online", "1");
            // Deletes every ini file Config wrote during this test.
            m_files.ForEach(File.Delete);
        }

        private void Config(string ini)
        {
            // Each call writes a fresh temp file and repoints SETUP_CONFIG at it; Config("") gives
            // a file with no sections at all.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, ini);
            m_files.Add(path);
            Environment.SetEnvironmentVariable("SETUP_CONFIG", path);
        }

        private static void SignIn()
        {
            // The AuthId is what the bearer token and the partner-service hashes are built from.
            IUSSession.SignIn("ann", "ann@example.com", "Ann", "Lee", "auth-1");
        }

        // ---- CRM connector ----

        [Fact]
        public void CrmPrerequisitesStopAtTheKillSwitchAndSendSignedOutUsersToSignIn()
        {
            // With the kill switch on, even a signed-in user gets Error.
            Config("[CRM]\nAddOnKillSwitchEnabled=1\n");
            SignIn();
            Assert.Equal(CRMIntegrationWindowState.Error, CRMAddOnIntegrationHelper.Instance.validatePreRequsites());

            Config("[CRM]\nAddOnKillSwitchEnabled=0\n");
            Assert.Equal(CRMIntegrationWindowState.Processing, CRMAddOnIntegrationHelper.Instance.validatePreRequsites());

            // Signed out, the check must send the pre-ROA command, so it is the last one the host
            // recorded.
            IUSSession.SignOut();
            Assert.Equal(CRMIntegrationWindowState.RequiresOIISignIn, CRMAddOnIntegrationHelper.Instance.validatePreRequsites());
            Assert.Equal(CRMAddOnIntegrationHelper.CRM_QB_PREROA_COMMAND, HostGet("last:command"));
        }

        [Fact]
        public void CrmStateComesFromTheConnectionTheAceVariableAndTheLicence()
        {
            Config("");
            SignIn();
            var helper = CRMAddOnIntegrationHelper.Instance;

            // Online "0" gives NoInternet; it is set back to "1" so the remaining cases are judged
            // online.
            HostSet("Online", "0");
            Assert.Equal(CRMIntegrationWindowState.NoInternet, helper.determineCRMIntegrationWindowState());
            HostSet("Online", "1");

            // The connected flag alone gives CRMIntegrated.
            HostSet("Application.IsCRMConnected", "1");
            Assert.Equal(CRMIntegrationWindowState.CRMIntegrated, helper.determineCRMIntegrationWindowState());

            // No licence, so no CRM asset: the add-on was not bought.
            HostSet("Application.IsCRMConnected", "0");
            Assert.Equal(CRMIntegrationWindowState.CRMNotOpted, helper.determineCRMIntegrationWindowState());
        }

        [Fact]
        public void AssetIdRoundTripsThroughTheHostsIniWhateverTheLicenceDashes()
        {
            // A fresh temp folder becomes QBDataFolder, which is where qbw.ini is written and
            // read.
            string folder = Directory.CreateTempSubdirectory().FullName;
            HostSet("QBDataFolder", folder);
            string value;
            // Before anything is written, the read returns 0 and an empty value.
            Assert.Equal(0, CRMConnect.ReadAssetIdFromINI("AB-CD-12", out value));
            Assert.Equal("", value);

            Assert.True(CRMConnect.WriteAssetIDInIni("AB-CD-12", "A-77"));
            // Written under "AB-CD-12" but read under "ABCD12", so the dashes are dropped from the
            // key, as the section name [EntitlementState_ABCD12] in the file shows; the read then
            // returns 4 with "A-77".
            Assert.Equal(4, CRMConnect.ReadAssetIdFromINI("ABCD12", out value));
            Assert.Equal("A-77", value);
            Assert.Contains("[EntitlementState_ABCD12]", File.ReadAllText(Path.Combine(folder, "qbw.ini")));
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A visibility the view model raises, by name, as "Visible"/"Hidden"/"Collapsed": read as
        /// its number, since WPF's PresentationCore neither is referenced nor loads here.
        /// </summary>
        private static string Shown(object vm, string property)
        {
            // Builds and compiles obj => (int)((VmType)obj).Property, so the enum value is read
            // without naming its type here. WPF's Visibility numbers Visible 0, Hidden 1 and
            // Collapsed 2, which index the array: a Hidden value (1) yields "Hidden".
            var target = System.Linq.Expressions.Expression.Parameter(typeof(object));
            var read = System.Linq.Expressions.Expression.Lambda<Func<object, int>>(System.Linq.Expressions.Expression.Convert(
                System.Linq.Expressions.Expression.Property(System.Linq.Expressions.Expression.Convert(target, vm.GetType()), property), typeof(int)), target).Compile();
            return new[] { "Visible", "Hidden", "Collapsed" }[read(vm)];
        }

        /// <summary>One state per case of the view model's switch.</summary>
        [Fact]
        public void CrmWindowShowsExactlyOnePanelPerState()
        {
            var vm = CRMAddOnIntegrationViewModel.Instance;
            // Panel indices run from 0 to 5; the table below maps each state to the one index that
            // must be Visible.
            string[] panels = { "NotOptedVisibility", "OptedVisibility", "MultipleIntegrationVisibility", "ErrorGridVisibility", "SpinnerVisibility", "NoInternetVisibility" };
            var expected = new Dictionary<CRMIntegrationWindowState, int>
            {
                { CRMIntegrationWindowState.CRMNotOpted, 0 }, { CRMIntegrationWindowState.CRMOpted, 1 }, { CRMIntegrationWindowState.CRMPendingIntegration, 1 },
                { CRMIntegrationWindowState.CRMAddedForDifferentRealm, 2 }, { CRMIntegrationWindowState.Error, 3 },
                { CRMIntegrationWindowState.Processing, 4 }, { CRMIntegrationWindowState.NoInternet, 5 },
            };
            foreach (var pair in expected)
            {
                vm.CRMWindowState = pair.Key;
                // Gathers every index whose panel is Visible and requires exactly the expected
                // one; for example, CRMPendingIntegration must show index 1 (OptedVisibility) and
                // nothing else.
                Assert.Equal(new[] { pair.Value }, Enumerable.Range(0, panels.Length).Where(i => Shown(vm, panels[i]) == "Visible"));
                // The EULA panel shows for CRMOpted only, not for CRMPendingIntegration, although
                // both share panel 1.
                Assert.Equal(pair.Key == CRMIntegrationWindowState.CRMOpted, Shown(vm, "AcceptEulaVisibility") == "Visible");
            }
        }

        [Fact]
        public void FailedEulaRegistrationShowsTheErrorAndHoldsClosingOnlyWhileItRuns()
        {
            Config("");
            SignIn();
            var vm = CRMAddOnIntegrationViewModel.Instance;
            var seen = new List<string>();
            // Records a state change as the state's name and an IsBackgroundWorkComplete change as
            // "True" or "False"; other property names add nothing.
            System.ComponentModel.PropertyChangedEventHandler record = (s, e) =>
                seen.AddRange(e.PropertyName == "CRMWindowState" ? new[] { vm.CRMWindowState.ToString() } : e.PropertyName == "IsBackgroundWorkComplete" ? new[] { vm.IsBackgroundWorkComplete.ToString() } : new string[0]);
            vm.PropertyChanged += record;
            vm.CRMWindowState = CRMIntegrationWindowState.CRMOpted;
            // Drops whatever setting CRMOpted recorded, so only the EULA run is compared.
            seen.Clear();
            // OnEulaAccept is public, so GetMethod finds it by name; it runs on a pool thread with
            // two null arguments, and the test waits up to 20 seconds.
            Task.Run(() => typeof(CRMAddOnIntegrationViewModel).GetMethod("OnEulaAccept").Invoke(vm, new object[] { null, null })).Wait(TimeSpan.FromSeconds(20));
            vm.PropertyChanged -= record;

            // Work is marked incomplete first, the state goes to Processing and then Error, and
            // only then is the work marked complete, so closing is held just while registration
            // runs.
            Assert.Equal(new[] { "False", "Processing", "Error", "True" }, seen);
            Assert.Null(CRMAddOnIntegrationHelper.Instance.CRMWindowState);
        }

        [Fact]
        public void CrmNetworkCommandsMapTheServersAnswers()
        {
            // Paths ending in "slow" wait 4000 ms, past the 1500 ms TimeOut written below.
            // "missing" answers 404 with an error body. Anything else gets 200, with the request's
            // Authorization header echoed back in JSON.
            using (var server = new LocalServer(async (ctx, body) =>
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.EndsWith("slow"))
                {
                    await Task.Delay(4000);
                }
                ctx.Response.StatusCode = path.EndsWith("missing") ? 404 : 200;
                return path.EndsWith("missing") ? "{\"error\":\"no asset\"}" : "{\"auth\":\"" + ctx.Request.Headers["Authorization"] + "\"}";
            }))
            {
                // The config is written before ServiceConfigHelper is made; server.Url ends in
                // "/", so appending "ok" gives the server's ok path.
                Config("[CRM]\nCRM_EBPI_URL=" + server.Url + "\nTimeOut=1500\n");
                var config = new ServiceConfigHelper();
                string response = null;
                Func<string, HttpStatusCode> get = path => CRMNetworkCommands.SendRequest(config.getEBPiURL() + path, null, "GET", "application/json", config.getTimeoutInMilliseconds(), out response, true, "");

                // Signed out, SendRequest throws instead of returning a status.
                Assert.Throws<InvalidOperationException>(() => get("ok"));
                SignIn();
                Assert.Equal(HttpStatusCode.OK, get("ok"));
                Assert.NotEqual("{\"auth\":\"\"}", response); // the signed-in user's header went out
                Assert.Equal(HttpStatusCode.NotFound, get("missing"));
                Assert.Equal("{\"error\":\"no asset\"}", response);
                // The 4000 ms delay outlasts the 1500 ms timeout, which comes back as
                // RequestTimeout with an empty response.
                Assert.Equal(HttpStatusCode.RequestTimeout, get("slow"));
                Assert.Equal("", response);
            }
            string refused;
            // FreePort hands back a port that was just released and that nothing listens on, so
            // the connection is refused; that comes back as ServiceUnavailable.
            Assert.Equal(HttpStatusCode.ServiceUnavailable, CRMNetworkCommands.SendCommand("http://127.0.0.1:" + LocalServer.FreePort() + "/", "GET", 2000, out refused));

            // A timeout that is not a number keeps the default.
            Config("[CRM]\nTimeOut=5s\n");
            // 5000 ms is the default being checked.
            Assert.Equal(5000, new ServiceConfigHelper().getTimeoutInMilliseconds());
        }

        // ---- E-commerce add-on ----

        private const string ActiveProfile = "{\"Profile\":{\"SubscriberId\":\"S-42\",\"SubscriptionStatus\":\"Active\"}}";

        private void EcommerceHost(string webgilityUrl)
        {
            // Sets the kill switch off and points the Webgility API URL at the test server. With
            // no [PAUTH] AuthorizationURL, PAUTHelper sends the browser straight back with a
            // response token.
            Config("[ECommerce]\nAddOnKillSwitchEnabled=0\n[ECommerce.APIs]\nWebgilityAPIUrl=" + webgilityUrl + "\n");
            // Version 32 and locale US are the values the dashboard card test treats as shown;
            // "pref:Ecommerce" is emptied so values stored by an earlier test do not carry over.
            HostSet("Application.MajorVersion", "32");
            HostSet("Application.Locale", "US");
            HostSet("RealmId", "9130-REALM");
            HostSet("Flavor", "edition-a");
            HostSet("pref:Ecommerce", "");
        }

        /// <summary>
        /// PAUTHelper accepts a header only when it contains "Bearer " plus the signed-in user's
        /// token, so read this after SignIn.
        /// </summary>
        private static string AuthHeader => "Authorization: " + Utility.PopulateBearerToken(IUSSession.UserName);

        private static void CompleteAuthorization(ECommerceAddOnIntegrationViewModel vm)
        {
            // Calls the private completion handler directly with two null arguments, so the
            // completion step runs on the test thread.
            typeof(ECommerceAddOnIntegrationViewModel).GetMethod("PrimaryBackgroundWorker_RunWorkerCompleted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, new object[] { null, null });
        }

        [Fact]
        public void ActivationAfterPartnerSignInStoresTheSubscription()
        {
            // Answers with the active profile only to a POST whose Authorization header starts
            // with lowercase "bearer " and whose body carries RealmId 9130-REALM; anything else
            // gets an empty body.
            using (var server = new LocalServer((ctx, body) => Task.FromResult(ctx.Request.HttpMethod == "POST" && ctx.Request.Headers["Authorization"].StartsWith("bearer ") && body.Contains("\"RealmId\":\"9130-REALM\"") ? ActiveProfile : "")))
            {
                EcommerceHost(server.Url);
                SignIn();
                var vm = ECommerceAddOnIntegrationViewModel.Instance;
                vm.ECommerceWindowState = ECommerceIntegrationWindowState.ECommerceIntegrationPending;

                // The browser comes back to the redirect URL with a response token, which DoWork
                // exchanges and stores; then the worker completes.
                string url = PAUTHelper.GetAuthorizationURI(AuthHeader, new PAUTHOptions { RedirectURL = "http://127.0.0.1:1/", PARTNER_UID = "webgility_qbdt" });
                // "response_token=" is 15 characters long, so the substring after it is the
                // escaped token.
                string responseToken = WebUtility.UrlDecode(url.Substring(url.IndexOf("response_token=") + 15));
                // GetPAUTTokens returns the user's id, a dot and a hash, which is the form
                // GetAccessToken later requires.
                Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_PAUTHTOKEN, PAUTHelper.GetPAUTTokens(AuthHeader, responseToken));
                vm.WebgilityAuthorizationState = AuthorizationState.ActionRequired;
                CompleteAuthorization(vm);

                Assert.Equal(ECommerceIntegrationWindowState.ECommerceIntegrated, vm.ECommerceWindowState);
                Assert.Equal("S-42", Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIBER_ID));
                Assert.Equal("Active", Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS));
                // A stored Active status counts as configured; the revalidation test shows a
                // stored Cancelled one does not.
                Assert.True(ECommerceAddOnIntegrationHelper.Instance.IsECommerceConfigured());
            }
        }

        [Fact]
        public void DeniedOrFailedAuthorizationEndsInTheErrorPanel()
        {
            // Every request gets "not json", so even an approved run has no activation to read.
            using (var server = new LocalServer((ctx, body) => Task.FromResult("not json")))
            {
                EcommerceHost(server.Url);
                SignIn();
                var vm = ECommerceAddOnIntegrationViewModel.Instance;
                // Denied in the browser; then approved, but the service's answer is not an activation.
                foreach (var state in new[] { AuthorizationState.ErrorRolledBack, AuthorizationState.ActionRequired })
                {
                    vm.ECommerceWindowState = ECommerceIntegrationWindowState.ECommerceIntegrationPending;
                    Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_PAUTHTOKEN, PAUTHelper.GetPAUTTokens(AuthHeader, "r"));
                    vm.WebgilityAuthorizationState = state;
                    CompleteAuthorization(vm);
                    // Both a rolled-back authorization and an unreadable answer end in Error, with
                    // the error grid shown and the pending view hidden.
                    Assert.Equal(ECommerceIntegrationWindowState.Error, vm.ECommerceWindowState);
                    Assert.Equal("Visible", Shown(vm, "ErrorGridVisbility"));
                    Assert.Equal("Hidden", Shown(vm, "ECommerceIntegrationPendingViewVisibility"));
                }
                // Neither failure stored a subscriber id.
                Assert.Null(Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIBER_ID));

                // Refused before the browser opens (the partner service gives no URL once signed out).
                IUSSession.SignOut();
                vm.ECommerceWindowState = ECommerceIntegrationWindowState.ECommerceIntegrationPending;
                vm.ExecuteWebgilityAuthAndActivate();
                Assert.Equal(ECommerceIntegrationWindowState.Error, vm.ECommerceWindowState);
            }
        }

        [Fact]
        public void RevalidationStoresAChangedStatusAndLeavesAnInactiveOneAlone()
        {
            string status = "Active";
            // The closure captures status, so changing it between calls changes the server's
            // answer; only paths ending in "/S-42/", the stored subscriber id, get a profile.
            using (var server = new LocalServer((ctx, body) => Task.FromResult(ctx.Request.Url.AbsolutePath.EndsWith("/S-42/") ? "{\"Profile\":{\"SubscriptionStatus\":\"" + status + "\"}}" : "")))
            {
                EcommerceHost(server.Url);
                SignIn();
                Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_PAUTHTOKEN, PAUTHelper.GetPAUTTokens(AuthHeader, "r"));
                Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIBER_ID, "S-42");
                Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS, "Active");

                // The answer matches the stored status, so nothing changes and one request has
                // gone out.
                ECommerceAddOnIntegrationHelper.RevalidateSubscriptionStatus();
                Assert.Equal("Active", Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS));
                Assert.Equal(1, server.Count);

                status = "Cancelled";
                // A changed status is stored, and Cancelled makes IsECommerceConfigured false.
                ECommerceAddOnIntegrationHelper.RevalidateSubscriptionStatus();
                Assert.Equal("Cancelled", Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS));
                Assert.False(ECommerceAddOnIntegrationHelper.Instance.IsECommerceConfigured());

                status = "Active";
                // Once the stored status is not Active, no request goes out: Count stays at 2
                // after three calls, so the server's Active answer is never seen.
                ECommerceAddOnIntegrationHelper.RevalidateSubscriptionStatus();
                Assert.Equal("Cancelled", Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_ECOM_SUBSCRIPTION_STATUS));
                Assert.Equal(2, server.Count);
            }
        }

        [Fact]
        public void StoredPreferencesKeepValuesWithColons()
        {
            // Starts from empty stored preferences.
            HostSet("pref:Ecommerce", "");
            // Both values go into the same stored set; the value with two colons must come back
            // whole beside the other key.
            Utility.setValueByKeyToStorageEcom(Utility.CF_PREF_KEY_PAUTHTOKEN, "tok:en:1");
            Utility.setValueByKeyToStorageEcom("OTHER", "x");
            Assert.Equal("tok:en:1", Utility.getValueByKeyFromStorageEcom(Utility.CF_PREF_KEY_PAUTHTOKEN));

            Dictionary<string, string> stored;
            // The raw stored set also carries a ROW_LAST_UPDATED_DATE stamp. The null provider
            // makes ParseExact use the current culture, and the stamp must be under five minutes
            // old.
            Assert.True(DBPreferenceHelper.ReadPreferencesFromCF(out stored, Utility.ECOMMERCE));
            DateTime stamp = DateTime.ParseExact(stored["ROW_LAST_UPDATED_DATE"], "MM/dd/yyyy h:mm:ss tt", null);
            Assert.True(DateTime.Now - stamp < TimeSpan.FromMinutes(5));
        }

        [Fact]
        public void EcommercePrerequisitesNeedAvailabilityNoKillSwitchAndSignIn()
        {
            EcommerceHost("http://127.0.0.1:1/");
            SignIn();
            // With the host available (version 32, US), the kill switch off and the user signed
            // in, the result is Processing.
            Assert.Equal(ECommerceIntegrationWindowState.Processing, ECommerceAddOnIntegrationHelper.Instance.validatePreRequsites());

            Config("[ECommerce]\nAddOnKillSwitchEnabled=1\n");
            Assert.Equal(ECommerceIntegrationWindowState.Error, ECommerceAddOnIntegrationHelper.Instance.validatePreRequsites());

            // The empty config drops the kill switch again before signing out.
            Config("");
            IUSSession.SignOut();
            Assert.Equal(ECommerceIntegrationWindowState.RequiresOIISignIn, ECommerceAddOnIntegrationHelper.Instance.validatePreRequsites());
            // The e-commerce pre-ROA command must be the last one the host saw.
            Assert.Equal(ECommerceAddOnIntegrationHelper.ECommerce_QB_PREROA_COMMAND, HostGet("last:command"));
        }

        [Fact]
        public void DashboardCardShowsInTheUSFromVersion32AndReadsTheConnectedFlag()
        {
            EcommerceHost("http://127.0.0.1:1/");
            // One card is kept throughout and each HostSet changes its answers, so it reads the
            // host values on every call.
            var card = new ECommerceAddOnSubscriptionFeature();
            Assert.False(card.IsHidden);
            HostSet("Application.IsECommerceConnected", "1");
            Assert.Equal(SetUp.Model.SubscriptionFeatureStatus.Configured, card.GetCurrentFeatureStatus());
            Assert.False(card.ShouldShowButton);

            // Locale CA hides the card and gives NotConfigured although the connected flag is
            // still "1".
            HostSet("Application.Locale", "CA");
            Assert.True(card.IsHidden);
            Assert.Equal(SetUp.Model.SubscriptionFeatureStatus.NotConfigured, card.GetCurrentFeatureStatus());
            HostSet("Application.Locale", "US");
            // A version that is not a number also hides the card.
            HostSet("Application.MajorVersion", "x");
            Assert.True(card.IsHidden);
        }

        /// <summary>An add-on service on 127.0.0.1: answers each request with the handler's body.</summary>
        private sealed class LocalServer : IDisposable
        {
            private readonly HttpListener m_listener = new HttpListener();
            /// <summary>
            /// Incremented with Interlocked for each accepted request before its handler runs, so
            /// Count includes requests still running or abandoned.
            /// </summary>
            private int m_count;

            public LocalServer(Func<HttpListenerContext, string, Task<string>> handle)
            {
                Url = "http://127.0.0.1:" + FreePort() + "/";
                m_listener.Prefixes.Add(Url);
                m_listener.Start();
                // This is the accept loop. GetContextAsync throws once Dispose closes the
                // listener, which ends the loop.
                Task.Run(async () =>
                {
                    while (m_listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = await m_listener.GetContextAsync(); } catch (Exception) { return; }
                        Interlocked.Increment(ref m_count);
                        // Each request is handled on its own task, so a slow handler does not hold
                        // up the next accept; errors, such as writing to a client that already
                        // timed out, are swallowed.
                        _ = Task.Run(async () =>
                        {
                            try
                            {
                                // The body is read in full so the handler can match on it, and any
                                // status code the handler sets is in place before output is
                                // written.
                                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                                byte[] answer = Encoding.UTF8.GetBytes(await handle(ctx, body));
                                await ctx.Response.OutputStream.WriteAsync(answer, 0, answer.Length);
                                ctx.Response.Close();
                            }
                            catch (Exception) { }
                        });
                    }
                });
            }

            public string Url { get; }
            public int Count => m_count;

            public static int FreePort()
            {
                // Port 0 makes the system pick a free loopback port; the probe stops at once so
                // the port can be bound by the listener, or left unused in the refused-connection
                // case.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                return port;
            }

            public void Dispose()
            {
                // Closing stops listening, which ends the accept loop.
                m_listener.Close();
            }
        }
    }
}
