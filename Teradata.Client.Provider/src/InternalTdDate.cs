using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Wraps TdDate so generic period code can treat dates like other temporal types through the
    /// shared wrapper and operator interfaces.
    /// </summary>
    [Serializable]
    internal struct InternalTdDate : IDateAndTimeWrapper<InternalTdDate, TdDate>, IDateAndTimeOperators
    {
        private TdDate _date;

        public InternalTdDate(TdDate value)
        {
            _date = value;
        }

        /// <summary>
        /// Converts a TdDate structure to an InternalTdDate structure.
        /// </summary>
        /// <param name="value">A TdDate structure that represents a date.</param>
        /// <returns>An InternalTdDate structure that represents the date</returns>
        public static implicit operator InternalTdDate(TdDate value)
        {
            return new InternalTdDate(value);
        }

        /// <summary>
        /// Converts an InternalTdDate structure to a TdDate structure.
        /// </summary>
        /// <param name="value">An InternalTdDate structure that represents a date.</param>
        /// <returns>A TdDate structure that represents the date</returns>
        public static implicit operator TdDate(InternalTdDate value)
        {
            return value._date;
        }

        /// <summary>
        /// Gets the native TdDate value
        /// </summary>
        public TdDate Value
        {
            get { return _date; }
        }

        /// <summary>
        /// Determines whether the value represents a NULL
        /// </summary>
        public bool IsNull
        {
            get { return _date.IsNull; }
        }

        /// <summary>
        /// Gets the fractional scale of the value (3 - SCALE)
        /// </summary>
        public byte Scale
        {
            // A date has no fractional part, so its scale is always zero.
            get { return 0; }
        }

        /// <summary>
        /// Adjusts the scale of the value (3 - SCALE).
        /// </summary>
        /// <param name="scale">The desired precision</param>
        /// <returns>The adjusted value</returns>
        public InternalTdDate AdjustScale(byte scale)
        {
            // With no fractional seconds to round or trim, the value is returned unchanged
            // whatever scale is asked for.
            return this;
        }

        /// <summary>
        /// Parses the string representation of a value to the equivalent internal structure
        /// </summary>
        /// <param name="value">String. The value containing the values to be parsed.</param>
        /// <param name="provider">IFormatProvider. The current table's provider.</param>
        /// <returns>InternalTdDate. The value parsed into this structure</returns>
        public InternalTdDate Parse(String value, IFormatProvider provider)
        {
            // Only the argument is used; the current instance is ignored, so any instance, even a
            // default one, can serve as the parser.
            return ((InternalTdDate)TdDate.Parse(value, provider));
        }

        /// <summary>
        /// Parses the string representation of a value to the equivalent internal structure
        /// </summary>
        /// <param name="value">String. The value containing the values to be parsed.</param>
        /// <param name="provider">IFormatProvider. The current table's provider.</param>
        /// <param name="outValue">InternalTdDate. The value parsed into this structure</param>
        /// <returns>bool. Parse successful flag</returns>
        public bool TryParse(String value, IFormatProvider provider, out InternalTdDate outValue)
        {
            TdDate date;
            bool returnValue = TdDate.TryParse(value, provider, out date);
            // The out value is set even when parsing fails; callers must check the returned flag
            // before using it.
            outValue = (InternalTdDate)date;
            return returnValue;
        }

        /// <summary>
        /// Adds a time interval specified by a TimeSpan to the current date and time
        /// </summary>
        /// <param name="ts">TimeSpan. A time interval</param>
        /// <returns>InternalTdDate. An InternalTdDate whose date and time is the sum of the current date and time and the time interval represented by value.</returns>
        public InternalTdDate Add(TimeSpan ts)
        {
            try
            {
                // TimeSpan arithmetic is left to TdDate; only its OverflowException is mapped
                // below.
                return new InternalTdDate(_date + ts);
            }
            catch (OverflowException ex)
            {
                // The driver's overflow is rethrown as an invalid-period error, with the original
                // kept as the inner exception, so period code gets one message whatever caused the
                // date to go out of range.
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdPeriodInvalidPeriod"), ex));
            }
        }

        /// <summary>
        /// Subtracts a time interval specified by a TimeSpan from the current date and time
        /// </summary>
        /// <param name="ts">TimeSpan. A time interval</param>
        /// <returns>InternalTdDate. An InternalTdDate whose date and time is the difference of the current date and time and the time interval represented by value.</returns>
        public InternalTdDate Subtract(TimeSpan ts)
        {
            try
            {
                return new InternalTdDate(_date - ts);
            }
            catch (OverflowException ex)
            {
                // Same translation as in Add: an out-of-range result becomes an invalid-period
                // overflow that wraps the original exception.
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdPeriodInvalidPeriod"), ex));
            }
        }

        /// <summary>
        /// Determines the time interval between the current date and the specified TdDate object
        /// </summary>
        /// <param name="value">A TdDate. A second date object</param>
        /// <returns>A TimeSpan that represents the time interval between the current instance and the date object.</returns>
        public TimeSpan Subtract(TdDate value)
        {
            // TdDate minus TdDate gives a whole day count here, so the span has no hours, minutes
            // or seconds; e.g. a 5-day gap becomes 5.00:00:00.
            return new TimeSpan(_date - value, 0, 0, 0);
        }

        /// <summary>
        /// Compares the current instance of a TdDate object to another TdDate object.
        /// </summary>
        /// <param name="value">A TdDate object.</param>
        /// <returns>A signed number indicating the value of the current instance relative to value.</returns>
        public Int32 CompareTo(InternalTdDate value)
        {
            return _date.CompareTo(value._date);
        }

        /// <summary>
        /// Subtracts one granule from this value.
        /// </summary>
        public InternalTdDate MinusOneGranule()
        {
            // Dates have day granularity, so one granule is one day; stepping back from the
            // minimum date is left to TdDate to handle.
            return new InternalTdDate(_date - 1);
        }

        /// <summary>
        /// Adds one granule to this value
        /// </summary>
        public InternalTdDate AddOneGranule()
        {
            // Steps forward by one day, the date granule; unlike Add, no overflow is translated
            // here.
            return new InternalTdDate(_date + 1);
        }

        /// <summary>
        /// Determines if the value is the Max possible value
        /// </summary>
        public bool IsMaxValue
        {
            get { return _date == TdDate.MaxValue; }
        }

        /// <summary>
        /// Determines if the value is the Min possible value
        /// </summary>
        public bool IsMinValue
        {
            get { return _date == TdDate.MinValue; }
        }

        /// <summary>
        /// Determines if the value represents UNTIL CHANGED
        /// </summary>
        public bool IsUntilChanged
        {
            // Same test as IsMaxValue: UNTIL CHANGED is taken to be the maximum date, so code that
            // checks either flag sees both as true for that value.
            get { return _date == TdDate.MaxValue; }
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation using a format string and format provider.
        /// </summary>
        /// <param name="format">The format string</param>
        /// <param name="provider">IFormatProvider.</param>
        /// <returns>A string that represents the value of this instance</returns>
        public String ToString(String format, IFormatProvider provider)
        {
            return _date.ToString(format, provider);
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation in XML format
        /// </summary>
        public string ToStringXml()
        {
            // No format or provider is passed, so the XML form is TdDate's default text.
            return _date.ToString();
        }
    }
}
