// Stand-in for the database server, for tests and the example: the listener on 127.0.0.1. Tests start it
// in process (new StandInServer(settings).Start() returns the port; Stop or Dispose ends it); the
// console program (Program.cs) starts it from the command line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Teradata.Client.Provider;
using Teradata.Net.Security;
using Teradata.Net.Security.Mechanisms;

namespace StandIn
{
    public sealed partial class StandInServer : IDisposable
    {
        private readonly ConcurrentDictionary<string, string> _users;
        private readonly ConcurrentDictionary<ServerConnection, bool> _connections = new ConcurrentDictionary<ServerConnection, bool>();
        private LoopbackListener _listener;
        private TlsListener _tls;
        private SqlDatabase _database;
        private int _nextSession = 1000;
        private volatile bool _stopping;

        public StandInServer(ServerSettings settings)
        {
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _users = new ConcurrentDictionary<string, string>(settings.Users, StringComparer.OrdinalIgnoreCase);
        }

        public StandInServer() : this(new ServerSettings { Port = 0, HttpsPort = 0, Users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "dbc", "dbc" } } })
        {
        }

        public ServerSettings Settings { get; }

        /// <summary>The port listened on, once started.</summary>
        public int Port { get; private set; }

        /// <summary>The TLS (WebSocket) port listened on, once started; 0 when the settings ask for none.</summary>
        public int HttpsPort => _tls?.Port ?? 0;

        /// <summary>The self-signed certificate of the TLS port.</summary>
        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate => _tls?.Certificate;

        /// <summary>Receives one line per event (logons, failures); null writes nothing.</summary>
        public Action<string> Logger { get; set; }

        /// <summary>
        /// Starts listening on 127.0.0.1 at the port of the settings (0: any free port) and returns
        /// the port.
        /// </summary>
        public int Start()
        {
            if (_listener != null)
            {
                throw new InvalidOperationException("The server is already started.");
            }
            _database = new SqlDatabase(_users.Keys);
            _listener = new LoopbackListener(Settings.Port, "StandInServer accept", client => Serve(client, client.GetStream));
            Port = _listener.Port;
            if (Settings.HttpsPort >= 0)
            {
                _tls = new TlsListener(this, Settings.HttpsPort);
            }
            return Port;
        }

        public int Start(int port)
        {
            Settings.Port = port;
            return Start();
        }

        public void Stop()
        {
            if (_listener == null)
            {
                return;
            }
            _stopping = true;
            _listener.Dispose();
            _tls?.Dispose();
            _tls = null;
            foreach (ServerConnection connection in _connections.Keys.ToList())
            {
                connection.Dispose();
            }
            DisposeKeptSessions();
            _database?.Dispose();
            _database = null;
            _listener = null;
            _stopping = false;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Serves one client connection on a thread of its own; open gives the stream the
        /// conversation runs on (the handshakes of a TLS port run there too).
        /// </summary>
        internal void Serve(TcpClient client, Func<System.IO.Stream> open)
        {
            Thread thread = new Thread(() =>
            {
                System.IO.Stream stream;
                try
                {
                    stream = open();
                }
                catch (Exception e)
                {
                    Log("connection refused: " + e.GetType().Name + ": " + e.Message);
                    client.Dispose();
                    return;
                }
                uint session = (uint)Interlocked.Increment(ref _nextSession);
                ServerConnection connection = new ServerConnection(this, client, stream, session);
                _connections[connection] = true;
                if (_stopping)
                {
                    connection.Dispose();
                    return;
                }
                connection.Run();
            }) { IsBackground = true, Name = "StandInServer connection" };
            thread.Start();
        }

        private int _wrappedMessages;

        /// <summary>
        /// How many messages arrived protected by a logon mechanism's security context (the
        /// wrapped logon, and every message of a session with data encryption).
        /// </summary>
        public int WrappedMessages => Volatile.Read(ref _wrappedMessages);

        internal void Received(InMessage message)
        {
            if (message.Wrapped)
            {
                Interlocked.Increment(ref _wrappedMessages);
            }
        }

        internal void Forget(ServerConnection connection)
        {
            _connections.TryRemove(connection, out _);
        }

        internal void Log(string line)
        {
            Logger?.Invoke(line);
        }

        #region Users

        internal bool CheckPassword(string user, string password)
        {
            string expected;
            return !string.IsNullOrEmpty(user) && _users.TryGetValue(user, out expected) && expected == password;
        }

        /// <summary>The user's name as the settings spell it.</summary>
        internal string CanonicalUser(string user)
        {
            return _users.Keys.FirstOrDefault(u => string.Equals(u, user, StringComparison.OrdinalIgnoreCase)) ?? user;
        }

        internal SqlSession OpenSql(string user, uint sessionNumber, bool ansi, Encoding encoding)
        {
            SqlSession session = new SqlSession(_database, user, sessionNumber, ansi, encoding);
            session.CreateUser = (name, password) => _users[name] = password;
            return session;
        }

        #endregion

        #region Config and mechanisms

        /// <summary>
        /// The logon mechanisms the settings offer, by name, the default first (Settings.Mechanism
        /// is a comma-separated list). "none" offers none: the gateway config then leaves out
        /// PRIDEVIK and the client logs on with the user in the assign and the password in the logon
        /// string.
        /// </summary>
        internal List<string> OfferedMechanisms
        {
            get
            {
                return (Settings.Mechanism ?? string.Empty).Split(',')
                    .Select(name => name.Trim())
                    .Where(name => name.Length > 0 && !string.Equals(name, "none", StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }
        }

        /// <summary>Creates the server side of the named mechanism; null when the stand-in has none.</summary>
        internal IServerMechanism CreateMechanism(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "TD2":
                    return new Td2ServerMechanism();
                case "JWT":
                    return new JwtServerMechanism(Settings);
                case "TDNEGO":
                    return new TdnegoServerMechanism(this);
                case "SPNEGO":
                    return new SpnegoServerMechanism();
                case "LDAP":
                    return new LdapServerMechanism(this);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The server side for a client's first token: the offered mechanism whose OID begins the
        /// token's init message trailer; without a trailer, the default mechanism.
        /// </summary>
        internal IServerMechanism CreateMechanism(byte[] firstToken)
        {
            List<string> offered = OfferedMechanisms;
            byte[] trailer = null;
            try
            {
                trailer = MechanismManager.ExtractInitMessageTrailer(firstToken);
            }
            catch (Exception)
            {
                // No trailer: the default mechanism answers.
            }
            if (trailer == null)
            {
                return offered.Count > 0 ? CreateMechanism(offered[0]) : null;
            }
            foreach (string name in offered)
            {
                byte[] oid = PridevikManager.GetMechanism(name).Oid.GetEncoding();
                if (trailer.Length >= oid.Length && trailer.Take(oid.Length).SequenceEqual(oid))
                {
                    return CreateMechanism(name);
                }
            }
            return null;
        }

        /// <summary>
        /// The reply to Config: ConfigResponse (version, features, limits), GatewayConfig and one
        /// AuthMechanism per logon mechanism offered; gatewayFields adds fields to the GatewayConfig.
        /// </summary>
        internal List<byte[]> ConfigParcels(Encoding encoding, Action<ParcelBuilder> gatewayFields = null)
        {
            List<byte[]> parcels = new List<byte[]>();

            ParcelBuilder config = new ParcelBuilder(encoding, ParcelFlavor.ConfigResponse).UInt32((uint)PclConfigResponse.VERSION);
            string release = string.Join(".", Settings.Version.Split('.').Take(2));
            TextField(config, PclConfigResponse.DBS_RELEASE, release, encoding);
            TextField(config, PclConfigResponse.DBS_VERSION, Settings.Version, encoding);
            TextField(config, PclConfigResponse.GATEWAY_VERSION, Settings.Version, encoding);
            foreach (PclConfigResponse.FeatureCode feature in new[]
            {
                PclConfigResponse.FeatureCode.MultiPartLob,
                PclConfigResponse.FeatureCode.InLineLobToServer,
                PclConfigResponse.FeatureCode.AphRequest,
                PclConfigResponse.FeatureCode.StatementInfoRequest,
                PclConfigResponse.FeatureCode.ExtendedResponse,
                PclConfigResponse.FeatureCode.ParameterArrays,
                PclConfigResponse.FeatureCode.LargeDecimalBigInt,
                PclConfigResponse.FeatureCode.SetIsolationLevel,
                PclConfigResponse.FeatureCode.QueryBanding,
            })
            {
                config.UInt16(PclConfigResponse.DBS_FEATURE).UInt16(7).UInt16((ushort)feature).Byte(1);
            }
            foreach (KeyValuePair<PclConfigResponse.LimitCode, uint> limit in new Dictionary<PclConfigResponse.LimitCode, uint>
            {
                { PclConfigResponse.LimitCode.MaxBytesRequest, 1024 * 1024 },
                { PclConfigResponse.LimitCode.ResponseBufferSize, 1024 * 1024 },
                { PclConfigResponse.LimitCode.MaxDataParcelSize, 64000 + 256 },
                { PclConfigResponse.LimitCode.MaxSlobParcelSize, 1048500 },
                { PclConfigResponse.LimitCode.MaxParcelSize, 64260 },
                { PclConfigResponse.LimitCode.MaxRequestTextParcelSize, 64260 },
                { PclConfigResponse.LimitCode.MaxDecimalSize, 38 },
                { PclConfigResponse.LimitCode.MaxParamsRequest, 2048 },
                { PclConfigResponse.LimitCode.MaxRowsInIteratedRequest, 16383 },
            })
            {
                config.UInt16(PclConfigResponse.SESSION_LIMIT).UInt16(10).UInt16((ushort)limit.Key).UInt32(limit.Value);
            }
            parcels.Add(config.ToArray());

            // GatewayConfig (PclGatewayConfig): version 1, then fields; PRIDEVIK turns on the
            // mechanism logon, UTF lets credentials be UTF-8, PORTS names the open ports.
            ParcelBuilder gateway = new ParcelBuilder(encoding, ParcelFlavor.GatewayConfig).UInt32(1);
            // The older gateway (LegacyAuthMethods) sends no PRIDEVIK field and no AuthMechanism.
            List<string> offered = Settings.LegacyAuthMethods ? new List<string>() : OfferedMechanisms;
            if (Settings.LegacyAuthMethods)
            {
                LegacyGatewayFields(gateway);
            }
            if (offered.Count > 0)
            {
                Version v = PridevikVersion.Version;
                gateway.UInt16(PclGatewayConfig.PRIDEVIK).UInt16(8)
                    .Byte((byte)v.Major).Byte((byte)v.Minor).Byte((byte)Math.Max(v.Build, 0)).Byte((byte)Math.Max(v.Revision, 0));
            }
            gateway.UInt16(PclGatewayConfig.UTF).UInt16(4);
            gateway.UInt16(PclGatewayConfig.PORTS).UInt16(6).Byte(1).Byte((byte)(_tls != null ? 1 : 0));
            if (!string.IsNullOrEmpty(Settings.IdentityProvider))
            {
                // IDENTITY_PROVIDER: client id and URL, each a 2-byte length and the text.
                byte[] clientId = encoding.GetBytes(Settings.OidcClientId ?? string.Empty);
                byte[] url = encoding.GetBytes(Settings.IdentityProvider);
                gateway.UInt16(PclGatewayConfig.IDENTITY_PROVIDER).UInt16(4 + 2 + clientId.Length + 2 + url.Length)
                    .UInt16(clientId.Length).Bytes(clientId).UInt16(url.Length).Bytes(url);
            }
            gatewayFields?.Invoke(gateway);
            parcels.Add(gateway.ToArray());

            for (int i = 0; i < offered.Count; i++)
            {
                // AuthMechanism (PclAuthMechanism): version 1, the OID's content octets (the client
                // reads them with new PridevikOid(bytes)), then DefaultMech (bool, the first
                // offered) and Rank (int) features.
                PridevikOid mechanismOid = PridevikManager.GetMechanism(offered[i]).Oid;
                byte[] oid = new byte[mechanismOid.Data.Length];
                mechanismOid.Data.CopyTo(oid, 0);
                parcels.Add(new ParcelBuilder(encoding, ParcelFlavor.AuthMechanism)
                    .UInt32(1)
                    .UInt32((uint)oid.Length)
                    .Bytes(oid)
                    .UInt16(16).UInt16(12).UInt32(3).UInt32(i == 0 ? 1u : 0u)
                    .UInt16(17).UInt16(12).UInt32(1).UInt32((uint)(i + 1))
                    .ToArray());
            }
            return parcels;
        }

        private static void TextField(ParcelBuilder builder, ushort id, string text, Encoding encoding)
        {
            byte[] bytes = encoding.GetBytes(text);
            builder.UInt16(id).UInt16(4 + 2 + bytes.Length).UInt16(bytes.Length).Bytes(bytes);
        }

        #endregion
    }
}
