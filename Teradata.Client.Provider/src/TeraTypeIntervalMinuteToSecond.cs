/*
 * Represents a minute-to-second interval column or parameter, made of a minutes precision plus a
 * fractional-seconds scale. The value constructor validates both limits and turns a DBNull,
 * TdIntervalMinuteToSecond, TimeSpan, String or char[] into _value. It then settles
 * InternalPrecision and InternalScale, taking them from the arguments or from the converted value.
 * ToTeradataValue renders the stored value as text with both settings for sending. Reads parse the
 * column text at PositionWithinParcel, with EnableTdIntervals choosing between interval or
 * TimeSpan results and Char or String ones.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    internal class TeraTypeIntervalMinuteToSecond: TeraTypeIntervalBase<TdIntervalMinuteToSecond>
    {
        /// <summary>
        /// Null for metadata-built instances and for DBNull input; otherwise it holds the caller's
        /// Td object or a TdIntervalMinuteToSecond converted from a TimeSpan or from text.
        /// </summary>
        private object _value;

        public TeraTypeIntervalMinuteToSecond(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable)
            : base(maxLength, precision, scale, enableTdIntervals, isNullable)
        {}

        public TeraTypeIntervalMinuteToSecond(object value, byte precision, byte scale, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            // Precision 0 passes and means "derive from the value"; only values above MaxPrecision
            // are rejected.
            if (precision > TdIntervalMinuteToSecond.MaxPrecision)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));
            }
            // The scale check is separate, and the scale later indexes the seven-entry
            // _sampleIntervalFractional array.
            if (scale > TdIntervalMinuteToSecond.MaxScale)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "scale")));
            }

            SetSizePrecisionScaleIndicators(0, precision, scale);

            // A null reference throws here, so database nulls must be DBNull.Value. The tests
            // below match exact types.
            Type valueType = value.GetType();

            if (typeof(DBNull) == valueType)
            {
                IsNull = true;
                // Precision 0 becomes 1, and the caller's scale is stored as given.
                SetPrecisionAndScale(precision, scale);
            }
            else if (typeof(TdIntervalMinuteToSecond) == valueType)
            {
                _value = value;
                // A null-flagged Td value is handled like DBNull for precision and scale.
                IsNull = ((TdIntervalMinuteToSecond)_value).IsNull;
                if (IsNull)
                {
                    SetPrecisionAndScale(precision, scale);
                }
                else
                {
                    if (precision == 0)
                    {
                        // Precision 0 adopts both precision and scale from the value, even if a
                        // non-zero scale was passed.
                        InternalPrecision = ((TdIntervalMinuteToSecond)_value).Precision;
                        InternalScale = ((TdIntervalMinuteToSecond)_value).Scale;
                    }
                    else if (precision < IntervalUtility.CalculatePrecision((((TdIntervalMinuteToSecond)value).Minutes)))
                    {
                        // Refused when the requested precision is below what
                        // IntervalUtility.CalculatePrecision reports for the minutes, instead of
                        // cutting minute digits.
                        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalTruncation", precision)));
                    }
                    else
                    {
                        // Otherwise the caller's precision and scale replace the value's own.
                        InternalPrecision = precision;
                        InternalScale = scale;
                    }
                }
            }
            else if (typeof(TimeSpan) == valueType)
            {
                try
                {
                    if (precision == 0)
                    {
                        // With precision 0 the conversion decides both settings, and the scale
                        // argument is not used.
                        _value = new TdIntervalMinuteToSecond((TimeSpan)value);
                        InternalPrecision = ((TdIntervalMinuteToSecond)_value).Precision;
                        InternalScale = ((TdIntervalMinuteToSecond)_value).Scale;
                    }
                    else
                    {
                        // Assigned before the conversion because the conversion receives it;
                        // InternalScale follows only after the conversion succeeds.
                        InternalPrecision = precision;
                        _value = new TdIntervalMinuteToSecond((TimeSpan)value, InternalPrecision, scale);
                        InternalScale = scale;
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
                    // Must stay below the ArgumentOutOfRangeException handler, because that type
                    // derives from ArgumentException and C# rejects an unreachable catch. Every
                    // handler rethrows as InvalidCastException and keeps the original exception as
                    // the inner one.
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), ex));
                }
                // Reached only after a successful conversion, since each catch rethrows.
                IsNull = false;
            }
            else if (typeof(String) == valueType)
            {
                String tmp = (String)value;
                // Parse is given the precision but not the scale, so the scale, like the
                // precision, comes from the parsed result.
                _value = TdIntervalMinuteToSecond.Parse(tmp, precision);
                InternalPrecision = ((TdIntervalMinuteToSecond)_value).Precision;
                InternalScale = ((TdIntervalMinuteToSecond)_value).Scale;
                IsNull = false;
            }
            else if (typeof(char[]) == valueType)
            {
                char[] tmp = (char[])value;
                // A char[] becomes a String and follows the same parse path.
                _value = TdIntervalMinuteToSecond.Parse(new String(tmp), precision);
                InternalPrecision = ((TdIntervalMinuteToSecond)_value).Precision;
                InternalScale = ((TdIntervalMinuteToSecond)_value).Scale;
                IsNull = false;
            }
            else
            {
                // Any other CLR type is refused with this type's Teradata name in the message.
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalMinuteToSecond.TdTypeName)));
            }
        }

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

        /// <summary>
        /// Stored without a range check, even though SampleInterval indexes a seven-entry array by
        /// this value.
        /// </summary>
        public override byte Scale
        {
            get
            {
                return InternalScale;
            }

            set
            {
                InternalScale = value;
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
                    return TdType.IntervalMinuteToSecond;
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
                    return TdIntervalMinuteToSecond.TdTypeName;
                }

                return "Char";
            }
        }

        public override TeraType TeraType
        {
            get
            {
                // The parameter factory below maps this Null variant back to nullable = true.
                if (IsNullable)
                {
                    return TeraType.IntervalMinuteToSecondNull;
                }
                return TeraType.IntervalMinuteToSecond;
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
                // DBNull input leaves _value null, and null is passed through. A Td value is
                // rendered as text using InternalPrecision and InternalScale.
                if (_value is TdIntervalMinuteToSecond)
                {
                    TdIntervalMinuteToSecond v = (TdIntervalMinuteToSecond)_value;
                    return v.ToStringUpScaleAndPrecision(InternalPrecision, InternalScale);
                }
                else
                {
                    return _value;
                }
            }
        }

        /// <summary>
        /// Returns "-mm:ss.f" sample interval according to the InternalScale. 
        /// E.g. InternalScale = 2 and InternalPrecision = 2
        /// then return "-mm:ss.ff"
        /// </summary>
        protected override string SampleInterval
        {
            get
            {
                // Combines the whole-part pattern for InternalPrecision - 1 with the fraction for
                // InternalScale; for example, precision 4 and scale 1 give "-mmmm:ss" + ".f" =
                // "-mmmm:ss.f".
                return _sampleIntervalNonFractional[InternalPrecision - 1] + _sampleIntervalFractional[InternalScale];
            }
        }

        #region GetTD

        public override TdIntervalMinuteToSecond GetTdIntervalMinuteToSecond(ParcelReader reader)
        {
            if (IsNull)
            {
                // Null columns return the Null instance without reading the parcel.
                return TdIntervalMinuteToSecond.Null;
            }

            string tmp = reader.ReadString(PositionWithinParcel, CurrentLength);
            // Parses the text as an ANSI literal using the column's Precision and Scale.
            return TdIntervalMinuteToSecond.ParseAnsiLiteral(tmp, Precision, Scale);
        }

        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalDayToSecond.Null;
            }

            string tmp = reader.ReadString(PositionWithinParcel, CurrentLength);
            // Parses the same literal as above and casts it to TdIntervalDayToSecond.
            return (TdIntervalDayToSecond)TdIntervalMinuteToSecond.ParseAnsiLiteral(tmp, Precision, Scale);
        }

        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // Passes only Precision, uses Parse rather than ParseAnsiLiteral, and casts the Td
            // result to TimeSpan.
            return (TimeSpan)TdIntervalMinuteToSecond.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        #endregion GetTD

        #region GetProviderSpecificValue, GetValue

        public override Object GetProviderSpecificValue(ParcelReader reader)
        {
            if (EnableTdIntervals)
            {
                return GetTdIntervalMinuteToSecond(reader);
            }

            // When intervals are disabled this returns the same String or DBNull as GetValue.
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
        /// Fallback when no value supplies precision and scale. A precision of 0 becomes 1 so that
        /// InternalPrecision - 1 indexes the sample array, and the scale, already bounded in the
        /// constructor, is stored as given before AssertPrecision runs.
        /// </summary>
        private void SetPrecisionAndScale(byte precision, byte scale)
        {
            if (precision == 0)
            {
                InternalPrecision = 1;
            }
            else
            {
                InternalPrecision = precision;
            }
            InternalScale = scale;
            AssertPrecision(InternalPrecision);
        }

        #region Create instance

        /// <summary>
        /// Result-column factory: IntervalDigits becomes precision, FractionalDigits becomes scale,
        /// and the instance is always nullable.
        /// </summary>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeIntervalMinuteToSecond(
                metadata.MaxDataLengthInBytes,
                metadata.IntervalDigits.Value,
                metadata.FractionalDigits.Value,
                sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals],
                true);
        }

        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, 	bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, Object value)
        {
            // Nullability is true only for IntervalMinuteToSecondNull; precision and scale are
            // passed on for the constructor's checks.
            return new TeraTypeIntervalMinuteToSecond(value, precision, scale, (teraType == TeraType.IntervalMinuteToSecondNull), direction);
        }
        #endregion Create Instance

        /// <summary>
        /// Indexed by InternalPrecision - 1, so it covers precisions 1 to 4.
        /// </summary>
        private static string[] _sampleIntervalNonFractional = { "-m:ss", "-mm:ss", "-mmm:ss", "-mmmm:ss" };
        /// <summary>
        /// Indexed by InternalScale from 0 to 6, where 0 adds no fractional part.
        /// </summary>
        private static string[] _sampleIntervalFractional = {"", ".f", ".ff", ".fff", ".ffff", ".fffff", ".ffffff"};
    }
}
