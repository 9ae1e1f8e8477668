using System;
using System.Collections.Generic;
using System.Data;
using Teradata.Client.Provider;

namespace Security.Tests.Batches
{
    /// <summary>A stand-in server and one open connection to it, for the tests of this folder.</summary>
    public sealed class StandInSession : IDisposable
    {
        private readonly StandIn.StandInServer _server = new StandIn.StandInServer();

        public StandInSession()
        {
            int port = _server.Start();
            // TD2, the stand-in's mechanism, named so the logon does not depend on the default one.
            Connection = new TdConnection("Data Source=127.0.0.1;Port Number=" + port + ";User Id=dbc;Password=dbc;SslMode=Disable;Authentication Mechanism=TD2");
            Connection.Open();
        }

        public TdConnection Connection { get; }

        public int Execute(string sql)
        {
            using (TdCommand command = new TdCommand(sql, Connection))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>The rows of a query, each as its values.</summary>
        public List<object[]> Rows(string sql)
        {
            List<object[]> rows = new List<object[]>();
            using (TdCommand command = new TdCommand(sql, Connection))
            using (TdDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    rows.Add(values);
                }
            }
            return rows;
        }

        public void Dispose()
        {
            Connection.Dispose();
            _server.Stop();
        }
    }
}
