using System;
using System.Xml;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This represent TIME data type of Teradata.
    /// This is immutable and hashable.
    /// </summary> 
    [Serializable]
    [XmlSchemaProviderAttribute("GetXmlSchema")]
    public struct TdTime : IComparable, System.Data.SqlTypes.INullable, IXmlSerializable,
        IFormattable, IConvertible,
        IComparable<TdTime>, IEquatable<TdTime>
    {
        private const String TYPESTRING = "TdTime";

        private const int MIN_ANSI_TIME_FORMAT = 8;

        private const int MAX_ANSI_TIME_FORMAT = 15;

        private const String DATETIME_SCHEMA_NAME = "dateTime";

        private static readonly String[] DEFAULT_FORMAT = new String[] {
            "{0:d2}:{1:d2}:{2:d2}",
            "{0:d2}:{1:d2}:{2:d2}.{3:d1}",
            "{0:d2}:{1:d2}:{2:d2}.{3:d2}",
            "{0:d2}:{1:d2}:{2:d2}.{3:d3}",
            "{0:d2}:{1:d2}:{2:d2}.{3:d4}",
            "{0:d2}:{1:d2}:{2:d2}.{3:d5}",
            "{0:d2}:{1:d2}:{2:d2}.{3:d6}"};

        // object ID counter, used for logging
        private static int s_objectId;

        // object ID, used for logging
        private int _objectId;

        // internal value expressed in number of ticks
        private TimeSpan _internalTime;

        // true if null, false otherwise
        private bool _isNull;

        // represent scale
        private int _scale;

        /// <summary>
        /// MaxValue represent the largest acceptable Time value in 
        /// Teradata Database. 
        /// </summary>
        public static readonly TdTime MaxValue;
        public static readonly TdTime MinValue;
        public static readonly TdTime Null;

        /// <summary>
        /// Gets the object ID, used for logging.
        /// </summary>
        internal Int32 ObjectId
        {
            get
            {
                // The ID is assigned on first read. Because TdTime is a struct, copies made before
                // that first read each receive their own ID. A copy made afterwards shares the ID.
                if (0 == _objectId)
                {
                    // Interlocked keeps IDs unique when instances are read on several threads.
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// Private constructor that creates an instance 
        /// of TIME value and set the specified value Null.
        /// </summary>
        /// <param name="isNull">
        /// Indicates whether the TIME value is Null.
        /// </param>
        private TdTime(bool isNull)
        {
            _isNull = isNull;
            _internalTime = new TimeSpan(0, 0, 0);
            _objectId = 0;
            _scale = 0;
        }

        /// <summary>
        /// This keeps the scale even for a Null value, so a Null can still carry the column's scale
        /// through InternalScale.
        /// </summary>
        internal TdTime(bool isNull, int scale)
        {
            _isNull = isNull;
            _internalTime = new TimeSpan(0, 0, 0);
            _objectId = 0;
            _scale = scale;
        }

        internal TdTime(int hour,
                        int minute,
                        int scaledSeconds,
                        byte scale)
        {
            _isNull = false;
            // scaledSeconds carries whole seconds plus the fraction, all in microseconds, so
            // multiplying by TICKSPERMICROSECOND turns it into ticks. For example, 12.5 seconds
            // arrives as 12500000. This constructor runs no range checks, so callers must pass an
            // hour, minute and second total that already lies within one day.
            scaledSeconds *= TdDateAndTimeUtil.TICKSPERMICROSECOND;
            TimeSpan hourMinute =
                new TimeSpan(hour, minute, 0);

            // Hour and minute go through TimeSpan, and the seconds are added as raw ticks, so a
            // scaledSeconds of 60 seconds or more carries into the minute rather than failing.
            _internalTime = new TimeSpan(hourMinute.Ticks + scaledSeconds);
            _scale = scale;
            _objectId = 0;
        }

        /// <summary>
        /// This constructor creates an instance of TdTime 
        /// and setting the specified value.
        /// </summary>
        /// <param name="hour">
        /// The hour of the day. 
        /// Possible value is from 0 to 23.
        /// </param>
        /// <param name="minute">
        /// The minute portion of a time. 
        /// Possible value is from 0 to 59.
        /// </param>
        /// <param name="second">
        /// The second portion of a time.
        /// Possible value is from 0 to 59.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If any of the specified parameter is not within possible value. 
        /// </exception>
        public TdTime(int hour,
                      int minute,
                      int second)
            :
            this(hour, minute, second, 0, 0)
        { }

        /// <summary>
        ///  This constructor creates an instance of TdTime
        ///  and setting the specified value.
        /// </summary>
        /// <param name="hour">
        /// The hour of the day. 
        /// Possible value is from 0 to 23.
        /// </param>
        /// <param name="minute">
        /// The minute portion of a time. 
        /// Possible value is from 0 to 59.
        /// </param>
        /// <param name="second">
        /// The second portion of a time.
        /// Possible value is from 0 to 59.
        /// </param>
        /// <param name="microsecond">
        /// The fractional portion of a time in microsecond.
        /// Possible value is from 0 to 999999.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If any of the specified parameter is not within possible value. 
        /// </exception>
        public TdTime(int hour,
                      int minute,
                      int second,
                      int microsecond)
            :
            this(hour, minute, second, microsecond, 6)
        {
            // The chained constructor validated and stored the value with scale 6. Here the scale
            // is narrowed to the number of digits the stored fraction actually needs. A
            // microsecond of 0 always gives scale 0.
            if (microsecond > 0)
            {
                _scale = TdDateAndTimeUtil.CalculateScaleOfTimestamp(TdDateAndTimeUtil.CalculateFractionOfSecond(_internalTime.Ticks));
            }
            else
            {
                _scale = 0;
            }
        }

        /// <summary>
        /// This constructor creates an instance of TdTime
        /// and setting the specified value.
        /// </summary>
        /// <param name="hour">
        /// The hour of the day. 
        /// Possible value is from 0 to 23.
        /// </param>
        /// <param name="minute">
        /// The minute portion of a time. 
        /// Possible value is from 0 to 59.
        /// </param>
        /// <param name="second">
        /// The second portion of a time.
        /// Possible value is from 0 to 59.
        /// </param>
        /// <param name="microsecond">
        /// The fractional portion of a time in microsecond.
        /// Possible value is from 0 to 999999.
        /// </param>
        /// <param name="scale">
        /// The number of digits of fractional second preceded by Decimal Point.
        /// Possible value is from 0 to 6.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If any of the specified parameter is not within possible value.
        /// </exception>
        public TdTime(int hour,
                      int minute,
                      int second,
                      int microsecond,
                      int scale)
        {
            TdDateAndTimeUtil.AssertMicrosecond(microsecond, TYPESTRING);
            TdDateAndTimeUtil.AssertScale(scale, TYPESTRING);
            TdDateAndTimeUtil.AssertTimeComponents(hour, minute, second, TYPESTRING);

            _objectId = 0;

            // The fraction is merged with the whole-second ticks according to scale. The combined
            // value is checked again below, because only the separate components were
            // range-checked above.
            long value = TdDateAndTimeUtil.AddFractionToTime(
               new TimeSpan(hour, minute, second).Ticks,
               microsecond,
               scale,
               TdTime.TYPESTRING);
            _internalTime = new TimeSpan(value);
            // This runs after the fraction is added, so a value that passes the component checks
            // but exceeds the allowed time range is still rejected.
            TdDateAndTimeUtil.AssertTime(_internalTime, TYPESTRING);
            _isNull = false;
            _scale = scale;
        }

        /// <summary>
        /// This constructor creates an instance of TdTime
        /// and setting the specified value.
        /// </summary>
        /// <param name="value">
        /// The specified TimeSpan for TdTime instance.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If the specified value is not within possible value.
        /// </exception>
        public TdTime(TimeSpan value)
        {
            TdDateAndTimeUtil.AssertTime(value, TYPESTRING);
            _objectId = 0;
            _isNull = false;
            _internalTime = value;
            long fraction =
                TdDateAndTimeUtil.CalculateFractionOfSecond(value.Ticks);
            if (fraction == 0)
            {
                _scale = 0;
            }
            else
            {
                _scale =
                    TdDateAndTimeUtil.CalculateScaleOfTimestamp(fraction);
            }
        }

        /// <summary>
        /// This constructor creates an instance of TdTime
        /// and assigned the specified value.
        /// </summary>
        /// <param name="value">
        /// The specified TimeSpan for TdTime instance.
        /// </param>
        /// <param name="scale">
        /// The number of digit of fractional portion of a second.
        /// Possible value is from 0 to 6.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If the specified value is not within possible value.
        /// </exception>
        public TdTime(TimeSpan value,
                      int scale)
        {
            TdDateAndTimeUtil.AssertScale(scale, TYPESTRING);
            TdDateAndTimeUtil.AssertTime(value, TYPESTRING);
            _objectId = 0;
            _isNull = false;
            _internalTime = value;
            // The stored ticks are the ones adjusted for scale, not the TimeSpan passed in, so
            // fractional digits beyond scale do not survive in _internalTime.
            long nTickOut =
                TdDateAndTimeUtil.AdjustForScale(value.Ticks, scale);
            _internalTime = new TimeSpan(nTickOut);
            _scale = scale;
        }

        // parse string in teradata ansi format
        // only acceptable state since char[] parameter can be set to null
        internal static TdTime ParseAnsiLiteral(char[] value, int scale)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, TYPESTRING,
                "internal static TdTime ParseAnsiLiteral(char[] value, Int32 scale)", 0,
                "value = {0}, scale = {1}", value, scale);

            if (value.Length < MIN_ANSI_TIME_FORMAT || value.Length > MAX_ANSI_TIME_FORMAT)
            {
                UtlTrace.TraceException(new FormatException());
            }

            Int32 microsecond = 0;
            // for the purpose of further operation it is necessary to make sure microsecond 
            // is expressed in six digits.
            if (scale > 0)
            {
                // The fraction digits start at index 9, just after "HH:MM:SS.". They are scaled up
                // to MAX_MSECOND_SCALE digits so that the constructor always receives
                // microseconds. For example, with scale 3 the digits "123" become 123 * 10^3 =
                // 123000.
                microsecond = TeraTypeTimestamp.ConvertToInt32(value, 9, scale)
                    * UtlConstants.TenToPowerN_Int32[TdDateAndTimeUtil.MAX_MSECOND_SCALE - scale];
            }

            // Hour, minute and second are read at the fixed offsets 0, 3 and 6. The separator
            // characters at offsets 2 and 5 are not inspected here. Range checks come from the
            // public constructor.
            TdTime returnValue = new TdTime(TeraTypeTimestamp.ConvertToInt32(value, 0, 2),   // hour
                                            TeraTypeTimestamp.ConvertToInt32(value, 3, 2),   // minute
                                            TeraTypeTimestamp.ConvertToInt32(value, 6, 2),   // second 
                                            microsecond,  // microsecond
                                            scale);  // scale
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, TYPESTRING,
                "internal static TdTime ParseAnsiLiteral(char[] value, Int32 scale)", 0, 
                "return value = {0}", returnValue);
            return returnValue;
        }

        // this function assumes the value is in ANSI TIME format
        // and all converted to String based on ANSI
        // format
        internal String ToStringInternal()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, TYPESTRING,
                "private String InternalToString()", this.ObjectId);
            String returnValue = ToStringInternal(_scale);
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, TYPESTRING,
                "private String InternalToString()", this.ObjectId, 
                "return value = {0}", returnValue);
            return returnValue;
        }

        /// <summary>
        /// scale indexes DEFAULT_FORMAT, so it must lie between 0 and 6. Every public constructor
        /// asserts this.
        /// </summary>
        internal String ToStringInternal(int scale)
        {
            if (0 == scale)
            {
                return String.Format(CultureInfo.InvariantCulture,
                                     DEFAULT_FORMAT[0],
                                     _internalTime.Hours,
                                     _internalTime.Minutes,
                                     _internalTime.Seconds);
            }
            else
            {
                // Dividing the microseconds truncates the fraction to scale digits rather than
                // rounding it. For example, 123456 with scale 3 becomes 123 and prints as
                // "12:34:56.123". The Microsecond property throws if the instance is Null.
                String output = String.Format(CultureInfo.InvariantCulture,
                                              DEFAULT_FORMAT[scale],
                                              _internalTime.Hours,
                                              _internalTime.Minutes,
                                              _internalTime.Seconds,
                                              this.Microsecond
                                              / UtlConstants.TenToPowerN_Int32[TdDateAndTimeUtil.MAX_MSECOND_SCALE - scale]);

                return output;
            }
        }

        private static void AssertIsNotNull(TdTime value)
        {
            if (value._isNull)
            {
                
                throw UtlTrace.TraceException(
                    new TdException("TdDateAndTimeNull",
                                    new object[] { TYPESTRING }));
            }

        }

        //-----------------------------------------------------

        /// <summary>
        /// This property indicates whether current value is Null.
        /// </summary>
        public bool IsNull
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                    "public Boolean get_IsNull", this.ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public Boolean get_IsNull", this.ObjectId, 
                    "RETURN_VALUE = {0}", _isNull);
                return _isNull;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// This property provides hour value for this instance.
        /// </summary>
        public int Hour
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Hour", this.ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Hour", this.ObjectId, 
                    "RETURN_VALUE = {0}", _internalTime.Hours);
                return _internalTime.Hours;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// This property provides minute value for this instance.
        /// </summary>
        public int Minute
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Second", this.ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Second", this.ObjectId, 
                    "RETURN_VALUE = {0}", _internalTime.Minutes);
                return _internalTime.Minutes;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// This property provides second value for this instance.
        /// </summary>
        public int Second
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Second", this.ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Second", this.ObjectId, 
                    "RETURN_VALUE = {0}", _internalTime.Seconds);
                return _internalTime.Seconds;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// This property provides microsecond value for this value.
        /// </summary>
        public int Microsecond
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Microsecond", this.ObjectId);
                AssertIsNotNull(this);
                // Ticks finer than one microsecond are dropped by the integer division.
                long returnValue = TdDateAndTimeUtil.CalculateFractionOfSecond(_internalTime.Ticks) / TdDateAndTimeUtil.TICKSPERMICROSECOND;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Microsecond", this.ObjectId, 
                    "RETURN_VALUE = {0}", returnValue);
                return (int)returnValue;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// This property returns value of this instance.
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                    "public DateTime Value", ObjectId);

                // validate current state of TIME instance
                AssertIsNotNull(this);

                // return value
                TimeSpan returnValue = _internalTime;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public DateTime Value", ObjectId, "RETURN VALUE = {0}", returnValue);
                return returnValue;
            }
        }




        /// <summary>
        /// This property gets scale of the Time value.
        /// return value is the number of digit on fractional second.
        /// It ranges from 0 to 6.
        /// </summary>
        /// <exception cref="TdException">
        /// If current state of this instance is null.
        /// </exception>
        public int Scale
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Scale", ObjectId);
                AssertIsNotNull(this);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public Int32 get_Scale", ObjectId, 
                    "return value = {0}", _scale);
                return _scale;
            }
        }

        /// <summary>
        /// This property gets scale of the Time value.
        /// This may contain null value.
        /// </summary>
        internal int InternalScale
        {
            get
            {
                // Unlike Scale, this does not assert non-Null, so it can be read on Null
                // instances.
                return _scale;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// This operator converts a TimeSpan to a TdTime instance.
        /// </summary>
        /// <param name="value">
        /// The TimeSpan for the resulting instance.
        /// </param>
        public static explicit operator TdTime(TimeSpan value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static explicit operator TdTime(TimeSpan value)", 0,
                "value= {0}", value.ToString());
            // The check also runs inside the constructor. The constructor derives the scale from
            // the fraction.
            TdDateAndTimeUtil.AssertTime(value, TYPESTRING);
            TdTime returnValue = new TdTime(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public static explicit operator TdTime(TimeSpan value)", 0, 
                "return value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// This operator converts TdTime to TimeSpan for this instance.
        /// </summary>
        /// <param name="value">
        /// The TdTime for converting.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// value is Null. 
        /// </exception>
        public static explicit operator TimeSpan(TdTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static implicit operator TimeSpan(TdTime value)", 0,
                "value = {0}", value);

            // throw exception if Null
            if (value.IsNull)
            {
                // This conversion throws ArgumentNullException, whereas Value and ToTimeSpan throw
                // TdException for the same Null state.
                throw UtlTrace.TraceException(
                    new ArgumentNullException(
                        StringTable.Instance.GetString("TdDateAndTimeNull",
                                                       new object[] { TYPESTRING })));
            }
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public static implicit operator TimeSpan(TdTime value)", 0,
                "return value = {0}", value._internalTime.ToString());
            return value._internalTime;
        }

        //-----------------------------------------------------

        public static explicit operator TdTimeWithTimeZone (TdTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static explicit operator TdTimeWithTimeZone(TdTime value)", 0, 
                "value = {0}", value);
            TdTimeWithTimeZone returnValue;
            // no conversion done if value is Null
            if (value.IsNull)
            {
                returnValue = TdTimeWithTimeZone.Null;
            }
            else
            {
                // The time is carried over with its scale and a zero offset.
                returnValue = new TdTimeWithTimeZone(value._internalTime, value._scale, new TimeSpan(0, 0, 0));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public static explicit operator TdTimeWithTimeZone(TdTime value)", 0, 
                "value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        public static explicit operator TdPeriodTime(TdTime value)
        {
            try
            {
                // The period ends one granule of the value's own scale after the value. A Null
                // value throws from the Scale property before this point. A range failure while
                // forming the end is reported as a TdException.
                return new TdPeriodTime(value, value + PeriodUtility.ONE_TIME_GRANULE[value.Scale]);
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                throw UtlTrace.TraceException(
                    new TdException(e, "TdPeriodBadConversion",
                                    new object[] { "TdTime", "TdPeriodTime" }));
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// This function implements IConvertible interface for TdTime
        /// </summary>
        // Summary:
        //     Returns the System.TypeCode for the implementing type.
        //
        // Returns:
        //     The type code of the implementing type.
        /// <remarks>Internal use only.</remarks>
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent Boolean
        //     value using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     A Boolean value equivalent to the value of the implementing type.
        /// <remarks>Internal use only.</remarks>
        Boolean IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "Boolean"})));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent 8-bit unsigned
        //     integer using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     An 8-bit unsigned integer equivalent to the value of the implementing type.
        /// <remarks>Internal use only.</remarks>
        Byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] {  "TdTime", "Byte" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent Unicode character
        //     using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     A Unicode character equivalent to the value of the implementing type.
        /// <remarks>Internal use only.</remarks>
        Char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "Char" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support.
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent System.DateTime
        //     using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     A System.DateTime equivalent to the value of the implementing type.
        /// <remarks>Internal use only.</remarks>
        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "DateTime" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent System.Decimal
        //     number using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     A System.Decimal number equivalent to the value of the implementing type.
        //
        // Exceptions:
        //   System.InvalidCastException:
        //     This conversion is not supported. Implementations of System.IConvertible
        //     that must support this conversion should return the correct value instead
        //     of throwing this exception.
        /// <remarks>Internal use only.</remarks>
        Decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] {  "TdTime", "Decimal" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support.
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent double-precision
        //     floating-point number using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     A double-precision floating-point number equivalent to the value of the implementing
        //     type.
        /// <remarks>Internal use only.</remarks>
        Double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "Double" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent 16-bit signed
        //     integer using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     An 16-bit signed integer equivalent to the value of the implementing type.
        //
        // Exceptions:
        //   System.InvalidCastException:
        //     This conversion is not supported. Implementations of System.IConvertible
        //     that must support this conversion should return the correct value instead
        //     of throwing this exception.
        /// <remarks>Internal use only.</remarks>
        Int16 IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "Int16" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent 32-bit signed
        //     integer using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     An 32-bit signed integer equivalent to the value of the implementing type.
        /// <remarks>Internal use only.</remarks>
        Int32 IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "Int32" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent 64-bit signed
        //     integer using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     An 64-bit signed integer equivalent to the value of the implementing type.
        //
        // Exceptions:
        //   System.InvalidCastException:
        //     This conversion is not supported. Implementations of System.IConvertible
        //     that must support this conversion should return the correct value instead
        //     of throwing this exception.
        /// <remarks>Internal use only.</remarks>
        Int64 IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "Int64" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent 8-bit signed
        //     integer using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     An 8-bit signed integer equivalent to the value of the implementing type.
        //
        // Exceptions:
        //   System.InvalidCastException:
        //     This conversion is not supported. Implementations of System.IConvertible
        //     that must support this conversion should return the correct value instead
        //     of throwing this exception.
        /// <remarks>Internal use only.</remarks>
        SByte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "SByte" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent single-precision
        //     floating-point number using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     A single-precision floating-point number equivalent to the value of the implementing
        //     type.
        /// <remarks>Internal use only.</remarks>
        Single IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "Single" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface string and TimeSpan supported
        /// Used internally and should not be used directly.
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an System.Object
        //     of the specified type using the specified culture-specific formatting information.
        //
        // Parameters:
        //   conversionType:
        //     The type to which to convert the value.
        //
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     A System.Object of the type conversionType whose value is equivalent to the
        //     value of this object.
        //
        // Exceptions:
        //   System.ArgumentNullException:
        //     The conversion type is null.
        //
        //   System.InvalidCastException:
        //     This conversion is not supported. Implementations of System.IConvertible
        //     that must support this conversion should return the correct value instead
        //     of throwing this exception.
        /// <remarks>Internal use only.</remarks>
        Object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (null == conversionType)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
            }

            if (typeof(TdTime) == conversionType)
            {
                // Conversion to the same type returns a boxed copy of this value.
                return this;
            }
            else if (typeof(String) == conversionType)
            {
                // This formats with the "G" layout, which matches ToString().
                return ToString(provider);
            }
            else if (typeof(TimeSpan) == conversionType)
            {
                // This throws for a Null instance.
                return ToTimeSpan();
            }
            else
            {
                throw UtlTrace.TraceException(
                    new InvalidCastException(
                        StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                       new object[] { "TdTime", conversionType.FullName })));
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent 16-bit unsigned
        //     integer using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     An 16-bit unsigned integer equivalent to the value of the implementing type.
        /// <remarks>Internal use only.</remarks>
        UInt16 IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "UInt16" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent 32-bit unsigned
        //     integer using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     An 32-bit unsigned integer equivalent to the value of the implementing type.
        /// <remarks>Internal use only.</remarks>
        UInt32 IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "UInt32" })));
        }

        //-----------------------------------------------------

        /// <summary>
        /// Implemented for IConvertible interface, not support
        /// </summary>
        // Summary:
        //     Converts the value of the implementing type to an equivalent 64-bit unsigned
        //     integer using the specified culture-specific formatting information.
        //
        // Parameters:
        //   provider:
        //     An implementation of the System.IFormatProvider interface. It may be used
        //     to supply culture-specific information for the conversion.
        //
        // Returns:
        //     An 64-bit unsigned integer equivalent to the value of the implementing type.
        //
        // Exceptions:
        //   System.InvalidCastException:
        //     This conversion is not supported. Implementations of System.IConvertible
        //     that must support this conversion should return the correct value instead
        //     of throwing this exception.
        /// <remarks>Internal use only.</remarks>
        UInt64 IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion",
                                                   new object[] { "TdTime", "UInt64" })));
        }

        /// <summary>
        /// This function compares its value with specified value and returns an integer
        /// indicating whether this instance is less than, equal to or greater than the specified
        /// value
        /// </summary>
        /// <param name=other>
        /// TdTime instance will be compared with.
        /// </param>
        /// <returns>
        /// (less than zero)     This instance is less than specified value,
        /// (zero) This instance is the same as specified value,
        /// (greater than zero) This instance is greater than specified value
        /// </returns>
        public int CompareTo(TdTime other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Int32 CompareTo(TdTime other)", this.ObjectId,
                "other={0}", other);

            // Scale is ignored: two values with equal ticks compare equal even when their scales
            // differ. GetHashCode follows the same rule, so equal values hash alike.
            Int32 returnValue = 0;

            // Null instance is smaller than other values
            // Comparing Null instance to Null returns 0
            if ((this.IsNull) && (other.IsNull))
            {
                returnValue = 0;
            }
            else if (this.IsNull)
            {
                returnValue = -1;
            }
            else if (other.IsNull)
            {
                returnValue = 1;
            }
            // Performs a comparison
            else if (this._internalTime == other._internalTime)
            {
                returnValue = 0;
            }
            else if (this._internalTime > other._internalTime)
            {
                returnValue = 1;
            }
            else
            {
                // Only -1, 0 or 1 are ever returned. The relational operators below rely on these
                // exact values.
                returnValue = -1;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Int32 CompareTo(TdTime other)", this.ObjectId,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// This function compares its value with specified value and returns an integer
        /// indicating whether this instance is less than, equal to or greater than the specified
        /// value
        /// </summary>
        /// <param name=obj>
        /// TdTime instance will be compared with.
        /// </param>
        /// <returns>
        /// (less than zero)     This instance is less than specified value,
        /// (zero) This instance is the same as specified value,
        /// (greater than zero) This instance is greater than specified value or 
        /// specified value is Null
        /// </returns>
        public int CompareTo(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);
            Int32 returnValue;
            if (null == obj)
            {
                // A null reference sorts below any TdTime. Any other non-TdTime type throws
                // ArgumentException.
                returnValue = 1;
            }
            else if (obj is TdTime)
            {
                TdTime dt = (TdTime)obj;
                returnValue = CompareTo(dt);
            }
            else
            {
                throw UtlTrace.TraceException(
                    new ArgumentException(
                        StringTable.Instance.GetString("TdInvalidType", new
                                                       object[] { TYPESTRING })));
            }            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Int32 CompareTo(Object obj)", ObjectId, 
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Returns the value of this instance as an hash code
        /// </summary>
        /// <returns>
        /// returns value of this instance as hash code.
        /// </returns>
        public override int GetHashCode()
        {
            if (IsNull)
            {
                // Every Null hashes to 0, which matches CompareTo treating all Nulls as equal.
                return 0;
            }
            else
            {
                return _internalTime.GetHashCode();
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// This function compares its value with specified value and returns a Boolean
        /// indicating whether this instance equals to specified value
        /// </summary>
        /// <param name=obj>
        /// TdTime instance will be compared with.
        /// </param>
        /// <returns>
        /// True if this instance equals to specified instance, 
        /// false otherwise.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Boolean Equals(Object obj)", ObjectId, "obj={0}", obj);
            Boolean returnValue;
            // An object of any other type, including null, is simply unequal and does not throw,
            // unlike CompareTo(Object).
            if (obj is TdTime)
            {
                TdTime dt = (TdTime)obj;
                returnValue = (CompareTo(dt) == 0);
            }
            else
            {
                returnValue = false;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Boolean Equals(Object obj)", ObjectId, 
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// This function compares its value with specified value and returns a Boolean
        /// indicating whether this instance equals to specified value
        /// </summary>
        /// <param name=other>
        /// TdTime instance will be compared with.
        /// </param>
        /// <returns>
        /// True if this instance equals to specified instance, 
        /// false otherwise.
        /// </returns>
        public Boolean Equals(TdTime other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Boolean Equals(TdTime other)", ObjectId,
                "other={0}", other);
            Boolean returnValue = (CompareTo(other) == 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Boolean Equals(TdTime other)", ObjectId, 
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// This function compares its left and right to return an integer
        /// value indication whether Left is less than,
        /// equal to or greater than right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (less than zero) if Left is less than right
        /// (zero) if Left equals right
        /// (greater than zero), if Left is greater than right
        /// Null is taken as smallest value among possible values
        /// </returns>
        public static int Compare(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING, 
                "Static Int32 Compare(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            int returnValue = left.CompareTo(right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING, 
                "Static Int32 Compare(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// This function compares its left and right value to return a Boolean
        /// indicating whether Left equals to right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left equals right
        /// (false), if Left does not equal right
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean Equals(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean Equals(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue = (left.CompareTo(right) == 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean Equals(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// NotEquals, built in function to compare Left to Right.
        /// Name for this function is reserved for Operator !=.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left does not equal right
        /// (false), if left equals right
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean NotEquals(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean NotEquals(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue = (left.CompareTo(right) != 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean NotEquals(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function to return a Boolean indicating whether Left is greater than
        /// Right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left is greater than right.
        /// (false) if Left is not greater than right.
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean GreaterThan(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean GreaterThan(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
             Boolean returnValue = left > right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean GreaterThan(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function to return a Boolean indicating whether Left is greater than
        /// or equals Right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left is greater than or equals right.
        /// (false) if Left is not greater than or equals right.
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean GreaterThanOrEqual(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean GreaterThanOrEqual(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue = left >= right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean GreaterThanOrEqual(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function to return a Boolean indicating whether Left is less than
        /// Right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left is less than right.
        /// (false) if Left is not less than right.
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean LessThan(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean LessThan(TdTime left, TdTime right)", 0, 
                "left={0} right={1}", left, right);
            Boolean returnValue = left < right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean LessThan(TdTime left, TdTime right)", 0, 
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function to return a Boolean indicating whether Left is less than
        /// or equals Right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left is less than or equals right.
        /// (false) if Left is not less than or equals right.
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean LessThanOrEqual(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean LessThanOrEqual(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue = left <= right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean LessThanOrEqual(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Operator to compare its left and right value to return a Boolean
        /// indicating whether Left equals to right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left equals right
        /// (false), if Left does not equal right
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean operator ==(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator ==(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue = (left.CompareTo(right) == 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator ==(TdTime left, TdTime right)", 0, 
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// operator ! built in function to compare Left to Right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left does not equal right
        /// (false), if left equals right
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean operator !=(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator !=(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue = (left.CompareTo(right) != 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator !=(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Operator to return a Boolean indicating whether Left is greater than
        /// Right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left is greater than right.
        /// (false) if Left is not greater than right.
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean operator >(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING, 
                "Static Boolean operator >(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue;
            // The relational operators return false whenever either side is Null. This differs
            // from CompareTo, where Null sorts lowest, so Compare and < can disagree on Null.
            if (left.IsNull || right.IsNull)
            {
                returnValue = false;
            }
            else
            {
                returnValue = (1 == left.CompareTo(right));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING, 
                "Static Boolean operator >(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Operator to return a Boolean indicating whether Left is greater
        /// or equals Right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left is greater or equals right.
        /// (false) if Left is less than right.
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean operator >=(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator >=(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue;
            if (left.IsNull || right.IsNull)
            {
                returnValue = false;
            }
            else
            {
                // With Null excluded above, "not -1" means greater than or equal.
                returnValue = (-1 != left.CompareTo(right));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator >=(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Operator to return a Boolean indicating whether Left is less than
        /// Right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left is less than right.
        /// (false) if Left is not less than right.
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean operator <(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator <(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue;
            if (left.IsNull || right.IsNull)
            {
                returnValue = false;
            }
            else
            {
                returnValue = (-1 == left.CompareTo(right));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator <(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Operator to return a Boolean indicating whether Left is less
        /// or equals Right.
        /// </summary>
        /// <param name=left>
        /// Left value
        /// </param>
        /// <param name=right>
        /// Right value
        /// </param>
        /// <returns>
        /// (true) if Left is less or equals right.
        /// (false) if Left is greater than right.
        /// Null instance is taken as smallest value among possible values
        /// </returns>
        public static Boolean operator <=(TdTime left, TdTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator <=(TdTime left, TdTime right)", 0,
                "left={0} right={1}", left, right);
            Boolean returnValue;
            if (left.IsNull || right.IsNull)
            {
                returnValue = false;
            }
            else
            {
                // With Null excluded above, "not 1" means less than or equal.
                returnValue = (1 != left.CompareTo(right));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "Static Boolean operator <=(TdTime left, TdTime right)", 0,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function which adds specified TimeSpan to this instance.
        /// </summary>
        /// <param name=timeSpan>
        /// The number of whole and fractional days to add.
        /// </param>
        /// <returns>
        /// A new TdTime that the result of performing this operation.
        /// Null if this instance is Null.
        /// </returns>
        public TdTime Add(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public TdTime Add(TimeSpan timeSpan)", this.ObjectId,
                "timeSpan = {0}", timeSpan.ToString());

            if (_isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public TdTime Add(TimeSpan timeSpan)", this.ObjectId,
                    "return value is Null");
                return Null;
            }
            else
            {
                TdTime returnValue = this + timeSpan;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public TdTime Add(TimeSpan timeSpan)", this.ObjectId,
                    "return value = {0}", returnValue);
                return returnValue;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function which adds specified TdIntervalDayToSecond to this instance.
        /// </summary>
        /// <param name=interval>
        /// The value to add expressed in DAY TO SECOND intervals.
        /// </param>
        /// <returns>
        /// A new TdTime that the result of performing this operation.
        /// Null if either value is Null.
        /// </returns>
        public TdTime Add(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public TdTime Add(TdIntervalDayToSecond interval)", ObjectId,
                "interval = {0}", interval);
                
            TdTime returnValue = Null;
            if ((!IsNull) && (!interval.IsNull))
            {
                returnValue = this + interval.InternalTimespan;
            }
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public TdTime Add(TdIntervalDayToSecond interval)", ObjectId, 
                "return value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function which subtract specified TimeSpan from this instance.
        /// </summary>
        /// <param name=timeSpan>
        /// The number of whole and fractional days to subtract.
        /// </param>
        /// <returns>
        /// A new TdTime that the result of performing this operation.
        /// Null if this instance is Null.
        /// </returns>
        public TdTime Subtract(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public TdTime Subtract(TimeSpan timeSpan)", this.ObjectId,
                "timeSpan = {0}", timeSpan.ToString());

            if (_isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public TdTime Subtract(TimeSpan timeSpan)", this.ObjectId,
                    "return value is Null");
                return Null;
            }
            else
            {
                TdTime returnValue = this - timeSpan;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public TdTime Subtract(TimeSpan timeSpan)", this.ObjectId, 
                    "return value = {0}", returnValue);
                return returnValue;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function which subtracts specified TdIntervalDayToSecond from this instance.
        /// </summary>
        /// <param name=interval>
        /// The value to subtract expressed in DAY TO SECOND intervals.
        /// </param>
        /// <returns>
        /// A new TdTime that the result of performing this operation.
        /// Null if either value is Null.
        /// </returns>
        public TdTime Subtract(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public TdTime Subtract(TdIntervalDayToSecond interval)", ObjectId,
                "interval = {0}", interval);
                                    
            TdTime returnValue = Null;
            if ((!IsNull) && (!interval.IsNull))
            {
                returnValue = this - interval.InternalTimespan;
            }
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public TdTime Subtract(TdIntervalDayToSecond interval)", ObjectId, 
                "return value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Operator which adds specified TimeSpan to specified instance.
        /// </summary>
        /// <param name=time>
        /// Subject value.
        /// </param>
        /// <param name=span>
        /// The number of whole and fractional days to add.
        /// </param>
        /// <returns>
        /// A new TdTime that the result of performing this operation.
        /// Null if time is Null.
        /// </returns>
        public static TdTime operator +(TdTime time, TimeSpan span)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime operator +(TdTime time, TimeSpan span)", 0,
                "time = {0}, span = {1}", time, span.ToString());

            if (time._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public static TdTime operator +(TdTime time, TimeSpan span)", 0, 
                    "return value is Null");
                return Null;
            }
            else
            {
                // NormalizeTime wraps the sum back into a single day, so adding past midnight
                // starts again from 00:00. The result keeps the scale of time, and the
                // TdTime(TimeSpan, int) constructor adjusts any finer fraction in span to that
                // scale. For example, 10:00:00 at scale 0 plus 0.5 seconds keeps only the digits
                // scale 0 allows.
                TimeSpan newTime = TdDateAndTimeUtil.AddTimeSpanToTime(time._internalTime, span);
                // time.Scale is safe to read here because Null was handled above. That property
                // throws on Null.
                TdTime returnValue = new TdTime(TdDateAndTimeUtil.NormalizeTime(newTime), time.Scale);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public static TdTime operator +(TdTime time, TimeSpan span)", 0,
                    "return value = {0}", returnValue);
                return returnValue;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// Operator which adds specified TdIntervalDayToSecond to specified instance.
        /// </summary>
        /// <param name=time>
        /// Subject value.
        /// </param>
        /// <param name=interval>
        /// The value to add expressed in DAY TO SECOND intervals.
        /// </param>
        /// <returns>
        /// A new TdTime that the result of performing this operation.
        /// Null if either value is Null.
        /// </returns>
        public static TdTime operator +(TdTime time, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime operator +(TdTime time, TdIntervalDayToSecond interval)", 0,
                "time = {0}, interval = {1}", time, interval);
                        
            TdTime returnValue = Null;
            if ((!time._isNull) && (!interval.IsNull))
            {
                returnValue = time + interval.InternalTimespan;
            }
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime operator +(TdTime time, TdIntervalDayToSecond interval)", 0,
                "return value = {0}", returnValue);
            return returnValue;
        }


        //-----------------------------------------------------

        /// <summary>
        /// Operator which adds specified TdIntervalDayToSecond to specified instance.
        /// </summary>
        /// <param name=time>
        /// Subject value.
        /// </param>
        /// <param name=interval>
        /// The value to add expressed in DAY TO SECOND intervals.
        /// </param>
        /// <returns>
        /// A new TdTime that the result of performing this operation.
        /// Null if either value is Null.
        /// </returns>
        public static TdTime operator +(TdIntervalDayToSecond interval, TdTime time)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime operator +(TdIntervalDayToSecond interval, TdTime time)", 0,
                "interval = {0}, time = {1}", interval, time);
            
            TdTime returnValue = Null;
            if ((!time._isNull) && (!interval.IsNull))
            {
                returnValue = time + interval.InternalTimespan;
            }
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime operator +(TdIntervalDayToSecond interval, TdTime time)", 0,
                "return value = {0}", returnValue);
            return returnValue;
        }


        //-----------------------------------------------------

        /// <summary>
        /// Operator which subtracts specified TimeSpan from specified instance.
        /// </summary>
        /// <param name=time>
        /// Subject value.
        /// </param>
        /// <param name=span>
        /// The number of whole and fractional days to subtract.
        /// </param>
        /// <returns>
        /// A new TdTime that the result of performing this operation.
        /// Null if time is Null.
        /// </returns>
        public static TdTime operator -(TdTime time, TimeSpan span)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime operator -(TdTime time, TimeSpan span)", 0,
                "time = {0}, span = {1}", time, span.ToString());

            if (time._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public static TdTime operator -(TdTime time, TimeSpan span)", 0,
                    "return value is Null");
                return Null;
            }
            else
            {
                TimeSpan newTime =
                    TdDateAndTimeUtil.SubtractTimeSpanFromTime(time._internalTime, span);
                // This wraps below midnight the same way as addition and keeps the scale of time.
                TdTime returnValue = new TdTime(TdDateAndTimeUtil.NormalizeTime(newTime), time.Scale);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public static TdTime operator -(TdTime time, TimeSpan span)", 0,
                    "return value = {0}", newTime);
                return returnValue;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// Operator which subtract leftOperand with rightOperand.
        /// </summary>
        /// <param name=leftOperand>
        /// Subject value.
        /// </param>
        /// <param name=rightOperand>
        /// Subject value.
        /// </param>
        /// <returns>
        /// A new Timespan that is the result of performing this operation.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Either leftOperand or rightOperand is Null.
        /// </exception>
        public static TimeSpan operator -(TdTime leftOperand, TdTime rightOperand)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static TimeSpan operator -(TdTime leftOperand, TdTime rightOperand)", 0,
                "leftOperand = {0}, rightOperand = {1}", leftOperand, rightOperand);
            // Unlike the interval operators, a Null operand throws here rather than producing
            // Null, because a TimeSpan has no Null.
            if (leftOperand._isNull || rightOperand._isNull)
            {
                throw UtlTrace.TraceException(
                    new ArgumentNullException(
                        StringTable.Instance.GetString("TdDateAndTimeNullArgument")));
            }
            else
            {
                // The difference is not wrapped at midnight, so it is negative whenever
                // leftOperand is earlier.
                TimeSpan returnValue = leftOperand._internalTime - rightOperand._internalTime;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public static TimeSpan operator -(TdTime leftOperand, TdTime rightOperand)", 0, 
                    "return value = {0}", returnValue.ToString());
                return returnValue;
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// Operator which subtracts interval from specified instance.
        /// </summary>
        /// <param name=time>
        /// Subject value.
        /// </param>
        /// <param name=interval>
        /// The value to subtract expressed in DAY TO SECOND intervals.
        /// </param>
        /// <returns>
        /// A new TdTime that the result of performing this operation.
        /// Null if either value is Null.
        /// </returns>
        public static TdTime operator -(TdTime time, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime operator -(TdTime time, TdIntervalDayToSecond interval)", 0,
                "time = {0}, interval = {1}", time, interval);
            
            TdTime returnValue = Null;
            if ((!time._isNull) && (!interval.IsNull))
            {
                returnValue = time - interval.InternalTimespan;
            }
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime operator -(TdTime time, TdIntervalDayToSecond interval)", 0,
                "return value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------


        /// <summary>
        /// Converts TimeSpan expressed by this instance to TimeSpan
        /// </summary>
        /// <returns>
        /// Timespan value of this instance.
        /// </returns>
        public TimeSpan ToTimeSpan()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public TimeSpan ToTimeSpan()", this.ObjectId);

            // No conversion is done on Null time
            AssertIsNotNull(this);
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public TimeSpan ToTimeSpan()", this.ObjectId,
                "return value = {0}", _internalTime);
            return _internalTime;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Returns a string representation of the value of this instance.
        /// </summary>
        /// <returns>
        /// <para>If this instance is not Null, the return value is the time of this instance
        /// represented in the form "HH:mm:ss", followed by as many fractional digits as the scale.
        /// For example, 11:59:59PM with scale 0 is represented as "23:59:59".
        /// </para>
        /// <para>
        /// If this instance is Null, the return value is "NULL".
        /// </para>
        /// </returns>
        public override String ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public override string ToString()", ObjectId);
            String returnValue;
            if (_isNull)
            {
                returnValue = StringTable.Instance.GetString("TdNumerics_NULL_String");
            }
            else
            {
                returnValue = ToStringInternal();
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public override string ToString()", ObjectId, 
                "return value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function to covert the current instance to its String value
        /// using specified format provider.
        /// </summary>
        /// <param name="provider">
        /// format provider.
        /// </param>
        /// <returns>
        /// String representation of this value if not Null. 
        /// "NULL" if instance is Null.
        /// </returns>
        public String ToString(IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public String ToString(IFormatProvider provider)", ObjectId);
            String returnValue = ToString(null, provider);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public String ToString(IFormatProvider provider)", ObjectId, 
                "return value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function to convert the current instance to its String value
        /// using specified format.
        /// </summary>
        /// <param name="format">
        /// format value.
        /// </param>
        /// <returns>
        /// String representation of this instance if not Null. 
        /// "NULL" if instance is Null.
        /// </returns>
        public String ToString(String format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public String ToString(String format)", ObjectId, "format = {0}", format);

            String returnValue = ToString(format, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public String ToString(String format)", ObjectId, 
                "return value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function to convert the current instance to its String value
        /// using specified format provider and format.
        /// </summary>
        /// <param name="format">
        /// format value.
        /// </param>
        /// <param name="formatProvider">
        /// format provider.
        /// </param>
        /// <returns>
        /// String representation of this instance if not Null.
        /// "NULL" if instance is Null.
        /// </returns>
        public String ToString(String format, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public String ToString(String format, IFormatProvider formatProvider)", ObjectId,
                "format = {0}", format);

            // An empty or null format means "G". Only the first character is examined, so any
            // trailing text is ignored for G and L.
            char formatCharacter = (String.IsNullOrEmpty(format))
                                       ? UtlConstants.ENG_CHAR_UPPER_G
                                       : format[0];

            if (formatCharacter != UtlConstants.ENG_CHAR_UPPER_G
                    && formatCharacter != UtlConstants.ENG_CHAR_UPPER_L
                    && formatCharacter != UtlConstants.ENG_CHAR_LOWER_L
                    && formatCharacter != UtlConstants.ENG_CHAR_LOWER_T
                    && formatCharacter != UtlConstants.ENG_CHAR_UPPER_T)
            {
                throw UtlTrace.TraceException(
                    new FormatException(
                        StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
            }
            String returnValue;
            if (_isNull)
            {
                returnValue = StringTable.Instance.GetString("TdNumerics_NULL_String");
            }
            else
            {
                switch (formatCharacter)
                {
                    // format "L" and "l" are used to generate ANSI literal
                    // format "l" is handled the same as "L".
                    // "L"
                    case UtlConstants.ENG_CHAR_UPPER_L:
                    case UtlConstants.ENG_CHAR_LOWER_L:
                        {
                            // This produces an ANSI literal, for example TIME'12:34:56.123' at
                            // scale 3.
                            returnValue = String.Format(CultureInfo.InvariantCulture, "TIME'{0}'", ToStringInternal());
                            break;
                        }


                    case UtlConstants.ENG_CHAR_UPPER_T:
                    case UtlConstants.ENG_CHAR_LOWER_T:
                        {
                            // The time is placed on day 0 of DateTime and formatted with the whole
                            // format string, using CultureInfo.CurrentCulture. The formatProvider
                            // argument is not used on this path.
                            returnValue = 
                                new DateTime(_internalTime.Ticks).ToString(format, CultureInfo.CurrentCulture);
                            break;
                        }

                    default:
                        {
                            // "G" yields the invariant "HH:mm:ss" form, followed by as many
                            // fraction digits as the scale.
                            returnValue = ToStringInternal();
                            break;
                        }
                }
            }
                 
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public String ToString(String format, IFormatProvider provider)", ObjectId,
                "return value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function to convert a string to TdTime value. 
        /// Conversion is based on current culture.
        /// </summary>
        /// <param name="value">
        /// A string which specifies the value.
        /// </param>
        /// <returns>
        /// TdTime value expressed by input String
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// value is Null.
        /// </exception>
        /// <exception cref="FormatException">
        /// value is not in proper value.
        /// </exception>
        public static TdTime Parse(String value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime Parse(String value)", 0,
                "value = {0}", value);
            // Parsing follows the current culture's date and time conventions.
            TdTime returnValue = Parse(value, DateTimeFormatInfo.CurrentInfo);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime Parse(String value)", 0, 
                "return value = {0}", returnValue);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Function to convert a string to TdTime value. 
        /// A format provider assigned with this instance.
        /// </summary>
        /// <param name="value">
        /// A string which specifies the value.
        /// </param>
        /// <returns>
        /// TdTime value expressed by input String
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// value is Null.
        /// </exception>
        /// <exception cref="FormatException">
        /// value is not in proper value.
        /// </exception>
        public static TdTime Parse(String value, IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static TdTime Parse(String value, IFormatProvider provider)", 0,
                "value = {0}", value);

            if (value == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("value"));
            }
            // string.empty is an invalid date & time string
            TdDateAndTimeUtil.AssertEmptyString(value, TYPESTRING);
            // string "NULL" will be used to indicate a Null value
            if (value.ToUpperInvariant() == "NULL")
            {
                // The text NULL, in any letter case, yields Null. Other text must describe a real
                // time.
                return Null;
            }

            // string "TIME" and "TIMESTAMP" will be removed, since
            // the information is not required.
            value = TdDateAndTimeUtil.GetDateAndTimeFromLiteral(value, "TIME");

            // e.g. removes illegal precision beyond 6
            TdDateAndTimeUtil.AssertValidSubSecondsInString(value, TYPESTRING);

            // string will be re-trimed since format has
            // to be detected before the conversion completes.
            value = value.Trim();

            try
            {
                // Only the hour, minute and second of the parsed DateTime are used. Any date part
                // is discarded.
                DateTime date = DateTime.Parse(value, provider);
                // utilty will not take into considertion artificial digit to accomplish a second
                // but rather take value after decimal point and calculate the real scale of presicion.
                long fraction;
                int scale;
                // Fraction and scale are taken from the digits written after the period, so the
                // text, not the DateTime, decides the scale.
                TdDateAndTimeUtil.CalculateFractionAndScale(value, UtlConstants.STR_INVARIANT_PERIOD,out fraction, out scale);

                TdTime returnValue =
                    new TdTime(date.Hour,
                               date.Minute,
                               date.Second,
                               (int)fraction,
                               scale);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                    "public static TdTime Parse(String value, IFormatProvider provider)", 0,
                    "return value = {0}", returnValue);
                return returnValue;
            }
            catch (FormatException e)
            {
                throw UtlTrace.TraceException(
                    new FormatException(
                        StringTable.Instance.GetString("TdDateAndTimeBadStringFormat",
                                                       new object[] { TYPESTRING }),
                        e));
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw UtlTrace.TraceException(
                    new FormatException(
                        StringTable.Instance.GetString("TdDateAndTimeBadStringFormat",
                                                       new object[] { TYPESTRING }),
                        e));
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// Converts a string representation of a time to its TdTime
        /// equivalent. A return value indicates whether the conversion
        /// succeeds.
        /// </summary>
        /// <param name="value">
        /// A string which will be converted to TdTime value
        /// </param>
        /// <param name="result">
        /// TdTime value for converion result.
        /// </param>
        /// <returns>
        /// Returns true if the operation succeeds, otherwise
        /// return false.
        /// </returns>
        public static Boolean TryParse(String value,
                                       out TdTime result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static Boolean TryParse(String value, out TdTime result)", 0,
                "value = {0}", value);

            Boolean returnValue = TryParse(value, null, out result);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public static Boolean TryParse(String value, out TdTime result)", 0,
                "return value = {0}, result = {1}", returnValue, result);
            return returnValue;
        }

        //-----------------------------------------------------

        /// <summary>
        /// Converts a string representation of a time to its TdTime
        /// equivalent. A return value indicates whether the conversion
        /// succeeds.
        /// </summary>
        /// <param name="value">
        /// A string which will be converted to TdTime value.
        /// </param>
        /// <param name="provider">
        /// The format provider.
        /// </param>
        /// <param name="result">
        /// TdTime value for converion result.
        /// </param>
        /// <returns>
        /// Returns true if the operation succeeds, otherwise
        /// return false.
        /// </returns>
        public static Boolean TryParse(String value,
                                       IFormatProvider provider,
                                       out TdTime result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "public static Boolean TryParse(String value, IFormatProvider provider, out TdTime result)", 0,
                "value = {0}", value);

            Boolean returnValue = false;
            if (null == value || value.Length==0)
            {
                // Null or empty input fails with result set to Null. Other failures set result to
                // MinValue.
                result = TdTime.Null;
                returnValue = false;
            }
            else
            {
                try
                {
                    // Only ArgumentException and FormatException are caught. Any other exception
                    // from Parse still propagates.
                    result = TdTime.Parse(value, provider);
                    returnValue = true;
                }
                catch (ArgumentException)
                {
                    result = TdTime.MinValue;
                }
                catch (FormatException)
                {
                    result = TdTime.MinValue;
                }
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "public static Boolean TryParse(String value, IFormatProvider provider, out TdTime result)", 0, 
                "return value = {0}, result = {1}", returnValue, result);
            return returnValue;
        }

        //-----------------------------------------------------

        // returns xml schema type for Time
        /// <remarks>Internal use only.</remarks>
        public static System.Xml.XmlQualifiedName GetXmlSchema(System.Xml.Schema.XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0,
                "xmlSchemaSet={0}", (xmlSchemaSet == null ? "null" : xmlSchemaSet.ToString()));
            // The value is published in XML Schema as xs:dateTime.
            XmlQualifiedName returnValue = 
                new XmlQualifiedName(DATETIME_SCHEMA_NAME, XmlSchema.Namespace);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0,
                "RETURN_VALUE={0}", returnValue.ToString());
            return returnValue;
        }


        /// <remarks>Internal use only.</remarks>
        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        // reads XmlSchema into appropriate structure of current instance
       /// <remarks>Internal use only.</remarks>
        void System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            if (null == reader)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", this.ObjectId,
                "reader={0}", reader.ToString());

            // An xsi:nil="true" attribute marks the value as Null.
            string isNull = reader.GetAttribute("nil", 
                "http://www.w3.org/2001/XMLSchema-instance");
            if ((!String.IsNullOrEmpty(isNull)) && (XmlConvert.ToBoolean(isNull)))
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TYPESTRING,
                    ObjectId, String.Format(CultureInfo.InvariantCulture,
                    "isNull = {0}", isNull));
                _isNull = true;
                reader.Skip();
            }
            else
            {
                // parse instance
                TdTime value =
                    Parse(reader.ReadElementString(),
                          CultureInfo.InvariantCulture);

                // set current values
                _internalTime = value._internalTime;
                _scale = value._scale;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", this.ObjectId);
        }

        // write appropriate structure of current instance into XmlWriter
       /// <remarks>Internal use only.</remarks>
        void System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            if (null == writer)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TYPESTRING,
                "void IXmlSerializable.WriteXml(XmlWriter writer)", this.ObjectId,
                "writer={0}", writer.ToString());
            if (_isNull)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TYPESTRING,
                    ObjectId, "Set nillable=\"true\"");
                writer.WriteAttributeString("xsi", "nil",
                   "http://www.w3.org/2001/XMLSchema-instance", "true");
            }
            else
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TYPESTRING,
                    ObjectId,
                    String.Format(CultureInfo.InvariantCulture,
                    "value is {0}", ToString()));
                // The "G" format with invariant culture keeps the output independent of the
                // machine's culture.
                writer.WriteString(ToString("G",
                                            CultureInfo.InvariantCulture));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TYPESTRING,
                "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);
        }

        static TdTime()
        {
            // MaxValue takes the time-of-day of DateTime.MaxValue, with the largest microsecond at
            // full scale.
            DateTime max = DateTime.MaxValue;
            MaxValue =  new TdTime(max.Hour,
                                   max.Minute,
                                   max.Second,
                                   TdDateAndTimeUtil.MAX_MSECOND, 
                                   TdDateAndTimeUtil.MAX_MSECOND_SCALE);
            DateTime min = DateTime.MinValue;
            // MinValue is midnight with the smallest microsecond at full scale. TryParse returns
            // this value on failure.
            MinValue =  new TdTime(min.Hour,
                                   min.Minute,
                                   min.Second,
                                   TdDateAndTimeUtil.MIN_MSECOND,
                                   TdDateAndTimeUtil.MAX_MSECOND_SCALE);
            // Null has zero ticks and scale 0. Only its _isNull flag separates it from midnight,
            // and every accessor checks that flag.
            Null = new TdTime(true);
        }
    }
}
