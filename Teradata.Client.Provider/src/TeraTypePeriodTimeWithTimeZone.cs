/*
 * Converts a PERIOD(TIME WITH TIME ZONE) value between parameter input, a 16-byte wire form and
 * TdPeriodTimeWithTimeZone results. The value constructor accepts a TdPeriodTimeWithTimeZone, a
 * TdPeriodTime converted by explicit cast, a string or DBNull; the metadata constructor describes
 * a result column. Each bound is 8 bytes: a 4-byte combined seconds field, hour and minute bytes,
 * and two time zone bytes handled through PeriodUtility. BeginWrite fixes the 16-byte length,
 * Write emits both bounds or 16 zero bytes, and GetTdPeriodTimeWithTimeZone reads them back from
 * PositionWithinParcel. Size and Precision tie scale to a character length from 32 to 46.
 */
using System;
using System.Data;
using System.Diagnostics;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Summary description for TeraTypePeriodTimeWithTimeZone.
    /// </summary>
    [DebuggerDisplay("TeraType={this.TeraType}, Size={this.Size}, SubType={this._subtype}")]
    internal sealed class TeraTypePeriodTimeWithTimeZone : TeraTypePeriodBase
    {
        /// <summary>
        /// Holds the converted period boxed; unset for a null parameter and cast by Write only when
        /// IsNull is false.
        /// </summary>
        private object _value;
        private byte _precision;

        public TeraTypePeriodTimeWithTimeZone(ulong maxLength, byte scale, bool isNullable) : base(false, maxLength, scale, isNullable)
        {
        }


        /// <summary>
        /// value must be non-null because GetType() is called on it; DBNull is how a null parameter
        /// is marked.
        /// </summary>
        public TeraTypePeriodTimeWithTimeZone(object value, WpSessionContext sessionContext,
                                int size, byte precision, byte scale, bool nullable, ParameterDirection direction) : base(sessionContext, scale, nullable, direction)
        {
            TdPeriodTimeWithTimeZone output = TdPeriodTimeWithTimeZone.Null;

            SetSizePrecisionScaleIndicators(size, precision, scale);

            Type t = value.GetType();
            if (typeof(TdPeriodTimeWithTimeZone) == t)
            {
                output = (TdPeriodTimeWithTimeZone) value;
            }
            else if (typeof(TdPeriodTime) == t)
            {
                // A period without a zone goes through the type's explicit conversion, so the zone
                // the bounds receive is whatever that conversion supplies.
                output = (TdPeriodTimeWithTimeZone)(TdPeriodTime) value;
            }
            else if (typeof(string) == t)
            {
                output = TdPeriodTimeWithTimeZone.Parse((String) value);
            }
            else if (typeof(DBNull) == t)
            {
                IsNull = true;
            }
            else
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdPeriodUnableToConvert", "TdPeriodTimeWithTimeZone")));
            }

            if (output.IsNull)
            {
                IsNull = true;
                // No value exists to take a scale from, so the caller's scale is passed with the
                // same 32 to 46 range as for a non-null value.
                SetPrecisionScale(size, precision, scale, 32, 46);
                return;
            }

            _value = output;
            IsNull = false;

            // Scale falls back to the value's own Scale only when scale, precision and size are
            // all zero; 32 and 46 are the lengths Size gives for scales 0 and 6.
            SetPrecisionScale(size, precision, scale == 0 && precision == 0 && size == 0 ? output.Scale : scale, 32, 46);
        }

        #region Minimal Code For ParameterInfo Instantiated

        public override void BeginWrite(ParcelWriter writer)
        {
            // Two 8-byte bounds; compared with the 6-byte TIME bound, two more bytes per bound
            // carry the time zone.
            MaxByteLength = 16;
            ActualByteLength = 16;
            CurrentLength = 0;
            BytesRemaining = 16;
        }

        /**
         * Use this method to write out the source value.
         **/
        public override uint Write(ParcelWriter writer)
        {
            if (!IsNull)
            {
                WriteBound(((TdPeriodTimeWithTimeZone) _value).Begin, writer);
                WriteBound(((TdPeriodTimeWithTimeZone) _value).End, writer);
            }
            else
            {
                // For null, WriteEmptyPeriod still fills all 16 bytes, so the returned
                // ActualByteLength matches what was written.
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
            get { return typeof (TdPeriodTimeWithTimeZone); }
        }

        public override TdType TdType
        {
            get { return TdType.PeriodTimeWithTimeZone; }
        }

        public override string TdTypeName
        {
            get { return "PeriodTimeWithTimeZone"; }
        }

        public override TeraType TeraType
        {
            get
            {
                if (IsNullable)
                    return TeraType.PeriodTimeWithTimeZoneNull;
                else
                    return TeraType.PeriodTimeWithTimeZone;
            }
        }

        public override ulong Size
        {
            get
            {
                // Scale 0 gives 32; otherwise 46 less two per missing fractional digit, e.g. scale
                // 1 gives 46 - 10 = 36, which the Precision setter maps back to scale 1.
                return (ulong)(Scale == 0 ? 32 : 46 - ((6 - Scale) * 2));
            }
        }

        public override byte Precision
        {
            get { return _precision; }
            set
            {
                // Only the seven lengths Size can produce are accepted; anything else, such as 34,
                // throws before _precision changes.
                switch (value)
                {
                    case 46:
                        Scale = 6;
                        break;
                    case 44:
                        Scale = 5;
                        break;
                    case 42:
                        Scale = 4;
                        break;
                    case 40:
                        Scale = 3;
                        break;
                    case 38:
                        Scale = 2;
                        break;
                    case 36:
                        Scale = 1;
                        break;
                    case 32:
                        Scale = 0;
                        break;
                    default:
                        throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                }
                _precision = value;
            }
        }

        public override TdPeriodTimeWithTimeZone GetTdPeriodTimeWithTimeZone(ParcelReader reader)
        {
            if (IsNull)
                return TdPeriodTimeWithTimeZone.Null;


            // The read order mirrors WriteBound: seconds field, hour, minute, then two zone bytes,
            // for the begin bound and then the end bound.
            reader.Seek(PositionWithinParcel);
            // Read the 16 bytes

            int second = reader.ReadInt32();
            byte hour = reader.ReadByte();
            byte minute = reader.ReadByte();
            short unformated_hour = reader.ReadByte();  // eg 5:25 is 5
            short unformated_mnth = reader.ReadByte();  // eg 5:25 is 25

            // The two zone bytes are widened to short and passed to PeriodUtility.ReceiveUtc,
            // whose result becomes the bound's zone.
            TdTimeWithTimeZone begin = new TdTimeWithTimeZone(hour, minute, second, Scale, PeriodUtility.ReceiveUtc(unformated_hour, unformated_mnth));

            int end_second = reader.ReadInt32();
            byte end_hour = reader.ReadByte();
            byte end_minute = reader.ReadByte();
            short end_unformated_hour = reader.ReadByte();
            short end_unformated_mnth = reader.ReadByte();
            TdTimeWithTimeZone end = new TdTimeWithTimeZone(end_hour, end_minute, end_second, Scale, PeriodUtility.ReceiveUtc(end_unformated_hour, end_unformated_mnth));
            TdPeriodTimeWithTimeZone period_time = new TdPeriodTimeWithTimeZone(begin, end);

            return period_time;
        }

        public override String GetString(ParcelReader reader)
        {
            return GetTdPeriodTimeWithTimeZone(reader).ToString();
        }

        public override Object GetValue(ParcelReader reader)
        {
            // The plain value is the period's string form, or DBNull without touching the parcel;
            // the provider-specific value is the period object itself.
            return IsNull ? (Object) DBNull.Value : GetString(reader);
        }

        public override Object GetProviderSpecificValue(ParcelReader reader)
        {
            return GetTdPeriodTimeWithTimeZone(reader);
        }

        protected override void WriteBound(object value,ParcelWriter writer)
        {
            TdTimeWithTimeZone b = (TdTimeWithTimeZone)value;
            // Same packing as the TIME period: seconds times the table entry at index 6 plus
            // microseconds, so 7 seconds and 250 microseconds give 7000250 when that entry is one
            // million.
            Int32 secondDigits = b.Second * UtlConstants.TenToPowerN_Int32[6];
            int microseconds = secondDigits + b.Microsecond;
            writer.WriteInt32(microseconds);
            writer.WriteByte((byte)b.Hour);
            writer.WriteByte((byte)b.Minute);
            // The zone offset follows hour and minute through PeriodUtility.WriteUtc, filling the
            // rest of the 8-byte bound BeginWrite counts.
            PeriodUtility.WriteUtc(b.UtcOffset, writer);
        }

        protected override void WriteEmptyPeriod(ParcelWriter writer)
        {
            // Two 8-byte zeros, one per bound, to keep the fixed 16-byte length.
            writer.WriteInt64(0);
            writer.WriteInt64(0);
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Result columns are always nullable; FractionalDigits must have a value or .Value
            // throws.
            return new TeraTypePeriodTimeWithTimeZone(metadata.MaxDataLengthInBytes, (byte)metadata.FractionalDigits.Value, true)
            {
            };
        }

        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
                                    bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Nullability follows TeraType.PeriodTimeWithTimeZoneNull only; offset,
            // deriveTeraTypeFromDbType and sizeInBytes are ignored.
            return new TeraTypePeriodTimeWithTimeZone(value, sessionContext, size, precision, scale, (teraType == TeraType.PeriodTimeWithTimeZoneNull), direction);
        }
    }
}
