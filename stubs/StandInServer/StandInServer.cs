// Stand-in for the database server, for tests and the example: the listener on 127.0.0.1. Tests start it
// in process (new StandInServer(settings).Start() returns the port; Stop or Dispose ends it); the
// console program (Program.cs) starts it from the command line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Teradata.Client.Provider;
using Teradata.Net.Security;

namespace StandIn
{
    public sealed class StandInServer : IDisposable
    {
        private readonly ConcurrentDictionary<string, string> _users;
        private readonly ConcurrentDictionary<ServerConnection, bool> _connections = new ConcurrentDictionary<ServerConnection, bool>();
        private TcpListener _listener;
        private Thread _acceptThread;
        private SqlDatabase _database;
        private int _nextSession = 1000;
        private volatile bool _stopping;

        public StandInServer(ServerSettings settings)
        {
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _users = new ConcurrentDictionary<string, string>(settings.Users, StringComparer.OrdinalIgnoreCase);
        }

        public StandInServer() : this(new ServerSettings { Port = 0, Users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "dbc", "dbc" } } })
        {
        }

        public ServerSettings Settings { get; }

        /// <summary>The port listened on, once started.</summary>
        public int Port { get; private set; }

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
            _listener = new TcpListener(IPAddress.Loopback, Settings.Port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "StandInServer accept" };
            _acceptThread.Start();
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
            _listener.Stop();
            foreach (ServerConnection connection in _connections.Keys.ToList())
            {
                connection.Dispose();
            }
            _acceptThread?.Join(2000);
            _database?.Dispose();
            _database = null;
            _listener = null;
            _stopping = false;
        }

        public void Dispose()
        {
            Stop();
        }

        private void AcceptLoop()
        {
            while (!_stopping)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                uint session = (uint)Interlocked.Increment(ref _nextSession);
                ServerConnection connection = new ServerConnection(this, client, session);
                _connections[connection] = true;
                Thread thread = new Thread(connection.Run) { IsBackground = true, Name = "StandInServer session " + session };
                thread.Start();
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
        /// Creates the server side of the mechanism the settings name. TD2 needs the key agreement and
        /// token order of the security library's TD2 session (003 TD2Session), which is not there yet,
        /// so no mechanism is offered: the gateway config then leaves out PRIDEVIK and the client logs
        /// on with the user in the assign and the password in the logon string.
        /// </summary>
        internal IServerMechanism CreateMechanism()
        {
            return null;
        }

        private bool Td2Offered => CreateMechanism() != null;

        /// <summary>
        /// The reply to Config: ConfigResponse (version, features, limits), GatewayConfig and, when a
        /// logon mechanism is offered, one AuthMechanism.
        /// </summary>
        internal List<byte[]> ConfigParcels(Encoding encoding)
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
            if (Td2Offered)
            {
                Version v = PridevikVersion.Version;
                gateway.UInt16(PclGatewayConfig.PRIDEVIK).UInt16(8)
                    .Byte((byte)v.Major).Byte((byte)v.Minor).Byte((byte)Math.Max(v.Build, 0)).Byte((byte)Math.Max(v.Revision, 0));
            }
            gateway.UInt16(PclGatewayConfig.UTF).UInt16(4);
            gateway.UInt16(PclGatewayConfig.PORTS).UInt16(6).Byte(1).Byte(0);
            parcels.Add(gateway.ToArray());

            if (Td2Offered)
            {
                // AuthMechanism (PclAuthMechanism): version 1, the OID, then DefaultMech (bool) and
                // Rank (int) features.
                byte[] oid = PridevikManager.GetMechanism(Settings.Mechanism).Oid.GetEncoding();
                parcels.Add(new ParcelBuilder(encoding, ParcelFlavor.AuthMechanism)
                    .UInt32(1)
                    .UInt32((uint)oid.Length)
                    .Bytes(oid)
                    .UInt16(16).UInt16(12).UInt32(3).UInt32(1)
                    .UInt16(17).UInt16(12).UInt32(1).UInt32(1)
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
