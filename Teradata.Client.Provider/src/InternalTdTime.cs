/*
 * Wraps a TdTime in a struct that exposes it through the generic date-and-time wrapper and
 * operator interfaces. Each operation hands off to the held TdTime and turns the TdTime result
 * back into a wrapper through the implicit operator. Arithmetic, scale changes and parsing all
 * return new wrapper values rather than altering this one.
 */
using System;

namespace Teradata.Client.Provider
{
    #region InternalTdTime

    [Serializable]
    internal struct InternalTdTime : IDateAndTimeWrapper<InternalTdTime, TdTime>, IDateAndTimeOperators
    {
        #region Properties

        /// <summary>
        /// The only state of the wrapper; no member reassigns it after construction.
        /// </summary>
        private TdTime _time;
        public InternalTdTime (TdTime value)
        {
            _time = value;
        }

        public InternalTdTime(TimeSpan value)
        {
            _time = new TdTime(value);
        }

        public static implicit operator InternalTdTime(TdTime value)
        {
            return new InternalTdTime(value);
        }

        public static implicit operator TdTime(InternalTdTime value)
        {
            return value._time;
        }

        public TdTime Value
        {
            get { return _time; }
        }

        public bool IsNull
        {
            get { return _time.IsNull; }
        }
        #endregion

        public byte Scale
        {
            get
            {
                return (byte)_time.Scale;
            }
        }

        public InternalTdTime Add(TimeSpan ts)
        {
            // The cast on the TdTime sum goes through the implicit conversion operator, producing
            // a fresh wrapper.
            return (InternalTdTime)(_time + ts);
        }
        public InternalTdTime Subtract(TimeSpan ts)
        {
            return (InternalTdTime)(_time - ts);
        }
        /// <summary>
        /// Unlike the TimeSpan overload, this yields the distance between two times rather than a
        /// shifted time.
        /// </summary>
        public TimeSpan Subtract(TdTime value)
        {
            return (TimeSpan)(_time - value);
        }

        public int CompareTo(InternalTdTime value)
        {
            return _time.CompareTo(value._time);
        }

        public InternalTdTime MinusOneGranule()
        {
            // Steps back by the smallest unit at the current scale: the granule table is indexed
            // by Scale, so a time with scale 3 uses entry 3.
            return (InternalTdTime)(_time - PeriodUtility.ONE_TIME_GRANULE[_time.Scale]);
        }

        public InternalTdTime AddOneGranule()
        {
            return (InternalTdTime)(_time + PeriodUtility.ONE_TIME_GRANULE[_time.Scale]);
        }

        public bool IsMaxValue
        {
            get { return _time == TdTime.MaxValue; }
        }

        public bool IsMinValue
        {
            get { return _time == TdTime.MinValue; }
        }

        public bool IsUntilChanged
        {
            get { throw new NotImplementedException(); }
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return _time.ToString(format, provider);
        }
        public string ToStringXml()
        {
            return _time.ToString();
        }

        public InternalTdTime AdjustScale(byte scale)
        {
            // Keeps the underlying Value and builds a new TdTime with the requested scale.
            return (InternalTdTime)(new TdTime(_time.Value, scale));
        }

        /// <summary>
        /// Does not read this instance; the result comes only from TdTime.Parse with the given
        /// provider.
        /// </summary>
        public InternalTdTime Parse(string value, IFormatProvider provider)
        {
            return (InternalTdTime)(TdTime.Parse(value, provider));
        }

        public bool TryParse(string value, IFormatProvider provider, out InternalTdTime outValue)
        {
            TdTime td;
            bool retrieve = TdTime.TryParse(value, provider, out td);

            // outValue is assigned from td whether or not parsing succeeded, so the returned flag
            // must be checked first.
            outValue = (InternalTdTime)td;

            return retrieve;
        }
    }
    #endregion
}
