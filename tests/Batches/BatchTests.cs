/*
 * Exercises TdDataAdapter.Update against an items table that the constructor creates with keys 1,
 * 2 and 3 in a fresh StandInSession. xUnit builds a new instance for each test, so every test
 * starts from those three rows and Dispose closes its session. Adapter builds an adapter whose
 * insert and update commands bind k and v from each DataRow. A test fills a DataTable, edits or
 * adds rows, calls Update, then reads the stored rows back through Table to compare.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Batches
{
    /// <summary>
    /// TdDataAdapter.Update with batches: rows sent as multi-statement requests (TeraMultiStatmentBatch)
    /// and, for seven or more commands of one text, as one iterated request of a parameter array
    /// (TeraParameterArrayBatch, PclMultiIndicDataGroup/PclIteratedRequest); a row the database refuses
    /// gets its error and the others are written.
    /// </summary>
    public class BatchTests : IDisposable
    {
        /// <summary>
        /// Opened per test instance, so no rows carry over between tests.
        /// </summary>
        private readonly StandInSession _db = new StandInSession();

        public BatchTests()
        {
            _db.Execute("CREATE TABLE items (k INTEGER NOT NULL PRIMARY KEY, v VARCHAR(20))");
            // Row counts asserted later build on these three rows; for example, 23 is these 3 plus
            // 20 inserted rows.
            _db.Execute("INSERT INTO items VALUES (1, 'one'); INSERT INTO items VALUES (2, 'two'); INSERT INTO items VALUES (3, 'three')");
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        private TdDataAdapter Adapter(int batchSize)
        {
            // UpdateBatchSize 0 lets the adapter put as many rows as it can in one batch, while 3
            // caps each batch at three rows.
            TdDataAdapter adapter = new TdDataAdapter("SELECT k, v FROM items ORDER BY k", _db.Connection) { UpdateBatchSize = batchSize };

            // With None the adapter reads nothing back into the DataRow after the statement runs.
            TdCommand insert = new TdCommand("INSERT INTO items (k, v) VALUES (?, ?)", _db.Connection) { UpdatedRowSource = UpdateRowSource.None };
            // The ? markers are positional, so the order of Add must match the order of the
            // markers in the text.
            insert.Parameters.Add(new TdParameter("k", TdType.Integer, 0, "k"));
            insert.Parameters.Add(new TdParameter("v", TdType.VarChar, 20, "v"));
            adapter.InsertCommand = insert;

            TdCommand update = new TdCommand("UPDATE items SET v = ? WHERE k = ?", _db.Connection) { UpdatedRowSource = UpdateRowSource.None };
            update.Parameters.Add(new TdParameter("v", TdType.VarChar, 20, "v"));
            // The key comes from the row's Original version, so the WHERE clause finds the stored
            // row even if k was edited in the DataTable.
            update.Parameters.Add(new TdParameter("k", TdType.Integer, 0, "k") { SourceVersion = DataRowVersion.Original });
            adapter.UpdateCommand = update;
            return adapter;
        }

        private Dictionary<int, string> Table()
        {
            // Keys pass through Convert.ToInt32, so the dictionary's key type does not depend on
            // the CLR type the reader returns for INTEGER.
            return _db.Rows("SELECT k, v FROM items ORDER BY k").ToDictionary(r => Convert.ToInt32(r[0]), r => (string)r[1]);
        }

        [Fact]
        public void UpdateWithBatchSizeWritesEveryRow()
        {
            // This gives four changes: rows 1 and 3 become updates, and keys 4 and 5 become
            // inserts.
            TdDataAdapter adapter = Adapter(3);
            DataTable table = new DataTable();
            adapter.Fill(table);
            table.Rows[0]["v"] = "uno";
            table.Rows[2]["v"] = "tres";
            table.Rows.Add(4, "four");
            table.Rows.Add(5, "five");

            // Row 2 is unchanged and is not sent, so Update reports 2 updated plus 2 inserted,
            // which is 4.
            Assert.Equal(4, adapter.Update(table));

            Assert.Equal(new Dictionary<int, string> { { 1, "uno" }, { 2, "two" }, { 3, "tres" }, { 4, "four" }, { 5, "five" } }, Table());
            Assert.False(table.HasErrors);
        }

        [Fact]
        public void ParameterArrayInsertWritesEveryRow()
        {
            // With batch size 0, all 20 inserts of one text can go together, well over the seven
            // the class summary gives for a parameter array.
            TdDataAdapter adapter = Adapter(0);
            DataTable table = new DataTable();
            adapter.Fill(table);
            for (int k = 10; k < 30; k++)
            {
                table.Rows.Add(k, "v" + k);
            }

            Assert.Equal(20, adapter.Update(table));

            Dictionary<int, string> stored = Table();
            // The three starting rows plus the 20 inserted rows make 23.
            Assert.Equal(23, stored.Count);
            Assert.All(Enumerable.Range(10, 20), k => Assert.Equal("v" + k, stored[k]));
        }

        /// <summary>
        /// A row whose key exists already: with ContinueUpdateOnError the row gets the database's
        /// error and every other row is written, in a multi-statement request (3 rows) and in a
        /// parameter array (10 rows) alike; without it the Update fails with that error.
        /// </summary>
        [Theory]
        [InlineData(3)]
        [InlineData(10)]
        public void FailingRowGetsItsErrorAndTheOthersAreWritten(int rows)
        {
            TdDataAdapter adapter = Adapter(0);
            adapter.ContinueUpdateOnError = true;
            DataTable table = new DataTable();
            adapter.Fill(table);
            // The failing row sits in the middle: index 1 of 3 rows or index 5 of 10, so rows on
            // both sides must still be written.
            int failing = rows / 2;
            List<DataRow> added = new List<DataRow>();
            for (int i = 0; i < rows; i++)
            {
                // Key 2 already exists, so only that row collides; the others use keys 100 and up,
                // away from 1 to 3.
                added.Add(table.Rows.Add(i == failing ? 2 : 100 + i, "new" + i));
            }

            Assert.Equal(rows - 1, adapter.Update(table));

            Assert.Contains("2801", added[failing].RowError);
            Assert.All(added.Where(r => r != added[failing]), r => Assert.False(r.HasErrors));
            Dictionary<int, string> stored = Table();
            // For 10 rows this is 3 + 9 = 12; the duplicate row adds nothing.
            Assert.Equal(3 + rows - 1, stored.Count);
            // The refused insert leaves the existing row's value in place.
            Assert.Equal("two", stored[2]);
            Assert.All(Enumerable.Range(0, rows).Where(i => i != failing), i => Assert.Equal("new" + i, stored[100 + i]));

            // This is a fresh adapter with ContinueUpdateOnError left off, so the duplicate key 3
            // stops Update with an exception instead of a row error.
            TdDataAdapter stopping = Adapter(0);
            DataTable again = new DataTable();
            stopping.Fill(again);
            again.Rows.Add(3, "dup");
            TdException e = Assert.Throws<TdException>(() => stopping.Update(again));
            Assert.Equal(2801, e.Errors[0].Number);
        }
    }
}
