using System;
using System.Collections.Generic;
using StandIn;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Negotiation
{
    /// <summary>
    /// A stand-in acting as the older (TD 5.1) gateway: single sign-on without the PRIDEVIK field,
    /// so the client asks for the logon methods (AuthMethods) and picks one with WpMechSelector_TD51.
    /// It runs TD2 and TDNEGO; only TD2 has a TD 5.1 method code (AuthTeradata).
    /// </summary>
    public sealed class LegacyGatewayServer : IDisposable
    {
        public LegacyGatewayServer()
        {
            Server = new StandInServer(new ServerSettings
            {
                Port = 0,
                Mechanism = "TD2,TDNEGO",
                LegacyAuthMethods = true,
                Users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "dbc", "dbc" } },
            });
            Server.Start();
        }

        public StandInServer Server { get; }

        public string ConnectionString(string rest)
        {
            return "Data Source=127.0.0.1;Port Number=" + Server.Port + ";SslMode=Disable;Connection Pooling=false;Connection Timeout=30;User Id=dbc;Password=dbc;" + rest;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    public class AuthMethodsTests : IClassFixture<LegacyGatewayServer>
    {
        // WpSessionMechErrServer: "The database does not support the authentication mechanism {0}."
        private const int MechanismNotOnServer = 100151;

        private readonly LegacyGatewayServer _server;

        public AuthMethodsTests(LegacyGatewayServer server)
        {
            _server = server;
        }

        [Fact]
        public void OlderGatewayLogsOnWithTheMethodItListsAndRunsAQuery()
        {
            int wrapped = _server.Server.WrappedMessages;
            using (TdConnection connection = new TdConnection(_server.ConnectionString(string.Empty)))
            {
                connection.Open();
                // The client default (TD2) is on the server's list; its key agreement protected the logon.
                Assert.True(_server.Server.WrappedMessages > wrapped);
                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT 3 + 4";
                    Assert.Equal(7, Convert.ToInt32(command.ExecuteScalar()));
                }
            }
        }

        [Fact]
        public void MechanismWithoutAMethodOnTheServerListIsRefused()
        {
            // TDNEGO runs on the server but has no TD 5.1 method code, so the older gateway does not
            // list it and the selector refuses it before the logon.
            TdException refused = Assert.Throws<TdException>(() =>
            {
                using (TdConnection connection = new TdConnection(_server.ConnectionString("Authentication Mechanism=TDNEGO")))
                {
                    connection.Open();
                }
            });
            Assert.Equal(MechanismNotOnServer, refused.Number);
            Assert.Contains("TDNEGO", refused.Message);
        }
    }
}
