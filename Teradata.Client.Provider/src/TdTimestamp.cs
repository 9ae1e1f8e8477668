using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents the Teradata Timestamp data type.
    /// </summary>

    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdTimestamp : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdTimestamp>, IEquatable<TdTimestamp>
    {
        private static int s_objectId;
        private int _objectId;

        private static readonly Calendar InternalCalendar = new GregorianCalendar();

        private DateTime _internalDate;

        /// <summary>
        /// True is current struct instance is a Null.
        /// </summary>
        private bool _isNull;

        /// <summary>
        /// The number of fractional digits which are relevant.
        /// </summary>
        private int _scale;

        /// <summary>
        /// Table of formats of DateTime, indexed by Scale.
        /// </summary>
        private static readonly string[] DEFAULT_FORMAT = new string[]{ "{0:yyyy-MM-dd HH:mm:ss}",
                                                                "{0:yyyy-MM-dd HH:mm:ss.f}",
                                                                "{0:yyyy-MM-dd HH:mm:ss.ff}",
                                                                "{0:yyyy-MM-dd HH:mm:ss.fff}",
                                                                "{0:yyyy-MM-dd HH:mm:ss.ffff}",
                                                                "{0:yyyy-MM-dd HH:mm:ss.fffff}",
                                                                "{0:yyyy-MM-dd HH:mm:ss.ffffff}"                                                                
                                                              };

        /// <summary>
        /// Table of formats of DateTime that XmlConvert recognizes, indexed by Scale.
        /// </summary>
        private static readonly string[] XML_DEFAULT_FORMAT = new string[]{ "{0:yyyy-MM-ddTHH:mm:ss}",
                                                                      "{0:yyyy-MM-ddTHH:mm:ss.f}",
                                                                      "{0:yyyy-MM-ddTHH:mm:ss.ff}",
                                                                      "{0:yyyy-MM-ddTHH:mm:ss.fff}",
                                                                      "{0:yyyy-MM-ddTHH:mm:ss.ffff}",
                                                                      "{0:yyyy-MM-ddTHH:mm:ss.fffff}",
                                                                      "{0:yyyy-MM-ddTHH:mm:ss.ffffff}"
                                                                    };

        /// <summary>
        /// Represents the maximum value for TdTimestamp with scale of six.
        /// </summary>
        public static readonly TdTimestamp MaxValue = new TdTimestamp(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, DateTime.MaxValue.Hour, DateTime.MaxValue.Minute, DateTime.MaxValue.Second, 999999, 6);

        /// <summary>
        /// Represents the minimum value for TdTimestamp with scale of six.
        /// </summary>
        public static readonly TdTimestamp MinValue = new TdTimestamp(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, DateTime.MinValue.Hour, DateTime.MinValue.Minute, DateTime.MinValue.Second, 0, 6);

        /// <summary>
        /// Represents the Null object
        /// </summary>
        public static readonly TdTimestamp Null = new TdTimestamp(true);

        /// <summary>
        ///  Gets id for tracing
        /// </summary>
        internal int ObjectId { get { if (_objectId == 0) { _objectId = System.Threading.Interlocked.Increment(ref s_objectId); } return _objectId; } }

        /// <summary>
        /// An internal null constructor.
        /// </summary>
        internal TdTimestamp(bool isNull)
        {
            _isNull = isNull;
            _internalDate = DateTime.MinValue;
            _objectId = 0;
            _scale = 0;
        }

        internal TdTimestamp(bool isNull, int scale) : this(isNull)
        {
            _scale = scale;
        }

        /// <summary>
        /// Internal fast path. It takes seconds and fraction as one count and does not validate
        /// scale or fraction, so callers must pass a scale from 0 to 6 and a count that fits within
        /// the minute.
        /// </summary>
        internal TdTimestamp(int year, int month, int day, int hour, int minute, int scaledSeconds, byte scale)
        {
            this._isNull = false;
            // The value is microseconds past the whole minute, seconds included, so it is the tick
            // offset from the minute. Each microsecond is 10 ticks: 1,500,000 microseconds (1.5 s)
            // becomes 15,000,000 ticks. No range check runs on it here.
            scaledSeconds *= 10; // convert microseconds to ticks (1 tick = 100 nanoseconds)
            // Seconds are left at zero because the scaled value already carries them; adding them
            // here as well would count them twice.
            DateTime tempDate = new DateTime(year, month, day, hour, minute, 0, 0, InternalCalendar, DateTimeKind.Unspecified);
            this._internalDate = new DateTime(tempDate.Ticks + scaledSeconds, DateTimeKind.Unspecified);
            this._scale = scale;
            _objectId = 0;
        }

        /// <summary>
        /// Initialize TdTimestamp with year, month, day. In scale of six.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        public TdTimestamp(int year, int month, int day)
            : this(year, month, day, 0, 0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Initialize TdTimestamp with year, month, day, hour, minute, second. In scale of six.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        public TdTimestamp(int year, int month, int day, int hour, int minute, int second)
            : this(year, month, day, hour, minute, second, 0, 0)
        {
        }

        /// <summary>
        /// Initialize TdTimestamp with year, month, day, hour, minute, second, microsecond. In scale of six.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        /// <param name="microsecond"></param>
        public TdTimestamp(int year, int month, int day, int hour, int minute, int second, int microsecond) : this(year, month, day, hour, minute, second, microsecond, 6)
        {
            //recalculate scale if necessary
            this._scale = TdDateAndTimeUtil.CalculateScaleOfTimestamp(TdDateAndTimeUtil.CalculateFractionOfSecond(this._internalDate.Ticks));
        }

        /// <summary>
        /// Initialize TdTimestamp with year, month, day, hour, minute, second, microsecond, scale
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        /// <param name="microsecond"></param>
        /// <param name="scale"></param>
        public TdTimestamp(int year, int month, int day, int hour, int minute, int second, int microsecond, int scale)
        {
            // Both checks run before any DateTime is built, so a bad scale or microsecond is
            // reported as such and not as a calendar range error.
            TdDateAndTimeUtil.AssertScale(scale, "TdTimestamp");
            TdDateAndTimeUtil.AssertMicrosecond(microsecond, "TdTimestamp");

            DateTime tempDate;
            long tempTicks;
            try
            {
                // Milliseconds are zero here; the fraction is added as ticks afterwards by
                // AddFractionToTime, which also applies the scale.
                tempDate = new DateTime(year, month, day, hour, minute, second, 0, InternalCalendar, DateTimeKind.Unspecified);
            }
            catch (ArgumentOutOfRangeException exp)
            {
                // Calendar range errors are rethrown with the type's own message, while the
                // original stays as the inner exception.
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(
                                                    StringTable.Instance.GetString("TdDateAndTimeArgumentsOutOfRange", "TdTimestamp"),
                                                    exp)
                                             );
            }

            tempTicks = TdDateAndTimeUtil.AddFractionToTime(tempDate.Ticks, microsecond, scale, "TdTimestamp");
            tempDate = new DateTime(tempTicks, DateTimeKind.Unspecified);

            _internalDate = tempDate;
            _scale = scale;
            _isNull = false;
            _objectId = 0;
        }

        /// <summary>
        /// Initialize TdTimestamp with DateTime, if the DateTime contains more fractional digits than six, extran digits are ignored.
        /// </summary>
        /// <param name="dateTime"></param>
        public TdTimestamp(DateTime dateTime)
        {
            // Scale is taken from the fraction actually present in the DateTime ticks. More than
            // six digits means sub-microsecond ticks, which the type cannot hold.
            int tempScale = TdDateAndTimeUtil.CalculateScaleOfTimestamp(TdDateAndTimeUtil.CalculateFractionOfSecond(dateTime.Ticks));
            if (tempScale > 6)
            {
                //truncate datetimeticks and then calculate scale and fraction then use new datetime
                long myDateTimeTicks = TdDateAndTimeUtil.AdjustForScale(dateTime.Ticks, 6);
                _internalDate = new DateTime(myDateTimeTicks, DateTimeKind.Unspecified);
                _scale = 6;
            }
            else
            {
                _scale = tempScale;
                // Kind is always reset to Unspecified. A Utc or Local DateTime keeps its clock
                // reading, but its kind is dropped.
                _internalDate = new DateTime(dateTime.Ticks, DateTimeKind.Unspecified);
            }
            _isNull = false;
            _objectId = 0;
        }

        /// <summary>
        /// Initialize TdTimestamp with DateTime and scale
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="scale"></param>
        public TdTimestamp(DateTime dateTime, int scale)
        {
            TdDateAndTimeUtil.AssertScale(scale, "TdTimestamp");
            // Ticks past the given scale are cut, so the stored date never carries digits the
            // scale does not show.
            long myDateTimeTicks = TdDateAndTimeUtil.AdjustForScale(dateTime.Ticks, scale);
            _internalDate = new DateTime(myDateTimeTicks, DateTimeKind.Unspecified);
            _scale = scale;
            _isNull = false;
            _objectId = 0;
        }
        #region private/internal methods

        /// <summary>
        /// check whether the value is null.
        /// </summary>
        /// <param name="value"></param>
        private static void AssertIsNotNull(TdTimestamp value)
        {
            // Shared guard for the component getters and the DateTime conversion: reading a part
            // of the Null value throws and does not return DateTime.MinValue.
            if (value._isNull)
                throw UtlTrace.TraceException(new TdException("TdDateAndTimeNull", "TdTimestamp"));
        }

        #endregion

        #region Properties
        /// <summary>
        /// True if current instance is null.
        /// </summary>
        public bool IsNull
        {
            get
            {
                // IsNull does not guard against null, because callers must be able to test before
                // reading other members.
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public Boolean get_IsNull", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public Boolean get_IsNull", 0, "RETURN_VALUE = {0}", _isNull);
                return _isNull;
            }
        }

        /// <summary>
        /// Gets the value of the Year component of the TdTimestamp.
        /// </summary>
        public int Year
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Year", ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Year", ObjectId, "RETURN_VALUE = {0}", _internalDate.Year);
                return _internalDate.Year;
            }
        }

        /// <summary>
        /// Gets the value of the Month component of the TdTimestamp.
        /// </summary>
        public int Month
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Month", ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Month", ObjectId, "RETURN_VALUE = {0}", _internalDate.Month);
                return _internalDate.Month;
            }
        }

        /// <summary>
        /// Gets the value of the Day component of the TdTimestamp.
        /// </summary>
        public int Day
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Day", ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Day", ObjectId, "RETURN_VALUE = {0}", _internalDate.Day);
                return _internalDate.Day;
            }
        }

        /// <summary>
        /// Gets the value of the Hour component of the TdTimestamp.
        /// </summary>
        public int Hour
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Hour", ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Hour", ObjectId, "RETURN_VALUE = {0}", _internalDate.Hour);
                return _internalDate.Hour;
            }
        }

        /// <summary>
        /// Gets the value of the Second component of the TdTimestamp.
        /// </summary>
        public int Second
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Second", ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Second", ObjectId, "RETURN_VALUE = {0}", _internalDate.Second);
                return _internalDate.Second;
            }
        }

        public int Microsecond
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Microsecond", ObjectId);
                AssertIsNotNull(this);
                // A tick is 100 ns, so dividing the fraction's ticks by 10 gives microseconds:
                // 1,234,560 ticks becomes 123456. The result is below 1,000,000, so the int cast
                // cannot lose digits.
                long microsec = TdDateAndTimeUtil.CalculateFractionOfSecond(this._internalDate.Ticks) / 10;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Microsecond", ObjectId, "RETURN_VALUE = {0}", microsec);
                return unchecked((int)microsec);
            }
        }

        /// <summary>
        /// Gets the value of the Minute component of the TdTimestamp.
        /// </summary>
        public int Minute
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Minute", ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Minute", ObjectId, "RETURN_VALUE = {0}", _internalDate.Minute);
                return _internalDate.Minute;
            }
        }

        public DateTime Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public DateTime get_Value", ObjectId);
                AssertIsNotNull(this);
                DateTime tempDate = this._internalDate;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public DateTime get_Value", ObjectId, "RETURN VALUE = {0}", tempDate);
                return tempDate;
            }
        }

        /// <summary>
        /// Returns the scale of this value
        /// </summary>
        public int Scale
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Scale", ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public Int32 get_Scale", ObjectId, "return value = {0}", _scale);
                return _scale;
            }
        }

        /// <summary>
        /// Convert the TdTimestamp to string
        /// </summary>
        /// <returns></returns>
        internal string ToStringInternal()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TdTimestamp", "private String ToStringInternal()", ObjectId);
            // The scale indexes the format table directly. It must stay from 0 to 6, or the lookup
            // throws IndexOutOfRangeException.
            String returnToString = String.Format(CultureInfo.InvariantCulture, DEFAULT_FORMAT[this._scale], this._internalDate);
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdTimestamp", "private String ToStringInternal()", ObjectId, "return value = {0}", returnToString);
            return returnToString;
        }

        internal string ToStringInternal(int scale)
        {
            // Unlike the overload without a scale, this one checks its scale argument before using
            // it as a table index.
            TdDateAndTimeUtil.AssertScale(scale, "TdTimestamp");
            return String.Format(CultureInfo.InvariantCulture, DEFAULT_FORMAT[scale], this._internalDate);
        }

        internal string ToStringXml()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TdTimestamp", "private String ToStringXml()", ObjectId);
            // Same scale indexing as the display format, but with the 'T' separator that
            // XmlConvert and the xs:dateTime type expect.
            String returnToString = String.Format(CultureInfo.InvariantCulture, XML_DEFAULT_FORMAT[this._scale], this._internalDate);
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdTimestamp", "private String ToStringXml()", ObjectId, "return value = {0}", returnToString);
            return returnToString;
        }

        internal int InternalScale
        {
            get
            {
                return _scale;
            }
        }

        internal static TdTimestamp ParseAnsiLiteral(char[] value, int scale)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "internal static TdTimestamp ParseAnsiLiteral(char[] value, Int32 scale)", 0, "value = {0}, scale = {1}", value, scale);

            // The traced exception is built but not thrown, so input of the wrong length goes on
            // to the fixed-offset reads below.
            if (value.Length < 19 || value.Length > 26)
                UtlTrace.TraceException(new FormatException());

            int microsecond = 0;
            if (scale > 0)
                microsecond = TeraTypeTimestamp.ConvertToInt32(value, 20, scale) * UtlConstants.TenToPowerN_Int32[6 - scale];

            // The fixed offsets assume the layout yyyy-MM-dd HH:mm:ss[.ffffff]: year at 0, month
            // at 5, day at 8, hour at 11, minute at 14, second at 17.
            TdTimestamp r = new TdTimestamp(
                TeraTypeTimestamp.ConvertToInt32(value, 0, 4),
                TeraTypeTimestamp.ConvertToInt32(value, 5, 2),
                TeraTypeTimestamp.ConvertToInt32(value, 8, 2),
                TeraTypeTimestamp.ConvertToInt32(value, 11, 2),
                TeraTypeTimestamp.ConvertToInt32(value, 14, 2),
                TeraTypeTimestamp.ConvertToInt32(value, 17, 2), 
                microsecond,
                (int)(byte)scale);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "internal static TdTimestamp ParseAnsiLiteral(char[] value, Int32 scale)", 0, "return value = {0}", r);
            return r;
        }

        #endregion

        #region operators

        /// <summary>
        ///  explicit conversion from TdDate to TdTimestamp
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static explicit operator TdTimestamp(TdDate value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static explicit operator TdTimestamp(TdDate value)", 0, "value = {0}", value);
            if (value.IsNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static explicit operator TdTimestamp(TdDate value)", 0, "return value is null");
                return Null;
            }

            // A TdDate becomes midnight of that day through the three-argument constructor, so the
            // scale is 0.
            TdTimestamp r = new TdTimestamp(value.Year, value.Month, value.Day);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static explicit operator TdTimestamp(TdDate value)", 0, "return value = {0}", r);
            return r;
        }

        /// <summary>
        ///  explicit conversion from DateTime to TdTimestamp
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static explicit operator TdTimestamp(DateTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static explicit operator TdTimestamp(DateTime value)", 0, "value = {0}", value);

            TdTimestamp r = new TdTimestamp(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static explicit operator TdTimestamp(DateTime value)", 0, "return value = {0}", r);
            return r;
        }

        /// <summary>
        ///  explicit conversion from TdTimestamp to DateTime
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static explicit operator DateTime(TdTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static implicit operator DateTime(TdTimestamp value)", 0, "value = {0}", value);
            if (value.IsNull)
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeNull", "TdTimestamp")));

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static implicit operator DateTime(TdTimestamp value)", 0, "return value = {0}", value._internalDate);
            // The stored date always has Unspecified kind and at most six fractional digits, so a
            // round trip from a DateTime may lose both.
            return value._internalDate;
        }

        /// <summary>
        /// explicit conversion from TdTimestamp to TdPeriodTimestamp
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static explicit operator TdPeriodTimestamp(TdTimestamp value)
        {
            try
            {
                // The period ends one time granule after the value, where the granule's size
                // depends on this value's scale. Adding past the maximum date turns into
                // TdPeriodBadConversion.
                return new TdPeriodTimestamp(value, value + PeriodUtility.ONE_TIME_GRANULE[value.Scale]);
            }
            catch (OverflowException exp)
            {
                throw UtlTrace.TraceException(new TdException(exp,
                                                              "TdPeriodBadConversion",
                                                              "TdTimestamp",
                                                              "TdPeriodTimestamp")
                                             );
            }
        }

        #endregion

        #region IConvertible conversions

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "Boolean")
                                                )
                                         );
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "Byte")
                                                )
                                         );
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "Char")
                                                )
                                         );
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "DateTime IConvertible.ToDateTime(IFormatProvider provider)", ObjectId);
            AssertIsNotNull(this);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "DateTime IConvertible.ToDateTime(IFormatProvider provider)", ObjectId, "return value = {0}", this._internalDate);
            return this._internalDate;
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "Decimal")
                                                )
                                         );
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "Double")
                                                )
                                         );
        }

        Int16 IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "Int16")
                                                )
                                         );
        }

        Int32 IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "Int32")
                                                )
                                         );
        }

        Int64 IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "Int64")
                                                )
                                         );
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "SByte")
                                                )
                                         );
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "Single")
                                                )
                                         );
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == null)
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));

            // Only the type itself, DateTime and String are supported; every other target type
            // throws InvalidCastException.
            if (conversionType == typeof(TdTimestamp))
                return this;

            // Goes through ToDateTime, so a Null value throws there and does not return a default
            // date.
            if (conversionType == typeof(DateTime))
                return ((IConvertible)this).ToDateTime(provider);

            // For Null this returns the null display string instead of throwing, unlike the
            // DateTime path.
            if (conversionType == typeof(String))
                return this.ToString(provider);

            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", conversionType.FullName)
                                                )
                                         );
        }

        UInt16 IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "UInt16")
                                                )
                                         );
        }

        UInt32 IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "UInt32")
                                                )
                                         );
        }

        UInt64 IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(
                                                StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimestamp", "UInt64")
                                                )
                                         );
        }

        #endregion

        #region IComparable Interface

        public int CompareTo(TdTimestamp other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Int32 CompareTo(TdTimestamp other)", ObjectId, "other={0}", other);
            int iReturn = 0;

            // Handle two nulls.
            if (this.IsNull && other.IsNull)
            {
                iReturn = 0;
            }

            // Handle first value null.
            else if (this.IsNull)
            {
                iReturn = -1;
            }

            // Handle second value null.
            else if (other.IsNull)
            {
                iReturn = 1;
            }

            // Both values are non-null.
            else
            {
                // Only the stored date is compared; scale is ignored, so 12:00:00.5 at scale 1
                // equals 12:00:00.500000 at scale 6.
                if (this._internalDate == other._internalDate)
                {
                    iReturn = 0;
                }
                else if (this._internalDate > other._internalDate)
                {
                    iReturn = 1;
                }
                else
                {
                    iReturn = -1;
                }
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Int32 CompareTo(TdTimestamp other)", ObjectId, "RETURN_VALUE={0}", iReturn);
            return iReturn;
        }

        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);
            int iReturn;

            // A null reference sorts before any instance, including TdTimestamp.Null, as
            // IComparable asks.
            if (obj == null)
            {
                iReturn = 1;
            }
            else if (obj is TdTimestamp ts)
            {
                iReturn = CompareTo(ts);
            }
            else
            {
                // Objects of any other type, DateTime included, are rejected rather than
                // converted.
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdInvalidType", "TdTimestamp")));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Int32 CompareTo(Object obj)", ObjectId, "RETURN_VALUE={0}", iReturn);
            return iReturn;

        }

        #endregion

        #region Equality Comparison Methods
        /// <summary>
        /// Hash Code of current object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // All Null values hash alike, and hashing on the date alone keeps equal values equal
            // in hash, since Equals also ignores scale.
            if (this.IsNull)
            {
                return 0;
            }
            else
            {
                return _internalDate.GetHashCode();
            }
        }

        /// <summary>
        /// Compares this instance to a specified object and returns an indication of their relative values. 
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Boolean Equals(Object obj)", ObjectId, "obj={0}",obj);
            bool returnToEquals;

            if (obj is TdTimestamp ts)
            {
                // Equality goes through CompareTo, so two Null values are equal here, while the
                // relational operators treat Null as incomparable.
                returnToEquals = this.CompareTo(ts) == 0;
            }
            else
            {
                returnToEquals = false;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Boolean Equals(Object obj)", ObjectId, "RETURN_VALUE={0}", returnToEquals);
            return returnToEquals;

        }

        /// <summary>
        /// Compares this instance to a specified object and returns an indication of their relative values. 
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns></returns>
        public bool Equals(TdTimestamp other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Boolean Equals(TdTimestamp other)", ObjectId, "other={0}",other);
            bool returnToEquals = (this.CompareTo(other) == 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Boolean Equals(TdTimestamp other)", ObjectId, "RETURN_VALUE={0}",returnToEquals);
            return returnToEquals;
        }

        /// <summary>
        /// compares two TdTimestamp returns an integer value
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static int Compare(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Int32 Compare(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}",left,right);
            int returnToCompare = left.CompareTo(right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Int32 Compare(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}",returnToCompare);
            return returnToCompare;
        }

        /// <summary>
        /// compares two TdTimestamp returns a boolean value
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left and right are equal;otherwise false</returns>
        public static bool Equals(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean Equals(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}",left,right);
            bool returnFromEquals = left.CompareTo(right) == 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean Equals(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}",returnFromEquals);
            return returnFromEquals;
        }

        /// <summary>
        /// compares two TdTimestamp returns a boolean value
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left and right are Not equal;otherwise false</returns>
        public static bool NotEquals(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean NotEquals(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}",left,right);
            bool returnFromNotEquals = left.CompareTo(right) != 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean NotEquals(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}",returnFromNotEquals);
            return returnFromNotEquals;
        }

        /// <summary>
        /// compares two TdTimestamp returns a boolean value
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left is greater than right; otherwise false</returns>
        public static bool GreaterThan(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean GreaterThan(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            bool returnFromGreaterThan = left > right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean GreaterThan(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromGreaterThan);
            return returnFromGreaterThan;
        }

        /// <summary>
        /// compares two TdTimestamp returns a boolean value
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left is greater than or equal to right; otherwise false</returns>
        public static bool GreaterThanOrEqual(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean GreaterThanOrEqual(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            bool returnFromGreaterThanOrEqual = left >= right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean GreaterThanOrEqual(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromGreaterThanOrEqual);
            return returnFromGreaterThanOrEqual;
        }

        /// <summary>
        /// compares two TdTimestamp returns a boolean value
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left is less than right; otherwise false</returns>
        public static bool LessThan(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean LessThan(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            bool returnFromLessThan = left < right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean LessThan(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromLessThan);
            return returnFromLessThan;
        }

        /// <summary>
        /// compares two TdTimestamp returns a boolean value
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left is less than or equal to right; otherwise false</returns>
        public static bool LessThanOrEqual(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean LessThanOrEqual(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            bool returnFromLessThanOrEqual = left <= right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean LessThanOrEqual(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromLessThanOrEqual);
            return returnFromLessThanOrEqual;
        }

        /// <summary>
        /// compares two TdTimestamp for equality
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left and right are equal; otherwise false</returns>
        public static bool operator ==(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator ==(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            // Unlike the relational operators, == gives true for two Nulls and != gives true for
            // Null against a value.
            bool returnFromEquality = left.CompareTo(right) == 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator ==(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromEquality);
            return returnFromEquality;
        }

        /// <summary>
        /// compares two TdTimestamp for inequality
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left and right are Not equal; otherwise false</returns>
        public static bool operator !=(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator !=(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            bool returnFromInequality = left.CompareTo(right) != 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator !=(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromInequality);
            return returnFromInequality;
        }

        /// <summary>
        /// compares two TdTimestamp; false if either is null
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left is greater than right; otherwise false</returns>
        public static bool operator >(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator >(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            bool returnFromOperator;
            // Any Null operand makes the relational operators false, so neither a < b nor a >= b
            // holds when one side is Null.
            if (left.IsNull || right.IsNull)
            {
                returnFromOperator = false;
            }
            else
            {
                returnFromOperator = left.CompareTo(right) == 1;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator >(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromOperator);
            return returnFromOperator;
        }

        /// <summary>
        /// compares two TdTimestamp; false if either is null
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left is greater than or equal to right; otherwise false</returns>
        public static bool operator >=(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator >=(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            bool returnFromOperator;
            if (left.IsNull || right.IsNull)
            {
                returnFromOperator = false;
            }
            else
            {
                returnFromOperator = left.CompareTo(right) != -1;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator >=(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromOperator);
            return returnFromOperator;
        }

        /// <summary>
        /// compares two TdTimestamp; false if either is null
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left is less than right; otherwise false</returns>
        public static bool operator <(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator <(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            bool returnFromOperator;
            if (left.IsNull || right.IsNull)
            {
                returnFromOperator = false;
            }
            else
            {
                returnFromOperator = left.CompareTo(right) == -1;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator <(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromOperator);
            return returnFromOperator;
        }

        /// <summary>
        /// compares two TdTimestamp; false if either is null
        /// </summary>
        /// <param name="left">left value to compare</param>
        /// <param name="right">right value to compare</param>
        /// <returns>true if left is less than or equal to right; otherwise false</returns>
        public static bool operator <=(TdTimestamp left, TdTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator <=(TdTimestamp left, TdTimestamp right)", 0, "left={0} right={1}", left, right);
            bool returnFromOperator;
            if (left.IsNull || right.IsNull)
            {
                returnFromOperator = false;
            }
            else
            {
                returnFromOperator = left.CompareTo(right) != 1;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "Static Boolean operator <=(TdTimestamp left, TdTimestamp right)", 0, "RETURN_VALUE={0}", returnFromOperator);
            return returnFromOperator;
        }
        #endregion

        #region Arithmetic
        /// <summary>
        /// Adds the specified TdTimestamp with TimeSpan and return the result
        /// </summary>
        /// <param name="timeSpan">source timespan</param>
        /// <returns>TdTimestamp</returns>
        public TdTimestamp Add(System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Add(TimeSpan timeSpan)", ObjectId, "timeSpan = {0}", timeSpan.ToString());
            if (this._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Add(TimeSpan timeSpan)", ObjectId, "return value is Null");
                return Null;
            }
            TdTimestamp timestampReturn = this + timeSpan;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Add(TimeSpan timeSpan)", ObjectId, "return value = {0}", timestampReturn);
            return timestampReturn;
        }

        public TdTimestamp Add(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Add(TdIntervalDayToSecond interval)", ObjectId, "interval = {0}", interval);
            TdTimestamp myRet = Null;
            // Null on either side gives Null, and no exception is raised.
            if ((!this.IsNull) && (!interval.IsNull))
                myRet = this + interval.InternalTimespan;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Add(TdIntervalDayToSecond interval)", ObjectId, "return value = {0}", myRet);
            return myRet;
        }

        public TdTimestamp Add(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Add(TdIntervalYearToMonth interval)", ObjectId, "interval = {0}", interval);
            TdTimestamp myRet = Null;
            if ((!this.IsNull) && (!interval.IsNull))
                myRet = this.AddMonths(interval.TotalMonths);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Add(TdIntervalYearToMonth interval)", ObjectId, "return value = {0}", myRet);
            return myRet;
        }

        /// <summary>
        /// Subtracts the specified duration from this instance.
        /// </summary>
        /// <param name="timeSpan">timeSpan</param>
        /// <returns>TdTimestamp</returns>
        public TdTimestamp Subtract(System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Subtract(TimeSpan timeSpan)", ObjectId, "timeSpan = {0}", timeSpan.ToString());
            if (this._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Subtract(TimeSpan timeSpan)", ObjectId, "return value is Null");
                return Null;
            }
            TdTimestamp timestampReturn = this - timeSpan;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Subtract(TimeSpan timeSpan)", ObjectId, "return value = {0}", timestampReturn);
            return timestampReturn;
        }

        public TdTimestamp Subtract(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Subtract(TdIntervalYearToMonth interval)", ObjectId, "interval = {0}", interval);
            TdTimestamp myRet = Null;
            if ((!this.IsNull) && (!interval.IsNull))
                myRet = this.AddMonths(-interval.TotalMonths);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Subtract(TdIntervalYearToMonth interval)", ObjectId, "return value = {0}", myRet);
            return myRet;
        }

        public TdTimestamp Subtract(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Subtract(TdIntervalDayToSecond interval)", ObjectId, "interval = {0}", interval);
            TdTimestamp myRet = Null;
            // Subtracting uses the negated span, so the scale adjustment in operator + applies
            // here too.
            if ((!this.IsNull) && (!interval.IsNull))
                myRet = this + interval.InternalTimespan.Negate();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp Subtract(TdIntervalDayToSecond interval)", ObjectId, "return value = {0}", myRet);
            return myRet;
        }

        /// <summary>
        /// Returns a new TdTimestamp that adds the specified number of years to the value of this instance
        /// </summary>
        /// <param name="years">number of years</param>
        /// <returns>TdTimestamp</returns>
        public TdTimestamp AddYears(int years)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp AddYears(Int32 years)", ObjectId, "years = {0}", years);

            if (this._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp AddYears(Int32 years)", ObjectId, "return value is Null");
                return Null;
            }

            DateTime tempDate;
            TdTimestamp returnFromAddYears;
            try
            {
                // A year step that leaves the DateTime range becomes OverflowException, matching
                // the other arithmetic.
                tempDate = this._internalDate.AddYears(years);
            }
            catch (ArgumentOutOfRangeException exp)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdTimestamp"), exp));
            }
            returnFromAddYears = new TdTimestamp(tempDate, this._scale);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp AddYears(Int32 years)", ObjectId, "return value = {0}", returnFromAddYears);
            return returnFromAddYears;
        }

        /// <summary>
        /// Returns a new TdTimestamp that adds the specified number of months to the value of this instance
        /// </summary>
        /// <param name="months">number of months</param>
        /// <returns>TdTimestamp</returns>
        public TdTimestamp AddMonths(int months)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp AddMonths(Int32 months)", ObjectId, "months = {0}", months);

            if (this._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp AddMonths(Int32 months)", ObjectId, "return value is Null");
                return Null;
            }

            DateTime tempDate;
            TdTimestamp returnFromAddMonths;
            try
            {
                tempDate = this._internalDate.AddMonths(months);
            }
            catch (ArgumentOutOfRangeException exp)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdTimestamp"), exp));
            }
            returnFromAddMonths = new TdTimestamp(tempDate, this._scale);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public TdTimestamp AddMonths(Int32 months)", ObjectId, "return value = {0}", returnFromAddMonths);
            return returnFromAddMonths;
        }


        /// <summary>
        /// Adds the specified timespan with TdTimestamp and return the result
        /// </summary>
        /// <param name="timestamp">source TdTimestamp</param>
        /// <param name="span">source timespan</param>
        /// <returns>TdTimestamp</returns>
        public static TdTimestamp operator +(TdTimestamp timestamp, System.TimeSpan span)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdTimestamp timestamp, TimeSpan span)", 0, "timestamp = {0}, span = {1}", timestamp, span.ToString());
            
            if (timestamp._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdTimestamp timestamp, TimeSpan span)", 0, "return value is Null");
                return Null;
            }
            
            DateTime tempDate;
            // The span is first cut to microsecond precision, so sub-microsecond ticks in a
            // TimeSpan never reach the stored date.
            System.TimeSpan tempTimeSpan = new System.TimeSpan(TdDateAndTimeUtil.AdjustToMaxScale(span.Ticks));

            try
            {
                tempDate = timestamp._internalDate + tempTimeSpan;
            }
            catch (ArgumentOutOfRangeException exp)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdTimestamp"), exp));
            }

            // if there is sub seconds then the value need to be set to proper value based on scale
            long myDateTimeTicks = TdDateAndTimeUtil.AdjustForScale(tempDate.Ticks, timestamp.Scale);
            tempDate = new DateTime(myDateTimeTicks, DateTimeKind.Unspecified);

            // The result always keeps the left operand's scale; adding never increases it.
            TdTimestamp newDateTime = new TdTimestamp(tempDate, timestamp.Scale);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdTimestamp timestamp, TimeSpan span)", 0, "return value = {0}", newDateTime);
            return newDateTime;
        }

        public static TdTimestamp operator +(TdTimestamp timestamp, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdTimestamp timestamp, TdIntervalYearToMonth interval)", 0, "timestamp = {0}, interval = {1}", timestamp, interval);
            TdTimestamp myRet = Null;
            if ((!timestamp._isNull) && (!interval.IsNull))
                myRet = timestamp.AddMonths(interval.TotalMonths);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdTimestamp timestamp, TdIntervalYearToMonth interval)", 0, "return value = {0}", myRet);
            return myRet;
        }

        public static TdTimestamp operator +(TdIntervalYearToMonth interval, TdTimestamp timestamp)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdIntervalYearToMonth interval, TdTimestamp timestamp)", 0, "interval = {0}, timestamp = {1}", interval, timestamp);
            TdTimestamp myRet = Null;
            if ((!timestamp._isNull) && (!interval.IsNull))
                myRet = timestamp.AddMonths(interval.TotalMonths);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdIntervalYearToMonth interval, TdTimestamp timestamp)", 0, "return value = {0}", myRet);
            return myRet;
        }

        public static TdTimestamp operator +(TdTimestamp timestamp, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdTimestamp timestamp, TdIntervalDayToSecond interval)", 0, "timestamp = {0}, interval = {1}", timestamp, interval);
            TdTimestamp myRet = Null;
            if ((!timestamp._isNull) && (!interval.IsNull))
                myRet = timestamp + interval.InternalTimespan;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdTimestamp timestamp, TdIntervalDayToSecond interval)", 0, "return value = {0}", myRet);
            return myRet;
        }

        public static TdTimestamp operator +(TdIntervalDayToSecond interval, TdTimestamp timestamp)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdIntervalDayToSecond interval, TdTimestamp timestamp)", 0, "interval = {0}, timestamp = {1}", interval, timestamp);
            TdTimestamp myRet = Null;
            if ((!timestamp._isNull) && (!interval.IsNull))
                myRet = timestamp + interval.InternalTimespan;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator +(TdIntervalDayToSecond interval, TdTimestamp timestamp)", 0, "return value = {0}", myRet);
            return myRet;
        }

        /// <summary>
        /// Subtracts the specified timespan from TdTimestamp and return the result
        /// </summary>
        /// <param name="timestamp">source TdTimestamp</param>
        /// <param name="span">source timespan</param>
        /// <returns>TdTimestamp</returns>
        public static TdTimestamp operator -(TdTimestamp timestamp, System.TimeSpan span)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator -(TdTimestamp date, TimeSpan span)", 0, "date = {0}, span = {1}", timestamp, span.ToString());
            if (timestamp._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator -(TdTimestamp date, TimeSpan span)", 0, "return value is Null");
                return Null;
            }

            TdTimestamp tempTimestamp;
            try
            {
                // Defined through operator + with the negated span, so it gets the same truncation
                // to scale. Negating TimeSpan.MinValue throws OverflowException, which this catch
                // does not handle.
                tempTimestamp = timestamp + span.Negate();
            }
            catch (ArgumentOutOfRangeException exp)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDateAndTimeArithmeticOperation", "TdTimestamp"), exp));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator -(TdTimestamp date, TimeSpan span)", 0, "return value = {0}", tempTimestamp);
            return tempTimestamp;

        }

        /// <summary>
        /// Subtracts two TdTimestamp objects yielding a TimeSpan result
        /// </summary>
        /// <param name="leftOperand">first timestamp objects</param>
        /// <param name="rightOperand">second timestamp objects</param>
        /// <returns>TimeSpan</returns>
        public static System.TimeSpan operator -(TdTimestamp leftOperand, TdTimestamp rightOperand)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TimeSpan operator -(TdTimestamp leftOperand, TdTimestamp rightOperand)", 0, "leftOperand = {0}, rightOperand = {1}", leftOperand, rightOperand);
            
            // Unlike the other arithmetic, a difference with a Null operand throws and does not
            // give Null, because TimeSpan has no null value.
            if (leftOperand._isNull || rightOperand._isNull)
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeNullArgument")));
            // The plain tick difference; the scales of the two operands play no part.
            System.TimeSpan returnToOperator = leftOperand._internalDate - rightOperand._internalDate;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TimeSpan operator -(TdTimestamp leftOperand, TdTimestamp rightOperand)", 0, "return value = {0}", returnToOperator);

            return returnToOperator;
        }

        public static TdTimestamp operator -(TdTimestamp timestamp, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator -(TdTimestamp timestamp, TdIntervalYearToMonth interval)", 0, "timestamp = {0}, interval = {1}", timestamp, interval);
            TdTimestamp myRet = Null;
            if ((!timestamp._isNull) && (!interval.IsNull))
                myRet = timestamp.AddMonths(-interval.TotalMonths);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator -(TdTimestamp timestamp, TdIntervalYearToMonth interval)", 0, "return value = {0}", myRet);
            return myRet;
        }

        public static TdTimestamp operator -(TdTimestamp timestamp, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator -(TdTimestamp timestamp, TdIntervalDayToSecond interval)", 0, "timestamp = {0}, interval = {1}", timestamp, interval);
            TdTimestamp myRet = Null;
            if ((!timestamp._isNull) && (!interval.IsNull))
                myRet = timestamp + interval.InternalTimespan.Negate();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp operator -(TdTimestamp timestamp, TdIntervalDayToSecond interval)", 0, "return value = {0}", myRet);
            return myRet;
        }
        #endregion

        /// <summary>
        /// Returns a string representation of this object instance, using the default format (YYYY-MM-DD HH:MM:SS[.ffffff]).
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public override string ToString()", ObjectId);
            if (this._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public override string ToString()", ObjectId, "value returned = Null");
                return StringTable.Instance.GetString("TdNumerics_NULL_String");
            }
            String returnValue = ToStringInternal();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public override string ToString()", ObjectId, "return value = {0}", returnValue);
            return returnValue;
        }

        /// <summary>
        /// Returns a string representation of the current instance using the specified format
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public String ToString(IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public String ToString(IFormatProvider provider)", ObjectId);
            String returnValue = ToString(null, provider);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public String ToString(IFormatProvider provider)", ObjectId, "return value = {0}", returnValue);
            return returnValue;
        }

        /// <summary>
        /// Returns a string representation of the current instance using the specified format
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public String ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public String ToString(String format)", ObjectId);
            String returnValue = ToString(format, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public String ToString(String format)", ObjectId, "return value = {0}", returnValue);
            return returnValue;
        }

        /// <summary>
        ///       Returns a String representation of the current instance.
        /// </summary>
        /// <param name="format">
        ///  'G', 'L', 'l', 'u', 'r', 'R', 'H', 'd', 'D', 'f', 'F', 'g', 'm', 'M', 's', 't', 'T', 'y', 'Y', and null reference (Nothing in Visual Basic).
        /// </param>
        /// <param name="formatProvider">
        ///  This parameter specifies culture-specific formatting for Date and time.
        /// </param>
        /// <returns>
        ///  A String representation of the current instance .
        /// </returns>
        /// <remarks>
        ///     Grammar  Description 
        ///     G or null reference (Nothing in Visual Basic)   The general format (YYYY-MM-DD HH:MM:SS[.ffffff]), for example 1999-01-08 04:05:06.123456. This is the default.
        ///     L or l   The general format (YYYY-MM-DD HH:MM:SS[.ffffff]), wrapped in a TIMESTAMP literal.
        ///     u  Universal time format without time converted to local time, sortable; for example, 1999-01-08 04:05:06Z.
        ///     r or R   The RFC 1123 pattern, for example, Fri, 08 Jan 1999 04:05:06 GMT.
        ///     H  Date and time in full pattern, for example, January 8, 1999 04:05:06 AM.
        ///     d  Short date pattern, for example, 1/8/1999.
        ///     D  Long date pattern, for example, January 8, 1999.
        ///     f  Full date and time pattern (short time), for example, January 8, 1999 4:05 AM.
        ///     F  Full date and time pattern (long time), for example, January 8, 1999 4:05:06 AM.
        ///     g  General date and time pattern (short time), for example, 1/8/1999 4:05 AM.
        ///     m or M   Month Day pattern, for example, January 8.
        ///     s  Sortable date and time pattern, for example, 1999-01-08T04:05:06.
        ///     t  Short time pattern, for example, 4:05 AM.
        ///     T  Long time pattern, for example,  4:05:06 AM.
        ///     y or Y   Year month pattern, for example, January, 1999.
        /// </remarks>
        public string ToString(String format, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public String ToString(String format, IFormatProvider formatProvider)", ObjectId, "format = {0}", format);

            // Only the first character picks the format; a null or empty format means 'G'.
            char formatChar = string.IsNullOrEmpty(format) ? 'G' : format[0];
            char[] validator = { 'G', 'L', 'l', 'u', 'r', 'R', 'H', 'd', 'D', 'f', 'F', 'g', 'm', 'M', 's', 't', 'T', 'y', 'Y' };

            // The specifier is checked before the null test, so a bad format throws even for Null.
            if (!Array.Exists(validator, x => formatChar == x))
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
            }

            String returnFormatValue;
            if (this._isNull) // return null
            {
                returnFormatValue = StringTable.Instance.GetString("TdNumerics_NULL_String");
            }
            else
            {
                System.Text.StringBuilder myStringBuilder = new System.Text.StringBuilder();
                switch (formatChar)
                {
                    //The general format(YYYY-MM-DD HH:MM:SS[.ffffff]), for example 1999-01-08 04:05:06.123456. This is the default.
                    case 'G':
                        returnFormatValue = ToStringInternal();
                        break;

                    //The general format (YYYY-MM-DD HH:MM:SS[.ffffff]), wrapped in a TIMESTAMP literal.
                    case 'l':
                    case 'L':
                        returnFormatValue = String.Format(CultureInfo.InvariantCulture, "TIMESTAMP'{0}'", ToStringInternal());
                        break;

                    //Universal time format without time convert to local time, sortable; for example, 1999-01-08 04:05:06Z.
                    case 'u':
                        // 'u' writes the stored clock reading with a Z suffix and no time zone
                        // conversion, since the stored kind is Unspecified.
                        myStringBuilder.Append(this._internalDate.ToString("yyyy-MM-dd HH:mm:ss", formatProvider));
                        myStringBuilder.Append("Z");
                        returnFormatValue = myStringBuilder.ToString();
                        break;

                    //RFC 1123 pattern, for example, Fri, 08 Jan 1999 04:05:06 GMT.
                    case 'r':
                    case 'R':
                        // RFC 1123 output always uses invariant names and ignores the given
                        // provider, so day and month names stay in English.
                        myStringBuilder.Append(this._internalDate.ToString("ddd, dd MMM yyyy HH:mm:ss ", DateTimeFormatInfo.InvariantInfo));
                        myStringBuilder.Append("GMT");
                        returnFormatValue = myStringBuilder.ToString();
                        break;

                    //Date and time in full pattern, for example, January 8, 1999 04:05:06 PM.
                    case 'H':
                        // 'H' maps to DateTime's general 'G' pattern, because this type's own 'G'
                        // is the fixed literal form.
                        returnFormatValue = this._internalDate.ToString("G", formatProvider);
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
                        // The whole format string, not just its first character, is passed on to
                        // DateTime, so extra characters after the letter reach DateTime.ToString.
                        returnFormatValue = this._internalDate.ToString(format, formatProvider);
                        break;

                    default:
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
                }
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public String ToString(String format, IFormatProvider provider)", ObjectId, "return value= {0}", returnFormatValue);
            return returnFormatValue;
        }

        /// <summary>
        /// Convert a string to equvalent TdTimestamp
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TdTimestamp Parse(string value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp Parse(String value)", 0, "value = {0}",value);
            // Parse without a provider uses the current culture, so date order and separators
            // depend on the thread's culture.
            TdTimestamp returnFromParse = Parse(value, DateTimeFormatInfo.CurrentInfo);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp Parse(String value)", 0, "return value = {0}", returnFromParse);
            return returnFromParse;
        }

        /// <summary>
        /// Convert a string to equvalent TdTimestamp
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TdTimestamp Parse(string value, IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp Parse(String value, IFormatProvider provider)", 0, "value = {0}", value);
            if (value == null)
                throw UtlTrace.TraceException(new ArgumentNullException("value"));
            TdDateAndTimeUtil.AssertEmptyString(value, "TdTimestamp");

            // if the value is null return 
            if (value.ToUpperInvariant() == "NULL")
                return Null;

            // get the date and time from the string
            value = TdDateAndTimeUtil.GetDateAndTimeFromLiteral(value, "TIMESTAMP");

            // check for proper delimiter that DateTime will support (This method will throw a FormatException if the Delimiter is present)
            TdDateAndTimeUtil.AssertValidSubSecondsInString(value, "TdTimestamp");

            //DateTime and Timestamp are same with diffrence in scale
            try
            {
                // DateTime.Parse is used only for the calendar parts; its fraction is dropped and
                // taken again from the text below, so precision and scale come from the digits as
                // written.
                DateTime retValue = DateTime.Parse(value, provider);

                long microSeconds;
                int scale;

                // The scale is the count of digits after the '.', so "…05.120" gives scale 3 and
                // keeps the trailing zero that DateTime would lose.
                TdDateAndTimeUtil.CalculateFractionAndScale(value, ".", out microSeconds, out scale);
                TdTimestamp returnFromParse = new TdTimestamp(retValue.Year, retValue.Month, retValue.Day, retValue.Hour, retValue.Minute, retValue.Second, unchecked((int)microSeconds), scale);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static TdTimestamp Parse(String value, IFormatProvider provider)", 0, "return value = {0}", returnFromParse);
                return returnFromParse;
            }
            catch (FormatException exception)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimestamp"), exception));
            }
            catch (ArgumentOutOfRangeException exception)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimestamp"), exception));
            }
        }

        /// <summary>
        /// Convert a string to equvalent TdTimestamp
        /// </summary>
        /// <param name="value"></param>
        /// <param name="result">New TdTimestamp, representing date and time </param>
        /// <returns></returns>
        public static bool TryParse(String value, out TdTimestamp result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static Boolean TryParse(String value, out TdTimestamp result)", 0, "value = {0}", value);
            bool returnValue = TryParse(value, null, out result);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static Boolean TryParse(String value, out TdTimestamp result)", 0, "return value = {0}, result = {1}", returnValue, result);
            return returnValue;
        }

        /// <summary>
        /// Convert a string to equvalent TdTimestamp
        /// </summary>
        /// <param name="value"></param>
        /// <param name="result"> New TdTimestamp, representing date and time </param>
        /// Return true if success; otherwise false.
        public static bool TryParse(String value, IFormatProvider provider, out TdTimestamp result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "public static Boolean TryParse(String value, IFormatProvider provider, out TdTimestamp result)", 0, "value = {0}", value);
            bool returnValue = false;
            // A null or empty string gives Null with false, while a failed parse gives MinValue
            // with false, so the result on failure depends on the input.
            if (string.IsNullOrEmpty(value))
            {
                result = Null;
                returnValue = false;
            }
            else
            {
                try
                {
                    result = Parse(value, provider);
                    returnValue = true;
                }
                catch (ArgumentException)
                {
                    result = MinValue;
                }
                catch (FormatException)
                {
                    result = MinValue;
                }

            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "public static Boolean TryParse(String value, IFormatProvider provider, out TdTimestamp result)", 0, "RETURN_VALUE={0}, result = {1}", returnValue, result);
            return returnValue;
        }

        #region IXmlSerializable 
        /// <summary>
        /// Return xmlSchema defined by w3c. It will be used in GetXmlSchema
        /// </summary>
        /// <param name="xmlSchemaSet"></param>
        /// <returns></returns>
        public static System.Xml.XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "xmlSchemaSet={0}", (xmlSchemaSet != null ? xmlSchemaSet.ToString() : "null"));
            // Maps the type to the XML Schema dateTime type, which is why writing uses the 'T'
            // format.
            System.Xml.XmlQualifiedName xmlQualifiedName = new System.Xml.XmlQualifiedName("dateTime", "http://www.w3.org/2001/XMLSchema");// defined in w3c.xsd
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "RETURN_VALUE={0}", xmlQualifiedName.ToString());
            return (xmlQualifiedName);
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader={0}",reader.ToString());
            // An xsi:nil attribute set to true marks Null; the element is skipped in that
            // case.
            string value = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
            if (!String.IsNullOrEmpty(value) && (XmlConvert.ToBoolean(value)))
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, "TdTimestamp", ObjectId, String.Format(CultureInfo.InvariantCulture, "isNull = {0}", value));
                this._isNull = true;
                reader.Skip();
            }
            else
            {
                // Parsing uses the invariant culture so the 'T' form written by WriteXml reads
                // back the same on any machine.
                TdTimestamp parsedValue = Parse(reader.ReadElementString(), CultureInfo.InvariantCulture);
                // Only the date and scale are copied; the null flag is not reset, so reading into
                // a Null instance leaves it marked Null.
                this._internalDate = parsedValue._internalDate;
                this._scale = parsedValue._scale;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimestamp", "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer={0}", writer.ToString());
            if (this._isNull == true)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, "TdTimestamp", ObjectId, "Set nillable=\"true\"");
                writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
            }
            else
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, "TdTimestamp", ObjectId, String.Format(CultureInfo.InvariantCulture, "value is {0}", this.ToString()));
                // Writes the scale-length XML form, so the number of fractional digits survives a
                // round trip.
                writer.WriteString(this.ToStringXml());
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimestamp", "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);
        }

        #endregion

    } // TdTimestamp
}
