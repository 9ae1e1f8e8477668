/*
 * Wraps a TdTimestamp so period and date-time code can handle it through the shared wrapper and
 * operator interfaces. Arithmetic, comparison, scale changes, formatting and parsing all delegate
 * to the wrapped TdTimestamp, and the results are wrapped again through the implicit conversion. A
 * second field holds the maximum timestamp rebuilt at this value's scale; IsUntilChanged fills it
 * on first read and compares against it.
 */
namespace Teradata.Client.Provider
{
		using System;
		using System.Data.SqlTypes;
		using System.Runtime.CompilerServices;
    [Serializable]
    internal struct InternalTdTimestamp : IDateAndTimeWrapper<InternalTdTimestamp, TdTimestamp>, IDateAndTimeOperators
    {
        private TdTimestamp _timestamp;
        /// <summary>
        /// Until-changed marker for this value's scale; Null means IsUntilChanged has not computed
        /// it yet.
        /// </summary>
        private TdTimestamp _untilChanged;

        public InternalTdTimestamp(TdTimestamp value)
        {
            this._timestamp = value;
            // Starting at Null makes the first IsUntilChanged call compute the marker for this
            // value's scale.
            this._untilChanged = TdTimestamp.Null;
        }

        public InternalTdTimestamp(DateTime value)
        {
            this._timestamp = new TdTimestamp(value);
            this._untilChanged = TdTimestamp.Null;
        }

        public static implicit operator InternalTdTimestamp(TdTimestamp value)
        {
            return new InternalTdTimestamp(value);
        }

        public static implicit operator TdTimestamp(InternalTdTimestamp value)
        {
            return value._timestamp;
        }

        public TdTimestamp Value {
            get { return this._timestamp; }
        }

        public bool IsNull {
            get { return this._timestamp.IsNull; }
        }

        public byte Scale {
            get { return (byte)this._timestamp.Scale; }
        }

        public InternalTdTimestamp Add(TimeSpan ts)
        {
            // The sum goes back through the implicit conversion, so the result is a new wrapper
            // whose marker is Null again.
            return (InternalTdTimestamp)(_timestamp + ts);
        }

        public InternalTdTimestamp Subtract(TimeSpan ts)
        {
            return (InternalTdTimestamp)(_timestamp - ts);
        }

        public TimeSpan Subtract(TdTimestamp value)
        {
            return _timestamp - value;
        }

        public int CompareTo(InternalTdTimestamp value)
        {
            return this._timestamp.CompareTo(value._timestamp);
        }

        public InternalTdTimestamp MinusOneGranule()
        {
            // The step is the smallest unit at this value's scale, looked up by using Scale as an
            // index into PeriodUtility.ONE_TIME_GRANULE.
            return (InternalTdTimestamp)(_timestamp - PeriodUtility.ONE_TIME_GRANULE[this._timestamp.Scale]);
        }

        public InternalTdTimestamp AddOneGranule()
        {
            return (InternalTdTimestamp)(_timestamp + PeriodUtility.ONE_TIME_GRANULE[this._timestamp.Scale]);
        }

        public bool IsMaxValue {
            get { return _timestamp == TdTimestamp.MaxValue; }
        }

        public bool IsMinValue {
            get { return _timestamp == TdTimestamp.MinValue; }
        }

        public bool IsUntilChanged {
            get {
                // At scale 6, TdTimestamp.MaxValue itself is the until-changed marker, so no
                // scaled copy is built.
                if(this.Scale == 6 && this.IsMaxValue) {
                   return true;
                }
               
                if(this._untilChanged == TdTimestamp.Null) {
                    // initialize untilChanged timestamp for this scale
                    this._untilChanged = (TdTimestamp)(((InternalTdTimestamp)TdTimestamp.MaxValue).AdjustScale(this.Scale));
                }

                // The value must exactly equal the scaled maximum to count as until-changed.
                if(this.CompareTo(_untilChanged) == 0) {
                    return true;
                }
                return false;
            }
        }

        public String ToString(String format, IFormatProvider provider)
        {
            return this._timestamp.ToString(format, provider);
        }

        //
        // Implement ToStingXml by calling ToString
        //
        public String ToStringXml()
        {
            return this._timestamp.ToString();
        }

        public InternalTdTimestamp AdjustScale(byte scale)
        {
             // A new TdTimestamp is built from the underlying value with the requested scale, and
             // then wrapped.
             return (InternalTdTimestamp)(new TdTimestamp(this._timestamp.Value, scale));
        }

        public InternalTdTimestamp Parse(String value, IFormatProvider provider)
        {
            return (InternalTdTimestamp)TdTimestamp.Parse(value, provider);
        }

        public bool TryParse(String value, IFormatProvider provider, out InternalTdTimestamp outValue)
        {
            TdTimestamp temp;
            bool ret = TdTimestamp.TryParse(value, provider, out temp);
            // temp is wrapped even when parsing fails, so callers must check the returned flag
            // before they use outValue.
            outValue = (InternalTdTimestamp)temp;
            return ret; 
        }
    }
}
