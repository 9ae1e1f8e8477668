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
    /// Describes a Covalent type object that holds Month interval data.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdIntervalMonth : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdIntervalMonth>, IEquatable<TdIntervalMonth>
    {
        /// <summary>
        /// Indexed by precision minus one, so precisions 1 to 4 select zero-padded widths of one to
        /// four digits. Any precision outside 1..4 would index past the array.
        /// </summary>
        private static readonly string[] DEFAULT_UPFORMAT = new string[] { "{0:d1}", "{0:d2}", "{0:d3}", "{0:d4}" };
        internal static readonly string TypeName = "TdIntervalMonth";
        internal static readonly string TdTypeName = "Interval Month";

        public static readonly byte MaxPrecision = 4;
        public static readonly byte MinPrecision = 1;
        /// <summary>
        /// Both limits carry precision 4 because four digits are needed to show 9999.
        /// </summary>
        public static readonly TdIntervalMonth MinValue = new TdIntervalMonth(-9999, TdIntervalMonth.MaxPrecision);
        public static readonly TdIntervalMonth MaxValue = new TdIntervalMonth(9999, TdIntervalMonth.MaxPrecision);
        /// <summary>
        /// Null and Zero are built through the internal bool constructor, which skips the range
        /// check. Both get precision 2 and a month count of 0.
        /// </summary>
        public static readonly TdIntervalMonth Null = new TdIntervalMonth(true);
        /// <summary>
        /// Zero differs from Null only in the null flag.
        /// </summary>
        public static readonly TdIntervalMonth Zero = new TdIntervalMonth(false);      

        private byte _precision;
        private InternalYearMonthIntervalAccessor _internalAccessor;
        private static int s_objectId;
        private int _objectId;
        #region Constants
        private const string DEFAULT_XML_FORMAT = "P{0}M";
        #endregion
        #region Constructors
        /// <summary>
        /// Sets a fixed precision of 2 and never validates a month count. Keep it internal so the
        /// public range rule still holds.
        /// </summary>
        internal TdIntervalMonth(bool isNull)
        {
            _internalAccessor = new InternalYearMonthIntervalAccessor(0, isNull);
            _precision = 2;
            _objectId = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdIntervalMonth"/> class to a specified number of months.
        /// </summary>
        /// <param name="months">The number of months (value has to be between -9999 and 9999).</param>
        public TdIntervalMonth(int months)
        {            
            // Tracing runs before the range check, so a value that AssertMonth rejects still shows
            // up in the trace.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public {TypeName}(Int32 months)", 0, "months = {0}", months);
            AssertMonth(months);
            _internalAccessor = new InternalYearMonthIntervalAccessor(months, false);
            // Precision is first derived from the month count. The two-argument constructor relies
            // on this derived value when it validates the requested precision.
            _precision = IntervalUtility.CalculatePrecision(months);
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public {TypeName}(Int32 months)", this.ObjectId);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdIntervalMonth"/> class to a specified number of months/precision.
        /// </summary>
        /// <param name="months">The number of months (value has to be between -9999 and 9999).</param>
        /// <param name="precision">The value precision has to equal or greater than number of months.</param>
        /// <exception cref="ArgumentOutOfRangeException">If the precison is less then number of months, or larger than max precision.</exception>
        public TdIntervalMonth(int months, byte precision)
            : this(months)
        {
            // The chained this(months) has already run by this point. The range check is done and
            // _precision holds the derived value that line 73 compares against.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public {TypeName}(Int32 months, Byte precision)", 0, "months = {0} precision = {1}", months, precision);
            IntervalUtility.AssertPrecision(precision);
            // The requested precision must not be smaller than the digits the value already needs.
            // Only after this check does the requested precision replace the derived one.
            IntervalUtility.AssertPrecision(precision, this._precision);
            _precision = precision;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public {TypeName}(Int32 months, Byte precision)", this.ObjectId);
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
        /// Gets the number of months represented by this instance.
        /// </summary>
        /// <remarks><para>
        /// If <see cref="Precision"/> is less than 4, call the <see cref="ToStringUpPrecision"/>
        /// method to get all significant digits.
        /// </para></remarks>
        /// <exception cref="SqlNullValueException">The property is in an undefined state.</exception>
        public int Months
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Int32 Months", this.ObjectId);
                this.InternalAccessor.AssertIsNotNull(TdTypeName);
                int result = this.InternalAccessor.Months;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Int32 Months", this.ObjectId, "RETURN VALUE = {0}", result);
                return result;
            }
        }
        /// <summary>
        /// Gets the precision (number of significant digits) for this instance.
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
                // This is a struct, so copies taken before the first read each get their own id
                // later. Copies taken after the first read share it.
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
        /// A default(TdIntervalMonth) holds an accessor that was never initialized. On first access
        /// it becomes a non-null zero with precision 2, so the default value acts like Zero.
        /// </summary>
        private InternalYearMonthIntervalAccessor InternalAccessor
        {
            get
            {
                // Every reader except IsNull goes through this property. Reading the field
                // directly elsewhere would skip the repair above.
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
        /// Accepts -9999 through 9999 and throws OverflowException for anything larger in
        /// magnitude.
        /// </summary>
        internal static void AssertMonth(int month)
        {
            int tmpMonth = month;
            if (tmpMonth < 0)
            {
                //bit map for negative number
                tmpMonth = ~tmpMonth + 1;
            }
            if (tmpMonth > 9999)
            {
                throw UtlTrace.TraceException(new OverflowException(
                    StringTable.Instance.GetString("TdIntervalOverflow", TypeName)));
            }
        }
        #endregion
        #region Internal Functions
        /// <summary>
        /// Returns numeric value upgraded to right precision
        /// </summary>
        /// <param name="precision">Requested precision</param>
        /// <returns></returns>
        internal string ToStringUpPrecision(byte precision)
        {
            // Null formats as an empty string here, not as the null text that ToString uses.
            if (this.IsNull)
            {
                return string.Empty;
            }
            // Requests above 4 are capped, because DEFAULT_UPFORMAT only has four entries.
            if (precision > 4)
            {
                precision = 4;
            }
            //Pad "0"
            int printPrecision = precision - Precision > 0 ? precision : Precision;
            string formatTmp = IntervalUtility.SetSign('G', IsNegative);
            return string.Format(CultureInfo.InvariantCulture, formatTmp + DEFAULT_UPFORMAT[printPrecision - 1], IntervalUtility.AbsoluteValue(Months));
        }
        #endregion
        #region Conversion
        /// <summary>
        /// DBNull maps to Null. Only Int32 and String are converted, and both go through the
        /// checked constructor or Parse.
        /// </summary>
        internal static TdIntervalMonth ConvertFrom(object value)
        {
            if (value is DBNull)
            {
                return new TdIntervalMonth(true);
            }

            // The type is matched by its simple name, upper-cased invariantly, so the result does
            // not depend on the current culture.
            switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
            {
                case "INT32":
                    return new TdIntervalMonth((int)value);
                case "STRING":
                    return TdIntervalMonth.Parse((String)value);
                default:
                    throw new InvalidCastException(
                        StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, TypeName));
            }
        }

        /// <summary>
        /// Expects bare digits with no sign. The caller strips the sign and passes it as isMinus.
        /// leadingBlanks counts padding positions that widen the precision.
        /// </summary>
        private static TdIntervalMonth ParseQuotedValue(string value, bool isMinus, byte requestedPrecision, byte leadingBlanks)
        {
            IntervalUtility.AssertNullOrEmptyString(value);
            int months;
            byte precision = 0;
            try
            {
                int position = 0;

                // An empty digit run and a leading sign are both rejected here with the interval
                // format message.
                if (!char.IsDigit(value[0]))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }
                for (int i = position; i < value.Length; i++)
                {
                    if (!char.IsDigit(value[i]))
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                    }
                    // Precision counts every digit, leading zeros included. For example, "0012"
                    // gives 4.
                    precision++;
                }
                // The whole string is parsed, because position stays 0. A digit run too long for
                // Int32 raises OverflowException, which is rewrapped below.
                months = int.Parse(value.Substring(position, precision), CultureInfo.InvariantCulture);
                if (isMinus)
                {
                    months = -months;
                }
                // Blanks count as digits of width. For example, "12" with 2 leading blanks gives
                // precision 4.
                precision += leadingBlanks;
                TdIntervalMonth month;
                // Once a width is known, the two-argument constructor validates it against the
                // value. Otherwise the precision is derived from the value alone.
                if (requestedPrecision > 0 || leadingBlanks > 0)
                {
                    // An explicit requested precision takes priority over the counted width.
                    byte numOfSigF = requestedPrecision > 0 ? requestedPrecision : precision;
                    month = new TdIntervalMonth(months, numOfSigF);
                }
                else
                {
                    month = new TdIntervalMonth(months);
                }
                return month;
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
        /// Writes an XML Schema duration holding only months. For example, -15 becomes "-P15M" and
        /// 0 becomes "P0M".
        /// </summary>
        private string ToStringXml()
        {
            if (this.IsNull)
            {
                // Null writes the provider's null text here. WriteXml never reaches this branch
                // for Null, because it writes xsi:nil instead.
                return StringTable.Instance.GetString("ProviderSpecificType_NullString");
            }
            string prefix = string.Empty;
            if (this.IsNegative)
            {
                prefix += "-";
            }
            else
            {
                prefix = string.Empty;
            }
            // The sign goes in front of the "P", so the month count itself is always written
            // unsigned.
            return string.Format(CultureInfo.InvariantCulture, prefix + DEFAULT_XML_FORMAT, IntervalUtility.AbsoluteValue(Months));
        }

        /// <summary>
        /// Accepts an optional sign, then the digits read by ReadXmlDigits, then a single "M" that
        /// must end the string. Anything else throws FormatException.
        /// </summary>
        private static TdIntervalMonth ParseXml(string value)
        {
            byte precision = 0;

            IntervalUtility.AssertNullOrEmptyString(value);
            int hasType = 0;
            try
            {
                int position = 0;
                // ValidateIntervalSign can advance position past the sign and the duration prefix.
                // Digit reading continues from wherever it stops.
                bool isMinus = IntervalUtility.ValidateIntervalSign(ref value, ref position, TypeName);

                // The buffer is sized to the whole input, which is enough for any run of digits
                // inside it.
                char[] digits = new char[value.Length];
                int currentCount = 0;
                int Month = 0;
                bool isLargerThanInt = false;
                IntervalUtility.ReadXmlDigits(value, ref position, digits, ref currentCount, isLargerThanInt);
                // now confirm the existence of indicator of M
                if (position < value.Length && value.IndexOf('M', position, 1) == position)
                {
                    hasType++;
                    int noZeroDigit = 0;
                    int zeroAt = 0;
                    for (; noZeroDigit < currentCount; noZeroDigit++)
                    {
                        // Once a non-zero digit is seen, zeroAt stays 1. Leading zeros are
                        // skipped, but zeros after the first significant digit are counted. For
                        // example, "0012" counts 2.
                        if (zeroAt != 0 || digits[noZeroDigit] != '0')
                        {
                            zeroAt = 1;
                            precision++;
                        }
                    }
                    //Month can be 0
                    if (precision == 0)
                    {
                        precision++;
                        Month = 0;
                    }
                    else
                    {
                        // Parsing keeps any leading zeros in the digits, which int.Parse accepts.
                        // A run too long for Int32 becomes the field-overflow error below.
                        Month = int.Parse(new string(digits, 0, currentCount), CultureInfo.InvariantCulture);
                    }
                    position++;
                    currentCount = 0;
                }
                else
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                // Rejects trailing text after the "M", for example "P12MX", and input that never
                // reached the "M" branch.
                if (position != value.Length || hasType < 1)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), null));
                }

                // The sign is applied after parsing the unsigned digits, so "-P12M" yields -12.
                if (isMinus)
                {
                    Month = -Month;
                }
                // Goes through the range-checked constructor, so a duration above 9999 months
                // throws OverflowException, which is rewrapped below.
                return new TdIntervalMonth(Month);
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
        public int CompareTo(TdIntervalMonth other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Int32 CompareTo(TdIntervalMonth other)", this.ObjectId, "other={0}", other);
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

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Int32 CompareTo(TdIntervalMonth other)", this.ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Comparison against an arbitrary object is delegated to IntervalOperators.
        /// </summary>
        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Int32 CompareTo(Object obj)", this.ObjectId, "obj={0}", obj);
            int result = IntervalOperators<TdIntervalMonth>.CompareTo(this, obj);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Int32 CompareTo(Object obj)", this.ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }
        #endregion

        #region interface IEquatable

        public bool Equals(TdIntervalMonth other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public Boolean Equals(TdIntervalMonth other)", this.ObjectId, "other={0}", other);
            bool result = IntervalOperators<TdIntervalMonth>.Equals(this, other);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public Boolean Equals(TdIntervalMonth other)", this.ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the specified instances are equal.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalMonth"/> to compare with <paramref name="right"/> parameter.</param>
        /// <param name="right"><see cref="TdIntervalMonth"/> to compare with <paramref name="left"/> parameter.</param>
        /// <returns><c>true</c> if both instances are equal; otherwise, <c>false</c>.</returns>
        public static bool Equals(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean Equals(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean Equals(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }
        #endregion

        #region Foundational Methods

        /// <summary>
        /// Compares this instance to a specified <see cref="TdIntervalMonth"/> object 
        /// and indicates whether this instance is less than, equal to, or greater than the <see cref="TdIntervalMonth"/> object.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalMonth"/>left side of comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalMonth"/>right side of comparison operator.</param>
        /// <returns> 
        /// Number | Operator Description
        /// ------------ | -------------
        /// 1 | If the specified year to month interval parameter evaluates as null value, or if the current year to month interval instance is greater than the same specified by the paramter. 
        /// 0 | If both year to month interval instance and specified year to month interval have the same value.
        /// -1 | If the specified year to month interval parameter greater than the current year to month interval instance is greater than.
        /// </returns>
        public static int Compare(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Int32 Compare(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            int result = IntervalOperators<TdIntervalMonth>.Compare(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Int32 Compare(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the specified instances are not equal.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalMonth"/> to compare with <paramref name="right"/> parameter.</param>
        /// <param name="right"><see cref="TdIntervalMonth"/> to compare with <paramref name="left"/> parameter.</param>
        /// <returns><c>true</c> if both instances are not equal; otherwise, <c>false</c>.</returns>
        public static bool NotEquals(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean NotEquals(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean NotEquals(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is greater than another year to month interval.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalMonth"/>left side of greater than comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalMonth"/>right side of greater than comparison operator.</param>
        /// <returns><c>true</c> if current year to month interval instance is greater than the same specified by <paramref name="right"/> parameter; Otherwise <c>false</c>.</returns>
        public static bool GreaterThan(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean GreaterThan(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean GreaterThan(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is greater than or equals to another year to month interval.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalMonth"/>left side of greater than or equal to comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalMonth"/>right side of greater than or equal to comparison operator.</param>
        /// <returns><c>true</c> if current year to month interval instance is greater than or equal to the same specified by <paramref name="right"/> parameter; Otherwise <c>false</c>.</returns>
        public static bool GreaterThanOrEqual(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean GreaterThanOrEqual(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean GreaterThanOrEqual(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is less than another year to month interval.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalMonth"/>left side of less than comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalMonth"/>right side of less than comparison operator.</param>
        /// <returns><c>true</c> if current year to month interval instance is less than the same specified by <paramref name="right"/> parameter; Otherwise <c>false</c>.</returns>
        public static bool LessThan(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean LessThan(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean LessThan(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one year to month interval is less than another year to month interval.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalMonth"/>left side of less than comparison operator.</param>
        /// <param name="right"><see cref="TdIntervalMonth"/>right side of less than comparison operator.</param>
        /// <returns><c>true</c> if current year to month interval instance is less than or equal to the same specified by <paramref name="right"/> parameter; Otherwise <c>false</c>.</returns>
        public static bool LessThanOrEqual(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean LessThanOrEqual(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean LessThanOrEqual(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Gets the number of months contained present instance.
        /// </summary>
        /// <param name="value">A <see cref="TdIntervalMonth"/> containing the number of months to convert to a integer.</param>
        /// <returns>An integer value specifying number of months </returns>
        public static int ToInt32(TdIntervalMonth value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Int32 ToInt32(TdIntervalMonth value)", 0, "value={0}", value);
            // Rejects Null before Months is read, so the error comes from AssertNullInterval
            // rather than the Months getter.
            IntervalUtility.AssertNullInterval(value.IsNull, "ToInt32");

            int result = value.Months;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static ToInt32(TdIntervalMonth value)", 0, "result={0}", result);
            return result;
        }

        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public override Boolean Equals(Object obj)", this.ObjectId, "obj= {0}", obj);
            bool result = IntervalOperators<TdIntervalMonth>.EqualsObject(this, obj);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public override Boolean Equals(Object obj)", this.ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Mixes the month count with the precision. For example, months 12 with precision 2 gives
        /// 48 + 1 = 49, and months -12 with precision 2 gives -48 - 1 = -49.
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
        /// Supports "G" (the plain number, right-aligned to Precision + 1 characters) and "L"/"l"
        /// (a SQL interval literal). Any other specifier throws FormatException.
        /// </summary>
        public string ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public String ToString(String format)", this.ObjectId, "format = {0}", format ?? string.Empty);

            // validate format specifier
            char formatSpecifier;
            string standardFormatPrefix;
            // The specifier is validated before the null check, so an invalid format fails even
            // for Null.
            formatSpecifier = IntervalUtility.ValidateFormatSpecifier(format, this.IsNegative, out standardFormatPrefix);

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
                    IntervalUtility.AbsoluteValue(this.Months));

                switch (formatSpecifier)
                {
                    case 'G':
                        // Keeps the last Precision + 1 characters, leaving room for the prefix.
                        // With a one-character prefix "-", months -7 and precision 2 give "   -7",
                        // which becomes " -7".
                        result = standardFormattedString.Substring(standardFormattedString.Length - (Precision + 1));
                        break;
                    case 'L':
                    case 'l':
                        // The prefix goes outside the quotes. With prefix "-" and months -12 this
                        // gives "INTERVAL -'12' MONTH". The month count inside the quotes is
                        // unsigned and not padded.
                        string fmt = "INTERVAL " + standardFormatPrefix + "'{0}' MONTH";
                        result = String.Format(CultureInfo.InvariantCulture, fmt, IntervalUtility.AbsoluteValue(this.Months));
                        break;
                    default:
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public String ToString(String format)", this.ObjectId, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// Same result as ToString("G"). Both are routed through one formatter so that Value,
        /// ToString() and IConvertible.ToString agree.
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
        /// Return TdIntervalMonth object by parsing a string.
        /// Quoted value should be in the format of "INTERVAL [sign]'mmmm' MONTH". 
        /// </summary>
        /// <remarks>
        /// Unquoted value should be as the format of [-]mmmm
        /// </remarks>
        public static TdIntervalMonth Parse(String value)
        {
            // Case-insensitive "NULL" yields Null. Any other text is read either as a quoted
            // INTERVAL literal or as a bare signed number.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Parse(String value)", 0, "value = {0}", value ?? "NULL");
            IntervalUtility.AssertNullOrEmptyString(value);
            try
            {
                TdIntervalMonth result;

                if (value.ToUpperInvariant() == "NULL")
                {
                    result = Null;
                }
                else
                {
                    bool isMinus;
                    string pureValue = IntervalUtility.ParseIntervalShell(value, TdTypeName, out isMinus);
                    // An empty result from ParseIntervalShell marks input that is not in the
                    // quoted INTERVAL form. That input is handled as a bare number.
                    if (String.IsNullOrEmpty(pureValue))
                    {
                        //unquoted string
                        byte precision = 0;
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

                        //Not iso format.
                        index = (index > 0) && !isMinus ? index - 1 : index;
                        // The widening may not exceed MaxPrecision - 1, which is 3. Larger padding
                        // is rejected before any digits are parsed.
                        if (index > MaxPrecision - 1)
                        {
                            throw new FormatException();
                        }

                        precision = (byte)index;
                        result = ParseQuotedValue(value, isMinus, 0, precision);
                    }
                    else
                    {
                        //Quoted String
                        result = ParseQuotedValue(pureValue, isMinus, 0, 0);
                    }
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Parse(String value)", 0, "RETURN_VALUE = {0}", result);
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
        /// Converts the specified string representation of a TdIntervalMonth to its TdIntervalMonth equivalent and returns a value that indicates whether the conversion succeeded.
        /// </summary>
        /// <param name="value">A string that contains a TdIntervalMonth to convert.</param>
        /// <param name="result">When this method returns, contains the TdIntervalMonth value that is equivalent to the value parameter.</param>
        /// <returns>true is value is converted successfully; otherwise, false.</returns>
        public static bool TryParse(string value, out TdIntervalMonth result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean TryParse(String value, out TdIntervalMonth result)", 0, "value = {0}", string.IsNullOrEmpty(value) ? "NULL" : value);
            // On failure, result is left as Null.
            result = Null;
            bool success;
            try
            {
                result = TdIntervalMonth.Parse(value);
                success = true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentNullException || e is ArgumentOutOfRangeException)
            {
                success = false;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean TryParse(String value, out TdIntervalMonth result)", 0, "RETURN_VALUE = {0}, result = {1}", success, result);
            return success;
        }

        /// <summary>
        /// Used when a width is already known. Every failure is reported as InvalidCastException,
        /// so callers see a conversion error rather than a parse error.
        /// </summary>
        internal static TdIntervalMonth Parse(string value, byte precision)
        {
            bool isMinus = false;

            IntervalUtility.AssertNullOrEmptyString(value);

            try
            {
                // Surrounding whitespace is removed before the sign check, so " -12 " is accepted.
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
                // The requested precision is passed through, so the value is checked against that
                // width.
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
        /// Parses string that is passed in ANSI literal, not quoted, e.g. "0123"
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static TdIntervalMonth ParseAnsiLiteral(string value, byte precision)
        {
            try
            {
                int month = int.Parse(value, CultureInfo.InvariantCulture);
                return new TdIntervalMonth(month, precision);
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
        /// Converts the value of this instance to a 32-bit signed integer.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        Int32 IConvertible.ToInt32(IFormatProvider provider)
        {
            // Throws for Null, because ToInt32 rejects null intervals.
            return ToInt32(this);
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
        /// <param name="conversionType">The type to which to convert this TdIntervalMonth.</param>
        /// <param name="provider">An <see cref="T:System.IFormatProvider"/> interface implementation that supplies culture-specific formatting information.</param>
        /// <returns><see cref="T:System.Object"/> of the type specified by <paramref name="conversionType"/> that is equivalent to this instance.</returns>
        /// <exception cref="InvalidCastException">This conversion is not supported.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="conversionType"/> is null.</exception>
        /// <exception cref="OverflowException">The value of the current instance is outside the range of the <paramref name="conversionType"/> parameter.-or- The value of the current instance cannot be represented by the <paramref name="conversionType"/> parameter.</exception>
        /// <exception cref="FormatException">The value of the current instance is not in a form recognized as valid by <paramref name="conversionType"/>.</exception>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // Only TdIntervalMonth, string and int targets are supported. Every other type throws
            // InvalidCastException.
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(conversionType)));
            }

            if (conversionType == typeof(TdIntervalMonth))
            {
                // Returns this instance boxed, so the caller gets a copy of the struct.
                return this;
            }

            IConvertible convertible = this;
            if (conversionType == typeof(string))
            {
                return convertible.ToString(provider);
            }

            if (conversionType == typeof(int))
            {
                return convertible.ToInt32(provider);
            }

            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
        }

        /// <summary>
        /// Returns <see cref="T:System.TypeCode"/> for the type of TdIntervalMonth.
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
                //Teradata TdIntervalMonth are always XML Schema Month duration data type in order
                //to comply with ODBC/JDBC API
                TdIntervalMonth month = ParseXml(reader.ReadElementString());
                // An uninitialized accessor is replaced rather than updated, so a default struct
                // ends up as a proper non-null value.
                if (!_internalAccessor.Initialized)
                {
                    _internalAccessor = new InternalYearMonthIntervalAccessor(month.InternalAccessor.Months, false);
                }
                else
                {
                    _internalAccessor.Months = month.InternalAccessor.Months;
                }
                // Precision comes from the parsed value, so the width recorded before the read is
                // not kept.
                _precision = month.Precision;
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
                // The body is the duration text from ToStringXml, for example "P15M" or "-P15M".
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
        /// Defines the addition operation.
        /// </summary>
        /// <param name="interval">Interval value to add.</param>
        /// <param name="months">Number of months.</param>
        /// <returns></returns>
        public static TdIntervalMonth operator +(TdIntervalMonth interval, int months)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator +(TdIntervalMonth left, Int32 months)", 0, "interval = {0} months = {1}", interval, months);
            TdIntervalMonth result;
            // Null in, Null out. Through the InternalAccessor check, a default-constructed
            // instance counts as zero, not as Null.
            if (interval.InternalAccessor.IsNull)
            {
                result = Null;
            }
            else
            {
                // The result always gets precision 4 because a sum can need more digits than
                // either operand. A result beyond ±9999 throws OverflowException from the
                // constructor.
                result = new TdIntervalMonth(interval.Months + months, TdIntervalMonth.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator +(TdIntervalMonth interval, Int32 months)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the addition operation.
        /// </summary>
        /// <param name="months">Number of months.</param>
        /// <param name="interval">Interval value to add.</param>
        /// <returns></returns>
        public static TdIntervalMonth operator +(int months, TdIntervalMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator +(Int32 months, TdIntervalMonth left)", 0, "months = {0} interval = {1}", months, interval);
            // The int-first form forwards to the interval-first form, so both orders behave the
            // same.
            TdIntervalMonth result = interval + months;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator +(Int32 months, TdIntervalMonth left)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the subtraction operation.
        /// </summary>
        /// <param name="interval">Interval value to subtract from.</param>
        /// <param name="months">Number of months.</param>
        /// <returns></returns>
        public static TdIntervalMonth operator -(TdIntervalMonth interval, int months)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator -(TdIntervalMonth left, Int32 months)", 0, "interval = {0} months = {1}", interval, months);
            TdIntervalMonth result;
            if (interval.InternalAccessor.IsNull)
            {
                result = Null;
            }
            else
            {
                // Same rules as addition: Null propagates, the precision is 4, and the range check
                // applies.
                result = new TdIntervalMonth(interval.Months - months, TdIntervalMonth.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator -(TdIntervalMonth interval, Int32 months)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the addition operation.
        /// </summary>
        /// <param name="left">Left side value to be added.</param>
        /// <param name="right">Right side value to be added.</param>
        /// <returns></returns>
        public static TdIntervalMonth operator +(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator +(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalMonth result;
            // If either operand is Null the result is Null. Precision is again fixed at 4.
            if (left.InternalAccessor.IsNull || right.InternalAccessor.IsNull)
            {
                result = Null;
            }
            else
            {
                result = new TdIntervalMonth(left.Months + right.Months, TdIntervalMonth.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator +(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the subtraction operation.
        /// </summary>
        /// <param name="left">Left side value to be subtracted from.</param>
        /// <param name="right">Right side value to be subtracted.</param>
        /// <returns></returns>
        public static TdIntervalMonth operator -(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator +(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalMonth result;
            // Null propagates from either side. For example, 3 - 10 gives -7 with precision 4.
            if (left.InternalAccessor.IsNull || right.InternalAccessor.IsNull)
            {
                result = Null;
            }
            else
            {
                result = new TdIntervalMonth(left.Months - right.Months, TdIntervalMonth.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator +(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the multiplication operation.
        /// </summary>
        /// <param name="interval">Interval value to be multiplied.</param>
        /// <param name="value">Number to be multiplied.</param>
        /// <returns></returns>          
        public static TdIntervalMonth operator *(TdIntervalMonth interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator *(TdIntervalMonth interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalMonth result;
            if (interval.InternalAccessor.IsNull)
            {
                result = Null;
            }
            else
            {
                // The checked product makes Int32 overflow throw OverflowException instead of
                // wrapping to a value that could pass the ±9999 check.
                result = new TdIntervalMonth(checked(interval.Months * value), TdIntervalMonth.MaxPrecision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator *(TdIntervalMonth interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the multiplication operation.
        /// </summary>
        /// <param name="value">Number to be multiplied.</param>
        /// <param name="interval">Interval value to be multiplied.</param>
        /// <returns></returns>      
        public static TdIntervalMonth operator *(int value, TdIntervalMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator *(Int32 value, TdIntervalMonth interval)", 0, "value = {0} interval = {1}", value, interval);
            TdIntervalMonth result = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator *(Int32 value, TdIntervalMonth interval)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Defines the division operation.
        /// </summary>
        /// <param name="interval">Interval value to be divided.</param>
        /// <param name="value">Divisor.</param>
        /// <returns></returns>
        /// <exception cref="DivideByZeroException">Division by zero.</exception>            
        public static TdIntervalMonth operator /(TdIntervalMonth interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator /(TdIntervalMonth interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalMonth result;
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
                // Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3.
                // The source precision is kept because the quotient never has more digits than the
                // dividend.
                result = new TdIntervalMonth(interval.Months / value, interval.Precision);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth operator /(TdIntervalMonth interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Adds two TdIntervalMonth values and returns the result.
        /// </summary>
        /// <param name="left">The first value to add.</param>
        /// <param name="right">The second value to add.</param>
        /// <returns></returns>
        public static TdIntervalMonth Add(TdIntervalMonth left, TdIntervalMonth right)
        {
            // The named methods forward to the operators and follow the same null and range rules.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Add(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalMonth result = left + right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Add(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Adds two types and returns the result.
        /// </summary>
        /// <param name="interval">Month interval.</param>
        /// <param name="months">Number of months.</param>
        /// <returns></returns>
        public static TdIntervalMonth Add(TdIntervalMonth interval, int months)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Add(TdIntervalMonth interval, Int32 months)", 0, "interval = {0} months = {1}", interval, months);
            TdIntervalMonth result = interval + months;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Add(TdIntervalMonth interval, Int32 months)", 0, "RETURN_VALUE={0}", result);
            return result;
        }
        /// <summary>
        /// Adds two types and returns the result.
        /// </summary>
        /// <param name="months">Number of months.</param>
        /// <param name="interval">Month interval.</param>
        /// <returns></returns>
        public static TdIntervalMonth Add(int months, TdIntervalMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Add(Int32 months, TdIntervalMonth interval)", 0, "months = {0} interval = {1}", months, interval);
            TdIntervalMonth result = interval + months;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Add(Int32 months, TdIntervalMonth interval)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Subtracts a specified number of months from the specified TdIntervalMonth, 
        /// and returns a type containing the result.
        /// </summary>
        /// <param name="interval">TdIntervalMonth to subtract from.</param>
        /// <param name="months">Number pf months to subtract by.</param>
        /// <returns></returns>
        public static TdIntervalMonth Subtract(TdIntervalMonth interval, int months)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Subtract(TdIntervalMonth interval, Int32 months)", 0, "interval = {0} months = {1}", interval, months);
            TdIntervalMonth result = interval - months;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Subtract(TdIntervalMonth interval, Int32 months)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Subtracts a specified TdIntervalMonth from another TdIntervalMonth, 
        /// and returns a type indicating the result.
        /// </summary>
        /// <param name="left">TdIntervalMonth to subtract from.</param>
        /// <param name="right">TdIntervalMonth to subtract by.</param>
        /// <returns></returns>
        public static TdIntervalMonth Subtract(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Subtract(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            TdIntervalMonth result = left - right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Subtract(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Multiply second type by number of months and returns product.
        /// </summary>
        /// <param name="interval">TdIntervalMonth to be multiplied.</param>
        /// <param name="value">Number to be multiplied.</param>
        /// <returns></returns>
        public static TdIntervalMonth Multiply(TdIntervalMonth interval, int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Multiply(TdIntervalMonth interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalMonth result = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Multiply(TdIntervalMonth interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Multiply second type by number of months and returns product.
        /// </summary>
        /// <param name="value">Number of months to be multiplied.</param>
        /// <param name="interval">TdIntervalMonth to be multiplied.</param>
        /// <returns></returns>
        public static TdIntervalMonth Multiply(int value, TdIntervalMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Multiply(Int32 value, TdIntervalMonth interval)", 0, "value = {0} interval = {1} ", value, interval);
            TdIntervalMonth result = interval * value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Multiply(Int32 value, TdIntervalMonth interval)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Divides a specified TdIntervalMonth by a specified Number (divisor), 
        /// and returns a type indicating the result.
        /// </summary>
        /// <param name="interval">TdIntervalMonth to be divided.</param>
        /// <param name="value">Divisor.</param>
        /// <returns></returns>
        public static TdIntervalMonth Divide(TdIntervalMonth interval, int value)
        {
            // Shares the operator's rules, including DivideByZeroException for a zero divisor on a
            // non-null interval.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Divide(TdIntervalMonth interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);
            TdIntervalMonth result = interval / value;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static TdIntervalMonth Divide(TdIntervalMonth interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one month interval is greater than another month interval.
        /// </summary>
        /// <param name="left">The first month interval to compare.</param>
        /// <param name="right">The second month interval to compare.</param>
        /// <returns>True if left is greater than right; otherwise false.</returns>
        public static bool operator >(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator >(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpGreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator >(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one month interval is greater than or equals to another month interval.
        /// </summary>
        /// <param name="left">The first month interval to compare.</param>
        /// <param name="right">The second month interval to compare.</param>
        /// <returns>True if left is greater than or equals to right; otherwise false.</returns>
        public static bool operator >=(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator >=(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpGreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator >=(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether both instances do not have the same value.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalMonth"/> value to compare with <paramref name="right"/> parameter.</param>
        /// <param name="right"><see cref="TdIntervalMonth"/> value to compare with <paramref name="left"/> parameter.</param>
        /// <returns><c>true</c> if both TdIntervalMonth objects do not have the same value; otherwise, <c>false</c>.</returns>
        public static bool operator !=(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator !=(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpNotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator !=(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;

        }

        /// <summary>
        /// Determines whether both instances have the same value.
        /// </summary>
        /// <param name="left"><see cref="TdIntervalMonth"/> value to compare with <paramref name="right"/> parameter.</param>
        /// <param name="right"><see cref="TdIntervalMonth"/> value to compare with <paramref name="left"/> parameter.</param>
        /// <returns><c>true</c> if both TdIntervalMonth objects have the same value; <c>false</c> if both instances do not have the same value, or if the value of the <paramref name="right"/>parameter evaluates to Null.</returns>
        public static bool operator ==(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator ==(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            // Equality goes through IntervalOperators, the same helper used by Equals.
            bool result = IntervalOperators<TdIntervalMonth>.Equals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator ==(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one month interval is less than another month interval.
        /// </summary>
        /// <param name="left">The first month interval to compare.</param>
        /// <param name="right">The second month interval to compare.</param>
        /// <returns>True if left is less than right; otherwise false.</returns>
        public static bool operator <(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator <(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpLessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator <(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Determines whether the value of one month interval is less than or equals to another month interval.
        /// </summary>
        /// <param name="left">The first month interval to compare.</param>
        /// <param name="right">The second month interval to compare.</param>
        /// <returns>True if left is less than or equals to right; otherwise false.</returns>
        public static bool operator <=(TdIntervalMonth left, TdIntervalMonth right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static Boolean operator <=(TdIntervalMonth left, TdIntervalMonth right)", 0, "left = {0} right = {1}", left, right);
            bool result = IntervalOperators<TdIntervalMonth>.OpLessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static Boolean operator <=(TdIntervalMonth left, TdIntervalMonth right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Converts a month interval to a year interval.
        /// </summary>
        /// <param name="value">Value of month interval to be converted.</param>
        /// <returns></returns>
        public static explicit operator TdIntervalYear(TdIntervalMonth value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static explicit operator TdIntervalYear(TdIntervalMonth value)", 0, "value = {0}", value);
            // Null maps to TdIntervalYear.Null.
            if (value.IsNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static explicit operator TdIntervalYear(TdIntervalMonth value)", 0, "RETURN_VALUE = {0}", "Null");
                return TdIntervalYear.Null;
            }
            // Integer division drops the leftover months and truncates toward zero for negative
            // values.
            TdIntervalYear month = new TdIntervalYear((value.Months / TdIntervalYear.MonthsPerYear));
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static explicit operator TdIntervalYear(TdIntervalMonth value)", 0, "RETURN_VALUE = {0}", month);
            return month;
        }

        /// <summary>
        /// Converts a 32-bit signed integer to a month interval.
        /// </summary>
        /// <param name="value">A 32-bit signed integer value to be converted.</param>
        public static explicit operator TdIntervalMonth(int value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static explicit operator TdIntervalMonth(Int32 value)", 0, "value = {0}", value);
            // Same range check as the constructor: values beyond ±9999 throw OverflowException.
            TdIntervalMonth month = new TdIntervalMonth(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static explicit operator TdIntervalMonth(Int32 value)", 0, "RETURN_VALUE = {0}", month);
            return month;
        }

        /// <summary>
        /// Converts the value of a TdIntervalMonth object to a 32-bit signed integer.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        public static explicit operator Int32(TdIntervalMonth value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static explicit operator Int32(TdIntervalMonth value)", 0, "value={0}", value);
            // Throws for Null, because ToInt32 rejects null intervals.
            int result = ToInt32(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static explicit operator Int32(TdIntervalMonth value)", 0, "result={0}", result);
            return result;
        }

        /// <summary>
        /// Widening conversion: the year field is 0 and all months go into the month field. Null
        /// maps to TdIntervalYearToMonth.Null.
        /// </summary>
        public static implicit operator TdIntervalYearToMonth(TdIntervalMonth value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, $"public static implicit operator TdIntervalYearToMonth(TdIntervalMonth value)", 0, "value = {0}", value);
            if (value.IsNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static explicit operator TdIntervalYearToMonth(TdIntervalMonth value)", 0, "RETURN_VALUE = {0}", "Null");
                return TdIntervalYearToMonth.Null;
            }
            TdIntervalYearToMonth month = new TdIntervalYearToMonth(0,
                value.Months);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, $"public static implicit operator TdIntervalYearToMonth(TdIntervalMonth value)", 0, "RETURN_VALUE = {0}", month);
            return month;
        }
        #endregion
    }
}
