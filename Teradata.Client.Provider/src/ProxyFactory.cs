/*
 * Builds the proxy settings for one connection string and serves them in two forms: an IWebProxy
 * for HTTP client code and a TunnelingProxy that opens a CONNECT tunnel over a raw socket. The
 * constructor fixes a proxy URI and credential per scheme, taking connection-string values first,
 * then the all-proxy value, then environment variables, and it also builds the bypass list; all of
 * these are read-only afterwards. Lookups fall back to the process-wide system proxy when no URI
 * is set for the destination's scheme. The proxy's resolved host entry is cached per scheme on the
 * first tunnel request and reused by later calls on the same instance.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Teradata.Client.Provider
{
    internal class ProxyFactory
    {
        public ProxyFactory(UtlConnectionString conStr)
        {
            // The all-proxy user and password are built first because they serve both as the
            // credential for AllProxy and as the fallback credential for proxies found through the
            // system settings.
            _systemProxyCred = TryCreateCredential(conStr.AllProxyUser, conStr.AllProxyPassword);

            string proxyEnv = null;

            // For http, an explicit HttpProxy with its own user and password wins; otherwise
            // AllProxy with the all-proxy credential; otherwise the http_proxy environment
            // variable, then all_proxy.
            if (!string.IsNullOrEmpty(conStr.HttpProxy))
            {
                _httpProxyUri = CreateUriFromProxyString(conStr.HttpProxy);
                _httpProxyCred = TryCreateCredential(conStr.HttpProxyUser, conStr.HttpProxyPassword);
            }
            else if (!string.IsNullOrEmpty(conStr.AllProxy))
            {
                _httpProxyUri = CreateUriFromProxyString(conStr.AllProxy);
                _httpProxyCred = _systemProxyCred;
            }
            else
            {
                proxyEnv = GetCaseSensitiveEnvironmentVariable("http_proxy") ?? GetCaseSensitiveEnvironmentVariable("all_proxy");

                if (!string.IsNullOrEmpty(proxyEnv))
                {
                    _httpProxyUri = CreateUriFromProxyString(proxyEnv);

                    _httpProxyCred = TryCreateCredentialFromUserInfo(_httpProxyUri?.UserInfo) ??
                        TryCreateCredential(conStr.HttpProxyUser, conStr.HttpProxyPassword);
                }
            }

            // Same precedence as for http, using the https-specific settings and the https_proxy
            // environment variable.
            if (!string.IsNullOrEmpty(conStr.HttpsProxy))
            {
                _httpsProxyUri = CreateUriFromProxyString(conStr.HttpsProxy);
                _httpsProxyCred = TryCreateCredential(conStr.HttpsProxyUser, conStr.HttpsProxyPassword);
            }
            else if (!string.IsNullOrEmpty(conStr.AllProxy))
            {
                _httpsProxyUri = CreateUriFromProxyString(conStr.AllProxy);
                _httpsProxyCred = _systemProxyCred;
            }
            else
            {
                proxyEnv = GetCaseSensitiveEnvironmentVariable("https_proxy") ?? GetCaseSensitiveEnvironmentVariable("all_proxy");

                if (!string.IsNullOrEmpty(proxyEnv))
                {
                    _httpsProxyUri = CreateUriFromProxyString(proxyEnv);

                    _httpsProxyCred = TryCreateCredentialFromUserInfo(_httpsProxyUri?.UserInfo) ??
                        TryCreateCredential(conStr.HttpsProxyUser, conStr.HttpsProxyPassword);
                }
            }

            // A non-empty ProxyBypassHosts replaces the no_proxy variable entirely rather than
            // adding to it.
            var noProxy = !string.IsNullOrEmpty(conStr.ProxyBypassHosts) ? conStr.ProxyBypassHosts :
                GetCaseSensitiveEnvironmentVariable("no_proxy");

            if (!string.IsNullOrEmpty(noProxy))
            {
                // For example "localhost, .corp.local, ,db1" becomes localhost, .corp.local, an
                // empty entry and db1: the split drops only truly empty pieces, so a blank piece
                // trims to an empty string, which IsBypassed skips. With no list at all,
                // _bypassList stays null and nothing is bypassed.
                _bypassList = noProxy.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                for (var i = 0; i < _bypassList.Length; i++)
                {
                    _bypassList[i] = _bypassList[i].Trim();
                }
            }
        }

        public IWebProxy GetIWebProxy()
        {
            // The system proxy is static and taken from WebRequest.DefaultWebProxy, so whenever
            // the platform supplies one a proxy object is returned even if nothing was configured
            // here; null means no proxy at all.
            if (_httpProxyUri != null || _httpsProxyUri != null || _systemProxy != null)
            {
                var iWebProxy = new NonRegexProxy(_httpProxyUri, _httpProxyCred, _httpsProxyUri, _httpsProxyCred,
                    _systemProxy, _systemProxyCred, _bypassList);

                return iWebProxy;
            }

            return null;
        }

        public TunnelingProxy GetTunnelingProxy(Uri destination)
        {
            // Returns null when the destination is bypassed, when its scheme is neither http nor
            // https, or when no proxy applies to it; otherwise it resolves the proxy host and
            // wraps it, with its credential, for the socket layer.
            if (IsBypassed(_bypassList, destination) || !GetProxyInternal(destination, out var proxyServer, out var credential) ||
                proxyServer == null)
            {
                return null;
            }

            var hostEntry = GetHostEntry(destination.Scheme, proxyServer);

            return new TunnelingProxy(proxyServer, credential, hostEntry);
        }

        public async Task<TunnelingProxy> GetTunnelingProxyAsync(Uri destination)
        {
            // Same decisions as GetTunnelingProxy, but the proxy host is resolved without blocking
            // the calling thread.
            if (!IsBypassed(_bypassList, destination) && GetProxyInternal(destination, out var proxyServer, out var credential) &&
                proxyServer != null)
            {
                var hostEntry = await GetHostEntryAsync(destination.Scheme, proxyServer).ConfigureAwait(false);
                return new TunnelingProxy(proxyServer, credential, hostEntry);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Entries are matched against destination.Host only, ignoring case; port and scheme play
        /// no part. A null list bypasses nothing.
        /// </summary>
        public static bool IsBypassed(string[] bypassList, Uri destination)
        {
            if (bypassList != null)
            {
                foreach (var entry in bypassList)
                {
                    if (string.IsNullOrEmpty(entry))
                    {
                        continue;
                    }

                    // Only the first character is checked, so any entry beginning with an asterisk
                    // matches every host.
                    if (entry[0] == '*')
                    {
                        // Match All
                        return true;
                    }
                    else if (entry[0] == '.')
                    {
                        // A leading-dot entry matches the bare domain or any subdomain:
                        // ".corp.local" matches "corp.local" (entry length 11 minus the dot equals
                        // host length 10 and the rest compares equal) and "db.corp.local" through
                        // the suffix test, but not "xcorp.local".
                        if (((entry.Length - 1) == destination.Host.Length &&
                                string.Compare(entry, 1, destination.Host, 0, destination.Host.Length, StringComparison.OrdinalIgnoreCase) == 0) ||
                            destination.Host.EndsWith(entry, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                    else if (entry.Equals(destination.Host, StringComparison.OrdinalIgnoreCase))
                    {
                        // An entry without a leading dot must equal the whole host, so
                        // "corp.local" does not match "db.corp.local".
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true for any http or https destination even when no proxy was found, leaving
        /// proxyServer null, so callers check both; it returns false only for other schemes.
        /// </summary>
        private bool GetProxyInternal(Uri destination, out Uri proxyServer, out NetworkCredential credential)
        {
            if (destination.Scheme == Uri.UriSchemeHttp)
            {
                if (_httpProxyUri != null)
                {
                    proxyServer = _httpProxyUri;
                    credential = _httpProxyCred;
                }
                else
                {
                    GetSystemProxyInfo(destination, out proxyServer, out credential);
                }

                return true;
            }
            else if (destination.Scheme == Uri.UriSchemeHttps)
            {
                if (_httpsProxyUri != null)
                {
                    proxyServer = _httpsProxyUri;
                    credential = _httpsProxyCred;
                }
                else
                {
                    GetSystemProxyInfo(destination, out proxyServer, out credential);
                }

                return true;
            }

            proxyServer = null;
            credential = null;
            return false;
        }

        /// <summary>
        /// A system proxy that returns nothing or the destination itself means the destination is
        /// reached directly, so both outputs are cleared.
        /// </summary>
        private void GetSystemProxyInfo(Uri destination, out Uri proxyServer, out NetworkCredential credential)
        {
            proxyServer = _systemProxy?.GetProxy(destination);
            if (proxyServer == null || proxyServer == destination)
            {
                proxyServer = null;
                credential = null;
                return;
            }

            // The system proxy's own credentials for this server are preferred; the all-proxy
            // credential from the connection string is the fallback and may itself be null.
            credential = _systemProxy.Credentials?.GetCredential(proxyServer, null) ?? _systemProxyCred;
        }

        /// <summary>
        /// The first resolved entry for each scheme is kept for the life of this factory and
        /// returned on later calls, whatever proxyServer they pass. Resolution happens inside the
        /// lock, so concurrent first callers wait for one DNS lookup instead of each doing their
        /// own.
        /// </summary>
        private IPHostEntry GetHostEntry(string destinationScheme, Uri proxyServer)
        {
            if (destinationScheme == Uri.UriSchemeHttp)
            {
                lock (_httpProxyLockObject)
                {
                    if (_httpProxyHostEntry == null)
                    {
                        _httpProxyHostEntry = GetHostEntryHelper(proxyServer);
                    }
                }

                return _httpProxyHostEntry;
            }
            else if (destinationScheme == Uri.UriSchemeHttps)
            {
                lock (_httpsProxyLockObject)
                {
                    if (_httpsProxyHostEntry == null)
                    {
                        _httpsProxyHostEntry = GetHostEntryHelper(proxyServer);
                    }
                }

                return _httpsProxyHostEntry;
            }

            // Not reached from the tunneling methods, which only get here for http or https after
            // GetProxyInternal.
            return null;
        }

        /// <summary>
        /// An await cannot sit inside a lock statement, so concurrent first callers may each query
        /// DNS; each then returns whichever entry was stored first.
        /// </summary>
        private async Task<IPHostEntry> GetHostEntryAsync(string destinationScheme, Uri proxyServer)
        {
            if (destinationScheme == Uri.UriSchemeHttp)
            {
                if (_httpProxyHostEntry == null)
                {
                    // Resolve out of the lock; keep the first value if we've lost the race.
                    var entry = await GetHostEntryHelperAsync(proxyServer).ConfigureAwait(false);

                    lock (_httpProxyLockObject)
                    {
                        if (_httpProxyHostEntry == null)
                        {
                            _httpProxyHostEntry = entry;
                        }
                    }
                }

                return _httpProxyHostEntry;
            }
            else if (destinationScheme == Uri.UriSchemeHttps)
            {
                if (_httpsProxyHostEntry == null)
                {
                    // Resolve out of the lock; keep the first value if we've lost the race.
                    var entry = await GetHostEntryHelperAsync(proxyServer).ConfigureAwait(false);

                    lock (_httpsProxyLockObject)
                    {
                        if (_httpsProxyHostEntry == null)
                        {
                            _httpsProxyHostEntry = entry;
                        }
                    }
                }

                return _httpsProxyHostEntry;
            }

            return null;
        }

        /// <summary>
        /// An IP literal is turned into a one-address entry directly, skipping DNS; any other host
        /// name goes through a blocking Dns.GetHostEntry, which throws if the name cannot be
        /// resolved.
        /// </summary>
        private static IPHostEntry GetHostEntryHelper(Uri proxyServer)
        {
            IPAddress address;
            if (!IPAddress.TryParse(proxyServer.IdnHost, out address) || address == null)
            {
                return Dns.GetHostEntry(proxyServer.IdnHost);
            }

            var hostEntry = new IPHostEntry()
            {
                AddressList = new IPAddress[] { address },
                HostName = proxyServer.IdnHost,
                Aliases = Array.Empty<string>()
            };

            return hostEntry;
        }

        /// <summary>
        /// Async counterpart of GetHostEntryHelper with the same IP-literal shortcut.
        /// </summary>
        private static async Task<IPHostEntry> GetHostEntryHelperAsync(Uri proxyServer)
        {
            if (IPAddress.TryParse(proxyServer.IdnHost, out var address) && address != null)
            {
                var hostEntry = new IPHostEntry()
                {
                    AddressList = new IPAddress[] { address },
                    HostName = proxyServer.IdnHost,
                    Aliases = Array.Empty<string>()
                };

                return hostEntry;
            }
            else
            {
                return await Dns.GetHostEntryAsync(proxyServer.IdnHost).ConfigureAwait(false);
            }
        }

        private static Uri CreateUriFromProxyString(string proxy)
        {
            if (string.IsNullOrEmpty(proxy))
            {
                return null;
            }

            return new Uri(proxy.IndexOf("://", StringComparison.Ordinal) < 0 ?
                Uri.UriSchemeHttp + "://" + proxy : proxy);
        }

        /// <summary>
        /// Outside Windows, where variable names are case-sensitive, the lowercase name
        /// (http_proxy) is tried first and the uppercase one (HTTP_PROXY) second; on Windows names
        /// ignore case, so only the uppercase lookup runs.
        /// </summary>
        private static string GetCaseSensitiveEnvironmentVariable(string variable)
        {
            var value = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? null : Environment.GetEnvironmentVariable(variable.ToLowerInvariant());
            return value ?? Environment.GetEnvironmentVariable(variable.ToUpperInvariant());
        }

        /// <summary>
        /// Builds a credential from the user-info part of a proxy URL; an empty or missing user
        /// info gives null.
        /// </summary>
        private static NetworkCredential TryCreateCredentialFromUserInfo(string userInfo)
        {
            if (string.IsNullOrEmpty(userInfo))
                return null;

            if (userInfo == ":")
                return CredentialCache.DefaultNetworkCredentials;

            // Unescaping happens before the split at the first colon, so "user:p%40ss" gives user
            // "user" and password "p@ss", and a password may itself contain colons; with no colon
            // the password is empty.
            userInfo = Uri.UnescapeDataString(userInfo);

            var index = userInfo.IndexOf(':');
            if (index != -1)
            {
                return new NetworkCredential(userInfo.Substring(0, index), userInfo.Substring(index + 1));
            }
            else
            {
                return new NetworkCredential(userInfo, string.Empty);
            }
        }

        /// <summary>
        /// Both user and password must be non-empty; a user with an empty password yields no
        /// credential, unlike the user-info path above.
        /// </summary>
        private static NetworkCredential TryCreateCredential(string user, string password)
        {
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                return null;
            }

            return new NetworkCredential(user, password);
        }

        private readonly Uri _httpProxyUri;
        private readonly Uri _httpsProxyUri;

        private readonly NetworkCredential _httpProxyCred;
        private readonly NetworkCredential _httpsProxyCred;
        private readonly NetworkCredential _systemProxyCred;

        private readonly string[] _bypassList;

        /// <summary>
        /// Shared by every factory and read once, when the class is first used; later assignments
        /// to WebRequest.DefaultWebProxy are not seen here.
        /// </summary>
        private static readonly IWebProxy _systemProxy = WebRequest.DefaultWebProxy;

        /// <summary>
        /// Filled lazily by GetHostEntry or GetHostEntryAsync, one per scheme, each guarded by its
        /// matching lock object below.
        /// </summary>
        private IPHostEntry _httpProxyHostEntry;
        private IPHostEntry _httpsProxyHostEntry;
        private readonly object _httpProxyLockObject = new object();
        private readonly object _httpsProxyLockObject = new object();
    }
}
