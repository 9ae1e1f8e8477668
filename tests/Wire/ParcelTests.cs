/*
 * Exercises the provider's wire format in both directions. The first three tests build config,
 * connect and start messages through the message classes, then use Send to write them into a
 * buffer and split the bytes back into parcels. They check each parcel's flavor and body bytes,
 * using Items and BodyText to read the bodies. The last test runs the other way: it hand-writes
 * StatementInfo, StatementInfoEnd and record parcels with ParcelWriter, then decodes them with
 * ParcelFactory and the record's binding calls. Each test builds its own context through
 * NewContext, so feature flags set in one test do not reach another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Wire
{
    /// <summary>
    /// The parcels of the requests the client sends (config, logon, SQL request), written by the
    /// message classes as WpMessageManager writes them, and a StatementInfo + record response
    /// decoded by the client's own parcel and type classes as TdDataReader decodes it.
    /// </summary>
    public class ParcelTests
    {
        /// <summary>
        /// Each call builds a new context from a fixed connection string, so DbsFeatures flags set
        /// by a test stay local to it.
        /// </summary>
        private static WpSessionContext NewContext()
        {
            return new WpSessionContext(new UtlConnectionString("Data Source=db1;User Id=u1;Password=p1;Session Character Set=UTF8"));
        }

        /// <summary>
        /// Builds and writes the message the way WpMessageManager.BuildAndWriteMessage does, then
        /// places a reader on each parcel written after the 52-byte LAN header.
        /// </summary>
        private static List<ParcelReader> Send(WpMessage message, WpSessionContext ctx)
        {
            // The writer's size limit comes from the session's MaxBytesRequest limit, so the
            // message is built against the same limit the session holds.
            var writer = new ParcelWriter(ctx.Encoding, 3, (int)ctx[WpSessionContext.SessionLimits.MaxBytesRequest]);
            message.BuildMessage(writer, ctx);
            // Asked only after BuildMessage has run on this writer; the buffer is then sized to
            // exactly that value.
            uint maxMessageSize = message.MaxMessageSize(writer);
            var buffer = new byte[maxMessageSize];
            // Writing starts 10 bytes into the buffer. Position is relative to that start, so
            // setting it to 52 leaves the LAN header gap unwritten and the first parcel lands at
            // absolute offset 62.
            writer.BeginWrite(buffer, (int)maxMessageSize, 10);
            writer.Position = 52;
            message.WriteParcels(writer);

            var parcels = new List<ParcelReader>();
            // Reading uses absolute offsets, hence 10 + 52 here and 10 + MessageLength as the end,
            // since MessageLength counts from the header start.
            uint position = 10 + 52;
            while (position < 10 + message.MessageLength)
            {
                // A separate reader per parcel keeps its own position, so the test can later read
                // each parcel's body independently.
                var reader = new ParcelReader(buffer, ctx.Encoding);
                reader.BeginRead(buffer, position);
                parcels.Add(reader);
                position += reader.Length;
            }
            // The parcel lengths must add up exactly to the message end; a wrong length in any
            // parcel header overshoots or stops short and fails here.
            Assert.Equal(10 + message.MessageLength, position);
            return parcels;
        }

        /// <summary>
        /// The self-defining items (u16 code, u16 body length, body) of a ClientConfig or
        /// ClientAttribute parcel.
        /// </summary>
        private static List<(ushort Code, byte[] Body)> Items(ParcelReader parcel)
        {
            var items = new List<(ushort, byte[])>();
            // Each item takes 4 header bytes plus its body, so a 4-byte version body occupies 8
            // bytes.
            while (parcel.Position < parcel.EndPosition)
            {
                ushort code = parcel.ReadUInt16();
                ushort length = parcel.ReadUInt16();
                items.Add((code, parcel.ReadBytes(length)));
            }
            // If an item's declared length ran past the parcel end, Position would pass
            // EndPosition and this check fails.
            Assert.Equal(parcel.EndPosition, parcel.Position);
            return items;
        }

        /// <summary>
        /// The rest of the parcel body as text.
        /// </summary>
        private static string BodyText(ParcelReader parcel)
        {
            // Reads from the current position, so fixed fields before the text must already have
            // been read, as with the Logon parcel's leading byte.
            return parcel.ReadString(parcel.EndPosition - parcel.Position);
        }

        [Fact]
        public void ConfigMessage_ClientConfigFeaturesThenConfig()
        {
            // Arbitrary bytes that must come back unchanged as the body of the first feature item.
            var version = new byte[] { 17, 20, 3, 9 };
            var parcels = Send(new WpConfigMessage(ParcelHeader.Standard, version, Recovery.Redrive, true), NewContext());

            // ClientConfig must come before Config; the Config parcel's body is expected to be
            // empty.
            Assert.Equal(new[] { ParcelFlavor.ClientConfig, ParcelFlavor.Config }, parcels.Select(p => p.Flavor));
            var items = Items(parcels[0]);
            Assert.Equal(new[]
            {
                PclFeaturePridevik.FEATURE_CODE, PclFeatureClientVersion.FEATURE_CODE, PclFeatureControlData.FEATURE_CODE,
                PclFeatureSecurityPolicy.FEATURE_CODE, PclFeatureEnhancedStatementStatus.FEATURE_CODE,
                PclFeatureRecoverableNetworkProtocol.FEATURE_CODE, PclFeatureRedrive.FEATURE_CODE,
                PclFeatureNegotiatingMechanism.FEATURE_CODE, PclFeatureIdentityProvider.FEATURE_CODE, PclFeatureTls.FEATURE_CODE,
            }, items.Select(i => i.Code));
            Assert.Equal(version, items[0].Body);
            // The second feature item carries TTUVersion as ASCII text.
            Assert.Equal(UtlVersion.TTUVersion, Encoding.ASCII.GetString(items[1].Body));
            Assert.Equal(0u, parcels[1].BodyLength);

            // Without recovery and negotiation the recovery, redrive and negotiation features go.
            var plain = Items(Send(new WpConfigMessage(ParcelHeader.Standard, version, Recovery.Off, false), NewContext())[0]);
            // Ten features with recovery and negotiation on, seven without; only two of the three
            // dropped codes are checked by name.
            Assert.Equal(items.Count - 3, plain.Count);
            Assert.DoesNotContain(plain, i => i.Code == PclFeatureRedrive.FEATURE_CODE || i.Code == PclFeatureNegotiatingMechanism.FEATURE_CODE);
        }

        [Fact]
        public void ConnectMessage_LogonSessionOptionsConnectLogonDataAttributes()
        {
            var ctx = NewContext();
            // With these three server features switched on, the connect message is expected to
            // produce five parcels.
            ctx[WpSessionContext.DbsFeatures.Redrive] = true;
            ctx[WpSessionContext.DbsFeatures.LogonSource] = true;
            ctx[WpSessionContext.DbsFeatures.ClientAttributes] = true;
            // Built from a connection string without a character set; its HostName attribute comes
            // out as the Data Source value "db1".
            var source = new ClientAttributeSource(new UtlConnectionString("Data Source=db1;User Id=u1;Password=p1"), default(IPTransportInfo));

            var parcels = Send(new WpConnectMessage(ParcelHeader.Standard, "db1/u1,p1", WpLanHeader.WpTxMode.Teradata, true, source, Recovery.Redrive), ctx);

            // Only the flavors of parcels 0–2 and 4 are checked; the fourth parcel is checked by
            // its body alone, the logon source text.
            Assert.Equal(5, parcels.Count);
            Assert.Equal(new[] { ParcelFlavor.Logon, ParcelFlavor.SessOpt, ParcelFlavor.Connect }, parcels.Take(3).Select(p => p.Flavor));
            Assert.Equal(ParcelFlavor.ClientAttribute, parcels[4].Flavor);

            // The Logon body starts with one byte ahead of the logon string.
            Assert.Equal(1, parcels[0].ReadByte());                  // extended object names
            Assert.Equal("db1/u1,p1", BodyText(parcels[0]));
            Assert.Equal(Encoding.ASCII.GetBytes("TNYNN"), parcels[1].ReadBytes(5)); // mode, ESS, recovery, VSD, local catalog
            // The Connect parcel has an empty body.
            Assert.Equal(0u, parcels[2].BodyLength);
            Assert.Equal(source.LogonSourceString(), BodyText(parcels[3]));

            var attributes = Items(parcels[4]);
            Assert.Equal((ushort)PclClientAttribute.ClientAttributeFeature.HostName, attributes[0].Code);
            Assert.Equal(0x3E, attributes[0].Body[0]);               // UTF-8 marker, then the value
            Assert.Equal("db1", Encoding.UTF8.GetString(attributes[0].Body, 1, attributes[0].Body.Length - 1));
            // The attribute list ends with a Terminator item, which `^1` picks as the last one.
            Assert.Equal((ushort)PclClientAttribute.ClientAttributeFeature.Terminator, attributes[^1].Code);
        }

        [Fact]
        public void StartMessage_MultipartRequestWithParameterRow()
        {
            var ctx = NewContext();
            ctx[WpSessionContext.DbsFeatures.MultiPartLob] = true;
            ctx[WpSessionContext.DbsFeatures.StatementInfoRequest] = true;
            ctx[WpSessionContext.DbsFeatures.ExtendedResponse] = true;
            const string sql = "SELECT name FROM t WHERE id = ? AND tag = ?";
            // One row with two parameters, INTEGER 7 and VARCHAR "x", matching the two markers in
            // the SQL.
            var row = new[]
            {
                TeraTypeFactory.GetTeraType(TeraType.IntegerNull, 0, 0, 0, 0, false, false, ctx, ParameterDirection.Input, 7),
                TeraTypeFactory.GetTeraType(TeraType.VarCharNull, 0, 0, 0, 0, false, false, ctx, ParameterDirection.Input, "x"),
            };

            // The value 200000 passed here reappears as the first u32 of the BigResp parcel,
            // checked at the end of the test.
            var parcels = Send(new WpStartMessage(ParcelHeader.Standard, sql, new[] { row }, PclOptions.ExecutionMode.Execute, 5,
                200000, false, true, 0, GeneratedDataBehavior.None, false, false, 0, 64000, false, false, null), ctx);

            Assert.Equal(new[]
            {
                ParcelFlavor.Options, ParcelFlavor.MultipartRequest, ParcelFlavor.StatementInfo, ParcelFlavor.StatementInfoEnd,
                ParcelFlavor.MultipartIndicData, ParcelFlavor.EndMultipartIndicData, ParcelFlavor.BigResp,
            }, parcels.Select(p => p.Flavor));

            // The Options body has a fixed size, and only its first three bytes are checked.
            Assert.Equal(PclOptions.PARCEL_BODY_SIZE, parcels[0].BodyLength);
            Assert.Equal(new[] { (byte)'M', (byte)'E', (byte)'I' }, parcels[0].ReadBytes(3)); // multipart, execute, inline LOBs
            Assert.Equal(sql, BodyText(parcels[1]));

            // One limited item per parameter (type, max length), then the end of the list.
            var info = parcels[2];
            // Each item has a 6-byte header (layout, content, length) and a 16-byte body, 22 bytes
            // in all. The end-of-list item is three u16s, 6 bytes. So 2 × 22 + 6 = 50.
            Assert.Equal(2 * 22u + 6u, info.BodyLength);
            // The first item reads layout 2, content 8, body length 16 and type IntegerNull.
            Assert.Equal(new ushort[] { 2, 8, 16, (ushort)TeraType.IntegerNull }, new[] { info.ReadUInt16(), info.ReadUInt16(), info.ReadUInt16(), info.ReadUInt16() });
            // INTEGER's maximum length is 4 bytes.
            Assert.Equal(4ul, info.ReadUInt64());

            // The row: null indicator (none null), INTEGER 7, VARCHAR "x".
            Assert.Equal(new byte[] { 0x00, 7, 0, 0, 0, 1, 0, (byte)'x' }, parcels[4].ReadBytes(parcels[4].BodyLength));
            // Echoes the 200000 given to the start message.
            Assert.Equal(200000u, parcels[6].ReadUInt32());
        }

        /// <summary>
        /// One Full StatementInfo item describing a result column, as PclStatementInfo parses it.
        /// </summary>
        private static void WriteColumn(ParcelWriter w, string name, TeraType type, ulong maxLength,
            ushort digits = 0, ushort intervalDigits = 0, ushort fractionalDigits = 0, ulong maxChars = 0)
        {
            w.WriteUInt16(1);                        // layout Full
            w.WriteUInt16(2);                        // content Column
            // Marks the u16 length placeholder; it is patched once the body size is known.
            uint lengthAt = w.Position;
            w.WriteUInt16(0);
            // The length covers only the bytes from here on, not the 6-byte header.
            uint start = w.Position;
            w.WriteVarChar("db1"); w.WriteVarChar("t"); w.WriteVarChar(name);
            w.WriteUInt16(1);
            w.WriteVarChar(string.Empty); w.WriteVarChar(string.Empty); w.WriteVarChar(string.Empty); w.WriteVarChar(string.Empty);
            w.WriteBytes(Encoding.ASCII.GetBytes("NUYYYN"), 0, 6);
            w.WriteUInt16((ushort)type);
            w.WriteUInt16(0);
            w.WriteVarChar(string.Empty); w.WriteVarChar(string.Empty);
            w.WriteUInt64(maxLength);
            w.WriteUInt16(digits); w.WriteUInt16(intervalDigits); w.WriteUInt16(fractionalDigits);
            w.WriteByte(0);
            w.WriteUInt64(maxChars);
            w.WriteBytes(Encoding.ASCII.GetBytes("NYNNNY"), 0, 6);
            // Jumps back to write end − start into the placeholder, then restores Position so the
            // next item follows this one.
            uint end = w.Position;
            w.Position = lengthAt;
            w.WriteUInt16((ushort)(end - start));
            w.Position = end;
        }

        /// <summary>
        /// BeginWrite and EndWrite bracket whatever the body action writes, so the action must
        /// write through the same writer w.
        /// </summary>
        private static void WriteParcel(ParcelWriter w, ParcelFlavor flavor, Action body)
        {
            var parcel = new Parcel(ParcelHeader.Standard, flavor, 0);
            parcel.BeginWrite(w);
            body();
            parcel.EndWrite(w);
        }

        [Fact]
        public void StatementInfoAndRecord_DecodeIntoColumnTypesAndValues()
        {
            var ctx = NewContext();
            var utf8 = Encoding.UTF8;
            // Large enough for 14 column items and one row.
            var buffer = new byte[2048];
            var w = new ParcelWriter(utf8, 3, 64000);
            w.BeginWrite(buffer, 0);

            // The column metadata comes in two StatementInfo parcels, as a server may split it.
            WriteParcel(w, ParcelFlavor.StatementInfo, () =>
            {
                // Seven columns here and seven in the next parcel, fourteen in all once merged.
                WriteColumn(w, "i", TeraType.IntegerN, 4, digits: 10);
                WriteColumn(w, "si", TeraType.SmallIntN, 2, digits: 5);
                WriteColumn(w, "dec", TeraType.DECIMALN, 4, digits: 9, fractionalDigits: 2);
                WriteColumn(w, "f", TeraType.DOUBLEN, 8);
                WriteColumn(w, "c", TeraType.CHARN, 5, maxChars: 5);
                WriteColumn(w, "vc", TeraType.VARCHARN, 20, maxChars: 20);
                WriteColumn(w, "vcnull", TeraType.VARCHARN, 20, maxChars: 20);
            });
            WriteParcel(w, ParcelFlavor.StatementInfo, () =>
            {
                WriteColumn(w, "d", TeraType.DATEN, 10);
                WriteColumn(w, "t", TeraType.TIMEN, 8);
                WriteColumn(w, "ts", TeraType.TIMESTAMPN, 19);
                WriteColumn(w, "b", TeraType.BYTEN, 3);
                WriteColumn(w, "vb", TeraType.VARBYTEN, 10);
                WriteColumn(w, "iy", TeraType.IntervalYearNull, 3, intervalDigits: 2);
                WriteColumn(w, "pd", TeraType.PERIODDATEN, 8);
                // The end-of-list item appears only once, after the last column of the second
                // parcel.
                w.WriteUInt16(4); w.WriteUInt16(2); w.WriteUInt16(0); // end of list
            });
            // The empty StatementInfoEnd parcel is what ends the merge loop below.
            WriteParcel(w, ParcelFlavor.StatementInfoEnd, () => { });
            WriteParcel(w, ParcelFlavor.MultipartRecord, () =>
            {
                // Fourteen columns need two indicator bytes. Bits run from the most significant
                // bit, one per column: 0x42 = 0100 0010 sets bit 1 (si) and bit 6 (vcnull).
                w.WriteByte(0x42); w.WriteByte(0x00);    // columns 1 (si) and 6 (vcnull) are NULL
                w.WriteInt32(42);
                // The NULL smallint still takes its 2 bytes, so later columns keep their offsets.
                w.WriteInt16(0);
                // With 2 fractional digits, 12345 is read back as 123.45.
                w.WriteInt32(12345);
                w.WriteDouble(2.5);
                // CHAR(5) is written at full width, and the trailing spaces come back in the
                // value.
                w.WriteString("abc  ");
                // Five characters but six UTF-8 bytes, within the maximum of 20.
                w.WriteVarChar("héllo");
                w.WriteVarChar(string.Empty);
                // Date, time and timestamp are sent as text of 10, 8 and 19 characters, matching
                // their declared maximum lengths.
                w.WriteString("2024-02-29");
                w.WriteString("13:45:30");
                w.WriteString("2024-02-29 13:45:30");
                w.WriteBytes(new byte[] { 1, 2, 3 }, 0, 3);
                w.WriteVarBytes(new byte[] { 9, 8 }, 0, 2);
                // Interval year travels as 3 characters of text and is read back as −12 years.
                w.WriteString("-12");
                // Integer date (year − 1900) × 10000 + month × 100 + day: 124 × 10000 + 229 =
                // 1240229 gives 2024-02-29, and 1240301 gives 2024-03-01.
                w.WriteInt32((2024 - 1900) * 10000 + 229);
                w.WriteInt32((2024 - 1900) * 10000 + 301);
            });
            WriteParcel(w, ParcelFlavor.EndMultipartRecord, () => { });

            // As TdDataReader: merge StatementInfo parcels up to StatementInfoEnd, then bind the
            // row's first parcel (null indicator, positions) and read each column.
            var factory = new ParcelFactory(new ParcelReader(buffer, ctx.Encoding), ctx);
            // Parsing covers only the bytes actually written, up to w.Position.
            factory.BeginRead(buffer, 0, w.Position);
            var info = (PclStatementInfo)factory.GetParcel();
            // The do-while advances before checking, so the first StatementInfo, already taken, is
            // not added twice.
            do
            {
                factory.MoveNextParcel();
                if (factory.GetFlavor() == ParcelFlavor.StatementInfo)
                {
                    info.Add((PclStatementInfo)factory.GetParcel());
                }
            } while (factory.GetFlavor() != ParcelFlavor.StatementInfoEnd);
            // Read after the merge, so it holds all fourteen columns.
            TeraTypeBase[] columns = info.TeraTypes;

            Assert.True(factory.MoveNextParcel());
            Assert.Equal(ParcelFlavor.MultipartRecord, factory.GetFlavor());
            var record = (PclMultipartRecord)factory.GetParcel();
            // The returned offset, just past the indicator bytes, is where column data starts.
            uint indicator = record.SetNullIndicator(columns);
            uint last = record.SetPositionWithinParcel(columns, 0, indicator);
            record.BindColumns(columns, 0, last);

            Assert.Equal(new[]
            {
                typeof(TeraTypeInt), typeof(TeraTypeSmallInt), typeof(TeraTypeDecimal), typeof(TeraTypeDouble),
                typeof(TeraTypeChar), typeof(TeraTypeVarChar), typeof(TeraTypeVarChar), typeof(TeraTypeDate),
                typeof(TeraTypeTime), typeof(TeraTypeTimestamp), typeof(TeraTypeByte), typeof(TeraTypeVarByte),
                typeof(TeraTypeIntervalYear), typeof(TeraTypePeriodDate),
            }, columns.Select(c => c.GetType()));
            Assert.Equal((uint)columns.Length - 1, last);
            // IsNull comes from the indicator bits alone.
            Assert.Equal(new[] { 1, 6 }, Enumerable.Range(0, columns.Length).Where(i => columns[i].IsNull));

            // Null columns map to DBNull without calling GetValue.
            object Value(int i) => columns[i].IsNull ? DBNull.Value : record.GetValue((uint)i);
            Assert.Equal(42, Value(0));
            Assert.Equal(DBNull.Value, Value(1));
            Assert.Equal(123.45m, Value(2));
            Assert.Equal(2.5, Value(3));
            Assert.Equal("abc  ", Value(4));
            Assert.Equal("héllo", Value(5));
            Assert.Equal(DBNull.Value, Value(6));
            Assert.Equal(new DateTime(2024, 2, 29), Value(7));
            Assert.Equal(new TimeSpan(13, 45, 30), Value(8));
            Assert.Equal(new DateTime(2024, 2, 29, 13, 45, 30), Value(9));
            Assert.Equal(new byte[] { 1, 2, 3 }, Value(10));
            Assert.Equal(new byte[] { 9, 8 }, Value(11));
            // Interval and period columns are read through their typed getters rather than
            // GetValue.
            Assert.Equal(-12, record.GetTdIntervalYear(12).Years);
            TdPeriodDate period = record.GetTdPeriodDate(13);
            Assert.Equal(new DateTime(2024, 2, 29), (DateTime)period.Begin);
            Assert.Equal(new DateTime(2024, 3, 1), (DateTime)period.End);
        }
    }
}
