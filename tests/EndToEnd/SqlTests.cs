/*
 * Runs SQL through the provider's command, reader, transaction and adapter types against the
 * shared StandInServer, then checks the typed values, nulls, error numbers and row counts that
 * come back. Each test opens its own connection through StandInFixture.Open. It uses the
 * statically imported Execute for statements whose only result is a row count, and Column to
 * gather the first column of every row. Each test also creates tables of its own, with names that
 * start e2e_, because the server is shared by every class in the StandIn collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Teradata.Client.Provider;
using Xunit;
using static Security.Tests.EndToEnd.StandInFixture;

namespace Security.Tests.EndToEnd
{
    /// <summary>
    /// SQL through TdCommand, TdDataReader, TdTransaction and TdDataAdapter against the stand-in
    /// server, which runs it on SQLite.
    /// </summary>
    [Collection("StandIn")]
    public class SqlTests
    {
        private readonly StandInFixture _fixture;

        /// <summary>
        /// xUnit passes in the one StandInFixture of the StandIn collection.
        /// </summary>
        public SqlTests(StandInFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Gathers column 0 of every row in the order the reader returns them; a null arrives as
        /// DBNull.Value and an empty result gives an empty list. Reader and command are disposed
        /// before returning, even on an exception, so the session is free for the next request.
        /// </summary>
        private static List<object> Column(TdConnection connection, string sql)
        {
            List<object> values = new List<object>();
            using (TdCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                using (TdDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        values.Add(reader.GetValue(0));
                    }
                }
            }
            return values;
        }

        [Fact]
        public void CreateInsertSelect_WithParameters_ReadsTypedValuesAndNulls()
        {
            using (TdConnection connection = _fixture.Open())
            {
                // Five columns of distinct types, so that the field-type check below can match
                // each one to its CLR type.
                Execute(connection, "CREATE TABLE e2e_emp (id INTEGER NOT NULL, name VARCHAR(30), salary DECIMAL(10,2), hired DATE, score FLOAT)");
                // Precision and Scale are set so that 1234.5 goes as DECIMAL(10,2).
                TdParameter salary = new TdParameter("salary", TdType.Decimal) { Precision = 10, Scale = 2, Value = 1234.5m };
                // Parameters bind to the ? markers in the order they are added, not by their
                // names.
                Assert.Equal(1, Execute(connection, "INSERT INTO e2e_emp VALUES (?, ?, ?, ?, ?)",
                    new TdParameter("id", 1), new TdParameter("name", TdType.VarChar, 30) { Value = "Ann" }, salary,
                    new TdParameter("hired", TdType.Date) { Value = new DateTime(2020, 1, 2) }, new TdParameter("score", 1.5)));
                // Row 2 sets only id, so its other four columns stay null for the loop below.
                Assert.Equal(1, Execute(connection, "INSERT INTO e2e_emp (id) VALUES (?)", new TdParameter("id", 2)));

                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT id, name, salary, hired, score FROM e2e_emp WHERE id >= ? ORDER BY id";
                    command.Parameters.Add(new TdParameter("min", 1));
                    using (TdDataReader reader = command.ExecuteReader())
                    {
                        // Field types come from the result's metadata and are readable before the
                        // first Read.
                        Assert.Equal(new[] { typeof(int), typeof(string), typeof(decimal), typeof(DateTime), typeof(double) },
                            new[] { reader.GetFieldType(0), reader.GetFieldType(1), reader.GetFieldType(2), reader.GetFieldType(3), reader.GetFieldType(4) });
                        Assert.True(reader.Read());
                        Assert.Equal(1, reader.GetInt32(0));
                        Assert.Equal("Ann", reader.GetString(1));
                        // Decimal equality ignores scale, so 1234.50m equals 1234.5m and this
                        // checks the amount, not the trailing zero.
                        Assert.Equal(1234.50m, reader.GetDecimal(2));
                        Assert.Equal(new DateTime(2020, 1, 2), reader.GetDateTime(3));
                        Assert.Equal(1.5, reader.GetDouble(4));

                        Assert.True(reader.Read());
                        Assert.Equal(2, reader.GetInt32(0));
                        // Columns 1 to 4 of row 2 were never set, so IsDBNull and GetValue must
                        // both report the null.
                        for (int i = 1; i < 5; i++)
                        {
                            Assert.True(reader.IsDBNull(i));
                            Assert.Equal(DBNull.Value, reader.GetValue(i));
                        }
                        // Only two rows exist at this point, so a third Read finds none.
                        Assert.False(reader.Read());
                    }
                }
                // A DateTimeOffset sent as TIME WITH TIME ZONE goes as its time and offset.
                Execute(connection, "INSERT INTO e2e_emp (id, name) VALUES (3, ?)", new TdParameter("at", TdType.TimeWithZone)
                    { Value = new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.FromHours(1)) });
                // Read back from a VARCHAR column, so the check sees the text the server stored:
                // time and offset, with no date part.
                Assert.Equal(new object[] { "03:04:05+01:00" }, Column(connection, "SELECT name FROM e2e_emp WHERE id = 3"));
            }
        }

        [Fact]
        public async Task ScalarAndAsyncForms_ReturnTheComputedValues()
        {
            using (TdConnection connection = _fixture.Open())
            {
                // A table of its own, so COUNT(*) below sees only this test's single row.
                Execute(connection, "CREATE TABLE e2e_async (id INTEGER, name VARCHAR(10))");
                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "INSERT INTO e2e_async VALUES (?, ?)";
                    command.Parameters.Add(new TdParameter("id", 7));
                    command.Parameters.Add(new TdParameter("name", "seven"));
                    // The async form returns the affected-row count just as ExecuteNonQuery does.
                    Assert.Equal(1, await command.ExecuteNonQueryAsync());

                    // Cleared so that the COUNT(*) statement, which has no markers, goes without
                    // parameters.
                    command.Parameters.Clear();
                    command.CommandText = "SELECT COUNT(*) FROM e2e_async";
                    Assert.Equal(1, Convert.ToInt32(command.ExecuteScalar()));

                    command.CommandText = "SELECT name FROM e2e_async WHERE id = ?";
                    // The same command object is reused; only its text and parameters change
                    // between runs.
                    command.Parameters.Add(new TdParameter("id", 7));
                    Assert.Equal("seven", await command.ExecuteScalarAsync());

                    using (TdDataReader reader = (TdDataReader)await command.ExecuteReaderAsync())
                    {
                        Assert.True(await reader.ReadAsync());
                        Assert.Equal("seven", reader.GetString(0));
                        Assert.False(await reader.ReadAsync());
                    }
                }
            }
        }

        [Fact]
        public void MultiStatementRequest_NextResultMovesThroughEachStatement()
        {
            using (TdConnection connection = _fixture.Open())
            using (TdCommand command = connection.CreateCommand())
            {
                // Two statements in one request: the first result has one column and the second
                // has two, so FieldCount follows NextResult.
                command.CommandText = "SELECT 1 AS a; SELECT 'x' AS b, 2 AS c";
                using (TdDataReader reader = command.ExecuteReader())
                {
                    Assert.Equal(1, reader.FieldCount);
                    Assert.True(reader.Read());
                    Assert.Equal(1, Convert.ToInt32(reader.GetValue(0)));
                    // Read returning false ends the first result but not the reader.
                    Assert.False(reader.Read());

                    Assert.True(reader.NextResult());
                    Assert.Equal(2, reader.FieldCount);
                    Assert.Equal("b", reader.GetName(0));
                    Assert.True(reader.Read());
                    Assert.Equal("x", reader.GetString(0));
                    // No third statement exists, so NextResult reports false.
                    Assert.False(reader.NextResult());
                }
            }
        }

        [Fact]
        public void SqlError_ArrivesAsTdExceptionWithTheServersCode_AndTheSessionGoesOn()
        {
            using (TdConnection connection = _fixture.Open())
            {
                // Column disposes its command and reader through using blocks, so they are
                // released even though ExecuteReader throws here.
                TdException e = Assert.Throws<TdException>(() => Column(connection, "SELECT * FROM e2e_nosuch"));
                // 3807 is the number expected for a query on a table that was never created.
                Assert.Equal(3807, e.Errors[0].Number);
                // The session answers right after the error; the expected list holds a boxed
                // Int32, so this also requires SELECT 3 to come back as Int32.
                Assert.Equal(new List<object> { 3 }, Column(connection, "SELECT 3"));
                // Two markers but only one parameter: the request fails with 3939 instead of
                // running.
                e = Assert.Throws<TdException>(() => Execute(connection, "SELECT ? + ?", new TdParameter("a", 1)));
                Assert.Equal(3939, e.Errors[0].Number);
                Assert.Equal(new List<object> { 3 }, Column(connection, "SELECT 3"));
            }
        }

        [Fact]
        public void CommandTimeout_OverTls_EndsTheRequestAndTheConnectionGoesOn()
        {
            // Prefer together with HttpsPortNumber is what puts this session on TLS; the fixture's
            // plain port is still named in the string.
            using (TdConnection connection = _fixture.Open("SslMode=Prefer;HttpsPortNumber=" + _fixture.Server.HttpsPort))
            using (TdCommand command = connection.CreateCommand())
            {
                // A count that runs for some seconds on SQLite.
                command.CommandText = "WITH RECURSIVE c(n) AS (SELECT 1 UNION ALL SELECT n + 1 FROM c WHERE n < 10000000) SELECT COUNT(*) FROM c";
                // One second is far shorter than the count above takes, so the timeout ends the
                // request first.
                command.CommandTimeout = 1;
                // 100049 is the number expected for the timed-out request.
                Assert.Equal(100049, Assert.Throws<TdException>(() => command.ExecuteScalar()).Errors[0].Number);
                // The same connection still answers, so the timeout ended only the request.
                Assert.Equal(new List<object> { 3 }, Column(connection, "SELECT 3"));
            }
        }

        [Fact]
        public void Transactions_CommitKeepsRollbackAndDisposeUndo()
        {
            using (TdConnection connection = _fixture.Open())
            {
                // Execute never sets a command's Transaction, so the statements below depend on
                // the open transaction applying to them without it.
                Execute(connection, "CREATE TABLE e2e_tx (id INTEGER)");
                using (TdTransaction tx = connection.BeginTransaction())
                {
                    Execute(connection, "INSERT INTO e2e_tx VALUES (1)");
                    tx.Commit();
                }
                using (TdTransaction tx = connection.BeginTransaction())
                {
                    Execute(connection, "INSERT INTO e2e_tx VALUES (2)");
                    // Inside the transaction the uncommitted row 2 is visible to this session, so
                    // two rows are counted.
                    Assert.Equal(2, Column(connection, "SELECT id FROM e2e_tx").Count);
                    tx.Rollback();
                }
                // Disposed with neither Commit nor Rollback, so row 3 has to be undone just like
                // the explicit rollback.
                using (connection.BeginTransaction())
                {
                    Execute(connection, "INSERT INTO e2e_tx VALUES (3)");
                }
                // Only the committed row 1 is left: row 2 was rolled back and row 3 was undone by
                // Dispose.
                Assert.Equal(new List<object> { 1 }, Column(connection, "SELECT id FROM e2e_tx"));
            }
        }

        [Fact]
        public void DataAdapter_FillsAndUpdatesWithBuilderCommands()
        {
            using (TdConnection connection = _fixture.Open())
            {
                // The primary key gives the command builder a column for the WHERE clauses of its
                // UPDATE and DELETE statements.
                Execute(connection, "CREATE TABLE e2e_adapt (id INTEGER NOT NULL PRIMARY KEY, name VARCHAR(20))");
                Execute(connection, "INSERT INTO e2e_adapt VALUES (1, 'one')");
                Execute(connection, "INSERT INTO e2e_adapt VALUES (2, 'two')");

                TdDataAdapter adapter = new TdDataAdapter("SELECT id, name FROM e2e_adapt ORDER BY id", connection);
                // The builder attaches to the adapter and supplies the insert, update and delete
                // commands that Update needs.
                TdCommandBuilder builder = new TdCommandBuilder(adapter);
                DataTable table = new DataTable();
                // Fill returns the count of rows it added, here the two inserted above.
                Assert.Equal(2, adapter.Fill(table));

                table.Rows[0]["name"] = "uno";
                table.Rows[1].Delete();
                table.Rows.Add(3, "three");
                // One row was modified, one deleted and one added, so Update reports 3.
                Assert.Equal(3, adapter.Update(table));
                Assert.Contains("UPDATE", builder.GetUpdateCommand().CommandText);

                DataTable again = new DataTable();
                adapter.Fill(again);
                // Row 2 is gone, row 1 is renamed and row 3 is new; ORDER BY id fixes the order
                // being compared.
                Assert.Equal(new[] { "1 uno", "3 three" }, new[] { again.Rows[0][0] + " " + again.Rows[0][1], again.Rows[1][0] + " " + again.Rows[1][1] });
            }
        }

        [Fact]
        public void Lobs_WrittenAsParametersAndReadBack()
        {
            // A fixed seed gives the same bytes on every run, so a failure can be repeated.
            byte[] bytes = new byte[3000];
            new Random(5).NextBytes(bytes);
            string text = new string('z', 2000) + " end";
            using (TdConnection connection = _fixture.Open())
            {
                Execute(connection, "CREATE TABLE e2e_lob (id INTEGER, b BLOB(10000), c CLOB(10000))");
                // The explicit TdType values make the byte array and the string go as the columns'
                // LOB types.
                Execute(connection, "INSERT INTO e2e_lob VALUES (?, ?, ?)", new TdParameter("id", 1),
                    new TdParameter("b", TdType.Blob) { Value = bytes }, new TdParameter("c", TdType.Clob) { Value = text });

                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT b, c FROM e2e_lob";
                    using (TdDataReader reader = command.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        // GetValue hands the BLOB back as a byte array, which is compared byte for
                        // byte.
                        Assert.Equal(bytes, (byte[])reader.GetValue(0));
                        Assert.Equal(text, reader.GetString(1));
                    }
                }
            }
        }
    }
}
