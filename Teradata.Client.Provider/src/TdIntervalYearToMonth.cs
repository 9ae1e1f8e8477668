using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Threading;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Describes a Covalent type object that holds Year To Month interval data. The value is kept
    /// as a total number of months; years and months are derived from it and share its sign.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdIntervalYearToMonth : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdIntervalYearToMonth>, IEquatable<TdIntervalYearToMonth>
    {
        /// <summary>
        /// Indexed by precision minus one, so precisions 1 to 4 select zero-padded year widths of
        /// one to four digits. Any precision outside 1..4 would index past the array.
        /// </summary>
        private static readonly string[] DEFAULT_UPFORMAT = new string[] { "{0:d1}", "{0:d2}", "{0:d3}", "{0:d4}" };
        internal static readonly string TypeName = "TdIntervalYearToMonth";
        internal static readonly string TdTypeName = "Interval Year To Month";

        public static readonly byte MaxPrecision = 4;
        public static readonly byte MinPrecision = 1;
        /// <summary>
        /// 9999 years 11 months is 119999 months, the largest magnitude the type accepts.
        /// </summary>
        private const int MaxTotalMonths = 119999;
        /// <summary>
        /// Both limits carry precision 4 because four digits are needed to show 9999 years.
        /// </summary>
        public static readonly TdIntervalYearToMonth MinValue = new TdIntervalYearToMonth(-9999, -11, TdIntervalYearToMonth.MaxPrecision);
        public static readonly TdIntervalYearToMonth MaxValue = new TdIntervalYearToMonth(9999, 11, TdIntervalYearToMonth.MaxPrecision);
        /// <summary>
        /// Null and Zero are built through the internal bool constructor, which skips the range
        /// check. Both get precision 2 and a month count of 0.
        /// </summary>
        public static readonly TdIntervalYearToMonth Null = new TdIntervalYearToMonth(true);
        /// <summary>
        /// Zero differs from Null only in the null flag.
        /// </summary>
        public static readonly TdIntervalYearToMonth Zero = new TdIntervalYearToMonth(false);

        private byte _precision;
        private InternalYearMonthIntervalAccessor _internalAccessor;
        private static int s_objectId;
        private int _objectId;
        #region Constants
        /// <summary>
        /// Years unpadded, months as two digits, for example "P12Y03M".
        /// </summary>
        private const string DEFAULT_XML_FORMAT = "P{0}Y{1:d2}M";
        /// <summary>
        /// Appended after the year field; argument 1 is the month field.
        /// </summary>
        private const string MONTH_FORMAT = "-{1:d2}";
        #endregion
        #region Constructors
        /// <summary>
        /// Sets a fixed precision of 2 and never validates a month count. Keep it internal so the
        /// public range rule still holds.
        /// </summary>
        internal TdIntervalYearToMonth(bool isNull)
        {
            _internalAccessor = new InternalYearMonthIntervalAccessor(0, isNull);
            _precision = 2;
            _objectId = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdIntervalYearToMonth"/> structure to a specified number of years and months.
        /// </summary>
        /// <remarks>
        /// The total is years * 12 + months, so months beyond 11 carry into the years, and both
        /// arguments should share a sign. For example (1, 14) is 2 years 2 months and (-1, -3) is
        /// minus 1 year 3 months.
        /// </remarks>
        /// <param name="years">The number of years.</param>
        /// <param name="months">The number of months.</param>
        /// <exception cref="OverflowException">The total lies outside -9999-11 to 9999-11.</exception>
        public TdIntervalYearToMonth(int years, int months)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public {TypeName}(Int32 years, Int32 months)", 0, "years = {0} months = {1}", years, months);
            // The total is computed in 64 bits, so the range check sees the true value even when
            // years * 12 would not fit an int.
            long totalMonths = (long)years * TdIntervalYear.MonthsPerYear + months;
            AssertTotalMonths(totalMonths);
            _internalAccessor = new InternalYearMonthIntervalAccessor((int)totalMonths, false);
            // Precision is derived from the year field only; the month field is always two
            // digits.
            _precision = IntervalUtility.CalculatePrecision((int)(totalMonths / TdIntervalYear.MonthsPerYear));
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public {TypeName}(Int32 years, Int32 months)", this.ObjectId);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdIntervalYearToMonth"/> structure to a specified number of years, months and precision.
        /// </summary>
        /// <param name="years">The number of years.</param>
        /// <param name="months">The number of months.</param>
        /// <param name="precision">The number of digits of the year field; it has to be at least the digits the years need.</param>
        /// <exception cref="ArgumentOutOfRangeException">If the precison is outside 1 to 4.</exception>
        /// <exception cref="ArgumentException">If the precison is less than the digits of the years.</exception>
        public TdIntervalYearToMonth(int years, int months, byte precision)
            : this(years, months)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public {TypeName}(Int32 years, Int32 months, Byte precision)", 0, "years = {0} months = {1} precision = {2}", years, months, precision);
            IntervalUtility.AssertPrecision(precision);
            // The requested precision must not be smaller than the digits the years already need.
            IntervalUtility.AssertPrecision(precision, this._precision);
            _precision = precision;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public {TypeName}(Int32 years, Int32 months, Byte precision)", this.ObjectId);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance is null.
        /// </summary>
        public bool IsNull
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Boolean IsNull", this.ObjectId);
                bool result = _internalAccessor.IsNull;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Boolean IsNull", this.ObjectId, "RETURN_VALUE = {0}", result);
                return result;
            }
        }

        /// <summary>
        /// Gets the year field of this instance, with the sign of the interval.
        /// </summary>
        /// <exception cref="SqlNullValueException">The property is in an undefined state.</exception>
        public int Years
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Int32 Years", this.ObjectId);
                this.InternalAccessor.AssertIsNotNull(TdTypeName);
                // Integer division truncates toward zero, so -14 months gives -1 year.
                int result = this.InternalAccessor.Months / TdIntervalYear.MonthsPerYear;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Int32 Years", this.ObjectId, "RETURN VALUE = {0}", result);
                return result;
            }
        }

        /// <summary>
        /// Gets the month field of this instance (0 to 11 in magnitude), with the sign of the interval.
        /// </summary>
        /// <exception cref="SqlNullValueException">The property is in an undefined state.</exception>
        public int Months
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Int32 Months", this.ObjectId);
                this.InternalAccessor.AssertIsNotNull(TdTypeName);
                // The remainder keeps the sign of the total, so -14 months gives -2.
                int result = this.InternalAccessor.Months % TdIntervalYear.MonthsPerYear;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Int32 Months", this.ObjectId, "RETURN VALUE = {0}", result);
                return result;
            }
        }

        /// <summary>
        /// Gets the whole interval expressed in months (Years * 12 + Months).
        /// </summary>
        /// <exception cref="SqlNullValueException">The property is in an undefined state.</exception>
        public int TotalMonths
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Int32 TotalMonths", this.ObjectId);
                this.InternalAccessor.AssertIsNotNull(TdTypeName);
                int result = this.InternalAccessor.Months;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Int32 TotalMonths", this.ObjectId, "RETURN VALUE = {0}", result);
                return result;
            }
        }

        /// <summary>
        /// Gets the precision (number of significant digits of the year field) for this instance.
        /// </summary>
        /// <exception cref="SqlNullValueException">The property is in an undefined state.</exception>
        public byte Precision
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Byte Precision", this.ObjectId);
                this.InternalAccessor.AssertIsNotNull(TdTypeName);
                byte result = _precision;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Byte Precision", this.ObjectId, "RETURN VALUE = {0}", result);
                return result;    
            }
        }

        /// <summary>
        /// Gets the string representation of this instance.
        /// </summary>
        /// <remarks>Return value represents the value as shown in SQL-standard interval literal.</remarks>
        /// <exception cref="SqlNullValueException">The property is in an undefined state.</exception>
        public string Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TdTypeName, $"public String get_Value", this.ObjectId);
                this.InternalAccessor.AssertIsNotNull(TdTypeName);
                // Value returns the same text as ToString(), the "G" form.
                string result = this.ToString("G");
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public String get_Value", this.ObjectId, "RETURN VALUE = {0}", result);
                return result;
            }
        }

        #endregion

        #region Internal properties
        /// <summary>
        /// Ids are assigned lazily. Zero means "not assigned yet", and Interlocked keeps ids unique
        /// when several threads read them at once.
        /// </summary>
        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// Reads through InternalAccessor, so a default-constructed instance counts as non-negative
        /// zero.
        /// </summary>
        internal bool IsNegative
        {
            get
            {
                if (this.InternalAccessor.Months < 0)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// A default(TdIntervalYearToMonth) holds an accessor that was never initialized. On first
        /// access it becomes a non-null zero with precision 2, so the default value acts like Zero.
        /// </summary>
        private InternalYearMonthIntervalAccessor InternalAccessor
        {
            get
            {
                if (!_internalAccessor.Initialized)
                {
                    _internalAccessor = new InternalYearMonthIntervalAccessor(0, false);
                    _precision = 2;
                }
                return _internalAccessor;
            }
            set
            {
                _internalAccessor = value;
            }
        }

        #region Month Assert Method
        /// <summary>
        /// Accepts -119999 through 119999 months (9999 years 11 months) and throws
        /// OverflowException for anything larger in magnitude.
        /// </summary>
        internal static void AssertTotalMonths(long totalMonths)
        {
            if (totalMonths > MaxTotalMonths || totalMonths < -MaxTotalMonths)
            {
                throw UtlTrace.TraceException(new OverflowException(
                    StringTable.Instance.GetString("TdIntervalOverflow", TypeName)));
            }
        }
        #endregion
        #region Internal Functions
        /// <summary>
        /// Returns the value with the year field upgraded to the requested precision, for example
        /// 5 years 3 months at precision 3 gives "005-03". Null gives an empty string.
        /// </summary>
        /// <param name="precision">Requested precision</param>
        /// <returns></returns>
        internal string ToStringUpPrecision(byte precision)
        {
            if (this.IsNull)
            {
                return string.Empty;
            }
            // Requests above 4 are capped, because DEFAULT_UPFORMAT only has four entries.
            if (precision > MaxPrecision)
            {
                precision = MaxPrecision;
            }
            int printPrecision = precision - Precision > 0 ? precision : Precision;
            string formatTmp = IntervalUtility.SetSign('G', IsNegative);
            return string.Format(CultureInfo.InvariantCulture, formatTmp + DEFAULT_UPFORMAT[printPrecision - 1] + MONTH_FORMAT, IntervalUtility.AbsoluteValue(Years), IntervalUtility.AbsoluteValue(Months));
        }
        #endregion
        #region Conversion
        /// <summary>
        /// DBNull maps to Null. Only String is converted, through Parse.
        /// </summary>
        internal static TdIntervalYearToMonth ConvertFrom(object value)
        {
            if (value is DBNull)
            {
                return new TdIntervalYearToMonth(true);
            }

            switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
            {
                case "STRING":
                    return TdIntervalYearToMonth.Parse((String)value);
                default:
                    throw new InvalidCastException(
                        StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, TypeName));
            }
        }

        /// <summary>
        /// Parses "years-mm" with no sign; the caller strips the sign and passes it as isMinus.
        /// leadingBlanks counts padding positions that widen the precision, and a nonzero
        /// requestedPrecision overrides both.
        /// </summary>
        private static TdIntervalYearToMonth ParseQuotedValue(string value, bool isMinus, byte requestedPrecision, byte leadingBlanks)
        {
            IntervalUtility.AssertNullOrEmptyString(value);
            byte precision = 0;
            try
            {
                // The text must start with a digit, so a second sign or a missing year field is
                // rejected.
                if (!char.IsDigit(value[0]))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                // Every digit before the '-' counts toward precision, so "0012-03" declares
                // precision 4 even though 12 needs only 2.
                int separator = 0;
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] == '-')
                    {
                        separator = i;
                        break;
                    }
                    if (!char.IsDigit(value[i]))
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                    }
                    precision++;
                }
                if (separator == 0)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                // The month field must be exactly two digits. "1-5" and "1-005" are both rejected.
                if (value.Length - (separator + 1) != 2 || !char.IsDigit(value[separator + 1]) || !char.IsDigit(value[separator + 2]))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                // A year run too long for Int32 raises OverflowException, which is rewrapped below.
                int years = int.Parse(value.Substring(0, precision), CultureInfo.InvariantCulture);
                int months = int.Parse(value.Substring(separator + 1, 2), CultureInfo.InvariantCulture);

                // The sign applies to the whole interval, so both fields become negative together.
                if (isMinus)
                {
                    years = -years;
                    months = -months;
                }

                // Blanks count as digits of width. For example, "12-03" with 2 leading blanks
                // gives precision 4.
                precision += leadingBlanks;
                TdIntervalYearToMonth interval;
                if (requestedPrecision > 0 || leadingBlanks > 0)
                {
                    byte numOfSigF = requestedPrecision > 0 ? requestedPrecision : precision;
                    interval = new TdIntervalYearToMonth(years, months, numOfSigF);
                }
                else
                {
                    interval = new TdIntervalYearToMonth(years, months);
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

        #region XML
        /// <summary>
        /// Writes an XML Schema duration holding years and months. For example, minus 12 years 3
        /// months becomes "-P12Y03M".
        /// </summary>
        private string ToStringXml()
        {
            if (this.IsNull)
            {
                return StringTable.Instance.GetString("ProviderSpecificType_NullString");
            }
            string prefix = string.Empty;
            if (this.IsNegative)
            {
                prefix += "-";
            }
            // The sign goes in front of the "P", so both fields are written unsigned.
            return string.Format(CultureInfo.InvariantCulture, prefix + DEFAULT_XML_FORMAT, IntervalUtility.AbsoluteValue(Years), IntervalUtility.AbsoluteValue(Months));
        }

        /// <summary>
        /// Accepts an optional sign, the "P", then [digits "Y"][digits "M"] with at least one of
        /// the two fields and nothing after them. Anything else throws FormatException.
        /// </summary>
        private static TdIntervalYearToMonth ParseXml(string value)
        {
            IntervalUtility.AssertNullOrEmptyString(value);
            int fields = 0;
            try
            {
                int position = 0;
                bool isMinus = IntervalUtility.ValidateIntervalSign(ref value, ref position, TypeName);

                char[] digits = new char[value.Length];
                int currentCount = 0;
                int years = 0;
                int months = 0;

                IntervalUtility.ReadXmlDigits(value, ref position, digits, ref currentCount, false);
                if (currentCount > 0 && position < value.Length && value[position] == 'Y')
                {
                    fields++;
                    years = int.Parse(new string(digits, 0, currentCount), CultureInfo.InvariantCulture);
                    position++;
                    currentCount = 0;
                    IntervalUtility.ReadXmlDigits(value, ref position, digits, ref currentCount, false);
                }

                if (currentCount > 0)
                {
                    // Digits that are not followed by 'M' are a format error.
                    if (position < value.Length && value[position] == 'M')
                    {
                        fields++;
                        // Months are not reduced modulo 12 here. The constructor carries them
                        // into the years, so "P0Y14M" becomes 1 year 2 months.
                        months = int.Parse(new string(digits, 0, currentCount), CultureInfo.InvariantCulture);
                        position++;
                    }
                    else
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                    }
                }

                if (position != value.Length || fields < 1)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                // The sign is applied after parsing the unsigned digits, so "-P1Y02M" yields minus
                // 1 year 2 months.
                if (isMinus)
                {
                    years = -years;
                    months = -months;
                }
                return new TdIntervalYearToMonth(years, months);
            }
            catch (FormatException fex)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fex));
            }
            catch (OverflowException oex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oex));
            }
        }

        #endregion

        #region interface IComparable
        /// <summary>
        /// Null sorts before every value, and two Nulls compare equal. Precision is ignored, so 5
        /// with precision 1 and 5 with precision 4 compare as 0.
        /// </summary>
        public int CompareTo(TdIntervalYearToMonth other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Int32 CompareTo(TdIntervalYearToMonth other)", this.ObjectId, "other={0}", other);
            int result;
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
            else if (this.InternalAccessor.Months == other.InternalAccessor.Months)
            {
                result = 0;
            }
            else if (this.InternalAccessor.Months > other.InternalAccessor.Months)
            {
                result = 1;
            }
            else
            {
                result = -1;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Int32 CompareTo(TdIntervalYearToMonth other)", this.ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Comparison against an arbitrary object is delegated to IntervalOperators.
        /// </summary>
        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Int32 CompareTo(Object obj)", this.ObjectId, "obj={0}", obj);
            int result = IntervalOperators<TdIntervalYearToMonth>.CompareTo(this, obj);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Int32 CompareTo(Object obj)", this.ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }
        #endregion

        #region interface IEquatable

        public bool Equals(TdIntervalYearToMonth other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Boolean Equals(TdIntervalYearToMonth other)", this.ObjectId, "other={0}", other);
            bool result = IntervalOperators<TdIntervalYearToMonth>.Equals(this, other);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Boolean Equals(TdIntervalYearToMonth other)", this.ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the specified instances are equal.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalYearToMonth"/> to compare with <paramref name="right"/> parameter.</param>
        /// <param name="right"><see cref="TdIntervalYearToMonth"/> to compare with <paramref name="left"/> parameter.</param>
        /// <returns><c>true</c> if both instances are equal; otherwise, <c>false</c>.</returns>
        public static bool Equals(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean Equals(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean Equals(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }
        #endregion

        #region Foundational Methods

        /// <summary>
        /// Compares this instance to a specified <see cref="TdIntervalYearToMonth"/> object 
        /// and indicates whether this instance is less than, equal to, or greater than the <see cref="TdIntervalYearToMonth"/> object.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalYearToMonth"/>left side of comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalYearToMonth"/>right side of comparison operator.</param>
        /// <returns> 
        /// Number | Operator Description
        /// ------------ | -------------
        /// 1 | If the specified year to month interval parameter evaluates as null value, or if the current year to month interval instance is greater than the same specified by the paramter. 
        /// 0 | If both year to month interval instance and specified year to month interval have the same value.
        /// -1 | If the specified year to month interval parameter greater than the current year to month interval instance is greater than.
        /// </returns>
        public static int Compare(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Int32 Compare(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            int result = IntervalOperators<TdIntervalYearToMonth>.Compare(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Int32 Compare(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the specified instances are not equal.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalYearToMonth"/> to compare with <paramref name="right"/> parameter.</param>
        /// <param name="right"><see cref="TdIntervalYearToMonth"/> to compare with <paramref name="left"/> parameter.</param>
        /// <returns><c>true</c> if both instances are not equal; otherwise, <c>false</c>.</returns>
        public static bool NotEquals(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean NotEquals(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean NotEquals(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is greater than another year to month interval.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalYearToMonth"/>left side of greater than comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalYearToMonth"/>right side of greater than comparison operator.</param>
        /// <returns><c>true</c> if current year to month interval instance is greater than the same specified by <paramref name="right"/> parameter; Otherwise <c>false</c>.</returns>
        public static bool GreaterThan(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean GreaterThan(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean GreaterThan(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is greater than or equals to another year to month interval.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalYearToMonth"/>left side of greater than or equal to comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalYearToMonth"/>right side of greater than or equal to comparison operator.</param>
        /// <returns><c>true</c> if current year to month interval instance is greater than or equal to the same specified by <paramref name="right"/> parameter; Otherwise <c>false</c>.</returns>
        public static bool GreaterThanOrEqual(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean GreaterThanOrEqual(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean GreaterThanOrEqual(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is less than another year to month interval.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalYearToMonth"/>left side of less than comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalYearToMonth"/>right side of less than comparison operator.</param>
        /// <returns><c>true</c> if current year to month interval instance is less than the same specified by <paramref name="right"/> parameter; Otherwise <c>false</c>.</returns>
        public static bool LessThan(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean LessThan(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean LessThan(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is less than another year to month interval.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalYearToMonth"/>left side of less than comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalYearToMonth"/>right side of less than comparison operator.</param>
        /// <returns><c>true</c> if current year to month interval instance is less than or equal to the same specified by <paramref name="right"/> parameter; Otherwise <c>false</c>.</returns>
        public static bool LessThanOrEqual(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean LessThanOrEqual(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean LessThanOrEqual(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public override Boolean Equals(Object obj)", this.ObjectId, "obj= {0}", obj);
            bool result = IntervalOperators<TdIntervalYearToMonth>.EqualsObject(this, obj);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public override Boolean Equals(Object obj)", this.ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Mixes the year count with the precision. For example, years 12 with precision 2 gives
        /// 48 + 1 = 49, and years -12 with precision 2 gives -48 - 1 = -49.
        /// </summary>
        public override int GetHashCode()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public override Int32 GetHashCode()", this.ObjectId);
            // The precision term takes the value's sign, so a value and its negation hash to
            // opposite numbers.
            int sign = this.IsNegative ? -(_precision - 1) : _precision - 1;
            // Shifting left by 2 leaves room for the precision term, which lies between -3 and 3.
            int result = (this.InternalAccessor.Months << 2) + sign;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public override Int32 GetHashCode()", this.ObjectId, "RETURN_VALUE = {0}", result);
            return result;

        }

        #endregion

        #region IFormattable/IConvertible
        #region ToString
        /// <summary>
        /// The provider is ignored. All output is formatted with the invariant culture.
        /// </summary>
        string IFormattable.ToString(string format, IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"String IFormattable.ToString(String format, IFormatProvider provider)", this.ObjectId, "format = {0} provider = {1}", string.IsNullOrEmpty(format) ? "NULL" : format, provider != null ? provider.GetHashCode() : 0);
            string result = this.ToString(format);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"String IFormattable.ToString(String format, IFormatProvider provider)", this.ObjectId, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// Supports "G" (years right-aligned to Precision + 1 characters, then "-mm") and "L"/"l"
        /// (a SQL interval literal). Any other specifier throws FormatException.
        /// </summary>
        public string ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public String ToString(String format)", this.ObjectId, "format = {0}", format ?? string.Empty);

            string standardFormatPrefix;
            // The specifier is validated before the null check, so an invalid format fails even
            // for Null.
            char formatSpecifier = IntervalUtility.ValidateFormatSpecifier(format, this.IsNegative, out standardFormatPrefix);

            string result;
            if (IsNull)
            {
                result = StringTable.Instance.GetString("ProviderSpecificType_NullString");
            }
            else
            {
                // The three leading spaces make sure the substring below can reach back Precision
                // + 1 characters even for a single digit.
                string standardFormattedString = String.Format(CultureInfo.InvariantCulture, "   {0}{1:d1}",
                    standardFormatPrefix,
                    IntervalUtility.AbsoluteValue(this.Years));

                switch (formatSpecifier)
                {
                    case 'G':
                        // For example, minus 7 years 3 months at precision 2 gives " -7-03".
                        result = String.Format(CultureInfo.InvariantCulture, standardFormattedString.Substring(standardFormattedString.Length - (Precision + 1)) + MONTH_FORMAT,
                            0, IntervalUtility.AbsoluteValue(this.Months));
                        break;
                    case 'L':
                    case 'l':
                        // The prefix goes outside the quotes, for example
                        // "INTERVAL -'12-03' YEAR TO MONTH".
                        string fmt = "INTERVAL " + standardFormatPrefix + "'{0}" + MONTH_FORMAT + "' YEAR TO MONTH";
                        result = String.Format(CultureInfo.InvariantCulture, fmt, IntervalUtility.AbsoluteValue(this.Years), IntervalUtility.AbsoluteValue(this.Months));
                        break;
                    default:
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public String ToString(String format)", this.ObjectId, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// Same result as ToString("G").
        /// </summary>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public override String ToString()", this.ObjectId);
            string result = this.ToString("G");
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public override String ToString()", this.ObjectId, "RETURN_VALUE = {0}", result);
            return result;
        }

        string IConvertible.ToString(IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"String IConvertible.ToString(IFormatProvider formatProvider)", this.ObjectId, "formatProvider={0}", formatProvider != null ? formatProvider.GetHashCode() : 0);
            string result = this.ToString("G");
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"String IConvertible.ToString(IFormatProvider formatProvider)", this.ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        #endregion
        #region Parse
        /// <summary>
        /// Return TdIntervalYearToMonth object by parsing a string.
        /// Quoted value should be in the format of "INTERVAL [sign]'yyyy-mm' YEAR TO MONTH". 
        /// </summary>
        /// <remarks>
        /// Unquoted value should be as the format of [-]yyyy-mm
        /// </remarks>
        public static TdIntervalYearToMonth Parse(String value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Parse(String value)", 0, "value = {0}", value ?? "NULL");
            IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
                TdIntervalYearToMonth result;

                if (value.ToUpperInvariant() == "NULL")
                {
                    result = Null;
                }
                else
                {
                    bool isMinus;
                    string pureValue = IntervalUtility.ParseIntervalShell(value, TdTypeName, out isMinus);
                    // An empty result from ParseIntervalShell marks input that is not in the
                    // quoted INTERVAL form. That input is handled as bare text.
                    if (String.IsNullOrEmpty(pureValue))
                    {
                        int index;
                        value = IntervalUtility.Trim(value, out index);
                        if (value[0] == '-')
                        {
                            isMinus = true;
                            // A lone "-" has no digits and is rejected.
                            if (value.Length < 2)
                            {
                                throw new FormatException();
                            }
                            value = value.Substring(1);
                        }

                        // Without a minus, one leading blank is taken as the sign slot and does not
                        // count toward width.
                        index = (index > 0) && !isMinus ? index - 1 : index;
                        if (index > MaxPrecision - 1)
                        {
                            throw new FormatException();
                        }

                        result = ParseQuotedValue(value, isMinus, 0, (byte)index);
                    }
                    else
                    {
                        result = ParseQuotedValue(pureValue, isMinus, 0, 0);
                    }
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Parse(String value)", 0, "RETURN_VALUE = {0}", result);
                return result;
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
        /// Converts the specified string representation of a TdIntervalYearToMonth to its TdIntervalYearToMonth equivalent and returns a value that indicates whether the conversion succeeded.
        /// </summary>
        /// <param name="value">A string that contains a TdIntervalYearToMonth to convert.</param>
        /// <param name="result">When this method returns, contains the TdIntervalYearToMonth value that is equivalent to the value parameter.</param>
        /// <returns>true is value is converted successfully; otherwise, false.</returns>
        public static bool TryParse(string value, out TdIntervalYearToMonth result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean TryParse(String value, out TdIntervalYearToMonth result)", 0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);
            // On failure, result is left as Null.
            result = Null;
            bool success;
            try
            {
                result = TdIntervalYearToMonth.Parse(value);
                success = true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentNullException)
            {
                success = false;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean TryParse(String value, out TdIntervalYearToMonth result)", 0, "RETURN_VALUE = {0}, result = {1}", success, result);
            return success;
        }

        /// <summary>
        /// Used when a width is already known. Every failure is reported as InvalidCastException,
        /// so callers see a conversion error rather than a parse error.
        /// </summary>
        internal static TdIntervalYearToMonth Parse(string value, byte precision)
        {
            bool isMinus = false;

            IntervalUtility.AssertNullOrEmptyString(value);

            try
            {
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
            catch (FormatException fe)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), fe));
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), oe));
            }
            catch (ArgumentNullException ae)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), ae));
            }
        }

        /// <summary>
        /// Reads the fixed-width text the database returns: precision + 1 characters holding the
        /// sign slot and the years, one '-' separator, then two month digits. For example, at
        /// precision 2, "-12-03" gives minus 12 years 3 months.
        /// </summary>
        internal static TdIntervalYearToMonth ParseAnsiLiteral(string value, byte precision)
        {
            try
            {
                string yearText = value.Substring(0, precision + 1);
                int years = int.Parse(yearText, CultureInfo.InvariantCulture);
                int months = int.Parse(value.Substring(precision + 2, 2), CultureInfo.InvariantCulture);

                // The sign is read from the text, not from the parsed years, so "-0-03" still
                // gives minus 3 months.
                if (yearText.Trim()[0] == '-')
                {
                    months = -months;
                }
                return new TdIntervalYearToMonth(years, months, precision);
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
        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        UInt64 IConvertible.ToUInt64(IFormatProvider provider)
        {
            // Of all the numeric conversions, only Int32 is supported. The others throw
            // InvalidCastException with the same message pattern.
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        UInt32 IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        UInt16 IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        Single IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        SByte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        Int64 IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        Int32 IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int32", TypeName)));
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        Int16 IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        Double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        Decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", TypeName)));
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        /// <exception cref="InvalidCastException"></exception>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", TypeName)));
        }

        /// <summary>
        /// Returns <see cref="T:System.Object"/> of the specified <see cref="T:System.Type"/> that has an equivalent value, using the specified culture-specific formatting information.
        /// </summary>
        /// <param name="conversionType">The type to which to convert this TdIntervalYearToMonth.</param>
        /// <param name="provider">An <see cref="T:System.IFormatProvider"/> interface implementation that supplies culture-specific formatting information.</param>
        /// <returns><see cref="T:System.Object"/> of the type specified by <paramref name="conversionType"/> that is equivalent to this instance.</returns>
        /// <exception cref="InvalidCastException">This conversion is not supported.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="conversionType"/> is null.</exception>
        /// <exception cref="OverflowException">The value of the current instance is outside the range of the <paramref name="conversionType"/> parameter.-or- The value of the current instance cannot be represented by the <paramref name="conversionType"/> parameter.</exception>
        /// <exception cref="FormatException">The value of the current instance is not in a form recognized as valid by <paramref name="conversionType"/>.</exception>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // Only TdIntervalYearToMonth and string targets are supported. Every other type throws
            // InvalidCastException.
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(conversionType)));
            }

            if (conversionType == typeof(TdIntervalYearToMonth))
            {
                // Returns this instance boxed, so the caller gets a copy of the struct.
                return this;
            }

            IConvertible convertible = this;
            if (conversionType == typeof(string))
            {
                return convertible.ToString(provider);
            }

            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
        }

        /// <summary>
        /// Returns <see cref="T:System.TypeCode"/> for the type of TdIntervalYearToMonth.
        /// </summary>
        /// <returns>One of the <see cref="T:System.TypeCode"/> values. For the TdInterval type, this is TypeCode.Object.</returns>
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }
        #endregion

        #region IXmlSerializable
        /// <summary>
        /// Schema lookup goes through GetXmlSchema, named in the XmlSchemaProvider attribute, so
        /// this method is not meant to be called.
        /// </summary>
        XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"XmlSchema IXmlSerializable.GetSchema()", 0);
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        /// <summary>
        /// Changes this struct in place. A null reader leaves the value untouched.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", this.ObjectId, "reader={0}", reader != null ? reader.ToString() : "NULL");
            if (reader == null)
            {
                return;
            }

            // First check for null.
            string isNull = reader.GetAttribute("nil", XmlSchema.InstanceNamespace);
            // An xsi:nil attribute marks the value as null. The element content is then not read,
            // and the element is skipped.
            if (!string.IsNullOrEmpty(isNull) && XmlConvert.ToBoolean(isNull))
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, this.ObjectId, string.Format(CultureInfo.InvariantCulture, "isNull = {0}", isNull));
                _internalAccessor.IsNull = true;
                reader.Skip();
            }
            else
            {
                //Teradata TdIntervalYearToMonth are always XML Schema Year duration data type in order
                //to comply with ODBC/JDBC API
                TdIntervalYearToMonth year = ParseXml(reader.ReadElementString());
                // An uninitialized accessor is replaced rather than updated, so a default struct
                // ends up as a proper non-null value.
                if (!_internalAccessor.Initialized)
                {
                    _internalAccessor = new InternalYearMonthIntervalAccessor(year.InternalAccessor.Months, false);
                }
                else
                {
                    _internalAccessor.Months = year.InternalAccessor.Months;
                }
                // Precision comes from the parsed value, so the width recorded before the read is
                // not kept.
                _precision = year.Precision;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", this.ObjectId);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // A null writer writes nothing and is not traced.
            if (writer == null) { return; }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"void IXmlSerializable.WriteXml(XmlWriter writer)", this.ObjectId, "writer={0}", writer.ToString());
            // NULL instance handled as follows: <YourValue xsi:nil="true" />
            if (this.IsNull)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, this.ObjectId, "Set nillable=\"true\"");
                writer.WriteAttributeString("xsi", "nil", XmlSchema.InstanceNamespace, "true");
            }
            else
            {
                Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, this.ObjectId, string.Format(CultureInfo.InvariantCulture, "value is {0}", this.ToString()));
                // The body is the duration text from ToStringXml, for example "P15Y" or "-P15Y".
                writer.WriteString(ToStringXml());
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"void IXmlSerializable.WriteXml(XmlWriter writer)", this.ObjectId);
        }

        public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "xmlSchemaSet={0}", xmlSchemaSet != null ? xmlSchemaSet.ToString() : "NULL");
            // Declares xs:duration, which matches the "PnM" text written by WriteXml.
            XmlQualifiedName qName = new XmlQualifiedName("duration", XmlSchema.Namespace);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "RETURN_VALUE={0}", qName.ToString());
            return qName;
        }
        #endregion

        #region Operators
        /// <summary>
        /// Defines the addition operation. If either operand is Null the result is Null; the
        /// result always gets precision 4 because a sum can need more year digits than either
        /// operand.
        /// </summary>
        public static TdIntervalYearToMonth operator +(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator +(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalYearToMonth result;
            if (left.InternalAccessor.IsNull || right.InternalAccessor.IsNull)
            {
                result = Null;
            }
            else
            {
                result = new TdIntervalYearToMonth(0, left.TotalMonths + right.TotalMonths, TdIntervalYearToMonth.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator +(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the subtraction operation, with the same null and precision rules as addition.
        /// </summary>
        public static TdIntervalYearToMonth operator -(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator -(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalYearToMonth result;
            if (left.InternalAccessor.IsNull || right.InternalAccessor.IsNull)
            {
                result = Null;
            }
            else
            {
                result = new TdIntervalYearToMonth(0, left.TotalMonths - right.TotalMonths, TdIntervalYearToMonth.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator -(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the multiplication operation. The checked product makes Int32 overflow throw
        /// OverflowException instead of wrapping into range.
        /// </summary>
        public static TdIntervalYearToMonth operator *(TdIntervalYearToMonth interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator *(TdIntervalYearToMonth interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalYearToMonth result;
            if (interval.InternalAccessor.IsNull)
            {
                result = Null;
            }
            else
            {
                result = new TdIntervalYearToMonth(0, checked(interval.TotalMonths * value), TdIntervalYearToMonth.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator *(TdIntervalYearToMonth interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the multiplication operation.
        /// </summary>
        public static TdIntervalYearToMonth operator *(int value, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator *(Int32 value, TdIntervalYearToMonth interval)", 0, "value = {0} interval = {1}", value, interval);
            TdIntervalYearToMonth result = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator *(Int32 value, TdIntervalYearToMonth interval)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the division operation. The total months are divided and truncated toward
        /// zero, so 1 year 1 month divided by 2 gives 6 months.
        /// </summary>
        /// <exception cref="DivideByZeroException">Division by zero.</exception>
        public static TdIntervalYearToMonth operator /(TdIntervalYearToMonth interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator /(TdIntervalYearToMonth interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalYearToMonth result;
            // Null is tested first, so Null divided by 0 returns Null instead of throwing.
            if (interval.InternalAccessor.IsNull)
            {
                result = Null;
            }
            else
            {
                if (value == 0)
                {
                    throw UtlTrace.TraceException(new DivideByZeroException(StringTable.Instance.GetString("TdIntervalDivideByZero")));
                }
                // The quotient never has more year digits than the dividend, so its precision is
                // kept.
                result = new TdIntervalYearToMonth(0, interval.TotalMonths / value, interval.Precision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth operator /(TdIntervalYearToMonth interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Adds two TdIntervalYearToMonth values and returns the result.
        /// </summary>
        public static TdIntervalYearToMonth Add(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Add(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalYearToMonth result = left + right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Add(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Subtracts a specified TdIntervalYearToMonth from another TdIntervalYearToMonth.
        /// </summary>
        public static TdIntervalYearToMonth Subtract(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Subtract(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalYearToMonth result = left - right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Subtract(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Multiplies a TdIntervalYearToMonth by a number and returns the product.
        /// </summary>
        public static TdIntervalYearToMonth Multiply(TdIntervalYearToMonth interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Multiply(TdIntervalYearToMonth interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalYearToMonth result = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Multiply(TdIntervalYearToMonth interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Multiplies a TdIntervalYearToMonth by a number and returns the product.
        /// </summary>
        public static TdIntervalYearToMonth Multiply(int value, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Multiply(Int32 value, TdIntervalYearToMonth interval)", 0, "value = {0} interval = {1}", value, interval);
            TdIntervalYearToMonth result = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Multiply(Int32 value, TdIntervalYearToMonth interval)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Divides a TdIntervalYearToMonth by a number and returns the quotient.
        /// </summary>
        public static TdIntervalYearToMonth Divide(TdIntervalYearToMonth interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Divide(TdIntervalYearToMonth interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalYearToMonth result = interval / value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalYearToMonth Divide(TdIntervalYearToMonth interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is greater than another year to month interval.
        /// </summary>
        /// <param name="left">The first year to month interval to compare.</param>
        /// <param name="right">The second year to month interval to compare.</param>
        /// <returns>True if left is greater than right; otherwise false.</returns>
        public static bool operator >(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator >(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator >(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is greater than or equals to another year to month interval.
        /// </summary>
        /// <param name="left">The first year to month interval to compare.</param>
        /// <param name="right">The second year to month interval to compare.</param>
        /// <returns>True if left is greater than or equals to right; otherwise false.</returns>
        public static bool operator >=(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator >=(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator >=(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether both instances do not have the same value.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalYearToMonth"/> value to compare with <paramref name="right"/> parameter.</param>
        /// <param name="right"><see cref="TdIntervalYearToMonth"/> value to compare with <paramref name="left"/> parameter.</param>
        /// <returns><c>true</c> if both TdIntervalYearToMonth objects do not have the same value; otherwise, <c>false</c>.</returns>
        public static bool operator !=(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator !=(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator !=(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;

        }

        /// <summary>
        /// Determines whether both instances have the same value.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalYearToMonth"/> value to compare with <paramref name="right"/> parameter.</param>
        /// <param name="right"><see cref="TdIntervalYearToMonth"/> value to compare with <paramref name="left"/> parameter.</param>
        /// <returns><c>true</c> if both TdIntervalYearToMonth objects have the same value; <c>false</c> if both instances do not have the same value, or if the value of the <paramref name="right"/>parameter evaluates to Null.</returns>
        public static bool operator ==(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator ==(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            // Equality goes through IntervalOperators, the same helper used by Equals.
            bool result = IntervalOperators<TdIntervalYearToMonth>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator ==(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is less than another year to month interval.
        /// </summary>
        /// <param name="left">The first year to month interval to compare.</param>
        /// <param name="right">The second year to month interval to compare.</param>
        /// <returns>True if left is less than right; otherwise false.</returns>
        public static bool operator <(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator <(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator <(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is less than or equals to another year to month interval.
        /// </summary>
        /// <param name="left">The first year to month interval to compare.</param>
        /// <param name="right">The second year to month interval to compare.</param>
        /// <returns>True if left is less than or equals to right; otherwise false.</returns>
        public static bool operator <=(TdIntervalYearToMonth left, TdIntervalYearToMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator <=(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalYearToMonth>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator <=(TdIntervalYearToMonth left, TdIntervalYearToMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        #endregion
    }
}
