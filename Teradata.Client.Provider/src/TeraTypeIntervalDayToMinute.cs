/*
 * Binds and reads INTERVAL DAY TO MINUTE values as character text. The value constructor turns
 * DBNull, TdIntervalDayToMinute, TimeSpan, string or char[] input into an interval and a day-digit
 * precision. The base class then uses that precision twice: it sizes the field from
 * SampleInterval, and it sends either ToTeradataValue or, for a null, the sample string itself. An
 * instance built from Metadata holds no value; its Get accessors parse the text at
 * PositionWithinParcel for CurrentLength characters. EnableTdIntervals decides whether callers see
 * TimeSpan and TdIntervalDayToMinute or a plain Char string.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    // Actual ADO.NET interface between parcel and app
    // -- this implementation is the default or no-scale DayToMinute interval
    internal class TeraTypeIntervalDayToMinute : TeraTypeIntervalBase<TdIntervalDayToMinute>
    {
        // Member variables
        private object _value = null;

        /// <summary>
        /// Indexed by precision minus one, so precision 1 to 4 gives one to four day digits;
        /// precision 2 selects "-dd hh:mm". Only the length matters here. BeginWrite passes it to
        /// GetByteLength to reserve space, and Write sends it in place of a null value.
        /// </summary>
        private static string[] _sampleIntervalNonFractional =
            {
                "-d hh:mm",
                "-dd hh:mm",
                "-ddd hh:mm",
                "-dddd hh:mm"
            };                                                  // Sample string sizes for reserving network space

        /// <summary>
        /// Used through the Metadata factory. Precision and scale are narrowed to byte and checked
        /// by the base: precision must be 1 to 4 and scale at most 6. No value is stored, so _value
        /// stays null.
        /// </summary>
        public TeraTypeIntervalDayToMinute(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable)
            : base(maxLength, precision, scale, enableTdIntervals, isNullable)
        {
        }

        // Invoke when the app has already set the parameter with the proper type and value
        public TeraTypeIntervalDayToMinute(object value, byte precision, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            // Check for descriptor overflow via tooBig integer descriptors
            if (precision > 4)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "precision")));

            SetSizePrecisionScaleIndicators(0, precision, 0);

            // Dispatch compares exact runtime types. GetType needs a non-null object, so a null
            // parameter must arrive as DBNull.Value. Any type not matched below ends in
            // TeraTypeCannotConvert.
            Type t = value.GetType();

            // Test data(): return immediately if null
            if (typeof(DBNull) == t)
            {
                // Precision 0 becomes 1 in SetPrecision, so SampleInterval still has a valid index
                // for the placeholder that Write sends.
                IsNull = true;
                SetPrecision(precision);
            }
            // Double test: TdIntervalDayToMinute arrived
            else if (typeof(TdIntervalDayToMinute) == t)
            {
                _value = value;
                // The interval carries its own null flag, and that flag becomes IsNull. A null
                // interval then takes the same precision handling as DBNull and returns early.
                IsNull = ((TdIntervalDayToMinute)_value).IsNull;
                if (IsNull)
                {
                    SetPrecision(precision);
                    return;
                }
                else if (precision == 0)
                {
                    // Calculate well-formed descriptor indicators
                    InternalPrecision = ((TdIntervalDayToMinute)value).Precision;
                }
                else
                {
                    // An explicit precision must hold the value's days. If it is below the
                    // precision IntervalUtility computes from Days, the constructor raises
                    // TdIntervalTruncation instead of accepting the narrower descriptor.
                    if (precision < IntervalUtility.CalculatePrecision(((TdIntervalDayToMinute)value).Days))
                        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalTruncation", precision)));

                    InternalPrecision = precision;
                }
            }
            // Triple test: TimeSpan arrived
            else if (typeof(TimeSpan) == t)
            {
                // With precision 0 the new interval derives its own precision from the TimeSpan.
                // Otherwise the requested precision is handed to the constructor. Failures from
                // either constructor are rethrown as InvalidCastException, with the original
                // exception kept as the inner one.
                try
                {
                    if (precision == 0)
                    {
                        _value = new TdIntervalDayToMinute((TimeSpan)value);
                        InternalPrecision = ((TdIntervalDayToMinute)_value).Precision;
                    }
                    else
                    {
                        // Calculate well-formed descriptor indicators
                        InternalPrecision = precision;
                        _value = new TdIntervalDayToMinute((TimeSpan)value, InternalPrecision);
                    }
                }
                catch (OverflowException oe)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), oe));
                }
                catch (ArgumentOutOfRangeException are)
                {
                    // ArgumentOutOfRangeException derives from ArgumentException, so it has to be
                    // caught before the general handler; C# rejects the reverse order.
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
                // Parse receives the requested precision, but InternalPrecision is then read back
                // from the parsed interval. The descriptor therefore follows what Parse produced,
                // not the argument.
                _value = TdIntervalDayToMinute.Parse(stringValue, precision);  // assuming all n/w data is expressed in Teradata scale and precision
                // Update descriptor
                // Calculate well-formed descriptor indicators
                InternalPrecision = ((TdIntervalDayToMinute)_value).Precision;
                IsNull = false;
            }
            // Quantum test: charArray
            else if (typeof(char[]) == t)
            {
                char[] charValue = (char[])value;
                // Handled like the string case: the characters are copied into a new string before
                // parsing.
                _value = TdIntervalDayToMinute.Parse(new string(charValue), precision); // assuming all n/w data is expressed in Teradata scale and precision
                // Update descriptor
                // Calculate well-formed descriptor indicators
                InternalPrecision = ((TdIntervalDayToMinute)_value).Precision;
                IsNull = false;
            }
            else
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalDayToMinute.TdTypeName)));
        }

        /// <summary>
        /// Backed by the base's InternalPrecision, so setting it also changes the sample
        /// SampleInterval picks and the width ToStringUpPrecision is given.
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
                // With intervals disabled the column is presented as Char, which matches NetType
                // string and GetValue returning the raw text.
                if (EnableTdIntervals)
                    return TdType.IntervalDayToMinute;
                else
                    return TdType.Char;
            }
        }

        public override string TdTypeName
        {
            get
            {
                if (EnableTdIntervals)
                    return TdIntervalDayToMinute.TdTypeName;
                else
                    return "Char";
            }
        }

        public override TeraType TeraType
        {
            get
            {
                // Chooses the Null variant from the nullability flag only, not from whether the
                // current value is null.
                if (IsNullable)
                    return TeraType.IntervalDayToMinuteNull;
                else
                    return TeraType.IntervalDayToMinute;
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
                TdIntervalDayToMinute intervalMinute;

                // Write reads this property only when IsNull is false. In that case the value
                // constructor has stored a TdIntervalDayToMinute, which is formatted for
                // InternalPrecision. The default arm returns _value unchanged.
                switch (_value)
                {
                    case TdIntervalDayToMinute intv:
                        intervalMinute = intv;
                        return intervalMinute.ToStringUpPrecision(InternalPrecision);

                    default:
                        return _value;
                }
            }
        }

        /// <summary>
        /// InternalPrecision must be 1 to 4, because 0 would index -1 and throw. For example,
        /// precision 3 selects "-ddd hh:mm".
        /// </summary>
        protected override string SampleInterval => _sampleIntervalNonFractional[InternalPrecision - 1];

        // Accessors MUST be designed to setup default intervalMinute to empty if something is wrong
        public override TdIntervalDayToMinute GetTdIntervalDayToMinute(ParcelReader reader)
        {
            // A null field returns TdIntervalDayToMinute.Null without reading the parcel.
            // Otherwise the text is parsed with ParseAnsiLiteral at the current Precision.
            var result = !IsNull
                ? TdIntervalDayToMinute.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision)
                : TdIntervalDayToMinute.Null;

            return result;
        }

        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            // The same text is parsed as day-to-minute and then passed through the explicit
            // conversion to TdIntervalDayToSecond.
            var result = !IsNull
                ? (TdIntervalDayToSecond)TdIntervalDayToMinute.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision)
                : TdIntervalDayToSecond.Null;

            return result;
        }

        // Accessors MUST be designed to setup default intervalMinute to empty if something is wrong
        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // Result of this parse is always well-formed assuming all n/w data is expressed in Teradata scale and precision
            var timeSpan = (TimeSpan)TdIntervalDayToMinute.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
            // The TimeSpan is the explicit conversion of an interval built by Parse, not by
            // ParseAnsiLiteral as in the Td accessors.
            return timeSpan;
        }

        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            // With intervals enabled the native TdIntervalDayToMinute is returned. Otherwise this
            // falls back to GetValue, which then yields the string or DBNull.
            if (EnableTdIntervals)
                return GetTdIntervalDayToMinute(reader);

            return GetValue(reader);
        }

        public override object GetValue(ParcelReader reader)
        {
            // Enabled intervals go straight to GetTimeSpan. The DBNull check below applies only to
            // the string form.
            if (EnableTdIntervals)
                return GetTimeSpan(reader);

            if (IsNull)
                return DBNull.Value;

            return GetString(reader);
        }

        // "unwrap" the parsed value into parameters seen by the network
        private void SetPrecision(byte precision)
        {
            // Precision 0 becomes 1, the smallest valid width, so SampleInterval can index it.
            // AssertPrecision then rejects anything above 4.
            if (0 == precision)
                InternalPrecision = 1;
            else
                InternalPrecision = precision;
            AssertPrecision(InternalPrecision);
        }

        // Factory method
        public static new TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Metadata instances are always created nullable and take the session's
            // EnableTdIntervals option. IntervalDigits becomes the precision and FractionalDigits
            // the scale.
            return new TeraTypeIntervalDayToMinute(
                metadata.MaxDataLengthInBytes, metadata.IntervalDigits.Value, metadata.FractionalDigits.Value,
                sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals], true);
        }

        // Factory method
        public static new TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
            bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext,
            ParameterDirection direction, object value)
        {
            // Only value, precision, direction and the nullability implied by teraType are used.
            // Size, scale, offset and the remaining flags play no part for this type.
            return new TeraTypeIntervalDayToMinute(value, precision, (TeraType.IntervalDayToMinuteNull == teraType), direction);
        }
    }
}
