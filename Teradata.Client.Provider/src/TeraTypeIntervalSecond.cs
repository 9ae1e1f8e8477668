using System;
using System.Data;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    /// <summary>
    ///     Defines a IntervalSecond TeraType
    /// </summary>
    internal class TeraTypeIntervalSecond : TeraTypeIntervalBase<TdIntervalSecond>
    {
        /// <summary>
        /// Indexed by InternalPrecision - 1, so precision must be 1..4 here; precision 0 would
        /// index -1 and throw.
        /// </summary>
        private static readonly string[] _sampleIntervalNonFractional = {"-s", "-ss", "-sss", "-ssss"};
        /// <summary>
        /// Indexed directly by InternalScale, so scale 0 gives no fractional part and the largest
        /// usable scale is 6.
        /// </summary>
        private static readonly string[] _sampleIntervalFractional = {"", ".f", ".ff", ".fff", ".ffff", ".fffff", ".ffffff"};
        private object _value;

        /// <summary>
        ///     Constructor
        /// </summary>
        public TeraTypeIntervalSecond(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable) : base(maxLength, precision, scale, enableTdIntervals, isNullable)
        {
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">The value to be stored as TeraTypeIntervalSecond.</param>
        /// <param name="precision">The precision of the interval.</param>
        /// <param name="scale">The scale of the interval.</param>
        /// <param name="nullable">Whether this is a Nullable-type or not.</param>
        /// <param name="direction"></param>
        public TeraTypeIntervalSecond(object value, byte precision, byte scale, bool nullable, ParameterDirection direction) : base(nullable, direction)
        {
            Type valueType;

            if (precision > TdIntervalSecond.MaxPrecision)
            {
                // Precision and scale are checked before anything else so that a bad argument
                // fails the same way whatever the value type is.
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "precision")));
            }

            if (scale > TdIntervalSecond.MaxScale)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "scale")));
            }

            // Records the requested precision and scale before the value is inspected; the
            // branches below may replace them with values taken from the value itself.
            SetSizePrecisionScaleIndicators(0, precision, scale); // FLOAT/SECOND types always have size 0

            // A null value throws NullReferenceException here; callers must pass DBNull.Value for
            // a database null.
            valueType = value.GetType();

            // Determine whether this is a DBNull.
            if (typeof(DBNull) == valueType)
            {
                IsNull = true;
                // A DBNull carries no digits of its own, so precision 0 falls back to 1 in
                // SetPrecisionAndScale.
                SetPrecisionAndScale(precision, scale);
            }
            else if (typeof(TdIntervalSecond) == valueType)
            {
                _value = value;
                // A TdIntervalSecond can itself hold a null, so nullness comes from the value and
                // not only from DBNull.
                IsNull = ((TdIntervalSecond) _value).IsNull;
                if (IsNull)
                {
                    // value is a Null with the precision/scale potentially changed
                    SetPrecisionAndScale(precision, scale);
                }
                else
                {
                    // Precision 0 means keep the precision and scale the value already has.
                    if (precision == 0)
                    {
                        // value of 0 means use the exact value so don't change the value from what the constructor initially came up with
                        InternalPrecision = ((TdIntervalSecond) _value).Precision;
                        InternalScale = ((TdIntervalSecond) _value).Scale;
                    }
                    else if (precision < IntervalUtility.CalculatePrecision(((TdIntervalSecond) value).Seconds))
                    {
                        // A nonzero precision smaller than the digits in the seconds part would
                        // drop leading digits, so it is rejected instead of truncated.
                        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalTruncation", precision)));
                    }
                    else
                    {
                        // value is valid so just use it without any conversion
                        InternalPrecision = precision;
                        // Scale is taken as requested with no check against the value's own scale;
                        // any rounding happens when the value is formatted for sending.
                        InternalScale = scale;
                    }
                }
            }
            else if (typeof(TimeSpan) == valueType)
            {
                // do a potentially destructive cast into a TdIntervalSecond
                try
                {
                    // With precision 0 the TimeSpan decides its own precision and scale; otherwise
                    // the requested precision and scale are forced on the conversion.
                    if (precision == 0)
                    {
                        _value = new TdIntervalSecond((TimeSpan) value);
                        InternalPrecision = ((TdIntervalSecond) _value).Precision;
                        InternalScale = ((TdIntervalSecond) _value).Scale;
                    }
                    else
                    {
                        InternalPrecision = precision;
                        _value = new TdIntervalSecond((TimeSpan) value, InternalPrecision, scale);
                        InternalScale = scale;
                    }
                }
                catch (OverflowException e)
                {
                    // Overflow, range and argument failures from the TimeSpan conversion are all
                    // reported as one InvalidCastException, with the original kept as the inner
                    // exception.
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), e));
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), e));
                }
                catch (ArgumentException e)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidConversion"), e));
                }

                IsNull = false;
            }
            else if (typeof(string) == valueType)
            {
                string val = (string) value;

                // The parser decides precision and scale from the text; the requested scale is not
                // passed to it, so for strings it is replaced by the parsed scale.
                _value = TdIntervalSecond.Parse(val, precision);
                InternalPrecision = ((TdIntervalSecond) _value).Precision;
                InternalScale = ((TdIntervalSecond) _value).Scale;
                IsNull = false;
            }
            else if (typeof(char[]) == valueType)
            {
                char[] valuechrarr = (char[]) value;

                // A char[] is treated exactly like the equivalent string.
                _value = TdIntervalSecond.Parse(new string(valuechrarr), precision);
                InternalPrecision = ((TdIntervalSecond) _value).Precision;
                InternalScale = ((TdIntervalSecond) _value).Scale;
                IsNull = false;
            }
            else
            {
                // Exact type matches only: subclasses or other numeric types are not accepted.
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalSecond.TdTypeName)));
            }
        }

        /// <summary>
        ///     Gets the Precision of this instance.
        /// </summary>
        public override byte Precision
        {
            get => InternalPrecision;
            set => InternalPrecision = value;
        }

        /// <summary>
        ///     Gets the Scale of this instance.
        /// </summary>
        public override byte Scale
        {
            get => InternalScale;
            set => InternalScale = value;
        }

        /// <summary>
        ///     Gets the TdType of this instance.
        /// </summary>
        public override TdType TdType => EnableTdIntervals ? Provider.TdType.IntervalSecond : Provider.TdType.Char;

        /// <summary>
        ///     Gets the TdType Name of this instance.
        /// </summary>
        public override string TdTypeName => EnableTdIntervals ? TdIntervalSecond.TdTypeName : "Char";

        /// <summary>
        ///     Gets the TeraType of this instance.
        /// </summary>
        public override TeraType TeraType => IsNullable ? Provider.TeraType.IntervalSecondNull : Provider.TeraType.IntervalSecond;

        /// <summary>
        ///     Gets the NetType of this instance.
        /// </summary>
        public override Type NetType => EnableTdIntervals ? typeof(TimeSpan) : typeof(string);

        /// <summary>
        ///     Formats the internal value into a string that is appropriately formatted
        ///     for passing into a TERADATA connection.
        /// </summary>
        protected override object ToTeradataValue
        {
            get
            {
                TdIntervalSecond td;

                if (_value is TdIntervalSecond)
                {
                    td = (TdIntervalSecond) _value;
                    // Pads the value out to the declared precision and scale so the sent text
                    // matches the column definition.
                    return td.ToStringUpScaleAndPrecision(InternalPrecision, InternalScale);
                }

                // Only reached when _value is not a TdIntervalSecond, e.g. never assigned for a
                // DBNull parameter.
                return _value;
            }
        }

        /// <summary>
        ///     Gets an Ansi formatted SAMPLEINTERVAL for the data type.
        /// </summary>
        protected override string SampleInterval => _sampleIntervalNonFractional[InternalPrecision - 1] + _sampleIntervalFractional[InternalScale];

        #region Client to Teradata conversion functions

        /// <summary>
        ///     Converts the Tera Type to a TdIntervalSecond object.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>TdIntervalSecond</returns>
        public override TdIntervalSecond GetTdIntervalSecond(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalSecond.Null;
            }

            // Rows arrive as ANSI literal text at PositionWithinParcel, and are parsed with this
            // column's precision and scale.
            return TdIntervalSecond.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision, Scale);
        }

        /// <summary>
        ///     Converts the Tera Type to a TdIntervalDayToSecond object.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>TdIntervalDayToSecond</returns>
        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalDayToSecond.Null;
            }

            return (TdIntervalDayToSecond) TdIntervalSecond.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision, Scale);
        }

        /// <summary>
        ///     Converts the Tera Type to a TimeSpan.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>TimeSpan</returns>
        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // No null check here, unlike the Td getters; GetValue only calls this when TD
            // intervals are on.
            return (TimeSpan) TdIntervalSecond.Parse(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        /// <summary>
        ///     Converts the Tera Type to a TdIntervalSecond or string.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>TdIntervalSecond or string</returns>
        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            return EnableTdIntervals ? (object) GetTdIntervalSecond(reader) : GetValue(reader);
        }

        /// <summary>
        ///     Converts the Tera Type to a string or TimeSpan.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>string or TimeSpan</returns>
        public override object GetValue(ParcelReader reader)
        {
            // With TD intervals off a null comes back as DBNull, otherwise the string form.
            return EnableTdIntervals ? (object) GetTimeSpan(reader) : IsNull ? DBNull.Value : GetString(reader);
        }

        #endregion

        #region Metadata factory methods

        /// <summary>
        ///     Sets the internal Precision and Scale.  Assumes value has been validated.
        /// </summary>
        /// <param name="precision"></param>
        /// <param name="scale"></param>
        private void SetPrecisionAndScale(byte precision, byte scale)
        {
            // Precision 0 means unspecified; 1 is the smallest valid precision and keeps
            // SampleInterval's index at 0.
            if (precision == 0)
            {
                // default precision
                InternalPrecision = 1;
            }
            else
            {
                InternalPrecision = precision;
            }
            InternalScale = scale;

            AssertPrecision(InternalPrecision);
        }

        /// <summary>
        ///     Create a TeraType of this instance from Metadata.
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="sessionCtx"></param>
        /// <returns></returns>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Columns read from metadata are always treated as nullable.
            return new TeraTypeIntervalSecond(metadata.MaxDataLengthInBytes, (uint) metadata.IntervalDigits, (uint) metadata.FractionalDigits, sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals], true);
        }

        /// <summary>
        ///     Creates a TeraType of this instance.
        /// </summary>
        /// <includeglobaldoc directory="Teradata.Client.Provider" file="Metadata.xml" path="docs/members/member[@name='CreateInstance']/*" />
        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, bool deriveTeraTypeFromDbType,
            bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Intervals Always have size 0, they scale!
            return new TeraTypeIntervalSecond(value, precision, scale, (teraType == TeraType.IntervalSecondNull ? true : false), direction);
        }

        #endregion
    }
}
