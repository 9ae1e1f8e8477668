// Stand-in for an OpenID identity provider, for tests and the example: an OpenID Connect / OAuth 2.0
// provider on 127.0.0.1 serving discovery, its signing keys (JWKS), the authorization endpoint with a
// sign-in form (authorization code flow with PKCE, loopback redirect), device authorization (RFC 8628)
// with a verification page, and the token endpoint (authorization_code, device_code, refresh_token,
// password, and client_credentials for clients registered with a certificate, which authenticate with a
// signed client assertion, RFC 7523 private_key_jwt). Tokens are JWTs signed with an RSA key made at start and carry what the request asked for:
// the signed-in user, the client and the requested scope. Tests start it in process
// (new IdentityProvider().Start() returns the port); Program.cs starts it from the command line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace StandIn
{
    public sealed class IdentityProvider : IDisposable
    {
        /// <summary>The client registered when the constructor is given none.</summary>
        public const string DefaultClientId = "standin-client";

        private const string DeviceCodeGrant = "urn:ietf:params:oauth:grant-type:device_code";
        private const string JwtBearerAssertion = "urn:ietf:params:oauth:client-assertion-type:jwt-bearer";
        private const string UserCodeLetters = "BCDFGHJKLMNPQRSTVWXZ";
        private static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan DeviceCodeLifetime = TimeSpan.FromMinutes(5);

        private readonly ConcurrentDictionary<string, string> _users;
        private readonly HashSet<string> _clientIds;
        private readonly ConcurrentDictionary<string, Grant> _signIns = new ConcurrentDictionary<string, Grant>(StringComparer.Ordinal);
        private readonly ConcurrentDictionary<string, Grant> _codes = new ConcurrentDictionary<string, Grant>(StringComparer.Ordinal);
        private readonly ConcurrentDictionary<string, Grant> _deviceCodes = new ConcurrentDictionary<string, Grant>(StringComparer.Ordinal);
        private readonly ConcurrentDictionary<string, Grant> _refreshTokens = new ConcurrentDictionary<string, Grant>(StringComparer.Ordinal);
        private readonly ConcurrentDictionary<string, X509SecurityKey> _clientKeys = new ConcurrentDictionary<string, X509SecurityKey>(StringComparer.Ordinal);
        private readonly ConcurrentDictionary<string, DateTimeOffset> _usedAssertions = new ConcurrentDictionary<string, DateTimeOffset>(StringComparer.Ordinal);
        private RSA _rsa;
        private RsaSecurityKey _key;
        private WebApplication _app;

        /// <summary>
        /// A provider whose users sign in with the given passwords (null: dbc/dbc) and that knows the
        /// given public clients (none: DefaultClientId).
        /// </summary>
        public IdentityProvider(IDictionary<string, string> users = null, params string[] clientIds)
        {
            _users = new ConcurrentDictionary<string, string>(users ?? new Dictionary<string, string> { { "dbc", "dbc" } }, StringComparer.OrdinalIgnoreCase);
            _clientIds = new HashSet<string>(clientIds != null && clientIds.Length > 0 ? clientIds : new[] { DefaultClientId }, StringComparer.Ordinal);
        }

        /// <summary>The issuer, e.g. http://127.0.0.1:5000, once started; discovery is below it.</summary>
        public string Url { get; private set; }

        public int Port { get; private set; }

        /// <summary>The registered client ids.</summary>
        public IEnumerable<string> ClientIds
        {
            get { return _clientIds; }
        }

        /// <summary>
        /// Registers a confidential client that authenticates with assertions signed by the private key
        /// of the certificate (private_key_jwt); it may use the client_credentials grant, whose tokens
        /// name the client as their subject.
        /// </summary>
        public void RegisterClient(string clientId, X509Certificate2 certificate)
        {
            lock (_clientIds)
            {
                _clientIds.Add(clientId);
            }
            _clientKeys[clientId] = new X509SecurityKey(certificate);
        }

        /// <summary>Lifetime of the access and identity tokens.</summary>
        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

        /// <summary>The provider's clock: tokens are issued at its time and codes expire by it.</summary>
        public Func<DateTimeOffset> Clock { get; set; } = () => DateTimeOffset.UtcNow;

        /// <summary>Receives one line per event (sign-ins, tokens, refusals); null writes nothing.</summary>
        public Action<string> Logger { get; set; }

        /// <summary>
        /// Makes the signing key and listens on 127.0.0.1 at the port (0: any free port); returns the port.
        /// </summary>
        public int Start(int port = 0)
        {
            if (_app != null)
            {
                throw new InvalidOperationException("The identity provider is already started.");
            }
            _rsa = RSA.Create(2048);
            _key = new RsaSecurityKey(_rsa) { KeyId = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(12)) };

            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(options => options.Listen(IPAddress.Loopback, port));
            builder.Services.AddSingleton<IHostLifetime, OwnerLifetime>();
            _app = builder.Build();
            _app.Run(HandleAsync);
            _app.StartAsync().GetAwaiter().GetResult();

            string address = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Port = new Uri(address).Port;
            Url = "http://127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture);
            return Port;
        }

        public void Stop()
        {
            if (_app == null)
            {
                return;
            }
            _app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)_app).Dispose();
            _app = null;
            _rsa.Dispose();
            _rsa = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Log(string line)
        {
            Logger?.Invoke(line);
        }

        #region Dispatch

        private Task HandleAsync(HttpContext context)
        {
            string path = context.Request.Path.Value ?? string.Empty;
            bool get = HttpMethods.IsGet(context.Request.Method);
            bool post = HttpMethods.IsPost(context.Request.Method);
            switch (path)
            {
                case "/.well-known/openid-configuration" when get:
                    return Json(context, 200, Discovery());
                case "/jwks" when get:
                    return Json(context, 200, KeySet());
                case "/authorize" when get:
                    return AuthorizeAsync(context);
                case "/authorize" when post:
                    return SignInAsync(context);
                case "/device_authorization" when post:
                    return DeviceAuthorizationAsync(context);
                case "/device" when get:
                    return DevicePageAsync(context);
                case "/device" when post:
                    return DeviceApprovalAsync(context);
                case "/token" when post:
                    return TokenAsync(context);
                default:
                    context.Response.StatusCode = 404;
                    return Task.CompletedTask;
            }
        }

        private JsonObject Discovery()
        {
            return new JsonObject
            {
                ["issuer"] = Url,
                ["authorization_endpoint"] = Url + "/authorize",
                ["token_endpoint"] = Url + "/token",
                ["device_authorization_endpoint"] = Url + "/device_authorization",
                ["jwks_uri"] = Url + "/jwks",
                ["response_types_supported"] = new JsonArray("code"),
                ["grant_types_supported"] = new JsonArray("authorization_code", DeviceCodeGrant, "refresh_token", "password", "client_credentials"),
                ["subject_types_supported"] = new JsonArray("public"),
                ["id_token_signing_alg_values_supported"] = new JsonArray(SecurityAlgorithms.RsaSha256),
                ["scopes_supported"] = new JsonArray("openid", "profile", "offline_access"),
                ["token_endpoint_auth_methods_supported"] = new JsonArray("none", "private_key_jwt"),
                ["token_endpoint_auth_signing_alg_values_supported"] = new JsonArray("RS256", "RS384", "RS512", "PS256", "PS384", "PS512", "ES256", "ES384", "ES512"),
                ["code_challenge_methods_supported"] = new JsonArray("S256", "plain"),
                ["claims_supported"] = new JsonArray("sub", "iss", "aud", "exp", "iat", "auth_time", "nonce", "at_hash", "preferred_username", "scope", "client_id"),
            };
        }

        private JsonObject KeySet()
        {
            RSAParameters parameters = _rsa.ExportParameters(false);
            return new JsonObject
            {
                ["keys"] = new JsonArray(new JsonObject
                {
                    ["kty"] = "RSA",
                    ["use"] = "sig",
                    ["alg"] = SecurityAlgorithms.RsaSha256,
                    ["kid"] = _key.KeyId,
                    ["n"] = Base64UrlEncoder.Encode(parameters.Modulus),
                    ["e"] = Base64UrlEncoder.Encode(parameters.Exponent),
                }),
            };
        }

        #endregion

        #region Authorization code flow

        /// <summary>
        /// GET /authorize: checks the client and its loopback redirect, keeps the request and shows the
        /// sign-in form. Errors that can go back to a valid redirect go there (RFC 6749 4.1.2.1).
        /// </summary>
        private Task AuthorizeAsync(HttpContext context)
        {
            IQueryCollection query = context.Request.Query;
            string clientId = query["client_id"];
            string redirectUri = query["redirect_uri"];
            string state = query["state"];
            if (clientId == null || !_clientIds.Contains(clientId))
            {
                return Page(context, 400, "Sign-in failed", "<p>Unknown client.</p>");
            }
            // Any http or https loopback address is accepted as the redirect, with any port and
            // path, whereas OpenID Connect requires a provider to match the redirect exactly
            // against addresses registered for the client.
            if (!IsLoopbackRedirect(redirectUri))
            {
                return Page(context, 400, "Sign-in failed", "<p>The redirect address must be a loopback address.</p>");
            }
            if (query["response_type"] != "code")
            {
                return RedirectError(context, redirectUri, state, "unsupported_response_type");
            }
            string challenge = query["code_challenge"];
            string method = query["code_challenge_method"];
            if (challenge != null && method != null && method != "S256" && method != "plain")
            {
                return RedirectError(context, redirectUri, state, "invalid_request");
            }
            if (query["prompt"] == "none")
            {
                // No sign-in session is kept, so the user always has to sign in.
                return RedirectError(context, redirectUri, state, "login_required");
            }

            Grant signIn = new Grant
            {
                ClientId = clientId,
                RedirectUri = redirectUri,
                State = state,
                Scope = query["scope"].ToString() ?? string.Empty,
                Nonce = query["nonce"],
                CodeChallenge = challenge,
                CodeChallengeMethod = challenge == null ? null : (method ?? "plain"),
                Expires = Clock() + DeviceCodeLifetime,
            };
            string id = NewHandle();
            _signIns[id] = signIn;
            return Page(context, 200, "Sign in", SignInForm(id, query["login_hint"], null));
        }

        /// <summary>
        /// POST /authorize (the sign-in form): on good credentials the browser goes to the redirect
        /// address with a one-time code and the state.
        /// </summary>
        private async Task SignInAsync(HttpContext context)
        {
            IFormCollection form = await context.Request.ReadFormAsync().ConfigureAwait(false);
            string id = form["request"];
            Grant signIn;
            if (id == null || !_signIns.TryGetValue(id, out signIn) || signIn.Expires < Clock())
            {
                await Page(context, 400, "Sign-in failed", "<p>The sign-in request is unknown or has expired.</p>").ConfigureAwait(false);
                return;
            }
            string user = form["username"];
            if (!CheckPassword(user, form["password"]))
            {
                Log("sign-in refused for " + user);
                await Page(context, 200, "Sign in", SignInForm(id, user, "The user name or password is incorrect.")).ConfigureAwait(false);
                return;
            }
            _signIns.TryRemove(id, out _);

            signIn.User = CanonicalUser(user);
            signIn.AuthTime = Clock();
            signIn.Expires = signIn.AuthTime + CodeLifetime;
            string code = NewHandle();
            _codes[code] = signIn;
            Log("signed in " + signIn.User + " for " + signIn.ClientId);

            string location = AppendQuery(signIn.RedirectUri, "code", code);
            if (signIn.State != null)
            {
                location = AppendQuery(location, "state", signIn.State);
            }
            context.Response.Redirect(location);
        }

        private static string SignInForm(string requestId, string user, string error)
        {
            StringBuilder html = new StringBuilder();
            if (error != null)
            {
                html.Append("<p class=\"error\">").Append(WebUtility.HtmlEncode(error)).Append("</p>");
            }
            html.Append("<form method=\"post\" action=\"/authorize\">")
                .Append("<input type=\"hidden\" name=\"request\" value=\"").Append(WebUtility.HtmlEncode(requestId)).Append("\">")
                .Append("<label>User <input name=\"username\" value=\"").Append(WebUtility.HtmlEncode(user ?? string.Empty)).Append("\"></label>")
                .Append("<label>Password <input type=\"password\" name=\"password\"></label>")
                .Append("<button type=\"submit\">Sign in</button></form>");
            return html.ToString();
        }

        private static bool IsLoopbackRedirect(string redirectUri)
        {
            Uri uri;
            if (redirectUri == null || !Uri.TryCreate(redirectUri, UriKind.Absolute, out uri) || !string.IsNullOrEmpty(uri.Fragment))
            {
                return false;
            }
            return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) && uri.IsLoopback;
        }

        private static Task RedirectError(HttpContext context, string redirectUri, string state, string error)
        {
            string location = AppendQuery(redirectUri, "error", error);
            if (state != null)
            {
                location = AppendQuery(location, "state", state);
            }
            context.Response.Redirect(location);
            return Task.CompletedTask;
        }

        private static string AppendQuery(string uri, string name, string value)
        {
            return uri + (uri.Contains('?') ? "&" : "?") + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value);
        }

        #endregion

        #region Device flow

        /// <summary>
        /// POST /device_authorization (RFC 8628 3.1): a device code for the client to poll with and a
        /// user code for the user to enter at the verification page.
        /// </summary>
        private async Task DeviceAuthorizationAsync(HttpContext context)
        {
            IFormCollection form = await context.Request.ReadFormAsync().ConfigureAwait(false);
            string clientId = ClientOf(context, form);
            if (clientId == null)
            {
                await Error(context, 401, "invalid_client", "Unknown client.").ConfigureAwait(false);
                return;
            }

            string userCode = NewUserCode();
            Grant device = new Grant
            {
                ClientId = clientId,
                Scope = form["scope"].ToString() ?? string.Empty,
                UserCode = userCode,
                Expires = Clock() + DeviceCodeLifetime,
            };
            string deviceCode = NewHandle();
            _deviceCodes[deviceCode] = device;
            Log("device code for " + clientId + ", user code " + userCode);

            await Json(context, 200, new JsonObject
            {
                ["device_code"] = deviceCode,
                ["user_code"] = userCode,
                ["verification_uri"] = Url + "/device",
                ["verification_uri_complete"] = AppendQuery(Url + "/device", "user_code", userCode),
                ["expires_in"] = (int)DeviceCodeLifetime.TotalSeconds,
                ["interval"] = 1,
            }).ConfigureAwait(false);
        }

        /// <summary>GET /device: the verification page, with the user code filled in when given.</summary>
        private Task DevicePageAsync(HttpContext context)
        {
            return Page(context, 200, "Device sign-in", DeviceForm(context.Request.Query["user_code"], null, null));
        }

        /// <summary>
        /// POST /device: the user enters the code and signs in, then approves (or denies with
        /// action=deny) the device's request.
        /// </summary>
        private async Task DeviceApprovalAsync(HttpContext context)
        {
            IFormCollection form = await context.Request.ReadFormAsync().ConfigureAwait(false);
            string userCode = NormalizeUserCode(form["user_code"]);
            Grant device = _deviceCodes.Values.FirstOrDefault(d => d.UserCode == userCode && d.User == null && !d.Denied);
            if (device == null || device.Expires < Clock())
            {
                await Page(context, 400, "Device sign-in", DeviceForm(form["user_code"], form["username"], "The code is unknown or has expired.")).ConfigureAwait(false);
                return;
            }
            string user = form["username"];
            if (!CheckPassword(user, form["password"]))
            {
                Log("device sign-in refused for " + user);
                await Page(context, 200, "Device sign-in", DeviceForm(form["user_code"], user, "The user name or password is incorrect.")).ConfigureAwait(false);
                return;
            }
            if (form["action"] == "deny")
            {
                device.Denied = true;
                await Page(context, 200, "Device sign-in", "<p>The request was denied.</p>").ConfigureAwait(false);
                return;
            }
            device.AuthTime = Clock();
            device.User = CanonicalUser(user);
            Log("device " + userCode + " approved by " + device.User);
            await Page(context, 200, "Device sign-in", "<p>The device is signed in; you may return to the application.</p>").ConfigureAwait(false);
        }

        private static string DeviceForm(string userCode, string user, string error)
        {
            StringBuilder html = new StringBuilder();
            if (error != null)
            {
                html.Append("<p class=\"error\">").Append(WebUtility.HtmlEncode(error)).Append("</p>");
            }
            html.Append("<form method=\"post\" action=\"/device\">")
                .Append("<label>Code <input name=\"user_code\" value=\"").Append(WebUtility.HtmlEncode(userCode ?? string.Empty)).Append("\"></label>")
                .Append("<label>User <input name=\"username\" value=\"").Append(WebUtility.HtmlEncode(user ?? string.Empty)).Append("\"></label>")
                .Append("<label>Password <input type=\"password\" name=\"password\"></label>")
                .Append("<button type=\"submit\" name=\"action\" value=\"approve\">Approve</button>")
                .Append("<button type=\"submit\" name=\"action\" value=\"deny\">Deny</button></form>");
            return html.ToString();
        }

        private static string NewUserCode()
        {
            char[] code = new char[8];
            for (int i = 0; i < code.Length; i++)
            {
                code[i] = UserCodeLetters[RandomNumberGenerator.GetInt32(UserCodeLetters.Length)];
            }
            return new string(code, 0, 4) + "-" + new string(code, 4, 4);
        }

        /// <summary>The user code as typed: case, blanks and the dash do not matter.</summary>
        private static string NormalizeUserCode(string typed)
        {
            string letters = new string((typed ?? string.Empty).Where(char.IsLetter).Select(char.ToUpperInvariant).ToArray());
            return letters.Length == 8 ? letters.Substring(0, 4) + "-" + letters.Substring(4) : letters;
        }

        #endregion

        #region Token endpoint

        /// <summary>POST /token: the grants of the discovery document.</summary>
        private async Task TokenAsync(HttpContext context)
        {
            IFormCollection form = await context.Request.ReadFormAsync().ConfigureAwait(false);
            bool authenticated = false;
            string clientId = form["client_assertion_type"].Count > 0 ? AssertedClient(form, out authenticated) : ClientOf(context, form);
            if (clientId == null)
            {
                // The 401 carries no WWW-Authenticate header; RFC 6749 requires one when the
                // client tried to authenticate with the Authorization header.
                await Error(context, 401, "invalid_client", "Unknown client or client authentication failed.").ConfigureAwait(false);
                return;
            }

            string grantType = form["grant_type"];
            Grant grant;
            string error;
            switch (grantType)
            {
                case "authorization_code":
                    error = RedeemCode(form, clientId, out grant);
                    break;
                case DeviceCodeGrant:
                    error = RedeemDeviceCode(form, clientId, out grant);
                    break;
                case "refresh_token":
                    error = RedeemRefreshToken(form, clientId, out grant);
                    break;
                case "password":
                    grant = null;
                    error = "invalid_grant";
                    if (CheckPassword(form["username"], form["password"]))
                    {
                        grant = new Grant { ClientId = clientId, User = CanonicalUser(form["username"]), Scope = form["scope"].ToString() ?? string.Empty, AuthTime = Clock() };
                        error = null;
                    }
                    break;
                case "client_credentials":
                    // Only a client that proved itself; the client is the subject.
                    grant = null;
                    error = "unauthorized_client";
                    if (authenticated)
                    {
                        // A client_credentials request that includes offline_access in its scope
                        // still gets a refresh token from IssueTokens, whereas RFC 6749 says a
                        // refresh token should not be issued for this grant.
                        grant = new Grant { ClientId = clientId, User = clientId, Scope = form["scope"].ToString() ?? string.Empty, AuthTime = Clock() };
                        error = null;
                    }
                    break;
                default:
                    grant = null;
                    error = "unsupported_grant_type";
                    break;
            }

            if (error != null)
            {
                if (error != "authorization_pending")
                {
                    Log("token refused (" + grantType + "): " + error);
                }
                await Error(context, 400, error, null).ConfigureAwait(false);
                return;
            }
            await Json(context, 200, IssueTokens(grant)).ConfigureAwait(false);
        }

        private string RedeemCode(IFormCollection form, string clientId, out Grant grant)
        {
            string code = form["code"];
            // A code is removed before it is checked, so a second use gets invalid_grant; the
            // tokens from the first use stay valid here, whereas RFC 6749 says a server should
            // revoke them.
            if (code == null || !_codes.TryRemove(code, out grant) || grant.Expires < Clock() || grant.ClientId != clientId)
            {
                grant = null;
                return "invalid_grant";
            }
            if (form["redirect_uri"] != grant.RedirectUri)
            {
                return "invalid_grant";
            }
            if (grant.CodeChallenge != null)
            {
                string verifier = form["code_verifier"];
                string expected = verifier == null ? null
                    : grant.CodeChallengeMethod == "S256" ? Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier)))
                    : verifier;
                if (expected == null || !CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(grant.CodeChallenge)))
                {
                    return "invalid_grant";
                }
            }
            return null;
        }

        private string RedeemDeviceCode(IFormCollection form, string clientId, out Grant grant)
        {
            string deviceCode = form["device_code"];
            if (deviceCode == null || !_deviceCodes.TryGetValue(deviceCode, out grant) || grant.ClientId != clientId)
            {
                grant = null;
                return "invalid_grant";
            }
            if (grant.Expires < Clock())
            {
                _deviceCodes.TryRemove(deviceCode, out _);
                return "expired_token";
            }
            if (grant.Denied)
            {
                _deviceCodes.TryRemove(deviceCode, out _);
                return "access_denied";
            }
            if (grant.User == null)
            {
                return "authorization_pending";
            }
            _deviceCodes.TryRemove(deviceCode, out _);
            return null;
        }

        /// <summary>
        /// A refresh token is used once (rotation); the new tokens may ask for less scope, not more.
        /// </summary>
        private string RedeemRefreshToken(IFormCollection form, string clientId, out Grant grant)
        {
            string refreshToken = form["refresh_token"];
            Grant original;
            grant = null;
            if (refreshToken == null || !_refreshTokens.TryRemove(refreshToken, out original) || original.ClientId != clientId)
            {
                return "invalid_grant";
            }
            string scope = form["scope"];
            if (!string.IsNullOrEmpty(scope) && !Scopes(scope).All(s => Scopes(original.Scope).Contains(s)))
            {
                _refreshTokens[refreshToken] = original;
                return "invalid_scope";
            }
            grant = new Grant { ClientId = clientId, User = original.User, AuthTime = original.AuthTime, Scope = string.IsNullOrEmpty(scope) ? original.Scope : scope };
            return null;
        }

        /// <summary>
        /// The access token (RFC 9068 layout) for the user, client and scope of the grant; an identity
        /// token when openid was asked for; a refresh token when offline_access was.
        /// </summary>
        private JsonObject IssueTokens(Grant grant)
        {
            DateTimeOffset now = Clock();
            string[] scopes = Scopes(grant.Scope);

            Dictionary<string, object> accessClaims = new Dictionary<string, object>
            {
                { "sub", grant.User },
                { "client_id", grant.ClientId },
                { "scope", string.Join(" ", scopes) },
                { "jti", NewHandle() },
                { "auth_time", grant.AuthTime.ToUnixTimeSeconds() },
            };
            string accessToken = Sign(accessClaims, grant.ClientId, now, "at+jwt");

            JsonObject response = new JsonObject
            {
                ["access_token"] = accessToken,
                ["token_type"] = "Bearer",
                ["expires_in"] = (int)TokenLifetime.TotalSeconds,
                ["scope"] = string.Join(" ", scopes),
            };

            if (scopes.Contains("openid"))
            {
                byte[] hash = SHA256.HashData(Encoding.ASCII.GetBytes(accessToken));
                Dictionary<string, object> identityClaims = new Dictionary<string, object>
                {
                    { "sub", grant.User },
                    { "preferred_username", grant.User },
                    { "auth_time", grant.AuthTime.ToUnixTimeSeconds() },
                    { "at_hash", Base64UrlEncoder.Encode(hash, 0, hash.Length / 2) },
                };
                if (grant.Nonce != null)
                {
                    identityClaims["nonce"] = grant.Nonce;
                }
                response["id_token"] = Sign(identityClaims, grant.ClientId, now, "JWT");
            }

            if (scopes.Contains("offline_access"))
            {
                string refreshToken = NewHandle();
                _refreshTokens[refreshToken] = new Grant { ClientId = grant.ClientId, User = grant.User, Scope = grant.Scope, AuthTime = grant.AuthTime };
                response["refresh_token"] = refreshToken;
            }

            Log("tokens for " + grant.User + " (" + grant.ClientId + ", scope " + string.Join(" ", scopes) + ")");
            return response;
        }

        private string Sign(Dictionary<string, object> claims, string audience, DateTimeOffset now, string type)
        {
            SecurityTokenDescriptor descriptor = new SecurityTokenDescriptor
            {
                Issuer = Url,
                Audience = audience,
                IssuedAt = now.UtcDateTime,
                NotBefore = now.UtcDateTime,
                Expires = (now + TokenLifetime).UtcDateTime,
                Claims = claims,
                TokenType = type,
                SigningCredentials = new SigningCredentials(_key, SecurityAlgorithms.RsaSha256),
            };
            return new JsonWebTokenHandler().CreateToken(descriptor);
        }

        #endregion

        #region Helpers

        /// <summary>A registered client from the form (client_id) or from Basic authentication; else null.</summary>
        private string ClientOf(HttpContext context, IFormCollection form)
        {
            string clientId = form["client_id"];
            string authorization = context.Request.Headers.Authorization;
            // Only the client id is taken from the Basic header; the secret after the colon is
            // never compared, so any secret is accepted where a provider with client secrets would
            // check it.
            if (clientId == null && authorization != null && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    string pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
                    clientId = Uri.UnescapeDataString(pair.Split(':')[0]);
                }
                catch (FormatException)
                {
                    return null;
                }
            }
            return clientId != null && _clientIds.Contains(clientId) ? clientId : null;
        }

        /// <summary>
        /// Client authentication by a signed assertion (RFC 7523 section 3): a JWT whose issuer and
        /// subject are the client, whose audience is the token endpoint (or the issuer), that is within
        /// its lifetime, not used before, and signed with the key of the client's registered
        /// certificate. Returns the client (authenticated true), or null when any check fails.
        /// </summary>
        private string AssertedClient(IFormCollection form, out bool authenticated)
        {
            authenticated = false;
            string assertion = form["client_assertion"];
            if (form["client_assertion_type"] != JwtBearerAssertion || string.IsNullOrEmpty(assertion))
            {
                Log("client assertion refused: missing or of an unknown type");
                return null;
            }
            JsonWebToken jwt;
            try
            {
                jwt = new JsonWebToken(assertion);
            }
            catch (ArgumentException)
            {
                Log("client assertion refused: not a JWT");
                return null;
            }
            string clientId = form["client_id"].Count > 0 ? form["client_id"].ToString() : jwt.Issuer;
            X509SecurityKey key;
            if (clientId == null || !_clientKeys.TryGetValue(clientId, out key))
            {
                Log("client assertion refused: no key registered for " + clientId);
                return null;
            }

            TokenValidationParameters parameters = new TokenValidationParameters
            {
                ValidIssuer = clientId,
                ValidAudiences = new[] { Url + "/token", Url },
                IssuerSigningKey = key,
                RequireSignedTokens = true,
                RequireExpirationTime = true,
                ValidateLifetime = true,
                LifetimeValidator = (notBefore, expires, token, validation) =>
                    (notBefore == null || notBefore.Value <= Clock().UtcDateTime.AddMinutes(1)) && expires != null && expires.Value > Clock().UtcDateTime,
            };
            TokenValidationResult result = new JsonWebTokenHandler().ValidateTokenAsync(assertion, parameters).GetAwaiter().GetResult();
            if (!result.IsValid)
            {
                Log("client assertion of " + clientId + " refused: " + result.Exception?.Message);
                return null;
            }
            if (jwt.Subject != clientId || string.IsNullOrEmpty(jwt.Id) || !_usedAssertions.TryAdd(jwt.Id, jwt.ValidTo))
            {
                Log("client assertion of " + clientId + " refused: wrong subject or replayed");
                return null;
            }
            authenticated = true;
            return clientId;
        }

        private bool CheckPassword(string user, string password)
        {
            string expected;
            return !string.IsNullOrEmpty(user) && _users.TryGetValue(user, out expected) && expected == password;
        }

        private string CanonicalUser(string user)
        {
            return _users.Keys.First(u => string.Equals(u, user, StringComparison.OrdinalIgnoreCase));
        }

        private static string[] Scopes(string scope)
        {
            return (scope ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries).Distinct(StringComparer.Ordinal).ToArray();
        }

        private static string NewHandle()
        {
            return Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(24));
        }

        private static Task Json(HttpContext context, int status, JsonObject body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.Headers.CacheControl = "no-store";
            return context.Response.WriteAsync(body.ToJsonString());
        }

        private static Task Error(HttpContext context, int status, string error, string description)
        {
            JsonObject body = new JsonObject { ["error"] = error };
            if (description != null)
            {
                body["error_description"] = description;
            }
            return Json(context, status, body);
        }

        private static Task Page(HttpContext context, int status, string title, string body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/html; charset=utf-8";
            return context.Response.WriteAsync("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) +
                "</title></head><body><h1>" + WebUtility.HtmlEncode(title) + "</h1>" + body + "</body></html>");
        }

        #endregion

        /// <summary>
        /// What a sign-in, code, device code or refresh token stands for: the client, the user once
        /// signed in, the scope and the values the authorization request bound to it.
        /// </summary>
        private sealed class Grant
        {
            public string ClientId;
            public string User;
            public string Scope;
            public string RedirectUri;
            public string State;
            public string Nonce;
            public string CodeChallenge;
            public string CodeChallengeMethod;
            public string UserCode;
            public bool Denied;
            public DateTimeOffset AuthTime;
            public DateTimeOffset Expires;
        }

        /// <summary>
        /// Leaves Ctrl+C and SIGTERM to the program or test that holds the provider, which stops it.
        /// The host's console lifetime would take both signals and only ask a host no one runs to stop.
        /// </summary>
        private sealed class OwnerLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
