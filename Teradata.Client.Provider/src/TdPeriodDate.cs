using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The Teradata date period type. Notice: be aware the max value is 12/31/9999 due to 
    /// .NET limitation.
    /// </summary>
    [Serializable()]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdPeriodDate : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible,
                                    IComparable<TdPeriodDate>, IEquatable<TdPeriodDate>
     {
        #region Init

        private static readonly Calendar InternalCalendar = new GregorianCalendar();

        /// <summary>
        /// Null is a distinct value flagged by isNull; IsNull reads that flag through Bounds.
        /// </summary>
        public static readonly TdPeriodDate Null = new TdPeriodDate(true);

        /// <summary>
        /// The smallest value is the one-day period starting at TdDate.MinValue, since the end is
        /// exclusive.
        /// </summary>
        public static readonly TdPeriodDate MinValue = new TdPeriodDate(TdDate.MinValue, TdDate.MinValue + 1);

        /// <summary>
        /// The largest value is the last one-day period, ending exclusively at TdDate.MaxValue.
        /// </summary>
        public static readonly TdPeriodDate MaxValue = new TdPeriodDate(TdDate.MaxValue - 1, TdDate.MaxValue);

        private PeriodInternals<InternalTdDate, TdDate> _bounds;
        
        private TdPeriodDate(bool isNull)
        {
            _bounds = new PeriodInternals<InternalTdDate, TdDate>(MinValue._bounds.Begin, MinValue._bounds.End, isNull);
            _objectId = 0;
        }

        private TdPeriodDate(PeriodInternals<InternalTdDate, TdDate> bounds)
        {
            this._bounds = bounds;
            _objectId = 0;
        }

        /// <summary>
        /// Create a date period with the specific begin and end date. The begin date is inclusive, while the end one is
        /// exclusive.
        /// For example, new TdPeriodDate(beingDate = TdDate.MinValue, endDate = TdDate.MaxValue) represents all dates from 01/01/0001 to 12/31/9999. Notice that 12/31/9999 is 
        /// excluded, because .NET date doesn't have the end for the range.
        /// 
        ///  When creating a period with empty range, use [date, date + 1]. For example, new TdPeriodDate(new TdDate(2012, 2, 3), new TdDate(2012, 02, 04)) 
        ///  represents the period of 02/03/2012, because the end is exclusive.
        /// </summary>
        /// <param name="beginBound">the begin date of the period</param>
        /// <param name="endBound">the end data of the period</param>
        public TdPeriodDate(TdDate beginBound, TdDate endBound)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate(TdDate beginBound, TdDate endBound)", 0, "beginBound = {0}, endBound = {1}", beginBound, endBound);

            // Both bounds must be non-null TdDate values; a null bound throws
            // ArgumentNullException before any bounds are built.
            AssertIsNotNullDates(beginBound, endBound);
            _bounds = new PeriodInternals<InternalTdDate, TdDate>(new InternalTdDate(beginBound), new InternalTdDate(endBound));
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate(TdDate beginBound, TdDate endBound)", 0, "no return value");

        }

        /// <summary>
        /// True if this is null.
        /// </summary>
        public bool IsNull
        {
            get 
            {
                return Bounds.IsNull;
            }
        }

        /// <summary>
        /// Get the begin date of this period.
        /// </summary>
        public TdDate Begin
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), "public TdDate Begin", 0);
                // Reading a bound of a null period throws instead of returning a placeholder date.
                Bounds.AssertPeriodIsNotNull();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), "public TdDate Begin", 0, "Begin Bounds = {0}", (TdDate)Bounds.Begin);
                return Bounds.Begin.Value;
            }
        }

        /// <summary>
        /// Get the end date of this period. 
        /// Note: this is EXCLUSIVE bound.
        /// For example, in the view of this method, the period of [2012/01/01, 2012/01/01] is an empty period,
        /// because the end date is exclusive.
        /// </summary>
        public TdDate End
        {
            get 
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), "public TdDate End", 0);
                Bounds.AssertPeriodIsNotNull();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), "public TdDate End", 0, "End Bounds = {0}", (TdDate)Bounds.End);
                return Bounds.End.Value;
            }
        }

        /// <summary>
        /// Get the last date of this period. The range of period is [begin, last]. Be aware that last is the last valid date inside this period.
        /// For example, in the view of this property, the period[2012/01/01, 2012/01/01] is not an empty period,
        /// because the end date is exclusive and the last date is 2012/01/01.
        /// </summary>
        public TdDate Last
        {
            get 
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), "public TdDate Last", 0);
                Bounds.AssertPeriodIsNotNull();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), "public TdDate Last", 0, "Last = {0}", (TdDate)Bounds.Last);
                // Last is the final date inside the period, derived from the exclusive End by the
                // bounds.
                return (TdDate)Bounds.Last;
            }
        }

        /// <summary>
        /// Get the value of this period.
        /// </summary>
        public string Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                    "public String Value", 0);
                // A null period has no text form here and throws, unlike ToString, which does not
                // check for null.
                Bounds.AssertPeriodIsNotNull();

                string retVal = Bounds.ToString(null);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                    "public String Value", 0, "value = {0}", retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Get the internal bounds.
        /// </summary>
        private PeriodInternals<InternalTdDate, TdDate> Bounds
        {
            get
            {
                // A default(TdPeriodDate), such as an unassigned field or array element, has
                // uninitialized bounds. Every access therefore treats it as MinValue, not as Null,
                // and stores those bounds on first use.
                if (!_bounds.Initialized)
                    _bounds = TdPeriodDate.MinValue._bounds;

                return _bounds;
            }
        }

        /// <summary>
        /// Check if the creation bounds are not null, throw an exception if it's not.
        /// </summary>
        private static void AssertIsNotNullDates(TdDate begin, TdDate end)
        {
            if (begin.IsNull || end.IsNull)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(
                    StringTable.Instance.GetString("TdPeriodBoundIsNull")));
            }
        }

        /// <summary>
        /// Create Period date.
        /// </summary>
        private static PeriodInternals<InternalTdDate, TdDate> CreatePeriodDate(string beginBound, string endBound)
        {
            // Each bound is read at fixed positions: year in chars 0-3, month in chars 5-6, day in
            // chars 8-9, as in "2012-02-03". The separator characters at 4 and 7 are never
            // checked, and a string shorter than 10 chars throws ArgumentOutOfRangeException from
            // Substring.
            return new PeriodInternals<InternalTdDate, TdDate>(
                new InternalTdDate(new TdDate(
                    Convert.ToInt32(beginBound.Substring(0, 4), CultureInfo.InvariantCulture),
                    Convert.ToInt32(beginBound.Substring(5, 2), CultureInfo.InvariantCulture),
                    Convert.ToInt32(beginBound.Substring(8, 2), CultureInfo.InvariantCulture))),
                new InternalTdDate(new TdDate(
                    Convert.ToInt32(endBound.Substring(0, 4), CultureInfo.InvariantCulture),
                    Convert.ToInt32(endBound.Substring(5, 2), CultureInfo.InvariantCulture),
                    Convert.ToInt32(endBound.Substring(8, 2), CultureInfo.InvariantCulture)))
            );
        }

        internal static TdPeriodDate ConvertFrom(object value)
        {
            // DBNull from a data reader maps to a null period rather than an exception.
            if (value is DBNull)
            {
                return new TdPeriodDate(true);
            }
            else if (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture) == "STRING")
            {
                return Parse((string)value);
            }

            // Any other runtime type throws InvalidCastException naming both types.
            throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, "TdPeriodDate"));
        }

        #endregion

        #region Unique ID

        // Used for log.
        int _objectId;
        internal int ObjectId
        {
            get
            {
                // 0 marks an id not yet assigned. Interlocked.Increment hands out distinct ids
                // across threads, and the id is used only to tag trace lines.
                if (_objectId == 0)
                    _objectId = Interlocked.Increment(ref s_objectId);  // Interlocked means this is thread safe
                return _objectId;
            }
        }
        static int s_objectId;

        #endregion

        #region Conversions

        /// <summary>
        /// Cast the period date to a period time stamp.
        /// Note that the end bound of the new created period time stamp is not the same as the date period.
        /// For example, [2012/01/01, 2012/01/02] will be converted to [2012/01/01 00:00.000000000, 2012/01/02 00:00.000000000].
        /// and [2012/01/01, UNTIL_CHANGED] will be converted to [2012/01/01 00:00.000000000, UNTIL_CHANGED].
        /// </summary>
        public static explicit operator TdPeriodTimestamp(TdPeriodDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static explicit operator TdPeriodTimestamp(TdPeriodDate value)", 0, "value = {0}", value);

            TdPeriodTimestamp retVal;
            if (value.IsNull)
            {
                retVal = TdPeriodTimestamp.Null;
            }
            else if (value.Bounds.End.IsUntilChanged)
            {
                retVal = new TdPeriodTimestamp((TdTimestamp)(value.Begin), TdTimestamp.MaxValue);
            }
            else
            {
                retVal = new TdPeriodTimestamp((TdTimestamp)(value.Begin), (TdTimestamp)(value.End));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static explicit operator TdPeriodTimestamp(TdPeriodDate value)", 0, "TdPeriodTimestamp =  {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Cast the period date to a period time stamp with time zone.
        /// Note that the end bound of the new created period can not right represent the value of the period date.
        /// For example, [2012/01/01, 2012/01/02] will be converted to [2012/01/01 00:00.000000000+000:000, 2012/01/02 00:00.000000000+000:000].
        /// and [2012/01/01, UNTIL_CHANGED] will be converted to [2012/01/01 00:00.000000000, UNTIL_CHANGED+000:000].
        /// </summary>
        public static explicit operator TdPeriodTimestampWithTimeZone(TdPeriodDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static explicit operator TdPeriodTimestampWithTimeZone(TdPeriodDate value)", 0, "value = {0}", value);

            if (value.IsNull)
                return TdPeriodTimestampWithTimeZone.Null;

            TdPeriodTimestampWithTimeZone retVal;
            // The UNTIL_CHANGED end maps to TdTimestampWithTimeZone.MaxValue; any other end is
            // cast the same way as Begin.
            if (value.Bounds.End.IsUntilChanged)
            {
                retVal = new TdPeriodTimestampWithTimeZone((TdTimestampWithTimeZone)(value.Begin), TdTimestampWithTimeZone.MaxValue);
            }
            else
            {
                retVal = new TdPeriodTimestampWithTimeZone((TdTimestampWithTimeZone)(value.Begin), (TdTimestampWithTimeZone)(value.End));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static explicit operator TdPeriodTimestampWithTimeZone(TdPeriodDate value)", 0, "TdPeriodTimestampWithTimeZone =  {0}", retVal);

            return retVal;
        }

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", "TdPeriodDate")));
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", "TdPeriodDate")));
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", "TdPeriodDate")));
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", "TdPeriodDate")));
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int32", "TdPeriodDate")));
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", "TdPeriodDate")));
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", "TdPeriodDate")));
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", "TdPeriodDate")));
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", "TdPeriodDate")));
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", "TdPeriodDate")));
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", "TdPeriodDate")));
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", "TdPeriodDate")));
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", "TdPeriodDate")));
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", "TdPeriodDate")));
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(conversionType)));
            }

            if (conversionType == typeof(TdPeriodDate))
                return this;
            else if (conversionType == typeof(string))
                return ToString();
            else
            {
                throw UtlTrace.TraceException(new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, "TdPeriodDate")));
            }
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "String IConvertible.ToString(IFormatProvider provider)", ObjectId);

            // The provider argument is not passed on, so the text is the same as ToString(null,
            // null).
            string retVal = ToString(null, null);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "String IConvertible.ToString(IFormatProvider provider)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }
        #endregion

        #region Equal and Compare support

        /// <summary>
        /// Hashing function.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public override Int32 GetHashCode()", ObjectId);

            int retVal = Bounds.GetHashCode();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public override Int32 GetHashCode()", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Returns true only if obj is a TdPeriodDate with the same begin and end bound, or both are null.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public override Boolean Equals(Object obj)", 0, "obj = {0}", obj == null ? 0 : obj.GetHashCode());

            bool retVal = false;

            if (obj is TdPeriodDate)
            {
                TdPeriodDate other = (TdPeriodDate)obj;
                // Objects of any other type, and null, are never equal to a period.
                retVal = Bounds.Equals(other.Bounds);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public override Boolean Equals(Object obj)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Returns true only if both have the same begin and end bound, or both are null.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(TdPeriodDate other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public Boolean Equals(TdPeriodDate other)", 0, "other = {0}", other);

            bool retVal = Bounds.Equals(other.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public Boolean Equals(TdPeriodDate other)", 0, "return value = {0}", retVal);
            return retVal;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add an overflow checked timeSpan to the period date.
        /// Returns a new TdPeriodDate object that has a value being AddUntilChanged(this.Value, TimeSpan).
        /// Range or precision of this period should not affect the result.
        /// </summary>
        /// <param name="timeSpan">The TimeSpan to add.</param>
        /// <returns>Returns a new TdPeriodDate object that has a value being AddUntilChanged(this.Value, TimeSpan)</returns>
        public TdPeriodDate Add(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Add(TimeSpan timeSpan)", this.ObjectId, "timeSpan = {0}", timeSpan);

            TdPeriodDate retVal;
            // A null period stays Null whatever the TimeSpan is.
            if (this.IsNull)
            {
                retVal = Null;
            }
            else
            {
                retVal = new TdPeriodDate(Bounds.AddUntilChanged(timeSpan));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Add(TimeSpan timeSpan)", this.ObjectId, "return value = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Add an TdIntervalDayToSecond to the period date.
        /// Returns a new TdPeriodDate object that has a value being AddUntilChanged(this.Value, TdIntervalDayToSecond).
        /// Range or precision of this period should not affect the result.
        /// </summary>
        /// <param name="interval">The TdIntervalDayToSecond to add.</param>
        /// <returns>Returns a new TdPeriodDate object that has a value being AddUntilChanged(this.Value, TdIntervalDayToSecond)</returns>
        public TdPeriodDate Add(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Add(TdIntervalDayToSecond interval)", this.ObjectId, "interval = {0}", interval);

            TdPeriodDate retVal = TdPeriodDate.Null;

            // If either the period or the interval is null, the result is Null; otherwise the
            // interval's TimeSpan is applied as in Add(TimeSpan).
            if (!this.IsNull && !interval.IsNull)
            {
                retVal = Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Add(TdIntervalDayToSecond interval)", this.ObjectId, "return value = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Add an TdIntervalYearToMonth to the Period date.
        /// Returns a new TdPeriodDate object whose bounds are shifted forward by the interval's months;
        /// an UNTIL_CHANGED end stays as it is.
        /// </summary>
        /// <param name="interval">The TdIntervalYearToMonth object to add.</param>
        /// <returns>Returns a new TdPeriodDate object with bounds shifted by the interval.</returns>
        public TdPeriodDate Add(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Add(TdIntervalYearToMonth interval)", this.ObjectId, "interval = {0}", interval);

            TdPeriodDate retVal = TdPeriodDate.Null;
            try
            {
                // If either operand is null, the result stays Null and no months are added.
                if (!this.IsNull && !interval.IsNull)
                {
                    // An UNTIL_CHANGED end is open-ended, so only Begin is shifted by the months
                    // and End is passed through unchanged.
                    if (Bounds.End.IsUntilChanged)
                    {
                        retVal = new TdPeriodDate(Begin.AddMonths(interval.TotalMonths), End);
                    }
                    else
                    {
                        retVal = new TdPeriodDate(Begin.AddMonths(interval.TotalMonths), End.AddMonths(interval.TotalMonths));
                    }
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                // Convert the exception to a user view one.
                throw UtlTrace.TraceException(new TdException(e, "TdPeriodInvalidPeriod"));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Add(TdIntervalYearToMonth interval)", this.ObjectId, "return value = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Subtract an overflow checked timeSpan from the period date.
        /// Returns a new TdPeriodDate object that has a value being SubtractUntilChanged(this.Value, TimeSpan).
        /// Range or precision of this period should not affect the result.
        /// </summary>
        /// <param name="timeSpan">The TimeSpan to subtract from the Period date.</param>
        /// <returns>Returns a new TdPeriodDate object that has a value being SubtractUntilChanged(this.Value, TimeSpan)</returns>
        public TdPeriodDate Subtract(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Subtract(TimeSpan timeSpan)", this.ObjectId, "timeSpan = {0}", timeSpan);

            TdPeriodDate retVal;
            if (this.IsNull)
            {
                retVal = Null;
            }
            else
            {
                retVal = new TdPeriodDate(Bounds.SubtractUntilChanged(timeSpan));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate(TdDate beginBound, TdDate endBound)", this.ObjectId, "return value =  {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Subtract a TdIntervalDayToSecond from the Period date.
        /// Returns a new TdPeriodDate object that has a value being AddUntilChanged(this.Value, -System.TimeSpan).
        /// Range or precision of this period should not affect the result.
        /// </summary>
        /// <param name="interval">The TdIntervalDayToSecond object to subtract from the Period date.</param>
        /// <returns>Returns a new TdPeriodDate object that has a value being AddUntilChanged(this.Value, -TdIntervalDayToSecond)</returns>
        public TdPeriodDate Subtract(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Subtract(TdIntervalDayToSecond interval)", this.ObjectId, "interval = {0}", interval);

            TdPeriodDate retVal = TdPeriodDate.Null;
            // If either operand is null, the result is Null; otherwise the interval's TimeSpan is
            // subtracted.
            if (!this.IsNull && !interval.IsNull)
            {
                retVal = Subtract(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Subtract(TdIntervalDayToSecond interval)", this.ObjectId, "return value = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Subtract a TdIntervalYearToMonth from the Period date.
        /// Returns a new TdPeriodDate object whose bounds are shifted back by the interval's months;
        /// an UNTIL_CHANGED end stays as it is.
        /// </summary>
        /// <param name="interval">The TdIntervalYearToMonth object to subtract from the Period date.</param>
        /// <returns>Returns a new TdPeriodDate object with bounds shifted back by the interval.</returns>
        public TdPeriodDate Subtract(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Subtract(TdIntervalYearToMonth interval)", this.ObjectId, "interval = {0}", interval);

            TdPeriodDate retVal = TdPeriodDate.Null;
            try
            {
                if (!this.IsNull && !interval.IsNull)
                {
                    // As in Add, an UNTIL_CHANGED end is kept and only Begin moves back by the
                    // months.
                    if (Bounds.End.IsUntilChanged)
                    {
                        retVal = new TdPeriodDate(Begin.AddMonths(-interval.TotalMonths), End);
                    }
                    else
                    {
                        retVal = new TdPeriodDate(Begin.AddMonths(-interval.TotalMonths), End.AddMonths(-interval.TotalMonths));
                    }
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw UtlTrace.TraceException(new TdException(e, "TdPeriodInvalidPeriod"));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate Subtract(TdIntervalYearToMonth interval)", this.ObjectId, "return value = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Calculates new Periods by adding a period by a TdIntervalDayToSecond
        /// </summary>
        /// <param name="period">The TdPeriodDate value to add the TdIntervalDayToSecond to</param>
        /// <param name="interval">The TdIntervalDayToSecond value to add to the TdPeriodDate</param>
        /// <returns>Returns a new TdPeriodDate object.</returns>
        public static TdPeriodDate operator + (TdPeriodDate period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdPeriodDate period, TdIntervalDayToSecond interval)", 0,
                "period = {0}, interval = {1}", period, interval);

            TdPeriodDate retVal = Null;
            // If either operand is null, the result is Null without calling Add.
            if (!period.IsNull && !interval.IsNull)
            {
                retVal = period.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdPeriodDate period, TdIntervalDayToSecond interval)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Calculates new Periods by adding a TdIntervalDayToSecond by a period
        /// </summary>
        /// <param name="period">The TdPeriodDate value to add the TdIntervalDayToSecond to</param>
        /// <param name="interval">The TdIntervalDayToSecond value to add to the TdPeriodDate</param>
        /// <returns>Returns a new TdPeriodDate object.</returns>
        public static TdPeriodDate operator + (TdIntervalDayToSecond interval, TdPeriodDate period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdIntervalDayToSecond interval, TdPeriodDate period)", 0,
                "interval = {0}, period = {1}", interval, period);

            TdPeriodDate retVal = Null;
            // Same rule as the other operand order: if either operand is null, the result is Null.
            if (!period.IsNull && !interval.IsNull)
            {
                retVal = period.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdIntervalDayToSecond interval, TdPeriodDate period)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Calculates new Periods by adding a period by a TdIntervalYearToMonth
        /// </summary>
        /// <param name="period">The TdPeriodDate value to add the TdIntervalYearToMonth to</param>
        /// <param name="interval">The TdIntervalYearToMonth value to add to the TdPeriodDate</param>
        /// <returns>Returns a new TdPeriodDate object.</returns>
        public static TdPeriodDate operator + (TdPeriodDate period, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdPeriodDate period, TdIntervalYearToMonth interval)", 0,
                "period = {0}, interval = {1}", period, interval);

            // Null handling and range errors come from Add(TdIntervalYearToMonth).
            TdPeriodDate retVal = period.Add(interval);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdPeriodDate period, TdIntervalYearToMonth interval)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Calculates new Periods by adding a TdIntervalYearToMonth to a period
        /// </summary>
        /// <param name="period"></param>
        /// <param name="interval"></param>
        /// <returns>Returns a new TdPeriodDate object.</returns>
        public static TdPeriodDate operator + (TdIntervalYearToMonth interval, TdPeriodDate period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdIntervalYearToMonth interval, TdPeriodDate period)", 0,
                "interval = {0}, period = {1}", interval, period);

            TdPeriodDate retVal = period.Add(interval);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdIntervalYearToMonth interval, TdPeriodDate period)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Calculates new Periods by adding a period by a TimeSpan
        /// </summary>
        /// <param name="period">The TdPeriodDate value to add the TimeSpan to</param>
        /// <param name="timeSpan">The TimeSpan value to add to the TdPeriodDate</param>
        /// <returns>Returns a new TdPeriodDate object.</returns>
        public static TdPeriodDate operator + (TdPeriodDate period, TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdPeriodDate period, TimeSpan timeSpan)", 0,
                "period = {0}, timeSpan = {1}", period, timeSpan);

            TdPeriodDate retVal = period.Add(timeSpan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate(TdDate beginBound, TdDate endBound)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Calculates new Periods by adding a TimeSpan to a period.
        /// </summary>
        /// <param name="period">The TdPeriodDate value to add the TimeSpan to</param>
        /// <param name="timeSpan">The TimeSpan value to add to the TdPeriodDate</param>
        /// <returns>Returns a new TdPeriodDate object.</returns>
        public static TdPeriodDate operator + (TimeSpan timeSpan, TdPeriodDate period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator +(TdPeriodDate period, TimeSpan timeSpan)", 0,
                "period = {0}, timeSpan = {1}", period, timeSpan);

            TdPeriodDate retVal = period.Add(timeSpan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public TdPeriodDate(TdDate beginBound, TdDate endBound)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Calculates new Periods by subtracting a period by a TdIntervalDayToSecond
        /// </summary>
        /// <param name="period">The TdPeriodDate value to subtract the TdIntervalDayToSecond from</param>
        /// <param name="interval">The TdIntervalDayToSecond value to subtract from the TdPeriodDate</param>
        /// <returns>Returns a new TdPeriodDate object.</returns>
        public static TdPeriodDate operator - (TdPeriodDate period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator -(TdPeriodDate period, TdIntervalDayToSecond interval)", 0,
                "period = {0}, interval = {1}", period, interval);

            TdPeriodDate retVal = Null;
            // If either operand is null, the result is Null without calling Subtract.
            if (!period.IsNull && !interval.IsNull)
            {
                retVal = period.Subtract(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator -(TdPeriodDate period, TdIntervalDayToSecond interval)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Calculates new Periods by subtracting a period by a TdIntervalYearToMonth
        /// </summary>
        /// <param name="period">The TdPeriodDate value to subtract the TdIntervalYearToMonth from</param>
        /// <param name="interval">The TdIntervalYearToMonth value to subtract to the TdPeriodDate</param>
        /// <returns>Returns a new TdPeriodDate object.</returns>
        public static TdPeriodDate operator - (TdPeriodDate period, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator -(TdPeriodDate period, TdIntervalYearToMonth interval)", 0,
                "period = {0}, interval = {1}", period, interval);

            // Null handling and range errors come from Subtract(TdIntervalYearToMonth).
            TdPeriodDate retVal = period.Subtract(interval);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator -(TdPeriodDate period, TdIntervalYearToMonth interval)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Calculates new Periods by subtracting a period by a TimeSpan
        /// </summary>
        /// <param name="period">The TdPeriodDate value to subtract the TimeSpan from</param>
        /// <param name="timeSpan">The TimeSpan value to subtract to the TdPeriodDate</param>
        /// <returns>Returns a new TdPeriodDate object.</returns>
        public static TdPeriodDate operator - (TdPeriodDate period, TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator -(TdPeriodDate period, TimeSpan timeSpan)", 0,
                "period = {0}, timeSpan = {1}", period, timeSpan);

            TdPeriodDate retVal = period.Subtract(timeSpan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static TdPeriodDate operator -(TdPeriodDate period, TimeSpan timeSpan)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Compare the value of this period with the value of the specified period.
        /// For example, [2012/01/01, 2012/01/03) is equal to [2012/01/01, 2012/01/03).
        /// However, [2012/01/01, 2012/01/03) is NOT equal to [2012/01/01, 2012/01/05)
        /// due to different upper bounds.
        /// </summary>
        /// <param name="left">The left TdPeriodDate.</param>
        /// <param name="right">The right TdPeriodDate.</param>
        /// <returns>Returns a negative number, zero or a positive number if left is less than, equal to or greater than right.</returns>
        public static int Compare(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Int32 Compare(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            // Ordering is decided by the bounds, so periods with the same Begin are ordered by
            // End.
            int retVal = left.Bounds.CompareTo(right.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Int32 Compare(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// See overload Equals.
        /// </summary>
        /// <param name="left">The first non-null, non-empty date period object.</param>
        /// <param name="right">The second non-null, non-empty date period object.</param>
        /// <returns>If return true, both of them have the same begin and end bound.</returns>
        public static bool Equals(TdPeriodDate left, TdPeriodDate right)
        {            
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean Equals(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);
            
            bool retVal = left.Bounds.Equals(right.Bounds);
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean Equals(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Returns true if the two periods compare as not equal.
        /// </summary>
        /// <param name="left">The first non-null, non-empty date period object.</param>
        /// <param name="right">The second non-null, non-empty date period object.</param>
        /// <returns>If return true, the two periods differ in begin or end bound.</returns>
        public static bool NotEquals(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean NotEquals(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            // Inequality is decided by CompareTo, while == and Equals use Bounds.Equals.
            bool retVal = left.Bounds.CompareTo(right.Bounds) != 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean NotEquals(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return true if the left bound is greater than the right bound, even when their range are different.
        /// For example, [2012/01/01, 2012/01/03) is greater than [2011/01/01, 2011/01/03).
        /// However, [2012/01/01, 2012/01/03) is NOT greater than [2012/01/01, 2012/01/05) due to different upper bounds.
        /// Be aware that both left and right values could not be NULL.
        /// </summary>
        /// <param name="left">The left TdPeriodDate.</param>
        /// <param name="right">The right TdPeriodDate.</param>
        /// <returns>Returns true if left is greater than right, even when their range are different.</returns>
        public static bool GreaterThan(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static Boolean GreaterThan(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            bool retVal = left.Bounds.GreaterThan(right.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean GreaterThan(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return true if the left bound is greater than or equal than the right bound.
        /// For example, [2012/01/01, 2012/01/03) is greater than [2011/01/01, 2011/01/03).
        /// However, [2012/01/01, 2012/01/03) is NOT greater than [2012/01/01, 2012/01/05) due to different upper bounds.
        /// Be aware that both left and right values could not be NULL.
        /// </summary>
        /// <param name="left">The left TdPeriodDate.</param>
        /// <param name="right">The right TdPeriodDate.</param>
        /// <returns>Return true if the left bound is greater than or equal than the right bound.</returns>
        public static bool GreaterThanOrEqual(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean GreaterThanOrEqual(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            bool retVal = left.Bounds.GreaterThanOrEqual(right.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean GreaterThanOrEqual(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return true if the left bound is less than the right bound, even when their range are different.
        /// For example, [2011/01/01, 2011/01/03) is less than [2012/01/01, 2012/01/03).
        /// Be aware that both left and right values could not be NULL.
        /// </summary>
        /// <param name="left">The left TdPeriodDate.</param>
        /// <param name="right">The right TdPeriodDate.</param>
        /// <returns>Return true if the left bound is less than the right bound, even when their range are different.</returns>
        public static bool LessThan(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean LessThan(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            bool retVal = left.Bounds.LessThan(right.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean LessThan(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return true if the left bound is less than or equal than the right bound.
        /// For example, [2011/01/01, 2011/01/03) is less than [2012/01/01, 2012/01/03).
        /// Be aware that both left and right values could not be NULL.
        /// </summary>
        /// <param name="left">The left TdPeriodDate.</param>
        /// <param name="right">The right TdPeriodDate.</param>
        /// <returns>Return true if the left bound is less than or equal than the right bound.</returns>
        public static bool LessThanOrEqual(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean LessThanOrEqual(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            bool retVal = left.Bounds.LessThanOrEqual(right.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean LessThanOrEqual(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return true if both have the same begin and end bound, or both are null.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator == (TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator ==(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            // Equality follows Bounds.Equals, so two null periods compare equal.
            bool retVal = left.Equals(right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator ==(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return TRUE if the two periods differ in begin or end bound.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator != (TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator != (TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            bool retVal = NotEquals(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator != (TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return true if the left bound is greater than the right bound, even when their range are different.
        /// For example, [2012/01/01, 2012/01/03) is greater than [2011/01/01, 2011/01/03).
        /// However, [2012/01/01, 2012/01/03) is NOT greater than [2012/01/01, 2012/01/05) due to different upper bounds.
        /// </summary> 
        /// <param name="left"></param>
        /// <param name="right"></param> 
        /// <returns></returns>
        public static bool operator > (TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator > (TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            bool retVal = GreaterThan(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator > (TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return true if the left bound is greater than or equal than the right bound, even when their range are different.
        /// For example, [2012/01/01, 2012/01/03) is greater than [2011/01/01, 2011/01/03).
        /// However, [2012/01/01, 2012/01/03) is NOT greater than [2012/01/01, 2012/01/05) due to different upper bounds.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator >= (TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator >= (TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            bool retVal = GreaterThanOrEqual(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator >= (TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return true if the left bound is less than the right bound, even when their range are different.
        /// For example, [2011/01/01, 2011/01/03) is less than [2012/01/01, 2012/01/03).
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator < (TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator < (TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            bool retVal = LessThan(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator < (TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return true if the left bound is less than or equal than the right bound, even when their range are different.
        /// For example, [2011/01/01, 2011/01/03) is less than [2012/01/01, 2012/01/03).
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator <= (TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator <= (TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            bool retVal = LessThanOrEqual(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static Boolean operator <= (TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Compares this object with another TdPeriodDate object.
        /// </summary>
        /// <param name="other"></param>
        /// <returns>Return negative number if this period is less that the other, 0 if they are equal, and 
        /// positive number if this period is larger than the other.</returns>
        public int CompareTo(TdPeriodDate other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Int32 CompareTo(TdPeriodDate other)", ObjectId, "other = {0}", other);

            int retVal = Bounds.CompareTo(other.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Int32 CompareTo(TdPeriodDate other)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Compares this with the specified object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>Return negative number if this period is less that the other, 0 if they are equal, and 
        /// positive number if this period is larger than the other.</returns>
        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);

            int retVal = 0;
            // A null object sorts before every TdPeriodDate, so the result is 1.
            if (obj == null)
            {
                retVal = 1;
            }
            else if (obj is TdPeriodDate)
            {
                TdPeriodDate other = (TdPeriodDate)obj;
                retVal = CompareTo(other);
            }
            else
            {
                // Any non-null object of another type cannot be ordered against a period, so it
                // throws ArgumentException instead of returning a value.
                throw UtlTrace.TraceException(new ArgumentException(
                    StringTable.Instance.GetString("TdInvalidType", "TdPeriodDate")));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public Int32 CompareTo(Object obj)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        #endregion

        #region Formats conversion

        /// <summary>
        /// Return the string representation of this object, which is the format "General".
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public override string ToString()", ObjectId);

            // "G" is the general format; ToString() and ToString(format) both end in
            // ToString(format, provider).
            string retVal = ToString("G", null);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public override string ToString()", ObjectId, "return value = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Return the string representation of this object, using the specified format.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public string ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public String ToString(String format)", ObjectId, "format = {0}", format ?? "null");

            string retVal = ToString(format, null);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public String ToString(String format)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Return the string representation of this object, using the specified format.
        /// </summary>
        /// <param name="format">The format used for all format values.</param>
        /// <param name="formatProvider">The provider used to format this object.</param>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public String ToString(String format, IFormatProvider formatProvider)", 
                ObjectId, "format = {0}, formatProvider = {1}", format ?? "null", formatProvider == null ? 0 : formatProvider.GetHashCode());

            // Only the format reaches the bounds; formatProvider is used here only in the trace
            // line.
            var retVal = Bounds.ToString(format);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public String ToString(String format, IFormatProvider formatProvider)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Convert from the TdPeriodDate's format representation to a date period.
        /// 
        /// Note: the lower bound is INCLUSIVE wile the upper bound is EXCLUSIVE.
        /// </summary>
        /// <param name="value">The TdPeriodDate format value to convert</param>
        public static TdPeriodDate Parse(string value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate Parse(String value)", 0, "value = {0}", value ?? "null");

            // A null string throws ArgumentNullException before the empty-string check, which
            // rejects "" with its own message.
            if (value == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(value)));
            }

            TdDateAndTimeUtil.AssertEmptyString(value, "TdPeriodDate");

            // A null value has been excluded, so Parse throws on bad text rather than returning
            // Null.
            TdPeriodDate retVal = new TdPeriodDate(
                PeriodInternals<InternalTdDate, TdDate>.Parse(value, null, "TdPeriodDate"));

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate Parse(String value)", 0, "return value = {0}", retVal);

            return retVal;
        }

        public static bool TryParse(string value, out TdPeriodDate result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static Boolean TryParse(String value, out TdPeriodDate result)", 0, "value = {0}", value ?? "null");
            bool success;
            PeriodInternals<InternalTdDate, TdDate> out_bounds;
            // A null or malformed value yields false here rather than an exception.
            success = PeriodInternals<InternalTdDate, TdDate>.TryParse(value, null, out out_bounds);
            if (success)
            {
                result = new TdPeriodDate(out_bounds);
            }
            else
            {
                // On failure the result is MinValue, not Null, so callers must test the returned
                // bool rather than result.IsNull.
                result = TdPeriodDate.MinValue;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public static Boolean TryParse(String value, out TdPeriodDate result)", 0, "return value = {0}, result = {1}",
                success, result);

            return success;
        }

        #endregion

        #region XML serialization

        /// <summary>
        /// Return the XML schema associated with this type.
        /// </summary>
        /// <param name="xmlSchemaSet"></param>
        /// <returns></returns>
        public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "xmlSchemaSet = {0}", 
                xmlSchemaSet == null ? 0 : xmlSchemaSet.GetHashCode());

            if (xmlSchemaSet == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(xmlSchemaSet)));
            }

            // The element type "date" ties the XML form of both bounds to date values, matching
            // what CreatePeriodDate reads back.
            XmlSchemaComplexType retVal = PeriodUtility.GetXmlSchema(xmlSchemaSet, "Teradata.Client.Provider.TdPeriodDate", "date");

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "return value = {0}", retVal.GetHashCode());

            return retVal;
        }


        XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "XmlSchema IXmlSerializable.GetSchema()", 0);

            // The schema is supplied through GetXmlSchema, which the XmlSchemaProvider attribute
            // on the type names, so this member always throws.
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // A null reader leaves the current value untouched and throws nothing.
            if (reader == null)
                return;

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader = {0}", reader.GetHashCode());

            // ReadXml builds the bounds through CreatePeriodDate, so the text it gets must follow
            // the fixed yyyy?MM?dd layout.
            CreatePeriodTypeMethod<InternalTdDate, TdDate> create = new CreatePeriodTypeMethod<InternalTdDate, TdDate>(CreatePeriodDate);
            _bounds = PeriodInternals<InternalTdDate, TdDate>.ReadXml(reader, create);
            // The value was replaced, so the trace id is cleared and a fresh one is drawn on the
            // next logged call.
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "no return value");
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // A null writer writes nothing and throws nothing.
            if (writer == null)
                return;

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer = {0}", writer.GetHashCode());

            Bounds.WriteXml(writer);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "no return value");
        }

        #endregion

        #region Public utility functions

        /// <summary>
        /// Returns the calculated TimeSpan which represents the time span from the begin date to the
        /// end date of this period.
        /// </summary>
        /// <returns></returns>
        public TimeSpan IntervalTimeSpan()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public TimeSpan IntervalTimeSpan()", ObjectId);

            // IntervalTimeSpan throws for a null period instead of returning a zero span.
            Bounds.AssertPeriodIsNotNull();

            TimeSpan retVal = Bounds.IntervalTimeSpan();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public TimeSpan IntervalTimeSpan()", ObjectId, "return value = {0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Returns the calculated TdIntervalYearToMonth which represents the time span from the begin date to the
        /// end date (right) of the specified interval
        /// </summary>
        /// <returns></returns>
        public TdIntervalYearToMonth IntervalYearToMonth()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public TdIntervalYearToMonth IntervalYearToMonth()", ObjectId);

            Bounds.AssertPeriodIsNotNull();

            // Months are counted from the year and month fields only, and days are ignored. For
            // example, Begin 2012/01/31 and End 2012/03/01 give (2012*12+3) - (2012*12+1) = 2
            // months, and 14 total months become 1 year and 2 months.
            int totalMonths = End.Year * 12 + End.Month - (Begin.Year * 12 + Begin.Month);

            TdIntervalYearToMonth retVal = new TdIntervalYearToMonth(totalMonths / 12, totalMonths % 12);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public TdIntervalYearToMonth IntervalYearToMonth()", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Returns the calculated TdIntervalDayToSecond which represents the time span from the begin date to the
        /// end date (right) of the specified interval
        /// </summary>
        /// <returns></returns>
        public TdIntervalDayToSecond IntervalDayToSecond()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public TdIntervalDayToSecond IntervalDayToSecond()", ObjectId);

            Bounds.AssertPeriodIsNotNull();

            // The day-to-second interval carries the same span as IntervalTimeSpan.
            TdIntervalDayToSecond retVal = new TdIntervalDayToSecond(Bounds.IntervalTimeSpan());

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public TdIntervalDayToSecond IntervalDayToSecond()", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        #endregion

        #region Teradata based functions

        #region Diff, normalize and intersect

        /// <summary>
        /// Compute the left difference between two periods if possible.
        /// Left minus Right produces a new period left diff right that is the portion of Left not also belonging to Right. 
        /// The Left minus Right operation is equivalent "Subtract" in usual set theory.(left | right)
        /// But left minus right may not give you the correct answer if right overlaps left, you need left diff right instead.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static TdPeriodDate LeftDiff(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate LeftDiff(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            PeriodInternals<InternalTdDate, TdDate> diff_bounds = left.Bounds.LeftDiff(right.Bounds);

            // Bounds that come back null, such as when nothing is left after the difference,
            // become the shared Null value.
            TdPeriodDate retVal = diff_bounds.IsNull ? TdPeriodDate.Null : new TdPeriodDate(diff_bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate LeftDiff(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Compute the right difference between two periods if possible.
        /// RightDiff produces a new period left rightdiff right that is the portion of the right that is not also belonging to the left.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static TdPeriodDate RightDiff(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate RightDiff(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            PeriodInternals<InternalTdDate, TdDate> diffBounds = left.Bounds.RightDiff(right.Bounds);

            // A null difference becomes Null, as in LeftDiff.
            TdPeriodDate retVal = diffBounds.IsNull ? TdPeriodDate.Null : new TdPeriodDate(diffBounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate RightDiff(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Normalize("normalize") the two periods, that is combines any periods that overlaps or meets one another into a single period,
        /// and eliminate any duplicate periods. 
        /// The results are all non-overlapping, non-meeting, and chronologically sorted.
        /// Return the normalized value.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static TdPeriodDate Normalize(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate Normalize(TdPeriodDate left, TdPeriodDate right)", 0,
                "left = {0}, right = {1}", left, right);

            PeriodInternals<InternalTdDate, TdDate> out_bounds = left.Bounds.Normalize(right.Bounds);

            // A null result from the bounds becomes Null.
            TdPeriodDate retVal = out_bounds.IsNull ? TdPeriodDate.Null : new TdPeriodDate(out_bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate Normalize(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        #endregion

        #region Relational predicates on periods

        /// <summary>
        /// Compute "strictly earlier": returns true if the end of this is less than the begin of value.
        /// </summary>
        /// <param name="value">The value to compare this against.</param>
        /// <returns>Returns true if this is strictly earlier than the value.</returns>
        public bool Precedes(TdPeriodDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Boolean Precedes(TdPeriodDate value)", ObjectId, "value = {0}", value);

            bool retVal = Bounds.Precedes(value.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Boolean Precedes(TdPeriodDate value)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Compute "strictly earlier": returns true if the end of this is less than the begin of value.
        /// </summary>
        /// <param name="value">The value to compare this against.</param>
        /// <returns>Returns true if this is strictly earlier than the value.</returns>
        public bool Precedes(TdDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public Boolean Precedes(TdDate value)", ObjectId, "value = {0}", value);

            // A single date is compared as a bound of the internal type.
            bool retVal = Bounds.Precedes((InternalTdDate)value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Boolean Precedes(TdDate value)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }


        /// <summary>
        /// Compute "strictly later": returns true if the start of this is bigger than the end of the argument).
        /// </summary>
        /// <param name="value">The value to compare this against.</param>
        /// <returns></returns>
        public bool Succeeds(TdPeriodDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Boolean Succeeds(TdPeriodDate value)", ObjectId, "value = {0}", value);

            bool retVal = Bounds.Succeeds(value.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Boolean Succeeds(TdPeriodDate value)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Compute "strictly later": returns true if the start of this is bigger than the end of the argument).
        /// </summary>
        /// <param name="value">The value to compare this against.</param>
        /// <returns></returns>
        public bool Succeeds(TdDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public Boolean Succeeds(TdDate value)", ObjectId, "value = {0}", value);

            // A single date is compared as a bound of the internal type.
            bool retVal = Bounds.Succeeds((InternalTdDate)value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate),
                "public Boolean Succeeds(TdDate value)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Compute "one ends exactly where another begins": returns true if the end bound of each value 
        /// is equal to the start bound of the other value.
        /// </summary>
        /// <param name="value">The value to compare this against.</param>
        /// <returns>Returns true if the this and the value meet.</returns>
        public bool Meets(TdPeriodDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Boolean Meets(TdPeriodDate value)", ObjectId, "value = {0}", value);

            bool retVal = Bounds.Meets(value.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Boolean Meets(TdPeriodDate value)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Compute "one ends exactly where another begins": returns true if the end bound of each value 
        /// is equal to the start bound of the other value.
        /// </summary>
        /// <param name="value">The value to compare this against.</param>
        /// <returns>Returns true if the this and the value meet.</returns>
        public bool Meets(TdDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Boolean Meets(TdDate value)", ObjectId, "value = {0}", value);

            // The one-day TimeSpan gives a single date the width of one day when testing whether
            // it adjoins this period.
            bool retVal = Bounds.Meets((InternalTdDate)value, new TimeSpan(1, 0, 0, 0));

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public Boolean Meets(TdDate value)", ObjectId, "return value = {0}", retVal);

            return retVal;
        }

        #endregion

        #region Computational operators

        /// <summary>
        /// Computes the intersection of two periods.
        /// For example, intersect([1/1/2012, 2/1/2012), [2/1/2012, 3/1/2012)) gives [2/1/2012, 2/1/2012),
        /// while intersect([1/1/2012, 2/1/2012), [2/1/2012, UNTIL_CHANGED) gives 
        /// [2/1/2012, 2/1/2012).
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static TdPeriodDate Intersect(TdPeriodDate left, TdPeriodDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate Intersect(TdPeriodDate left, TdPeriodDate right)", 0, "left = {0}, right = {1}", left, right);

            PeriodInternals<InternalTdDate, TdDate> out_bounds = left.Bounds.Intersect(right.Bounds);

            // A null intersection becomes Null; periods that only meet give the empty period shown
            // in the summary instead.
            TdPeriodDate retVal = out_bounds.IsNull ? TdPeriodDate.Null : new TdPeriodDate(out_bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public static TdPeriodDate Intersect(TdPeriodDate left, TdPeriodDate right)", 0, "return value = {0}", retVal);

            return retVal;
        }

        /// <summary>
        /// Special function to check if this period contains the date.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(TdDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public TdPeriodDate(TdDate beginBound, TdDate endBound)", ObjectId, "value = {0}", value);

            // The date is converted to the internal bound type before the containment test.
            bool retVal = Bounds.Contains((InternalTdDate)value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), 
                "public TdPeriodDate(TdDate beginBound, TdDate endBound)", ObjectId, "return value = {0}", retVal);
            return retVal;
        }

        #endregion

        #endregion
    }
}
