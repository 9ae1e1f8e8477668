/*
 * Each test gets a session whose constructor creates a calls table and the addup procedure. addup
 * sums a and b into total, increments counter, sets label from the sum and records a and b in
 * calls. Procedure builds a TdCommand with CommandType.StoredProcedure, so its text is just the
 * procedure name and the added parameters supply the arguments in order. The tests read back OUT,
 * INOUT and result-set values, derive parameters, create procedures from long text, and check that
 * a failed CALL comes back as an error and leaves no rows.
 */
using System;
using System.Data;
using System.Linq;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Batches
{
    /// <summary>
    /// Stored procedures through CommandType.StoredProcedure (the CALL TdCommand builds, its OUT and
    /// INOUT values read back), dynamic result sets through NextResult, DeriveParameters from HELP
    /// PROCEDURE, and ExecuteCreateProcedure (MultiTsr segments with the SPOptions parcel).
    /// </summary>
    public class ProcedureTests : IDisposable
    {
        private readonly StandInSession _db = new StandInSession();

        /// <summary>
        /// With a=4 and b=9: total is 13, doubled is 26, counter gains 1, and since 13 &gt; 10 the
        /// label is 'big 26'. With a=1 and b=2, total is 3 and the label is 'small'.
        /// </summary>
        private const string AddUp =
            "CREATE PROCEDURE addup (IN a INTEGER, IN b INTEGER, OUT total INTEGER, INOUT counter INTEGER, OUT label VARCHAR(30))\n" +
            "BEGIN\n" +
            "  DECLARE doubled INTEGER DEFAULT 0;\n" +
            "  SET total = a + b;\n" +
            "  SET doubled = total * 2;\n" +
            "  SET counter = counter + 1;\n" +
            "  IF total > 10 THEN\n" +
            "    SET label = 'big ' || CAST(doubled AS VARCHAR(10));\n" +
            "  ELSE\n" +
            "    SET label = 'small';\n" +
            "  END IF;\n" +
            "  INSERT INTO calls (a, b) VALUES (:a, :b);\n" +
            "END;";

        public ProcedureTests()
        {
            _db.Execute("CREATE TABLE calls (a INTEGER, b INTEGER)");
            // It is created in the constructor, so every test can call addup without creating it
            // first.
            _db.Execute(AddUp);
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        private TdCommand Procedure(string name)
        {
            return new TdCommand(name, _db.Connection) { CommandType = CommandType.StoredProcedure };
        }

        [Fact]
        public void CallReturnsOutAndInOutValues()
        {
            TdCommand call = Procedure("addup");
            call.Parameters.Add(new TdParameter("a", 4));
            call.Parameters.Add(new TdParameter("b", 9));
            // An Output parameter sends no value in; its TdType tells the provider what type the
            // returned value has.
            TdParameter total = call.Parameters.Add(new TdParameter("total", TdType.Integer) { Direction = ParameterDirection.Output });
            // The procedure adds 1 to counter, so the 5 sent in comes back as 6.
            TdParameter counter = call.Parameters.Add(new TdParameter("counter", TdType.Integer) { Direction = ParameterDirection.InputOutput, Value = 5 });
            // Size 30 matches the procedure's VARCHAR(30), so 'big 26' fits.
            TdParameter label = call.Parameters.Add(new TdParameter("label", TdType.VarChar, 30) { Direction = ParameterDirection.Output });

            call.ExecuteNonQuery();

            Assert.Equal(13, Convert.ToInt32(total.Value));
            Assert.Equal(6, Convert.ToInt32(counter.Value));
            Assert.Equal("big 26", label.Value);
            // Exactly one row proves the body's INSERT ran once, with the values passed in.
            object[] stored = Assert.Single(_db.Rows("SELECT a, b FROM calls"));
            Assert.Equal(new[] { 4, 9 }, stored.Select(Convert.ToInt32));
        }

        [Fact]
        public void DynamicResultSetsComeThroughNextResult()
        {
            _db.Execute("CREATE TABLE items (k INTEGER, v VARCHAR(10))");
            _db.Execute("INSERT INTO items VALUES (1, 'a'); INSERT INTO items VALUES (2, 'b'); INSERT INTO items VALUES (3, 'c')");
            _db.Execute(
                "CREATE PROCEDURE listitems (IN minimum INTEGER, OUT matching INTEGER)\n" +
                "DYNAMIC RESULT SETS 2\n" +
                "BEGIN\n" +
                "  DECLARE c1 CURSOR WITH RETURN ONLY FOR SELECT k, v FROM items WHERE k >= :minimum ORDER BY k;\n" +
                "  DECLARE c2 CURSOR WITH RETURN ONLY FOR SELECT COUNT(*) AS n FROM items;\n" +
                "  SELECT COUNT(*) INTO :matching FROM items WHERE k >= :minimum;\n" +
                "  OPEN c1;\n" +
                "  OPEN c2;\n" +
                "END;");

            TdCommand call = Procedure("listitems");
            call.Parameters.Add(new TdParameter("minimum", 2));
            TdParameter matching = call.Parameters.Add(new TdParameter("matching", TdType.Integer) { Direction = ParameterDirection.Output });
            using (TdDataReader reader = call.ExecuteReader())
            {
                // The OUT value is already set when ExecuteReader returns, before any row is read.
                // With minimum 2, keys 2 and 3 match, so the value is 2.
                Assert.Equal(2, Convert.ToInt32(matching.Value));
                Assert.True(reader.Read());
                Assert.Equal(2, Convert.ToInt32(reader.GetValue(0)));
                Assert.Equal("b", reader.GetString(1));
                Assert.True(reader.Read());
                Assert.Equal("c", reader.GetString(1));
                Assert.False(reader.Read());

                // The second result set is c2's count over all items, which is 3.
                Assert.True(reader.NextResult());
                Assert.True(reader.Read());
                Assert.Equal(3, Convert.ToInt32(reader.GetValue(0)));
                // The procedure declares and opens only two cursors, so there is no third result
                // set.
                Assert.False(reader.NextResult());
            }
        }

        [Fact]
        public void DeriveParametersReadsHelpProcedure()
        {
            TdCommand call = Procedure("addup");
            // Parameters are filled from the procedure's definition in declaration order, with
            // their directions, types and sizes.
            TdCommandBuilder.DeriveParameters(call);

            Assert.Equal(new[] { "a", "b", "total", "counter", "label" }, call.Parameters.Cast<TdParameter>().Select(p => p.ParameterName));
            Assert.Equal(
                new[] { ParameterDirection.Input, ParameterDirection.Input, ParameterDirection.Output, ParameterDirection.InputOutput, ParameterDirection.Output },
                call.Parameters.Cast<TdParameter>().Select(p => p.Direction));
            Assert.Equal(TdType.Integer, call.Parameters[0].TdType);
            Assert.Equal(TdType.VarChar, call.Parameters[4].TdType);
            Assert.Equal(30, call.Parameters[4].Size);

            call.Parameters[0].Value = 1;
            call.Parameters[1].Value = 2;
            // counter is INOUT, so it needs a value; total and label are Output and are left
            // unset.
            call.Parameters[3].Value = 0;
            call.ExecuteNonQuery();
            // 1 + 2 = 3, which is not greater than 10, so the label takes the ELSE branch.
            Assert.Equal(3, Convert.ToInt32(call.Parameters[2].Value));
            Assert.Equal("small", call.Parameters[4].Value);
        }

        /// <summary>
        /// ExecuteCreateProcedure sends a text longer than one segment in several MultiTsr segments;
        /// with saveSourceText the database keeps the text (SHOW PROCEDURE gives it whole), without
        /// it the procedure runs but its text is not kept.
        /// </summary>
        [Fact]
        public void CreateProcedureSendsLongTextInSegments()
        {
            // The 150000-character comment makes the text longer than one segment, so it has to be
            // sent in several.
            string text = "CREATE PROCEDURE longone (OUT n INTEGER)\nBEGIN\n  /* " + new string('x', 150000) + " */\n  SET n = 42;\nEND;";
            TdCommand create = new TdCommand(text, _db.Connection);
            // true asks the database to keep the source text; the call is expected to return 0.
            Assert.Equal(0, create.ExecuteCreateProcedure(true));
            TdCommand unsaved = new TdCommand("CREATE PROCEDURE unsaved (OUT n INTEGER) BEGIN SET n = 7; END;", _db.Connection);
            unsaved.ExecuteCreateProcedure(false);

            TdCommand call = Procedure("longone");
            TdParameter n = call.Parameters.Add(new TdParameter("n", TdType.Integer) { Direction = ParameterDirection.Output });
            call.ExecuteNonQuery();
            Assert.Equal(42, Convert.ToInt32(n.Value));
            Assert.Equal(text, string.Concat(_db.Rows("SHOW PROCEDURE longone").Select(r => (string)r[0])));

            // The procedure runs even though its text was not kept; ExecuteScalar returns the
            // first value of the reply, the OUT value 7.
            Assert.Equal(7, Convert.ToInt32(new TdCommand("CALL unsaved(n)", _db.Connection).ExecuteScalar()));
            // Because the text of unsaved was not kept, SHOW PROCEDURE fails with this error
            // number.
            Assert.Equal(5535, Assert.Throws<TdException>(() => _db.Rows("SHOW PROCEDURE unsaved")).Errors[0].Number);
        }

        /// <summary>
        /// A CALL of a procedure that does not exist, and a procedure whose statement fails: the
        /// failure comes back and what the CALL did before it is undone.
        /// </summary>
        [Fact]
        public void FailuresComeBackAndUndoTheCall()
        {
            // nosuch was never created, so the CALL fails with this error number.
            Assert.Equal(5495, Assert.Throws<TdException>(() => _db.Execute("CALL nosuch(1)")).Errors[0].Number);

            _db.Execute("CREATE TABLE keys (k INTEGER NOT NULL PRIMARY KEY)");
            // The second INSERT repeats the same key against the primary key, so it fails after
            // the first INSERT succeeded.
            _db.Execute("CREATE PROCEDURE twice (IN k INTEGER) BEGIN INSERT INTO keys VALUES (:k); INSERT INTO keys VALUES (:k); END;");
            Assert.Equal(2801, Assert.Throws<TdException>(() => _db.Execute("CALL twice(5)")).Errors[0].Number);
            // The first INSERT's row is gone too: the failed CALL's earlier work was undone.
            Assert.Empty(_db.Rows("SELECT k FROM keys"));
        }
    }
}
