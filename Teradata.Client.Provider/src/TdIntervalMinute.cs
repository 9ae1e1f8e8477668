/*
 * Holds a nullable interval of whole minutes together with a precision byte, and converts it to
 * and from integers, TimeSpan values, native and ANSI interval text, and XML duration text.
 * Constructors drop seconds and check the range against MaxTimespan and MinTimespan. They then
 * derive or check the precision through IntervalUtility. The state is an
 * InternalTimeIntervalAccessor plus _precision, and a default-constructed struct is lazily turned
 * into a non-null zero with precision 2 the first time InternalAccessor is read. Interval
 * arithmetic goes through TimeIntervalOperators with ValidateTimeSpan as the range check, while
 * comparisons and equality go through IntervalOperators. The static fields at the end initialize
 * in text order, so MaxTimespan and MinTimespan must stay above MinValue and MaxValue, whose
 * constructors validate against them.
 */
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
  /// Being a struct, the value is copied on assignment. Members that lazily set fields
  /// (InternalAccessor, ObjectId) change only the instance they run on, so a read through a
  /// readonly field such as Null works on a temporary copy.
  /// </summary>
  [Serializable]
  [XmlSchemaProvider("GetXmlSchema")]
  public struct TdIntervalMinute: IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdIntervalMinute>, IEquatable<TdIntervalMinute>
  {

    /// <summary>
    /// Digit width used by the G text form and by ToStringUpPrecision. Constructors without a
    /// precision argument derive it from the minute count, the null constructor and the lazy
    /// default path set 2, and the interval arithmetic operators request MaxPrecision.
    /// </summary>
    private byte _precision;

    /// <summary>
    /// Used in trace calls and in the messages built from StringTable; TdTypeName below is used in
    /// null assertions and in the InvalidCastException messages of the internal Parse.
    /// </summary>
    internal static readonly string TypeName = "TdIntervalMinute";
    internal static readonly string TdTypeName = "Interval Minute";


    /// <summary>
    /// Builds the Null value (isNull true) or the Zero value (isNull false): a zero TimeSpan with
    /// precision 2 in both cases. ObjectId stays unassigned until its first read.
    /// </summary>
    internal TdIntervalMinute(bool isNull)
    {
      _precision = 2;
      _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), isNull);
      _objectId = 0;
    }

    /// <summary>
    /// Chains to the minute constructor first. The minutes are therefore validated and a precision
    /// is derived before the requested precision is checked and then stored in place of the derived
    /// one.
    /// </summary>
    public TdIntervalMinute(int minutes, byte precision)
      : this(minutes)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalMinute(Int32 minutes, Byte precision)",
                                                 0, "minutes = {0} precision = {1}", minutes, precision);

      // The first check looks at the requested precision alone. The second is also given the
      // precision that the chained constructor derived from the minutes, so it depends on that
      // computation having run.
      IntervalUtility.AssertPrecision(precision);
      IntervalUtility.AssertPrecision(precision, _precision);


      _precision = precision;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public TdIntervalMinute(Int32 minutes, Byte precision)", ObjectId);
    }

    /// <summary>
    /// Stores the minutes as a TimeSpan, rejects values outside MinTimespan..MaxTimespan with an
    /// OverflowException, and derives the precision from the minute count. Example: 75 is held as 1
    /// hour 15 minutes inside the TimeSpan, and Minutes later returns 75 through TotalMinutes.
    /// </summary>
    public TdIntervalMinute(int minutes)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes,
                                                 TypeName, "public TdIntervalMinute(Int32 minutes)", 0, "minutes = {0}", minutes);
        
      // The four-argument TimeSpan constructor takes days, hours, minutes and seconds, so minutes
      // above 59 or below zero simply carry into hours and days.
      _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0, 0, minutes, 0), false);



      // The accessor is assigned first because a struct field must be assigned before the
      // constructor can read it back. A failed range check throws here, so no value is produced.
      ValidateTimeSpan(_internalAccessor.Timespan);

      // The cast is exact here because the TimeSpan was built from whole minutes.
      _precision = IntervalUtility.CalculatePrecision((int)_internalAccessor.Timespan.TotalMinutes);

      // Zero means no id yet; ObjectId assigns one on its first read.
      _objectId = 0;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public TdIntervalMinute(Int32 minutes)", ObjectId);
    }

    /// <summary>
    /// Keeps only the days, hours and minutes of the argument, dropping seconds and smaller units,
    /// and then derives the precision from the remaining minute count.
    /// </summary>
    public TdIntervalMinute(TimeSpan timeSpan)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public TdIntervalMinute(TimeSpan timeSpan)", 0, "timeSpan = {0}", timeSpan);

      // Validation runs on the argument before truncation, so a TimeSpan a few seconds above
      // MaxTimespan is rejected even though its whole minutes would fit.
      ValidateTimeSpan(timeSpan);

      // Example: 1 day 2 hours 3 minutes 45 seconds becomes 1 day 2 hours 3 minutes, which Minutes
      // reports as 1563. Negative values keep their sign, because TimeSpan reports Days, Hours and
      // Minutes with the sign of the whole value.
      _internalAccessor = new InternalTimeIntervalAccessor(
        new TimeSpan(timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, 0), false);


      _precision = IntervalUtility.CalculatePrecision((int)_internalAccessor.Timespan.TotalMinutes);

      _objectId = 0;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public TdIntervalMinute(TimeSpan timeSpan)", ObjectId);
    }

    /// <summary>
    /// Follows the same order as the integer overload: the chained constructor truncates, validates
    /// and derives a precision, then both precision checks run and the requested precision replaces
    /// the derived one. The trace enter entry here is written after the chained constructor has
    /// already logged its own enter and return.
    /// </summary>
    public TdIntervalMinute(TimeSpan timeSpan, byte precision) : this(timeSpan)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public TdIntervalMinute(TimeSpan timeSpan, Byte precision)", 0,
                                                 "timeSpan = {0} precision = {1}", timeSpan, precision);

      IntervalUtility.AssertPrecision(precision);
      IntervalUtility.AssertPrecision(precision, _precision);


      _precision = precision;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public TdIntervalMinute(TimeSpan timeSpan, Byte precision)", ObjectId);
    }


    /// <summary>
    /// Reads the field directly instead of going through InternalAccessor, so asking about nullness
    /// does not trigger the lazy zero initialization.
    /// </summary>
    public bool IsNull
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId);


        var isNull = _internalAccessor.IsNull;

        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId,
                                                    "RETURN_VALUE = {0}", isNull);

        return isNull;
      }
    }

    /// <summary>
    /// Throws through AssertIsNotNull when the value is null. A default struct is first initialized
    /// to zero by InternalAccessor and returns 0.
    /// </summary>
    public int Minutes
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Minutes", ObjectId);

        InternalAccessor.AssertIsNotNull(TdTypeName);

        // TotalMinutes is a double and the cast truncates toward zero. For values built by the
        // constructors here, the TimeSpan holds whole minutes, so nothing is lost.
        var value = (int)InternalAccessor.Timespan.TotalMinutes;

        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Minutes", ObjectId,
                                                    "RETURN VALUE = {0}", value);

        return value;
      }
    }

    /// <summary>
    /// Reading InternalAccessor first matters. On a default struct it sets _precision to 2 before
    /// the field is read, so default(TdIntervalMinute).Precision returns 2 rather than 0.
    /// </summary>
    public byte Precision
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId);

        InternalAccessor.AssertIsNotNull(TdTypeName);

        var precision = _precision;

        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId,
                                                    "RETURN VALUE = {0}", precision);

        return precision;
      }
    }

    /// <summary>
    /// Returns the stored TimeSpan, which holds no seconds for values built by the constructors,
    /// and throws for a null value.
    /// </summary>
    public TimeSpan Value
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TdTypeName, "public TimeSpan get_Value",
                                                   ObjectId);

        InternalAccessor.AssertIsNotNull(TdTypeName);


        var value = InternalAccessor.Timespan;

        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TimeSpan get_Value",
                                                    ObjectId, "RETURN VALUE = {0}", value);

        return value;
      }
    }


    /// <summary>
    /// Has no null check. It is used where the caller has already tested IsNull (the widening
    /// conversions) and where a null value still produces a result (GetHashCode).
    /// </summary>
    internal TimeSpan InternalTimespan
    {
      get { return InternalAccessor.Timespan; }
    }

    /// <summary>
    /// Lazily assigned id used to tag trace entries. Copies made before the first read each get
    /// their own id, while copies made after it share that id.
    /// </summary>
    internal int ObjectId
    {
      get
      {
        if (_objectId == 0)
        {
          // Interlocked.Increment keeps the counter's values distinct across threads; the write
          // back into _objectId is a plain field store.
          _objectId = Interlocked.Increment(ref s_objectId);
        }
        return _objectId;
      }
    }

    /// <summary>
    /// Compares raw ticks, so a zero interval is not negative; the null flag is not consulted.
    /// </summary>
    internal bool IsNegative
    {
      get
      {
        if (InternalAccessor.Timespan.Ticks < 0L)
        {
          return true;
        }

        return false;
      }
    }


    /// <summary>
    /// Members that read the value go through here. A default-constructed struct, whose accessor
    /// reports Initialized false, therefore becomes a non-null zero interval with precision 2 on
    /// first use, the same state as Zero.
    /// </summary>
    InternalTimeIntervalAccessor InternalAccessor
    {
      get
      {
        if (_internalAccessor.Initialized == false)
        {
          _internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), false);
          _precision = 2;
        }

        return _internalAccessor;
      }
      // Replaces the accessor without touching _precision, so whoever sets it must keep the
      // precision consistent with the new value.
      set { _internalAccessor = value; }
    }

    /// <summary>
    /// Throws an OverflowException for anything outside MinTimespan..MaxTimespan, with both ends
    /// inclusive, and otherwise returns its argument unchanged. That return lets the same method
    /// serve as _restrictionDelegate for the arithmetic helpers.
    /// </summary>
    internal static TimeSpan ValidateTimeSpan(TimeSpan value)
    {
      if (value > MaxTimespan || value < MinTimespan)
      {
        throw UtlTrace.TraceException(new OverflowException(StringTable.Instance
                                       .GetString("TdIntervalOverflow", TypeName)));
      }

      return value;
    }

    /// <summary>
    /// Renders the minutes zero-padded to at least the requested width, never narrower than the
    /// value's own Precision, after the sign text from IntervalUtility.SetSign. A null value yields
    /// an empty string, not the null text that ToString uses.
    /// </summary>
    internal string ToStringUpPrecision(byte precision)
    {
      if (IsNull)
      {
        return string.Empty;
      }

      //  Limit precision to Int32 value
      if (precision > 4)
      {
        // The format table below has four entries, so any wider request is clamped to 4 to keep
        // the index in range.
        precision = 4;
      }

      //  create dynamic format string based upon precision (1, 2, 3, 4)
      string[] stringFormat = { "{0:d1}", "{0:d2}", "{0:d3}", "{0:d4}" };

      //  if target precision < current precision, then don't apply format specifier
      //  to assure that the delta displays correctly
      int idx = precision - Precision > 0 ? precision : Precision;

      var retFormat = IntervalUtility.SetSign('G', IsNegative);

      // idx picks the larger of the request and Precision. Example: minutes 7 with Precision 1 and
      // a request of 3 gives idx 3 and the digits 007, while a request of 1 with Precision 2 gives
      // idx 2 and 07.
      return string.Format(CultureInfo.InvariantCulture, retFormat + stringFormat[idx - 1], IntervalUtility.AbsoluteValue(Minutes));
    }

    /// <summary>
    /// Converts a boxed value to this type. DBNull gives a null interval, Int32 and TimeSpan go
    /// through the matching constructors, and String goes through Parse, so its errors are the ones
    /// Parse throws.
    /// </summary>
    internal static TdIntervalMinute ConvertFrom(object value)
    {
      if (value is DBNull)
      {
        return new TdIntervalMinute(true);
      }

      // Dispatches on the simple type name only. It is upper-cased with the invariant culture, so
      // the match does not depend on the current culture's casing rules, such as the Turkish
      // dotted i. Any other type ends in an InvalidCastException.
      switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
      {
        case "INT32":
          return new TdIntervalMinute((int)value);

        case "TIMESPAN":
          return new TdIntervalMinute((TimeSpan)value);

        case "STRING":
          return Parse((string)value);

        default:
          throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, "TdIntervalMinute"));
      }
    }

    /// <summary>
    /// Turns an unsigned run of digits into an interval. A requestedPrecision above zero becomes
    /// the stored precision; otherwise a leadingBlanks above zero widens the digit count; with both
    /// zero the constructor derives the precision. Format, overflow and argument-null errors are
    /// rethrown with interval-specific messages.
    /// </summary>
    static TdIntervalMinute ParseQuotedValue(string value, bool isMinus, byte requestedPrecision, byte leadingBlanks)
    {
      byte precision = 0;

      IntervalUtility.AssertNullOrEmptyString(value);

      try
      {
        int i = 0;

        // A leading character that is not a digit, such as a second sign or a blank, is rejected
        // before any counting starts.
        if (!char.IsDigit(value[0]))
        {
          throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
        }

        // Every character must be a digit, and precision counts them, so 0042 gives a count of 4
        // even though its value is 42. char.IsDigit also accepts non-ASCII decimal digits, which
        // int.Parse then rejects with a FormatException that is rewrapped below.
        for (int j = i; j < value.Length; j++)
        {
          if (!char.IsDigit(value[j]))
          {
            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
          }

          precision++;
        }

        // Digit runs too large for Int32 throw an OverflowException here. Smaller values beyond
        // 9999 are caught later by the constructor's range check, which also throws an
        // OverflowException.
        var minutes = int.Parse(value.Substring(i, precision), CultureInfo.InvariantCulture);
        if (isMinus)
        {
          minutes = -minutes;
        }

#pragma warning disable MA0107

        precision += leadingBlanks;  //  Don't blindly copy this paradigm. Only used here in TdIntervalMinute.
                                     //  The purpose here is to not reduce the field length from the literal parse. 
        TdIntervalMinute     result;
        // Example: a native literal with one counted leading blank and the digit 5 arrives with
        // leadingBlanks 1, so precision becomes 1 + 1 = 2 and the value is built with precision 2.
        // The internal Parse overload passes requestedPrecision instead, and that value wins over
        // the digit count.
        if ((requestedPrecision > 0) || (leadingBlanks > 0))
        {
          var max = requestedPrecision > 0 ? requestedPrecision : precision;
          result = new TdIntervalMinute(minutes, max);
        }
        else
        {
          result = new TdIntervalMinute(minutes);
        }
        return result;
#pragma warning restore MA0107
      }

      catch (FormatException fe)
      {
        // Errors of these three types, whether thrown above or by int.Parse or the constructor,
        // end in one of these messages; the caught exception is kept as the inner exception.
        throw UtlTrace.TraceException(
          new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
      }
      catch (OverflowException oe)
      {
        throw UtlTrace.TraceException(new OverflowException(
          StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
      }
      catch (ArgumentNullException ane)
      {
        throw UtlTrace.TraceException(
          new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "interval"), ane));
      }
    }

    /// <summary>
    /// Writes the XML duration form: a minus sign for negative values, then PT, the minute count
    /// and M, with no carry into hours. A null value writes the provider's null text instead.
    /// </summary>
    string ToStringXml()
    {
      if (IsNull)
      {
        return StringTable.Instance.GetString("ProviderSpecificType_NullString");
      }

      var retFormat = string.Empty;

      if (IsNegative)
      {
        retFormat += "-";
      }
      else
      {
        retFormat = string.Empty;
      }

      // Example: -90 minutes gives -PT90M, and 0 gives PT0M.
      return string.Format(CultureInfo.InvariantCulture, retFormat + DefaultXmlFormat, IntervalUtility.AbsoluteValue(Minutes));
    }

    /// <summary>
    /// Reads the minute-only XML duration form that ToStringXml writes. After the sign handling,
    /// the text must continue with T, a run of digits and M, and must end there. Anything else
    /// raises a FormatException, and an Int32 overflow raises an OverflowException; both are
    /// rewrapped below.
    /// </summary>
    static TdIntervalMinute ParseXml(string value)
    {
      byte precision = 0;

      IntervalUtility.AssertNullOrEmptyString(value);

      int tokenCount = 0;
      int minutes = 0;

      try
      {
        //  Validate sign (if present) and advance index accordingly.
        int idx = 0;
        // ValidateIntervalSign takes value and idx by reference, so both may change; afterwards
        // idx points at the first character it did not consume.
        var isMinus = IntervalUtility.ValidateIntervalSign(ref value, ref idx, TypeName);

        // Sized to the whole string, which is enough for any digit run taken from it.
        char[] digits = new char[value.Length];
        var digitsIdx = 0;
        var foundNonZero = false;
        //  Parse for time indicator
        if ((idx < value.Length) && (value.IndexOf('T', idx, 1) == idx))
        {
          // Steps past the T, which the check above found at exactly idx; IndexOf with a count of
          // 1 looks at that one character only, so it is a position test, not a search.
          ++idx;

          //  Parse next run of digits
          IntervalUtility.ReadXmlDigits(value, ref idx, digits, ref digitsIdx, foundNonZero);

          //  Parse for minutes designator
          if ((idx < value.Length) && (value.IndexOf('M', idx, 1) == idx))
          {
            ++tokenCount;

            // Counts digits from the first non-zero one. foundNonZero was passed to ReadXmlDigits
            // by value, so it is still false here. Example: the digits 0045 give a count of 2.
            for (var i = 0; (i < digitsIdx); ++i)
            {
              if ((foundNonZero == true) || (digits[i] != '0'))
              {
                foundNonZero = true;
                precision++;
              }
            }

            // A run of only zeros counts no digits, so zero is stored directly without parsing.
            if (precision == 0)
            {
              precision++;
              minutes = 0;
            }
            else
            {
              // The digit count above only decides this branch; the precision of the returned
              // value comes from the constructor at the end.
              minutes = int.Parse(new string(digits, 0, digitsIdx), CultureInfo.InvariantCulture);
            }
            ++idx;
            digitsIdx = 0;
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

        //  Validate that we parsed to the end and at least 1 token (designator + value) found
        if ((idx != value.Length) || (tokenCount < 1))
        {
          // Rejects trailing text after the M, such as PT5MX, as well as input where no minute
          // designator was consumed.
          throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
        }
        if (isMinus)
        {
          minutes = -minutes;
        }

        // Goes through the minute constructor, so values beyond 9999 minutes fail its range check
        // with an OverflowException, which the catch below rewraps.
        return new TdIntervalMinute(minutes);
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
    /// A null value orders below every non-null value, and two nulls compare equal; otherwise the
    /// stored TimeSpans decide. Example: Null against Zero gives -1, and Zero against Null gives 1.
    /// </summary>
    public int CompareTo(TdIntervalMinute other)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public Int32 CompareTo(TdIntervalMinute other)", ObjectId, "other={0}",
                                                 other);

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
      else if (InternalAccessor.Timespan == other.InternalAccessor.Timespan)
      {
        result = 0;
      }
      else if (InternalAccessor.Timespan > other.InternalAccessor.Timespan)
      {
        result = 1;
      }
      else
      {
        result = -1;
      }

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public Int32 CompareTo(TdIntervalMinute value)", ObjectId, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    /// <summary>
    /// Comparison with an arbitrary object is left to IntervalOperators; this method adds only
    /// tracing.
    /// </summary>
    public int CompareTo(object obj)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);

      var result = IntervalOperators<TdIntervalMinute>.CompareTo(this, obj);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public Int32 CompareTo(Object obj)", ObjectId, "RETURN_VALUE={0}", result);

      return result;
    }

    /// <summary>
    /// Delegates to IntervalOperators.Equals, the same helper that operator == and the static
    /// Equals use, so they agree on null handling.
    /// </summary>
    public bool Equals(TdIntervalMinute other)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public Boolean Equals(IntervalMinute other)", ObjectId, "other={0}", other);

      var result = IntervalOperators<TdIntervalMinute>.Equals(this, other);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public Boolean Equals(TdIntervalMinute other)", ObjectId, "RETURN_VALUE={0}", result);

      return result;
    }

    /// <summary>
    /// The static helpers from here to LessThanOrEqual are named forms of the operators. Each
    /// forwards to the matching IntervalOperators method and adds only tracing.
    /// </summary>
    public static bool Equals(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean Equals(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.Equals(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean Equals(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static int Compare(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Int32 Compare(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.Compare(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Int32 Compare(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static bool NotEquals(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean NotEquals(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.OpNotEquals(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean NotEquals(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static bool GreaterThan(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean GreaterThan(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.OpGreaterThan(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes,
                                                  TypeName, "public static Boolean GreaterThan(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static bool GreaterThanOrEqual(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean GreaterThanOrEqual(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}",
                                                 left, right);

      var result = IntervalOperators<TdIntervalMinute>.OpGreaterThanOrEqual(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean GreaterThanOrEqual(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static bool LessThan(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean LessThan(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.OpLessThan(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean LessThan(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static bool LessThanOrEqual(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes,
                                                 TypeName, "public static Boolean LessThanOrEqual(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left, right);

      var result = IntervalOperators<TdIntervalMinute>.OpLessThanOrEqual(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes,
                                                  TypeName, "public static Boolean LessThanOrEqual(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}", result);

      return result;
    }

    /// <summary>
    /// Throws through AssertNullInterval for a null value, then returns the whole minute count. The
    /// IConvertible ToInt32 and the explicit int conversion both come here.
    /// </summary>
    public static int ToInt32(TdIntervalMinute value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Int32 ToInt32(IntervalMinute value)", 0, "value={0}", value);

      IntervalUtility.AssertNullInterval(value.IsNull, "ToInt32");

      var result = value.Minutes;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static ToInt32(TdIntervalMinute value)", 0, "result={0}", result);

      return result;
    }


    #region Object Model

    /// <summary>
    /// Handles non-interval objects and boxed intervals through IntervalOperators.EqualsObject.
    /// </summary>
    public override bool Equals(object obj)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public override Boolean Equals(Object obj)", ObjectId, "obj= {0}", obj);


      var result = IntervalOperators<TdIntervalMinute>.EqualsObject(this, obj);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public override Boolean Equals(Object obj)", ObjectId, "RETURN_VALUE={0}", result);

      return result;
    }

    /// <summary>
    /// Hashes the raw TimeSpan without a null check. The null constructor stores a zero TimeSpan,
    /// so Null and Zero produce the same hash.
    /// </summary>
    public override int GetHashCode()
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public override Int32 GetHashCode()", ObjectId);

      var hash = InternalTimespan.GetHashCode();

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public override Int32 GetHashCode()", ObjectId, "RETURN_VALUE = {0}", hash);

      return hash;
    }

    /// <summary>
    /// The provider is ignored; the text is built by ToString(format) with the invariant culture.
    /// </summary>
    string IFormattable.ToString(string format, IFormatProvider provider)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "String IFormattable.ToString(String format, IFormatProvider provider)", ObjectId, "format = {0} provider = {1}",
                                                 (!string.IsNullOrEmpty(format) ? format : "NULL"), provider == null ? 0 : provider.GetHashCode());

      var retValue = ToString(format);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "String IFormattable.ToString(String format, IFormatProvider provider)", ObjectId, "RETURN_VALUE = {0}",
                                                  retValue);

      return retValue;
    }

    /// <summary>
    /// Supports G, which the parameterless ToString also uses, and L or l for the SQL literal form;
    /// any other specifier ends in a FormatException. The sign text comes from
    /// IntervalUtility.ValidateFormatSpecifier, which runs before the null test.
    /// </summary>
    public string ToString(string format)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public String ToString(String format)", ObjectId, "format = {0}", !string.IsNullOrEmpty(format) ? format : "NULL");


      var fmtChar = IntervalUtility.ValidateFormatSpecifier(format, IsNegative, out string fmtString);

      string retValue;
      if (IsNull)
      {
        retValue = StringTable.Instance.GetString("ProviderSpecificType_NullString");
      }
      else
      {
        // Three leading blanks, then the sign text, then at least one digit of the minute count;
        // the G branch cuts its result from the right end of this string.
        var unformattedString = string.Format(
          CultureInfo.InvariantCulture, "   {0}{1:d1}", fmtString,
          IntervalUtility.AbsoluteValue(Minutes));

        switch (fmtChar)
        {
          case 'G':
            // Keeps the last Precision + 1 characters, so shorter numbers are left-padded with
            // blanks to one more than Precision. Example: 5 with Precision 2 and empty sign text
            // builds three blanks and 5, and keeps two blanks then 5. Parse reads such leading
            // blanks back as width.
            retValue = unformattedString.Substring(unformattedString.Length - (Precision + 1));
            break;
          case 'L':
          case 'l':
            {
                // Example: 15 minutes gives INTERVAL '15' MINUTE, with any sign text placed before
                // the opening quote. Precision plays no part in this form.
                var literalString = "INTERVAL " + fmtString + "'{0}' MINUTE";
                retValue =
                  string.Format(CultureInfo.InvariantCulture, literalString, IntervalUtility.AbsoluteValue(Minutes));
                break;
            }

          default:
            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
        }
      }

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public String ToString(String format)", ObjectId, "RETURN_VALUE = {0}", retValue);

      return retValue;
    }

    public override string ToString()
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public override String ToString()", ObjectId);

      // 'G'.ToString() is just the string G. A null value yields the provider's null text rather
      // than an exception.
      var retValue = ToString('G'.ToString());

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public override String ToString()", ObjectId, "RETURN_VALUE = {0}", retValue);

      return retValue;
    }

    string IConvertible.ToString(IFormatProvider formatProvider)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId, "formatProvider={0}",
                                                 formatProvider == null ? 0 : formatProvider.GetHashCode());

      // Produces the same G output as ToString(); the provider is not used.
      var retValue = ToString('G'.ToString());

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId,
                                                  "RETURN_VALUE={0}", retValue);

      return retValue;
    }

    /// <summary>
    /// Accepts the word NULL in any case, an ANSI interval literal recognized by
    /// IntervalUtility.ParseIntervalShell, or a bare signed number whose leading blanks set the
    /// precision. Format and overflow errors are rewrapped with interval messages. The argument
    /// check runs outside the try, so whatever it throws passes through unchanged.
    /// </summary>
    public static TdIntervalMinute Parse(string value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute Parse(String value)", 0, "value = {0}", !string.IsNullOrEmpty(value) ? value : "NULL");

      IntervalUtility.AssertNullOrEmptyString(value);

      try
      {
        TdIntervalMinute result;
        // ToUpperInvariant keeps this comparison independent of the current culture.
        if (value.ToUpperInvariant() == "NULL")
        {
          result = Null;
        }
        else
        {
          // An empty result sends the text down the native-literal path. isMinus is set by the
          // shell and is overwritten below only if a minus sign is found.
          var parsedValue = IntervalUtility.ParseIntervalShell(value, TdTypeName, out bool isMinus);
          if (string.IsNullOrEmpty(parsedValue))
          {
            //  Adjust for native format interval literal.
            //  Only adjust precision if there are leading blanks.
            byte requestedPrecision = 0;

            // value becomes the trimmed text, and leadingBlanks receives the count reported by
            // IntervalUtility.Trim.
            value = IntervalUtility.Trim(value, out int leadingBlanks);

            // One minus sign is stripped and remembered. A lone minus is a format error, and a
            // second sign is rejected later by the digit check in ParseQuotedValue.
            if (value[0] == '-')
            {
              isMinus = true;

              if (value.Length < 2)
              {
                //  Can't just be a minus sign
                throw new FormatException();
              }

              value = value.Substring(1);
            }

            // For a non-negative number, one leading blank is taken as the sign position and not
            // counted. Example: a count of 2 with no minus leaves 1, while a count of 1 with a
            // minus stays 1 because the minus already filled that position.
            leadingBlanks = ((leadingBlanks > 0) && (isMinus == false)) ? leadingBlanks - 1 : leadingBlanks;

            // With MaxPrecision 4, more than 3 counted blanks is a format error, since at least
            // one digit must follow within the widest field.
            if (leadingBlanks > (MaxPrecision - 1))
            {
              throw new FormatException();
            }

            requestedPrecision = (byte)(leadingBlanks);
            // The blank count goes in the leadingBlanks position, not as requestedPrecision, so
            // ParseQuotedValue adds it to the digit count. Example: a count of 1 and the digit 5
            // give precision 2.
            result = ParseQuotedValue(value, isMinus, 0, requestedPrecision);
          }
          //  ANSI format
          else
          {
            // For ANSI text, the digits inside the literal are parsed with no width adjustment, so
            // the constructor derives the precision.
            result = ParseQuotedValue(parsedValue, isMinus, 0, 0);
          }
        }

        Logger.Instance?.LogTraceExternalCallReturn(
          LogComponent.TdTypes, TypeName,
          "public static IntervalMinute Parse(String value)", 0, "RETURN_VALUE = {0}", result);

        return result;
      }

      catch (FormatException fe)
      {
        // Errors already rewrapped by ParseQuotedValue are wrapped once more, so the outermost
        // message is the interval format or field overflow text.
        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
      }
      catch (OverflowException oe)
      {
        throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
      }
    }

    //
    //  Summary:
    //     Converts a string representation of an intervalminute object to its equivalent
    //      TdIntervalMinute representation.
    //
    //  Parameters:
    //    value:  A string containing the intervalminute to convert.
    //    result: When this method returns, contains the intervalminute object equivalent of the
    //      string value.
    //
    //  Returns:
    //    True if the string value was converted successfully; otherwise, false.
    public static bool TryParse(string value, out TdIntervalMinute result)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static boolean TryParse(String value, out IntervalMinute result)", 0,
                                                 "value = {0}", !string.IsNullOrEmpty(value) ? value : "NULL");

      // Set before parsing so that a failed parse still hands back Null rather than a default
      // struct.
      result = Null;

      bool retValue;
      try
      {
        result = Parse(value);
        retValue = true;
      }
      catch (Exception x) when (x is FormatException
                                || x is OverflowException
                                || x is ArgumentNullException
                                || x is ArgumentOutOfRangeException
                               )
      {
        // Only these four exception types become false; any other exception from Parse propagates
        // to the caller.
        retValue = false;
      }

      Logger.Instance?.LogTraceExternalCallReturn(
        LogComponent.TdTypes, TypeName,
        "public static boolean TryParse(String value, out TdIntervalMinute result)", 0,
        "RETURN_VALUE = {0}, result = {1}", retValue, result);

      return retValue;
    }

    /// <summary>
    /// Used internally where the target precision is already known: it trims the text, strips one
    /// minus sign and parses the digits with that precision. Unlike the public Parse, format,
    /// overflow and argument-null errors become an InvalidCastException naming the interval type.
    /// </summary>
    internal static TdIntervalMinute Parse(string value, byte precision)
    {
      bool isMinus = false;
      IntervalUtility.AssertNullOrEmptyString(value);

      try
      {
        // String.Trim removes white space at both ends, so here leading blanks do not affect the
        // precision.
        value = value.Trim();

        if (value[0] == '-')
        {
          isMinus = true;

          if (value.Length < 2)
          {
            //  Can't just be a minus sign
            throw new FormatException();
          }

          value = value.Substring(1);
        }

        // Example: -12 with precision 3 yields -12 minutes stored with precision 3.
        return ParseQuotedValue(value, isMinus, precision, 0);
      }

      catch (FormatException fe)
      {
        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                       .GetString("TeraTypeCannotConvert", TdTypeName), fe));
      }
      catch (OverflowException oe)
      {
        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                       .GetString("TeraTypeCannotConvert", TdTypeName), oe));
      }
      catch (ArgumentNullException ane)
      {
        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                       .GetString("TeraTypeCannotConvert", TdTypeName), ane));
      }
    }

    /// <summary>
    /// int.Parse accepts an optional sign and surrounding white space. The given precision is then
    /// checked by the constructor against the precision it derives from the minutes.
    /// </summary>
    internal static TdIntervalMinute ParseAnsiLiteral(string value, byte precision)
    {
      try
      {
#pragma warning disable MA0107

        var minute = int.Parse(value, CultureInfo.InvariantCulture);
        return
          new TdIntervalMinute(minute, precision);
#pragma warning restore MA0107
      }
      catch (FormatException fe)
      {
        throw UtlTrace.TraceException(
          new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), fe));
      }
      catch (OverflowException oe)
      {
        throw UtlTrace.TraceException(new OverflowException(
          StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), oe));
      }
    }
    #endregion

    #region IConvertible Members

    /// <summary>
    /// Conversions to every numeric type except Int32, and to DateTime, Char and Boolean, are
    /// refused with an InvalidCastException naming the target type.
    /// </summary>
    ulong IConvertible.ToUInt64(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "UInt64", TypeName)));
    }

    uint IConvertible.ToUInt32(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "UInt32", TypeName)));
    }

    ushort IConvertible.ToUInt16(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "UInt16", TypeName)));
    }

    float IConvertible.ToSingle(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "Single", TypeName)));
    }

    sbyte IConvertible.ToSByte(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "SByte", TypeName)));
    }

    long IConvertible.ToInt64(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "Int64", TypeName)));
    }

    /// <summary>
    /// This is the only numeric conversion supported, and like ToInt32 it throws for a null value.
    /// </summary>
    int IConvertible.ToInt32(IFormatProvider provider)
    {
      return ToInt32(this);
    }

    short IConvertible.ToInt16(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "Int16", TypeName)));
    }

    double IConvertible.ToDouble(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "Double", TypeName)));
    }

    decimal IConvertible.ToDecimal(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "Decimal", TypeName)));
    }

    DateTime IConvertible.ToDateTime(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "DateTime", TypeName)));
    }

    char IConvertible.ToChar(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "Char", TypeName)));
    }

    byte IConvertible.ToByte(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "Byte", TypeName)));
    }

    bool IConvertible.ToBoolean(IFormatProvider provider)
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", "Boolean", TypeName)));
    }

    /// <summary>
    /// Returns the boxed value for this type, the G text for strings, the stored TimeSpan for
    /// TimeSpan and the minute count for Int32. Any other target raises an InvalidCastException,
    /// and a null target raises an ArgumentNullException.
    /// </summary>
    object IConvertible.ToType(Type conversionType, IFormatProvider provider)
    {
      if (conversionType == null)
      {
        throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
      }
      if (conversionType == typeof(TdIntervalMinute))
      {
        return this;
      }
      if (conversionType == typeof(String))
      {
        return ToString();
      }

      var iconv = (IConvertible)this;
      if (conversionType == typeof(string))
      {
        return iconv.ToString(provider);
      }
      if (conversionType == typeof(TimeSpan))
      {
        return InternalAccessor.Timespan;
      }
      if (conversionType == typeof(int))
      {
        return iconv.ToInt32(provider);
      }

      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance
                                     .GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
    }

    /// <summary>
    /// Object, since this struct is not one of the built-in types that TypeCode lists.
    /// </summary>
    TypeCode IConvertible.GetTypeCode()
    {
      return TypeCode.Object;
    }
    #endregion


    #region IXmlSerializable Members

    /// <summary>
    /// Returns null; with the XmlSchemaProvider attribute on the struct, the schema type comes from
    /// GetXmlSchema instead.
    /// </summary>
    XmlSchema IXmlSerializable.GetSchema()
    {
      Logger.Instance?.
        LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "XmlSchema IXmlSerializable.GetSchema()", 0);

      return null;
    }

    /// <summary>
    /// Overwrites this value in place from the current element. xsi:nil marks it null; otherwise
    /// the element text is parsed by ParseXml, and both the TimeSpan and the precision are copied
    /// in.
    /// </summary>
    void IXmlSerializable.ReadXml(XmlReader reader)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader={0}",
                                                 reader != null ? reader.ToString() : "NULL");

      // A null reader leaves the value unchanged and raises no error.
      if (reader == null)
      {
        return;
      }

      var isNull = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
      // XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws a FormatException for other
      // text. An empty or missing attribute means the value is not nil.
      if ((!string.IsNullOrEmpty(isNull)) && (XmlConvert.ToBoolean(isNull)))
      {
        Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId,
                                         string.Format(CultureInfo.InvariantCulture, "isNull = {0}", isNull));

        _internalAccessor.IsNull = true;
        // Skip moves past the whole element, so the reader ends after it just as in the non-null
        // branch.
        reader.Skip();
      }
      else
      {
        // ReadElementString returns the element text and advances past the end tag. A parse
        // failure throws before any field of this value changes.
        var interval = ParseXml(reader.ReadElementString());

        // A default struct has no initialized accessor yet, so a fresh one is created; otherwise
        // only the existing accessor's TimeSpan is replaced.
        if (!_internalAccessor.Initialized)
        {
          _internalAccessor =
            new InternalTimeIntervalAccessor(interval.InternalAccessor.Timespan, false);
        }
        else
        {
          _internalAccessor.Timespan = interval.InternalAccessor.Timespan;
        }

        // Taken from the parsed value, so the precision is the one the minute constructor derived
        // from the XML digits.
        _precision = interval.Precision;
      }

      Logger.Instance?.LogTraceExternalCallReturn(
        LogComponent.TdTypes, TypeName,
        "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);
    }

    /// <summary>
    /// Writes xsi:nil="true" for a null value and the duration text from ToStringXml otherwise. A
    /// null writer returns without writing or tracing.
    /// </summary>
    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
      if (writer == null)
      {
        return;
      }

      Logger.Instance?.LogTraceExternalCallEnter(
        LogComponent.TdTypes, TypeName,
        "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer={0}", writer.ToString());

      if (IsNull)
      {
        Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, "Set nillable=\"true\"");
        // The null case writes only this attribute and no element text.
        writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
      }
      else
      {
        Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId,
                                         string.Format(CultureInfo.InvariantCulture, "value is {0}", ToString()));

        // The trace line above uses the G form, while the element itself gets the duration form.
        writer.WriteString(ToStringXml());
      }

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes,
                                                  TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);
    }

    /// <summary>
    /// Named by the XmlSchemaProvider attribute. The schema set is not modified, and the type maps
    /// to the built-in xs:duration.
    /// </summary>
    public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)
    {
      Logger.Instance?.LogTraceExternalCallEnter(
        LogComponent.TdTypes, TypeName,
        "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "xmlSchemaSet={0}",
        xmlSchemaSet != null ? xmlSchemaSet.ToString() : "NULL");

      var result = new XmlQualifiedName("duration", "http://www.w3.org/2001/XMLSchema");

      Logger.Instance?.LogTraceExternalCallReturn(
        LogComponent.TdTypes, TypeName,
        "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "RETURN_VALUE={0}", result.ToString());

      return result;
    }
    #endregion

    #region Operators

    /// <summary>
    /// Adds the stored TimeSpans through TimeIntervalOperators with ValidateTimeSpan as the range
    /// check, and returns Null when the helper yields no value.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static TdIntervalMinute operator +(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute operator +(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}",
                                                 left, right);

      var result = Null;
      var value = TimeIntervalOperators.op_Add(left.InternalAccessor, right.InternalAccessor,
                                               _restrictionDelegate);
      if (value.HasValue)
      {
        // Results carry MaxPrecision, not either operand's precision, and the constructor runs its
        // own range check on the sum again.
        result = new TdIntervalMinute(value.Value, MaxPrecision);
      }

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static IntervalMinute operator +(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    /// <summary>
    /// Follows the same pattern as addition: TimeIntervalOperators produces the difference, the
    /// result is Null when it yields no value, and otherwise it is stored with MaxPrecision.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static TdIntervalMinute operator -(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute operator -(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}",
                                                 left, right);

      var result = Null;
      var value =
        TimeIntervalOperators.op_Subtract(left.InternalAccessor, right.InternalAccessor, _restrictionDelegate);
      if (value.HasValue)
      {
        result = new TdIntervalMinute(value.Value, MaxPrecision);
      }

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static IntervalMinute operator -(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    /// <summary>
    /// A null interval gives Null. Otherwise the minutes are added as plain Int32 and passed to the
    /// constructor, whose range check throws beyond 9999 in either direction. Example: 9999 + 1 =
    /// 10000 throws an OverflowException, while 20 + 5 gives 25 with precision 4.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static TdIntervalMinute operator +(TdIntervalMinute interval, int minutes)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute operator +(IntervalMinute interval, Int32 minutes)", 0, "interval = {0} minutes = {1}",
                                                 interval, minutes);

      var result = Null;
      if (!interval.IsNull)
      {
        result = new TdIntervalMinute(interval.Minutes + minutes, MaxPrecision);
      }

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static IntervalMinute operator +(TdIntervalMinute interval, Int32 minutes)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    /// <summary>
    /// Forwards to the interval-first overload, so both operand orders behave alike.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static TdIntervalMinute operator +(int minutes, TdIntervalMinute interval)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute operator +(Int32 minutes, IntervalMinute interval)", 0, "minutes = {0} interval = {1}",
                                                 minutes, interval);

      var result = interval + minutes;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static IntervalMinute operator +(Int32 minutes, TdIntervalMinute interval)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }


    /// <summary>
    /// Mirrors the integer addition: Null stays Null, and the difference is range checked by the
    /// constructor and stored with MaxPrecision. Example: 5 - 10 gives -5 minutes.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static TdIntervalMinute operator -(TdIntervalMinute interval, int minutes)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static TdIntervalHour operator -(TdIntervalHour interval, Int32 minutes)", 0, "interval = {0} minutes = {1}",
                                                 interval, minutes);

      var result = Null;
      if (!interval.IsNull)
      {
        result = new TdIntervalMinute(interval.Minutes - minutes, MaxPrecision);
      }

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static TdIntervalHour operator -(TdIntervalHour interval, Int32 minutes)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    /// <summary>
    /// Multiplication by an integer is done by TimeIntervalOperators with the range check, and the
    /// result is Null when the helper yields no value.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static TdIntervalMinute operator *(TdIntervalMinute interval, int value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static TdIntervalMinute operator *(TdIntervalMinute interval, Int32 value)", 0, "interval = {0} value = {1}",
                                                 interval, value);

      var result = Null;
      var newValue = TimeIntervalOperators.op_Multiply(
        interval.InternalAccessor, value,
        _restrictionDelegate);

      if (newValue.HasValue)
      {
        result = new TdIntervalMinute(newValue.Value, MaxPrecision);
      }

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static TdIntervalMinute operator *(TdIntervalMinute interval, Int32 value)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static TdIntervalMinute operator *(int value, TdIntervalMinute interval)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static TdIntervalMinute operator *(Int32 value, TdIntervalMinute interval)", 0, "value = {0} interval = {1}",
                                                 value, interval);

      var result = interval * value;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static TdIntervalMinute operator *(Int32 value, TdIntervalMinute interval)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }


    /// <summary>
    /// Unlike the other arithmetic operators, the quotient keeps the operand's Precision rather
    /// than MaxPrecision, and the constructor checks that precision against the one it derives.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static TdIntervalMinute operator /(TdIntervalMinute interval, int value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static TdIntervalMinute operator /(TdIntervalMinute interval, Int32 value)", 0, "interval = {0} value = {1}",
                                                 interval, value);

      var result = Null;
      var newValue = TimeIntervalOperators.op_Divide(
        interval.InternalAccessor, value,
        _restrictionDelegate);

      if (newValue.HasValue)
      {
        result = new TdIntervalMinute(newValue.Value, interval.Precision);
      }

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static TdIntervalMinute operator /(TdIntervalMinute interval, Int32 value)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    /// <summary>
    /// The named Add, Subtract, Multiply and Divide methods below only forward to the operators and
    /// add tracing.
    /// </summary>
    public static TdIntervalMinute Add(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute Add(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = left + right;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static IntervalMinute Add(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }


    public static TdIntervalMinute Add(TdIntervalMinute interval, int minutes)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute Add(IntervalMinute interval, Int32 minutes)", 0, "interval = {0} minutes = {1}",
                                                 interval, minutes);

      var result = interval + minutes;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static IntervalMinute Add(TdIntervalMinute interval, Int32 minutes)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static TdIntervalMinute Add(int minutes, TdIntervalMinute interval)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute Add(Int32 minutes, IntervalMinute interval)", 0, "minutes = {0} interval = {1}",
                                                 minutes, interval);

      var result = interval + minutes;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static IntervalMinute Add(Int32 minutes, TdIntervalMinute interval)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static TdIntervalMinute Subtract(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute Subtract(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}",
                                                 left, right);

      var result = left - right;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static IntervalMinute Subtract(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static TdIntervalMinute Subtract(TdIntervalMinute interval, int minutes)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static IntervalMinute Subtract(IntervalMinute interval, Int32 minutes)", 0, "interval = {0} minutes = {1}",
                                                 interval, minutes);

      var result = interval - minutes;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static IntervalMinute Subtract(TdIntervalMinute interval, Int32 minutes)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static TdIntervalMinute Multiply(TdIntervalMinute interval, int value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static TdIntervalMinute Multiply(TdIntervalMinute interval, Int32 value)", 0, "interval = {0} value = {1}",
                                                 interval, value);

      var result = interval * value;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static TdIntervalMinute Multiply(TdIntervalMinute interval, Int32 value)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static TdIntervalMinute Multiply(int value, TdIntervalMinute interval)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static TdIntervalMinute Multiply(Int32 value, TdIntervalMinute interval)", 0, "value = {0} interval = {1}",
                                                 value, interval);

      var result = interval * value;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static TdIntervalMinute Multiply(Int32 value, TdIntervalMinute interval)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    public static TdIntervalMinute Divide(TdIntervalMinute interval, int value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static TdIntervalMinute Divide(TdIntervalMinute interval, Int32 value)", 0, "interval = {0} value = {1}",
                                                 interval, value);

      var result = interval / value;

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static TdIntervalMinute Divide(TdIntervalMinute interval, Int32 value)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }


    /// <summary>
    /// The relational and equality operators forward to IntervalOperators and so share the null
    /// handling of the static helpers above.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static bool operator >(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean operator >(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.OpGreaterThan(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean operator >(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static bool operator >=(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean operator >=(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.OpGreaterThanOrEqual(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean operator >=(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static bool operator !=(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean operator !=(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.OpNotEquals(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean operator !=(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static bool operator ==(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean operator ==(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.Equals(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean operator ==(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static bool operator <(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean operator <(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.OpLessThan(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean operator <(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1011")]
    public static bool operator <=(TdIntervalMinute left, TdIntervalMinute right)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static Boolean operator <=(IntervalMinute left, IntervalMinute right)", 0, "left = {0} right = {1}", left,
                                                 right);

      var result = IntervalOperators<TdIntervalMinute>.OpLessThanOrEqual(left, right);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static Boolean operator <=(IntervalMinute left, TdIntervalMinute right)", 0, "RETURN_VALUE={0}",
                                                  result);

      return result;
    }

    



    //  TimeSpan -> TdInterval
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1051")]
    [SuppressMessage(category: "Microsoft.Usage", checkId: "CA2225")]
    public static explicit operator TdIntervalMinute(TimeSpan value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static explicit operator TdIntervalMinute(TimeSpan value)", 0, "value = {0}", value);

      // Goes through the TimeSpan constructor, so seconds are dropped and values outside
      // MinTimespan..MaxTimespan throw an OverflowException.
      var result = new TdIntervalMinute(value);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static explicit operator TdIntervalMinute(TimeSpan value)", 0, "RETURN_VALUE = {0}",
                                                  result);

      return result;
    }


    //  <- TdInterval
    public static explicit operator TimeSpan(TdIntervalMinute value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static explicit operator TimeSpan(IntervalMinute value)", 0, "value = {0}", value);

      // A null interval has no TimeSpan to give, so the conversion throws an ArgumentNullException
      // instead of returning zero.
      if (value.IsNull)
      {
        throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance
                                       .GetString("TdIntervalInvalidConversion")));
      }

      var result = value.InternalAccessor.Timespan;

      Logger.Instance?.LogTraceExternalCallReturn(
        LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalMinute value)", 0,
        "RETURN_VALUE = {0}", result);

      return result;
    }

    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1051")]
    [SuppressMessage(category: "Microsoft.Usage", checkId: "CA2225")]
    public static explicit operator TdIntervalMinute(int value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static explicit operator TdIntervalMinute(Int32 value)", 0, "value = {0}", value);

      // Behaves like the Int32 constructor, so the precision is derived from the minute count.
      var result = new TdIntervalMinute(value);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static explicit operator TdIntervalMinute(Int32 value)", 0, "RETURN_VALUE = {0}", result);

      return result;
    }

    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1051")]
    public static explicit operator int(TdIntervalMinute value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,
                                                 "public static explicit operator Int32(TdIntervalMinute value)", 0, "value={0}", value);

      // Throws for a null value through ToInt32.
      var result = ToInt32(value);

      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,
                                                  "public static explicit operator Int32(TdIntervalMinute value)", 0, "result={0}", result);

      return result;
    }

    //  TdIntervalMinute => TdIntervalHourToSecond
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1051")]
    [SuppressMessage(category: "Microsoft.Usage", checkId: "CA2225")]
    public static implicit operator TdIntervalHourToSecond(TdIntervalMinute value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalHourToSecond(TdIntervalMinute value)", 0, "value = {0}", value);

      // The widening conversions pass the raw timespan; a Null converts to the Null of the
      // target type.
      var result = value.IsNull ? TdIntervalHourToSecond.Null : new TdIntervalHourToSecond(value.InternalTimespan);

      Logger.Instance?.LogTraceExternalCallReturn(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalHourToSecond(TdIntervalMinute value)", 0,
        "result = {0}", result);

      return result;
    }

    //  TdIntervalMinute => TdIntervalMinuteToSecond
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1051")]
    [SuppressMessage(category: "Microsoft.Usage", checkId: "CA2225")]
    public static implicit operator TdIntervalMinuteToSecond(TdIntervalMinute value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalMinuteToSecond(TdIntervalMinute value)", 0, "value = {0}", value);

      var result =
        value.IsNull ? TdIntervalMinuteToSecond.Null : new TdIntervalMinuteToSecond(value.InternalTimespan);

      Logger.Instance?.LogTraceExternalCallReturn(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalMinuteToSecond(TdIntervalMinute value)", 0, 
        "result = {0}", result);

      return result;
    }

    //  TdIntervalMinute => TdIntervalHourToMinute
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1051")]
    [SuppressMessage(category: "Microsoft.Usage", checkId: "CA2225")]
    public static implicit operator TdIntervalHourToMinute(TdIntervalMinute value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalHourToMinute(TdIntervalMinute value)", 0, "value = {0}", value);

      var result =
        value.IsNull ? TdIntervalHourToMinute.Null : new TdIntervalHourToMinute(value.InternalTimespan);

      Logger.Instance?.LogTraceExternalCallReturn(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalHourToMinute(TdIntervalMinute value)", 0,
        "result = {0}", result);

      return result;
    }

    //  TdIntervalMinute => TdIntervalDayToSecond
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1051")]
    [SuppressMessage(category: "Microsoft.Usage", checkId: "CA2225")]
    public static implicit operator TdIntervalDayToSecond(TdIntervalMinute value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalDayToSecond(TdIntervalMinute value)", 0, "value = {0}", value);

      var result = value.IsNull ? TdIntervalDayToSecond.Null : new TdIntervalDayToSecond(value.InternalTimespan);

      Logger.Instance?.LogTraceExternalCallReturn(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalDayToSecond(TdIntervalMinute value)", 0,
        "result = {0}", result);

      return result;
    }

    //  TdIntervalMinute => TdIntervalDayToMinute
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1051")]
    [SuppressMessage(category: "Microsoft.Usage", checkId: "CA2225")]
    public static implicit operator TdIntervalDayToMinute(TdIntervalMinute value)
    {
      Logger.Instance?.LogTraceExternalCallEnter(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalDayToMinute(TdIntervalMinute value)", 0, "value = {0}", value);

      var result = value.IsNull ? TdIntervalDayToMinute.Null : new TdIntervalDayToMinute(value.InternalTimespan);

      Logger.Instance?.LogTraceExternalCallReturn(
        LogComponent.TdTypes, TypeName,
        "public static implicit operator TdIntervalDayToMinute(TdIntervalMinute value)", 0,
        "result = {0}", result);

      return result;
    }
    
    #endregion

    /// <summary>
    /// In TimeSpan's 100-nanosecond ticks, 5999400000000 is 599940 seconds, or 9999 minutes,
    /// matching MaxValue; MinTimespan is its negative. Both must stay declared before MinValue and
    /// MaxValue, because static initializers run in text order and those constructors validate
    /// against them.
    /// </summary>
    static readonly TimeSpan MaxTimespan = new TimeSpan(5999400000000L);

    static readonly TimeSpan MinTimespan = new TimeSpan(-5999400000000L);

    /// <summary>
    /// Handed to the TimeIntervalOperators helpers as the range check for computed results.
    /// </summary>
    static restriction _restrictionDelegate = ValidateTimeSpan;
    
    /// <summary>
    /// Bounds of the precision byte; the interval arithmetic operators store MaxPrecision.
    /// </summary>
    public static readonly byte MaxPrecision = 4;
    public static readonly byte MinPrecision = 1;

    /// <summary>
    /// Null and Zero share a zero TimeSpan and precision 2 and differ only in the null flag.
    /// </summary>
    public static readonly TdIntervalMinute Null = new TdIntervalMinute(true);
    public static readonly TdIntervalMinute Zero = new TdIntervalMinute(false);
    /// <summary>
    /// Built through the precision constructor, so these run ValidateTimeSpan and need MaxTimespan
    /// and MinTimespan to be set above them.
    /// </summary>
    public static readonly TdIntervalMinute MinValue = new TdIntervalMinute(-9999, 4);
    public static readonly TdIntervalMinute MaxValue = new TdIntervalMinute(9999, 4);

    /// <summary>
    /// Holds the TimeSpan and the null flag. On a default struct it reports Initialized false until
    /// InternalAccessor or ReadXml sets it.
    /// </summary>
    InternalTimeIntervalAccessor _internalAccessor;

    /// <summary>
    /// Shared counter behind ObjectId, incremented with Interlocked.
    /// </summary>
    static int s_objectId;

    int _objectId;

    /// <summary>
    /// Composite format for the unsigned part of the XML duration; ToStringXml prefixes the minus
    /// sign.
    /// </summary>
    const string DefaultXmlFormat = "PT{0}M";
  }
}
