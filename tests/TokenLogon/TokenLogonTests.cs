/*
 * Runs token-based logons end to end. The TokenLogonHosts fixture starts an IdentityProvider with
 * two users, plus a StandInServer that offers the JWT mechanism and names that provider and its
 * default client. The tests open TdConnections with the JWT, BROWSER, CODE and BEARER mechanisms
 * against them. Browser and device sign-ins are completed by helpers that post forms to the
 * provider over HTTP, hooked in through OidcTokenManager.BrowserLauncher or the
 * DeviceAuthenticationMessage event. Tests that change shared state (the provider's clock, token
 * lifetime or logger, or the static BrowserLauncher) restore or clear it in a finally block, so
 * later tests in the class start from the originals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Http;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.TokenLogon
{
    /// <summary>
    /// A stand-in identity provider and a stand-in database server that offers the JWT mechanism and
    /// names the provider in its gateway config.
    /// </summary>
    public sealed class TokenLogonHosts : IDisposable
    {
        public TokenLogonHosts()
        {
            // The provider and the server know the same two user/password pairs. The tests'
            // password grants and form sign-ins use these pairs.
            Provider = new IdentityProvider(new Dictionary<string, string> { { "dbc", "dbc" }, { "guest", "please" } });
            Provider.Start();
            // Port 0 lets the server pick its port, which ConnectionString reads from Server.Port
            // afterwards. IdentityProvider and OidcClientId give BROWSER and CODE clients a
            // provider and client to sign in with. A server without them makes the BROWSER logon
            // fail, as a test below shows.
            Server = new StandInServer(new ServerSettings
            {
                Port = 0,
                Mechanism = "JWT",
                Users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "dbc", "dbc" }, { "guest", "please" } },
                IdentityProvider = Provider.Url,
                OidcClientId = IdentityProvider.DefaultClientId,
            });
            Server.Start();
        }

        public IdentityProvider Provider { get; }

        public StandInServer Server { get; }

        public string ConnectionString(string mechanism, string extra = "")
        {
            // Pooling is off, so every Open starts a new session and performs a real logon; the
            // cached-token tests rely on that. The 60-second timeout leaves room for browser and
            // device sign-ins. extra follows a semicolon and may hold several settings.
            return "Data Source=127.0.0.1;Port Number=" + Server.Port + ";SslMode=Disable;Connection Pooling=false;Connection Timeout=60;Authentication Mechanism=" + mechanism + ";" + extra;
        }

        /// <summary>A token from the provider's token endpoint (password grant) for the user.</summary>
        public string PasswordGrantToken(string user, string password)
        {
            using (HttpClient http = new HttpClient())
            {
                // Password grant: posts the form to the provider's /token endpoint and returns the
                // access_token field of the JSON reply. A non-success status throws from
                // EnsureSuccessStatusCode. The calls block with GetAwaiter().GetResult() because
                // the tests are synchronous.
                HttpResponseMessage response = http.PostAsync(Provider.Url + "/token", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "password" },
                    { "client_id", IdentityProvider.DefaultClientId },
                    { "username", user },
                    { "password", password },
                    { "scope", "openid" },
                })).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();
                return JsonNode.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult())["access_token"].GetValue<string>();
            }
        }

        public void Dispose()
        {
            // The server is disposed before the provider its configuration points at.
            Server.Dispose();
            Provider.Dispose();
        }
    }

    public class TokenLogonTests : IClassFixture<TokenLogonHosts>
    {
        private readonly TokenLogonHosts _hosts;

        public TokenLogonTests(TokenLogonHosts hosts)
        {
            _hosts = hosts;
        }

        /// <summary>
        /// Asks the server which user the session runs as. Callers compare the result without case
        /// against the token's subject.
        /// </summary>
        private static string CurrentUser(TdConnection connection)
        {
            using (TdCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT CAST(USER AS VARCHAR(30))";
                return (string)command.ExecuteScalar();
            }
        }

        [Fact]
        public void JwtInAuthenticationStringLogsOnAsTheTokensSubject()
        {
            string token = _hosts.PasswordGrantToken("guest", "please");
            // The server's wrapped-message count is read before the logon so the check after the
            // using block can tell whether this logon added any.
            int wrappedBefore = _hosts.Server.WrappedMessages;

            // The authentication string here is the JWT behind a token= prefix. The refused-token
            // test below passes the bare token.
            using (TdConnection connection = new TdConnection(_hosts.ConnectionString("JWT", "Authentication String=token=" + token)))
            {
                connection.Open();
                Assert.Equal(ConnectionState.Open, connection.State);
                Assert.Equal("guest", CurrentUser(connection), StringComparer.OrdinalIgnoreCase);
            }
            // The logon went encrypted with the key the JWT exchange agreed on.
            Assert.True(_hosts.Server.WrappedMessages > wrappedBefore);
        }

        [Theory]
        [InlineData("expired")]
        [InlineData("forged")]
        public void ExpiredOrBadlySignedTokenIsRefused(string kind)
        {
            string token;
            if (kind == "expired")
            {
                // The clock is moved back by the token lifetime plus one minute. A token with
                // lifetime L issued at now − L − 1 min therefore expired a minute ago. The
                // previous clock is restored in finally even if the request fails.
                Func<DateTimeOffset> clock = _hosts.Provider.Clock;
                _hosts.Provider.Clock = () => DateTimeOffset.UtcNow - _hosts.Provider.TokenLifetime - TimeSpan.FromMinutes(1);
                try
                {
                    token = _hosts.PasswordGrantToken("dbc", "dbc");
                }
                finally
                {
                    _hosts.Provider.Clock = clock;
                }
            }
            else
            {
                // guest's token with the payload changed to name dbc: the signature no longer fits.
                string[] parts = _hosts.PasswordGrantToken("guest", "please").Split('.');
                // The payload is the middle of the three dot-separated parts. Its sub is set to
                // dbc and it is re-encoded as base64url (padding trimmed, + to -, / to _), while
                // the header and guest's signature are left as they were.
                JsonNode payload = JsonNode.Parse(Encoding.UTF8.GetString(Base64Url(parts[1])));
                payload["sub"] = "dbc";
                parts[1] = Convert.ToBase64String(Encoding.UTF8.GetBytes(payload.ToJsonString())).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                token = string.Join(".", parts);
            }

            using (TdConnection connection = new TdConnection(_hosts.ConnectionString("JWT", "Authentication String=" + token)))
            {
                // Either kind of token is refused with 8017, and the connection is left Closed.
                TdException e = Assert.Throws<TdException>(() => connection.Open());
                Assert.Equal(8017, e.Number);
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void BrowserFlowSignsInAtTheProviderAndLogsOnThenReusesTheCachedToken()
        {
            // BrowserLauncher is static, so it is saved and put back in finally. The replacement
            // records one Task per launch, each running SignInWithBrowser on the thread pool, so
            // Open is not blocked while the sign-in proceeds.
            List<Task> browsers = new List<Task>();
            Action<string> launcher = OidcTokenManager.BrowserLauncher;
            OidcTokenManager.BrowserLauncher = url => browsers.Add(Task.Run(() => SignInWithBrowser(url, "dbc", "dbc")));
            try
            {
                // Two Opens with the same connection string. The first must launch a sign-in; the
                // second must find the token in the cache and launch none.
                for (int i = 0; i < 2; i++)
                {
                    using (TdConnection connection = new TdConnection(_hosts.ConnectionString("BROWSER")))
                    {
                        connection.Open();
                        Assert.Equal("dbc", CurrentUser(connection), StringComparer.OrdinalIgnoreCase);
                    }
                }
            }
            finally
            {
                OidcTokenManager.BrowserLauncher = launcher;
            }
            // The second logon took the token from the cache: one sign-in only.
            Task browser = Assert.Single(browsers);
            // Waiting on the single sign-in task rethrows any assertion or HTTP failure raised
            // inside it.
            browser.GetAwaiter().GetResult();
        }

        [Fact]
        public void ExpiredCachedTokenIsRefreshedWithoutSigningInAgain()
        {
            List<Task> browsers = new List<Task>();
            Action<string> launcher = OidcTokenManager.BrowserLauncher;
            TimeSpan lifetime = _hosts.Provider.TokenLifetime;
            OidcTokenManager.BrowserLauncher = url => browsers.Add(Task.Run(() => SignInWithBrowser(url, "dbc", "dbc")));
            // A 4-second lifetime, saved beforehand and restored in finally, lets the cached token
            // expire within the test. The 4.5-second sleep outlasts it by half a second.
            _hosts.Provider.TokenLifetime = TimeSpan.FromSeconds(4);
            try
            {
                // User Id is the login hint: a cache entry of its own.
                string connectionString = _hosts.ConnectionString("BROWSER", "User Id=dbc");
                using (TdConnection connection = new TdConnection(connectionString))
                {
                    connection.Open();
                }
                Thread.Sleep(TimeSpan.FromSeconds(4.5));
                // The cached token has expired (the server would refuse it): the refresh token gets a new one.
                using (TdConnection connection = new TdConnection(connectionString))
                {
                    connection.Open();
                    Assert.Equal("dbc", CurrentUser(connection), StringComparer.OrdinalIgnoreCase);
                }
            }
            finally
            {
                OidcTokenManager.BrowserLauncher = launcher;
                _hosts.Provider.TokenLifetime = lifetime;
            }
            // Only the first Open signed in, so exactly one browser task ran, and waiting on it
            // surfaces its errors.
            Assert.Single(browsers).GetAwaiter().GetResult();
        }

        [Fact]
        public void DeviceFlowReportsTheCodeAndLogsOnOnceTheUserApproves()
        {
            List<DeviceAuthenticationMessageEventArgs> messages = new List<DeviceAuthenticationMessageEventArgs>();
            // DisableTokenCache makes this Open run the device flow instead of using a cached
            // token.
            using (TdConnection connection = new TdConnection(_hosts.ConnectionString("CODE", "DisableTokenCache=true")))
            {
                // The handler is attached before Open, so it receives the device message. It
                // records the message and, inside the handler, approves the code as dbc, after
                // which Open can obtain the token and log on.
                connection.DeviceAuthenticationMessage += (sender, e) =>
                {
                    messages.Add(e);
                    ApproveDevice(e.VerificationUri, e.UserCode, "approve");
                };
                connection.Open();
                Assert.Equal("dbc", CurrentUser(connection), StringComparer.OrdinalIgnoreCase);
            }

            DeviceAuthenticationMessageEventArgs message = Assert.Single(messages);
            // The user code is two groups of four capital letters. ApproveDevice sends it
            // lower-cased, so this also checks that the provider accepts it regardless of case.
            Assert.Matches("^[A-Z]{4}-[A-Z]{4}$", message.UserCode);
            Assert.Equal(_hosts.Provider.Url + "/device", message.VerificationUri);
            Assert.Contains(message.UserCode, message.Message);
            Assert.True(message.ExpiresIn > 0);
        }

        [Fact]
        public void DeviceFlowDeniedByTheUserFailsWithTheProvidersError()
        {
            // Denying makes Open fail with WpSessionMechOidcIdpError, and the provider's
            // access_denied code appears in the message.
            using (TdConnection connection = new TdConnection(_hosts.ConnectionString("CODE", "DisableTokenCache=true")))
            {
                connection.DeviceAuthenticationMessage += (sender, e) => ApproveDevice(e.VerificationUri, e.UserCode, "deny");
                TdException e = Assert.Throws<TdException>(() => connection.Open());
                Assert.Equal(ProviderErrors.WpSessionMechOidcIdpError, e.Number);
                Assert.Contains("access_denied", e.Message);
            }
            // Never approved: the connection timeout runs out as it does waiting for a reply.
            using (TdConnection connection = new TdConnection(_hosts.ConnectionString("CODE", "DisableTokenCache=true;Connection Timeout=2")))
            {
                // No handler is attached, so nothing ever approves. With Connection Timeout=2,
                // Open gives up with ConnectionTimeout.
                Assert.Equal(ProviderErrors.ConnectionTimeout, Assert.Throws<TdException>(() => connection.Open()).Number);
            }
        }

        [Fact]
        public void BrowserLogonToAServerNamingNoIdentityProviderFails()
        {
            // This server names no IdentityProvider or OidcClientId, so a BROWSER logon has no
            // provider to sign in at.
            using (StandInServer server = new StandInServer(new ServerSettings
            {
                Port = 0,
                Mechanism = "JWT",
                Users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "dbc", "dbc" } },
            }))
            {
                server.Start();
                // Written out here because the fixture's ConnectionString points at the fixture's
                // own server.
                string connectionString = "Data Source=127.0.0.1;Port Number=" + server.Port + ";SslMode=Disable;Connection Pooling=false;Authentication Mechanism=BROWSER";
                using (TdConnection connection = new TdConnection(connectionString))
                {
                    TdException e = Assert.Throws<TdException>(() => connection.Open());
                    // WpSessionMechOidcInvalidUrlOrClientId
                    Assert.Equal(100182, e.Number);
                }
            }
        }

        [Fact]
        public void BearerLogsOnWithClientCredentialsProvedByASignedAssertionAndAWrongKeyIsRefused()
        {
            // The assertion is signed with the key that matches the certificate registered for
            // batch-service. JwsCert also names that certificate file.
            using (BearerClient client = new BearerClient(_hosts, "batch-service"))
            {
                using (TdConnection connection = new TdConnection(client.ConnectionString(client.PrivateKeyFile, "JwsCert=" + client.CertificateFile)))
                {
                    connection.Open();
                    // Client credentials: the client is the token's subject.
                    Assert.Equal("batch-service", CurrentUser(connection), StringComparer.OrdinalIgnoreCase);
                }

                // An assertion signed with a key other than the registered certificate's.
                using (RSA other = RSA.Create(2048))
                {
                    // The key is registered for no client. It is written as PKCS#8 PEM into the
                    // client's directory, so Dispose deletes it along with the others.
                    string otherKey = Path.Combine(client.Directory, "other.pem");
                    File.WriteAllText(otherKey, other.ExportPkcs8PrivateKeyPem());
                    List<string> log = new List<string>();
                    // Logger is shared fixture state. Lines are added under a lock, and the logger
                    // is cleared in finally whether or not Open throws.
                    _hosts.Provider.Logger = line => { lock (log) { log.Add(line); } };
                    using (TdConnection connection = new TdConnection(client.ConnectionString(otherKey)))
                    {
                        TdException e;
                        try
                        {
                            e = Assert.Throws<TdException>(() => connection.Open());
                        }
                        finally
                        {
                            _hosts.Provider.Logger = null;
                        }
                        // Refused for its signature.
                        Assert.Contains(log, line => line.StartsWith("client assertion of batch-service refused: ", StringComparison.Ordinal) &&
                            line.Contains("Signature validation failed", StringComparison.Ordinal));
                        // The provider's refusal reaches the client as WpSessionMechOidcIdpError.
                        Assert.Equal(ProviderErrors.WpSessionMechOidcIdpError, e.Number);
                        // invalid_client, with HTTP 401: the client reports the status and the description.
                        Assert.Contains("client authentication failed", e.Message);
                    }
                }
            }
        }

        [Fact]
        public void OAuthLevelSendsTheScopedTokensWithEachRequest()
        {
            // OAuthLevel=3 with OAuthScopes has the connection send tokens that this client's
            // server records in OAuthTokens. Counting them before the query isolates the tokens
            // sent with the one SELECT.
            using (BearerClient client = new BearerClient(_hosts, "report-service"))
            using (TdConnection connection = new TdConnection(client.ConnectionString(client.PrivateKeyFile, "OAuthLevel=3;OAuthScopes=reports.read")))
            {
                connection.Open();
                int before = client.Server.OAuthTokens.Count;
                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT 1";
                    command.ExecuteScalar();
                }

                // The query carried exactly two tokens, the openid token and then one scoped to
                // reports.read. Both name report-service as their subject, and neither records an
                // error.
                List<OAuthToken> tokens = client.Server.OAuthTokens.Skip(before).ToList();
                Assert.Equal(new[] { "openid", "reports.read" }, tokens.Select(t => t.Scope));
                Assert.All(tokens, t => Assert.Null(t.Error));
                Assert.All(tokens, t => Assert.Equal("report-service", t.Subject));
                Assert.Equal("reports.read", tokens[1].TokenScope);
            }
        }

        /// <summary>
        /// A confidential client registered at the provider with a new certificate (its key in a PEM
        /// file) and a database server whose gateway names that client.
        /// </summary>
        private sealed class BearerClient : IDisposable
        {
            /// <summary>
            /// Creates a unique temporary directory, a 2048-bit RSA key, and a self-signed
            /// certificate for CN=clientId, valid from five minutes ago for one hour. The
            /// certificate is written in DER form and registered with the provider as a copy loaded
            /// from its raw bytes. The private key is then written as PKCS#8 PEM, so the files
            /// outlive the disposed key object.
            /// </summary>
            public BearerClient(TokenLogonHosts hosts, string clientId)
            {
                ClientId = clientId;
                Directory = Path.Combine(Path.GetTempPath(), "bearer-" + Guid.NewGuid().ToString("N"));
                System.IO.Directory.CreateDirectory(Directory);
                using (RSA key = RSA.Create(2048))
                {
                    CertificateRequest request = new CertificateRequest("CN=" + clientId, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    using (X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddHours(1)))
                    {
                        CertificateFile = Path.Combine(Directory, "client.cer");
                        File.WriteAllBytes(CertificateFile, certificate.Export(X509ContentType.Cert));
                        hosts.Provider.RegisterClient(clientId, X509CertificateLoader.LoadCertificate(certificate.RawData));
                    }
                    PrivateKeyFile = Path.Combine(Directory, "client.pem");
                    File.WriteAllText(PrivateKeyFile, key.ExportPkcs8PrivateKeyPem());
                }
                // Each client gets a server of its own, because a server's settings name a single
                // OidcClientId.
                Server = new StandInServer(new ServerSettings
                {
                    Port = 0,
                    Mechanism = "JWT",
                    Users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "dbc", "dbc" } },
                    IdentityProvider = hosts.Provider.Url,
                    OidcClientId = clientId,
                });
                Server.Start();
            }

            public string ClientId { get; }

            public string Directory { get; }

            public string CertificateFile { get; }

            public string PrivateKeyFile { get; }

            public StandInServer Server { get; }

            /// <summary>
            /// privateKeyFile is a parameter so the same settings can be tried with another key.
            /// DisableTokenCache makes each Open fetch a new token, and RS256 matches the RSA key.
            /// </summary>
            public string ConnectionString(string privateKeyFile, string extra = "")
            {
                return "Data Source=127.0.0.1;Port Number=" + Server.Port + ";SslMode=Disable;Connection Pooling=false;Connection Timeout=60;" +
                    "Authentication Mechanism=BEARER;OidcClientId=" + ClientId + ";DisableTokenCache=true;JwsAlgorithm=RS256;JwsPrivateKey=" + privateKeyFile + ";" + extra;
            }

            public void Dispose()
            {
                Server.Dispose();
                System.IO.Directory.Delete(Directory, true);
            }
        }

        /// <summary>
        /// A test browser: opens the sign-in page, posts the form with the credentials and follows
        /// the provider's redirect to the client's loopback listener.
        /// </summary>
        private static void SignInWithBrowser(string url, string user, string password)
        {
            // Automatic redirects are off, so the 302 from /authorize can be asserted and its
            // Location fetched separately.
            using (HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                string page = http.GetStringAsync(url).GetAwaiter().GetResult();
                // The sign-in page carries the request as an HTML-encoded hidden field. Its value
                // is read with a regex, decoded, and posted back with the credentials to
                // /authorize on the host of url.
                string request = Regex.Match(page, "name=\"request\" value=\"([^\"]+)\"").Groups[1].Value;
                Uri signIn = new Uri(new Uri(url), "/authorize");
                HttpResponseMessage response = http.PostAsync(signIn, new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "request", WebUtility.HtmlDecode(request) },
                    { "username", user },
                    { "password", password },
                })).GetAwaiter().GetResult();
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                // Fetching the Location delivers the result to the client's listener. A failure
                // status throws and faults the task that the test waits on.
                http.GetAsync(response.Headers.Location).GetAwaiter().GetResult().EnsureSuccessStatusCode();
            }
        }

        /// <summary>The user at the verification page: enters the code, signs in as dbc and approves or denies.</summary>
        private static void ApproveDevice(string verificationUri, string userCode, string action)
        {
            // Posts the code, dbc's credentials and approve or deny in a single request. A failure
            // status throws inside the DeviceAuthenticationMessage handler.
            using (HttpClient http = new HttpClient())
            {
                http.PostAsync(verificationUri, new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "user_code", userCode.ToLowerInvariant() },
                    { "username", "dbc" },
                    { "password", "dbc" },
                    { "action", action },
                })).GetAwaiter().GetResult().EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// Reverses base64url: - and _ go back to + and /, then = pads to a multiple of four. A
        /// 22-character part gets (4 − 22 % 4) % 4 = 2 pad characters, and a 24-character part gets
        /// (4 − 0) % 4 = 0.
        /// </summary>
        private static byte[] Base64Url(string text)
        {
            string padded = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(padded.PadRight(padded.Length + (4 - padded.Length % 4) % 4, '='));
        }
    }
}
