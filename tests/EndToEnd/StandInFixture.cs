using System;
using StandIn;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.EndToEnd
{
    /// <summary>
    /// One stand-in database server (plain and TLS ports, TD2 logon, user dbc/dbc) and one HTTP
    /// CONNECT proxy for the tests of a class.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        public StandInFixture()
        {
            Server = new StandInServer();
            Server.Start();
            Proxy = new ConnectProxy { User = "proxyuser", Password = "proxypass" };
            Proxy.Start();
        }

        public StandInServer Server { get; }

        public ConnectProxy Proxy { get; }

        /// <summary>A connection string to the plain port; extra keywords are appended.</summary>
        public string ConnectionString(string extra = null, string password = "dbc")
        {
            return "Data Source=127.0.0.1;Port Number=" + Server.Port + ";User Id=dbc;Password=" + password +
                   ";SslMode=Disable;Authentication Mechanism=TD2;Connection Timeout=20" + (extra == null ? string.Empty : ";" + extra);
        }

        public TdConnection Open(string extra = null)
        {
            TdConnection connection = new TdConnection(ConnectionString(extra));
            connection.Open();
            return connection;
        }

        /// <summary>Runs a statement with its parameters; returns the count of rows it touched.</summary>
        public static int Execute(TdConnection connection, string sql, params TdParameter[] parameters)
        {
            using (TdCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.Parameters.AddRange(parameters);
                return command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            Proxy.Dispose();
            Server.Dispose();
        }
    }

    [CollectionDefinition("StandIn")]
    public sealed class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }
}
