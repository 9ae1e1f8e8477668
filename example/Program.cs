// Uses the provider as a caller would: connects to the database server named by the arguments or
// the environment (default: the stand-in server at 127.0.0.1, port 1025 and TLS port 1443, user
// dbc/dbc), creates a table, inserts rows with parameters, reads them back and prints them. With the
// default SslMode (Prefer) the TLS port is tried first, then the plain one.
//   dotnet run --project example -- [host] [port] [user] [password] [https-port]
//   (or TD_HOST, TD_PORT, TD_USER, TD_PASSWORD, TD_HTTPS_PORT)
using System;
using System.Globalization;
using Teradata.Client.Provider;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Each value comes from the argument at its position when that argument is present and
            // non-empty, then from the environment variable, then from the default, so passing ""
            // 1026 keeps the default host and sets only the port.
            string host = Setting(args, 0, "TD_HOST", "127.0.0.1");
            string port = Setting(args, 1, "TD_PORT", "1025");
            string user = Setting(args, 2, "TD_USER", "dbc");
            string password = Setting(args, 3, "TD_PASSWORD", "dbc");
            string httpsPort = Setting(args, 4, "TD_HTTPS_PORT", "1443");

            TdConnectionStringBuilder builder = new TdConnectionStringBuilder
            {
                DataSource = host,
                PortNumber = int.Parse(port, CultureInfo.InvariantCulture),
                HttpsPortNumber = int.Parse(httpsPort, CultureInfo.InvariantCulture),
                UserId = user,
                Password = password,
            };

            try
            {
                using (TdConnection connection = new TdConnection(builder.ConnectionString))
                {
                    connection.Open();
                    Console.WriteLine("Connected to " + host + ":" + port + ", database " + connection.Database + ", version " + connection.ServerVersion);

                    using (TdCommand command = connection.CreateCommand())
                    {
                        // The current UTC ticks make each run's table name new, so a run does not
                        // collide with a table left by an earlier one.
                        string table = "example_" + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
                        command.CommandText = "CREATE TABLE " + table + " (id INTEGER NOT NULL, name VARCHAR(40), price DECIMAL(9,2))";
                        command.ExecuteNonQuery();

                        // The one command is reused for every statement; the three ? markers are
                        // matched by the three parameters added below, in the same order.
                        command.CommandText = "INSERT INTO " + table + " (id, name, price) VALUES (?, ?, ?)";
                        TdParameter id = command.Parameters.Add(new TdParameter("id", TdType.Integer));
                        TdParameter name = command.Parameters.Add(new TdParameter("name", TdType.VarChar, 40));
                        TdParameter price = command.Parameters.Add(new TdParameter("price", TdType.Decimal) { Precision = 9, Scale = 2 });
                        object[][] rows =
                        {
                            new object[] { 1, "tea", 2.50m },
                            new object[] { 2, "coffee", 3.20m },
                            new object[] { 3, null, null },
                        };
                        // Each pass overwrites the values of the same three parameters and
                        // executes the insert again, one row per execution.
                        foreach (object[] row in rows)
                        {
                            id.Value = row[0];
                            // A C# null becomes DBNull.Value, the ADO.NET value for SQL NULL; the
                            // third row therefore stores NULL in both name and price.
                            name.Value = row[1] ?? DBNull.Value;
                            price.Value = row[2] ?? DBNull.Value;
                            command.ExecuteNonQuery();
                        }

                        // Clearing removes the three insert parameters, so only the one added next
                        // is bound to the single marker of the SELECT.
                        command.Parameters.Clear();
                        command.CommandText = "SELECT id, name, price FROM " + table + " WHERE id >= ? ORDER BY id";
                        // With 1 as the lower bound, all three inserted rows qualify and come back
                        // ordered by id.
                        command.Parameters.Add(new TdParameter("min", TdType.Integer) { Value = 1 });
                        using (TdDataReader reader = command.ExecuteReader())
                        {
                            // The header line uses the column names the reader reports and the
                            // same padded widths as the rows below it.
                            Console.WriteLine("{0,-4} {1,-10} {2,8}", reader.GetName(0), reader.GetName(1), reader.GetName(2));
                            while (reader.Read())
                            {
                                // Nullable columns are tested with IsDBNull before the typed
                                // getter and printed as (null); prices are formatted in the
                                // invariant culture with two decimals, giving 2.50 and 3.20 for
                                // the first two rows.
                                Console.WriteLine("{0,-4} {1,-10} {2,8}",
                                    reader.GetInt32(0),
                                    reader.IsDBNull(1) ? "(null)" : reader.GetString(1),
                                    reader.IsDBNull(2) ? "(null)" : reader.GetDecimal(2).ToString("0.00", CultureInfo.InvariantCulture));
                            }
                        }

                        // The DROP has no markers, so the SELECT's parameter is cleared first.
                        command.Parameters.Clear();
                        command.CommandText = "DROP TABLE " + table;
                        command.ExecuteNonQuery();
                    }
                }
                // 0 is returned only after every statement, including the DROP, has run.
                return 0;
            }
            catch (TdException e)
            {
                // Prints the number of the first entry in the exception's error list with its
                // message, and exits with 1.
                Console.Error.WriteLine("Error " + e.Errors[0].Number + ": " + e.Message);
                return 1;
            }
        }

        /// <summary>
        /// An argument is used only if the array reaches its index and it is non-empty; an unset or
        /// empty environment variable likewise falls through to the fallback.
        /// </summary>
        private static string Setting(string[] args, int index, string variable, string fallback)
        {
            if (args.Length > index && !string.IsNullOrEmpty(args[index]))
            {
                return args[index];
            }
            string value = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
