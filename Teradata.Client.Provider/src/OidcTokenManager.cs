/*
 * Gets tokens from an OpenID Connect provider for each scope a connection asks for, reusing or
 * refreshing them from a process-wide cache before starting a new sign-in. GetScopedTokenSets
 * turns the OAuth level into a list of scopes and fetches them one at a time through
 * GetTokenSetAsync, which picks the device, client-credentials or browser flow by the upper-cased
 * mechanism. Each flow and each refresh runs under a cancellation token cut from the time the
 * shared timer has left, so later scopes get less time. The device flow, client credentials and
 * refresh read the discovery document, which is loaded once per manager. The one HTTP handler
 * carries the proxy and TLS settings, backs every HTTP client the manager makes, and is disposed
 * only with the manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Duende.IdentityModel;
using Duende.IdentityModel.Client;
using Duende.IdentityModel.OidcClient;
using Duende.IdentityModel.OidcClient.Browser;
using Duende.IdentityModel.OidcClient.Results;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Obtains OpenID Connect and OAuth tokens from the identity provider for one logon or request.
    /// The flow follows the authentication mechanism:
    /// <list type="bullet">
    /// <item>CODE: the device flow; the user code and verification address go to the
    /// connection's DeviceAuthenticationMessage event (and to CodeAppendFile when given).</item>
    /// <item>BEARER: client credentials, the client proving itself with a JWS it signs with
    /// JwsPrivateKey (JwsAlgorithm, JwsCert, JwsAudience).</item>
    /// <item>any other: the authorization code flow in the system browser, redirected to a
    /// listener on the loopback address (OidcRedirectPort, BrowserTabTimeout).</item>
    /// </list>
    /// Token sets are kept in a process-wide cache (unless DisableTokenCache) and refreshed with
    /// their refresh token (OidcRefresh) once less than OidcRefreshPercent of their lifetime is left.
    /// </summary>
    internal sealed class OidcTokenManager : IDisposable
    {
        #region Fields

        /// <summary>
        /// Added to the requested scope by RequestScope when OidcRefresh is on, so that the
        /// provider also returns a refresh token.
        /// </summary>
        private const string OfflineAccessScope = "offline_access";

        // Tokens shared by every connection of the process, keyed by flow, provider, client, user and scope.
        private static readonly Dictionary<string, OidcTokenSet> s_tokenCache = new Dictionary<string, OidcTokenSet>(StringComparer.Ordinal);
        /// <summary>
        /// Guards only the dictionary reads and writes; no network call runs under it, so two
        /// connections missing the same key may both sign in, and the last store wins.
        /// </summary>
        private static readonly object s_tokenCacheLock = new object();

        /// <summary>
        /// Opens the sign-in address in the user's browser. Replaceable so that a host without a
        /// browser (a test) can follow the address itself.
        /// </summary>
        internal static Action<string> BrowserLauncher = OpenSystemBrowser;

        /// <summary>
        /// Read on each call rather than copied, for the mechanism, refresh, cache, JWS, redirect
        /// port and device-code file settings.
        /// </summary>
        private readonly UtlConnectionString _connectionString;
        /// <summary>
        /// Shared by every scope of this manager; CheckClaim writes ClaimValue into it, so the
        /// first token set's claim binds the later ones.
        /// </summary>
        private readonly OidcParameters _parameters;
        private readonly DeviceAuthCallback _deviceAuthCallback;
        /// <summary>
        /// One timer for every flow of the manager, so the time limit covers all scopes together,
        /// not each scope on its own.
        /// </summary>
        private readonly UtlStopwatchWrapper _timer;
        /// <summary>
        /// Milliseconds, or -1 for no limit; CreateCancellation turns the time left into a
        /// cancellation deadline.
        /// </summary>
        private readonly int _timeout;
        /// <summary>
        /// Owned by the manager: every HttpClient built on it, the browser flow's included, is
        /// created with disposeHandler false, so only Dispose releases it.
        /// </summary>
        private readonly HttpClientHandler _httpHandler;
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Null until the first successful discovery; a failed discovery is not stored, so the next
        /// call tries again.
        /// </summary>
        private DiscoveryDocumentResponse _discovery;
        private bool _disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a token manager.
        /// </summary>
        /// <param name="connectionString">the connection's keywords (mechanism, refresh, cache, proxies, JWS)</param>
        /// <param name="parameters">identity provider and sign-in parameters</param>
        /// <param name="deviceAuthCallback">receives the device flow messages; may be null</param>
        /// <param name="timer">measures the time spent; it is started by the caller</param>
        /// <param name="timeout">milliseconds allowed, -1 for no limit</param>
        internal OidcTokenManager(UtlConnectionString connectionString, OidcParameters parameters,
            DeviceAuthCallback deviceAuthCallback, UtlStopwatchWrapper timer, int timeout)
        {
            // Checked before any HTTP object is created, so a missing address or client id fails
            // without anything to dispose.
            if (string.IsNullOrEmpty(parameters?.IdpUrl) || string.IsNullOrEmpty(parameters.ClientId))
            {
                throw UtlTrace.TraceException(new TdException("WpSessionMechOidcInvalidUrlOrClientId"));
            }

            _connectionString = connectionString;
            _parameters = parameters;
            _deviceAuthCallback = deviceAuthCallback;
            _timer = timer ?? new UtlStopwatchWrapper();
            // Zero and negative values both mean no limit; for example a timeout of 0 becomes -1,
            // which CreateCancellation treats as a token that never fires.
            _timeout = timeout <= 0 ? -1 : timeout;

            _httpHandler = new HttpClientHandler();
            // The proxy is set only when the factory returns one; otherwise the handler keeps its
            // default proxy behaviour.
            IWebProxy proxy = new ProxyFactory(connectionString).GetIWebProxy();
            if (proxy != null)
            {
                _httpHandler.Proxy = proxy;
                _httpHandler.UseProxy = true;
            }
            // Null leaves the handler's default TLS protocols in place; only a value from the
            // helper overrides them.
            System.Security.Authentication.SslProtocols? sslProtocols = SslHelpers.GetSslProtocolsForHttpClientHandler(connectionString.SslProtocol);
            if (sslProtocols.HasValue)
            {
                _httpHandler.SslProtocols = sslProtocols.Value;
            }
            // disposeHandler false keeps the handler alive for the browser flow's own clients;
            // Dispose releases client and handler separately.
            _httpClient = new HttpClient(_httpHandler, false);
        }

        /// <summary>
        /// Creates a token manager for the provider the gateway names. OidcClientId and OidcScope
        /// of the connection string win over the gateway's values; the user id is the login hint.
        /// </summary>
        internal OidcTokenManager(UtlConnectionString connectionString, PclGatewayConfig gatewayConfig,
            DeviceAuthCallback deviceAuthCallback, UtlStopwatchWrapper timer, int timeout)
            : this(connectionString, CreateParameters(connectionString, gatewayConfig), deviceAuthCallback, timer, timeout)
        {
        }

        /// <summary>
        /// The connection string wins over the gateway for client id and scope; the scope falls
        /// back to the gateway's and then to "openid". For example, an empty OidcScope and a
        /// gateway scope of null give "openid". An empty UserId becomes a null login hint, so no
        /// hint is sent.
        /// </summary>
        private static OidcParameters CreateParameters(UtlConnectionString cs, PclGatewayConfig gatewayConfig)
        {
            return new OidcParameters(
                gatewayConfig?.OidcIdpUrl,
                string.IsNullOrEmpty(cs.OidcClientId) ? gatewayConfig?.OidcClientId : cs.OidcClientId,
                string.IsNullOrEmpty(cs.OidcScope) ? (gatewayConfig?.OidcScope ?? "openid") : cs.OidcScope,
                cs.OAuthScopes,
                string.IsNullOrEmpty(cs.UserId) ? null : cs.UserId,
                cs.OidcPrompt,
                cs.OidcClaim);
        }

        #endregion

        #region Properties

        /// <summary>The scope of the OpenID Connect token.</summary>
        public string OidcScope
        {
            get { return _parameters.OidcScope; }
        }

        /// <summary>The OAuthScopes value: one token per comma-separated entry.</summary>
        public string OAuthScopes
        {
            get { return _parameters.OAuthScopes; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets a token set for each scope the level asks for: the OpenID Connect scope when
        /// OAuthConfigLevel.OpenidConnect is set (or when no level is given), and every OAuthScopes
        /// entry when OAuthConfigLevel.Scopes is set.
        /// </summary>
        public ScopedTokenSets GetScopedTokenSets(int? oauthLevel)
        {
            // Fails with ObjectDisposedException after Dispose, before any scope is parsed or
            // fetched.
            AssertNotDisposed();
            // A null level means OpenID Connect only. The cast keeps any bits; level 0 selects no
            // scope and yields an empty result without contacting the provider.
            OAuthConfigLevel level = oauthLevel.HasValue ? (OAuthConfigLevel)oauthLevel.Value : OAuthConfigLevel.OpenidConnect;

            List<string> scopes = new List<string>();
            // The OpenID Connect scope goes first, so with both bits set it is fetched before any
            // OAuthScopes entry.
            if ((level & OAuthConfigLevel.OpenidConnect) != 0)
            {
                scopes.Add(OidcScope);
            }
            if ((level & OAuthConfigLevel.Scopes) != 0)
            {
                foreach (string scope in KeyValuePairs.ParseOAuthScopes(OAuthScopes, true))
                {
                    // Skips duplicates with an ordinal match, so an OAuthScopes entry equal to the
                    // OpenID Connect scope is fetched once; with scope "openid" and entries that
                    // parse to "openid" and "api", the list is "openid", "api".
                    if (!scopes.Contains(scope))
                    {
                        scopes.Add(scope);
                    }
                }
            }

            ScopedTokenSets tokenSets = new ScopedTokenSets();
            foreach (string scope in scopes)
            {
                // Fetches one scope after another, not in parallel. Task.Run keeps the async work
                // off the caller's synchronization context while this thread blocks, and GetResult
                // rethrows the flow's own exception rather than an AggregateException.
                tokenSets.Add(scope, Task.Run(() => GetTokenSetAsync(scope)).GetAwaiter().GetResult());
            }
            return tokenSets;
        }

        public void Dispose()
        {
            // The flag makes a second Dispose do nothing and makes later GetScopedTokenSets calls
            // throw.
            if (!_disposed)
            {
                _disposed = true;
                _httpClient.Dispose();
                _httpHandler.Dispose();
            }
        }

        #endregion

        #region Token sets

        private string Mechanism
        {
            // A null mechanism becomes an empty string, which GetTokenSetAsync sends to the
            // browser flow.
            get { return (_connectionString.AuthenticationMechanism ?? string.Empty).ToUpperInvariant(); }
        }

        private async Task<OidcTokenSet> GetTokenSetAsync(string scope)
        {
            string cacheKey = string.Join("|", Mechanism, _parameters.IdpUrl, _parameters.ClientId, _parameters.LoginHint, scope);
            // With DisableTokenCache the cache is neither read nor written, so every call signs in
            // again.
            bool useCache = !_connectionString.DisableTokenCache;

            OidcTokenSet cached = null;
            if (useCache)
            {
                lock (s_tokenCacheLock)
                {
                    s_tokenCache.TryGetValue(cacheKey, out cached);
                }
            }

            if (cached != null)
            {
                // A cached set is reused unless it is used up or refresh is on and little lifetime
                // is left. With OidcRefreshPercent 20, a set with 15 percent left is due; with
                // OidcRefresh off it is reused until it reaches 0.
                uint remaining = cached.RemainingLifetimePercent;
                bool refreshDue = remaining == 0 ||
                    (_connectionString.OidcRefresh && remaining <= (uint)_connectionString.OidcRefreshPercent);

                if (!refreshDue)
                {
                    return cached;
                }

                // A refresh is tried only with OidcRefresh on and a refresh token kept; otherwise
                // the code goes straight to the validity check below.
                if (_connectionString.OidcRefresh && cached.Refresh != null)
                {
                    OidcTokenSet refreshed = await RefreshAsync(cached.Refresh, scope).ConfigureAwait(false);
                    if (refreshed != null)
                    {
                        // The claim is checked before the cached set changes, so a refresh naming
                        // another user throws and leaves the cache untouched.
                        CheckClaim(refreshed);
                        // The refreshed values go into the cached object, which is returned, so
                        // the cache entry needs no new write.
                        cached.UpdateByValue(refreshed);
                        return cached;
                    }
                }

                // Reached only when a refresh was due but not done or refused; tokens with
                // lifetime left are still served, while a used-up set falls through to a full
                // sign-in.
                if (remaining > 0)
                {
                    // The refresh failed but the tokens are still valid.
                    return cached;
                }
            }

            OidcTokenSet tokenSet;
            // CODE and BEARER pick their flows; every other mechanism, the empty one included,
            // opens the browser.
            switch (Mechanism)
            {
                case "CODE":
                    tokenSet = await GetByDeviceFlowAsync(scope).ConfigureAwait(false);
                    break;
                case "BEARER":
                    tokenSet = await GetByClientCredentialsAsync(scope).ConfigureAwait(false);
                    break;
                default:
                    tokenSet = await GetByBrowserAsync(scope).ConfigureAwait(false);
                    break;
            }

            // One token is enough: a set carrying only an identity token or only an access token
            // passes this check.
            if (tokenSet == null || (tokenSet.Access == null && tokenSet.Identity == null))
            {
                throw UtlTrace.TraceException(new TdException("WpSessionMechOidcFailedToGetJWT"));
            }

            // Checked before caching, so a set with a missing or mismatched claim is never stored
            // for other connections.
            CheckClaim(tokenSet);

            if (useCache)
            {
                lock (s_tokenCacheLock)
                {
                    s_tokenCache[cacheKey] = tokenSet;
                }
            }
            return tokenSet;
        }

        /// <summary>
        /// The scope sent to the provider: the scope itself, plus offline access when tokens are
        /// refreshed, so that a refresh token comes with them.
        /// </summary>
        private string RequestScope(string scope)
        {
            // BEARER is left out because client credentials are not asked for offline access. The
            // split is on single spaces with an exact match; for example "openid profile" becomes
            // "openid profile offline_access", while "openid offline_access" is returned
            // unchanged.
            if (_connectionString.OidcRefresh && Mechanism != "BEARER" &&
                Array.IndexOf(scope.Split(' '), OfflineAccessScope) < 0)
            {
                return scope + " " + OfflineAccessScope;
            }
            return scope;
        }

        /// <summary>
        /// With OidcClaim set, the identity token must carry that claim, and every token set of the
        /// manager must name the same value (the same user).
        /// </summary>
        private void CheckClaim(OidcTokenSet tokenSet)
        {
            // With no claim type configured, the check is skipped and no token needs an identity
            // token.
            string claimType = _parameters.ClaimType;
            if (string.IsNullOrEmpty(claimType))
            {
                return;
            }

            string value = null;
            if (tokenSet.Identity != null)
            {
                // The identity token is parsed only to read the claim; its signature is not
                // checked here.
                JsonWebToken jwt = new JsonWebToken(tokenSet.Identity);
                Claim claim;
                if (jwt.TryGetClaim(claimType, out claim))
                {
                    value = claim.Value;
                }
            }

            // A set with no identity token, or whose token lacks the claim or leaves it empty,
            // fails here.
            if (string.IsNullOrEmpty(value))
            {
                throw UtlTrace.TraceException(new TdException("WpSessionMechOidcMissingClaim", claimType));
            }
            // The first set that passes records its value; every later set of this manager must
            // carry the same value, compared ordinally.
            if (_parameters.ClaimValue == null)
            {
                _parameters.ClaimValue = value;
            }
            else if (!string.Equals(_parameters.ClaimValue, value, StringComparison.Ordinal))
            {
                throw UtlTrace.TraceException(new TdException("WpSessionMechOidcMismatchedClaim", claimType));
            }
        }

        private static OidcTokenSet CreateTokenSet(string access, string refresh, string identity, int expiresInSeconds)
        {
            DateTimeOffset issuedAt = DateTimeOffset.UtcNow;
            // The expiry is counted from receipt time, not from the provider's clock; an
            // expires_in of 0 or less gives a token with no known expiration.
            DateTimeOffset? expiration = expiresInSeconds > 0 ? issuedAt.AddSeconds(expiresInSeconds) : (DateTimeOffset?)null;
            return new OidcTokenSet(access, expiration, issuedAt, refresh, identity);
        }

        private static Exception IdpError(string error, string description)
        {
            // For example error "invalid_grant" and description "expired" give "invalid_grant:
            // expired"; with no description only the error is shown.
            string detail = string.IsNullOrEmpty(description) ? error : error + ": " + description;
            return UtlTrace.TraceException(new TdException("WpSessionMechOidcIdpError", detail));
        }

        #endregion

        #region Time limit

        /// <summary>
        /// A cancellation token ending with the time left; the time already being over raises the
        /// timeout error.
        /// </summary>
        private CancellationTokenSource CreateCancellation()
        {
            // The callback throws the command timeout when the timer has run out. A negative
            // result means no limit, so the token source gets no deadline.
            int remaining = _timer.GetTimeRemaining(_timeout,
                () => throw UtlTrace.TraceException(new TdException("TdCommandTimeout")));
            // For example 30000 ms allowed with 12000 ms used gives a token that cancels after
            // 18000 ms.
            return remaining < 0 ? new CancellationTokenSource() : new CancellationTokenSource(remaining);
        }

        private void AssertNotDisposed()
        {
            if (_disposed)
            {
                throw UtlTrace.TraceException(new ObjectDisposedException(nameof(OidcTokenManager)));
            }
        }

        #endregion

        #region Discovery and refresh

        private async Task<DiscoveryDocumentResponse> GetDiscoveryAsync(CancellationToken cancellationToken)
        {
            // The first successful document is kept for this manager only; managers do not share
            // it.
            if (_discovery == null)
            {
                DiscoveryDocumentResponse discovery = await _httpClient.GetDiscoveryDocumentAsync(
                    new DiscoveryDocumentRequest { Address = _parameters.IdpUrl }, cancellationToken).ConfigureAwait(false);
                if (discovery.IsError)
                {
                    // A discovery error stops the flow with the provider error; nothing is stored.
                    throw IdpError(discovery.Error, null);
                }
                _discovery = discovery;
            }
            return _discovery;
        }

        /// <summary>
        /// Exchanges a refresh token; null when the provider refuses it.
        /// </summary>
        private async Task<OidcTokenSet> RefreshAsync(string refreshToken, string scope)
        {
            // Network failures and cancellation still throw; only a token-endpoint error answer is
            // turned into null.
            using (CancellationTokenSource cts = CreateCancellation())
            {
                DiscoveryDocumentResponse discovery = await GetDiscoveryAsync(cts.Token).ConfigureAwait(false);
                TokenResponse response = await _httpClient.RequestRefreshTokenAsync(new RefreshTokenRequest
                {
                    Address = discovery.TokenEndpoint,
                    ClientId = _parameters.ClientId,
                    RefreshToken = refreshToken,
                    Scope = RequestScope(scope),
                }, cts.Token).ConfigureAwait(false);

                // A refused refresh is logged and returns null, so GetTokenSetAsync can still
                // serve the old tokens while they are valid.
                if (response.IsError)
                {
                    Logger.Instance?.LogInfo(LogComponent.Session, "Token refresh refused: {0}", response.Error);
                    return null;
                }
                // A provider that does not send a new refresh token leaves the old one in the set
                // for the next refresh.
                return CreateTokenSet(response.AccessToken, response.RefreshToken ?? refreshToken, response.IdentityToken, response.ExpiresIn);
            }
        }

        #endregion

        #region Device flow

        private async Task<OidcTokenSet> GetByDeviceFlowAsync(string scope)
        {
            using (CancellationTokenSource cts = CreateCancellation())
            {
                DiscoveryDocumentResponse discovery = await GetDiscoveryAsync(cts.Token).ConfigureAwait(false);
                DeviceAuthorizationResponse authorization = await _httpClient.RequestDeviceAuthorizationAsync(new DeviceAuthorizationRequest
                {
                    Address = discovery.DeviceAuthorizationEndpoint,
                    ClientId = _parameters.ClientId,
                    Scope = RequestScope(scope),
                }, cts.Token).ConfigureAwait(false);

                if (authorization.IsError)
                {
                    throw IdpError(authorization.Error, authorization.ErrorDescription);
                }

                // A missing expiry is reported to the user as 0 seconds.
                int expiresIn = authorization.ExpiresIn ?? 0;
                ReportDeviceCode(authorization.VerificationUri, authorization.VerificationUriComplete, authorization.UserCode, expiresIn);

                // Polling waits at least one second between tries, even when the provider asks for
                // 0.
                int interval = Math.Max(authorization.Interval, 1);
                // Without a reported expiry, polling stops after 300 seconds unless the
                // cancellation deadline ends it first.
                DateTimeOffset expiry = DateTimeOffset.UtcNow.AddSeconds(expiresIn > 0 ? expiresIn : 300);

                while (DateTimeOffset.UtcNow < expiry)
                {
                    // The wait comes before each poll, including the first; the cancellation
                    // deadline ends it with an OperationCanceledException.
                    await Task.Delay(TimeSpan.FromSeconds(interval), cts.Token).ConfigureAwait(false);

                    TokenResponse response = await _httpClient.RequestDeviceTokenAsync(new DeviceTokenRequest
                    {
                        Address = discovery.TokenEndpoint,
                        ClientId = _parameters.ClientId,
                        DeviceCode = authorization.DeviceCode,
                    }, cts.Token).ConfigureAwait(false);

                    if (!response.IsError)
                    {
                        return CreateTokenSet(response.AccessToken, response.RefreshToken, response.IdentityToken, response.ExpiresIn);
                    }
                    // authorization_pending means the user has not finished yet: poll again at the
                    // same interval.
                    if (response.Error == OidcConstants.TokenErrors.AuthorizationPending)
                    {
                        continue;
                    }
                    if (response.Error == OidcConstants.TokenErrors.SlowDown)
                    {
                        // Each slow_down answer lengthens the wait by five seconds; for example 5
                        // seconds becomes 10 and then 15.
                        interval += 5;
                        continue;
                    }
                    // Any other error, such as a denied request, ends the flow at once.
                    throw IdpError(response.Error, response.ErrorDescription);
                }

                // Reached when the code's lifetime passes without the user completing sign-in.
                throw IdpError(OidcConstants.TokenErrors.ExpiredToken, null);
            }
        }

        /// <summary>
        /// Tells the user where to enter the code: through the DeviceAuthenticationMessage event,
        /// the trace and, when CodeAppendFile is set, by appending to that file.
        /// </summary>
        private void ReportDeviceCode(string verificationUri, string verificationUriComplete, string userCode, int expiresIn)
        {
            // The message text carries only the verification address, the user code and the
            // expiry; the complete address with the code goes only to the event.
            StringBuilder message = new StringBuilder();
            message.AppendLine(StringTable.Instance.GetString("INFO_OidcDeviceFlowVerificationUri") + " " + verificationUri);
            message.AppendLine(StringTable.Instance.GetString("INFO_OidcDeviceFlowUserCode") + " " + userCode);
            message.AppendLine(StringTable.Instance.GetString("INFO_OidcDeviceFlowExpiresIn", expiresIn));
            string text = message.ToString();

            // Logged first, so the trace shows the code even when appending to the file or the
            // event handler throws.
            Logger.Instance?.LogInfo(LogComponent.Session, "{0}", text);

            if (!string.IsNullOrEmpty(_connectionString.CodeAppendFile))
            {
                // File.AppendAllText creates the file when it does not exist and adds the message
                // after any earlier content.
                File.AppendAllText(_connectionString.CodeAppendFile, text);
            }

            // Called with no handler present does nothing; the user then sees the code only in the
            // trace and the file.
            _deviceAuthCallback?.Invoke(new DeviceAuthenticationMessageEventArgs(text, verificationUri, verificationUriComplete, userCode, expiresIn));
        }

        #endregion

        #region Client credentials (BEARER)

        private async Task<OidcTokenSet> GetByClientCredentialsAsync(string scope)
        {
            using (CancellationTokenSource cts = CreateCancellation())
            {
                DiscoveryDocumentResponse discovery = await GetDiscoveryAsync(cts.Token).ConfigureAwait(false);
                // The assertion's audience is JwsAudience when set, otherwise the token endpoint
                // from discovery.
                string assertion = CreateClientAssertion(string.IsNullOrEmpty(_connectionString.JwsAudience) ? discovery.TokenEndpoint : _connectionString.JwsAudience);

                // The scope is sent as given, without offline access, and the client id and
                // assertion go in the form body instead of a basic-auth header.
                TokenResponse response = await _httpClient.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
                {
                    Address = discovery.TokenEndpoint,
                    ClientId = _parameters.ClientId,
                    Scope = scope,
                    ClientCredentialStyle = ClientCredentialStyle.PostBody,
                    ClientAssertion = new ClientAssertion
                    {
                        Type = OidcConstants.ClientAssertionTypes.JwtBearer,
                        Value = assertion,
                    },
                }, cts.Token).ConfigureAwait(false);

                if (response.IsError)
                {
                    throw IdpError(response.Error, response.ErrorDescription);
                }
                return CreateTokenSet(response.AccessToken, response.RefreshToken, response.IdentityToken, response.ExpiresIn);
            }
        }

        /// <summary>
        /// Signs the client's assertion (RFC 7523) with the private key of JwsPrivateKey: a PEM file
        /// (.pem) or a JSON web key (.jwk, .json). With JwsCert, the certificate must hold the
        /// matching public key and its thumbprint goes in the x5t header.
        /// </summary>
        private string CreateClientAssertion(string audience)
        {
            string keyFile = _connectionString.JwsPrivateKey;
            // The extension is compared lower-cased, so ".PEM" counts as PEM; a key file with no
            // extension, or no key file, hits the extension error below.
            string extension = Path.GetExtension(keyFile)?.ToLowerInvariant();
            SecurityKey key;
            AsymmetricAlgorithm keyAlgorithm = null;

            if (extension == ".pem")
            {
                string pem = File.ReadAllText(keyFile);
                // A PEM whose text names an EC private key, or any PEM used with an ES algorithm,
                // is imported as ECDsa; every other PEM is imported as RSA.
                if (pem.Contains("EC PRIVATE KEY") || _connectionString.JwsAlgorithm.StartsWith("ES", StringComparison.Ordinal))
                {
                    ECDsa ecdsa = ECDsa.Create();
                    ecdsa.ImportFromPem(pem);
                    keyAlgorithm = ecdsa;
                    key = new ECDsaSecurityKey(ecdsa);
                }
                else
                {
                    RSA rsa = RSA.Create();
                    rsa.ImportFromPem(pem);
                    keyAlgorithm = rsa;
                    key = new RsaSecurityKey(rsa);
                }
            }
            else if (extension == ".jwk" || extension == ".json")
            {
                // A JSON web key keeps keyAlgorithm null, so the public-key match against JwsCert
                // is skipped for it.
                key = new Microsoft.IdentityModel.Tokens.JsonWebKey(File.ReadAllText(keyFile));
            }
            else
            {
                throw UtlTrace.TraceException(new TdException("WpSessionMechOidcJwkPrivateKeyExt"));
            }

            if (!string.IsNullOrEmpty(_connectionString.JwsCert))
            {
                using (X509Certificate2 certificate = X509CertificateLoader.LoadCertificateFromFile(_connectionString.JwsCert))
                {
                    // Only PEM keys are compared with the certificate; a mismatch stops before
                    // anything is signed.
                    if (keyAlgorithm != null && !PublicKeysMatch(certificate, keyAlgorithm))
                    {
                        throw UtlTrace.TraceException(new TdException("WpSessionMechOidcMismatchedKeyFiles"));
                    }
                    // The token handler writes the x5t header from an X509SecurityKey (not as an additional header).
                    if (keyAlgorithm is RSA rsaKey)
                    {
                        // The signing key becomes a copy of the certificate holding the private
                        // key, so the handler can write the certificate's thumbprint into the
                        // header.
                        key = new X509SecurityKey(certificate.CopyWithPrivateKey(rsaKey));
                    }
                    else if (keyAlgorithm is ECDsa ecdsaKey)
                    {
                        key = new X509SecurityKey(certificate.CopyWithPrivateKey(ecdsaKey));
                    }
                    else
                    {
                        ((Microsoft.IdentityModel.Tokens.JsonWebKey)key).X5t = Base64UrlEncoder.Encode(certificate.GetCertHash());
                    }
                }
            }

            // The assertion is valid for five minutes from now; issuer and subject are both the
            // client id, and the id is a random GUID in 32 hex digits without dashes.
            DateTime now = DateTime.UtcNow;
            SecurityTokenDescriptor descriptor = new SecurityTokenDescriptor
            {
                Issuer = _parameters.ClientId,
                Audience = audience,
                IssuedAt = now,
                NotBefore = now,
                Expires = now.AddMinutes(5),
                Claims = new Dictionary<string, object>
                {
                    { JwtRegisteredClaimNames.Sub, _parameters.ClientId },
                    { JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString("N") },
                },
                SigningCredentials = new SigningCredentials(key, _connectionString.JwsAlgorithm),
            };
            // Signs with the algorithm named by JwsAlgorithm; the result is a compact JWS string.
            return new JsonWebTokenHandler().CreateToken(descriptor);
        }

        private static bool PublicKeysMatch(X509Certificate2 certificate, AsymmetricAlgorithm privateKey)
        {
            // RSA keys match when their moduli are equal; the exponent is not compared. A
            // certificate without an RSA key yields null and so no match.
            if (privateKey is RSA rsa)
            {
                using (RSA publicKey = certificate.GetRSAPublicKey())
                {
                    return publicKey != null &&
                        CryptographicOperations.FixedTimeEquals(publicKey.ExportParameters(false).Modulus, rsa.ExportParameters(false).Modulus);
                }
            }
            // EC keys match when their full SubjectPublicKeyInfo bytes are equal, which also
            // covers the curve; FixedTimeEquals returns false when the lengths differ.
            if (privateKey is ECDsa ecdsa)
            {
                using (ECDsa publicKey = certificate.GetECDsaPublicKey())
                {
                    return publicKey != null &&
                        CryptographicOperations.FixedTimeEquals(publicKey.ExportSubjectPublicKeyInfo(), ecdsa.ExportSubjectPublicKeyInfo());
                }
            }
            // Reached only for a key type that is neither RSA nor ECDsa.
            return false;
        }

        #endregion

        #region Browser flow

        private async Task<OidcTokenSet> GetByBrowserAsync(string scope)
        {
            // Disposing the browser stops the listener, so the redirect port is released when the
            // flow ends, whether it succeeds or fails.
            using (CancellationTokenSource cts = CreateCancellation())
            using (LoopbackBrowser browser = new LoopbackBrowser(ParseRedirectPort(_connectionString.OidcRedirectPort), _connectionString.BrowserTabTimeout))
            {
                // LoadProfile false skips the userinfo call, and the custom validator checks the
                // identity token against the provider's keys.
                OidcClientOptions options = new OidcClientOptions
                {
                    Authority = _parameters.IdpUrl,
                    ClientId = _parameters.ClientId,
                    Scope = RequestScope(scope),
                    RedirectUri = browser.RedirectUri,
                    Browser = browser,
                    LoadProfile = false,
                    IdentityTokenValidator = new SignedIdentityTokenValidator(),
                    HttpClientFactory = o => new HttpClient(_httpHandler, false),
                };

                // prompt and login_hint are added to the sign-in address only when set; for
                // example a UserId becomes login_hint.
                Parameters frontChannel = new Parameters();
                if (!string.IsNullOrEmpty(_parameters.PromptMode))
                {
                    frontChannel.Add(OidcConstants.AuthorizeRequest.Prompt, _parameters.PromptMode);
                }
                if (!string.IsNullOrEmpty(_parameters.LoginHint))
                {
                    frontChannel.Add(OidcConstants.AuthorizeRequest.LoginHint, _parameters.LoginHint);
                }

                // Discovery, the browser step and the code exchange all run under the same
                // cancellation deadline.
                LoginResult result = await new OidcClient(options).LoginAsync(
                    new LoginRequest { FrontChannelExtraParameters = frontChannel }, cts.Token).ConfigureAwait(false);

                if (result.IsError)
                {
                    throw IdpError(result.Error, result.ErrorDescription);
                }

                DateTimeOffset issuedAt = DateTimeOffset.UtcNow;
                // OidcClient's MaxValue expiration is taken as no known expiry and becomes null.
                DateTimeOffset? expiration = result.AccessTokenExpiration == DateTimeOffset.MaxValue ? (DateTimeOffset?)null : result.AccessTokenExpiration;
                return new OidcTokenSet(result.AccessToken, expiration, issuedAt, result.RefreshToken, result.IdentityToken);
            }
        }

        /// <summary>
        /// Blank means port 0, which lets the system pick a free port. Surrounding spaces are
        /// trimmed, so " 8080 " gives 8080; "abc" or "70000" throw an ArgumentException naming the
        /// OidcRedirectPort keyword.
        /// </summary>
        private static int ParseRedirectPort(string value)
        {
            int port;
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0;
            }
            if (!int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out port) || port < 0 || port > 65535)
            {
                throw UtlTrace.TraceException(new ArgumentException(
                    StringTable.Instance.GetString("InvalidConnectionStringAttribute", KeyValuePairs.OidcRedirectPort, value), KeyValuePairs.OidcRedirectPort));
            }
            return port;
        }

        private static void OpenSystemBrowser(string url)
        {
            // UseShellExecute lets the operating system open the address with its default handler;
            // the process is not waited for, and its handle is disposed at once.
            ProcessStartInfo startInfo = new ProcessStartInfo(url) { UseShellExecute = true };
            using (Process.Start(startInfo))
            {
            }
        }

        /// <summary>
        /// Validates the identity token's signature, issuer, audience and lifetime against the
        /// provider's published keys.
        /// </summary>
        private sealed class SignedIdentityTokenValidator : IIdentityTokenValidator
        {
            public async Task<IdentityTokenValidationResult> ValidateAsync(string identityToken, OidcClientOptions options, CancellationToken cancellationToken = default)
            {
                // The keys come from the raw key set the provider's discovery published.
                Microsoft.IdentityModel.Tokens.JsonWebKeySet keySet =
                    new Microsoft.IdentityModel.Tokens.JsonWebKeySet(options.ProviderInformation.KeySet.RawData);

                // Issuer, audience and signing key are checked; the audience must be the client
                // id, and the allowed clock skew is OidcClient's.
                TokenValidationParameters validation = new TokenValidationParameters
                {
                    ValidIssuer = options.ProviderInformation.IssuerName,
                    ValidAudience = options.ClientId,
                    IssuerSigningKeys = keySet.GetSigningKeys(),
                    ClockSkew = options.ClockSkew,
                };

                TokenValidationResult result = await new JsonWebTokenHandler().ValidateTokenAsync(identityToken, validation).ConfigureAwait(false);
                if (!result.IsValid)
                {
                    // A failed validation is returned as an error result, which OidcClient turns
                    // into a login error rather than an exception here.
                    return new IdentityTokenValidationResult { Error = result.Exception?.Message ?? "invalid identity token" };
                }

                // The signature algorithm is read from the validated token's header.
                return new IdentityTokenValidationResult
                {
                    User = new ClaimsPrincipal(result.ClaimsIdentity),
                    SignatureAlgorithm = ((JsonWebToken)result.SecurityToken).Alg,
                };
            }
        }

        /// <summary>
        /// The browser of the authorization code flow: opens the sign-in address and waits for the
        /// provider's redirect on a loopback port, then answers the browser tab.
        /// </summary>
        private sealed class LoopbackBrowser : IBrowser, IDisposable
        {
            private readonly TcpListener _listener;
            private readonly int _tabTimeout;

            internal LoopbackBrowser(int port, int tabTimeoutSeconds)
            {
                _tabTimeout = tabTimeoutSeconds;
                // Listens on the IPv4 loopback address only; with port 0 the system chooses a free
                // port.
                _listener = new TcpListener(IPAddress.Loopback, port);
                _listener.Start();
                RedirectUri = string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/",
                    ((IPEndPoint)_listener.LocalEndpoint).Port);
            }

            internal string RedirectUri { get; }

            public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
            {
                // Opens the sign-in address before accepting, while the listener already queues
                // incoming connections.
                BrowserLauncher(options.StartUrl);

                while (true)
                {
                    // One connection is handled at a time; the cancellation deadline ends the wait
                    // with an exception.
                    using (TcpClient client = await _listener.AcceptTcpClientAsync(cancellationToken).ConfigureAwait(false))
                    using (NetworkStream stream = client.GetStream())
                    {
                        string target = await ReadRequestTargetAsync(stream, cancellationToken).ConfigureAwait(false);
                        // Any request whose target has a query counts as the redirect, whatever
                        // its path.
                        if (target == null || target.IndexOf('?') < 0)
                        {
                            // Not the redirect (e.g. a favicon request): answer and keep waiting.
                            await WriteResponseAsync(stream, "404 Not Found", string.Empty, cancellationToken).ConfigureAwait(false);
                            continue;
                        }

                        // The tab gets its page before the result goes back, so the user sees the
                        // message even while the code exchange runs.
                        await WriteResponseAsync(stream, "200 OK", ResponsePage(), cancellationToken).ConfigureAwait(false);
                        return new BrowserResult
                        {
                            ResultType = BrowserResultType.Success,
                            Response = RedirectUri.TrimEnd('/') + target,
                        };
                    }
                }
            }

            private string ResponsePage()
            {
                string text = WebUtility.HtmlEncode(StringTable.Instance.GetString("WpSessionMechOidcReturnToApp"));
                // A tab timeout in seconds becomes milliseconds for the close script, for example
                // 5 gives 5000; a negative timeout leaves the tab open. The doubled braces are
                // Format escapes.
                string script = _tabTimeout >= 0
                    ? string.Format(CultureInfo.InvariantCulture, "<script>setTimeout(function(){{window.close();}},{0});</script>", _tabTimeout * 1000)
                    : string.Empty;
                // The message is HTML-encoded, so string-table text cannot change the page's
                // markup.
                return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body><p>" + text + "</p>" + script + "</body></html>";
            }

            private static async Task<string> ReadRequestTargetAsync(NetworkStream stream, CancellationToken cancellationToken)
            {
                byte[] buffer = new byte[8192];
                int count = 0;
                // Reads until the headers end or the peer closes, and never more than 8192 bytes;
                // a body after the headers is not read.
                while (count < buffer.Length)
                {
                    int read = await stream.ReadAsync(buffer, count, buffer.Length - count, cancellationToken).ConfigureAwait(false);
                    if (read == 0)
                    {
                        break;
                    }
                    count += read;
                    if (Encoding.ASCII.GetString(buffer, 0, count).Contains("\r\n\r\n"))
                    {
                        break;
                    }
                }

                // Request line: METHOD SP target SP version
                string[] requestLine = Encoding.ASCII.GetString(buffer, 0, count).Split(new[] { "\r\n" }, 2, StringSplitOptions.None)[0].Split(' ');
                // An empty or malformed request line gives null, which InvokeAsync answers with a
                // 404.
                return requestLine.Length >= 2 ? requestLine[1] : null;
            }

            private static async Task WriteResponseAsync(NetworkStream stream, string status, string body, CancellationToken cancellationToken)
            {
                // Content-Length counts the UTF-8 bytes of the body, not its characters, so
                // non-ASCII text is measured correctly.
                byte[] content = Encoding.UTF8.GetBytes(body);
                byte[] header = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture,
                    "HTTP/1.1 {0}\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", status, content.Length));
                await stream.WriteAsync(header, 0, header.Length, cancellationToken).ConfigureAwait(false);
                await stream.WriteAsync(content, 0, content.Length, cancellationToken).ConfigureAwait(false);
                await stream.FlushAsync(cancellationToken).ConfigureAwait(false);
            }

            public void Dispose()
            {
                // Stopping the listener frees the port; connections not yet accepted are dropped.
                _listener.Stop();
            }
        }

        #endregion
    }
}
