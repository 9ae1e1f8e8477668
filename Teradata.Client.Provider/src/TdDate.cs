/*
 * Implements a nullable, date-only value: each instance holds a midnight DateTime in the Gregorian
 * calendar plus a flag for the SQL-style null. Constructors and explicit conversions reduce every
 * input (an encoded integer, year/month/day parts, a DateTime or a timestamp) to that midnight
 * value, and the arithmetic methods build their results the same way, so any time of day is
 * dropped. A null operand makes arithmetic return Null, except date minus date, which throws.
 * Equality and ordering route through CompareTo(TdDate), yet the relational operators return false
 * when either side is null. The default string, literal and XML forms all use yyyy-MM-dd.
 */
using System;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    using System.Data.SqlTypes;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Xml.Serialization;

    /// <summary>
    /// The XmlSchemaProvider attribute points XmlSerializer at the static GetXmlSchema method,
    /// which maps this type to xs:date. Because this is a struct, default(TdDate) has _isNull false
    /// and _internalDate equal to DateTime.MinValue, so an unassigned TdDate reads as 0001-01-01
    /// and equals MinValue, not Null.
    /// </summary>
    [XmlSchemaProvider("GetXmlSchema")]
    [Serializable]
    public struct TdDate : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdDate>, IEquatable<TdDate>
    {
        /// <summary>
        /// Every constructor passes this calendar to the DateTime constructor, so year, month and
        /// day are always read as Gregorian values, whatever calendar the current culture uses.
        /// </summary>
        private static readonly System.Globalization.Calendar InternalCalendar = new System.Globalization.GregorianCalendar();

        /// <summary>
        /// Built through the DateTime constructor, which keeps only the date part, so MaxValue is
        /// 9999-12-31 at midnight; adding even one day to it overflows.
        /// </summary>
        public static readonly TdDate MaxValue = new TdDate(DateTime.MaxValue);

        /// <summary>
        /// This is 0001-01-01 at midnight, the same date held by default(TdDate). TryParse hands it
        /// back when a non-empty string fails to parse.
        /// </summary>
        public static readonly TdDate MinValue = new TdDate(DateTime.MinValue);

        /// <summary>
        /// The private constructor also sets _internalDate to DateTime.MinValue, so Null and
        /// MinValue hold the same date and differ only in _isNull; for that reason CompareTo checks
        /// the flag before comparing dates.
        /// </summary>
        public static readonly TdDate Null = new TdDate(true);

        /// <summary>
        /// Counter shared by all instances in the process. ObjectId draws from it with
        /// Interlocked.Increment, so first reads on different threads still get distinct numbers.
        /// </summary>
        private static int s_objectId;

        /// <summary>
        /// Zero means no number has been drawn yet. The value only labels trace output and takes no
        /// part in equality, hashing or ordering.
        /// </summary>
        private int _objectId;

        /// <summary>
        /// Always midnight of the stored day, because every assignment goes through the DateTime
        /// constructor with zero hours, minutes and seconds. Its value carries no meaning while
        /// _isNull is true.
        /// </summary>
        private DateTime _internalDate;

        /// <summary>
        /// When true, the members that read the date (Year, Month, Day, Value, ToDateTime, ToInt32,
        /// ToInt64) throw, while Add, Subtract and the interval operators return Null.
        /// </summary>
        private bool _isNull;

        internal int ObjectId
        {
            get
            {
                // The number is drawn lazily on the first read. Calls go through
                // Logger.Instance?., whose arguments are evaluated only when a logger exists, so
                // without logging no number is drawn. Since TdDate is a value type, a copy taken
                // before the first read draws its own number when it is first read.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        
        /// <summary>
        /// Builds the null instance. The only caller is the Null field; the boolean is stored as
        /// given.
        /// </summary>
        private TdDate(bool isNull)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(TdDate), "private TdDate(Boolean  isNull)", 0);
            this._internalDate = DateTime.MinValue;
            this._isNull = isNull;
            this._objectId = 0;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(TdDate), "private TdDate(Boolean isNull)", 0, "no return value");
        }
        
        /// <summary>
        /// Decodes the integer form produced by ToInt32, (year - 1900) * 10000 + month * 100 + day,
        /// through ExtractDateComponent: 1030222 gives 2003-02-22, 301219 gives 1930-12-19, and
        /// -39778 gives 1896-02-22.
        /// </summary>
        public TdDate(int value) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate(Int32 value)", 0, "value = {0}", value);
            // ExtractDateComponent does no range checking; for example 0 decodes to year 1900,
            // month 0, day 0, so validation is left to the DateTime constructor below.
            ExtractDateComponent(value, out var year, out var month, out var day);

            try
            {
                // The DateTime constructor throws ArgumentOutOfRangeException for a month outside
                // 1 to 12, a day past the end of its month (such as 2003-02-29) or a year outside
                // 1 to 9999.
                this._internalDate = new DateTime(year, month, day, 0, 0, 0, TdDate.InternalCalendar);
            }
            catch (ArgumentOutOfRangeException exception)
            {
                // The original DateTime exception is kept as the inner exception; the outer
                // message is looked up in StringTable with the type name TdDate.
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdDateAndTimeArgumentsOutOfRange", "TdDate"), exception));
            }
                           
            this._isNull = false;
            this._objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate(Int32 value)", 0, "no return values");
        }
        
        /// <summary>
        /// Applies the same range check as the integer constructor: (2003, 2, 29) throws because
        /// 2003 is not a leap year, and year 0 or 10000 is outside DateTime's range.
        /// </summary>
        public TdDate(int year, int month, int day) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate(Int32 year, Int32 month, Int32 day)", 0, "year = {0}, month = {1}, day = {2}", year, month, day);

            try
            {
                // Any failure here is an ArgumentOutOfRangeException from DateTime, rewrapped
                // below with the StringTable message.
                this._internalDate = new DateTime(year, month, day, 0, 0, 0, TdDate.InternalCalendar);
            }
            catch (ArgumentOutOfRangeException exception)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdDateAndTimeArgumentsOutOfRange", "TdDate"), exception));
            }
                           
            this._isNull = false;
            this._objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate(Int32 year, Int32 month, Int32 day)", 0, "no return values");
        }
        
        public TdDate(DateTime value) 
        {
            // Keeps only Year, Month and Day, so 2003-02-22 13:45 becomes 2003-02-22 at midnight
            // with Kind Unspecified. It cannot fail, because any DateTime already holds a valid
            // Gregorian date, and unlike the other public constructors it writes no trace; the
            // arithmetic methods build their results through it.
            this._internalDate = new DateTime(value.Year, value.Month, value.Day, 0, 0, 0, TdDate.InternalCalendar);
            this._isNull = false;
            this._objectId = 0;
        }
        
        #region Public Methods and Operators

        /// <summary> 
        /// This instance check for the <see cref="Null" /> value
        /// </summary>
        public bool IsNull
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", MessageId = "System.NotImplementedException.#ctor(System.String)")]
            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
            get 
            {
                // Unlike Year, Month, Day and Value, reading IsNull is valid on Null and does not
                // throw.
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public Boolean get_IsNull", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public Boolean get_IsNull", 0, "RETURN_VALUE = {0}", this._isNull);
                return this._isNull; 
            }
        }

        /// <summary>
        /// Gets the Year of the TDDate object. 
        /// </summary>
        public int Year
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
            get 
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public Int32 get_Year", ObjectId);
                // On Null this throws TdException instead of returning year 1 from the
                // DateTime.MinValue stored inside.
                TdDate.AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public Int32 get_Year", ObjectId, "RETURN_VALUE = {0}", this._internalDate.Year);
                return this._internalDate.Year;        
            }
        }
        
        /// <summary>
        /// Gets the Month of the TDDate object. 
        /// </summary>
        public int Month
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
            get 
            { 
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public Int32 get_Month", ObjectId);
                // The same null rule as Year applies: Null throws TdException rather than
                // returning month 1.
                TdDate.AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public Int32 get_Month", ObjectId, "RETURN_VALUE = {0}", this._internalDate.Month);
                return this._internalDate.Month;  
            }
        }
        
        /// <summary>
        /// Gets the Day of the TDDate object. 
        /// </summary>
        public int Day
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
            get 
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public Int32 get_Day", ObjectId);
                // The same null rule as Year applies: Null throws TdException rather than
                // returning day 1.
                TdDate.AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public Int32 get_Day", ObjectId, "RETURN_VALUE = {0}", this._internalDate.Day);
                return this._internalDate.Day;
            }
        }

        /// <summary>
        /// Gets the internal DateTime if this TdDate object has value.  On null value, it will throw.
        /// </summary>
        public DateTime Value 
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", MessageId = "System.NotImplementedException.#ctor(System.String)")]
            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", MessageId = "System.NotImplementedException.#ctor(System.String)")]
            get 
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public DateTime get_Value", ObjectId);
                // Value and ToDateTime throw TdException for Null, while the explicit DateTime
                // conversion throws ArgumentNullException, so callers catching one type will not
                // see the other.
                AssertIsNotNull(this);
                DateTime value = TdDate.ToDateTime(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public DateTime get_Value", ObjectId, "RETURN VALUE = {0}", value);
                return value;
            }
        }

        /// <summary>
        /// Calculates the difference of day between two TdDate objects.  Either TdDates cannot ne null.
        /// </summary>
        public static int operator -(TdDate leftOperand, TdDate rightOperand)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static Int32 operator -(TdDate leftOperand, TdDate rightOperand)", 0, "leftOperand = {0}, rightOperand = {1}", leftOperand, rightOperand);
            // Unlike the date-plus-interval members, a null operand here throws instead of giving
            // Null, since the result is a plain int with no null form.
            if (leftOperand._isNull || rightOperand._isNull)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeNullArgument")));
            }
                        
            // Both values are at midnight, so the TimeSpan holds a whole number of days and Days
            // loses nothing: 2003-03-01 minus 2003-02-22 gives 7, and the reverse order gives -7.
            TimeSpan timeSpan = leftOperand._internalDate - rightOperand._internalDate;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static Int32 operator -(TdDate leftOperand, TdDate rightOperand)", 0, "return value = {0}", timeSpan.Days);
            return timeSpan.Days; 
        }

        /// <summary>
        /// Adds a TimeSpan to this TdDate object. This is equivalent to (this.InternalDate + timeSpan.Days).
        /// </summary>
        /// <param name="timeSpan">TimeSpan object to be added to this TdDate</param>
        /// <returns>A new Date object where TimeSpan.Days of time has been added  to the original TdDate. If either input is null, the returned value will be a null handle.</returns>
        public TdDate Add(System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate Add(TimeSpan timeSpan)", ObjectId, "timeSpan = {0}", timeSpan.ToString());

            // A null receiver returns Null before the TimeSpan is looked at.
            if (_isNull) 
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate Add(TimeSpan timeSpan)", ObjectId, "return value is a null");
                return Null; 
            }

            // Only whole days count, because TimeSpan.Days truncates toward zero: 1 day 23 hours
            // adds 1 day, and minus 36 hours subtracts 1 day. Out-of-range results come back from
            // operator + as OverflowException.
            TdDate result = this + timeSpan.Days;
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate Add(TimeSpan timeSpan)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Adds a Teradata YearMonth interval to this TdDate object.  This operation is the same as calling TdDate.AddMonths with interval.TotalMonths as the parameter.  If the either input is null, the output will be a null object.
        /// </summary>
        /// <param name="interval">The interval to add.</param>
        /// <returns>A new Date object incremented by the given interval. If either input is null, the returned value will be a null handle.</returns>
        public TdDate Add(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate Add(TdIntervalYearToMonth interval)", 0, "interval = {0}", interval.ToString());

            TdDate result = TdDate.Null;

            // AddMonths clamps to the last day of the target month, as DateTime.AddMonths does:
            // 2003-01-31 plus a one-month interval gives 2003-02-28.
            if (!this.IsNull && !interval.IsNull)
            {
                // delegate the difficult math
                result = this.AddMonths(interval.TotalMonths);
            }
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate Add(TdIntervalYearToMonth interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Adds a Teradata DayToSecond interval to this TdDate object.  This operation is the same as calling TdDate.Add with interval.InternalTimespan as the parameter.  If the either input is null, the output will be a null object.
        /// </summary>
        /// <param name="interval">The interval to add.</param>
        /// <returns>A new Date object incremented by the given interval. If either input is null, the returned value will be a null handle.</returns>
        public TdDate Add(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate Add(TdIntervalDayToSecond interval)", 0, "interval = {0}", interval.ToString());

            TdDate result = TdDate.Null;

            // A null date or a null interval gives Null without calling Add(TimeSpan).
            if (!this.IsNull && !interval.IsNull)
            {
                // Only the interval's InternalTimespan is passed on, and Add(TimeSpan) keeps only
                // its whole days, so any hours, minutes or seconds in the interval have no effect.
                result = this.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate Add(TdIntervalDayToSecond interval)", 0, "return value = {0}", result);
            return result;
        }
        
        /// <summary>
        /// Subtracts a TimeSpan from this Date object. This is equivalent to (this.Date - timeSpan.Days).
        /// </summary>
        /// <param name="timeSpan">TimeSpan object to be subtracted from this Date</param>
        /// <returns>A new Date object where TimeSpan.Days of time has been subtracted  to the original Date. If either input is null, the returned value will be a null handle.</returns>
        public TdDate Subtract(System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate Subtract(TimeSpan timeSpan)", ObjectId, "timeSpan = {0}", timeSpan.ToString());
            // A null receiver returns Null; a null TimeSpan is not possible because TimeSpan is a
            // value type.
            if (_isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate Subtract(TimeSpan timeSpan)", ObjectId, "value returned is null");
                return Null; 
            }

            try
            {
                // Goes through operator -(TdDate, int), which negates the day count and adds it,
                // so Subtract(t) matches Add(-t): subtracting 1 day 23 hours removes exactly 1
                // day.
                TdDate result = this - timeSpan.Days;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate Subtract(TimeSpan timeSpan)", ObjectId, "return value = {0}", result);
                return result;
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw UtlTrace.TraceException(new System.OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdDate"), e));
            }
        }

        /// <summary>
        /// Subtracts a Teradata YearMonth from this Date object.  This operation is the same as calling TdDate.AddMonths with -interval.TotalMonths as the parameter.  If the either input is null, the output will be a null object.
        /// </summary>
        /// <param name="interval">The interval to subtract.</param>
        /// <returns>A new Date object decremented by the given interval. If either input is null, the returned value will be a null handle.</returns>
        public TdDate Subtract(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate Subtract(TdIntervalYearToMonth interval)", 0, "interval = {0}", interval.ToString());
            // The result stays Null unless both the date and the interval are non-null.
            TdDate result = TdDate.Null;

            // delegate the difficult account
            if (!this.IsNull && !interval.IsNull)
            {
                // Negating TotalMonths runs AddMonths in the other direction, with the same
                // end-of-month clamping: 2003-03-31 minus one month gives 2003-02-28.
                result = this.AddMonths(-interval.TotalMonths);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate Subtract(TdIntervalYearToMonth interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Subtracts a Teradata DayToSecond interval from this Date object.  This operation is the same as calling TdDate.Subtract with interval.InternalTimespan as the parameter.  If the either input is null, the output will be a null object.
        /// </summary>
        /// <param name="interval">The interval to subtract.</param>
        /// <returns>A new Date object decremented by the given interval. If either input is null, the returned value will be a null handle.</returns>
        public TdDate Subtract(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate Subtract(TdIntervalDayToSecond interval)", 0, "interval = {0}", interval.ToString());
            TdDate result = TdDate.Null;

            // The result stays Null unless both the date and the interval are non-null.
            if (!this.IsNull && !interval.IsNull)
            {
                // As with Add, only the whole days of InternalTimespan are removed, so any hours,
                // minutes or seconds in the interval have no effect.
                result = this.Subtract(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate Subtract(TdIntervalDayToSecond interval)", 0, "return value = {0}", result);
            return result;
        }
     
        /// <summary>
        /// Returns a new TdDate object as the result of adding the given number of years to this TdDate instance.
        /// </summary>
        /// <param name="years">The number of years to add. This can be a negative number to symbolize another subtraction operation.</param>
        /// <returns>A new Date object with the years added or <see cref="Null" /> if this value is <see cref="Null" />.</returns>
        public TdDate AddYears(int years)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate AddYears(Int32 years)", ObjectId, "years = {0}", years);
            // Null yields Null whatever the number of years.
            if (_isNull) 
            { 
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate AddYears(Int32 years)", ObjectId, "value returned is null");
                return Null; 
            }
            try
            {
                // DateTime.AddYears moves 29 February to 28 February in a non-leap target year:
                // 2004-02-29 plus one year gives 2005-02-28. A result before year 1 or after 9999
                // makes DateTime throw ArgumentOutOfRangeException, which is reported as
                // OverflowException.
                TdDate result = new TdDate(this._internalDate.AddYears(years));
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate AddYears(Int32 years)", ObjectId, "return value = {0}", result);
                return result;
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw UtlTrace.TraceException(new System.OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdDate"), e));
            }
        }

        /// <summary>
        /// Returns a new TdDate object as the result of adding the given number of month to this TdDate instance.
        /// </summary>
        /// <param name="months">The number of months to add. This can be a negative number to symbolize another subtraction operation. Teradata will handle the month to year conversion when part of an SQL statement.</param>
        /// <returns>A new Date object with the months added or <see cref="Null" /> if this value is <see cref="Null" />.</returns>
        public TdDate AddMonths(int months)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public TdDate AddMonths(Int32 months)", ObjectId, "months = {0}", months);
            // Null yields Null whatever the number of months.
            if (_isNull) 
            { 
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate AddMonths(Int32 months)", ObjectId, "the value returned is null");
                return Null; 
            }
            try
            {
                // DateTime.AddMonths throws ArgumentOutOfRangeException when months lies outside
                // -120000 to 120000 or the result leaves years 1 to 9999, and that becomes
                // OverflowException here. The day is clamped to the month's end, so 2004-01-31
                // plus 1 gives 2004-02-29.
                TdDate result = new TdDate(this._internalDate.AddMonths(months));
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public TdDate AddMonths(Int32 months)", ObjectId, "return value = {0}", result);
                return result;
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw UtlTrace.TraceException(new System.OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdDate"), e));
            }
        }

        /// <summary>
        /// Subtracts the given days from the base TdDate.
        /// </summary>
        /// <param name="date">TdDate object</param>
        /// <param name="days">Integer</param>
        /// <returns>A new TdDate object or <see cref="Null" /> if the date is <see cref="Null" />.</returns>
        public static TdDate operator -(TdDate date, int days)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator -(TdDate date, Int32 days)", 0, "date = {0}, days = {1}", date, days);
            // Reuses operator + with the negated count, so null handling and overflow reporting
            // stay in one place: 2003-03-01 - 7 gives 2003-02-22.
            TdDate result = date + (-days);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator -(TdDate date, Int32 days)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Subtracts a TimeSpan from a TdDate.  This is equivalent to (TdDate - TimeSpan.Days)   
        /// </summary>
        /// <param name="date">TdDate object</param>
        /// <param name="timeSpan">The TimeSpan object to subtract</param>
        /// <returns>A new TdDate </returns>
        public static TdDate operator -(TdDate date, System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator -(TdDate date, TimeSpan timeSpan)", 0, "date = {0}, timeSpan = {1}", date, timeSpan.ToString());
            // Delegates to Subtract(TimeSpan), so a null date yields Null and only whole days are
            // removed.
            TdDate result = date.Subtract(timeSpan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator -(TdDate date, TimeSpan timeSpan)", 0, "return value = {0}", result);
            return result;
        }
        
        /// <summary>
        /// Subtracts a Teradata.YearMonth from a TdDate object.
        /// </summary>
        /// <param name="date">TdDate object.</param>
        /// <param name="interval">YearMonth interval.</param>
        /// <returns>A new TdDate.</returns>
        public static TdDate operator -(TdDate date, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator -(TdDate date, TdIntervalYearToMonth interval)", 0, "date = {0} interval = {1}", date, interval);
            TdDate result = TdDate.Null;

            // A null date or a null interval gives Null without calling Subtract; otherwise the
            // month count is subtracted with end-of-month clamping.
            if (!date.IsNull && !interval.IsNull)
            {
                result = date.Subtract(interval);    //delegate the more difficult math and null handling
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator -(TdDate date, TdIntervalYearToMonth interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Subtracts a Teradata.DayToSecond from a TdDate object.
        /// </summary>
        /// <param name="date">TdDate object.</param>
        /// <param name="interval">DayToSecond interval.</param>
        /// <returns>A new TdDate.</returns>
        public static TdDate operator -(TdDate date, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator -(TdDate date, TdIntervalDayToSecond interval)", 0, "date = {0} interval = {1}", date, interval);
            TdDate result = TdDate.Null;

            // A null date or a null interval gives Null; otherwise only the whole days of
            // InternalTimespan are subtracted.
            if (!date.IsNull && !interval.IsNull)
            {
                result = date.Subtract(interval.InternalTimespan);   //delegate the more difficult math, and handle null inputs.
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator -(TdDate date, TdIntervalDayToSecond interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Sums the given days to the base TdDate.
        /// </summary>
        /// <param name="date">TdDate object</param>
        /// <param name="days">Integer</param>
        /// <returns>A new TdDate object or <see cref="Null" /> if the date is <see cref="Null" />.</returns>
        public static TdDate operator +(TdDate date, int days)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdDate date, Int32 days)", 0, "date = {0}, days = {1}", date, days);
            // All whole-day arithmetic ends here: Add(TimeSpan), Subtract(TimeSpan), operator
            // -(TdDate, int), the TimeSpan and day-to-second interval operators and the
            // TdPeriodDate conversion all reach this operator. A null date returns Null before the
            // day count is used.
            if (date._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdDate date, Int32 days)", 0, "return value is null");
                return Null;
            }

            TdDate result;
            try
            {
                // new TimeSpan(days, 0, 0, 0) throws ArgumentOutOfRangeException when days exceeds
                // the TimeSpan range of about 10.6 million days, and the DateTime addition throws
                // the same type when the result leaves years 1 to 9999; both become
                // OverflowException. Example: MaxValue + 1 throws, while 2003-02-22 + 7 gives
                // 2003-03-01.
                TimeSpan interval = new TimeSpan(days, 0, 0, 0);
                result = new TdDate(date._internalDate + interval);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw UtlTrace.TraceException(new System.OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdDate"), e));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdDate date, Int32 days)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Sums the TdDate with TimeSpan's Days property.  This is the equivalent to calling TdDate + timeSpan.Days.
        /// </summary>
        /// <param name="date">TdDate object</param>
        /// <param name="timeSpan">.Net TimeSpan object</param>
        /// <returns>A new TdDate object or <see cref="Null" /> if the date is <see cref="Null" />.</returns>
        public static TdDate operator +(TdDate date, System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdDate date, TimeSpan timeSpan)", 0, "date = {0}, timeSpan = {1}", date, timeSpan.ToString());
            // Delegates to Add(TimeSpan), so a null date yields Null and only TimeSpan.Days is
            // added.
            TdDate result = date.Add(timeSpan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdDate date, TimeSpan timeSpan)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Intervals the given YearMonth to a TdDate object.
        /// </summary>
        /// <param name="date">TdDate object</param>
        /// <param name="interval">YearMonth interval</param>
        /// <returns>A new TdDate or <see cref="Null" /> if either value is <see cref="Null" />.</returns>
        public static TdDate operator +(TdDate date, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdDate date, TdIntervalYearToMonth interval)", 0, "date = {0}, interval = {1}", date, interval);
            // The result stays Null unless both operands are non-null; the month arithmetic and
            // its clamping come from AddMonths.
            TdDate result = TdDate.Null;

            // calling this method is required as the AddMonths method already handled the complex date math
            if (!date.IsNull && !interval.IsNull)
            {
                result = date.AddMonths(interval.TotalMonths);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdDate date, TdIntervalYearToMonth interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// +(TdIntervalYearToMonth interval, TdDate date) is the commutative version of the other +(TdDate date, TdIntervalYearToMonth interval).
        /// </summary>
        /// <param name="interval">YearMonth object.</param>
        /// <param name="date">TdDate</param>
        /// <returns>A new TdDate value.</returns>
        public static TdDate operator +(TdIntervalYearToMonth interval, TdDate date)
        {
            // Has the same body as the date-first overload, so interval + date and date + interval
            // give the same result, including Null for a null operand.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdIntervalYearToMonth interval, TdDate date)", 0, "interval = {0}, date = {1}", interval, date);
            TdDate result = TdDate.Null;

            // calling this method is required as the AddMonths method already handled the complex date math
            if (!date.IsNull && !interval.IsNull)
            {
                result = date.AddMonths(interval.TotalMonths);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdIntervalYearToMonth interval, TdDate date)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Intervals the given TDIntervalDayToSecond to a TdDate object.
        /// </summary>
        /// <param name="date">TdDate object</param>
        /// <param name="interval">TdIntervalDayToSecond interval</param>
        /// <returns>A new TdDate object or <see cref="Null" /> if either value is <see cref="Null" />.</returns>
        public static TdDate operator +(TdDate date, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdDate date, TdIntervalDayToSecond interval)", 0, "date = {0}, interval = {1}", date, interval);
            // A null date or interval yields Null; otherwise only whole days of InternalTimespan
            // are added through Add(TimeSpan).
            TdDate result = TdDate.Null;

            // delegate the date calculation to TdDate.Add since it's already handled complex cases.
            if (!date.IsNull && !interval.IsNull)
            {
                result = date.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdDate date, TdIntervalDayToSecond interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// +(TdIntervalDayToSecond interval, TdDate date) is the commutative version of the last method, 
        /// +(TdDate date, TdIntervalDayToSecond interval).
        /// </summary>
        /// <param name="interval">DayToSecond object.</param>
        /// <param name="date">TdDate</param>
        /// <returns>A new TdDate value.</returns>
        public static TdDate operator +(TdIntervalDayToSecond interval, TdDate date)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdIntervalDayToSecond interval, TdDate date)", 0, "interval = {0}, date = {1}", interval, date);
            // Has the same body as the date-first overload, so the operand order does not change
            // the result.
            TdDate result = TdDate.Null;

            // delegate the date calculation to TdDate.Add since it's already handled complex cases.
            if (!date.IsNull && !interval.IsNull)
            {
                result = date.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate operator +(TdIntervalDayToSecond interval, TdDate date)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Compare the value 
        /// </summary>
        /// <param name="left">TdDate</param>
        /// <param name="right">TdDate</param>
        /// <returns>0 = equal, </returns>
        public static int Compare(TdDate left, TdDate right)
        {
            // Returns exactly -1, 0 or +1 from CompareTo(TdDate), with Null ranked below every
            // non-null date and equal to another Null.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Int32 Compare(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            int result = left.CompareTo(right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Int32 Compare(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool Equals(TdDate left, TdDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean Equals(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            // Unlike the relational operators, two Null values count as equal here, and Null never
            // equals a non-null date.
            bool result = left.CompareTo(right) == 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean Equals(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool NotEquals(TdDate left, TdDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean NotEquals(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            // The exact negation of Equals, so Null and a non-null date are not equal, while two
            // Nulls are.
            bool result = left.CompareTo(right) != 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean NotEquals(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool GreaterThan(TdDate left, TdDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean GreaterThan(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            // Goes through operator >, so any null operand gives false, even though Compare would
            // order it. GreaterThanOrEqual, LessThan and LessThanOrEqual below follow the same
            // rule through their operators.
            bool result = left > right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean GreaterThan(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool GreaterThanOrEqual(TdDate left, TdDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean GreaterThanOrEqual(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            bool result = left >= right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean GreaterThanOrEqual(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool LessThan(TdDate left, TdDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean LessThan(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            bool result = left < right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean LessThan(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool LessThanOrEqual(TdDate left, TdDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean LessThanOrEqual(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            bool result = left <= right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean LessThanOrEqual(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool operator ==(TdDate left, TdDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator ==(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            // Null == Null is true, yet Null >= Null and Null <= Null are false, because the
            // relational operators test for null before comparing.
            bool result = left.CompareTo(right) == 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator ==(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool operator !=(TdDate left, TdDate right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator !=(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            bool result = left.CompareTo(right) != 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator !=(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// The relational operators do not use CompareTo's ordering of Null: any null operand gives
        /// false.
        /// </summary>
        public static bool operator >(TdDate left, TdDate right) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator >(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            bool result; 
            if (left.IsNull || right.IsNull) 
            { 
                result = false; 
            } 
            else 
            { 
                // Matching +1 exactly works because CompareTo(TdDate) returns only -1, 0 or +1.
                result = ((+1) == left.CompareTo(right));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator >(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool operator >=(TdDate left, TdDate right) 
        { 
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator >=(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            bool result; 
            if (left.IsNull || right.IsNull) 
            { 
                result = false; 
            } 
            else 
            { 
                // Written as "not earlier": with two non-null operands CompareTo returns -1 only
                // when left is the earlier date.
                result = ((-1) != left.CompareTo(right)); 
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator >=(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool operator <(TdDate left, TdDate right) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator <(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            bool result; 
            if (left.IsNull || right.IsNull) 
            { 
                result = false; 
            } 
            else 
            { 
                // True only when CompareTo returns -1, that is, when left is the earlier of two
                // non-null dates.
                result = ((-1) == left.CompareTo(right)); 
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator <(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;

            
        }

        public static bool operator <=(TdDate left, TdDate right) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator <=(TdDate left, TdDate right)", 0, "left={0} right={1}", left, right);
            bool result; 
            if (left.IsNull || right.IsNull) 
            { 
                result = false; 
            } 
            else 
            { 
                // Written as "not later": with two non-null operands CompareTo returns +1 only
                // when left is the later date.
                result = ((+1) != left.CompareTo(right)); 
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Static Boolean operator <=(TdDate left, TdDate right)", 0, "RETURN_VALUE={0}", result);
            return result;

        }

        /// <summary>
        /// Total order behind Compare, Equals, == and !=: Null equals Null and sorts before every
        /// date, so an ascending sort places nulls first, and non-null dates compare by their
        /// midnight DateTime.
        /// </summary>
        public int CompareTo(TdDate other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Int32 CompareTo(TdDate other)", ObjectId, "other={0}", other);
            int result = 0; 
            // The null cases are settled first because Null and MinValue hold the same date and
            // would otherwise compare equal.
            if (this.IsNull && other.IsNull)
            { 
                result = 0;
            } 
            else if (this.IsNull)
            { 
                result = -1;
            } 
            else if (other.IsNull) 
            { 
                result = +1;
            } 
            else if (this._internalDate == other._internalDate) 
            { 
                result = 0;
            } 
            else if (this._internalDate > other._internalDate) 
            { 
                result = +1;
            } 
            else 
            { 
                result = -1;
            } 
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Int32 CompareTo(TdDate other)", ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);
            int result;

            // A null reference returns 1 whatever this instance holds, a boxed TdDate goes to
            // CompareTo(TdDate), and any other type throws ArgumentException.
            if (obj == null)
            {
                result = 1;
            } 
            else if (obj is TdDate) 
            { 
                TdDate other = (TdDate)obj; 
                result = CompareTo(other); 
            } 
            else
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdInvalidType", "TdDate")));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Int32 CompareTo(Object obj)", ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Every Null hashes to 0, which agrees with Equals treating all Nulls as equal; a non-null
        /// date hashes as its DateTime, so equal dates hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (IsNull ? 0 : _internalDate.GetHashCode());
        }

        /// <summary>
        /// Explicit because the time of day is discarded: (TdDate)new DateTime(2003, 2, 22, 13, 45,
        /// 0) equals new TdDate(2003, 2, 22).
        /// </summary>
        public static explicit operator TdDate(DateTime value) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "explicit operator TdDate(DateTime value)", 0, "value = {0}", value);
            TdDate tdDateRetValue = new TdDate(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "explicit operator TdDate(DateTime value)", 0, "return value = {0}", tdDateRetValue);
            return tdDateRetValue;
        }

        /// <summary>
        /// Throws ArgumentNullException on Null, while Value and ToDateTime throw TdException. The
        /// result is at 00:00 with Kind Unspecified.
        /// </summary>
        public static explicit operator DateTime(TdDate value) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "explicit operator DateTime(TdDate value)", 0, "value = {0}", value);
            if (value.IsNull) 
            { 
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeNull", "TdDate")));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "explicit operator DateTime(TdDate value)", 0, "return value = {0}", value._internalDate);
            return value._internalDate; 
        }

        /// <summary>
        /// A null timestamp gives Null rather than throwing, the opposite of the DateTime
        /// conversion's null rule.
        /// </summary>
        public static explicit operator TdDate(TdTimestampWithTimeZone value) 
        {
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "explicit operator TdDate(TdTimestampWithTimeZone value)", 0, "value = {0}", value);

            if (value.IsNull) 
            { 
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "explicit operator TdDate(TdTimestampWithTimeZone value)", 0, "a null is returned");
                return TdDate.Null; 
            }
            
            // Only the Year, Month and Day the timestamp reports are used; its time of day and
            // zone are discarded.
            TdDate tdDate = new TdDate( value.Year, value.Month, value.Day );
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "explicit operator TdDate(TdTimestampWithTimeZone value)", 0, "return value = {0}", tdDate);
            return tdDate;
        }

        /// <summary>
        /// A null timestamp gives Null rather than throwing.
        /// </summary>
        public static explicit operator TdDate(TdTimestamp value) 
        {
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "explicit operator TdDate(TdTimestamp value)", 0, "value = {0}", value);

            if (value.IsNull) 
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "explicit operator TdDate(TdTimestamp value)", 0, "a null is returned");
                return TdDate.Null; 
            }
            
            // Only the Year, Month and Day the timestamp reports are used; its time of day is
            // discarded.
            TdDate tdDate = new TdDate( value.Year, value.Month, value.Day );
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "explicit operator TdDate(TdTimestamp value)", 0, "return value = {0}", tdDate);
            return tdDate;
        }

        /// <summary>
        /// Builds a one-day period from value to value + 1.
        /// </summary>
        public static explicit operator TdPeriodDate(TdDate value) 
        {
            try 
            {
                // For MaxValue the + 1 overflows, and that OverflowException is rethrown as
                // TdException below. A Null value makes value + 1 Null too, and both are passed to
                // the TdPeriodDate constructor as they are.
                return new TdPeriodDate(value, value+1);
            }
            catch (OverflowException exception)
            {
                throw UtlTrace.TraceException(new TdException(exception, "TdPeriodBadConversion", "TdDate", "TdPeriodDate"));
            }
        }

        #endregion

        #region Implicit Conversions

        /// <summary>
        /// Only DateTime, Int32, Int64 and String conversions succeed; the Boolean, Char, Byte,
        /// SByte, Int16, UInt16, UInt32, UInt64, Single, Double and Decimal members throw
        /// InvalidCastException.
        /// </summary>
        TypeCode IConvertible.GetTypeCode() 
        {
            return TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "Boolean")));
        }

        byte IConvertible.ToByte(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "Byte")));
        }

        char IConvertible.ToChar(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "Char")));
        }

        /// <summary>
        /// Shares the null check of the static ToDateTime, so a Null instance throws TdException
        /// rather than InvalidCastException.
        /// </summary>
        DateTime IConvertible.ToDateTime(IFormatProvider provider) 
        {
            return TdDate.ToDateTime(this);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "Decimal")));
        }

        double IConvertible.ToDouble(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "Double")));
        }

        short IConvertible.ToInt16(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "Int16")));
            
        }

        /// <summary>
        /// Returns the integer encoding that the int constructor decodes, for example 2003-02-22
        /// gives 1030222; Null throws TdException.
        /// </summary>
        int IConvertible.ToInt32(IFormatProvider provider) 
        {
            return TdDate.ToInt32(this);
        }

        /// <summary>
        /// The same integer encoding widened to long.
        /// </summary>
        long IConvertible.ToInt64(IFormatProvider provider) 
        {
            return TdDate.ToInt64(this);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "SByte")));
        }

        float IConvertible.ToSingle(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "Single")));
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", MessageId = "System.InvalidCastException.#ctor(System.String)")]
        object IConvertible.ToType(Type conversionType, IFormatProvider provider) 
        {
            // The checks run in order: a null type throws, then TdDate itself, then DateTime,
            // Int32, Int64 and String, and anything else throws InvalidCastException.
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
            }

            // Returning this boxes a copy of the struct, so later changes to the caller's variable
            // do not show in the returned object.
            if (conversionType == typeof(TdDate)) 
            {
                return this;
            }

            // Explicit interface members are reachable only through an interface reference, hence
            // the cast, which boxes a copy of this instance.
            IConvertible obj = (IConvertible)this;

            if (conversionType == typeof(DateTime)) 
            {
                return obj.ToDateTime(provider);
            }
            
            if (conversionType == typeof(int)) 
            {
                return obj.ToInt32(provider);
            }

            if (conversionType == typeof(long)) 
            {
                return obj.ToInt64(provider);
            }

            // String goes through ToString(IFormatProvider), which takes the default yyyy-MM-dd
            // path and ignores the provider; Null gives the StringTable null text.
            if (conversionType == typeof(string))
            {
                return this.ToString(provider);
            }

            // The message names the requested type by its full name.
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", conversionType.FullName)));
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "UInt16")));
        }

        uint IConvertible.ToUInt32(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "UInt32")));
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider) 
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdDate", "UInt64")));
        }

        #endregion
        #region Object Overrides

        public override bool Equals(object obj) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Boolean Equals(Object obj)", ObjectId, "obj={0}", obj);
            bool result;

            // A boxed TdDate compares through CompareTo, so two Nulls are equal; any other object,
            // including a null reference, gives false.
            if (obj is TdDate)
            { 
                TdDate tmp = (TdDate)obj; 
                result = (this.CompareTo(tmp) == 0); 
            } 
            else 
            { 
                result = false; 
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Boolean Equals(Object obj)", ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// The typed overload used by IEquatable, with the same rule as Equals(object) and operator
        /// ==.
        /// </summary>
        public bool Equals(TdDate other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "Boolean Equals(TdDate other)", ObjectId, "other={0}", other);
            bool result = (this.CompareTo(other) == 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "Boolean Equals(TdDate other)", ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

       
        /// <summary>
        /// Equivalent to format "G": yyyy-MM-dd in the invariant culture, such as 2003-02-22, or
        /// the StringTable null text.
        /// </summary>
        public override string ToString()  
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public override string ToString()", this.ObjectId);
            string result = ToString( null, null );
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public override string ToString()", ObjectId, "return value= {0}", result);
            return result;
        }

        public string ToString(string format)  
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), " public String ToString(String format)", ObjectId, "format = {0}", format);
            string result = ToString( format, null );
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), " public String ToString(String format)", ObjectId, "return value= {0}", result);
            return result;
        }

        /// <summary>
        /// This public overload also serves as IConvertible.ToString. With no format string the "G"
        /// path is taken, which does not use the provider.
        /// </summary>
        public string ToString(IFormatProvider provider) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "String IConvertible.ToString(IFormatProvider provider)", ObjectId);
            string result = ToString(null, provider);
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "String IConvertible.ToString(IFormatProvider provider)", ObjectId, "return value = {0}", result);
            return result;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public string ToString(string format, IFormatProvider formatProvider) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public String ToString(String format, IFormatProvider formatProvider)", ObjectId, "format = {0}", format);
            // Only the first character selects the branch: a null or empty format means 'G', and
            // "Gxyz" is treated as "G".
            char formatChar = string.IsNullOrEmpty(format) ? 'G' : format[0];
            // The format is validated before the null check, so an unsupported format throws
            // FormatException even on Null.
            if (!Array.Exists(new char[] { 'G', 'L', 'l', 'd', 'D', 'M', 'm', 'Y', 'y' }, (char x) => formatChar == x) )
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
            }
            string toStringRetValue;
            // Null gives the same StringTable text for every accepted format.
            if (this._isNull)
            {
                toStringRetValue = StringTable.Instance.GetString("TdNumerics_NULL_String"); 
            } 
            else 
            {
                switch (formatChar) 
                {
                    case 'G': 
                    {
                        toStringRetValue = this.InternalToString();
                        break;
                    }
                        
                    case 'L':
                    case 'l': 
                    {
                        // 'L' wraps the default text as a Teradata DATE literal, for example
                        // DATE'2003-02-22', the form Parse can also read back.
                        toStringRetValue = string.Format(CultureInfo.InvariantCulture, "DATE'{0}'", this.InternalToString());
                        break;
                    }
                        
                    case 'D': 
                    case 'M': 
                    case 'Y': 
                    case 'd': 
                    case 'm': 
                    case 'y':
                    { 
                        // The whole format string, not just its first character, goes to
                        // DateTime.ToString with the caller's provider: "d" gives the culture's
                        // short date, while "dd.MM.yyyy" passes the first-character check and is
                        // used as a custom pattern. Time specifiers in such a pattern always print
                        // midnight.
                        toStringRetValue = this._internalDate.ToString( format, formatProvider ); 
                        break;
                    }

                    default:
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
                    }
                        
                } 
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public String ToString(String format, IFormatProvider formatProvider)", ObjectId, "return value = {0}", toStringRetValue);
            return toStringRetValue;
        }

        /// <summary>
        /// String representation of the TdDate.  The format of the output is YYYY-MM-DD.  
        /// Call ToString("d") for a localized output.
        /// </summary>
        private string InternalToString()  
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(TdDate), "InternalToString()", this.ObjectId);
            // The invariant culture keeps the text free of the thread's culture and calendar, so
            // 2003-02-22 is always written the same way; WriteXml writes the same pattern.
            string value = this._internalDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(TdDate), "InternalToString()", ObjectId, "return value= {0}", value);
            
            return value;
        }

        #endregion

        #region Statics

        /// <summary>
        /// Parses a string of YYYY-MM-DD format to create a TdDate object
        /// </summary>
        /// <param name="value">TdDate's literal string format</param>
        /// <returns>TdDate</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static TdDate Parse(string value) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate Parse(String value)", 0, "value = {0}", value);
            // A null provider makes DateTime.Parse use the current culture.
            TdDate result = Parse(value, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate Parse(String value)", 0, "return value= {0}", result);
            return result;
        }

        /// <summary>
        /// Parses a string of YYYY-MM-DD format to create a TdDate object
        /// </summary>
        /// <param name="value">TdDate's literal string format</param>
        /// <param name="provider">the format provider passed to <see cref="DateTime.Parse(string, IFormatProvider)" />.</param>
        /// <returns>TdDate</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static TdDate Parse(string value, IFormatProvider provider) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static TdDate Parse(String value, IFormatProvider provider)", 0, "value = {0}", value);
            // Checks run in order: a null reference throws ArgumentNullException, the empty-string
            // check follows, then the NULL keyword, then literal handling and DateTime.Parse.
            if (value == null) 
            { 
                throw UtlTrace.TraceException(new ArgumentNullException("value"));
            }

            // Receives the type name TdDate, which goes into any message it produces.
            TdDateAndTimeUtil.AssertEmptyString(value, "TdDate");

            // The comparison ignores case, so "null" and "Null" also return Null.
            if (value.ToUpperInvariant() == "NULL") 
            { 
                return Null;
            }

            // The text returned for the keyword DATE replaces value and is what DateTime.Parse
            // reads next.
            value = TdDateAndTimeUtil.GetDateAndTimeFromLiteral(value, "DATE");

            try 
            { 
                // DateTime.Parse accepts a time part, which the constructor then drops:
                // "2003-02-22 13:45" gives 2003-02-22.
                TdDate tdDateRetValue = new TdDate(DateTime.Parse(value, provider));
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static TdDate Parse(String value, IFormatProvider provider)", 0, "return value = {0}", tdDateRetValue);
                return tdDateRetValue;
            } 
            catch (System.FormatException exception) 
            { 
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdDate"), exception));
            } 
            catch (ArgumentOutOfRangeException exception) 
            { 
                // An out-of-range parse is reported as FormatException as well, so bad text
                // reaches callers as one exception type with the original kept as the inner
                // exception.
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimestamp"), exception));
            }
        }

        /// <summary>
        /// Tries to parse the input string into TdDate. If the conversion succeeds, the parsed TdDate is returned in the TdDate output parameter, and the method returns true. 
        /// If the parse fails, no exception will be thrown.  <see cref="MinValue" /> is returned in result, and the method will return false.
        /// </summary>
        /// <param name="value">time in a String representation.</param>
        /// <param name="result">the result of the conversion.</param>
        /// <returns>Boolean true if the parsing succeeds.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static bool TryParse(string value, out TdDate result) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static Boolean TryParse(String value, out TdDate result)", 0, "value = {0}", value);
            // Passes a null provider, so the current culture drives DateTime.Parse.
            bool resultRetValue = TryParse(value, null, out result);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static Boolean TryParse(String value, out TdDate result)", 0, "return value = {0}, result = {1}", resultRetValue, result);
            return resultRetValue;
        }

        /// <summary>
        /// Tries to parse the input string into TdDate. If the conversion succeeds, the parsed TdDate is returned in the TdDate output parameter, and the method returns true. 
        /// If the parse fails, no exception will be thrown.  <see cref="MinValue" /> is returned in result, and the method will return false.
        /// </summary>
        /// <param name="value">TdDate in a String representation.</param>
        /// <param name="provider">the format provider passed to <see cref="DateTime.Parse(string, IFormatProvider)" />.</param>
        /// <param name="result">the result of the conversion.</param>
        /// <returns>Boolean true if the parsing succeeds.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static bool TryParse(string value, IFormatProvider provider, out TdDate result) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static Boolean TryParse(String value, out TdDate result)", 0, "value = {0}", value);
            // Null or empty text returns false with result set to Null, not MinValue.
            if (string.IsNullOrEmpty(value)) 
            { 
                result = Null; 
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static Boolean TryParse(String value, out TdDate result)", 0, "return value = false, result is null");
                return false; 
            }

            // Parse is used, so the word NULL and a DATE'...' literal are read as Parse reads them.
            bool success = false;
            try
            {
                result = Parse(value, provider);
                success = true;
            }
            catch (ArgumentException)
            {
                // ArgumentException also covers ArgumentNullException and
                // ArgumentOutOfRangeException; after one of these or a FormatException, result is
                // MinValue and false is returned. Exceptions of any other type thrown while
                // parsing are not caught here.
                result = MinValue;
            }
            catch (FormatException)
            {
                result = MinValue;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static Boolean TryParse(String value, out TdDate result)", 0, "return value = {0}, result = {1}", success, result);
            return success;
        }

        /// <summary>
        /// Converts a <see cref="TdDate">TdDate</see> object into a .Net framework <see cref="DateTime">DateTime</see> object.
        /// </summary>
        /// <param name="value">The TDDate object to convert</param>
        public static DateTime ToDateTime(TdDate value) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "public static DateTime ToDateTime(TdDate value)", 0, "value= {0}", value);
            // Throws TdException for Null; otherwise returns the stored date at midnight with Kind
            // Unspecified.
            TdDate.AssertIsNotNull(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "public static DateTime ToDateTime(TdDate value)", 0, "return value = {0}", value._internalDate);
            return value._internalDate; 
        }

        internal static int ToInt32(TdDate value) 
        {
            AssertIsNotNull(value);
            // Computes (year - 1900) * 10000 + month * 100 + day: 2003-02-22 gives 1030000 + 200 +
            // 22 = 1030222, and 1896-02-22 gives -40000 + 222 = -39778. Every year from 1 to 9999
            // fits in an int, from -18989899 up to 80991231.
            return (((value._internalDate.Year - 1900) * 10000) + (value._internalDate.Month * 100) + value._internalDate.Day);
        }

        internal static long ToInt64(TdDate value) 
        {
            AssertIsNotNull(value);
            // The value is the Int32 encoding widened to long, so it never exceeds the int range.
            return ToInt32(value);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Throws TdException with the key TdDateAndTimeNull; the date-reading members call this
        /// before touching _internalDate.
        /// </summary>
        private static void AssertIsNotNull(TdDate value) 
        {
            if (value._isNull) 
            { 
                throw UtlTrace.TraceException(new TdException("TdDateAndTimeNull", "TdDate"));
            }
        }

        /// <summary>
        /// Inverse of ToInt32. The two positive branches both come to year = value / 10000 + 1900
        /// and remainder = value % 10000. Non-positive values use 19000000 - |value|, which equals
        /// 19000000 + value, so the same layout covers years before 1900. Components are not
        /// validated: 0 gives 1900-00-00, and int.MinValue makes Math.Abs throw OverflowException.
        /// </summary>
        internal static void ExtractDateComponent(int value, out int year, out int month, out int day) 
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(TdDate), "private static void ExtractDateComponent(Int32 value, out Int32 year, out Int32 month, out Int32 day)", 0, "value = {0}", value);
            int remainder;
            // Zero takes the non-positive branch and, like any value from 1 to 99, decodes to
            // month 0, which the DateTime constructor later rejects.
            if (value > 0) 
            {
                if (value < 1000000) 
                { 
                    // 6 digits: 301219 ==> yyMMdd
                    year = value / 10000;              // 30
                    remainder = value - (year * 10000);  // 1219
                    year = year + 1900;                  // 1930
                } 
                else 
                {
                    // 7 digits: 1030222 ==> (yyyy - 1900)MMdd
                    year = value / 10000 + 1900;      // 2003
                    // Adding back 19000000 cancels the 1900 folded into year: 1030222 - 20030000 +
                    // 19000000 = 222.
                    remainder = value - (year * 10000) + 19000000;   // 222
                }
                month = (remainder / 100);    // 02
                day = remainder - (month * 100); // 22
            } 
            else 
            { 
                // Check of the negative case: (1896 - 1900) * 10000 + 222 = -39778, and 19000000 -
                // 39778 = 18960222.
                int positiveValue = 19000000 - Math.Abs(value);    // -39778 ==> 18960222

                year = (positiveValue / 10000);   // 1896
                remainder = positiveValue - (year * 10000);   // 222
                month = (remainder / 100);    // 02
                day = remainder - (month * 100); // 22
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(TdDate), "private static void ExtractDateComponent(Int32 value, out Int32 year, out Int32 month, out Int32 day)", 0, "year = {0}, month = {1}, day = {2}", year, month, day);
        }

        #endregion
        
        #region IXmlSerializable Members

        /// <summary>
        /// XmlSerializer takes the schema from GetXmlSchema through the XmlSchemaProvider
        /// attribute; this member throws NotImplementedException.
        /// </summary>
        XmlSchema IXmlSerializable.GetSchema() 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "XmlSchema IXmlSerializable.GetSchema()", 0);
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "xmlSchemaSet={0}", xmlSchemaSet != null ? xmlSchemaSet.ToString() : "null");
            // Maps the type to the built-in xs:date, so no schema is added and xmlSchemaSet is
            // only read for the trace, where null is allowed.
            XmlQualifiedName result = new XmlQualifiedName("date", "http://www.w3.org/2001/XMLSchema");
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "RETURN_VALUE={0}", result.ToString());
            return result;
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Xml.XmlConvert.ToBoolean(System.String)")]
        void IXmlSerializable.ReadXml(XmlReader reader) 
        {
            // A null reader returns without consuming anything and leaves this instance unchanged.
            if (reader == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader={0}", reader.ToString());
            // The xsi:nil attribute must be read first, because ReadElementString moves the reader
            // past the element and its attributes.
            string isNull = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
            string date = reader.ReadElementString();

            // XmlConvert.ToBoolean accepts "true" or "1" and "false" or "0", allowing surrounding
            // whitespace; any other nil text throws FormatException.
            if (!string.IsNullOrEmpty(isNull) && XmlConvert.ToBoolean(isNull)) 
            { 
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, nameof(TdDate), ObjectId, string.Format(CultureInfo.InvariantCulture, "isNull = {0}", isNull));
                // Only the flag changes here; _internalDate keeps whatever it held before.
                this._isNull = true;
            } 
            else 
            { 
                // Fixed offsets expect exactly the yyyy-MM-dd text WriteXml emits: "2014-11-07"
                // gives year from 0 to 4, month from 5 to 7 and day from 8 to 10. Shorter text
                // throws ArgumentOutOfRangeException from Substring, non-digits throw
                // FormatException, and an impossible date throws from the DateTime constructor. An
                // empty element leaves the fields unchanged.
                if (!string.IsNullOrEmpty(date)) 
                { 
                    // Use the underlying (possibly exception throwing) .Net DateTime parsing since this value is already in the desired format
                                                            //2014 - 11 - 07
                    this._internalDate = new DateTime(Convert.ToInt32(date.Substring(0,4), CultureInfo.InvariantCulture), Convert.ToInt32(date.Substring(5,2), CultureInfo.InvariantCulture), Convert.ToInt32(date.Substring(8,2), CultureInfo.InvariantCulture ), 0, 0, 0, TdDate.InternalCalendar); 
                }
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, nameof(TdDate), ObjectId, string.Format(CultureInfo.InvariantCulture, "Read {0} from XmlReader and TdDate parsed to {1}.", date, this._internalDate));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        void IXmlSerializable.WriteXml(XmlWriter writer) 
        {
            // A null writer returns without writing anything.
            if (writer == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDate), "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer={0}", writer.ToString());
            // Null is written as xsi:nil="true" with no text, which ReadXml reads back as Null.
            if (this._isNull) 
            { 
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, nameof(TdDate), ObjectId, "Set nillable=\"true\"");
                writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true"); 
            } 
            else 
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, nameof(DateTime), ObjectId, string.Format(CultureInfo.InvariantCulture, "value is {0}", ToString()));
                // The invariant yyyy-MM-dd text matches the fixed offsets ReadXml slices, so a
                // written value reads back as the same date.
                writer.WriteString(this._internalDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDate), "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);
        }

        #endregion
    }
}
