/*
 * Represents a minutes-only interval column or parameter and converts between parcel text,
 * TdIntervalMinute, TimeSpan and String. The value constructor checks the requested precision,
 * turns a DBNull, TdIntervalMinute, TimeSpan, String or char[] into _value, and fixes
 * InternalPrecision, either from the argument or from the converted value. ToTeradataValue renders
 * the stored value as text at that precision for sending. Reads parse the column text at
 * PositionWithinParcel, and EnableTdIntervals decides whether callers get interval and TimeSpan
 * values or Char and String ones.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Only a precision is tracked, and the value constructor records scale as 0.
    /// </summary>
    internal class TeraTypeIntervalMinute : TeraTypeIntervalBase<TdIntervalMinute>
    {
        /// <summary>
        /// Null for metadata-built instances and for DBNull input; otherwise it holds the caller's
        /// Td object or a TdIntervalMinute converted from a TimeSpan or from text.
        /// </summary>
        private object _value;

        public TeraTypeIntervalMinute(ulong maxLength,ulong precision,ulong scale,bool enableTdIntervals,bool isNullable): base(maxLength, precision, scale, enableTdIntervals, isNullable)
        { }

        public TeraTypeIntervalMinute(object value, byte precision, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            // A precision of 0 is allowed and means the value determines the precision; anything
            // above MaxPrecision fails here.
            if (precision > TdIntervalMinute.MaxPrecision)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));
            }

            SetSizePrecisionScaleIndicators(0, precision, 0);

            // value must be non-null, because GetType on null throws, so database nulls arrive as
            // DBNull.Value. The branches below match exact types only.
            Type valueType = value.GetType();

            if (typeof(DBNull) == valueType)
            {
                IsNull = true;
                // With no value to measure, SetPrecision turns 0 into 1 and keeps any other
                // precision.
                SetPrecision(precision);
            }
            else if (typeof(TdIntervalMinute) == valueType)
            {
                _value = value;
                // A Td value flagged as null takes the same precision path as DBNull.
                IsNull = ((TdIntervalMinute)_value).IsNull;
                if (IsNull)
                {
                    SetPrecision(precision);
                }
                else
                {
                    if (precision == 0)
                    {
                        // With no requested precision, the value keeps its own precision.
                        InternalPrecision = ((TdIntervalMinute)value).Precision;
                    }
                    else if (precision < IntervalUtility.CalculatePrecision((((TdIntervalMinute)value).Minutes)))
                    {
                        // A requested precision below what IntervalUtility.CalculatePrecision
                        // reports for the minutes is refused, so minute digits are never cut.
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
                // Conversion failures of the three caught kinds become InvalidCastException with
                // the original as the inner exception.
                try
                {
                    if (precision == 0)
                    {
                        _value = new TdIntervalMinute((TimeSpan)value);
                        InternalPrecision = ((TdIntervalMinute)_value).Precision;
                    }
                    else
                    {
                        // Stored before the conversion because the conversion receives it.
                        InternalPrecision = precision;
                        _value = new TdIntervalMinute((TimeSpan)value, InternalPrecision);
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
                    // ArgumentOutOfRangeException is a subclass of ArgumentException, so this
                    // handler has to stay after the more specific one or the code will not
                    // compile.
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), ex));
                }
                IsNull = false;
            }
            else if (typeof(String) == valueType)
            {
                String tmp = (String)value;
                // The precision is read back from the parsed result, so a precision argument of 0
                // still produces a concrete InternalPrecision.
                _value = TdIntervalMinute.Parse(tmp, precision);
                InternalPrecision = ((TdIntervalMinute)_value).Precision;
                IsNull = false;
            }
            else if (typeof(char[]) == valueType)
            {
                char[] tmp = (char[])value;
                // A char[] is wrapped in a String and then parsed in the same way.
                _value = TdIntervalMinute.Parse(new String(tmp), precision);
                InternalPrecision = ((TdIntervalMinute)_value).Precision;
                IsNull = false;
            }
            else
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalMinute.TdTypeName)));
            }
        }

        /// <summary>
        /// Writes InternalPrecision without the MaxPrecision check that the constructor performs.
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
                // With intervals disabled, the column is described as Char to match the String
                // NetType.
                if (EnableTdIntervals)
                {
                    return TdType.IntervalMinute;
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
                    return TdIntervalMinute.TdTypeName;
                }

                return "Char";
            }
        }

        public override TeraType TeraType
        {
            get
            {
                // The parameter factory below turns this Null variant back into nullable = true.
                if (IsNullable)
                {
                    return TeraType.IntervalMinuteNull;
                }
                return TeraType.IntervalMinute;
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
                // For DBNull input _value is null, and null is passed through. A Td value is
                // rendered as text using InternalPrecision.
                if (_value is TdIntervalMinute)
                {
                    TdIntervalMinute v = (TdIntervalMinute)_value;
                    return v.ToStringUpPrecision(InternalPrecision);
                }
                else
                {
                    return _value;
                }
            }
        }

        /// <summary>
        /// Returns "-mm" sample interval ignoring the scale. 
        /// E.g. InternalScale = 2 and InternalPrecision = 2
        /// then return "-mm"
        /// </summary>
        protected override string SampleInterval
        {
            get
            {
                // Precisions 1 to 4 select "-m" to "-mmmm"; for example, precision 2 gives "-mm".
                return _sampleIntervalNonFractional[InternalPrecision - 1];
            }
        }

        #region GetTD

        public override TdIntervalMinute GetTdIntervalMinute(ParcelReader reader)
        {
            if (IsNull)
            {
                // Null columns return TdIntervalMinute.Null without reading the parcel. Otherwise
                // the text is parsed as an ANSI literal at Precision.
                return TdIntervalMinute.Null;
            }

            return TdIntervalMinute.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalDayToSecond.Null;
            }

            // Same parse as the method above, followed by a cast to TdIntervalDayToSecond.
            return (TdIntervalDayToSecond)TdIntervalMinute.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // Uses Parse rather than ParseAnsiLiteral and casts the result to TimeSpan.
            return (TimeSpan)TdIntervalMinute.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        #endregion GetTD

        #region GetProviderSpecificValue, GetValue

        public override Object GetProviderSpecificValue(ParcelReader reader)
        {
            if (EnableTdIntervals)
            {
                return GetTdIntervalMinute(reader);
            }

            // When intervals are disabled, the provider-specific value is the same String or
            // DBNull that GetValue returns.
            return GetValue(reader);
        }

        public override Object GetValue(ParcelReader reader)
        {
            if (EnableTdIntervals)
            {
                // Enabled sessions get a TimeSpan; others get the inherited GetString text, or
                // DBNull for a null column.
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
        /// Used when there is no value to take precision from. A precision of 0 becomes 1, which
        /// keeps InternalPrecision - 1 within the sample array, and AssertPrecision then checks the
        /// result.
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
        /// Result-column factory: IntervalDigits and FractionalDigits become precision and scale,
        /// and the instance is always nullable.
        /// </summary>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeIntervalMinute(
                metadata.MaxDataLengthInBytes,
                metadata.IntervalDigits.Value,
                metadata.FractionalDigits.Value,
                sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals],
                true);
        }

        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, 	bool deriveTeraTypeFromDbType,bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, Object value)
        {
            // Nullability is derived from teraType; the value constructor does not take a scale.
            return new TeraTypeIntervalMinute(value, precision, (teraType == TeraType.IntervalMinuteNull), direction);
        }
        #endregion Create Instance

        /// <summary>
        /// Patterns for SampleInterval, indexed by InternalPrecision - 1.
        /// </summary>
        private static string[] _sampleIntervalNonFractional = {"-m","-mm","-mmm","-mmmm"};
    }
}
