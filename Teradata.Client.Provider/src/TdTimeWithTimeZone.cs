using System;
using System.Text;
using System.Data.SqlTypes;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// Structure for the abstraction of ANSI TIME WITH TIME ZONE
	/// </summary>
	[Serializable]
	[XmlSchemaProvider("GetXmlSchema")]
	public struct TdTimeWithTimeZone : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdTimeWithTimeZone>, IEquatable<TdTimeWithTimeZone>
	{
		#region Private/Internal Fields
		private static int s_objectId;
		private int _objectId;
		private TimeSpan _internalTime;
		private TimeSpan _internalUtcOffset;
		private bool _isNull;
		private int _scale;
		private static readonly String[] DEFAULT_FORMAT =
			{ "{0:d2}:{1:d2}:{2:d2}{3}{4:00}:{5:00}",
				"{0:d2}:{1:d2}:{2:d2}.{3:d1}{4}{5:00}:{6:00}",
				"{0:d2}:{1:d2}:{2:d2}.{3:d2}{4}{5:00}:{6:00}",
				"{0:d2}:{1:d2}:{2:d2}.{3:d3}{4}{5:00}:{6:00}",
				"{0:d2}:{1:d2}:{2:d2}.{3:d4}{4}{5:00}:{6:00}",
				"{0:d2}:{1:d2}:{2:d2}.{3:d5}{4}{5:00}:{6:00}",
				"{0:d2}:{1:d2}:{2:d2}.{3:d6}{4}{5:00}:{6:00}"};
		#endregion

		#region Public Properties

		/// <summary>
		/// The max value for this structure.
		/// </summary>
		public static readonly TdTimeWithTimeZone MaxValue = new TdTimeWithTimeZone(DateTime.MaxValue.Hour, DateTime.MaxValue.Minute, DateTime.MaxValue.Second, 999999, 6, TdDateAndTimeUtil.ZERO_UTC_OFFSET);

		/// <summary>
		/// The min value for this structure.
		/// </summary>
		public static readonly TdTimeWithTimeZone MinValue = new TdTimeWithTimeZone(DateTime.MinValue.Hour, DateTime.MinValue.Minute, DateTime.MinValue.Second, 0, 6, TdDateAndTimeUtil.ZERO_UTC_OFFSET);

		/// <summary>
		/// The null value for this structure.
		/// </summary>
		public static readonly TdTimeWithTimeZone Null = new TdTimeWithTimeZone(true);

		#endregion

		#region Internal Properties

		/// <summary>
		/// The default identifier for this object which is shown in the traces.
		/// </summary>
		internal int ObjectId
		{
			get
			{
				// The id is assigned lazily on first trace. Because this is a struct, the id is
				// stored only in the copy the getter runs on; a copy taken earlier keeps 0 and
				// gets its own id later.
				if (this._objectId == 0)
				{
					// Interlocked keeps ids unique across threads.
					this._objectId = Interlocked.Increment(ref s_objectId);
				}
				return this._objectId;
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// The constructor for a null TdTimeWithTimeZone.
		/// </summary>
		/// <param name="isNull">True to define a "nulled" TdTimeWithTimeZone which represents NULL.</param>
		private TdTimeWithTimeZone (bool isNull)
		{
			this._isNull = isNull;
			this._internalTime = new TimeSpan(0, 0, 0);
			this._internalUtcOffset = new TimeSpan(0, 0, 0);
			this._objectId = 0;
			this._scale = 0;
		}

		/// <summary>
		/// The constructor for a null TdTimeWithTimeZone with a scale.
		/// </summary>
		/// <param name="isNull">True to define a "nulled" TdTimeWithTimeZone which represents NULL.</param>
		/// <param name="scale">The scale for the "nulled" object.</param>
		internal TdTimeWithTimeZone(bool isNull, int scale)
		{
			this._isNull = isNull;
			this._internalTime = new TimeSpan(0, 0, 0);
			this._internalUtcOffset = new TimeSpan(0, 0, 0);
			this._objectId = 0;
			this._scale = scale;
		}

		/// <summary>
		/// Internal constructor with no range checks. scaledSeconds is the whole
		/// seconds-plus-fraction in microseconds, and multiplying by 10 turns it into ticks. For
		/// example, 12.5 s arrives as 12500000 and becomes 125000000 ticks. The hour and minute are
		/// added as a TimeSpan with zero seconds, so the seconds part comes entirely from
		/// scaledSeconds.
		/// </summary>
		internal TdTimeWithTimeZone(int hour, int minute, int scaledSeconds, byte scale, TimeSpan utcOffset)
		{
			this._isNull = false;
			// Ticks are 100 ns, so one microsecond is 10 ticks. Without this factor the fraction
			// would come out ten times too small.
			scaledSeconds = scaledSeconds * 10;
			TimeSpan timespan = new TimeSpan(hour, minute, 0);
			this._internalTime = new TimeSpan(timespan.Ticks + scaledSeconds);
			this._internalUtcOffset = utcOffset;
			this._scale = scale;
			_objectId = 0;
		}

		/// <summary>
		/// The constructor for a TdTimeWithTimeZone with second precision.
		/// </summary>
		/// <param name="hour">The number of hours.</param>
		/// <param name="minute">The number of minutes.</param>
		/// <param name="second">The number of seconds.</param>
		public TdTimeWithTimeZone(int hour, int minute, int second)
			: this(hour, minute, second, 0, 0, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now))
		{ }

		/// <summary>
		/// The constructor for a TdTime with microsecond precision.
		/// </summary>
		/// <param name="hour">The number of hours.</param>
		/// <param name="minute">The number of minutes.</param>
		/// <param name="second">The number of seconds.</param>
		/// <param name="microsecond">The number of microseconds.</param>
		public TdTimeWithTimeZone(int hour, int minute, int second, int microsecond)
			: this(hour, minute, second, microsecond, 6, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now))
		{
			// Microsecond 0 means scale 0. Otherwise the scale is reduced to the significant
			// digits of the fraction, so 500000 µs gives scale 1.
			if (microsecond > 0)
			{
				this._scale = TdDateAndTimeUtil.CalculateScaleOfTimestamp(TdDateAndTimeUtil.CalculateFractionOfSecond(this._internalTime.Ticks));
			}
			else
			{
				this._scale = 0;
			}
		}

		/// <summary>
		/// The constructor for a TdTime with microsecond precision.
		/// </summary>
		/// <param name="hour">The number of hours.</param>
		/// <param name="minute">The number of minutes.</param>
		/// <param name="second">The number of seconds.</param>
		/// <param name="microsecond">The number of microseconds.</param>
		/// <param name="scale">The scaling factor [0,6].</param>
		public TdTimeWithTimeZone(int hour, int minute, int second, int microsecond, int scale)
			: this(hour, minute, second, microsecond, scale, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now))
		{ }

		/// <summary>
		/// The constructor for a TdTime with microsecond precision.
		/// </summary>
		/// <param name="hour">The number of hours.</param>
		/// <param name="minute">The number of minutes.</param>
		/// <param name="second">The number of seconds.</param>
		/// <param name="microsecond">The number of microseconds.</param>
		public TdTimeWithTimeZone(int hour, int minute, int second, int microsecond, TimeSpan utcOffset)
			: this(hour, minute, second, microsecond, 6, utcOffset)
		{
			if (microsecond > 0)
			{
				this._scale = TdDateAndTimeUtil.CalculateScaleOfTimestamp(TdDateAndTimeUtil.CalculateFractionOfSecond(this._internalTime.Ticks));
			}
			else
			{
				this._scale = 0;
			}
		}

		/// <summary>
		/// The constructor for a TdTime with microsecond precision.
		/// </summary>
		/// <param name="hour">The number of hours.</param>
		/// <param name="minute">The number of minutes.</param>
		/// <param name="second">The number of seconds.</param>
		/// <param name="microsecond">The number of microseconds.</param>
		/// <param name="scale">The scaling factor [0,6].</param>
		public TdTimeWithTimeZone(int hour, int minute, int second, int microsecond, int scale, TimeSpan utcOffset)
		{
			TdDateAndTimeUtil.AssertMicrosecond(microsecond, "TdTimeWithTimeZone");
			TdDateAndTimeUtil.AssertScale(scale, "TdTimeWithTimeZone");
			TdDateAndTimeUtil.AssertTimeComponents(hour, minute, second, "TdTimeWithTimeZone");
			TdDateAndTimeUtil.AssertUtcOffset(utcOffset);
			_objectId = 0;
			this._isNull = false;
			TimeSpan interval = new TimeSpan(hour, minute, second);
			// The fraction is added at the given scale before AssertTime checks the full time, so
			// a value that overflows past the day is rejected.
			long ticks = TdDateAndTimeUtil.AddFractionToTime(interval.Ticks, microsecond, scale, "TdTimeWithTimeZone");
			this._internalTime = new TimeSpan(ticks);
			TdDateAndTimeUtil.AssertTime(this._internalTime, "TdTimeWithTimeZone");
			this._internalUtcOffset = utcOffset;
			this._scale = scale;
		}

		/// <summary>
		/// The constructor for a TdTimeWithTimeZone.
		/// </summary>
		/// <param name="value">The time.</param>
		/// <param name="utcOffset">The UTC offset.</param>
		public TdTimeWithTimeZone(TimeSpan value, TimeSpan utcOffset)
		{
			TdDateAndTimeUtil.AssertTime(value, "TdTimeWithTimeZone");
			TdDateAndTimeUtil.AssertUtcOffset(utcOffset);
			_objectId = 0;
			_isNull = false;
			this._internalTime = value;
			// The scale is inferred from the significant fraction digits of the ticks. Ticks finer
			// than 1 µs affect this and are not dropped.
			long fractionalSeconds = TdDateAndTimeUtil.CalculateFractionOfSecond(value.Ticks);
			if (fractionalSeconds == 0)
			{
				this._scale = 0;
			}
			else
			{
				this._scale = TdDateAndTimeUtil.CalculateScaleOfTimestamp(fractionalSeconds);
			}
			this._internalUtcOffset = utcOffset;
		}

		/// <summary>
		/// The constructor for a TdTimeWithTimeZone.
		/// </summary>
		/// <param name="value">The time.</param>
		/// <param name="scale">The scaling factor [0,6].</param>
		public TdTimeWithTimeZone(TimeSpan value, int scale, TimeSpan utcOffset)
		{
			TdDateAndTimeUtil.AssertScale(scale, "TdTimeWithTimeZone");
			TdDateAndTimeUtil.AssertTime(value, "TdTimeWithTimeZone");
			TdDateAndTimeUtil.AssertUtcOffset(utcOffset);
			_objectId = 0;
			_isNull = false;
			this._internalTime = value;
			// The ticks are adjusted to the given scale, so the stored time may drop digits finer
			// than the scale.
			long ticks = TdDateAndTimeUtil.AdjustForScale(value.Ticks, scale);
			this._internalTime = new TimeSpan(ticks);
			this._internalUtcOffset = utcOffset;
			this._scale = scale;
		}
		#endregion

		#region Private Static Methods

		/// <summary>
		/// Will throw TdException if value is null.
		/// </summary>
		/// <param name="value">TdTimeWithTimeZone structure to check.</param>	
		private static void AssertIsNotNull(TdTimeWithTimeZone value)
		{
			/// Test if the value is null.
			if (value._isNull)
			{
				throw UtlTrace.TraceException(new TdException("TdDateAndTimeNull",
					typeof(TdTimeWithTimeZone).Name));
			}
		}
		#endregion

		#region INullable implementation

		/// <summary>
		/// IsNull - returns if the value is NULL
		/// </summary>
		public bool IsNull
		{
			get
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Boolean get_IsNull", ObjectId);
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Boolean get_IsNull", 0, "RETURN_VALUE = {0}", _isNull);
				return _isNull;
			}
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// The hours component of the time.
		/// </summary>
		public int Hour
		{
			get
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Hour", ObjectId);

				AssertIsNotNull(this);
				
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Hour", ObjectId, "RETURN_VALUE = {0}", _internalTime.Hours);
				return this._internalTime.Hours;
			}
		}

		/// <summary>
		/// The minutes component of the time.
		/// </summary>
		public int Minute
		{
			get
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Second", ObjectId);

				AssertIsNotNull(this);
				
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Second", ObjectId, "RETURN_VALUE = {0}", _internalTime.Minutes);
				return this._internalTime.Minutes;
			}
		}

		/// <summary>
		/// The seconds component of the time.
		/// </summary>
		public int Second
		{
			get
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Second", ObjectId);

				AssertIsNotNull(this);

				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Second", ObjectId, "RETURN_VALUE = {0}", _internalTime.Seconds);
				return this._internalTime.Seconds;
			}
		}

		/// <summary>
		/// The fractional microseconds component of the time.
		/// </summary>
		public int Microsecond
		{
			get
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Fraction", ObjectId);

				AssertIsNotNull(this);

				/// CalculateFractionOfSecond returns the fraction in ticks.
				long microseconds = TdDateAndTimeUtil.CalculateFractionOfSecond(_internalTime.Ticks) / 10l;
				
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Fraction", ObjectId, "RETURN_VALUE = {0}", microseconds);
				return (int)microseconds;
			}
		}

		/// <summary>
		/// UtcOffset - The UTC Offset.
		/// </summary>
		public TimeSpan UtcOffset
		{
			get
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public TimeSpan get_UtcOffset", ObjectId);

				AssertIsNotNull(this);

				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public TimeSpan get_UtcOffset", ObjectId, "return value = {0}", _internalUtcOffset);
				return _internalUtcOffset;
			}
		}

		/// <summary>
		/// Value - returns the DateTime as a string value.
		/// Will throw TdException if value is null.
		/// </summary>
		public string Value
		{
			get
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public DateTime Value", ObjectId);

				AssertIsNotNull(this);

				// ToString is used here, so the value follows the scale-based canonical text.
				String returnString = this.ToString();
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public DateTime Value", ObjectId, "RETURN VALUE = {0}", returnString);
				return returnString;
			}
		}

		/// <summary>
		/// Scale - The scale.
		/// </summary>
		public int Scale
		{
			get
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Scale", ObjectId);

				AssertIsNotNull(this);

				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public Int32 get_Scale", ObjectId, "return value = {0}", _scale);
				return _scale;
			}
		}
		#endregion

		#region Internal Properties

		/// <summary>
		/// InternalTime - The internal time representation.
		/// </summary>
		internal TimeSpan InternalTime
		{
			get
			{
				/// There are a number of external calls to this method so I am not logging traces for it.	
				return this._internalTime;
			}
		}

		internal int InternalScale
		{
			get
			{
				/// There are a number of external calls to this method so I am not logging traces for it.	
				return this._scale;
			}
		}
		#endregion

		#region Explicit conversions

		/// <summary>
		/// Explicit conversion of TdTimestampWithTimeZone to TdTimeWithTimeZone.
		/// </summary>
		/// <param name="value">The TdTimestampWithTimeZone</param>
		/// <returns>A new TdTimeWithTimeZone from the TdTimestampWithTimeZone</returns>
		public static explicit operator TdTimeWithTimeZone(TdTimestampWithTimeZone value)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static explicit operator TdTimeWithTimeZone(TdTimestampWithTimeZone value)", 0,
					"value = {0}", value);

			if (value.IsNull)
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public static explicit operator TdTimeWithTimeZone(TdTimestampWithTimeZone value)", 0,
						"return value is null");
				return Null;
			}

			TdTimeWithTimeZone retVal = new TdTimeWithTimeZone(value.Hour, value.Minute, value.Second, value.Microsecond, value.Scale, value.UtcOffset);
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static explicit operator TdTimeWithTimeZone(TdTimestampWithTimeZone value)", 0,
					"return value = {0}", retVal);
			return retVal;
		}

		/// <summary>
		/// Explicit conversion from TdTimeWithTimeZone to TdPeriodTimeWithTimeZone.
		/// </summary>
		/// <param name="value">The TdTimeWithTimeZone.</param>
		/// <returns>The corresponding TdPeriodTimeWithTimeZone.</returns>
		public static explicit operator TdPeriodTimeWithTimeZone(TdTimeWithTimeZone value)
		{
			try
			{
				// A period spans this time up to one granule at the same scale, for example 1 s at
				// scale 0 or 1 µs at scale 6. The scale indexes ONE_TIME_GRANULE. Range errors
				// from building the period are rewrapped as a period conversion error.
				return new TdPeriodTimeWithTimeZone(value, value + PeriodUtility.ONE_TIME_GRANULE[value.Scale]);
			}
			catch (ArgumentOutOfRangeException ae)
			{
				throw UtlTrace.TraceException(new TdException(ae, "TdPeriodBadConversion", "TdTime", "TdPeriodTime"));
			}
		}

		/// <summary>
		/// Explicit conversion from TimeSpan to TdTimeWithTimeZone.
		/// </summary>
		/// <param name="value">The TimeSpan.</param>
		/// <returns>The corresponding TdTimeWithTimeZone.</returns>
		public static explicit operator TdTimeWithTimeZone(TimeSpan value)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static explicit operator TdTimeWithTimeZone(TimeSpan value)", 0,
					"value = {0}", value);

			TdDateAndTimeUtil.AssertTime(value, "TdTimeWithTimeZone");
			// A TimeSpan carries no zone, so the current local offset is attached. The scale is
			// inferred as in the TimeSpan constructor.
			TdTimeWithTimeZone retVal = new TdTimeWithTimeZone(value, TimeZoneInfo.Local.GetUtcOffset(DateTime.Now));

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static explicit operator TdTimeWithTimeZone(TimeSpan value)", 0,
					"return value = {0}", retVal);
			return retVal;
		}

		public static explicit operator TdTime(TdTimeWithTimeZone value)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static explicit operator TdTime(TdTimeWithTimeZone value)", 0,
					"value = {0}", value);

			TdTime retVal;
			if (value.IsNull)
			{
				retVal = TdTime.Null;
			}
			else
			{
				// TdTime receives the UTC time, not the local wall time. 10:00+02:00 becomes
				// TdTime 08:00 with the same scale.
				retVal = new TdTime(value.ToUtcTime(), value._scale);
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static explicit operator TdTime(TdTimeWithTimeZone value)", 0,
					"return value = {0}", retVal);

			return retVal;
		}
		#endregion

		#region IConvertible Implementation

		/// <summary>
		/// GetTypeCode - Gets the Type code.
		/// </summary>
		/// <returns></returns>
		TypeCode IConvertible.GetTypeCode()
		{
			return TypeCode.Object;
		}

		/// <summary>
		/// ToBoolean -Converts the value of the current instance to an equivalent Boolean value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "Boolean")));
		}

		/// <summary>
		/// ToByte -Converts the value of the current instance to an equivalent Byte value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "Byte")));
		}

		/// <summary>
		/// ToChar - Converts the value of the current instance to an equivalent Char value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		char IConvertible.ToChar(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "Char")));
		}

		/// <summary>
		/// ToDateTime - Converts the value of the current instance to an equivalent DateTime value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "DateTime")));
		}

		/// <summary>
		/// ToDecimal - Converts the value of the current instance to an equivalent Decimal value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "Decimal")));
		}

		/// <summary>
		/// ToDouble - Converts the value of the current instance to an equivalent Double value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		double IConvertible.ToDouble(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "Double")));
		}

		/// <summary>
		/// ToInt16 - Converts the value of the current instance to an equivalent Int16 value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		short IConvertible.ToInt16(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "Int16")));
		}

		/// <summary>
		/// ToInt32 - Converts the value of the current instance to an equivalent Int32 value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		int IConvertible.ToInt32(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "Int32")));
		}

		/// <summary>
		/// ToInt64 - Converts the value of the current instance to an equivalent Int64 value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		long IConvertible.ToInt64(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "Int64")));
		}

		/// <summary>
		/// ToSByte - Converts the value of the current instance to an equivalent SByte value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "SByte")));
		}

		/// <summary>
		/// ToSingle - Converts the value of the current instance to an equivalent Single value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		float IConvertible.ToSingle(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "Single")));
		}

		/// <summary>
		/// ToType - Converts the value of the current instance to an equivalent stated type value.
		/// </summary>
		/// <param name="conversionType">Type to convert to</param>
		/// <param name="provider">Format specification</param>
		/// <returns>converted type</returns>
		Object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			if (conversionType == null)
			{
				throw UtlTrace.TraceException(
					new ArgumentNullException("conversionType"));
			}

			// Converting to this type returns a boxed copy, and converting to String uses the
			// provider overload. All other targets throw.
			if (conversionType == typeof(TdTimeWithTimeZone))
			{
				/// It will autobox when called via the interface.
				return this;
			}
			else if (conversionType == typeof(String))
			{
				return this.ToString(provider);
			}

			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", conversionType.FullName)));
		}

		/// <summary>
		/// ToUInt16 - Converts the value of the current instance to an equivalent UInt16 value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		UInt16 IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "UInt16")));
		}

		/// <summary>
		/// ToUInt32 - Converts the value of the current instance to an equivalent UInt32 value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		UInt32 IConvertible.ToUInt32(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "UInt32")));
		}

		/// <summary>
		/// ToUInt64 - Converts the value of the current instance to an equivalent UInt64 value.
		/// </summary>
		/// <param name="provider">Format specification</param>
		/// <returns>unsuported conversion</returns>
		UInt64 IConvertible.ToUInt64(IFormatProvider provider)
		{
			throw UtlTrace.TraceException(
				new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "TdTimeWithTimeZone", "UInt64")));
		}
		#endregion

		#region Object comparison/equality methods

		/// <summary>
		/// Compares two TdTimeWithTimeZone structures. The result specifies whether this structure is equal, less 
		/// than or greater than the other TdTimeWithTimeZone. IsNull evaluates TRUE for two null structures
		/// </summary>
		/// <param name="other">An TdTimeWithTimeZone structure to compare to this instance.</param>
		/// <returns>A 32-bit signed integer that indicates the lexical relationship between the two comparands.</returns>
		/// <value>-1 if this structure is less than the other TdTimeWithTimeZone structure.
		/// -1 if this structure is null and the other is not.
		///  0 if this structure is equal to the other TdTimeWithTimeZone structure.
		///  0 if this structure and other are both null.
		///  1 if this structure is greater than the other TdTimeWithTimeZone structure.
		///  1 if the other structure is null.</value>
		public int CompareTo(TdTimeWithTimeZone other)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Int32 CompareTo(TdTimeWithTimeZone other)", ObjectId,
					"other={0}", other);

			Int32 returnValue = 0;
			// Two nulls compare equal and a null sorts below any value. This gives Equals and ==
			// their null-equals-null behaviour.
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
			else
			{
				/// Lets expand these onto the stack so that the calculations under the < and > do not have to convert on every operation.
				TimeSpan thistimespan = this.ToUtcTime();
				TimeSpan othertimespan = other.ToUtcTime();
				if (thistimespan == othertimespan)
				{
					returnValue = 0;
				}
				else if (thistimespan > othertimespan)
				{
					returnValue = 1;
				}
				else
				{
					returnValue = -1;
				}
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Int32 CompareTo(TdTimeWithTimeZone other)", ObjectId,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// Compares two TdTimeWithTimeZone structures. The result specifies whether this structure is equal, less 
		/// than or greater than the other TdTimeWithTimeZone. IsNull evaluates TRUE for two null structures.
		/// </summary>
		/// <param name="obj">An TdTimeWithTimeZone structure to compare to this instance.</param>
		/// <returns>A 32-bit signed integer that indicates the lexical relationship between the two comparands.</returns>
		/// <value>-1 if this structure is less than the other TdTimeWithTimeZone structure
		/// -1 if this structure is null and the other is not
		///  0 if this structure is equal to the other TdTimeWithTimeZone structure.
		///  0 if this structure and other are both null.
		///  1 if this structure is greater than the other TdTimeWithTimeZone structure.
		///  1 if the other structure is null.</value>
		public int CompareTo(object obj)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Int32 CompareTo(Object obj)", ObjectId, "obj={0}", obj);

			Int32 returnValue;
			if (obj == null)
			{
				returnValue = 1;
			}
			else if (obj is TdTimeWithTimeZone)
			{
				TdTimeWithTimeZone target = (TdTimeWithTimeZone)obj;
				returnValue = this.CompareTo(target);
			}
			else
			{
				throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdInvalidType",
					"TdTimeWithTimeZone")));
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Int32 CompareTo(Object obj)", ObjectId, 
					"RETURN_VALUE={0}", returnValue);
			
			return returnValue;
		}

		/// <summary>
		/// Returns the hash code of this TdTimeWithTimeZone.
		/// </summary>
		/// <returns>0 for a null TdTimeWithTimeZone, otherwise the hash code of the UTC time.</returns>
		public override int GetHashCode()
		{
			if (this.IsNull)
			{
				return 0;
			}

			// The hash uses the UTC time, not the local time and offset. Values that compare equal
			// across different offsets therefore hash equal, which keeps GetHashCode consistent
			// with Equals.
			return this.ToUtcTime().GetHashCode();
		}

		/// <summary>
		/// Compares two TdTimeWithTimeZones for equality.
		/// </summary>
		/// <param name="obj">The TdTimeWithTimeZone to compare to this.</param>
		/// <returns>True if the two TdTimeWithTimeZones have the same value, false if not.</returns>
		/// <remarks>Two TdTimestamps that are both null (IsNull) are equal.</remarks>
		public override bool Equals(object obj)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Boolean Equals(Object obj)", ObjectId, "obj={0}", obj);

			bool returnValue;
			if (obj is TdTimeWithTimeZone)
			{
				TdTimeWithTimeZone target = (TdTimeWithTimeZone)obj;
				returnValue = this.CompareTo(target) == 0;
			}
			else
			{
				returnValue = false;
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Boolean Equals(Object obj)", ObjectId,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// Compares two TdTimeWithTimeZones structures for equality.
		/// </summary>
		/// <param name="other">The TdTimeWithTimeZone to compare to this.</param>
		/// <returns>True if the two TdTimeWithTimeZones have the same value, false if not.</returns>
		/// <remarks>Two TdTimeWithTimeZones that are both null (IsNull) are equal.</remarks>
		public bool Equals(TdTimeWithTimeZone other)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Boolean Equals(TdTimeWithTimeZone other)", ObjectId, "other={0}", other);

			bool returnValue = this.CompareTo(other) == 0;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Boolean Equals(TdTimeWithTimeZone other)", ObjectId,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}
		#endregion

		#region Static comparison/equality methods

		/// <summary>
		/// Compares two TdTimeWithTimeZone structures. The result specifies whether this structure is equal, less 
		/// than or greater than the other TdTimeWithTimeZone. IsNull evaluates TRUE for two null structures.
		/// </summary>
		/// <param name="left">An TdTimeWithTimeZone structure to compare to this instance.</param>
		/// <param name="right">An TdTimeWithTimeZone structure to compare to this instance.</param>
		/// <returns>A 32-bit signed integer that indicates the lexical relationship between the two comparands.</returns>
		/// <value>-1 if <paramref name="left"/> is less than the <paramref name="right"/> TdTimeWithTimeZone.
		/// -1 if <paramref name="left"/> is null and the <paramref name="right"/> TdTimeWithTimeZone is not.
		///  0 if <paramref name="left"/> is equal to the <paramref name="right"/> TdTimeWithTimeZone.
		///  0 if <paramref name="left"/> and <paramref name="right"/> are both null TdTimeWithTimeZones.
		///  1 if <paramref name="left"/> is greater than the <paramref name="right"/> TdTimeWithTimeZone.
		///  1 if the <paramref name="right"/> TdTimeWithTimeZone is null.</value>
		public static int Compare(TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Int32 Compare(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			int returnValue = left.CompareTo(right);

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"Static Int32 Compare(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// Compares two TdTimeWithTimeZones for equality.
		/// </summary>
		/// <param name="left">An TdTimeWithTimeZone to compare to the <paramref name="right"/> TdTimeWithTimeZone.</param>
		/// <param name="right">An TdTimeWithTimeZone to compare to the <paramref name="left"/> TdTimeWithTimeZone.</param>
		/// <returns>True if the the <paramref name="left"/> and <paramref name="right"/> TdTimeWithTimeZones are equal.
		/// False if the the <paramref name="left"/> and <paramref name="right"/> TdTimeWithTimeZones are not equal.</returns>
		public static bool Equals(TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimeWithTimeZone", "Static Boolean Equals(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool returnValue = left.CompareTo(right) == 0;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"Static Boolean Equals(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// Compares two TdTimeWithTimeZones for inequality.
		/// </summary>
		/// <param name="left">An TdTimeWithTimeZone to compare to the <paramref name="right"/> TdTimeWithTimeZone.</param>
		/// <param name="right">An TdTimeWithTimeZone to compare to the <paramref name="left"/> TdTimeWithTimeZone.</param>
		/// <returns>True if the the <paramref name="left"/> and <paramref name="right"/> TdTimeWithTimeZones are not equal.
		/// False if the the <paramref name="left"/> and <paramref name="right"/> TdTimeWithTimeZones are equal.</returns>
		public static bool NotEquals(TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimeWithTimeZone", "Static Boolean NotEquals(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool returnValue = left.CompareTo(right) != 0;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"Static Boolean NotEquals(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// This method compares if a given TdTimeWithTimeZone is greater than another one.
		/// </summary>
		/// <param name="left">Variable on the left of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <param name="right">Variable on the right of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <returns>True if the left TdTimeWithTimeZone is greater than the right TdTimeWithTimeZone, False if not.</returns>
		/// <remarks>IMPORTANT: This method is left in the class just to be compatible with .NET version of Core Provider.
		/// It is already implemented as an operator in this structure and we should use it instead.</remarks>
		public static bool GreaterThan(TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimeWithTimeZone", "Static Boolean GreaterThan(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool retVal = left > right;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"Static Boolean GreaterThan(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", retVal);
			return retVal;
		}

		/// <summary> 
		/// This method compares if a given TdTimeWithTimeZone is greater than or equal to another one.
		/// </summary>
		/// <param name="left">Variable on the left of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <param name="right">Variable on the right of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <returns>True if the left TdTimeWithTimeZone is greater than or equal to the right TdTimeWithTimeZone, False if not.</returns>
		/// <remarks>IMPORTANT: This method is left in the class just to be compatible with .NET version of Core Provider.
		/// It is already implemented as an operator in this structure and we should use it instead.</remarks>
		public static bool GreaterThanOrEqual(TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimeWithTimeZone", "Static Boolean GreaterThanOrEqual(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool retVal = left >= right;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"Static Boolean GreaterThanOrEqual(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", retVal);
			return retVal;
		}

		/// <summary>
		/// This method compares if a given TdTimeWithTimeZone is less than another one
		/// </summary>
		/// <param name="left">Variable on the left of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <param name="right">Variable on the right of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <returns>True if the left TdTimeWithTimeZone is less than the right TdTimeWithTimeZone, False if not.</returns>
		/// <remarks>IMPORTANT: This method is left in the class just to be compatible with .NET version of Core Provider.
		/// It is already implemented as an operator in this structure and we should use it instead.</remarks>
		public static bool LessThan(TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimeWithTimeZone", "Static Boolean LessThan(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool retVal = left < right;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"Static Boolean LessThan(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", retVal);
			return retVal;
		}

		/// <summary>
		/// This method compares if a given TdTimeWithTimeZone is less than or equal to another one
		/// </summary>
		/// <param name="left">Variable on the left of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <param name="right">Variable on the right of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <returns>True if the left TdTimeWithTimeZone is less than or equal to the right TdTimeWithTimeZone, False if not.</returns>
		/// <remarks>IMPORTANT: This method is left in the class just to be compatible with .NET version of Core Provider.
		/// It is already implemented as an operator in this structure and we should use it instead.</remarks>
		public static bool LessThanOrEqual(TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimeWithTimeZone", "Static Boolean LessThanOrEqual(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool retVal = left <= right;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"Static Boolean LessThanOrEqual(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", retVal);
			return retVal;
		}

		/// <summary>
		/// Compares two TdTimeWithTimeZones for equality.
		/// </summary>
		/// <param name="left">An TdTimeWithTimeZone to compare to the <paramref name="right"/> TdTimeWithTimeZone.</param>
		/// <param name="right">An TdTimeWithTimeZone to compare to the <paramref name="left"/> TdTimeWithTimeZone.</param>
		/// <returns>True if the the <paramref name="left"/> and <paramref name="right"/> TdTimeWithTimeZones are equal.
		/// False if the the <paramref name="left"/> and <paramref name="right"/> TdTimeWithTimeZones are not equal.</returns>
		public static bool operator == (TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZones",
					"Static Boolean operator ==(TdTimeWithTimeZones left, TdTimeWithTimeZones right)", 0,
					"left={0} right={1}", left, right);

			bool returnValue = left.CompareTo(right) == 0;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZones",
					"Static Boolean operator ==(TdTimeWithTimeZones left, TdTimeWithTimeZones right)", 0,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// Compares two TdTimeWithTimeZones for inequality.
		/// </summary>
		/// <param name="left">An TdTimeWithTimeZone to compare to the <paramref name="right"/> TdTimeWithTimeZone.</param>
		/// <param name="right">An TdTimeWithTimeZone to compare to the <paramref name="left"/> TdTimeWithTimeZone.</param>
		/// <returns>True if the the <paramref name="left"/> and <paramref name="right"/> TdTimeWithTimeZones are not equal.
		/// False if the the <paramref name="left"/> and <paramref name="right"/> TdTimeWithTimeZones are equal.</returns>
		public static bool operator != (TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator !=(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool returnValue = left.CompareTo(right) != 0;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator !=(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// This method compares if a given TdTimeWithTimeZone is greater than another one.
		/// </summary>
		/// <param name="left">Variable on the left of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <param name="right">Variable on the right of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <returns>True if the left TdTimeWithTimeZone is greater than the right TdTimeWithTimeZone, False if not.</returns>
		public static bool operator > (TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator >(TdTimeWithTimeZone left, TdTimeWithTimeZone right)" , 0,
					"left={0} right={1}", left, right);

			bool returnValue;
			// Ordering operators return false whenever either side is null, unlike CompareTo,
			// which places null first. As a result, both a < b and a >= b can be false for the
			// same pair.
			if (left.IsNull || right.IsNull)
			{
				returnValue = false;
			}
			else
			{
				returnValue = 1 == left.CompareTo(right);
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator >(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// This method compares if a given TdTimeWithTimeZone is greater than or equal to another one.
		/// </summary>
		/// <param name="left">Variable on the left of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <param name="right">Variable on the right of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <returns>True if the left TdTimeWithTimeZone is greater than or equal to the right TdTimeWithTimeZone, False if not.</returns>
		public static bool operator >= (TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator >=(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool returnValue;
			if (left.IsNull || right.IsNull)
			{
				returnValue = false;
			}
			else
			{
				// This is written as "not less than", so it relies on CompareTo returning exactly
				// -1, 0 or 1. A comparer returning other magnitudes would break it.
				returnValue = !(-1 == left.CompareTo(right));
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator >=(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// This method compares if a given TdTimeWithTimeZone is less than another one
		/// </summary>
		/// <param name="left">Variable on the left of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <param name="right">Variable on the right of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <returns>True if the left TdTimeWithTimeZone is less than the right TdTimeWithTimeZone, False if not.</returns>
		public static bool operator < (TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator <(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool returnValue;
			if (left.IsNull || right.IsNull)
			{
				returnValue = false;
			}
			else
			{
				returnValue = -1 == left.CompareTo(right);
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator <(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}

		/// <summary>
		/// This method compares if a given TdTimeWithTimeZone is less than or equal to another one
		/// </summary>
		/// <param name="left">Variable on the left of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <param name="right">Variable on the right of the operator (TdTimeWithTimeZone) used in the comparison.</param>
		/// <returns>True if the left TdTimeWithTimeZone is less than or equal to the right TdTimeWithTimeZone, False if not.</returns>
		public static bool operator <= (TdTimeWithTimeZone left, TdTimeWithTimeZone right)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator <=(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"left={0} right={1}", left, right);

			bool returnValue;
			if (left.IsNull || right.IsNull)
			{
				returnValue = false;
			}
			else
			{
				// This is "not greater than" and relies on CompareTo returning exactly 1 for
				// greater.
				returnValue = !(1 == left.CompareTo(right));
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "Static Boolean operator <=(TdTimeWithTimeZone left, TdTimeWithTimeZone right)", 0,
					"RETURN_VALUE={0}", returnValue);

			return returnValue;
		}
		#endregion

		#region Operators/Methods

		/// <summary>
		/// Add the span to this time.
		/// </summary>
		/// <param name="timeSpan">The timespan to add.</param>
		/// <returns>The resulting time.  Null if any inputs are null.</returns>
		public TdTimeWithTimeZone Add(TimeSpan timeSpan)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone Add(TimeSpan timeSpan)", ObjectId,
					"timeSpan = {0}", timeSpan.ToString());

			if (this._isNull)
			{
				if(Logger.Instance != null) 
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public TdTimeWithTimeZone Add(TimeSpan timeSpan)", ObjectId,
						"return value is Null");
				return Null;
			}

			TdTimeWithTimeZone tempTime = this + timeSpan;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone Add(TimeSpan timeSpan)", ObjectId,
					"return value = {0}", tempTime);
			return tempTime;
		}

		/// <summary>
		/// Add the given interval to this time.
		/// </summary>
		/// <param name="interval">The interval to add.</param>
		/// <returns>The resulting time.  Null if any inputs are null.</returns>
		public TdTimeWithTimeZone Add(TdIntervalDayToSecond interval)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone Add(TdIntervalDayToSecond interval)", ObjectId,
					"interval = {0}", interval);

			TdTimeWithTimeZone tempTime = Null;
			if (!this.IsNull && !interval.IsNull)
			{
				// The interval is applied through its TimeSpan, so days in it wrap away after
				// normalization.
				tempTime = this + interval.InternalTimespan;
			}
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone Add(TdIntervalDayToSecond interval)", ObjectId,
					"return value = {0}", tempTime);
			return tempTime;
		}

		/// <summary>
		/// Subtract the span from this time.
		/// </summary>
		/// <param name="timeSpan">The timespan to subtract.</param>
		/// <returns>The resulting time.  Null if any inputs are null.</returns>
		public TdTimeWithTimeZone Subtract(TimeSpan timeSpan)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone Subtract(TimeSpan timeSpan)", ObjectId,
					"timeSpan = {0}", timeSpan.ToString());
	
			if (this._isNull)
			{
				if(Logger.Instance != null) 
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public TdTimeWithTimeZone Subtract(TimeSpan timeSpan)", ObjectId,
						"return value is Null");
				return Null;
			}

			TdTimeWithTimeZone tempTime = this - timeSpan;

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone Subtract(TimeSpan timeSpan)", ObjectId,
					"return value = {0}", tempTime);
			return tempTime;
		}

		/// <summary>
		/// Subtract the given interval from this time.
		/// </summary>
		/// <param name="interval">The interval to subtract.</param>
		/// <returns>The resulting time.  Null if any inputs are null.</returns>
		public TdTimeWithTimeZone Subtract(TdIntervalDayToSecond interval)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone Subtract(TdIntervalDayToSecond interval)", ObjectId,
					"interval = {0}", interval);
	
			TdTimeWithTimeZone tempTime = Null;
			if (!this.IsNull && !interval.IsNull)
			{
				tempTime = this - interval.InternalTimespan;
			}
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone Subtract(TdIntervalDayToSecond interval)", ObjectId,
					"return value = {0}", tempTime);
			return tempTime;
		}

		/// <summary>
		/// Addition operator overload to add a TimeSpan to a TdTimeWithTimeZone
		/// </summary>
		/// <param name="time">The time structure.</param>
		/// <param name="span">The TimeSpan to add.</param>
		/// <returns>the sum of time and span. Null if any inputs are null.</returns>
		public static TdTimeWithTimeZone operator + (TdTimeWithTimeZone time, TimeSpan span)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone operator +(TdTimeWithTimeZone time, TimeSpan span)", 0,
					"time = {0}, span = {1}", time, span.ToString());
			
			if (time._isNull)
			{
				if(Logger.Instance != null)
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", "public static TdTimeWithTimeZone operator +(TdTimeWithTimeZone time, TimeSpan span)", 0,
						"return value is Null");
				return Null;
			}

			// The sum is formed on the local wall time, and the offset is carried over unchanged.
			// NormalizeTime then brings it back into a single day, so for example 23:30 plus 1 h
			// gives 00:30 at the same offset.
			TimeSpan tempTimeSpan = TdDateAndTimeUtil.AddTimeSpanToTime(time._internalTime, span);
			// The original scale is kept. The scale-taking constructor then adjusts the ticks for
			// that scale, so any finer fraction in the span is not kept beyond the original scale.
			TdTimeWithTimeZone newTdTime = new TdTimeWithTimeZone(TdDateAndTimeUtil.NormalizeTime(tempTimeSpan), time.Scale, time._internalUtcOffset);

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone operator +(TdTimeWithTimeZone time, TimeSpan span)", 0,
					"return value = {0}", newTdTime);
			return newTdTime;
		}

		public static TdTimeWithTimeZone operator + (TdTimeWithTimeZone time, TdIntervalDayToSecond interval)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone operator +(TdTimeWithTimeZone time, TdIntervalDayToSecond interval)", 0,
					"time = {0}, interval = {1}", time, interval);

			TdTimeWithTimeZone retVal = Null;

			if (!time._isNull && !interval.IsNull)
			{
				// Null on either side gives Null rather than throwing.
				retVal = time + interval.InternalTimespan;
			}
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone operator +(TdTimeWithTimeZone time, TdIntervalDayToSecond interval)", 0,
					"return value = {0}", retVal);
			return retVal;
		}

		public static TdTimeWithTimeZone operator + (TdIntervalDayToSecond interval, TdTimeWithTimeZone time)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone operator +(TdIntervalDayToSecond interval, TdTimeWithTimeZone time)", 0,
					"interval = {0}, time = {1}", interval, time);

			TdTimeWithTimeZone retVal = Null;

			if (!time._isNull && !interval.IsNull)
			{
				retVal = time + interval.InternalTimespan;
			}
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone operator +(TdIntervalDayToSecond interval, TdTimeWithTimeZone time)", 0,
					"return value = {0}", retVal);
			return retVal;
		}

		/// <summary>
		/// Subtraction operator overload to subtract a TimeSpan to a TdTimeWithTimeZone
		/// </summary>
		/// <param name="time">The time structure.</param>
		/// <param name="span">The TimeSpan to subtract.</param>
		/// <returns>the difference of time and span, Null if any inputs are null.</returns>
		public static TdTimeWithTimeZone operator - (TdTimeWithTimeZone time, TimeSpan span)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", " public static TdTimeWithTimeZone operator -(TdTimeWithTimeZone time, TimeSpan span)", 0,
					"time = {0}, span = {1}", time, span.ToString());

			if (time._isNull)
			{
				if(Logger.Instance != null) 
					Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
						"TdTimeWithTimeZone", " public static TdTimeWithTimeZone operator -(TdTimeWithTimeZone time, TimeSpan span)", 0,
						"return value is Null");
				return Null;
			}

			// This mirrors the + operator. The offset is unchanged and the result is wrapped into
			// one day, so 00:30 minus 1 h gives 23:30.
			TimeSpan tempTimeSpan = TdDateAndTimeUtil.SubtractTimeSpanFromTime(time._internalTime, span);
			TdTimeWithTimeZone newTdTime = new TdTimeWithTimeZone(TdDateAndTimeUtil.NormalizeTime(tempTimeSpan), time.Scale, time._internalUtcOffset);

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", " public static TdTimeWithTimeZone operator -(TdTimeWithTimeZone time, TimeSpan span)", 0,
					"return value = {0}", tempTimeSpan);
			return newTdTime;
		}
		
		/// <summary>
		/// Subtraction operator overload to subtract two TdTimeWithTimeZone
		/// </summary>
		/// <param name="leftOperand">The value from which to subtract.</param>
		/// <param name="rightOperand">The value to subtract (the subtrahend).</param>
		/// <returns>A TimeSpan value representing the time interval between leftOperand and rightOperand.</returns>
		public static TimeSpan operator - (TdTimeWithTimeZone leftOperand, TdTimeWithTimeZone rightOperand)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TimeSpan operator -(TdTimeWithTimeZone leftOperand, TdTimeWithTimeZone rightOperand)",  0,
					"leftOperand = {0}, rightOperand = {1}", leftOperand, rightOperand);
			//Throw an argument exception if the argument is null
			if(leftOperand._isNull || rightOperand._isNull)
			{
				throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeNullArgument")));
			}
	
			TimeSpan retVal = leftOperand.ToUtcTime() - rightOperand.ToUtcTime();
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"public static TimeSpan operator -(TdTimeWithTimeZone leftOperand, TdTimeWithTimeZone rightOperand)", 0,
					"return value = {0}", retVal);
			return retVal;
		}

		/// <summary>
		/// Subtraction operator overload to subtract a TimeSpan to a TdTimeWithTimeZone
		/// </summary>
		/// <param name="time">The time structure.</param>
		/// <param name="span">The TdIntervalDayToSecond to subtract.</param>
		/// <returns>the difference of time and span, Null if any inputs are null.</returns>
		public static TdTimeWithTimeZone operator - (TdTimeWithTimeZone time, TdIntervalDayToSecond interval)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone operator -(TdTimeWithTimeZone time, TdIntervalDayToSecond interval)", 0,
					"time = {0}, interval = {1}", time, interval);

			TdTimeWithTimeZone retVal = Null;
			if (!time._isNull && !interval.IsNull)
			{
				retVal = time - interval.InternalTimespan;
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone operator -(TdTimeWithTimeZone time, TdIntervalDayToSecond interval)", 0,
					"return value = {0}", retVal);
			return retVal;
		}

		/// <summary>
		/// ToUtcTime - Converts the time to UTC time.
		/// Will throw a TdException if value is null.
		/// </summary>
		/// <returns>The time in UTC.</returns>
		public TimeSpan ToUtcTime()
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TimeSpan ToUtcTime()", ObjectId);

			AssertIsNotNull(this);

			// The local wall time minus the offset gives UTC, and the result can fall outside one
			// day. For example, 01:00 at +05:00 gives -04:00, and 23:00 at -03:00 gives 26:00.
			TimeSpan tempTS = this._internalTime - this._internalUtcOffset;
			TimeSpan retVal;

			/// Preserving the sign in the timespan.
			if (tempTS.Ticks >= 0)
			{
				// A non-negative result of one day or more has wrapped past midnight, so one day
				// of ticks is removed. 26:00 becomes 02:00. Offsets are asserted on construction,
				// so a single subtraction is assumed to bring the value back into range.
				if (tempTS.Days > 0)
				{
					retVal = new TimeSpan(tempTS.Ticks - TdDateAndTimeUtil.TICKS_IN_DAY);
				}
				else
				{
					retVal = tempTS;
				}
			}
			else
			{
				// A negative result is wrapped forward by one day. -04:00 becomes 20:00.
				// Comparison, hashing and the TdTime conversion all depend on this value lying
				// within one day.
				retVal = new TimeSpan(TdDateAndTimeUtil.TICKS_IN_DAY + tempTS.Ticks);
			}
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TimeSpan ToUtcTime()", ObjectId, "return value = {0}", retVal.ToString());
			return retVal;
		}

		/// <summary>
		/// Converts this object into a time based upon the provided offset.
		/// </summary>
		/// <param name="newUtcOffset">The new offset to use to caculate this time.</param>
		/// <returns>This object shifted to the new time zone.</returns>
		public TdTimeWithTimeZone ToTimeZone(TimeSpan newUtcOffset)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone ToTimeZone(TimeSpan newUtcOffset)", ObjectId,
					"newTimeZone = {0}", newUtcOffset);

			// The new offset goes through the same check as the constructors' offsets before any
			// arithmetic is done.
			AssertIsNotNull(this);
			TdDateAndTimeUtil.AssertUtcOffset(newUtcOffset);

			// Moving to the new zone shifts the wall time by the difference between the offsets
			// while keeping the same instant. For example, 10:00+02:00 to +05:00 adds 3 h and
			// gives 13:00+05:00, which is then wrapped into one day.
			TimeSpan utcOffsetDiff = newUtcOffset - this.UtcOffset;
			TdTimeWithTimeZone returnValue = new TdTimeWithTimeZone(TdDateAndTimeUtil.NormalizeTime(this._internalTime + utcOffsetDiff), this.Scale, newUtcOffset);

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public TdTimeWithTimeZone ToTimeZone(TimeSpan newUtcOffset)", ObjectId,
					"return value = {0}", returnValue);
			return returnValue;
		}
		#endregion

		#region ToString
		/// <summary>
		/// ToString - Converts the value of this instance to its equivalent string representation.
		/// </summary>
		/// <returns>String value</returns>
		public override string ToString()
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public override string ToString()", ObjectId);

			string strValue;

			/// Test if the value is null.
			if (_isNull)
			{
				strValue = StringTable.Instance.GetString("TdNumerics_NULL_String");
			}
			else
			{
				strValue = this.ToStringInternal();
			}
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public override string ToString()", ObjectId, "return value = {0}", strValue);
			return strValue;
		}

		/// <summary>
		/// ToString - Converts the value of this instance to its equivalent string representation.
		/// </summary>
		/// <param name="provider">You can pass a specific culture provider for delivering a different result in that specific culture.</param>
		/// <returns>string value</returns>
		public string ToString(IFormatProvider provider)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public String ToString(IFormatProvider provider)", ObjectId);

			string strValue = this.ToString((string)null, provider);
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public String ToString(IFormatProvider provider)", ObjectId, "return value = {0}", strValue);
			return strValue;
		}

		/// <summary>
		/// ToString - Converts the value of this instance to its equivalent Teradata Time literal representation.
		/// </summary>
		/// <param name="format">Accepts "G" or "L" for Teradata Time literal, "T" or "t" for System.DateTime interpretation formats.</param>
		/// <returns>Ansi TIME value</returns>
		public string ToString(string format)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public String ToString(String format)", ObjectId, "format = {0}", format);

			string strValue = this.ToString(format, null);
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public String ToString(String format)", ObjectId, "return value = {0}", strValue);
			return strValue;
		}

		/// <summary>
		/// ToString - Converts the value of this instance to its equivalent Teradata Time literal representation or
		/// using the specified provider.
		/// </summary>
		/// <param name="format">Accepts "G" or "L" for Teradata Time literal, "T" or "t" for System.DateTime interpretation formats</param>
		/// <param name="formatProvider">IFormatProvider value for culture specific interpretation.</param>
		/// <returns>string value</returns>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public String ToString(String format, IFormatProvider formatProvider)",
					ObjectId, "formatProvider = {0}", format);

			// A null or empty format means 'G'. Only the first character is checked, so any string
			// starting with G, L, l, t or T passes this switch.
			char formatCode = string.IsNullOrEmpty(format) ? 'G' : format[0];

			switch (formatCode)
			{
				case 'G':
				case 'L':
				case 'l':
				case 't':
				case 'T':
					// Lowercase 'g' is not accepted even though 'l' is.
					break;
				default:
					throw UtlTrace.TraceException(
						new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
			}

			string returnValue;

			/// Test if the value is null.
			if (_isNull)
			{
				returnValue = StringTable.Instance.GetString("TdNumerics_NULL_String");
			}
			else
			{
				switch (formatCode)
				{
					case 'L':
					case 'l':
						// 'L' wraps the canonical text in TIME'...', which is the literal form
						// Parse strips off again.
						returnValue = string.Format(CultureInfo.InvariantCulture, "TIME'{0}'", this.ToStringInternal());
						break;
					case 't':
					case 'T':
					// For 't'/'T' the whole format string goes to DateTime.ToString with the
					// current culture, and the offset is not written. The provider argument is not
					// used on this path. The local time becomes a DateTime on day one of year one.
					returnValue = (new DateTime(this._internalTime.Ticks)).ToString(format, CultureInfo.CurrentCulture);
						break;
					default:
						returnValue = this.ToStringInternal();
						break;
				}
			}
	
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public String ToString(String format, IFormatProvider formatProvider)", ObjectId,
					"return value = {0}", returnValue);
			return returnValue;
		}
		#endregion

		#region Parse and try parse

		/// <summary>
		/// Converts the specified string representation of a TdTimeWithTimeZone to its TdTimeWithTimeZone equivalent using the default DateTimeFormat.
		/// A return value indicates whether the conversion succeeded or failed.
		/// </summary>
		/// <param name="value">The string representation to convert.</param>
		/// <returns>A TdTimeWithTimeZone object that contains the value parsed from the given value.</returns>
		public static TdTimeWithTimeZone Parse(string value)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone Parse(String value)", 0,
					"value = {0}", value);

			TdTimeWithTimeZone retVal = Parse(value, DateTimeFormatInfo.CurrentInfo);

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone Parse(String value)", 0,
					"return value = {0}", retVal);
			return retVal;
		}

		/// <summary>
		/// Converts the specified string representation of a TdTimeWithTimeZone using the given format provider to its InternalTime equivalent.
		/// </summary>
		/// <param name="value">The string representation to convert.</param>
		/// <param name="provider">Format provider to use.</param>
		/// <returns>A TdTimeWithTimeZone object that contains the value parsed from the given value.</returns>
		public static TdTimeWithTimeZone Parse(String value, IFormatProvider provider)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone Parse(String value, IFormatProvider provider)", 0,
					"value= {0}", value);

			if (value == null)
			{
				throw UtlTrace.TraceException(new ArgumentNullException("value"));
			}

			/// AssertEmptyString method will throw TdException if the string is empty.
			TdDateAndTimeUtil.AssertEmptyString(value, "TdTimeWithTimeZone");
			// The text "NULL" in any case parses to the null value instead of failing.
			if (value.ToUpperInvariant() == "NULL")
			{
				return Null;
			}

			/// The Parse will accept strings as TIME'15:47'
			value = TdDateAndTimeUtil.GetDateAndTimeFromLiteral(value, "TIME");
			/// To correctly parse the UTC offset I need to remove spaces at the end of the string.
			value = value.Trim();

			DateTime dateTimeValue;
			TdTimeWithTimeZone resultValue;

			DateTimeFormatInfo dateTimeFormatInfo = DateTimeFormatInfo.GetInstance(provider);

			// With no offset in the text, InitializeUTCOffset supplies one and may rewrite value
			// through its out argument. Everything after it parses the rewritten string.
			if (!TdDateAndTimeUtil.DoesOffsetExist(value, dateTimeFormatInfo))
			{
				/// UTC Offset does not exist in the string, assume Local time zone.
				TimeSpan utcOffsetValue;
				try
				{
					utcOffsetValue = TdDateAndTimeUtil.InitializeUTCOffset(value, out value);
					TdDateAndTimeUtil.AssertValidSubSecondsInString(value, "TdTimeWithTimeZone");
					// DateTime.Parse supplies only hour, minute and second. The fraction and scale
					// are taken from the digits after the "." separately, so the exact digit count
					// sets the scale.
					dateTimeValue = DateTime.Parse(value, provider);
					long fraction;
					int scale;
					TdDateAndTimeUtil.CalculateFractionAndScale(value, ".", out fraction, out scale);
					resultValue = new TdTimeWithTimeZone(dateTimeValue.Hour, dateTimeValue.Minute, dateTimeValue.Second,
						(int)fraction, scale, utcOffsetValue);
				}
				catch (FormatException fe)
				{
					// FormatException and ArgumentOutOfRangeException from the component checks
					// are both rewrapped as FormatException, so callers see a single failure type
					// for bad text.
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimeWithTimeZone"), fe));
				}
				catch (ArgumentOutOfRangeException argoutofrangeex)
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimeWithTimeZone"), argoutofrangeex));
				}
			}
			else
			{
				DateTimeFormatInfo instanceFormatInfo = DateTimeFormatInfo.GetInstance(provider);
				// The offset starts at the last sign character. Everything before that index is
				// the time part, and GenerateUtcFromString reads the offset from that index.
				int indexUTC = value.LastIndexOfAny(TdDateAndTimeUtil.UTC_SIGN);

				try
				{
					TimeSpan tempUtcOffset;
					TdDateAndTimeUtil.GenerateUtcFromString(value, instanceFormatInfo, indexUTC, out tempUtcOffset);

					String valueWithoutUtcOffset = value.Substring(0, indexUTC);

					TdDateAndTimeUtil.AssertValidSubSecondsInString(valueWithoutUtcOffset, "TdTimeWithTimeZone");
					dateTimeValue = DateTime.Parse(valueWithoutUtcOffset, provider);
					long fraction;
					int scale;
					TdDateAndTimeUtil.CalculateFractionAndScale(valueWithoutUtcOffset, ".", out fraction, out scale);

					resultValue = new TdTimeWithTimeZone(dateTimeValue.Hour, dateTimeValue.Minute, dateTimeValue.Second,
						(int)fraction, scale, tempUtcOffset);
				}
				catch (FormatException fe)
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimeWithTimeZone"), fe));
				}
				catch (ArgumentOutOfRangeException argoutofrangeex)
				{
					throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "TdTimeWithTimeZone"), argoutofrangeex));
				}
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static TdTimeWithTimeZone Parse(String value, IFormatProvider provider)", 0,
					"return value = {0}", resultValue);
			return resultValue;
		}

		/// <summary>
		/// Converts the specified string representation of a TimeSpan to its TimeSpan equivalent using the invariant DateTimeFormat.
		/// A return value indicates whether the conversion succeeded or failed.
		/// </summary>
		/// <param name="value">A string containing a time to convert.</param>
		/// <param name="result">A TdTimeWithTimeZone object that contains the value parsed from the given value</param>
		/// <returns>true if value was converted successfully; otherwise, false</returns>
		public static bool TryParse(String value, out TdTimeWithTimeZone result)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static Boolean TryParse(String value, out TdTimeWithTimeZone result)", 0,
					"value = {0}", value);

			// The null provider is passed on to DateTimeFormatInfo.GetInstance, which falls back
			// to the current culture. This differs from the invariant culture that the summary
			// mentions.
			bool retVal = TryParse(value, null, out result);

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "public static Boolean TryParse(String value, out TdTimeWithTimeZone result)", 0,
					"return value = {0}, result = {1}", retVal, result);

			return retVal;
		}

		/// <summary>
		/// Converts the specified string representation of a TimeSpan to its TimeSpan equivalent using the specified culture-specific format information.
		/// A return value indicates whether the conversion succeeded or failed.
		/// </summary>
		/// <param name="value">A string containing a time to convert</param>
		/// <param name="provider">An object that supplies culture-specific formatting information about s</param>
		/// <param name="result">A TimeSpan object that contains the value parsed from the given value</param>
		/// <returns>true if value was converted successfully; otherwise, false.</returns>
		public static bool TryParse(String value, IFormatProvider provider, out TdTimeWithTimeZone result)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"public static Boolean TryParse(String value, IFormatProvider provider, out TdTimeWithTimeZone result)", 0,
					"value = {0}", value);

			bool success = false;
			// Null or empty text gives Null and false. Other failures give MinValue and false, so
			// the result value differs by the kind of failure.
			if (string.IsNullOrEmpty(value))
			{
				result = Null;
				success = false;
			}
			else
			{
				try
				{
					result = Parse(value, provider);
					success = true;
				}
				catch (ArgumentException)
				{
					result = MinValue;
				}
				catch (FormatException)
				{
					result = MinValue;
				}
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone",
					"public static Boolean TryParse(String value, IFormatProvider provider, out TdTimeWithTimeZone result)", 0,
					"return value = {0}, result = {1}", success, result);
			return success;
		}
		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// Get the schema for serialization.
		/// </summary>
		/// <param name="xmlSchemaSet">The xml schema.</param>
		/// <returns>The XmlQualifiedName of the serialized object.</returns>
		public static System.Xml.XmlQualifiedName GetXmlSchema(System.Xml.Schema.XmlSchemaSet xmlSchemaSet)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdTimeWithTimeZone",
					"static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0,
					"xmlSchemaSet={0}", xmlSchemaSet != null ? xmlSchemaSet.ToString() : "null");

			// The schema type is reported as xs:time.
			XmlQualifiedName retVal = new XmlQualifiedName("time", "http://www.w3.org/2001/XMLSchema");

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdTimeWithTimeZone",
					"static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0,
					"RETURN_VALUE={0}", retVal.ToString());
			return retVal;
		}

		/// <summary>
		/// Get the xml schema for this object.  Not implemented.
		/// </summary>
		/// <returns>The schema.</returns>
		XmlSchema IXmlSerializable.GetSchema()
		{
			throw UtlTrace.TraceException(new NotImplementedException());
		}

		/// <summary>
		/// Read in the xml schema for this object.
		/// </summary>
		/// <param name="reader">The xml reder.</param>
		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			if (reader == null)
			{
				return;
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, 
					"reader={0}", reader.ToString());

			String nilString = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");

			// xsi:nil="true" marks the value null. Other fields are left as they were, which is
			// harmless because accessors check _isNull first.
			if (!string.IsNullOrEmpty(nilString) && XmlConvert.ToBoolean(nilString))
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceMessage(LogComponent.TdTypes, "TdTimeWithTimeZone", ObjectId,
						string.Format(CultureInfo.InvariantCulture, "isNull = {0}", nilString));

				this._isNull = true;
				reader.Skip();
			}
			else
			{
				// When the value is not nil, it is always parsed with the invariant culture,
				// matching the invariant "G" text that WriteXml writes. _isNull is not reset here,
				// so a non-null value relies on the target starting out not null.
				TdTimeWithTimeZone timeObj = Parse(reader.ReadElementString(), CultureInfo.InvariantCulture);
				this._internalTime = timeObj._internalTime;
				this._internalUtcOffset = timeObj._internalUtcOffset;
				this._scale = timeObj._scale;
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "XmlSchema IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);
		}

		/// <summary>
		/// Convert this object to its serialized xml equivalent.
		/// </summary>
		/// <param name="writer">The output stream to write the serialized data.</param>
		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			if (writer == null)
			{
				return;
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId,
					"writer={0}", writer.ToString());

			if (_isNull)
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceMessage(LogComponent.TdTypes, "TdTimeWithTimeZone", ObjectId,
						"Set nillable=\"true\"");

				/// Messages set nillable="true" so that the field can be serialized.
				/// Defines the schema instance attribute.
				writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
			}
			else
			{
				if (Logger.Instance != null)
					Logger.Instance.LogTraceMessage(LogComponent.TdTypes, "TdTimeWithTimeZone", ObjectId,
						string.Format(CultureInfo.InvariantCulture, "value is {0}", this.ToString()));

				/// Using an overload to write the value with the invariant culture.
				writer.WriteString(ToString("G", CultureInfo.InvariantCulture));
			}

			if (Logger.Instance != null)
				Logger.Instance.LogTraceExternalCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// ParseAnsiLiteral - parse a date literal
		/// This string is coming from the Data Parcel.  If it is not valid then an exception has occurred.
		/// </summary>
		/// <param name="value">ANSI formatted date into a data block.</param>
		/// <param name="scale">Time value with a scale factor applied.</param>
		/// <returns>TdTimeWithTimeZone instance.</returns>
		internal static TdTimeWithTimeZone ParseAnsiLiteral(char[] value, int scale)
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "internal static TdTimeWithTimeZone ParseAnsiLiteral(char[] value, Int32 scale)", 0,
					"value = {0}, scale = {1}", value, scale);


			// An out-of-range length is only traced, not thrown, so parsing continues with that
			// array. The accepted length runs from 14 for hh:mm:ss±hh:mm up to 21 with a point and
			// six fraction digits.
			if (value.Length < 14 || value.Length > 21)
			{
				/// Trace an exception if the length of the literal is out of range.
				UtlTrace.TraceException(new FormatException());
			}

			int fXXX;
			int sign;
			int offsetHours;
			int offsetMinutes;

			if (scale > 0)
			{
				// The fraction digits start after "hh:mm:ss." at index 9 and are scaled up to
				// microseconds. For example, at scale 3 the digits "250" become 250 × 10^3 =
				// 250000 µs.
				fXXX = (TeraTypeTimestamp.ConvertToInt32(value, 8 + 1, scale) * UtlConstants.TenToPowerN_Int32[6 - scale]);

				// The sign sits right after the fraction, at 9+scale. The hours and minutes that
				// follow both take the sign, so "-05:30" becomes -5 h and -30 min instead of -5 h
				// +30 min.
				sign = ((char)(value[8 + 1 + scale]) == '-') ? -1 : 1;
				offsetHours = TeraTypeTimestamp.ConvertToInt32(value, 8 + 1 + scale + 1, 2) * sign;
				// The minute field is at 9+scale+1+3: two hour digits and a colon come after the
				// sign.
				offsetMinutes = TeraTypeTimestamp.ConvertToInt32(value, 8 + 1 + 2 + 1 + scale + 1, 2) * sign;
			}
			else
			{
				fXXX = 0;

				// With no fraction there is no decimal point, so the sign sits directly after the
				// seconds at index 8.
				sign = ((char)(value[8]) == '-') ? -1 : 1;
				offsetHours = TeraTypeTimestamp.ConvertToInt32(value, 8 + 1, 2) * sign;
				offsetMinutes = TeraTypeTimestamp.ConvertToInt32(value, 8 + 1 + 2 + 1, 2) * sign;
			}

			// Hour, minute and second are read from fixed positions 0, 3 and 6 of "hh:mm:ss". The
			// public constructor then checks all components, the scale and the offset.
			TdTimeWithTimeZone returnValue = new TdTimeWithTimeZone(
				TeraTypeTimestamp.ConvertToInt32(value, 0, 2),
				TeraTypeTimestamp.ConvertToInt32(value, 3, 2),
				TeraTypeTimestamp.ConvertToInt32(value, 6, 2),
				fXXX,
				scale,
				new TimeSpan(offsetHours, offsetMinutes, 0)
			);

			if (Logger.Instance != null)
				Logger.Instance.LogTraceCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "internal static TdTimeWithTimeZone ParseAnsiLiteral(char[] value, Int32 scale)", 0,
					"return value = {0}", returnValue);
			return returnValue;
		}

		/// <summary>
		/// Convert the TdTimeWithTimeZone to an internal String
		/// This method will not throw an exception if the object is null.
		/// </summary>
		/// <returns>String representation.</returns>
		internal string ToStringInternal()
		{
			if (Logger.Instance != null)
				Logger.Instance.LogTraceCallEnter(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "internal String InternalToString()", ObjectId);

			string retVal = ToStringInternal(this._scale);

			if (Logger.Instance != null)
				Logger.Instance.LogTraceCallReturn(LogComponent.TdTypes,
					"TdTimeWithTimeZone", "internal String InternalToString()", ObjectId, "return value = {0}", retVal);

			return retVal;
		}

		/// <summary>
		/// Converts the TdTimeWithTimeZone to an internal String using the given scale
		/// This method will not throw an exception if the object is null.
		/// </summary>
		/// <param name="scale">The scaling factor to use for the String representtation value [0,6].</param>
		/// <returns>String representation.</returns>
		internal string ToStringInternal(int scale)
		{
			if (scale == 0)
			{
				// Index 0 of DEFAULT_FORMAT has no fraction slot, so the argument positions shift
				// by one compared with the scaled formats. The scale must lie in [0,6] to index
				// the array.
				return string.Format(CultureInfo.InvariantCulture,
					TdTimeWithTimeZone.DEFAULT_FORMAT[0],
					this._internalTime.Hours,
					this._internalTime.Minutes,
					this._internalTime.Seconds,
					this._internalUtcOffset.Ticks >= 0 ? "+" : "-",
					Math.Abs(this._internalUtcOffset.Hours),
					Math.Abs(this._internalUtcOffset.Minutes));
			}
			else
			{
				return string.Format(CultureInfo.InvariantCulture,
					TdTimeWithTimeZone.DEFAULT_FORMAT[scale],
					this._internalTime.Hours,
					this._internalTime.Minutes,
					this._internalTime.Seconds,
					this.Microsecond / UtlConstants.TenToPowerN_Int32[6 - scale],
					this._internalUtcOffset.Ticks >= 0 ? "+" : "-",
					Math.Abs(this._internalUtcOffset.Hours),
					Math.Abs(this._internalUtcOffset.Minutes));
			}
		}

		/// <summary>
		/// Convert an object to TdTimeWithTimeZone
		/// </summary>
		/// <param name="value">The object to convert.</param>
		/// <returns>An object</returns>
		internal static TdTimeWithTimeZone ConvertFrom(object value)
		{
			// Test if the value is DBNull
			if (value is System.DBNull)
			{
				// DBNull maps to a null with scale 0.
				return new TdTimeWithTimeZone(true);
			}

			// This matches on the type name only, so any type named String, whatever its
			// namespace, is cast here. A null value throws at GetType.
			if (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture) == "STRING")
			{
				return TdTimeWithTimeZone.Parse((string)value, CultureInfo.InvariantCulture);
			}
			else
			{
				throw new InvalidCastException(
					StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, "TdTimeWithTimeZone"));
			}
		}
		#endregion
	}
}
