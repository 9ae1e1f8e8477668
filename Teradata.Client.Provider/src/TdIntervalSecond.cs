using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents a Interval Second value with Precision and Scale that is to be stored in or 
    /// retrieved from a Teradata Database
    /// Precision = Number of digits of the whole seconds excluding the leading zeros (Range : 1-4)
    /// Scale     = Number of digits in fractional second digits (Range : 0-6)
    /// </summary>
    [Serializable()]
    [XmlSchemaProviderAttribute("GetXmlSchema")]
    public struct TdIntervalSecond : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdIntervalSecond>, IEquatable<TdIntervalSecond>
    {
        /// <summary>
        /// 9999.999999 seconds in 100-ns ticks: 9999 * 10,000,000 + 9,999,990 = 99,999,999,990.
        /// Every constructor that goes through ValidateTimeSpan rejects anything outside this bound
        /// and its negative, so it must stay in step with MaxValue and MinValue.
        /// </summary>
        private static readonly TimeSpan MaxTimespan = new TimeSpan(99999999990L);
        private static readonly TimeSpan MinTimespan = new TimeSpan(-99999999990L);
        /// <summary>
        /// Passed to the TimeIntervalOperators arithmetic helpers so that results from +, -, * and
        /// / are checked against the same range as constructed values.
        /// </summary>
        private static restriction _restrictionDelegate = ValidateTimeSpan;

        /// <summary>
        /// Fraction suffix for the 'G' format, indexed by scale (0-6). Here {0} is the fraction
        /// because the whole seconds are formatted separately in ToString.
        /// </summary>
        private static readonly string[] TIME_DEFAULTFORMAT = new string[]
        {
            "",
            ".{0:d1}",
            ".{0:d2}",
            ".{0:d3}",
            ".{0:d4}",
            ".{0:d5}",
            ".{0:d6}"
        };

        /// <summary>
        /// The same suffixes for callers that pass the seconds as argument {0}, so the fraction
        /// shifts to {1}. The index is the scale, so the array needs exactly MaxScale + 1 entries.
        /// </summary>
        private static readonly string[] LITERAL_DEFAULTFORMAT = new string[]
        {
            "",
            ".{1:d1}",
            ".{1:d2}",
            ".{1:d3}",
            ".{1:d4}",
            ".{1:d5}",
            ".{1:d6}"
        };

        /// <summary>
        /// XML duration text indexed by scale. For example 7.25 seconds at scale 2 gives
        /// "PT7.25S". A leading "-" is prepended separately for negative values.
        /// </summary>
        private static readonly string[] DEFAULT_XML_FORMAT = new string[]
        {
              "PT{0}S",
              "PT{0}.{1:d1}S",
              "PT{0}.{1:d2}S",
              "PT{0}.{1:d3}S",
              "PT{0}.{1:d4}S",
              "PT{0}.{1:d5}S",
              "PT{0}.{1:d6}S",
        };

        private byte _precision;
        private byte _scale;
        /*
         *  Internal fields describing TimeInterval
         */
        private InternalTimeIntervalAccessor _internalAccessor;
        /// <summary>
        /// Shared counter used to hand out per-instance trace ids. An instance value of 0 means no
        /// id has been assigned yet.
        /// </summary>
        private static Int32 s_objectId;
        private Int32 _objectId;

        internal static readonly string TypeName = "TdIntervalSecond";
        internal static readonly string TdTypeName = "Interval Second";

        /// <summary>
        /// Gets maximum precision for Interval Second
        /// <returns>4</returns>
        /// </summary>
        public static readonly byte MaxPrecision = 4;

        /// <summary>
        /// Gets minimum precision for Interval Second
        /// <returns>1</returns>
        /// </summary>
        public static readonly byte MinPrecision = 1;

        /// <summary>
        /// Gets maximum scale for Interval Second
        /// <returns>6</returns>
        /// </summary>
        public static readonly byte MaxScale = 6;

        /// <summary>
        /// Gets minimum scale for Interval Second
        /// <returns>0</returns>
        /// </summary>
        public static readonly byte MinScale = 0;

        /// <summary>
        /// Gets the maximum interval value that is supported.
        /// </summary>
        public static readonly TdIntervalSecond MaxValue = new TdIntervalSecond(9999, 999999, 4, 6);

        /// <summary>
        /// Null and Zero differ only in the null flag. Both carry a zero TimeSpan, precision 2 and
        /// scale 6.
        /// </summary>
        public static readonly TdIntervalSecond Null = new TdIntervalSecond(true);

        public static readonly TdIntervalSecond Zero = new TdIntervalSecond(false);

        /// <summary>
        /// Gets the minimum interval value that is supported.
        /// </summary>
        public static readonly TdIntervalSecond MinValue = new TdIntervalSecond(-9999, -999999, 4, 6);

        /// <summary>
        /// Backs Null, Zero and the DBNull conversion. It skips range validation because a zero
        /// span is always in range.
        /// </summary>
        internal TdIntervalSecond(bool isNull)
        {
            // Precision 2 and MaxScale are the same defaults that the InternalAccessor getter
            // applies to a default(TdIntervalSecond), so a default instance and Zero report the
            // same precision and scale.
            _precision = 2;
            _scale = MaxScale;
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), isNull);
            _objectId = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Teradata.Client.Provider.TdIntervalSecond"/> structure 
        /// using the supplied components: seconds, microseconds, precision and scale.
        /// Seconds and microseconds may be positive or negative, but both have to match in the sign.
        /// Example: -2, -999999. Zero can be combined with a positive or a negative value.
        ///
        /// The precision defines the number of digits of the whole seconds, excluding any leading
        /// zeros. The precision range is 1-4.
        ///
        /// The scale defines the number of digits in the fractional second component. The scale
        /// range is 0-6.
        /// </summary>
        /// <param name="seconds">Seconds component of Interval Second.</param>
        /// <param name="microseconds">Fractional Second component of Interval Second.</param>
        /// <param name="precision">Precision of Interval Second.</param>
        /// <param name="scale">Scale of Interval Second.</param>
        public TdIntervalSecond(int seconds, int microseconds, byte precision, byte scale) : this(seconds, microseconds)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalSecond(Int32 seconds, Int32 microseconds, Byte precision, Byte scale)", 0, "seconds = {0} microseconds = {1} precision = {2} scale = {3}", seconds, microseconds, precision, scale);

            // Validate precision and calculate internal precision
            IntervalUtility.AssertPrecision(precision);
            // By now the chained constructor has computed _precision from the value itself. The
            // requested precision is checked against that computed value before it replaces it.
            IntervalUtility.AssertPrecision(precision, _precision);
            _precision = precision;

            // Validate scale and adjust the ticks if needed
            IntervalUtility.AssertScale(scale);
            long ticks = IntervalUtility.AdjustForScale(InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(ticks);

            _scale = scale;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalSecond(Int32 seconds, Int32 microseconds, Byte precision, Byte scale)", ObjectId);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Teradata.Client.Provider.TdIntervalSecond"/> structure 
        /// using the supplied components: seconds and microseconds. Both have to match in the sign.
        /// </summary>
        /// <param name="seconds">Seconds component of Interval Second.</param>
        /// <param name="microseconds">Fractional second component of Interval Second.</param>
        public TdIntervalSecond(int seconds, int microseconds)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalSecond(Int32 seconds, Int32 microseconds)", 0, "seconds = {0} microseconds = {1}", seconds, microseconds);

            // The seconds are counted in ticks directly, and the microseconds are added with scale
            // 6, i.e. as a full microsecond count. For example (-2, -500000) becomes -2.5 seconds.
            long ticks = IntervalUtility.AddFractionToTime(seconds * TimeSpan.TicksPerSecond, microseconds, 6);
            // This is taken before validation only to derive the scale. The scale is the number of
            // fractional digits the value actually needs.
            long microsec = IntervalUtility.CalculateFractionOfSecond(ticks);
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(ticks));

            // Range check against ±9999.999999. An OverflowException is thrown here before
            // precision and scale are computed.
            ValidateTimeSpan(_internalAccessor.Timespan);

            // The precision is derived from the whole-second count, which TotalSeconds truncates
            // toward zero. For example 125.5 seconds gives a precision computed from 125.
            _precision = IntervalUtility.CalculatePrecision((int)_internalAccessor.Timespan.TotalSeconds);
            _scale = IntervalUtility.CalculateScale(microsec, 6);
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalSecond(Int32 seconds, Int32 microseconds)", ObjectId);
        }

        /// <summary>
        /// Constructs a TdIntervalSecond structure from a given TimeSpan structure.
        /// </summary>
        /// <param name="timeSpan">The span of the Interval Second.</param>
        public TdIntervalSecond(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalSecond(TimeSpan timeSpan)", 0, "timeSpan = {0}", timeSpan);

            // A TimeSpan can carry 100-ns ticks finer than a microsecond. AdjustForScale with 6
            // brings the value to microsecond resolution before validation and storage.
            long ticks = IntervalUtility.AdjustForScale(timeSpan.Ticks, 6);
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(ticks));

            ValidateTimeSpan(_internalAccessor.Timespan);
            long microsec = IntervalUtility.CalculateFractionOfSecond(_internalAccessor.Timespan.Ticks);
            _precision = IntervalUtility.CalculatePrecision((int)_internalAccessor.Timespan.TotalSeconds);
            _scale = IntervalUtility.CalculateScale(microsec, 6);
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalSecond(TimeSpan timeSpan)", ObjectId);
        }

        /// <summary>
        /// Constructs a TdIntervalSecond structure from a given TimeSpan structure.
        /// </summary>
        /// <param name="timeSpan">The span of the Interval Second.</param>
        /// <param name="precision">Precision of Interval Second.</param>
        /// <param name="scale">Scale of Interval Second.</param>
        public TdIntervalSecond(TimeSpan timeSpan, byte precision, byte scale) : this(timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalSecond(TimeSpan timeSpan, Byte precision, Byte scale)", 0, "timeSpan = {0} precision = {1} scale = {2}", timeSpan, precision, scale);

            // The precision derived from the span is computed first and checked against the
            // requested one, then the fraction is adjusted to the requested scale.
            IntervalUtility.AssertPrecision(precision);
            IntervalUtility.AssertPrecision(precision, _precision);
            _precision = precision;

            IntervalUtility.AssertScale(scale);
            long ticks = IntervalUtility.AdjustForScale(InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(ticks);

            _scale = scale;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalSecond(TimeSpan timeSpan, Byte precision, Byte scale)", ObjectId);
        }

        /// <summary>
        /// Used by the parser when the text fixed the number of fractional digits but not the
        /// precision. The precision stays as derived from the seconds, and only the scale is
        /// forced.
        /// </summary>
        private TdIntervalSecond(int seconds, int microseconds, byte scale) : this(seconds, microseconds)
        {
            IntervalUtility.AssertScale(scale);
            long ticks = IntervalUtility.AdjustForScale(InternalTimespan.Ticks, scale);
            _internalAccessor.Timespan = new TimeSpan(ticks);
            _scale = scale;
        }

        /// ------------------- PROPERTIES ---------------------- ///

        /// <summary>
        /// Indicates whether this TdIntervalSecond contains a null value.
        /// </summary>
        public bool IsNull
        {
            get {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId);

                bool retValue = _internalAccessor.IsNull;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId, "RETURN_VALUE = {0}", retValue);

                return retValue;
            }
        }

        /// <summary>
        /// Gets the whole seconds of Interval Second.
        /// </summary>
        public int Seconds
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Seconds", ObjectId);

                InternalAccessor.AssertIsNotNull(TdTypeName);

                // TotalSeconds is truncated, so the seconds can reach 9999 and keep the sign of
                // the interval. For example -2.5 seconds gives -2.
                int retValue = (int)InternalAccessor.Timespan.TotalSeconds;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Seconds", ObjectId, "RETURN VALUE = {0}", retValue);

                return retValue;
            }
        }

        /// <summary>
        /// Gets the fractional second part of Interval Second.
        /// </summary>
        public int Microseconds
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Microseconds", ObjectId);

                InternalAccessor.AssertIsNotNull(TdTypeName);

                // The sub-second part expressed in microseconds, always at full resolution
                // whatever the scale.
                int retValue = IntervalUtility.CalculateMicrosecond(InternalTimespan.Ticks);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Microseconds", ObjectId, "RETURN VALUE = {0}", retValue);

                return retValue;
            }
        }

        /// <summary>
        /// Gets precision of this Interval Second.
        /// </summary>
        public byte Precision
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId);

                InternalAccessor.AssertIsNotNull(TdTypeName);

                byte retValue = _precision;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId, "RETURN VALUE = {0}", retValue);

                return retValue;
            }
        }

        /// <summary>
        /// Gets scale of this Interval Second.
        /// </summary>
        public byte Scale
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Byte Scale", ObjectId);

                InternalAccessor.AssertIsNotNull(TdTypeName);

                byte retValue = _scale;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Byte Scale", ObjectId, "RETURN VALUE = {0}", retValue);

                return retValue;
            }
        }

        /// <summary>
        /// Gets the Value of this TdIntervalSecond.
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TdTypeName, "public TimeSpan get_Value", ObjectId);

                InternalAccessor.AssertIsNotNull(TdTypeName);

                TimeSpan retValue = InternalAccessor.Timespan;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TimeSpan get_Value", ObjectId, "RETURN VALUE = {0}", retValue);

                return retValue;
            }
        }


        internal TimeSpan InternalTimespan
        {
            get { return InternalAccessor.Timespan; }
        }
        internal Int32 ObjectId
        {
            get
            {
                // The id is assigned lazily on first trace use. Interlocked keeps concurrent first
                // uses from receiving the same number.
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// The fraction expressed as an integer with Scale digits, which is what the
        /// {d&lt;scale&gt;} format slots expect. For example 0.25 seconds at scale 2 gives 25.
        /// </summary>
        internal Int32 DecimalFractionalSecond
        {
            get
            {
                return IntervalUtility.CalculateDecimalFractionalSecond(InternalTimespan.Ticks, Scale);
            }
        }
        internal bool IsNegative
        {
            get
            {
                if (InternalAccessor.Timespan.Ticks < 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Every member that reads the value goes through this getter so that a
        /// default(TdIntervalSecond), whose accessor was never initialized, behaves as a non-null
        /// zero with precision 2 and scale 6.
        /// </summary>
        private InternalTimeIntervalAccessor InternalAccessor
        {
            get
            {
                // To support default constructor.
                if (!_internalAccessor.Initialized)
                {
                    _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0));
                    _precision = 2;
                    _scale = Teradata.Client.Provider.TdIntervalSecond.MaxScale;
                }
                return _internalAccessor;
            }
            set
            {
                _internalAccessor = value;
            }
        }

        internal static TimeSpan ValidateTimeSpan(TimeSpan value)
        {
            // Either bound is inclusive. MaxValue and MinValue themselves pass this check.
            if ((value > MaxTimespan) || (value < MinTimespan))
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalOverflow", TypeName)));
            }
            return value;
        }

        /// <summary>
        /// Formats the value widened to a larger precision and scale, padding the seconds with
        /// leading zeros and the fraction with trailing zeros. Requests above MaxPrecision or
        /// MaxScale are clamped. Requests smaller than the value's own precision or scale never
        /// shorten the output.
        /// </summary>
        internal string ToStringUpScaleAndPrecision(byte precision, byte scale)
        {
            if (this.IsNull)
            {
                return string.Empty;
            }

            if (scale > MaxScale)
            {
                scale = MaxScale;
            }
            if (precision > MaxPrecision)
            {
                precision = MaxPrecision;
            }

            string[] secFormat = new string[]
            {
                "{0:d1}",
                "{0:d2}",
                "{0:d3}",
                "{0:d4}",
            };

            string[] fractionFormat;
            // When the value has no fraction but a wider scale is requested, a dot must be added
            // before the zero padding. Otherwise the padding is appended after the existing
            // fraction digits.
            if (this.Scale == 0 && scale > 0)
            {
                fractionFormat = new string[]
                {
                    String.Empty,
                    ".{2:d1}",
                    ".{2:d2}",
                    ".{2:d3}",
                    ".{2:d4}",
                    ".{2:d5}",
                    ".{2:d6}"
                };
            }
            else
            {
                fractionFormat = new string[]
                {
                    String.Empty,
                    "{2:d1}",
                    "{2:d2}",
                    "{2:d3}",
                    "{2:d4}",
                    "{2:d5}",
                    "{2:d6}"
                };
            }

            // Index1 is the number of zero digits to append. Index2 is the seconds width, which is
            // the larger of the requested and own precision. For example 7.12 (precision 1, scale
            // 2) requested at precision 3 and scale 4 gives Index1 = 2 and Index2 = 3.
            int Index1 = scale - this.Scale > 0 ? scale - this.Scale : 0;
            int Index2 = precision - Precision > 0 ? precision : Precision;
            string formatString = IntervalUtility.SetSign('G', IsNegative);

            // Argument {2} is a literal 0 formatted as padding digits, so the example above yields
            // "007.1200" after the sign prefix.
            return string.Format(CultureInfo.InvariantCulture, formatString + secFormat[Index2 - 1] + LITERAL_DEFAULTFORMAT[this.Scale] + fractionFormat[Index1], IntervalUtility.AbsoluteValue(Seconds), IntervalUtility.AbsoluteValue(DecimalFractionalSecond), 0);
        }

        internal static TdIntervalSecond ConvertFrom(object value)
        {
            // If ADO.NET attempts to convert the incoming value of a parameter to the value type, when the value is Nothing or db.Null
            // then convert ADO.Net null to Real null value and create a Null Timespan
            if (value is System.DBNull)
            {
                return new TdIntervalSecond(true);
            }

            // Only TimeSpan and string are accepted, matched by their simple type name. Any other
            // type raises an InvalidCastException.
            switch (value.GetType().Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
            {
                case "TIMESPAN":
                    return new TdIntervalSecond((TimeSpan)value);
                case "STRING":
                    return Parse((string)value);
                default:
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, "TdIntervalSecond"));
            }
        }

        /// -------------------METHODS---------------------- ///
        private static TdIntervalSecond ParseQuotedValue(string value, bool isMinus, byte requestedPrecision, byte leadingBlanks)
        {
            byte scale = 0;
            byte precision = 0;
            int ticks = 0;
            IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
                // Only a dot after the first character is treated as the fraction separator. The
                // fraction length becomes the scale, so "5.25" has scale 2 and "5." has scale 0
                // with no fraction.
                int firstDotIndex = value.IndexOf('.', 0, value.Length);
                if (firstDotIndex > 0)
                {
                    string fraction = value.Substring(firstDotIndex + 1);
                    scale = (byte)fraction.Length;
                    if (scale == 0)
                    {
                        ticks = 0;
                    }
                    else
                    {
                        if (int.TryParse(fraction, NumberStyles.None, CultureInfo.InvariantCulture, out ticks) == false)
                        {
                            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                        }
                        if (scale > MaxScale)
                        {
                            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                        }
                        // Converts the digits typed at the given scale into microseconds. For
                        // example "25" at scale 2 stands for 250,000 microseconds.
                        ticks = IntervalUtility.CalculateMicroseconds(ticks, scale);
                    }
                }

                // The value must begin with a digit. Leading blanks must already have been
                // stripped and counted by the caller.
                if (Char.IsDigit(value[0]) == false)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                }

                // Counts the second digits up to the dot or the end. That count is the parsed
                // precision and also the substring length used below.
                int end = (firstDotIndex > 0) ? firstDotIndex : value.Length;
                for (int j = 0; j < end; j++)
                {
                    if (Char.IsDigit(value[j]))
                    {
                        precision++;
                    }
                    else
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                    }
                }

                int sec;
                if (int.TryParse(value.Substring(0, precision), NumberStyles.None, CultureInfo.InvariantCulture, out sec) == false)
                {
                    // Only digits were counted, so this fails only for a number too large for an
                    // int.
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName)));
                }

                // The constructors require all components to share a sign, so a leading minus is
                // applied to seconds and fraction together.
                if (isMinus)
                {
                    sec *= -1;
                    ticks *= -1;
                }

                // Blanks in front of the digits count as extra width of the seconds field.
                precision += leadingBlanks;

                // Only when a precision is requested or blanks were counted is the precision
                // forced. Otherwise the precision comes from the seconds value, and only the text's
                // scale is kept.
                if (requestedPrecision > 0 || leadingBlanks > 0)
                {
                    byte desiredPrecision = (requestedPrecision > 0) ? requestedPrecision : precision;
                    return new TdIntervalSecond(sec, ticks, desiredPrecision, scale);
                }
                return new TdIntervalSecond(sec, ticks, scale);
            }
            catch (FormatException fex)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fex));
            }
            catch (OverflowException ofex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), ofex));
            }
        }

        /// <summary>
        /// Produces an XML duration such as "PT7.25S" or "-PT7.25S". The fraction has exactly
        /// Scale digits.
        /// </summary>
        private string ToStringXml()
        {
            // We should not get called when we are null.
            if (IsNull)
            {
                return StringTable.Instance.GetString("ProviderSpecificType_NullString" /*Don't have to loc this.*/);
            }

            string sign = String.Empty;
            if (this.IsNegative)
            {
                sign = sign + "-";
            }

            return String.Format(CultureInfo.InvariantCulture, sign + DEFAULT_XML_FORMAT[this.Scale], IntervalUtility.AbsoluteValue(this.Seconds), IntervalUtility.AbsoluteValue(this.DecimalFractionalSecond));
        }

        /// <summary>
        /// Parses an XML duration limited to seconds, in the form [-]PTn[.f]S. The result takes
        /// its precision and scale from the value rather than from the text.
        /// </summary>
        private static TdIntervalSecond ParseXml(string value)
        {
            IntervalUtility.AssertNullOrEmptyString(value);

            int secs = 0, fs = 0;
            try
            {
                int index = 0;
                bool isMinus = IntervalUtility.ValidateIntervalSign(ref value, ref index, TypeName);

                char[] holder = new char[value.Length];
                int holdIndex = 0;

                // Everything is read only after a 'T' at the current position.
                if (index < value.Length && value.IndexOf('T', index, 1) == index)
                {
                    ++index;
                    IntervalUtility.ReadXmlDigits(value, ref index, holder, ref holdIndex, false);
                    if (holdIndex == 0)
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                    }
                    secs = Int32.Parse(new String(holder, 0, holdIndex), CultureInfo.InvariantCulture);

                    // An optional fraction follows the seconds, then the closing 'S'.
                    int endIndex = value.IndexOf('S', index);
                    if (index < value.Length && value[index] == '.')
                    {
                        int noOfDigits;
                        fs = IntervalUtility.ParseXmlMicroSeconds(index, endIndex, value, out noOfDigits);
                        index += noOfDigits + 1;
                    }

                    if (index < value.Length && endIndex == index)
                    {
                        ++index;
                    }
                    else
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                    }
                }

                // Trailing characters or a duration without seconds is a format error.
                if (index != value.Length || holdIndex == 0)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                }

                if (isMinus)
                {
                    secs = -secs;
                    fs = -fs;
                }

                // The two-argument constructor validates the range and derives precision and scale
                // from the parsed value.
                return new TdIntervalSecond(secs, fs);
            }
            catch (FormatException fex)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fex));
            }
            catch (OverflowException ofex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), ofex));
            }
        }
        /// <summary>
        /// The current instance is compared to another instance of the same Type and returns an integer value indicating their 
        /// relationship to one another. A negative integer value indicates the current instance is Less than the other instance. 
        /// Zero indicates the instances are equal. A positive value indicates the current instance is greater than the specified instance.
        /// </summary>
        /// <param name="other">The instance with which the comparison is to be performed.</param>
        /// <returns>An integer value indicating the relationship between the two instances</returns>
        public int CompareTo(TdIntervalSecond other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalSecond other)", ObjectId, "other={0}", other);

            int retValue;

            // Null orders below every non-null value, and two nulls compare as equal. The scale
            // and precision play no part, only the spans are compared.
            if ((IsNull == true) && (other.IsNull == true))
            {
                retValue = 0; // Both NULL is considered as Equal.
            }
            else if (IsNull == true)
            {
                retValue = -1;
            }
            else if (other.IsNull == true)
            {
                retValue = 1;
            }
            else if (InternalAccessor.Timespan == other.InternalAccessor.Timespan)
            {
                retValue = 0;
            }
            else if (InternalAccessor.Timespan > other.InternalAccessor.Timespan)
            {
                retValue = 1;
            }
            else
            {
                retValue = -1;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalSecond value)", ObjectId, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Overload method, Obj is unboxed to appropriate TdInterval type based on the type of *this* instance.
        /// The current instance is compared to another instance of the same Type and returns an integer value indicating their 
        /// relationship to one another. A negative integer value indicates the current instance is Less than the other instance. 
        /// Zero indicates the instances are equal. A positive value indicates the current instance is greater than the specified instance.
        /// Throws ArgumentException if Obj is not type of same instance as *this* i.e if you are attempting to compare TdIntervalDay with 
        /// TdIntervalMinute
        /// </summary>
        /// <param name="obj">The instance with which the comparison is to be performed.</param>
        /// <returns>An integer value indicating the relationship between the two instances</returns>
        public int CompareTo(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);

            int retValue = IntervalOperators<TdIntervalSecond>.CompareTo(this, obj);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object )", ObjectId, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Compares two instances of this object.
        /// </summary>
        /// <param name="other">The object to compare to.</param>
        /// <returns>True if the values of the two objects are equal, False otherwise.</returns>
        public bool Equals(TdIntervalSecond other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalSecond other)", ObjectId, "other={0}", other);

            bool retValue = IntervalOperators<TdIntervalSecond>.Equals(this, other);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalSecond other)", ObjectId, "RETURN_VALUE={0}", retValue);

            return retValue;
        }
        /// <summary>
        /// Compares two TdIntervalSecond instances.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns>True if they are equal, false otherwise.</returns>
        public static bool Equals(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.Equals(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;

        }

        /// <summary>
        /// Compares two TdIntervalSecond instances.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns>less than zero if "left" is lesser than "right" value,
        /// zero if "left" is equal to "right" value,
        /// greater than zero otherwise.</returns>
        public static int Compare(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            int retValue = IntervalOperators<TdIntervalSecond>.Compare(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Compares two TdIntervalSecond instances for inequality.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns>true if they are not equal, false otherwise.</returns>
        public static bool NotEquals(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpNotEquals(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Checks if left value is greater than right value.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns>true if left is greater than right, false otherwise.</returns>
        public static bool GreaterThan(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpGreaterThan(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Checks if left value is greater than or equal to right value.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns>true if left is greater than or equal to right, false otherwise.</returns>
        public static bool GreaterThanOrEqual(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpGreaterThanOrEqual(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Checks if left value is lesser than right value.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns>true if left is lesser than right, false otherwise.</returns>
        public static bool LessThan(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpLessThan(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Checks if left value is lesser than or equal to right value.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns>true if left is lesser than or equal to right, false otherwise.</returns>
        public static bool LessThanOrEqual(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpLessThanOrEqual(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Compares the instance with a specified Object and indicates whether they are equal.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>true if obj and this instance of the same Type and same value else false.</returns>
        public override bool Equals(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)", ObjectId, "obj= {0}", obj);

            bool retValue = IntervalOperators<TdIntervalSecond>.EqualsObject(this, obj);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)", ObjectId, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// HashCode is computed using TimeSpan object
        /// Uses hashcode for the internal timespan.
        /// </summary>
        /// <returns>HashCode value</returns>
        public override int GetHashCode()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override Int32 GetHashCode()", ObjectId);

            // Hashes only the span, which is consistent with comparison ignoring precision and
            // scale.
            int retValue = InternalTimespan.GetHashCode();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Int32 GetHashCode()", ObjectId, "RETURN_VALUE = {0}", retValue);

            return retValue;
        }
        /// <summary>
        /// Uses a wild card if the format letter is G or g, the fractional second digit, if exists, 
        /// is not removed and defaults to 6 digit.
        /// </summary>
        /// <returns>string object</returns>
        String IFormattable.ToString(string format, IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "String IFormattable.ToString(String format, IFormatProvider provider)", ObjectId, "format = {0} provider = {1}", string.IsNullOrEmpty(format) ? "NULL" : format, provider == null ? 0 : provider.GetHashCode());

            String retValue = this.ToString(format);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "String IFormattable.ToString(String format, IFormatProvider provider)", ObjectId, "RETURN_VALUE = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Gets a string representation of this structure.
        /// </summary>
        /// <returns>string object</returns>
        public String ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public String ToString(String format)", ObjectId, "format = {0}", string.IsNullOrEmpty(format) ? "NULL" : format);

            char formatLetter;
            string formatString;

            // The format specifier is validated before the null check, so an invalid specifier
            // throws even for a null value.
            formatLetter = IntervalUtility.ValidateFormatSpecifier(format, this.IsNegative, out formatString);
            string returnString;
            if (this.IsNull)
            {
                returnString = StringTable.Instance.GetString("ProviderSpecificType_NullString" /*Don't have to loc this.*/);
            }
            else
            {
                // Three spaces of padding plus the sign prefix and the unpadded seconds. Then the
                // last Precision + 1 characters are kept, a right-aligned field with one position
                // for the sign. For example 7 seconds at precision 2 with no sign prefix gives "
                // 7", then "  7.25" at scale 2.
                string sec = String.Format(CultureInfo.InvariantCulture, "   " + formatString + "{0:d1}", IntervalUtility.AbsoluteValue(Seconds));
                switch (formatLetter)
                {
                    case 'G':
                        returnString = String.Format(CultureInfo.InvariantCulture, sec.Substring(sec.Length - (Precision + 1)) + TIME_DEFAULTFORMAT[(int)Scale], IntervalUtility.AbsoluteValue(DecimalFractionalSecond));
                        break;
                    case 'L':
                    case 'l':
                        // Builds the SQL literal form. For example 7.25 at scale 2 gives
                        // "INTERVAL '7.25' SECOND" with any sign prefix placed before the quote.
                        string format1 = "INTERVAL " + formatString + "'" + "{0}" + LITERAL_DEFAULTFORMAT[(int)Scale] + "' SECOND";
                        returnString = String.Format(CultureInfo.InvariantCulture, format1, IntervalUtility.AbsoluteValue(Seconds), IntervalUtility.AbsoluteValue(DecimalFractionalSecond));
                        break;
                    default:
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public String ToString(String format)", ObjectId, "RETURN_VALUE = {0}", returnString);

            return returnString;
        }

        /// <summary>
        /// Gets a default literal interval.
        /// </summary>
        /// <returns>string object</returns>
        public override String ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId);

            String returnString = this.ToString('G'.ToString());

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId, "RETURN_VALUE = {0}", returnString);

            return returnString;
        }

        String IConvertible.ToString(IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId, "formatProvider={0}", formatProvider == null ? 0 : formatProvider.GetHashCode());

            String retValue = this.ToString('G'.ToString());

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Converts a strign to a TdIntervalSecond structure.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>A structure of type TdIntervalSecond.</returns>
        public static TdIntervalSecond Parse(string value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Parse(String value)", 0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);
            IntervalUtility.AssertNullOrEmptyString(value);

            try
            {
                TdIntervalSecond retValue;
                // The word NULL in any case parses to Null rather than a zero interval.
                if (value.ToUpperInvariant() == "NULL")
                {
                    retValue = Null;
                }
                else
                {
                    // First lets check if the value contains the interval shell.
                    bool isMinus;
                    // Strips an "INTERVAL '...' SECOND" shell if present. An empty
                    // result means the input is bare text and is handled below.
                    string valueToParse = IntervalUtility.ParseIntervalShell(value, TdTypeName, out isMinus);
                    if (string.IsNullOrEmpty(valueToParse))
                    {
                        // Now check if there are leading or trailing spaces.
                        // for ex INTERVAL ' -   1:  01' MINUTE MAY DECLARE A PRECISION OF
                        // 2 STATE THAT IS ACTUALLY NEEDED OR SHOULD HAVE BEEN -921-     01
                        // indicating a need for a precision of 4
                        byte leadingSpaces = 0;
                        int index;
                        // index receives the count of leading positions removed by the trim. That
                        // count feeds the precision so the parsed value reports the width the text
                        // occupied.
                        value = IntervalUtility.Trim(value, out index);
                        if (value[0] == '-')
                        {
                            isMinus = true;
                            if (value.Length < 2)
                            {
                                throw new FormatException();
                            }
                            value = value.Substring(1);
                        }

                        // When the value is not negative, one leading position is treated as the
                        // sign slot and is not counted toward the precision.
                        index = index > 0 && !isMinus ? --index : index;

                        // More than three counted leading positions would push the precision past
                        // MaxPrecision (4), so that input is rejected as a format error.
                        if (index > TdIntervalSecond.MaxPrecision - 1)
                        {
                            throw new FormatException();
                        }
                        leadingSpaces = (byte)index;
                        retValue = ParseQuotedValue(value, isMinus, 0, leadingSpaces);
                    }
                    else
                    {
                        retValue = ParseQuotedValue(valueToParse, isMinus, 0, 0);
                    }
                }
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Parse(String value)", 0, "RETURN_VALUE = {0}", retValue);
                return retValue;
            }
            catch (FormatException fex)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fex));
            }
            catch (OverflowException ofex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), ofex));
            }
        }

        /// <summary>
        /// Converts the span of a character representation of a TimeSpan to its TdIntervalSecond equivalent and returns a value 
        /// indicating whether the conversion succeeded.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="result">The converted value, or Null if the conversion failed.</param>
        /// <returns>true if the conversion succeeded, false otherwise.</returns>
        public static bool TryParse(string value, out TdIntervalSecond result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean TryParse(String value, out TdIntervalSecond result)", 0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);
            // result is Null whenever false is returned. Only format, overflow and argument-null
            // failures are turned into false, and any other exception still propagates.
            result = Null;

            bool retValue = false;
            try
            {
                result = Parse(value);
                retValue = true;
            }
                /*
                 * Capture the well known exceptions
                 */
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentNullException || ex is ArgumentOutOfRangeException)
            {
                retValue = false;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean TryParse(String value, out TdIntervalSecond result)", 0, "RETURN_VALUE = {0}, result = {1}", retValue, result);

            return retValue;
        }

        /// <summary>
        /// Internal parse with a forced precision. Every failure is reported as an
        /// InvalidCastException because callers are converting data rather than parsing user input.
        /// </summary>
        internal static TdIntervalSecond Parse(string value, byte precision)
        {
            bool isMinus = false;

            IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
                // Spaces exceeding precison will not occur with external data.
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

                return ParseQuotedValue(value, isMinus, precision, 0);
            }
            catch (FormatException fex)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), (Exception)fex));
            }
            catch (OverflowException ofex)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), ofex));
            }
            catch (System.ArgumentNullException anex)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), anex));
            }
        }

        /// <summary>
        /// Parses fixed-width text laid out as a sign position and precision second digits, then
        /// '.' and scale digits when scale &gt; 0. For example, at precision 2 and scale 3,
        /// " 07.250" has the seconds at 0-2 and the fraction at 4-6.
        /// </summary>
        internal static TdIntervalSecond ParseAnsiLiteral(String value, byte precision, byte scale)
        {
            try
            {
                int ticks = 0;
                // The seconds field is precision + 1 characters: one sign or blank slot plus the
                // digits.
                string sec = value.Substring(0, precision + 1);
                int secVal = Int32.Parse(sec, CultureInfo.InvariantCulture);
                if (scale > MinScale)
                {
                    // Skips the seconds field and the dot.
                    ticks = Int32.Parse(value.Substring(precision + 2, scale), CultureInfo.InvariantCulture);
                    ticks = IntervalUtility.CalculateMicroseconds(ticks, scale);
                }

                // Int32.Parse already made the seconds negative. The fraction must be negated to
                // match, because the constructor requires one sign. This holds even for seconds of
                // zero, where only the '-' character carries the sign.
                if (sec.Trim()[0] == '-')
                {
                    ticks = -ticks;
                }
                return new TdIntervalSecond(secVal, ticks, precision, scale);
            }
            catch (FormatException fex)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fex));
            }
            catch (OverflowException ofex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), ofex));
            }
        }
        #region OPERATORS
        /// <summary>
        /// Performs an arithmetic addition of the two TdIntervalSecond values.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic addition of the two specified TdIntervalSeconds
        /// or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond operator +(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator +(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            TdIntervalSecond retValue = Null;
            TimeSpan? validTimeSpan = TimeIntervalOperators.op_Add(left.InternalAccessor, right.InternalAccessor,
                _restrictionDelegate);

            if (validTimeSpan != null)
            {
                // The result is given MaxPrecision so any in-range sum fits the declared
                // precision. It takes the larger of the two scales so that no fraction digits are
                // dropped. A null from the operation leaves the result as Null.
                retValue = new TdIntervalSecond((TimeSpan)validTimeSpan, MaxPrecision, (left.Scale > right.Scale) ? left.Scale : right.Scale);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator +(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }
        /// <summary>
        /// Performs an arithmetic subtraction of the two TdIntervalSecond values.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic subtraction of the two specified TdIntervalSecond
        /// or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond operator -(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator -(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            TdIntervalSecond retValue = Null;
            TimeSpan? validTimeSpan = TimeIntervalOperators.op_Subtract(left.InternalAccessor, right.InternalAccessor,
                _restrictionDelegate);
            if (validTimeSpan != null)
            {
                // The same precision and scale rules as addition.
                retValue = new TdIntervalSecond((TimeSpan)validTimeSpan, MaxPrecision, (left.Scale > right.Scale) ? left.Scale : right.Scale);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator -(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }
        /// <summary>
        /// Performs an arithmetic multiply of the TdIntervalSecond value by a factor.
        /// </summary>
        /// <param name="interval">The interval.</param>
        /// <param name="value">The factor.</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic multiplication of the TdIntervalSecond
        /// by the factor or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond operator *(TdIntervalSecond interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator *(TdIntervalSecond interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

            TdIntervalSecond retValue = Null;
            TimeSpan? validTimeSpan = TimeIntervalOperators.op_Multiply(interval.InternalAccessor, value,
                _restrictionDelegate);
            if (validTimeSpan != null)
            {
                // A product can have more second digits than the input, so the precision is
                // widened to MaxPrecision, while the scale stays that of the interval.
                retValue = new TdIntervalSecond((TimeSpan)validTimeSpan, MaxPrecision, (interval).Scale);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator *(TdIntervalSecond interval, Int32 value)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Performs an arithmetic multiply of the TdIntervalSecond value by a factor.
        /// </summary>
        /// <param name="value">The factor.</param>
        /// <param name="interval">The interval</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic multiplication of the TdIntervalSecond
        /// by the factor or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond operator *(int value, TdIntervalSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator *(Int32 value, TdIntervalSecond interval)", 0, "value = {1} interval = {0} ", value, interval);

            TdIntervalSecond retValue = interval * value;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator *(Int32 value, TdIntervalSecond interval)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Performs an arithmetic divide of the TdIntervalSecond value and a divisor.
        /// </summary>
        /// <param name="interval">The interval value.</param>
        /// <param name="value">The divisor.</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic divide of the TdIntervalSecond
        /// and the divisor or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond operator /(TdIntervalSecond interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator /(TdIntervalSecond interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

            TdIntervalSecond retValue = Null;
            TimeSpan? validTimeSpan = TimeIntervalOperators.op_Divide(interval.InternalAccessor, value,
                _restrictionDelegate);
            if (validTimeSpan != null)
            {
                // A quotient's magnitude never grows for a non-zero integer divisor, so the input
                // precision is kept. Its scale also bounds the result, and fraction digits beyond
                // it are trimmed.
                retValue = new TdIntervalSecond((TimeSpan)validTimeSpan, interval.Precision, interval.Scale);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond operator /(TdIntervalSecond interval, Int32 value)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Performs an arithmetic addition of the two TdIntervalSecond values.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic addition of the two specified TdIntervalSeconds
        /// or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond Add(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Add(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            TdIntervalSecond retValue = left + right;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Add(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Performs an arithmetic subtraction of the two TdIntervalSecond values.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic subtraction of the two specified TdIntervalSecond
        /// or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond Subtract(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Subtract(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            TdIntervalSecond retValue = left - right;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Subtract(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Performs an arithmetic multiply of the TdIntervalSecond value by a factor.
        /// </summary>
        /// <param name="interval">The interval.</param>
        /// <param name="value">The factor.</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic multiplication of the TdIntervalSecond
        /// by the factor or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond Multiply(TdIntervalSecond interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Multiply(TdIntervalSecond interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

            TdIntervalSecond retValue = interval * value;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Multiply(TdIntervalSecond interval, Int32 value)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Performs an arithmetic multiply of the TdIntervalSecond value by a factor.
        /// </summary>
        /// <param name="value">The factor.</param>
        /// <param name="interval">The interval</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic multiplication of the TdIntervalSecond
        /// by the factor or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond Multiply(int value, TdIntervalSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Multiply(Int32 value, TdIntervalSecond interval)", 0, "value = {0} interval = {1}", value, interval);

            TdIntervalSecond retValue = interval * value;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Multiply(Int32 value, TdIntervalSecond interval)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;

        }

        /// <summary>
        /// Performs an arithmetic divide of the TdIntervalSecond value and a divisor.
        /// </summary>
        /// <param name="interval">The interval value.</param>
        /// <param name="value">The divisor.</param>
        /// <returns>A new TdIntervalSecond with a value equal to the arithmetic divide of the TdIntervalSecond
        /// and the divisor or a null if the operation will result in an overflow</returns>
        public static TdIntervalSecond Divide(TdIntervalSecond interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Divide(TdIntervalSecond interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

            TdIntervalSecond retValue = interval / value;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalSecond Divide(TdIntervalSecond interval, Int32 value)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }
        /// <summary>
        /// Checks if left value is greater than right value.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>Boolean value indicating whether left > right.</returns>
        public static bool operator >(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpGreaterThan(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Checks if left value is greater than or equal to right value.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>Boolean value indicating whether left >= right.</returns>
        public static bool operator >=(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpGreaterThanOrEqual(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Checks left value is not equal to the right value for inequality else false.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>true if left != right else false</returns>
        public static bool operator !=(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpNotEquals(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Checks left value is equal to the right value.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>true if left equals right else false</returns>
        public static bool operator ==(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.Equals(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Checks if left value is lesser than right value.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>Boolean value indicating whether left value is lesser than the right value.</returns>
        public static bool operator <(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpLessThan(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Checks if left value is lesser than or equal to right value.
        /// </summary>
        /// <param name="left">The first value.</param>
        /// <param name="right">The second value.</param>
        /// <returns>Boolean value indicating whether left value is lesser than or equal to the right value.</returns>
        public static bool operator <=(TdIntervalSecond left, TdIntervalSecond right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalSecond left, TdIntervalSecond right)", 0, "left = {0} right = {1}", left, right);

            bool retValue = IntervalOperators<TdIntervalSecond>.OpLessThanOrEqual(left, right);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalSecond left, TdIntervalSecond right)", 0, "RETURN_VALUE={0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Converts a TimeSpan value to a TdIntervalSecond.
        /// </summary>
        /// <param name="value">The TimeSpan to convert.</param>
        /// <returns>A new TdIntervalSecond with the seconds and microseconds (as fractional second) 
        /// from the specified TimeSpan</returns>
        public static explicit operator TdIntervalSecond(TimeSpan value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalSecond(TimeSpan value)", 0, "value = {0}", value);

            TdIntervalSecond retValue = new TdIntervalSecond(value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalSecond(TimeSpan value)", 0, "RETURN_VALUE = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Converts a TdIntervalSecond  value to a TimeSpan.
        /// </summary>
        /// <param name="value">The TdIntervalSecond to convert.</param>
        /// <returns>A new TimeSpan with the seconds and fractions from TdIntervalSecond</returns>
        public static explicit operator TimeSpan(TdIntervalSecond value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalSecond value)", 0, "value = {0}", value);

            // Null has no span to return, so this conversion throws an ArgumentNullException
            // rather than yielding TimeSpan.Zero.
            if (value.IsNull)
            {
                throw UtlTrace.TraceException(new System.ArgumentNullException(StringTable.Instance.GetString("TdIntervalInvalidConversion")));
            }

            TimeSpan retValue = value.InternalAccessor.Timespan;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalSecond value)", 0, "RETURN_VALUE = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Converts a TdIntervalSecond value to a TdIntervalMinuteToSecond.
        /// </summary>
        /// <param name="value">The TdIntervalSecond to convert.</param>
        /// <returns>A new TdIntervalMinuteToSecond with the seconds and microseconds (as fractional second) 
        /// from the specified TdIntervalSecond</returns>
        public static implicit operator TdIntervalMinuteToSecond(TdIntervalSecond value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalMinuteToSecond(TdIntervalSecond value)", 0, "value = {0}", value);

            // Passes the span and the scale; a Null gives the wider type's Null. The wider type derives its
            // own precision.
            TdIntervalMinuteToSecond retValue = value.IsNull ? TdIntervalMinuteToSecond.Null : new TdIntervalMinuteToSecond(value.InternalAccessor.Timespan, value.Scale);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalMinuteToSecond(TdIntervalSecond value)", 0, "RETURN_VALUE = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Converts a TdIntervalSecond value to a TdIntervalHourToSecond.
        /// </summary>
        /// <param name="value">The TdIntervalSecond to convert.</param>
        /// <returns>A new TdIntervalHourToSecond with the seconds and microseconds (as fractional second) 
        /// from the specified TdIntervalSecond</returns>
        public static implicit operator TdIntervalHourToSecond(TdIntervalSecond value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalHourToSecond(TdIntervalSecond value)", 0, "value = {0}", value);

            // Passes the span and the scale; a Null gives the wider type's Null. The wider type derives its
            // own precision.
            TdIntervalHourToSecond retValue = value.IsNull ? TdIntervalHourToSecond.Null : new TdIntervalHourToSecond(value.InternalAccessor.Timespan, value.Scale);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalHourToSecond(TdIntervalSecond value)", 0, "RETURN_VALUE = {0}", retValue);

            return retValue;
        }
        /// <summary>
        /// Converts a TdIntervalSecond value to a TdIntervalDayToSecond.
        /// </summary>
        /// <param name="value">The TdIntervalSecond to convert.</param>
        /// <returns>A new TdIntervalDayToSecond with the seconds and microseconds (as fractional second) 
        /// from the specified TdIntervalSecond</returns>
        public static implicit operator TdIntervalDayToSecond(TdIntervalSecond value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalSecond value)", 0, "value = {0}", value);

            TdIntervalDayToSecond retValue = value.IsNull ? TdIntervalDayToSecond.Null : new TdIntervalDayToSecond(value.InternalAccessor.Timespan, value.Scale);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalSecond value)", 0, "RETURN_VALUE = {0}", retValue);

            return retValue;
        }

        #endregion

        #region IConvertible Explicit Implementation

        /// <summary>
        /// No numeric, character, Boolean or DateTime conversion is defined, and each such
        /// IConvertible member throws an InvalidCastException.
        /// </summary>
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

        Char IConvertible.ToChar(IFormatProvider provider)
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

        /// <summary>
        /// Only the type itself, string ('G' format) and TimeSpan are supported targets.
        /// </summary>
        Object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new System.ArgumentNullException("conversionType"));
            }

            if (conversionType == typeof(TdIntervalSecond))
            {
                return this;
            }
            IConvertible temp = this;

            if (conversionType == typeof(String))
            {
                return temp.ToString(provider);
            }

            if (conversionType == typeof(TimeSpan))
            {
                // Returns the raw span without a null check, so a Null instance yields a zero
                // TimeSpan here.
                return InternalAccessor.Timespan;
            }
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
        }
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }
        #endregion IConvertible Explicit Implementation

        #region IXmlSerializable ambiguous member implementation
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "XmlSchema IXmlSerializable.GetSchema()", 0);

            throw UtlTrace.TraceException(new System.NotImplementedException());
        }
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader={0}", reader != null ? reader.ToString() : "NULL");

            if (reader == null)
            {
                return;
            }

            // xsi:nil="true" marks a null element. The element is then skipped, and the current
            // span, precision and scale are kept apart from the null flag.
            string isNull = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
            if (!string.IsNullOrEmpty(isNull) && XmlConvert.ToBoolean(isNull))
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, string.Format(CultureInfo.InvariantCulture, "isNull = {0}", isNull));
                _internalAccessor.IsNull = true;
                reader.Skip();
            }
            else
            {
                TdIntervalSecond temp = ParseXml(reader.ReadElementString());
                // A default-constructed struct has an uninitialized accessor that must be created
                // rather than updated.
                if (_internalAccessor.Initialized == false)
                {
                    _internalAccessor = new InternalTimeIntervalAccessor(temp.InternalAccessor.Timespan);
                }
                else
                {
                    _internalAccessor.Timespan = temp.InternalAccessor.Timespan;
                }
                // The precision and scale come from the parsed value, so they describe the XML
                // text rather than any column metadata.
                _precision = temp.Precision;
                _scale = temp.Scale;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);

        }
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer={0}", writer.ToString());

            if (this.IsNull)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, "Set nillable=\"true\"");
                writer.WriteAttributeString("xsi", "nil",
                    "http://www.w3.org/2001/XMLSchema-instance", "true");
            }
            else
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, string.Format(CultureInfo.InvariantCulture, "value is {0}", this.ToString()));
                // Writes the duration text produced by ToStringXml, which matches the xs:duration
                // type declared by GetXmlSchema.
                writer.WriteString(this.ToStringXml());
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);

        }

        public static System.Xml.XmlQualifiedName GetXmlSchema(System.Xml.Schema.XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "xmlSchemaSet={0}", xmlSchemaSet != null ? xmlSchemaSet.ToString() : "NULL");

            // Declares the XML type as the XML Schema duration type in the XML Schema namespace,
            // which is what ToStringXml writes and ParseXml reads.
            System.Xml.XmlQualifiedName xmlQualifiedName = new System.Xml.XmlQualifiedName("duration", "http://www.w3.org/2001/XMLSchema");

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "RETURN_VALUE={0}", xmlQualifiedName.ToString());

            return xmlQualifiedName;
        }
        #endregion
    }
}
