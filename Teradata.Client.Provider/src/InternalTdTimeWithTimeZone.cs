/*
 * Wraps a TdTimeWithTimeZone so that the generic period code in PeriodInternals can treat it like
 * the other date and time wrappers. Implicit conversions in both directions let callers pass
 * either type. Arithmetic, comparison, formatting and parsing are all handed to the wrapped value.
 * Parse and TryParse are instance methods, so generic code calls them on a fresh new T() rather
 * than through a static member.
 */
using System;

namespace Teradata.Client.Provider
{
    [Serializable]
    internal struct InternalTdTimeWithTimeZone : IDateAndTimeWrapper<InternalTdTimeWithTimeZone, TdTimeWithTimeZone>, IDateAndTimeOperators
    {
        public InternalTdTimeWithTimeZone(TdTimeWithTimeZone value)
        {
            _time = value;
        }

        public static implicit operator InternalTdTimeWithTimeZone(TdTimeWithTimeZone value)
        {
            return new InternalTdTimeWithTimeZone(value);
        }

        public static implicit operator TdTimeWithTimeZone(InternalTdTimeWithTimeZone value)
        {
            return value._time;
        }

        public TdTimeWithTimeZone Value
        {
            get { return _time; }
        }

        public Boolean IsNull
        {
            get { return _time.IsNull; }
        }

        public byte Scale
        {
            get { return (byte) _time.Scale; }
        }

        public InternalTdTimeWithTimeZone Add(TimeSpan ts)
        {
            return (InternalTdTimeWithTimeZone)(_time + ts);
        }

        public InternalTdTimeWithTimeZone Subtract(TimeSpan ts)
        {
            return (InternalTdTimeWithTimeZone)(_time - ts);
        }

        public TimeSpan Subtract(TdTimeWithTimeZone value)
        {
            return (_time - value);
        }

        public int CompareTo(InternalTdTimeWithTimeZone value)
        {
            return _time.CompareTo(value._time);
        }

        /// <summary>
        /// Subtracts the TimeSpan that PeriodUtility.ONE_TIME_GRANULE holds at index Scale, so the
        /// step size follows this value's own precision. PeriodInternals.Last uses it to get the
        /// final instant inside an end-exclusive period.
        /// </summary>
        public InternalTdTimeWithTimeZone MinusOneGranule()
        {
            return (InternalTdTimeWithTimeZone)(_time - PeriodUtility.ONE_TIME_GRANULE[_time.Scale]);
        }

        public InternalTdTimeWithTimeZone AddOneGranule()
        {
            return (InternalTdTimeWithTimeZone)(_time + PeriodUtility.ONE_TIME_GRANULE[_time.Scale]);
        }

        public Boolean IsMaxValue
        {
            get { return _time == TdTimeWithTimeZone.MaxValue; }
        }

        public Boolean IsMinValue
        {
            get { return _time == TdTimeWithTimeZone.MinValue; }
        }

        /// <summary>
        /// The getter always throws NotSupportedException, so any caller that reads this flag on a
        /// time-with-time-zone bound gets that exception.
        /// </summary>
        public Boolean IsUntilChanged
        {
            get { throw new NotSupportedException(); }
        }

        public String ToString(String format, IFormatProvider provider)
        {
            return _time.ToString(format, provider);
        }

        public string ToStringXml()
        {
            return _time.ToString();
        }

        /// <summary>
        /// Builds a new value from InternalTime and UtcOffset with the requested scale, so the
        /// offset is kept. PeriodInternals.VerifyScaleOfBound calls this only to raise a bound's
        /// scale.
        /// </summary>
        public InternalTdTimeWithTimeZone AdjustScale(byte scale)
        {
            return (InternalTdTimeWithTimeZone) new TdTimeWithTimeZone(_time.InternalTime, scale, _time.UtcOffset);
        }

        public InternalTdTimeWithTimeZone Parse(string value, IFormatProvider provider)
        {
            return (InternalTdTimeWithTimeZone) TdTimeWithTimeZone.Parse(value, provider);
        }

        public Boolean TryParse(String value, IFormatProvider provider, out InternalTdTimeWithTimeZone outValue)
        {
            Boolean returnVal;
            TdTimeWithTimeZone vOutValue;

            returnVal = TdTimeWithTimeZone.TryParse(value, provider, out vOutValue);
            // outValue is assigned from vOutValue even when parsing fails, so callers must check
            // the returned flag.
            outValue = (InternalTdTimeWithTimeZone)vOutValue;

            return returnVal;
        }

        private TdTimeWithTimeZone _time;
    }
}
