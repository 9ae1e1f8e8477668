using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.SessionRecovery
{
    /// <summary>
    /// Session recovery on the stand-in: the server breaks a response off in the middle of a message
    /// and closes the socket; with recovery on the session reconnects, and the request in flight is
    /// redriven (its Start response elicited again, or its Continue resubmitted) so the reader gets
    /// every row.
    /// </summary>
    public sealed class RecoveryTests : IDisposable
    {
        /// <summary>
        /// ReadIds expects exactly ids 1 to Rows in order, so this count decides both the rows
        /// inserted and the rows checked.
        /// </summary>
        private const int Rows = 120;
        private readonly StandInServer _server;
        /// <summary>
        /// Stays null unless a test starts a relay; Dispose uses ?. for that reason.
        /// </summary>
        private TcpListener _relay;
        /// <summary>
        /// Set to 1 by the test thread and cleared by the relay thread with Interlocked.Exchange,
        /// so each setting loses exactly one Start message.
        /// </summary>
        private int _resetNextStart;

        public RecoveryTests()
        {
            _server = new StandInServer();
            _server.Start();
            // xUnit builds a new instance for each test, so every test gets its own server and a
            // freshly filled table.
            using (TdConnection connection = Open(null))
            using (TdCommand command = connection.CreateCommand())
            {
                command.CommandText = "CREATE TABLE rnp_rows (id INTEGER NOT NULL, name VARCHAR(40))";
                command.ExecuteNonQuery();
                command.CommandText = "INSERT INTO rnp_rows (id, name) VALUES (?, ?)";
                // One command is reused for all inserts; only the parameter values change between
                // executions.
                TdParameter id = command.Parameters.Add(new TdParameter("id", TdType.Integer));
                TdParameter name = command.Parameters.Add(new TdParameter("name", TdType.VarChar) { Size = 40 });
                for (int i = 1; i <= Rows; i++)
                {
                    id.Value = i;
                    name.Value = "row number " + i;
                    command.ExecuteNonQuery();
                }
            }
        }

        public void Dispose()
        {
            // The relay is stopped before the server so its accept loop no longer hands out
            // connections to a server being disposed.
            _relay?.Stop();
            _server.Dispose();
        }

        /// <summary>
        /// A small response buffer splits the result into many messages; reconnect attempts follow
        /// each other at once.
        /// </summary>
        private TdConnection Open(string extra, Action<TdConnection> beforeOpen = null)
        {
            // The extra settings are appended last, so a test can override one already in the
            // string, such as Port Number.
            TdConnection connection = new TdConnection(
                "Data Source=127.0.0.1;Port Number=" + _server.Port + ";User Id=dbc;Password=dbc;SslMode=Disable;" +
                "Authentication Mechanism=TD2;Connection Timeout=20;Response Buffer Size=1024;" +
                "RecoveryStartInterval=0;RecoveryMaximumInterval=0" + (extra == null ? string.Empty : ";" + extra));
            // Runs before Open so handlers such as RecoverConnection are attached before the
            // session exists.
            beforeOpen?.Invoke(connection);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Starts a relay that passes its first connection through to the server and resets each
        /// later one (the reconnects) as soon as it accepts it; returns the relay's port.
        /// </summary>
        private int StartResettingRelay()
        {
            _relay = new TcpListener(IPAddress.Loopback, 0);
            _relay.Start();
            Task.Run(async () =>
            {
                // The first connection is piped both ways; WhenAny ends when either direction
                // stops, and disposing both clients then closes the pass-through.
                using (TcpClient client = await _relay.AcceptTcpClientAsync())
                using (TcpClient server = new TcpClient("127.0.0.1", _server.Port))
                {
                    await Task.WhenAny(client.GetStream().CopyToAsync(server.GetStream()), server.GetStream().CopyToAsync(client.GetStream()));
                }
                while (true)
                {
                    Socket reconnect = await _relay.AcceptSocketAsync();
                    // Linger on with a zero timeout makes Close send a reset instead of an orderly
                    // close, so each reconnect fails at once.
                    reconnect.LingerState = new LingerOption(true, 0);
                    reconnect.Close();
                }
            });
            // Returns at once; the accept loop keeps running in the background until Dispose stops
            // the listener.
            return ((IPEndPoint)_relay.LocalEndpoint).Port;
        }

        /// <summary>
        /// Starts a relay that passes each connection through to the server, except that the first
        /// Start message after _resetNextStart is set resets both sockets instead (nothing reaches
        /// the server); returns the relay's port.
        /// </summary>
        private int StartStartResettingRelay()
        {
            _relay = new TcpListener(IPAddress.Loopback, 0);
            _relay.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    Socket client = await _relay.AcceptSocketAsync();
                    Socket server = new Socket(SocketType.Stream, ProtocolType.Tcp);
                    server.Connect(IPAddress.Loopback, _server.Port);
                    Action reset = () =>
                    {
                        try
                        {
                            // Setting linger can throw ObjectDisposedException once the other
                            // direction has already closed the sockets; reset is called from both
                            // directions, so the second call must tolerate it.
                            client.LingerState = server.LingerState = new LingerOption(true, 0);
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        client.Close();
                        server.Close();
                    };
                    // When the server-to-client copy ends, for a close or an error, both sockets
                    // are reset.
                    _ = new NetworkStream(server).CopyToAsync(new NetworkStream(client)).ContinueWith(t => reset());
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            NetworkStream from = new NetworkStream(client), to = new NetworkStream(server);
                            // Messages are read whole: a fixed-size header, then a body whose
                            // length comes from that header, so only full messages are forwarded
                            // or dropped.
                            byte[] header = new byte[WpLanHeader.Constants.LanHeaderLen];
                            while (true)
                            {
                                from.ReadExactly(header);
                                byte[] body = new byte[WpLanHeader.GetMessageBodyLength(header)];
                                from.ReadExactly(body);
                                // Exchange returns the old value and clears it; a Start seen while
                                // the flag is 0 passes, and only the first Start after the flag is
                                // set is dropped.
                                if (header[2] == (byte)WpMessageKind.Start && Interlocked.Exchange(ref _resetNextStart, 0) == 1)
                                {
                                    // Leaving the loop means neither header nor body is written,
                                    // so the server never sees that request.
                                    break;
                                }
                                to.Write(header);
                                to.Write(body);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // Also reached after any exception, such as the sockets being closed by
                        // the other direction.
                        reset();
                    });
                }
            });
            return ((IPEndPoint)_relay.LocalEndpoint).Port;
        }

        /// <summary>
        /// Besides collecting ids, checks each row's name against its id, so a row mixed up during
        /// recovery fails here.
        /// </summary>
        private static List<int> ReadIds(TdConnection connection)
        {
            List<int> ids = new List<int>();
            using (TdCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT id, name FROM rnp_rows ORDER BY id";
                using (TdDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt32(0));
                        Assert.Equal("row number " + reader.GetInt32(0), reader.GetString(1));
                    }
                }
            }
            return ids;
        }

        [Fact]
        public void Query_SocketDroppedMidResponse_ReconnectsAndReadsEveryRow()
        {
            // The third message of the response breaks off, and reconnects are refused for longer
            // than the recovery timeout: the RecoverConnection handler extends the recovery.
            List<int> offered = new List<int>();
            List<ConnectionState> states = new List<ConnectionState>();
            // RecoveryTimeout=1 is shorter than the 2 seconds of refused reconnects below, so
            // recovery would fail unless the handler extends it.
            using (TdConnection connection = Open("RecoveryTimeout=1", c =>
            {
                c.RecoverConnection += (sender, e) =>
                {
                    offered.Add(e.RecoveryTimeout);
                    // Only the first call raises the timeout to 30; any later call would leave the
                    // offered value alone.
                    if (offered.Count == 1)
                    {
                        e.RecoveryTimeout = 30;
                    }
                };
            }))
            {
                connection.StateChange += (sender, e) => states.Add(e.CurrentState);
                // Breaks the third message (index 2) of the next response and refuses reconnects
                // for 2 seconds.
                _server.DropResponse(2, TimeSpan.FromSeconds(2));

                Assert.Equal(Enumerable.Range(1, Rows), ReadIds(connection));

                Assert.Equal(1, _server.Drops);
                Assert.Equal(1, _server.Reconnects);
                // The recovery timeout ran out once; the code offers the time left (none).
                Assert.Equal(new[] { 0 }, offered);
                // After recovery the connection is Open again, though StateChange reported
                // Connecting during the reconnect.
                Assert.Equal(ConnectionState.Open, connection.State);
                Assert.Contains(ConnectionState.Connecting, states);
                // The session goes on after the recovery.
                Assert.Equal(Enumerable.Range(1, Rows), ReadIds(connection));
            }
        }

        /// <summary>
        /// The null case keeps the default timeout with no refused reconnects; RecoveryTimeout=-1
        /// lets recovery outlast a 1-second refusal.
        /// </summary>
        [Theory]
        [InlineData(null, 0)]
        // No recovery time limit: recovery goes on while the reconnects are refused.
        [InlineData("RecoveryTimeout=-1", 1)]
        public void Query_StartResponseLost_ElicitsItAgain(string extra, int refuseSeconds)
        {
            using (TdConnection connection = Open(extra))
            {
                // Index 0 breaks the first message, the Start response itself, which the client
                // must elicit again.
                _server.DropResponse(0, TimeSpan.FromSeconds(refuseSeconds));

                Assert.Equal(Enumerable.Range(1, Rows), ReadIds(connection));
                Assert.Equal(1, _server.Reconnects);
            }
        }

        [Fact]
        public void Query_SocketDroppedWithRecoveryOff_FailsWithLostConnection()
        {
            using (TdConnection connection = Open("Recovery=Off"))
            {
                _server.DropResponse(2);

                TdException e = Assert.Throws<TdException>(() => ReadIds(connection));

                // With recovery off the lost socket surfaces as SocketLostConnection, and no
                // reconnect reaches the server.
                Assert.Equal(ProviderErrors.SocketLostConnection, e.Errors[0].Number);
                Assert.Equal(0, _server.Reconnects);
            }
        }

        [Theory]
        [InlineData(false)]
        // Through a relay that resets each reconnect as soon as it accepts it.
        [InlineData(true)]
        public void Query_RecoveryTimeoutRunsOut_FailsWithRecoveryFailed(bool resetReconnects)
        {
            // The last Port Number of the string counts.
            using (TdConnection connection = Open("RecoveryTimeout=1" + (resetReconnects ? ";Port Number=" + StartResettingRelay() : string.Empty)))
            {
                // Reconnects are refused for 60 seconds against a 1-second RecoveryTimeout, so the
                // timeout runs out.
                _server.DropResponse(2, TimeSpan.FromSeconds(60));

                TdException e = Assert.Throws<TdException>(() => ReadIds(connection));

                // The recovery failure wraps the reconnect timeout as its inner exception.
                Assert.Equal(100179, e.Errors[0].Number); // WpSessionRecoveryFailed
                TdException inner = Assert.IsType<TdException>(e.InnerException);
                Assert.Equal(100178, inner.Errors[0].Number); // WpSessionReconnectTimeoutExpired
                // Zero in both cases: the server refuses its reconnects, and the relay resets them
                // before they reach the server.
                Assert.Equal(0, _server.Reconnects);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Insert_StartRequestLost_ResubmitsWithTheParameters(bool lobs)
        {
            // Every connection goes through the relay; the CREATE TABLE passes because the flag is
            // still 0.
            using (TdConnection connection = Open("Port Number=" + StartStartResettingRelay()))
            using (TdCommand command = connection.CreateCommand())
            {
                command.CommandText = "CREATE TABLE rnp_lost (id INTEGER NOT NULL, v VARCHAR(40), b BLOB(10000), c CLOB(10000))";
                command.ExecuteNonQuery();
                command.CommandText = lobs ? "INSERT INTO rnp_lost (id, v, b, c) VALUES (?, ?, ?, ?)" : "INSERT INTO rnp_lost (id, v) VALUES (?, ?)";
                TdParameter id = command.Parameters.Add(new TdParameter("id", TdType.Integer));
                TdParameter v = command.Parameters.Add(new TdParameter("v", TdType.VarChar) { Size = 40 });
                if (lobs)
                {
                    command.Parameters.Add(new TdParameter("b", TdType.Blob) { Value = new byte[] { 1, 2, 3 } });
                    command.Parameters.Add(new TdParameter("c", TdType.Clob) { Value = "clob" });
                }
                // The synchronous, task and Begin/End forms, each with its first Start lost.
                Func<int>[] forms =
                {
                    () => command.ExecuteNonQuery(),
                    () => command.ExecuteNonQueryAsync().GetAwaiter().GetResult(),
                    () => command.EndExecuteNonQuery(command.BeginExecuteNonQuery()),
                };
                // The flag is set before each form, so each loses its first Start; Reconnects
                // equals i afterwards, one reconnect per lost request, and each insert reports one
                // row.
                for (int i = 1; i <= forms.Length; i++)
                {
                    id.Value = i;
                    v.Value = "value " + i;
                    _resetNextStart = 1;
                    Assert.Equal(1, forms[i - 1]());
                    Assert.Equal(i, _server.Reconnects);
                }

                // Cleared because the SELECT has no placeholders and the insert parameters would
                // otherwise go with it.
                command.Parameters.Clear();
                command.CommandText = "SELECT id, v, b, c FROM rnp_lost ORDER BY id";
                using (TdDataReader reader = command.ExecuteReader())
                {
                    for (int i = 1; i <= forms.Length; i++)
                    {
                        Assert.True(reader.Read());
                        Assert.Equal(i, reader.GetInt32(0));
                        Assert.Equal("value " + i, reader.GetString(1));
                        // Without LOBs the b and c columns are null and compared with null.
                        Assert.Equal(lobs ? new byte[] { 1, 2, 3 } : null, reader.IsDBNull(2) ? null : (byte[])reader.GetValue(2));
                        Assert.Equal(lobs ? "clob" : null, reader.IsDBNull(3) ? null : reader.GetString(3));
                    }
                    // Exactly three rows: each resubmitted insert landed once, with its
                    // parameters, and none twice.
                    Assert.False(reader.Read());
                }
            }
        }
    }
}
