/*
 * Converts Teradata INTERVAL DAY TO HOUR values in both directions. On the parameter side, the
 * constructor turns DBNull, TdIntervalDayToHour, TimeSpan, string or char[] input into a
 * TdIntervalDayToHour held in _value and settles InternalPrecision. ToTeradataValue later renders
 * that value at InternalPrecision. On the result side, each getter parses the string at
 * PositionWithinParcel for CurrentLength characters using Precision. The session's
 * EnableTdIntervals flag decides whether the column is exposed as an interval/TimeSpan or as
 * Char/string.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents a Teradata <b>Interval Day To Hour</b> value.
    /// </summary>
    internal class TeraTypeIntervalDayToHour : TeraTypeIntervalBase<TdIntervalDayToHour>
    {
        /// <summary>
        /// Normalized TdIntervalDayToHour for a parameter. It stays null after DBNull input and for
        /// instances built from metadata.
        /// </summary>
        private object _value;

        public TeraTypeIntervalDayToHour(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable)
            : base(maxLength, precision, scale, enableTdIntervals, isNullable) { }
        /// <summary>
        /// A precision of 0 means "derive it from the value"; otherwise the given precision applies
        /// to the day field.
        /// </summary>
        public TeraTypeIntervalDayToHour(object value, byte precision, bool nullable, ParameterDirection direction)
            :base(nullable, direction)
        {
            // The limit of 4 matches the four entries in _sampleIntervalNonFractional. Because it
            // is checked first, it applies even when the value is DBNull.
            if (precision > 4)
            {
                throw (UtlTrace.TraceException(new InvalidCastException(
                    StringTable.Instance.GetString("TdIntervalInvalidParameter", "precision"))));
            }

            // Size and scale are zero because only the leading day field carries a precision.
            SetSizePrecisionScaleIndicators(
                0,
                precision,
                0);

            // GetType on a null reference throws NullReferenceException; a database null must be
            // passed as DBNull.
            System.Type t = value.GetType();

            if (typeof(DBNull) == t)
            {
                // SetPrecision maps a precision of 0 to 1, because a null value gives nothing to
                // derive it from.
                IsNull = true;
                SetPrecision(precision);
                return;
            }

            if (typeof(TdIntervalDayToHour) == t)
            {
                _value = value;

                // A TdIntervalDayToHour may wrap a null, and that case takes the same path as
                // DBNull.
                IsNull = ((TdIntervalDayToHour)_value).IsNull;

                // Extract precisions and validate.
                if (IsNull)
                {
                    SetPrecision(precision);
                    return;
                }

                // With no requested precision, the value keeps the precision it already has.
                if (0 == precision)
                {
                    InternalPrecision = ((TdIntervalDayToHour)value).Precision;
                }
                else
                {
                    // Only the day count is checked, since hours do not depend on precision. A
                    // requested precision below the one IntervalUtility computes for the days
                    // throws instead of silently losing digits.
                    if (precision < IntervalUtility.CalculatePrecision(((TdIntervalDayToHour)value).Days))
                    {
                        throw UtlTrace.TraceException(new InvalidCastException(
                            StringTable.Instance.GetString("TdIntervalTruncation", precision)));
                    }
                    InternalPrecision = precision;
                }

                return;
            }

            // Typical conversion
            if (typeof(TimeSpan) == t)
            {
                // TimeSpan conversion failures are rethrown as InvalidCastException with the
                // original as the inner exception. ArgumentOutOfRangeException must come before
                // ArgumentException because it is a subclass of it.
                try
                {
                    if (0 == precision)
                    {
                        _value = new TdIntervalDayToHour((TimeSpan)value);
                        InternalPrecision = ((TdIntervalDayToHour)_value).Precision;
                    }
                    else
                    {
                        InternalPrecision = precision;
                        _value = new TdIntervalDayToHour((TimeSpan)value, InternalPrecision);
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
                // The parsed result's own precision becomes InternalPrecision. Parse exceptions
                // propagate as thrown.
                _value = TdIntervalDayToHour.Parse(valueString, precision);
                InternalPrecision = ((TdIntervalDayToHour)_value).Precision;
                IsNull = false;
                return;
            }

            if (typeof(char[]) == t)
            {
                char[] valueChar = (char[])value;
                // The char[] is copied into a string and then treated exactly like string input.
                _value = TdIntervalDayToHour.Parse(new string(valueChar), precision);
                InternalPrecision = ((TdIntervalDayToHour)_value).Precision;
                IsNull = false;
                return;
            }

            // Any other .NET type cannot become an INTERVAL DAY TO HOUR.
            throw UtlTrace.TraceException(new InvalidCastException(
                StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalDayToHour.TdTypeName)));
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.Precision">TeraTypeBase.Precision</see>
        /// </summary>
        public override byte Precision
        {
            // Both accessors read and write InternalPrecision, which the constructor maintains.
            get { return InternalPrecision; }
            set { InternalPrecision = value; }
        }

        public override TdType TdType
        {
            get 
            {
                // Without TD intervals, the column is described to callers as CHAR.
                return ((EnableTdIntervals) ? TdType.IntervalDayToHour : TdType.Char);
            }
        }

        public override string TdTypeName
        {
            get
            {
                if (EnableTdIntervals)
                {
                    return TdIntervalDayToHour.TdTypeName;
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
                    return TeraType.IntervalDayToHourNull;
                else
                    return TeraType.IntervalDayToHour;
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
        /// A TdIntervalDayToHour is formatted with InternalPrecision day digits. Any other content
        /// of _value, which is null after DBNull input, is returned untouched.
        /// </summary>
        protected override object ToTeradataValue
        {
            get
            {
                TdIntervalDayToHour tdValueInterval;

                object cachedValue = _value;

                if (cachedValue is TdIntervalDayToHour)
                {
                    tdValueInterval = (TdIntervalDayToHour)cachedValue;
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
            // Uses precision minus one as the index: precision 2 gives "-dd hh". Precision 0 or
            // above 4 would be outside the array, which is why SetPrecision raises 0 to 1.
            get { return _sampleIntervalNonFractional[InternalPrecision - 1]; }
        }

        /// <summary>
        /// One day-digit pattern per precision 1 through 4, each followed by the hour field.
        /// </summary>
        private readonly static string[] _sampleIntervalNonFractional = { "-d hh", "-dd hh", "-ddd hh", "-dddd hh" };

                #region Methods

        /// <summary>
        /// Extracts an <see cref="TdIntervalDayToHour">TdIntervalDayToHour</see> value from the parcel.
        /// </summary>
        /// <returns>An <see cref="TdIntervalDayToHour">TdIntervalDayToHour</see> representing the value from parcel.</returns>
        public override TdIntervalDayToHour GetTdIntervalDayToHour(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalDayToHour.Null;
            }
            else
            {
                // The parcel text is read as an ANSI interval literal at the column's precision.
                return TdIntervalDayToHour.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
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
                // The parsed DAY TO HOUR value is widened to DAY TO SECOND through its explicit
                // conversion.
                return (TdIntervalDayToSecond)TdIntervalDayToHour.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
            }
        }

        /// <summary>
        /// Extracts a <see cref="System.TimeSpan">System.TimeSpan</see> value from the parcel.
        /// </summary>
        /// <returns>A <see cref="System.TimeSpan">System.TimeSpan</see> representing the value from parcel.</returns>
        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // This getter does not check IsNull and uses Parse rather than ParseAnsiLiteral.
            // GetValue calls it for every row when TD intervals are enabled.
            return (TimeSpan)TdIntervalDayToHour.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        /// <summary>
        /// See base class
        /// </summary>
        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            // Returns a TdIntervalDayToHour only when TD intervals are enabled; otherwise it gives
            // the same result as GetValue.
            if (EnableTdIntervals)
                return GetTdIntervalDayToHour(reader);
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
                // Without TD intervals, the raw CHAR text is returned, and null rows become
                // DBNull.Value.
                if (IsNull)
                    return DBNull.Value;
                else
                    return GetString(reader);
            }

        }

        /// <summary>
        /// Guarantees at least precision 1 before AssertPrecision checks it and SampleInterval
        /// indexes with it.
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
            // Missing interval or fractional digits in the metadata make .Value throw
            // InvalidOperationException. Columns created this way are always nullable.
            return new TeraTypeIntervalDayToHour(metadata.MaxDataLengthInBytes,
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
            // Size, scale, offset and the remaining flags are ignored. Nullability comes from
            // whether the Null variant of the TeraType was requested.
            return new TeraTypeIntervalDayToHour(value, precision, teraType == TeraType.IntervalDayToHourNull, direction);
        }

        #endregion
    }
}
