/*
 * Opens TdConnection against the StandInServer and ConnectProxy of the shared StandInFixture, or
 * against a StandInServer a test builds from its own ServerSettings, and checks the outcome
 * through connection state, error numbers and the server's and proxy's counters. The fixture is
 * shared by every class of the StandIn collection, so its counters keep growing from test to test.
 * For that reason each check reads WrappedMessages or Tunnels first and compares the difference.
 * RunsQuery shows that an opened session carries requests: it sends 41 and expects 42.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using StandIn;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.EndToEnd
{
    /// <summary>
    /// Opening a TdConnection to the stand-in server: the TD2 logon, the session properties and
    /// events, the refused logon, the unreachable server, data encryption, TLS and the proxy.
    /// </summary>
    [Collection("StandIn")]
    public class ConnectionTests
    {
        /// <summary>
        /// Given by xUnit from the StandIn collection, so one server and one proxy serve every test
        /// here and the tests of other classes in that collection, and nothing resets them in
        /// between.
        /// </summary>
        private readonly StandInFixture _fixture;

        public ConnectionTests(StandInFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Sends 41 bound to the single marker, so a working session answers 42; Convert.ToInt32
        /// accepts whichever numeric type ExecuteScalar boxes, so the check does not hang on the
        /// exact column type.
        /// </summary>
        private static int RunsQuery(TdConnection connection)
        {
            using (TdCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT ? + 1";
                command.Parameters.Add(new TdParameter("p", 41));
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        [Fact]
        public void Open_Td2Logon_ReportsSessionRaisesStateChangeChangesDatabaseAndCloses()
        {
            // Read before the open so that the later check counts only this logon's wrapped
            // message and not those of earlier tests.
            int wrappedBefore = _fixture.Server.WrappedMessages;
            List<string> changes = new List<string>();
            // Without pooling, so this open logs on rather than taking a pooled session.
            using (TdConnection connection = new TdConnection(_fixture.ConnectionString("Connection Pooling=false")))
            {
                // Records each transition as Original>Current; the final list must hold exactly
                // one open and one close.
                connection.StateChange += (sender, e) => changes.Add(e.OriginalState + ">" + e.CurrentState);
                connection.Open();

                Assert.Equal(ConnectionState.Open, connection.State);
                // Must equal the Version held in the server's own settings.
                Assert.Equal(_fixture.Server.Settings.Version, connection.ServerVersion);
                // No Database keyword is given, so this is the name the session reports after
                // logon, expected to be dbc.
                Assert.Equal("dbc", connection.Database);
                // TD2 agreed on a key and the logon message (it holds the password) went wrapped.
                Assert.Equal(wrappedBefore + 1, _fixture.Server.WrappedMessages);

                using (TdCommand command = connection.CreateCommand())
                {
                    // ChangeDatabase needs a database that exists; the pooled opens further down
                    // switch to this same name.
                    command.CommandText = "CREATE DATABASE e2e_other AS PERM = 0";
                    command.ExecuteNonQuery();
                }
                connection.ChangeDatabase("e2e_other");
                Assert.Equal("e2e_other", connection.Database);
                // A query after the switch shows that the session still carries requests.
                Assert.Equal(42, RunsQuery(connection));

                connection.Close();
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
            // Dispose after the explicit Close added no third entry.
            Assert.Equal(new[] { "Closed>Open", "Open>Closed" }, changes);

            // A pooled session keeps the database it was changed to: the next open, which takes
            // it from the pool, names that one.
            string pooled = _fixture.ConnectionString("Connection Pooling=true");
            using (TdConnection connection = new TdConnection(pooled))
            {
                connection.Open();
                connection.ChangeDatabase("e2e_other");
            }
            using (TdConnection connection = new TdConnection(pooled))
            {
                // This open must reuse the session given back to the pool at the end of the
                // previous block; a fresh logon would report dbc and fail the check.
                connection.Open();
                Assert.Equal("e2e_other", connection.Database);
            }
        }

        [Fact]
        public void Open_WrongPassword_RefusedWithTheServersLogonError()
        {
            // Only the password differs from the fixture's working string, so the refusal comes
            // from the logon itself.
            using (TdConnection connection = new TdConnection(_fixture.ConnectionString(password: "wrong")))
            {
                TdException e = Assert.Throws<TdException>(() => connection.Open());
                // 8017 is the number expected in the server's logon refusal, read from the first
                // error the exception carries.
                Assert.Equal(8017, e.Errors[0].Number);
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void Open_NothingListening_RetriesThenEndsInTheRetryLimitError()
        {
            // Port 0 makes the system pick a free port; stopping the listener at once leaves that
            // port with nothing listening, so each connect attempt is turned away.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // SslMode=Disable makes the attempts go to Port Number itself rather than to an HTTPS
            // port.
            using (TdConnection connection = new TdConnection("Data Source=127.0.0.1;Port Number=" + port + ";User Id=dbc;Password=dbc;SslMode=Disable;Connection Timeout=20"))
            {
                // Each attempt fails with "nodes down" (100162), which the initial connect retries
                // until the retry strategy's count is used up.
                TdException e = Assert.Throws<TdException>(() => connection.Open());
                // The final number is the retry-limit error, not the per-attempt 100162, which
                // shows that the retry loop ran to its end.
                Assert.Equal(100171, e.Errors[0].Number);
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void Open_WithoutLogonMechanism_UserInAssignAndPasswordInClear()
        {
            // Mechanism "none" offers no logon mechanism, so the user and password travel without
            // a TD2 key exchange; Port 0 lets Start pick a free port, read back through
            // server.Port.
            ServerSettings settings = new ServerSettings { Port = 0, Mechanism = "none" };
            // Logons are checked against Users, which maps each user name to its password.
            settings.Users["dbc"] = "dbc";
            using (StandInServer server = new StandInServer(settings))
            {
                server.Start();
                using (TdConnection connection = new TdConnection("Data Source=127.0.0.1;Port Number=" + server.Port + ";User Id=dbc;Password=dbc;SslMode=Disable"))
                {
                    connection.Open();
                    Assert.Equal(42, RunsQuery(connection));
                }
                // The server is this test's own, so a count of 0 shows that nothing in the session
                // was wrapped, the logon included.
                Assert.Equal(0, server.WrappedMessages);
            }
        }

        [Fact]
        public void Open_LdapLogon_OpensWithTheUsersPasswordAndRefusesAWrongOne()
        {
            // The server offers three mechanisms, and the connection string below asks for LDAP by
            // name, so the test exercises that choice.
            using (StandInServer server = new StandInServer(new ServerSettings { Port = 0, Mechanism = "TD2,TDNEGO,ldap", Users = { ["dbc"] = "dbc" } }))
            {
                server.Start();
                // Ends with "Password=" so that each case appends its own password; pooling is off
                // so the second open logs on instead of reusing the first session.
                string connectionString = "Data Source=127.0.0.1;Port Number=" + server.Port + ";SslMode=Disable;Connection Pooling=false;Authentication Mechanism=LDAP;User Id=dbc;Password=";
                using (TdConnection connection = new TdConnection(connectionString + "dbc"))
                {
                    connection.Open();
                    Assert.Equal(42, RunsQuery(connection));
                }
                using (TdConnection connection = new TdConnection(connectionString + "wrong"))
                {
                    TdException e = Assert.Throws<TdException>(() => connection.Open());
                    // A wrong password under LDAP is refused with the same number as under TD2.
                    Assert.Equal(8017, e.Errors[0].Number);
                }
            }
        }

        [Fact]
        public void DataEncryption_EveryMessageTravelsWrappedAndWorks()
        {
            int before = _fixture.Server.WrappedMessages;
            // The keyword is appended to the fixture's string, so this is a TD2 logon on the plain
            // port with Data Encryption added.
            using (TdConnection connection = _fixture.Open("Data Encryption=true"))
            {
                // Run twice so that at least two requests travel after the logon.
                Assert.Equal(42, RunsQuery(connection));
                Assert.Equal(42, RunsQuery(connection));
            }
            // The logon, both requests and the logoff.
            Assert.True(_fixture.Server.WrappedMessages - before >= 4, "wrapped: " + (_fixture.Server.WrappedMessages - before));
        }

        [Fact]
        public void SslModeRequire_OpensOverTlsAndWebSocket()
        {
            int before = _fixture.Server.WrappedMessages;
            // The plain port named here is not used: TLS goes to the HTTPS port.
            using (TdConnection connection = new TdConnection("Data Source=127.0.0.1;Port Number=1;HttpsPortNumber=" + _fixture.Server.HttpsPort +
                                                              ";User Id=dbc;Password=dbc;SslMode=Require;Authentication Mechanism=TD2"))
            {
                // Port Number=1 would fail if it were used, so a successful Open shows that the
                // TLS path took HttpsPortNumber.
                connection.Open();
                Assert.Equal(ConnectionState.Open, connection.State);
                Assert.Equal(42, RunsQuery(connection));
            }
            // Over TLS the logon needs no wrapping of its own.
            Assert.Equal(before, _fixture.Server.WrappedMessages);
        }

        [Fact]
        public void Proxy_TunnelsTheTlsConnection_AndRefusesWrongProxyCredentials()
        {
            // Ends with "HttpsProxyPassword=" so that the two cases differ only in the proxy
            // password appended; the proxy stands between the client and the server's HTTPS port.
            string tls = "Data Source=127.0.0.1;HttpsPortNumber=" + _fixture.Server.HttpsPort + ";User Id=dbc;Password=dbc;SslMode=Require;" +
                         "Authentication Mechanism=TD2;HttpsProxy=http://127.0.0.1:" + _fixture.Proxy.Port + ";HttpsProxyUser=proxyuser;HttpsProxyPassword=";
            // Read first because the shared proxy may already have made tunnels for other tests.
            int tunnels = _fixture.Proxy.Tunnels;
            using (TdConnection connection = new TdConnection(tls + "proxypass"))
            {
                connection.Open();
                Assert.Equal(42, RunsQuery(connection));
            }
            Assert.Equal(tunnels + 1, _fixture.Proxy.Tunnels);
            // The CONNECT target is the server's HTTPS port, which shows that the tunnel carried
            // the TLS connection.
            Assert.Equal("127.0.0.1:" + _fixture.Server.HttpsPort, _fixture.Proxy.LastDestination);

            using (TdConnection connection = new TdConnection(tls + "wrong"))
            {
                TdException e = Assert.Throws<TdException>(() => connection.Open());
                // 100197 is the number expected when the proxy refuses the credentials.
                Assert.Equal(100197, e.Errors[0].Number);
            }
        }
    }
}
