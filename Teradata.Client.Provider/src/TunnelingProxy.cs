using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>The proxy class for creation and maintenance of tunnel.</summary>
    internal class TunnelingProxy
    {
        /// <summary>Creates a tunneling proxy from the string passed in.</summary>
        /// <param name="address">the address of the proxy</param>
        /// <param name="credential">the credentials used to authenticate with the proxy</param>
        /// <param name="proxyHostEntry">the ip address list for the proxy server</param>
        public TunnelingProxy(Uri address, NetworkCredential credential, IPHostEntry proxyHostEntry)
        {
            // This requires at least one address. NextIPAddress indexes the list without a length
            // check.
            if (!(proxyHostEntry?.AddressList?.Length > 0))
            {
                throw new ArgumentException(null, nameof(proxyHostEntry));
            }

            _address = address;
            _ipAddressList = proxyHostEntry.AddressList;

            if (credential != null)
            {
                var authString = $"{(string.IsNullOrEmpty(credential.Domain) ? "" : $"{credential.Domain}\\")}{credential.UserName}:{credential.Password}";
                var base64Auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(authString));

                _authHeader = $"Proxy-Authorization: basic {base64Auth}\r\n";
            }
        }

        /// <summary>
        /// This is an ordinal comparison against the lowercase "https". Uri normalizes the scheme
        /// to lowercase.
        /// </summary>
        public bool IsUsingHttpsProtocol { get { return _address.Scheme.Equals(Uri.UriSchemeHttps); } }

        /// <summary>Gets the next IP address associated with the proxy server being used.</summary>
        /// <returns></returns>
        public IPAddress NextIPAddress
        {
            get
            {
                lock (_entryIndexLock)
                {
                    // The index wraps around, so successive callers rotate through the proxy
                    // addresses round-robin.
                    if (_entryIndex >= _ipAddressList.Length)
                    {
                        _entryIndex = 0;
                    }

                    return _ipAddressList[_entryIndex++];
                }
            }
        }

        public int Port { get { return _address.Port; } }

        /// <summary>Creates a socket tunnel through the proxy server and to the destination.</summary>
        /// <param name="timer">the timer object to use</param>
        /// <param name="timeout">the timeout in milliseconds</param>
        /// <param name="proxySocket">the socket used to connect to the proxy</param>
        /// <param name="destinationHostName">the destination host name"</param>
        /// <param name="destinationPort">the port at the destination"</param>
        public void CreateTunnel(UtlStopwatchWrapper timer, int timeout, Socket proxySocket, string destinationHostName, int destinationPort)
        {
            var connectMessage = GetConnectMessage(destinationHostName, destinationPort);
            // The return value of Send is discarded, so a partial send goes unnoticed.
            _ = proxySocket.Send(connectMessage);

            string responseString = string.Empty;
            // The response header read is capped at 16 KB. A longer response stops the loop and
            // goes to validation as it stands.
            var returnstream = new Buffer((UInt32)0x4000);
            var bytesreceived = 0;
            while (bytesreceived < returnstream.Length)
            {
                // The remaining time is recomputed on every pass. When time runs out, the callback
                // throws a connection timeout.
                proxySocket.ReceiveTimeout = timer.GetTimeRemaining(timeout,
                        () => throw UtlTrace.TraceException(new TdException("TdConnectionTimeout")));

                try
                {
                    var bytesRcvd = proxySocket.Receive((byte[])returnstream, bytesreceived, returnstream.Length - bytesreceived, SocketFlags.None);

                    if (bytesRcvd == 0)
                    {
                        break;
                    }

                    bytesreceived += bytesRcvd;

                    // The whole buffer is re-decoded on each read so that the blank line ending
                    // the headers can be found across chunk boundaries.
                    responseString = Encoding.UTF8.GetString((byte[])returnstream, 0, bytesreceived);
                    if (responseString.EndsWith("\r\n\r\n"))
                    {
                        break;
                    }
                }
                catch (SocketException ex) when (ex.SocketErrorCode == SocketError.WouldBlock)
                {
                    // EAGAIN or EWOULDBLOCK, try again
                }
            }

            ValidateResponse(responseString);
        }

        private byte[] GetConnectMessage(string hostname, int port)
        {
            // An empty _authHeader still leaves the terminating blank line, because the final CRLF
            // is always appended.
            var connectionString = $"CONNECT {hostname}:{port} HTTP/1.1\r\nHost: {hostname}:{port}\r\n{_authHeader}\r\n";

            return Encoding.UTF8.GetBytes(connectionString);
        }

        private static void ValidateResponse(string responseString)
        {
            // Only the status line is checked. Any response other than "HTTP/1.1 200" is an error,
            // including HTTP/1.0.
            var split = responseString.Split(new[] { "\r\n" }, 2, StringSplitOptions.RemoveEmptyEntries);

            if (split.Length == 0 || !split[0].StartsWith("HTTP/1.1 200"))
            {
                // At most 1024 characters of the proxy response are included in the error.
                throw UtlTrace.TraceException(new TdException("WpProxyError",
                        responseString.Substring(0, Math.Min(responseString.Length, 1024))));
            }
        }

        private readonly Uri _address;

        private readonly IPAddress[] _ipAddressList;
        private int _entryIndex;
        private readonly object _entryIndexLock = new object();

        private readonly string _authHeader = string.Empty;
    }
}
