/*
 * Represents an hour-to-minute interval, either as a result column or as a parameter, and converts
 * between parcel text, TdIntervalHourToMinute, TimeSpan and String. The metadata constructor
 * serves result columns. The value constructor accepts a DBNull, TdIntervalHourToMinute, TimeSpan,
 * String or char[], stores it in _value and settles InternalPrecision. ToTeradataValue then
 * renders _value as text at that precision for sending. Reads parse the column text found at
 * PositionWithinParcel, and the EnableTdIntervals session flag decides whether callers see
 * interval and TimeSpan results or Char and String ones.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Tracks only a leading-field precision; the value constructor always records scale as 0.
    /// </summary>
    internal class TeraTypeIntervalHourToMinute : TeraTypeIntervalBase<TdIntervalHourToMinute>
    {
        /// <summary>
        /// Null for metadata-built instances and for DBNull input; otherwise it is the caller's Td
        /// object or a TdIntervalHourToMinute converted from a TimeSpan or from text.
        /// </summary>
        private object _value;

        public TeraTypeIntervalHourToMinute(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable)
            : base(maxLength, precision, scale, enableTdIntervals, isNullable)
        { }

        public TeraTypeIntervalHourToMinute(object value, byte precision, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            // Precision 0 passes this check and means "take the precision from the value" in the
            // branches below; only values above MaxPrecision fail here.
            if (precision > TdIntervalHourToMinute.MaxPrecision)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));
            }
            SetSizePrecisionScaleIndicators(0, precision, 0);

            // A null reference throws NullReferenceException here, so database nulls must arrive
            // as DBNull.Value. The type tests below are exact matches, not assignability checks.
            Type valueType = value.GetType();

            if (typeof(DBNull) == valueType)
            {
                IsNull = true;
                // There is no value to measure, so SetPrecision supplies the precision and turns 0
                // into 1.
                SetPrecision(precision);
            }
            else if (typeof(TdIntervalHourToMinute) == valueType)
            {
                _value = value;
                // A Td value can carry its own null flag, and in that case it takes the same
                // precision path as DBNull.
                IsNull = ((TdIntervalHourToMinute)_value).IsNull;
                if (IsNull)
                {
                    SetPrecision(precision);
                }
                else
                {
                    if (precision == 0)
                    {
                        InternalPrecision = ((TdIntervalHourToMinute)value).Precision;
                    }
                    else if (precision < IntervalUtility.CalculatePrecision((((TdIntervalHourToMinute)value).Hours)))
                    {
                        // A requested precision below what IntervalUtility.CalculatePrecision
                        // reports for the hours is refused instead of cutting hour digits.
                        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalTruncation", precision)));
                    }
                    else
                    {
                        InternalPrecision = precision;
                    }
                }
            }
            else if (typeof(TimeSpan) == valueType)
            {
                // With precision 0 the TimeSpan conversion chooses the precision. Otherwise the
                // requested precision is stored first because it is passed into the conversion.
                try
                {
                    if (precision == 0)
                    {
                        _value = new TdIntervalHourToMinute((TimeSpan)value);
                        InternalPrecision = ((TdIntervalHourToMinute)_value).Precision;
                    }
                    else
                    {
                        InternalPrecision = precision;
                        _value = new TdIntervalHourToMinute((TimeSpan)value, InternalPrecision);
                    }
                }
                catch (OverflowException ex)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), ex));
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), ex));
                }
                catch (ArgumentException ex)
                {
                    // ArgumentOutOfRangeException derives from ArgumentException, so its handler
                    // must stay above this one, because C# rejects a catch that an earlier catch
                    // already covers. All three handlers wrap the failure in InvalidCastException
                    // and keep the original as the inner exception.
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), ex));
                }
                IsNull = false;
            }
            else if (typeof(String) == valueType)
            {
                String tmp = (String)value;
                // InternalPrecision is read back from the parsed result rather than copied from
                // the argument, so precision 0 still ends up with a concrete value.
                _value = TdIntervalHourToMinute.Parse(tmp, precision);
                InternalPrecision = ((TdIntervalHourToMinute)_value).Precision;
                IsNull = false;
            }
            else if (typeof(char[]) == valueType)
            {
                char[] tmp = (char[])value;
                // A char[] becomes a String and then follows the same parse path.
                _value = TdIntervalHourToMinute.Parse(new String(tmp), precision);
                InternalPrecision = ((TdIntervalHourToMinute)_value).Precision;
                IsNull = false;
            }
            else
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalHourToMinute.TdTypeName)));
            }
        }

        /// <summary>
        /// The setter stores the value without the MaxPrecision check that the constructor applies.
        /// </summary>
        public override byte Precision
        {
            get
            {
                return InternalPrecision;
            }

            set
            {
                InternalPrecision = value;
            }
        }

        public override TdType TdType
        {
            get
            {
                // With intervals disabled, the column is described as Char, which matches the
                // String NetType and the GetString read path.
                if (EnableTdIntervals)
                {
                    return TdType.IntervalHourToMinute;
                }

                return TdType.Char;
            }
        }

        public override string TdTypeName
        {
            get
            {
                if (EnableTdIntervals)
                {
                    return TdIntervalHourToMinute.TdTypeName;
                }

                return "Char";
            }
        }

        public override TeraType TeraType
        {
            get
            {
                // Nullability selects the Null variant, and the parameter factory below maps that
                // variant back to nullable = true.
                if (IsNullable)
                {
                    return TeraType.IntervalHourToMinuteNull;
                }
                return TeraType.IntervalHourToMinute;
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

                return typeof(String);
            }
        }

        protected override object ToTeradataValue
        {
            get
            {
                // For DBNull input _value is null, so null is returned. Otherwise the Td value is
                // rendered using InternalPrecision, which may be wider than the value's own
                // precision.
                if (_value is TdIntervalHourToMinute)
                {
                    TdIntervalHourToMinute v = (TdIntervalHourToMinute)_value;
                    return v.ToStringUpPrecision(InternalPrecision);
                }
                else
                {
                    return _value;
                }
            }
        }

        /// <summary>
        /// Returns "-hh:mm" sample interval ignoring the scale. 
        /// E.g. InternalScale = 2 and InternalPrecision = 2
        /// then return "-hh:mm"
        /// </summary>
        protected override string SampleInterval
        {
            get
            {
                // Precisions 1 to 4 map to the four patterns; for example, precision 3 gives
                // "-hhh:mm".
                return _sampleIntervalNonFractional[InternalPrecision - 1];
            }
        }

        #region GetTD

        /// <summary>
        /// A null column returns an instance built with the true argument, without touching the
        /// parcel. Otherwise the text is parsed as an ANSI literal at the column's Precision.
        /// </summary>
        public override TdIntervalHourToMinute GetTdIntervalHourToMinute(ParcelReader reader)
        {
            if (IsNull)
            {
                return new TdIntervalHourToMinute(true);
            }

            return TdIntervalHourToMinute.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalDayToSecond.Null;
            }

            // Parses the same text as the method above and casts the result to
            // TdIntervalDayToSecond.
            return (TdIntervalDayToSecond)TdIntervalHourToMinute.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // Uses Parse instead of ParseAnsiLiteral and casts the Td result to TimeSpan.
            return (TimeSpan)TdIntervalHourToMinute.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        #endregion GetTD

        #region GetProviderSpecificValue, GetValue

        /// <summary>
        /// With intervals enabled the provider-specific value is the Td struct; otherwise it is the
        /// String or DBNull that GetValue returns.
        /// </summary>
        public override Object GetProviderSpecificValue(ParcelReader reader)
        {
            if (EnableTdIntervals)
            {
                return GetTdIntervalHourToMinute(reader);
            }

            return GetValue(reader);
        }

        public override Object GetValue(ParcelReader reader)
        {
            if (EnableTdIntervals)
            {
                return GetTimeSpan(reader);
            }

            if (IsNull)
            {
                return DBNull.Value;
            }

            return GetString(reader);
        }

        #endregion GetProviderSpecificValue, GetValue

        /// <summary>
        /// Used only when there is no value to derive precision from. A precision of 0 becomes 1,
        /// which keeps InternalPrecision - 1 a valid pattern index, and AssertPrecision then checks
        /// the result.
        /// </summary>
        private void SetPrecision(byte precision)
        {
            if (precision == 0)
            {
                InternalPrecision = 1;
            }
            else
            {
                InternalPrecision = precision;
            }
            AssertPrecision(InternalPrecision);
        }

        #region Create instance

        /// <summary>
        /// Builds a result-column type from server metadata, with IntervalDigits as precision and
        /// FractionalDigits as scale. The instance is always marked nullable.
        /// </summary>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeIntervalHourToMinute(
                metadata.MaxDataLengthInBytes,
                metadata.IntervalDigits.Value,
                metadata.FractionalDigits.Value,
                sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals],
                true);
        }

        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, 	bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, Object value)
        {
            // Nullability comes from whether teraType is the Null variant; the value constructor
            // takes no scale.
            return new TeraTypeIntervalHourToMinute(value, precision, (teraType == TeraType.IntervalHourToMinuteNull), direction);
        }
        #endregion Create Instance

        private static string[] _sampleIntervalNonFractional = { "-h:mm", "-hh:mm", "-hhh:mm", "-hhhh:mm" };
    }
}
