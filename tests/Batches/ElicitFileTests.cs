using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Batches
{
    /// <summary>
    /// A statement that names a client file (an external function whose EXTERNAL NAME has CS!...): the
    /// database elicits the file, the connection's OpenFile event supplies it, CloseFile follows, and
    /// the database keeps what it received (SHOW FUNCTION gives it back).
    /// </summary>
    public class ElicitFileTests : IDisposable
    {
        private const string CreateFunction =
            "CREATE FUNCTION plusone (x INTEGER) RETURNS INTEGER LANGUAGE C NO SQL PARAMETER STYLE TD_GENERAL " +
            "EXTERNAL NAME 'CS!plusone!/src/plusone.c!F!plusone'";

        private readonly StandInSession _db = new StandInSession();

        public void Dispose()
        {
            _db.Dispose();
        }

        [Fact]
        public void OpenFileSuppliesTheFileTheDatabaseAsksFor()
        {
            // Larger than one request message, so it goes in several ElicitDataResponse messages.
            string source = string.Concat(Enumerable.Range(0, 60000).Select(i => "int plusone_" + i + "(int x) { return x + 1; }\n"));
            List<TdFileEventArgs> opened = new List<TdFileEventArgs>();
            List<TdFileEventArgs> closed = new List<TdFileEventArgs>();
            _db.Connection.OpenFile += (sender, e) =>
            {
                opened.Add(e);
                e.FileStream = new MemoryStream(Encoding.ASCII.GetBytes(source));
            };
            _db.Connection.CloseFile += (sender, e) => closed.Add(e);

            _db.Execute(CreateFunction);

            TdFileEventArgs file = Assert.Single(opened);
            Assert.Equal("/src/plusone.c", file.FileName);
            Assert.Equal(FileType.Source, file.FileType);
            Assert.Equal(SourceLanguage.C, file.SourceLanguage);
            Assert.Same(file, Assert.Single(closed));
            Assert.Equal(CreateFunction + source, string.Concat(_db.Rows("SHOW FUNCTION plusone").Select(r => (string)r[0])));
        }

        [Fact]
        public void NoFileFailsTheStatementAndKeepsTheSession()
        {
            _db.Connection.OpenFile += (sender, e) => { };

            Assert.Throws<TdException>(() => _db.Execute(CreateFunction));

            Assert.Equal(5589, Assert.Throws<TdException>(() => _db.Rows("SHOW FUNCTION plusone")).Errors[0].Number);
        }
    }
}
