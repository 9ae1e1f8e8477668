using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The type maps to xs:dateTime through GetXmlSchema. It holds a wall-clock date, a UTC offset,
    /// a null flag and a fractional-second scale from 0 through 6.
    /// </summary>
    [XmlSchemaProvider("GetXmlSchema")]
    [Serializable]
    public struct TdTimestampWithTimeZone : IComparable, INullable, IXmlSerializable,
                                                    IFormattable, IConvertible, IComparable<TdTimestampWithTimeZone>,
                                                    IEquatable<TdTimestampWithTimeZone>
    {
        /// <summary>
        /// Shared counter that hands out trace ids. It only ever increases.
        /// </summary>
        private static int s_objectId;

        private int _objectId;

        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    // The id is assigned on first read, and zero means none has been assigned yet.
                    // Interlocked keeps ids distinct across threads. Because this is a struct, a
                    // copy taken before the first read gets its own id.
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }

                return _objectId;
            }
        }

        public static readonly TdTimestampWithTimeZone MaxValue;
        public static readonly TdTimestampWithTimeZone MinValue;
        public static readonly TdTimestampWithTimeZone Null;
        private static readonly Calendar InternalCalendar = new GregorianCalendar();

        /// <summary>
        /// The table is indexed by scale, so index 0 has no fraction and index 6 has six digits. A
        /// scale outside 0 through 6 would index past the table.
        /// </summary>
        private static readonly string[] DEFAULT_FORMAT = new string[]
                                                          { "{0:yyyy-MM-dd HH:mm:ss}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-dd HH:mm:ss.f}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-dd HH:mm:ss.ff}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-dd HH:mm:ss.fff}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-dd HH:mm:ss.ffff}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-dd HH:mm:ss.fffff}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-dd HH:mm:ss.ffffff}{1}{2:00}:{3:00}"};

        /// <summary>
        /// Same as DEFAULT_FORMAT, but with 'T' between date and time as XML expects.
        /// </summary>
        private static readonly string[] XML_DEFAULT_FORMAT = new string[]
                                                          { "{0:yyyy-MM-ddTHH:mm:ss}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-ddTHH:mm:ss.f}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-ddTHH:mm:ss.ff}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-ddTHH:mm:ss.fff}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-ddTHH:mm:ss.ffff}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-ddTHH:mm:ss.fffff}{1}{2:00}:{3:00}",
                                                          "{0:yyyy-MM-ddTHH:mm:ss.ffffff}{1}{2:00}:{3:00}"};

        /// <summary>
        /// The local wall-clock date and time, kept with Unspecified kind. The instant in UTC is
        /// this value minus _internalUtcOffset.
        /// </summary>
        private DateTime _internalDate;
        private TimeSpan _internalUtcOffset;
        private bool _isNull;
        private int _scale;

        static TdTimestampWithTimeZone()
        {
            // The bounds use offset zero, so the stored date and the UTC instant are the same.
            // MaxValue carries 999999 microseconds at scale 6.
            MaxValue = new TdTimestampWithTimeZone(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, DateTime.MaxValue.Hour, DateTime.MaxValue.Minute, DateTime.MaxValue.Second, 999999, 6, TdDateAndTimeUtil.ZERO_UTC_OFFSET);
            MinValue = new TdTimestampWithTimeZone(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, DateTime.MinValue.Hour, DateTime.MinValue.Minute, DateTime.MinValue.Second, 0, 6, TdDateAndTimeUtil.ZERO_UTC_OFFSET);
            // Null holds DateTime.MinValue with a zero offset and scale 0. Only _isNull tells it
            // apart from a real value.
            Null = new TdTimestampWithTimeZone(true);
        }

        /// <summary>
        /// Builds a null or empty instance. Every other field is reset so the struct is fully
        /// assigned.
        /// </summary>
        internal TdTimestampWithTimeZone(bool isNull)
        {
            _isNull = isNull;
            _internalDate = DateTime.MinValue;
            _internalUtcOffset = new TimeSpan(0, 0, 0);
            _objectId = 0;
            _scale = 0;
        }

        internal TdTimestampWithTimeZone(bool isNull, int scale) : this(isNull)
        {
            _scale = scale;
        }

        /// <summary>
        /// This internal path skips the scale, microsecond, offset and UTC-range checks that the
        /// public constructor makes. Callers must pass values already known to be valid.
        /// </summary>
        internal TdTimestampWithTimeZone(int year, int month, int day, int hour, int minute, int scaledSeconds, byte scale, TimeSpan utcOffset)
        {
            _isNull = false;

            // One microsecond is 10 ticks. For example, 1,500,000 microseconds becomes 15,000,000
            // ticks, which is 1.5 s. The seconds arrive inside this value, because the DateTime
            // below is built with second 0.
            scaledSeconds = scaledSeconds * 10; // convert microsecond to tick

            DateTime zeroHourDate = new DateTime(year, month, day, hour, minute, 0, 0, InternalCalendar, DateTimeKind.Unspecified);

            _internalDate = new DateTime(zeroHourDate.Ticks + scaledSeconds, DateTimeKind.Unspecified);

            _internalUtcOffset = utcOffset;
            _scale = scale;
            _objectId = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <b>TdTimestampWithTimeZone</b> structure to the specified year, month and day.
        /// </summary>
        /// <param name="year">The year.</param>
        /// <param name="month">The month.</param>
        /// <param name="day">The day.</param>
        public TdTimestampWithTimeZone(int year, int month, int day) : this(year, month, day, 0, 0, 0, 0, 0, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>TdTimestampWithTimeZone</b> structure to the specified year, month, day, hour, minute, and second.
        /// </summary>
        /// <param name="year">The year .</param>
        /// <param name="month">The month .</param>
        /// <param name="day">The day .</param>
        /// <param name="hour">The hours.</param>
        /// <param name="minute">The minutes.</param>
        /// <param name="second">The seconds.</param>
        public TdTimestampWithTimeZone(int year, int month, int day, int hour, int minute, int second) : this(year, month, day, hour, minute, second, 0, 0, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>TdTimestampWithTimeZone</b> structure to the specified year, month, day, hour, minute, second, and microsecond.
        /// </summary>
        /// <param name="year">The year .</param>
        /// <param name="month">The month .</param>
        /// <param name="day">The day .</param>
        /// <param name="hour">The hours.</param>
        /// <param name="minute">The minutes.</param>
        /// <param name="second">The seconds.</param>
        /// <param name="microsecond">The micoseconds.</param>
        public TdTimestampWithTimeZone(int year, int month, int day, int hour, int minute, int second, int microsecond) : this(year, month, day, hour, minute, second, microsecond, 6, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now))
        {
            // The scale is recomputed from the fraction actually stored, not kept at 6. With no
            // microseconds it is 0.
            if (microsecond > 0)
            {
                _scale = TdDateAndTimeUtil.CalculateScaleOfTimestamp(TdDateAndTimeUtil.CalculateFractionOfSecond(_internalDate.Ticks));
            }
            else
            {
                _scale = 0;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <b>TdTimestampWithTimeZone</b> structure to the specified year, month, day, hour, minute, second, microsecond and utcOffset.
        /// </summary>
        /// <param name="year">The year .</param>
        /// <param name="month">The month .</param>
        /// <param name="day">The day .</param>
        /// <param name="hour">The hours.</param>
        /// <param name="minute">The minutes.</param>
        /// <param name="second">The seconds.</param>
        /// <param name="microsecond">The micoseconds.</param>
        /// <param name="utcOffset">The UTC offset</param>
        public TdTimestampWithTimeZone(int year, int month, int day, int hour, int minute, int second, int microsecond,
            TimeSpan utcOffset) :
                this(year, month, day, hour, minute, second, microsecond, 6, utcOffset)
        {
            // The scale is derived the same way as in the overload without an offset.
            if (microsecond > 0)
            {
                _scale = TdDateAndTimeUtil.CalculateScaleOfTimestamp(TdDateAndTimeUtil.CalculateFractionOfSecond(_internalDate.Ticks));
            }
            else
            {
                _scale = 0;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <b>TdTimestampWithTimeZone</b> structure to the specified year, month, day, hour, minute, second, microsecond and scale.
        /// </summary>
        /// <param name="year">The year .</param>
        /// <param name="month">The month .</param>
        /// <param name="day">The day .</param>
        /// <param name="hour">The hours.</param>
        /// <param name="minute">The minutes.</param>
        /// <param name="second">The seconds.</param>
        /// <param name="microsecond">The micoseconds.</param>
        /// <param name="scale">The precision of fractional seconds: decimal places from 0 through 6.</param>
        public TdTimestampWithTimeZone(int year, int month, int day, int hour, int minute, int second, int microsecond, int scale)
            : this(year, month, day, hour, minute, second, microsecond, scale, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>TdTimestampWithTimeZone</b> structure to the specified year, month, day, hour, minute, second, microsecond, scale and utcOffset.
        /// </summary>
        /// <param name="year">The year .</param>
        /// <param name="month">The month .</param>
        /// <param name="day">The day .</param>
        /// <param name="hour">The hours.</param>
        /// <param name="minute">The minutes.</param>
        /// <param name="second">The seconds.</param>
        /// <param name="microsecond">The micoseconds.</param>
        /// <param name="scale">The precision of fractional seconds: decimal places from 0 through 6.</param>
        /// <param name="utcOffset">The UTC offset</param>
        public TdTimestampWithTimeZone(int year, int month, int day, int hour, int minute, int second, int microsecond, int scale, TimeSpan utcOffset)
        {
            // All three asserts run before any DateTime is built, so bad input fails with the
            // driver's own exceptions.
            TdDateAndTimeUtil.AssertScale(scale, "TdTimestampWithTimeZone");
            TdDateAndTimeUtil.AssertMicrosecond(microsecond, "TdTimestampWithTimeZone");
            TdDateAndTimeUtil.AssertUtcOffset(utcOffset);

            // The whole seconds are built first, then the fraction is added as ticks according to
            // scale.
            DateTime zeroMillisecondDateTime = new DateTime(year, month, day, hour, minute, second, 0, InternalCalendar, DateTimeKind.Unspecified);

            long ticks = TdDateAndTimeUtil.AddFractionToTime(zeroMillisecondDateTime.Ticks, microsecond, scale, "TdTimestampWithTimeZone");

            zeroMillisecondDateTime = new DateTime(ticks, DateTimeKind.Unspecified);

            // Rejects a wall time whose UTC equivalent, wall time minus offset, falls outside the
            // DateTime range.
            TdDateAndTimeUtil.AssertUtcTime(zeroMillisecondDateTime, utcOffset, "TdTimestampWithTimeZone");

            _internalDate = zeroMillisecondDateTime;
            _internalUtcOffset = utcOffset;
            _scale = scale;

            _isNull = false;
            _objectId = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdTimestampWithTimeZone"/> structure to the specified System.DateTime instance and time offset
        /// The fractional-second component determines the scale. 
        /// </summary>
        /// <param name="dateTime">The UTC date and time instance with maximum precison of a scale of 6.</param>
        /// <param name="utcOffset">The UTC offset.</param>
        public TdTimestampWithTimeZone(DateTime dateTime, TimeSpan utcOffset)
        {
            // The kind of dateTime is ignored. Its ticks are taken as wall time in the given
            // offset.
            TdDateAndTimeUtil.AssertUtcOffset(utcOffset);

            TdDateAndTimeUtil.AssertUtcTime(dateTime, utcOffset, "TdTimestampWithTimeZone");

            // A DateTime has seven fractional digits, but this type holds at most six. A value
            // that needs seven is cut down to scale 6.
            int scale = TdDateAndTimeUtil.CalculateScaleOfTimestamp(TdDateAndTimeUtil.CalculateFractionOfSecond(dateTime.Ticks));

            if(scale > 6)
            {
                long ticks = TdDateAndTimeUtil.AdjustForScale(dateTime.Ticks, 6);
                _internalDate = new DateTime(ticks, DateTimeKind.Unspecified);
                _scale = 6;
            }
            else
            {
                _scale = scale;
                _internalDate = new DateTime(dateTime.Ticks, DateTimeKind.Unspecified);                
            }   

            _internalUtcOffset = utcOffset;
            _isNull = false;
            _objectId = 0;
        }        

        /// <summary>
        /// Initializes a new instance of the <see cref="TdTimestampWithTimeZone"/> structure to the specified System.DateTime instance, 
        /// scale of the fractional second and the utc offset. 
        /// </summary>
        /// <param name="dateTime">The UTC date and time instance with maximum precison of a scale of 6.</param>
        /// <param name="scale">The scale (valid from 0-6) of the fractional second of the timestamp.</param>
        /// <param name="utcOffset">The UTC offset.</param>
        public TdTimestampWithTimeZone(DateTime dateTime, int scale, TimeSpan utcOffset)
        {
            TdDateAndTimeUtil.AssertScale(scale, "TdTimestampWithTimeZone");
            TdDateAndTimeUtil.AssertUtcOffset(utcOffset);
            TdDateAndTimeUtil.AssertUtcTime(dateTime, utcOffset, "TdTimestampWithTimeZone");

            // The ticks are brought to the requested scale, so digits beyond it are not kept.
            long ticks = TdDateAndTimeUtil.AdjustForScale(dateTime.Ticks, scale);
            _internalDate = new DateTime(ticks, DateTimeKind.Unspecified);
            _internalUtcOffset = utcOffset;
            _scale = scale;

            _isNull = false;
            _objectId = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdTimestampWithTimeZone"/> structure to the specified System.DateTimeOffset instance. 
        /// The fractional-second component determines the scale. 
        /// </summary>
        /// <param name="dateTimeOffset">The date and time and offset instance with maximum precison of a scale of 6.</param>
        public TdTimestampWithTimeZone(DateTimeOffset dateTimeOffset) 
            : this(dateTimeOffset.DateTime, dateTimeOffset.Offset)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdTimestampWithTimeZone"/> structure to the specified System.DateTimeOffset instance
        /// and scale of the fractional second. 
        /// </summary>
        /// <param name="dateTimeOffset">The date and time offset instance with maximum precison of a scale of 6.</param>
        /// <param name="scale">The scale (valid from 0-6) of the fractional second of the timestamp.</param>
        public TdTimestampWithTimeZone(DateTimeOffset dateTimeOffset, int scale) :
            this(dateTimeOffset.DateTime, scale, dateTimeOffset.Offset)
        {
        }

        /// <summary>
        /// Shared guard for members that have no meaning on a null value. It throws a TdException.
        /// </summary>
        private static void AssertIsNotNull(TdTimestampWithTimeZone value)
        {
            if (value._isNull)
            {
                throw UtlTrace.TraceException(new TdException("TdDateAndTimeNull", "TdTimestampWithTimeZone"));
            }
        }

        private string ToStringInternal()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), "private String InternalToString()", ObjectId);

            // The sign is taken from Ticks because an offset of -00:30 has Hours equal to 0. Hours
            // and minutes are printed as absolute values: -05:30 gives "-", 05 and 30, which
            // formats as "-05:30".
            string returnString = string.Format(
                CultureInfo.InvariantCulture,
                DEFAULT_FORMAT[_scale], _internalDate, (_internalUtcOffset.Ticks < 0 ? "-" : "+"),
                Math.Abs(_internalUtcOffset.Hours), Math.Abs(_internalUtcOffset.Minutes));

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), "private String InternalToString()", ObjectId, $"return value= {returnString}");

            return returnString;
        }

        /// <summary>
        /// Formats at a caller-chosen scale instead of the stored one. The scale is asserted first
        /// because it indexes DEFAULT_FORMAT.
        /// </summary>
        internal string ToStringInternal(int scale)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), "internal String InternalToString(Int32 scale)", ObjectId);

            TdDateAndTimeUtil.AssertScale(scale, "TdTimestampWithTimeZone");

            string returnString = string.Format(
                CultureInfo.InvariantCulture,
                DEFAULT_FORMAT[scale], _internalDate, (_internalUtcOffset.Ticks < 0 ? "-" : "+"),
                Math.Abs(_internalUtcOffset.Hours), Math.Abs(_internalUtcOffset.Minutes));

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), "internal String InternalToString(Int32 scale)", ObjectId, $"return value = {returnString}");

            return returnString;
        }

        /// <summary>
        /// Used by WriteXml, and needs the 'T' separator that the xs:dateTime form requires.
        /// </summary>
        internal string ToStringXml()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), "private String XmlToString()", ObjectId);

            string returnString = string.Format(
                CultureInfo.InvariantCulture,
                XML_DEFAULT_FORMAT[_scale], _internalDate, (_internalUtcOffset.Ticks < 0 ? "-" : "+"),
                Math.Abs(_internalUtcOffset.Hours), Math.Abs(_internalUtcOffset.Minutes));

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), "private String XmlToString()", ObjectId, $"return value = {returnString}");

            return returnString;
        }

        /// <summary>
        /// Gets a value indicating whether this TdTimestampWithTimeZone instance is null.
        /// </summary>
        public bool IsNull
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Boolean get_{nameof(IsNull)}", ObjectId);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Boolean get_{nameof(IsNull)}", 0, $"RETURN_VALUE = {_isNull}");

                return _isNull;
            }
        }

        /// <summary>
        /// Returns the year of the <b>TdTimestampWithTimeZone</b>.
        /// </summary>
        public int Year
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Year)}", ObjectId);

                AssertIsNotNull(this);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Year)}", ObjectId, $"RETURN_VALUE = {_internalDate.Year}");

                return _internalDate.Year;
            }
        }

        /// <summary>
        /// Returns the month of the <b>TdTimestampWithTimeZone</b>.
        /// </summary>
        public int Month
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Month)}", ObjectId);

                AssertIsNotNull(this);
                
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Month)}", ObjectId, $"RETURN_VALUE = {_internalDate.Month}");

                return _internalDate.Month;
            }
        }

        /// <summary>
        /// Returns the day of the <b>TdTimestampWithTimeZone</b>.
        /// </summary>
        public int Day
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Day)}", ObjectId);

                AssertIsNotNull(this);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Day)}", ObjectId, $"RETURN_VALUE = {_internalDate.Day}");

                return _internalDate.Day;
            }
        }

        /// <summary>
        /// Gets the hour component of this TdTimestampWithTimeZone instance.
        /// </summary>
        public int Hour
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Hour)}", ObjectId);

                AssertIsNotNull(this);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Hour)}", ObjectId, $"RETURN_VALUE = {_internalDate.Hour}");

                return _internalDate.Hour;
            }
        }


        /// <summary>
        /// Gets the second component of this TdTimestampWithTimeZone instance.
        /// </summary>
        public int Second
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Second)}", ObjectId);

                AssertIsNotNull(this);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Second)}", ObjectId, $"RETURN_VALUE = {_internalDate.Second}");
                return _internalDate.Second;
            }
        }


        /// <summary>
        /// Gets the microsecond component of this TdTimestampWithTimeZone instance.
        /// </summary>
        public int Microsecond
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Microsecond)}", ObjectId);

                AssertIsNotNull(this);

                // The fraction comes back in ticks, so dividing by 10 gives whole microseconds.
                long microsecond = TdDateAndTimeUtil.CalculateFractionOfSecond(_internalDate.Ticks) / 10;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Microsecond)}", ObjectId, $"RETURN_VALUE = {microsecond}");

                return (int)microsecond;
            }
        }

        /// <summary>
        /// Gets the minute component of this TdTimestampWithTimeZone instance.
        /// </summary>
        public int Minute
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Second)}", ObjectId);

                AssertIsNotNull(this);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Second)}", ObjectId, $"RETURN_VALUE = {_internalDate.Minute}");
                return _internalDate.Minute;
            }
        }

        /// <summary>
        /// Gets the utc offset component of this TdTimestampWithTimeZone instance.
        /// </summary>
        public TimeSpan UtcOffset
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public TimeSpan get_{nameof(UtcOffset)}", ObjectId);

                AssertIsNotNull(this);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public TimeSpan get_{nameof(UtcOffset)}", ObjectId, $"return value = {_internalUtcOffset.ToString()}");
                return _internalUtcOffset;
            }
        }

        ///<summary>
        /// Returns the string representation of this instance.
        ///</summary>
        public string Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(DateTime)} {nameof(Value)}", ObjectId);

                AssertIsNotNull(this);

                // For a null value the assert above throws before ToString is reached, so this
                // property never returns the null text.
                string value = ToString();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(DateTime)} {nameof(Value)}", ObjectId, $"RETURN VALUE = {value}");
                return value;
            }
        }

        public int Scale
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Scale)}", ObjectId);

                AssertIsNotNull(this);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public Int32 get_{nameof(Scale)}", ObjectId, $"return value= {_scale}");

                return _scale;
            }
        }

        /// <summary>
        /// Raw access without the null check. A null instance returns DateTime.MinValue.
        /// </summary>
        internal DateTime InternalDate
        {
            get
            {
                return _internalDate;
            }
        }

        internal int InternalScale
        {
            get
            {
                return _scale;
            }
        }

        /// <summary>
        /// Changes the System.DateTime structure into a TdTimestampWithTimeZone structure.
        /// </summary>
        /// <param name="value">The DateTime structure to convert.</param>
        public static explicit operator TdTimestampWithTimeZone (DateTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(DateTime)} value)", 0);

            // The local offset is taken as of now, not as of the converted date. A date on the
            // other side of a daylight-saving change gets today's offset.
            TdTimestampWithTimeZone tdTimeWithTimeZone = new TdTimestampWithTimeZone(value, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now));

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(DateTime)} value)", 0, $"value = {tdTimeWithTimeZone}");

            return tdTimeWithTimeZone;
        }

        /// <summary>
        /// Changes the System.DateTimeOffset structure into a TdTimestampWithTimeZone structure.
        /// </summary>
        /// <param name="value">The DateTimeOffset structure to convert.</param>
        public static explicit operator TdTimestampWithTimeZone(DateTimeOffset value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(DateTimeOffset)} value)", 0);

            TdTimestampWithTimeZone tdTimeWithTimeZone = new TdTimestampWithTimeZone(value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(DateTimeOffset)} value)", 0, $"value = {tdTimeWithTimeZone}");

            return tdTimeWithTimeZone;
        }

        /// <summary>
        /// Changes the TdTimestampWithTimeZone structure into a System.DateTimeOffset structure.
        /// </summary>
        /// <param name="value">The TdTimestampWithTimeZone structure to convert.</param>
        public static explicit operator DateTimeOffset(TdTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(DateTimeOffset)}({nameof(TdTimestampWithTimeZone)} value)", 0);

            if (value.IsNull)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeNull", "TdTimestampWithTimeZone")));
            }

            // The stored date has Unspecified kind, so DateTimeOffset accepts any offset with it.
            DateTimeOffset returnValue = new DateTimeOffset(value._internalDate, value._internalUtcOffset);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(DateTimeOffset)}({nameof(TdTimestampWithTimeZone)} value)", 0, $"value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Changes the TdDate structure into a TdTimestampWithTimeZone structure.
        /// </summary>
        /// <param name="value">The TdDate structure to convert.</param>
        public static explicit operator TdTimestampWithTimeZone(TdDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(TdDate)} value)", 0);

            if (value.IsNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(TdDate)} value)", 0, $"value is null");
                // A null TdDate maps to Null instead of throwing, unlike the conversion to
                // DateTimeOffset.
                return Null;
            }

            // The result is midnight at scale 0 in the local zone's current offset.
            TdTimestampWithTimeZone timestampWithTimeZone = new TdTimestampWithTimeZone(value.Year, value.Month, value.Day, 0, 0, 0, 0, 0, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now));

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(TdDate)} value)", 0, $"value = {timestampWithTimeZone}");

            return timestampWithTimeZone;
        }

        /// <summary>
        /// Changes the TdTimestamp structure into a TdTimestampWithTimeZone structure.
        /// </summary>
        /// <param name="value">The TdTimestamp structure to convert.</param>
        public static explicit operator TdTimestampWithTimeZone(TdTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(TdTimestamp)} value)", 0);

            if (value.IsNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(TdTimestamp)} value)", 0, $"return is null");
                return Null;
            }

            // The timestamp's wall time is taken to be in the local zone's current offset.
            TdTimestampWithTimeZone timestampWithTimeZone = new TdTimestampWithTimeZone((DateTime)value, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now));

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static explicit operator {nameof(TdTimestampWithTimeZone)}({nameof(TdTimestamp)} value)", 0, $"return = {timestampWithTimeZone}");

            return timestampWithTimeZone;
        }
        public static explicit operator TdPeriodTimestampWithTimeZone(TdTimestampWithTimeZone value)
        {
            try
            {
                // The period covers one granule at the value's scale, starting at the value.
                // Overflow past the maximum is reported as a bad period conversion.
                return new TdPeriodTimestampWithTimeZone(value, value + PeriodUtility.ONE_TIME_GRANULE[value.Scale]);
            }
            catch (OverflowException oE)
            {
                throw UtlTrace.TraceException(new TdException(oE, "TdPeriodBadConversion", "TdTimestampWithTimeZone", "TdPeriodTimestampWithTimeZone"));
            }
        }

        //
        //IConvertible
        //

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "Boolean")));
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "Byte")));
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "Char")));
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "DateTime")));
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "Decimal")));
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "Double")));
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "Int16")));
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "Int32")));
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "Int64")));
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "SByte")));
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "Single")));
        }

        /// <summary>
        /// Only this type, string and DateTimeOffset are supported targets. Every other target
        /// throws InvalidCastException.
        /// </summary>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
            }

            if (conversionType == typeof(TdTimestampWithTimeZone))
            {
                return this;
            }

            if (conversionType == typeof(string))
            {
                return ToString(provider);
            }

            if (conversionType == typeof(DateTimeOffset))
            {
                // The UtcOffset property asserts not-null, so a null instance throws here.
                return new DateTimeOffset(InternalDate, UtcOffset);
            }

            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", conversionType.FullName)));
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "UInt16")));
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "UInt32")));
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestampWithTimeZone", "UInt64")));
        }

        //
        //IComparable
        //

        /// <summary>
        /// Compares the value of this instance to a specified TdTimestampWithTimeZone value and indicates whether this instance is earlier than, the same as, or later than the specified TdTimestampWithTimeZone value.
        /// </summary>
        /// <param name="other">TdTimestampWithTimeZone instance to compare with this instance.</param>
        /// <returns>0 if two TdTimestampWithTimeZones are equal, -1 if this instance is earlier than other, 1 if this instance is later than other.</returns>
        public int CompareTo(TdTimestampWithTimeZone other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Int32 {nameof(CompareTo)}({nameof(TdTimestampWithTimeZone)} other)", ObjectId, $"other={other}");

            int compareResult = 0;

            // Null sorts before every value, and two nulls compare equal. The relational operators
            // below return false instead whenever either side is null.
            if (IsNull && other.IsNull)
            {
                    compareResult = 0;
            }
            else if (IsNull)
            {
                compareResult = -1;
            }
            else if (other.IsNull)
            {
                compareResult = 1;
            }
            else
            {
                // Values are compared as UTC instants. 10:00+02:00 equals 08:00+00:00 even though
                // the fields differ, and scale is ignored.
                DateTime thisUtcDate = this._internalDate - this._internalUtcOffset;
                DateTime otherUtcDate = other._internalDate - other._internalUtcOffset;

                if (thisUtcDate == otherUtcDate)
                {
                    compareResult = 0;
                }
                else if (thisUtcDate > otherUtcDate)
                {
                    compareResult = 1;
                }
                else
                {
                    compareResult = -1;
                }
            }
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Int32 {nameof(CompareTo)}({nameof(TdTimestampWithTimeZone)} other)", ObjectId, $"RETURN_VALUE={compareResult}");
            return compareResult;
        }

        /// <summary>
        /// Compares the value of this instance to a specified object containing a TdTimestampWithTimeZone value and indicates whether this instance is earlier than, the same as, or later than the 
        /// specified object containing a TdTimestampWithTimeZone value.
        /// </summary>
        /// <param name="obj">A TdTimestampWithTimeZone instance or an object that evaluates to a TdTimestampWithTimeZone instance.</param>  
        /// <returns>0 if two TdTimestampWithTimeZones are equal, -1 if this instance is earlier than obj, 1 if this instance is later than obj.</returns>
        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Int32 {nameof(CompareTo)}(Object obj)", ObjectId, $"obj={obj}");

            int compareResult;

            // A null reference sorts after every instance, including Null.
            if (obj == null)
            {
                compareResult = 1;
            }
            else if (obj is TdTimestampWithTimeZone)
            {
                TdTimestampWithTimeZone valueTdTime = (TdTimestampWithTimeZone)obj;
                compareResult = CompareTo(valueTdTime);
            }
            else
            {
                // Objects of other types cannot be ordered against this type and throw instead of
                // returning a sign.
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdInvalidType", "TdTimestampWithTimeZone")));
            }
           
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Int32 {nameof(CompareTo)}(Object obj)", ObjectId, $"RETURN_VALUE={compareResult}");
            return compareResult;
        }

        //
        //Object
        //

        /// <summary>
        /// Returns a 32-bit signed integer hash code.
        /// </summary>
        /// <returns>TdTimestampWithTimeZone hash key</returns>
        public override int GetHashCode()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public override {nameof(Int32)} GetHashCode()", ObjectId);

            int returnValue;

            if (IsNull)
            {
                returnValue = 0;
            }
            else
            {
                // The hash is taken from the UTC instant, so values that Equals treats as the
                // same, such as the same instant in different offsets, hash alike.
                returnValue = ToUtcDateTime().GetHashCode();
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public override {nameof(Int32)} GetHashCode()", ObjectId, $"return value = {returnValue}");
            return returnValue;
        }

        /// <summary>
        /// Determines whether the value of this instance is the same as the value of a specified Object.
        /// </summary>
        /// <param name="obj">Object value to compare with this instance.</param>
        /// <returns>true if two values are equal, false</returns>
        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"{nameof(Boolean)} {nameof(Equals)}({nameof(Object)} obj)", ObjectId, $"obj={obj}");

            bool compareResult;

            if (obj is TdTimestampWithTimeZone)
            {
                TdTimestampWithTimeZone other = (TdTimestampWithTimeZone)obj;
                // Equality follows CompareTo, so Null equals Null and the offsets may differ.
                compareResult = CompareTo(other) == 0;
            }
            else
            {
                // A boxed value of any other type, or a null reference, is never equal.
                compareResult = false;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"{nameof(Boolean)} {nameof(Equals)}({nameof(Object)} obj)", ObjectId, $"RETURN_VALUE={compareResult}");

            return compareResult;
        }

        /// <summary>
        /// Determines whether the value of this instance is the same as the value of a specified TdTimestampWithTimeZone.
        /// </summary>
        /// <param name="other">TdTimestampWithTimeZone value to compare with this instance.</param>
        /// <returns>True if two values are equal, False otherwise.</returns>
        public bool Equals(TdTimestampWithTimeZone other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"{nameof(Boolean)} {nameof(Equals)}({nameof(TdTimestampWithTimeZone)} other)", ObjectId, $"other={other}");

            var compareResult = CompareTo(other) == 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"{nameof(Boolean)} {nameof(Equals)}({nameof(TdTimestampWithTimeZone)} other)", ObjectId, $"RETURN_VALUE={compareResult}");

            return compareResult;
        }

        /// <summary>
        /// Compares the value of this instance to a specified TdTimestampWithTimeZone value and indicates whether this instance is earlier than, the same as, or later than the specified TdTimestampWithTimeZone value.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the  right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with the left TdTimestampWithTimeZone instance.</param>
        /// <returns>Integer value 0 if two TdTimestampWithTimeZones are equal, -1 if the first TdTimestampWithTimeZone is earlier than the second, 1 if the first TdTimestampWithTimeZone is later than the second.</returns>
        public static int Compare(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static Int32 {nameof(Compare)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            int returnValue = left.CompareTo(right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static Int32 {nameof(Compare)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines whether two specified TdTimestampWithTimeZone instances represent the same value.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left and right are equal; otherwise, false.</returns>
        public static bool Equals(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(Equals)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue = left.CompareTo(right) == 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(Equals)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines whether two specified TdTimestampWithTimeZone instances have different values.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left and right don't represent the same date.</returns>
        public static bool NotEquals(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(NotEquals)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue = left.CompareTo(right) != 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(NotEquals)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines if a TdTimestampWithTimeZone instance is greater than the another specified TdTimestampWithTimeZone instance.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left is greater than right.</returns>
        public static bool GreaterThan(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(GreaterThan)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue = left > right;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(GreaterThan)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines if a TdTimestampWithTimeZone instance is greater than or equal to the another specified TdTimestampWithTimeZone instance.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left is greater than or equal to right.</returns>
        public static bool GreaterThanOrEqual(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(GreaterThanOrEqual)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue = left >= right;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(GreaterThanOrEqual)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines if a TdTimestampWithTimeZone instance is less than the another specified TdTimestampWithTimeZone instance.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left is less than right.</returns>
        public static bool LessThan(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(LessThan)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue = left < right;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(LessThan)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines if a TdTimestampWithTimeZone instance is less than or equal to the another specified TdTimestampWithTimeZone instance.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left is less than or equal to right.</returns>
        public static bool LessThanOrEqual(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(LessThanOrEqual)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue = left <= right;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} {nameof(LessThanOrEqual)}({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines whether two specified TdTimestampWithTimeZone instances represent the same time.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left and right are equal; otherwise, false.</returns>
        public static bool operator ==(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator ==({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue = left.CompareTo(right) == 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator ==({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines whether two specified TdTimestampWithTimeZone instances do not represent the same time.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left and right are not equal; otherwise, false.</returns>        
        public static bool operator !=(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator !=({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue = left.CompareTo(right) != 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator !=({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines if a TdTimestampWithTimeZone instance is greater than the another specified TdTimestampWithTimeZone instance.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left is greater than right; otherwise, false.</returns>
        public static bool operator >(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator >({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue;
            
            // Any comparison with a null operand is false, even Null >= Null, which differs from
            // Equals and ==.
            if(left.IsNull || right.IsNull)
            {
                returnValue = false;
            }
            else
            {
                returnValue = (1 == left.CompareTo(right));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator >({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines if a TdTimestampWithTimeZone instance is greater than or equal to the another specified TdTimestampWithTimeZone instance.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left is greater than or equal to right; otherwise, false.</returns>
        public static bool operator >=(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator >=({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue;

            if (left.IsNull || right.IsNull)
            {
                returnValue = false;
            }
            else
            {
                // Greater-or-equal is computed as "not less".
                returnValue = !(-1 == left.CompareTo(right));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator >=({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines if a TdTimestampWithTimeZone instance is less than the another specified TdTimestampWithTimeZone instance.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left is less than right; otherwise, false.</returns>
        public static bool operator <(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator <({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue;

            if (left.IsNull || right.IsNull)
            {
                returnValue = false;
            }
            else
            {
                returnValue = (-1 == left.CompareTo(right));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator <({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Determines if a TdTimestampWithTimeZone instance is less than or equal to the another specified TdTimestampWithTimeZone instance.
        /// </summary>
        /// <param name="left">TdTimestampWithTimeZone instance to compare with the right TdTimestampWithTimeZone instance.</param>
        /// <param name="right">TdTimestampWithTimeZone instance to compare with left TdTimestampWithTimeZone instance.</param>
        /// <returns>true if left is less than or equal to right; otherwise, false.</returns>
        public static bool operator <=(TdTimestampWithTimeZone left, TdTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator <=({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"left={left} right={right}");

            bool returnValue;

            if (left.IsNull || right.IsNull)
            {
                returnValue = false;
            }
            else
            {
                // Less-or-equal is computed as "not greater".
                returnValue = !(1 == left.CompareTo(right));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"Static {nameof(Boolean)} operator <=({nameof(TdTimestampWithTimeZone)} left, {nameof(TdTimestampWithTimeZone)} right)", 0, $"RETURN_VALUE={returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the sum of the this TdTimestampWithTimeZone instance and the specified TimeSpan instance.
        /// </summary>
        /// <param name="timeSpan">TimeSpan instance to add to the TdTimestampWithTimeZone.</param>
        /// <returns>A TdTimestampWithTimeZone object.</returns>
        public TdTimestampWithTimeZone Add(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Add({nameof(TimeSpan)} timeSpan)", ObjectId, $"timeSpan = {timeSpan.ToString()}");

            if (_isNull) 
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Add({nameof(TimeSpan)} timeSpan)", ObjectId, $"value returned is null");
                return Null;
            }
                
            TdTimestampWithTimeZone tdTime = this + timeSpan;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Add({nameof(TimeSpan)} timeSpan)", ObjectId, $"return value = {tdTime}");
            return tdTime;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the sum of the this TdTimestampWithTimeZone instance and the specified TdIntervalDayToSecond instance.
        /// </summary>
        /// <param name="interval">The TdIntervalDayToSecond instance to add to the TdTimestampWithTimeZone.</param>
        /// <returns>A TdTimestampWithTimeZone object.</returns>
        public TdTimestampWithTimeZone Add(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Add({nameof(TdIntervalDayToSecond)} interval)", ObjectId, $"interval = {interval}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!IsNull && !interval.IsNull)
            {
                // A day-to-second interval is applied through its TimeSpan, so the result keeps
                // this value's scale and offset.
                returnValue = this + interval.InternalTimespan;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Add({nameof(TdIntervalDayToSecond)} interval)", ObjectId, $"return value = {returnValue}");
            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the sum of the this TdTimestampWithTimeZone instance and the specified TdIntervalYearToMonth instance.
        /// </summary>
        /// <param name="interval">The TdIntervalYearToMonth instance to add to the TdTimestampWithTimeZone.</param>
        /// <returns>A TdTimestampWithTimeZone object.</returns>
        public TdTimestampWithTimeZone Add(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Add({nameof(TdIntervalYearToMonth)} interval)", ObjectId, $"interval = {interval}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!IsNull && !interval.IsNull)
            {
                // Year-to-month intervals go through calendar months, so a month-end day is
                // clamped by DateTime.AddMonths.
                returnValue = AddMonths(interval.TotalMonths);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Add({nameof(TdIntervalYearToMonth)} interval)", ObjectId, $"return value = {returnValue}");
            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the difference of the this TdTimestampWithTimeZone instance and the specified TimeSpan instance.
        /// </summary>
        /// <param name="timeSpan">TimeSpan instance to subtract from the TdTimestampWithTimeZone.</param>
        /// <returns>A TdTimestampWithTimeZone object.</returns>
        public TdTimestampWithTimeZone Subtract(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Subtract({nameof(TimeSpan)} timeSpan)", ObjectId, $"timeSpan = {timeSpan.ToString()}");

            if (_isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Subtract({nameof(TimeSpan)} timeSpan)", ObjectId, $"return value is Null");
                return Null;
            }

            TdTimestampWithTimeZone returnValue = this - timeSpan;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Subtract({nameof(TimeSpan)} timeSpan)", ObjectId, $"return value = {returnValue}");
            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the difference of the this TdTimestampWithTimeZone instance and the specified TdIntervalDayToSecond instance.
        /// </summary>
        /// <param name="interval">TdIntervalDayToSecond instance to subtract from the TdTimestampWithTimeZone.</param>
        /// <returns>A TdTimestampWithTimeZone object.</returns>
        public TdTimestampWithTimeZone Subtract(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Subtract({nameof(TdIntervalDayToSecond)} interval)", ObjectId, $"interval = {interval}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!IsNull && !interval.IsNull)
            {
                // Subtraction is done as addition of the negated span.
                returnValue = this + interval.InternalTimespan.Negate();
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Subtract({nameof(TdIntervalDayToSecond)} interval)", ObjectId, $"return value = {returnValue}");
            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the difference of the this TdTimestampWithTimeZone instance and the specified TdIntervalYearToMonth instance.
        /// </summary>
        /// <param name="interval">TdIntervalYearToMonth instance to subtract from the TdTimestampWithTimeZone.</param>
        /// <returns>A TdTimestampWithTimeZone object.</returns>
        public TdTimestampWithTimeZone Subtract(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Subtract({nameof(TdIntervalYearToMonth)} interval)", ObjectId, $"interval = {interval}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!IsNull && !interval.IsNull)
            {
                returnValue = AddMonths(-interval.TotalMonths);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} Subtract({nameof(TdIntervalYearToMonth)} interval)", ObjectId, $"return value = {returnValue}");
            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object that adds the specified number of years to the value of this instance.
        /// </summary>
        /// <param name="years">A number of years.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value is the sum of the date and time represented by this instance and the number of years represented by years.</returns>
        public TdTimestampWithTimeZone AddYears(int years)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} AddYears({nameof(Int32)} years)", ObjectId, $"years = {years}");

            if (_isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} AddYears({nameof(Int32)} years)", ObjectId, $"return value is Null");
                return Null;
            }

            DateTime dateTimeValue;
            TdTimestampWithTimeZone returnValue;

            try
            {
                // The subtraction only checks that the UTC time stays in range; its result is not used.
                dateTimeValue = _internalDate.AddYears(years);
                dateTimeValue.Subtract(_internalUtcOffset);
                
            }
            catch (ArgumentOutOfRangeException aE)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdTimestampWithTimeZone"), aE));
            }

            returnValue = new TdTimestampWithTimeZone(dateTimeValue, _scale, _internalUtcOffset);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} AddYears({nameof(Int32)} years)", ObjectId, $"return value = {returnValue}");
            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object that adds the specified number of months to the value of this instance.
        /// </summary>
        /// <param name="months">A number of months.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value is the sum of the date and time represented by this instance and the number of months represented by months.</returns>
        public TdTimestampWithTimeZone AddMonths(int months)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} AddMonths({nameof(Int32)} months)", ObjectId, $"months = {months}");

            if (_isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} AddMonths({nameof(Int32)} months)", ObjectId, $"return value is null");
                return Null;
            }

            DateTime dateTimeValue;
            TdTimestampWithTimeZone returnValue;

            try
            {
                // The subtraction only checks that the UTC time stays in range; its result is not used.
                dateTimeValue = _internalDate.AddMonths(months);
                dateTimeValue.Subtract(_internalUtcOffset);
            }
            catch (ArgumentOutOfRangeException aE)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdTimestampWithTimeZone"), aE));
            }

            returnValue = new TdTimestampWithTimeZone(dateTimeValue, _scale, _internalUtcOffset);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} AddMonths({nameof(Int32)} months)", ObjectId, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the sum of a TdTimestampWithTimeZone instance and a TimeSpan instance.
        /// </summary>
        /// <param name="timestamp">TdTimestampWithTimeZone instance to add.</param>
        /// <param name="span">TimeSpan instance to add.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value is combined value of timestamp and span.</returns>
        public static TdTimestampWithTimeZone operator +(TdTimestampWithTimeZone timestamp, TimeSpan span)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static { nameof(TdTimestampWithTimeZone) } operator +({ nameof(TdTimestampWithTimeZone) } date, { nameof(TimeSpan) } span)", 0, $"date = {timestamp}, span = {span.ToString()}");

            if (timestamp._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static { nameof(TdTimestampWithTimeZone) } operator +({ nameof(TdTimestampWithTimeZone) } date, { nameof(TimeSpan) } span)", 0, $"return value is Null");
                return Null;
            }

            DateTime dateTime;
            TdTimestampWithTimeZone returnValue;

            try
            {
                // The span moves the wall time. The offset is left unchanged.
                dateTime = timestamp._internalDate + span;
                // The sum is brought back to the original scale, so a span finer than the scale
                // does not add digits.
                long ticks = TdDateAndTimeUtil.AdjustForScale(dateTime.Ticks, timestamp.Scale);
                dateTime = new DateTime(ticks, DateTimeKind.Unspecified);
                returnValue = new TdTimestampWithTimeZone(dateTime, timestamp.Scale, timestamp._internalUtcOffset);
            }
            catch (ArgumentOutOfRangeException aE)
            {
                // An out-of-range DateTime from the sum or the range checks is reported as
                // OverflowException.
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdTimestampWithTimeZone"), aE));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static { nameof(TdTimestampWithTimeZone) } operator +({ nameof(TdTimestampWithTimeZone) } date, { nameof(TimeSpan) } span)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the sum of the TdTimestampWithTimeZone instance and TdIntervalDayToSecond instances.
        /// </summary>
        /// <param name="timestamp">TdTimestampWithTimeZone instance to add.</param>
        /// <param name="interval">TdIntervalDayToSecond instance to add.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value is combined value of timestamp and interval.</returns>
        public static TdTimestampWithTimeZone operator +(TdTimestampWithTimeZone timestamp, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator +({nameof(TdTimestampWithTimeZone)} timestamp, {nameof(TdIntervalDayToSecond)} interval)", 0, $"timestamp = {timestamp}, interval = {interval}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!timestamp._isNull && !interval.IsNull)
            {
                returnValue = timestamp + interval.InternalTimespan;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator +({nameof(TdTimestampWithTimeZone)} timestamp, {nameof(TdIntervalDayToSecond)} interval)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the sum of the TdTimestampWithTimeZone instance and the TdIntervalDayToSecond instance.
        /// </summary>
        /// <param name="interval">TdIntervalDayToSecond instance to add.</param>
        /// <param name="timestamp">TdTimestampWithTimeZone instance to add.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value is combined value of interval and timestamp.</returns>
        public static TdTimestampWithTimeZone operator +(TdIntervalDayToSecond interval, TdTimestampWithTimeZone timestamp)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator +({nameof(TdIntervalDayToSecond)} interval, {nameof(TdTimestampWithTimeZone)} timestamp)", 0, $"interval = {interval}, timestamp = {timestamp}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!timestamp._isNull && !interval.IsNull)
            {
                returnValue = timestamp + interval.InternalTimespan;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator +({nameof(TdIntervalDayToSecond)} interval, {nameof(TdTimestampWithTimeZone)} timestamp)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the sum of the TdTimestampWithTimeZone instance and TdIntervalYearToMonth instances.
        /// </summary>
        /// <param name="timestamp">TdTimestampWithTimeZone instance to add.</param>
        /// <param name="interval">TdIntervalYearToMonth instance to add.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value is combined value of timestamp and interval.</returns>
        public static TdTimestampWithTimeZone operator +(TdTimestampWithTimeZone timestamp, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator +({nameof(TdTimestampWithTimeZone)} timestamp, {nameof(TdIntervalYearToMonth)} interval)", 0, $"timestamp = {timestamp}, interval = {interval}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!timestamp._isNull && !interval.IsNull)
            {
                returnValue = timestamp.AddMonths(interval.TotalMonths);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator +({nameof(TdTimestampWithTimeZone)} timestamp, {nameof(TdIntervalYearToMonth)} interval)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the sum of the TdTimestampWithTimeZone instance and the TdIntervalYearToMonth instance.
        /// </summary>
        /// <param name="interval">TdIntervalYearToMonth instance to add.</param>
        /// <param name="timestamp">TdTimestampWithTimeZone instance to add.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value is combined value of interval and timestamp.</returns>
        public static TdTimestampWithTimeZone operator +(TdIntervalYearToMonth interval, TdTimestampWithTimeZone timestamp)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator +({nameof(TdIntervalYearToMonth)} interval, {nameof(TdTimestampWithTimeZone)} timestamp)", 0, $"interval = {interval}, timestamp = {timestamp}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!timestamp._isNull && !interval.IsNull)
            {
                returnValue = timestamp.AddMonths(interval.TotalMonths);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator +({nameof(TdIntervalYearToMonth)} interval, {nameof(TdTimestampWithTimeZone)} timestamp)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the difference between a TdTimestampWithTimeZone instance and a TimeSpan instance.
        /// </summary>
        /// <param name="timestamp">TdTimestampWithTimeZone instance to be subtracted from.</param>
        /// <param name="span">TimeSpan instance to subtract.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value the difference between a TdTimestampWithTimeZone instance and a TimeSpan instance.</returns>
        public static TdTimestampWithTimeZone operator -(TdTimestampWithTimeZone timestamp, TimeSpan span)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static { nameof(TdTimestampWithTimeZone) } operator -({ nameof(TdTimestampWithTimeZone) } date, { nameof(TimeSpan) } span)", 0, $"date = {timestamp}, span = {span.ToString()}");

            if (timestamp._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static { nameof(TdTimestampWithTimeZone) } operator -({ nameof(TdTimestampWithTimeZone) } date, { nameof(TimeSpan) } span)", 0, $"return value is Null");
                return Null;
            }

            // Negating TimeSpan.MinValue throws OverflowException directly.
            TdTimestampWithTimeZone returnValue = timestamp + span.Negate();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static { nameof(TdTimestampWithTimeZone) } operator -({ nameof(TdTimestampWithTimeZone) } date, { nameof(TimeSpan) } span)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Subtracts a specified TdTimestampWithTimeZone instance from another TdTimestampWithTimeZone specified instance to obtain the total time elapsed between the two dates.
        /// </summary>
        /// <param name="leftOperand">TdTimestampWithTimeZone instance to subtract from.</param>
        /// <param name="rightOperand">The right TdTimestampWithTimeZone instance to subtract.</param>
        /// <returns>A TimeSpan object whose value the total time elapsed between two TdTimestampWithTimeZone instances.</returns>
        public static TimeSpan operator -(TdTimestampWithTimeZone leftOperand, TdTimestampWithTimeZone rightOperand)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static TimeSpan operator -({nameof(TdTimestampWithTimeZone)} leftOperand, {nameof(TdTimestampWithTimeZone)} rightOperand)", 0, $"leftOperand = {leftOperand}, rightOperand = {rightOperand}");

            // Unlike the other arithmetic, a null operand throws, because a TimeSpan has no null.
            if (leftOperand._isNull || rightOperand._isNull)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeNullArgument")));
            }

            // The difference is taken between UTC instants. 12:00+02:00 minus 09:00+00:00 gives
            // 01:00.
            DateTime thisUtcDate = leftOperand._internalDate - leftOperand._internalUtcOffset;
            DateTime otherUtcDate = rightOperand._internalDate - rightOperand._internalUtcOffset;

            TimeSpan returnValue = thisUtcDate - otherUtcDate;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static TimeSpan operator -({nameof(TdTimestampWithTimeZone)} leftOperand, {nameof(TdTimestampWithTimeZone)} rightOperand)", 0, $"return value = {returnValue.ToString()}");

            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the difference between TdTimestampWithTimeZone and TdIntervalDayToSecond instances.
        /// </summary>
        /// <param name="timestamp">TdTimestampWithTimeZone instance to be subtracted from.</param>
        /// <param name="interval">TdIntervalDayToSecond instance to subtract.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value the difference between TdTimestampWithTimeZone and TdIntervalDayToSecond instances.</returns>
        public static TdTimestampWithTimeZone operator -(TdTimestampWithTimeZone timestamp, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator -({nameof(TdTimestampWithTimeZone)} timestamp, {nameof(TdIntervalDayToSecond)} interval)", 0, $"timestamp = {timestamp}, interval = {interval}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!timestamp._isNull && !interval.IsNull)
            {
                returnValue = timestamp + interval.InternalTimespan.Negate();
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator -({nameof(TdTimestampWithTimeZone)} timestamp, {nameof(TdIntervalDayToSecond)} interval)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a new TdTimestampWithTimeZone object whose value is the difference between TdTimestampWithTimeZone and TdIntervalYearToMonth instances.
        /// </summary>
        /// <param name="timestamp">TdTimestampWithTimeZone instance to be subtracted from.</param>
        /// <param name="interval">TdIntervalYearToMonth instance to subtract.</param>
        /// <returns>A TdTimestampWithTimeZone object whose value the difference between TdTimestampWithTimeZone and TdIntervalYearToMonth instances.</returns>
        public static TdTimestampWithTimeZone operator -(TdTimestampWithTimeZone timestamp, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator -({nameof(TdTimestampWithTimeZone)} timestamp, {nameof(TdIntervalYearToMonth)} interval)", 0, $"timestamp = {timestamp}, interval = {interval}");

            TdTimestampWithTimeZone returnValue = TdTimestampWithTimeZone.Null;

            if (!timestamp._isNull && !interval.IsNull)
            {
                returnValue = timestamp.AddMonths(-interval.TotalMonths);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} operator -({nameof(TdTimestampWithTimeZone)} timestamp, {nameof(TdIntervalYearToMonth)} interval)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Converts the value of the current TdTimestampWithTimeZone object to a Coordinated Universal Time (UTC).
        /// </summary>
        /// <returns>A DateTime object represents the time in UTC.</returns>
        public DateTime ToUtcDateTime()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(DateTime)} {nameof(ToUtcDateTime)}()", ObjectId);

            AssertIsNotNull(this);

            DateTime returnValue = _internalDate - _internalUtcOffset;
            // Re-created with Utc kind so callers can tell it is a UTC value.
            returnValue = new DateTime(returnValue.Ticks, DateTimeKind.Utc);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(DateTime)} {nameof(ToUtcDateTime)}()", ObjectId, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Transform the TdTimestampWithTimeZone value from one TimeZone to another TimeZone
        /// </summary>
        /// <param name="newUtcOffset">destination timezone offset from UTC</param>
        /// <returns>converted TdTimestampWithTimeZone value in the destination TimeZone</returns>
        public TdTimestampWithTimeZone ToTimeZone(TimeSpan newUtcOffset)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} ToTimeZone({nameof(TimeSpan)} newUtcOffset)", ObjectId, $"newTimeZone = {newUtcOffset}");

            AssertIsNotNull(this);

            TdDateAndTimeUtil.AssertUtcOffset(newUtcOffset);

            // The instant is kept while the wall time moves by the change in offset. 10:00+02:00
            // moved to +05:00 differs by 3 h and becomes 13:00+05:00.
            TimeSpan offsetDifference = newUtcOffset - UtcOffset;

            // This constructor checks that the new wall time with the new offset stays in range.
            TdTimestampWithTimeZone returnValue = new TdTimestampWithTimeZone(_internalDate + offsetDifference, Scale, newUtcOffset);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(TdTimestampWithTimeZone)} ToTimeZone({nameof(TimeSpan)} newUtcOffset)", ObjectId, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a String representing this instance formatted with the default pattern.
        /// The default format pattern is "yyyy-MM-dd HH:mm:ss.ffffff+hh:mm", with as many fractional digits as the scale.
        /// </summary>
        ///<returns>A string representing this TdTimestampWithTimeZone instance.</returns>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public override string {nameof(ToString)}()", ObjectId);

            string returnValue;
            if (_isNull)
            {
                returnValue = StringTable.Instance.GetString("TdNumerics_NULL_String");
            }
            else
            {
                returnValue = ToStringInternal();
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public override string {nameof(ToString)}()", ObjectId, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a String representing this instance formatted with the default pattern and the convention of the specified culture.
        /// </summary>
        /// <param name="provider">An IFormatProvider instance that supplies culture-specific formatting information. 
        /// This parameter can be null, in which case the format of the current thread culture will be used.</param>
        /// <returns>A String representing this instance converted using the conventions of the culture referenced by the provider parameter or the current thread culture.</returns>
        public string ToString(IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(String)} {nameof(ToString)}({nameof(IFormatProvider)} provider)", ObjectId);

            string returnValue = ToString(null, provider);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(String)} {nameof(ToString)}({nameof(IFormatProvider)} provider)", ObjectId, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a String representing this instance formatted with the specified format and the convention of the current thread culture.
        /// </summary>
        /// <param name="format">A format specifier.</param>
        /// <returns>A String representing this instance converted using the conventions of the format pattern specified in the format.</returns>
        public string ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(String)} {nameof(ToString)}({nameof(String)} format)", ObjectId, $"format = {format}");

            string returnValue = ToString(format, null);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(String)} {nameof(ToString)}({nameof(String)} format)", ObjectId, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Returns a String representing this instance formatted with the specified format and the format provider.
        /// </summary>
        /// <param name="format">A standard date and time format specifier, or "L" for a TIMESTAMP literal.</param>
        /// <param name="formatProvider">An IFormatProvider that supplies culture-specific formatting information.</param>
        /// <returns>A String representing this instance converted using the conventions of the culture referenced by the provider parameter or the current thread culture.</returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(String)} {nameof(ToString)}({nameof(String)} format, {nameof(IFormatProvider)} formatProvider)", ObjectId, $"format = {format}");

            // Only the first character selects the format. An empty or null format means 'G', and
            // "dd" passes as 'd'.
            char formatChar = String.IsNullOrEmpty(format) ? 'G' : format[0];
            if (!Array.Exists(new char[] { 'G', 'L', 'l', 'd', 'D', 'f', 'F', 'g', 'm', 'M', 's', 't', 'T', 'y', 'Y', 'u', 'r', 'R' }, (char x) => { return formatChar == x; }))
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
            }

            string returnValue;

            if (_isNull)
            {
                returnValue = StringTable.Instance.GetString("TdNumerics_NULL_String");
            }
            else
            {
                StringBuilder sb = new StringBuilder();

                switch (formatChar)
                {
                    case 'G':
                        returnValue = ToStringInternal();
                        break;

                    case 'L':
                    case 'l':
                        // 'L' wraps the default text as a SQL TIMESTAMP literal. The literal keeps
                        // the offset.
                        returnValue = String.Format(CultureInfo.InvariantCulture, "TIMESTAMP'{0}'", ToStringInternal());
                        break;

                    case 'd':
                    case 'D':
                    case 'f':
                    case 'F':
                    case 'g':
                    case 'm':
                    case 'M':
                    case 's':
                    case 't':
                    case 'T':
                    case 'y':
                    case 'Y':
                        // These standard patterns format only the wall time, with no offset. The
                        // whole format string is passed on, not just its first character.
                        returnValue = _internalDate.ToString(format, formatProvider);                        
                        break;

                    case 'u':
                        // 'u' shifts to UTC and appends Z. It uses the caller's provider for the
                        // digits.
                        DateTime sortableDateTime = _internalDate - _internalUtcOffset;
                        sb.Append(sortableDateTime.ToString("yyyy-MM-dd HH:mm:ss", formatProvider));
                        sb.Append('Z');
                        returnValue = sb.ToString();
                        break;

                    case 'R':
                    case 'r':
                        DateTime rfc1123DateTime = _internalDate - _internalUtcOffset;
                        // RFC 1123 text is always in UTC with invariant day and month names,
                        // whatever provider is passed.
                        sb.Append(rfc1123DateTime.ToString("ddd, dd MMM yyyy HH:mm:ss ", DateTimeFormatInfo.InvariantInfo));
                        sb.Append("GMT");
                        returnValue = sb.ToString();
                        break;

                    default: // Should never get here because of previous check.
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));                        
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public {nameof(String)} {nameof(ToString)}({nameof(String)} format, {nameof(IFormatProvider)} provider)", ObjectId, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Converts the specified human-readable string representation of a date and time to a TdTimestampWithTimeZone equivalent.
        /// </summary>
        /// <param name="value">A String containing a date and time to convert.</param>
        /// <returns>A TdTimestampWithTimeZone instance equivalent to the date and time contained in value.</returns>
        public static TdTimestampWithTimeZone Parse(string value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} {nameof(Parse)}({nameof(String)} value)", 0, $"value = {value}");

            // The current culture supplies the parsing conventions.
            TdTimestampWithTimeZone returnValue = Parse(value, DateTimeFormatInfo.CurrentInfo);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} {nameof(Parse)}({nameof(String)} value)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Converts the specified human-readable string representation of a date and time to a TdTimestampWithTimeZone equivalent.
        /// </summary>
        /// <param name="value">A String containing a date and time to convert.</param>
        /// <param name="provider">IFormatProvider instance that supplies culture-specific parsing information about value.</param>
        /// <returns>A TdTimestampWithTimeZone instance equivalent to the date and time contained in value as specified by provider.</returns>
        public static TdTimestampWithTimeZone Parse(string value, IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} {nameof(Parse)}({nameof(String)} value, {nameof(IFormatProvider)} provider)", 0, $"value = {value}");

            if (value == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("value"));
            }

            TdDateAndTimeUtil.AssertEmptyString(value, "TdTimestampWithTimeZone");

            // The text "NULL" in any letter case parses to Null instead of failing.
            if (value.ToUpperInvariant() == "NULL")
            {
                return Null;
            }

            // A TIMESTAMP literal wrapper is removed, so "TIMESTAMP'...'" and bare text both
            // parse.
            value = TdDateAndTimeUtil.GetDateAndTimeFromLiteral(value, "TIMESTAMP").Trim();

            DateTime dateTime;
            TimeSpan utcOffset;
            TdTimestampWithTimeZone returnValue;
            int scale;
            long scaledMicrosecond;

            DateTimeFormatInfo dateTimeInfo = DateTimeFormatInfo.GetInstance(provider);
            
            if (!TdDateAndTimeUtil.DoesOffsetExist(value, dateTimeInfo))
            {
                // The string carries no UTC offset.
                try
                {
                    // When no offset is found, InitializeUTCOffset supplies one and may change
                    // value through its out parameter.
                    utcOffset = TdDateAndTimeUtil.InitializeUTCOffset(value, out value);
                    TdDateAndTimeUtil.AssertValidSubSecondsInString(value, "TdTimestampWithTimeZone");
                    dateTime = DateTime.Parse(value, provider);
                    // The fraction and scale are read from the text, not from the parsed DateTime,
                    // so the precision written is kept.
                    TdDateAndTimeUtil.CalculateFractionAndScale(value, ".", out scaledMicrosecond, out scale);
                    // The offset-range and UTC-range asserts in this constructor run inside the
                    // try. Their ArgumentOutOfRangeException becomes a FormatException.
                    returnValue = new TdTimestampWithTimeZone(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, (int)scaledMicrosecond, scale, utcOffset);
                } 
                catch (FormatException fE)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimestampWithTimeZone"), fE));
                }
                catch (ArgumentOutOfRangeException aE)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimestampWithTimeZone"), aE));
                }
            }
            else
            {
                // Use UTC offset from string.
                int index = value.LastIndexOfAny(TdDateAndTimeUtil.UTC_SIGN);
                try
                {
                    TdDateAndTimeUtil.GenerateUtcFromString(value, dateTimeInfo, index, out utcOffset);

                    // Everything before the sign is the date and time. The offset text has already
                    // been consumed.
                    string dateAndTimeStr = value.Substring(0, index);

                    TdDateAndTimeUtil.AssertValidSubSecondsInString(dateAndTimeStr, "TdTimestampWithTimeZone");

                    dateTime = DateTime.Parse(dateAndTimeStr, provider);

                    TdDateAndTimeUtil.CalculateFractionAndScale(dateAndTimeStr, ".", out scaledMicrosecond, out scale);
                    returnValue = new TdTimestampWithTimeZone(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, (int)scaledMicrosecond, scale, utcOffset);
                }
                catch (FormatException fE)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimestampWithTimeZone"), fE));
                }
                catch (ArgumentOutOfRangeException aE)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimestampWithTimeZone"), aE));
                }
            }
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(TdTimestampWithTimeZone)} {nameof(Parse)}({nameof(String)} value, {nameof(IFormatProvider)} provider)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Converts the specified human-readable string representation of a date and time to its TdTimestampWithTimeZone. Return value indicates whether the conversion succeeded.
        /// </summary>
        /// <param name="value">A string containing a date and time to convert.</param>
        /// <param name="result">When the method returns, contains the TdTimestampWithTimeZone value equivalent to the date and time contained in value, if the conversion succeeded.</param>
        /// <returns>true if value was converted successfully; otherwise, false.</returns>
        public static bool TryParse(string value, out TdTimestampWithTimeZone result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(Boolean)} {nameof(TryParse)}({nameof(String)} value, out {nameof(TdTimestampWithTimeZone)} result)", 0, $"value = {value}");

            bool returnValue;

            returnValue = TryParse(value, (IFormatProvider)null, out result);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(Boolean)} {nameof(TryParse)}({nameof(String)} value, out {nameof(TdTimestampWithTimeZone)} result)", 0, $"return value = {returnValue}, result = {result}");

            return returnValue;
        }

        /// <summary>
        /// Converts the specified string representation of a date and time to its TdTimestampWithTimeZone. Return value indicates whether the conversion succeeded.
        /// </summary>
        /// <param name="value">A string containing a date and time to convert.</param>
        /// <param name="provider">IFormatProvider instance that supplies culture-specific parsing information about value.</param>
        /// <param name="result">When the method returns, contains the TdTimestampWithTimeZone value equivalent to the date and time contained in value, if the conversion succeeded..</param>
        /// <returns>true if value was converted successfully; otherwise, false.</returns>
        public static bool TryParse(string value, IFormatProvider provider, out TdTimestampWithTimeZone result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(Boolean)} {nameof(TryParse)}({nameof(String)} value, out {nameof(TdTimestampWithTimeZone)} result)", 0, $"value = {value}");

            bool returnValue = false;

            // Null or empty text gives false with Null. Other failures give false with MinValue.
            if (String.IsNullOrEmpty(value))
            {
                result = Null;
                returnValue = false;
            }
            else
            {
                try
                {
                    // Only ArgumentNullException and FormatException are caught. Any other
                    // exception from Parse still propagates.
                    result = Parse(value, provider);
                    returnValue = true;
                }
                catch (ArgumentNullException)
                {
                    result = MinValue;
                }                
                catch (FormatException)
                {
                    result = MinValue;                    
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"public static {nameof(Boolean)} {nameof(TryParse)}({nameof(String)} value, out {nameof(TdTimestampWithTimeZone)} result)", 0, $"return value = {returnValue}, result = {result}");

            return returnValue;
        }

        //
        //IXmlSerializable
        //

        public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"static {nameof(XmlQualifiedName)} GetXmlSchema({nameof(XmlSchemaSet)} xmlSchemaSet)", 0, $"xmlSchemaSet={xmlSchemaSet?.ToString() ?? "null"}");
            // The value is exposed to schema generation as the built-in xs:dateTime.
            var returnValue = new XmlQualifiedName("dateTime", "http://www.w3.org/2001/XMLSchema");
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"static {nameof(XmlQualifiedName)} GetXmlSchema({nameof(XmlSchemaSet)} xmlSchemaSet)", 0, $"RETURN_VALUE={returnValue.ToString()}");
            return returnValue;
        }

        // This method should never be used because the type is decorated with the XmlSchemaProviderAttribute
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            throw UtlTrace.TraceException((new System.NotImplementedException()));
        }

        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            if (reader == null)
            {
                return;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"XmlSchema {nameof(IXmlSerializable)}.ReadXml(XmlReader reader)", 
                ObjectId, $"reader={reader.ToString()}");

            // xsi:nil marks a null element. This is the counterpart of WriteXml.
            string isNull = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");

            // check for nillable = true
            if (
                    !string.IsNullOrEmpty(isNull)
                    &&
                    XmlConvert.ToBoolean(isNull)
                )
            {
                // store this value to push through during WriteXml
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), ObjectId, 
                    string.Format(CultureInfo.InvariantCulture, "isNull = {0}", isNull));
                // Only the flag is set, and the other fields keep whatever they held.
                _isNull = true;
                reader.Skip();
            }
            else
            {
                // The text is parsed with the invariant culture so that XML input does not depend
                // on the machine's locale. _isNull is not cleared on this path.
                TdTimestampWithTimeZone timestmapWithTimeZone = Parse(reader.ReadElementString(), CultureInfo.InvariantCulture);

                _internalDate = timestmapWithTimeZone._internalDate;
                _internalUtcOffset = timestmapWithTimeZone._internalUtcOffset;
                _scale = timestmapWithTimeZone._scale;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"XmlSchema {nameof(IXmlSerializable)}.ReadXml(XmlReader reader)", ObjectId);
        }
        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"void {nameof(IXmlSerializable)}.WriteXml(XmlWriter writer)", 
                ObjectId, $"writer={writer.ToString()}");

            if (_isNull)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), ObjectId, "Set nillable=\"true\"");
                // Null is written as xsi:nil="true" with no element text, which ReadXml reads back
                // as null.
                writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", XmlConvert.ToString(true));
            }
            else
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), ObjectId, 
                    string.Format(CultureInfo.InvariantCulture, "value is {0}", ToString()));
                // The XML text carries the offset and as many fractional digits as the scale.
                writer.WriteString(ToStringXml());
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"void {nameof(IXmlSerializable)}.WriteXml(XmlWriter writer)", ObjectId);
        }

        /// <summary>
        /// Internal method ParseAnsiLiteral converts AnsiLiteral to TdTimestampWithTimeZone value
        /// </summary>        
        /// <param name="value">ansi literal representation of timestamp</param>
        /// <param name="scale">expected scale</param>
        /// <returns>TdTimestampWithTimeZone value</returns>
        internal static TdTimestampWithTimeZone ParseAnsiLiteral(char[] value, int scale)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"internal static {nameof(TdTimestampWithTimeZone)} {nameof(ParseAnsiLiteral)}(char[] value, {nameof(Int32)} scale)", 0, $"value = {value}, scale = {scale}");

            // Expected layout is "yyyy-MM-dd HH:mm:ss", an optional '.' with scale digits, then a
            // sign and "hh:mm". Scale 0 gives 25 characters, and scale 6 gives 32.
            if(value.Length < 25 || value.Length > 32)
            {
                UtlTrace.TraceException(new FormatException());
            }

            int microSec = 0;
            int index = 0;

            if (scale > 0)
            {
                // The fraction starts at position 20 and has scale digits, and it is widened to
                // microseconds. At scale 3, "123" becomes 123 × 1000 = 123000.
                microSec = TeraTypeTimestamp.ConvertToInt32(value, 20, scale) * (UtlConstants.TenToPowerN_Int32)[6 - scale];
                // The sign sits right after the fraction, or at 19 when there is no fraction.
                index = 20 + scale;
            }
            else
            {
                index = 19;
            }

            // The sign applies to both parts, so "-05:30" becomes TimeSpan(-5, -30, 0), which is
            // -5 h 30 min.
            int multiplyer = (value[index] == '-') ? -1 : 1;

            int hour = TeraTypeTimestamp.ConvertToInt32(value, index + 1, 2) * multiplyer;
            int minute = TeraTypeTimestamp.ConvertToInt32(value, index + 4, 2) * multiplyer;

            TdTimestampWithTimeZone returnValue = new TdTimestampWithTimeZone(TeraTypeTimestamp.ConvertToInt32(value, 0, 4),
                TeraTypeTimestamp.ConvertToInt32(value, 5, 2),
                TeraTypeTimestamp.ConvertToInt32(value, 8, 2),
                TeraTypeTimestamp.ConvertToInt32(value, 11, 2),
                TeraTypeTimestamp.ConvertToInt32(value, 14, 2),
                TeraTypeTimestamp.ConvertToInt32(value, 17, 2),
                microSec,
                scale,
                new TimeSpan(hour, minute, 0));

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(TdTimestampWithTimeZone), $"internal static {nameof(TdTimestampWithTimeZone)} {nameof(ParseAnsiLiteral)}(char[] value, {nameof(Int32)} scale)", 0, $"return value = {returnValue}");

            return returnValue;
        }

        /// <summary>
        /// Generate TdTimestampWithTimeZone from a DBNull, DateTimeOffset or string value
        /// </summary>
        /// <param name="value">value to be converted</param>
        /// <returns>generated TdTimestampWithTimeZone</returns>
        internal static TdTimestampWithTimeZone ConvertFrom(object value)
        {
            if (value is DBNull)
            {
                return new TdTimestampWithTimeZone(true);
            }

            // The type is matched by its simple name, in upper case.
            switch(value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
            {
                case "DATETIMEOFFSET":
                    return new TdTimestampWithTimeZone((DateTimeOffset)value);
                case "STRING":
                    return Parse((string)value, CultureInfo.InvariantCulture); 
                default:
                    // Any other type, such as DateTime, is rejected here rather than converted.
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, nameof(TdTimestampWithTimeZone)));
            }
        }
    }
}
