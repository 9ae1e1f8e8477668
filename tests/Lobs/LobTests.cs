/*
 * Stores BLOB, CLOB and XML values through TdParameter and reads them back in three ways: through
 * locator objects from the reader, as streams under SequentialAccess, and as plain values. Each
 * test opens its own connection to the shared fixture server and writes into a table of its own.
 * LargeParameter_IsWrittenDeferredAndReadsBackEqual swaps the server's Logger to see what the
 * server received, and puts the previous one back in a finally block.
 * LocatorRead_KeepsTheRestOfTheReadersResponse shrinks the response buffer so that each value it
 * fetches is asked for while rows are still pending.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Security.Tests.EndToEnd;
using Teradata.Client.Provider;
using Xunit;
using static Security.Tests.EndToEnd.StandInFixture;

namespace Security.Tests.Lobs
{
    /// <summary>
    /// BLOB, CLOB and XML values on the stand-in server: read through locators (TdBlob, TdClob,
    /// TdXml), inline with SequentialAccess, and written as deferred parameters.
    /// </summary>
    [Collection("StandIn")]
    public class LobTests
    {
        private readonly StandInFixture _fixture;

        /// <summary>
        /// xUnit passes in the one StandInFixture of the StandIn collection.
        /// </summary>
        public LobTests(StandInFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Fills count bytes from a Random seeded with seed, so each test gets the same data on
        /// every run and tests with different seeds get different data.
        /// </summary>
        private static byte[] Bytes(int count, int seed)
        {
            byte[] bytes = new byte[count];
            new Random(seed).NextBytes(bytes);
            return bytes;
        }

        [Fact]
        public void LocatorColumns_ReadThroughTdBlobAndTdClob()
        {
            byte[] blob = Bytes(5000, 1);
            // 400 lines, each with a non-ASCII character, so the byte length differs from
            // clob.Length and a length counted in bytes would fail the checks.
            string clob = string.Concat(Enumerable.Range(0, 400).Select(i => "line " + i + " \u00e9\n"));
            using (TdConnection connection = _fixture.Open())
            {
                Execute(connection, "CREATE TABLE lob_locator (id INTEGER, b BLOB(100000), c CLOB(100000))");
                Execute(connection, "INSERT INTO lob_locator VALUES (?, ?, ?)", new TdParameter("id", 1),
                    new TdParameter("b", TdType.Blob) { Value = blob }, new TdParameter("c", TdType.Clob) { Value = clob });
                // Row 2 holds nulls in both LOB columns for the null checks at the end.
                Execute(connection, "INSERT INTO lob_locator VALUES (2, NULL, NULL)");

                // Declared outside the reader so that it can still be used after the reader is
                // closed.
                TdBlob kept;
                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT id, b, c FROM lob_locator ORDER BY id";
                    using (TdDataReader reader = command.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        // A null buffer asks for the length of the whole value.
                        Assert.Equal(blob.Length, reader.GetBytes(1, 0, null, 0, 0));
                        Assert.Equal(clob.Length, reader.GetChars(2, 0, null, 0, 0));
                        // Deliberately left undisposed past the reader; it is the locator used
                        // later to show that closing the reader invalidates it.
                        kept = reader.GetTdBlob(1);
                        using (TdBlob b = reader.GetTdBlob(1))
                        {
                            Assert.Equal(blob.Length, b.BaseStream.Length);
                            // Read(100) consumes the first 100 bytes, and the assertion after the
                            // BaseStream read expects that read to carry on from offset 100.
                            Assert.Equal(blob.Take(100), b.Read(100));
                            byte[] rest = new byte[blob.Length];
                            // The buffer is larger than the 4900 bytes left; n holds how many
                            // arrived, and only those are compared with the rest of blob.
                            int n = b.BaseStream.Read(rest, 0, rest.Length);
                            Assert.Equal(blob.Skip(100), rest.Take(n));
                        }
                        using (TdClob c = reader.GetTdClob(2))
                        {
                            // Length counts characters, so it matches clob.Length despite the
                            // accented characters.
                            Assert.Equal(clob.Length, c.Length);
                            Assert.Equal(clob.Substring(0, 10), new string(c.Read(10)));
                            // GetString must return the whole value even though Read(10) has
                            // already consumed its start.
                            Assert.Equal(clob, c.GetString());
                        }

                        Assert.True(reader.Read());
                        Assert.True(reader.IsDBNull(1));
                        // On a null column GetTdClob returns an object with IsNull set instead of
                        // throwing.
                        Assert.True(reader.GetTdClob(2).IsNull);
                    }
                }

                // Closing the reader released the response, and its locators with it.
                TdException stale = Assert.Throws<TdException>(() => kept.Read(10));
                // 7474 is the number expected when a locator is read after its response was
                // released.
                Assert.Equal(7474, stale.Errors[0].Number);
                // Disposing the stale locator must not throw.
                kept.Dispose();
            }
        }

        [Fact]
        public void SequentialAccess_ReadsLargeValuesInlineThroughGetStreamAndGetTextReader()
        {
            byte[] blob = Bytes(150000, 2);
            // 20000 entries with non-ASCII characters, so the CLOB's byte length exceeds its
            // character count.
            string clob = string.Concat(Enumerable.Range(0, 20000).Select(i => "\u00e9t\u00e9 " + i + ";"));
            using (TdConnection connection = _fixture.Open())
            {
                Execute(connection, "CREATE TABLE lob_inline (id INTEGER, b BLOB, c CLOB)");
                Execute(connection, "INSERT INTO lob_inline VALUES (?, ?, ?)", new TdParameter("id", 1),
                    new TdParameter("b", TdType.Blob) { Value = blob }, new TdParameter("c", TdType.Clob) { Value = clob });

                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT id, b, c FROM lob_inline";
                    // SequentialAccess hands values over in column order, so columns 0, 1 and 2
                    // are read in that order.
                    using (TdDataReader reader = command.ExecuteReader(CommandBehavior.SequentialAccess))
                    {
                        Assert.True(reader.Read());
                        Assert.Equal(1, reader.GetInt32(0));
                        // Under SequentialAccess no locator is offered, so GetTdBlob throws
                        // InvalidCastException and the value is taken as a stream.
                        Assert.Throws<InvalidCastException>(() => reader.GetTdBlob(1));
                        MemoryStream copy = new MemoryStream();
                        // CopyTo drains the stream, so all 150000 bytes are compared.
                        reader.GetStream(1).CopyTo(copy);
                        Assert.Equal(blob, copy.ToArray());
                        Assert.Equal(clob, reader.GetTextReader(2).ReadToEnd());
                        Assert.False(reader.Read());
                    }
                }
            }
        }

        [Fact]
        public void XmlColumn_ReadThroughTdXmlLocator()
        {
            // The 500 extra elements make the value large, and the é in item checks character
            // decoding through the XML reader.
            string xml = "<order id=\"7\"><item>caf\u00e9</item>" + string.Concat(Enumerable.Range(0, 500).Select(i => "<n>" + i + "</n>")) + "</order>";
            using (TdConnection connection = _fixture.Open())
            {
                Execute(connection, "CREATE TABLE lob_xml (id INTEGER, x XML)");
                // This value is sent from a StringReader; the inserts further down send XML as a
                // string.
                Execute(connection, "INSERT INTO lob_xml VALUES (?, ?)", new TdParameter("id", 1), new TdParameter("x", TdType.Xml) { Value = new StringReader(xml) });

                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT x FROM lob_xml";
                    using (TdDataReader reader = command.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        using (TdXml value = reader.GetTdXml(0))
                        {
                            // Value gives the whole document as text, equal to what was inserted.
                            Assert.Equal(xml, value.Value);
                            // CreateXmlReader parses the same value, so ReadToFollowing finds item
                            // and its text.
                            using (System.Xml.XmlReader xmlReader = value.CreateXmlReader())
                            {
                                Assert.True(xmlReader.ReadToFollowing("item"));
                                Assert.Equal("caf\u00e9", xmlReader.ReadElementContentAsString());
                            }
                        }
                    }
                }

                // A string value is sent too: inline when it fits in the request, deferred when not.
                string large = "<o>" + new string('z', 1500000) + "</o>";
                // The same few thousand characters, now as a string: the case the comment above
                // calls inline.
                Execute(connection, "INSERT INTO lob_xml VALUES (?, ?)", new TdParameter("id", 2), new TdParameter("x", TdType.Xml) { Value = xml });
                // large is 1500007 characters long (1500000 z characters plus the seven of <o> and
                // </o>), which falls on the deferred side.
                Execute(connection, "INSERT INTO lob_xml VALUES (?, ?)", new TdParameter("id", 3), new TdParameter("x", TdType.Xml) { Value = large });
                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT x FROM lob_xml WHERE id > 1 ORDER BY id";
                    using (TdDataReader reader = command.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        // GetString reads an XML column's text directly, without a TdXml.
                        Assert.Equal(xml, reader.GetString(0));
                        Assert.True(reader.Read());
                        Assert.Equal(large, reader.GetString(0));
                    }
                }
            }
        }

        [Fact]
        public void LargeParameter_IsWrittenDeferredAndReadsBackEqual()
        {
            // 1300000 bytes, and the server's log line must report exactly this count.
            byte[] blob = Bytes(1300000, 3);
            using (TdConnection connection = _fixture.Open())
            {
                Execute(connection, "CREATE TABLE lob_deferred (id INTEGER, b BLOB)");
                // The previous Logger is kept so that the shared server's logging is restored even
                // if the insert throws.
                Action<string> logger = _fixture.Server.Logger;
                StringBuilder log = new StringBuilder();
                // Lines logged during the insert go into log, which is the only view of whether
                // the server asked for the value deferred.
                _fixture.Server.Logger = line => log.AppendLine(line);
                try
                {
                    Execute(connection, "INSERT INTO lob_deferred VALUES (?, ?)", new TdParameter("id", 1), new TdParameter("b", TdType.Blob) { Value = blob });
                }
                finally
                {
                    _fixture.Server.Logger = logger;
                }
                // Too large for the row: the server elicited it.
                Assert.Contains("received 1300000 bytes of deferred LOB", log.ToString());

                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT b FROM lob_deferred WHERE id = 1";
                    using (TdDataReader reader = command.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        using (TdBlob value = reader.GetTdBlob(0))
                        {
                            // BaseStream.Length reports the full size before any byte is read.
                            Assert.Equal(blob.Length, value.BaseStream.Length);
                            MemoryStream copy = new MemoryStream();
                            value.BaseStream.CopyTo(copy);
                            Assert.Equal(blob, copy.ToArray());
                        }
                    }
                }
            }
        }

        [Fact]
        public void LocatorRead_KeepsTheRestOfTheReadersResponse()
        {
            // An 8192-byte response buffer spreads the 1000 rows over many responses, so rows are
            // still unsent when values are fetched.
            using (TdConnection connection = _fixture.Open("Response Buffer Size=8192"))
            {
                Execute(connection, "CREATE TABLE lob_kept (id INTEGER, b BLOB)");
                // randomblob(i % 50) gives row i a random BLOB whose length follows i % 50; row 1
                // and row 101, for example, hold one byte each.
                Execute(connection, "INSERT INTO lob_kept WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 1000) SELECT i, randomblob(i % 50) FROM n");

                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT id, b FROM lob_kept ORDER BY id";
                    using (TdDataReader reader = command.ExecuteReader())
                    {
                        int rows = 0;
                        while (reader.Read())
                        {
                            rows++;
                            // ORDER BY id makes rows equal to id, so this checks rows 1, 101, …,
                            // 901, and each has rows % 50 = 1, an expected length of one byte.
                            if (rows % 100 == 1)
                            {
                                // Each value is asked for in a request of its own while the
                                // reader's response still has rows to send.
                                Assert.Equal(rows % 50, ((byte[])reader.GetValue(1)).Length);
                            }
                        }
                        // All 1000 rows still arrive after the interleaved value requests, so
                        // those requests left the reader's response intact.
                        Assert.Equal(1000, rows);
                    }
                }
            }
        }
    }
}
