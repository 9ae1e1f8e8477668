/*
 * Binds and reads INTERVAL DAY TO SECOND values, which carry a day-digit precision and a
 * fractional-second scale. The value constructor checks both against the TdIntervalDayToSecond
 * limits. It then turns DBNull, TdIntervalDayToSecond, TimeSpan, string or char[] input into an
 * interval with matching InternalPrecision and InternalScale. The base class sizes the field from
 * SampleInterval, which joins two sample tables, and writes either ToTeradataValue or that sample
 * for a null. Reads parse the parcel text and return TimeSpan or TdIntervalDayToSecond when
 * EnableTdIntervals is set, or a Char string when it is not.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    // Actual ADO.NET interface between parcel and app
    // -- this implementation has fractional
    internal class TeraTypeIntervalDayToSecond : TeraTypeIntervalBase<TdIntervalDayToSecond>
    {
        // Member variables
        private object _value = null;

        /// <summary>
        /// The day-and-time part of the sample, indexed by precision minus one; it is followed by
        /// the fractional part chosen by scale.
        /// </summary>
        private static string[] _sampleIntervalNonFractional =
            {
                "-d hh:mm:ss",
                "-dd hh:mm:ss",
                "-ddd hh:mm:ss",
                "-dddd hh:mm:ss"
            };                                                  // Sample string sizes for reserving network space

        /// <summary>
        /// The fractional part, indexed directly by scale from 0 to 6. Scale 0 adds nothing and
        /// scale 3 adds ".fff", so all seven entries are needed.
        /// </summary>
        private static string[] _sampleIntervalFractional =
            {
                "", // Scale == 0, no fractional seconds
                ".f",
                ".ff",
                ".fff",
                ".ffff",
                ".fffff",
                ".ffffff"
            };                                                  // Sample string sizes for reserving network space

        /// <summary>
        /// Through the Metadata factory, scale is the fractional-digit count. The base limits it to
        /// 6, which keeps it a valid index into _sampleIntervalFractional.
        /// </summary>
        public TeraTypeIntervalDayToSecond(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable)
            : base(maxLength, precision, scale, enableTdIntervals, isNullable)
        {
        }

        // Invoke when the app has already set the parameter with the proper type and value
        public TeraTypeIntervalDayToSecond(object value, byte precision, byte scale, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            // Check for descriptor overflow via tooBig integer descriptors
            if (precision > TdIntervalDayToSecond.MaxPrecision)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "precision")));

            // Both descriptor limits are checked before the value is examined, so an out-of-range
            // precision or scale fails even for DBNull.
            if (scale > TdIntervalDayToSecond.MaxScale)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "scale")));

            SetSizePrecisionScaleIndicators(0, precision, scale);

            // Matching is by exact runtime type. The value itself must not be null, because
            // GetType is called on it.
            Type t = value.GetType();

            // Test data(): return immediately if null
            if (typeof(DBNull) == t)
            {
                IsNull = true;
                // A null keeps the requested scale, but precision 0 becomes 1 so the sample string
                // used as a placeholder can still be built.
                SetPrecisionAndScale(precision, scale);
            }
            // Double test: TdIntervalDayToSecond arrived
            else if (typeof(TdIntervalDayToSecond) == t)
            {
                _value = value;
                IsNull = ((TdIntervalDayToSecond)_value).IsNull;
                if (IsNull)
                {
                    SetPrecisionAndScale(precision, scale);
                    return;
                }
                else if (precision == 0)
                {
                    // Calculate well-formed descriptor indicators
                    InternalPrecision = ((TdIntervalDayToSecond)_value).Precision;
                    // With precision 0, both precision and scale come from the interval, and the
                    // scale argument is ignored.
                    InternalScale = ((TdIntervalDayToSecond)_value).Scale;
                }
                else
                {
                    // Only the day digits are checked against the requested precision. Once that
                    // passes, the requested scale is used as given.
                    if (precision < IntervalUtility.CalculatePrecision(((TdIntervalDayToSecond)value).Days))
                        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalTruncation", precision)));

                    InternalPrecision = precision;
                    InternalScale = scale;
                }
            }
            // Triple test: TimeSpan arrived
            else if (typeof(TimeSpan) == t)
            {
                try
                {
                    // With precision 0 the interval derives precision and scale from the TimeSpan.
                    // Otherwise both requested values go to the constructor. Any OverflowException
                    // or argument exception it raises is rethrown below as InvalidCastException.
                    if (precision == 0)
                    {
                        _value = new TdIntervalDayToSecond((TimeSpan)value);
                        InternalPrecision = ((TdIntervalDayToSecond)_value).Precision;
                        InternalScale = ((TdIntervalDayToSecond)_value).Scale;
                    }
                    else
                    {
                        // Calculate well-formed descriptor indicators
                        InternalPrecision = precision;
                        // InternalPrecision is set before the constructor runs and InternalScale
                        // after it. The scale is therefore stored only when construction succeeds.
                        _value = new TdIntervalDayToSecond((TimeSpan)value, InternalPrecision, scale);
                        InternalScale = scale;
                    }
                }
                catch (OverflowException oe)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), oe));
                }
                catch (ArgumentOutOfRangeException are)
                {
                    // This handler must stay ahead of the ArgumentException handler, because
                    // ArgumentOutOfRangeException is its subclass.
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
                // Only precision reaches Parse. InternalScale is taken from the parsed interval,
                // not from the scale argument.
                _value = TdIntervalDayToSecond.Parse(stringValue, precision);  // assuming all n/w data is expressed in Teradata scale and precision
                // Calculate well-formed descriptor indicators
                InternalPrecision = ((TdIntervalDayToSecond)_value).Precision;
                InternalScale = ((TdIntervalDayToSecond)_value).Scale;
                IsNull = false;
            }
            // Quantum test: charArray
            else if (typeof(char[]) == t)
            {
                char[] charValue = (char[])value;
                // The characters are copied into a string and then parsed exactly as in the string
                // case.
                _value = TdIntervalDayToSecond.Parse(new string(charValue), precision); // assuming all n/w data is expressed in Teradata scale and precision
                // Calculate well-formed descriptor indicators
                InternalPrecision = ((TdIntervalDayToSecond)_value).Precision;
                InternalScale = ((TdIntervalDayToSecond)_value).Scale;
                IsNull = false;
            }
            else
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalDayToSecond.TdTypeName)));
        }

        public override byte Precision
        {
            get => InternalPrecision;
            set => InternalPrecision = value;
        }

        /// <summary>
        /// Backed by InternalScale, which feeds both the fractional sample in SampleInterval and
        /// ToStringUpScaleAndPrecision.
        /// </summary>
        public override byte Scale
        {
            get => InternalScale;
            set => InternalScale = value;
        }

        public override TdType TdType
        {
            get
            {
                // Disabled intervals report Char, matching the string NetType and the raw text
                // from GetValue.
                if (EnableTdIntervals)
                    return TdType.IntervalDayToSecond;
                else
                    return TdType.Char;
            }
        }

        public override string TdTypeName
        {
            get
            {
                if (EnableTdIntervals)
                    return TdIntervalDayToSecond.TdTypeName;
                else
                    return "Char";
            }
        }

        public override TeraType TeraType
        {
            get
            {
                // Depends only on the nullable flag the instance was created with.
                if (IsNullable)
                    return TeraType.IntervalDayToSecondNull;
                else
                    return TeraType.IntervalDayToSecond;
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

        /// <summary>
        /// Formats with both InternalPrecision and InternalScale, the same descriptor that chose
        /// the sample BeginWrite measured. Non-interval contents are returned unchanged.
        /// </summary>
        protected override object ToTeradataValue
        {
            get
            {
                TdIntervalDayToSecond interval;

                switch (_value)
                {
                    case TdIntervalDayToSecond intv:
                        interval = intv;
                        return interval.ToStringUpScaleAndPrecision(InternalPrecision, InternalScale);

                    default:
                        return _value;
                }
            }
        }

        /// <summary>
        /// Joins the two tables. For example, precision 2 with scale 3 gives "-dd hh:mm:ss.fff".
        /// Precision outside 1 to 4 or scale outside 0 to 6 makes an index fail.
        /// </summary>
        protected override string SampleInterval => _sampleIntervalNonFractional[InternalPrecision - 1] + _sampleIntervalFractional[InternalScale];

        // Accessors MUST be designed to setup default interval to empty if something is wrong
        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            // ParseAnsiLiteral gets both Precision and Scale. A null field returns
            // TdIntervalDayToSecond.Null without touching the parcel.
            var result = !IsNull
                ? TdIntervalDayToSecond.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision, Scale)
                : TdIntervalDayToSecond.Null;

            return result;
        }

        // Accessors MUST be designed to setup default interval to empty if something is wrong
        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // Result of this parse is always well-formed assuming all n/w data is expressed in Teradata scale and precision
            var timeSpan = (TimeSpan)TdIntervalDayToSecond.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
            // Parse is given Precision only, and the result goes through the explicit TimeSpan
            // conversion.
            return timeSpan;
        }

        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            // With intervals enabled the native TdIntervalDayToSecond is returned. Otherwise
            // GetValue supplies the string or DBNull.
            if (EnableTdIntervals)
                return GetTdIntervalDayToSecond(reader);

            return GetValue(reader);
        }

        public override object GetValue(ParcelReader reader)
        {
            // The TimeSpan path is taken before the IsNull test, which covers only the string
            // form.
            if (EnableTdIntervals)
                return GetTimeSpan(reader);

            if (IsNull)
                return DBNull.Value;

            return GetString(reader);
        }

        // "unwrap" the parsed value into parameters seen by the network
        private void SetPrecisionAndScale(byte precision, byte scale)
        {
            // Precision 0 becomes 1. Scale is stored as given, already bounded by the MaxScale
            // check in the constructor; only precision is asserted.
            if (0 == precision)
                InternalPrecision = 1;
            else
                InternalPrecision = precision;
            InternalScale = scale;
            AssertPrecision(InternalPrecision);
        }

        // Factory method
        public static new TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Always nullable. The precision comes from IntervalDigits, the scale from
            // FractionalDigits, and interval exposure from the session option.
            return new TeraTypeIntervalDayToSecond(
                metadata.MaxDataLengthInBytes, metadata.IntervalDigits.Value, metadata.FractionalDigits.Value,
                sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals], true);
        }

        // Factory method
        public static new TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
            bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext,
            ParameterDirection direction, object value)
        {
            // Scale is forwarded here, unlike the minute and hour types. Size, offset and the
            // other flags are still unused.
            return new TeraTypeIntervalDayToSecond(value, precision, scale, (TeraType.IntervalDayToSecondNull == teraType), direction);
        }
    }
}
