/*
 * Maps a Teradata BIGINT to a .NET Int64 in both directions. For a parameter, the value-based
 * constructor converts the caller's value once. BeginWrite then fixes the lengths at 8 bytes and
 * Write emits the value through the ParcelWriter. For reading, an instance is built nullable and
 * each getter reads the 8 bytes at PositionWithinParcel, then widens or converts them.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data;
    using System.Globalization;

    class TeraTypeBigInt: TeraTypeBase
    {
        private Int64 _value;

        public TeraTypeBigInt(Boolean isNullable)
            : base(8, isNullable)
        { }

        /// <summary>
        /// value must not be null, because GetType is called on it; DBNull marks a SQL NULL and
        /// leaves _value at zero. Any other type goes through Convert.ToInt64 with the current
        /// culture, so the string "42" becomes 42 and a value outside the Int64 range throws
        /// OverflowException.
        /// </summary>
        public TeraTypeBigInt(object value, Boolean nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            var valueType = value.GetType();

            if (typeof(Int64) == valueType)
            {
                IsNull = false;
                _value = (Int64)value;
            }
            else if (typeof(DBNull) == valueType)
            {
                IsNull = true;
            }
            else
            {
                IsNull = false;
                _value = Convert.ToInt64(value, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The lengths are constants because a BIGINT always takes 8 bytes, whatever value is held.
        /// </summary>
        public override void BeginWrite(ParcelWriter writer)
        {
            MaxByteLength = 8;
            ActualByteLength = 8;
            CurrentLength = 0;
            BytesRemaining = 8;
        }

        /// <summary>
        /// Returns the byte count written, which is always 8; a NULL parameter writes its zero
        /// _value.
        /// </summary>
        public override uint Write(ParcelWriter writer)
        {
            writer.WriteInt64(_value);

            this.CurrentLength = 0;

            return 8;
        }

        public override Type NetType => typeof(Int64);

        public override byte Precision
        {
            // Nineteen digits covers the largest Int64 magnitude, 9223372036854775807; the setter
            // discards whatever is assigned.
            get => 19;

            set
            { }
        }

        public override TdType TdType => TdType.BigInt;

        public override string TdTypeName => "BigInt";

        public override TeraType TeraType => IsNullable ? TeraType.BigIntNull : TeraType.BigInt;

        public override Int64 GetInt64(ParcelReader reader)
        {
            return reader.ReadInt64(PositionWithinParcel);
        }

        public override string GetString(ParcelReader reader)
        {
            return Convert.ToString(GetInt64(reader), CultureInfo.CurrentCulture);
        }

        public override Decimal GetDecimal(ParcelReader reader)
        {
            return Convert.ToDecimal(GetInt64(reader));
        }

        public override TdDecimal GetTdDecimal(ParcelReader reader)
        {
            return IsNull ? TdDecimal.Null : new TdDecimal(this.GetInt64(reader));
        }

        public override TdNumber GetTdNumber(ParcelReader reader)
        {
            return IsNull ? TdNumber.Null : (TdNumber)(this.GetInt64(reader));
        }

        public override object GetValue(ParcelReader reader)
        {
            return GetInt64(reader);
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // The metadata and session arguments are not read; the instance is always nullable.
            return new TeraTypeBigInt(true);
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
            // Only TeraType.BigIntNull yields a nullable parameter; size, precision, scale, offset
            // and the flags are ignored.
            return new TeraTypeBigInt(value, teraType == TeraType.BigIntNull, direction);
        }
    }
}
