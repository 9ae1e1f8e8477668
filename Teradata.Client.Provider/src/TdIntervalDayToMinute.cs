/*
 * Holds a signed interval of days, hours and minutes as a nullable value type: a TimeSpan kept
 * inside an accessor, plus a day-field precision of 1 to 4 digits, bounded to ±9999 days 23:59.
 * Values come in through the constructors, through Parse and TryParse of bare or quoted text,
 * through fixed-width literal parsing, through XML duration text or through ConvertFrom. Non-null
 * results from parsing and from arithmetic are built by a constructor that range-checks them with
 * ValidateTimeSpan and sets the precision. Output comes from ToString in the 'G' or 'L' layout,
 * from ToStringUpPrecision, or from the ISO 8601 duration that WriteXml emits and ReadXml reads
 * back. Comparison, equality and arithmetic pass the stored accessors to shared interval helpers,
 * and most public members wrap their work in enter and return trace calls.
 */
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
    /// XmlSchemaProvider points serializers at GetXmlSchema, which maps the type to xs:duration, so
    /// the explicit GetSchema (which throws) is not the route to a schema.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdIntervalDayToMinute :
                              IComparable,
                              INullable,
                              IXmlSerializable,
                              IFormattable,
                              IConvertible,
                              IComparable<TdIntervalDayToMinute>,
                              IEquatable<TdIntervalDayToMinute>
    {
        #region Properties

        /// <summary>
        /// Stores the minimum and maximum time span allowed (+/-9999 days 23:59).
        /// </summary>
        private static readonly TimeSpan
              MaxTimespan = new TimeSpan(8639999400000000);
        /// <summary>
        /// The tick count is 9999 days × 864,000,000,000 ticks plus 1,439 minutes × 600,000,000
        /// ticks = 8,639,999,400,000,000, so the two bounds are exactly ±9999 days 23:59 and
        /// ValidateTimeSpan accepts both ends inclusively.
        /// </summary>
        private static readonly TimeSpan
              MinTimespan = new TimeSpan(-8639999400000000);

        /// <summary>
        /// Wraps ValidateTimeSpan so the arithmetic helpers can range-check a computed TimeSpan
        /// before this type turns it into a result.
        /// </summary>
        private static restriction _restrictionDelegate =
                   new restriction(ValidateTimeSpan);

        /// <summary>
        /// The type in the context of provider type system.
        /// </summary>
        internal static readonly string TypeName = "TdIntervalDayToMinute";

        /// <summary>
        /// The type in the context of the database.
        /// </summary>
        internal static readonly string TdTypeName = "Interval Day To Minute";

        /// <summary>
        /// TdInterval Day to Minute maximum Precision
        /// </summary>
        public static readonly byte MaxPrecision = 4;
        /// <summary>
        /// TdInterval Day to Minute minimum precision
        /// </summary>
        public static readonly byte MinPrecision = 1;
        /// <summary>
        /// TdInterval Day to Minute null value
        /// </summary>
        public static readonly TdIntervalDayToMinute Null = new TdIntervalDayToMinute(isNull: true);
        /// <summary>
        ///  TdInterval Day to Minute zero value
        /// </summary>
        public static readonly TdIntervalDayToMinute Zero = new TdIntervalDayToMinute(isNull: false);
        /// <summary>
        ///  TdInterval Day to Minute minimum value
        /// </summary>
        public static readonly TdIntervalDayToMinute MinValue = new TdIntervalDayToMinute(-9999, -23, -59, 4);
        /// <summary>
        ///  TdInterval Day to Minute maximum value
        /// </summary>
        public static readonly TdIntervalDayToMinute MaxValue = new TdIntervalDayToMinute(9999, 23, 59, 4);
        #endregion
        #region Fields

        /// <summary>
        /// Number of day digits the value is declared with. The public constructors that take a
        /// precision check it with AssertPrecision. Other constructors derive it from the day
        /// count. Null, Zero and a lazily initialized default instance use 2.
        /// </summary>
        private byte _precision;
        private const byte DEFAULT_PRECISION = 1;

        // The underlying Accessor encapsulates the TimeSpan.
        private InternalTimeIntervalAccessor _internalAccessor;

        // References to our object - for debugging
        private static int s_objectId = 0;

        /// <summary>
        /// Zero means no trace id has been drawn yet; ObjectId fills it on first use.
        /// </summary>
        private int _objectId;

        /// <summary>
        /// Used by ToString 'G' after the padded day field is already in the format string, so
        /// hours and minutes are arguments {0} and {1}.
        /// </summary>
        private const string TIME_DEFAULTFORMAT = " {0:d2}:{1:d2}";
        /// <summary>
        /// Used by ToStringUpPrecision, where argument {0} is the day count consumed by the numeral
        /// format, so hours and minutes are {1} and {2}.
        /// </summary>
        private const string LITERAL_DEFAULTFORMAT = " {1:d2}:{2:d2}";
        /// <summary>
        /// ISO 8601 duration layout; days are unpadded and hours and minutes are two digits, e.g. 3
        /// days 4 hours 5 minutes gives "P3DT04H05M".
        /// </summary>
        private const string DEFAULT_XML_FORMAT = "P{0}DT{1:d2}H{2:d2}M";

        #endregion

        #region Internal Constructors
        /// <summary>
        /// TdIntervalDayToMinute internal constructor
        /// </summary>
        /// <param name="isNull"></param>
        internal TdIntervalDayToMinute(bool isNull)
        {
            // Both Null and Zero are built here with a zero span; only the null flag differs. The
            // precision is fixed at 2 rather than derived, and no range check is needed for a zero
            // span.
            _precision = 2;
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), isNull);
            _objectId = 0;
        }
        #endregion
        #region Public Constructors

        /// <summary>
        /// TdIntervalDayToMinute constructor
        /// </summary>
        /// <param name="days"></param>
        /// <param name="hours"></param>
        /// <param name="minutes"></param>
        /// <param name="precision"></param>
        public TdIntervalDayToMinute(int days, int hours, int minutes, byte precision)
          : this(days, hours, minutes)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToMinute(Int32 days, Int32 hours, Int32 minutes, Byte precision)", 0,
                    "days = {0}, hours = {1} minutes = {2} precision = {3}", days, hours, minutes, precision);
            // Runs after the chained constructor has built and range-checked the span and computed
            // _precision from the day count, so the second check can weigh the requested precision
            // against the computed one before the requested value replaces it.
            IntervalUtility.AssertPrecision(precision);
            IntervalUtility.AssertPrecision(precision, _precision);
            _precision = precision;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToMinute(Int32 days, Int32 hours, Int32 minutes, Byte precision)", ObjectId);
        }

        /// <summary>
        /// TdIntervalDayToMinute constructor
        /// </summary>
        /// <param name="days"></param>
        /// <param name="hours"></param>
        /// <param name="minutes"></param>
        public TdIntervalDayToMinute(int days, int hours, int minutes)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToMinute(Int32 days, Int32 hours, Int32 minutes)", 0,
                        "days = {0}, hours = {1} minutes = {2}", days, hours, minutes);
            // TimeSpan normalizes the three fields, so (1, 25, 0) becomes 2 days 1 hour and mixed
            // signs such as (1, -1, 0) become 23 hours; only the normalized total is then checked
            // against ±9999 23:59.
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(days, hours, minutes, 0), false);
            ValidateTimeSpan(_internalAccessor.Timespan);
            // Precision follows the normalized day count, so hours that carry over into days also
            // count toward it.
            _precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days);
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToMinute(Int32 days, Int32 hours, Int32 minutes)", ObjectId);
        }

        /// <summary>
        /// TdIntervalDayToMinute constructor
        /// </summary>
        /// <param name="timeSpan"></param>
        public TdIntervalDayToMinute(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToMinute(TimeSpan timeSpan)", 0,
                        "timeSpan= {0}", timeSpan);
            // The range check runs on the span as given, before seconds are dropped, so 9999 days
            // 23:59:30 is rejected even though its truncated form would fit.
            ValidateTimeSpan(timeSpan);
            // Rebuilding from Days, Hours and Minutes drops seconds and smaller units toward zero:
            // 1.02:03:59.9 becomes 1.02:03:00, and -1.02:03:30 (components -1, -2, -3) becomes
            // -1.02:03:00.
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, 0), false);
            _precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days);
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToMinute(TimeSpan timeSpan)", ObjectId);
        }

        /// <summary>
        /// TdIntervalDayToMinute constructor
        /// </summary>
        /// <param name="timeSpan"></param>
        /// <param name="precision"></param>
        public TdIntervalDayToMinute(TimeSpan timeSpan, byte precision)
            : this(timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToMinute(TimeSpan timeSpan, Byte precision)", 0,
                        "timeSpan= {0} precision = {1}", timeSpan, precision);
            IntervalUtility.AssertPrecision(precision);
            // As in the day/hour/minute constructor, the chained constructor has already set
            // _precision from the truncated span, so the requested precision is checked against
            // that computed value before it replaces it.
            IntervalUtility.AssertPrecision(precision, _precision);
            _precision = precision;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToMinute(TimeSpan timeSpan, Byte precision)", ObjectId);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Property IsNull of type boolean indicates if object is Null or Not
        /// </summary>
        public bool IsNull
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId);
                // Reads the field directly rather than through InternalAccessor, so asking for
                // IsNull never triggers the lazy zero initialization.
                bool rtnVal = _internalAccessor.IsNull;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId,
                        "RETURN_VALUE = {0}", rtnVal);
                return rtnVal;
            }
        }

        /// <summary>
        /// Property Days of type Int32 returns days
        /// </summary>
        public Int32 Days
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Days", ObjectId);
                // The assertion goes through the InternalAccessor property, which first replaces
                // an uninitialized accessor with a non-null zero one. For a negative span every
                // component is negative, e.g. -1.02:03 gives Days -1, Hours -2, Minutes -3.
                InternalAccessor.AssertIsNotNull(TdTypeName);
                int rtnVal = _internalAccessor.Timespan.Days;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Days", ObjectId,
                        "RETURN_VALUE = {0}", rtnVal);
                return rtnVal;
            }
        }

        /// <summary>
        /// Property Hours of type Int32 returns hours
        /// </summary>
        public Int32 Hours
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Hours", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                // Hours is the 0 to ±23 component left after whole days are taken out, and it has
                // the same sign as the whole span.
                int rtnVal = _internalAccessor.Timespan.Hours;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Hours", ObjectId,
                        "RETURN_VALUE = {0}", rtnVal);
                return rtnVal;
            }
        }

        /// <summary>
        /// Property Minutes of type Int32 returns minutes
        /// </summary>
        public Int32 Minutes
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Minutes", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                // Minutes is the 0 to ±59 component; seconds were dropped on construction, so
                // nothing smaller is kept.
                int rtnVal = _internalAccessor.Timespan.Minutes;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Minutes", ObjectId,
                        "RETURN VALUE = {0}", rtnVal);
                return rtnVal;
            }
        }

        /// <summary>
        /// Property Precision of type byte returns precision
        /// </summary>
        public byte Precision
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId);
                // Precision is guarded by the same null assertion as the component getters, so
                // reading it on Null throws rather than returning the fixed 2.
                InternalAccessor.AssertIsNotNull(TdTypeName);
                byte rtnVal = _precision;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId,
                        "RETURN VALUE = {0}", rtnVal);
                return rtnVal;
            }
        }

        /// <summary>
        /// Property Value of type TimeSpan returns the Value
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TdTypeName, "public TimeSpan get_Value", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                // Returns the stored span, already truncated to whole minutes by the constructors.
                TimeSpan rtnVal = InternalAccessor.Timespan;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public StriTimeSpanng get_Value", ObjectId,
                        "RETURN VALUE = {0}", rtnVal);
                return rtnVal;
            }
        }

        /// <summary>
        /// Property InternalTimespan of type TimeSpan returns the Timespan
        /// </summary>
        internal TimeSpan InternalTimespan
        {
            get
            {
                // No null check here; internal callers such as GetHashCode get a zero span for
                // Null.
                return _internalAccessor.Timespan;
            }
        }

        /// <summary>
        /// Property ObjectId returns the identifier of this instance
        /// </summary>
        internal int ObjectId
        {
            get
            {
                // Ids are drawn lazily from one shared counter; Interlocked makes the increment
                // atomic, so concurrent first reads get distinct numbers. Because this is a
                // struct, the id lands in the copy that is read, so a copy made before the first
                // read draws its own id.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }
        /// <summary>
        /// IsNegative
        /// </summary>
        internal bool IsNegative
        {
            get
            {
                // Null holds a zero span and so reports non-negative; formatting relies on this
                // flag for the sign and prints absolute component values.
                if (_internalAccessor.Timespan.Ticks < 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Property InternalAccessor of type InternalTimeIntervalAccessor
        /// </summary>
        private InternalTimeIntervalAccessor InternalAccessor
        {
            get
            {
                // A default(TdIntervalDayToMinute) has an uninitialized accessor. The first read
                // through this property turns it into a non-null zero with precision 2, the same
                // state as Zero.
                if ((!_internalAccessor.Initialized))
                {
                    _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), false);
                    _precision = 2;
                }
                return _internalAccessor;
            }
            set
            {
                _internalAccessor = value;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        ///  validateTimeSpan checks for the overflow in days when the timespan overflow
        /// </summary>
        /// <param name="value"></param>
        internal static TimeSpan ValidateTimeSpan(TimeSpan value)
        {
            // Both bounds are inclusive, so exactly ±9999 23:59 passes, while 10000 days, or 9999
            // days 23:59 plus any further ticks, throws OverflowException.
            if ((value > MaxTimespan) || (value < MinTimespan))
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalOverflow", TypeName)));
            }
            return value;
        }

        /// <summary>
        /// ToStringUpPrecision
        /// </summary>
        /// <param name="precision"></param>
        internal string ToStringUpPrecision(byte precision)
        {
            if (this.IsNull)
            {
                // Null yields an empty string here, unlike ToString, which returns the provider's
                // null text.
                return String.Empty;
            }
            if (precision > MaxPrecision)
            {
                // Capping at 4 keeps n - 1 inside numeralArray, whose four entries pad the day
                // count to 1 through 4 digits.
                precision = MaxPrecision;
            }
            string[] numeralArray = {"{0:d1}", "{0:d2}", "{0:d3}", "{0:d4}" };

            // The wider of the requested and the own precision wins. For days 5 with precision 1,
            // a request of 3 gives n = 3 and a day field of "005"; a request of 0 falls back to
            // the own precision.
            int n = precision - Precision > 0 ? precision : Precision;
            // SetSign builds the leading sign part of the format from the 'G' style and
            // IsNegative, because the components below are passed as absolute values.
            String seedFormat = IntervalUtility.SetSign('G', this.IsNegative);

            // For 5 days 3 hours 7 minutes at n = 2 the body formats as "05 03:07", after whatever
            // the sign seed adds in front.
            return String.Format(CultureInfo.InvariantCulture,
                                 seedFormat + numeralArray[n - 1] + LITERAL_DEFAULTFORMAT ,
                                 IntervalUtility.AbsoluteValue(this.Days),
                                 IntervalUtility.AbsoluteValue(this.Hours),
                                 IntervalUtility.AbsoluteValue(this.Minutes));
        }

        /// <summary>
        /// ConvertFrom
        /// </summary>
        /// <param name="value"></param>
        internal static TdIntervalDayToMinute ConvertFrom(object value)
        {
            if (value is System.DBNull)
            {
                // DBNull maps to a null interval built directly, not to the shared Null field.
                return new TdIntervalDayToMinute(isNull: true);
            }
            // Dispatches on the simple type name in invariant upper case; only TimeSpan and String
            // are accepted, and any other type, such as Int32 or DateTime, throws
            // InvalidCastException.
            switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
            {
                case "TIMESPAN":
                    {
                        // Goes through the TimeSpan constructor, so seconds are dropped and the
                        // range is checked.
                        return new TdIntervalDayToMinute((TimeSpan)value);
                    }
                case "STRING":
                    {
                        // Strings take the full Parse route, which accepts "NULL", the shell form
                        // and bare "d hh:mm" text.
                        return Parse((String)value);
                    }
                default:
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, TypeName));
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// ParseQuotedValue
        /// </summary>
        /// <param name="value"></param>
        /// <param name="isMinus"></param>
        /// <param name="requestedPrecision"></param>
        /// <param name="leadingBlanks"></param>
        private static TdIntervalDayToMinute ParseQuotedValue(String value, bool isMinus, byte requestedPrecision, byte leadingBlanks)
        {
            // Counts the characters before the first space, i.e. the day digits, for the precision
            // used when a requested precision or leading blanks apply.
            byte precision = 0;
            IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
                // The day field must start at position 0, so callers have to strip the sign and
                // any leading blanks before calling.
                int index = 0;

                // read digits (multiple digits can be supplied)
                if (!Char.IsDigit(value[0]))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }
                // Starting spacePos at index doubles as the not-found mark: value[0] is known to
                // be a digit, so a real space can never sit at 0.
                int spacePos = index;
                // first char of the string is a digit, so the precision and the first space char
                // are determined in the same pass
                for (int i = index; i < value.Length; i++)
                {
                    if (value[i] == ' ')
                    {
                        spacePos = i;
                        break;
                    }
                    // Every character before the first space counts, e.g. "123 04:05" gives 3;
                    // digits are not checked one by one here and are left for the TimeSpan parse
                    // to reject.
                    precision++;
                }
                // No space at all, as in "12", leaves spacePos at 0 and the text is rejected.
                if (index == spacePos) // didn't find a space char after reading digits?
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                char[] strToParse;

                // TimeSpan requires a "." character between days and hours instead of space
                strToParse = new char[value.Length];
                value.CopyTo(0, strToParse, 0, value.Length);
                // "12 03:45" becomes "12.03:45", the d.hh:mm layout TimeSpan parsing accepts.
                strToParse[spacePos] = '.';

                // hours, minutes should be two-digit 
                int nextIndex = spacePos + 1; // space character
                int seperator = 0;
                // The loop body runs once, checking that exactly two characters sit between the
                // space and the first ':'. A missing colon makes IndexOf return -1, and the
                // difference can then never be 2.
                for (int i = 0; i < 1; i++)
                {
                    seperator = value.IndexOf(':', nextIndex);
                    if ((seperator - nextIndex) != 2)
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                    }
                    // update next index
                    nextIndex = seperator + 1;
                }

                // validate the provided literal string is correct length
                if (value.Length - nextIndex != 2)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                TimeSpan time;
                // When the standard parse rejects the text, ParseTime is used instead, and it
                // receives the sign, the start of the hour field and a two-field count.
                if (!TimeSpan.TryParse(new String(strToParse), out time))
                {
                    time = IntervalUtility.ParseTime(strToParse, spacePos + 1, index, 0, isMinus, 2);
                }
                else
                {
                    // The text is parsed a second time for the value; the same string already
                    // passed TryParse.
                    time = TimeSpan.Parse(new String(strToParse));
                    // The text carries no sign (the caller stripped it), so the sign is applied to
                    // the whole parsed span afterwards.
                    if (isMinus)
                    {
                        time = time.Negate();
                    }
                }
                // Leading blanks widen the precision. With one counted blank, "5 03:07" gives
                // precision 1 + 1 = 2, which matches the padded 'G' output.
                precision += leadingBlanks;

                TdIntervalDayToMinute value2;
                if ((requestedPrecision > 0) || (leadingBlanks > 0))
                {
                    // A requested precision overrides the counted one. With neither set, the
                    // constructor below derives the precision from the day value and the counted
                    // digits are not used.
                    byte precisionToSet = (requestedPrecision > 0) ? requestedPrecision : precision;

                    value2 = new TdIntervalDayToMinute(time, precisionToSet);
                }
                else
                {
                    value2 = new TdIntervalDayToMinute(time);
                }
                return value2;
            }
            catch (FormatException e)
            {
                // Any format failure inside, including those from TimeSpan parsing, is rewrapped
                // with this type's format message and keeps the original as the inner exception.
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), e));
            }
            catch (OverflowException e)
            {
                // Overflow from TimeSpan parsing or from the constructors' range check is reported
                // with the field-overflow message.
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), e));
            }
        }
        /// <summary>
        /// ToStringXml
        /// </summary>
        private string ToStringXml()
        {
            if (IsNull)
            {
                // Matches ToString, which uses the same null text.
                return StringTable.Instance.GetString("ProviderSpecificType_NullString");
            }
            String sign = String.Empty;
            // The sign goes in front of the whole duration, as in "-P1DT02H05M", because the
            // components are written as absolute values.
            if (IsNegative)
            {
                sign += "-";
            }
            else
            {
                sign = String.Empty;
            }
            // For 12 days 3 hours 45 minutes the result is "P12DT03H45M"; the day count is not
            // padded to the precision, so precision does not survive the XML round trip.
            return String.Format(CultureInfo.InvariantCulture,
                                 sign + DEFAULT_XML_FORMAT,
                                 IntervalUtility.AbsoluteValue(this.Days),
                                 IntervalUtility.AbsoluteValue(this.Hours),
                                 IntervalUtility.AbsoluteValue(this.Minutes)
                                 );
        }
        /// <summary>
        /// ParseXml
        /// </summary>
        /// <param name="value"></param>
        private static TdIntervalDayToMinute ParseXml(String value)
        {
            byte numericCount = 0;
            IntervalUtility.AssertNullOrEmptyString(value);
            // The fields start at zero so that any designator missing from the text, such as H in
            // "P1DT5M", contributes nothing.
            int fieldCount = 0, dayNum = 0, hourNum = 0, minNum = 0;

            try
            {
                int index = 0;

                // The sign is checked and consumed here; both value and index come back through
                // ref, so later reads start after it.
                bool isMinus = IntervalUtility.ValidateIntervalSign(ref value, ref index, TypeName);

                // read the numeric charcters into a number of certain digits
                char[] num = new char[value.Length]; int numIndex = 0; bool firstDigitRead = false;
                // Reads the run of digits at index into num and advances index; numIndex reports
                // how many digits were read.
                IntervalUtility.ReadXmlDigits(value, ref index, num, ref numIndex, firstDigitRead);

                // if next char is 'D', the number is days
                if ((index < value.Length) && value.IndexOf('D', index, 1) == index)
                {
                    // Each recognised designator adds one to fieldCount, and at least one is
                    // required at the end.
                    fieldCount++;
                    // count the digits after the leading zeros
                    int leadDigits = 0; int findZero = 0;
                    for (; leadDigits < numIndex; leadDigits++)
                    {
                        if ((findZero != 0) || (num[leadDigits] != ('0')))
                        {
                            findZero = 1;
                            numericCount++; // nonzero digits made of precision
                        }
                    }
                    if (numericCount == 0)
                    {
                        numericCount += 1;
                        // An all-zero day field, e.g. "P000DT1H", yields 0 days without calling
                        // Int32.Parse.
                        dayNum = 0;
                    }
                    else
                    {
                        // More than about ten digits, or a value above Int32.MaxValue, throws
                        // OverflowException, which is rewrapped below.
                        dayNum = Int32.Parse(new String(num, 0, numIndex), CultureInfo.InvariantCulture);
                    }
                    // Steps past 'D' and clears the digit buffer so the hour digits start fresh.
                    index++;
                    firstDigitRead = false;
                    numIndex = 0;
                }
                else
                {
                    numericCount++;
                    firstDigitRead = false;
                }

                // 'T' opens the time part; without it, only a day field may appear, as in "P3D".
                if ((index < value.Length) && value.IndexOf('T', index, 1) == index)
                {
                    int dateComp = 0;
                    index++;

                    IntervalUtility.ReadXmlDigits(value, ref index, num, ref numIndex, firstDigitRead);
                    // if next char is 'H', the number is hours
                    if ((index < value.Length) && value.IndexOf('H', index, 1) == index)
                    {
                        fieldCount++;
                        dateComp++;
                        // Hours are not limited to 23 here; "PT30H" is accepted and the
                        // constructor later normalizes it to 1 day 6 hours.
                        hourNum = Int32.Parse(new String(num, 0, numIndex), CultureInfo.InvariantCulture);
                        index++;
                        firstDigitRead = false;
                        numIndex = 0;
                    }
                    else
                    {
                        // When no 'H' follows, the digits already read stay in num (numIndex is
                        // not reset), and the flag is passed to the next read so that it carries
                        // on from them toward a possible 'M'.
                        firstDigitRead = true;
                    }

                    //Parsing for Minute
                    IntervalUtility.ReadXmlDigits(value, ref index, num, ref numIndex, firstDigitRead);
                    // if next char is 'M', the number is minutes
                    if ((index < value.Length) && value.IndexOf('M', index, 1) == index)
                    {
                        fieldCount++;
                        dateComp++;
                        // Minutes are likewise unbounded here and are normalized into hours and
                        // days by the constructor.
                        minNum = Int32.Parse(new String(num, 0, numIndex), CultureInfo.InvariantCulture);
                        index++;
                        numIndex = 0;
                    }
                    // the time part needs at least one component
                    if (dateComp < 1)
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                    }
                }

                // index != the length indicates characters are left unparsed
                if (((index != value.Length) || fieldCount < 1))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }
                // The ISO sign covers the whole duration, so all three fields are negated:
                // "-P1DT2H" becomes (-1, -2, 0).
                if (isMinus)
                {
                    dayNum = -dayNum;
                    hourNum = -hourNum;
                    minNum = -minNum;
                }
                // The day/hour/minute constructor normalizes the fields, checks the range and
                // derives the precision from the resulting day count.
                return new TdIntervalDayToMinute(dayNum, hourNum, minNum);
            }
            catch (FormatException e)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), e));
            }
            catch (OverflowException e)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), e));
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// CompareTo
        /// </summary>
        /// <param name="other"></param>
        public int CompareTo(TdIntervalDayToMinute other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalDayToMinute other)", this.ObjectId,
                        "other={0}", other);
            int result;
            // Null sorts below every non-null value, and two nulls compare equal.
            if (IsNull && other.IsNull)
            {
                result = 0;
            }
            else if (IsNull)
            {
                result = -1;
            }
            else if (other.IsNull)
            {
                result = 1;
            }
            else if (_internalAccessor.Timespan == other._internalAccessor.Timespan)
            {
                result = 0;
            }
            else if (_internalAccessor.Timespan > other._internalAccessor.Timespan)
            {
                result = 1;
            }
            else
            {
                result = -1;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalDayToMinute other)", this.ObjectId,
                    "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// CompareTo
        /// </summary>
        /// <param name="obj"></param>
        public int CompareTo(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", this.ObjectId,
                        "obj={0}", obj);
            // The shared helper decides how a boxed value of this type, null or a foreign type is
            // handled.
            int result = IntervalOperators<TdIntervalDayToMinute>.CompareTo(this, obj);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", this.ObjectId,
                    "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        public bool Equals(TdIntervalDayToMinute other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalDayToMinute other)", this.ObjectId,
                        "other={0}", other);
            // The same helper call backs operator == and the static Equals, so all three agree.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.Equals(this, other);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalDayToMinute other)", this.ObjectId,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool Equals(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Same helper as the instance Equals and operator ==.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Compare
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static int Compare(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Routed through the shared helper rather than the instance CompareTo above.
            int result = IntervalOperators<TdIntervalDayToMinute>.Compare(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// NotEquals
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool NotEquals(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Same helper as operator !=.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// GreaterThan
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool GreaterThan(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Same helper as operator >, so the named method and the operator agree.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// GreaterThanOrEqual
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool GreaterThanOrEqual(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Same helper as operator >=.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// LessThan
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool LessThan(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Same helper as operator <.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// LessThanOrEqual
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool LessThanOrEqual(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Same helper as operator <=.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        public override bool Equals(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)", this.ObjectId,
                        "obj= {0}", obj);
            // Boxed comparison goes through a separate helper from the typed Equals.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.EqualsObject(this, obj);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)", this.ObjectId,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override Int32 GetHashCode()", ObjectId);
            // Only the span feeds the hash, so values differing only in precision hash alike, and
            // Null and Zero, both holding a zero span, do too.
            int rtnVal = InternalTimespan.GetHashCode();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Int32 GetHashCode()", ObjectId,
                    "RETURN_VALUE = {0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        string IFormattable.ToString(String format, IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "String IFormattable.ToString(String format, IFormatProvider provider)", ObjectId,
                    "format = {0} provider = {1}", string.IsNullOrEmpty(format) ? "NULL" : format, provider == null ? 0 : provider.GetHashCode());
            // The provider is only logged; output is always built with the invariant culture.
            string rtnVal = ToString(format);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "String IFormattable.ToString(String format, IFormatProvider provider)", ObjectId,
                    "RETURN_VALUE = {0}", rtnVal);
            return rtnVal;
        }


        public String ToString(String format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public String ToString(String format)", ObjectId,
                        "format = {0}", string.IsNullOrEmpty(format) ? "NULL" : format);
            // Runs before the null check and returns the layout letter plus format2, the prefix
            // placed before the day count in both layouts.
            Char formatType = IntervalUtility.ValidateFormatSpecifier(format, IsNegative, out String format2);

            String returned;
            if (IsNull)
            {
                returned = StringTable.Instance.GetString("ProviderSpecificType_NullString");
            }
            else
            {
                // Three spaces plus format2 plus the unpadded day count, e.g. "   5" when format2
                // is empty, ready to be cut to a fixed width below.
                String formatter = String.Format(CultureInfo.InvariantCulture,
                                               "   {0}{1:d1}", format2, IntervalUtility.AbsoluteValue(Days)
                                               );
                switch (formatType)
                {
                    case 'G':
                        // Keeping the last Precision + 1 characters right-aligns the day field.
                        // With days 5, precision 2 and an empty format2, "   5" becomes "  5" and
                        // the result is "  5 03:07".
                        returned = String.Format(CultureInfo.InvariantCulture,
                                                 formatter.Substring(formatter.Length - (Precision + 1)) + TIME_DEFAULTFORMAT,
                                                 IntervalUtility.AbsoluteValue(this.Hours),
                                                 IntervalUtility.AbsoluteValue(this.Minutes)
                                                 );
                        break;
                    case 'L':
                    case 'l': // Literals Format
                    {
                        // With an empty format2, 12 days 3 hours 45 minutes gives "INTERVAL '12
                        // 03:45' DAY TO MINUTE"; the day count here is not padded.
                        String fmtStr = "INTERVAL " + format2 + "'{0} {1:d2}:{2:d2}' DAY TO MINUTE";

                        returned = String.Format(CultureInfo.InvariantCulture,
                                                     fmtStr,
                                                     IntervalUtility.AbsoluteValue(this.Days),
                                                     IntervalUtility.AbsoluteValue(this.Hours),
                                                     IntervalUtility.AbsoluteValue(this.Minutes)
                                                     );
                        break;
                    }
                    default:
                        // Any letter other than G, L or l is rejected.
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
                }
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public String ToString(String format)", ObjectId,
                    "RETURN_VALUE = {0}", returned);
            return returned;
        }
        /// <summary>
        /// ToString
        /// uses the default G format specifier
        /// </summary>
        public override String ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId);
            // Same as ToString("G").
            String rtnVal = ToString('G'.ToString());
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId,
                    "RETURN_VALUE = {0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Interface IConvertible ToString
        /// default G format specifier
        /// </summary>
        string IConvertible.ToString(IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId,
                    "formatProvider={0}", formatProvider == null ? 0 : formatProvider.GetHashCode());
            // The provider is ignored here as well; output is the invariant 'G' form.
            string result = ToString('G'.ToString());
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId,
                    "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="value"></param>
        public static TdIntervalDayToMinute Parse(String value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Parse(String value)", 0,
                    "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);
            // This check sits outside the try, so whatever it throws is not rewrapped with the
            // interval messages.
            IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
                TdIntervalDayToMinute rtnVal;
                // "NULL" in any letter case returns the shared Null.
                if (value.ToUpperInvariant() == "NULL")
                {
                    rtnVal = Null;
                }
                else
                {
                    bool isMinus;
                    // When ParseIntervalShell returns an empty string, the input is handled as a
                    // bare value below; otherwise its returned text, with the sign it reports, is
                    // parsed with no leading-blank count.
                    String parseValue = IntervalUtility.ParseIntervalShell(value, TdTypeName, out isMinus);
                    if (String.IsNullOrEmpty(parseValue))
                    {
                        byte leadingBlanks = 0;
                        int blankIndex;
                        // Trim reports blankIndex, which is used below to count leading blanks
                        // toward precision.
                        value = IntervalUtility.Trim(value, out blankIndex);
                        if (value[0] == '-')
                        {
                            isMinus = true;
                            // A lone "-" has nothing after the sign and is rejected.
                            if (value.Length < 2)
                            {
                                throw new FormatException();
                            }
                            value = value.Substring(1);
                        }
                        // For an unsigned value one leading position is taken as the sign slot and
                        // is not counted; a signed value keeps its full count.
                        blankIndex = blankIndex > 0 && isMinus == false ? blankIndex - 1 : blankIndex;
                        // More than three counted blanks would push the precision past the 4-digit
                        // maximum, so the input is rejected.
                        if (blankIndex > MaxPrecision - 1)
                        {
                            throw new FormatException();
                        }
                        else
                        {
                            leadingBlanks = (byte)blankIndex;
                        }
                        // Precision here comes from the counted blanks plus the day digits
                        // whenever blanks were seen.
                        rtnVal = ParseQuotedValue(value, isMinus, 0, leadingBlanks);
                    }
                    else
                    {
                        rtnVal = ParseQuotedValue(parseValue, isMinus, 0, 0);
                    }
                }
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Parse(String value)", 0,
                    "RETURN_VALUE = {0}", rtnVal);
                return rtnVal;
            }
            catch (FormatException e)
            {
                // Format failures from any step, including ParseQuotedValue's own already-wrapped
                // ones, are wrapped once more with the same message.
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), e));
            }
            catch (OverflowException e)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), e));
            }
        }

        /// <summary>
        /// TryParse
        /// </summary>
        /// <param name="value">the string containing the interval time span</param>
        /// <param name="result">result given out as TdIntervalDayToMinute</param>
        public static bool TryParse(String value, out TdIntervalDayToMinute result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static boolean TryParse(String value, out TdIntervalDayToMinute result)", 0,
                "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);
            // result starts as Null, so a failed parse leaves the caller with a null interval.
            result = Null;
            bool rtnVal;
            try
            {
                result = Parse(value);
                rtnVal = true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentNullException)
            {
                rtnVal = false;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static boolean TryParse(String value, out TdIntervalDayToMinute result)", 0,
                    "RETURN_VALUE = {0}, result = {1}", rtnVal, result);
            return rtnVal;
        }

        /// <summary>
        /// This method may be used internally by the provider to
        ///          convert a String of a given precision to a TdIntervalDayToMinute
        /// </summary>
        /// <param name="value">the string containing the interval timespan to parsed</param>
        /// <param name="precision">the precision supported by this timespan parse</param>
        internal static TdIntervalDayToMinute Parse(String value, byte precision)
        {
            Boolean isMinus = false;
            IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
                // Only surrounding whitespace is removed; unlike the public Parse, leading blanks
                // do not count toward precision, because the caller supplies it.
                value = value.Trim();
                if (value[0] == '-')
                {
                    isMinus = true;
                    if (value.Length < 2)
                    {
                        throw new FormatException();
                    }
                    value = value.Substring(1);
                }
                // Obtain the interval with the given precision && leadingBlanks = 0
                return ParseQuotedValue(value, isMinus, precision, 0);
            }
            catch (FormatException e)
            {
                // Inside the provider a string that will not convert is reported as a cast failure
                // rather than a format error.
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), e));
            }
            catch (OverflowException e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), e));
            }
            catch (ArgumentNullException e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), e));
            }
        }
        /// <summary>
        /// ParseAnsiLiteral
        /// </summary>
        /// <param name="value"></param>
        /// <param name="precision"></param>
        internal static TdIntervalDayToMinute ParseAnsiLiteral(String value, byte precision)
        {
            try
            {
                // Fixed-width layout: the day field is precision + 1 characters (sign slot plus
                // digits), then one separator, two hour digits, one separator and two minute
                // digits. With precision 2, "-12 03:45" gives "-12", "03" and "45".
                String dayStr = value.Substring(0, precision + 1);
                // Int32.Parse allows a leading blank in the day field, so " 12" parses as 12 for
                // an unsigned value.
                int dayNum = Int32.Parse(dayStr, CultureInfo.InvariantCulture);
                int hourIndex = precision + 1 + 1;
                int hourNum = Int32.Parse(value.Substring(hourIndex, 2),
                                          CultureInfo.InvariantCulture);
                int minuteIndex = hourIndex + 2 + 1;
                int minNum = Int32.Parse(value.Substring(minuteIndex, 2),
                                          CultureInfo.InvariantCulture);

                // The sign lives only in the day field, so it is copied onto hours and minutes.
                // The string is tested rather than dayNum so that "-0 05:30" still yields -5 hours
                // and -30 minutes.
                if (dayStr.Trim()[0] == '-')
                {
                    hourNum = -hourNum;
                    minNum = -minNum;
                }

                // The precision-taking constructor range-checks the span and checks the precision
                // against the day count.
                return new TdIntervalDayToMinute(dayNum, hourNum, minNum, precision);
            }
            catch (FormatException e)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), e));
            }
            catch (OverflowException e)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), e));
            }
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            // Every numeric, Boolean, Char and DateTime conversion throws InvalidCastException;
            // only ToString and ToType produce output through IConvertible.
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int32", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", TypeName)));
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        Object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // A null target type is rejected before any comparison.
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
            }

            if (conversionType == typeof(TdIntervalDayToMinute))
            {
                // Asking for this same type returns the boxed value unchanged.
                return this;
            }

            IConvertible convertible = (IConvertible)this;

            if (conversionType == typeof(String))
            {
                // String goes through the IConvertible ToString, which produces the 'G' form.
                return convertible.ToString(provider);
            }

            else if (conversionType == typeof(TimeSpan))
            {
                // TimeSpan is read straight from the stored field, not through the
                // InternalAccessor property.
                return this._internalAccessor.Timespan;
            }
            else
            {
                // Any other target, numeric types included, is rejected with the target's full
                // type name in the message.
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
            }
        }

        /// <summary>
        /// Interface IConvertible
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            // No built-in TypeCode fits an interval, so Object is reported.
            return TypeCode.Object;
        }
        #endregion

        #region IXmlSerializable Members
        /// <summary>
        /// Interface IXmlSerializable
        /// </summary>
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "XmlSchema IXmlSerializable.GetSchema()", 0);
            // The schema is supplied through GetXmlSchema via the XmlSchemaProvider attribute, so
            // this member is not needed for serialization.
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        /// <summary>
        /// Interface IXmlSerializable
        /// </summary>
        /// <param name="reader"></param>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", this.ObjectId,
                        "reader={0}", reader != null ? reader.ToString() : "NULL");
            if (reader == null)
            {
                // A null reader leaves the instance unchanged rather than throwing.
                return;
            }
            string attribute = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
            // An xsi:nil attribute that reads as true marks the value null; its element content is
            // skipped rather than parsed.
            if (!string.IsNullOrEmpty(attribute) && XmlConvert.ToBoolean(attribute))
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, this.ObjectId, string.Format(CultureInfo.InvariantCulture, "isNull = {0}", attribute));
                _internalAccessor.IsNull = true;
                reader.Skip();
            }
            else
            {
                // ReadElementString consumes the whole element, and its text must be the ISO
                // duration form that WriteXml emits.
                TdIntervalDayToMinute value = ParseXml(reader.ReadElementString());
                // A default-constructed instance gets a fresh non-null accessor; an existing one
                // just takes the new span.
                if (!_internalAccessor.Initialized)
                {
                    _internalAccessor = new InternalTimeIntervalAccessor(value.InternalAccessor.Timespan, false);
                }
                else
                {
                    _internalAccessor.Timespan = value.InternalAccessor.Timespan;
                }
                // The precision comes from the parsed value's day count, because the XML text
                // carries no precision.
                _precision = value.Precision;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", this.ObjectId);
        }

        /// <summary>
        ///  Interface IXmlSerializable
        /// </summary>
        /// <param name="writer"></param>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                // A null writer is ignored without logging.
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", this.ObjectId,
                    "writer={0}", writer.ToString());

            if (IsNull)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, this.ObjectId, "Set nillable=\"true\"");
                // Null is written as xsi:nil="true", which ReadXml turns back into a null value.
                writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
            }
            else
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, this.ObjectId, string.Format(CultureInfo.InvariantCulture, "value is {0}", ToString()));
                // The non-null content is the ISO duration from ToStringXml, matching the
                // xs:duration name returned by GetXmlSchema.
                writer.WriteString(ToStringXml());
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", this.ObjectId);
        }

        /// <summary>
        /// GetXmlSchema
        /// </summary>
        /// <param name="xmlSchemaSet">schema to use</param>
        public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0,
                        "xmlSchemaSet={0}", xmlSchemaSet != null ? xmlSchemaSet.ToString() : "NULL");
            // Maps the type to the W3C xs:duration type, whose lexical form ToStringXml and
            // ParseXml use.
            XmlQualifiedName rtnVal = new XmlQualifiedName("duration", "http://www.w3.org/2001/XMLSchema");
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0,
                    "RETURN_VALUE={0}", rtnVal.ToString());
            return rtnVal;
        }
        #endregion
        #region Operators

        /// <summary>
        /// "+" operator
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static TdIntervalDayToMinute operator +(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator +(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Starts as Null, so when the helper yields no value (for example for null operands),
            // Null is returned.
            TdIntervalDayToMinute rtnVal = Null;
            // The helper receives ValidateTimeSpan as its range check, so a sum beyond ±9999 23:59
            // is meant to fail there rather than produce an out-of-range interval.
            TimeSpan? reval = TimeIntervalOperators.op_Add(left._internalAccessor, right._internalAccessor, _restrictionDelegate);
            if (reval.HasValue)
            {
                // Sums get the maximum precision of 4 whatever the operands' precisions, since
                // 5000 days + 5000 days needs more digits than either operand.
                rtnVal = new TdIntervalDayToMinute(reval.Value, MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator +(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// "-" operator
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static TdIntervalDayToMinute operator -(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator -(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            TdIntervalDayToMinute rtnVal = Null;
            // Same shape as addition; a difference such as 9999 days minus -1 day is left to the
            // range check.
            TimeSpan? reval = TimeIntervalOperators.op_Subtract(left._internalAccessor, right._internalAccessor, _restrictionDelegate);
            if (reval.HasValue)
            {
                // Differences also get precision 4.
                rtnVal = new TdIntervalDayToMinute(reval.Value, MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator -(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// "*" operator
        /// </summary>
        /// <param name="interval"></param>
        /// <param name="value"></param>
        public static TdIntervalDayToMinute operator *(TdIntervalDayToMinute interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator *(TdIntervalDayToMinute interval, Int32 value)", 0,
                        "interval = {0} value = {1}", interval, value);
            TdIntervalDayToMinute rtnVal = Null;
            // Multiplying by an int can grow the day count well past either factor, so the range
            // check is passed along here too.
            TimeSpan? reval = TimeIntervalOperators.op_Multiply(interval._internalAccessor, value, _restrictionDelegate);
            if (reval.HasValue)
            {
                // Products get precision 4, like sums and differences.
                rtnVal = new TdIntervalDayToMinute(reval.Value, MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator *(TdIntervalDayToMinute interval, Int32 value)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// "*" operator
        /// </summary>
        /// <param name="value"></param>
        /// <param name="interval"></param>
        public static TdIntervalDayToMinute operator *(int value, TdIntervalDayToMinute interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator *(Int32 value, TdIntervalDayToMinute interval)", 0,
                        "value = {0} interval = {1}", value, interval);
            // Reuses the interval-first operator, so both orders log and check the same way.
            TdIntervalDayToMinute rtnVal = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator *(Int32 value, TdIntervalDayToMinute interval)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// "/" operator
        /// </summary>
        /// <param name="interval"></param>
        /// <param name="value"></param>
        public static TdIntervalDayToMinute operator /(TdIntervalDayToMinute interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator /(TdIntervalDayToMinute interval, Int32 value)", 0,
                        "interval = {0} value = {1}", interval, value);
            TdIntervalDayToMinute rtnVal = Null;
            // The int divisor goes to the helper together with the range check.
            TimeSpan? reval = TimeIntervalOperators.op_Divide(interval._internalAccessor, value, _restrictionDelegate);
            if (reval.HasValue)
            {
                // Unlike the other arithmetic operators, the quotient keeps the dividend's
                // precision rather than 4.
                rtnVal = new TdIntervalDayToMinute(reval.Value, interval.Precision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute operator /(TdIntervalDayToMinute interval, Int32 value)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static TdIntervalDayToMinute Add(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Add(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Each named method below reuses its operator, so the range check, the Null result and
            // the precision rules are the same.
            TdIntervalDayToMinute rtnVal = left + right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Add(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Subtract
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static TdIntervalDayToMinute Subtract(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Subtract(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            TdIntervalDayToMinute rtnVal = left - right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Subtract(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Multiply
        /// </summary>
        /// <param name="interval"></param>
        /// <param name="value"></param>
        public static TdIntervalDayToMinute Multiply(TdIntervalDayToMinute interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Multiply(TdIntervalDayToMinute interval, Int32 value)", 0,
                        "interval = {0} value = {1}", interval, value);
            TdIntervalDayToMinute rtnVal = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Multiply(TdIntervalDayToMinute interval, Int32 value)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Multiply
        /// </summary>
        /// <param name="value"></param>
        /// <param name="interval"></param>
        public static TdIntervalDayToMinute Multiply(int value, TdIntervalDayToMinute interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Multiply(Int32 value, TdIntervalDayToMinute interval)", 0,
                        "value = {0} interval = {1}", value, interval);
            TdIntervalDayToMinute rtnVal = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Multiply(Int32 value, TdIntervalDayToMinute interval)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Divide
        /// </summary>
        /// <param name="interval"></param>
        /// <param name="value"></param>
        public static TdIntervalDayToMinute Divide(TdIntervalDayToMinute interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Divide(TdIntervalDayToMinute interval, Int32 value)", 0,
                        "interval = {0} value = {1}", interval, value);
            // Division keeps the dividend's precision here as well.
            TdIntervalDayToMinute rtnVal = interval / value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToMinute Divide(TdIntervalDayToMinute interval, Int32 value)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Greater number check
        /// 
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool operator >(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // Null handling for all the relational operators is decided by the shared helper.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }


        /// <summary>
        /// Greater than or Equal to number check
        /// 
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool operator >=(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Non equality check operator
        /// 
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool operator !=(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Equality check operator
        /// 
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool operator ==(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            // The same helper backs both Equals overloads, so == and Equals agree.
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Lesser number check
        /// 
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool operator <(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;

        }

        /// <summary>
        /// Less than or Equal to number check
        /// 
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool operator <=(TdIntervalDayToMinute left, TdIntervalDayToMinute right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                        "left = {0} right = {1}", left, right);
            bool rtnVal = IntervalOperators<TdIntervalDayToMinute>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalDayToMinute left, TdIntervalDayToMinute right)", 0,
                    "RETURN_VALUE={0}", rtnVal);
            return rtnVal;
        }
        #endregion
        #region  Conversions
        /// <summary>
        /// Conversion operator from TimeSpan
        /// </summary>
        /// <param name="value"></param>
        public static explicit operator TdIntervalDayToMinute(TimeSpan value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalDayToMinute(TimeSpan value)", 0,
                        "value = {0}", value);
            // Explicit because seconds are dropped and out-of-range spans throw OverflowException.
            TdIntervalDayToMinute rtnVal = new TdIntervalDayToMinute(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalDayToMinute(TimeSpan value)", 0,
                    "RETURN_VALUE = {0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Conversion operator to TimeSpan
        /// </summary>
        /// <param name="value"></param>
        public static explicit operator TimeSpan(TdIntervalDayToMinute value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalDayToMinute value)", 0,
                        "value = {0}", value);
            // A null interval has no TimeSpan to give, so the conversion throws instead of
            // returning a zero span.
            if (value.IsNull)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdIntervalInvalidConversion")));
            }
            TimeSpan rtnVal = value._internalAccessor.Timespan;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalDayToMinute value)", 0,
                    "RETURN_VALUE = {0}", rtnVal);
            return rtnVal;
        }

        /// <summary>
        /// Conversion operator to TdIntervalDayToSecond
        /// </summary>
        /// <param name="value"></param>
        public static implicit operator TdIntervalDayToSecond(TdIntervalDayToMinute value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalDayToMinute value)", 0,
                        "value = {0}", value);
            // Implicit because a day-to-minute span always fits a day-to-second interval; Null
            // maps to that type's own Null.
            TdIntervalDayToSecond rtnVal = value.IsNull ? TdIntervalDayToSecond.Null : new TdIntervalDayToSecond(value._internalAccessor.Timespan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalDayToMinute value)", 0,
                    "RETURN_VALUE = {0}", rtnVal);
            return rtnVal;
        }

        #endregion
    }
}
