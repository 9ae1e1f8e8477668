/*
 * Represents a database period value, a begin and end time-with-time-zone pair plus a
 * fractional-second scale, as a nullable .NET value type. Each instance holds one PeriodInternals
 * bounds object. Nearly every public member logs its entry and return through Logger and then
 * delegates to that bounds object, so comparison, arithmetic, set operations, formatting and
 * parsing all live there. Arithmetic and set operations never change the instance: they wrap the
 * returned bounds in a new struct. ReadXml is the only member besides the Bounds getter that
 * writes _bounds after construction. A default-constructed struct has uninitialized bounds, and
 * the Bounds getter swaps in DefaultValue's bounds before any read.
 */
using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// A serializable struct that is also comparable, formattable, nullable and XML-serializable.
    /// XmlSerializer gets its schema from the static GetXmlSchema named in the attribute. Value
    /// semantics matter here: copies share nothing, and the Bounds getter and ReadXml mutate only
    /// the copy they run on.
    /// </summary>
    [XmlSchemaProvider("GetXmlSchema")]
    [Serializable]
    public struct TdPeriodTimeWithTimeZone : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdPeriodTimeWithTimeZone>, IEquatable<TdPeriodTimeWithTimeZone>
    {
        /// <summary>
        /// Process-wide counter used to hand out logging identifiers; it is only advanced with
        /// Interlocked.Increment, so concurrent first reads of ObjectId on different instances
        /// still get distinct numbers.
        /// </summary>
        private static int s_objectId;
        /// <summary>
        /// Logging identifier for this instance; 0 means not yet assigned, and ObjectId fills it on
        /// first use. Every constructor and ReadXml reset it to 0.
        /// </summary>
        private int _objectId;
        /// <summary>
        /// The period state (begin, end, scale and null flag). Read it through Bounds rather than
        /// directly, so a default-constructed struct sees DefaultValue's bounds instead of an
        /// uninitialized object.
        /// </summary>
        private PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> _bounds;
        private static readonly Calendar InternalCalendar = new GregorianCalendar();

        #region Constructors
        /// <summary>
        /// Fallback bounds for a struct created by default(...) or a zeroed array slot. Both times
        /// take the hour, minute and second of TdTimeWithTimeZone.MinValue with 0, 0 and a zero
        /// TimeSpan for the remaining constructor arguments. The end is the begin plus
        /// ONE_TIME_GRANULE[0], so the period is not empty. It is declared first, so it is built
        /// before any other static field here.
        /// </summary>
        internal static readonly TdPeriodTimeWithTimeZone DefaultValue = new TdPeriodTimeWithTimeZone(
                                 new TdTimeWithTimeZone(TdTimeWithTimeZone.MinValue.Hour, TdTimeWithTimeZone.MinValue.Minute,
                                                        TdTimeWithTimeZone.MinValue.Second, 0, 0, new TimeSpan(0, 0, 0)),
                                 new TdTimeWithTimeZone(TdTimeWithTimeZone.MinValue.Hour, TdTimeWithTimeZone.MinValue.Minute,
                                                        TdTimeWithTimeZone.MinValue.Second, 0, 0, new TimeSpan(0, 0, 0)) + PeriodUtility.ONE_TIME_GRANULE[0]);
        /// <summary>
        /// Shared null period, built by the private Boolean constructor. Add, Subtract and the set
        /// operations return this instance whenever the result is null, so IsNull is true on it.
        /// </summary>
        public static readonly TdPeriodTimeWithTimeZone Null = new TdPeriodTimeWithTimeZone(true);
        /// <summary>
        /// Smallest period: it starts at TdTimeWithTimeZone.MinValue and ends one
        /// ONE_TIME_GRANULE[6] step later. TryParse also hands this value back as its out result on
        /// failure.
        /// </summary>
        public static readonly TdPeriodTimeWithTimeZone MinValue = new TdPeriodTimeWithTimeZone(TdTimeWithTimeZone.MinValue, TdTimeWithTimeZone.MinValue + PeriodUtility.ONE_TIME_GRANULE[6]);
        /// <summary>
        /// Largest period: it ends at TdTimeWithTimeZone.MaxValue and begins one
        /// ONE_TIME_GRANULE[6] step earlier, mirroring MinValue.
        /// </summary>
        public static readonly TdPeriodTimeWithTimeZone MaxValue = new TdPeriodTimeWithTimeZone(TdTimeWithTimeZone.MaxValue - PeriodUtility.ONE_TIME_GRANULE[6], TdTimeWithTimeZone.MaxValue);

        /// <summary>
        /// Builds a period from two non-null bounds and derives the scale from them. Both bounds
        /// are converted to InternalTdTimeWithTimeZone before they reach PeriodInternals. The
        /// ObjectId used in the return log is assigned at that point, because _objectId was just
        /// set to 0.
        /// </summary>
        public TdPeriodTimeWithTimeZone(TdTimeWithTimeZone beginBound, TdTimeWithTimeZone endBound)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone(TdTimeWithTimeZone beginBound, TdTimeWithTimeZone endBound)", 0, "beginBound = {0}, endBound = {1}", beginBound, endBound);

            // Either bound being null throws ArgumentNullException before any state is built, so a
            // non-null period never holds a null bound.
            AssertIsNotNullTimeWithTimeZone(beginBound, endBound);

            // The coarser bound is widened to the finer precision. For example, a begin at scale 2
            // and an end at scale 6 gives Math.Max(2, 6) = 6, so neither bound loses digits.
            Byte scale = (Byte)Math.Max(beginBound.Scale, endBound.Scale);

            _bounds = new PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone>((InternalTdTimeWithTimeZone)beginBound, (InternalTdTimeWithTimeZone)endBound, scale);
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone(TdTimeWithTimeZone beginBound, TdTimeWithTimeZone endBound)", ObjectId, "no return value");
        }

        /// <summary>
        /// Same as the two-argument constructor, except that the caller's scale is used exactly as
        /// given instead of the larger bound scale. Any range check on scale happens inside
        /// PeriodInternals, not here.
        /// </summary>
        public TdPeriodTimeWithTimeZone(TdTimeWithTimeZone beginBound, TdTimeWithTimeZone endBound, Byte scale)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone(TdTimeWithTimeZone beginBound, TdTimeWithTimeZone endBound, Byte scale)", 0, "beginBound = {0}, endBound = {1}, scale = {2}", beginBound, endBound, scale);

            AssertIsNotNullTimeWithTimeZone(beginBound, endBound);

            _bounds = new PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone>((InternalTdTimeWithTimeZone)beginBound, (InternalTdTimeWithTimeZone)endBound, scale);
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone(TdTimeWithTimeZone beginBound, TdTimeWithTimeZone endBound, Byte scale)", ObjectId, "no return value");
        }

        /// <summary>
        /// Builds the Null period. The bound values are read from MinValue's bounds, and the isNull
        /// flag is passed on to PeriodInternals, which IsNull later reports. Both the Null field
        /// and ConvertFrom's DBNull branch call it with true.
        /// </summary>
        private TdPeriodTimeWithTimeZone(Boolean isNull)
        {
            _bounds =
                new PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone>(
                    MinValue._bounds.Begin, MinValue._bounds.End, isNull);
            _objectId = 0;
        }

        /// <summary>
        /// Wraps bounds already produced by PeriodInternals (arithmetic, set operations, parsing)
        /// without the null-bound check or scale derivation of the public constructors.
        /// </summary>
        private TdPeriodTimeWithTimeZone(PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> bounds)
        {
            _bounds = bounds;
            _objectId = 0;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reports the bounds' null flag. It is read through Bounds, so a default-constructed
        /// struct reports DefaultValue's flag rather than failing.
        /// </summary>
        public bool IsNull
        {
            get
            {
                return this.Bounds.IsNull;
            }
        }

        /// <summary>
        /// Start of the period. The getter converts the internal bound back to the public
        /// TdTimeWithTimeZone through its Value property.
        /// </summary>
        public TdTimeWithTimeZone Begin
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdTimeWithTimeZone Begin", ObjectId);

                // Fails on a null period before any bound is read; the End, Last, Scale and Value
                // getters use the same guard.
                this.Bounds.AssertPeriodIsNotNull();
                TdTimeWithTimeZone value = this.Bounds.Begin.Value;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdTimeWithTimeZone Begin", ObjectId, "return value = {0}", value);

                return value;
            }
        }

        public TdTimeWithTimeZone End
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdTimeWithTimeZone End", ObjectId);

                this.Bounds.AssertPeriodIsNotNull();
                TdTimeWithTimeZone value = this.Bounds.End.Value;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdTimeWithTimeZone End", ObjectId, "return value = {0}", value);

                return value;
            }
        }

        /// <summary>
        /// Returns the bounds' Last value converted to TdTimeWithTimeZone with an explicit cast.
        /// Unlike Begin and End it does not go through a Value property.
        /// </summary>
        public TdTimeWithTimeZone Last
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdTimeWithTimeZone Last", ObjectId);

                this.Bounds.AssertPeriodIsNotNull();
                TdTimeWithTimeZone value = (TdTimeWithTimeZone)this.Bounds.Last;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdTimeWithTimeZone Last", ObjectId, "return value = {0}", value);

                return value;
            }
        }

        /// <summary>
        /// The scale stored in the bounds: the larger bound scale or the explicit one from the
        /// three-argument constructor, or whatever parsing or XML reading produced.
        /// </summary>
        public Byte Scale
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Byte Scale", ObjectId);

                this.Bounds.AssertPeriodIsNotNull();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Byte Scale", ObjectId, "return value = {0}", this.Bounds.Scale);

                return this.Bounds.Scale;
            }
        }

        /// <summary>
        /// Text form from the bounds' ToString with a null format, while ToString() passes "G". The
        /// two strings can therefore differ if PeriodInternals treats those formats differently.
        /// </summary>
        public String Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public String Value", ObjectId);

                this.Bounds.AssertPeriodIsNotNull();
                String value = this.Bounds.ToString(null);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public String Value", ObjectId, "return value = {0}", value);

                return value;
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Assigned lazily so that instances that are never logged do not use up counter values.
        /// The check-then-write is not atomic per instance: if two threads read ObjectId on the
        /// same boxed value at once, each can assign its own number and one write wins.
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

        // the returned Bounds is suppose to be used for read.
        private PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> Bounds
        {
            get
            {
                // default(TdPeriodTimeWithTimeZone) leaves _bounds uninitialized. This swap writes
                // DefaultValue's bounds into this struct so later reads skip the check. When the
                // getter runs on a copy, such as a by-value parameter, only that copy is changed.
                if (!_bounds.Initialized)
                {
                    _bounds = DefaultValue._bounds;
                }
                return _bounds;
            }
        }

        /// <summary>
        /// Shared guard for the public constructors. It throws ArgumentNullException, with a
        /// message from the string table, when either bound is a null time.
        /// </summary>
        private static void AssertIsNotNullTimeWithTimeZone(TdTimeWithTimeZone begin, TdTimeWithTimeZone end)
        {
            if (begin.IsNull || end.IsNull)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdPeriodBoundIsNull")));
            }
        }

        /// <summary>
        /// Factory handed to PeriodInternals.ReadXml. It parses the begin and end strings with the
        /// invariant culture, so XML contents read the same on every machine locale. This overload
        /// does not pass a scale, so whatever scale PeriodInternals assigns by default applies.
        /// </summary>
        private static PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> CreatePeriodTimeWithTimeZone(string beginBound, String endBound)
        {
            return new PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone>(
                new InternalTdTimeWithTimeZone(TdTimeWithTimeZone.Parse(beginBound, CultureInfo.InvariantCulture)),
                new InternalTdTimeWithTimeZone(TdTimeWithTimeZone.Parse(endBound, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Converts a provider-level object into a period. DBNull becomes a null period, a string
        /// goes through Parse, and any other type throws InvalidCastException naming the source
        /// type. The string test compares the runtime type's simple name, upper-cased with the
        /// invariant culture, against "STRING".
        /// </summary>
        internal static TdPeriodTimeWithTimeZone ConvertFrom(Object value)
        {
            if (value is DBNull)
            {
                return new TdPeriodTimeWithTimeZone(true);
            }
            else if (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture) == "STRING")
            {
                // Empty or malformed text surfaces as Parse's exceptions, not as
                // InvalidCastException.
                return Parse((String)value);
            }
            else
            {
                throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, "TdPeriodTimeWithTimeZone"));
            }
        }
        #endregion

        /// <summary>
        /// Drops the time zone by converting both bounds to UTC times. A null period is checked
        /// first and maps to TdPeriodTime.Null, so ToUtcPeriodTime is never called on null bounds.
        /// </summary>
        public static explicit operator TdPeriodTime(TdPeriodTimeWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static explicit operator TdPeriodTime(TdPeriodTimeWithTimeZone value)", 0, "value = {0}", value);

            TdPeriodTime result;

            if (value.IsNull)
            {
                result = TdPeriodTime.Null;
            }
            else
            {
                result = value.ToUtcPeriodTime();
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static explicit operator TdPeriodTime(TdPeriodTimeWithTimeZone value)", 0, "return value = {0}", result);

            return result;
        }

        #region IConvertible interface

        /// <summary>
        /// Reported as Object because no primitive TypeCode fits a period. Convert.ChangeType and
        /// similar callers then route through ToType.
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// Each primitive conversion (Boolean, Byte, Char, DateTime, Decimal, Double, the integer
        /// types and Single) throws InvalidCastException with the TdDateAndTimeBadConversion
        /// message. Only ToType and ToString produce a value.
        /// </summary>
        Boolean IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", "TdPeriodTimewithTimeZone")));
        }

        Byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", "TdPeriodTimewithTimeZone")));
        }

        Char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", "TdPeriodTimewithTimeZone")));
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", "TdPeriodTimewithTimeZone")));
        }

        Decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", "TdPeriodTimewithTimeZone")));
        }

        Double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", "TdPeriodTimewithTimeZone")));
        }

        Int16 IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", "TdPeriodTimewithTimeZone")));
        }

        Int32 IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int32", "TdPeriodTimewithTimeZone")));
        }

        Int64 IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", "TdPeriodTimewithTimeZone")));
        }

        SByte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", "TdPeriodTimewithTimeZone")));
        }

        Single IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", "TdPeriodTimewithTimeZone")));
        }

        /// <summary>
        /// Only two target types succeed: the period type itself and String. A null type throws
        /// ArgumentNullException, and any other type throws InvalidCastException naming that type's
        /// full name.
        /// </summary>
        Object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
            }
            else if (conversionType == typeof(TdPeriodTimeWithTimeZone))
            {
                // Returns this struct, so the result is a boxed copy, and later changes to the
                // copy do not reach the caller's value.
                return this;
            }
            else if (conversionType == typeof(String))
            {
                // Uses the parameterless ToString, so the text comes from format "G", whatever
                // provider the caller supplied.
                return ToString();
            }
            else
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, "TdPeriodTimeWithTimeZone")));
            }
        }

        UInt16 IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", "TdPeriodTimewithTimeZone")));
        }

        UInt32 IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", "TdPeriodTimewithTimeZone")));
        }

        UInt64 IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", "TdPeriodTimewithTimeZone")));
        }

        /// <summary>
        /// The provider is only logged as its hash code. Formatting goes through ToString(null,
        /// null), and the format argument reaches Bounds.ToString as null.
        /// </summary>
        String IConvertible.ToString(IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "String IConvertible.ToString(IFormatProvider provider)", ObjectId, "provider = {0}",
                provider == null ? "null" : provider.GetHashCode().ToString(CultureInfo.InvariantCulture));

            String str = ((IFormattable)this).ToString(null, null);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "String IConvertible.ToString(IFormatProvider provider)", ObjectId, "return value = {0}", str);

            return str;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Hash comes from the bounds, matching Equals, which also compares bounds; equal periods
        /// therefore hash the same as long as PeriodInternals keeps its own Equals and GetHashCode
        /// consistent.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return Bounds.GetHashCode();
        }

        /// <summary>
        /// Boxed comparison: null or any object that is not this period type yields false without
        /// throwing; otherwise it unboxes and compares the two bounds.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public override Boolean Equals(Object value)", ObjectId, "value = {0}", obj == null ? "null" : obj.ToString());

            Boolean boolValue = false;

            if (obj is TdPeriodTimeWithTimeZone)
            {
                TdPeriodTimeWithTimeZone periodTimeWithTimeZone = (TdPeriodTimeWithTimeZone)obj;

                boolValue = this.Bounds.Equals(periodTimeWithTimeZone.Bounds);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public override Boolean Equals(Object value)", ObjectId, "return value = {0}", boolValue);

            return boolValue;
        }

        /// <summary>
        /// Typed equality with no boxing, built on the same Bounds.Equals as the object overload,
        /// the static Equals and operator ==.
        /// </summary>
        public Boolean Equals(TdPeriodTimeWithTimeZone other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Equals(TdPeriodTimeWithTimeZone value)", ObjectId, "value = {0}", other);

            Boolean boolValue = this.Bounds.Equals(other.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Equals(TdPeriodTimeWithTimeZone value)", ObjectId, "return value = {0}", boolValue);

            return boolValue;
        }

        /// <summary>
        /// Shifts the period by timeSpan through Bounds.Add and wraps the returned bounds in a new
        /// struct; this instance is left unchanged. A null period gives the shared Null value
        /// without calling Add on the bounds.
        /// </summary>
        public TdPeriodTimeWithTimeZone Add(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone Add(TimeSpan timeSpan)", ObjectId, "timeSpan = {0}", timeSpan);

            TdPeriodTimeWithTimeZone value;

            if (this.IsNull)
            {
                value = Null;
            }
            else
            {
                value = new TdPeriodTimeWithTimeZone(this.Bounds.Add(timeSpan));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone Add(TimeSpan timeSpan)", ObjectId, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Either operand null gives Null. Otherwise the interval's InternalTimespan is passed to
        /// the TimeSpan overload, so both overloads share one arithmetic path.
        /// </summary>
        public TdPeriodTimeWithTimeZone Add(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone Add(TdIntervalDayToSecond interval)", ObjectId, "interval = {0}", interval);

            TdPeriodTimeWithTimeZone value = Null;

            if (!this.IsNull && !interval.IsNull)
            {
                value = this.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone Add(TdIntervalDayToSecond interval)", ObjectId, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Mirror of Add(TimeSpan): a null period gives Null, otherwise Bounds.Subtract builds the
        /// shifted bounds for a new struct.
        /// </summary>
        public TdPeriodTimeWithTimeZone Subtract(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone Subtract(TimeSpan timeSpan)", 0, "timeSpan = {0}", timeSpan);

            TdPeriodTimeWithTimeZone value;

            if (this.IsNull)
            {
                value = Null;
            }
            else
            {
                value = new TdPeriodTimeWithTimeZone(this.Bounds.Subtract(timeSpan));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone Subtract(TimeSpan timeSpan)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Returns Null when either side is null; otherwise the interval becomes its
        /// InternalTimespan and goes through Subtract(TimeSpan).
        /// </summary>
        public TdPeriodTimeWithTimeZone Subtract(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone Subtract(TdIntervalDayToSecond interval)", ObjectId, "interval = {0}", interval);

            TdPeriodTimeWithTimeZone value = Null;

            if (!this.IsNull && !interval.IsNull)
            {
                value = this.Subtract(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone Subtract(TdIntervalDayToSecond interval)", ObjectId, "return value = {0}", value);

            return value;
        }

        #endregion

        #region Operators and comparison methods

        /// <summary>
        /// Adding a TimeSpan is the same as calling Add, including the Null result for a null
        /// period.
        /// </summary>
        public static TdPeriodTimeWithTimeZone operator +(TdPeriodTimeWithTimeZone period, TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator +(TdPeriodTimeWithTimeZone period, TimeSpan timeSpan)", 0, "period = {0}, timeSpan = {1}", period, timeSpan);
            TdPeriodTimeWithTimeZone value = period.Add(timeSpan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator +(TdPeriodTimeWithTimeZone period, TimeSpan timeSpan)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Addition is defined in both operand orders, and this order gives the same result as
        /// period + timeSpan.
        /// </summary>
        public static TdPeriodTimeWithTimeZone operator +(TimeSpan timeSpan, TdPeriodTimeWithTimeZone period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator +(TimeSpan timeSpan, TdPeriodTimeWithTimeZone period)", 0, "timeSpan = {0}, period = {1}", timeSpan, period);
            TdPeriodTimeWithTimeZone value = period.Add(timeSpan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator +(TimeSpan timeSpan, TdPeriodTimeWithTimeZone period)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Checks both operands for null before calling Add with the interval's TimeSpan, so a null
        /// interval gives Null instead of reaching the TimeSpan path.
        /// </summary>
        public static TdPeriodTimeWithTimeZone operator +(TdPeriodTimeWithTimeZone period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator +(TdPeriodTimeWithTimeZone period, TdIntervalDayToSecond interval)", 0, "period = {0}, interval = {1}", period, interval);
            TdPeriodTimeWithTimeZone value = Null;

            if (!period.IsNull && !interval.IsNull)
            {
                value = period.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator +(TdPeriodTimeWithTimeZone period, TdIntervalDayToSecond interval)", 0, "return value = {0}", value);
            return value;
        }

        /// <summary>
        /// Reversed-order form of period + interval with the same null handling and the same
        /// result.
        /// </summary>
        public static TdPeriodTimeWithTimeZone operator +(TdIntervalDayToSecond interval, TdPeriodTimeWithTimeZone period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator +(TdIntervalDayToSecond interval, TdPeriodTimeWithTimeZone period)", 0, "interval = {0}, period = {1}", interval, period);
            TdPeriodTimeWithTimeZone value = Null;

            if (!period.IsNull && !interval.IsNull)
            {
                value = period.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator +(TdIntervalDayToSecond interval, TdPeriodTimeWithTimeZone period)", 0, "return value = {0}", value);
            return value;
        }

        /// <summary>
        /// Subtracting a TimeSpan goes through Subtract, including its Null result. Only period -
        /// TimeSpan is defined; there is no TimeSpan - period operator.
        /// </summary>
        public static TdPeriodTimeWithTimeZone operator -(TdPeriodTimeWithTimeZone period, TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator -(TdPeriodTimeWithTimeZone period, TimeSpan timeSpan)", 0, "period = {0}, timeSpan = {1}", period, timeSpan);
            TdPeriodTimeWithTimeZone value = period.Subtract(timeSpan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator -(TdPeriodTimeWithTimeZone period, TimeSpan timeSpan)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Either side null gives Null; otherwise the interval is subtracted as its
        /// InternalTimespan.
        /// </summary>
        public static TdPeriodTimeWithTimeZone operator -(TdPeriodTimeWithTimeZone period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator -(TdPeriodTimeWithTimeZone period, TdIntervalDayToSecond interval)", 0, "period = {0}, interval = {1}", period, interval);
            TdPeriodTimeWithTimeZone value = Null;

            if (!period.IsNull && !interval.IsNull)
            {
                value = period.Subtract(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone operator -(TdPeriodTimeWithTimeZone period, TdIntervalDayToSecond interval)", 0, "return value = {0}", value);
            return value;
        }

        /// <summary>
        /// Ordering comes entirely from the bounds' CompareTo; how null periods and differing
        /// scales order is decided there.
        /// </summary>
        public static Int32 Compare(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Int32 Compare(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Int32 value = left.Bounds.CompareTo(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Int32 Compare(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Equality as the bounds define it. The comment below gives a case where equal bound
        /// values with different scales compare unequal.
        /// </summary>
        public static Boolean Equals(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean Equals(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);

            // we need to compare not only the begin & end bounds but also the scale.
            // in other words, (TIME '08:08:08.00' TO TIME '10:08:08.90') is NOT equal to
            // (TIME '08:08:08.0' TO TIME '10:08:08.9'), even though their begin bound and end bound are respectively equal
            Boolean value = left.Bounds.Equals(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean Equals(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Inequality is computed as a nonzero Bounds.CompareTo result, while == uses
        /// Bounds.Equals. Any change to one of those bounds methods has to keep them agreeing, or
        /// == and != stop being exact opposites.
        /// </summary>
        public static Boolean NotEquals(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean NotEquals(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);

            // we need to compare not only the begin & end bounds but also the scale.
            // in other words, (TIME '08:08:08.00' TO TIME '10:08:08.90') is NOT equal to
            // (TIME '08:08:08.0' TO TIME '10:08:08.9'), even though their begin bound and end bound are respectively equal
            Boolean value = left.Bounds.CompareTo(right.Bounds) != 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean NotEquals(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        public static Boolean GreaterThan(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean GreaterThan(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = left.Bounds.GreaterThan(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean GreaterThan(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        public static Boolean GreaterThanOrEqual(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean GreaterThanOrEqual(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = left.Bounds.GreaterThanOrEqual(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean GreaterThanOrEqual(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        public static Boolean LessThan(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean LessThan(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = left.Bounds.LessThan(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean LessThan(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        public static Boolean LessThanOrEqual(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean LessThanOrEqual(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = left.Bounds.LessThanOrEqual(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean LessThanOrEqual(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Routes to the instance Equals(TdPeriodTimeWithTimeZone), so == has the same
        /// scale-sensitive meaning as Equals.
        /// </summary>
        public static Boolean operator ==(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator ==(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = left.Equals(right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator ==(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Delegates to NotEquals and so to CompareTo, not to a negation of ==.
        /// </summary>
        public static Boolean operator !=(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator !=(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = NotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator !=(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Each relational operator (&gt;, &gt;=, &lt;, &lt;=) forwards to its named static method,
        /// which calls the matching bounds comparison.
        /// </summary>
        public static Boolean operator >(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator >(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = GreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator >(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        public static Boolean operator >=(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator >=(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = GreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator >=(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        public static Boolean operator <(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator <(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = LessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator <(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        public static Boolean operator <=(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator <=(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            Boolean value = LessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean operator <=(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Typed comparison used by IComparable&lt;T&gt; and by sorting; the sign comes straight
        /// from the bounds' CompareTo.
        /// </summary>
        public Int32 CompareTo(TdPeriodTimeWithTimeZone other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Int32 CompareTo(TdPeriodTimeWithTimeZone value)", ObjectId, "value = {0}", other);
            Int32 value = this.Bounds.CompareTo(other.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Int32 CompareTo(TdPeriodTimeWithTimeZone value)", ObjectId, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Non-generic IComparable entry point. A null argument gives 1, so any period, including
        /// the Null period, sorts after a null reference. An argument of another type throws
        /// ArgumentException, and a boxed period is unboxed and compared by the typed overload.
        /// </summary>
        public Int32 CompareTo(Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Int32 CompareTo(Object obj)", ObjectId, "obj= {0}", obj == null ? "null" : obj.ToString());
            Int32 value = 0;

            if (obj == null)
            {
                value = 1;
            }
            else if (obj is TdPeriodTimeWithTimeZone)
            {
                TdPeriodTimeWithTimeZone periodTimeWithTimeZone = (TdPeriodTimeWithTimeZone)obj;
                value = CompareTo(periodTimeWithTimeZone);
            }
            else
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdInvalidType", "TdPeriodTimeWithTimeZone")));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Int32 CompareTo(Object obj)", ObjectId, "return value = {0}", value);

            return value;
        }
        #endregion

        #region string parsing and formatting

        /// <summary>
        /// Returns the string representation of the current period type.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public override string ToString()", ObjectId);
            // "G" is the general format passed down to the bounds' ToString; the caller cannot
            // pick a provider through this overload.
            string value = this.ToString("G", null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public override string ToString()", ObjectId, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Passes the format on with no provider; the provider would be ignored anyway.
        /// </summary>
        public string ToString(String format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public String ToString(String format)", ObjectId, "format = {0}", format ?? "null");
            string value = this.ToString(format, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public String ToString(String format)", ObjectId, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Formatting depends only on format, which goes to Bounds.ToString; formatProvider appears
        /// only in the trace log.
        /// </summary>
        public string ToString(String format, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public String ToString(String format, IFormatProvider provider)", ObjectId, "format = {0}, provider = {1}", format ?? "null",
                formatProvider == null ? "null" : formatProvider.GetHashCode().ToString(CultureInfo.InvariantCulture));
            string value = this.Bounds.ToString(format);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public String ToString(String format, IFormatProvider provider)", ObjectId, "return value = {0}", value);

            return value;
        }

        /// <summary>
        /// Converts a String representation to TdPeriodTimeWithTimeZone.
        /// </summary>
        /// <param name="value">String to be parsed</param>
        /// <returns>A Period</returns>
        public static TdPeriodTimeWithTimeZone Parse(string value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone Parse(String value)", 0, "value = {0}", value ?? "null");
            // A null value is rejected before anything else. The next check handles empty input
            // through TdDateAndTimeUtil.AssertEmptyString.
            if (value == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("value"));
            }

            TdDateAndTimeUtil.AssertEmptyString(value, "TdPeriodTimeWithTimeZone");

            // The bounds parser does the actual parsing and receives a null provider and the type
            // name. Whatever it throws on bad text propagates out of Parse unchanged.
            TdPeriodTimeWithTimeZone result = new TdPeriodTimeWithTimeZone(PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone>.Parse(value, null, "TdPeriodTimeWithTimeZone"));
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone Parse(String value)", 0, "return value = {0}", result);

            return result;
        }

        /// <summary>
        /// Non-throwing counterpart of Parse. On success result wraps the parsed bounds; on failure
        /// it is set to MinValue, not Null, so callers must test the Boolean return rather than
        /// result.IsNull.
        /// </summary>
        public static Boolean TryParse(String value, out TdPeriodTimeWithTimeZone result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static Boolean TryParse(String value, IFormatProvider provider, out TdPeriodTimeWithTimeZone result)", 0, "value = {0}", value ?? "null");

            Boolean returnValue;
            PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> bounds;

            // There is no null or empty check here, unlike Parse; the bounds TryParse decides how
            // those inputs are reported.
            returnValue = PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone>.TryParse(value, null, out bounds);
            if (returnValue)
            {
                result = new TdPeriodTimeWithTimeZone(bounds);
            }
            else
            {
                result = MinValue;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTimeWithTimeZone(TdTimeWithTimeZone beginBound, TdTimeWithTimeZone endBound, Byte scale)", 0,
                "result = {0}, return value = {1}", result, returnValue);

            return returnValue;
        }
        #endregion

        #region XML serizalization/deserizalization

        /// <summary>
        /// Called by XmlSerializer through the XmlSchemaProvider attribute on the struct. It
        /// rejects a null schema set and asks PeriodUtility for a complex type keyed by this type's
        /// full name, with "dateTime" passed as the bound type.
        /// </summary>
        public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0,
                "xmlSchemaSet = {0}", xmlSchemaSet == null ? 0 : xmlSchemaSet.GetHashCode());

            if (xmlSchemaSet == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("xmlSchemaSet"));
            }
            XmlSchemaComplexType schemaType = PeriodUtility.GetXmlSchema(xmlSchemaSet, typeof(TdPeriodTimeWithTimeZone).ToString(), "dateTime");

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "no return value");

            return schemaType;
        }

        /// <summary>
        /// Throws NotImplementedException. Serialization does not reach it, because the struct's
        /// XmlSchemaProvider attribute names GetXmlSchema as the schema source.
        /// </summary>
        XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "XmlSchema IXmlSerializable.GetSchema()", 0);
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        /// <summary>
        /// Replaces this struct's state in place, which only reaches the caller when the struct is
        /// boxed, as XmlSerializer does. A null reader returns quietly and leaves the value
        /// unchanged.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                return;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader = {0}", reader.GetHashCode());

            // The factory delegate lets the generic PeriodInternals.ReadXml turn the two bound
            // strings it reads into time-with-time-zone bounds without knowing the concrete type.
            CreatePeriodTypeMethod<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> createMethod = CreatePeriodTimeWithTimeZone;
            _bounds = PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone>.ReadXml(reader, createMethod);
            // Clearing the id makes the deserialized value get a fresh logging identifier in the
            // return trace below, instead of keeping the id of the state it replaced.
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "no return value");
        }

        /// <summary>
        /// A null writer is ignored. Otherwise the bounds write their own XML, which ReadXml reads
        /// back through the same PeriodInternals type.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer = {0}", writer.GetHashCode());

            // Writes the raw _bounds field, not the Bounds property, so the DefaultValue
            // substitution is not applied here.
            _bounds.WriteXml(writer);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "no return value");
        }
        #endregion

        #region UDT Impl

        /// <summary>
        /// Length of the period as a TimeSpan, computed by the bounds. A null period fails at the
        /// assertion before any arithmetic.
        /// </summary>
        public TimeSpan IntervalTimeSpan()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TimeSpan IntervalTimeSpan()", ObjectId);
            Bounds.AssertPeriodIsNotNull();
            TimeSpan retValue = Bounds.IntervalTimeSpan();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TimeSpan IntervalTimeSpan()", ObjectId, "return value = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Get interval day to second between begin and end bounds.
        /// </summary>
        public TdIntervalDayToSecond IntervalDayToSecond()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdIntervalDayToSecond IntervalDayToSecond()", ObjectId);

            Bounds.AssertPeriodIsNotNull();

            // Same span as IntervalTimeSpan, wrapped in the interval type so it can be added
            // straight back to a period with the interval operators.
            TdIntervalDayToSecond retValue = new TdIntervalDayToSecond(Bounds.IntervalTimeSpan());
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdIntervalDayToSecond IntervalDayToSecond()", ObjectId, "return value = {0}", retValue);

            return retValue;
        }

        /// <summary>
        /// Returns the portion of the left period that does not intersect the right period, as a Period.
        /// </summary>
        /// <param name="left">The subtrahend.</param>
        /// <param name="right">The minuend.</param>
        public static TdPeriodTimeWithTimeZone LeftDiff(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone LeftDiff(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            // Both periods are read through Bounds, so default-constructed arguments take part as
            // DefaultValue. A null result from the bounds maps to the shared Null value rather
            // than a wrapper around null bounds.
            PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> result = left.Bounds.LeftDiff(right.Bounds);
            TdPeriodTimeWithTimeZone tdPeriod = result.IsNull ? Null : new TdPeriodTimeWithTimeZone(result);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone LeftDiff(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", tdPeriod);

            return tdPeriod;
        }

        /// <summary>
        /// Returns the portion of the right period that does not intersect the left period, as a Period.
        /// </summary>
        /// <param name="left">The subtrahend.</param>
        /// <param name="right">The minuend.</param>
        public static TdPeriodTimeWithTimeZone RightDiff(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone RightDiff(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            // Same pattern as LeftDiff with the roles reversed; the bounds decide whether the part
            // of right that lies outside left exists.
            PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> result = left.Bounds.RightDiff(right.Bounds);
            TdPeriodTimeWithTimeZone tdPeriod = result.IsNull ? Null : new TdPeriodTimeWithTimeZone(result);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone RightDiff(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", tdPeriod);

            return tdPeriod;
        }

        /// <summary>
        /// Returns the super period of the union.
        /// </summary>
        /// <param name="left">The left periods.</param>
        public static TdPeriodTimeWithTimeZone Normalize(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone Normalize(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0,
                "left = {0}, right = {1}", left, right);

            // The bounds compute the combined period. A null result (for example when the bounds
            // find no single period covering both) becomes the shared Null value.
            PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> result = left.Bounds.Normalize(right.Bounds);

            TdPeriodTimeWithTimeZone tdPeriod = result.IsNull ? Null : new TdPeriodTimeWithTimeZone(result);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone Normalize(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", tdPeriod);

            return tdPeriod;
        }

        /// <summary>
        /// Period-to-period ordering test answered entirely by the bounds' Precedes; there is no
        /// null check in this wrapper.
        /// </summary>
        public Boolean Precedes(TdPeriodTimeWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Precedes(TdPeriodTimeWithTimeZone value)", ObjectId, "value = {0}", value);
            Boolean returnValue = Bounds.Precedes(value.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Precedes(TdPeriodTimeWithTimeZone value)", ObjectId, "return value = {0}", returnValue);

            return returnValue;
        }

        /// <summary>
        /// Point form: the time is converted to the internal bound type before the bounds compare
        /// it with the period.
        /// </summary>
        public Boolean Precedes(TdTimeWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Precedes(TdTimeWithTimeZone value)", ObjectId, "value = {0}", value);
            Boolean returnValue = Bounds.Precedes((InternalTdTimeWithTimeZone)value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Precedes(TdTimeWithTimeZone value)", ObjectId, "return value = {0}", returnValue);

            return returnValue;
        }

        /// <summary>
        /// Reverse of Precedes for another period, decided by Bounds.Succeeds.
        /// </summary>
        public Boolean Succeeds(TdPeriodTimeWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Succeeds(TdPeriodTimeWithTimeZone value)", ObjectId, "value = {0}", value);
            Boolean returnValue = Bounds.Succeeds(value.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Succeeds(TdPeriodTimeWithTimeZone value)", ObjectId, "return value = {0}", returnValue);

            return returnValue;
        }

        /// <summary>
        /// Point form of Succeeds; the time is converted to the internal type first, as in
        /// Precedes.
        /// </summary>
        public Boolean Succeeds(TdTimeWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Succeeds(TdTimeWithTimeZone value)", ObjectId, "value = {0}", value);
            Boolean returnValue = Bounds.Succeeds((InternalTdTimeWithTimeZone)value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Succeeds(TdTimeWithTimeZone value)", ObjectId, "return value = {0}", returnValue);

            return returnValue;
        }

        /// <summary>
        /// Adjacency test between two periods, delegated to Bounds.Meets.
        /// </summary>
        public Boolean Meets(TdPeriodTimeWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Meets(TdPeriodTimeWithTimeZone value)", ObjectId, "value = {0}", value);
            Boolean returnValue = Bounds.Meets(value.Bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Meets(TdPeriodTimeWithTimeZone value)", ObjectId, "return value = {0}", returnValue);

            return returnValue;
        }

        public Boolean Meets(TdTimeWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Meets(TdTimeWithTimeZone value)", ObjectId, "value = {0}", value);
            // The point overload calls MeetsForTime, a separate bounds method from the period form
            // of Meets.
            Boolean returnValue = Bounds.MeetsForTime((InternalTdTimeWithTimeZone)value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Meets(TdTimeWithTimeZone value)", ObjectId, "return value = {0}", returnValue);

            return returnValue;
        }

        /// <summary>
        /// Overlap of two periods. When the bounds report no overlap as a null result, the method
        /// returns the shared Null value.
        /// </summary>
        public static TdPeriodTimeWithTimeZone Intersect(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone Intersect(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0,
                "left = {0}, right = {1}", left, right);

            PeriodInternals<InternalTdTimeWithTimeZone, TdTimeWithTimeZone> result = left.Bounds.Intersect(right.Bounds);

            TdPeriodTimeWithTimeZone tdPeriod = result.IsNull ? Null : new TdPeriodTimeWithTimeZone(result);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public static TdPeriodTimeWithTimeZone Intersect(TdPeriodTimeWithTimeZone left, TdPeriodTimeWithTimeZone right)", 0, "return value = {0}", tdPeriod);

            return tdPeriod;
        }

        /// <summary>
        /// Membership test for one time value. It is converted to the internal bound type and
        /// checked by Bounds.Contains, which applies the period's own inclusion rules.
        /// </summary>
        public Boolean Contains(TdTimeWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Contains(TdTimeWithTimeZone value)", ObjectId, "value = {0}", value);

            Boolean returnValue = Bounds.Contains((InternalTdTimeWithTimeZone)value);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public Boolean Contains(TdTimeWithTimeZone value)", ObjectId, "return value = {0}", returnValue);

            return returnValue;
        }

        /// <summary>
        /// Builds a time-zone-free period from each bound's UTC time, keeping this period's scale.
        /// For example, a bound at 10:00 with a +02:00 offset would become 08:00 in the result.
        /// </summary>
        public TdPeriodTime ToUtcPeriodTime()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTime ToUtcPeriodTime()", ObjectId);

            // This reads _bounds directly, not through Bounds, and makes no null check. The
            // explicit conversion operator checks IsNull before it calls this method.
            TdPeriodTime retval = new TdPeriodTime(new TdTime(_bounds.Begin.Value.ToUtcTime()), new TdTime(_bounds.End.Value.ToUtcTime()), _bounds.Scale);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "TdPeriodTimeWithTimeZone", "public TdPeriodTime ToUtcPeriodTime()", ObjectId, "return value = {0}", retval);

            return retval;
        }
        #endregion
    }
}
