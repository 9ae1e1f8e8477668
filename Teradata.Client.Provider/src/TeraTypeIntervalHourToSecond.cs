/*
 * Represents an hour-to-second interval column or parameter, which carries a fractional-seconds
 * scale alongside the hours precision. The value constructor checks both limits, then turns a
 * DBNull, TdIntervalHourToSecond, TimeSpan, String or char[] into _value and sets
 * InternalPrecision and InternalScale. ToTeradataValue renders that value as text using both
 * settings when it is sent. Reads parse the column text at PositionWithinParcel, and
 * EnableTdIntervals chooses between interval or TimeSpan results and Char or String ones.
 * SampleInterval builds its pattern from two static arrays indexed by precision and scale.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    internal class TeraTypeIntervalHourToSecond: TeraTypeIntervalBase<TdIntervalHourToSecond>
    {
        /// <summary>
        /// Null for metadata-built instances and for DBNull input; otherwise it is the caller's Td
        /// object or a TdIntervalHourToSecond converted from a TimeSpan or from text.
        /// </summary>
        private object _value;

        public TeraTypeIntervalHourToSecond(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable)
            : base(maxLength, precision, scale, enableTdIntervals, isNullable)
        { }

        public TeraTypeIntervalHourToSecond(object value, byte precision, byte scale, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            // Precision 0 is accepted here and lets the value decide; only values above
            // MaxPrecision are rejected.
            if (precision > TdIntervalHourToSecond.MaxPrecision)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));
            }
            // Scale is bounded separately. It later indexes _sampleIntervalFractional, whose seven
            // entries cover scales 0 to 6.
            if (scale > TdIntervalHourToSecond.MaxScale)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "scale")));
            }

            SetSizePrecisionScaleIndicators(0, precision, scale);

            // A null reference throws here, so database nulls must be passed as DBNull.Value. The
            // comparisons below are exact type matches.
            Type valueType = value.GetType();

            if (typeof(DBNull) == valueType)
            {
                IsNull = true;
                // Precision defaults to 1 when it is 0, while the caller's scale is kept as given.
                SetPrecisionAndScale(precision, scale);
            }
            else if (typeof(TdIntervalHourToSecond) == valueType)
            {
                _value = value;
                // A null-flagged Td value takes the same precision and scale path as DBNull.
                IsNull = ((TdIntervalHourToSecond)_value).IsNull;
                if (IsNull)
                {
                    SetPrecisionAndScale(precision, scale);
                }
                else
                {
                    if (precision == 0)
                    {
                        // Precision 0 takes both precision and scale from the value and ignores
                        // the scale argument.
                        InternalPrecision = ((TdIntervalHourToSecond)_value).Precision;
                        InternalScale = ((TdIntervalHourToSecond)_value).Scale;
                    }
                    else if (precision < IntervalUtility.CalculatePrecision((((TdIntervalHourToSecond)value).Hours)))
                    {
                        // Refused when the requested precision is below what
                        // IntervalUtility.CalculatePrecision gives for the hours, rather than
                        // dropping hour digits.
                        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalTruncation", precision)));
                    }
                    else
                    {
                        // Otherwise the caller's precision and scale both replace the value's own.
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
                        // With precision 0 the conversion picks both settings, and any non-zero
                        // scale argument is not used.
                        _value = new TdIntervalHourToSecond((TimeSpan)value);
                        InternalPrecision = ((TdIntervalHourToSecond)_value).Precision;
                        InternalScale = ((TdIntervalHourToSecond)_value).Scale;
                    }
                    else
                    {
                        // Set before the conversion because it is passed in. InternalScale is
                        // assigned only after the conversion succeeds.
                        InternalPrecision = precision;
                        _value = new TdIntervalHourToSecond((TimeSpan)value, InternalPrecision, scale);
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
                    // Must stay below the ArgumentOutOfRangeException handler, since that type
                    // derives from ArgumentException and C# rejects an unreachable catch. Each
                    // handler rethrows as InvalidCastException with the original exception as the
                    // inner one.
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), ex));
                }
                IsNull = false;
            }
            else if (typeof(String) == valueType)
            {
                String tmp = (String)value;
                // Parse receives the precision but not the scale, so a text value's scale, like
                // its precision, is read back from the parsed result.
                _value = TdIntervalHourToSecond.Parse(tmp, precision);
                InternalPrecision = ((TdIntervalHourToSecond)_value).Precision;
                InternalScale = ((TdIntervalHourToSecond)_value).Scale;
                IsNull = false;
            }
            else if (typeof(char[]) == valueType)
            {
                char[] tmp = (char[])value;
                // A char[] is copied into a String and parsed in the same way.
                _value = TdIntervalHourToSecond.Parse(new String(tmp), precision);
                InternalPrecision = ((TdIntervalHourToSecond)_value).Precision;
                InternalScale = ((TdIntervalHourToSecond)_value).Scale;
                IsNull = false;
            }
            else
            {
                // Any other CLR type is refused with the type's Teradata name in the message.
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalHourToSecond.TdTypeName)));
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
        /// Like Precision, the setter stores the value without a range check, even though
        /// SampleInterval indexes a seven-entry array by it.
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
                if (EnableTdIntervals)
                {
                    // With intervals disabled, the column is described as Char, which matches the
                    // String NetType.
                    return TdType.IntervalHourToSecond;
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
                    return TdIntervalHourToSecond.TdTypeName;
                }

                return "Char";
            }
        }

        public override TeraType TeraType
        {
            get
            {
                if (IsNullable)
                {
                    // The parameter factory below maps this Null variant back to nullable = true.
                    return TeraType.IntervalHourToSecondNull;
                }
                return TeraType.IntervalHourToSecond;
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
                // DBNull input leaves _value null, and null is returned. A Td value is rendered as
                // text using InternalPrecision and InternalScale.
                if (_value is TdIntervalHourToSecond)
                {
                    TdIntervalHourToSecond v = (TdIntervalHourToSecond)_value;
                    return v.ToStringUpScaleAndPrecision(InternalPrecision, InternalScale);
                }
                else
                { 
                    return _value;
                }
            }
        }

        /// <summary>
        /// Returns "-hh:mm:ss.f" sample interval according to the InternalScale. 
        /// E.g. InternalScale = 2 and InternalPrecision = 2
        /// then return "-hh:mm:ss.ff"
        /// </summary>
        protected override string SampleInterval
        {
            get
            {
                // Joins the whole-part pattern for InternalPrecision - 1 with the fraction for
                // InternalScale; for example, precision 3 and scale 0 give "-hhh:mm:ss" with no
                // suffix.
                return _sampleIntervalNonFractional[InternalPrecision - 1] + _sampleIntervalFractional[InternalScale];
            }
        }

        #region GetTD

        public override TdIntervalHourToSecond GetTdIntervalHourToSecond(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalHourToSecond.Null;
            }

            // Null columns return the Null instance without reading the parcel. Otherwise the text
            // is parsed as an ANSI literal with both Precision and Scale.
            return TdIntervalHourToSecond.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision, Scale);
        }

        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalDayToSecond.Null;
            }

            // Parses the same literal as the method above and casts it to TdIntervalDayToSecond.
            return (TdIntervalDayToSecond)TdIntervalHourToSecond.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision, Scale);
        }

        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // Passes only Precision, uses Parse rather than ParseAnsiLiteral, and casts the Td
            // result to TimeSpan.
            return (TimeSpan)TdIntervalHourToSecond.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        #endregion GetTD

        #region GetProviderSpecificValue, GetValue

        public override Object GetProviderSpecificValue(ParcelReader reader)
        {
            if (EnableTdIntervals)
            {
                return GetTdIntervalHourToSecond(reader);
            }

            // When intervals are disabled this yields the same String or DBNull as GetValue.
            return GetValue(reader);
        }

        public override Object GetValue(ParcelReader reader)
        {
            if (EnableTdIntervals)
            {
                // Enabled sessions get a TimeSpan; otherwise the inherited GetString returns the
                // raw text, or DBNull for a null column.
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
        /// Fallback for DBNull and null-flagged values. Precision 0 becomes 1 so that it can index
        /// the sample patterns, and the scale, already bounded by MaxScale in the constructor, is
        /// stored unchanged before AssertPrecision runs.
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
            return new TeraTypeIntervalHourToSecond(
                metadata.MaxDataLengthInBytes,
                metadata.IntervalDigits.Value,
                metadata.FractionalDigits.Value,
                sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals],
                true);
        }

        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, 	bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, Object value)
        {
            // Nullability is true only for IntervalHourToSecondNull; precision and scale are
            // forwarded for validation in the constructor.
            return new TeraTypeIntervalHourToSecond(value, precision, scale, (teraType == TeraType.IntervalHourToSecondNull), direction);
        }
        #endregion Create Instance

        /// <summary>
        /// Indexed by InternalPrecision - 1, so precisions 1 to 4 are covered.
        /// </summary>
        private static string[] _sampleIntervalNonFractional = { "-h:mm:ss", "-hh:mm:ss", "-hhh:mm:ss", "-hhhh:mm:ss" };
        /// <summary>
        /// Indexed directly by InternalScale, where scale 0 adds no fractional part and scale 6
        /// adds six digits.
        /// </summary>
        private static string[] _sampleIntervalFractional = {"", ".f", ".ff", ".fff", ".ffff", ".fffff", ".ffffff"};
    }
}
