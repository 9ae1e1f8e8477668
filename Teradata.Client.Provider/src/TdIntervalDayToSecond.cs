using System;
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Used to represent and enable manipulation of a Teradata Interval Day To Second with different data access providers.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "Days")]
    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification="This type is not a true value type")]
	public struct TdIntervalDayToSecond : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdIntervalDayToSecond>, IEquatable<TdIntervalDayToSecond>
    {
    #region private and internal members

        /// <summary>
        /// Upper boundary for Timespan class (just under 10000 days)
        /// </summary>
        private static readonly TimeSpan MaxTimespan = new TimeSpan(8639999999999990);

        /// <summary>
        /// Lower boundary for Timespan class (just under -10000 days)
        /// </summary>
        private static readonly TimeSpan MinTimespan = new TimeSpan(-8639999999999990);

		/// <summary>
		/// Delegate for ensuring milliseconds are zero when doing operations on timespan objects.
		/// </summary>
		private static restriction _restrictionDelegate = ValidateTimeSpan;

        // Format of Interval Day to Second with precision and leading zero suppression (0-1)
        // example: " 22:01:11[.f[f[f][f][f][f]]
        /// <summary>
        /// Expresses the default Teradata time literal formats as .NET strings.
        /// </summary>
        private static readonly string[] TIME_DEFAULTFORMAT = new[]
        {
                      " {0:d2}:{1:d2}:{2:d2}",                // Scale 0
                      " {0:d2}:{1:d2}:{2:d2}.{3:d1}",         // Scale 1
                      " {0:d2}:{1:d2}:{2:d2}.{3:d2}",         // Scale 2
                      " {0:d2}:{1:d2}:{2:d2}.{3:d3}",         // Scale 3
                      " {0:d2}:{1:d2}:{2:d2}.{3:d4}",         // Scale 4
                      " {0:d2}:{1:d2}:{2:d2}.{3:d5}",         // Scale 5
                      " {0:d2}:{1:d2}:{2:d2}.{3:d6}",         // Scale 6
        };

                // Format of Interval Day to Second ANSI literal with precision and leading zero suppression (0-4) digits
        // "INTERVAL {0}[-]dd hh:mm:ss[.f[f[f][f][f][f]]]]' {1} TO SECOND"
        private static readonly string[] LITERAL_DEFAULTFORMAT = new[]
        {
                      " {1:d2}:{2:d2}:{3:d2}",        // Scale 0 (fn=0)
                      " {1:d2}:{2:d2}:{3:d2}.{4:d1}", // Scale 1
                      " {1:d2}:{2:d2}:{3:d2}.{4:d2}", // Scale 2
                      " {1:d2}:{2:d2}:{3:d2}.{4:d3}", // Scale 3
                      " {1:d2}:{2:d2}:{3:d2}.{4:d4}", // Scale 4
                      " {1:d2}:{2:d2}:{3:d2}.{4:d5}", // Scale 5
                      " {1:d2}:{2:d2}:{3:d2}.{4:d6}", // Scale 6
                };

        // <day> ::= <signed integer>
        // <hour> ::= <signed integer>
        // <minute> ::= <signed integer>
        // <second> ::= <simple second> [ <fraction> ]
        // <simple second> ::= <unsigned integer>
        // <fraction> ::= <period> <unsigned integer>
		// For example: P1DT1H20M15.123S 
		// Corresponds to an interval day to second of 1 day, 1 hour, 20 minutes, 15.123 seconds
        // Days and fraction of seconds are the ones that are optional.
        /// <summary>
        /// Expresses the default Teradata XML format specification as a .Net format string
        /// </summary>
        private static readonly string[] DEFAULT_XML_FORMAT = new[]
        {
                      "P{0}DT{1:d2}H{2:d2}M{3:d2}S", // Scale0
                      "P{0}DT{1:d2}H{2:d2}M{3:d2}.{4:d1}S", // Scale1
                      "P{0}DT{1:d2}H{2:d2}M{3:d2}.{4:d2}S", // Scale2
                      "P{0}DT{1:d2}H{2:d2}M{3:d2}.{4:d3}S", // Scale3
                      "P{0}DT{1:d2}H{2:d2}M{3:d2}.{4:d4}S", // Scale4
                      "P{0}DT{1:d2}H{2:d2}M{3:d2}.{4:d5}S", // Scale5
                      "P{0}DT{1:d2}H{2:d2}M{3:d2}.{4:d6}S", // Scale6
        };

        /// <summary>
        /// The name of the type for use in messages and error reporting.
        /// </summary>
        internal static readonly string TypeName = "TdIntervalDayToSecond";

        /// <summary>
        /// The name of the provider type for use in messages and error reporting.
        /// </summary>
        internal static readonly string TdTypeName = "Interval Day To Second";

        /// <summary>
        /// Maximum Precision of the type
        /// </summary>
        public static readonly byte MaxPrecision = 4;

        /// <summary>
        /// Minimum precision of the type
        /// </summary>
        public static readonly byte MinPrecision = 1;

        /// <summary>
        /// Maximum scale of the type.
        /// </summary>
        public static readonly byte MaxScale = 6;

        /// <summary>
        /// Minimum scale of the type.
        /// </summary>
        public static readonly byte MinScale = 0;

        /// <summary>
        /// Value that denotes a null Interval Day To Second.
        /// </summary>
        public static readonly TdIntervalDayToSecond Null = new TdIntervalDayToSecond(true);

        /// <summary>
        /// Value that denotes an interval of timespan zero with precision 2s and scale 6.
        /// </summary>
        public static readonly TdIntervalDayToSecond Zero = new TdIntervalDayToSecond(false);

        /// <summary>
        /// Value that denotes the minimum value of an Interval Day To Second that is supported by the driver. i.e -9999 23:59:59.999999
        /// </summary>
        public static readonly TdIntervalDayToSecond MinValue = new TdIntervalDayToSecond(-9999, -23, -59, -59, -999999, MaxPrecision, MaxScale);

        /// <summary>
        /// Value that denotes the maximum value of an Interval Day To Second that is supported by the driver. i.e 9999 23:59:59.999999
        /// </summary>
        public static readonly TdIntervalDayToSecond MaxValue = new TdIntervalDayToSecond(9999, 23, 59, 59, 999999, MaxPrecision, MaxScale);

        /// <summary>
        /// Precision of the value.
        /// </summary>
        private byte _precision;

        /// <summary>
        /// Scale of the value.
        /// </summary>
        private byte _scale;

        /// <summary>
        /// Timespan accessor that represents what this type is, (almost) a wrapper around it.
        /// </summary>
        private InternalTimeIntervalAccessor _internalAccessor;

        /// <summary>
        /// Object Id of TdIntervalDayToSecond object.
        /// </summary>
        private static int s_objectId;

        /// <summary>
        /// Object Id of this instance of TdIntervalDayToSecond
        /// </summary>
        private int _objectId;

		/// <summary>
		/// Instantiate a null TdIntervalDayToSecond if isNull is true otherwise initialize the value as zero.
		/// </summary>
		/// <param name="isNull">Designates if the class contains a null value. The 
		/// precision and scale are set to 2 and 6 respectively.</param>
        internal TdIntervalDayToSecond(bool isNull)
        {
            // Both Null and Zero get precision 2 and scale 6, matching what an uninitialized
            // instance receives in InternalAccessor.
            _precision = 2;
            _scale = MaxScale;
	        // Null and zero share one layout: the timespan is zero and only the accessor's null
	        // flag tells them apart.
	        _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), isNull);
	        _objectId = 0;
		}

        /// <summary>
        /// Instantiate an Interval Day to Second value
        /// </summary>
        /// <param name="days">Days of the GMT offset.</param>
        /// <param name="hours">Hours of the GMT offset.</param>
        /// <param name="minutes">Minutes of the GMT offset.</param>
        /// <param name="seconds">Seconds of the GMT offset.</param>
        /// <param name="microseconds">Microseconds of the GMT offset.</param>
        /// <param name="precision">The precision, number of digits for days, of the IntervalDayToSecond.</param>
        /// <param name="scale">The scale, number of digits for fraction of a second, of the IntervalDayToSecond.</param>
		public TdIntervalDayToSecond(int days, int hours, int minutes, int seconds, int microseconds, byte precision, byte scale)
            : this(days, hours, minutes, seconds, microseconds)
        {
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToSecond(Int32 days, Int32 hours, Int32 minutes, Int32 seconds, Int32 microseconds, Byte precision, Byte scale)",
				0, "days = {0}, hours = {1} minutes = {2} seconds = {3} microseconds = {4} precision = {5} scale = {6}", days, hours, minutes, seconds, microseconds, precision, scale);
			IntervalUtility.AssertPrecision(precision);
            // The explicit precision is checked a second time against the precision already
            // derived from the day count by the chained constructor.
            IntervalUtility.AssertPrecision(precision, _precision);
            _precision = precision;            
            IntervalUtility.AssertScale(scale);            
            // The stored ticks are adjusted to the requested scale before the scale is recorded.
            // This keeps the value and Scale consistent for formatting and comparison.
            var adjustedTicksValue = IntervalUtility.AdjustForScale(InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(adjustedTicksValue);
            _scale = scale;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToSecond(Int32 days, Int32 hours, Int32 minutes, Int32 seconds, Int32 microseconds, Byte precision, Byte scale)", ObjectId);
		}

        /// <summary>
        /// Instantiate an Interval Day to Second value. The precision and scale will remain the default value.
        /// </summary>
        /// <param name="days">Days of the GMT offset.</param>
        /// <param name="hours">Hours of the GMT offset.</param>
        /// <param name="minutes">Minutes of the GMT offset.</param>
        /// <param name="seconds">Seconds of the GMT offset.</param>
        /// <param name="microseconds">Microseconds of the GMT offset.</param>
        /// <remarks>The default precision is based on days passed in, it will suppress the leading zero if days is red with numbers is less
        /// than 10 days and will make the precision 1 or 2 otherwise, for instance -2 12:32:45, 1, -25 13:55:31.34, 2. Otherwise the default scale
        /// is 6.
		/// </remarks>
        public TdIntervalDayToSecond(int days, int hours, int minutes, int seconds, int microseconds)
        {
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToSecond(Int32 days, Int32 hours, Int32 minutes, Int32 seconds, Int32 microseconds)",
				0, "days = {0}, hours = {1} minutes = {2} seconds = {3} microseconds = {4}", days, hours, minutes, seconds, microseconds);
			// The TimeSpan constructor adds the day, hour, minute and second parts even when their
			// signs differ. For example, days -2 and hours 3 give -1 day 21 hours. A negative
			// interval therefore needs every part negated, which is why ParseXml and
			// ParseAnsiLiteral negate all fields together. Microseconds are added at scale 6; one
			// microsecond is 10 ticks.
			var ticksValue = IntervalUtility.AddFractionToTime(new TimeSpan(days, hours, minutes, seconds).Ticks, microseconds, MaxScale);
            var fraction = IntervalUtility.CalculateFractionOfSecond(ticksValue);
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(ticksValue), false);
            // The accepted range is ±8639999999999990 ticks. A day is 864000000000 ticks, so 10000
            // days is 8640000000000000 ticks, and the bound is that minus 10 ticks (one
            // microsecond): 9999 days 23:59:59.999999. Anything beyond it throws OverflowException
            // before precision and scale are derived.
            ValidateTimeSpan(_internalAccessor.Timespan);
            
            // Calculate precision
            this._precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days);
            
			// Calculate scale
			this._scale = IntervalUtility.CalculateScale(fraction, MaxScale);
			
            _objectId = 0;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToSecond(Int32 days, Int32 hours, Int32 minutes, Int32 seconds, Int32 microseconds)", ObjectId);
		}

        /// <summary>
        /// Instantiate an TdIntervalDayToSecond using a TimeSpan value using the timespan scale.
        /// </summary>
        /// <param name="timeSpan">Timespan to use when building an TdIntervalDayToSecond.</param>
        public TdIntervalDayToSecond(TimeSpan timeSpan)
        {
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToSecond(TimeSpan timeSpan)",
				0, "timeSpan= {0}", timeSpan);
			// Scale it so that we don't need to later.
			var adjustedTicksValue = IntervalUtility.AdjustForScale(timeSpan.Ticks, MaxScale);
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(adjustedTicksValue), false);
            ValidateTimeSpan(_internalAccessor.Timespan);

            // Calculate precision
	        var fraction = IntervalUtility.CalculateFractionOfSecond(_internalAccessor.Timespan.Ticks);
            this._precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days);

            // Calculate scale
			this._scale = IntervalUtility.CalculateScale(fraction, MaxScale);

			_objectId = 0;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToSecond(TimeSpan timeSpan)", ObjectId);
		}

		/// <summary>
		/// Instantiate an TdIntervalDayToSecond using a TimeSpan value and precision and scale.
		/// </summary>
		/// <param name="timeSpan">TimeSpan to use when building an TdIntervalDayToSecond.</param>
		/// <param name="precision">TdIntervalDayToSecond precision / day digits for numeric days.</param>
		/// <param name="scale">TdIntervalDayToSecond fractional scale value (int seconds).</param>
		/// <remarks>Max Precision: 4 digits for days</remarks>
		public TdIntervalDayToSecond(TimeSpan timeSpan, byte precision, byte scale)
            : this(timeSpan)
        {
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToSecond(TimeSpan timeSpan, Byte precision, Byte scale)",
				0, "timeSpan = {0} precision = {1} scale = {2}", timeSpan, precision, scale);
			IntervalUtility.AssertPrecision(precision);
            IntervalUtility.AssertPrecision(precision, _precision);
            _precision = precision;
            IntervalUtility.AssertScale(scale);
            // The timespan constructor has already validated the range, so only precision and
            // scale are applied here.
            var adjustedTicksValue = IntervalUtility.AdjustForScale(InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(adjustedTicksValue);
            _scale = scale;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToSecond(TimeSpan timeSpan, Byte precision, Byte scale)", ObjectId);
		}

        /// <summary>
        /// Interanl contructor for creating an interval with a timespan and a scale, Used by Parse.
        /// </summary>
        /// <param name="tsValue">Timespan to set.</param>
        /// <param name="scale">Scale to use and set.</param>
        internal TdIntervalDayToSecond(TimeSpan tsValue, byte scale)
            : this(tsValue)
        {
            IntervalUtility.AssertScale(scale);
            // Scale is applied after the chained constructor has validated the range and derived
            // the precision, so the parsed fraction width becomes the scale.
            var newValue = IntervalUtility.AdjustForScale(InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(newValue);
            _scale = scale;
        }

        #endregion

    #region properties

        /// <summary>
        /// Gets a value indicating whether this instance is null.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is null; otherwise, <c>false</c>.
        /// </value>
        public bool IsNull
        {
            get
            {
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId);
				var returnValue = _internalAccessor.IsNull;
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId, "RETURN_VALUE = {0}", returnValue);
				return returnValue;
			}
        }
        /// <summary>
        /// Gets the days of the GMT offset.
        /// </summary>
        /// <value>The days of the GMT offset.</value>
        public int Days
        {
            get
            {
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Days",
						ObjectId);
				InternalAccessor.AssertIsNotNull(TdTypeName);
				var returnValue = InternalAccessor.Timespan.Days;
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Days", ObjectId, "RETURN_VALUE = {0}", returnValue);
				return returnValue;
			}
        }

        /// <summary>
        /// Gets the hours of the GMT offset.
        /// </summary>
        /// <value>The hours of the GMT offset.</value>
        public int Hours
        {
            get
            {
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Hours",
						ObjectId);
				InternalAccessor.AssertIsNotNull(TdTypeName);
				var returnValue = InternalAccessor.Timespan.Hours;
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Hours", ObjectId, "RETURN_VALUE = {0}", returnValue);
				return returnValue;
			}
        }

        /// <summary>
        /// Gets the minutes of the GMT offset.
        /// </summary>
        /// <value>The minutes of the GMT offset.</value>
        public int Minutes
        {
            get
            {
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Minutes",
						ObjectId);
				InternalAccessor.AssertIsNotNull(TdTypeName);
				var returnValue = InternalAccessor.Timespan.Minutes;
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Minutes", ObjectId, "RETURN VALUE = {0}", returnValue);
				return returnValue;
			}
        }
        /// <summary>
        /// Gets the seconds of the GMT offset.
        /// </summary>
        /// <value>The seconds of the GMT offset.</value>
        public int Seconds
        {
            get
            {
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Seconds",
						ObjectId);
				InternalAccessor.AssertIsNotNull(TdTypeName);
				var returnValue = InternalAccessor.Timespan.Seconds;
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Seconds", ObjectId, "RETURN VALUE = {0}", returnValue);
				return returnValue;
			}
        }

        /// <summary>
        /// Gets the microseconds of the GMT offset.
        /// </summary>
        /// <value>The microseconds of the GMT offset.</value>
        public int Microseconds
        {
            get
            {
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Microseconds",
						ObjectId);
				InternalAccessor.AssertIsNotNull(TdTypeName);
				// The microseconds are derived from the sub-second ticks.
				var returnValue = IntervalUtility.CalculateMicrosecond(InternalTimespan.Ticks);
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Microseconds", ObjectId, "RETURN VALUE = {0}", returnValue);
				return returnValue;
			}
        }

        /// <summary>
        /// Gets the precision of the Interval Day To Second, which is the maximum amount of digits used to represent a value.
        /// </summary>
        /// <value>The precision of the Interval Day To Second.</value>
        public byte Precision
        {
            get
            {
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Byte Precision",
						ObjectId);
				InternalAccessor.AssertIsNotNull(TdTypeName);
				var returnValue = _precision;
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId, "RETURN VALUE = {0}", returnValue);
				return returnValue;
			}
        }

        /// <summary>
        /// Gets the scale of the Interval Day To Second, which is the maximum amout of digits to the right of the decimal.
        /// </summary>
        /// <value>The scale of the Interval Day To Second.</value>
        public byte Scale
        {
            get
            {
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Byte Scale",
						ObjectId);
				InternalAccessor.AssertIsNotNull(TdTypeName);
				var returnValue = _scale;
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Byte Scale", ObjectId, "RETURN VALUE = {0}", returnValue);
				return returnValue;
			}
        }

        /// <summary>
        /// Gets the value of Interval Day To Second object as a ,Net timespan value.
        /// </summary>
        /// <value>The value of the Interval Day To Second.</value>
        public TimeSpan Value
        {
            get
            {
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TdTypeName, "public TimeSpan get_Value", ObjectId);
				InternalAccessor.AssertIsNotNull(TdTypeName);
				var returnValue = InternalAccessor.Timespan;
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TimeSpan get_Value", ObjectId, "RETURN VALUE = {0}", returnValue);
				return returnValue;
			}
        }

        /// <summary>
        /// Access the Timespan
        /// </summary>
        /// <value>This Timespan.</value>
        internal TimeSpan InternalTimespan
        {
            get {
				return InternalAccessor.Timespan;
			}
        }

        /// <summary>
        /// Returns this object's Id (unique within a process).
        /// </summary>
        /// <value>This object's Id (unique within a process).</value>
        internal int ObjectId
        {
            get
            {
                // The id is assigned on first read only. Because this is a struct, a copy made
                // before that read receives its own id. Interlocked keeps the shared counter
                // unique across threads.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// Gets the fractional Second part of the IntervalDayToSecond instance.
        /// </summary>
        /// <value>The decimal fractional part of a second of an instance of IntervalDayToSecond.</value>
        internal int DecimalFractionalSecond
        {
            get
            {
				return IntervalUtility.CalculateDecimalFractionalSecond(InternalTimespan.Ticks, Scale);
			}
        }

        /// <summary>
        /// Returns if the timespan was a negative interval.
        /// </summary>
        /// <value><c>true</c> if is negative; otherwise, <c>false</c>.</value>
        internal bool IsNegative
        {
            get {
	                // A zero interval is not negative.
	                if (InternalAccessor.Timespan.Ticks < 0)
		                return true;
	                return false;
                }
        }

        /// <summary>
        /// Accessor for the timespan that represents the object (null or not.)
        /// <para />
        /// Ensures that the mechinism for verifying if the interval is null is not
        /// vulnerable to a null reference exception if the type was not initialized.
        /// </summary>
        private InternalTimeIntervalAccessor InternalAccessor
        {
            get
            {
                // A default-initialized struct (for example, default(TdIntervalDayToSecond) or an
                // array element) has no accessor. It is treated as a non-null zero with precision
                // 2 and scale 6, instead of failing on first use.
                if (_internalAccessor.Initialized == false)
                {
					_internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), false);
					_precision = 2;
                    _scale = MaxScale;
                }
                return _internalAccessor;
            }
            set
            {
                _internalAccessor = value;
            }
        }

        #endregion

    #region internal methods

        /// <summary>
        /// Verifies the timespan is within bounds.
        /// </summary>
        /// <param name="value">Timespan value to validate.</param>
        /// <returns>Timespan to use.</returns>
        internal static TimeSpan ValidateTimeSpan(TimeSpan value)
        {
            // Both bounds are inclusive. A value just past either bound throws OverflowException.
            if (value > MaxTimespan || value < MinTimespan)
            {
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalOverflow", TypeName)));
            }
            return value;
        }

        /// <summary>
        /// Method to convert this type to a string with a specified scale and precision
        /// </summary>
        /// <param name="precision">The precision used to represent this instance.</param>
        /// <param name="scale">The scale (amount of digits to the right of the decimal) used to represent this instance.</param>
        /// <returns>A string representation of this value.</returns>
        internal string ToStringUpScaleAndPrecision(byte precision, byte scale)
        {

            if (IsNull)
            {
				return string.Empty;
            }
            
            // Truncate to scale
		    if (scale > MaxScale)
		    {
			    scale = MaxScale;
		    }
            
            // Truncate to precision
		    if (precision > MaxPrecision)
		    {
			    precision = MaxPrecision;
		    }

            string[] reqlen = { "{0:d1}","{0:d2}", "{0:d3}", "{0:d4}" };

            string[] scalelen;

            // A value stored at scale 0 has no decimal point in its format, so the appended zeros
            // must bring their own '.'.
            if (Scale == 0 && scale > 0)
            {
                scalelen = new[] { 
                          string.Empty,          
                          ".{5:d1}",         
                          ".{5:d2}",         
                          ".{5:d3}",         
                          ".{5:d4}",         
                          ".{5:d5}",         
                          ".{5:d6}"        
                                        };

            }
            else
            {
                scalelen = new[] { 
                          string.Empty,          
                          "{5:d1}",         
                          "{5:d2}",         
                          "{5:d3}",         
                          "{5:d4}",         
                          "{5:d5}",         
                          "{5:d6}"        
                                        };

            }
            // offScale is the number of zero digits to append when the requested scale is larger
            // than the stored Scale. For example, with Scale 2 and scale 4, "{5:d2}" appends "00"
            // to the two stored digits. Argument 5 is always 0.
            int offScale = scale - Scale > 0 ? scale - Scale : 0;
            // A requested precision only widens the day field and never narrows it below
            // Precision. The reqlen index is precision - 1, so the result must lie in 1 to 4,
            // which the clamps above enforce.
            int precOff = precision - Precision > 0 ? precision : Precision;
            string prefix = IntervalUtility.SetSign('G', IsNegative);

            return string.Format(CultureInfo.InvariantCulture, prefix + reqlen[precOff - 1] + LITERAL_DEFAULTFORMAT[Scale] + scalelen[offScale],
                IntervalUtility.AbsoluteValue(Days), IntervalUtility.AbsoluteValue(Hours),
                IntervalUtility.AbsoluteValue(Minutes), IntervalUtility.AbsoluteValue(Seconds), IntervalUtility.AbsoluteValue(DecimalFractionalSecond),0);
        }

        /// <summary>
        /// Converts a value into an Interval Day To Second value.
        /// </summary>
        /// <param name="value">The value to use when building the Interval Day To Second: either the string representation of the value or the TimeSpan value.</param>
        /// <returns>A TdIntervalDayToSecond built with the passed in value.</returns>
        internal static TdIntervalDayToSecond ConvertFrom(object value)
        {
            if (value is DBNull)
            {
                return new TdIntervalDayToSecond(true);
            }
            // Dispatch is by the simple type name, so only TimeSpan and String are accepted. Every
            // other type is an InvalidCastException.
            switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
            {
                case "TIMESPAN": return new TdIntervalDayToSecond((TimeSpan)value);
                case "STRING": return Parse((String)value);
                default:
					throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, "TdIntervalDayToSecond"));
            }
        }

        /// <summary>
        /// Parses the given string, whose digits have already been checked.
        /// </summary>
        /// <param name="value">The value to convert into an Interval Day to Second.</param>
        /// <param name="isMinus">Indicates whether this value is negative.</param>
        /// <param name="requestedPrecision">The precision requested.</param>
        /// <param name="leadingBlanks">The number of leading blanks.</param>
        /// <returns>An TdIntervalDayToSecond built with the passed in value.</returns>
        private static TdIntervalDayToSecond ParseQuotedValue(string value, bool isMinus, byte requestedPrecision, byte leadingBlanks)
        {
            byte resultScale = 0;
            byte len = 0;

            IntervalUtility.AssertNullOrEmptyString(value);

            try
            {
                int secondPortionOfInterval = value.IndexOf('.', 0, value.Length);
                if (secondPortionOfInterval > 0)
                {
                    string strFraction = value.Substring(secondPortionOfInterval + 1);
                    resultScale = (byte)strFraction.Length;
                    // More than six fraction digits exceeds MaxScale and is a format error.
                    // Otherwise the number of fraction digits becomes the scale of the result.
                    if (strFraction.Length > 6)
                    {
						throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                    }
                }

                // check that the first character is a digit by itself (no fractional part).
                int iHour = 0; // string starts with day
                if (!Char.IsDigit(value[0]))
                {
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

                int iSpace = iHour;

                // find first character after Hour
                for (var i = iHour; i < value.Length; i++)
                {
                    if (value[i] == ' ')
                    {
                        iSpace = i;
                        break;
                    }
                    // len counts the day digits before the blank. Together with any leading
                    // blanks, it becomes the precision when none is requested.
                    len++;
                }
                // The first character is a digit, so iSpace can only still equal 0 when no blank
                // was found. Text without a day/time separator is rejected here.
                if (iHour == iSpace)
                {
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

                // build a string that will declare 
                // Day hh:mm:ss
                char[] build = new char[value.Length];
                value.CopyTo(0, build, 0, value.Length);
                // The blank between the day and the time is replaced by '.' so that the text takes
                // the TimeSpan "d.hh:mm:ss[.f]" form. For example, "12 03:04:05.25" becomes
                // "12.03:04:05.25".
                build[iSpace] = '.';
                var iMinute = iSpace + 1; // searching for literal ':' starting after space.

                int iFirstChar = 0;

                for (var i = 0; i < 2; i++)
                {
                    iFirstChar = value.IndexOf(':', iMinute);
                    // The hour and the minute must each be exactly two characters before their
                    // ':'. If a ':' is missing, IndexOf returns -1, the distance is not 2, and the
                    // text is rejected.
                    if (iFirstChar - iMinute != 2)
                    {
						throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
					}

                    iMinute = iFirstChar + 1;
                }

                // The seconds must be exactly two characters, counted up to the fraction point or,
                // when there is no fraction, to the end of the text.
                if(((secondPortionOfInterval > 0) ? (secondPortionOfInterval) : (value.Length)) - iMinute != 2)
                {
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                }

                TimeSpan ts;
	            if (TimeSpan.TryParse(new string(build), out ts))
	            {
		            ts = TimeSpan.Parse(new string(build));
		            if(isMinus) ts = ts.Negate();
				} else
		            ts = IntervalUtility.ParseTime(build, 
		                                iSpace+1, 
		                                iHour, 
		                                secondPortionOfInterval, 
		                                isMinus, 3);

                // A leading blank takes a day digit position, so it widens the precision. For
                // example, " 5 01:02:03" with one blank yields precision 2.
                len += leadingBlanks;
                TdIntervalDayToSecond interval;
                // A precision is set only when the caller requested one or blanks widened the
                // field. Otherwise the precision is derived from the day count by the TimeSpan
                // constructor.
                if (requestedPrecision > 0 || leadingBlanks > 0)
                {
                    byte precision = requestedPrecision > 0 ? requestedPrecision : len;
                    interval = new TdIntervalDayToSecond(ts, precision, resultScale);
                }
                else
                {
                    interval = new TdIntervalDayToSecond(ts, resultScale); // scale determined from number of digits after decimal point
                }
                return interval;
            }
            catch (FormatException fe)
            {
				throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
			}
            catch (OverflowException oe)
            {
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
			}
        }

        #endregion

    #region IXMLSerializable methods

        /// <summary>
        /// Returns a String that represents an XML Schema duration type
        /// </summary>
        /// <returns>The XML duration representation of this value.</returns>
        private string ToStringXml()
        {
            // If this instance is null, return the null string.
            if (IsNull)
            {
				// A null value is written as the provider's null string.
				return StringTable.Instance.GetString("ProviderSpecificType_NullString");
			}

            var prefix = string.Empty;
            if (IsNegative)
            {
                prefix += "-";
            }
            else
            {
                prefix = string.Empty;
            }

            // The sign is written before the 'P'. All fields are written as absolute values.
            return string.Format(CultureInfo.InvariantCulture, prefix + DEFAULT_XML_FORMAT[Scale],
                    IntervalUtility.AbsoluteValue(Days), IntervalUtility.AbsoluteValue(Hours),
                    IntervalUtility.AbsoluteValue(Minutes), IntervalUtility.AbsoluteValue(Seconds), 
                    IntervalUtility.AbsoluteValue(DecimalFractionalSecond));
        }

        /// <summary>
        /// Parses the given string and converts it to an instance of the type
        /// </summary>
        /// <param name="value">The string to convert</param>
        /// <returns><see cref="TimeSpan"/></returns>
        /// <remarks>Scale is calculated based on the fractional components of seconds.</remarks>
        private static TdIntervalDayToSecond ParseXml(string value)
        {
            byte scale = 0;

            IntervalUtility.AssertNullOrEmptyString(value);

            int days = 0, hours = 0, minutes = 0, seconds = 0, microseconds = 0;
            // Count of fields. Any instance of XML IntervalDayToSecond must have at least one of 
            // the possible day, hour, minute and seconds present in the value.
            int cntFields = 0;
            try
            {
                // Read the sign indicator.
                var startChar = 0;
                // The leading sign is read first and the start position is moved past it.
                var isNegative = IntervalUtility.ValidateIntervalSign(ref value, ref startChar, TypeName);
                // Prepare a buffer where we can read several digit characters.
                var charBuf = new char[value.Length];
                var count = 0;
                var isEndOfElement = false;
                IntervalUtility.ReadXmlDigits(value, ref startChar, charBuf, ref count, isEndOfElement);
                // The digits read so far belong to the days only if a 'D' follows them
                // immediately.
                if (startChar < value.Length && value.IndexOf('D', startChar, 1) == startChar)
                {
                    // Found days field.
                    cntFields++;
                    var firstDigitFound = false;

                    for (var i = 0; i < count; i++)
                    {
                        if (firstDigitFound || charBuf[i] != '0')
                        {
                            firstDigitFound = true;
                            scale++;
                        }
                    }

                    days = Int32.Parse(new string(charBuf, 0, count), CultureInfo.InvariantCulture);

                    if (scale == 0)
                    {
                        scale++;
                    }

                    // Increment pointer to next delimiter character. Either 'T' or 'H'
                    startChar++;
                    isEndOfElement = false;
                    count = 0;
                }
                else
                {
                    scale++;
                    isEndOfElement = false;
                }
                // The time section must start with 'T'. Without it, only a day field can satisfy
                // the field count.
                if (startChar < value.Length && value.IndexOf('T', startChar, 1) == startChar)
                {
                    int timeFields = 0;
                    // Found time portion in value string.
                    // H:M:S.s
                    startChar++;
                    IntervalUtility.ReadXmlDigits(value, ref startChar, charBuf, ref count, isEndOfElement);
                    // The hour field is optional. When it is absent, the digits read remain in the
                    // buffer for the next field.
                    if (startChar < value.Length && value.IndexOf('H', startChar, 1) == startChar)
                    {
                        // Found hours field.
                        cntFields++;
                        timeFields++;
                        hours = Int32.Parse(new string(charBuf, 0, count), CultureInfo.InvariantCulture);
                        startChar++;
                        isEndOfElement = false;
                        count = 0;
                    }
                    else
                    {
                        isEndOfElement = true;
                    }

                    IntervalUtility.ReadXmlDigits(value, ref startChar, charBuf, ref count, isEndOfElement);
                    if (startChar < value.Length && value.IndexOf('M', startChar, 1) == startChar)
                    {
                        // Found minutes field.
                        cntFields++;
                        timeFields++;
                        minutes = Int32.Parse(new string(charBuf, 0, count), CultureInfo.InvariantCulture);
                        startChar++;
                        isEndOfElement = false;
                        count = 0;
                    }
                    else
                    {
                        isEndOfElement = true;
                    }

                    IntervalUtility.ReadXmlDigits(value, ref startChar, charBuf, ref count, isEndOfElement);
                    // The fraction point and the 'S' are searched from the start of the whole
                    // text, not from the current position.
                    var fracSecondDelim = value.IndexOf('.', 0, value.Length);
                    var secValueDelim = value.IndexOf('S', 0, value.Length);
                    
                    if (fracSecondDelim > 0)
                    {

                        // Start parsing the fraction of seconds. i.e If P1DT2H3M4.5S, the day part of the value is 1, the hours are 2,
                        // the minutes are 3 and the seconds are 4.5, so we read the value after the decimal point, in this case 5, and fill up to 6 digits,
                        // 5 -> 500000.
                        int digitsRead;
                        // The fraction is widened to six digits: "4.5S" gives 500000 microseconds.
                        microseconds = IntervalUtility.ParseXmlMicroSeconds(fracSecondDelim, secValueDelim, value, out digitsRead);

                        // Example: P1DT2H3M52.5S, 2, 3, and 52.5 are the relevant fields.
                        cntFields++;
                        timeFields++;
                        seconds = Int32.Parse(new string(charBuf, 0, count), CultureInfo.InvariantCulture);
                        // This skips the '.' and the fraction digits. The position must then land
                        // exactly on the 'S', or the text is rejected.
                        startChar++;
                        startChar += digitsRead;
                        // Should have found an S delimiter for seconds.
                        if (startChar != secValueDelim)
                        {
	                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                        }
                        startChar++;
                    }
                    else if (startChar < value.Length && secValueDelim == startChar)
                    {
                        // Scenario PT1H2M23S found second without a fraction of seconds.
                        cntFields++;
                        timeFields++;
                        seconds = Int32.Parse(new string(charBuf, 0, count), CultureInfo.InvariantCulture);
                        startChar++;
                    }

                    // A 'T' with no hour, minute or second after it is a format error.
                    if (timeFields < 1)
                    {
	                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
	                }
                }

	            // Every character must be consumed and at least one field present, so "P" alone or
	            // trailing text fails.
	            if ((startChar != value.Length) || cntFields < 1)
	            {
		            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
	            }

                // All fields are negated together so that the TimeSpan sum keeps one sign.
                if (isNegative)
                {
	                days = -days;
	                hours = -hours;
	                minutes = -minutes;
	                seconds = -seconds;
	                microseconds = -microseconds;
                }
                return new TdIntervalDayToSecond(days, hours, minutes, seconds, microseconds);
            }
            catch (FormatException fe)
            {
				throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
			}
            catch (OverflowException oe)
            {
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
			}
        }
    #endregion
    #region IComparable methods

        /// <summary>
        /// Compares the TdIntervalDayToSecond to a passed in TdIntervalDayToSecond value.
        /// </summary>
        /// <param name="other">The TdIntervalDayToSecond object to compare this instance to.</param>
        /// <returns>An Integer value denoting if the input value is greater, equal, or less then this instance.</returns>
        public int CompareTo(TdIntervalDayToSecond other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalDayToSecond other)", ObjectId, "other={0}", other);
            int returnValue;

            // Null sorts before every non-null value, and two nulls compare equal.
            if (this.IsNull && other.IsNull)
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
            else if (InternalAccessor.Timespan == other.InternalAccessor.Timespan)
            {
                returnValue = 0;
            }
            else if (InternalAccessor.Timespan > other.InternalAccessor.Timespan)
            {
                returnValue = 1;
            }
            else
            {
                returnValue = -1;
            }
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalDayToSecond other)", ObjectId, "RETURN_VALUE={0}", returnValue);
			return returnValue;
        }

        /// <summary>
        /// Compares the TdIntervalDayToSecond to a passed in TdIntervalDayToSecond value.
        /// </summary>
        /// <param name="obj">The TdIntervalDayToSecond object to compare this instance to.</param>
        /// <returns>An Integer value denoting if the input value is greater, equal, or less then this instance.</returns>
        public int CompareTo(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.CompareTo(this, obj);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", ObjectId, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        #endregion
    #region IEquatable Methods
        /// <summary>
        /// Calls the IntervalOperator to determine if a passed in TdIntervalDayToSecond is equal to this instance with its value.
        /// </summary>
        /// <param name="other">The TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the two TdIntervalDayToSecond are equal.</returns>
        public bool Equals(TdIntervalDayToSecond other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalDayToSecond other)", ObjectId, "other={0}", other);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.Equals(this, other);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalDayToSecond other)", ObjectId, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if two passed in TdIntervalDayToSecond values are equal.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the two TdIntervalDayToSecond are equal.</returns>
        public static bool Equals(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.Equals(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine which TdIntervalDayToSecond is greater then the other.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A numeric value indicating whether or not the value is greater, less then or equal.</returns>
        public static int Compare(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.Compare(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if two passed in TdIntervalDayToSecond values are not equal.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the two TdIntervalDayToSecond are not equal.</returns>
        public static bool NotEquals(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpNotEquals(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if a passed in TdIntervalDayToSecond is greater than another.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the left TdIntervalDayToSecond is greater than the right.</returns>
        public static bool GreaterThan(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpGreaterThan(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if a passed in TdIntervalDayToSecond is greater than or equal to another.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the left TdIntervalDayToSecond is greater than or equal to the right.</returns>
        public static bool GreaterThanOrEqual(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpGreaterThanOrEqual(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if a passed in TdIntervalDayToSecond is less than another.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the left TdIntervalDayToSecond is less than the right.</returns>
        public static bool LessThan(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpLessThan(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if a passed in TdIntervalDayToSecond is less than or equal to another.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the left TdIntervalDayToSecond is less than or equal to the right.</returns>
        public static bool LessThanOrEqual(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpLessThanOrEqual(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Overridden Equals method calling TdIntervalDayToSecond Equals method.
        /// </summary>
        /// <param name="obj">Object that is being passed in to be compared to this instance of TdIntervalDayToSecond.</param>
        /// <returns>A boolean value indicating whether or not the TdIntervalDayToSecond are equal.</returns>
        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)",
				ObjectId, "obj= {0}", obj);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.EqualsObject(this, obj);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)", ObjectId, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        #endregion
    #region HashCode/Formattable Overrides

        /// <summary>
        /// Overridden GetHashCode method returning the hashcode of the Timespan of the interval.
        /// </summary>
        /// <returns>Value representing the HashCode for this instance of TdIntervalDayToSecond.</returns>
		[SuppressMessage("Microsoft.Performance", "CA1808:AvoidCallsThatBoxValueTypes", Justification="This is not field that is of value type"), SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Guid.NewGuid", Justification="This is not an ignored method result"), SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
		public override int GetHashCode()
        {
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override Int32 GetHashCode()",
					ObjectId);
			// The hash uses only the timespan, so values that differ only in precision or scale
			// hash alike.
			var returnValue = InternalTimespan.GetHashCode();
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Int32 GetHashCode()", ObjectId, "RETURN_VALUE = {0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Formats the current TdIntervalDayToSecond value via a passed in format (g or l) and the IFormatProvider.
        /// </summary>
        /// <param name="format">The format to use when formatting the current TdIntervalDayToSecond value.</param>
        /// <param name="provider">The format provider to use to format the TdIntervalDayToSecond.</param>
        /// <returns>A string representation of the TdIntervalDayToSecond.</returns>
        string IFormattable.ToString(string format, IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "String IFormattable.ToString(String format, IFormatProvider provider)",
				ObjectId, "format = {0} provider = {1}", string.IsNullOrEmpty(format) ? "NULL" : format, provider == null ? 0 : provider.GetHashCode());
			// The provider is ignored, because formatting always uses the invariant culture.
			var returnValue = ToString(format);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "String IFormattable.ToString(String format, IFormatProvider provider)", ObjectId,
				"RETURN_VALUE = {0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Formats the current TdIntervalDayToSecond value via a passed in format (g or l).
        /// </summary>
        /// <param name="format">The format to use when formatting the current TdIntervalDayToSecond value.</param>
        /// <returns>A string representation of the TdIntervalDayToSecond.</returns>
        public string ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public String ToString(String format)", ObjectId,
	            "format = {0}", string.IsNullOrEmpty(format) ? "NULL" : format);
			string isnegative;

            // The format letter is checked first, and the sign text for the value is obtained at
            // the same time.
            char fmt = IntervalUtility.ValidateFormatSpecifier(format, IsNegative, out isnegative);

            

            string returnValue;

            if (IsNull)
            {
				returnValue = StringTable.Instance.GetString("ProviderSpecificType_NullString");
			}
            else
            {

                var prefix = string.Format(CultureInfo.InvariantCulture, "   {0}{1:d1}", isnegative, 
                        IntervalUtility.AbsoluteValue(Days));
                switch (fmt)
                {
                    case 'G':  //  General format
                    
					{
						// The days are right-aligned: the prefix is built with three leading
						// blanks and only its last Precision + 1 characters are kept. This gives
						// the day digits plus one position for the sign.
						returnValue = string.Format(CultureInfo.InvariantCulture,
							 prefix.Substring(prefix.Length - (Precision + 1)) + TIME_DEFAULTFORMAT[Scale],
							 IntervalUtility.AbsoluteValue(Hours), IntervalUtility.AbsoluteValue(Minutes),
							 IntervalUtility.AbsoluteValue(Seconds), IntervalUtility.AbsoluteValue(DecimalFractionalSecond));
						break;
					}
					case 'L':
                    case 'l': // Literal format
                    {
	                    // The literal form writes the day count unpadded, followed by the time and
	                    // fraction for the current scale. The sign goes outside the quotes.
	                    var literalFormat = "INTERVAL " + isnegative + "'{0}" + LITERAL_DEFAULTFORMAT[Scale] + "' DAY TO SECOND";
	                    returnValue = string.Format(CultureInfo.InvariantCulture,
							 literalFormat,
							 IntervalUtility.AbsoluteValue(Days), IntervalUtility.AbsoluteValue(Hours),
							 IntervalUtility.AbsoluteValue(Minutes), IntervalUtility.AbsoluteValue(Seconds), IntervalUtility.AbsoluteValue(DecimalFractionalSecond));
						break;
					}

					default:
						// Only 'G' and 'L'/'l' are accepted; the letter is normalized by
						// ValidateFormatSpecifier.
						throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
				}
			}
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public String ToString(String format)",
				ObjectId, "RETURN_VALUE = {0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Returns a String that represents the current TdIntervalDayToSecond Object.
        /// </summary>
        /// <returns>A String is returned that represents the object.</returns>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId);
			// The default text form is the general 'G' format.
			var returnValue = ToString('G'.ToString());
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId,
				"RETURN_VALUE = {0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Builds a string detailing the current TdIntervalDayToSecond object formatted with an IFormatProvider.
        /// </summary>
        /// <param name="formatProvider">AN IFormatProvider that is used to format the TdIntervalDayToSecond value.</param>
        /// <returns>the current TdIntervalDayToSecond represented in string format.</returns>
        string IConvertible.ToString(IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "String IConvertible.String ToString(IFormatProvider formatProvider)", ObjectId,
	            "formatProvider={0}", formatProvider == null ? 0 : formatProvider.GetHashCode());
			// The format provider is ignored. The general format is always used.
			var returnValue = ToString('G'.ToString());
	        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId,
                "RETURN_VALUE={0}", returnValue);
            return returnValue;
        }

        #endregion

    #region Parse

        /// <summary>
        /// Converts the given string to a TdIntervalDayToSecond
        /// </summary>
        /// <param name="value">The string to convert</param>
        /// <returns>A TdIntervalDayToSecond</returns>
        public static TdIntervalDayToSecond Parse(string value)
        {
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Parse(String value)",
					0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);
			IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
				TdIntervalDayToSecond returnValue;
				// "NULL" is matched without regard to case and yields the Null value rather than
				// an error.
				if (value.ToUpperInvariant() == "NULL")
                {
	                returnValue = Null;
                }
                else
                {
                    bool isnegative;
                    var parsedValue = IntervalUtility.ParseIntervalShell(value, TdTypeName, out isnegative);
                    // An empty result means the text was not wrapped as an interval literal, so it
                    // is treated as a bare "[-]d hh:mm:ss[.f]" value with optional leading blanks.
                    if (String.IsNullOrEmpty(parsedValue))
                    {
                        byte leadingBlanks = 0;
                        int numLeadingBlanks;
                        value = IntervalUtility.Trim(value, out numLeadingBlanks);
                        if (value[0] == '-')
                        {
                            isnegative = true;
                            if (value.Length < 2)
                            {
	                            throw new FormatException();
							}
                            value = value.Substring(1);
                        }
                        // There should be no blanks after the dash.
                        numLeadingBlanks = numLeadingBlanks > 0 && !isnegative ? numLeadingBlanks - 1 : numLeadingBlanks;
                        // More than MaxPrecision - 1 counted blanks would leave no room for a day
                        // digit within the four-digit maximum, so the text is rejected.
                        if (numLeadingBlanks > MaxPrecision - 1)
                        {
	                        throw new FormatException();
	                    }
	                    leadingBlanks = (byte)numLeadingBlanks;
                        returnValue = ParseQuotedValue(value, isnegative, 0, leadingBlanks);
                    }
                    else
                    {
	                    returnValue =  ParseQuotedValue(parsedValue, isnegative, 0, 0);
                    }
                }
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Parse(String value)",
						0, "RETURN_VALUE = {0}", returnValue);
				return returnValue;
			}
            catch (FormatException fe)
            {
				throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
			}
            catch (OverflowException oe)
            {
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
            }
        }

        /// <summary>
        /// Converts the string s to a TdIntervalDayToSecond instance and returns a value indicating whether the conversion succeeded.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="result">When this method returns, contains the TdIntervalDayToSecond value equivalent of the string contained in s if the conversion succeeded, or TdIntervalDayToSecond.Null if the conversion failed.</param>
        /// <returns>True if the conversion succeeded, or false if the conversion failed.</returns>
        public static Boolean TryParse(String value, out TdIntervalDayToSecond result)
        {
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
				"public static Boolean TryParse(String value, out TdIntervalDayToSecond result)",
					0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);
			// result is Null unless parsing succeeds.
			result = Null;
            
            bool returnValue;
            try
            {
                result = Parse(value);
                returnValue = true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentNullException)
            {
                returnValue = false;
			}
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
				"public static Boolean TryParse(String value, out TdIntervalDayToSecond result)",
					0, "RETURN_VALUE = {0}, result = {1}", returnValue, result);
			return returnValue;
		}

        /// <summary>
        /// Converts the given "quoted" string and precision (which is the number of digits for Days) to a TdIntervalDayToSecond
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="precision">The precision to use.</param>
        /// <returns>An Interval day to second instance.</returns>
        internal static TdIntervalDayToSecond Parse(String value, byte precision)
        {
            var isNegative = false;
            IntervalUtility.AssertNullOrEmptyString(value);

            try
            {
                value = value.Trim();
                // Unlike the public Parse, leading blanks are trimmed and not counted. The
                // precision comes from the caller.
                if (value[0] == '-')
                {
                    isNegative = true;
                    if (value.Length < 2)
                    {
	                    throw new FormatException();
					}
                    value = value.Substring(1);

                }

                return ParseQuotedValue(value, isNegative, (byte)precision,  0);
            }
            catch (FormatException fe)
            {
				// For this internal conversion path, parse failures are reported as
				// InvalidCastException.
				throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), fe));
			}
            catch (OverflowException oe)
            {
				throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), oe));
			}
            catch (ArgumentNullException ane)
            {
				throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), ane));
            }
        }

        /// <summary>
        /// Converts a string (with no single quotes and no minus or plus sign), precision, and scale to a IntervalDayToSecond instance.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="precision">The precision to use.</param>
        /// <param name="scale">The scale to use.</param>
        /// <returns>An IntervalDayToSecond instance representing the literal string passed in.</returns>
        internal static TdIntervalDayToSecond ParseAnsiLiteral(string value, byte precision, byte scale)
        {
            try
            {
                var fraction = 0;

                // Get Day string
                var tmp = value.Substring(0, precision + 1);
                var day = Int32.Parse(tmp, CultureInfo.InvariantCulture);

                // Get Hour
                var offset = precision + 2;
                var hour = Int32.Parse(value.Substring(offset, 2), CultureInfo.InvariantCulture);

                // Get Minute
                offset = offset + 3;
                var minute = Int32.Parse(value.Substring(offset, 2), CultureInfo.InvariantCulture);

                // Get Second
                offset = offset + 3;
                var second = Int32.Parse(value.Substring(offset, 2), CultureInfo.InvariantCulture);

                // Get fraction of second.
                if (scale > 0)
                {
                    offset = offset + 3;
                    // Exactly scale digits are read after the point and then converted to
                    // microseconds. A literal with fewer fraction digits than scale makes
                    // Substring throw.
                    fraction = Int32.Parse(value.Substring(offset, scale), CultureInfo.InvariantCulture);
                    fraction = IntervalUtility.CalculateMicroseconds(fraction, scale);
                    
                }

                // The sign is read from the day text only. Int32.Parse has already made the day
                // negative, so the time fields are negated here to keep every part the same sign
                // before the TimeSpan constructor adds them.
                if (tmp.Trim()[0] == '-')
                {
                    hour = -hour;
                    minute = -minute;
                    second = -second;
                    fraction = -fraction;
                }
                return new TdIntervalDayToSecond(day, hour, minute, second, fraction, precision, scale);
            }
            catch (FormatException fe)
            {
				throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
			}
            catch (OverflowException oe)
            {
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
			}
        }

        #endregion

    #region IConvertible methods

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", TypeName)));
		}

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", TypeName)));
		}

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", TypeName)));
		}

        /// <summary>
        /// Conversions to numeric, date, character and Boolean types are not supported and throw
        /// InvalidCastException.
        /// </summary>
        float IConvertible.ToSingle(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", TypeName)));
		}

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", TypeName)));
		}

        long IConvertible.ToInt64(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", TypeName)));
		}

        int IConvertible.ToInt32(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int32", TypeName)));
		}

        short IConvertible.ToInt16(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", TypeName)));
		}

        double IConvertible.ToDouble(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", TypeName)));
		}

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", TypeName)));
		}

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", TypeName)));
		}

        char IConvertible.ToChar(IFormatProvider provider)
        {
			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", TypeName)));
		}

        byte IConvertible.ToByte(IFormatProvider provider)
        {
	        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", TypeName)));
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
	        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", TypeName)));
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
			if (conversionType == null)
				throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));

			// Conversion to the type itself returns this value unchanged.
			if (conversionType == typeof(TdIntervalDayToSecond))
				return this;

			IConvertible self = this;

			if (conversionType == typeof(string))
				return self.ToString(provider);

			// This returns the stored timespan without checking for null.
			if (conversionType == typeof(TimeSpan))
				return InternalAccessor.Timespan;

			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
		}

		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", MessageId = "System.TypeCode.Object")]
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        #endregion

    #region IXmlSerializable Members
        /// <summary>
        /// Not Implemented
        /// </summary>
        /// <returns><see cref="XmlSchema"/></returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This is the standard interface member name for IXmlSerializable that we cannot change")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This is the standard interface member name for IXmlSerializable that we cannot change")]
		XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "XmlSchema IXmlSerializable.GetSchema()", 0);
            // Schema generation goes through GetXmlSchema, not this method.
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        /// <summary>
        /// Converts an XML schema fractional seconds duration type into the value of the type
        /// </summary>
        /// <param name="reader">XmlReader</param>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader={0}",
	            reader != null ? reader.ToString() : "NULL");
			// A null reader leaves the value unchanged.
			if (null == reader)
            {
                return;
            }

            var isNull = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");

            // An xsi:nil of true marks the value null. The element content is then not read.
            if (!String.IsNullOrEmpty(isNull) && XmlConvert.ToBoolean(isNull))
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, string.Format(CultureInfo.InvariantCulture, "isNull = {0}", isNull));
                // This writes the null flag on the field directly, without the
                // default-initialization step in InternalAccessor.
                _internalAccessor.IsNull = true;
                reader.Skip();
            }
            else
            {
                var timespan = ParseXml(reader.ReadElementString());
                // An uninitialized accessor is created here rather than assigned into.
                if (_internalAccessor.Initialized == false)
                {
                    _internalAccessor = new InternalTimeIntervalAccessor(timespan.InternalAccessor.Timespan, false);
                }
                else
                {
                    _internalAccessor.Timespan = timespan.InternalAccessor.Timespan;
                }
                // Precision and scale come from the parsed duration, not from any previous state.
                _precision = timespan.Precision;
                _scale = timespan.Scale;
            }
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);
		}

        /// <summary>
        /// Converts a TimeSpan type into a material XML representation
        /// </summary>
        /// <param name="writer">The XmlWriter</param>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (null == writer)
            {
                return;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId,
	            "writer={0}", writer.ToString());
			if (IsNull)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, "Set nillable=\"true\"");
                // A null value is written as xsi:nil="true" with no content, which ReadXml reads
                // back as null.
                writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
			}
			else
			{
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, string.Format(CultureInfo.InvariantCulture, "value is {0}", ToString()));
                // The content is an XML Schema duration, with the fraction written at the current
                // scale.
                writer.WriteString(ToStringXml());
			}
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);
		}

		/// <summary>The method returns the XML schema type of the interval (duration)</summary>
		/// <returns>An <see cref="T:System.Xml.XmlQualifiedName"></see> object that indicates the name for the <see cref="T:System.Xml.Serialization.IXmlSerializable"></see> implementation and the XML schema namespace.</returns>
		/// <param name="xmlSchemaSet">The XML schema namespace.</param>
		public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
				"public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)",
					0, "xmlSchemaSet={0}", xmlSchemaSet != null ? xmlSchemaSet.ToString() : "NULL");
			// The type maps to the XML Schema duration type.
			var returnValue = new XmlQualifiedName("duration", "http://www.w3.org/2001/XMLSchema");
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
				"public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)",
					0, "RETURN_VALUE={0}", returnValue.ToString());
			return returnValue;
		}

	    #endregion
    #region Operators

        /// <summary>
        /// Calls the IntervalOperator to add a TdIntervalDayToSecond to this instance of TdIntervalDayToSecond.
        /// </summary>
        /// <param name="left">The first TdIntervalDayToSecond.</param>
        /// <param name="right">The second TdIntervalDayToSecond.</param>
        /// <returns>A value representing the two added TdIntervalDayToSecond values.</returns>
        public static TdIntervalDayToSecond operator +(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator +(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = Null;
            // The restriction delegate applies the same ±9999-day bound to the result of the
            // operation.
            var result = TimeIntervalOperators.op_Add(left.InternalAccessor, right.InternalAccessor, _restrictionDelegate);
            // When the operator yields no value, the result is Null.
            if (result.HasValue)
            {
                // A sum is given the maximum day precision and the larger scale of the two
                // operands, so no fraction digits are lost.
                returnValue = new TdIntervalDayToSecond(result.Value, MaxPrecision, left.Scale > right.Scale ? left.Scale : right.Scale);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator +(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to subtract a TdIntervalDayToSecond from another TdIntervalDayToSecond.
        /// </summary>
        /// <param name="left">The first TdIntervalDayToSecond.</param>
        /// <param name="right">The second TdIntervalDayToSecond.</param>
        /// <returns>A value representing the difference of the two TdIntervalDayToSecond values.</returns>
        public static TdIntervalDayToSecond operator -(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator -(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = Null;
            var result = TimeIntervalOperators.op_Subtract(left.InternalAccessor, right.InternalAccessor, _restrictionDelegate);
            if (result.HasValue)
            {
                // A difference is given the maximum day precision and the larger scale of the two
                // operands.
                returnValue = new TdIntervalDayToSecond(result.Value, MaxPrecision, left.Scale > right.Scale ? left.Scale : right.Scale);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator -(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to Multiply a a TdIntervalDayToSecond by an integer value.
        /// </summary>
        /// <param name="interval">The first TdIntervalDayToSecond.</param>
        /// <param name="value">The integer value to multiply the first TdIntervalDayToSecond by.</param>
        /// <returns>A value representing the multiplied TdIntervalDayToSecond.</returns>
        public static TdIntervalDayToSecond operator *(TdIntervalDayToSecond interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator *(TdIntervalDayToSecond interval, Int32 value)",
				0, "interval = {0} value = {1}", interval, value);
			var returnValue = Null;
            var result = TimeIntervalOperators.op_Multiply(interval.InternalAccessor, value, _restrictionDelegate);
            if (result.HasValue)
            {
                // A product can grow past the operand's day width, so the maximum precision is
                // used. The scale is kept.
                returnValue = new TdIntervalDayToSecond(result.Value, MaxPrecision, interval.Scale);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator *(TdIntervalDayToSecond interval, Int32 value)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to Multiply a a TdIntervalDayToSecond by an integer value.
        /// </summary>
        /// <param name="value">The integer value to multiply the TdIntervalDayToSecond by.</param>
        /// <param name="interval">The TdIntervalDayToSecond.</param>
        /// <returns>A value representing the multiplied TdIntervalDayToSecond.</returns>
        public static TdIntervalDayToSecond operator *(Int32 value, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator *(Int32 value, TdIntervalDayToSecond interval)",
				0, "value = {0} interval = {1}", value, interval);
			var returnValue = interval * value;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator *(Int32 value, TdIntervalDayToSecond interval)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to divide a a TdIntervalDayToSecond with an integer value.
        /// </summary>
        /// <param name="interval">The first TdIntervalDayToSecond.</param>
        /// <param name="value">The integer value to divide the first TdIntervalDayToSecond by.</param>
        /// <returns>A value representing the divided TdIntervalDayToSecond.</returns>
        public static TdIntervalDayToSecond operator /(TdIntervalDayToSecond interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator /(TdIntervalDayToSecond interval, Int32 value)",
				0, "interval = {0} value = {1}", interval, value);
			var returnValue = Null;
            var result = TimeIntervalOperators.op_Divide(interval.InternalAccessor, value, _restrictionDelegate);
            if (result.HasValue)
            {
                // A quotient keeps the operand's precision and scale, so its fraction is cut to
                // that scale.
                returnValue = new TdIntervalDayToSecond(result.Value, interval.Precision, interval.Scale);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond operator /(TdIntervalDayToSecond interval, Int32 value)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to Add two TdIntervalDayToSecond's.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being added.</param>
        /// <param name="right">The right TdIntervalDayToSecond being added.</param>
        /// <returns>The added value of the two passed in TdIntervalDayToSecond values.</returns>
        public static TdIntervalDayToSecond Add(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Add(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = left + right;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Add(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to Subtract two TdIntervalDayToSecond's.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being subtracted.</param>
        /// <param name="right">The right TdIntervalDayToSecond being subtracted.</param>
        /// <returns>The subtracted value of the two passed in TdIntervalDayToSecond values.</returns>
        public static TdIntervalDayToSecond Subtract(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Subtract(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "left = {0} right = {1}", left, right);
			var returnValue = left - right;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Subtract(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to multiply a TdIntervalDayToSecond with an integer.
        /// </summary>
        /// <param name="interval">The left TdIntervalDayToSecond being multiplied.</param>
        /// <param name="value">The integer value the TdIntervalDayToSecond is being multiplied by.</param>
        /// <returns>The multiplied value of the passed in TdIntervalDayToSecond and integer.</returns>
        public static TdIntervalDayToSecond Multiply(TdIntervalDayToSecond interval, Int32 value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Multiply(TdIntervalDayToSecond interval, Int32 value)",
				0, "interval = {0} value = {1}", interval, value);
			var returnValue = interval * value;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Multiply(TdIntervalDayToSecond interval, Int32 value)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to multiply a TdIntervalDayToSecond with an integer.
        /// </summary>
        /// <param name="value"> The integer value the TdIntervalDayToSecond is being multiplied by.</param>
        /// <param name="interval">The left TdIntervalDayToSecond being multiplied.</param>
        /// <returns>The multiplied value of the passed in TdIntervalDayToSecond and integer.</returns>
        public static TdIntervalDayToSecond Multiply(Int32 value, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Multiply(Int32 value, TdIntervalDayToSecond interval)",
				0, "value = {0} interval = {1}", value, interval);
			var returnValue = interval * value;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Multiply(Int32 value, TdIntervalDayToSecond interval)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to divide a TdIntervalDayToSecond with an integer.
        /// </summary>
        /// <param name="interval">The left TdIntervalDayToSecond being divided.</param>
        /// <param name="value">The integer value the TdIntervalDayToSecond is being divided by.</param>
        /// <returns>The divided value of the passed in TdIntervalDayToSecond and integer.</returns>
        public static TdIntervalDayToSecond Divide(TdIntervalDayToSecond interval, Int32 value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Divide(TdIntervalDayToSecond interval, Int32 value)",
				0, "interval = {0} value = {1}", interval, value);
			var returnValue = interval / value;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToSecond Divide(TdIntervalDayToSecond interval, Int32 value)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        
        /// <summary>
        /// Calls the IntervalOperator to determine if a passed in TdIntervalDayToSecond is greater than another.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the left TdIntervalDayToSecond is greater than the right.</returns>
        public static bool operator >(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator >(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
					0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpGreaterThan(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if a passed in TdIntervalDayToSecond is greater than or equal to another.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the left TdIntervalDayToSecond is greater than or equal to the right.</returns>
        public static bool operator >=(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator >=(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
					0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpGreaterThanOrEqual(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if two passed in TdIntervalDayToSecond values are not equal.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the two TdIntervalDayToSecond are not equal.</returns>
        public static bool operator !=(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator !=(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
					0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpNotEquals(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if two passed in TdIntervalDayToSecond values are equal.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the two TdIntervalDayToSecond are equal.</returns>
        public static bool operator ==(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator ==(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
					0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.Equals(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if a passed in TdIntervalDayToSecond is less than another.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the left TdIntervalDayToSecond is less than the right.</returns>
        public static bool operator <(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator <(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
					0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpLessThan(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Calls the IntervalOperator to determine if a passed in TdIntervalDayToSecond is less than or equal to another.
        /// </summary>
        /// <param name="left">The left TdIntervalDayToSecond being compared.</param>
        /// <param name="right">The right TdIntervalDayToSecond being compared.</param>
        /// <returns>A boolean value indicating whether or not the left TdIntervalDayToSecond is less than or equal to the right.</returns>
        public static bool operator <=(TdIntervalDayToSecond left, TdIntervalDayToSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator <=(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
					0, "left = {0} right = {1}", left, right);
			var returnValue = IntervalOperators<TdIntervalDayToSecond>.OpLessThanOrEqual(left, right);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalDayToSecond left, TdIntervalDayToSecond right)",
				0, "RETURN_VALUE={0}", returnValue);
			return returnValue;
		}
	    #endregion
	    #region Casts

        /// <summary>
        /// Casts a TimeSpan value to a TdIntervalDayToSecond value.
        /// </summary>
        /// <param name="value">The TimeSpan being converted to a TdIntervalDayToSecond.</param>
        /// <returns>A new TdIntervalDayToSecond.</returns>
        public static explicit operator TdIntervalDayToSecond(TimeSpan value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalDayToSecond(TimeSpan value)",
				0, "value = {0}", value);
			var returnValue = new TdIntervalDayToSecond(value);
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalDayToSecond(TimeSpan value)",
				0, "RETURN_VALUE = {0}", returnValue);
			return returnValue;
		}

        /// <summary>
        /// Casts a TdIntervalDayToSecond value to a TimeSpan value.
        /// </summary>
        /// <param name="value">The TdIntervaDayToSecond being converted to a TimeSpan.</param>
        /// <returns>The timespan that was contained within the previous value.</returns>
        public static explicit operator TimeSpan(TdIntervalDayToSecond value)
        {
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalDayToSecond value)",
					0, "value = {0}", value);
			// A null value cannot become a TimeSpan, and ArgumentNullException is thrown instead.
			if (value.IsNull)
            {
	            throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdIntervalInvalidConversion")));
            }
			var returnValue = value.InternalAccessor.Timespan;
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalDayToSecond value)",
				0, "RETURN_VALUE = {0}", returnValue);
			return returnValue;
		}
	    #endregion
    }
}
