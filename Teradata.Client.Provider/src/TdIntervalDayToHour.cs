using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// Value type for a day-to-hour interval, bounded to plus or minus 9999 days 23 hours,
	/// with a day precision of 1 to 4 digits and a separate null state.
	/// </summary>
	[Serializable]
	[XmlSchemaProvider("GetXmlSchema")]
	public struct TdIntervalDayToHour : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdIntervalDayToHour>, IEquatable<TdIntervalDayToHour>
	{
		#region Fields

		/// <summary>
		/// 8639964000000000 ticks is 239999 hours, at 36000000000 ticks per hour, which is 9999
		/// days 23 hours. This is the largest span the type accepts. The minimum below is its
		/// negation.
		/// </summary>
		private static readonly TimeSpan MaxTimespan = new TimeSpan(8639964000000000);
		private static readonly TimeSpan MinTimespan = new TimeSpan(-8639964000000000);

		/// <summary>
		/// Appended after the day field in general-format output, so hours always show as two
		/// digits.
		/// </summary>
		private const string TIME_DEFAULTFORMAT = " {0:d2}";
		/// <summary>
		/// Uses argument index 1 because the day value is argument 0 in the same format call.
		/// </summary>
		private const string LITERAL_DEFAULTFORMAT = " {1:d2}";
		/// <summary>
		/// Produces an XML Schema duration such as P12DT05H. A leading minus is added separately
		/// for negative values.
		/// </summary>
		private const string DEFAULT_XML_FORMAT = "P{0}DT{1:d2}H";

		/// <summary>
		/// Number of day digits the value declares. The constructors set it to the smallest width
		/// that fits the days unless a wider one is passed in.
		/// </summary>
		private byte _precision;
		/// <summary>
		/// Range check handed to the shared arithmetic helpers, so every sum, difference, product
		/// or quotient is held to the same bounds as a constructed value.
		/// </summary>
		private static restriction _restrictionDelegate = new restriction(ValidateTimeSpan);

		internal static readonly string TypeName = "TdIntervalDayToHour";
		internal static readonly string TdTypeName = "Interval Day To Hour";

		public static readonly byte MaxPrecision = 4;
		public static readonly byte MinPrecision = 1;
		/// <summary>
		/// Null and Zero both hold a zero span. Only the null flag tells them apart.
		/// </summary>
		public static readonly TdIntervalDayToHour Null = new TdIntervalDayToHour(true);
		public static readonly TdIntervalDayToHour Zero = new TdIntervalDayToHour(false);
		/// <summary>
		/// Both fields are negative here because a negative interval stores the sign on the whole
		/// span, so days and hours share it.
		/// </summary>
		public static readonly TdIntervalDayToHour MinValue = new TdIntervalDayToHour(-9999, -23, 4);
		public static readonly TdIntervalDayToHour MaxValue = new TdIntervalDayToHour(9999, 23, 4);
		private InternalTimeIntervalAccessor _internalAccessor;
		private static int s_objectId;
		private int _objectId;

		#endregion Fields

		/// <summary>
		/// Used for Null and Zero. It gives precision 2 and leaves the object id unassigned.
		/// </summary>
		internal TdIntervalDayToHour(bool isNull)
		{
			_precision = 2;
			this._internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(0), isNull);
			_objectId = 0;
		}

		/// <summary>
		/// The two-argument constructor runs first and fills in the smallest precision that fits.
		/// The requested precision is then checked on its own and against that computed value
		/// before it replaces it.
		/// </summary>
		public TdIntervalDayToHour(int days, int hours, byte precision) : this(days, hours)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToHour(Int32 days, Int32 hours, Byte precision)", 0, "days = {0} hours = {1}, precision = {2}", days, hours, precision);

            IntervalUtility.AssertPrecision(precision);
			IntervalUtility.AssertPrecision(precision, this._precision);
			_precision = precision;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToHour(Int32 days, Int32 hours, Byte precision)", ObjectId);
		}

		/// <summary>
		/// Hours may exceed 23 or have a sign different from days, because TimeSpan normalises
		/// them. For example, 1 day and 30 hours becomes 2 days 6 hours. Range is checked after
		/// that normalisation.
		/// </summary>
		public TdIntervalDayToHour(int days, int hours)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToHour(Int32 days, Int32 hours)", 0, "days = {0} hours = {1}", days, hours);

			// The span is built from checked tick arithmetic, so a count far out of range gives
			// OverflowException rather than an argument error from TimeSpan.
			this._internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(checked(days * TimeSpan.TicksPerDay + hours * TimeSpan.TicksPerHour)), false);
			ValidateTimeSpan(this._internalAccessor.Timespan);
			// TimeSpan.Days is the whole-day part with the sign of the span.
			_precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days);
			_objectId = 0;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToHour(Int32 days, Int32 hours, Byte precision)", ObjectId);
		}

		/// <summary>
		/// Validation runs on the full span before seconds and smaller units are dropped. A span a
		/// few seconds past 9999 23 is rejected rather than truncated into range.
		/// </summary>
		public TdIntervalDayToHour(TimeSpan timeSpan)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToHour(TimeSpan timeSpan)", 0, "timeSpan = {0}", timeSpan);

			ValidateTimeSpan(timeSpan);
			// Minutes, seconds and ticks are discarded, so this type never carries sub-hour parts.
			this._internalAccessor = new InternalTimeIntervalAccessor(new TimeSpan(timeSpan.Days, timeSpan.Hours, 0, 0), false);
			_precision = IntervalUtility.CalculatePrecision(_internalAccessor.Timespan.Days);
			_objectId = 0;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToHour(TimeSpan timeSpan)", ObjectId);
		}

		/// <summary>
		/// Runs the TimeSpan constructor first, so truncation and range checks happen before the
		/// precision is checked and stored.
		/// </summary>
		public TdIntervalDayToHour(TimeSpan timeSpan, byte precision) : this(timeSpan)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public TdIntervalDayToHour(TimeSpan timeSpan, Byte precision)", 0, "timeSpan = {0} precision = {1}", timeSpan, precision);

			IntervalUtility.AssertPrecision(precision);
			IntervalUtility.AssertPrecision(precision, this._precision);
			_precision = precision;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public TdIntervalDayToHour(TimeSpan timeSpan, Byte precision", ObjectId);
		}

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
		/// Whole days, carrying the sign of the interval. This throws on a null value.
		/// </summary>
		public int Days
		{
			get
			{
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Days", ObjectId);

				InternalAccessor.AssertIsNotNull(TdTypeName);
                var days = InternalAccessor.Timespan.Days;

				Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Days", ObjectId, "RETURN_VALUE = {0}", days);
				return days;
			}
		}

		/// <summary>
		/// Hour part, 0 to 23 in magnitude, with the same sign as the interval. This throws on a
		/// null value.
		/// </summary>
		public int Hours
		{
			get
			{
				Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 Hours", ObjectId);

				InternalAccessor.AssertIsNotNull(TdTypeName);
                var hours = this.InternalAccessor.Timespan.Hours;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 Hours", ObjectId, "RETURN VALUE = {0}", hours);
				return hours;
			}
		}

		/// <summary>
		/// Throws on a null value, even though a precision is still stored.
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

		/// <summary>
		/// Reads the span without the null check, for internal callers such as hashing that must
		/// also work on Null.
		/// </summary>
		internal TimeSpan InternalTimespan => InternalAccessor.Timespan;

		/// <summary>
		/// Assigned lazily for trace output only. Zero means not yet assigned. Because this is a
		/// struct, the id is stored in whichever copy first asks for it. Interlocked keeps the
		/// counter unique across threads.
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
		/// Based on the whole span, so an interval of 0 days and -30 hours still counts as
		/// negative.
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
		/// A default-constructed struct has an uninitialized accessor. This getter replaces it with
		/// a non-null zero span and precision 2, the same state as Zero, so later reads see a valid
		/// value.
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
		/// Returns its argument so it can serve as the range-check delegate for the arithmetic
		/// helpers. It throws OverflowException outside plus or minus 9999 days 23 hours.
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
		/// Formats the day field at least as wide as requested, but never narrower than this
		/// value's own precision. Requests above 4 are capped at 4. A null value gives an empty
		/// string.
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

			// The chosen precision from 1 to 4 indexes the formats table. For example, precision 3
			// uses "{0:d3}", so 5 days prints as 005.
			int calculatedPrecision = (precision - Precision > 0) ? precision : Precision;
			// The sign is written once in front. Days and hours are then formatted as
			// magnitudes so a minus does not appear twice.
			string s = IntervalUtility.SetSign('G', IsNegative);
			return string.Format(CultureInfo.InvariantCulture, s + formats[calculatedPrecision - 1] + LITERAL_DEFAULTFORMAT, IntervalUtility.AbsoluteValue(Days), IntervalUtility.AbsoluteValue(Hours));
		}

		/// <summary>
		/// DBNull maps to Null. Otherwise the match is on the runtime type's name in upper case,
		/// and any other type is an invalid cast.
		/// </summary>
		internal static TdIntervalDayToHour ConvertFrom(object value)
		{
			if (value is DBNull)
			{
				return new TdIntervalDayToHour(true);
			}

			switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
			{
				case "TIMESPAN":
					return new TdIntervalDayToHour((TimeSpan)value);

				case "STRING":
					return Parse((string)value);

				default:
					throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, "TdIntervalDayToHour"));
			}
		}

		/// <summary>
		/// Parses the form "days hh" with no sign, since callers strip it and pass isMinus instead.
		/// The day digit count becomes the parsed precision. leadingBlanks widens that precision,
		/// and a nonzero requestedPrecision overrides it.
		/// </summary>
		private static TdIntervalDayToHour ParseQuotedValue(string value, bool isMinus, byte requestedPrecision, byte leadingBlanks)
		{
			byte precision = 0;

			IntervalUtility.AssertNullOrEmptyString(value);

			try
			{
                var i = 0;

                // The text must start with a digit. A second sign, blanks or an empty day field
                // are rejected here.
                if (!char.IsDigit(value[0]))
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				// Parse: days hours --------------------------------------------------------------------------------
				int boundary = i;
				// Every character before the blank counts toward precision, so "0012 10" declares
				// precision 4 even though 12 needs only 2.
				for (int j = i; j < value.Length; j++)
				{
					if (value[j] == ' ')
					{
						boundary = j;
						break;
					}

					precision++;
				}

				// No blank was found, or the blank came first. Either way the text has no separate
				// day field.
				if (i == boundary)
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				int totalDays;
				if (!int.TryParse(value.Substring(i, precision), out totalDays))
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				i = boundary + 1;

				int remainingChars = value.Length - i;
				// The hour field must be exactly two characters. "1 5" and "1 005" are both
				// rejected.
				if (remainingChars != 2)
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				int totalHours;
				if (!int.TryParse(value.Substring(i, remainingChars), out totalHours))
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				// Hours above 23 carry into days. For example, "1 30" becomes 2 days 6 hours.
				totalDays += totalHours / 24;
				totalHours = totalHours % 24;

				// Built from checked tick arithmetic so that a day count far out of range gives
				// OverflowException.
				var timeSpan = new TimeSpan(checked(totalDays * TimeSpan.TicksPerDay + totalHours * TimeSpan.TicksPerHour));


				// The sign is applied to the whole span, so days and hours both become negative
				// together.
				if (isMinus)
				{
					timeSpan = timeSpan.Negate();
				}

				// Blank columns in front of the digits count as extra day width. For example, "
				// 5 10" with one counted blank gives precision 2.
				precision += leadingBlanks;

				// Only an explicit or widened precision goes through the precision-checking
				// constructor. Otherwise the smallest fitting precision is computed.
				if (requestedPrecision > 0 || leadingBlanks > 0)
				{
					byte precisionSum = (requestedPrecision > 0) ? requestedPrecision : precision;
					return new TdIntervalDayToHour(timeSpan, precisionSum);
				}

				return new TdIntervalDayToHour(timeSpan);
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
		/// Writes the xs:duration form, for example "-P3DT07H" for minus 3 days 7 hours, or the
		/// provider's null text when the value is null.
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


			return string.Format(CultureInfo.InvariantCulture, s + DEFAULT_XML_FORMAT, IntervalUtility.AbsoluteValue(Days), IntervalUtility.AbsoluteValue(Hours));
		}

		/// <summary>
		/// Reads the xs:duration form [-]P&lt;days&gt;DT&lt;hours&gt;H. Either field may be
		/// missing, but at least one must be present and nothing may trail it.
		/// </summary>
		private static TdIntervalDayToHour ParseXml(string value)
		{
            IntervalUtility.AssertNullOrEmptyString(value);
            int days = 0;
			int hours = 0;
            
			byte precision = 0;
            int components = 0;
        
            try
			{
				int i = 0;
				var hasSign = IntervalUtility.ValidateIntervalSign(ref value, ref i, TypeName);

				char[] charValues = new char[value.Length];
				int valIndex = 0;
				bool hasDigits = false;

				IntervalUtility.ReadXmlDigits(value, ref i, charValues, ref valIndex, hasDigits);

				if (i < value.Length && value.IndexOf('D', i, 1) == i)
				{
					components++;

					int leadingZeros = 0;
					int foundNonzero = 0;

					// Counts day digits after leading zeros, so "P0012D" counts 2 digits.
					for (; leadingZeros < valIndex; leadingZeros++)
					{
						if (foundNonzero != 0 || charValues[leadingZeros] != '0')
						{
							foundNonzero = 1;
							precision++;
						}
					}

                    // An all-zero day field such as "P00D" counts as one digit with value 0, so
                    // it is not parsed as an empty number.
                    if (precision == 0)
					{
						precision++;
					    days = 0;
					}
                    else
                    {
                        days = Int32.Parse(new string(charValues, 0, valIndex), CultureInfo.InvariantCulture);
                    }

					i++;
					valIndex = 0;
				}
				else if (valIndex > 0)
				{
					// Digits not followed by 'D' cannot belong to the hour field, which must come
					// after the 'T'.
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				// The hour field follows a 'T'. Hours are not reduced modulo 24 here. A value such
				// as P0DT30H is normalised by the constructor into 1 day 6 hours.
				if (i < value.Length && value.IndexOf('T', i, 1) == i)
				{
					i++;

					IntervalUtility.ReadXmlDigits(value, ref i, charValues, ref valIndex, hasDigits);

					if (valIndex > 0 && i < value.Length && value.IndexOf('H', i, 1) == i)
					{
						components++;

						hours = Int32.Parse(new string(charValues, 0, valIndex), CultureInfo.InvariantCulture);

						i++;

						valIndex = 0;
					}
					else
					{
						throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
					}
				}

				// Rejects trailing text and a bare "P" with neither field.
				if (i != value.Length || components < 1)
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
				}

				// The single leading sign applies to both fields, so "-P1DT12H" becomes minus 1
				// day and minus 12 hours, not minus 1 day plus 12 hours.
				if (hasSign)
				{
					days = -days;
					hours = -hours;
				}

				return new TdIntervalDayToHour(days, hours);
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
		/// Null sorts before every non-null value, and two nulls compare equal. Non-null values
		/// compare by span.
		/// </summary>
		public int CompareTo(TdIntervalDayToHour other)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public Int32 CompareTo(TdIntervalDayToHour other)", ObjectId, "other={0}", other);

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

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(TdIntervalDayToHour other)", ObjectId, "RETURN_VALUE={0}", result);
			return result;
		}

		public int CompareTo(object obj)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);

			int result = IntervalOperators<TdIntervalDayToHour>.CompareTo(this, obj);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Int32 CompareTo(Object obj)", ObjectId, "RETURN_VALUE={0}", result);
			return result;
		}

		public bool Equals(TdIntervalDayToHour other)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalDayToHour other)", ObjectId, "other={0}", other);

			bool result = IntervalOperators<TdIntervalDayToHour>.Equals(this, other);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public Boolean Equals(TdIntervalDayToHour other)", ObjectId, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool Equals(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean Equals(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.Equals(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean Equals(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static int Compare(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Int32 Compare(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "left = {0} right = {1}", left, right);

			int result = IntervalOperators<TdIntervalDayToHour>.Compare(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Int32 Compare(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool NotEquals(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean NotEquals(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpNotEquals(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean NotEquals(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool GreaterThan(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean GreaterThan(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpGreaterThan(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThan(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool GreaterThanOrEqual(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean GreaterThanOrEqual(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpGreaterThanOrEqual(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean GreaterThanOrEqual(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}" , result);
			return result;
		}

		public static bool LessThan(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean LessThan(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpLessThan(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThan(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool LessThanOrEqual(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static Boolean LessThanOrEqual(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpLessThanOrEqual(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean LessThanOrEqual(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public override bool Equals(object obj)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public override Boolean Equals(Object obj)", ObjectId, "obj= {0}" ,obj);

			bool result = IntervalOperators<TdIntervalDayToHour>.EqualsObject(this, obj);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override Boolean Equals(Object obj)", ObjectId, "RETURN_VALUE={0}", result);
			return result;
		}

		public override int GetHashCode()
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public override Int32 GetHashCode()", ObjectId);
			// Hashes the span only, so Null and Zero share a hash code. Equality keeps them apart.
			int hashCode = InternalTimespan.GetHashCode();
			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,"public override Int32 GetHashCode()", ObjectId, "RETURN_VALUE = {0}" , hashCode);

			return hashCode;
		}

		/// <summary>
		/// The format provider is ignored. Output always uses the invariant culture.
		/// </summary>
		string IFormattable.ToString(string format, IFormatProvider provider)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"String IFormattable.ToString(String format, IFormatProvider provider)" , ObjectId, "format = {0} provider = {1}", (string.IsNullOrEmpty(format)) ? "NULL" : format, (provider == null) ? 0 : provider.GetHashCode());

			var text = ToString(format);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName,"String IFormattable.ToString(String format, IFormatProvider provider)" , ObjectId, "RETURN_VALUE = {0}", text);
			return text;
		}

		/// <summary>
		/// 'G' gives the padded "days hh" form, and 'L' or 'l' gives an SQL literal such as INTERVAL
		/// '12 05' DAY TO HOUR. Any other specifier throws, but a null value returns the null
		/// text for any accepted specifier.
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
				// The three leading blanks are padding. The next line keeps only the last
				// Precision + 1 characters, which is one column for the sign plus Precision day
				// columns. With an empty sign text, 5 days at precision 2 gives "  5" and then "
				// 5 07".
				string s = string.Format(CultureInfo.InvariantCulture, "   {0}{1:d1}", negativeValue, IntervalUtility.AbsoluteValue(Days));

				switch (formatChar)
				{
					case 'G':
						result = string.Format(CultureInfo.InvariantCulture, s.Substring(s.Length - (Precision + 1)) + TIME_DEFAULTFORMAT, IntervalUtility.AbsoluteValue(Hours));
						break;

					case 'l':
					case 'L':{
							// The sign goes outside the quotes, and the quoted fields are
							// magnitudes, matching the SQL literal form.
							string format2 = "INTERVAL " + negativeValue + "'{0} {1:d2}' DAY TO HOUR";
							result = string.Format(CultureInfo.InvariantCulture, format2, IntervalUtility.AbsoluteValue(Days), IntervalUtility.AbsoluteValue(Hours));
							break;
						}

					default:
						throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
				}
			}

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public String ToString(String format)", ObjectId, "RETURN_VALUE = {0}", result);
            return result;
		}

		public override string ToString()
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public override String ToString()", ObjectId);

			var s = ToString('G'.ToString());

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public override String ToString()", ObjectId, "RETURN_VALUE = {0}", s);
			return s;
		}

		string IConvertible.ToString(IFormatProvider formatProvider)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId, "formatProvider={0}", (formatProvider == null) ? 0 : formatProvider.GetHashCode());

			var s = ToString('G'.ToString());

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "String IConvertible.ToString(IFormatProvider formatProvider)", ObjectId, "RETURN_VALUE={0}", s);
            return s;
		}

		/// <summary>
		/// Accepts "NULL" in any case, an INTERVAL literal unwrapped by the shell parser, or bare
		/// text such as " 12 10" or "-12 10". Failures surface as FormatException or
		/// OverflowException with this type's message.
		/// </summary>
		public static TdIntervalDayToHour Parse(string value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Parse(String value)", 0, "value = {0}",(string.IsNullOrEmpty(value)) ? "NULL" : value);

			IntervalUtility.AssertNullOrEmptyString(value);

			try
			{
				TdIntervalDayToHour result;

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
						// Blanks before the digits are counted because they declare day width.
						value = IntervalUtility.Trim(value, out leadingBlanks);
						if (value[0] == '-')
						{
							isMinus = true;
							if (value.Length < 2)
							{
								throw new FormatException();
							}
							value = value.Substring(1);
						}

						// Without a minus, one leading blank is taken as the sign column and does
						// not count toward width. For example, "  5 10" has 2 blanks, keeps 1 of
						// them, and so gives precision 2.
						leadingBlanks = (leadingBlanks > 0 && !isMinus) ? leadingBlanks - 1 : leadingBlanks;
						// More than 3 width blanks would push the precision past the maximum of 4.
						if (leadingBlanks > (MaxPrecision-1))
						{
							throw new FormatException();
						}

						precision = (byte)leadingBlanks;

						result = ParseQuotedValue(value, isMinus, 0, precision);
					}
					else
					{
						result = ParseQuotedValue(quotedValue, isMinus, 0, 0);
					}
				}

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervaDayToHour Parse(String value)", 0, "RETURN_VALUE = {0}", result);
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
		/// On any parse failure, result is left as Null and false is returned. Exceptions other
		/// than format, overflow and argument-null still propagate.
		/// </summary>
		public static bool TryParse(string value, out TdIntervalDayToHour result)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName,"public static boolean TryParse(String value, out TdIntervalDayToHour result)", 0, "value = {0}",(string.IsNullOrEmpty(value)) ? "NULL" : value);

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

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static boolean TryParse(String value, out TdIntervalDayToHour result)", 0, "RETURN_VALUE = {0}, result = {1}", b, result);
			return b;
		}

		/// <summary>
		/// Internal parse with a fixed precision. Unlike the public Parse, every failure is
		/// reported as InvalidCastException, and the original error is kept as the inner exception.
		/// </summary>
		internal static TdIntervalDayToHour Parse(string value, byte precision)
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
		/// Reads fixed-width text. The first precision + 1 characters are the sign column plus day
		/// digits, and the two hour digits start after the blank. For example, at precision 2,
		/// "-12 10" gives days -12 and hours 10, and the hours are then negated.
		/// </summary>
		internal static TdIntervalDayToHour ParseAnsiLiteral(string value, byte precision)
		{
			try
			{
				string s1 = value.Substring(0, precision + 1);
				int days = Int32.Parse(s1, CultureInfo.InvariantCulture);

				int startIndex = precision + 2;
				int hours = Int32.Parse(value.Substring(startIndex, 2), CultureInfo.InvariantCulture);

				// The sign is taken from the text, not from the parsed days, so "-0 10" still
				// gives minus 10 hours even though the days parse as 0.
				if (s1.Trim()[0] == '-')
				{
					hours = -hours;
				}

				return new TdIntervalDayToHour(days, hours, precision);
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
		/// Converts only to this type, to string through the general format, or to TimeSpan. Every
		/// other target throws InvalidCastException.
		/// </summary>
		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			if (conversionType == null)
			{
				throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
			}

			if (conversionType == typeof(TdIntervalDayToHour))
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
				// Reads through the accessor without the null check, so a null value converts to a
				// zero span here.
				return InternalAccessor.Timespan;
			}

			throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, TypeName)));
		}

		TypeCode IConvertible.GetTypeCode()
		{
			return TypeCode.Object;
		}

		XmlSchema IXmlSerializable.GetSchema()
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "XmlSchema IXmlSerializable.GetSchema()",  0);

            throw UtlTrace.TraceException(new NotImplementedException());
		}

		/// <summary>
		/// An xsi:nil="true" attribute marks the value null. Otherwise the element text is parsed
		/// as an xs:duration, which replaces both the span and the precision. A null reader leaves
		/// the value unchanged.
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
				TdIntervalDayToHour tdIntervalDayToHour = ParseXml(reader.ReadElementString());

				// Assigns directly to the field because a default struct may not have an
				// initialized accessor yet.
				if (!this._internalAccessor.Initialized)
				{
					this._internalAccessor = new InternalTimeIntervalAccessor(tdIntervalDayToHour.InternalAccessor.Timespan, false);
				}
				else
				{
					this._internalAccessor.Timespan = tdIntervalDayToHour.InternalAccessor.Timespan;
				}

				_precision = tdIntervalDayToHour.Precision;
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);
		}

		/// <summary>
		/// The inverse of ReadXml. A null value is written as the xsi:nil attribute with no text.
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
		/// Tells the XML serializer that the schema type is xs:duration, which matches ToStringXml
		/// and ParseXml.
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
		/// Null is returned when the helper yields no span. Otherwise the result is built at the
		/// maximum precision, so a sum needing more day digits than either operand is not
		/// rejected.
		/// </summary>
		public static TdIntervalDayToHour operator +(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator +(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "left = {0} right = {1}", left, right);

			TdIntervalDayToHour result = Null;
			TimeSpan? timeSpan = TimeIntervalOperators.op_Add(left.InternalAccessor, right.InternalAccessor, _restrictionDelegate);

			if (timeSpan.HasValue)
			{
				result = new TdIntervalDayToHour(timeSpan.Value, MaxPrecision);
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator +(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalDayToHour operator -(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator -(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "left = {0} right = {1}", left, right);

			TdIntervalDayToHour result = Null;
			// Built at the maximum precision for the same reason as addition, since a difference
			// can be larger in magnitude than either operand.
			TimeSpan? timeSpan = TimeIntervalOperators.op_Subtract(left.InternalAccessor, right.InternalAccessor, _restrictionDelegate);

			if (timeSpan.HasValue)
			{
				result = new TdIntervalDayToHour(timeSpan.Value, MaxPrecision);
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator -(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalDayToHour operator *(TdIntervalDayToHour interval, int value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator *(TdIntervalDayToHour interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

			TdIntervalDayToHour result = Null;
			// A product can grow up to the range limit, so the result also takes the maximum
			// precision.
			TimeSpan? timeSpan = TimeIntervalOperators.op_Multiply(interval.InternalAccessor, value, _restrictionDelegate);

			if (timeSpan.HasValue)
			{
				result = new TdIntervalDayToHour(timeSpan.Value, MaxPrecision);
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator *(TdIntervalDayToHour interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalDayToHour operator *(int value, TdIntervalDayToHour interval)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator *(Int32 value, TdIntervalDayToHour interval)", 0, "value = {0} interval = {1}", value, interval);

			// Multiplication is commutative here, so this forwards to the interval-first overload.
			TdIntervalDayToHour result = interval * value;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator *(Int32 value, TdIntervalDayToHour interval)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalDayToHour operator /(TdIntervalDayToHour interval, int value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator /(TdIntervalDayToHour interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

			TdIntervalDayToHour result = Null;
			// Keeps the operand's precision, on the basis that dividing by an integer does not
			// increase the magnitude.
			TimeSpan? timeSpan = TimeIntervalOperators.op_Divide(interval.InternalAccessor, value, _restrictionDelegate);

			if (timeSpan.HasValue)
			{
				result = new TdIntervalDayToHour(timeSpan.Value, interval.Precision);
			}

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour operator /(TdIntervalDayToHour interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalDayToHour Add(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Add(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "left = {0} right = {1}", left, right);
					
			TdIntervalDayToHour result = left + right;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Add(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalDayToHour Subtract(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{

			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Subtract(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "left = {0} right = {1}", left, right);

			TdIntervalDayToHour result = left - right;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Subtract(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalDayToHour Multiply(TdIntervalDayToHour interval, int value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Multiply(TdIntervalDayToHour interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

			TdIntervalDayToHour result = interval * value;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Multiply(TdIntervalDayToHour interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalDayToHour Multiply(int value, TdIntervalDayToHour interval)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Multiply(Int32 value, TdIntervalDayToHour interval)", 0, "value = {0} interval = {1}", value, interval);

			TdIntervalDayToHour result = interval * value;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Multiply(Int32 value, TdIntervalDayToHour interval)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static TdIntervalDayToHour Divide(TdIntervalDayToHour interval, int value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Divide(TdIntervalDayToHour interval, Int32 value)", 0, "interval = {0} value = {1}", interval, value);

			TdIntervalDayToHour result = interval / value;

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static TdIntervalDayToHour Divide(TdIntervalDayToHour interval, Int32 value)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		#endregion

		#region Comparison operations

		public static bool operator >(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpGreaterThan(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator >=(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpGreaterThanOrEqual(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator >=(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator !=(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpNotEquals(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator !=(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator ==(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			// Uses the same equality as Equals, so == agrees with Equals, including how it treats
			// nulls.
			bool result = IntervalOperators<TdIntervalDayToHour>.Equals(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator ==(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator <(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpLessThan(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		public static bool operator <=(TdIntervalDayToHour left, TdIntervalDayToHour right)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalDayToHour left, TdIntervalDayToHour right)" , 0, "left = {0} right = {1}", left, right);

			bool result = IntervalOperators<TdIntervalDayToHour>.OpLessThanOrEqual(left, right);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static Boolean operator <=(TdIntervalDayToHour left, TdIntervalDayToHour right)", 0, "RETURN_VALUE={0}", result);
			return result;
		}

		#endregion

		#region Implicit and explicit operations

		/// <summary>
		/// Minutes and smaller units are dropped. A span outside plus or minus 9999 days 23 hours
		/// throws OverflowException.
		/// </summary>
		public static explicit operator TdIntervalDayToHour(TimeSpan value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalDayToHour(TimeSpan value)", 0, "value = {0}",  value);

			var dayHour = new TdIntervalDayToHour(value);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TdIntervalDayToHour(TimeSpan value)", 0, "RETURN_VALUE = {0}", dayHour);
			return dayHour;
		}

		/// <summary>
		/// Throws on Null instead of returning the stored zero span.
		/// </summary>
		public static explicit operator TimeSpan(TdIntervalDayToHour value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalDayToHour value)", 0, "value = {0}", value);

			if (value.IsNull)
			{
				throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdIntervalInvalidConversion")));
			}

			var retVal = value.InternalAccessor.Timespan;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static explicit operator TimeSpan(TdIntervalDayToHour value)", 0, "RETURN_VALUE = {0}", retVal);
            return retVal;
		}

		/// <summary>
		/// Widening conversions pass the span as-is, and a Null source converts to the Null of the
		/// target type.
		/// </summary>
		public static implicit operator TdIntervalDayToMinute(TdIntervalDayToHour value)
		{
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToMinute(TdIntervalDayToHour value)", 0, "value = {0}", value);

			var dayMinute = value.IsNull ? TdIntervalDayToMinute.Null : new TdIntervalDayToMinute(value.InternalAccessor.Timespan);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToMinute(TdIntervalDayToHour value)", 0, "RETURN_VALUE = {0}", dayMinute);
			return dayMinute;
		}

		public static implicit operator TdIntervalDayToSecond(TdIntervalDayToHour value)
		{
			Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalDayToHour value)", 0, "value = {0}", value);

			var dayToSecondVal = value.IsNull ? TdIntervalDayToSecond.Null : new TdIntervalDayToSecond(value.InternalAccessor.Timespan);

			Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, TypeName, "public static implicit operator TdIntervalDayToSecond(TdIntervalDayToHour value)", 0, "RETURN_VALUE = {0}",  dayToSecondVal);
			return dayToSecondVal;
		}
		#endregion
	}
}
