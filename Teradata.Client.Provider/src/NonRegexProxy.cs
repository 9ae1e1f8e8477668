/*
 * Routes each request URI to a proxy. A bypassed host gets its own URI back, a plain http
 * destination goes to the configured http proxy, and every other scheme goes to the https proxy.
 * When no URI was configured for that scheme, the shared system proxy is used instead. The
 * ProxyCredentials it exposes is built from the same URIs, so the proxy picked here and the
 * credential chosen there are matched by URI equality.
 */
using System;
using System.Net;

namespace Teradata.Client.Provider
{
    internal class NonRegexProxy : IWebProxy
    {
        public NonRegexProxy(Uri httpProxyUri, NetworkCredential httpProxyCred, Uri httpsProxyUri, NetworkCredential httpsProxyCred,
            IWebProxy systemProxy, NetworkCredential systemProxyCred, string[] bypassList)
        {
            _httpProxyUri = httpProxyUri;
            _httpsProxyUri = httpsProxyUri;

            _systemProxy = systemProxy;
            _bypassList = bypassList;

            Credentials = new ProxyCredentials(httpProxyUri, httpProxyCred, httpsProxyUri, httpsProxyCred, systemProxyCred, bypassList);
        }

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination)
        {
            if (IsBypassed(destination))
            {
                return destination;
            }
            else if (destination.Scheme.Equals(Uri.UriSchemeHttp))
            {
                return _httpProxyUri != null ? _httpProxyUri : GetSystemProxy(destination);
            }
            else
            {
                return _httpsProxyUri != null ? _httpsProxyUri : GetSystemProxy(destination);
            }
        }

        private Uri GetSystemProxy(Uri destination)
        {
            // Create the proxy based on the default system settings.
            var proxyUri = _systemProxy?.GetProxy(destination);

            // Prevent cycles, just return null
            return proxyUri != destination ? proxyUri : null;
        }

        public bool IsBypassed(Uri host)
        {
            return ProxyFactory.IsBypassed(_bypassList, host);
        }

        private readonly Uri _httpProxyUri;
        private readonly Uri _httpsProxyUri;

        private readonly string[] _bypassList;

        private readonly IWebProxy _systemProxy;
    }
}
