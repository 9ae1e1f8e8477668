/*
 * Carries LAN messages between the provider and the database over one TCP socket. The socket may
 * be tunnelled through an HTTP CONNECT proxy, and may be wrapped in TLS plus a WebSocket upgrade.
 * Connect resolves names, opens the socket, runs the handshakes and records endpoint information;
 * until it succeeds the transport counts as disconnected and Send and Receive throw. Send writes a
 * whole message under a one-slot semaphore, putting a WebSocket frame header into the reserved
 * bytes before the message once the upgrade succeeded. Receive starts one read of a complete
 * message and keeps it across timed-out waits. The synchronous and Begin/End entry points all run
 * the same async methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// TCP transport to the data source. A plain connection goes to the port number of the
    /// connection string (1025 by default). A TLS connection goes to the HTTPS port, runs the TLS
    /// handshake and then a WebSocket upgrade; every message is then carried in one binary
    /// WebSocket frame. An HTTP CONNECT proxy is used when the proxy factory names one for the
    /// destination.
    ///
    /// The send buffer holds the LAN message at the offset given to Send. The 10 bytes before it
    /// are reserved for the WebSocket frame header. Receive places one whole LAN message at
    /// offset 0 of the buffer, growing it when needed.
    /// </summary>
    internal sealed class WpTcpTransport : IWpTransport
    {
        #region Constants

        /// <summary>
        /// Used when the connection string's PortNumber is zero or negative; DefaultHttpsPort plays
        /// the same part for HttpsPortNumber.
        /// </summary>
        private const int DefaultPort = 1025;
        private const int DefaultHttpsPort = 443;
        /// <summary>
        /// Every received message begins with exactly this many header bytes, and ReadMessageAsync
        /// reads them before it knows the body length.
        /// </summary>
        private const int LanHeaderLength = WpLanHeader.Constants.LanHeaderLen;
        /// <summary>
        /// The fixed value the WebSocket protocol appends to the client key before the SHA-1 hash
        /// whose Base64 form the server must return in Sec-WebSocket-Accept.
        /// </summary>
        private const string WebSocketGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

        #endregion

        #region Fields

        /// <summary>
        /// A counter shared by all instances; each instance takes its own value from it on first
        /// use of ObjectId, and zero in _objectId means none was taken yet.
        /// </summary>
        private static int s_objectId;
        private int _objectId;

        private readonly UtlConnectionString _connectionString;
        private readonly ProxyFactory _proxyFactory;
        private readonly bool _useTls;
        private readonly SslMode _sslMode;
        private readonly string _dataSource;
        private readonly int _port;

        /// <summary>
        /// Kept beside _stream so Disconnect can shut the socket down, IsConnected can ask whether
        /// it is connected, and Connect can read both endpoints.
        /// </summary>
        private Socket _socket;
        /// <summary>
        /// The stream every read and write goes through: the NetworkStream after the socket
        /// connects, replaced by the SslStream once the TLS handshake succeeds.
        /// </summary>
        private Stream _stream;
        private SslStream _sslStream;
        /// <summary>
        /// Set only after the server's Sec-WebSocket-Accept has been checked; from then on sends
        /// are framed and reads parse frame headers.
        /// </summary>
        private bool _webSocket;
        private bool _logoffSent;
        private uint _sessionNumber;
        /// <summary>
        /// Volatile because Disconnect may run on another thread (for example from a timer) while a
        /// send or receive checks it in GetStream.
        /// </summary>
        private volatile bool _disconnected;
        /// <summary>
        /// Null until a Connect succeeds; Disconnect does not clear it, so the last connection's
        /// details stay readable.
        /// </summary>
        private IPTransportInfo _transportInfo;

        /// <summary>
        /// Bytes of the current WebSocket frame payload not yet read.
        /// </summary>
        private ulong _framePayloadRemaining;

        /// <summary>
        /// A message read that outlived the wait of the receive that started it.
        /// </summary>
        private Task<byte[]> _pendingReceive;

        /// <summary>
        /// One slot, so at most one writer touches the stream at a time; Disconnect takes the same
        /// gate before writing its close frame.
        /// </summary>
        private readonly SemaphoreSlim _sendGate = new SemaphoreSlim(1, 1);

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the transport. Nothing is connected until Connect is called.
        /// </summary>
        /// <param name="connectionString">The connection string with the data source and ports.</param>
        /// <param name="useTls">True for TLS, false for plain TCP, null to follow SslMode.</param>
        /// <param name="proxyFactory">Proxy settings; null means no proxy.</param>
        public WpTcpTransport(UtlConnectionString connectionString, bool? useTls, ProxyFactory proxyFactory)
        {
            // A null connection string fails here, before any field is set.
            _connectionString = connectionString ?? throw UtlTrace.TraceException(new ArgumentNullException(nameof(connectionString)));
            _proxyFactory = proxyFactory;

            // The mode text is looked up upper-cased in UtlConstants.SslModeValues; null, empty or
            // a value not in the table gives Prefer, which starts with TLS unless useTls says
            // otherwise.
            string sslMode = connectionString.SslMode;
            if (string.IsNullOrEmpty(sslMode) ||
                !UtlConstants.SslModeValues.TryGetValue(sslMode.ToUpperInvariant(), out _sslMode))
            {
                _sslMode = SslMode.Prefer;
            }

            // Disable and Allow start without TLS; Prefer and the stricter modes start with it.
            _useTls = useTls ?? !(_sslMode == SslMode.Disable || _sslMode == SslMode.Allow);

            _dataSource = connectionString.DataSource;
            // The port follows the TLS choice: with TLS and HttpsPortNumber 0 the port is 443;
            // without TLS and PortNumber 1026 it is 1026.
            if (_useTls)
            {
                _port = connectionString.HttpsPortNumber > 0 ? connectionString.HttpsPortNumber : DefaultHttpsPort;
            }
            else
            {
                _port = connectionString.PortNumber > 0 ? connectionString.PortNumber : DefaultPort;
            }

            // A new transport counts as disconnected, so GetStream throws WpSessionNotConnected
            // until ConnectAsync completes and clears this flag.
            _disconnected = true;
        }

        #endregion

        #region Properties

        internal int ObjectId
        {
            get
            {
                // The id is taken only on first read, so instances never traced take no number;
                // ids start at 1 and tag this instance's trace lines.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        public bool IsSslStream
        {
            // True from the moment TlsHandshakeAsync creates the wrapper until Disconnect clears
            // it; IsEncrypted also requires the negotiated connection to be encrypted.
            get { return _sslStream != null; }
        }

        public bool IsEncrypted
        {
            get { return _sslStream != null && _sslStream.IsEncrypted; }
        }

        public SslMode SslMode
        {
            get { return _sslMode; }
        }

        #endregion

        #region Connect

        public void Connect(UtlStopwatchWrapper timer, int timeout)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.SocketsDNS, nameof(WpTcpTransport), "public void Connect(UtlStopwatchWrapper timer, Int32 timeout)", ObjectId, "timeout={0}", timeout);
            // Runs the async connect to completion on the calling thread, with no cancellation
            // token.
            ConnectAsync(timer, timeout, CancellationToken.None).GetAwaiter().GetResult();
            Logger.Instance?.LogTraceCallReturn(LogComponent.SocketsDNS, nameof(WpTcpTransport), "public void Connect(UtlStopwatchWrapper timer, Int32 timeout)", ObjectId, "void");
        }

        public IAsyncResult BeginConnect(UtlStopwatchWrapper timer, int timeout, CancellationToken ct, AsyncCallback callback, object state)
        {
            // Begin and End wrap the same ConnectAsync task in the APM pattern; EndConnect
            // completes it through EndApm.
            return ConnectAsync(timer, timeout, ct).AsApm(callback, state);
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
            asyncResult.EndApm();
        }

        /// <summary>
        /// Resolves the data source, connects to the first address that answers (directly or
        /// through the proxy tunnel), then runs the TLS and WebSocket handshakes when TLS is used.
        /// </summary>
        private async Task ConnectAsync(UtlStopwatchWrapper timer, int timeout, CancellationToken ct)
        {
            if (string.IsNullOrEmpty(_dataSource))
            {
                // An empty data source fails as a resolve error before any proxy lookup or DNS
                // query.
                throw UtlTrace.TraceException(new TdException("WpSessionResolveError", _dataSource));
            }

            Uri destination = new Uri((_useTls ? Uri.UriSchemeHttps : Uri.UriSchemeHttp) + "://" + _dataSource + ":" + _port.ToString(System.Globalization.CultureInfo.InvariantCulture));
            TunnelingProxy tunnel = null;
            if (_proxyFactory != null)
            {
                // A null tunnel (no factory, or no proxy named for this destination) means a
                // direct connection below.
                tunnel = await _proxyFactory.GetTunnelingProxyAsync(destination).ConfigureAwait(false);
            }

            Socket socket;
            // Starts as the data source itself, so a tunnelled connection reports that name; a
            // direct one overwrites it with the COP name that answered.
            string copName = _dataSource;
            if (tunnel != null)
            {
                // The proxy resolves the data source; only the proxy address is needed here.
                socket = await ConnectSocketAsync(new[] { tunnel.NextIPAddress }, tunnel.Port, timer, timeout, ct).ConfigureAwait(false);
                try
                {
                    tunnel.CreateTunnel(timer, timeout, socket, _dataSource, _port);
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
            else
            {
                // Each COP name is resolved in turn. A DNS failure moves on to the next name, and
                // so does a connect failure, unless it is a connection timeout, which escapes the
                // filter and ends the search at once.
                List<string> hostNames = GetCopNames(_dataSource);
                socket = null;
                Exception lastError = null;
                foreach (string hostName in hostNames)
                {
                    IPAddress[] addresses;
                    try
                    {
                        addresses = await Dns.GetHostAddressesAsync(hostName).ConfigureAwait(false);
                    }
                    catch (SocketException e)
                    {
                        lastError = e;
                        continue;
                    }

                    try
                    {
                        socket = await ConnectSocketAsync(addresses, _port, timer, timeout, ct).ConfigureAwait(false);
                        copName = hostName;
                        break;
                    }
                    catch (TdException e) when (e.Errors[0].Number != ProviderErrors.ConnectionTimeout)
                    {
                        lastError = e;
                    }
                }

                // The type of the last failure picks the error. Example: "dbcop1" resolves but
                // refuses the connection, then "dbcop2" fails DNS; lastError is the
                // SocketException, giving WpSessionResolveError. Had cop2 refused too, it would be
                // WpSessionCopNodesDown.
                if (socket == null)
                {
                    if (lastError is SocketException)
                    {
                        throw UtlTrace.TraceException(new TdException(lastError, "WpSessionResolveError", _dataSource));
                    }
                    throw UtlTrace.TraceException(new TdException(lastError, "WpSessionCopNodesDown", _dataSource, _port));
                }
            }

            _socket = socket;
            // The NetworkStream owns the socket, so disposing the stream also closes the socket.
            _stream = new NetworkStream(socket, true);

            try
            {
                if (_useTls)
                {
                    await TlsHandshakeAsync(timer, timeout, ct).ConfigureAwait(false);
                    await WebSocketHandshakeAsync(timer, timeout, ct).ConfigureAwait(false);
                }
            }
            catch
            {
                // _disconnected is still true here, so Disconnect skips the close frame and the
                // shutdown and only disposes and clears the socket and streams.
                Disconnect();
                throw;
            }

            IPEndPoint remote;
            try
            {
                remote = socket.RemoteEndPoint as IPEndPoint;
            }
            catch (SocketException e)
            {
                // The peer reset the connection as soon as it accepted it: the connect failed.
                socket.Dispose();
                throw UtlTrace.TraceException(new TdException(e, "WpSessionCopNodesDown", _dataSource, _port));
            }
            IPEndPoint local = socket.LocalEndPoint as IPEndPoint;
            // Recorded for callers of GetSocketInfo; SslProtocol stays None on a plain connection.
            _transportInfo = new IPTransportInfo
            {
                RemoteIPAddress = remote?.Address.ToString(),
                RemotePortNumber = remote?.Port ?? 0,
                LocalIPAddress = local?.Address.ToString(),
                LocalPortNumber = local?.Port ?? 0,
                CopSuffixedHostName = copName,
                PrimaryHostNameOrIpAddress = _dataSource,
                DBCName = _dataSource,
                GatewayPortNumber = _port,
                SslProtocol = _sslStream != null ? _sslStream.SslProtocol : SslProtocols.None,
            };
            // The per-connection receive state is reset before the transport is marked connected,
            // so a reconnect inherits neither a half-read frame nor a read pending on the old
            // stream.
            _framePayloadRemaining = 0;
            _pendingReceive = null;
            _disconnected = false;
        }

        /// <summary>
        /// The COP names of a data source name are tried in order (name + "cop1", "cop2", ...),
        /// as long as they resolve. When the first one does not, the name itself is used. An IP
        /// address or "localhost" is used as given.
        /// </summary>
        private static List<string> GetCopNames(string dataSource)
        {
            List<string> names = new List<string>();
            // IP addresses, "localhost" and names ending in a dot are used as given, with no COP
            // probing.
            if (!IPAddress.TryParse(dataSource, out _) &&
                !string.Equals(dataSource, "localhost", StringComparison.OrdinalIgnoreCase) &&
                !dataSource.EndsWith(".", StringComparison.Ordinal))
            {
                // Probing stops at the first name that fails. Example: for "db", if "dbcop1" and
                // "dbcop2" resolve and "dbcop3" does not, the list is those two; if "dbcop1"
                // fails, the list is just "db". These lookups are synchronous.
                for (int i = 1; ; i++)
                {
                    string copName = dataSource + "cop" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    try
                    {
                        // An empty answer, a DNS error or a name the resolver rejects each end the
                        // probe.
                        if (Dns.GetHostAddresses(copName).Length == 0)
                        {
                            break;
                        }
                    }
                    catch (SocketException)
                    {
                        break;
                    }
                    catch (ArgumentException)
                    {
                        break;
                    }
                    names.Add(copName);
                }
            }

            if (names.Count == 0)
            {
                // The list is never empty, so ConnectAsync always tries at least one name.
                names.Add(dataSource);
            }
            return names;
        }

        /// <summary>
        /// Tries each address in turn until one accepts the connection within the time left.
        /// </summary>
        private static async Task<Socket> ConnectSocketAsync(IPAddress[] addresses, int port, UtlStopwatchWrapper timer, int timeout, CancellationToken ct)
        {
            Exception lastError = null;
            foreach (IPAddress address in addresses)
            {
                // The time budget is read again for each address, so later addresses get only what
                // is left; the callback throws TdConnectionTimeout once it has run out.
                int remaining = timer.GetTimeRemaining(timeout,
                    () => throw UtlTrace.TraceException(new TdException("TdConnectionTimeout")));

                Socket socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                // Disables Nagle's delay so small request messages go out at once.
                socket.NoDelay = true;
                try
                {
                    using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                    {
                        // A negative remaining time sets no deadline; Math.Max gives a remaining
                        // time of 0 at least 1 ms rather than an immediate cancel.
                        if (remaining >= 0)
                        {
                            cts.CancelAfter(Math.Max(remaining, 1));
                        }
                        await socket.ConnectAsync(new IPEndPoint(address, port), cts.Token).ConfigureAwait(false);
                    }
                    // Keep-alive is set only on the socket that connected and is returned.
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                    return socket;
                }
                catch (OperationCanceledException)
                {
                    // A cancel from the caller's token is rethrown as cancellation; otherwise the
                    // deadline ran out and a timeout is thrown without trying the remaining
                    // addresses.
                    socket.Dispose();
                    ct.ThrowIfCancellationRequested();
                    throw UtlTrace.TraceException(new TdException("TdConnectionTimeout"));
                }
                catch (SocketException e)
                {
                    // A refused or unreachable address is discarded and the next one tried.
                    socket.Dispose();
                    lastError = e;
                }
            }

            // The error names the last address in the list and the port; with no addresses at all
            // it carries an empty address and a null message.
            throw UtlTrace.TraceException(new TdException(lastError, "WpSessionConnectError",
                addresses.Length > 0 ? addresses[addresses.Length - 1].ToString() : string.Empty, port, lastError?.Message));
        }

        /// <summary>
        /// Wraps the network stream in TLS. Require, Allow and Prefer accept any certificate;
        /// VerifyCA checks the chain and VerifyFull also the host name.
        /// </summary>
        private async Task TlsHandshakeAsync(UtlStopwatchWrapper timer, int timeout, CancellationToken ct)
        {
            // The SslStream does not leave the inner stream open, so disposing it also closes the
            // NetworkStream and the socket.
            _sslStream = new SslStream(_stream, false, ValidateServerCertificate);
            // TargetHost is the data source, which the name check in ValidateServerCertificate is
            // made against; revocation is checked online only in the two verify modes.
            SslClientAuthenticationOptions options = new SslClientAuthenticationOptions
            {
                TargetHost = _dataSource,
                EnabledSslProtocols = SslHelpers.GetSslProtocolsForSslStream(_connectionString.SslProtocol),
                CertificateRevocationCheckMode = (_sslMode == SslMode.VerifyCA || _sslMode == SslMode.VerifyFull)
                    ? X509RevocationMode.Online : X509RevocationMode.NoCheck,
            };

            try
            {
                int remaining = timer.GetTimeRemaining(timeout,
                    () => throw UtlTrace.TraceException(new TdException("TdConnectionTimeout")));
                using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    if (remaining >= 0)
                    {
                        cts.CancelAfter(Math.Max(remaining, 1));
                    }
                    await _sslStream.AuthenticateAsClientAsync(options, cts.Token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                // As in ConnectSocketAsync, a caller's cancel stays a cancellation and the
                // deadline becomes TdConnectionTimeout; authentication and I/O failures become
                // WpSessionTlsError.
                ct.ThrowIfCancellationRequested();
                throw UtlTrace.TraceException(new TdException("TdConnectionTimeout"));
            }
            catch (Exception e) when (e is AuthenticationException || e is IOException)
            {
                throw UtlTrace.TraceException(new TdException(e, "WpSessionTlsError"));
            }

            // Reads and writes switch to the encrypted stream only after the handshake succeeded.
            _stream = _sslStream;
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Every mode other than VerifyCA and VerifyFull accepts any certificate, errors
            // included.
            if (_sslMode != SslMode.VerifyCA && _sslMode != SslMode.VerifyFull)
            {
                return true;
            }

            if (certificate == null || (sslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
            {
                return false;
            }

            SslPolicyErrors errors = sslPolicyErrors;
            X509Certificate2Collection customRoots = LoadCustomCertificateAuthorities();
            // With custom roots, chain errors are recomputed against those roots alone, without
            // revocation checks, while any name mismatch flag from the platform is kept.
            if (customRoots.Count > 0)
            {
                using (X509Chain customChain = new X509Chain())
                {
                    customChain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                    customChain.ChainPolicy.CustomTrustStore.AddRange(customRoots);
                    customChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    bool valid = customChain.Build(new X509Certificate2(certificate));
                    errors &= ~SslPolicyErrors.RemoteCertificateChainErrors;
                    if (!valid)
                    {
                        errors |= SslPolicyErrors.RemoteCertificateChainErrors;
                    }
                }
            }
            else if ((errors & SslPolicyErrors.RemoteCertificateChainErrors) != 0 && chain != null &&
                     IsSslCrcAllow())
            {
                // With SslCRC=ALLOW a revocation status that cannot be found is not an error.
                bool onlyRevocationUnknown = true;
                foreach (X509ChainStatus status in chain.ChainStatus)
                {
                    if (status.Status != X509ChainStatusFlags.RevocationStatusUnknown &&
                        status.Status != X509ChainStatusFlags.OfflineRevocation &&
                        status.Status != X509ChainStatusFlags.NoError)
                    {
                        onlyRevocationUnknown = false;
                    }
                }
                if (onlyRevocationUnknown)
                {
                    errors &= ~SslPolicyErrors.RemoteCertificateChainErrors;
                }
            }

            // Example: under VerifyCA, a certificate from a custom root whose name differs from
            // the data source passes, because both chain and name flags end up cleared; under
            // VerifyFull the name mismatch remains and it is rejected.
            if (_sslMode == SslMode.VerifyCA)
            {
                errors &= ~SslPolicyErrors.RemoteCertificateNameMismatch;
            }

            if (errors != SslPolicyErrors.None)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.SocketsDNS, nameof(WpTcpTransport), ObjectId, "Server certificate rejected: " + errors);
            }
            return errors == SslPolicyErrors.None;
        }

        private bool IsSslCrcAllow()
        {
            // An unset SslCRC is treated as Allow.
            string crc = _connectionString.SslCRC;
            return string.IsNullOrEmpty(crc) || string.Equals(crc, SslCRC.Allow.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Certificates named by SslCA (a PEM file) and every PEM file in SslCAPath.
        /// </summary>
        private X509Certificate2Collection LoadCustomCertificateAuthorities()
        {
            // Loaded again on each validation. An SslCA file that fails to load throws, while
            // files in SslCAPath that fail are skipped; only the top level of that directory is
            // read.
            X509Certificate2Collection roots = new X509Certificate2Collection();
            if (!string.IsNullOrEmpty(_connectionString.SslCA))
            {
                roots.ImportFromPemFile(_connectionString.SslCA);
            }
            if (!string.IsNullOrEmpty(_connectionString.SslCAPath) && Directory.Exists(_connectionString.SslCAPath))
            {
                foreach (string file in Directory.GetFiles(_connectionString.SslCAPath))
                {
                    try
                    {
                        roots.ImportFromPemFile(file);
                    }
                    catch (CryptographicException)
                    {
                        // Files that hold no certificate are skipped.
                    }
                }
            }
            return roots;
        }

        /// <summary>
        /// Upgrades the TLS connection to a WebSocket (RFC 6455 opening handshake).
        /// </summary>
        private async Task WebSocketHandshakeAsync(UtlStopwatchWrapper timer, int timeout, CancellationToken ct)
        {
            // Sixteen random bytes give a 24-character Base64 key, which the accept check below
            // also hashes.
            byte[] keyBytes = new byte[16];
            RandomNumberGenerator.Fill(keyBytes);
            string key = Convert.ToBase64String(keyBytes);
            // The Host header carries the port as well as the data source.
            string host = _dataSource + ":" + _port.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string request = "GET / HTTP/1.1\r\n" +
                             "Host: " + host + "\r\n" +
                             "Upgrade: websocket\r\n" +
                             "Connection: Upgrade\r\n" +
                             "Sec-WebSocket-Key: " + key + "\r\n" +
                             "Sec-WebSocket-Version: 13\r\n\r\n";
            byte[] requestBytes = Encoding.ASCII.GetBytes(request);

            string response;
            try
            {
                int remaining = timer.GetTimeRemaining(timeout,
                    () => throw UtlTrace.TraceException(new TdException("TdConnectionTimeout")));
                using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    if (remaining >= 0)
                    {
                        cts.CancelAfter(Math.Max(remaining, 1));
                    }
                    await _stream.WriteAsync(requestBytes, 0, requestBytes.Length, cts.Token).ConfigureAwait(false);
                    await _stream.FlushAsync(cts.Token).ConfigureAwait(false);

                    // The response header is read a byte at a time, so no frame bytes after it are
                    // consumed.
                    StringBuilder sb = new StringBuilder();
                    byte[] one = new byte[1];
                    // The header is capped at 0x4000 (16384) bytes and ends at the first blank
                    // line or at end of stream; each byte becomes one char as is.
                    while (sb.Length < 0x4000)
                    {
                        int n = await _stream.ReadAsync(one, 0, 1, cts.Token).ConfigureAwait(false);
                        if (n == 0)
                        {
                            break;
                        }
                        sb.Append((char)one[0]);
                        if (sb.Length >= 4 && sb[sb.Length - 1] == '\n' && sb[sb.Length - 2] == '\r' &&
                            sb[sb.Length - 3] == '\n' && sb[sb.Length - 4] == '\r')
                        {
                            break;
                        }
                    }
                    response = sb.ToString();
                }
            }
            catch (OperationCanceledException)
            {
                ct.ThrowIfCancellationRequested();
                throw UtlTrace.TraceException(new TdException("TdConnectionTimeout"));
            }
            catch (IOException e)
            {
                throw UtlTrace.TraceException(new TdException(e, "WpWebSocketHandshakeError", e.Message));
            }

            string[] lines = response.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // The status line must start with "HTTP/1.1 101"; the error quotes at most the first
            // 1024 characters of the response.
            if (lines.Length == 0 || !lines[0].StartsWith("HTTP/1.1 101", StringComparison.Ordinal))
            {
                throw UtlTrace.TraceException(new TdException("WpWebSocketHandshakeError",
                    response.Substring(0, Math.Min(response.Length, 1024))));
            }

            string expectedAccept;
            using (SHA1 sha1 = SHA1.Create())
            {
                // The accept value the server must return: Base64 of the SHA-1 of the key followed
                // by the fixed GUID.
                expectedAccept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + WebSocketGuid)));
            }

            bool accepted = false;
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                // The header name is matched case-insensitively, the value exactly.
                if (colon > 0 &&
                    string.Equals(lines[i].Substring(0, colon).Trim(), "Sec-WebSocket-Accept", StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(lines[i].Substring(colon + 1).Trim(), expectedAccept, StringComparison.Ordinal))
                {
                    accepted = true;
                }
            }

            if (!accepted)
            {
                throw UtlTrace.TraceException(new TdException("WpWebSocketHandshakeError", lines[0]));
            }

            _webSocket = true;
        }

        #endregion

        #region Disconnect

        public void Disconnect()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.SocketsDNS, nameof(WpTcpTransport), "public void Disconnect()", ObjectId, "sessionNumber={0}, logoffSent={1}", _sessionNumber, _logoffSent);
            // Only the first call after a connect sends the close frame and shuts the socket down;
            // the flag is set first so sends and receives on other threads start failing at once.
            if (!_disconnected)
            {
                _disconnected = true;
                try
                {
                    if (_webSocket && _stream != null)
                    {
                        // A close frame tells the server the connection ends on purpose.
                        WpWebSocketHeader close = new WpWebSocketHeader(0, true);
                        // A message still being written gets a moment to finish first.
                        if (_sendGate.Wait(1000))
                        {
                            try
                            {
                                close.Write(_stream);
                                _stream.Flush();
                            }
                            finally
                            {
                                _sendGate.Release();
                            }
                        }
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
                {
                    // The connection is going away anyway.
                }

                try
                {
                    _socket?.Shutdown(SocketShutdown.Both);
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                }
            }

            // This cleanup runs on every call, so a connect that failed part way still releases
            // its socket and streams.
            _stream?.Dispose();
            _socket?.Dispose();
            _stream = null;
            _sslStream = null;
            _socket = null;
            _webSocket = false;
            Logger.Instance?.LogTraceCallReturn(LogComponent.SocketsDNS, nameof(WpTcpTransport), "public void Disconnect()", ObjectId, "void");
        }

        public bool IsConnected()
        {
            // The socket is read once into a local, so a concurrent Disconnect that nulls the
            // field cannot cause a null dereference between the check and the use.
            Socket socket = _socket;
            return !_disconnected && socket != null && socket.Connected;
        }

        public bool IsDisconnected()
        {
            return _disconnected;
        }

        /// <summary>
        /// The logoff flag and, in SetSessionNumber, the session number are only stored; within
        /// this class both appear only in Disconnect's trace line.
        /// </summary>
        public void SetLogoffSent(bool logoffSent)
        {
            _logoffSent = logoffSent;
        }

        public void SetSessionNumber(uint sessionNumber)
        {
            _sessionNumber = sessionNumber;
        }

        public void Dispose()
        {
            Disconnect();
        }

        #endregion

        #region Send

        /// <summary>
        /// Sends size bytes starting at offset. Over a WebSocket the frame header is written into
        /// the bytes just before offset, so the header and the message go out in one write.
        /// </summary>
        public void Send(byte[] buffer, int offset, int size)
        {
            // Blocks on the same task that BeginSend wraps; size is the LAN message length without
            // any frame header.
            SendAsync(buffer, offset, size).GetAwaiter().GetResult();
        }

        public IAsyncResult BeginSend(byte[] buffer, int offset, int messageLength, AsyncCallback callback, object state)
        {
            return SendAsync(buffer, offset, messageLength).AsApm(callback, state);
        }

        public void EndSend(IAsyncResult asyncResult)
        {
            asyncResult.EndApm();
        }

        private async Task SendAsync(byte[] buffer, int offset, int size)
        {
            // Fails with WpSessionNotConnected before the frame header is written into the
            // caller's buffer.
            Stream stream = GetStream();
            int start;
            int count;
            PrepareFrame(buffer, offset, size, out start, out count);
            // An abort may be sent from a timer while another message goes out; the gate keeps
            // the two messages from interleaving on the stream.
            await _sendGate.WaitAsync().ConfigureAwait(false);
            try
            {
                // One write carries the frame header and the message together.
                await stream.WriteAsync(buffer, start, count).ConfigureAwait(false);
                await stream.FlushAsync().ConfigureAwait(false);
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
                // Stream failures are mapped to send errors, or to lost connection or timeout by
                // MapSocketError.
                throw UtlTrace.TraceException(MapSocketError(e, "WpSessionSendError"));
            }
            finally
            {
                _sendGate.Release();
            }
        }

        private void PrepareFrame(byte[] buffer, int offset, int size, out int start, out int count)
        {
            start = offset;
            count = size;
            if (_webSocket)
            {
                WpWebSocketHeader header = new WpWebSocketHeader((ulong)size);
                // Example: with a header of H bytes, the bytes from offset minus H up to offset
                // receive the header, and the write starts there with size plus H bytes. An offset
                // smaller than H is refused.
                if (offset < header.HeaderLength)
                {
                    throw UtlTrace.TraceException(new InvalidOperationException());
                }
                start = offset - header.HeaderLength;
                System.Buffer.BlockCopy(header.Header, header.HeaderOffset, buffer, start, header.HeaderLength);
                count = size + header.HeaderLength;
            }
        }

        #endregion

        #region Receive

        /// <summary>
        /// Reads one LAN message into the buffer at offset 0: the 52-byte header first, then the
        /// body whose length the header gives. The buffer grows when the message is longer.
        /// </summary>
        public void Receive(Buffer buffer, int timeout)
        {
            // Blocks with no cancellation token, so only timeout limits the wait.
            ReceiveAsync(buffer, timeout, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IAsyncResult BeginReceive(Buffer buffer, int timeout, CancellationToken ct, AsyncCallback callback, object state)
        {
            return ReceiveAsync(buffer, timeout, ct).AsApm(callback, state);
        }

        public void EndReceive(IAsyncResult asyncResult)
        {
            asyncResult.EndApm();
        }

        /// <summary>
        /// Waits up to timeout milliseconds (-1 or 0: no limit) for the next message. The read
        /// itself is never cancelled: when the wait ends first, the read stays pending and the
        /// next receive picks up the same message, so the stream never loses its place.
        /// </summary>
        private async Task ReceiveAsync(Buffer buffer, int timeout, CancellationToken ct)
        {
            Stream stream = GetStream();
            // A read left over from a timed-out wait is reused, so its message is delivered now
            // rather than lost.
            Task<byte[]> read = _pendingReceive;
            if (read == null)
            {
                read = ReadMessageAsync(stream);
                _pendingReceive = read;
            }

            // The wait is limited only when the read is still running and there is a timeout or a
            // cancellable token; otherwise the read is awaited without limit. With timeout 0 or -1
            // and a cancellable token, only cancellation ends the wait.
            if (!read.IsCompleted && (timeout > 0 || ct.CanBeCanceled))
            {
                using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    Task delay = Task.Delay(timeout > 0 ? timeout : Timeout.Infinite, cts.Token);
                    Task first = await Task.WhenAny(read, delay).ConfigureAwait(false);
                    // Stops the delay timer once either task has finished.
                    cts.Cancel();
                    // The throw leaves _pendingReceive set. Example: timeout 5000 and a message
                    // arriving after 7 s; the first call throws WpSessionReceiveTimeout at 5 s,
                    // and the next call finds the completed read and copies that message.
                    if (first != read)
                    {
                        ct.ThrowIfCancellationRequested();
                        throw UtlTrace.TraceException(new TdException("WpSessionReceiveTimeout"));
                    }
                }
            }

            byte[] message;
            try
            {
                message = await read.ConfigureAwait(false);
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
                throw UtlTrace.TraceException(MapSocketError(e, "WpSessionReceiveError"));
            }
            finally
            {
                // Cleared after success or failure, so after a read error the next receive starts
                // a fresh read.
                _pendingReceive = null;
            }

            // The buffer only grows; the message is copied to its start.
            if (buffer.Length < message.Length)
            {
                buffer.Resize(message.Length);
            }
            buffer.Copy(message, 0, 0, message.Length);
        }

        /// <summary>
        /// Reads one whole LAN message: the 52-byte header, then the body whose length the
        /// header gives.
        /// </summary>
        private async Task<byte[]> ReadMessageAsync(Stream stream)
        {
            byte[] header = new byte[LanHeaderLength];
            // CancellationToken.None keeps the read alive when a caller's wait times out or is
            // cancelled.
            await ReadExactAsync(stream, header, 0, LanHeaderLength, CancellationToken.None).ConfigureAwait(false);
            uint bodyLength = WpLanHeader.GetMessageBodyLength(header);
            // Example: a header giving a body length of 1000 yields an array of LanHeaderLength +
            // 1000 bytes, header first.
            byte[] message = new byte[LanHeaderLength + bodyLength];
            System.Buffer.BlockCopy(header, 0, message, 0, LanHeaderLength);
            await ReadExactAsync(stream, message, LanHeaderLength, (int)bodyLength, CancellationToken.None).ConfigureAwait(false);
            return message;
        }

        private async Task ReadExactAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken ct)
        {
            while (count > 0)
            {
                int chunk = count;
                // Over a WebSocket a single read never crosses a frame boundary. Example: 300
                // bytes are needed and the current frame has 120 left; at most 120 are read, the
                // remaining count drops to 0, and the next pass parses the next frame header.
                if (_webSocket)
                {
                    chunk = (int)Math.Min((ulong)count, await NextFramePayloadAsync(stream, ct).ConfigureAwait(false));
                }
                int n = await stream.ReadAsync(buffer, offset, chunk, ct).ConfigureAwait(false);
                // A zero-byte read means the peer closed the stream.
                if (n == 0)
                {
                    throw UtlTrace.TraceException(new TdException("WpSessionSocketLostConnection"));
                }
                if (_webSocket)
                {
                    _framePayloadRemaining -= (ulong)n;
                }
                offset += n;
                count -= n;
            }
        }

        /// <summary>
        /// Returns the payload bytes left in the current frame, reading frame headers until a
        /// data frame with payload is found. Ping and pong frames are skipped; a close frame ends
        /// the connection.
        /// </summary>
        private async Task<ulong> NextFramePayloadAsync(Stream stream, CancellationToken ct)
        {
            while (_framePayloadRemaining == 0)
            {
                // Zero-length data frames and control frames leave the remaining count at 0, so
                // the loop reads another header.
                byte[] header = new byte[WpWebSocketHeader.Constants.MaxLength];
                await ReadRawAsync(stream, header, 0, 2, ct).ConfigureAwait(false);
                // The length marker decides whether 0, 2 or 8 more length bytes follow the two
                // fixed header bytes.
                int extra = ExtendedLengthBytes(header[1]);
                if (extra > 0)
                {
                    await ReadRawAsync(stream, header, 2, extra, ct).ConfigureAwait(false);
                }
                ulong payload = ProcessFrameHeader(header);
                // Ping and pong payloads are read and dropped so they never reach a LAN message.
                if (payload != 0 && IsControlFrame(header[0]))
                {
                    byte[] skip = new byte[payload];
                    await ReadRawAsync(stream, skip, 0, (int)payload, ct).ConfigureAwait(false);
                    payload = 0;
                }
                _framePayloadRemaining = payload;
            }
            return _framePayloadRemaining;
        }

        private static int ExtendedLengthBytes(byte second)
        {
            // The low 7 bits hold the length itself up to 125; 126 means a 16-bit length follows
            // and 127 a 64-bit one.
            int marker = second & 0x7f;
            return marker == 126 ? 2 : (marker == 127 ? 8 : 0);
        }

        private static bool IsControlFrame(byte first)
        {
            // Control opcodes (close 0x8, ping 0x9, pong 0xA) are the ones with bit 0x08 set.
            return (first & 0x08) != 0;
        }

        /// <summary>
        /// The payload length of a frame header; a close frame ends the connection.
        /// </summary>
        private static ulong ProcessFrameHeader(byte[] header)
        {
            int opcode = header[0] & 0x0f;
            // A close frame ends the session as a lost connection before its payload is read.
            if (opcode == 0x8)
            {
                throw UtlTrace.TraceException(new TdException("WpSessionSocketLostConnection"));
            }
            // A zero length marker returns 0 directly; any other header is given to
            // WpWebSocketHeader, which yields the payload length.
            return (header[1] & 0x7f) == 0 ? 0 : new WpWebSocketHeader(header).PayloadLength;
        }

        private static async Task ReadRawAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken ct)
        {
            // Reads without touching the frame accounting; it serves frame headers and skipped
            // control payloads only.
            while (count > 0)
            {
                int n = await stream.ReadAsync(buffer, offset, count, ct).ConfigureAwait(false);
                if (n == 0)
                {
                    throw UtlTrace.TraceException(new TdException("WpSessionSocketLostConnection"));
                }
                offset += n;
                count -= n;
            }
        }

        #endregion

        #region Information

        public IPTransportInfo GetSocketInfo()
        {
            // Null before the first successful connect.
            return _transportInfo;
        }

        public string GetTargetName()
        {
            return _dataSource;
        }

        #endregion

        #region Helpers

        private Stream GetStream()
        {
            // One read of the field, so the stream checked is the stream returned even if
            // Disconnect runs meanwhile.
            Stream stream = _stream;
            if (stream == null || _disconnected)
            {
                throw UtlTrace.TraceException(new TdException("WpSessionNotConnected"));
            }
            return stream;
        }

        /// <summary>
        /// A timeout becomes a receive timeout; a closed or reset connection becomes a lost
        /// connection; anything else keeps the given error.
        /// </summary>
        private TdException MapSocketError(Exception e, string resourceKey)
        {
            // Stream read and write failures often wrap the SocketException, so the inner
            // exception is checked too. Example: an IOException wrapping ConnectionReset becomes
            // lost connection even on a send.
            SocketException se = e as SocketException ?? e.InnerException as SocketException;
            if (se != null)
            {
                switch (se.SocketErrorCode)
                {
                    // A socket timeout maps to a receive timeout even when the given key is the
                    // send error.
                    case SocketError.TimedOut:
                    case SocketError.WouldBlock:
                        return new TdException(e, "WpSessionReceiveTimeout");
                    case SocketError.ConnectionReset:
                    case SocketError.ConnectionAborted:
                    case SocketError.Shutdown:
                    case SocketError.NotConnected:
                        return new TdException(e, "WpSessionSocketLostConnection");
                }
            }
            // Failures on a disposed stream, or on a transport already disconnected, read as a
            // lost connection rather than the given error.
            if (e is ObjectDisposedException || _disconnected)
            {
                return new TdException(e, "WpSessionSocketLostConnection");
            }
            return new TdException(e, resourceKey);
        }

        #endregion
    }
}
