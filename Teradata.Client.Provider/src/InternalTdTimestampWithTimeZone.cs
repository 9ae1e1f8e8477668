using System;

namespace Teradata.Client.Provider
{
    /////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    ///     <para> Wrapper class of the <see cref="TdTimestampWithTimeZone"/> structure.</para>
    /// </summary>
    /////////////////////////////////////////////////////////////////////////////////////
    [Serializable]
    internal struct InternalTdTimestampWithTimeZone : IDateAndTimeWrapper<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone>, IDateAndTimeOperators
    {
        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///      <para>Internal representation of the <see cref="TdTimestampWithTimeZone"/>.
        ///      </para>
        /// </summary>
        /////////////////////////////////////////////////////////////////////////////////
        private TdTimestampWithTimeZone _timestampWithTimeZone;


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///      <para>Determines the maximum value to which the value of this specific 
        ///      instance can be changed at run time while it still represents the same 
        ///      value previously, i.e., the low order bytes of the value of this 
        ///      specific instance, which are ignored during the period logic.</para>
        /// </summary>
        /////////////////////////////////////////////////////////////////////////////////
        private TdTimestampWithTimeZone _untilChanged;


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Initializes a new instance of the wrapper class.</para>
        /// </summary>
        /// <param name="value">
        ///     <para>Value of the <see cref="TdTimestampWithTimeZone"/> structure to 
        ///     wrap.</para>
        /// </param>
        /////////////////////////////////////////////////////////////////////////////////
        public InternalTdTimestampWithTimeZone(TdTimestampWithTimeZone value)
        {
            // Wraps the value with no cached UNTIL CHANGED bound; IsUntilChanged fills that bound
            // in on first use.
            _timestampWithTimeZone = value;
            // Null marks the cache as empty, so IsUntilChanged builds the scaled maximum only when
            // it is first needed.
            _untilChanged = TdTimestampWithTimeZone.Null;
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Initializes a new instance of the wrapper class.</para>
        /// </summary>
        /// <param name="value">
        ///     <para>Value of the <see cref="DateTime"/> structure to wrap.
        ///     </para>
        /// </param>
        /////////////////////////////////////////////////////////////////////////////////
        public InternalTdTimestampWithTimeZone(DateTime value)
        {
            // A DateTime carries no offset, so the wrapped value is given a zero UTC offset.
            _timestampWithTimeZone = new TdTimestampWithTimeZone(value, 
                new TimeSpan(0, 0, 0));
            // The UNTIL CHANGED cache starts empty here too, just as in the other constructor.
            _untilChanged = TdTimestampWithTimeZone.Null;
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Converts an instance of the <see cref="TdTimestampWithTimeZone"/> 
        ///     structure to a wrapper class.</para>
        /// </summary>
        /// <param name="value">
        ///     <para>Value of the <see cref="TdTimestampWithTimeZone"/> structure to 
        ///     convert.</para>
        /// </param>
        /////////////////////////////////////////////////////////////////////////////////
        public static implicit operator InternalTdTimestampWithTimeZone(TdTimestampWithTimeZone 
            value)
        {
            return new InternalTdTimestampWithTimeZone(value);
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Converts a wrapper class to an instance of <see cref="TdTimestampWithTimeZone"/> 
        ///     structure.</para>
        /// </summary>
        /// <param name="value">
        ///     <para>Value of the wrapper class to convert.</para>
        /// </param>
        /////////////////////////////////////////////////////////////////////////////////
        public static implicit operator TdTimestampWithTimeZone(InternalTdTimestampWithTimeZone 
            value)
        {
            return value._timestampWithTimeZone;
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Gets the <see cref="TdTimestampWithTimeZone"/> that represents the 
        ///     value of this specific instance.</para>
        /// </summary>
        /////////////////////////////////////////////////////////////////////////////////
        public TdTimestampWithTimeZone Value
        {
            get { return _timestampWithTimeZone; }
        }
        

        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///      <para>Gets a value indicating whether the value of this specific instance 
        ///      of the <see cref="TdTimestampWithTimeZone"/> structure is null.</para>
        /// </summary>
        /////////////////////////////////////////////////////////////////////////////////
        public bool IsNull
        {
            get { return _timestampWithTimeZone.IsNull; }
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Gets the scale of the time datatype represented by this specific 
        ///     value.</para>
        /// </summary>
        /////////////////////////////////////////////////////////////////////////////////
        public byte Scale
        {
            get { return (byte) _timestampWithTimeZone.Scale; }
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Adds the specified time span to the value of this specific 
        ///     instance.</para>
        /// </summary>
        /// <param name="ts">
        ///      <para>A positive or negative time interval.</para>
        /// </param>
        /////////////////////////////////////////////////////////////////////////////////
        public InternalTdTimestampWithTimeZone Add(TimeSpan ts)
        {
            // The addition is done by the wrapped structure, so its range and overflow rules apply
            // to the result.
            return (InternalTdTimestampWithTimeZone) (_timestampWithTimeZone + ts);
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Subtracts the specified time span to the value of this specific 
        ///     instance.</para>
        /// </summary>
        /// <param name="ts">
        ///      <para>The time interval to be subtracted.</para>
        /// </param>
        /////////////////////////////////////////////////////////////////////////////////
        public InternalTdTimestampWithTimeZone Subtract(TimeSpan ts)
        {
            // The subtraction is done by the wrapped structure, so its range and overflow rules
            // apply to the result.
            return (InternalTdTimestampWithTimeZone) (_timestampWithTimeZone - ts);
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Subtracts the specified <see cref="TdTimestampWithTimeZone"/> from 
        ///     this specific instance.</para>
        /// </summary>
        /// <param name="value">
        ///      <para>The timestamp with time zone to be subtracted.</para>
        /// </param>
        /////////////////////////////////////////////////////////////////////////////////
        public TimeSpan Subtract(TdTimestampWithTimeZone value)
        {
            // The result is a TimeSpan and not a wrapper, because two timestamps minus each other
            // give an interval.
            return this._timestampWithTimeZone - value;
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///      <para>Performs a comparison of this specific instance to a specified 
        ///      <see cref="TdTimestampWithTimeZone"/>.</para>
        /// </summary>
        /// <param name="value">
        ///      <para><see cref="TdTimestampWithTimeZone"/> to evaluate.</para>
        /// </param>
        /// <returns>
        ///      <para>Returns less than zero if this specific instance is less than value, 
        ///      or zero if this specific instance is equal to value;  or greater than 
        ///      zero if this specific instance is greater than value.</para>
        /// </returns>
        /////////////////////////////////////////////////////////////////////////////////
        public int CompareTo(InternalTdTimestampWithTimeZone value)
        {
            // Only the wrapped values are compared; the cached UNTIL CHANGED bound plays no part
            // in ordering.
            return _timestampWithTimeZone.CompareTo(value._timestampWithTimeZone);
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Subtracts a fraction of a second equal to the smallest unit of the 
        ///     scale of this instance from the Timestamp With TimeZone value.</para>
        /// </summary>
        /////////////////////////////////////////////////////////////////////////////////
        public InternalTdTimestampWithTimeZone MinusOneGranule()
        {
            // The granule is chosen by scale, so the step gets smaller as the scale grows; Scale
            // is used as an index, so it must stay within the table's bounds.
            return (InternalTdTimestampWithTimeZone)(_timestampWithTimeZone - 
                PeriodUtility.ONE_TIME_GRANULE[_timestampWithTimeZone.Scale]);
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Adds a fraction of a second equal to the smallest unit of the 
        ///     scale of this instance to the Timestamp With TimeZone value.</para>
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////////// 
        public InternalTdTimestampWithTimeZone AddOneGranule()
        {
            // This is the counterpart of MinusOneGranule and uses the same scale-indexed granule,
            // so the two undo each other unless the range is exceeded.
            return (InternalTdTimestampWithTimeZone)(_timestampWithTimeZone + 
                PeriodUtility.ONE_TIME_GRANULE[_timestampWithTimeZone.Scale]);
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///      <para>Gets a value indicating whether the value of this specific instance 
        ///      of the <see cref="InternalTdTimestampWithTimeZone"/> structure is maximum.
        ///      </para>
        /// </summary>
        /////////////////////////////////////////////////////////////////////////////////
        public bool IsMaxValue
        {
            get
            {
                // This is an exact match against MaxValue, so a maximum that has been cut to a
                // lower scale does not count here; IsUntilChanged handles that case separately.
                return this._timestampWithTimeZone == TdTimestampWithTimeZone.MaxValue ? 
                    true : false;
            }
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Gets a value indicating whether the value of this specific instance 
        ///     of the <see cref="InternalTdTimestampWithTimeZone"/> structure is minimum.
        ///     </para>
        /// </summary>
        /////////////////////////////////////////////////////////////////////////////////
        public bool IsMinValue
        {
            get
            {
                // This is an exact match against MinValue, with no scale adjustment.
                return this._timestampWithTimeZone == TdTimestampWithTimeZone.MinValue ?
                    true : false;
            }
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Gets a value indicating whether this instance of <see cref="TdPeriod"/> 
        ///     goes until a certain timestamp with time zone changes.</para>
        /// </summary>
        /////////////////////////////////////////////////////////////////////////////////
        public bool IsUntilChanged
        {
            get
            {
                // At the largest scale, MaxValue is already the UNTIL CHANGED marker, so no scaled
                // copy needs to be built.
                if ((Scale == TdDateAndTimeUtil.MAX_SCALE) && (IsMaxValue))
                {
                    return true;
                }

                // The scaled maximum is cached on first use. Because this is a struct, the cache
                // is stored only in the copy this getter runs on.
                if (this._untilChanged == TdTimestampWithTimeZone.Null)
                {
                    //
                    // Creates and stores the UNTIL CHANGED value.
                    //
                    this._untilChanged = (TdTimestampWithTimeZone) ((InternalTdTimestampWithTimeZone)
                        TdTimestampWithTimeZone.MaxValue).AdjustScale(Scale);
                }

                //
                // Compares this specific instance to the UNTIL CHANGED value.
                //
                if (CompareTo(this._untilChanged) == 0)
                {
                    // The value equals the maximum cut down to its own scale, so it is treated as
                    // UNTIL CHANGED even though it is below MaxValue.
                    return true;
                }

                return false;
            }
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///      <para>Converts the value of the current <see cref="InternalTdTimestampWithTimeZone"/> 
        ///      object to its equivalent String representation using the specified format 
        ///      and culture-specific format information.</para>
        /// </summary>
        /// <param name="format">
        ///      <para>A <b>DateTime</b> format string.</para>
        /// </param>
        /// <param name="provider">
        ///      <para>An <b>IFormatProvider</b> that supplies culture-specific 
        ///      <b><see cref="System.Globalization.DateTimeFormatInfo"/></b> for formatting.</para>
        /// </param>
        /// <returns>
        ///      <para>A string containing the value of the current instance in the 
        ///      specified format.</para>
        /// </returns>
        /////////////////////////////////////////////////////////////////////////////////
        public String ToString(string format, IFormatProvider provider)
        {
            return _timestampWithTimeZone.ToString(format, provider);
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Returns a string representation of the bound object for Xml.</para>
        /// </summary>
        /// <returns>
        ///     <para>A string representation of the bound object for Xml.</para>
        /// </returns>
        /////////////////////////////////////////////////////////////////////////////////
        public string ToStringXml()
        {
            return _timestampWithTimeZone.ToStringXml();
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Adjusts the scale of the value of this specific instance of class 
        ///     <see cref="InternalTdTimestampWithTimeZone"/>.</para>
        /// </summary>
        /// <param name="scale">
        ///     <para>The desired scale of this specific instance.</para>
        /// </param>
        /// <returns>
        ///     <para>An instance of wrapper class <see cref="InternalTdTimestampWithTimeZone"/>.
        ///     </para>
        /// </returns>
        /////////////////////////////////////////////////////////////////////////////////
        public InternalTdTimestampWithTimeZone AdjustScale(byte scale)
        {
            // The date and offset are kept and only the scale changes; the wrapped structure
            // decides how fraction digits beyond the new scale are handled.
            return (InternalTdTimestampWithTimeZone) (new TdTimestampWithTimeZone(
                _timestampWithTimeZone.InternalDate, scale, _timestampWithTimeZone.UtcOffset));
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Converts the specified string representation of the value of this 
        ///     structure, using the specified format provider, to its wrapper class 
        ///     equivalent.</para>
        /// </summary>
        /// <param name="value">
        ///      <para>A string that contains a time value to convert.</para>
        /// </param>
        /// <param name="provider">
        ///      <para>An object that is used to control the format of the converted 
        ///      string, or null if a default format must be used.</para>
        /// </param>
        /// <returns>
        ///      <para>An instance of the <see cref="InternalTdTimestampWithTimeZone"/> 
        ///      wrapper class.</para>
        /// </returns>
        /////////////////////////////////////////////////////////////////////////////////
        public InternalTdTimestampWithTimeZone Parse(string value,
            IFormatProvider provider)
        {
            // Parse failures are thrown by the wrapped structure's Parse; this method only wraps
            // the result.
            return (InternalTdTimestampWithTimeZone) (TdTimestampWithTimeZone.Parse(
                value, provider));
        }


        /////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     <para>Converts the specified string representation of the value of this 
        ///     structure, using the specified format provider, to a wrapper class 
        ///     equivalent.</para>
        /// </summary>
        /// <param name="value">
        ///      <para>A string that contains a time value to convert.</para>
        /// </param>
        /// <param name="provider">
        ///      <para>An object that is used to control the format of the converted 
        ///      string, or null if a default format must be used.</para>
        /// </param>
        /// <param name="outValue">
        ///      <para>This parameter is passed uninitialized.</para>
        /// </param>
        /// <returns>
        ///     <para>Returns true if the parse operations succeeds; otherwise, it returns 
        ///     false.</para>
        /// </returns>
        /////////////////////////////////////////////////////////////////////////////////
        public bool TryParse(string value, IFormatProvider provider,
            out InternalTdTimestampWithTimeZone outValue)
        {
            TdTimestampWithTimeZone timestampWithTimeZone;
            bool returnValue;

            returnValue = TdTimestampWithTimeZone.TryParse(value, provider,
                out timestampWithTimeZone);
            // The result is wrapped even when parsing fails, so outValue is always assigned;
            // callers must check the returned flag.
            outValue = (InternalTdTimestampWithTimeZone) timestampWithTimeZone;

            return returnValue;
        }
    }
}
