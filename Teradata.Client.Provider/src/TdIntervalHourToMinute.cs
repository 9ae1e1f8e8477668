/*
 * Represents a database hour-to-minute interval as a nullable struct. It is backed by a TimeSpan
 * that is cut to whole minutes and kept within ±9999 hours 59 minutes, plus a declared hour-digit
 * precision of 1 to 4. Values come from constructors, Parse and TryParse over plain "h:mm" or
 * INTERVAL literal text, internal helpers that read fixed-width wire text or XML durations, and
 * the TimeIntervalOperators arithmetic, which re-checks every result through ValidateTimeSpan.
 * Comparisons, equality and arithmetic go through shared interval helpers that receive the
 * internal accessor, and Null propagates as the smallest value or a Null result. Output is "G"
 * text, an INTERVAL literal, or an xs:duration string for XML serialization.
 */
using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// XmlSchemaProvider points XML serialization at GetXmlSchema, so the type is published as
	/// xs:duration. The struct holds three pieces of state: the accessor (span plus null flag), the
	/// declared hour precision, and a lazily assigned trace id.
	/// </summary>
	[Serializable]
	[XmlSchemaProvider("GetXmlSchema")]
	public struct TdIntervalHourToMinute : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdIntervalHourToMinute>, IEquatable<TdIntervalHourToMinute>
	{
		#region Fields

		/// <summary>
		/// 359,999,400,000,000 ticks is 35,999,940 seconds, which is 599,999 minutes, or 9999 hours
		/// 59 minutes. So these bounds match MaxValue and MinValue exactly, and ValidateTimeSpan
		/// accepts them inclusively.
		/// </summary>
		private static readonly TimeSpan MaxTimespan = new TimeSpan(359999400000000);
		private static readonly TimeSpan MinTimespan = new TimeSpan(-359999400000000);

		/// <summary>
		/// Appends ":mm" using argument 0, because the "G" formatter passes only the minutes. The
		/// literal variant reads argument 1, because ToStringUpPrecision passes hours first. The
		/// XML pattern writes hours unpadded and minutes as two digits, for example 5 hours 7
		/// minutes becomes "PT5H07M".
		/// </summary>
		private const string TIME_DEFAULTFORMAT = ":{0:d2}";
		private const string LITERAL_DEFAULTFORMAT = ":{1:d2}";
		private const string DEFAULT_XML_FORMAT = "PT{0}H{1:d2}M";

		/// <summary>
		/// Declared number of hour digits. Constructors derive it from the total hour count, an
		/// explicit precision overrides it, and the Null, Zero and lazily initialized states use 2.
		/// </summary>
		private byte _precision;
		/// <summary>
		/// Wraps ValidateTimeSpan so the shared arithmetic helpers can reject out-of-range sums,
		/// products and quotients with the same OverflowException the constructors raise.
		/// </summary>
		private static restriction _restrictionDelegate = new restriction(ValidateTimeSpan);

		/// <summary>
		/// TypeName labels trace output and fills error messages. TdTypeName is the database type
		/// name handed to null assertions and conversion errors.
		/// </summary>
		internal static readonly string TypeName = "TdIntervalHourToMinute";
		internal static readonly string TdTypeName = "Interval Hour To Minute";

		public static readonly byte MaxPrecision = 4;
		public static readonly byte MinPrecision = 1;
		/// <summary>
		/// Null has a zero span with the null flag set. Zero has a zero span, is not null, and has
		/// precision 2. Both therefore share a span, which is why the null flag, not the span,
		/// separates them.
		/// </summary>
		public static readonly TdIntervalHourToMinute Null = new TdIntervalHourToMinute(true);
		public static readonly TdIntervalHourToMinute Zero = new TdIntervalHourToMinute(false);
		/// <summary>
		/// Both bounds use precision 4, the widest allowed, because their hour field needs four
		/// digits.
		/// </summary>
		public static readonly TdIntervalHourToMinute MinValue = new TdIntervalHourToMinute(-9999, -59, 4);
		public static readonly TdIntervalHourToMinute MaxValue = new TdIntervalHourToMinute(9999, 59, 4);
		/// <summary>
		/// Holds the span and the null flag together. It is read through the InternalAccessor
		/// property, which first repairs an uninitialized accessor.
		/// </summary>
		private InternalTimeIntervalAccessor _internalAccessor;
		/// <summary>
		/// The shared counter feeds ObjectId. An instance id of 0 means no id has been assigned
		/// yet.
		/// </summary>
		private static int s_objectId;
		private int _objectId;

		#endregion Fields

		/// <summary>
		/// Builds the Null and Zero instances without validation or logging. Precision 2 and id 0
		/// (unassigned) mirror the lazy state that InternalAccessor falls back to.
		/// </summary>
		internal TdIntervalHourToMinute(bool isNull)
		{
			_precision = 2;
			this._internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), isNull);
			_objectId = 0;
		}

		/// <summary>
		/// The chained constructor has already built the span, range-checked it and derived a
		/// precision from the hour count. Here the requested precision is asserted on its own, then
		/// together with that derived value, before it replaces the derived one.
		/// </summary>
		public TdIntervalHourToMinute(int hours, int minutes, byte precision) : this(hours, minutes)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalHourToMinute(Int32 hours, Int32 minutes, Byte precision)", 0, "hours = {0} minutes = {1}, precision = {2}", hours, minutes, precision);

            IntervalUtility.AssertPrecision(precision);
			IntervalUtility.AssertPrecision(precision, this._precision);
			_precision = precision;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalHourToMinute(Int32 hours, Int32 minutes, Byte precision)", ObjectId);
		}

		/// <summary>
		/// The span is built with hours and minutes as separate signed parts, so mixed signs
		/// combine. For example (5, -30) gives 4:30. Range validation runs on the combined span.
		/// Precision is then derived from the total hours, counting whole days as 24 hours each, so
		/// 30 hours is read back as Days 1, Hours 6, giving 30.
		/// </summary>
		public TdIntervalHourToMinute(int hours, int minutes)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalHourToMinute(Int32 hours, Int32 minutes)", 0, "hours = {0} minutes = {1}", hours, minutes);

			this._internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0, hours, minutes, 0), false);
			ValidateTimeSpan(this._internalAccessor.Timespan);
			_precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days * 24 + _internalAccessor.Timespan.Hours);
			_objectId = 0;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalHourToMinute(Int32 hours, Int32 minutes, Byte precision)", ObjectId);
		}

		/// <summary>
		/// Validation runs on the caller's full span before seconds and smaller units are dropped.
		/// For example 1:02:03.5 is checked, then stored as 1:02. Components truncate toward zero,
		/// so a negative span keeps its sign in every field.
		/// </summary>
		public TdIntervalHourToMinute(TimeSpan timeSpan)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalHourToMinute(TimeSpan timeSpan)", 0, "timeSpan = {0}", timeSpan);

			ValidateTimeSpan(timeSpan);
			this._internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, 0), false);
			_precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days * 24 + _internalAccessor.Timespan.Hours);
			_objectId = 0;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalHourToMinute(TimeSpan timeSpan)", ObjectId);
		}

		/// <summary>
		/// Same precision override as the int constructor, applied after the chained TimeSpan
		/// constructor has validated and truncated the span.
		/// </summary>
		public TdIntervalHourToMinute(TimeSpan timeSpan, byte precision) : this(timeSpan)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalHourToMinute(TimeSpan timeSpan, Byte precision)", 0, "timeSpan = {0} precision = {1}", timeSpan, precision);

			IntervalUtility.AssertPrecision(precision);
			IntervalUtility.AssertPrecision(precision, this._precision);
			_precision = precision;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalHourToMinute(TimeSpan timeSpan, Byte precision", ObjectId);
		}

		/// <summary>
		/// Reads the field directly instead of going through InternalAccessor, so asking about null
		/// never triggers the lazy zero initialization.
		/// </summary>
		public bool IsNull
		{
			get
			{
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId);
				var isNull = _internalAccessor.IsNull;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean IsNull", ObjectId, "RETURN_VALUE = {0}", isNull);
				return isNull;
			}
		}

		/// <summary>
		/// Folds days back into hours, because TimeSpan keeps whole days separately. Throws through
		/// AssertIsNotNull on Null. The result is negative for negative intervals.
		/// </summary>
		public int Hours
		{
			get
			{
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Hours", ObjectId);

				InternalAccessor.AssertIsNotNull(TdTypeName);
                var hours = InternalAccessor.Timespan.Days * 24 + InternalAccessor.Timespan.Hours;

				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Hours", ObjectId, "RETURN_VALUE = {0}", hours);
				return hours;
			}
		}

		/// <summary>
		/// Only the minute field of the span, so it ranges from -59 to 59 and carries the
		/// interval's sign.
		/// </summary>
		public int Minutes
		{
			get
			{
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Minutes", ObjectId);

				InternalAccessor.AssertIsNotNull(TdTypeName);
                var minutes = this.InternalAccessor.Timespan.Minutes;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Minutes", ObjectId, "RETURN VALUE = {0}", minutes);
				return minutes;
			}
		}

		/// <summary>
		/// Throws on Null even though a precision is stored, so callers must check IsNull first.
		/// </summary>
		public byte Precision
		{
			get
			{
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId);

				InternalAccessor.AssertIsNotNull(TdTypeName);
                var precision = _precision;

				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Byte Precision", ObjectId, "RETURN VALUE = {0}", precision);
				return precision;
			}
		}

		/// <summary>
		/// Returns the stored minute-aligned span and refuses Null. InternalTimespan below skips
		/// the null check and gives Null's zero span.
		/// </summary>
		public TimeSpan Value
		{
			get
			{
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TdTypeName, "public TimeSpan get_Value", ObjectId);

                InternalAccessor.AssertIsNotNull(TdTypeName);

                var value = InternalAccessor.Timespan;

				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TimeSpan get_Value", ObjectId, "RETURN VALUE = {0}", value);

				return value;
			}
		}

		internal TimeSpan InternalTimespan => InternalAccessor.Timespan;

		/// <summary>
		/// Assigns an id from the shared counter on first read, for trace correlation only. Because
		/// this is a struct, the id lives in this copy, and copies taken before the first read each
		/// get their own id.
		/// </summary>
		internal int ObjectId
		{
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
		/// Reads the span through InternalAccessor, so Null and uninitialized values report false,
		/// because their span is zero.
		/// </summary>
		internal bool IsNegative
		{
			get {
				if (InternalAccessor.Timespan.Ticks < 0)
					return true;

				return false;
			}
		}

		/// <summary>
		/// When the stored accessor is not initialized, it is replaced on first use by a non-null
		/// zero span with precision 2, the same state Zero starts in. Every member that reads the
		/// span goes through here, so this getter can change the struct.
		/// </summary>
		private InternalTimeIntervalAccessor InternalAccessor
		{
			get
			{
				if (!this._internalAccessor.Initialized)
				{
					this._internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), false);
					_precision = 2;
				}
				return this._internalAccessor;
			}
            set => this._internalAccessor = value;
		}

		/// <summary>
		/// Returns its input unchanged so it can serve as the restriction delegate. Both limits are
		/// inclusive, and anything beyond ±9999:59 raises OverflowException with the interval
		/// overflow message.
		/// </summary>
		internal static TimeSpan ValidateTimeSpan(TimeSpan value)
		{
			if (value > MaxTimespan || value < MinTimespan)
			{
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalOverflow", TypeName)));
			}

			return value;
		}

		/// <summary>
		/// Produces the internal hour-minute text, zero-padding hours to the larger of the
		/// requested precision (capped at 4) and the value's own precision. For example, 5:07 with
		/// precision 1 and a request of 3 picks "{0:d3}", so hours become "005" and the result is
		/// "005:07" after the sign text from SetSign. Null yields an empty string rather than the
		/// null marker.
		/// </summary>
		internal string ToStringUpPrecision(byte precision)
		{
			if (IsNull)
			{
				return string.Empty;
			}

			if (precision > MaxPrecision)
			{
                precision = MaxPrecision;
            }

			var formats = new string[]
			{
				"{0:d1}",
				"{0:d2}",
				"{0:d3}",
				"{0:d4}",
			};

			// Choosing the larger width means a request narrower than the value's own precision
			// never truncates hour digits.
			int calculatedPrecision = (precision - Precision > 0) ? precision : Precision;
			string s = IntervalUtility.SetSign('G', IsNegative);
			return string.Format(CultureInfo.InvariantCulture, s + formats[calculatedPrecision - 1] + LITERAL_DEFAULTFORMAT, IntervalUtility.AbsoluteValue(Hours), IntervalUtility.AbsoluteValue(Minutes));
		}

		/// <summary>
		/// Accepts DBNull (becomes Null), TimeSpan (validated and cut to minutes by the
		/// constructor) and strings (full Parse rules). The dispatch compares the runtime type's
		/// short name in upper case, and any other type raises InvalidCastException.
		/// </summary>
		internal static TdIntervalHourToMinute ConvertFrom(object value)
		{
			if (value is DBNull)
			{
				return new TdIntervalHourToMinute(true);
			}

			switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
			{
				case "TIMESPAN":
					return new TdIntervalHourToMinute((TimeSpan)value);

				case "STRING":
					return Parse((string)value);

				default:
					throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, "TdIntervalHourToMinute"));
			}
		}

		/// <summary>
		/// Parses a bare "h...h:mm" body after the caller has removed any sign and surrounding
		/// shell. The body must start with a digit and contain a colon followed by exactly two
		/// characters. Hour digits are counted into precision as they are scanned. Every failure is
		/// rethrown as the interval format or field-overflow error, including the format errors
		/// raised inside this method.
		/// </summary>
		private static TdIntervalHourToMinute ParseQuotedValue(string value, bool isMinus, byte requestedPrecision, byte leadingBlanks)
		{
			byte precision = 0;

			IntervalUtility.AssertNullOrEmptyString(value);

			try
			{
                var i = 0;

                if (!char.IsDigit(value[0]))
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				// Parse: hours:minutes --------------------------------------------------------------------------------
				int boundary = i;
				// Each character before the colon counts as one hour digit. For example "123:45"
				// stops at index 3 with precision 3.
				for (int j = i; j < value.Length; j++)
				{
					if (value[j] == ':')
					{
						boundary = j;
						break;
					}

					precision++;
				}

				// Boundary keeps its start value only when no colon was found, because a colon at
				// index 0 is impossible after the leading-digit check.
				if (i == boundary)
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				int totalHours;
				if (!int.TryParse(value.Substring(i, precision), out totalHours))
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				i = boundary + 1;

				int remainingChars = value.Length - i;
				// Requiring exactly two minute characters rejects "5:7" and "5:123". The digits
				// themselves are checked by the TryParse that follows.
				if (remainingChars != 2)
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				int totalMinutes;
				if (!int.TryParse(value.Substring(i, remainingChars), out totalMinutes))
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				// Minutes above 59 carry into hours. For example "5:75" gives 75 / 60 = 1 extra
				// hour and 75 % 60 = 15 minutes, so the value becomes 6:15.
				totalHours += totalMinutes / 60;
				totalMinutes = totalMinutes % 60;

				var timeSpan = new TimeSpan(totalHours, totalMinutes, 0);


				if (isMinus)
				{
					timeSpan = timeSpan.Negate();
				}

				// Leading blanks widen the declared precision. For example "12:30" with one
				// counted blank gives 2 + 1 = 3.
				precision += leadingBlanks;

				// An explicit requested precision wins over the digit count. With neither a
				// request nor blanks, the TimeSpan constructor derives precision from the hour
				// value, so "007:30" gets the precision of 7 rather than 3.
				if (requestedPrecision > 0 || leadingBlanks > 0)
				{
					byte precisionSum = (requestedPrecision > 0) ? requestedPrecision : precision;
					return new TdIntervalHourToMinute(timeSpan, precisionSum);
				}

				return new TdIntervalHourToMinute(timeSpan);
			}
			catch (FormatException formatException)
			{
				throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), formatException));
			}
			catch (OverflowException overflowException)
			{
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), overflowException));
			}
		}

		/// <summary>
		/// Writes the xs:duration form, putting the sign before "PT" and using absolute hours and
		/// minutes. For example -5:07 becomes "-PT5H07M". Null writes the string-table null marker,
		/// although WriteXml only calls this for non-null values.
		/// </summary>
		private  string  ToStringXml()
		{
			if (IsNull)
				return StringTable.Instance.GetString("ProviderSpecificType_NullString");

			String s = string.Empty;
			if (this.IsNegative)
				s = s + "-";
			else
				s = string.Empty;


			return string.Format(CultureInfo.InvariantCulture, s + DEFAULT_XML_FORMAT, IntervalUtility.AbsoluteValue(Hours), IntervalUtility.AbsoluteValue(Minutes));
		}

		/// <summary>
		/// Reads an XML duration holding an H part, an M part or both, after the sign helper has
		/// examined the text and moved i. A 'T' must sit at the position that leaves. The whole
		/// string must be consumed, and at least one component must be present. The sign negates
		/// both parts before the (hours, minutes) constructor validates the range and derives
		/// precision.
		/// </summary>
		private static TdIntervalHourToMinute ParseXml(string value)
		{
            IntervalUtility.AssertNullOrEmptyString(value);
            int hours = 0;
			int minutes = 0;
            
			byte precision = 0;
            int components = 0;
        
            try
			{
				int i = 0;
				var hasSign = IntervalUtility.ValidateIntervalSign(ref value, ref i, TypeName);

				char[] charValues = new char[value.Length];
				int valIndex = 0;
				bool hasDigits = false;

				// IndexOf with a count of 1 tests just the single character at i, so this acts as
				// a positional match.
				if (i < value.Length && value.IndexOf('T', i, 1) == i)
				{
					i++;

					IntervalUtility.ReadXmlDigits(value, ref i, charValues, ref valIndex, hasDigits);

					if (i < value.Length && value.IndexOf('H', i, 1) == i)
					{
						components++;

						int leadingZeros = 0;
						int foundNonzero = 0;

						// Counts hour digits from the first nonzero one onward. For example "0012"
						// skips the two zeros, so precision reaches 2 and hours parse as 12. An
						// all-zero field leaves precision at 0 and is handled below.
						for (; leadingZeros < valIndex; leadingZeros++)
						{
							if (foundNonzero != 0 || charValues[leadingZeros] != '0')
							{
								foundNonzero = 1;
								precision++;
							}
						}

                        // An hour field of only zeros, for example "00H", is taken as 0 hours
                        // without parsing.
                        if (precision == 0)
						{
							precision++;
						    hours = 0;
						}
                        else
                        {
                            hours = Int32.Parse(new string(charValues, 0, valIndex), CultureInfo.InvariantCulture);
                            
                        }

						i++;

						hasDigits = false;
						valIndex = 0;
					}
					else
					{
						// With no H marker, the digits just read stay in the buffer, and this flag
						// tells the next read to continue them as the minute value, as in "T30M".
						hasDigits = true;
					}

					IntervalUtility.ReadXmlDigits(value, ref i, charValues, ref valIndex, hasDigits);

					if (i < value.Length && value.IndexOf('M', i, 1) == i)
					{
						components++;

						// An M with no digits before it gives an empty string here. Int32.Parse
						// then throws FormatException, which surfaces as the interval format
						// error.
						minutes = Int32.Parse(new string(charValues, 0, valIndex), CultureInfo.InvariantCulture);

						i++;

						valIndex = 0;
					}
				}

				// Rejects trailing characters and strings that have neither an H nor an M part.
				if (i != value.Length || components < 1)
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				if (hasSign)
				{
					hours = -hours;
					minutes = -minutes;
				}

				return new TdIntervalHourToMinute(hours, minutes);
			}
			catch (FormatException formatException)
			{
				throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), formatException));
			}
			catch (OverflowException overflowException)
			{
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), overflowException));
			}
		}

		/// <summary>
		/// Null sorts below every non-null value, and two Nulls compare equal. Non-null values are
		/// ordered by their full spans, so precision never affects the result.
		/// </summary>
		public int CompareTo(TdIntervalHourToMinute other)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public Int32 CompareTo(TdIntervalHourToMinute other)", ObjectId, "other={0}", other);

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
			else if (this.InternalAccessor.Timespan == other.InternalAccessor.Timespan)
			{
				result = 0;
			}
			else if (this.InternalAccessor.Timespan > other.InternalAccessor.Timespan)
			{
				result = 1;
			}
			else
			{
			    result = -1;
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalHourToMinute other)", ObjectId, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// Untyped comparison is delegated to the shared interval helper, which handles the object
		/// argument.
		/// </summary>
		public int CompareTo(object obj)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);

			int result = IntervalOperators<TdIntervalHourToMinute>.CompareTo(this, obj);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", ObjectId, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// Equality is delegated to the shared interval helper. The == operator uses the same
		/// helper call.
		/// </summary>
		public bool Equals(TdIntervalHourToMinute other)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalHourToMinute other)", ObjectId, "other={0}", other);

			bool result = IntervalOperators<TdIntervalHourToMinute>.Equals(this, other);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalHourToMinute other)", ObjectId, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// Static equality uses the same helper as the instance Equals and the == operator.
		/// </summary>
		public static bool Equals(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean Equals(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.Equals(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// Static comparison is delegated to the shared helper, not to the instance CompareTo
		/// above.
		/// </summary>
		public static int Compare(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Int32 Compare(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "left = {0} right = {1}", left, right);

			int result = IntervalOperators<TdIntervalHourToMinute>.Compare(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// These named static methods mirror the comparison operators further down and call the
		/// same helper methods.
		/// </summary>
		public static bool NotEquals(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean NotEquals(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpNotEquals(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool GreaterThan(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean GreaterThan(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpGreaterThan(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool GreaterThanOrEqual(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean GreaterThanOrEqual(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpGreaterThanOrEqual(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}" , result);
			return result;
		}

		public static bool LessThan(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean LessThan(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpLessThan(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool LessThanOrEqual(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean LessThanOrEqual(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpLessThanOrEqual(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// Object equality is delegated to the helper's EqualsObject, which receives the boxed
		/// argument as given.
		/// </summary>
		public override bool Equals(object obj)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public override Boolean Equals(Object obj)", ObjectId, "obj= {0}" ,obj);

			bool result = IntervalOperators<TdIntervalHourToMinute>.EqualsObject(this, obj);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)", ObjectId, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// Hashes only the span. Null and Zero both carry a zero span, so they hash alike, and
		/// values differing only in precision also hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public override Int32 GetHashCode()", ObjectId);
			int hashCode = InternalTimespan.GetHashCode();
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,"public override Int32 GetHashCode()", ObjectId, "RETURN_VALUE = {0}" , hashCode);

			return hashCode;
		}

		/// <summary>
		/// The format provider is only logged. Output always uses the invariant culture through
		/// ToString(format).
		/// </summary>
		string IFormattable.ToString(string format, IFormatProvider provider)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"String IFormattable.ToString(String format, IFormatProvider provider)" , ObjectId, "format = {0} provider = {1}", (string.IsNullOrEmpty(format)) ? "NULL" : format, (provider == null) ? 0 : provider.GetHashCode());

			var text = ToString(format);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,"String IFormattable.ToString(String format, IFormatProvider provider)" , ObjectId, "RETURN_VALUE = {0}", text);
			return text;
		}

		/// <summary>
		/// Supports "G" (right-aligned hours with two-digit minutes) and "L" or "l" (an INTERVAL
		/// ... HOUR TO MINUTE literal). Any other specifier raises FormatException. The specifier
		/// check also supplies the sign text. Null returns the string-table null marker before
		/// Hours is touched, because Hours would throw on Null.
		/// </summary>
		public string ToString(string format)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public String ToString(String format)" , ObjectId, "format = {0}", (string.IsNullOrEmpty(format)) ? "NULL" : format);

            var formatChar = IntervalUtility.ValidateFormatSpecifier(format, this.IsNegative, out var negativeValue);

            string result;
			if (IsNull)
			{
				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public String ToString(String format, IFormatProvider provider)", ObjectId, "RETURN_VALUE = Null");
				result = StringTable.Instance.GetString("ProviderSpecificType_NullString");
			}
			else
			{
				// The three leading blanks give the substring below room to right-align hours in
				// Precision + 1 characters. For example, with an empty sign text, hours 5 and
				// precision 2, "   5" is cut to its last 3 characters, "  5", and 7 minutes makes
				// "  5:07".
				string s = string.Format(CultureInfo.InvariantCulture, "   {0}{1:d1}", negativeValue, IntervalUtility.AbsoluteValue(Hours));

				switch (formatChar)
				{
					case 'G':
						result = string.Format(CultureInfo.InvariantCulture, s.Substring(s.Length - (Precision + 1)) + TIME_DEFAULTFORMAT, IntervalUtility.AbsoluteValue(Minutes));
						break;

					case 'l':
					case 'L':{
							// Builds, for example, INTERVAL '5:07' HOUR TO MINUTE. Hours are not
							// padded here, and the sign text goes just before the quote.
							string format2 = "INTERVAL " + negativeValue + "'{0}:{1:d2}' HOUR TO MINUTE";
							result = string.Format(CultureInfo.InvariantCulture, format2, IntervalUtility.AbsoluteValue(Hours), IntervalUtility.AbsoluteValue(Minutes));
							break;
						}

					default:
						throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
				}
			}

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public String ToString(String format)", ObjectId, "RETURN_VALUE = {0}", result);
            return result;
		}

		/// <summary>
		/// Same as ToString("G").
		/// </summary>
		public override string ToString()
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public override String ToString()", ObjectId);

			var s = ToString('G'.ToString());

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId, "RETURN_VALUE = {0}", s);
			return s;
		}

		/// <summary>
		/// The provider is only logged. The output is the invariant "G" form.
		/// </summary>
		string IConvertible.ToString(IFormatProvider formatProvider)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId, "formatProvider={0}", (formatProvider == null) ? 0 : formatProvider.GetHashCode());

			var s = ToString('G'.ToString());

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId, "RETURN_VALUE={0}", s);
            return s;
		}

		/// <summary>
		/// Accepts "NULL" in any letter case, an INTERVAL literal whose quoted body
		/// ParseIntervalShell extracts, or bare "h:mm" text with optional leading blanks and a
		/// minus sign. Bare text counts its leading blanks toward precision. Every FormatException
		/// or OverflowException, including those thrown inside this method, is rewrapped with the
		/// interval message.
		/// </summary>
		public static TdIntervalHourToMinute Parse(string value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Parse(String value)", 0, "value = {0}",(string.IsNullOrEmpty(value)) ? "NULL" : value);

			IntervalUtility.AssertNullOrEmptyString(value);

			try
			{
				TdIntervalHourToMinute result;

				if (value.ToUpperInvariant() == "NULL")
				{
					result = Null;
				}
				else
				{
					string quotedValue = IntervalUtility.ParseIntervalShell(value, TdTypeName, out bool isMinus);

					if (string.IsNullOrEmpty(quotedValue))
					{
						byte precision = 0;

						int leadingBlanks;
						value = IntervalUtility.Trim(value, out leadingBlanks);
						// A lone "-" is rejected before Substring, which would otherwise leave
						// nothing to parse.
						if (value[0] == '-')
						{
							isMinus = true;
							if (value.Length < 2)
							{
								throw new FormatException();
							}
							value = value.Substring(1);
						}

						// When the value is not negative, one leading blank is not counted, and
						// more than 3 counted blanks is a format error. For example, if Trim
						// reports 2 blanks before "12:30", one is counted, and the parsed
						// precision is 2 + 1 = 3.
						leadingBlanks = (leadingBlanks > 0 && !isMinus) ? leadingBlanks - 1 : leadingBlanks;
						if (leadingBlanks > (MaxPrecision-1))
						{
							throw new FormatException();
						}

						precision = (byte)leadingBlanks;

						result = ParseQuotedValue(value, isMinus, 0, precision);
					}
					else
					{
						// Text from an INTERVAL shell carries no blank-based precision, so the
						// hour digits alone decide it.
						result = ParseQuotedValue(quotedValue, isMinus, 0, 0);
					}
				}

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervaHourToMinute Parse(String value)", 0, "RETURN_VALUE = {0}", result);
				return result;
			}
			catch (FormatException formatException)
			{
				throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), formatException));
			}
			catch (OverflowException overflowException)
			{
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), overflowException));
			}
		}

		/// <summary>
		/// On failure, result is left as Null and false is returned, but only for format, overflow
		/// and argument-null errors. Any other exception still propagates.
		/// </summary>
		public static bool TryParse(string value, out TdIntervalHourToMinute result)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static boolean TryParse(String value, out TdIntervalHourToMinute result)", 0, "value = {0}",(string.IsNullOrEmpty(value)) ? "NULL" : value);

			result = Null;

			bool b;

			try
			{
				result = Parse(value);
				b = true;
			}
			catch (Exception exception) when (
				exception is FormatException ||
				exception is OverflowException ||
				exception is ArgumentNullException)
			{
				b = false;
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static boolean TryParse(String value, out TdIntervalHourToMinute result)", 0, "RETURN_VALUE = {0}, result = {1}", b, result);
			return b;
		}

		/// <summary>
		/// Parses a value against a known precision, which then overrides the digit count through
		/// ParseQuotedValue. Surrounding whitespace and a leading minus are removed first. Every
		/// format, overflow or null-argument failure is reported as InvalidCastException, unlike
		/// the public Parse.
		/// </summary>
		internal static TdIntervalHourToMinute Parse(string value, byte precision)
		{
			bool negativeSign = false;

			IntervalUtility.AssertNullOrEmptyString(value);

			try
			{
				value = value.Trim();
				if (value[0] == '-')
				{
					negativeSign = true;
					if (value.Length < 2)
					{
						throw new FormatException();
					}
					value = value.Substring(1);
				}

				return ParseQuotedValue(value, negativeSign, precision, 0);
			}
			catch (FormatException formatException)
			{
				throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), formatException));
			}
			catch (OverflowException formatException)
			{
				throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), formatException));
			}
			catch (ArgumentNullException formatException)
			{
				throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TdTypeName), formatException));
			}
		}

		/// <summary>
		/// Reads fixed-width text: precision + 1 characters of sign-or-blank and hours, one
		/// separator character, then two minute digits. For example "-05:30" with precision 2 reads
		/// "-05" as -5 hours and "30" from index 4. Because the sign is found in the hour text, the
		/// minutes become -30 and the value is -5:30.
		/// </summary>
		internal static TdIntervalHourToMinute ParseAnsiLiteral(string value, byte precision)
		{
			try
			{
				string s1 = value.Substring(0, precision + 1);
				int hours = Int32.Parse(s1, CultureInfo.InvariantCulture);

				int startIndex = precision + 2;
				int minutes = Int32.Parse(value.Substring(startIndex, 2), CultureInfo.InvariantCulture);

				// The sign is taken from the text rather than from the parsed hours, so "-00:30"
				// still produces -0:30, even though -0 parses as 0.
				if (s1.Trim()[0] == '-')
				{
					minutes = -minutes;
				}

				return new TdIntervalHourToMinute(hours, minutes, precision);
			}
			catch (FormatException formatException)
			{
				throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName), formatException));
			}
			catch (OverflowException overflowException)
			{
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalFieldOverflow", TypeName), overflowException));
			}
		}

        #region NotSupported Interfaces

        /// <summary>
        /// All numeric, boolean, char and DateTime conversions in this region raise
        /// InvalidCastException with the bad-conversion message. Only ToType and ToString produce
        /// values.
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

		/// <summary>
		/// Converts only to the interval's own type (a boxed copy), string (the "G" text) or
		/// TimeSpan (the stored span). A null conversion type raises ArgumentNullException, and any
		/// other target raises InvalidCastException.
		/// </summary>
		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			if (conversionType == null)
			{
				throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
			}

			if (conversionType == typeof(TdIntervalHourToMinute))
			{
				return this;
			}

			IConvertible s = this;

			if (conversionType == typeof(string))
			{
				return s.ToString(provider);
			}

			if (conversionType == typeof(TimeSpan))
			{
				return InternalAccessor.Timespan;
			}

			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
		}

		/// <summary>
		/// Reports Object, so Convert routines cannot treat the interval as a primitive type code.
		/// </summary>
		TypeCode IConvertible.GetTypeCode()
		{
			return TypeCode.Object;
		}

		/// <summary>
		/// Always throws. The schema comes from the static GetXmlSchema named by the
		/// XmlSchemaProvider attribute.
		/// </summary>
		XmlSchema IXmlSerializable.GetSchema()
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "XmlSchema IXmlSerializable.GetSchema()",  0);

            throw UtlTrace.TraceException(new NotImplementedException());
		}

		/// <summary>
		/// A null reader leaves the value unchanged. xsi:nil="true" marks the value Null and skips
		/// the element. Otherwise the element text goes through ParseXml, and its span and
		/// precision are copied in. An uninitialized accessor is replaced, while an existing one
		/// only has its span overwritten.
		/// </summary>
		void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader={0}", (reader != null) ? reader.ToString() : "NULL");

			if (reader == null)
			{
				return;
			}

			string attribute = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
			if (!string.IsNullOrEmpty(attribute) && System.Xml.XmlConvert.ToBoolean(attribute))
			{
				Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, string.Format(CultureInfo.InvariantCulture, "isNull = {0}", attribute));
				this._internalAccessor.IsNull = true;
				reader.Skip();
			}
			else
			{
				TdIntervalHourToMinute tdIntervalHourToMinute = ParseXml(reader.ReadElementString());

				if (!this._internalAccessor.Initialized)
				{
					this._internalAccessor = new InternalTimeIntervalAccessor(tdIntervalHourToMinute.InternalAccessor.Timespan, false);
				}
				else
				{
					this._internalAccessor.Timespan = tdIntervalHourToMinute.InternalAccessor.Timespan;
				}

				_precision = tdIntervalHourToMinute.Precision;
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);
		}

		/// <summary>
		/// A null writer is ignored. Null writes only the xsi:nil attribute. A value writes the
		/// xs:duration text from ToStringXml, which ParseXml reads back in ReadXml.
		/// </summary>
		void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
		{
			if (writer == null)
			{
				return;
			}

			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer={0}", writer.ToString());

			if (IsNull)
			{
				Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, "Set nillable=\"true\"");
				writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
			}
			else
			{
				Logger.Instance?.LogTraceMessage(LogComponent.TdTypes, TypeName, ObjectId, string.Format(CultureInfo.InvariantCulture, "value is {0}", ToString()));
				writer.WriteString(ToStringXml());
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);
		}

		/// <summary>
		/// Maps the type to the xs:duration type in the XML Schema namespace. The schema set
		/// argument is only logged.
		/// </summary>
		public static System.Xml.XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "xmlSchemaSet={0}", (xmlSchemaSet != null) ? xmlSchemaSet.ToString() : "NULL");

            System.Xml.XmlQualifiedName xmlQualifiedName = new System.Xml.XmlQualifiedName("duration", "http://www.w3.org/2001/XMLSchema");

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "RETURN_VALUE={0}", xmlQualifiedName.ToString());

			return xmlQualifiedName;
		}

        #endregion

		#region Arithmetic operations

		/// <summary>
		/// The shared helper returns no value when the result should be Null. Otherwise the sum has
		/// already passed ValidateTimeSpan through the restriction delegate. The result always gets
		/// precision 4, not either operand's precision.
		/// </summary>
		public static TdIntervalHourToMinute operator +(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator +(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "left = {0} right = {1}", left, right);

			TdIntervalHourToMinute result = Null;
			TimeSpan? timeSpan = TimeIntervalOperators.op_Add(left.InternalAccessor, right.InternalAccessor, _restrictionDelegate);

			if (timeSpan.HasValue)
			{
				result = new TdIntervalHourToMinute(timeSpan.Value, MaxPrecision);
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator +(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// Same Null and range handling as addition. The difference also always gets precision 4.
		/// </summary>
		public static TdIntervalHourToMinute operator -(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator -(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "left = {0} right = {1}", left, right);

			TdIntervalHourToMinute result = Null;
			TimeSpan? timeSpan = TimeIntervalOperators.op_Subtract(left.InternalAccessor, right.InternalAccessor, _restrictionDelegate);

			if (timeSpan.HasValue)
			{
				result = new TdIntervalHourToMinute(timeSpan.Value, MaxPrecision);
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator -(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// The product is range-checked through the restriction delegate, so a result beyond
		/// ±9999:59 raises OverflowException. It is built with precision 4.
		/// </summary>
		public static TdIntervalHourToMinute operator *(TdIntervalHourToMinute interval, int value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator *(TdIntervalHourToMinute interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

			TdIntervalHourToMinute result = Null;
			TimeSpan? timeSpan = TimeIntervalOperators.op_Multiply(interval.InternalAccessor, value, _restrictionDelegate);

			if (timeSpan.HasValue)
			{
				result = new TdIntervalHourToMinute(timeSpan.Value, MaxPrecision);
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator *(TdIntervalHourToMinute interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// Reorders the arguments and reuses the interval-first operator, so both orders behave
		/// identically.
		/// </summary>
		public static TdIntervalHourToMinute operator *(int value, TdIntervalHourToMinute interval)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator *(Int32 value, TdIntervalHourToMinute interval)", 0, "value = {0} interval = {1}", value, interval);

			TdIntervalHourToMinute result = interval * value;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator *(Int32 value, TdIntervalHourToMinute interval)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// Unlike the other operators, the quotient keeps the left operand's precision. The
		/// precision constructor still re-checks that precision against the quotient's hour count.
		/// </summary>
		public static TdIntervalHourToMinute operator /(TdIntervalHourToMinute interval, int value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator /(TdIntervalHourToMinute interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

			TdIntervalHourToMinute result = Null;
			TimeSpan? timeSpan = TimeIntervalOperators.op_Divide(interval.InternalAccessor, value, _restrictionDelegate);

			if (timeSpan.HasValue)
			{
				result = new TdIntervalHourToMinute(timeSpan.Value, interval.Precision);
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute operator /(TdIntervalHourToMinute interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		/// <summary>
		/// These named static methods are aliases for the arithmetic operators, kept for languages
		/// without operator overloading.
		/// </summary>
		public static TdIntervalHourToMinute Add(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Add(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "left = {0} right = {1}", left, right);
					
			TdIntervalHourToMinute result = left + right;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Add(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalHourToMinute Subtract(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{

			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Subtract(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "left = {0} right = {1}", left, right);

			TdIntervalHourToMinute result = left - right;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Subtract(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalHourToMinute Multiply(TdIntervalHourToMinute interval, int value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Multiply(TdIntervalHourToMinute interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

			TdIntervalHourToMinute result = interval * value;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Multiply(TdIntervalHourToMinute interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalHourToMinute Multiply(int value, TdIntervalHourToMinute interval)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Multiply(Int32 value, TdIntervalHourToMinute interval)", 0, "value = {0} interval = {1}", value, interval);

			TdIntervalHourToMinute result = interval * value;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Multiply(Int32 value, TdIntervalHourToMinute interval)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalHourToMinute Divide(TdIntervalHourToMinute interval, int value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Divide(TdIntervalHourToMinute interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

			TdIntervalHourToMinute result = interval / value;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalHourToMinute Divide(TdIntervalHourToMinute interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		#endregion

		#region Comparison operations

		/// <summary>
		/// Each comparison operator delegates to the matching IntervalOperators helper, which
		/// decides how Null operands compare.
		/// </summary>
		public static bool operator >(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpGreaterThan(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator >=(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpGreaterThanOrEqual(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator !=(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpNotEquals(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator ==(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.Equals(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator <(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpLessThan(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator <=(TdIntervalHourToMinute left, TdIntervalHourToMinute right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalHourToMinute left, TdIntervalHourToMinute right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalHourToMinute>.OpLessThanOrEqual(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalHourToMinute left, TdIntervalHourToMinute right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		#endregion

		#region Implicit and explicit operations

		/// <summary>
		/// Validates the range first, then drops the seconds and smaller units through the TimeSpan
		/// constructor.
		/// </summary>
		public static explicit operator TdIntervalHourToMinute(TimeSpan value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalHourToMinute(TimeSpan value)", 0, "value = {0}",  value);

			var hourMinute = new TdIntervalHourToMinute(value);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalHourToMinute(TimeSpan value)", 0, "RETURN_VALUE = {0}", hourMinute);
			return hourMinute;
		}

		/// <summary>
		/// Null cannot become a TimeSpan and raises ArgumentNullException. Otherwise the stored
		/// minute-aligned span is returned.
		/// </summary>
		public static explicit operator TimeSpan(TdIntervalHourToMinute value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalHourToMinute value)", 0, "value = {0}", value);

			if (value.IsNull)
			{
				throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdIntervalInvalidConversion")));
			}

			var retVal = value.InternalAccessor.Timespan;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalHourToMinute value)", 0, "RETURN_VALUE = {0}", retVal);
            return retVal;
		}

		/// <summary>
		/// Widening conversions pass the span as-is, and a Null source converts to the Null of the
		/// target type.
		/// </summary>
		public static implicit operator TdIntervalHourToSecond(TdIntervalHourToMinute value)
		{
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalHourToSecond(TdIntervalHourToMinute value)", 0, "value = {0}", value);

			var hourSecond = value.IsNull ? TdIntervalHourToSecond.Null : new TdIntervalHourToSecond(value.InternalAccessor.Timespan);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalHourToSecond(TdIntervalHourToMinute value)", 0, "RETURN_VALUE = {0}", hourSecond);
			return hourSecond;
		}

		/// <summary>
		/// The span is passed as stored, so for example 30:15 reaches the target with Days 1 and
		/// Hours 6.
		/// </summary>
		public static implicit operator TdIntervalDayToSecond(TdIntervalHourToMinute value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalHourToMinute value)", 0, "value = {0}", value);

			var dayToSecondVal = value.IsNull ? TdIntervalDayToSecond.Null : new TdIntervalDayToSecond(value.InternalAccessor.Timespan);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalHourToMinute value)", 0, "RETURN_VALUE = {0}",  dayToSecondVal);
			return dayToSecondVal;
		}
		#endregion
	}
}
