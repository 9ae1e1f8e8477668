using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This type is used to represent Interval Hour.
    /// </summary>
    [Serializable()]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdIntervalHour : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdIntervalHour>, IEquatable<TdIntervalHour>
    {
        #region Fields

        /// <summary>
        /// 9999 hours expressed in ticks: 9999 × 36,000,000,000 ticks per hour =
        /// 359,964,000,000,000. Together with MinTimespan this sets the only range any instance may
        /// hold.
        /// </summary>
        private readonly static TimeSpan MaxTimespan = new TimeSpan(359964000000000L);
        /// <summary>
        /// Mirror of MaxTimespan, so the range is symmetric around zero: -9999 to 9999 hours.
        /// </summary>
        private readonly static TimeSpan MinTimespan = new TimeSpan(-359964000000000L);
        /// <summary>
        /// Handed to the shared interval arithmetic helpers so that results of +, -, * and / are
        /// range-checked against this type's limits.
        /// </summary>
        private static restriction _restrictionDelegate = new restriction(ValidateTimeSpan);
        internal readonly static string TypeName = "TdIntervalHour";
        internal readonly static string TdTypeName = "Interval Hour";

        /// <summary>
        /// The maximum precision
        /// </summary>
        public static readonly byte MaxPrecision = 4;
        /// <summary>
        /// The minimum precision
        /// </summary>
        public static readonly byte MinPrecision = 1;

        /// <summary>
        /// Represents a null value.
        /// </summary>
        public readonly static TdIntervalHour Null = new TdIntervalHour(true);

        /// <summary>
        /// Represents zero value
        /// </summary>
        public readonly static TdIntervalHour Zero = new TdIntervalHour(false);

        /// <summary>
        /// Represents the smallest possible value of <see cref="TdIntervalHour"/>.
        /// </summary>
        public readonly static TdIntervalHour MinValue = new TdIntervalHour(-9999, 4);

        /// <summary>
        /// Represents the largest possible value of <see cref="TdIntervalHour"/>.
        /// </summary>
        public readonly static TdIntervalHour MaxValue = new TdIntervalHour(9999, 4);

        /// <summary>
        /// Digit width of the hour field, from MinPrecision to MaxPrecision. It is carried
        /// separately from the value, so two instances with equal hours can differ in precision.
        /// </summary>
        byte _precision;
        InternalTimeIntervalAccessor _internalAccessor;
        /// <summary>
        /// Shared counter behind ObjectId. It is only ever advanced through Interlocked.
        /// </summary>
        static int s_objectId;
        /// <summary>
        /// Zero means "not yet assigned". ObjectId fills it on first read.
        /// </summary>
        int _objectId;
        /// <summary>
        /// Output of ToStringXml. The sign, if any, is written before the P, so -5 hours becomes
        /// "-PT5H".
        /// </summary>
        const string DEFAULT_XML_FORMAT = "PT{0}H";

        #endregion

        #region Construction

        /// <summary>
        /// Builds Null and Zero. Both get precision 2, the same default the InternalAccessor getter
        /// gives a default-constructed struct.
        /// </summary>
        internal TdIntervalHour(bool isNull)
        {
            // Matches the precision assigned in the InternalAccessor getter, so Zero and a
            // default(TdIntervalHour) report the same precision.
            _precision = 2;
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), isNull);
            _objectId = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdIntervalHour"/> struct 
        /// with the specified total hours and precision in Teradata's Hour Interval representation.
        /// </summary>
        /// <param name="hours">The total hours.</param>
        /// <param name="precision">The precision.</param>
        public TdIntervalHour(int hours, byte precision)
            : this(hours)
        {
            // Runs after this(hours) has already range-checked the value and computed a minimal
            // precision into _precision.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                       "public TdIntervalHour(Int32 hours, Byte precision)",
                       0, "hours = {0} precision = {1}",
                       hours, precision);
            // Range check of the requested precision on its own.
            IntervalUtility.AssertPrecision(precision);
            // The requested precision is checked against the precision computed from the hours,
            // which this(hours) has just stored.
            IntervalUtility.AssertPrecision(precision, _precision);

            // Only reached after both checks pass. Otherwise the computed minimal precision would
            // stand, but the constructor throws first.
            _precision = precision;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public TdIntervalHour(Int32 hours, Byte precision)", ObjectId);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdIntervalHour"/> struct 
        /// with the specified total hours.
        /// </summary>
        /// <param name="hours">The total hours.</param>
        public TdIntervalHour(int hours)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public TdIntervalHour(Int32 hours)",
                0, "hours = {0}",
                hours);

            // The int is taken as whole hours. Minutes and seconds are always zero, so
            // Timespan.TotalHours is exact.
            _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0, hours, 0, 0), false);
            // Throws OverflowException outside ±9999 hours. Because it runs here, no instance is
            // ever built with an out-of-range value.
            ValidateTimeSpan(_internalAccessor.Timespan);
            // Precision defaults to the digit count the hours need, as computed by
            // IntervalUtility.CalculatePrecision.
            _precision = IntervalUtility.CalculatePrecision((int)_internalAccessor.Timespan.TotalHours);
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public TdIntervalHour(Int32 hours)", ObjectId);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdIntervalHour"/> struct 
        /// with the time interval represented by the specified <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="timeSpan">
        /// The <see cref="TimeSpan"/> describing the interval
        /// </param>
        public TdIntervalHour(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public TdIntervalHour(TimeSpan timeSpan)",
                0, "timeSpan = {0}",
                timeSpan);

            // Validation runs on the full TimeSpan before truncation, so 9999 h 30 min is rejected
            // even though its whole hours would fit.
            TdIntervalHour.ValidateTimeSpan(timeSpan);
            // Keeps only days and hours, discarding minutes, seconds and ticks. For example, 1 day
            // 3 h 45 min is stored as 27 h. TimeSpan gives Days and Hours the same sign, so
            // negative spans truncate toward zero.
            _internalAccessor =
                new InternalTimeIntervalAccessor(new TimeSpan(timeSpan.Days, timeSpan.Hours,
                    0, 0), false);
            // Computed from the truncated value, so dropped minutes never widen the precision.
            _precision = IntervalUtility.CalculatePrecision((int)_internalAccessor.Timespan.TotalHours);
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public TdIntervalHour(TimeSpan timeSpan)", ObjectId);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdIntervalHour"/> struct with
        /// the time interval represented by the specified <see cref="TimeSpan"/>
        /// and precision.
        /// </summary>
        /// <param name="timeSpan">The <see cref="TimeSpan"/> describing the interval.</param>
        /// <param name="precision">The precision.</param>
        public TdIntervalHour(TimeSpan timeSpan, byte precision)
            : this(timeSpan)
        {
            // The base constructor has already validated and truncated timeSpan, and set a minimal
            // _precision for the check below.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public TdIntervalHour(TimeSpan timeSpan, Byte precision)",
                0, "timeSpan = {0} precision = {1}",
                timeSpan, precision);

            // Same two-step check as the int overload: the precision is checked alone, then
            // against the computed one.
            IntervalUtility.AssertPrecision(precision);
            IntervalUtility.AssertPrecision(precision, _precision);
            _precision = precision;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public TdIntervalHour(TimeSpan timeSpan, Byte precision)", ObjectId);
        }
        #endregion

        #region Properties 

        /// <summary>
        ///Returns true if value is null
        /// </summary>
        public bool IsNull
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                    "public Boolean IsNull", ObjectId);
                bool retVal = _internalAccessor.IsNull;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                    "public Boolean IsNull", ObjectId, "RETURN_VALUE = {0}", retVal);
                
                return retVal;
            }
        }

        /// <summary>
        /// Gets the hours component of the <see cref="TdIntervalHour"/>.
        /// </summary>
        public int Hours
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                    "public Int32 Hours", 
                    ObjectId);
                             
                // Throws for a Null instance instead of returning 0.
                InternalAccessor.AssertIsNotNull(TdTypeName);
                // The cast truncates toward zero. Because stored values are whole hours, nothing
                // is lost.
                int retVal = (int)InternalAccessor.Timespan.TotalHours;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                    "public Int32 Hours", ObjectId, "RETURN_VALUE = {0}", retVal);
                
                return retVal;
            }
        }

        /// <summary>
        /// Gets the precision of the Interval data type
        /// </summary>
        /// <example>
        /// For instance, a precision of 3 indicates that the longest Hours literal you could represent 
        /// is 999 hour, a precision of 4 indicates 9999 hours, and so on.
        /// </example>
        public byte Precision
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                    "public Byte Precision",
                    ObjectId);

                // Precision is not available on Null, although _precision itself holds 2 there.
                InternalAccessor.AssertIsNotNull(TdTypeName);

                byte retVal = _precision;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                    "public Byte Precision",
                    ObjectId, "RETURN VALUE = {0}", retVal);

                return retVal;
            }
        }

        /// <summary>
        /// Gets the value - actual data represented by this object 
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TdTypeName,
                    "public TimeSpan get_Value",
                    ObjectId);

                // Null has no TimeSpan. Callers must test IsNull first.
                InternalAccessor.AssertIsNotNull(TdTypeName);

                TimeSpan timeSpan = InternalAccessor.Timespan;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                    "public TimeSpan get_Value",
                    ObjectId, "RETURN VALUE = {0}", timeSpan);

                return timeSpan;
            }

        }

        #endregion
        #region Private methods and properties

        /// <summary>
        /// Unlike Value, this skips the null check. It is used by the conversion operators and
        /// GetHashCode, which therefore see a zero span for Null.
        /// </summary>
        internal TimeSpan InternalTimespan
        {
            get
            {
                return InternalAccessor.Timespan;
            }
        }

        /// <summary>
        /// Provides a unique number for instance of this class 
        /// </summary>
        internal int ObjectId
        {
            // Each copy of the struct made before the first read gets its own id when it is read
            // later. Copies made after the first read share the id.
            get
            {
                /**
                 * Due to the fact that this class is a structure there is no default
                 * constructor that can be used for one time initialization. 
                 * To work around that this code increment a static variable at the first time 
                 * someone tries to retrieve this value and saves it for the lifetime of the object.
                 * 
                 * Interlocked is used to avoid a race condition on the shared counter.
                 */
                if (_objectId == 0)
                {
                    // Interlocked.Increment returns the new value, so ids start at 1 and never
                    // collide with the "unassigned" zero.
                    _objectId = Interlocked.Increment(ref s_objectId);
                }

                return _objectId;
            }
        }

        internal bool IsNegative
        {
            get
            {
                // Zero counts as non-negative, so no sign is emitted for zero.
                if (InternalAccessor.Timespan.Ticks < 0)
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// All value reads go through here, so a default(TdIntervalHour) behaves as zero hours with
        /// precision 2 rather than failing.
        /// </summary>
        InternalTimeIntervalAccessor InternalAccessor
        {
            get
            {
                // A default struct has an uninitialized accessor. This lazily replaces it with a
                // zero, non-null one.
                if (!_internalAccessor.Initialized)
                {
                    _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), false);
                    // The default precision is restored together with the accessor, matching the
                    // internal constructor.
                    _precision = 2;
                }

                return _internalAccessor;
            }
            set
            {
                _internalAccessor = value;
            }
        }

        /// <summary>
        /// Inclusive bounds: exactly ±9999 hours passes. Returns its input so it can also serve as
        /// the restriction delegate.
        /// </summary>
        internal static TimeSpan ValidateTimeSpan(TimeSpan value)
        {
            if ((value > MaxTimespan) || (value < MinTimespan))
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalOverflow", TypeName)));
            }

            return value;
        }

        /// <summary>
        /// Formats the hours zero-padded to the wider of the requested precision and this
        /// instance's own precision. For example, 7 hours at precision 1 with precision 3 requested
        /// gives "007" after the sign prefix. Null yields an empty string.
        /// </summary>
        internal string ToStringUpPrecision(byte precision)
        {
            if (IsNull)
            {
                return string.Empty;
            }

            // Caps the request at 4 so the index into formatString stays in range.
            if (precision > MaxPrecision)
            {
                precision = MaxPrecision;
            }

            // Entry n-1 pads to n digits. The index below must stay between 1 and 4.
            string[] formatString = { "{0:d1}", "{0:d2}", "{0:d3}", "{0:d4}" };

            // Never narrower than Precision, so a 3-digit value asked for at precision 1 still
            // prints all 3 digits.
            int index = (precision - Precision) > 0 ? precision : Precision;

            string format = IntervalUtility.SetSign('G', IsNegative);

            // The absolute value is formatted and the sign comes only from the prefix, so "-" is
            // never doubled.
            return string.Format(CultureInfo.InvariantCulture, format + formatString[index - 1],
                                 IntervalUtility.AbsoluteValue(Hours));
        }

        /// <summary>
        /// Dispatches on the upper-cased runtime type name. Any other type throws
        /// InvalidCastException. value must not be null, because GetType is called on it.
        /// </summary>
        internal static TdIntervalHour ConvertFrom(object value)
        {

            switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
            {

                case "DBNULL":
                    {
                        return TdIntervalHour.Null;
                    }

                case "INT32":
                    {
                        // Range-checked by the int constructor, so more than 9999 throws
                        // OverflowException.
                        return new TdIntervalHour((int)value);
                    }

                case "TIMESPAN":
                    {
                        return new TdIntervalHour((TimeSpan)value);
                    }

                case "STRING":
                    {
                        // Strings go through the public Parse, including its "NULL" handling.
                        return TdIntervalHour.Parse((string)value);
                    }

                default:
                    {
                        throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, TypeName));
                    }
            }
        }

        /// <summary>
        /// Parses an unsigned run of digits. The sign arrives separately in isMinus. leadingBlanks
        /// adds to the digit count to form an implied precision. A requestedPrecision above zero
        /// overrides both.
        /// </summary>
        static TdIntervalHour ParseQuotedValue(string value, bool isMinus, byte requestedPrecision, byte leadingBlanks)
        {
            byte actualPrecision = 0;
            // Rejects null or empty before value[0] is indexed.
            IntervalUtility.AssertNullOrEmptyString(value);

            try
            {
                int indexer = 0;

                // The first character must be a digit. This gives a format error rather than
                // letting int.Parse reject the input.
                if (!char.IsDigit(value[0]))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                }
                // Every character must be a digit, so signs, blanks and separators inside the
                // value are all rejected. The count becomes the actual precision; for example,
                // "0012" counts 4.
                for (int index = indexer; index < value.Length; ++index)
                {
                    if (!char.IsDigit(value[index]))
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                    }
                    ++actualPrecision;
                }

                // The whole string is digits by now, so int.Parse can fail only by overflow. A
                // long run throws OverflowException, which is rewrapped below.
                int iHour = int.Parse(value.Substring(indexer, actualPrecision),
                                        CultureInfo.InvariantCulture);

                if (isMinus)
                {
                    // Negated after parsing, so "-0" becomes 0 and IsNegative is false.
                    iHour = (int)-iHour;
                }

                // Leading blanks widen the precision. For example, 2 digits with 1 blank gives
                // precision 3.
                actualPrecision += leadingBlanks;

                TdIntervalHour ret;

                // With no requested precision and no blanks, the minimal precision from the int
                // constructor applies.
                if ((requestedPrecision > 0) || (leadingBlanks > 0))
                {
                    // Requested precision wins. The constructor throws if it is smaller than the
                    // value needs or above 4.
                    byte precision = requestedPrecision > 0 ? requestedPrecision :
                                         actualPrecision;
                    ret = new TdIntervalHour(iHour, precision);
                }
                else
                {
                    ret = new TdIntervalHour(iHour);
                }
                return ret;
            }
            catch (FormatException fe)
            {
                // Rewraps with the interval-specific message and keeps the original as the inner
                // exception.
                throw UtlTrace.TraceException(
                    new FormatException(
                        StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(
                    new OverflowException(
                        StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
            }
            catch (ArgumentNullException ae)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "interval"), ae));
            }
        }
        /// <summary>
        /// Produces the XML duration text, for example 12 hours as "PT12H". Null returns the
        /// provider's null string rather than a duration.
        /// </summary>
        string ToStringXml()
        {
            if (IsNull)
            {
                return StringTable.Instance.GetString("ProviderSpecificType_NullString");
            }

            string format = String.Empty;
            if (IsNegative)
            {
                format += "-";
            }
            else
            {
                format = String.Empty;
            }

            // Uses invariant culture so the digits never take locale-specific forms.
            return string.Format(CultureInfo.InvariantCulture, format + DEFAULT_XML_FORMAT, IntervalUtility.AbsoluteValue(Hours));

        }

        /// <summary>
        /// Accepts only [sign]PT&lt;digits&gt;H. Anything before T other than the sign handling, or
        /// any character after H, throws FormatException. The result always gets the minimal
        /// precision.
        /// </summary>
        static TdIntervalHour ParseXml(string value)
        {
            IntervalUtility.AssertNullOrEmptyString(value);

           byte precision = 0;
           // Incremented only when the H designator is found. The final check uses it to require
           // exactly that.
           int digitsIndex = 0;
           int totalHours = 0;

            try
            {
                int valueIndex = 0;

               // Consumes an optional sign and the prefix up to T, advancing valueIndex. The exact
               // rules live in IntervalUtility.
               bool isSignMinus = IntervalUtility.ValidateIntervalSign(
                                      ref value, ref valueIndex, TypeName);

                // Sized to the whole input, so every digit that ReadXmlDigits copies fits.
                char[] digitsValue = new char[value.Length];
                int countDigits = 0;
                bool isYearDone = false;

                /* <value> ::= PTnH */
                if ((valueIndex < value.Length) && (value.IndexOf('T', valueIndex, 1) == valueIndex))
                {
                    valueIndex++;

                    // Collects the digits after T into digitsValue and advances valueIndex past
                    // them.
                    IntervalUtility.ReadXmlDigits(value, ref valueIndex, digitsValue,
                        ref countDigits, isYearDone);

                    if ((valueIndex < value.Length) && (value.IndexOf('H', valueIndex, 1) == valueIndex))
                    {
                        digitsIndex++;
                        int i = 0;
                        int flag = 0;
                        // Counts digits from the first non-zero one, so leading zeros are not
                        // counted. For example, "0012" counts 2.
                        for (; i < countDigits; i++)
                        {
                            if ((flag != 0) || (digitsValue[i] != '0'))
                            {
                                flag = 1;
                                ++precision;
                            }
                        }
                        // All zeros, or no digits at all, means zero hours. This also keeps
                        // int.Parse from seeing an empty string.
                        if (precision == 0)
                        {
                            ++precision;
                            totalHours = 0;
                        }
                        else
                        {
                            // Leading zeros are still passed in. int.Parse ignores them. More than
                            // 9999 passes here but throws in the constructor below.
                            totalHours = int.Parse(new string(digitsValue, 0, countDigits),
                                            CultureInfo.InvariantCulture);
                        }
                        valueIndex++;
                        countDigits = 0;
                    }
                    else
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                    }
                }
                else
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                }
                // Rejects trailing text after H.
                if (valueIndex != value.Length || (digitsIndex < 1))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                }

                if (isSignMinus)
                {
                    totalHours = (int)-totalHours;
                }

                // Precision is recomputed from the value. The counted precision is used only to
                // detect an all-zero field.
                return new TdIntervalHour(totalHours);

            }
            catch (FormatException fe)
            {
                // Both parse failures and constructor range errors come out with the
                // interval-specific message.
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
            }
        }

        #endregion

        #region Compare

        /// <summary>
        ///  Compare this object with another
        /// </summary>
        /// <param name="other">Object to be compared</param>
        /// <returns>
        /// 0  - This object is equal to <paramref name="other"/><br />
        /// -1 - This object is less than <paramref name="other"/><br />
        /// 1  - This object is greater than <paramref name="other"/>
        /// </returns>
        public int CompareTo(TdIntervalHour other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public Int32 CompareTo(TdIntervalHour other)",
                ObjectId, "other={0}", other);

            // Null sorts below every value, and two Nulls compare equal. Precision plays no part
            // in the comparison.
            int retVal;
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
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public Int32 CompareTo(TdIntervalHour other)",
                ObjectId, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Compares this object with another object
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>The result of the comparison</returns>
        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public Int32 CompareTo(Object obj)",
                ObjectId, "obj={0}", obj);

            // Handling of non-TdIntervalHour arguments is left to the shared helper.
            int retVal = IntervalOperators<TdIntervalHour>.CompareTo(this, obj);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public Int32 CompareTo(Object obj)",
                ObjectId, "RETURN_VALUE={0}", retVal); 

            return retVal;
        }
        /// <summary>
        /// Compares this object to another typed object
        /// </summary>
        /// <param name="other">Object to be compared</param>
        /// <returns>
        /// True if this object is equal to <paramref name="other"/><br />
        /// False if this object is NOT equal to <paramref name="other"/>
        /// </returns>
        public bool Equals(TdIntervalHour other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public Boolean Equals(TdIntervalHour other)",
                ObjectId, "other={0}",
                (object)other);

            bool retVal = IntervalOperators<TdIntervalHour>.Equals(this, other);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public Boolean Equals(TdIntervalHour other)",
                ObjectId, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

         /// <summary>
        /// Are these teradata objects equal
        /// </summary>
        /// <param name="left">First object to compare
        /// </param>
        /// <param name="right">Second object to compare
        /// </param>
        /// <returns>
        ///          <b>true</b>  left == right logically
        ///         <b>false</b>  left != right logically
        /// </returns>
        public static bool Equals(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean Equals(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);

            bool retVal = IntervalOperators<TdIntervalHour>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean Equals(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        ///Compares two objects.
        /// </summary>
        /// <param name="left">First object to compare</param>
        /// <param name="right">Second object to compare</param>
        /// <returns>
        /// 0  - <paramref name="left"/> is equal to <paramref name="right"/><br />
        /// -1 - <paramref name="left"/> is less than <paramref name="right"/><br />
        /// 1  - <paramref name="left"/> is greater than <paramref name="right"/>
        /// </returns>
        public static int Compare(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Int32 Compare(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);

            int retVal = IntervalOperators<TdIntervalHour>.Compare(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Int32 Compare(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Checks for not-equal.
        /// </summary>
        /// <param name="left">The first object <paramref name="left">object</paramref></param>
        /// <param name="right">The second object <paramref name="right">object</paramref></param>
        /// <returns>
        ///          <b>true</b>  left != right
        ///         <b>false</b>  left == right
        /// </returns>
        public static bool NotEquals(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean NotEquals(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);

            bool retVal = IntervalOperators<TdIntervalHour>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean NotEquals(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
             
            return retVal;
        }
        /// <summary>
        /// Checks if first object isgreater thansecond
        /// </summary>
        /// <param name="left">The first object <paramref name="left">object</paramref></param>
        /// <param name="right">The second object <paramref name="right">object</paramref></param>
        /// <returns>
        ///          <b>true</b>  left &gt; right
        ///         <b>false</b>  left &lt;= right 
        /// </returns>
        public static bool GreaterThan(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean GreaterThan(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);

            bool retVal = IntervalOperators<TdIntervalHour>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean GreaterThan(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Checks if the first object as greater than or equal to second 
        /// </summary>
        /// <param name="left">The first object <paramref name="left">object</paramref></param>
        /// <param name="right">The second object <paramref name="right">object</paramref></param>
        /// <returns>
        ///          <b>true</b>  left &gt;= right
        ///         <b>false</b>  left &lt; right
        /// </returns>
        public static bool GreaterThanOrEqual(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean GreaterThanOrEqual(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);

            bool retVal = IntervalOperators<TdIntervalHour>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean GreaterThanOrEqual(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
                                
            return retVal;
        }

        /// <summary>
        /// Checks if the first less than second
        /// </summary>
        /// <param name="left">The first object <paramref name="left">object</paramref></param>
        /// <param name="right">The second object <paramref name="right">object</paramref></param>
        /// <returns>
        ///          <b>true</b>  left &lt;  right
        ///         <b>false</b>  left &gt;= right
        /// </returns>
        public static bool LessThan(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean LessThan(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);

            bool retVal = IntervalOperators<TdIntervalHour>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean LessThan(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
             
            return retVal;
        }
        /// <summary>
        /// Checks if the first less than or equal to second
        /// </summary>
        /// <param name="left">The first object <paramref name="left">object</paramref></param>
        /// <param name="right">The second object <paramref name="right">object</paramref></param>
        /// <returns>
        ///          <b>true</b>  left &lt;= right
        ///         <b>false</b>  left &gt; right
        /// </returns>
        public static bool LessThanOrEqual(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean LessThanOrEqual(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);

            bool retVal = IntervalOperators<TdIntervalHour>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean LessThanOrEqual(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Used for converting the value of this instance to a specified type.
        /// </summary>
        /// <param name="value">The interval to convert.</param>
        /// <returns>value converted to a 32-bit integer with all fractional position truncated</returns>
        public static int ToInt32(TdIntervalHour value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Int32 ToInt32(TdIntervalHour value)",
                0, "value={0}",
                value);

            // Throws on Null rather than returning 0.
            IntervalUtility.AssertNullInterval(value.IsNull, "ToInt32");
            int ret = value.Hours;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static ToInt32(TdIntervalHour value)",
                0, "result={0}", ret);
            
            return ret;
        }

        #endregion Compare
        #region Override methods

        /// <summary>
        /// Used for comparison
        /// </summary>
        /// <param name="obj"> The type to compare to</param>
        /// <returns>
        /// Returns true if equal otherwice false.</returns>
        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public override Boolean Equals(Object obj)",
                ObjectId, "obj= {0}",
                obj);

            bool retVal = IntervalOperators<TdIntervalHour>.EqualsObject(this, obj);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public override Boolean Equals(Object obj)",
                ObjectId, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Used to retreive the hash code
        /// </summary>
        /// <returns>
        /// Returns the hash code
        /// </returns>
        public override int GetHashCode()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public override Int32 GetHashCode()",
                ObjectId);

            // Hashes only the span and ignores precision. This is consistent with CompareTo, which
            // treats equal spans with different precision as equal.
            int hashcode = this.InternalTimespan.GetHashCode();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public override Int32 GetHashCode()",
                ObjectId, "RETURN_VALUE = {0}", hashcode);
            
            return hashcode;
        }

        /// <summary>
        /// The provider is ignored. Output always uses invariant formatting.
        /// </summary>
        string IFormattable.ToString(string format, IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "String IFormattable.ToString(String format, IFormatProvider provider)",
                ObjectId, "format = {0} provider = {1}",
                string.IsNullOrEmpty(format) ? "NULL" : format,
                provider == null ? 0 : provider.GetHashCode());

            string retVal = ToString(format);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "String IFormattable.ToString(String format, IFormatProvider provider)",
                ObjectId, "RETURN_VALUE = {0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Converts to string representation
        /// </summary>
        /// <param name="format">
        /// 'G'/'g', /'L'/'l' specifying general or literal.
        /// </param>
        /// <returns>String representation</returns>
        public string ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public String ToString(String format)",
                ObjectId, "format = {0}", string.IsNullOrEmpty(format) ? "NULL" : format);

            // Validated before the null check, so an invalid specifier throws even for Null. The
            // sign is derived from IsNegative.
            char format_spec = IntervalUtility.ValidateFormatSpecifier(format, this.IsNegative, out string sign);

            string ret_value;

            if (IsNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public String ToString(String format, IFormatProvider provider)",
                ObjectId, "RETURN_VALUE = Null");
                // Null prints the provider's null string for every accepted specifier.
                ret_value = StringTable.Instance.GetString("ProviderSpecificType_NullString");
            }
            else
            {
                // Three leading blanks are prepended so that Substring can cut a field Precision +
                // 1 wide: room for the sign and the digits. For example, 5 hours at precision 2
                // with an empty sign gives "   5", cut to "  5".
                string general_format = string.Format(CultureInfo.InvariantCulture,
                    "   {0}{1:d1}", sign, IntervalUtility.AbsoluteValue(Hours));

                switch (format_spec)
                {
                    case 'G':
                        // Right-aligns the value in a field of Precision + 1 characters.
                        ret_value = general_format.Substring(general_format.Length - (Precision + 1));
                        break;
                    case 'L':
                    case 'l':
                        // Produces SQL literal form. The sign goes outside the quotes, for example
                        // INTERVAL -'5' HOUR if the sign is "-".
                        string literalFormat = "INTERVAL " + sign +
                        "'{0}' HOUR";
                        ret_value = string.Format(CultureInfo.InvariantCulture, literalFormat,
                            IntervalUtility.AbsoluteValue(Hours));
                        break;
                    default:
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public String ToString(String format)",
                ObjectId, "RETURN_VALUE = {0}", ret_value);

            return ret_value;
        }

        /// <summary>
        /// Overriding toString
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public override String ToString()",
                ObjectId);
            // Same output as ToString("G").
            string toString = ToString('G'.ToString());
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public override String ToString()",
                ObjectId, "RETURN_VALUE = {0}", toString);
             
            return toString;
        }

        string IConvertible.ToString(IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "String IConvertible.ToString(IFormatProvider formatProvider)",
                ObjectId, "formatProvider={0}",
                formatProvider == null? 0: formatProvider.GetHashCode());

            string retVal = ToString('G'.ToString());
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "String IConvertible.ToString(IFormatProvider formatProvider)",
                ObjectId, "RETURN_VALUE={0}", retVal); 

            return retVal;
        }

        #endregion Method Override

        #region Static Method

        /// <summary>
        /// Convert a value to a <see cref="TdIntervalHour" /> value.
        /// </summary>
        /// <param name="value">
        /// The string to convert from. Passing a null string will result
        /// in a null Teradata Interval value.
        /// </param>
        /// <returns>
        /// A <see cref="TdIntervalHour" /> equivalent to the value.
        /// </returns>
        public static TdIntervalHour Parse(string value)
        {
            // Accepts "NULL" in any case, a quoted or shell form that
            // IntervalUtility.ParseIntervalShell unwraps, or bare digits with optional leading
            // blanks and a minus sign.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Parse(String value)",
                0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);

            // Null or empty input throws, even though the doc comment says a null string gives
            // Null.
            IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
                TdIntervalHour ret_value;
                // Case-insensitive match on the whole string, with no trimming, so " NULL" does
                // not match here.
                if (value.ToUpperInvariant() == "NULL")
                {
                    ret_value = TdIntervalHour.Null;
                }
                else
                {

                    bool minus;
                    string trimmed_value;

                    // A non-empty result means the shell form was recognised. Its inner text is
                    // parsed with no implied precision.
                    trimmed_value = IntervalUtility.ParseIntervalShell(value, TdTypeName,
                        out minus);
                    if (string.IsNullOrEmpty(trimmed_value))
                    {
                        byte implied_precision = 0;

                        int start;
                        // start receives the count reported by IntervalUtility.Trim, which is used
                        // below as the implied precision.
                        value = IntervalUtility.Trim(value, out start);
                        if (value[0] == '-')
                        {
                            minus = true;
                            // A lone "-" has no digits to parse.
                            if (value.Length < 2)
                            {
                                throw new FormatException();
                            }
                            value = value.Substring(1);
                        }

                        // Without a minus, one leading position is set aside, presumably as the
                        // sign slot, and only the rest count as implied precision. With a minus,
                        // all of them count.
                        start = start > 0 && !minus ? start - 1 : start;

                        // The implied precision must leave room for at least one digit within 4.
                        // Values of 4 or more are rejected.
                        if (start > TdIntervalHour.MaxPrecision - 1)
                        {
                            throw new FormatException();
                        }
                        implied_precision = (byte)(start);

                        ret_value = ParseQuotedValue(value, minus, 0, implied_precision);
                    }
                    else

                    {
                        ret_value = ParseQuotedValue(trimmed_value, minus, (byte)0, (byte)0);
                    }
                }
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                    "public static TdIntervalHour Parse(String value)",
                    0, "RETURN_VALUE = {0}", ret_value);

                return ret_value;
            }
            catch (FormatException fe)
            {
                // Every format or range error surfaces with the interval-specific message.
                // ArgumentNullException from the empty check is not caught here.
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
            }
        }

        /// <summary>
        /// Convert a value to a <see cref="TdIntervalHour" /> value.
        /// </summary>
        /// <param name="value">
        /// The string to convert from. Passing a null string will result
        /// in a null Teradata Interval value.
        /// </param> 
        /// <param name="result">
        /// A <see cref="TdIntervalHour"/> value equivalent to the value.
        /// </param>
        /// <returns>
        /// <b>true</b> if successful, returns <b>false</b> otherwise
        /// </returns>
        public static bool TryParse(string value, out TdIntervalHour result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static boolean TryParse(String value, out TdIntervalHour result)",
                0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);

            // Null is the result on failure, so a failed parse looks like the SQL NULL value.
            // Check the return value, not IsNull.
            result = Null;
            try
            {
                result = Parse(value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                    "public static boolean TryParse(String value, out TdIntervalHour result)",
                    0, "RETURN_VALUE = {0}, result = {1}", true, result);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentNullException || e is ArgumentOutOfRangeException)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                    "public static boolean TryParse(String value, out TdIntervalHour result)",
                    0, "RETURN_VALUE = {0}, result = {1}", false, result);
                return false;
            }
        }

        /// <summary>
        /// Plain digits with an optional leading minus and the given precision. Every failure is
        /// reported as InvalidCastException, because this path serves type conversion.
        /// </summary>
        internal static TdIntervalHour Parse(string value, byte precision)
        {
            bool isMinus = false;

            IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
                // Blanks are trimmed away here, unlike public Parse, so they never imply
                // precision.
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
                return ParseQuotedValue(value, isMinus, precision, (byte)0);
            }
            catch (FormatException fe)
            {
                throw UtlTrace.TraceException(new InvalidCastException(
                    StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalHour.TdTypeName), fe));
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(new InvalidCastException(
                    StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalHour.TdTypeName), oe));
            }
            catch (ArgumentNullException ae)
            {
                throw UtlTrace.TraceException(new InvalidCastException(
                    StringTable.Instance.GetString("TeraTypeCannotConvert", TdIntervalHour.TdTypeName), ae));
            }
        }

        /// <summary>
        /// The literal body goes straight to int.Parse, so a sign and surrounding whitespace are
        /// accepted. Range and precision are then checked by the constructor.
        /// </summary>
        internal static TdIntervalHour ParseAnsiLiteral(string value, byte precision)
        {
            try
            {
                int iHours = int.Parse(value, CultureInfo.InvariantCulture);
                return new TdIntervalHour(iHours, precision);
            }
            catch (FormatException fe)
            {
                throw UtlTrace.TraceException(
                    new FormatException(
                        StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(
                    new OverflowException(
                        StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
            }
        }

        #endregion Static Method

        #region IConvertible Implicit Methods
        /// <summary>
        /// Conversion to UInt64 is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", TypeName)));
        }

        /// <summary>
        /// Conversion to UInt32 is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", TypeName)));
        }

        /// <summary>
        /// Conversion to UInt16 is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", TypeName)));
        }

        /// <summary>
        /// Conversion to Single is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", TypeName)));
        }

        /// <summary>
        /// Conversion to SByte is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", TypeName)));
        }

        /// <summary>
        /// Conversion to Int64 is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                                new InvalidCastException(
                                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", TypeName)));
        }

        /// <summary>
        /// Converts the value of this instance to an equivalent Int32 value.
        /// </summary>
        /// <returns>The total hours of this instance.</returns>
        int IConvertible.ToInt32(IFormatProvider provider)
        {
            // Fails on Null, like the public ToInt32.
            return TdIntervalHour.ToInt32(this);
        }

        /// <summary>
        /// Conversion to Int16 is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                                new InvalidCastException(
                                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", TypeName)));
        }

        /// <summary>
        /// Conversion to Double is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                                new InvalidCastException(
                                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", TypeName)));
        }

        /// <summary>
        /// Conversion to Decimal is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                                new InvalidCastException(
                                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", TypeName)));
        }

        /// <summary>
        /// Conversion to DateTime is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                                new InvalidCastException(
                                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", TypeName)));
        }

        /// <summary>
        /// Conversion to Char is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                               new InvalidCastException(
                                   StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", TypeName)));
        }

        /// <summary>
        /// Conversion to Byte is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                                new InvalidCastException(
                                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", TypeName)));
        }

        /// <summary>
        /// Conversion to Boolean is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException">Always thrown.</exception>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                                new InvalidCastException(
                                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", TypeName)));
        }

        /// <summary>
        /// Converts the value of this instance to <see cref="TdIntervalHour"/>, String,
        /// TimeSpan or Int32.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"><paramref name="conversionType"/> is null.</exception>
        /// <exception cref="System.InvalidCastException">The conversion is not supported.</exception>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
            }

            if (conversionType == typeof(TdIntervalHour))
            {
                // Returns a boxed copy.
                return this;
            }

            IConvertible convertTo = (IConvertible)this;

            if (conversionType == typeof(string))
            {
                return convertTo.ToString(provider);
            }
            else if (conversionType == typeof(TimeSpan))
            {
                // Skips the null check, so Null converts to a zero TimeSpan here, unlike the
                // explicit TimeSpan operator.
                return InternalAccessor.Timespan;
            }
            else if (conversionType == typeof(int))
            {
                return convertTo.ToInt32(provider);
            }

            throw UtlTrace.TraceException(
                                new InvalidCastException(
                                    StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
        }

        TypeCode IConvertible.GetTypeCode()
        {
            // Object, because the value has no primitive TypeCode.
            return TypeCode.Object;
        }

        #endregion IConvertible  Implicit Methods

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <returns>Not implemented.</returns>
        XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "XmlSchema IXmlSerializable.GetSchema()", 0);

            throw UtlTrace.TraceException(new NotImplementedException());
        }

        /// <summary>
        /// A null reader leaves the instance unchanged. Otherwise, when xsi:nil is true, the value
        /// is marked Null and the element is skipped.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "void IXmlSerializable.ReadXml(XmlReader reader)",
                ObjectId, "reader={0}",
                reader != null? reader.ToString(): "NULL");

            if (reader == null)
            {
                return;
            }

            string isNil = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");

            // XmlConvert.ToBoolean accepts the XML forms "true", "false", "1" and "0", and throws
            // on anything else.
            if (!string.IsNullOrEmpty(isNil) && XmlConvert.ToBoolean(isNil))
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId,
                    string.Format(CultureInfo.InvariantCulture, "isNull = {0}", isNil));
                // Only the flag changes. Any existing span and precision stay in place.
                _internalAccessor.IsNull = true;
                reader.Skip();
            }
            else
            {
                // ReadElementString consumes the element, so the reader is positioned after it on
                // return.
                TdIntervalHour iYear = TdIntervalHour.ParseXml(reader.ReadElementString());

                // A default-constructed struct must get a fresh accessor before its Timespan can
                // be set.
                if (!_internalAccessor.Initialized)
                {
                    _internalAccessor = new InternalTimeIntervalAccessor(iYear.InternalAccessor.Timespan, false);
                }
                else
                {
                    _internalAccessor.Timespan = iYear.InternalAccessor.Timespan;
                }
                // Precision follows the parsed text's minimal precision, not the precision the
                // instance had before.
                _precision = iYear.Precision;

            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "void IXmlSerializable.ReadXml(XmlReader reader)",
                ObjectId);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "void IXmlSerializable.WriteXml(XmlWriter writer)",
                ObjectId, "writer={0}",
                writer.ToString());

            if (IsNull)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId,
                    "Set nillable=\"true\"");
                // Null is written as the xsi:nil attribute, so the caller must not have written
                // element content before this point.
                writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance",
                    "true");
            }
            else
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId,
                    string.Format(CultureInfo.InvariantCulture, "value is {0}", this.ToString()));
                writer.WriteString(ToStringXml());
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "void IXmlSerializable.WriteXml(XmlWriter writer)",
                ObjectId);
        }

        /// <summary>
        /// Return System.Xml.Schema.XmlSchema for a
        /// </summary>
        /// <param name="xmlSchemaSet">
        /// The System.Xml.Schema.XmlSchemaSet that is using the schema.</param>
        /// <returns>
        /// A System.Xml.XmlQualifiedName plus set the
        /// typeName parameter to the simple type name for <b>Teradata.Client.Provider.TdIntervalHour</b></returns>
        public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)",
                0, "xmlSchemaSet={0}",
                xmlSchemaSet != null? xmlSchemaSet.ToString(): "NULL");

            // Maps this type to xs:duration, matching the PTnH text written by WriteXml.
            XmlQualifiedName xsdType = new XmlQualifiedName("duration", "http://www.w3.org/2001/XMLSchema");

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)",
                0, "RETURN_VALUE={0}", xsdType.ToString());
            
            return xsdType;
        }

        #region Operatorss

        /// <summary>
        /// Operator overload for "+"
        /// </summary>
        /// <param name="left">TdIntervalHour object to add to</param>
        /// <param name="right">Value to add</param>
        /// <returns>TdIntervalHour object representing the result of addition</returns>
        public static TdIntervalHour operator +(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator +(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            TdIntervalHour retVal = TdIntervalHour.Null;
            Nullable<TimeSpan> newValue = null;
                        
            // Null operands give a null result. In that case newValue has no value and retVal
            // stays Null.
            newValue = TimeIntervalOperators.op_Add(left.InternalAccessor,
                                                      right.InternalAccessor, _restrictionDelegate);

            if (newValue.HasValue)
            {
                // The result gets the maximum precision, so any in-range sum is accepted whatever
                // the operands' precision was.
                retVal = new TdIntervalHour(newValue.Value, TdIntervalHour.MaxPrecision);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator +(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Operator overload for "-"
        /// </summary>
        /// <param name="left">TdIntervalHour object to subtract from</param>
        /// <param name="right">TdIntervalHour object to subtract</param>
        /// <returns>TdIntervalHour object representing the result of subtraction</returns>
        public static TdIntervalHour operator -(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator -(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            TdIntervalHour retVal = TdIntervalHour.Null;
            Nullable<TimeSpan> newValue = null;

            newValue = TimeIntervalOperators.op_Subtract(left.InternalAccessor,
                                                      right.InternalAccessor, _restrictionDelegate);

            if (newValue.HasValue)
            {
                retVal = new TdIntervalHour(newValue.Value, TdIntervalHour.MaxPrecision);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator -(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
             
            return retVal;
        }

        /// <summary>
        /// Operator overload for "Add hours to TdIntervalHour"
        /// </summary>
        /// <param name="interval">TdIntervalHour object to add to</param>
        /// <param name="hours">Number of hours to add</param>
        /// <returns>TdIntervalHour object representing the result of addition</returns>
        public static TdIntervalHour operator +(TdIntervalHour interval, int hours)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator +(TdIntervalHour interval, Int32 hours)",
                0, "interval = {0} hours = {1}",
                interval, hours);
            
            TdIntervalHour retVal = TdIntervalHour.Null;

            if (!interval.IsNull)
            {
                // The int sum is re-validated by the constructor. Above 9999 hours it throws
                // OverflowException.
                retVal = new TdIntervalHour(interval.Hours + hours, TdIntervalHour.MaxPrecision);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator +(TdIntervalHour interval, Int32 hours)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Operator overload for "Add hours to TdIntervalHour"
        /// </summary>
        /// <param name="hours">Numbers of hours to add</param>
        /// <param name="interval">TdIntervalHour object to add to </param>
        /// <returns>TdIntervalHour object representing the result of addition</returns>
        public static TdIntervalHour operator +(int hours, TdIntervalHour interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator +(Int32 hours, TdIntervalHour interval)",
                0, "hours = {0} interval = {1}",
                hours, interval);
            TdIntervalHour ret = interval + hours;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator +(Int32 hours, TdIntervalHour interval)",
                0, "RETURN_VALUE={0}", ret);
             
            return ret;
        }

        /// <summary>
        /// Operator overload for "subtract hours from TdIntervalHour".
        /// </summary>
        /// <param name="interval">TdIntervalHour object to subtract from </param>
        /// <param name="hours">Number of hours to subtract</param>
        /// <returns>
        /// TdIntervalHour object representing the result of subtraction
        /// </returns>
        public static TdIntervalHour operator -(TdIntervalHour interval, int hours)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator -(TdIntervalHour interval, Int32 hours)",
                0, "interval = {0} hours = {1}",
                interval, hours);
            TdIntervalHour retVal = TdIntervalHour.Null;

            if (!interval.IsNull)
            {
                // Same range rule as addition. For example, -9999 minus 1 throws.
                retVal = new TdIntervalHour(interval.Hours - hours, TdIntervalHour.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator -(TdIntervalHour interval, Int32 hours)",
                0, "RETURN_VALUE={0}", retVal);
             
            return retVal;
        }

        /// <summary>
        /// Operator overload for "Multipication hours of TdIntervalHour".
        /// </summary>
        /// <param name="interval">TdIntervalHour object to multiply to</param>
        /// <param name="value">Number of hours to multiply</param>
        /// <returns>
        /// TdIntervalHour object representing the result of multiplication
        /// </returns>
        public static TdIntervalHour operator *(TdIntervalHour interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator *(TdIntervalHour interval, Int32 value)",
                0, "interval = {0} value = {1}",
                interval, value);
            
            TdIntervalHour retVal = TdIntervalHour.Null;
            Nullable<TimeSpan> newValue = null;
                        
            newValue = TimeIntervalOperators.op_Multiply(interval.InternalAccessor,
                                                      value, _restrictionDelegate);

            if (newValue.HasValue)
            {
                // Range checking of the product is done through _restrictionDelegate.
                retVal = new TdIntervalHour(newValue.Value, TdIntervalHour.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator *(TdIntervalHour interval, Int32 value)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Operator overload for "Multipication hours of TdIntervalHour".
        /// </summary>
        /// <param name="value">Number by which <paramref name="interval">
        /// multiplication</paramref> is to be done</param>
        /// <param name="interval">TdIntervalHour object to multiply</param>
        /// <returns>
        /// TdIntervalHour object representing the result of multiplication
        /// </returns>
        public static TdIntervalHour operator *(int value, TdIntervalHour interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator *(Int32 value, TdIntervalHour interval)",
                0, "value = {0} interval = {1}",
                value, interval);
            TdIntervalHour ret = interval * value;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator *(Int32 value, TdIntervalHour interval)",
                0, "RETURN_VALUE={0}", ret);
             
            return ret;
        }

        /// <summary>
        /// Operator overload for "Division hours of TdIntervalHour".
        /// </summary>
        /// <param name="interval">
        /// TdIntervalHour object</param>
        /// <param name="value">
        /// Number by which <paramref name="interval">
        /// division</paramref> is to be done</param>
        /// <returns>
        /// TdIntervalHour object representing the result of division
        /// </returns>
        public static TdIntervalHour operator /(TdIntervalHour interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator /(TdIntervalHour interval, Int32 value)",
                0, "interval = {0} value = {1}",
                interval, value);
            
            TdIntervalHour retVal = TdIntervalHour.Null;
            Nullable<TimeSpan> newValue = null;

            newValue = TimeIntervalOperators.op_Divide(interval.InternalAccessor,
                                                      value, _restrictionDelegate);

            if (newValue.HasValue)
            {
                // The result keeps the dividend's precision. A quotient cannot need more digits,
                // so this always fits. Division by zero is handled inside TimeIntervalOperators.
                retVal = new TdIntervalHour(newValue.Value, interval.Precision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour operator /(TdIntervalHour interval, Int32 value)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Add two objects of type TdIntervalHour
        /// </summary>
        /// <param name="left">
        /// Left hand operand to add
        /// </param>
        /// <param name="right">
        /// Right hand operand to add
        /// </param>
        /// <returns>
        /// TdIntervalHour whose value is sum of <paramref name="left"/> 
        /// and <paramref name="right"/> respectively
        /// </returns>
        public static TdIntervalHour Add(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Add(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            TdIntervalHour retVal = left + right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Add(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Add value and type TdIntervalHour
        /// </summary>
        /// <param name="interval">
        /// First operand to add
        /// </param>
        /// <param name="hours">
        /// Second operand to add
        /// </param>
        /// <returns>
        /// TdIntervalHour whose value is sum of <paramref name="interval"/>
        ///  and <paramref name="hours"/> respectively
        /// </returns>
        public static TdIntervalHour Add(TdIntervalHour interval, int hours)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Add(TdIntervalHour interval, Int32 hours)",
                0, "interval = {0} hours = {1}",
                interval, hours);
            
            TdIntervalHour retVal = interval + hours;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Add(TdIntervalHour interval, Int32 hours)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Add value and type TdIntervalHour
        /// </summary>
        /// <param name="hours">
        /// First operand to add
        /// </param>
        /// <param name="interval">
        /// Second operand to add
        /// </param>
        /// <returns>
        /// TdIntervalHour whose value is sum of <paramref name="interval"/>
        ///  and <paramref name="hours"/> respectively
        /// </returns>
        public static TdIntervalHour Add(int hours, TdIntervalHour interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Add(Int32 hours, TdIntervalHour interval)",
                0, "hours = {0} interval = {1}",
                hours, interval);
            
            TdIntervalHour retVal = interval + hours;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Add(Int32 hours, TdIntervalHour interval)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Subtract a value from a type to get a value of same type
        /// </summary>
        /// <param name="left">First operand to subtract</param>
        /// <param name="right">Second operand to subtract</param>
        /// <returns>
        /// TdIntervalHour whose value is difference between 
        /// <paramref name="left"/> and <paramref name="right"/> respectively
        /// </returns>
        public static TdIntervalHour Subtract(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Subtract(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            TdIntervalHour retVal = left - right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Subtract(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Subtract a value from value of another type to get a value of same type
        /// </summary>
        /// <param name="interval">First operand to subtract</param>
        /// <param name="hours">Second operand to subtract</param>
        /// <returns>
        /// TdIntervalHour whose value is difference between 
        /// <paramref name="interval"/> and <paramref name="hours"/> respectively
        /// </returns>
        public static TdIntervalHour Subtract(TdIntervalHour interval, int hours)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Subtract(TdIntervalHour interval, Int32 hours)",
                0, "interval = {0} hours = {1}",
                interval, hours);
            
            TdIntervalHour retVal = interval - hours;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Subtract(TdIntervalHour interval, Int32 hours)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Multiply a value with a type to get a value of same type
        /// </summary>
        /// <param name="interval">First operand to Multiply</param>
        /// <param name="value">Second operand to Multiply</param>
        /// <returns>
        /// TdIntervalHour representing the value which is result of 
        /// multiplication of <paramref name="interval"/> 
        /// and <paramref name="value"/> respectively
        /// </returns>
        public static TdIntervalHour Multiply(TdIntervalHour interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Multiply(TdIntervalHour interval, Int32 value)",
                0, "interval = {0} value = {1}",
                interval, value);
            
            TdIntervalHour retVal = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Multiply(TdIntervalHour interval, Int32 value)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Multiply a value with a type to get a value of same type
        /// </summary>
        /// <param name="interval">First operand to Multiply</param>
        /// <param name="value">Second operand to Multiply</param>
        /// <returns>
        /// TdIntervalHour representing the value which is result of 
        /// multiplication of <paramref name="interval"/> 
        /// and <paramref name="value"/> respectively
        /// </returns>
        public static TdIntervalHour Multiply(int value, TdIntervalHour interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Multiply(Int32 value, TdIntervalHour interval)",
                0, "value = {0} interval = {1}",
                value, interval);
            
            TdIntervalHour retVal = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Multiply(Int32 value, TdIntervalHour interval)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Divide a value with a type to get a value of same type
        /// </summary>
        /// <param name="interval">First operand to Division</param>
        /// <param name="value">Second operand to Division</param>
        /// <returns>
        /// TdIntervalHour representing the value which is result of 
        /// division of <paramref name="interval"/> 
        /// by <paramref name="value"/>
        /// </returns>
        public static TdIntervalHour Divide(TdIntervalHour interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Divide(TdIntervalHour interval, Int32 value)",
                0, "interval = {0} value = {1}",
                interval, value);
            
            TdIntervalHour retVal = interval / value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static TdIntervalHour Divide(TdIntervalHour interval, Int32 value)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Operator overloading for "&gt;" 
        /// </summary>
        /// <param name="left">Object to compare to</param>
        /// <param name="right">Object to compare</param>
        /// <returns>
        /// True if left is greater than right otherwise false
        /// </returns>
        public static bool operator >(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator >(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            bool retVal = IntervalOperators<TdIntervalHour>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean operator >(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
             
            return retVal;
        }

        /// <summary>
        /// Operator overloading for "&gt;=" 
        /// </summary>
        /// <param name="left">Object to compare to</param>
        /// <param name="right">Object to compare</param>
        /// <returns>
        /// True if left is greater than or equal to right otherwise false
        /// </returns>
        public static bool operator >=(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator >=(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            bool retVal = IntervalOperators<TdIntervalHour>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean operator >=(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Operator overloading for "!="
        /// </summary>
        /// <param name="left">Object to compare to</param>
        /// <param name="right">Object to compare</param>
        /// <returns>
        /// True if left is not equal to right otherwise false
        /// </returns>
        public static bool operator !=(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator !=(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            bool retVal = IntervalOperators<TdIntervalHour>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean operator !=(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Operator overloading for "=="
        /// </summary>
        /// <param name="left">Object to compare to</param>
        /// <param name="right">Object to compare</param>
        /// <returns>
        /// true if left is equal to right otherwise false
        /// </returns>
        public static bool operator ==(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator ==(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            bool retVal = IntervalOperators<TdIntervalHour>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean operator ==(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Operator overloading for "&lt;"
        /// </summary>
        /// <param name="left">Object to compare to</param>
        /// <param name="right">Object to compare</param>
        /// <returns>
        /// True if left is less than right otherwise false
        /// </returns>
        public static bool operator <(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator <(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            bool retVal = IntervalOperators<TdIntervalHour>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean operator <(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
             
            return retVal;
        }

        /// <summary>
        /// Operator overloading for &lt;=
        /// </summary>
        /// <param name="left">Object to compare to</param>
        /// <param name="right">Object to compare</param>
        /// <returns>
        /// True if left is less than or equal to right otherwise false
        /// </returns>
        public static bool operator <=(TdIntervalHour left, TdIntervalHour right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static Boolean operator <=(TdIntervalHour left, TdIntervalHour right)",
                0, "left = {0} right = {1}",
                left, right);
            
            bool retVal = IntervalOperators<TdIntervalHour>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static Boolean operator <=(TdIntervalHour left, TdIntervalHour right)",
                0, "RETURN_VALUE={0}", retVal);
            
            return retVal;
        }

        #endregion Operator Overloads
        #region Conversion Operators
        /// <summary>
        /// Explicitly cast a TimeSpan to a TdIntervalHour 
        /// </summary>
        /// <param name="value">
        /// TimeSpan object to convert.
        /// </param>
        /// <returns>
        /// A TdIntervalHour equivalent to <paramref name="value"/>.
        /// </returns>
        public static explicit operator TdIntervalHour(TimeSpan value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static explicit operator TdIntervalHour(TimeSpan value)",
                0, "value = {0}",
                value);
            TdIntervalHour retVal = new TdIntervalHour(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static explicit operator TdIntervalHour(TimeSpan value)",
                0, "RETURN_VALUE = {0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Explicitly cast a TdIntervalHour to a TimeSpan.
        /// </summary>
        /// <param name="value">
        /// TdIntervalHour object to convert.
        /// </param>
        /// <returns>
        /// A TimeSpan equivalent to <paramref name="value"/>
        /// </returns>
        public static explicit operator TimeSpan(TdIntervalHour value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static explicit operator TimeSpan(TdIntervalHour value)",
                0, "value = {0}",
                (object)value);

            // Null cannot become a TimeSpan, so this throws ArgumentNullException rather than
            // returning zero.
            if (value.IsNull)
            {
                throw
                    UtlTrace.TraceException(new ArgumentNullException(
                        StringTable.Instance.GetString("TdIntervalInvalidConversion")));
            }
            TimeSpan retVal = value.InternalAccessor.Timespan;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static explicit operator TimeSpan(TdIntervalHour value)",
                0, "RETURN_VALUE = {0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Explicitly cast an Int32 to a TdIntervalHour.
        /// </summary>
        /// <param name="value">
        /// Int32 to convert.
        /// </param>
        /// <returns>
        /// A TdIntervalHour equivalent to <paramref name="value"/>
        /// </returns>
        public static explicit operator TdIntervalHour(int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static explicit operator TdIntervalHour(Int32 value)",
                0, "value = {0}",
                value);

            // Range-checked: more than 9999 throws OverflowException.
            TdIntervalHour retVal = new TdIntervalHour(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static explicit operator TdIntervalHour(Int32 value)",
                0, "RETURN_VALUE = {0}", retVal);
            
            return retVal;
        }

        /// <summary>
        /// Explicitly cast a TdIntervalHour to an Int32.
        /// </summary>
        /// <param name="value">
        /// TdIntervalHour object to convert.
        /// </param>
        /// <returns>
        /// A Int32 equivalent to <paramref name="value"/>
        /// </returns>
        public static explicit operator int(TdIntervalHour value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static explicit operator Int32(TdIntervalHour value)",
                0, "value={0}", 
                value);

            // Shares ToInt32's null check.
            int retVal = TdIntervalHour.ToInt32(value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static explicit operator Int32(TdIntervalHour value)",
                0, "result={0}", 
                retVal);

            return retVal;
        }

        /// <summary>
        /// Implicitly cast a TdIntervalHour to  TdIntervalHourToSecond.
        /// </summary>
        /// <param name="value">
        /// TdIntervalHour object to convert.
        /// </param>
        /// <returns>
        /// A TdIntervalHourToSecond which has equivalent to <paramref name="value"/>.
        /// </returns>
        public static implicit operator TdIntervalHourToSecond(TdIntervalHour value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalHourToSecond(TdIntervalHour value)",
                0, "value = {0}", value);
            // Null converts to the Null of the target type.
            TdIntervalHourToSecond retValue = value.IsNull ? TdIntervalHourToSecond.Null : new TdIntervalHourToSecond(value.InternalTimespan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalHourToSecond(TdIntervalHour value)",
                0, "result = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Explicitly cast a TdIntervalHour to TdIntervalDayToHour.
        /// </summary>
        /// <param name="value">
        /// TdIntervalHour object to convert.
        /// </param>
        /// <returns>
        ///  A TdIntervalDayToHour which has equivalent to <paramref name="value"/>.
        /// </returns>
        public static explicit operator TdIntervalDayToHour(TdIntervalHour value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalDayToHour(TdIntervalHour value)",
                0, "value = {0}", value);
            // Explicit because the target constructor may apply its own limits. Null again maps to
            // Null.
            TdIntervalDayToHour retValue = value.IsNull ? TdIntervalDayToHour.Null : new TdIntervalDayToHour(value.InternalTimespan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalDayToHour(TdIntervalHour value)",
                0, "result = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Implicitly cast a TdIntervalHour to TdIntervalHourToMinute.
        /// </summary>
        /// <param name="value">
        /// TdIntervalHour object to convert.
        /// </param>
        /// <returns>
        /// An TdIntervalHourToMinute which has equivalent to <paramref name="value"/>.
        /// </returns>
        public static implicit operator TdIntervalHourToMinute(TdIntervalHour value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalHourToMinute(TdIntervalHour value)",
                0, "value = {0}", value);
            TdIntervalHourToMinute retValue = value.IsNull ? TdIntervalHourToMinute.Null : new TdIntervalHourToMinute(value.InternalTimespan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalHourToMinute(TdIntervalHour value)",
                0, "result = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Implicitly cast a TdIntervalHour to TdIntervalDayToSecond.
        /// </summary>
        /// <param name="value">
        /// TdIntervalHour object to convert.
        /// </param>
        /// <returns>
        /// A TdIntervalDayToSecond which has equivalent to <paramref name="value"/>.
        /// </returns>
        public static implicit operator TdIntervalDayToSecond(TdIntervalHour value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalDayToSecond(TdIntervalHour value)",
                0, "value = {0}", value);
            TdIntervalDayToSecond retValue = value.IsNull ? TdIntervalDayToSecond.Null : new TdIntervalDayToSecond(value.InternalTimespan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalDayToSecond(TdIntervalHour value)",
                0, "result = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Implicitly cast a TdIntervalHour to TdIntervalDayToMinute.
        /// </summary>
        /// <param name="value">
        /// TdIntervalHour object to convert.
        /// </param>
        /// <returns>
        /// A TdIntervalDayToMinute which has equivalent to <paramref name="value"/>.
        /// </returns>
        public static implicit operator TdIntervalDayToMinute(TdIntervalHour value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalDayToMinute(TdIntervalHour value)",
                0, "value = {0}", value);
            TdIntervalDayToMinute retValue = value.IsNull ? TdIntervalDayToMinute.Null : new TdIntervalDayToMinute(value.InternalTimespan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                "public static implicit operator TdIntervalDayToMinute(TdIntervalHour value)",
                0, "result = {0}", retValue);

            return retValue;
        }
        #endregion Conversion Operators
    }
}
