/*
 * Converts Teradata INTERVAL DAY values in both directions. On the parameter side, the constructor
 * accepts DBNull, TdIntervalDay, TimeSpan, string or char[]. Every non-null input ends up as a
 * TdIntervalDay in _value with InternalPrecision settled, and ToTeradataValue then renders that
 * value at that precision. On the result side, each getter reads the string at
 * PositionWithinParcel for CurrentLength characters and parses it with Precision. The session's
 * EnableTdIntervals flag switches the reported types between interval/TimeSpan and Char/string.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    internal class TeraTypeIntervalDay : TeraTypeIntervalBase<TdIntervalDay>
    {
        /// <summary>
        /// Holds the normalized TdIntervalDay for a parameter. It stays null after DBNull input and
        /// for instances created from column metadata.
        /// </summary>
        private object _value;

        public TeraTypeIntervalDay(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable)
            : base(maxLength, precision, scale, enableTdIntervals, isNullable) { }

        /// <summary>
        /// A precision of 0 means "take it from the value"; a non-zero precision is imposed on the
        /// value.
        /// </summary>
        public TeraTypeIntervalDay(object value, byte precision, bool nullable, ParameterDirection direction)
            :base(nullable, direction)
        {
            // Checked before the value is inspected, so an out-of-range precision fails even for
            // DBNull.
            if (precision > TdIntervalDay.MaxPrecision)
            {
                throw (UtlTrace.TraceException(new InvalidCastException(
                    StringTable.Instance.GetString("InvalidTimePrecision", precision))));
            }

            // Size and scale are passed as zero because INTERVAL DAY carries only a leading-field
            // precision.
            SetSizePrecisionScaleIndicators(0, precision, 0);

            // GetType on a null reference throws NullReferenceException; a database null has to
            // arrive as DBNull.
            System.Type t = value.GetType();

            if (typeof(DBNull) == t)
            {
                // A null parameter has no digits to measure, so SetPrecision turns a precision of
                // 0 into 1.
                IsNull = true;
                SetPrecision(precision);
                return;
            }

            if (typeof(TdIntervalDay) == t)
            {
                _value = value;

                // A TdIntervalDay can itself be null, and then it is handled like DBNull.
                IsNull = ((TdIntervalDay)_value).IsNull;

                // Extract precisions and validate.
                if (IsNull)
                {
                    SetPrecision(precision);
                    return;
                }

                // With no requested precision, the value keeps the precision it already carries.
                if (precision == 0)
                {
                    this.InternalPrecision = ((TdIntervalDay)value).Precision;
                }
                else
                {
                    // A requested precision smaller than the one IntervalUtility computes from the
                    // day count is rejected rather than truncated.
                    if (precision < IntervalUtility.CalculatePrecision(((TdIntervalDay)value).Days))
                    {
                        throw UtlTrace.TraceException(new InvalidCastException(
                            StringTable.Instance.GetString("TdIntervalTruncation", precision)));
                    }
                    this.InternalPrecision = precision;
                }
                return;
            }

            // Typical conversion
            if (typeof(TimeSpan) == t)
            {
                // Constructing from a TimeSpan can fail on range. Each failure becomes an
                // InvalidCastException that keeps the original as its inner exception.
                // ArgumentOutOfRangeException must be caught before ArgumentException because it
                // derives from it.
                try
                {
                    if (precision == 0)
                    {
                        _value = new TdIntervalDay((TimeSpan)value);
                        this.InternalPrecision = ((TdIntervalDay)_value).Precision;
                    }
                    else
                    {
                        this.InternalPrecision = precision;
                        _value = new TdIntervalDay((TimeSpan)value, this.InternalPrecision);
                    }

                }
                catch (OverflowException ex)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(
                            StringTable.Instance.GetString("TdIntervalInvalidConversion"), ex));
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(
                            StringTable.Instance.GetString("TdIntervalInvalidConversion"), ex));
                }
                catch (ArgumentException ex)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(
                            StringTable.Instance.GetString("TdIntervalInvalidConversion"), ex));
                }
                IsNull = false;
                return;
            }

            if (typeof(string) == t)
            {
                string valueString = (string)value;
                // The precision of the parsed result replaces the requested one. Parse errors are
                // not wrapped here.
                _value = TdIntervalDay.Parse(valueString, precision);
                InternalPrecision = ((TdIntervalDay)_value).Precision;
                IsNull = false;
                return;
            }

            if (typeof(char[]) == t)
            {
                char[] valueChar = (char[])value;
                // The char[] is copied into a string and then handled exactly like the string
                // branch.
                _value = TdIntervalDay.Parse(new string(valueChar), precision);
                InternalPrecision = ((TdIntervalDay)_value).Precision;
                IsNull = false;
                return;
            }

            // Any other input type, including numeric types, cannot become an INTERVAL DAY.
            throw UtlTrace.TraceException(new InvalidCastException(
                StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalDay.TdTypeName)));
        }
        public override byte Precision
        {
            // Both accessors go straight to InternalPrecision, which the constructor and
            // SetPrecision maintain.
            get { return InternalPrecision; }
            set { InternalPrecision = value; }
        }

        public override TdType TdType
        {
            get 
            {
                // With TD intervals disabled, the column is exposed as CHAR text instead of an
                // interval type.
                return ((EnableTdIntervals) ? TdType.IntervalDay : TdType.Char);
            }
        }

        public override string TdTypeName
        {
            get
            {
                if (EnableTdIntervals)
                {
                    return TdIntervalDay.TdTypeName;
                }
                else
                {
                    return TdType.Char.ToString();
                }
            }
        }

        public override TeraType TeraType
        {
            get
            {
                if (IsNullable)
                    return TeraType.IntervalDayNull;
                else
                    return TeraType.IntervalDay;
            }
        }

        public override Type NetType
        {
            get 
            {
                if (EnableTdIntervals)
                {
                    return typeof(TimeSpan);
                }
                else
                {
                    return typeof(string);
                }
            }
        }

        /// <summary>
        /// A TdIntervalDay is rendered at InternalPrecision, so the text carries as many day digits
        /// as the declared precision. Anything else in _value, which is null after DBNull input, is
        /// returned unchanged.
        /// </summary>
        protected override object ToTeradataValue
        {
            get
            {
                TdIntervalDay tdValueInterval;

                object cachedValue = _value;

                if (cachedValue is TdIntervalDay)
                {
                    tdValueInterval = (TdIntervalDay)cachedValue;
                    return (tdValueInterval.ToStringUpPrecision(InternalPrecision));
                }
                else
                {
                    // for calculated types there is no easy way to handle because we dont know the precision ahead of time
                    // so just send the TimeSpan
                    return _value;
                }
            }
        }

        protected override string SampleInterval
        {
            get 
            {
                // Indexed by precision minus one: precision 1 gives "-d" and precision 4 gives
                // "-dddd". A precision outside 1–4 falls outside the array.
                return _sampleIntervalNonFractional[InternalPrecision - 1];
            }
        }

        private readonly static string[] _sampleIntervalNonFractional = { "-d", "-dd", "-ddd", "-dddd" };

                #region Methods

        /// <summary>
        /// Extracts an <see cref="TdIntervalDay">TdIntervalDay</see> value from the parcel.
        /// </summary>
        /// <returns>An <see cref="TdIntervalDay">TdIntervalDay</see> representing the value from parcel.</returns>
        public override TdIntervalDay GetTdIntervalDay(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalDay.Null;
            }
            else
            {
                // The parcel text is parsed as an ANSI interval literal at the column's precision.
                return TdIntervalDay.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
            }
        }

        /// <summary>
        /// Extracts an <see cref="TdIntervalDayToSecond">TdIntervalDayToSecond</see> value from the parcel.
        /// </summary>
        /// <returns>An <see cref="TdIntervalDayToSecond">TdIntervalDayToSecond</see> representing the value from parcel.</returns>
        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalDayToSecond.Null;
            }
            else
            {
                // The day value is widened to DAY TO SECOND through the explicit conversion on
                // TdIntervalDay.
                return (TdIntervalDayToSecond)TdIntervalDay.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
            }
        }

        /// <summary>
        /// Extracts a <see cref="System.TimeSpan">System.TimeSpan</see> value from the parcel.
        /// </summary>
        /// <returns>A <see cref="System.TimeSpan">System.TimeSpan</see> representing the value from parcel.</returns>
        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // There is no IsNull check here, and it uses Parse instead of ParseAnsiLiteral.
            // GetValue routes null rows here only when TD intervals are enabled.
            return (TimeSpan)TdIntervalDay.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        /// <summary>
        /// See base class
        /// </summary>
        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            // Returns a TdIntervalDay when TD intervals are enabled; otherwise it falls back to
            // the same result as GetValue.
            if (EnableTdIntervals)
                return GetTdIntervalDay(reader);
            else
                return GetValue(reader);
        }

        public override object GetValue(ParcelReader reader)
        {
            if (EnableTdIntervals)
            {
                return GetTimeSpan(reader);
            }
            else
            {
                // With TD intervals disabled, the raw CHAR text is returned and nulls become
                // DBNull.Value.
                if (IsNull)
                    return DBNull.Value;
                else
                    return GetString(reader);
            }
        }

        /// <summary>
        /// Maps precision 0 to 1 so that SampleInterval and AssertPrecision always see at least one
        /// digit.
        /// </summary>
        private void SetPrecision(byte precision)
        {
            if (0 == precision)
            {
                InternalPrecision = 1;
            }
            else
            {
                InternalPrecision = precision;
            }
            AssertPrecision(InternalPrecision);
        }
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // The nullable Value accessors throw InvalidOperationException if the metadata lacks
            // interval or fractional digits. The column is always treated as nullable.
            return new TeraTypeIntervalDay(metadata.MaxDataLengthInBytes,
                                            metadata.IntervalDigits!.Value,
                                            metadata.FractionalDigits!.Value,
                                            sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals],
                                            true);
        }

        public static TeraTypeBase CreateInstance(TeraType teraType,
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
            // Only teraType, precision, direction and value are used. Nullability is derived from
            // whether the Null variant of the TeraType was requested.
            return new TeraTypeIntervalDay(value, precision, teraType == TeraType.IntervalDayNull, direction);
        }
        #endregion
    }
}
