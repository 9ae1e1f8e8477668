using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Teradata.Net.Security;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// One database session over one transport. Open runs the logon conversation:
    /// connect, config (WpConfigManager), mechanism choice (WpMechSelector_TD60, or the TD 5.1
    /// selector after WpAuthMethodsManager), assign with the security token exchange
    /// (WpSecurityManager, or WpAssignManager for a gateway without single sign-on), then logon
    /// (WpLogonManager). Send and Receive frame messages with the 52-byte LAN header; request
    /// numbers, the session number and the message gate are kept here. Logoff sends the logoff
    /// message (WpLogoffManager) and disconnects.
    ///
    /// Send buffers hold the LAN message at offset 10; the first 10 bytes are reserved for the
    /// WebSocket frame header. Receive buffers hold the LAN message at offset 0.
    /// </summary>
    internal sealed class WpSession : ISession, IDisposable
    {
        #region Nested types

        /// <summary>
        /// A start message always waits for the message gate; any other message waits only when
        /// asked to, and otherwise fails with a session busy error.
        /// </summary>
        internal enum MessageType
        {
            StartMessage,
            OtherMessage
        }

        /// <summary>
        /// Called with the session number the database assigned in its reply to the assign
        /// message.
        /// </summary>
        internal delegate void SessionNumberCallback(uint sessionNumber);

        /// <summary>
        /// Result of an asynchronous receive; carries the header of the message received.
        /// </summary>
        private sealed class ReceiveAsyncResult : TdAsyncResult
        {
            public ReceiveAsyncResult(AsyncCallback callback, object state, Buffer buffer)
                : base(callback, state, LogComponent.Session)
            {
                Buffer = buffer;
            }

            public Buffer Buffer { get; private set; }

            public WpLanHeader Header { get; set; }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Offset of the LAN header in a send buffer; the bytes before it are reserved for the
        /// WebSocket frame header.
        /// </summary>
        private const int SendOffset = WpWebSocketHeader.Constants.MaxLength;
        private const int LanHeaderLength = WpLanHeader.Constants.LanHeaderLen;
        private const int EncryptionOffset = WpLanHeader.Constants.EncryptionOffset;

        /// <summary>
        /// Host character set byte of the LAN header for UTF-8 text.
        /// </summary>
        private const byte UnicodeCharSet = 62;

        #endregion

        #region Fields

        private static int s_objectId;
        private int _objectId;

        private readonly UtlConnectionString _connectionString;
        private readonly WpSessionContext _sessionContext;
        private readonly ProxyFactory _proxyFactory;
        private readonly Recovery _recovery;
        private IWpTransport _transport;
        private PridevikSession _pridevikSession;
        private WpMech _mech;
        private PclGatewayConfig _gatewayConfig;

        private uint _sessionNumber;
        private int _requestNumber;
        private int _correlationTag;
        private bool _controlDataSupported;
        private bool _rnp;
        private bool _loggedOn;
        private bool _passwordExpired;
        private bool _encryptLogon;
        private bool? _useTls;
        private string _logonString;
        private string _password;
        private bool _disposed;

        private readonly UtlSemaphore _messageGate = new UtlSemaphore(1, 1);
        private readonly object _sendLock = new object();
        private readonly ManualResetEvent _cancelReconnectEvent = new ManualResetEvent(false);

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an unconnected session for the connection string; Open logs it on.
        /// </summary>
        public WpSession(UtlConnectionString connectionString)
        {
            _connectionString = connectionString ?? throw UtlTrace.TraceException(new ArgumentNullException(nameof(connectionString)));
            _sessionContext = new WpSessionContext(connectionString);
            _proxyFactory = new ProxyFactory(connectionString);
            _recovery = ParseRecovery(connectionString.Recovery);
            TokenManagerFactory = CreateTokenManager;
        }

        #endregion

        #region Properties

        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        public UtlConnectionString ConnectionString
        {
            get { return _connectionString; }
        }

        public WpSessionContext SessionContext
        {
            get { return _sessionContext; }
        }

        /// <summary>
        /// Receives the connection state changes of a recovery; set by the owning connection.
        /// </summary>
        public IRecoveryNotification RecoveryCallback { get; set; }

        /// <summary>
        /// Creates the OpenID Connect token manager used for the OAuth tokens parcel. It takes
        /// the timer of the request and its timeout in milliseconds.
        /// </summary>
        public Func<UtlStopwatchWrapper, int, OidcTokenManager> TokenManagerFactory { get; set; }

        /// <summary>
        /// Receives the device authentication messages of an identity provider logon; set by the
        /// owning connection.
        /// </summary>
        public DeviceAuthCallback DeviceAuthCallback { get; set; }

        /// <summary>
        /// A new request number for each read: the numbers count up from 1 and skip 0 when they
        /// wrap.
        /// </summary>
        public uint RequestNumber
        {
            get
            {
                uint number = (uint)Interlocked.Increment(ref _requestNumber);
                if (number == 0)
                {
                    number = (uint)Interlocked.Increment(ref _requestNumber);
                }
                return number;
            }
        }

        public uint SessionNumber
        {
            get { return _sessionNumber; }
        }

        /// <summary>
        /// The kind of the last request message sent, kept across an abort of that request.
        /// </summary>
        public WpMessageKind LastSentMessageKind { get; set; }

        /// <summary>
        /// True while the database redrives requests of this session (set from the logon reply).
        /// </summary>
        public bool Redrive { get; set; }

        /// <summary>
        /// True when the gateway supports the recoverable network protocol and recovery is not
        /// off, so a broken connection can be reconnected.
        /// </summary>
        public bool RNP
        {
            get { return _rnp; }
        }

        public bool IsConnected
        {
            get
            {
                IWpTransport transport = _transport;
                return _loggedOn && transport != null && transport.IsConnected();
            }
        }

        public bool HasPasswordExpired
        {
            get { return _passwordExpired; }
        }

        /// <summary>
        /// The logon mechanism chosen at open.
        /// </summary>
        internal WpMech Mechanism
        {
            get { return _mech; }
        }

        #endregion

        #region Open

        /// <summary>
        /// Connects and logs on. The timeout is in milliseconds; 0 or -1 means no limit.
        /// </summary>
        public void Open(int connectionTimeout, string password)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpSession), "public void Open(Int32 connectionTimeout, String password)", ObjectId, "connectionTimeout={0}", connectionTimeout);
            OpenCore(connectionTimeout, password, CancellationToken.None);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpSession), "public void Open(Int32 connectionTimeout, String password)", ObjectId, "void");
        }

        public IAsyncResult BeginOpen(int connectionTimeout, string password, CancellationToken ct, AsyncCallback callback, object state)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpSession), "public IAsyncResult BeginOpen(Int32 connectionTimeout, String password)", ObjectId, "connectionTimeout={0}", connectionTimeout);
            Task task = Task.Run(() => OpenCore(connectionTimeout, password, ct), ct);
            IAsyncResult result = task.AsApm(callback, state);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpSession), "public IAsyncResult BeginOpen(Int32 connectionTimeout, String password)", ObjectId, "RETURN_VALUE = {0}", result.GetHashCode());
            return result;
        }

        public void EndOpen(IAsyncResult asyncResult)
        {
            asyncResult.EndApm();
        }

        private void OpenCore(int connectionTimeout, string password, CancellationToken ct)
        {
            int timeout = connectionTimeout > 0 ? connectionTimeout : -1;
            UtlStopwatchWrapper timer = new UtlStopwatchWrapper();
            timer.Start();

            // A retry starts again from a new transport and a new session.
            CloseTransport();
            _loggedOn = false;
            _sessionNumber = 0;
            _password = password;

            bool tls = false;
            try
            {
                ConnectTransport(timer, timeout, ct);
                tls = _transport.IsSslStream;
                Buffer buffer = new Buffer((uint)WpSessionConstants.REQUEST_BUF_64K);

                // 1. Config: the database features and limits, the gateway settings and the
                //    mechanisms the server supports.
                WpConfigManager configManager = new WpConfigManager(this, buffer, null, _recovery);
                configManager.ReceiveTimeout = RemainingTime(timer, timeout);
                configManager.Action();
                ApplyConfigResponse(configManager.ConfigResponse);
                ApplyGatewayConfig(configManager.PclGatewayConfig, tls);
                ct.ThrowIfCancellationRequested();

                // 2. Assign, with the security token exchange when the gateway has single sign-on.
                bool unicodeCredentials = configManager.SupportsUtfCredentials;
                string version = Authenticate(configManager, buffer, unicodeCredentials, false, timer, timeout);
                _sessionContext[WpSessionContext.SessionProperty.Version] = version;
                ct.ThrowIfCancellationRequested();

                // 3. Logon.
                _logonString = BuildLogonString(password);
                WpLogonManager logonManager = new WpLogonManager(
                    this,
                    buffer,
                    null,
                    _logonString,
                    GetTransactionMode(),
                    new ClientAttributeSource(_connectionString, _transport.GetSocketInfo()),
                    unicodeCredentials,
                    _recovery);
                logonManager.ReceiveTimeout = RemainingTime(timer, timeout);
                logonManager.Action();
                _passwordExpired = logonManager.HasPasswordExpired;
                _loggedOn = true;

                InitializeSessionProperties();
            }
            catch (Exception e)
            {
                // The next attempt of a dual-port open goes to the other port.
                ChooseNextPort(e, tls);
                CloseTransport();
                TdException tde = e as TdException;
                if (tde != null && tde.Errors[0].Number == ProviderErrors.ReceiveTimeout ||
                    e is OperationCanceledException && !ct.IsCancellationRequested)
                {
                    // The wait for a reply, or for the identity provider's tokens, used up the
                    // connection timeout. Only the caller's own token ends in cancellation.
                    throw UtlTrace.TraceException(new TdException(e, "TdConnectionTimeout"));
                }
                if (e is OperationCanceledException || tde != null)
                {
                    throw;
                }
                throw UtlTrace.TraceException(new TdException(e, "WpSessionSessionError"));
            }
        }

        /// <summary>
        /// Reconnects a broken session: a new transport, config, reassign with the token
        /// exchange, then the reconnect message with the logon string of the open. Returns what
        /// the database reported about the outstanding request.
        /// </summary>
        internal RedriveInfo Reconnect(int timeout, uint lastRequestNumber)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpSession), "internal RedriveInfo Reconnect(Int32 timeout, UInt32 lastRequestNumber)", ObjectId, "timeout={0}", timeout);
            if (_logonString == null)
            {
                throw UtlTrace.TraceException(new TdException("WpSessionReconnectNotSupported"));
            }

            UtlStopwatchWrapper timer = new UtlStopwatchWrapper();
            timer.Start();
            timeout = timeout > 0 ? timeout : -1;

            CloseTransport();
            _loggedOn = false;
            try
            {
                ConnectTransport(timer, timeout, CancellationToken.None);
                Buffer buffer = new Buffer((uint)WpSessionConstants.REQUEST_BUF_64K);

                WpConfigManager configManager = new WpConfigManager(this, buffer, null, _recovery);
                configManager.ReceiveTimeout = RemainingTime(timer, timeout);
                configManager.Action();
                ApplyConfigResponse(configManager.ConfigResponse);
                ApplyGatewayConfig(configManager.PclGatewayConfig, _transport.IsSslStream);

                Authenticate(configManager, buffer, configManager.SupportsUtfCredentials, true, timer, timeout);

                WpReconnectManager reconnectManager = new WpReconnectManager(this, buffer, null, _logonString, lastRequestNumber);
                reconnectManager.ReceiveTimeout = RemainingTime(timer, timeout);
                reconnectManager.Action();
                _loggedOn = true;

                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpSession), "internal RedriveInfo Reconnect(Int32 timeout, UInt32 lastRequestNumber)", ObjectId, "RedriveInfo");
                return reconnectManager.RedriveInformation;
            }
            catch (Exception e)
            {
                CloseTransport();
                TdException tde = e as TdException;
                if (tde != null && tde.Errors[0].Number == ProviderErrors.ReceiveTimeout)
                {
                    // As at open: the wait for a reply used up the time the attempt had.
                    throw UtlTrace.TraceException(new TdException(tde, "TdConnectionTimeout"));
                }
                throw;
            }
        }

        private void ConnectTransport(UtlStopwatchWrapper timer, int timeout, CancellationToken ct)
        {
            _transport = WpTransportFactory.GetTransport(_connectionString, _useTls, _proxyFactory);
            if (ct.CanBeCanceled)
            {
                _transport.EndConnect(_transport.BeginConnect(timer, timeout, ct, null, null));
            }
            else
            {
                _transport.Connect(timer, timeout);
            }
            if (_sessionNumber != 0)
            {
                _transport.SetSessionNumber(_sessionNumber);
            }
        }

        /// <summary>
        /// Chooses the mechanism and runs the assign. Returns the database version from the
        /// assign response.
        /// </summary>
        private string Authenticate(WpConfigManager configManager, Buffer buffer, bool unicodeCredentials, bool reconnecting,
            UtlStopwatchWrapper timer, int timeout)
        {
            WpMechSelector selector = null;
            if (configManager.SupportsGss)
            {
                selector = new WpMechSelector_TD60(configManager.AuthMechs);
            }
            else if (configManager.SupportsSso)
            {
                WpAuthMethodsManager authMethodsManager = new WpAuthMethodsManager(this, buffer, null);
                authMethodsManager.ReceiveTimeout = RemainingTime(timer, timeout);
                authMethodsManager.Action();
                selector = new WpMechSelector_TD51(authMethodsManager.AuthMethods);
            }

            if (selector == null)
            {
                // A gateway without single sign-on takes the user in the assign and the password
                // in the logon string.
                _mech = null;
                WpAssignManager assignManager = new WpAssignManager(this, buffer, null, _connectionString.UserId, SetSessionNumber);
                assignManager.ReceiveTimeout = RemainingTime(timer, timeout);
                assignManager.Action();
                return assignManager.DbsVersion;
            }

            string mechanismName = string.IsNullOrEmpty(_connectionString.AuthenticationMechanism) ? null : _connectionString.AuthenticationMechanism;
            // BROWSER, CODE and BEARER sign in at the identity provider the gateway names; the token
            // it issues logs on with the JWT mechanism.
            string identityProviderToken = null;
            if (IsIdentityProviderMechanism(mechanismName))
            {
                identityProviderToken = GetIdentityProviderToken(timer, timeout);
                mechanismName = "JWT";
            }
            _mech = selector.GetMechanism(mechanismName, _connectionString.IntegratedSecurity, WpConfigManager.SupportsNegotiatingMechanisms);

            if (_connectionString.EnableFips && !_mech.CanUseInFipsMode)
            {
                throw UtlTrace.TraceException(new TdException("WpSessionNoFipsForAuthMech", _mech.Name));
            }

            // Confidentiality of the mechanism is redundant over TLS, so the bypass is asked for
            // whenever both sides allow it.
            bool requestCIBypass = _transport.IsEncrypted && _mech.CanRequestCIBypass;

            WpSecurityManager securityManager = new WpSecurityManager(
                this,
                buffer,
                null,
                _mech,
                (byte)selector.GetMechCode(),
                identityProviderToken ?? GetAuthenticationData(),
                _transport.GetTargetName(),
                _connectionString.UserId,
                SetSessionNumber,
                unicodeCredentials,
                reconnecting,
                requestCIBypass,
                _connectionString.EnableFips);
            securityManager.ReceiveTimeout = RemainingTime(timer, timeout);
            securityManager.Action();

            _pridevikSession?.Dispose();
            _pridevikSession = securityManager.PridevikSession;
            _encryptLogon = _pridevikSession != null && !_pridevikSession.IsCIBypass && !_transport.IsEncrypted;
            return securityManager.DbsVersion;
        }

        /// <summary>
        /// The authentication string of the connection string; for a mechanism that builds its
        /// credential from the logon, the user id and password in the form it reads.
        /// </summary>
        private string GetAuthenticationData()
        {
            string authData = _connectionString.AuthenticationString;
            if (string.IsNullOrEmpty(authData) && _mech.PridevikMechanism.GenerateCredentialFromLogon &&
                !string.IsNullOrEmpty(_connectionString.UserId))
            {
                authData = "authcid=\"" + _connectionString.UserId + "\" password=\"" + (_password ?? string.Empty) + "\"";
            }
            return authData;
        }

        /// <summary>
        /// The logon string of the logon message: "user,password" and then ",'account'" when an
        /// account is given. A mechanism that authenticates the user itself sends only the
        /// account.
        /// </summary>
        private string BuildLogonString(string password)
        {
            StringBuilder logon = new StringBuilder();
            bool mechanismAuthenticates = _mech != null && _mech.AuthenticationSupported;
            if (!mechanismAuthenticates)
            {
                logon.Append(_connectionString.UserId).Append(',').Append(password);
            }

            string account = _connectionString.AccountString;
            if (!string.IsNullOrEmpty(account))
            {
                logon.Append(mechanismAuthenticates ? ",," : ",");
                logon.Append('\'').Append(account.Trim('\'').Replace("'", "''")).Append('\'');
            }
            return logon.ToString();
        }

        private WpLanHeader.WpTxMode GetTransactionMode()
        {
            switch ((_connectionString.SessionMode ?? string.Empty).ToUpperInvariant())
            {
                case "ANSI":
                    return WpLanHeader.WpTxMode.Ansi;
                case "TERADATA":
                    return WpLanHeader.WpTxMode.Teradata;
                default:
                    return WpLanHeader.WpTxMode.Default;
            }
        }

        /// <summary>
        /// The features and limits the database reported. The response buffer size and the
        /// decimal precision stay as the connection string set them.
        /// </summary>
        private void ApplyConfigResponse(PclConfigResponse configResponse)
        {
            if (configResponse == null)
            {
                return;
            }
            foreach (KeyValuePair<WpSessionContext.DbsFeatures, bool> feature in configResponse.Features)
            {
                _sessionContext[feature.Key] = feature.Value;
            }
            foreach (KeyValuePair<WpSessionContext.SessionLimits, uint> limit in configResponse.Limits)
            {
                if (limit.Key != WpSessionContext.SessionLimits.ResponseBufferSize &&
                    limit.Key != WpSessionContext.SessionLimits.DecimalPrecision)
                {
                    _sessionContext[limit.Key] = limit.Value;
                }
            }
        }

        /// <summary>
        /// The gateway settings that change how this session talks: control data, recovery and
        /// redrive support, and which ports the server allows.
        /// </summary>
        private void ApplyGatewayConfig(PclGatewayConfig gatewayConfig, bool tls)
        {
            _gatewayConfig = gatewayConfig;
            bool recoveryOn = _recovery != Recovery.Off;
            _controlDataSupported = gatewayConfig != null && gatewayConfig.SupportsControlData;
            _rnp = gatewayConfig != null && gatewayConfig.SupportsRecoverableNetwork && recoveryOn;
            _sessionContext[WpSessionContext.DbsFeatures.RecoverableNetworkProtocol] = _rnp;
            _sessionContext[WpSessionContext.DbsFeatures.Redrive] =
                gatewayConfig != null && gatewayConfig.SupportsRedrive && _controlDataSupported && recoveryOn;

            // When the server names its ports, a connection to a port it disables is refused, so
            // a dual-port open moves to the other one.
            if (gatewayConfig != null && (gatewayConfig.UnencryptedPortEnabled || gatewayConfig.TLSPortEnabled))
            {
                if (tls && !gatewayConfig.TLSPortEnabled)
                {
                    throw UtlTrace.TraceException(new TdException("WpSessionEnforceUnencryptedPort"));
                }
                if (!tls && !gatewayConfig.UnencryptedPortEnabled)
                {
                    throw UtlTrace.TraceException(new TdException("WpSessionEnforceTlsPort"));
                }
            }
        }

        /// <summary>
        /// The session options come from the connection string; the current database is the
        /// default database of the user until a DATABASE statement changes it.
        /// </summary>
        private void InitializeSessionProperties()
        {
            _sessionContext[WpSessionContext.SessionOptions.AnsiSession] = GetTransactionMode() == WpLanHeader.WpTxMode.Ansi;
            if (string.IsNullOrEmpty(_sessionContext[WpSessionContext.SessionProperty.CurrentDatabase]))
            {
                _sessionContext[WpSessionContext.SessionProperty.CurrentDatabase] = _connectionString.UserId;
            }
        }

        /// <summary>
        /// With SslMode Allow or Prefer the other port is tried after a port or handshake
        /// failure.
        /// </summary>
        private void ChooseNextPort(Exception e, bool tls)
        {
            SslMode mode = _transport != null ? _transport.SslMode : SslMode.Prefer;
            if (mode != SslMode.Allow && mode != SslMode.Prefer)
            {
                return;
            }

            TdException tde = e as TdException;
            int error = tde != null ? tde.Errors[0].Number : 0;
            bool attemptedTls = tls || (_useTls ?? mode == SslMode.Prefer);
            if (attemptedTls &&
                (error == ProviderErrors.TlsHandshake || error == ProviderErrors.WebSocketHandshake ||
                 error == ProviderErrors.EnforceUnencryptedPort || error == ProviderErrors.CopNodesDown))
            {
                _useTls = false;
            }
            else if (!attemptedTls &&
                     (error == 8059 || error == ProviderErrors.EnforceTlsPort))
            {
                _useTls = true;
            }
        }

        private void SetSessionNumber(uint sessionNumber)
        {
            _sessionNumber = sessionNumber;
            _transport?.SetSessionNumber(sessionNumber);
        }

        private static int RemainingTime(UtlStopwatchWrapper timer, int timeout)
        {
            return timer.GetTimeRemaining(timeout,
                () => throw UtlTrace.TraceException(new TdException("TdConnectionTimeout")));
        }

        private static Recovery ParseRecovery(string recovery)
        {
            Recovery value;
            if (!string.IsNullOrEmpty(recovery) && Enum.TryParse(recovery, true, out value))
            {
                return value;
            }
            return Recovery.Default;
        }

        /// <summary>
        /// The identity provider comes from the gateway config; the connection string may name
        /// its own client id and scope.
        /// </summary>
        private OidcTokenManager CreateTokenManager(UtlStopwatchWrapper timer, int timeout)
        {
            return new OidcTokenManager(_connectionString, _gatewayConfig, DeviceAuthCallback, timer, timeout);
        }

        private static bool IsIdentityProviderMechanism(string mechanismName)
        {
            return string.Equals(mechanismName, "BROWSER", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(mechanismName, "CODE", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(mechanismName, "BEARER", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The token of the OpenID Connect scope from the identity provider: the access token, or
        /// the identity token when OidcToken asks for it.
        /// </summary>
        private string GetIdentityProviderToken(UtlStopwatchWrapper timer, int timeout)
        {
            using (OidcTokenManager tokenManager = TokenManagerFactory(timer, timeout))
            {
                OidcTokenSet tokenSet = tokenManager.GetScopedTokenSets((int)OAuthConfigLevel.OpenidConnect)[tokenManager.OidcScope];
                string token = string.Equals(_connectionString.OidcToken, "ID_TOKEN", StringComparison.OrdinalIgnoreCase) ? tokenSet.Identity : tokenSet.Access;
                if (string.IsNullOrEmpty(token))
                {
                    throw UtlTrace.TraceException(new TdException("WpSessionMechOidcFailedToGetJWT"));
                }
                return token;
            }
        }

        #endregion

        #region Send

        public void Send(WpMessage message, Buffer buffer, bool unicodeCharset)
        {
            // Only the logon and reconnect messages carry the password; they are encrypted when
            // the mechanism protects messages.
            bool encrypt = message.MessageKind == WpMessageKind.MsgConnect || message.MessageKind == WpMessageKind.MsgReConnect;
            Send(message, buffer, encrypt && _encryptLogon, unicodeCharset);
        }

        public void Send(WpMessage message, Buffer buffer, bool dataEncryption, bool unicodeCharset)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpSession), "public void Send(WpMessage message, Buffer buffer, Boolean dataEncryption, Boolean unicodeCharset)", ObjectId,
                "messageKind={0}, requestNumber={1}", message.MessageKind, message.RequestNumber);
            IWpTransport transport = GetTransport();
            lock (_sendLock)
            {
                int length = PrepareMessage(message, buffer, dataEncryption, unicodeCharset);
                transport.Send(buffer, SendOffset, length);
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpSession), "public void Send(WpMessage message, Buffer buffer, Boolean dataEncryption, Boolean unicodeCharset)", ObjectId, "void");
        }

        public IAsyncResult BeginSend(WpMessage message, Buffer buffer, bool unicodeCharset, bool encrypt, AsyncCallback callback, object state)
        {
            IWpTransport transport = GetTransport();
            TdAsyncResult result = new TdAsyncResult(callback, state, LogComponent.Session);
            int length;
            lock (_sendLock)
            {
                length = PrepareMessage(message, buffer, encrypt, unicodeCharset);
            }
            transport.BeginSend(buffer, SendOffset, length, asyncResult =>
            {
                try
                {
                    transport.EndSend(asyncResult);
                }
                catch (TdException e)
                {
                    result.Exception = e;
                }
                catch (Exception e)
                {
                    result.Exception = new TdException(e, "WpSessionEndSendError");
                }
                result.InvokeCallback();
            }, null);
            return result;
        }

        public void EndSend(IAsyncResult asyncResult)
        {
            TdAsyncResult result = (TdAsyncResult)asyncResult;
            if (result.Exception != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(result.Exception).Throw();
            }
        }

        /// <summary>
        /// Writes the LAN header in front of the parcels the message manager placed in the buffer
        /// and encrypts the message when asked. Returns the length to send.
        /// </summary>
        private int PrepareMessage(WpMessage message, Buffer buffer, bool encrypt, bool unicodeCharset)
        {
            WpLanHeader header = new WpLanHeader();
            header.MessageClass = message.MessageClass;
            header.CopKind = message.MessageKind;
            header.MessageLength = message.MessageLength;
            header.ByteVar = message.LanHeaderByteVar;
            header.CorrelationTag = (uint)Interlocked.Increment(ref _correlationTag);
            header.SessionNumber = _sessionNumber;
            header.RequestNumber = message.RequestNumber;
            header.HostCharSet = unicodeCharset || _sessionContext.Encoding is UTF8Encoding ? UnicodeCharSet : WpLanHeader.Constants.AsciiCharSet;
            header.ControlDataLength = message.ControlDataLength;

            ParcelWriter writer = new ParcelWriter(Encoding.ASCII, 0, (int)message.MessageLength);
            writer.BeginWrite(buffer, SendOffset);
            header.Write(writer);

            int length = (int)message.MessageLength;
            if (encrypt)
            {
                length = Encrypt(buffer, length);
            }
            return length;
        }

        /// <summary>
        /// The first 24 header bytes stay clear; the rest of the header and the body are wrapped
        /// by the mechanism, and the body length and encryption flag are set for the wrapped
        /// message.
        /// </summary>
        private int Encrypt(Buffer buffer, int length)
        {
            if (_pridevikSession == null)
            {
                if (_transport != null && _transport.IsEncrypted)
                {
                    // TLS already protects the message.
                    return length;
                }
                throw UtlTrace.TraceException(new TdException("WpSessionEncryptionNotSupported"));
            }

            byte[] wrapped;
            try
            {
                wrapped = _pridevikSession.Wrap(buffer, SendOffset + EncryptionOffset, length - EncryptionOffset, new PridevikMessageProperty(true));
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new TdException(ErrorSource.Pridevik, e, "WpSessionPridevikError"));
            }

            int newLength = EncryptionOffset + wrapped.Length;
            if (buffer.Length < SendOffset + newLength)
            {
                buffer.Resize(SendOffset + newLength, SendOffset + EncryptionOffset);
            }
            buffer.Copy(wrapped, 0, SendOffset + EncryptionOffset, wrapped.Length);
            WpLanHeader.WriteMessageBodyLength(buffer, SendOffset, (uint)(newLength - LanHeaderLength));
            WpLanHeader.SetEncryptionFlags(buffer, SendOffset);
            return newLength;
        }

        #endregion

        #region Receive

        public WpLanHeader Receive(Buffer buffer, int timeout)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpSession), "public WpLanHeader Receive(Buffer buffer, Int32 timeout)", ObjectId, "timeout={0}", timeout);
            IWpTransport transport = GetTransport();
            transport.Receive(buffer, timeout);
            WpLanHeader header = ProcessReceivedMessage(buffer);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpSession), "public WpLanHeader Receive(Buffer buffer, Int32 timeout)", ObjectId, "RETURN_VALUE = {0}", header.CopKind);
            return header;
        }

        public IAsyncResult BeginReceive(Buffer buffer, int timeout, CancellationToken ct, AsyncCallback callback, object state)
        {
            IWpTransport transport = GetTransport();
            ReceiveAsyncResult result = new ReceiveAsyncResult(callback, state, buffer);
            transport.BeginReceive(buffer, timeout, ct, asyncResult =>
            {
                try
                {
                    transport.EndReceive(asyncResult);
                    result.Header = ProcessReceivedMessage(result.Buffer);
                }
                catch (TdException e)
                {
                    result.Exception = e;
                }
                catch (OperationCanceledException e)
                {
                    result.Exception = e;
                }
                catch (Exception e)
                {
                    result.Exception = new TdException(e, "WpSessionEndReceiveError");
                }
                result.InvokeCallback();
            }, null);
            return result;
        }

        public WpLanHeader EndReceive(IAsyncResult asyncResult)
        {
            ReceiveAsyncResult result = (ReceiveAsyncResult)asyncResult;
            if (result.Exception != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(result.Exception).Throw();
            }
            return result.Header;
        }

        /// <summary>
        /// Decrypts an encrypted message in place, then parses its header. The reply must fit its
        /// own length (control data inside the body) and, once a session number is assigned,
        /// carry that number.
        /// </summary>
        private WpLanHeader ProcessReceivedMessage(Buffer buffer)
        {
            byte[] bytes = buffer;
            if ((bytes[1] & 0x80) != 0)
            {
                Decrypt(buffer);
            }

            WpLanHeader header = new WpLanHeader(buffer, _controlDataSupported);
            if (header.ControlDataLength > header.MessageBodyLength)
            {
                throw UtlTrace.TraceException(new TdException("InvalidResponseMessageLength", header.MessageLength, header.MessageBodyLength, header.ControlDataLength));
            }
            if (_sessionNumber != 0 && header.SessionNumber != 0 && header.SessionNumber != _sessionNumber)
            {
                throw UtlTrace.TraceException(new TdException("WpSessionSessionError"));
            }
            return header;
        }

        private void Decrypt(Buffer buffer)
        {
            if (_pridevikSession == null)
            {
                throw UtlTrace.TraceException(new TdException("WpSessionDecryptionError"));
            }

            int length = LanHeaderLength + (int)WpLanHeader.GetMessageBodyLength(buffer);
            byte[] plain;
            try
            {
                plain = _pridevikSession.Unwrap(buffer, EncryptionOffset, length - EncryptionOffset, new PridevikMessageProperty(true));
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new TdException(ErrorSource.Pridevik, e, "WpSessionDecryptionError"));
            }

            buffer.Copy(plain, 0, EncryptionOffset, plain.Length);
            WpLanHeader.WriteMessageBodyLength(buffer, 0, (uint)(EncryptionOffset + plain.Length - LanHeaderLength));
            WpLanHeader.ClearEncryptionFlags(buffer);
        }

        #endregion

        #region Message gate

        /// <summary>
        /// Takes the message gate so one request at a time talks on the session.
        /// </summary>
        public void BeginTransmit(MessageType messageType, bool waitForMsgGate)
        {
            if (messageType == MessageType.StartMessage || waitForMsgGate)
            {
                _messageGate.Wait(-1);
            }
            else if (!_messageGate.Wait(0))
            {
                throw UtlTrace.TraceException(new TdException("AsyncSessionBusy"));
            }
        }

        /// <summary>
        /// Opens the message gate; a second call while it is open does nothing.
        /// </summary>
        public void EndTransmit()
        {
            _messageGate.Release();
        }

        #endregion

        #region Close

        /// <summary>
        /// Signals (or clears) that the connection is being closed, so a reconnect wait stops.
        /// </summary>
        internal void SignalCancelReconnect(bool signal)
        {
            if (signal)
            {
                _cancelReconnectEvent.Set();
            }
            else
            {
                _cancelReconnectEvent.Reset();
            }
        }

        /// <summary>
        /// Waits up to interval milliseconds; true when the wait was cut short because the
        /// connection is being closed.
        /// </summary>
        public bool WaitOnCancelReconnectEvent(int interval)
        {
            return _cancelReconnectEvent.WaitOne(interval < 0 ? Timeout.Infinite : interval);
        }

        /// <summary>
        /// Logs the session off and disconnects. A failure of the logoff exchange still
        /// disconnects.
        /// </summary>
        public void Logoff()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpSession), "public void Logoff()", ObjectId);
            try
            {
                if (IsConnected)
                {
                    _transport.SetLogoffSent(true);
                    new WpLogoffManager(this).Action();
                }
            }
            catch (TdException e)
            {
                UtlTrace.TraceException(LogComponent.Session, e);
            }
            finally
            {
                DisconnectSession();
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpSession), "public void Logoff()", ObjectId, "void");
        }

        /// <summary>
        /// Drops the connection without logging off.
        /// </summary>
        public void DisconnectSession()
        {
            _loggedOn = false;
            CloseTransport();
        }

        private void CloseTransport()
        {
            IWpTransport transport = _transport;
            if (transport != null)
            {
                try
                {
                    transport.Disconnect();
                }
                finally
                {
                    transport.Dispose();
                }
            }
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                DisconnectSession();
                _pridevikSession?.Dispose();
                _pridevikSession = null;
                _cancelReconnectEvent.Dispose();
            }
        }

        #endregion

        #region Readers and writers

        public ParcelReader GetParcelReader(byte[] buffer)
        {
            return new ParcelReader(buffer, _sessionContext.Encoding);
        }

        public ParcelReader GetUnicodeParcelReader(byte[] buffer)
        {
            return new ParcelReader(buffer, Encoding.UTF8);
        }

        public ParcelWriter GetParcelWriter()
        {
            return new ParcelWriter(_sessionContext.Encoding, GetExportWidth(), (int)_sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest]);
        }

        public ParcelWriter GetUnicodeParcelWriter()
        {
            return new ParcelWriter(Encoding.UTF8, GetExportWidth(), (int)_sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest]);
        }

        private ushort GetExportWidth()
        {
            string exportUnicode = _sessionContext[WpSessionContext.SessionProperty.ExportUnicode];
            ushort width;
            return ushort.TryParse(exportUnicode, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out width) ? width : (ushort)0;
        }

        #endregion

        #region Helpers

        private IWpTransport GetTransport()
        {
            IWpTransport transport = _transport;
            if (transport == null)
            {
                throw UtlTrace.TraceException(new TdException("WpSessionNotConnected"));
            }
            return transport;
        }

        #endregion
    }
}
