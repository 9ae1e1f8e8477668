using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// TdPeriodTime structure
    /// represent a period on the time axis.
    /// </summary>
    /// <remarks> 
    /// Represents Teradata PERIOD(TIME) and PERIOD(TIME WITH TIME ZONE) data types.
    /// 
    /// TdPeriodTime wraps a pair of TdTime boundaries together with the methods necessary to manipulate TIME periods,
    /// including accessing TIME boundaries and calculating time intervals between two PERIOD(TIME) objects.
    /// 
    /// The possible values for a Teradata PERIOD(Time) variable range from 
    /// '00:00:00 - 00:00:00.000000' (midnight - midnight) to '23:59:59.999999 - 23:59:59.999999' (midnight - midnight).
    /// 
    /// Structure of a PERIOD(TIME) variable:
    /// {(Begin)(End)}.
    /// </remarks> 
    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdPeriodTime : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdPeriodTime>,
        IEquatable<TdPeriodTime>
    {
        // The representation of TdPeriodTime is a Couple 
        // of times marking the beginning and the end of the period.
        private PeriodInternals<InternalTdTime, TdTime> _bounds;

        /// <summary>
        /// This is the period that stands in for an uninitialized struct (see Bounds). Begin takes
        /// MinValue's hour, minute and second with both trailing arguments zero. End is begin plus
        /// entry 0 of the granule table, where MinValue and MaxValue use entry 6.
        /// </summary>
        internal static readonly TdPeriodTime DefaultValue = new TdPeriodTime(
            new TdTime(TdTime.MinValue.Hour, TdTime.MinValue.Minute, TdTime.MinValue.Second, 0, 0),
            new TdTime(TdTime.MinValue.Hour, TdTime.MinValue.Minute, TdTime.MinValue.Second, 0, 0) + PeriodUtility.ONE_TIME_GRANULE[0]);

        private static readonly System.Globalization.Calendar InternalCalendar = new System.Globalization.GregorianCalendar();

        /// <summary>
        /// Null value
        /// </summary>
        /// <remarks> Length of Period is Zero.</remarks> 
        public static readonly TdPeriodTime Null = new TdPeriodTime(true);

        /// <summary>
        /// Minimal value for PERIOD(TIME).
        /// </summary>
        /// <remarks> Period minimum value: TimeSpan (TIME) Period from 00:00:00.000000 to 00:00:00.000000 or the shortest period on the TIME granularity </remarks> 
        public static readonly TdPeriodTime MinValue = new TdPeriodTime(TdTime.MinValue, TdTime.MinValue + PeriodUtility.ONE_TIME_GRANULE[6]);

        /// <summary>
        /// Maximal value for PERIOD(TIME).
        /// </summary>
        /// <remarks> Period maximum value: TimeSpan (TIME) PERIOD from 23:59:59.999999 to 23:59:59.999999 or the shortest period on the TIME granularity </remarks> 
        public static readonly TdPeriodTime MaxValue = new TdPeriodTime(TdTime.MaxValue - PeriodUtility.ONE_TIME_GRANULE[6], TdTime.MaxValue);

        #region Object Identity Tracking

        /// <summary>
        /// This is the shared counter behind ObjectId. It only ever increases and is never reset.
        /// </summary>
        private static int s_objectId;
        private int _objectId;

        internal int ObjectId
        {
            get
            {
                // Zero marks "no id yet". Constructors and ReadXml reset it to zero, and the first
                // read takes the next number from the shared counter.
                if (_objectId == 0)
                {
                    // Interlocked keeps ids unique when periods are traced from several threads at
                    // once. The id is stored in this struct's own field, so a copy made before the
                    // first read gets its own id later, while a copy made after it carries the
                    // same id.
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }

                return _objectId;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// TdPeriodTime construction in terms of two boundaries TdTime
        /// </summary>
        /// <param name="beginBound">TdTime value for lower boundary</param>
        /// <param name="endBound">TdTime value for upper boundary</param>
        /// <returns>
        /// Period defined by this boundaries
        /// </returns>
        public TdPeriodTime(TdTime beginBound, TdTime endBound)
        {
            // The null-conditional call skips evaluating its arguments when no logger is set. So
            // ObjectId, and with it the shared counter, is only touched while tracing is on.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound)", 
                0, "beginBound = {0}, endBound = {1}", beginBound, endBound);

            // Both bounds must be non-null before their scales are read below. A null bound throws
            // ArgumentNullException with the TdPeriodBoundIsNull message.
            AssertIsNotNullTime(beginBound, endBound);

            // The period takes the larger of the two bound scales, so neither bound is cut to a
            // coarser precision. For example, bounds of scale 2 and scale 6 give a period of scale
            // 6.
            byte scale = (byte) Math.Max(beginBound.Scale, endBound.Scale);

            this._bounds = new PeriodInternals<InternalTdTime, TdTime>(beginBound, endBound, scale);
            // A struct constructor must assign every field. Zero leaves the id to be drawn on
            // first use.
            this._objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound)",
                 ObjectId, "no return value");
        }
        
        /// <summary>
        /// TdPeriodTime construction in terms of two boundaries TdTime And their scale
        /// </summary>
        /// <param name="beginBound">TdTime value for lower boundary</param>
        /// <param name="endBound">TdTime value for upper boundary</param>
        /// <param name="scale">Scale of the Period.</param>
        /// <returns>
        /// Period defined by this boundaries
        /// </returns>
        public TdPeriodTime(TdTime beginBound, TdTime endBound, byte scale)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound, Byte scale)", 
                0, "beginBound = {0}, endBound = {1}, scale = {2}", beginBound, endBound, scale);

            // The same null rule applies here. Unlike the two-argument constructor, the scale
            // comes from the caller rather than from the bounds.
            AssertIsNotNullTime(beginBound, endBound);

            this._bounds = new PeriodInternals<InternalTdTime, TdTime>(
                beginBound,
                endBound,
                scale);

            // This resets the trace id so the new value draws its own.
            this._objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound, Byte scale)",
                 ObjectId, "no return value");
        }

        /// <summary>
        /// TdPeriodTime NULL construction
        /// </summary>
        /// <param name="isNull">isNull value for null Period</param>
        /// <returns>
        /// Empty Period
        /// </returns>
        private TdPeriodTime(bool isNull)
        {
            // Static field initializers run in textual order, and Null is declared before
            // MinValue. So when the Null initializer calls this constructor, MinValue is still
            // default and the begin and end read here are those of a default PeriodInternals. Null
            // is told apart by the isNull flag, not by these bounds, so moving MinValue above Null
            // changes what the bounds hold.
            this._bounds = new PeriodInternals<InternalTdTime, TdTime>(TdPeriodTime.MinValue._bounds.Begin, TdPeriodTime.MinValue._bounds.End, isNull);
            this._objectId = 0;
        }
        
        /// <summary>
        /// This wraps bounds already produced by PeriodInternals, for example from arithmetic,
        /// parsing or the set operations, without checking them again.
        /// </summary>
        private TdPeriodTime(PeriodInternals<InternalTdTime, TdTime> bounds)
        {
            // The bounds are taken as they are, including their null flag and scale.
            this._bounds = bounds;
            this._objectId = 0;
        }
        
        #endregion

        /// <summary>Returns true if the PERIOD does not represent a valid PERIOD.</summary>
        /// <value>A bool whose value is true if the PERIOD is null, false otherwise.</value>
        public bool IsNull
        {
            // Like every member here, this reads through Bounds. So a default struct reports the
            // null state of DefaultValue, not of Null.
            get { return this.Bounds.IsNull; }
        }

        /// <summary>Returns the begin boundary of the PERIOD.</summary>
        /// <value>A value of type TdTime that represents the begin boundary of this PERIOD.</value>
        public TdTime Begin
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdTime Begin", ObjectId);
                // Begin, End, Last, Scale and Value all throw on a null period through this
                // assert, rather than returning a placeholder.
                Bounds.AssertPeriodIsNotNull();
                TdTime result = Bounds.Begin.Value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdTime Begin", ObjectId, "return value = {0}", result);

                return result;
            }
        }

        /// <summary>Returns the end of the PERIOD.</summary>
        /// <value>A value of type TdTime that represents the end of the PERIOD.</value>
        public TdTime End
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdTime End", ObjectId);
                Bounds.AssertPeriodIsNotNull();
                TdTime result = Bounds.End.Value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdTime End", ObjectId, "return value = {0}", result);

                return result;
            }
        }

        /// <summary>Returns the last instance of the PERIOD.</summary>
        /// <value>A value of type TdTime that represents the last instance of the PERIOD.</value>
        public TdTime Last
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdTime Last", ObjectId);
                Bounds.AssertPeriodIsNotNull();
                // Last is computed by PeriodInternals and cast back to TdTime. It is separate from
                // End, which is returned as stored.
                TdTime result = (TdTime)Bounds.Last;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdTime Last", ObjectId, "return value = {0}",result);
                return result;
            }
        }

        /// <summary>Returns the scale of TIME contained in the PERIOD.</summary>
        /// <value>A value of type Byte that represents the scale of TIME contained in the PERIOD.</value>
        public byte Scale
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public Byte Scale", ObjectId);
                Bounds.AssertPeriodIsNotNull();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public Byte Scale", ObjectId, "return value = {0}",
                                                                Bounds.Scale);
                return Bounds.Scale;
            }
        }

        /// <summary>Returns the string representation of the PERIOD.</summary>
        /// <value>A value of type String that represents the boundaries of the PERIOD.</value>
        public string Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public String Value", ObjectId);
                Bounds.AssertPeriodIsNotNull();
                // Value formats with a null format, while ToString() passes "G". The two can be
                // compared only through PeriodInternals.ToString.
                string value = this.Bounds.ToString(null);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public String Value", ObjectId,
                                                                "return value = {0}", value);
                return value;
            }
        }

        private PeriodInternals<InternalTdTime, TdTime> Bounds
        {
            get
            {
                // A default(TdPeriodTime), such as an array element or an unassigned field, has a
                // _bounds that was never initialized. It is swapped for DefaultValue's bounds on
                // first read, so every member that goes through Bounds sees a real period. Because
                // this is a struct, the write only lands in the copy being read; callers get the
                // same result either way.
                if (!this._bounds.Initialized) { this._bounds = DefaultValue._bounds; }
                return this._bounds;
            }
        }

        // <summary>Checks for null values.</summary>
        // <remarks>Throws an exception if at least one of the values is null</remarks> 
        private static void AssertIsNotNullTime(TdTime begin, TdTime end)
        {
            if (begin.IsNull || end.IsNull)
            {
                // tracing message
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdPeriodBoundIsNull")));
            }
        }
        
        /// <summary>
        /// The XML reader hands this delegate the two bound strings. Both are parsed with the
        /// invariant culture, so stored XML reads the same under any thread culture. No scale is
        /// passed here, so PeriodInternals decides it.
        /// </summary>
        private static PeriodInternals<InternalTdTime, TdTime> CreatePeriodTime(String beginBound, String endBound)
        {
            return new PeriodInternals<InternalTdTime, TdTime>(
                new InternalTdTime(TdTime.Parse(beginBound, CultureInfo.InvariantCulture)),
                new InternalTdTime(TdTime.Parse(endBound, CultureInfo.InvariantCulture)));
        }

        internal static TdPeriodTime ConvertFrom(object value)
        {
            // A database null becomes the null period instead of an exception.
            if (value is DBNull)
            {
                return new TdPeriodTime(isNull: true);
            }
            // The type is matched by its simple name compared in upper case with the invariant
            // culture. The cast on the next line then requires the value to be a System.String.
            if (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture) == "STRING")
            {
                // This goes through Parse, so an empty string or bad text throws the same way
                // Parse does.
                return Parse((string)value);
            }
            else
            {
                // Any other type throws InvalidCastException, and this path does not trace it.
                throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",value.GetType().Name, "TdPeriodTime"));
            }
        }

        #region Conversions
        /// <summary>
        /// Explicit conversions from TdPeriodTime to TdPeriodTimeWithTimeZone.
        /// </summary>
        /// <remarks> The source PERIOD value is converted to a target PERIOD value </remarks> 
        public static explicit operator TdPeriodTimeWithTimeZone(TdPeriodTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static explicit operator TdPeriodTimeWithTimeZone(TdPeriodTime value)", 0, 
                "value = {0}", value);
            TdPeriodTimeWithTimeZone result;
            // A null period is checked first because Begin and End throw on null.
            if (value.IsNull)
            {
                result = TdPeriodTimeWithTimeZone.Null;
            }
            else
            {
                // Each bound is converted to the time-zone type on its own, and the new period's
                // constructor derives the scale again from those bounds.
                result = new TdPeriodTimeWithTimeZone((TdTimeWithTimeZone)value.Begin.Value, (TdTimeWithTimeZone)value.End.Value);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static explicit operator TdPeriodTimeWithTimeZone(TdPeriodTime value)", 0, 
                "return value = {0}", result);

            return result;
        }
        #endregion

        #region IConvertible
        TypeCode IConvertible.GetTypeCode()
        {
            // Object, because no primitive TypeCode fits a period. The other IConvertible members
            // therefore throw, except ToType and ToString.
            return TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", "TdPeriodTime")));
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", "TdPeriodTime")));
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", "TdPeriodTime")));
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", "TdPeriodTime")));
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", "TdPeriodTime")));
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", "TdPeriodTime")));
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", "TdPeriodTime")));
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int32", "TdPeriodTime")));
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", "TdPeriodTime")));
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", "TdPeriodTime")));
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", "TdPeriodTime")));
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // Passing a null target type is an argument error, not a failed cast.
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(conversionType)));
            }

            // Only the period itself and string are supported. The string path uses the
            // parameterless ToString, so it gets the "G" format.
            if (conversionType == typeof(TdPeriodTime))
            {
                return this;
            }
            else if (conversionType == typeof(String))
            {
                return ToString();
            }
            else
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, "TdPeriodTime")));
            }
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", "TdPeriodTime")));
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", "TdPeriodTime")));
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", "TdPeriodTime")));
        }
        string IConvertible.ToString(IFormatProvider provider)
        {
            string result;
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "String IConvertible.ToString(IFormatProvider provider)", ObjectId,
                "provider = {0}", provider == null ? "null" : provider.GetHashCode().ToString(CultureInfo.InvariantCulture));
            // The provider only appears in the trace; formatting uses a null format and ignores
            // the provider.
            result = this.ToString(null, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "String IConvertible.ToString(IFormatProvider provider)", ObjectId,
                "return value = {0}", result);
            return result;
        }
        #endregion

        #region Comparisons
        /// <summary>
        /// Overridden. Returns the hash code for this periodTime.
        /// <returns>
        /// An integer value that specifies a hash value for this periodTime.
        /// </returns>
        /// </summary>
        public override int GetHashCode()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound)", ObjectId);

            // Hashing reads through Bounds, so a default struct hashes like DefaultValue, in line
            // with Equals.
            int result = this.Bounds.GetHashCode();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public override Int32 GetHashCode()", ObjectId, 
                "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Override. Return true if obj is a TdPeriodTime with the same bounds as this TdPeriodTime.
        /// <returns>
        /// True or false.
        /// </returns>
        /// </summary>
        public override bool Equals(object obj)
        {
            bool result = false;
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public override Boolean Equals(Object obj)", ObjectId,
                "obj = {0}", obj == null ? "null" : obj.ToString());

            // Null and values of other types give false instead of throwing. A boxed TdPeriodTime
            // is unboxed and compared by bounds.
            if (obj is TdPeriodTime) 
            {
                TdPeriodTime periodTime = (TdPeriodTime)obj;
                result = this.Bounds.Equals(periodTime.Bounds);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public override Boolean Equals(Object obj)", ObjectId, "return value = {0}", result);
            
            return result;
        }

        /// <summary>
        /// Return true if other is a TdPeriodTime with the same bounds as this TdPeriodTime.
        /// <returns>
        /// True or false.
        /// </returns>
        /// </summary>
        public bool Equals(TdPeriodTime other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Equals(TdPeriodTime other)", ObjectId, "other = {0}", other);
            // Equality is decided entirely by PeriodInternals.Equals on the two bound sets.
            bool result = this.Bounds.Equals(other.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Equals(TdPeriodTime other)",ObjectId,
                "return value = {0}", result);
            return result;
        }
        #endregion

        #region Arithmetic

        /// <summary>
        /// Add time to this period works on both time boundaries.
        /// <para> Add the date and time to the beginning and the end of the Period </para>
        /// </summary>
        /// <param name="timeSpan">time to add.</param>
        /// <returns>
        ///	Period that is equal to the sum of the original 
        /// Period and a time that corresponds to the time span.
        /// </returns>
        public TdPeriodTime Add(System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime Add(TimeSpan timeSpan)", ObjectId, 
                "timeSpan = {0}", timeSpan);
            TdPeriodTime result;
            // A null period stays null under shifting, and no bounds are touched.
            if (IsNull)
            {
                result = Null;
            }
            else
            {
                // Both bounds are shifted by the same span inside PeriodInternals. Any wrap past
                // midnight or range check is handled there.
                result = new TdPeriodTime(this.Bounds.Add(timeSpan));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime Add(TimeSpan timeSpan)", ObjectId,
                "return value = {0}", result);
            
            return result;
        }

        /// <summary>
        /// Add a number of days and seconds to the Period value.
        /// <para> Add time in (Day To Second) to the beginning and the end of the Period </para>
        /// </summary>
        /// <returns> A  Period  with a new value</returns>
        public TdPeriodTime Add(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime Add(TdIntervalDayToSecond interval)", ObjectId,
                "interval = {0}", interval);
            TdPeriodTime result = TdPeriodTime.Null;
            // A null on either side yields Null. Only when both are present is the interval's
            // TimeSpan applied through Add(TimeSpan).
            if (!IsNull && !interval.IsNull)
            {
                result = this.Add(interval.InternalTimespan);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime Add(TdIntervalDayToSecond interval)", ObjectId, 
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Subtract from the beginning and end of the Period value a given time.
        /// </summary>
        /// <returns>
        /// A  Period containing time from a selected Function
        /// </returns> 
        public TdPeriodTime Subtract(System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime Subtract(TimeSpan timeSpan)", ObjectId, "timeSpan = {0}", timeSpan);
            TdPeriodTime result;
            // Null propagates just as it does in Add.
            if (IsNull)
            {
                result = Null;
            }
            else
            {
                // Both bounds move back by the same span inside PeriodInternals.
                result = new TdPeriodTime(this.Bounds.Subtract(timeSpan));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime Subtract(TimeSpan timeSpan)", ObjectId, "return value = {0}",result);

            return result;
        }

        /// <summary>
        /// Subtract from the beginning and end of the Period value a number of days and seconds.
        /// </summary>
        /// <returns>
        /// A  Period containing the interval from a selected Function
        /// </returns> 
        public TdPeriodTime Subtract(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime Subtract(TdIntervalDayToSecond interval)", 
                ObjectId, "interval = {0}", interval);
            TdPeriodTime result = TdPeriodTime.Null;
            // Either operand being null gives Null without subtracting.
            if (!IsNull && !interval.IsNull)
            {
                result = this.Subtract(interval.InternalTimespan);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime Subtract(TdIntervalDayToSecond interval)", ObjectId,
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Add time to this period works on both time boundaries.
        /// </summary>
        /// <returns>
        ///	Period that is equal to the sum of the original 
        /// Period and a time that corresponds to the time span
        /// </returns>
        public static TdPeriodTime operator +(TdPeriodTime period, TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator +(TdPeriodTime period, TimeSpan timeSpan)", 0,
                "period = {0}, timeSpan = {1}", period, timeSpan);

            // The operator forwards to Add, so its null handling is the same.
            TdPeriodTime result = period.Add(timeSpan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator +(TdPeriodTime period, TimeSpan timeSpan)", 0,
                "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Add time to this period works on both time boundaries.
        /// </summary>
        /// <returns>
        ///	Period that is equal to the sum of the original 
        /// Period and a time that corresponds to the time span
        /// </returns>
        public static TdPeriodTime operator +(TimeSpan timeSpan, TdPeriodTime period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator +(TimeSpan timeSpan, TdPeriodTime period)", 0,
                "timeSpan = {0}, period = {1}", timeSpan, period);

            // Addition is symmetric here; the span is applied to the period whichever side it is
            // on.
            TdPeriodTime result = period.Add(timeSpan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator +(TimeSpan timeSpan, TdPeriodTime period)", 0,
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Add a number of days and seconds to the Period value.
        /// </summary>
        /// <returns> A  Period  with a new value</returns>
        public static TdPeriodTime operator +(TdPeriodTime period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator +(TdPeriodTime period, TdIntervalDayToSecond interval)", 0,
                "period = {0}, interval = {1}", period, interval);
            TdPeriodTime result = TdPeriodTime.Null;
            // This repeats the null check done inside Add(TdIntervalDayToSecond), then calls the
            // TimeSpan overload directly.
            if (!period.IsNull && !interval.IsNull)
            {
                result = period.Add(interval.InternalTimespan);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator +(TdPeriodTime period, TdIntervalDayToSecond interval)", 0,
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Add a number of days and seconds to the Period value.
        /// </summary>
        /// <returns> A  Period  with a new value</returns>
        public static TdPeriodTime operator +(TdIntervalDayToSecond interval, TdPeriodTime period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator +(TdIntervalDayToSecond interval, TdPeriodTime period)", 0,
                "interval = {0}, period = {1}", interval, period);

            TdPeriodTime result = TdPeriodTime.Null;
            // This has the same null rule as the other interval operator.
            if (!period.IsNull && !interval.IsNull)
            {
                 result = period.Add(interval.InternalTimespan);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator +(TdIntervalDayToSecond interval, TdPeriodTime period)", 0,
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Subtraction of time from the two boundaries of one TdPeriodTime using timespan structure
        /// </summary>
        /// <returns>
        /// A new period with subtracted time
        /// </returns>
        public static TdPeriodTime operator -(TdPeriodTime period, TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator -(TdPeriodTime period, TimeSpan timeSpan)", 0,
                "period = {0}, timeSpan = {1}", period, timeSpan);

            // The operator forwards to Subtract, so a null period gives Null.
            TdPeriodTime result = period.Subtract(timeSpan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator -(TdPeriodTime period, TimeSpan timeSpan)", 0,
                "return value = {0}", result);
            return result;
        }
        
        /// <summary>
        /// Subtraction of a number of days and seconds from the two boundaries of one PERIOD 
        /// </summary>
        /// <returns>
        /// A new period with subtracted time
        /// </returns>
        public static TdPeriodTime operator -(TdPeriodTime period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator -(TdPeriodTime period, TdIntervalDayToSecond interval)", 0,
                "period = {0}, interval = {1}", period, interval);

            TdPeriodTime result = TdPeriodTime.Null;

            // Either operand being null gives Null.
            if (!period.IsNull && !interval.IsNull)
            {
                result = period.Subtract(interval.InternalTimespan);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime operator -(TdPeriodTime period, TdIntervalDayToSecond interval)", 0,
                "return value = {0}", result);
            return result;
        }

        #endregion

        #region Comparison operators
        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <remarks>
        ///  Compares begin of the Period. If the two begins are equal then
        ///  compares ends and return the result of end comparison
        /// </remarks>
        public static
        int Compare (TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static Int32 Compare(TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            // Ordering comes from PeriodInternals.CompareTo. Per the remark above, begins are
            // compared first and ends only break ties.
            int result = left.Bounds.CompareTo(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Int32 Compare(TdPeriodTime left, TdPeriodTime right)", 0,
                "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Static comparison operator for equal values
        /// </summary>
        public static
        bool Equals(TdPeriodTime left, TdPeriodTime right) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound)", 0, 
                "left = {0}, right = {1}",left, right);
            // This has the same meaning as the instance Equals: the bounds are compared by
            // PeriodInternals.Equals.
            bool result = left.Bounds.Equals(right.Bounds);
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean Equals(TdPeriodTime left, TdPeriodTime right)", 
                0, "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Static comparison operator for not equal values
        /// </summary>
        public static
        bool NotEquals(TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean NotEquals(TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            // Inequality is derived from CompareTo rather than Equals. Keep the two consistent if
            // either PeriodInternals method changes.
            bool result = left.Bounds.CompareTo(right.Bounds) != 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean NotEquals(TdPeriodTime left, TdPeriodTime right)", 0, 
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Static comparison operator for greater than 
        /// </summary>
        public static
        bool GreaterThan(TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean GreaterThan(TdPeriodTime left, TdPeriodTime right)", 0, 
                "left = {0}, right = {1}", left, right);
            // Greater-than and the other relational helpers each call their own PeriodInternals
            // method rather than CompareTo.
            bool result = left.Bounds.GreaterThan(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean GreaterThan(TdPeriodTime left, TdPeriodTime right)", 0,
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Static comparison operator for greater than or equal 
        /// </summary>
        public static
        bool GreaterThanOrEqual(TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean GreaterThanOrEqual(TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            bool result = left.Bounds.GreaterThanOrEqual(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean GreaterThanOrEqual(TdPeriodTime left, TdPeriodTime right)", 0, 
                "return value = {0}", result);

            return result;
        }


        /// <summary>
        /// Static comparison operator for less than
        /// </summary>
        public static
        bool LessThan(TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean LessThan(TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            bool result = left.Bounds.LessThan(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean LessThan(TdPeriodTime left, TdPeriodTime right)", 0, 
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Static comparison operator for less than or equal
        /// </summary>
        public static
        bool LessThanOrEqual(TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean LessThanOrEqual(TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            bool result = left.Bounds.LessThanOrEqual(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean LessThanOrEqual(TdPeriodTime left, TdPeriodTime right)", 0, 
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Equality operator
        /// </summary>
        public static
        bool operator == (TdPeriodTime left, TdPeriodTime right) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean operator == (TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            // This goes through the instance Equals(TdPeriodTime), so == agrees with Equals.
            bool result = left.Equals(right);
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean operator == (TdPeriodTime left, TdPeriodTime right)",0,
                "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Inequality operator
        /// </summary>
        public static
        bool operator != (TdPeriodTime left, TdPeriodTime right) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", " public static Boolean operator != (TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}",left, right);
            // != is defined through NotEquals, which uses CompareTo, not through the negation of
            // ==.
            bool result = TdPeriodTime.NotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound)", 0,
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Greater Than operator
        /// </summary>
        public static
        bool operator > (TdPeriodTime left, TdPeriodTime right) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound)", 0,
                "left = {0}, right = {1}", left, right);
            bool result = TdPeriodTime.GreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean operator > (TdPeriodTime left, TdPeriodTime right)", 0,
                "return value = {0}", result);
            
            return result;
        }

        /// <summary>
        /// Greater Than or Equal operator
        /// </summary>
        public static
        bool operator >= (TdPeriodTime left, TdPeriodTime right) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean operator >= (TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            bool result = TdPeriodTime.GreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean operator >= (TdPeriodTime left, TdPeriodTime right)", 0,
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Less Than operator
        /// </summary>
        public static
        bool operator <(TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", " public static Boolean operator < (TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            bool result = TdPeriodTime.LessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean operator < (TdPeriodTime left, TdPeriodTime right)", 0,
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Less Than or Equal operator
        /// </summary>
        public static
        bool operator <= (TdPeriodTime left, TdPeriodTime right)
        {
            // This operator forwards with no tracing of its own, unlike the other operators.
            return TdPeriodTime.LessThanOrEqual(left, right);
        }
        #endregion

        #region IComparable
        /// <summary>
        /// Comparable interface
        /// </summary>
        public int CompareTo(TdPeriodTime other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public Int32 CompareTo(TdPeriodTime other)", 0, "other = {0}", other);
            // Sorting through IComparable<T> uses the same order as Compare.
            int result = this.Bounds.CompareTo(other.Bounds) ;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public Int32 CompareTo(TdPeriodTime other)", 0, 
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// IComparable interface
        /// </summary>
        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public Int32 CompareTo(Object obj)", 0, "obj= {0}", obj);
            int result = 0;
            // Null sorts before any period, following the IComparable convention of returning a
            // positive value.
            if (obj == null)
            {
                result = 1;
            }
            else if (obj is TdPeriodTime) 
            {
                TdPeriodTime periodTime = (TdPeriodTime)obj;
                result = this.CompareTo(periodTime);

            }
            else 
            {
                // tracing message
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdInvalidType", "TdPeriodTime")));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", " public Int32 CompareTo(Object obj)", 0, "return value = {0}", result);

            return result;
        }

        #endregion

        #region Casting and parsing
        /// <summary>
        /// Overridden. Returns the TdPeriodTime in canonical form.
        /// <returns>
        /// String containing the canonical form of the PERIOD value.
        /// </returns> 
        /// </summary>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public override string ToString()", ObjectId);
            // "G" is the canonical form. The provider is null because PeriodInternals formatting
            // does not take one.
            string result = ToString("G", null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public override string ToString()", ObjectId, "return value = {0}",result);

            return result;
        }

        /// <summary>
        /// Returns the TdPeriodTime using the specified format tokens.
        /// <returns>
        /// A string containing the representation of this PERIOD value.
        /// </returns>
        /// </summary>

        public string ToString(String format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public String ToString(String format)", ObjectId);
            string result = ToString(format, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public String ToString(String format)", ObjectId, "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// <para>Converts the value of PERIOD to its equivalent string representation
        /// using the formatting conventions of the current culture.</para>
        /// </summary>
        /// <returns>
        /// A string containing the representation of this PERIOD value using the format specified by the parameter formatProvider.
        /// </returns>
        public string ToString(String format, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public String ToString(String format, IFormatProvider formatProvider)", ObjectId,
                "format = {0}, formatProvider = {1}", format==null? "null" : format, formatProvider == null ? "null" : formatProvider.GetHashCode().ToString(CultureInfo.InvariantCulture));
            // The format provider is only traced; the output depends on the format string alone.
            string result = this.Bounds.ToString(format);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public String ToString(String format, IFormatProvider formatProvider)", ObjectId, 
                "return value = {0}", result);
            return result;
        }


        /// <summary>
        /// <para>Converts the specified string representation of a PERIOD to 
        /// its TdPeriodTime equivalent.</para>
        /// </summary>
        /// <returns>
        /// TdPeriodTime containing a value equivalent to the PERIOD value or
        /// throws exception if the string is not in correct Teradata format.
        /// </returns>
        public static TdPeriodTime Parse(String value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime Parse(String value)", 0, 
                "value = {0}",value==null? "null": value);
            // A null input throws ArgumentNullException, which is distinct from the empty-string
            // failure below.
            if (value == null)
            {
                // tracing message
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(value)));
            }
            // An empty string is rejected here with the type name in the message, before
            // PeriodInternals parsing.
            TdDateAndTimeUtil.AssertEmptyString(value, "TdPeriodTime");

            // Parsing runs with a null provider. The type name is passed so that parse errors name
            // TdPeriodTime.
            TdPeriodTime result= new TdPeriodTime(PeriodInternals<InternalTdTime, TdTime>.Parse(value, null, "TdPeriodTime"));
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime Parse(String value)", 0, "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// <para>Converts the specified string representation of a PERIOD to 
        /// its TdPeriodTime equivalent.</para>
        /// </summary>
        /// <returns>
        /// A boolean indicating if the cast could be performed, and if the cast had been performed it contains a 
        /// TdPeriodTime containing a value equivalent to the PERIOD value
        /// </returns>
        public static bool TryParse(String value, out TdPeriodTime result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean TryParse(String value, out TdPeriodTime result)", 0,
                "value = {0}", value==null ? "null" : value);

            PeriodInternals<InternalTdTime, TdTime> value0;
            // Null, empty and malformed input all come back as false here, without an exception.
            bool ok = PeriodInternals<InternalTdTime, TdTime>.TryParse(value, null, out value0);
            if (ok) { 
                result = new TdPeriodTime(value0);    
            } else {
                // On failure the out value is MinValue, not Null. Callers must use the return
                // value, not the out value, to tell success.
                result = MinValue; 
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static Boolean TryParse(String value, out TdPeriodTime result)", 0,
                "result = {0}, return value = {1}", result, ok);

            return ok;
        }
        #endregion

        #region "XmlSerialization"
        /// <summary>
        /// <para>GetXmlSchema should not be used directly on this type. </para>
        /// </summary> 
        public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0,
                "xmlSchemaSet = {0}",xmlSchemaSet==null ? 0 : xmlSchemaSet.GetHashCode());
            // This throws before the schema is built, so a null set never reaches PeriodUtility.
            if (xmlSchemaSet == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(xmlSchemaSet)));
            }
            // The schema is built by the shared period helper under this type's full name, with
            // "dateTime" as the bound type.
            XmlSchemaComplexType result= PeriodUtility.GetXmlSchema(xmlSchemaSet, "Teradata.Client.Provider.TdPeriodTime", "dateTime");

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound)", 0, 
                "return value = {0}",result.GetHashCode());

            return result;
        }

        /// <summary>
        ///  <para> IXmlSerializable.GetSchema is reserved and should not be used.</para> 
        /// <returns>
        /// null.
        /// </returns>
        /// </summary>
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        { 
           // Serializers get the schema from GetXmlSchema through the XmlSchemaProvider attribute,
           // so this member always throws.
           Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "XmlSchema IXmlSerializable.GetSchema()",0);
           // tracing message
           throw UtlTrace.TraceException(new NotImplementedException());

        }

        /// <summary> Deserializes a TdPeriodTime from an XmlReader
        /// </summary> 
        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            // A null reader leaves the value unchanged and does not trace.
            if(reader==null){
              return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId,
                "reader = {0}", reader.GetHashCode());

            // The delegate lets the generic reader build the bounds from the two strings it finds
            // (see CreatePeriodTime).
            CreatePeriodTypeMethod<InternalTdTime, TdTime> create = new CreatePeriodTypeMethod<InternalTdTime, TdTime>(CreatePeriodTime);

            // This overwrites the bounds in place, which is why it is the only mutating member
            // apart from the lazy Bounds fill-in.
            this._bounds = PeriodInternals<InternalTdTime, TdTime>.ReadXml(reader, create);
            // The value now differs from what any earlier trace id referred to, so a new id is
            // drawn on next use.
            this._objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId,
                "no return value");
        }

        /// <summary> Serializes the TdPeriodTime into an XmlWriter
        /// </summary> 
        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            // A null writer produces no output and no trace.
            if (writer == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId,
                "writer = {0}", writer.GetHashCode());
            // This writes through Bounds, so a default struct serializes as DefaultValue.
            this.Bounds.WriteXml(writer);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId,
                "no return value");
        }
        #endregion

        #region From Period to Interval

        /// <summary> 
        /// Convert Period to interval in terms of TimeSpan.
        /// </summary> 
        public TimeSpan IntervalTimeSpan()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TimeSpan IntervalTimeSpan()", ObjectId);
            // A null period throws here instead of yielding a zero span.
            this.Bounds.AssertPeriodIsNotNull();
            TimeSpan result = this.Bounds.IntervalTimeSpan();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TimeSpan IntervalTimeSpan()", ObjectId,
                "return value = {0}", result);

            return result;
        }

        /// <summary> 
        /// Convert Period to  interval in terms of Day to Second.
        /// </summary> 
        public TdIntervalDayToSecond IntervalDayToSecond()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdIntervalDayToSecond IntervalDayToSecond()", ObjectId);
            this.Bounds.AssertPeriodIsNotNull();
            // This uses the same span as IntervalTimeSpan, so the two conversions always agree.
            TdIntervalDayToSecond result = new TdIntervalDayToSecond(this.Bounds.IntervalTimeSpan());
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public TdIntervalDayToSecond IntervalDayToSecond()", ObjectId, 
                "return value = {0}", result);

            return result;
        }

        #endregion
        
        /// <summary> 
        /// Teradata object that calculates the period that is purely lagging 
        /// (occurring before by the end bound) the first period parameter.
        /// </summary>
        /// <returns> A new TdPeriodTime that represents the period that is 
        /// lagging the first parameter.
        /// </returns>
        public static TdPeriodTime LeftDiff(TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", " public static TdPeriodTime LeftDiff(TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            // PeriodInternals decides when the difference is empty; it signals that with a null
            // result.
            PeriodInternals<InternalTdTime, TdTime> value = left.Bounds.LeftDiff(right.Bounds);
            // An empty result maps to the shared Null, so callers can test it with IsNull or ==
            // Null.
            TdPeriodTime result = value.IsNull ? TdPeriodTime.Null : new TdPeriodTime(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime LeftDiff(TdPeriodTime left, TdPeriodTime right)", 0, 
                "return value = {0}", result);

            return result;
        }

        /// <summary> 
        /// Teradata object that calculates the period that is purely leading 
        /// (occurring later by the begin bound) the first period parameter.
        /// </summary>
        /// <returns> A new TdPeriodTime that represents the period that is 
        /// leading the first parameter.
        /// </returns>
        public static TdPeriodTime RightDiff(TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime RightDiff(TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            // This uses the same empty-result convention as LeftDiff.
            PeriodInternals<InternalTdTime, TdTime> value = left.Bounds.RightDiff(right.Bounds);
            TdPeriodTime result = value.IsNull ? TdPeriodTime.Null : new TdPeriodTime(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime RightDiff(TdPeriodTime left, TdPeriodTime right)", 0,
                "return value = {0}", result);

            return result;
        }

        /// <summary> 
        /// Teradata object that calculates the period indicating 
        /// the shared chronons between the chronon overlapped by the two adjacent p1 and p2 around 
        /// (No overlaps for TdPeriodTime).
        /// </summary>
        /// <returns> A new TdPeriodTime.
        /// Represents shared chronons.
        /// If there are no shared chronons we return a TdPeriodTime.Null
        /// </returns>
        public static TdPeriodTime Normalize(TdPeriodTime left, TdPeriodTime right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime Normalize(TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}",left, right);
            // No shared chronons comes back as a null value and is mapped to Null below.
            PeriodInternals<InternalTdTime, TdTime> value = left.Bounds.Normalize(right.Bounds);
            TdPeriodTime result = value.IsNull ? TdPeriodTime.Null : new TdPeriodTime(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", " public static TdPeriodTime Normalize(TdPeriodTime left, TdPeriodTime right)", 0, 
                "return value = {0}", result);

            return result;
        }

        /// <summary> 
        /// Precedes of TdPeriodTime returns a comparison that indicates whether the value of this instance 
        /// is before the date and time or period()
        /// </summary> 
        /// <returns>  Boolean determined to be true or false.</returns> 
        public bool Precedes(TdPeriodTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public TdPeriodTime(TdTime beginBound, TdTime endBound)", ObjectId,
                "value = {0}", value);
            // Whether a null operand on either side throws or returns false is decided by
            // PeriodInternals.
            bool result = Bounds.Precedes(value.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", " public Boolean Precedes(TdPeriodTime value)",ObjectId,
                "return value = {0}", result);
            return result;
        }

        /// <summary> 
        /// Precedes of TdPeriodTime returns a comparison that indicates whether the value of this instance 
        /// is before the date and time 
        /// </summary> 
        /// <returns>  Boolean determined to be true or false.</returns> 
        public bool Precedes(TdTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Precedes(TdTime value)", ObjectId,
                "value = {0}", value);

            // A TdTime operand is compared against the bounds directly, without being wrapped into
            // a period.
            bool result = Bounds.Precedes(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Precedes(TdTime value)", ObjectId,
                "return value = {0}", result);
            return result;
        }

        /// <summary> 
        /// Succeeds of TdPeriodTime, returns a comparison that indicates whether the value of this instance 
        /// is after the date and time or period()
        /// </summary> 
        /// <returns>  Boolean determined to be true or false.</returns>
        public bool Succeeds(TdPeriodTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public  Boolean Succeeds(TdPeriodTime value)", ObjectId,
                "value = {0}", value);
            // This mirrors Precedes(TdPeriodTime); the ordering rule sits in PeriodInternals.
            bool result = Bounds.Succeeds(value.Bounds);            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public  Boolean Succeeds(TdPeriodTime value)", ObjectId,
                "return value + {0}", result);

            return result;
        }

        /// <summary> 
        /// Succeeds of TdPeriodTime, returns a comparison that indicates whether the value of this instance 
        /// is after the date and time
        /// </summary> 
        /// <returns>  Boolean determined to be true or false.</returns> 
        public bool Succeeds(TdTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Succeeds(TdTime value)", ObjectId,
                "value = {0}", value);

            bool result = Bounds.Succeeds(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Succeeds(TdTime value)", ObjectId,
                "return value = {0}", result);

            return result;
        }

        /// <summary> 
        /// Meets of TdPeriodTime returns a comparison that indicates whether the value of this instance 
        /// meets the date and time or period()
        /// </summary> 
        /// <returns>  Boolean determined to be true or false.</returns> 
        public bool Meets(TdPeriodTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Meets(TdPeriodTime value)", ObjectId,
                "value = {0}", value);
            // Adjacency between two periods is judged by PeriodInternals.Meets.
            bool result = Bounds.Meets(value.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Meets(TdPeriodTime value)", ObjectId,
                "return value = {0}", result);

            return result;
        }

        /// <summary> 
        /// Meets of TdPeriodTime returns a comparison that indicates whether the value of this instance 
        /// meets the date and time or period()
        /// </summary> 
        /// <returns>  Boolean determined to be true or false.</returns> 
        public bool Meets(TdTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Meets(TdTime value)", ObjectId,
                "value = {0}", value);
            // A single time uses MeetsForTime, a separate rule from Meets on two periods.
            bool result = Bounds.MeetsForTime(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Meets(TdTime value)", ObjectId,
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Intersect of TdPeriodTime returns the time intersection of two p() values
        /// </summary> 
        public static TdPeriodTime Intersect(TdPeriodTime left, TdPeriodTime right) 
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime Intersect(TdPeriodTime left, TdPeriodTime right)", 0,
                "left = {0}, right = {1}", left, right);
            // Periods that do not overlap produce a null value, which becomes Null.
            PeriodInternals<InternalTdTime, TdTime> value = left.Bounds.Intersect(right.Bounds);
            TdPeriodTime result = value.IsNull ? TdPeriodTime.Null : new TdPeriodTime(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public static TdPeriodTime Intersect(TdPeriodTime left, TdPeriodTime right)", 0, 
                "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Contains of TdPeriodTime determines whether the specified of TdTime value 
        /// is contained within the period
        /// </summary> 
        /// <returns>  Boolean determined to be true or false.</returns> 
        public bool Contains(TdTime value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Contains(TdTime value)", ObjectId,
                "value = {0}", value);

            // Whether the end bound itself counts as contained is decided by
            // PeriodInternals.Contains.
            bool result = Bounds.Contains(value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTime", "public Boolean Contains(TdTime value)", ObjectId,
                "return value = {0}", result);

            return result;
        }
    }
}
