/*
 * Converts TIMESTAMP values between .NET and the ANSI text form yyyy-MM-dd HH:mm:ss with up to six
 * fractional digits. Precision is the text length: 19 with no fraction, or 20 plus the digit
 * count. Precision and scale are therefore always set together through SetPrecision, and the Scale
 * setter does nothing. Reading instances derive both from the metadata length; parameter instances
 * derive them from explicit settings or from a TdTimestamp's own scale, and Write then formats the
 * value with the matching format string. The Get methods parse digits at fixed offsets with
 * ConvertToInt32, which TeraTypeDate and TeraTypeTimestampWithTimeZone also use.
 */
using System;
using System.Globalization;
using System.Data;
using System.Data.SqlTypes;

namespace Teradata.Client.Provider
{
    internal class TeraTypeTimestamp : TeraTypeBase
    {
        #region Fields
        /// <summary>
        /// Indexed by scale. Each sample's encoded length is the field size for that scale, and the
        /// sample is also written for a null.
        /// </summary>
        private static string[] _sampleDateTime = new string[] { "2000-01-01 12:00:00", "2000-01-01 12:00:00.0", "2000-01-01 12:00:00.00", "2000-01-01 12:00:00.000", "2000-01-01 12:00:00.0000", "2000-01-01 12:00:00.00000", "2000-01-01 12:00:00.000000" };
        /// <summary>
        /// Also indexed by scale, giving the same layout and digit count as the matching sample.
        /// </summary>
        private static string[] _format = new string[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.f", "yyyy-MM-dd HH:mm:ss.ff", "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss.ffff", "yyyy-MM-dd HH:mm:ss.fffff", "yyyy-MM-dd HH:mm:ss.ffffff" };
        bool _enableTdDateTime;
        Byte _precision;
        Byte _scale;
        private object _value;
        // Timestamp(6) ~ '2000-01-01 12:00:00.000000'
        char[] _chrValue = new char[26];

        #endregion


        #region Constructors

        public TeraTypeTimestamp(UInt64 maxLength, Boolean enableTdDateTime, Boolean isNullable)
            : base(maxLength, isNullable)
        { 
            // Accepts text lengths 19 and 21 to 26, or exactly twice those, and both forms map to
            // the same precision. A length of 20, which would be a point with no digits, and any
            // other length throw.
            switch(maxLength)
            {
                case 19:
                case 38:
                    _precision = 19;
                    _scale = 0;
                    break; 
                case 21:
                case 42:
                    _precision = 21;
                    _scale = 1;
                    break; 
                case 22:
                case 44:
                    _precision = 22; 
                    _scale = 2; 
                    break;
                case 23:
                case 46:
                    _precision = 23; 
                    _scale = 3; 
                    break;
                case 24:
                case 48:
                    _precision = 24; 
                    _scale = 4; 
                    break;
                case 25:
                case 50:
                    _precision = 25; 
                    _scale = 5; 
                    break;
                case 26:
                case 52:
                    _precision = 26; 
                    _scale = 6; 
                    break;
                default:
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException("maxLength"));
            }
            _enableTdDateTime = enableTdDateTime;
        }

        public TeraTypeTimestamp(object value, Int32 size, Byte precision, Byte scale, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            // These range checks come before any other work: 26 is the longest timestamp text, and
            // 6 the most fractional digits.
            if (precision > 26)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));
            if (scale > 6)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimeScale", scale)));

            SetSizePrecisionScaleIndicators(size, precision, scale);
            Type valueType = value.GetType();
            // A TdTimestamp with no settings keeps its own scale; an internal scale of 3 gives
            // precision 23.
            if (typeof(TdTimestamp) == valueType && scale == 0 && precision == 0 && size == 0)
            {
                SetPrecisionAndScale(0, (Byte)0, (Byte)((TdTimestamp)value).InternalScale);
            }
            else
            {
                SetPrecisionAndScale(size, precision, scale);
            }

            if (typeof(DBNull) == valueType)
            {
                IsNull = true;
            }
            else if (typeof(TdTimestamp) == valueType)
            {
                IsNull = ((TdTimestamp)value).IsNull;
                _value = value;
            }
            else
            {
                IsNull = false;
                // Other values become a DateTime through the current culture, so strings are
                // parsed by locale, and values that cannot be converted throw.
                _value = Convert.ToDateTime(value, CultureInfo.CurrentCulture);
            }
        }

        #endregion


        #region Public Methods

        public override void BeginWrite(ParcelWriter writer)
        {
            MaxByteLength = writer.GetByteLength(_sampleDateTime[_scale]); 
            ActualByteLength = MaxByteLength;
            CurrentLength = 0;
            BytesRemaining = ActualByteLength;
        }

        public override UInt32 Write(ParcelWriter writer)
        {
            if (IsNull)
            {
                // A null still fills the field with a well-formed sample of the reserved length.
                writer.WriteChars(_sampleDateTime[_scale].ToCharArray());
            }
            else
            {
                if (this._value is DateTime)
                {
                    DateTime dt = (DateTime)this._value; 
                    // Formats in the invariant culture with exactly _scale fractional digits; the
                    // custom format cuts off any finer digits the DateTime holds.
                    writer.WriteString(dt.ToString(_format[_scale], CultureInfo.InvariantCulture));
                }
                else if (this._value is TdTimestamp)
                {
                    TdTimestamp tstamp = (TdTimestamp)this._value;
                    // A TdTimestamp writes itself at the column's scale rather than its own.
                    writer.WriteString(tstamp.ToStringInternal(_scale));
                }
            }
            CurrentLength = 0;
            return (UInt32)ActualByteLength;
        }

        public override Type NetType
        { 
            get { return typeof(DateTime); } 
        }

        public override Byte Precision
        { 
            get { return _precision; }
            set { SetPrecision(value); }
        }

        public override Byte Scale
        { 
            get { return _scale; }
            // Assignments are ignored; scale changes only through Precision, which keeps the pair
            // consistent.
            set {}
        }

        public override TdType TdType
        {
            get { return TdType.Timestamp; }
        }

        public override String TdTypeName
        {
            get { return "Timestamp"; }
        }

        public override TeraType TeraType
        { 
            get
            {
                if (IsNullable)
                    return TeraType.TimestampNull;
                else
                    return TeraType.Timestamp;
            }
        }

        public override Type ProviderSpecificType
        {
            get
            {
                if (_enableTdDateTime)
                    return typeof(TdTimestamp);
                else
                    return typeof(DateTime);
            }
        }

		public override DateTime GetDateTime(ParcelReader reader)
		{
            // Copies the text into the 26-character buffer. Year, month, day, hour, minute and
            // second sit at offsets 0, 5, 8, 11, 14 and 17.
            reader.ReadChars(PositionWithinParcel, this.CurrentLength, _chrValue, 0);

            DateTime dt = new DateTime(TeraTypeTimestamp.ConvertToInt32(_chrValue, 0, 4), TeraTypeTimestamp.ConvertToInt32(_chrValue, 5, 2), TeraTypeTimestamp.ConvertToInt32(_chrValue, 8, 2),
                TeraTypeTimestamp.ConvertToInt32(_chrValue, 11, 2), TeraTypeTimestamp.ConvertToInt32(_chrValue, 14, 2), TeraTypeTimestamp.ConvertToInt32(_chrValue, 17, 2));
            // The fraction starts after the point at offset 20. Its _scale digits are multiplied
            // by the TenToPowerN_Int64 entry for 7 - _scale to turn them into DateTime ticks, each
            // of which is a ten-millionth of a second.
            if (_scale > 0)
                return dt.AddTicks(TeraTypeTimestamp.ConvertToInt32(_chrValue, 20, _scale) * UtlConstants.TenToPowerN_Int64[7 - _scale]);

            return dt;
        }

		public override DateTime GetDate(ParcelReader reader)
		{
			// Only the date part is parsed, although the whole field is copied.
			reader.ReadChars(PositionWithinParcel, this.CurrentLength, _chrValue, 0);

			return new DateTime(TeraTypeTimestamp.ConvertToInt32(_chrValue, 0, 4), TeraTypeTimestamp.ConvertToInt32(_chrValue, 5, 2), TeraTypeTimestamp.ConvertToInt32(_chrValue, 8, 2));
		}

		public override TimeSpan GetTime(ParcelReader reader)
		{
			string sSource = reader.ReadString(PositionWithinParcel, this.CurrentLength);
			// Drops the date and the space after it, leaving text such as "12:00:00.000" for
			// TimeSpan.Parse.
			sSource = sSource.Substring(11);
			return TimeSpan.Parse(sSource);
		}

		public override string GetString(ParcelReader reader)
        {
            return reader.ReadString(PositionWithinParcel, this.CurrentLength);
        }

        public override object GetValue(ParcelReader reader)
        {
            if (this.IsNull)
                return DBNull.Value;

            return GetDateTime(reader);
        }

        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            // With the option off, a null comes back as DBNull through GetValue rather than as a
            // null TdTimestamp.
            if (_enableTdDateTime)
                return GetTdTimestamp(reader);
            else
                return GetValue(reader);
        }

        public override TdTimestamp GetTdTimestamp(ParcelReader reader)
        {
            // A null result still carries the column's scale.
            if (this.IsNull)
                return new TdTimestamp(true, Scale);
            reader.ReadChars(PositionWithinParcel, CurrentLength, _chrValue, 0);
            return TdTimestamp.ParseAnsiLiteral(_chrValue, Scale);
        }

        void SetPrecisionAndScale(int size, Byte precision, Byte scale)
        {
            if (scale == 0)
            {
                if (precision == 0)
                {
                    // With nothing specified, or a size outside 19..26, precision defaults to 19,
                    // which means no fraction.
                    if ((size == 0) || (size > 26) || (size < 19))
                    {
                        SetPrecision(19);
                    }
                    else
                    {
                        SetPrecision((Byte)size);
                    }
                }
                else
                {
                    SetPrecision(precision);
                }
            }
            else
            {
                // A nonzero scale wins over size and precision: scale 3 gives 19 + 3 + 1 = 23,
                // with the point taking one character.
                this.SetPrecision((Byte)(19 + scale + 1));
            }
        }

        /// <summary>
        /// The only place precision and scale are assigned after construction. A value of 20, or
        /// anything outside 19..26, throws.
        /// </summary>
        void SetPrecision(Byte value)
        {
            switch(value)
            {
                case 19:
                    _precision = 19;
                    _scale = 0;
                    break;
                case 21:
                    _precision = 21;
                    _scale = 1;
                    break;
                case 22:
                    _precision = 22;
                    _scale = 2;
                    break;
                case 23:
                    _precision = 23;
                    _scale = 3;
                    break;
                case 24:
                    _precision = 24;
                    _scale = 4;
                    break;
                case 25:
                    _precision = 25;
                    _scale = 5;
                    break;
                case 26:
                    _precision = 26;
                    _scale = 6;
                    break;
                default:
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
            }
        }

        /// <summary>
        /// Reads length decimal digits starting at index. It subtracts 48, the character code of
        /// '0', from each digit and weights it by the TenToPowerN_Int32 entry for its place counted
        /// from the right. Characters are not checked, so callers must point it only at digits.
        /// </summary>
        internal static int ConvertToInt32(char[] buffer, int index, int length)
        {
            int result = 0;
            for (int i = 0; i < length; i++)
            {
                result += (Convert.ToInt32(buffer[index + i]) - 48) * UtlConstants.TenToPowerN_Int32[length - 1 - i];
            }
            return result;
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Columns built from metadata are always treated as nullable, and the session option
            // chooses TdTimestamp or DateTime as the provider-specific type.
            return new TeraTypeTimestamp(metadata.MaxDataLengthInBytes, sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime], true);
        }

        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Only TimestampNull makes the parameter nullable; offset and the byte-size flags are
            // not used.
            return new TeraTypeTimestamp(value, size, precision, scale, teraType == Teradata.Client.Provider.TeraType.TimestampNull, direction);
        } 

        #endregion
    }
}
