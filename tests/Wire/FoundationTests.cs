using System;
using System.Numerics;
using System.Text;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Wire
{
    /// <summary>
    /// The wire foundation: what ParcelWriter writes inside a Parcel, ParcelReader reads back, and
    /// the provider's errors carry the StringTable text and number of their key.
    /// </summary>
    public class FoundationTests
    {
        private const int Start = 3; // parcels rarely start at offset 0 of a message buffer

        /// <summary>
        /// Writes one Data parcel at Start with the given header and places a reader on it.
        /// </summary>
        internal static ParcelReader WriteParcel(Encoding encoding, ParcelHeader header, Action<ParcelWriter> body)
        {
            var buffer = new byte[1024];
            // The last argument is the length limit that WriteVarByteLength enforces; 64001 is
            // refused against 64000 below.
            var writer = new ParcelWriter(encoding, WpSessionContext.BytesPerCharacter(encoding), 64000);
            // The parcel is written at Start, not 0, so offset mistakes relative to the buffer
            // show up.
            writer.BeginWrite(buffer, Start);
            var parcel = new Parcel(header, ParcelFlavor.Data, 0);
            parcel.BeginWrite(writer);
            // The body must be written between the parcel's BeginWrite and EndWrite.
            body(writer);
            parcel.EndWrite(writer);

            var reader = new ParcelReader(buffer, encoding);
            reader.BeginRead(buffer, Start);
            return reader;
        }

        [Theory]
        [InlineData(false, 4u)]
        [InlineData(true, 8u)]
        public void Header_StandardAndAlternate_ReadBackFlavorAndLengths(bool alternate, uint headerSize)
        {
            var header = alternate ? ParcelHeader.Alternate : ParcelHeader.Standard;
            var reader = WriteParcel(Encoding.UTF8, header, w => w.WriteUInt32(0xDEADBEEF));

            Assert.Equal(ParcelFlavor.Data, reader.Flavor);
            Assert.Equal(4u, reader.BodyLength);
            // Length is header plus body: 4 + 4 = 8 for Standard, 8 + 4 = 12 for Alternate.
            Assert.Equal(headerSize + 4u, reader.Length);
            Assert.Equal(reader.Length, reader.EndPosition);
            // Positions count from the parcel start, not the buffer, so they read as the header
            // size although the parcel sits at offset 3.
            Assert.Equal(headerSize, reader.Position);
            Assert.Equal(0xDEADBEEFu, reader.ReadUInt32());
        }

        [Fact]
        public void Numbers_ReadBackSequentiallyAndAtBodyOffsets()
        {
            var reader = WriteParcel(Encoding.UTF8, ParcelHeader.Standard, w =>
            {
                w.WriteByte(0xFE);                 // 0
                w.WriteSByte(-2);                  // 1
                w.WriteInt16(short.MinValue);      // 2
                w.WriteUInt16(0xBEEF);             // 4
                w.WriteInt32(-123456789);          // 6
                w.WriteUInt32(uint.MaxValue - 1);  // 10
                w.WriteInt64(long.MinValue + 7);   // 14
                w.WriteUInt64(ulong.MaxValue - 9); // 22
                w.WriteDouble(-1234.5e-7);         // 30
            });

            Assert.Equal(0xFE, reader.ReadByte());
            Assert.Equal(-2, reader.ReadSByte());
            Assert.Equal(short.MinValue, reader.ReadInt16());
            Assert.Equal(0xBEEF, reader.ReadUInt16());
            Assert.Equal(-123456789, reader.ReadInt32());
            Assert.Equal(uint.MaxValue - 1, reader.ReadUInt32());
            Assert.Equal(long.MinValue + 7, reader.ReadInt64());
            Assert.Equal(ulong.MaxValue - 9, reader.ReadUInt64());
            Assert.Equal(-1234.5e-7, reader.ReadDouble());
            Assert.Equal(reader.EndPosition, reader.Position);

            // The type classes read at body offsets (TeraTypeBase.PositionWithinParcel).
            Assert.Equal(0xFE, reader.ReadByte(0));
            Assert.Equal(-2, reader.ReadSByte(1));
            Assert.Equal(short.MinValue, reader.ReadInt16(2));
            Assert.Equal(-123456789, reader.ReadInt32(6));
            Assert.Equal(long.MinValue + 7, reader.ReadInt64(14));
            Assert.Equal(ulong.MaxValue - 9, reader.ReadUInt64(22));
            Assert.Equal(-1234.5e-7, reader.ReadDouble(30));
        }

        [Fact]
        public void ReadAtOffset_ThenSequentialRead_ContinuesAfterTheValue()
        {
            // TeraTypePeriodDate.GetTdPeriodDate reads the begin date with ReadInt32(position) and
            // the end date with the following ReadInt32().
            var reader = WriteParcel(Encoding.UTF8, ParcelHeader.Standard, w =>
            {
                w.WriteInt32(111);
                w.WriteInt32(222);
                w.WriteInt32(333);
            });

            // A read at an offset moves the position after that value, so the next read gets 333.
            Assert.Equal(222, reader.ReadInt32(4));
            Assert.Equal(333, reader.ReadInt32());
        }

        [Theory]
        [InlineData("utf-8")]
        [InlineData("utf-16")]
        public void Text_VarCharAndStrings_ReadBackInTheSessionEncoding(string encodingName)
        {
            var encoding = Encoding.GetEncoding(encodingName);
            // The non-ASCII characters make the byte count differ from the character count.
            const string varchar = "Grüße, 東京";
            // In UTF-8 this is 2 + 3 + 1 = 6 bytes for 3 characters.
            const string plain = "ÿ€x";
            var reader = WriteParcel(encoding, ParcelHeader.Standard, w =>
            {
                w.WriteVarChar(varchar);
                w.WriteString(plain);
                w.WriteVarChar(string.Empty);
            });

            // The length prefix counts bytes, not characters.
            ushort length = reader.ReadVarCharLength();
            Assert.Equal(encoding.GetByteCount(varchar), length);
            Assert.Equal(varchar, reader.ReadString(length));
            // Subtracting the 4-byte Standard header turns the parcel position into a body offset.
            uint plainStart = reader.Position - 4; // body offset
            uint plainBytes = (uint)encoding.GetByteCount(plain);
            Assert.Equal(plain, reader.ReadString(plainBytes));
            // An empty VarChar is only a zero length prefix.
            Assert.Equal(0, reader.ReadVarCharLength());

            // Body offset 2 skips the 2-byte length prefix.
            Assert.Equal(varchar, reader.ReadString(2, length));
            Assert.Equal(plain.ToCharArray(), reader.ReadChars(plainStart, plainBytes));
            Assert.Equal((uint)plain.Length, reader.ReadCharCount(plainStart, plainBytes));
        }

        [Fact]
        public void Bytes_FixedAndVarBytes_ReadBack()
        {
            var fixedBytes = new byte[] { 0, 1, 0xFF, 0x80 };
            var varBytes = new byte[] { 9, 8, 7, 6, 5 };
            var reader = WriteParcel(Encoding.UTF8, ParcelHeader.Standard, w =>
            {
                w.WriteBytes(fixedBytes, 0, fixedBytes.Length);
                w.WriteVarBytes(varBytes, 1, 3);
            });

            Assert.Equal(fixedBytes, reader.ReadBytes(4));
            // This length read at an offset leaves the position where it was, so Skip(2) steps
            // over the prefix before the bytes.
            ushort n = reader.ReadVarByteLength(4);
            Assert.Equal(3, n);
            reader.Skip(2);
            Assert.Equal(new byte[] { 8, 7, 6 }, reader.ReadBytes(n));
            // The bytes sit at body offset 6: 4 fixed bytes plus the 2-byte length.
            Assert.Equal(new byte[] { 8, 7, 6 }, reader.ReadBytes(3, 6));
        }

        [Fact]
        public void Decimal_EachStorageSizeByPrecision_ReadsSignedScaledValue()
        {
            // DECIMAL(p,s) travels as an unscaled integer of 1, 2, 4, 8 or 16 bytes.
            var wide = BigInteger.Parse("-12345678901234567890123");
            var wideBytes = new byte[16];
            // ToByteArray gives the shortest little-endian two's complement form; padding with
            // 0xFF sign-extends the negative value to 16 bytes.
            var raw = wide.ToByteArray();
            for (int i = 0; i < 16; i++)
            {
                wideBytes[i] = i < raw.Length ? raw[i] : (byte)0xFF;
            }

            var reader = WriteParcel(Encoding.UTF8, ParcelHeader.Alternate, w =>
            {
                w.WriteSByte(-12);                      // 0  DECIMAL(2,1)
                w.WriteInt16(-1234);                    // 1  DECIMAL(4,2)
                w.WriteInt32(123456789);                // 3  DECIMAL(9,0)
                w.WriteInt64(-123456789012345678L);     // 7  DECIMAL(18,3)
                w.WriteBytes(wideBytes, 0, 16);         // 15 DECIMAL(38,2)
            });

            // The unscaled -12 at scale 1 is -1.2; precisions 2, 4, 9, 18 and 38 take 1, 2, 4, 8
            // and 16 bytes.
            Assert.Equal(-1.2m, TdDecimal.ToDecimal(reader.ReadDecimal(0, 2, 1)));
            Assert.Equal(-12.34m, TdDecimal.ToDecimal(reader.ReadDecimal(1, 4, 2)));
            Assert.Equal(123456789m, TdDecimal.ToDecimal(reader.ReadDecimal(3, 9, 0)));
            Assert.Equal(-123456789012345.678m, TdDecimal.ToDecimal(reader.ReadDecimal(7, 18, 3)));
            Assert.Equal(-123456789012345678901.23m, TdDecimal.ToDecimal(reader.ReadDecimal(15, 38, 2)));
        }

        [Fact]
        public void TdException_FromStringTableKey_CarriesFormattedMessageAndNumber()
        {
            // Raised the way the provider raises it: new TdException("InvalidVarByteLen", 64000u).
            var writer = new ParcelWriter(Encoding.UTF8, 3, 64000);
            writer.BeginWrite(new byte[8], 0);
            var ex = Assert.Throws<TdException>(() => writer.WriteVarByteLength(64001));

            string text = StringTable.Instance.GetString(StringTable.SKEY_InvalidVarByteLen);
            Assert.False(string.IsNullOrEmpty(text));
            Assert.Contains("{0}", text);
            Assert.NotEqual(0, ex.Number);
            // The error number is read under the key with "Number" appended.
            Assert.Equal(StringTable.Instance.GetInt32(StringTable.SKEY_InvalidVarByteLen + "Number"), ex.Number);
            // The message is "[source] [number] text", the text formatted with the arguments.
            Assert.Equal($"[{ex.Errors[0].Source}] [{ex.Number}] {string.Format(text, 64000u)}", ex.Message);

            // A parcel with a zero flavor is refused with InvalidParcelFlavor.
            var reader = new ParcelReader(new byte[8], Encoding.UTF8);
            var flavorEx = Assert.Throws<TdException>(() => reader.BeginRead(new byte[8], 0));
            Assert.EndsWith(StringTable.Instance.GetString(StringTable.SKEY_InvalidParcelFlavor_P1, ParcelFlavor.NoFlavor), flavorEx.Message);
            Assert.NotEqual(0, flavorEx.Number);
        }
    }
}
