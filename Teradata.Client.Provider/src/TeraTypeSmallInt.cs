/*
 * Maps a Teradata SMALLINT to a .NET Int16. A parameter instance converts the caller's value in
 * the constructor; BeginWrite fixes the lengths at 2 and Write emits the value. A read instance
 * reads 2 bytes at PositionWithinParcel through GetInt16. The other getters widen that result or,
 * in GetByte, narrow it.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data;
    using System.Globalization;

    internal class TeraTypeSmallInt : TeraTypeBase
    {
        private Int16 _value;

        public TeraTypeSmallInt(Boolean isNullable)
            : base(2, isNullable)
        { }

        /// <summary>
        /// value must not be null, since GetType is called on it; DBNull marks NULL. Other types go
        /// through Convert.ToInt16 with the current culture, so values from -32768 to 32767 are
        /// kept and 40000 throws OverflowException.
        /// </summary>
        public TeraTypeSmallInt(object value, Boolean nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            IsNull = false;

            var valueType = value.GetType();

            if (typeof(Int16) == valueType)
            {
                _value = (Int16)value;
            }
            else if (typeof(DBNull) == valueType)
            {
                this.IsNull = true;
            }
            else
            {
                _value = Convert.ToInt16(value, CultureInfo.CurrentCulture);
            }
        }

        public override void BeginWrite(ParcelWriter writer)
        {
            MaxByteLength = 2;
            ActualByteLength = 2;
            CurrentLength = 0;
            BytesRemaining = 2;
        }

        public override uint Write(ParcelWriter writer)
        {
            // Emits two bytes and reports 2; a NULL parameter writes its zero _value.
            writer.WriteInt16(_value);

            this.CurrentLength = 0;

            return 2;
        }

        public override Type NetType => typeof(Int16);

        public override byte Precision
        {
            // Five digits covers 32767; the setter discards whatever is assigned.
            get => (byte)5;

            set
            { }
        }

        public override TdType TdType => TdType.SmallInt;

        public override string TdTypeName => "SmallInt";

        public override TeraType TeraType => IsNullable ? TeraType.SmallIntegerNull : TeraType.SmallInteger;

        public override Int16 GetInt16(ParcelReader reader)
        {
            return reader.ReadInt16(PositionWithinParcel);
        }

        public override Byte GetByte(ParcelReader reader)
        {
            // Convert.ToByte accepts only 0 to 255: 200 is returned, while -1 or 300 throws
            // OverflowException.
            return Convert.ToByte(GetInt16(reader));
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

        public override string GetString(ParcelReader reader)
        {
            // Formatted with the current culture, so the negative sign follows that culture.
            return GetInt16(reader).ToString(CultureInfo.CurrentCulture);
        }

        public override object GetValue(ParcelReader reader)
        {
            return this.GetInt16(reader);
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // The metadata and session arguments are not read; the instance is always nullable.
            return new TeraTypeSmallInt(true);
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
            // Only TeraType.SmallIntegerNull yields a nullable parameter; the remaining arguments
            // are ignored.
            return new TeraTypeSmallInt(value, teraType == TeraType.SmallIntegerNull, direction);
        }
    }
}
