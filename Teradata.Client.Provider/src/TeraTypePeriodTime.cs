/*
 * Converts a PERIOD(TIME) value between parameter input, a 12-byte wire form and TdPeriodTime
 * results. One constructor, reached from CreateInstance(Metadata), describes a result column by
 * maximum length and scale; the other, reached from the parameter CreateInstance, accepts a
 * TdPeriodTime, a string or DBNull and keeps the converted value in _value. On output, BeginWrite
 * fixes the 12-byte length and Write emits two 6-byte bounds through WriteBound, or zeros through
 * WriteEmptyPeriod for null. On input, GetTdPeriodTime seeks to PositionWithinParcel and reads the
 * same two bounds back, and GetString and GetProviderSpecificValue build on it.
 */
using System;
using System.Data;
using System.Diagnostics;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Summary description for TeraTypePeriodTime.
    /// </summary>
    [DebuggerDisplay("TeraType={this.TeraType}, Size={this.Size}, SubType={this._subtype}")]
    internal sealed class TeraTypePeriodTime : TeraTypePeriodBase
    {
        /// <summary>
        /// Holds the converted TdPeriodTime boxed; it stays unset for a null parameter, and Write
        /// casts it only when IsNull is false.
        /// </summary>
        private object _value;
        private byte _precision;

        public TeraTypePeriodTime(ulong maxLength, byte scale, bool isNullable) : base(false, maxLength, scale, isNullable)
        {
        }

        /// <summary>
        /// GetType() is called on value, so value must not be null; a null parameter has to arrive
        /// as DBNull.
        /// </summary>
        public TeraTypePeriodTime(object value, WpSessionContext sessionContext, int size, byte precision, byte scale, bool nullable, ParameterDirection direction) : base(sessionContext, scale, nullable, direction)
        {
            SetSizePrecisionScaleIndicators(size, precision, scale);

            TdPeriodTime output = TdPeriodTime.Null;

            Type t = value.GetType();
            if (typeof(TdPeriodTime) == t)
            {
                output = (TdPeriodTime) value;
            }
            else if (typeof(string) == t)
            {
                output = TdPeriodTime.Parse((String) value);
            }
            else if (typeof(DBNull) == t)
            {
                IsNull = true;
            }
            else
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdPeriodUnableToConvert", "TdPeriodTime")));
            }

            if (output.IsNull)
            {
                IsNull = true;
                // With no value to take a scale from, the caller's scale is passed with the same
                // 20 to 34 length range used for a non-null value.
                SetPrecisionScale(size, precision, scale, 20, 34);
                return;
            }

            _value = output;
            IsNull = false;
            // With scale, precision and size all zero the scale comes from the value itself, so a
            // period carrying three fractional digits yields scale 3 rather than 0; 20 and 34 are
            // the lengths Size gives for scales 0 and 6.
            SetPrecisionScale(size, precision, scale == 0 && precision == 0 && size == 0 ? output.Scale : scale, 20, 34);

        }

        #region Minimal Code For ParameterInfo Instantiated

        public override void BeginWrite(ParcelWriter writer)
        {
            // Each bound takes 6 bytes (a 4-byte seconds field plus hour and minute bytes), so the
            // period is 12 bytes whether or not it is null.
            MaxByteLength = 12;
            ActualByteLength = 12;
            CurrentLength = 0;
            BytesRemaining = 12;
        }

        /**
         * Use this method to write out the source value.
         **/
        public override uint Write(ParcelWriter writer)
        {
            if (!IsNull)
            {
                WriteBound(((TdPeriodTime) _value).Begin, writer);
                WriteBound(((TdPeriodTime) _value).End, writer);
            }
            else
            {
                // A null period still fills its 12 bytes, as an 8-byte and a 4-byte zero, so the
                // returned length matches what was written.
                WriteEmptyPeriod(writer);
            }

            CurrentLength = 0;
            return (uint) ActualByteLength;
        }
        #endregion Minimal Code For ParameterInfo Instantiated

        public override Type NetType
        {
            get { return typeof (string); }
        }

        public override Type ProviderSpecificType
        {
            get { return typeof (TdPeriodTime); }
        }

        public override TdType TdType
        {
            get { return TdType.PeriodTime; }
        }

        public override string TdTypeName
        {
            get { return "PeriodTime"; }
        }

        public override TeraType TeraType
        {
            get
            {
                if (IsNullable)
                    return TeraType.PeriodTimeNull;
                else
                    return TeraType.PeriodTime;
            }
        }

        public override ulong Size
        {
            get
            {
                // Scale 0 gives 20; otherwise 34 less two per missing fractional digit, e.g. scale
                // 3 gives 34 - (6 - 3) * 2 = 28, the same pairing the Precision setter uses.
                return (ulong)(Scale == 0 ? 20 : 34 - ((6 - Scale) * 2));
            }
        }

        public override byte Precision
        {
            get { return _precision; }
            set
            {
                // Inverse of Size: precision 28 maps to scale 3 and 20 to scale 0; any other
                // value, such as 22, throws before _precision changes.
                switch (value)
                {
                    case 34:
                        Scale = 6;
                        break;
                    case 32:
                        Scale = 5;
                        break;
                    case 30:
                        Scale = 4;
                        break;
                    case 28:
                        Scale = 3;
                        break;
                    case 26:
                        Scale = 2;
                        break;
                    case 24:
                        Scale = 1;
                        break;
                    case 20:
                        Scale = 0;
                        break;
                    default:
                        throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                }
                _precision = value;
            }
        }

        public override TdPeriodTime GetTdPeriodTime(ParcelReader reader)
        {
            if (IsNull)
                return TdPeriodTime.Null;


            // Fields are read in the order WriteBound writes them: seconds field, hour byte,
            // minute byte, first for the begin bound and then for the end bound.
            reader.Seek(PositionWithinParcel);
            // Read the 12 bytes

            int second = reader.ReadInt32();
            byte hour = reader.ReadByte();
            byte minute = reader.ReadByte();
            TdTime begin = new TdTime(hour, minute, second, Scale);

            int end_second = reader.ReadInt32();
            byte end_hour = reader.ReadByte();
            byte end_minute = reader.ReadByte();
            TdTime end = new TdTime(end_hour, end_minute, end_second, Scale);

            TdPeriodTime period_time = new TdPeriodTime(begin, end);

            return period_time;
        }

        public override String GetString(ParcelReader reader)
        {
            return GetTdPeriodTime(reader).ToString();
        }

        public override Object GetProviderSpecificValue(ParcelReader reader)
        {
            return GetTdPeriodTime(reader);
        }

        protected override void WriteBound(object value,ParcelWriter writer)
        {
            TdTime b = (TdTime)value;
            // Packs whole seconds and microseconds into one Int32: with the table entry at index 6
            // being one million, 12 seconds and 500000 microseconds give 12500000.
            Int32 secondDigits = b.Second * UtlConstants.TenToPowerN_Int32[6];
            int microseconds = secondDigits + b.Microsecond;
            writer.WriteInt32(microseconds);
            writer.WriteByte((byte)b.Hour);
            writer.WriteByte((byte)b.Minute);
        }

        protected override void WriteEmptyPeriod(ParcelWriter writer)
        {
            writer.WriteInt64(0);
            writer.WriteInt32(0);
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // FractionalDigits is read through .Value, so metadata without fractional digits
            // throws here; result columns are always treated as nullable.
            return new TeraTypePeriodTime(metadata.MaxDataLengthInBytes, (byte)metadata.FractionalDigits.Value, true)
            {
            };
        }

        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
                                    bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Nullability is true only for TeraType.PeriodTimeNull; offset,
            // deriveTeraTypeFromDbType and sizeInBytes are ignored.
            return new TeraTypePeriodTime(value, sessionContext, size, precision, scale, (teraType == TeraType.PeriodTimeNull), direction);
        }

    }
}
