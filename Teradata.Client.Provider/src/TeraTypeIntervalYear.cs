using System;
using System.Data;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    internal class TeraTypeIntervalYear : TeraTypeIntervalBase<TdIntervalYear>
    {
        /// <summary>
        /// Indexed by InternalPrecision - 1, so only precisions 1..4 give a sample.
        /// </summary>
        private static readonly string[] _sampleIntervalNonFractional = {"-y", "-yy", "-yyy", "-yyyy"};
        private object _value;

        /// <summary>
        ///     Constructor
        /// </summary>
        public TeraTypeIntervalYear(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable) : base(maxLength, precision, scale, enableTdIntervals, isNullable)
        {
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">The value to be stored as TeraTypeIntervalYear.</param>
        /// <param name="precision">The precision of the inteval.</param>
        /// <param name="nullable">Whether this is a Nullable-type or not.</param>
        /// <param name="direction"></param>
        public TeraTypeIntervalYear(object value, byte precision, bool nullable, ParameterDirection direction) : base(nullable, direction)
        {
            Type valueType;

            // Checked first, so a bad precision fails the same way whatever the value type is.
            if (precision > TdIntervalYear.MaxPrecision)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));

            // Year intervals have no fractional part, so scale is always 0.
            SetSizePrecisionScaleIndicators(0, precision, 0); // FLOAT/Year types always have size 0

            // A null value throws here; pass DBNull.Value for a database null.
            valueType = value.GetType();

            // Determine whether this is a DBNull.
            if (typeof(DBNull) == valueType)
            {
                IsNull = true;
                // DBNull carries no digits, so precision 0 falls back to 1.
                SetPrecision(precision);
            }
            else if (typeof(TdIntervalYear) == valueType)
            {
                _value = value;
                // A TdIntervalYear can itself hold a null, so nullness comes from the value.
                IsNull = ((TdIntervalYear) _value).IsNull;
                if (IsNull)
                {
                    // value is a Null with the precision potentially changed
                    SetPrecision(precision);
                }
                else
                {
                    if (precision == 0)
                    {
                        // value of 0 means use the exact value so don't change the value from what the constructor initially came up with
                        InternalPrecision = ((TdIntervalYear) value).Precision;
                    }
                    else if (precision < IntervalUtility.CalculatePrecision(((TdIntervalYear) value).Years))
                    {
                        // A precision too small for the year digits is rejected rather than
                        // truncated.
                        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalTruncation", precision)));
                    }
                    else
                    {
                        // value is valid so just use it without any conversion
                        InternalPrecision = precision;
                    }
                }
            }
            else if (typeof(string) == valueType)
            {
                string val = (string) value;

                // The parser sets the precision from the text; no TimeSpan form is accepted for
                // year intervals.
                _value = TdIntervalYear.Parse(val, precision);
                InternalPrecision = ((TdIntervalYear) _value).Precision;
                IsNull = false;
            }
            else if (typeof(char[]) == valueType)
            {
                char[] valuechrarr = (char[]) value;

                _value = TdIntervalYear.Parse(new string(valuechrarr), precision);
                InternalPrecision = ((TdIntervalYear) _value).Precision;
                IsNull = false;
            }
            else
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalYear.TdTypeName)));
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

        public override TdType TdType => EnableTdIntervals ? Provider.TdType.IntervalYear : Provider.TdType.Char;

        public override string TdTypeName => EnableTdIntervals ? TdIntervalYear.TdTypeName : "Char";

        public override TeraType TeraType => IsNullable ? Provider.TeraType.IntervalYearNull : Provider.TeraType.IntervalYear;

        /// <summary>
        ///     Gets the NetType of this instance.
        /// </summary>
        public override Type NetType => typeof(string);

        /// <summary>
        ///     Formats the internal value into a string that is appropriately formatted
        ///     for passing into a TERADATA connection.
        /// </summary>
        protected override object ToTeradataValue
        {
            get
            {
                TdIntervalYear td;

                if (_value is TdIntervalYear)
                {
                    td = (TdIntervalYear) _value;
                    // Pads the year digits to the declared precision before sending.
                    return td.ToStringUpPrecision(InternalPrecision);
                }

                return _value;
            }
        }

        /// <summary>
        ///     Gets an Ansi formatted SAMPLEINTERVAL for the data type.
        /// </summary>
        protected override string SampleInterval => _sampleIntervalNonFractional[InternalPrecision - 1];

        #region Client to Teradata conversion functions

        /// <summary>
        ///     Converts the Tera Type to a TdIntervalYear object.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>TdIntervalYear</returns>
        public override TdIntervalYear GetTdIntervalYear(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalYear.Null;
            }
            // Read back as ANSI literal text from the parcel, parsed with this column's precision.
            return TdIntervalYear.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        /// <summary>
        ///     Converts the Tera Type to a TdIntervalYear or string.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>TdIntervalYear or string</returns>
        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            return EnableTdIntervals ? (object) GetTdIntervalYear(reader) : GetValue(reader);
        }

        /// <summary>
        ///     Converts the Tera Type to a string.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>string or DBNull</returns>
        public override object GetValue(ParcelReader reader)
        {
            // Year intervals are always returned as strings, even with TD intervals on; only
            // GetProviderSpecificValue returns TdIntervalYear.
            return IsNull ? DBNull.Value : GetString(reader);
        }

        #endregion

        #region Metadata factory methods

        /// <summary>
        ///     Sets the internal Precision.  Assumes value has been validated.
        /// </summary>
        /// <param name="precision"></param>
        private void SetPrecision(byte precision)
        {
            // Precision 0 means unspecified; 1 keeps SampleInterval's index at 0.
            if (precision == 0)
            {
                // default precision
                InternalPrecision = 1;
            }
            else
            {
                InternalPrecision = precision;
            }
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
            return new TeraTypeIntervalYear(metadata.MaxDataLengthInBytes, (uint) metadata.IntervalDigits, (uint) metadata.FractionalDigits, sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals], true);
        }

        /// <summary>
        ///     Creates a TeraType of this instance.
        /// </summary>
        /// <includeglobaldoc directory="Teradata.Client.Provider" file="Metadata.xml" path="docs/members/member[@name='CreateInstance']/*" />
        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, bool deriveTeraTypeFromDbType,
            bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Intervals Always have size 0, they scale!
            return new TeraTypeIntervalYear(value, precision, (teraType == TeraType.IntervalYearNull ? true : false), direction);
        }

        #endregion
    }
}
