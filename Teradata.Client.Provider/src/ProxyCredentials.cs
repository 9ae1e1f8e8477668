/*
 * Picks the credential for a proxy server URI by exact URI equality: the http proxy's credential
 * first, then the https proxy's, and otherwise the system-proxy credential for any URI not on the
 * bypass list.
 */
using System;
using System.Net;

namespace Teradata.Client.Provider
{
    internal class ProxyCredentials : ICredentials
    {
        public ProxyCredentials(Uri httpProxyUri, NetworkCredential httpProxyCred, Uri httpsProxyUri, NetworkCredential httpsProxyCred,
            NetworkCredential systemProxyCred, string[] bypassList)
        {
            _httpProxyUri = httpProxyUri;
            _httpProxyCred = httpProxyCred;

            _httpsProxyUri = httpsProxyUri;
            _httpsProxyCred = httpsProxyCred;

            _systemProxyCred = systemProxyCred;

            _bypassList = bypassList;
        }

        /// <summary>
        /// authType is ignored. When both proxy URIs are equal, as when one all-proxy setting fills
        /// both, the http credential wins; a null URI or a bypassed one yields null.
        /// </summary>
        public NetworkCredential GetCredential(Uri uri, string authType)
        {
            if (uri == null)
            {
                return null;
            }

            if (uri.Equals(_httpProxyUri))
            {
                return _httpProxyCred;
            }
            else if (uri.Equals(_httpsProxyUri))
            {
                return _httpsProxyCred;
            }
            else if (!ProxyFactory.IsBypassed(_bypassList, uri))
            {
                return _systemProxyCred;
            }

            return null;
        }



        private readonly Uri _httpProxyUri;
        private readonly Uri _httpsProxyUri;

        private readonly NetworkCredential _httpProxyCred;
        private readonly NetworkCredential _httpsProxyCred;
        private readonly NetworkCredential _systemProxyCred;

        private readonly string[] _bypassList;
    }
}
