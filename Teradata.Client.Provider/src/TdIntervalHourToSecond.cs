using System;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// TdIntervalHourToSecond contains the hour to second interval values
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlSchemaProviderAttribute("GetXmlSchema")]
    public struct TdIntervalHourToSecond: IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdIntervalHourToSecond>, IEquatable<TdIntervalHourToSecond>
    {
        #region Fields
        internal static readonly string TypeName                    = "TdIntervalHourToSecond";  /// Type name string used in reporting
        internal static readonly string TdTypeName                  = "Interval Hour To Second";      /// Type name string used in reporting
       
        /// <summary>
             /// Maximum value of the time interval fraction precision
             /// </summary>
        public static readonly byte MaxPrecision = 4; 

        /// <summary>
        /// Minimum value of the time interval fraction precision
        /// </summary>
        public static readonly byte MinPrecision = 1;

        /// <summary>
        /// Maximum value of the time interval fraction scale
        /// </summary>
        public static readonly byte MaxScale = 6;

        /// <summary>
        /// Minimum value of the time interval fraction scale
        /// </summary>
        public static readonly byte MinScale = 0; 

        /// <summary>
        /// Null value of TdIntervalHourToSecond
        /// </summary>
        public static readonly TdIntervalHourToSecond Null = new TdIntervalHourToSecond(true); 

        /// <summary>
        /// Zero value of TdIntervalHourToSecond
        /// </summary>
        public static readonly TdIntervalHourToSecond Zero = new TdIntervalHourToSecond(false); 

       

        /// <summary>
        /// Maximum time interval allowed to occur
        /// </summary>
        private static readonly TimeSpan MaxTimespan        = new TimeSpan(359999999999990L); 

        /// <summary>
        /// Minimum time interval allowed to occur
        /// </summary>
        private static readonly TimeSpan MinTimespan        = new TimeSpan(-359999999999990L);

       

        /// <summary>
        /// Minimum value 
        /// </summary>
        public static readonly TdIntervalHourToSecond MinValue      = new TdIntervalHourToSecond(-9999, -59, -59, -999999, 4, 6);

        /// <summary>
        /// Maximum value
        /// </summary>
        public static readonly TdIntervalHourToSecond MaxValue      = new TdIntervalHourToSecond(9999, 59, 59, 999999, 4, 6);

        /// <summary>
        /// The restriction delegate. An arithmetic result must fall within the range of the interval. Otherwise NULL is returned
        /// </summary>
        private static restriction _restrictionDelegate             = new restriction(ValidateTimeSpan); 

        /// <summary>
        /// Default format specifier
        /// </summary>
        private const char TIME_DEFAULTFORMATSPECIFIER = 'G';

        /// <summary>
        /// Default interval time string format where colons are used to separate hours, minutes and seconds
        /// </summary>
        private static readonly string[] TIME_DEFAULTFORMAT = { ":{0:d2}:{1:d2}",
                                                      ":{0:d2}:{1:d2}.{2:d1}",
                                                      ":{0:d2}:{1:d2}.{2:d2}",
                                                      ":{0:d2}:{1:d2}.{2:d3}",
                                                      ":{0:d2}:{1:d2}.{2:d4}",
                                                      ":{0:d2}:{1:d2}.{2:d5}",
                                                      ":{0:d2}:{1:d2}.{2:d6}" };

        /// <summary>
        /// Literal string format.
        /// </summary>
        private static readonly string[] LITERAL_DEFAULTFORMAT = {
                                                          ":{1:d2}:{2:d2}",
                                                          ":{1:d2}:{2:d2}.{3:d1}",
                                                          ":{1:d2}:{2:d2}.{3:d2}",
                                                          ":{1:d2}:{2:d2}.{3:d3}",
                                                          ":{1:d2}:{2:d2}.{3:d4}",
                                                          ":{1:d2}:{2:d2}.{3:d5}",
                                                          ":{1:d2}:{2:d2}.{3:d6}" };

        /// <summary>
        /// Xml string formats
        /// </summary>
        private static readonly string[] DEFAULT_XML_FORMAT = {
                                                     "PT{0}H{1:d2}M{2:d2}S",
                                                     "PT{0}H{1:d2}M{2:d2}.{3:d1}S",
                                                     "PT{0}H{1:d2}M{2:d2}.{3:d2}S",
                                                     "PT{0}H{1:d2}M{2:d2}.{3:d3}S",
                                                     "PT{0}H{1:d2}M{2:d2}.{3:d4}S",
                                                     "PT{0}H{1:d2}M{2:d2}.{3:d5}S",
                                                     "PT{0}H{1:d2}M{2:d2}.{3:d6}S" };


        #endregion

        #region Private Fields
        private static int s_objectId;  // Instance tracking object used by logging to track where an instance is moving
        private int _objectId;  // Instance tracking number used by logging to track where an instance is moving
        private byte _precision;  // The precision of the interval
        private byte _scale;  // The scale of the interval
        private InternalTimeIntervalAccessor _internalAccessor; // Interval accessor that wraps the internal timespan object. Note: the struct has a default empty constructor. So class variation cannot be used.
        #endregion
        #region Constructors
        /// <summary>
        /// Private constructor meant solely for making a null interval
        /// </summary>
        /// <param name="isNull">parameter is only to make specific to this method - a precondition for the null value
        /// </param>
        internal TdIntervalHourToSecond(bool isNull)
        {
            // Null and Zero share precision 2 and MaxScale. The same defaults are applied by
            // InternalAccessor when a default struct is first read.
            _precision = 2;
            _scale = TdIntervalHourToSecond.MaxScale;
            // The Zero field also uses this constructor, with isNull false, so it gets the same
            // precision and scale as Null.
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0L), isNull);
            // An id of 0 means "not yet assigned". ObjectId fills it in on first use.
            _objectId = 0;  // disable logging
        }

        /// <summary>
        /// Constructor taking hour, minute, second, microsecond, precision and scale, returning a new immutable 
        /// TdIntervalHourToSecond
        /// </summary>
        /// <param name="hours">hours with an integer type
        /// </param>
        /// <param name="minutes">minutes with an integer type
        /// </param>
        /// <param name="seconds">seconds with an integer type
        /// </param>
        /// <param name="microseconds">microseconds with an integer type
        /// </param>
        /// <param name="precision">precision with a Byte type. It is the number of digits allowed to the left of the
        /// decimal point.
        /// </param>
        /// <param name="scale">scale with a Byte type. It is the number of digits allowed to the right of the decimal
        /// point.
        /// </param>
        public TdIntervalHourToSecond(int hours, int minutes, int seconds, int microseconds, byte precision, byte scale)
            : this(hours, minutes, seconds, microseconds)
        {
            // This constructor chains to the four-field constructor first, which computes
            // _precision from the value. Precision can therefore only be checked against that
            // computed value after the chained call.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalHourToSecond(Int32 hours, Int32 minutes, Int32 seconds, Int32 microseconds, Byte precision, Byte scale)", 0,
            "hours = {0} minutes = {1} seconds = {2} microseconds = {3} precision = {4} scale = {5}", hours, minutes, seconds, microseconds, precision, scale);

            IntervalUtility.AssertPrecision(precision);
            // This second check compares the requested precision with the precision the value
            // itself needs, which _precision holds at this point.
            IntervalUtility.AssertPrecision(precision, _precision);
            _precision = precision;

            IntervalUtility.AssertScale(scale);
            // Scale is applied last so that the fraction held in the ticks is cut to the requested
            // number of digits. Scale then also matches what the formatting arrays index by.
            long adj = IntervalUtility.AdjustForScale(this.InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(adj);
            _scale = scale;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalHourToSecond(Int32 hours, Int32 minutes, Int32 seconds, Int32 microseconds, Byte precision, Byte scale)", ObjectId);
        }

        /// <summary>
        /// Constructor taking hour, minute, second and microsecond, returning a new immutable 
        /// TdIntervalHourToSecond
        /// </summary>
        /// <param name="hours">hours with an integer type
        /// </param>
        /// <param name="minutes">minutes with an integer type
        /// </param>
        /// <param name="seconds">seconds with an integer type
        /// </param>
        /// <param name="microseconds">microseconds with an integer type
        /// </param>
        public TdIntervalHourToSecond(int hours, int minutes, int seconds, int microseconds)
        {
            Logger.Instance?.LogTraceExternalCallEnter( LogComponent.TdTypes, TypeName, "public TdIntervalHourToSecond(Int32 hours, Int32 minutes, Int32 seconds, Int32 microseconds)", 0,
                "hours = {0} minutes = {1} seconds = {2} microseconds = {3}", hours, minutes, seconds, microseconds);

            // The microseconds are added as a fraction with MaxScale (6) digits, so 5 microseconds
            // means 0.000005 s. The hours argument may exceed 23 because TimeSpan carries it into
            // days.
            long preAdjustTicks = IntervalUtility.AddFractionToTime(new TimeSpan(0, hours, minutes, seconds).Ticks, microseconds, TdIntervalHourToSecond.MaxScale);
            long microsecond = IntervalUtility.CalculateFractionOfSecond(preAdjustTicks);
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(preAdjustTicks), false);
            // Range is checked before precision and scale are derived, so out-of-range input
            // throws OverflowException rather than producing a precision above MaxPrecision.
            ValidateTimeSpan(_internalAccessor.Timespan);
            // Precision is the digit count of the total hours, and scale comes from the fraction
            // of the second. Both are derived from the value rather than supplied.
            _precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days * 24 + _internalAccessor.Timespan.Hours);
            _scale = IntervalUtility.CalculateScale(microsecond, TdIntervalHourToSecond.MaxScale);
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalHourToSecond(Int32 hours, Int32 minutes, Int32 seconds, Int32 microseconds)", ObjectId);
        }

        /// <summary>
        /// Constructor taking a timeSpan, returning a new immutable TdIntervalHourToSecond
        /// </summary>
        /// <param name="timeSpan">timeSpan with an TimeSpan type
        /// </param>

        public TdIntervalHourToSecond(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalHourToSecond(TimeSpan timeSpan)", 0,"timeSpan = {0}", timeSpan);
            // The incoming TimeSpan may carry ticks finer than a microsecond. They are reduced to
            // six fraction digits before validation and storage.
            long adj = IntervalUtility.AdjustForScale(timeSpan.Ticks, TdIntervalHourToSecond.MaxScale);
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(adj), false);
            ValidateTimeSpan(_internalAccessor.Timespan);
            long microsecond = IntervalUtility.CalculateFractionOfSecond(_internalAccessor.Timespan.Ticks);
            _precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days * 24 + _internalAccessor.Timespan.Hours);
            _scale = IntervalUtility.CalculateScale(microsecond, TdIntervalHourToSecond.MaxScale);
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalHourToSecond(TimeSpan timeSpan)", ObjectId);
        }

        /// <summary>
        /// Constructor taking a timeSpan, precision and scale, returning a new immutable TdIntervalHourToSecond
        /// </summary>
        /// <param name="precision">precision with a Byte type. It is the number of digits allowed to the left of the
        /// decimal point. 
        /// </param>
        /// <param name="scale">scale with a Byte type. It is the number of digits allowed in the TimeSpan object
        /// </param>

        public TdIntervalHourToSecond(TimeSpan timeSpan, byte precision, byte scale)
            : this(timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalHourToSecond(TimeSpan timeSpan, Byte precision, Byte scale)", 0, "timeSpan = {0} precision = {1} scale = {2}", timeSpan, precision, scale);

            // Same precision check as the hour, minute and second constructor. The chained
            // TimeSpan constructor has already validated the range and computed _precision.
            IntervalUtility.AssertPrecision(precision);
            IntervalUtility.AssertPrecision(precision, _precision);
            _precision = precision;

            IntervalUtility.AssertScale(scale);
            long adj = IntervalUtility.AdjustForScale(this.InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(adj);
            _scale = scale;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalHourToSecond(TimeSpan timeSpan, Byte precision, Byte scale)", ObjectId);
        }

        /// <summary>
        /// Constructor taking hour, minute, second, microsecond and scale, returning a new immutable 
        /// TdIntervalHourToSecond
        /// </summary>
        /// <param name="hours">hours with an integer type
        /// </param>
        /// <param name="minutes">minutes with an integer type
        /// </param>
        /// <param name="seconds">seconds with an integer type
        /// </param>
        /// <param name="microseconds">microseconds with an integer type
        /// </param>
        /// <param name="scale">scale with a Byte type. It is the number of digits allowed to the right of the decimal
        /// point.
        /// </param>
        private TdIntervalHourToSecond(int hours, int minutes, int seconds, int microseconds, byte scale)
            : this(hours, minutes, seconds, microseconds)
        {
            // This path leaves the precision computed from the value in place. Only scale is
            // overridden, for parsed values that carry no requested precision.
            IntervalUtility.AssertScale(scale);
            long adj = IntervalUtility.AdjustForScale(this.InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(adj);
            _scale = scale;
        }

        /// <summary>
        /// Constructor taking a timeSpan and scale, returning a new immutable TdIntervalHourToSecond
        /// </summary>
        /// <param name="scale">scale with a Byte type. It is the number of digits allowed in the TimeSpan object
        /// </param>

        internal TdIntervalHourToSecond(TimeSpan tsValue, byte scale)
            : this(tsValue)
        {
            // Arithmetic results do not reach this constructor. They use the public overload that
            // also takes precision.
            IntervalUtility.AssertScale(scale);
            long adj = IntervalUtility.AdjustForScale(this.InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(adj);
            _scale = scale;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get a Boolean value that indicates whether this TdIntervalHourToSecond instance has a null value
        /// </summary>
        /// <returns>Boolean value that indicates whether this TdIntervalHourToSecond instance has a null value
        /// </returns>
        public Boolean IsNull
        {
            // This getter reads _internalAccessor directly rather than through InternalAccessor,
            // so checking IsNull never triggers the lazy initialization.
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId);
                Boolean retVal = this._internalAccessor.IsNull;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId, "RETURN_VALUE = {0}", retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Get hours for this TdIntervalHourToSecond
        /// </summary>
        /// <returns>hours for this TdIntervalHourToSecond
        /// </returns>
        public int Hours
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Hours", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                int retVal = InternalAccessor.Timespan.Days * 24 + InternalAccessor.Timespan.Hours;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Hours", ObjectId, "RETURN_VALUE = {0}", retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Get minutes for this TdIntervalHourToSecond
        /// </summary>
        /// <returns>minutes for this TdIntervalHourToSecond
        /// </returns>
        public int Minutes
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Minutes", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                int retVal = InternalAccessor.Timespan.Minutes;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Minutes", ObjectId, "RETURN VALUE = {0}", retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Get seconds for this TdIntervalHourToSecond
        /// </summary>
        /// <returns>seconds for this TdIntervalHourToSecond
        /// </returns>
        public int Seconds
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Seconds", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                int retVal = InternalAccessor.Timespan.Seconds;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Seconds", ObjectId, "RETURN VALUE = {0}", retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Get microseconds for this TdIntervalHourToSecond
        /// </summary>
        /// <returns>microseconds for this TdIntervalHourToSecond
        /// </returns>
        public int Microseconds
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Microseconds", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                int retVal = IntervalUtility.CalculateMicrosecond(InternalTimespan.Ticks);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Microseconds", ObjectId, "RETURN VALUE = {0}", retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Get the Precision for this TdIntervalHourToSecond
        /// </summary>
        /// <returns>Precision value for this TdIntervalHourToSecond
        /// </returns>
        public byte Precision
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                byte retVal = _precision;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId, "RETURN VALUE = {0}", retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Get the Scale for this TdIntervalHourToSecond
        /// </summary>
        /// <returns>Scale value for this TdIntervalHourToSecond
        /// </returns>
        public byte Scale
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Byte Scale", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                byte retVal = _scale;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Byte Scale", ObjectId, "RETURN VALUE = {0}", retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Get the value of the current TdIntervalHourToSecond structure
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TdTypeName, "public TimeSpan get_Value", ObjectId);
                InternalAccessor.AssertIsNotNull(TdTypeName);
                TimeSpan retVal = InternalAccessor.Timespan;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TimeSpan get_Value", ObjectId, "RETURN VALUE = {0}", retVal);
                return retVal;
            }
        }

        /// <summary>
        /// The internal TimeSpan object, mutable to support struct semantics for the TdIntervalHourToSecond
        /// </summary>
        /// <returns>The internal TimeSpan object, used mutable to support struct semantics for the for the
        /// TdIntervalHourToSecond
        /// </returns>
        internal TimeSpan InternalTimespan
        {
            get
            {
                return InternalAccessor.Timespan;
            }
        }

        /// <summary>
        /// Internal use object tracking value. When logging is enabled, uniquely identifies how a TdIntervalHourToSecond instance
        /// has changed through time.
        /// </summary>
        /// <returns>Object identification used in logging to track how an instance changes through time
        /// </returns>
        internal int ObjectId
        {
            // The id is assigned lazily from a process-wide counter, and Interlocked makes
            // concurrent first reads give distinct numbers. Because this is a struct, the id is
            // written only into the copy the getter runs on, so copies made before the first read
            // each receive their own id.
            get
            {
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }


        /// <summary>
        /// Get the fraction of the second based on the precision
        /// </summary>
        internal int DecimalFractionalSecond
        {
            get
            {
                return IntervalUtility.CalculateDecimalFractionalSecond(InternalTimespan.Ticks, this.Scale);
            }
        }

        /// <summary>
        /// Internal use property to determine of the this interval is negative
        /// </summary>
        internal Boolean IsNegative
        {
            get
            {
                Boolean isNegative = false;
                if (this.InternalAccessor.Timespan.Ticks < 0)
                {
                    isNegative = true;
                }
                return isNegative;
            }
        }
        /// <summary>
        /// A default(TdIntervalHourToSecond) bypasses every constructor and leaves the accessor
        /// uninitialized. The first read replaces it with a zero, non-null value, using the same
        /// precision 2 and MaxScale as the Null constructor. This write lands only on the copy the
        /// property was called on.
        /// </summary>
        private InternalTimeIntervalAccessor InternalAccessor
        {
            get
            {
                if (!_internalAccessor.Initialized)
                {
                    // the ctor will be called if a value isn't initialized
                    _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0L), false);
                    _precision = 2;
                    _scale = TdIntervalHourToSecond.MaxScale;
                }
                return _internalAccessor;
            }
            set { _internalAccessor = value; }
        }
        #endregion

        #region Private / Internal Methods

        /// <summary>
        /// Internal method to validate this interval
        /// </summary>
        /// <param name="value">The value with a TimeSpan type that needs validation.
        /// </param>
        internal static TimeSpan ValidateTimeSpan(TimeSpan value)
        {
            // Both bounds are inclusive, so MaxValue and MinValue themselves pass. Anything beyond
            // them throws OverflowException instead of being clamped.
            if (value > MaxTimespan || value < MinTimespan)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalOverflow", TypeName)));
            }

            return value;
        }

        internal string ToStringUpScaleAndPrecision(Byte precision, Byte scale)
        {
            // A null value yields an empty string here, whereas ToString yields the null text from
            // the string table.
            if(this.IsNull)
                return String.Empty;

            // Requests above the supported maximums are clamped so that the padding array indexes
            // stay in range.
            if (scale > TdIntervalHourToSecond.MaxScale)
                scale = TdIntervalHourToSecond.MaxScale;

            if (precision > TdIntervalHourToSecond.MaxPrecision)
                precision = TdIntervalHourToSecond.MaxPrecision;

            string[] paddingPrecision = { "{0:d1}", "{0:d2}", "{0:d3}", "{0:d4}" };

            string[] paddingScale;
            // When the value has no fraction digits, its literal format has no dot, so the extra
            // padding must supply one. Otherwise the padding only appends zero digits after the
            // existing fraction.
            if (this.Scale == 0 && scale > 0)
            {
                paddingScale = new string[7] { String.Empty, ".{4:d1}", ".{4:d2}", ".{4:d3}", ".{4:d4}", ".{4:d5}", ".{4:d6}" };
            }else
                paddingScale = new string[7] { String.Empty, "{4:d1}", "{4:d2}", "{4:d3}", "{4:d4}", "{4:d5}", "{4:d6}" }; 
            // fs is the number of zero digits appended to reach the requested scale. For example,
            // a value of scale 1 asked for scale 3 gets fs = 2, so ".5" becomes ".500". A
            // requested scale below the value's own scale adds nothing and does not trim.
            int fs = scale - this.Scale > 0 ? scale - this.Scale : 0;
            // A requested precision larger than the value's precision widens the hour field with
            // leading zeros. A smaller request keeps the value's own precision.
            int pre = precision - this.Precision > 0 ? precision : this.Precision;

            string sign = IntervalUtility.SetSign(TIME_DEFAULTFORMATSPECIFIER, this.IsNegative);

            // Argument 4 is the constant 0 that fills the padding digits. The hours go through
            // paddingPrecision, and LITERAL_DEFAULTFORMAT starts at index 1 because index 0 is
            // already used for the hours.
            return String.Format(CultureInfo.InvariantCulture, sign + paddingPrecision[pre-1] +  LITERAL_DEFAULTFORMAT[(int)this.Scale] + paddingScale[fs],
                                                                IntervalUtility.AbsoluteValue(this.Hours),
                                                                IntervalUtility.AbsoluteValue(this.Minutes),
                                                                IntervalUtility.AbsoluteValue(this.Seconds),
                                                                IntervalUtility.AbsoluteValue(this.DecimalFractionalSecond), 0);

        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Static method that converts the specified object to a TdIntervalHourToSecond.
        /// </summary>
        /// <param name="value">TdIntervalHourToSecond to convert. Method returns TdIntervalHourToSecond.Null if value is DBNull.Value
        /// </param>
        /// <returns>TdIntervalHourToSecond
        /// </returns>
        internal static TdIntervalHourToSecond ConvertFrom(object value)
        {
            // DBNull maps to the null interval. A null reference is not DBNull and reaches
            // GetType, which throws NullReferenceException.
            if (value is DBNull)
            {
                return new TdIntervalHourToSecond(true);
            }

            // Dispatch is by the runtime type's simple name, so only TimeSpan and String are
            // accepted. Any other type, including other interval types, throws
            // InvalidCastException.
            switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
            {
                case "TIMESPAN":
                    return new TdIntervalHourToSecond((TimeSpan)value);
                case "STRING":
                    return TdIntervalHourToSecond.Parse((String)value);
                default:
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", new object[] { value.GetType().Name, "TdIntervalHourToSecond" }));
            }
        }

        /// <summary>
        /// Static method that parses an unsigned hour to second string into a TdIntervalHourToSecond.
        /// </summary>
        /// <param name="value">value is the string to be parsed
        /// </param>
        /// <param name="isMinus">specify whether this Interval is negative
        /// </param>
        /// <param name="requestedPrecision">requested precision, 0 if none
        /// </param>
        /// <param name="leadingBlanks">number of leading blanks that count towards the precision
        /// </param>
        /// <returns>TdIntervalHourToSecond
        /// </returns>
        private static TdIntervalHourToSecond ParseQuotedValue(String value, Boolean isMinus, Byte requestedPrecision, Byte leadingBlanks)
        {
            // The caller has already removed any sign, so the text must be unsigned, in the form
            // leading-field:mm:ss with an optional fraction.
            Byte scale = 0;
            Byte count = 0;
            Int32 microsecond = 0;

            IntervalUtility.AssertNullOrEmptyString(value);

            try
            {
                // The dot is searched over the whole string. It is only accepted as the fraction
                // separator because the seconds check below requires exactly two characters before
                // it.
                int indexOfDot = value.IndexOf('.', 0, value.Length);
                if (indexOfDot > 0)
                {
                    String fs = value.Substring(indexOfDot + 1);
                    // Scale is the number of fraction digits written, so "1:02:03.50" gives scale
                    // 2 even though the trailing zero adds no value. A bare trailing dot gives
                    // scale 0.
                    scale = (Byte)fs.Length;
                    if (scale == 0)
                    {
                        microsecond = 0;
                    }
                    else
                    {
                        if (!Int32.TryParse(fs, out microsecond))
                        {
                            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                        }
                        // Fraction digits beyond MaxScale (6) are rejected rather than rounded.
                        if (scale > TdIntervalHourToSecond.MaxScale)
                        {
                            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                        }
                        // The written digits are widened to a six-digit fraction, for example ".5"
                        // at scale 1 becomes 500000.
                        microsecond = IntervalUtility.CalculateMicroseconds(microsecond, scale);
                    }
                }

                int startIndex = 0;
                // The leading field must start with a digit, so a stray sign or blank here is a
                // format error.
                if (!Char.IsDigit(value[startIndex]))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }
                int endIndex = startIndex;
                // count records how many digits the leading field has. Leading blanks are added to
                // it later to derive an implicit precision.
                for (int i = startIndex; i < value.Length; i++)
                {
                    if (value[i] == ':')
                    {
                        endIndex = i;
                        break;
                    }
                    if (Char.IsDigit(value[i]))
                    {
                        count++;
                    }
                    else
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                    }
                }
                // The leading field is empty, or the text has no colon at all (endIndex never
                // moved), and both are rejected.
                if (startIndex == endIndex)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                int day;
                if (!int.TryParse(value.Substring(startIndex, count), out day))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                startIndex = endIndex + 1;
                Int32 indexOfTime = 0;

                indexOfTime = value.IndexOf(':', startIndex);
                // The middle field must be exactly two characters. A missing second colon gives
                // IndexOf -1, which also fails this check.
                if ((indexOfTime - startIndex) != 2)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }
                int hour;
                if (!int.TryParse(value.Substring(startIndex, 2), out hour))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                startIndex = indexOfTime + 1;
                // The last whole field must be exactly two characters before the dot, or before
                // the end when there is no fraction.
                if (((indexOfDot > 0) ? indexOfDot : value.Length) - startIndex != 2)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }
                int second;
                if (!int.TryParse(value.Substring(startIndex, 2), out second))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                // Every field is negated so that the TimeSpan built from them is negative
                // throughout. Mixed signs would partly cancel out.
                if (isMinus)
                {
                    day = -day;
                    hour = -hour;
                    second = -second;
                    microsecond = -microsecond;
                }

                count += leadingBlanks;
                TdIntervalHourToSecond retVal;
                // Any precision request, or leading blanks counted as padding, fixes the
                // precision: either the requested value or digits plus blanks. Otherwise the
                // precision is computed from the value itself.
                if (requestedPrecision > 0 || leadingBlanks > 0)
                {
                    Byte precision = (requestedPrecision > 0) ? requestedPrecision : count;
                    // The parsed fields are passed in order, so day lands in the hours argument,
                    // hour in minutes and second in seconds.
                    retVal = new TdIntervalHourToSecond(day, hour, second, microsecond, precision, scale);
                }
                else
                {
                    retVal = new TdIntervalHourToSecond(day, hour, second, microsecond, scale);
                }
                return retVal;
            }
            catch (FormatException exception)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), exception));
            }
            catch (OverflowException ex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), ex));
            }
        }
        #endregion

        #region Public / External Methods

        /// <summary>
        /// Private method converts a TdIntervalHourToSecond to an Xml string
        /// </summary>
        /// <returns>Xml string.
        /// </returns>
        private string ToStringXml()
        {
            if (this.IsNull)
            {
                return StringTable.Instance.GetString("ProviderSpecificType_NullString");
            }

            // The sign is written once, in front of "PT", and all fields are printed as absolute
            // values. For example, -5:03:07.50 at scale 2 gives "-PT5H03M07.50S".
            String sign = String.Empty;
            if (IsNegative)
            {
                sign += "-";
            }
            else
            {
                sign = String.Empty;
            }
            // The format is chosen by scale, so the number of fraction digits in the output
            // follows Scale. Scale 0 writes no dot.
            return String.Format(CultureInfo.InvariantCulture, sign + DEFAULT_XML_FORMAT[(int)this.Scale],
                                                            IntervalUtility.AbsoluteValue(this.Hours),
                                                            IntervalUtility.AbsoluteValue(this.Minutes),
                                                            IntervalUtility.AbsoluteValue(this.Seconds),
                                                            IntervalUtility.AbsoluteValue(this.DecimalFractionalSecond));
        }

        private static TdIntervalHourToSecond ParseXml(String value)
        {
            Byte scale = 0;

            IntervalUtility.AssertNullOrEmptyString(value);

            Int32 day = 0;
            Int32 hour = 0;
            Int32 minute = 0;
            Int32 second = 0;
            Int32 microsecond = 0;

            try
            {
                // In this parser, day counts how many of the H, M and S components were found.
                // Fewer than one is a format error.
                Int32 idx = 0; // tracks where we are in the string
                Boolean isMinus = IntervalUtility.ValidateIntervalSign(ref value, ref idx, TypeName);

                char[] digits = new char[value.Length]; // resusuable array to hold digits
                Int32 count = 0; // tracks how many digits we have placed in our char array

                Boolean ok = false;

                // Only the time part of an XML duration is accepted. Text without 'T' right after
                // the optional sign falls through to the final check and fails.
                if (idx < value.Length && (value.IndexOf('T', idx, 1) == idx))
                {
                    idx++;

                    IntervalUtility.ReadXmlDigits(value, ref idx, digits, ref count, ok);

                    if ((idx < value.Length) && (value.IndexOf('H', idx, 1) == idx))
                    {
                        day++;
                        Byte differentZero = 0;
                        Byte startCount = 0;
                        // This loop only tells whether any digit other than zero was read. An hour
                        // field of all zeros is set to 0 without parsing.
                        for (int i = 0; i < count; i++)
                        {
                            if (startCount !=0 || digits[i] != '0')
                            {
                                startCount = 1;
                                differentZero++;
                            }
                        }
                        if (differentZero == 0)
                        {
                            differentZero++;
                            hour = 0;
                        }
                        else
                        {
                            hour = int.Parse(new string(digits, 0, count), CultureInfo.InvariantCulture);
                        }
                        idx++;
                        ok = false;
                        count = 0;
                    }
                    else
                    {
                        ok = true;
                    }

                    IntervalUtility.ReadXmlDigits(value, ref idx, digits, ref count, ok);

                    if ((idx < value.Length) && (value.IndexOf('M', idx, 1) == idx))
                    {
                        day++;
                        minute = int.Parse(new string(digits, 0, count), CultureInfo.InvariantCulture);
                        idx++;
                        ok = false;
                        count = 0;
                    }
                    else
                    {
                        ok = true;
                    }

                    IntervalUtility.ReadXmlDigits(value, ref idx, digits, ref count, ok);

                    // The dot and 'S' are searched from the start of the whole string, not from
                    // idx. A dot anywhere therefore routes parsing to the fraction branch.
                    int indexOfDot = value.IndexOf('.', 0, value.Length);
                    int indexOfS = value.IndexOf('S', 0, value.Length);


                    if (indexOfDot > 0)
                    {
                        int positionDot = 0;
                        microsecond = IntervalUtility.ParseXmlMicroSeconds(indexOfDot, indexOfS, value, out positionDot);

                        day++;
                        second = int.Parse(new string(digits, 0, count), CultureInfo.InvariantCulture);
                        idx++;
                        idx = idx + positionDot;
                        // After the fraction is skipped, the cursor must land exactly on 'S'.
                        // Trailing characters between the fraction and 'S' are rejected.
                        if (idx != indexOfS)
                        {
                            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                        }
                        idx++;

                    }
                    else if ((idx < value.Length) && (indexOfS == idx))
                    {
                        day++;
                        second = int.Parse(new string(digits, 0, count), CultureInfo.InvariantCulture);
                        idx++;
                    }
                }

                // The cursor must reach the end of the string. Trailing text and input with no
                // components are both rejected.
                if ((idx != value.Length) || (day < 1))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }


                if (isMinus)
                {
                    minute = -minute;
                    hour = -hour;
                    second = -second;
                    microsecond = -microsecond;
                }
                // The XML text carries no precision or scale, so both are derived from the parsed
                // value.
                return new TdIntervalHourToSecond(hour, minute, second, microsecond);
            }
            catch (FormatException exception)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), exception));
            }
            catch (OverflowException ex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), ex));
            }
        }



        #region Comparison methods

        /// <summary>
        /// Compares two TdIntervalHourToSecond objects
        /// </summary>
        /// <param name="value">
        /// An instance of a TdIntervalHourToSecond type to compare to the current TdIntervalHourToSecond structure.
        /// </param>
        /// <returns>
        /// Returns 1 if value indicates the current TdIntervalHourToSecond is greater than the value.
        /// Returns -1 if value indicates the current TdIntervalHourToSecond is less than the value
        /// Returns 0 if the two objects are equal or they are both nulls.
        /// </returns>
        public int CompareTo(TdIntervalHourToSecond other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalHourToSecond other)", ObjectId, "other={0}", other);
            int retVal;
            // Null sorts below every non-null value, and two nulls compare equal. Non-null values
            // are compared by their TimeSpan only, so precision and scale never affect ordering.
            if (IsNull && other.IsNull)
            {
                retVal = 0;
            }
            else if (IsNull)
            {
                retVal = -1;
            }
            else if (other.IsNull)
            {
                retVal = 1;
            }
            else if (InternalAccessor.Timespan == other.InternalAccessor.Timespan)
            {
                retVal = 0;
            }
            else if (InternalAccessor.Timespan > other.InternalAccessor.Timespan)
            {
                retVal = 1;
            }
            else
            {
                retVal = -1;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalHourToSecond value)", ObjectId, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Compares two TdIntervalHourToSecond objects
        /// </summary>
        /// <param name="value">
        /// An instance of a TdIntervalHourToSecond type to compare to the current TdIntervalHourToSecond structure.
        /// </param>
        /// <returns>
        /// Returns 1 if value indicates the current TdIntervalHourToSecond is greater than the value.
        /// Returns -1 if value indicates the current TdIntervalHourToSecond is less than the value
        /// Returns 0 if the two objects are equal or they are both nulls.
        /// </returns>
        public int CompareTo(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);
            int retVal = IntervalOperators<TdIntervalHourToSecond>.CompareTo(this, obj);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", ObjectId, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Comparison to an object
        /// </summary>
        /// <param name="other">
        /// The TdIntervalHourToSecond object
        /// </param>
        /// <returns>
        /// True if the TdIntervalHourToSecond objects are equal. 
        /// False, otherwise.
        /// </returns>
        public Boolean Equals(TdIntervalHourToSecond other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalHourToSecond other)", ObjectId, "other={0}", other);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.Equals(this, other);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalHourToSecond other)", ObjectId, "RETURN_VALUE={0}", retVal);
            return retVal;
        }


        /// <summary>
        /// Static comparison of 2 objects
        /// </summary>
        /// <param name="left">
        /// The left TdIntervalHourToSecond object
        /// </param>
        /// <param name="right">
        /// The right TdIntervalHourToSecond object
        /// </param>
        /// <returns>
        /// True if the given objects are equal. False, otherwise.
        /// </returns>
        public static Boolean Equals(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Static comparison of 2 objects
        /// </summary>
        /// <param name="left">
        /// The left TdIntervalHourToSecond object
        /// </param>
        /// <param name="right">
        /// The right TdIntervalHourToSecond object
        /// </param>
        /// <returns>
        /// 1 if the left object is greater than the right.
        /// -1 if the left object is less than the right.
        /// 0 if the left and right object are equal or both nulls.
        /// </returns>
        public static Int32 Compare(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            int retVal = IntervalOperators<TdIntervalHourToSecond>.Compare(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Static comparison of 2 objects
        /// </summary>
        /// <param name="left">
        /// The left TdIntervalHourToSecond object
        /// </param>
        /// <param name="right">
        /// The right TdIntervalHourToSecond object
        /// </param>
        /// <returns>
        /// True if the given objects are not equal. False, otherwise.
        /// </returns>
        public static Boolean NotEquals(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Static comparison of 2 objects
        /// </summary>
        /// <param name="left">
        /// The left TdIntervalHourToSecond object
        /// </param>
        /// <param name="right">
        /// The right TdIntervalHourToSecond object
        /// </param>
        /// <returns>
        /// True if the left object is greater than the right. False otherwise.
        /// </returns>
        public static Boolean GreaterThan(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Static comparison of 2 objects
        /// </summary>
        /// <param name="left">
        /// The left TdIntervalHourToSecond object
        /// </param>
        /// <param name="right">
        /// The right TdIntervalHourToSecond object
        /// </param>
        /// <returns>
        /// True if the left object is greater than or equal to the right. False otherwise.
        /// </returns>
        public static Boolean GreaterThanOrEqual(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Static comparison of 2 objects
        /// </summary>
        /// <param name="left">
        /// The left TdIntervalHourToSecond object
        /// </param>
        /// <param name="right">
        /// The right TdIntervalHourToSecond object
        /// </param>
        /// <returns>
        /// True if the left object is less than the right. False otherwise.
        /// </returns>
        public static Boolean LessThan(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Static comparison of 2 objects
        /// </summary>
        /// <param name="left">
        /// The left TdIntervalHourToSecond object
        /// </param>
        /// <param name="right">
        /// The right TdIntervalHourToSecond object
        /// </param>
        /// <returns>
        /// True if the left is less than or equal to the right. False otherwise.
        /// </returns>
        public static Boolean LessThanOrEqual(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }


        /// <summary>
        /// Comparison to an object
        /// </summary>
        /// <param name="obj">
        /// The object to be checked against
        /// </param>
        /// <returns>
        /// True if the object is equal to the current object. False, otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)", ObjectId, "obj= {0}", obj);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.EqualsObject(this, obj);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)", ObjectId, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Returns the hash code for the TdIntervalHourToSecond object
        /// </summary>
        /// <remarks>The hash code is computed from the internal TimeSpan object</remarks>
        /// <returns>
        /// Hash code for this TdIntervalHourToSecond
        /// </returns>
        public override Int32 GetHashCode()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override Int32 GetHashCode()", ObjectId);
            // Only the TimeSpan is hashed, so values that differ only in precision or scale hash
            // alike. This is consistent with CompareTo ignoring them.
            int retVal = this.InternalTimespan.GetHashCode();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Int32 GetHashCode()", ObjectId, "RETURN_VALUE = {0}", retVal);
            return retVal;
        }

        #endregion

        #region ToString Methods
        /// <summary>
        /// Converts this TdIntervalHourToSecond to String.
        /// </summary>
        /// <param name="format">
        /// A numeric string can be optionally preceded by % which represents literal. Empty string represents default ToString().
        /// </param>
        /// <param name="provider">
        /// This argument does not influence the behavior of this method, as TdIntervalHourToSecond supports no IFormatProvider classes.
        /// </param>
        /// <returns>
        /// A string representation of this TdIntervalHourToSecond.
        /// </returns>
        String IFormattable.ToString (String format, IFormatProvider provider) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "String IFormattable.ToString(String format, IFormatProvider provider)", ObjectId, "format = {0} provider = {1}", String.IsNullOrEmpty(format) ? "NULL" : format, provider == null ? 0 : provider.GetHashCode());
            String retVal = ToString(format);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "String IFormattable.ToString(String format, IFormatProvider provider)", ObjectId, "RETURN_VALUE = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Converts this TdIntervalHourToSecond to String.
        /// </summary>
        /// <param name="format">
        /// A numeric string can be optionally preceded by % which represents literal. Empty string represents default ToString().
        /// </param>
        /// <returns>
        /// A string representation of this TdIntervalHourToSecond.
        /// </returns>
        public String ToString(String format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public String ToString(String format)", ObjectId, "format = {0}", String.IsNullOrEmpty(format) ? "NULL" : format);
            // The format is validated, and the sign text produced, before the null check.
            char uformat = IntervalUtility.ValidateFormatSpecifier(format, this.IsNegative, out string sign);
            string retVal;
            if (this.IsNull)
            {
                retVal = StringTable.Instance.GetString("ProviderSpecificType_NullString");
            }
            else
            {
                // Three spaces are placed in front so that the Substring below can right-align the
                // sign and hours in Precision+1 characters. For example, hours 5 at precision 2
                // gives "   5", whose last 3 characters are "  5".
                String retForHours = String.Format(CultureInfo.InvariantCulture, "   {0}{1:d1}", sign, IntervalUtility.AbsoluteValue(this.Hours));
                switch (uformat)
                {

                    case 'G':
                        // If the signed hours are wider than Precision+1, the Substring keeps only
                        // the rightmost characters.
                        retVal = String.Format(CultureInfo.InvariantCulture, (retForHours.Substring(retForHours.Length - (this.Precision + 1))) + TIME_DEFAULTFORMAT[(int)this.Scale],
                                                                                    IntervalUtility.AbsoluteValue(this.Minutes),
                                                                                    IntervalUtility.AbsoluteValue(this.Seconds),
                                                                                    IntervalUtility.AbsoluteValue(this.DecimalFractionalSecond));
                        break;
                    case 'L':
                    case 'l':
                        // The literal form prints the hours unpadded, with the sign outside the
                        // quotes. For example, INTERVAL -'5:03:07.50' HOUR TO SECOND.
                        string format0 = "INTERVAL " + sign + "'{0}" +  LITERAL_DEFAULTFORMAT[(int)this.Scale] + "' HOUR TO SECOND";
                        retVal = String.Format(CultureInfo.InvariantCulture, format0,
                                                                                    IntervalUtility.AbsoluteValue(this.Hours),
                                                                                    IntervalUtility.AbsoluteValue(this.Minutes),
                                                                                    IntervalUtility.AbsoluteValue(this.Seconds),
                                                                                    IntervalUtility.AbsoluteValue(this.DecimalFractionalSecond));
                        break;
                    default:
                        // Only 'G', 'L' and 'l' produce output. Any other specifier throws for a
                        // non-null value.
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public String ToString(String format)", ObjectId, "RETURN_VALUE = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Converts this TdIntervalHourToSecond to String.
        /// </summary>
        /// <returns>
        /// A string representation of this TdIntervalHourToSecond.
        /// </returns>
        public override String ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId);
            // The parameterless overload always uses the 'G' layout.
            String retVal = this.ToString(TIME_DEFAULTFORMATSPECIFIER.ToString());
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId, "RETURN_VALUE = {0}", retVal);
            return retVal;
        }

        String IConvertible.ToString(IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId, "formatProvider={0}", formatProvider == null ? 0 : formatProvider.GetHashCode());
            // The format provider is ignored, and the invariant 'G' layout is always used.
            String retVal = this.ToString(TIME_DEFAULTFORMATSPECIFIER.ToString());
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Static method converts the specified string representation of an Hour to Second Interval to an equivalent TdIntervalHourToSecond object.
        /// </summary>
        /// <param name="value">value is string to be parsed to TdIntervalHourToSecond.
        /// </param>
        /// <returns>TdIntervalHourToSecond
        /// </returns>

        public static TdIntervalHourToSecond Parse(String value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Parse(String value)", 0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);

            IntervalUtility.AssertNullOrEmptyString(value);

            try
            {
                // Always trim in order to get a length of the string (in order to ensure
                // that high-order place holder characters do not overflow the column)
                TdIntervalHourToSecond retVal;
                // The word NULL in any case parses to the null interval, not to a format error.
                if (value.ToUpperInvariant() == "NULL")
                {
                    retVal = TdIntervalHourToSecond.Null;
                }
                else
                {
                    Boolean isMinus;

                    // An empty result means the text was not wrapped as an interval literal, so it
                    // is parsed as a bare value and leading blanks may count toward precision.
                    String interval = IntervalUtility.ParseIntervalShell(value, TdTypeName, out isMinus);

                    if (String.IsNullOrEmpty(interval))
                    {
                        Byte precision = 0;
                        // Trim the string and count the number of leading blanks
                        Int32 leadingBlanks = 0;

                        value = IntervalUtility.Trim(value, out leadingBlanks);

                        // Check for a sign
                        if (value[0] == '-')
                        {
                            isMinus = true;
                            if (value.Length < 2)
                            {
                                throw new FormatException();
                            }

                            value = value.Substring(1);
                        }
                        // Without a minus sign, one leading blank is taken as the sign position
                        // and does not count as padding.
                        if (((leadingBlanks > 0) && !isMinus))
                        {
                            leadingBlanks = (Byte)(leadingBlanks - 1);
                        }
                        // More than MaxPrecision-1 padding blanks could not fit in the hour field,
                        // so they are rejected.
                        if (((leadingBlanks) > (TdIntervalHourToSecond.MaxPrecision - 1)))
                        {
                            throw new FormatException();
                        }
                        precision = (Byte)leadingBlanks;
                        // Here the blank count is passed as leadingBlanks. ParseQuotedValue adds
                        // it to the digit count to form the precision.
                        retVal = TdIntervalHourToSecond.ParseQuotedValue(value, isMinus, 0, precision);
                    }
                    else
                    {
                        // A wrapped literal carries no leading-blank padding, so precision comes
                        // from the value.
                        retVal = TdIntervalHourToSecond.ParseQuotedValue(interval, isMinus, 0, 0);
                    }
                }
                    Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Parse(String value)", 0, "RETURN_VALUE = {0}", retVal);
                return retVal;
            }
            catch (FormatException exception)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), exception));
            }
            catch (OverflowException ex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), ex));
            }
        }

        /// <summary>
        /// Public method converts the specified string representation of an Hour to Second Interval to an equivalent TdIntervalHourToSecond object.
        /// </summary>
        /// <param name="value">value is string to be parsed to TdIntervalHourToSecond.
        /// </param>
        /// <param name="result">the parsed TdIntervalHourToSecond, or TdIntervalHourToSecond.Null on failure.
        /// </param>
        /// <returns>boolean - if convert succefully "true" will return else "false" will return
        /// </returns>
        public static Boolean TryParse(String value, out TdIntervalHourToSecond result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean TryParse(String value, out TdIntervalHourToSecond result)", 0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);
            // result is Null on every failure path. Exceptions other than format, overflow and
            // null-argument ones still propagate.
            result = TdIntervalHourToSecond.Null;

            Boolean retVal;
            try
            {
                result = TdIntervalHourToSecond.Parse(value);
                retVal = true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentNullException)
            {
                retVal = false;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean TryParse(String value, out TdIntervalHourToSecond result)", 0, "RETURN_VALUE = {0}, result = {1}", retVal, result);
            return retVal;
        }

        /// <summary>
        /// Static method converts the specified string representation of an Hour to Second Interval to an equivalent TdIntervalHourToSecond value.
        /// </summary>
        /// <param name="value">value is string to be parsed to TdIntervalHourToSecond.
        /// </param>
        /// <param name="precision">precision requested for the parsed value.
        /// </param>
        /// <returns>TdIntervalHourToSecond
        /// </returns>
        internal static TdIntervalHourToSecond Parse(String value, Byte precision)
        {
            Boolean isMinus = false;

            IntervalUtility.AssertNullOrEmptyString(value);

            try
            {
                // Trim the strings - do not count the number of leading blanks
                value = value.Trim();

                // Check for a sign
                if (value[0] == '-')
                {
                    isMinus = true;
                    if (value.Length < 2)
                    {
                        throw new FormatException();
                    }
                    value = value.Substring(1);
                }
                return TdIntervalHourToSecond.ParseQuotedValue(value, isMinus, precision, 0);
            }
            catch (FormatException exception)
            {
                // Every parse failure on this path is reported as InvalidCastException, since it
                // serves conversion rather than user parsing.
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), exception));
            }
            catch (OverflowException e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), e));
            }
            catch (ArgumentNullException nEx)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), nEx));
            }
        }

        /// <summary>
        /// Static method converts the specified string representation of an Ansi Literal Hour to Second Interval to an equivalent TdIntervalHourToSecond value.
        /// </summary>
        /// <param name="value">value is string to be parsed to TdIntervalHourToSecond.
        /// </param>
        /// <param name="precision">number of digits of the hour field.
        /// </param>
        /// <param name="scale">number of digits of the fraction of the second.
        /// </param>
        /// <returns>TdIntervalHourToSecond
        /// </returns>

        internal static TdIntervalHourToSecond ParseAnsiLiteral(String value, Byte precision, Byte scale)
        {
            try
            {

                Int32 adjustForMath = 0;

                // The literal has fixed widths that depend on precision. The first precision+1
                // characters hold the leading field and its sign slot, and a separator follows at
                // each of precision+1, precision+4 and precision+7. For precision 2 and "
                // 12:34:56.789", the fields sit at offsets 0-2, 3-4 and 6-7, and the fraction
                // starts at offset 10 (precision+8).
                string hourPartInString = value.Substring(0, precision+1);
       
                int day = int.Parse(hourPartInString, CultureInfo.InvariantCulture); 
                int hour = int.Parse(value.Substring(precision+2, 2), CultureInfo.InvariantCulture);
                int minute = int.Parse(value.Substring(precision+5, 2), CultureInfo.InvariantCulture);
                

                if (scale > 0)
                {
                    Int32 offset = precision + 8;
                    // The scale argument gives exactly how many fraction digits to read.
                    // CalculateMicroseconds then widens them to a six-digit fraction.
                    adjustForMath = int.Parse(value.Substring(offset, scale), CultureInfo.InvariantCulture);
                    adjustForMath = IntervalUtility.CalculateMicroseconds(adjustForMath, scale);
                }
                // int.Parse already made the leading field negative, so only the remaining fields
                // are negated here. The sign is taken from the text rather than the parsed number
                // so that a leading field of "-00" still yields a negative interval.
                if (hourPartInString.Trim()[0] == '-')
                {
                    hour = -hour;
                    minute = -minute;
                    adjustForMath = -adjustForMath;
                }
               
                // Here day is the leading field and goes into the hours argument, while hour and
                // minute fill the next two fields. The constructor checks both precision and
                // scale.
                return new TdIntervalHourToSecond(day, hour, minute, adjustForMath, precision, scale);                
                
            }
            catch (FormatException exception)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), exception));
            }
            catch (OverflowException ex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), ex));
            }
        }
        #endregion

        #region Unsupported ToType methods
        UInt64 IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", TypeName)));
        }

        UInt32 IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", TypeName)));
        }

        UInt16 IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", TypeName)));
        }

        Single IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", TypeName)));
        }

        SByte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", TypeName)));
        }

        Int64 IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", TypeName)));
        }

        Int32 IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int32", TypeName)));
        }

        Int16 IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", TypeName)));
        }

        Double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", TypeName)));
        }

        Decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", TypeName)));
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", TypeName)));
        }

        Char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", TypeName)));
        }

        Byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", TypeName)));
        }

        Boolean IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", TypeName)));
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
            }

            if (conversionType == typeof(TdIntervalHourToSecond))
            {
                // The value is returned boxed as is, including when it is null.
                return this;
            }

            IConvertible me = this;
            if (conversionType == typeof(String))
            {
                return me.ToString(provider);
            }
            if (conversionType == typeof(TimeSpan))
            {
                // This conversion returns the TimeSpan without checking for null, unlike the
                // explicit TimeSpan operator.
                return this.InternalAccessor.Timespan;
            }
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
        }


        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        #endregion
        #endregion

        #region IXmlSerializable Interface Methods
        /// <summary>
        /// Not supported
        /// </summary>
        /// <returns>
        /// System.Xml.Schema.XmlSchema.
        /// </returns>
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "XmlSchema IXmlSerializable.GetSchema()", 0);
            // The XmlSchemaProvider attribute makes serializers ask GetXmlSchema for the schema,
            // so this method is not needed for that.
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        /// <summary>
        /// Deserializes a xml string to an object
        /// </summary>
        /// <param name="reader">
        /// Deserializes from this XmlReader
        /// </param>
        /// <returns>
        /// No return
        /// </returns>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader={0}", reader != null ? reader.ToString() : "NULL");
            // With a null reader the value is left unchanged and no exception is raised.
            if (reader == null)
            {
                return;
            }
            string nilString = reader.GetAttribute("nil", XmlSchema.InstanceNamespace);
            if (!String.IsNullOrEmpty(nilString) && XmlConvert.ToBoolean(nilString))
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, String.Format(CultureInfo.InvariantCulture, "isNull = {0}", nilString));
                // Only the null flag is set. The previous TimeSpan, precision and scale remain but
                // are unreachable while the value is null.
                this._internalAccessor.IsNull = true;
                reader.Skip();
            }
            else
            {
                TdIntervalHourToSecond tmp = TdIntervalHourToSecond.ParseXml(reader.ReadElementString());
                // An uninitialized accessor must be built rather than assigned into, so that the
                // value read is not later replaced by the lazy zero in InternalAccessor.
                if (!_internalAccessor.Initialized)
                {
                    _internalAccessor = new InternalTimeIntervalAccessor(tmp.InternalAccessor.Timespan, false);
                }
                else
                {
                    _internalAccessor.Timespan = tmp.InternalAccessor.Timespan;
                }
                this._precision = tmp.Precision;
                this._scale = tmp.Scale;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);
        }

        /// <summary>
        /// Serialize a object to a xml string 
        /// </summary>
        /// <param name="writer">
        /// Serializes to this XmlWriter
        /// </param>
        /// <returns>
        /// No return
        /// </returns>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer={0}", writer.ToString());
            if (IsNull)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, "Set nillable=\"true\"");
                // Null is written as xsi:nil="true" with no content. ReadXml recognizes this
                // attribute.
                writer.WriteAttributeString("xsi", "nil", XmlSchema.InstanceNamespace, "true");
            }
            else
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, String.Format(CultureInfo.InvariantCulture, "value is {0}", ToString()));
                writer.WriteString(this.ToStringXml());
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);
        }

        /// <summary>
        /// Gets XML schema of this object
        /// </summary>
        /// <param name="xmlSchemaSet">
        /// XmlSchemaSet
        /// </param>
        /// <returns>
        /// The qualified name of the xml duration type
        /// </returns>
        public static XmlQualifiedName GetXmlSchema(System.Xml.Schema.XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "xmlSchemaSet={0}", xmlSchemaSet != null ? xmlSchemaSet.ToString() : "NULL");
            // The value maps to xs:duration, which matches the PTnHnMnS text written by
            // ToStringXml.
            XmlQualifiedName retVal = new XmlQualifiedName("duration", "http://www.w3.org/2001/XMLSchema");
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "RETURN_VALUE={0}", retVal.ToString());
            return retVal;
        }

        #endregion


        #region Operators

        /// <summary>
        /// Addition.
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result.
        /// </returns>
        public static TdIntervalHourToSecond operator +(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator +(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalHourToSecond retVal = TdIntervalHourToSecond.Null;
            // The helper returns no value when the result fails the restriction delegate, and then
            // the null interval is returned instead of an exception.
            TimeSpan? result = TimeIntervalOperators.op_Add(left.InternalAccessor, right.InternalAccessor, _restrictionDelegate);
            if (result.HasValue == true)
            {
                // The sum always gets MaxPrecision, and the larger of the two scales, so no
                // fraction digits from either operand are lost.
                retVal = new TdIntervalHourToSecond(result.Value, TdIntervalHourToSecond.MaxPrecision, (left.Scale > right.Scale) ? left.Scale : right.Scale);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator +(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Subtraction.
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result.
        /// </returns>
        public static TdIntervalHourToSecond operator -(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator -(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalHourToSecond retVal = TdIntervalHourToSecond.Null;
            TimeSpan? result = TimeIntervalOperators.op_Subtract(left.InternalAccessor, right.InternalAccessor, _restrictionDelegate);
            if (result.HasValue == true)
            {
                retVal = new TdIntervalHourToSecond(result.Value, TdIntervalHourToSecond.MaxPrecision, (left.Scale > right.Scale) ? left.Scale : right.Scale);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator -(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Multiplication.
        /// </summary>
        /// <param name=”interval”>
        /// The interval operand.
        /// </param>
        /// <param name=”value”>
        /// The integer value.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result.
        /// </returns>
        public static TdIntervalHourToSecond operator *(TdIntervalHourToSecond interval, Int32 value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator *(TdIntervalHourToSecond interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalHourToSecond retval = TdIntervalHourToSecond.Null;
            TimeSpan? result = TimeIntervalOperators.op_Multiply(interval.InternalAccessor, value, _restrictionDelegate);
            if (result.HasValue == true)
            {
                // A product can need more hour digits than the operand, so precision is widened to
                // MaxPrecision while scale is kept.
                retval = new TdIntervalHourToSecond(result.Value, TdIntervalHourToSecond.MaxPrecision, interval.Scale);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator *(TdIntervalHourToSecond interval, Int32 value)", 0, "RETURN_VALUE={0}", retval);
            return retval;
        }

        /// <summary>
        /// Multiplication.
        /// </summary>
        /// <param name=”value”>
        /// The integer value.
        /// </param>
        /// <param name=”interval”>
        /// The interval operand.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result.
        /// </returns>
        public static TdIntervalHourToSecond operator *(Int32 value, TdIntervalHourToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator *(Int32 value, TdIntervalHourToSecond interval)", 0, "value = {1} interval = {0} ", value, interval);
            // Multiplication is commutative, so this overload defers to the interval * int
            // operator.
            TdIntervalHourToSecond retVal = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator *(Int32 value, TdIntervalHourToSecond interval)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Division.
        /// </summary>
        /// <param name=”interval”>
        /// The interval operand.
        /// </param>
        /// <param name=”value”>
        /// The integer value.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result.
        /// </returns>
        public static TdIntervalHourToSecond operator /(TdIntervalHourToSecond interval, Int32 value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator /(TdIntervalHourToSecond interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalHourToSecond retVal = TdIntervalHourToSecond.Null;
            TimeSpan? result = TimeIntervalOperators.op_Divide(interval.InternalAccessor, value, _restrictionDelegate);
            if (result.HasValue == true)
            {
                // A quotient never needs more hour digits than the dividend, so the operand's
                // precision is kept.
                retVal = new TdIntervalHourToSecond(result.Value, interval.Precision, interval.Scale);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond operator /(TdIntervalHourToSecond interval, Int32 value)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Named method equivalent to '+'.
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result.
        /// </returns>
        public static TdIntervalHourToSecond Add(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Add(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalHourToSecond retVal = left + right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Add(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Named method equivalent '-'.
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result
        /// </returns>
        public static TdIntervalHourToSecond Subtract(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Subtract(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalHourToSecond retVal = left - right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Subtract(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Named method equivalent to '*'.
        /// </summary>
        /// <param name=”interval”>
        /// The interval operand.
        /// </param>
        /// <param name=”value”>
        /// The integer value.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result.
        /// </returns>
        public static TdIntervalHourToSecond Multiply(TdIntervalHourToSecond interval, Int32 value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Multiply(TdIntervalHourToSecond interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalHourToSecond retVal = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Multiply(TdIntervalHourToSecond interval, Int32 value)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Named method equivalent to '*'.
        /// </summary>
        /// <param name=”value”>
        /// The integer value.
        /// </param>
        /// <param name=”interval”>
        /// The interval operand.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result.
        /// </returns>
        public static TdIntervalHourToSecond Multiply(Int32 value, TdIntervalHourToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Multiply(Int32 value, TdIntervalHourToSecond interval)", 0, "value = {0} interval = {1}", value, interval);
            TdIntervalHourToSecond retVal = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Multiply(Int32 value, TdIntervalHourToSecond interval)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Named method equivalent to '/'.
        /// </summary>
        /// <param name=”interval”>
        /// The interval operand.
        /// </param>
        /// <param name=”value”>
        /// The integer value.
        /// </param>
        /// <returns>
        /// TdIntervalHourToSecond result.
        /// </returns>
        public static TdIntervalHourToSecond Divide(TdIntervalHourToSecond interval, Int32 value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Divide(TdIntervalHourToSecond interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalHourToSecond retVal = interval / value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToSecond Divide(TdIntervalHourToSecond interval, Int32 value)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Relational GreaterThan.
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// bool result.
        /// </returns>
        public static bool operator >(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Relational GreaterThanOrEqual.
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// bool result.
        /// </returns>
        public static bool operator >=(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Relational NotEquals.
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// bool result
        /// </returns>

        public static bool operator !=(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Relational equal to operator
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// bool result
        /// </returns>

        public static bool operator ==(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Relational LessThan.
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// bool result.
        /// </returns>
        public static bool operator <(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Relational LessThanOrEqual.
        /// </summary>
        /// <param name=”left”>
        /// The TdIntervalHourToSecond left operand.
        /// </param>
        /// <param name=”right”>
        /// The TdIntervalHourToSecond right operand.
        /// </param>
        /// <returns>
        /// bool result.
        /// </returns>
        public static bool operator <=(TdIntervalHourToSecond left, TdIntervalHourToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "left = {0} right = {1}", left, right);
            bool retVal = IntervalOperators<TdIntervalHourToSecond>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalHourToSecond left, TdIntervalHourToSecond right)", 0, "RETURN_VALUE={0}", retVal);
            return retVal;
        }

        #endregion

        #region Explicit and Implicit Conversion

        /// <summary>
        /// Converts a TimeSpan into a TdIntervalHourToSecond
        /// </summary>
        /// <param name="value">
        /// Object to convert.
        /// </param>
        /// <returns>
        /// The new TdIntervalHourToSecond struct.
        /// </returns>
        public static explicit operator TdIntervalHourToSecond(TimeSpan value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalHourToSecond(TimeSpan value)", 0, "value = {0}", value);
            TdIntervalHourToSecond retVal = new TdIntervalHourToSecond(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalHourToSecond(TimeSpan value)", 0, "RETURN_VALUE = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Converts a TdIntervalHourToSecond into a TimeSpan.
        /// </summary>
        /// <param name="value">
        /// Object to convert.
        /// </param>
        /// <returns>
        /// The new TimeSpan.
        /// </returns>
        public static explicit operator TimeSpan(TdIntervalHourToSecond value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalHourToSecond value)", 0, "value = {0}", value);
            if (value.IsNull)
            {
                // A null interval has no TimeSpan equivalent, so this conversion throws instead of
                // returning zero.
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdIntervalInvalidConversion")));
            }
            TimeSpan retVal = value.InternalAccessor.Timespan;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalHourToSecond value)", 0, "RETURN_VALUE = {0}", retVal);
            return retVal;
        }

        /// <summary>
        /// Implicit conversion between TdIntervalHourToSecond and TdIntervalDayToSecond
        /// </summary>
        /// <param name="value">
        /// Object to convert.
        /// </param>
        /// <returns>
        /// The new TdIntervalDayToSecond.
        /// </returns>
        public static implicit operator TdIntervalDayToSecond(TdIntervalHourToSecond value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalHourToSecond value)", 0, "value = {0}", value);
            // The TimeSpan and the scale are passed on, and a Null gives Null; the day-to-second value derives its own precision.
            TdIntervalDayToSecond retVal = value.IsNull ? TdIntervalDayToSecond.Null : new TdIntervalDayToSecond(value.InternalAccessor.Timespan, value.Scale);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalHourToSecond value)", 0, "RETURN_VALUE = {0}", retVal);
            return retVal;
        }

        #endregion

    }
}
