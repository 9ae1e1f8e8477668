using System;
using System.Data;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    internal class TeraTypeIntervalYearToMonth : TeraTypeIntervalBase<TdIntervalYearToMonth>
    {
        /// <summary>
        /// Indexed by InternalPrecision - 1; precision counts year digits only, the month part is
        /// always two digits.
        /// </summary>
        private static readonly string[] _sampleIntervalNonFractional = {"-y-mm", "-yy-mm", "-yyy-mm", "-yyyy-mm"};
        private object _value;

        /// <summary>
        ///     Constructor
        /// </summary>
        public TeraTypeIntervalYearToMonth(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable) : base(maxLength, precision, scale, enableTdIntervals, isNullable)
        {
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">The value to be stored as TeraTypeIntervalYearToMonth.</param>
        /// <param name="precision">The precision of the inteval.</param>
        /// <param name="nullable">Whether this is a Nullable-type or not.</param>
        /// <param name="direction"></param>
        public TeraTypeIntervalYearToMonth(object value, byte precision, bool nullable, ParameterDirection direction) : base(nullable, direction)
        {
            Type valueType;

            // Checked first, so a bad precision fails the same way whatever the value type is.
            if (precision > TdIntervalYearToMonth.MaxPrecision)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "precision")));
            }

            // Year-to-month intervals have no fractional part, so scale is always 0.
            SetSizePrecisionScaleIndicators(0, precision, 0); // FLOAT/YearToMonth types always have size 0

            // A null value throws here; pass DBNull.Value for a database null.
            valueType = value.GetType();

            // Determine whether this is a DBNull.
            if (typeof(DBNull) == valueType)
            {
                IsNull = true;
                SetPrecision(precision);
            }
            else if (typeof(TdIntervalYearToMonth) == valueType)
            {
                _value = value;
                // A TdIntervalYearToMonth can itself hold a null, so nullness comes from the
                // value.
                IsNull = ((TdIntervalYearToMonth) _value).IsNull;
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
                        InternalPrecision = ((TdIntervalYearToMonth) value).Precision;
                    }
                    else if (precision < IntervalUtility.CalculatePrecision(((TdIntervalYearToMonth) value).Years))
                    {
                        // Only the years part is checked against precision; months never add
                        // leading digits.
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

                // The parser sets precision from the text; no TimeSpan form is accepted.
                _value = TdIntervalYearToMonth.Parse(val, precision);
                InternalPrecision = ((TdIntervalYearToMonth) _value).Precision;
                IsNull = false;
            }
            else if (typeof(char[]) == valueType)
            {
                char[] valuechrarr = (char[]) value;

                _value = TdIntervalYearToMonth.Parse(new string(valuechrarr), precision);
                InternalPrecision = ((TdIntervalYearToMonth) _value).Precision;
                IsNull = false;
            }
            else
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalYearToMonth.TdTypeName)));
            }
        }

        #region TeraTypeBase Members

        /// <summary>
        ///     Gets the Precision of this instance.
        /// </summary>
        public override byte Precision
        {
            get => InternalPrecision;
            set => InternalPrecision = value;
        }

        public override TdType TdType => EnableTdIntervals ? Provider.TdType.IntervalYearToMonth : Provider.TdType.Char;

        public override string TdTypeName => EnableTdIntervals ? TdIntervalYearToMonth.TdTypeName : "Char";

        public override TeraType TeraType => IsNullable ? Provider.TeraType.IntervalYearToMonthNull : Provider.TeraType.IntervalYearToMonth;

        public override Type NetType => typeof(string);

        /// <summary>
        ///     Formats the internal value into a string that is appropriately formatted
        ///     for passing into a TERADATA connection.
        /// </summary>
        protected override object ToTeradataValue
        {
            get
            {
                TdIntervalYearToMonth td;

                if (_value is TdIntervalYearToMonth)
                {
                    td = (TdIntervalYearToMonth) _value;
                    // Pads the years part to the declared precision before sending.
                    return td.ToStringUpPrecision(InternalPrecision);
                }

                return _value;
            }
        }

        /// <summary>
        ///     Gets an Ansi formatted SAMPLEINTERVAL for the data type.
        /// </summary>
        protected override string SampleInterval => _sampleIntervalNonFractional[InternalPrecision - 1];

        #endregion

        #region Client to Teradata conversion functions

        /// <summary>
        ///     Converts the Tera Type to a TdIntervalYearToMonth object.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>TdIntervalYearToMonth</returns>
        public override TdIntervalYearToMonth GetTdIntervalYearToMonth(ParcelReader reader)
        {
            if (IsNull)
            {
                return TdIntervalYearToMonth.Null;
            }
            // Read back as ANSI literal text from the parcel, parsed with this column's precision.
            return TdIntervalYearToMonth.ParseAnsiLiteral(reader.ReadString(PositionWithinParcel, CurrentLength), Precision);
        }

        /// <summary>
        ///     Converts the Tera Type to a TdIntervalYearToMonth or string.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>TdIntervalYearToMonth or string</returns>
        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            return EnableTdIntervals ? (object) GetTdIntervalYearToMonth(reader) : GetValue(reader);
        }

        /// <summary>
        ///     Converts the Tera Type to a string.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>string or DBNull</returns>
        public override object GetValue(ParcelReader reader)
        {
            // Returned as a string even with TD intervals on; only GetProviderSpecificValue
            // returns the Td type.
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
            return new TeraTypeIntervalYearToMonth(metadata.MaxDataLengthInBytes, (uint) metadata.IntervalDigits, (uint) metadata.FractionalDigits, sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals], true);
        }

        /// <summary>
        ///     Creates a TeraType of this instance.
        /// </summary>
        /// <includeglobaldoc directory="Teradata.Client.Provider" file="Metadata.xml" path="docs/members/member[@name='CreateInstance']/*" />
        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, bool deriveTeraTypeFromDbType,
            bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Intervals Always have size 0, they scale!
            return new TeraTypeIntervalYearToMonth(value, precision, (teraType == TeraType.IntervalYearToMonthNull ? true : false), direction);
        }

        #endregion
    }
}
