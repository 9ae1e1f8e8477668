using System.Security.Authentication;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Maps a configured protocol name to the SslProtocols flags for either a stream or an HTTP
    /// handler.
    /// </summary>
    internal static class SslHelpers
    {
        // TLS 1.3, which is not named in SslProtocols on this framework version
        private const SslProtocols Tls13 = (SslProtocols)12288;

        /// <summary>
        /// Gets the correct <see cref="SslProtocols"/> from the provided string representation
        /// of SSL and/or TLS protocol(s) as they are defined in SslStream
        /// </summary>
        /// <param name="sslProtocol">
        /// String representation of SSL and/or TLS protocol(s)
        /// </param>
        /// <returns></returns>
        public static SslProtocols GetSslProtocolsForSslStream(string sslProtocol)
        {
            SslProtocols sslProtocols;
            if (string.IsNullOrEmpty(sslProtocol))
            {
                // A null or empty setting allows TLS 1.2 and TLS 1.3 together.
                sslProtocols = SslProtocols.Tls12 | Tls13;
            }
            else
            {
                // An unknown name leaves sslProtocols at its default value (no flags) because the
                // TryGetValue result is discarded.
                _ = UtlConstants.SslProtocolValues.TryGetValue(sslProtocol, out sslProtocols);
                // Only an exact Tls12 match is widened to also allow TLS 1.3; any other set,
                // including one that already combines Tls12 with other flags, is returned
                // unchanged.
                if (sslProtocols == SslProtocols.Tls12)
                {
                    sslProtocols |= Tls13;
                }
            }
            return sslProtocols;
        }
        /// <summary>
        /// Gets the correct <see cref="SslProtocols?"/> from the provided string representation
        /// of SSL and/or TLS protocol(s) as they are defined in HttpClientHandler
        /// </summary>
        /// <param name="sslProtocol">
        /// String representation of SSL and/or TLS protocol(s)
        /// </param>
        /// <returns></returns>
        public static SslProtocols? GetSslProtocolsForHttpClientHandler(string sslProtocol)
        {
            // Null leaves the handler on its own protocol default, while a non-empty string gets
            // the same mapping as the stream path, including the TLS 1.3 widening.
            return string.IsNullOrEmpty(sslProtocol)
                   //use the default which means put nothing here
                   ? null
                   : new SslProtocols?(GetSslProtocolsForSslStream(sslProtocol));
        }
    }
}
