/*
 * Maps a Teradata DOUBLE, an 8-byte floating-point value, to a .NET double. A parameter instance
 * converts the caller's value once in the constructor; BeginWrite fixes the lengths at 8 and Write
 * emits it. A read instance reads the 8 bytes at PositionWithinParcel through GetDouble, which the
 * other getters convert.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data;
    using System.Globalization;

    class TeraTypeDouble : TeraTypeBase
    {
        private double _value;

        public TeraTypeDouble(Boolean isNullable)
            : base(8, isNullable)
        { }

        public TeraTypeDouble(object value, Boolean nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            var valueType = value.GetType();
            IsNull = false;

            if (typeof(double) == valueType)
            {
                _value = (double)value;
            }
            else if (typeof(DBNull) == valueType)
            {
                IsNull = true;
            }
            else
            {
                _value = Convert.ToDouble(value, CultureInfo.CurrentCulture);
            }
        }

        public override void BeginWrite(ParcelWriter writer)
        {
            MaxByteLength = 8;
            ActualByteLength = 8;
            CurrentLength = 0;
            BytesRemaining = 8;
        }

        public override uint Write(ParcelWriter writer)
        {
            writer.WriteDouble(_value);

            this.CurrentLength = 0;

            // Always reports 8 bytes; a NULL parameter writes its zero _value.
            return 8;
        }

        public override Type NetType => typeof(double);

        /// <summary>
        /// Fifteen is the number of decimal digits a double is guaranteed to hold.
        /// </summary>
        public override byte Precision => (byte)15;

        public override TdType TdType => TdType.Double;

        public override string TdTypeName => "Double";

        public override TeraType TeraType => IsNullable ? TeraType.DoubleNull : TeraType.Double;

        public override double GetDouble(ParcelReader reader)
        {
            return reader.ReadDouble(PositionWithinParcel);
        }

        public override float GetSingle(ParcelReader reader)
        {
            // Narrowing to float can lose digits, and a magnitude beyond the float range becomes
            // infinity.
            return Convert.ToSingle(GetDouble(reader));
        }

        public override Int64 GetInt64(ParcelReader reader)
        {
            // Convert.ToInt64 rounds to nearest with ties to even, so 2.5 gives 2 and 3.5 gives 4;
            // NaN or an out-of-range value throws OverflowException.
            return Convert.ToInt64(GetDouble(reader));
        }

        public override TdNumber GetTdNumber(ParcelReader reader)
        {
            return IsNull ? TdNumber.Null : (TdNumber)(double)GetDouble(reader);
        }

        public override string GetString(ParcelReader reader)
        {
            return Convert.ToString(GetDouble(reader), CultureInfo.CurrentCulture);
        }

        public override object GetValue(ParcelReader reader)
        {
            return GetDouble(reader);
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // The metadata and session arguments are not read; the instance is always nullable.
            return new TeraTypeDouble(true);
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
            // Only TeraType.DoubleNull yields a nullable parameter; the remaining arguments are
            // ignored.
            return new TeraTypeDouble(value, teraType == TeraType.DoubleNull, direction);
        }
    }
}
