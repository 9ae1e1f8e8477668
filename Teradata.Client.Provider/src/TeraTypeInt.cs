/*
 * Maps a Teradata INTEGER to a .NET Int32. A parameter instance converts the caller's value in the
 * constructor; BeginWrite sets the fixed 4-byte lengths and Write emits it. A read instance reads
 * 4 bytes at PositionWithinParcel through GetInt32, and the other getters widen or convert that
 * result.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data;
    using System.Globalization;

    internal class TeraTypeInt : TeraTypeBase
    {
        private int _value;

        public TeraTypeInt(Boolean isNullable)
            : base(4, isNullable)
        { }

        /// <summary>
        /// value must not be null, since GetType is called on it. DBNull is recognised through
        /// Convert.IsDBNull. Other types go through Convert.ToInt32 with the current culture: "12"
        /// gives 12, while 3000000000L throws OverflowException.
        /// </summary>
        public TeraTypeInt(object value, Boolean nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            IsNull = false;

            var valueType = value.GetType();

            if (typeof(Int32) == valueType)
            {
                _value = (int)value;
            }
            else if (Convert.IsDBNull(value))
            {
                IsNull = true;
            }
            else
            {
                _value = Convert.ToInt32(value, CultureInfo.CurrentCulture);
            }
        }

        public override void BeginWrite(ParcelWriter writer)
        {
            MaxByteLength = 4;
            ActualByteLength = 4;
            CurrentLength = 0;
            BytesRemaining = 4;
        }

        public override uint Write(ParcelWriter writer)
        {
            // Always reports 4 bytes; a NULL parameter writes its zero _value.
            writer.WriteInt32(_value);

            this.CurrentLength = 0;

            return 4;
        }

        public override Type NetType => typeof(Int32);

        public override byte Precision
        {
            // Ten digits covers 2147483647; the setter discards whatever is assigned.
            get => 10;

            set
            { }
        }

        public override TdType TdType => TdType.Integer;

        public override string TdTypeName => "Integer";

        public override TeraType TeraType => IsNullable ? TeraType.IntegerNull : TeraType.Integer;

        public override int GetInt32(ParcelReader reader)
        {
            return reader.ReadInt32(PositionWithinParcel);
        }

        public override Int64 GetInt64(ParcelReader reader)
        {
            return Convert.ToInt64(GetInt32(reader));
        }

        public override string GetString(ParcelReader reader)
        {
            return Convert.ToString(GetInt32(reader), CultureInfo.CurrentCulture);
        }

        public override Decimal GetDecimal(ParcelReader reader)
        {
            return Convert.ToDecimal(GetInt32(reader));
        }

        public override TdDecimal GetTdDecimal(ParcelReader reader)
        {
            // NULL is answered before the reader is touched.
            return IsNull ? TdDecimal.Null : new TdDecimal(this.GetInt32(reader));
        }

        public override TdNumber GetTdNumber(ParcelReader reader)
        {
            return IsNull ? TdNumber.Null : (TdNumber)GetInt32(reader);
        }

        public override object GetValue(ParcelReader reader)
        {
            return GetInt32(reader);
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // The metadata and session arguments are not read; the instance is always nullable.
            return new TeraTypeInt(true);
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
            // Only TeraType.IntegerNull yields a nullable parameter; the remaining arguments are
            // ignored.
            return new TeraTypeInt(value, teraType == TeraType.IntegerNull, direction);
        }
    }
}
