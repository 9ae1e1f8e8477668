/*
 * Maps a Teradata BYTEINT, a signed single byte, to .NET. A parameter instance converts its value
 * to SByte in the constructor; BeginWrite sizes it to 1 byte and Write emits it. On reads, the
 * byte at PositionWithinParcel is widened by most getters through GetInt16, so the value surfaces
 * as Int16 (NetType and GetValue) rather than SByte.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data;
    using System.Globalization;

    internal class TeraTypeByteInt : TeraTypeBase
    {
        private SByte _value;

        public TeraTypeByteInt(Boolean isNullable)
            : base(1, isNullable)
        { }

        /// <summary>
        /// value must not be null, since GetType is called on it; DBNull marks NULL. Any other
        /// non-SByte value goes through Convert.ToSByte with the current culture, so 127 or "-5"
        /// are kept while 128 or -129 throw OverflowException.
        /// </summary>
        public TeraTypeByteInt(object value, Boolean nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            IsNull = false;

            var valueType = value.GetType();

            if (typeof(SByte) == valueType)
            {
                _value = (SByte)value;
            }
            else if (typeof(DBNull) == valueType)
            {
                this.IsNull = true;
            }
            else
            {
                _value = Convert.ToSByte(value, CultureInfo.CurrentCulture);
            }
        }

        public override void BeginWrite(ParcelWriter writer)
        {
            MaxByteLength = 1;
            ActualByteLength = 1;
            CurrentLength = 0;
            BytesRemaining = 1;
        }

        public override uint Write(ParcelWriter writer)
        {
            // Emits the single signed byte and reports 1 as the byte count; a NULL parameter
            // writes its zero _value.
            writer.WriteSByte(_value);

            this.CurrentLength = 0;

            return 1;
        }

        public override Type NetType => typeof(Int16);

        public override byte Precision
        {
            // Three digits covers the SByte range -128 to 127.
            get => (byte)3;
        }

        public override TdType TdType => TdType.ByteInt;

        public override string TdTypeName => "ByteInt";

        public override TeraType TeraType => IsNullable ? TeraType.ByteIntegerNull : TeraType.ByteInteger;

        public override sbyte GetSByte(ParcelReader reader)
        {
            // The unsigned byte is reinterpreted as signed, so a stored 0xFF comes back as -1.
            return (SByte)reader.ReadByte(PositionWithinParcel);
        }

        public override Int16 GetInt16(ParcelReader reader)
        {
            // Reads the byte as signed before widening, so the sign carries into the Int16 and -1
            // stays -1 rather than becoming 255.
            return Convert.ToInt16(reader.ReadSByte(PositionWithinParcel));
        }

        public override int GetInt32(ParcelReader reader)
        {
            return Convert.ToInt32(GetInt16(reader));
        }

        public override Int64 GetInt64(ParcelReader reader)
        {
            return Convert.ToInt64(GetInt16(reader));
        }

        public override Decimal GetDecimal(ParcelReader reader)
        {
            return Convert.ToDecimal(GetInt16(reader));
        }

        public override TdDecimal GetTdDecimal(ParcelReader reader)
        {
            // NULL is answered before the reader is touched.
            return IsNull ? TdDecimal.Null : new TdDecimal(this.GetInt16(reader));
        }

        public override TdNumber GetTdNumber(ParcelReader reader)
        {
            return IsNull ? TdNumber.Null : (TdNumber)this.GetInt16(reader);
        }

        public override bool GetBoolean(ParcelReader reader)
        {
            // Any nonzero value gives true, so -1 and 5 both read as true and only 0 reads as
            // false.
            return Convert.ToBoolean(GetInt16(reader));
        }

        public override string GetString(ParcelReader reader)
        {
            return Convert.ToString(GetInt16(reader), CultureInfo.CurrentCulture);
        }

        public override object GetValue(ParcelReader reader)
        {
            // Boxes an Int16, matching NetType, so callers of GetValue receive a short rather than
            // an sbyte.
            return this.GetInt16(reader);
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // The metadata and session arguments are not read; the instance is always nullable.
            return new TeraTypeByteInt(true);
        }

        public static new TeraTypeBase CreateInstance(
            TeraType teraType,
            int size,
            byte precision,
            byte scale,
            int offset,
            bool deriveTeraTypeFromDbType,
            bool sizeInBytes,
            WpSessionContext sessionContext,
            ParameterDirection direction,
            object value)
        {
            // Only TeraType.ByteIntegerNull yields a nullable parameter; the remaining arguments
            // are ignored.
            return new TeraTypeByteInt(value, teraType == TeraType.ByteIntegerNull, direction);
        }
    }
}
