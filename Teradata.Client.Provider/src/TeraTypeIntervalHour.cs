/*
 * Binds and reads INTERVAL HOUR values, whose only descriptor is the number of hour digits. The
 * value constructor accepts DBNull, TdIntervalHour, TimeSpan, string or char[] and sets
 * InternalPrecision. That precision selects the sample the base class uses to size the field and
 * to stand in for null on the wire. Reads parse the parcel text for the current field. With
 * EnableTdIntervals set they yield TimeSpan or TdIntervalHour, and otherwise the raw Char text.
 * The same text can also be returned as a TdIntervalDayToSecond.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    // Actual ADO.NET interface between parcel and app
    // -- this implementation is the default or no-scale Hour interval
    internal class TeraTypeIntervalHour : TeraTypeIntervalBase<TdIntervalHour>
    {
        // Member variables
        private object _value = null;

        /// <summary>
        /// Indexed by precision minus one: precision 1 gives "-h" and precision 4 gives "-hhhh".
        /// Only the length counts, through GetByteLength in BeginWrite.
        /// </summary>
        private static string[] _sampleIntervalNonFractional =
            {
                "-h",
                "-hh",
                "-hhh",
                "-hhhh"
            };                                                  // Sample string sizes for reserving network space

        /// <summary>
        /// Although an hour interval keeps no scale, the base still checks the scale argument
        /// against its limit of 6.
        /// </summary>
        public TeraTypeIntervalHour(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable)
            : base(maxLength, precision, scale, enableTdIntervals, isNullable)
        {
        }

        // Invoke when the app has already set the parameter with the proper type and value
        public TeraTypeIntervalHour(object value, byte precision, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            // Check for descriptor overflow via tooBig integer descriptors
            if (precision > TdIntervalHour.MaxPrecision)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));

            // Scale is always passed as 0 here because this type has no fractional part.
            SetSizePrecisionScaleIndicators(0, precision, 0);

            // GetType needs a non-null object, so nulls must be passed as DBNull.Value. Types are
            // matched exactly, and anything else raises TeraTypeCannotConvert.
            Type t = value.GetType();

            // Test data(): return immediately if null
            if (typeof(DBNull) == t)
            {
                IsNull = true;
                // Precision 0 is turned into 1 so the placeholder sample remains selectable.
                SetPrecision(precision);
            }
            // Double test: TdIntervalHour arrived
            else if (typeof(TdIntervalHour) == t)
            {
                _value = value;
                // The interval's own null flag sets IsNull. A null interval gets only the
                // precision default and stops here.
                IsNull = ((TdIntervalHour)_value).IsNull;
                if (IsNull)
                {
                    SetPrecision(precision);
                    return;
                }
                else if (precision == 0)
                {
                    // Calculate well-formed descriptor indicators
                    InternalPrecision = ((TdIntervalHour)value).Precision;
                }
                else
                {
                    // An explicit precision is compared with the precision IntervalUtility derives
                    // from Hours. If the requested one is smaller, the constructor raises
                    // TdIntervalTruncation.
                    if (precision < IntervalUtility.CalculatePrecision(((TdIntervalHour)value).Hours))
                        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalTruncation", precision)));

                    InternalPrecision = precision;
                }
            }
            // Triple test: TimeSpan arrived
            else if (typeof(TimeSpan) == t)
            {
                try
                {
                    // With precision 0 the interval chooses its own precision from the TimeSpan;
                    // otherwise the caller's precision is given to the constructor. Constructor
                    // failures surface as InvalidCastException with the cause kept as the inner
                    // exception.
                    if (precision == 0)
                    {
                        _value = new TdIntervalHour((TimeSpan)value);
                        InternalPrecision = ((TdIntervalHour)_value).Precision;
                    }
                    else
                    {
                        // Calculate well-formed descriptor indicators
                        InternalPrecision = precision;
                        _value = new TdIntervalHour((TimeSpan)value, InternalPrecision);
                    }
                }
                catch (OverflowException oe)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), oe));
                }
                catch (ArgumentOutOfRangeException are)
                {
                    // This handler precedes the ArgumentException handler because
                    // ArgumentOutOfRangeException inherits from ArgumentException.
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), are));
                }
                catch (ArgumentException ae)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), ae));
                }

                IsNull = false;
            }
            // Quark test: String arrived
            else if (typeof(string) == t)
            {
                string stringValue = (string)value;
                // The parsed interval, not the precision argument, sets InternalPrecision.
                _value = TdIntervalHour.Parse(stringValue, precision);  // assuming all n/w data is expressed in Teradata scale and precision
                // Calculate well-formed descriptor indicators
                InternalPrecision = ((TdIntervalHour)_value).Precision;
                IsNull = false;
            }
            // Quantum test: charArray
            else if (typeof(char[]) == t)
            {
                char[] charValue = (char[])value;
                // The char array is turned into a string and parsed as in the string case.
                _value = TdIntervalHour.Parse(new string(charValue), precision); // assuming all n/w data is expressed in Teradata scale and precision
                // Calculate well-formed descriptor indicators
                InternalPrecision = ((TdIntervalHour)_value).Precision;
                IsNull = false;
            }
            else
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalHour.TdTypeName)));
        }

        /// <summary>
        /// Reads and writes InternalPrecision, so changing it also changes SampleInterval and the
        /// formatting in ToTeradataValue.
        /// </summary>
        public override byte Precision
        {
            get => InternalPrecision;
            set => InternalPrecision = value;
        }

        public override TdType TdType
        {
            get
            {
                // Char is reported when intervals are disabled, in line with NetType string.
                if (EnableTdIntervals)
                    return TdType.IntervalHour;
                else
                    return TdType.Char;
            }
        }

        public override string TdTypeName
        {
            get
            {
                if (EnableTdIntervals)
                    return TdIntervalHour.TdTypeName;
                else
                    return "Char";
            }
        }

        public override TeraType TeraType
        {
            get
            {
                // The Null variant follows the nullable flag only.
                if (IsNullable)
                    return TeraType.IntervalHourNull;
                else
                    return TeraType.IntervalHour;
            }
        }

        public override Type NetType
        {
            get
            {
                if (EnableTdIntervals)
                    return typeof(TimeSpan);
                else
                    return typeof(string);
            }
        }

        protected override object ToTeradataValue
        {
            get
            {
                TdIntervalHour intervalHour;

                // A TdIntervalHour is formatted for InternalPrecision. That is the value Write
                // sends when IsNull is false.
                switch (_value)
                {
                    case TdIntervalHour intv:
                        intervalHour = intv;
                        return intervalHour.ToStringUpPrecision(InternalPrecision);

                    default:
                        return _value;
                }
            }
        }

        /// <summary>
        /// For example, precision 3 yields "-hhh". Precision 0 would index -1, so it must already
        /// be 1 to 4.
        /// </summary>
        protected override string SampleInterval => _sampleIntervalNonFractional[InternalPrecision - 1];

        // Accessors MUST be designed to setup default intervalHour to empty if something is wrong
        public override TdIntervalHour GetTdIntervalHour(ParcelReader reader)
        {
            // ParseAnsiLiteral is used with the current Precision. Null fields give
            // TdIntervalHour.Null without a read.
            var result = !IsNull
                ? TdIntervalHour.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision)
                : TdIntervalHour.Null;

            return result;
        }

        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            // Parses the text as an hour interval, then applies the explicit conversion to
            // TdIntervalDayToSecond.
            var result = !IsNull
                ? (TdIntervalDayToSecond)TdIntervalHour.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision)
                : TdIntervalDayToSecond.Null;

            return result;
        }

        // Accessors MUST be designed to setup default intervalHour to empty if something is wrong
        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // Result of this parse is always well-formed assuming all n/w data is expressed in Teradata scale and precision
            var timeSpan = (TimeSpan)TdIntervalHour.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
            // The result is the explicit TimeSpan conversion of the value from Parse.
            return timeSpan;
        }

        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            // Returns TdIntervalHour when intervals are enabled; otherwise GetValue returns the
            // text or DBNull.
            if (EnableTdIntervals)
                return GetTdIntervalHour(reader);

            return GetValue(reader);
        }

        public override object GetValue(ParcelReader reader)
        {
            // GetTimeSpan is returned before the IsNull test, so that test only guards the string
            // form.
            if (EnableTdIntervals)
                return GetTimeSpan(reader);

            if (IsNull)
                return DBNull.Value;

            return GetString(reader);
        }

        // "unwrap" the parsed value into parameters seen by the network
        private void SetPrecision(byte precision)
        {
            // Zero becomes 1, the narrowest width. AssertPrecision then limits the result to at
            // most 4.
            if (0 == precision)
                InternalPrecision = 1;
            else
                InternalPrecision = precision;
            AssertPrecision(InternalPrecision);
        }

        // Factory method
        public static new TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Always nullable. FractionalDigits is passed as scale only to satisfy the base
            // constructor's check.
            return new TeraTypeIntervalHour(
                metadata.MaxDataLengthInBytes, metadata.IntervalDigits.Value, metadata.FractionalDigits.Value,
                sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals], true);
        }

        // Factory method
        public static new TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
            bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext,
            ParameterDirection direction, object value)
        {
            // Only value, precision, direction and nullability from teraType are used. The scale
            // argument is dropped.
            return new TeraTypeIntervalHour(value, precision, (TeraType.IntervalHourNull == teraType), direction);
        }
    }
}
