/*
 * Creates an items table and a macro, additem, that inserts its k and v and then selects that row
 * back. The test runs the macro three ways: with literals in the EXEC text, with ? parameters
 * bound by position, and with a named argument that leaves v to its default. It then checks that
 * all three rows are stored.
 */
using System;
using System.Linq;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Batches
{
    /// <summary>A macro run by EXEC with its arguments: literals, parameters of the command, names and defaults.</summary>
    public class MacroTests : IDisposable
    {
        private readonly StandInSession _db = new StandInSession();

        public void Dispose()
        {
            _db.Dispose();
        }

        [Fact]
        public void ExecRunsTheMacroWithItsArguments()
        {
            _db.Execute("CREATE TABLE items (k INTEGER, v VARCHAR(20))");
            _db.Execute(
                "CREATE MACRO additem (k INTEGER, v VARCHAR(20) DEFAULT 'none') AS (\n" +
                "  INSERT INTO items (k, v) VALUES (:k, :v);\n" +
                "  SELECT k, v FROM items WHERE k = :k;\n" +
                ");");

            // The macro's SELECT matches only the row just inserted, so exactly one row comes
            // back.
            object[] added = Assert.Single(_db.Rows("EXEC additem(1, 'one')"));
            Assert.Equal(1, Convert.ToInt32(added[0]));
            Assert.Equal("one", added[1]);

            TdCommand exec = new TdCommand("EXEC additem(?, ?)", _db.Connection);
            exec.Parameters.Add(new TdParameter("k", 2));
            exec.Parameters.Add(new TdParameter("v", "two"));
            exec.ExecuteNonQuery();
            // Only k is given, so v takes the macro's DEFAULT 'none', which later reads as "3
            // none".
            _db.Execute("EXEC additem(k = 3)");

            Assert.Equal(
                new[] { "1 one", "2 two", "3 none" },
                _db.Rows("SELECT k, v FROM items ORDER BY k").Select(r => Convert.ToInt32(r[0]) + " " + r[1]));
        }
    }
}
