/*
 * Represents a database period whose two bounds are time-zone-aware timestamps, as a value struct
 * that wraps one PeriodInternals instance; that instance does the parsing, ordering, interval
 * arithmetic, set operations, formatting and XML work. Values come from the public constructors,
 * which reject null bounds and settle the scale, from Parse, TryParse and ConvertFrom, or from
 * ReadXml, and internal results are wrapped by a private constructor with no further checks.
 * Nearly every member reads the bounds through the private Bounds property, which gives a
 * default-constructed instance DefaultValue's bounds. Arithmetic maps a null operand, and the set
 * operations map a null result, to the shared Null, while accessors such as Begin and End assert a
 * non-null period. Most public members wrap their work in enter and return trace calls, and those
 * calls also give the instance a lazily assigned ObjectId.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data;
    using System.Data.SqlTypes;
    using System.Text;
    using System.Globalization;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Threading;

    /// <summary>
    /// Being a struct, assignment and argument passing copy the whole value, including _bounds and
    /// _objectId. The XmlSchemaProvider attribute points XmlSerializer at the static GetXmlSchema
    /// method, which is why IXmlSerializable.GetSchema is allowed to throw.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdPeriodTimestampWithTimeZone : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdPeriodTimestampWithTimeZone>, IEquatable<TdPeriodTimestampWithTimeZone>
    {
        #region constructors
        /// <summary>
        /// Builds a period from two non-null bounds and lets the bounds decide the period's scale.
        /// Both bounds are checked for null before either is converted to the internal bound type,
        /// so a null bound fails with ArgumentNullException instead of inside the conversion. This
        /// constructor does not compare the two bounds with each other; any ordering rule is left
        /// to the PeriodInternals constructor.
        /// </summary>
        public TdPeriodTimestampWithTimeZone( TdTimestampWithTimeZone beginBound, TdTimestampWithTimeZone endBound)
        {
            // The id argument is 0 because the value is not built yet; the return trace below
            // reads ObjectId, which is what first assigns this instance an id when logging is on.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone(TdTimestampWithTimeZone beginBound, TdTimestampWithTimeZone endBound)", 0, "beginBound = {0}, endBound = {1}", beginBound, endBound);

            AssertIsNotNullTimestampWithTimeZone(beginBound, endBound);

            // The larger bound scale wins: a begin at scale 3 and an end at scale 6 give a period
            // of scale 6. The bounds themselves go on unchanged; only the period's scale is chosen
            // here.
            byte scaleMax = (byte)Math.Max(beginBound.Scale, endBound.Scale);

            _bounds = new PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone>(
                (InternalTdTimestampWithTimeZone)beginBound,
                (InternalTdTimestampWithTimeZone)endBound,
                scaleMax);
            // 0 marks "no id yet"; ObjectId replaces it on the first read.
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone(TdTimestampWithTimeZone beginBound, TdTimestampWithTimeZone endBound)", ObjectId);
        }

        /// <summary>
        /// Same as the two-argument constructor except that the caller picks the scale instead of
        /// taking the larger bound scale. The scale is passed to PeriodInternals as given, with no
        /// comparison against the bounds' own scales here.
        /// </summary>
        public TdPeriodTimestampWithTimeZone( TdTimestampWithTimeZone beginBound, TdTimestampWithTimeZone endBound,  byte scale)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone(TdTimestampWithTimeZone beginBound, TdTimestampWithTimeZone endBound, Byte scale)", 0, "beginBound = {0}, endBound = {1}, scale = {2}", beginBound, endBound, scale);

            AssertIsNotNullTimestampWithTimeZone(beginBound, endBound);

            _bounds = new PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone>(
                (InternalTdTimestampWithTimeZone)beginBound,
                (InternalTdTimestampWithTimeZone)endBound,
                scale);
            _objectId = 0;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone(TdTimestampWithTimeZone beginBound, TdTimestampWithTimeZone endBound, Byte scale)", ObjectId);
        }

        // this constructor is for private use only. It needs to be compatible with 
        // the null constructor
        private TdPeriodTimestampWithTimeZone(bool isNull)
        {
            // Takes the begin and end fields straight from MinValue's _bounds, not through Bounds,
            // and passes the isNull flag on to PeriodInternals, so a null period still carries
            // concrete bound fields. It is called with true by the Null static and by ConvertFrom
            // for DBNull.
            _bounds = new PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone>(
                MinValue._bounds.Begin, 
                MinValue._bounds.End,
                isNull);
            _objectId = 0;
        }

        // this method is used for internal requests to prevent remultiparsing and reverification
        // e.g. Add operation
        private TdPeriodTimestampWithTimeZone(PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> bounds)
        {
            // Callers in this file pass results of PeriodInternals operations such as
            // AddUntilChanged, SubtractUntilChanged, Parse, TryParse, LeftDiff, RightDiff,
            // Normalize and Intersect. The value is stored as is, with no null check and no trace
            // calls.
            _bounds = bounds;
            _objectId = 0;
        }
        #endregion

        #region private fields

        /// <summary>
        /// Counter shared by all instances in the process. It is bumped with Interlocked.Increment,
        /// so concurrent first reads of ObjectId on different instances get distinct ids.
        /// </summary>
        private static int s_objectId;
        /// <summary>
        /// 0 means not yet assigned. Because the struct is copied by value, a copy taken before the
        /// first read keeps 0 and later draws a different id than the value it was copied from.
        /// </summary>
        private int _objectId;

        private static readonly System.Globalization.Calendar InternalCalendar = new GregorianCalendar(); 

        /// <summary>
        /// Holds both bounds, the scale and the null flag. In a
        /// default(TdPeriodTimestampWithTimeZone) this field is not initialized, which is why
        /// members read it through Bounds.
        /// </summary>
        private PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> _bounds;

        /// <summary>
        /// Stands in for an uninitialized instance; see Bounds. Both bounds start from the same
        /// timestamp, built from DateTime.MinValue's date and time fields with a zero TimeSpan
        /// offset. The end differs from the begin only by PeriodUtility.ONE_TIME_GRANULE[0]. It is
        /// built through the public two-argument constructor, so its scale is the larger of the two
        /// bound scales.
        /// </summary>
        internal static readonly TdPeriodTimestampWithTimeZone DefaultValue = new TdPeriodTimestampWithTimeZone(
            new TdTimestampWithTimeZone(
                DateTime.MinValue.Year,
                DateTime.MinValue.Month,
                DateTime.MinValue.Day,
                DateTime.MinValue.Hour,
                DateTime.MinValue.Minute,
                DateTime.MinValue.Second,
                0,
                0,
                new TimeSpan(0, 0, 0)),
            new TdTimestampWithTimeZone(
                DateTime.MinValue.Year,
                DateTime.MinValue.Month,
                DateTime.MinValue.Day,
                DateTime.MinValue.Hour,
                DateTime.MinValue.Minute,
                DateTime.MinValue.Second,
                0,
                0,
                new TimeSpan(0, 0, 0)) + PeriodUtility.ONE_TIME_GRANULE[0]);

        
        /// <summary>
        /// Shared null period. Arithmetic returns it for null operands, the set operations return
        /// it for null results, and Begin, End, Last, Scale and Value all run AssertPeriodIsNotNull
        /// before touching its bounds.
        /// </summary>
        public static readonly TdPeriodTimestampWithTimeZone Null = new TdPeriodTimestampWithTimeZone(true);
        /// <summary>
        /// Earliest period: it begins at TdTimestampWithTimeZone.MinValue and ends
        /// PeriodUtility.ONE_TIME_GRANULE[6] later. TryParse also returns it as the out value when
        /// parsing fails.
        /// </summary>
        public static readonly TdPeriodTimestampWithTimeZone MinValue = new TdPeriodTimestampWithTimeZone(TdTimestampWithTimeZone.MinValue, TdTimestampWithTimeZone.MinValue + PeriodUtility.ONE_TIME_GRANULE[6]);
        /// <summary>
        /// Latest period: it ends at TdTimestampWithTimeZone.MaxValue and begins
        /// PeriodUtility.ONE_TIME_GRANULE[6] earlier, mirroring MinValue.
        /// </summary>
        public static readonly TdPeriodTimestampWithTimeZone MaxValue = new TdPeriodTimestampWithTimeZone(TdTimestampWithTimeZone.MaxValue - PeriodUtility.ONE_TIME_GRANULE[6], TdTimestampWithTimeZone.MaxValue);

        /// <summary>
        /// Trace id, assigned lazily: the first read takes the next value of the shared counter and
        /// stores it. The reads are arguments of Logger.Instance?. calls, and C# skips evaluating
        /// those arguments when Logger.Instance is null, so no ids are used while tracing is off.
        /// The getter writes the struct, so on a read-only copy, such as a static readonly field,
        /// the id is not kept and each read draws a new number.
        /// </summary>
        internal int ObjectId
        {
            get
            {
                if (0 == _objectId)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Read through Bounds, so a default-constructed instance answers with DefaultValue's null
        /// flag instead of reading an uninitialized field. The arithmetic methods and the explicit
        /// conversions test this before they touch the bounds.
        /// </summary>
        public bool IsNull
        {
            get
            {
                return (this.Bounds.IsNull);
            }
        }

        /// <summary>
        /// Fails through AssertPeriodIsNotNull for a null period, then unwraps the internal begin
        /// bound with its Value property. The same assert-then-read pattern guards End, Last, Scale
        /// and Value.
        /// </summary>
        public TdTimestampWithTimeZone Begin
        {
            get
            {
                // Each enter trace is paired with a return trace. With no logger set, the
                // null-conditional call skips the call and all of its arguments, including the
                // ObjectId read.
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdTimestampWithTimeZone Begin", ObjectId);
                this.Bounds.AssertPeriodIsNotNull();
                TdTimestampWithTimeZone beginBound = this.Bounds.Begin.Value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdTimestampWithTimeZone Begin", ObjectId, "return value = {0}", beginBound);
                return beginBound;
            }
        }

        /// <summary>
        /// Returns the stored end bound as kept by PeriodInternals. This differs from Last, which
        /// PeriodInternals computes separately.
        /// </summary>
        public TdTimestampWithTimeZone End
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdTimestampWithTimeZone End", ObjectId);
                this.Bounds.AssertPeriodIsNotNull();
                TdTimestampWithTimeZone endBound = this.Bounds.End.Value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdTimestampWithTimeZone End", ObjectId, "return value = {0}", endBound);
                return endBound;
            }
        }

        /// <summary>
        /// Unlike Begin and End, the value comes from PeriodInternals.Last and is turned back into
        /// the public type with an explicit cast instead of .Value. How Last relates to the end
        /// bound is decided inside PeriodInternals.
        /// </summary>
        public TdTimestampWithTimeZone Last
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdTimestampWithTimeZone Last", ObjectId);
                this.Bounds.AssertPeriodIsNotNull();
                TdTimestampWithTimeZone lastValue = (TdTimestampWithTimeZone)this.Bounds.Last;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdTimestampWithTimeZone Last", ObjectId, "return value = {0}", lastValue);
                return lastValue;
            }
        }

        /// <summary>
        /// The assert goes through Bounds, and Bounds fills _bounds for a default-constructed
        /// instance. The later direct read of _bounds.Scale therefore sees the same data that the
        /// return trace logs through Bounds.Scale.
        /// </summary>
        public byte Scale
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Byte Scale", ObjectId);
                this.Bounds.AssertPeriodIsNotNull();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Byte Scale", ObjectId, "return value = {0}", Bounds.Scale);
                return _bounds.Scale;
            }
        }

        /// <summary>
        /// Formats with a null format string, as IConvertible.ToString does. ToString() passes "G"
        /// instead, so the two texts match only if PeriodInternals treats null and "G" alike.
        /// </summary>
        public string Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public String Value", ObjectId);
                this.Bounds.AssertPeriodIsNotNull();
                string value = this.Bounds.ToString(null);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public String Value", ObjectId, "return value = {0}", value);
                return value;
            }
        }

        // this property abstracts the Null state of period internals.  Because we cannot
        // encapsulate null state in a default constructor, a null period utilizes the Min/Max
        // values to represent a null value.
        private PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> Bounds
        {
            // Swaps an uninitialized _bounds for DefaultValue's, so every member that goes through
            // Bounds works on a default(...) instance. Because the getter writes the field, the
            // swap persists only on a mutable variable; on a read-only copy it is redone on each
            // access and gives the same result.
            get
            {
                if (!_bounds.Initialized)
                {
                    _bounds = DefaultValue._bounds;
                }

                return (_bounds);
            }
        }

        #endregion

        /// <summary>
        /// Guard shared by both public constructors. It rejects the pair if either bound is null,
        /// with one message for both cases, and routes the exception through
        /// UtlTrace.TraceException before throwing it.
        /// </summary>
        private static void AssertIsNotNullTimestampWithTimeZone(TdTimestampWithTimeZone begin, TdTimestampWithTimeZone end)
        {
            if (begin.IsNull || end.IsNull)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdPeriodBoundIsNull")));
            }
        }

        /// <summary>
        /// Factory passed to PeriodInternals.ReadXml as a CreatePeriodTypeMethod delegate. It
        /// parses the two bound strings read from XML with the invariant culture, so the XML text
        /// does not depend on the current culture, and it builds PeriodInternals from the two
        /// bounds without an explicit scale. Failures from TdTimestampWithTimeZone.Parse propagate
        /// unchanged.
        /// </summary>
        private static PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> CreatePeriodTimestampWithTimeZone(string beginBound, string endBound)
        {
            return new PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone>(
                new InternalTdTimestampWithTimeZone(TdTimestampWithTimeZone.Parse(beginBound, System.Globalization.CultureInfo.InvariantCulture)),
                new InternalTdTimestampWithTimeZone(TdTimestampWithTimeZone.Parse(endBound, System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Converts an incoming object to this type: DBNull becomes a null period, a string goes
        /// through Parse and so follows its rules, and any other type raises InvalidCastException
        /// naming both types. The string test compares the runtime type's simple name, upper-cased
        /// with the invariant culture, against "STRING".
        /// </summary>
        internal static TdPeriodTimestampWithTimeZone ConvertFrom(object value)
        {
            if (value is System.DBNull)
            {
                return new TdPeriodTimestampWithTimeZone(true);
            }
            else if (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture).Equals("STRING"))
            {
                return Parse((string)value);
            }
            else
            {
                throw new System.InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, nameof(TdPeriodTimestampWithTimeZone)));
            }
        }

        #region Overloaded operators/IConvertible

        //Overloaded Conversion Operators

        public static explicit operator TdPeriodDate(TdPeriodTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static explicit operator TdPeriodDate (TdPeriodTimestampWithTimeZone value)", 0, "value = {0}", value);
            TdPeriodDate tdPeriodDate = TdPeriodDate.Null;
            // A null period converts to TdPeriodDate.Null instead of failing. Otherwise each bound
            // is cast to TdDate on its own; the time of day and the zone are dropped by that cast.
            if (!value.IsNull)
            {
                tdPeriodDate = new TdPeriodDate((TdDate)value.Bounds.Begin.Value, (TdDate)value.Bounds.End.Value);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static explicit operator TdPeriodDate (TdPeriodTimestampWithTimeZone value)", 0, "return value = {0}", tdPeriodDate);
            return tdPeriodDate;
        }

        /// <summary>
        /// Converts to a period without zones by expressing both bounds in UTC and keeping the
        /// scale; a null period maps to TdPeriodTimestamp.Null. IsNull is read on the parameter
        /// copy first, and that read also fills the copy's _bounds before ToUtcPeriodTimestamp
        /// reads that field directly.
        /// </summary>
        public static explicit operator TdPeriodTimestamp(TdPeriodTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static explicit operator TdPeriodTimestamp(TdPeriodTimestampWithTimeZone value)", 0, "value = {0}", value);
            TdPeriodTimestamp period = TdPeriodTimestamp.Null;
            if (!value.IsNull)
            {
                period = value.ToUtcPeriodTimestamp();
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static explicit operator TdPeriodTimestamp(TdPeriodTimestampWithTimeZone value)", 0, "return value = {0}", period);
            return period;
        }

        /// <summary>
        /// Reports TypeCode.Object because no built-in TypeCode fits a period value.
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// This and every other primitive and DateTime conversion below fail the same way: an
        /// InvalidCastException whose message names the requested type and this type, routed
        /// through UtlTrace.TraceException.
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", nameof(TdPeriodTimestampWithTimeZone))));
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", nameof(TdPeriodTimestampWithTimeZone))));
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", nameof(TdPeriodTimestampWithTimeZone))));
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", nameof(TdPeriodTimestampWithTimeZone))));
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", nameof(TdPeriodTimestampWithTimeZone))));
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", nameof(TdPeriodTimestampWithTimeZone))));
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", nameof(TdPeriodTimestampWithTimeZone))));
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int32", nameof(TdPeriodTimestampWithTimeZone))));
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", nameof(TdPeriodTimestampWithTimeZone))));
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", nameof(TdPeriodTimestampWithTimeZone))));
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", nameof(TdPeriodTimestampWithTimeZone))));
        }

        /// <summary>
        /// Only two targets are supported: this same type, returned boxed as is, and string,
        /// produced by ToString() and so in the "G" format. The provider is ignored. A null target
        /// type raises ArgumentNullException, and any other target raises InvalidCastException
        /// naming its full type name.
        /// </summary>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(conversionType)));
            }
            else if (conversionType == typeof(TdPeriodTimestampWithTimeZone))
            {
                return this;
            }
            else if (conversionType == typeof(string))
            {
                return ToString();
            }
            else
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, nameof(TdPeriodTimestampWithTimeZone))));
            }
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", nameof(TdPeriodTimestampWithTimeZone))));
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", nameof(TdPeriodTimestampWithTimeZone))));
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", nameof(TdPeriodTimestampWithTimeZone))));
        }

        /// <summary>
        /// The provider is only traced, as its hash code, and never used. The text uses a null
        /// format string, the same as the Value property.
        /// </summary>
        string IConvertible.ToString(IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "String IConvertible.ToString(IFormatProvider provider)", ObjectId, "provider = {0}", provider == null ? "null" : (provider.GetHashCode().ToString(CultureInfo.InvariantCulture)));
            string value = ToString((string)null, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "String IConvertible.ToString(IFormatProvider provider)", ObjectId, "return value = {0}", value);
            return value;
        }

        #endregion

        #region general methods

        /// <summary>
        /// The hash comes from Bounds, the same data that Equals compares, so two equal values hash
        /// alike provided PeriodInternals keeps its own Equals and GetHashCode consistent.
        /// </summary>
        public override int GetHashCode()
        {
            return Bounds.GetHashCode();
        }

        /// <summary>
        /// Returns false for null and for any other type, since the is-test fails for both. A boxed
        /// instance is unboxed and compared by its Bounds.
        /// </summary>
        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public override Boolean Equals(Object obj)", ObjectId, "obj = {0}", obj == null ? "null" : obj.ToString()); 
            bool result = false;
            if (obj is TdPeriodTimestampWithTimeZone)
            {
                TdPeriodTimestampWithTimeZone bounds = (TdPeriodTimestampWithTimeZone)obj;
                result = Bounds.Equals(bounds.Bounds);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public override Boolean Equals(Object obj)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Typed overload that avoids boxing. Both sides go through Bounds, so a default instance
        /// takes part in the comparison as DefaultValue.
        /// </summary>
        public bool Equals(TdPeriodTimestampWithTimeZone other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Equals(TdPeriodTimestampWithTimeZone other)", ObjectId, "other = {0}", other);
            bool result = Bounds.Equals(other.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Equals(TdPeriodTimestampWithTimeZone other)", ObjectId, "return value = {0}", result);
            return result;
        }

        #endregion

        #region arithmetic methods
        // Create a new period - add a span of Time

        public TdPeriodTimestampWithTimeZone Add(System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Add(TimeSpan timeSpan)", ObjectId, "timeSpan = {0}", timeSpan);
            TdPeriodTimestampWithTimeZone period;
            // A null period stays null instead of throwing. Otherwise
            // PeriodInternals.AddUntilChanged produces the shifted bounds, and the result is
            // wrapped through the private constructor without further checks.
            if (IsNull)
            {
                period = Null;
            }
            else
            {
                period = new TdPeriodTimestampWithTimeZone(Bounds.AddUntilChanged(timeSpan));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Add(TimeSpan timeSpan)", ObjectId, "return value = {0}", period);
            return period;
        }

        // Create a new period - add an interval
        public TdPeriodTimestampWithTimeZone Add(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Add(TdIntervalDayToSecond interval)", ObjectId, "interval = {0}", interval);
            TdPeriodTimestampWithTimeZone period = Null;
            // Null if either operand is null. Otherwise the interval is reduced to its TimeSpan
            // and handed to Add(TimeSpan), so both overloads shift the bounds the same way.
            if (!(this.IsNull || interval.IsNull))
                period = this.Add(interval.InternalTimespan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Add(TdIntervalDayToSecond interval)", ObjectId, "return value = {0}", period);
            return period;
        }

        /// <summary>
        /// Calendar-month shift, done bound by bound with AddMonths instead of through
        /// PeriodInternals. If the end is marked until-changed, only the begin moves; otherwise
        /// both move by TotalMonths. Example: [2020-01-15, 2020-03-15) plus 1 year 2 months
        /// (TotalMonths 14) gives [2021-03-15, 2021-05-15). The result is rebuilt with the
        /// two-argument constructor, so its scale becomes the larger bound scale, not this period's
        /// Scale. A null on either side gives Null.
        /// </summary>
        public TdPeriodTimestampWithTimeZone Add(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Add(TdIntervalYearToMonth interval)", ObjectId, "interval = {0}", interval);
            TdPeriodTimestampWithTimeZone period = Null;

            try
            {
                if (!(this.IsNull || interval.IsNull))
                {
                    // The until-changed flag is read on the internal end bound, and that flag
                    // alone decides whether End is shifted.
                    if (this.Bounds.End.IsUntilChanged)
                    {
                        period = new TdPeriodTimestampWithTimeZone(this.Begin.AddMonths(interval.TotalMonths), this.End);
                    }
                    else
                    {
                        period = new TdPeriodTimestampWithTimeZone(this.Begin.AddMonths(interval.TotalMonths), this.End.AddMonths(interval.TotalMonths));
                    }
                }
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                // An ArgumentOutOfRangeException raised while computing or building the shifted
                // period is rethrown as a TdException carrying the TdPeriodInvalidPeriod message
                // and wrapping the original exception.
                throw UtlTrace.TraceException(new TdException(e, "TdPeriodInvalidPeriod"));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Add(TdIntervalYearToMonth interval)", ObjectId, "return value = {0}", period);
            return period;
        }

        // Create a new period - subtract a System.TimeSpan
        public TdPeriodTimestampWithTimeZone Subtract(System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Subtract(TimeSpan timeSpan)", ObjectId, "timeSpan = {0}", timeSpan);
            TdPeriodTimestampWithTimeZone period;
            // Mirror of Add(TimeSpan) that uses SubtractUntilChanged; a null period stays Null.
            if (IsNull)
            {
                period = Null;
            }
            else
            {
                period = new TdPeriodTimestampWithTimeZone(Bounds.SubtractUntilChanged(timeSpan));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Subtract(TimeSpan timeSpan)", ObjectId, "return value = {0}", period);
            return period;
        }

        /// <summary>
        /// Same null rule as the matching Add overload. The interval's TimeSpan goes through
        /// Subtract(TimeSpan).
        /// </summary>
        public TdPeriodTimestampWithTimeZone Subtract(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Subtract(TdIntervalDayToSecond interval)", ObjectId, "interval = {0}", interval);
            TdPeriodTimestampWithTimeZone period = Null;
            if (!(this.IsNull || interval.IsNull))
                period = this.Subtract(interval.InternalTimespan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Subtract(TdIntervalDayToSecond interval)", ObjectId, "return value = {0}", period);
            return period;
        }

        /// <summary>
        /// Add(TdIntervalYearToMonth) with the month count negated: [2021-03-15, 2021-05-15) minus
        /// 14 months gives [2020-01-15, 2020-03-15). An until-changed end again stays in place, and
        /// the scale is recomputed from the bounds.
        /// </summary>
        public TdPeriodTimestampWithTimeZone Subtract(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Subtract(TdIntervalYearToMonth interval)", ObjectId, "interval = {0}", interval);
            TdPeriodTimestampWithTimeZone period = Null;

            try
            {
                if (!(this.IsNull || interval.IsNull))
                {
                    if (this.Bounds.End.IsUntilChanged)
                    {
                        period = new TdPeriodTimestampWithTimeZone(this.Begin.AddMonths(-interval.TotalMonths), this.End);
                    }
                    else
                    {
                        period = new TdPeriodTimestampWithTimeZone(this.Begin.AddMonths(-interval.TotalMonths), this.End.AddMonths(-interval.TotalMonths));

                    }
                }
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                // Same rethrow of ArgumentOutOfRangeException as TdException as in the Add
                // overload.
                throw UtlTrace.TraceException(new TdException(e, "TdPeriodInvalidPeriod"));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestampWithTimeZone Subtract(TdIntervalYearToMonth interval)", ObjectId, "return value = {0}", period);
            return period;
        }

        // overloaded operators

        public static TdPeriodTimestampWithTimeZone operator +(TdPeriodTimestampWithTimeZone period, System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdPeriodTimestampWithTimeZone period, TimeSpan timeSpan)", 0, "period = {0}, timeSpan = {1}", period, timeSpan);
            // Null handling is left to Add(TimeSpan), which returns Null for a null period.
            TdPeriodTimestampWithTimeZone result = period.Add(timeSpan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdPeriodTimestampWithTimeZone period, TimeSpan timeSpan)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Operand-swapped form that reuses the period + timeSpan operator, so the result is the
        /// same and the trace shows both calls.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone operator +(System.TimeSpan timeSpan, TdPeriodTimestampWithTimeZone period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +( TimeSpan timeSpan, TdPeriodTimestampWithTimeZone period)", 0, "timeSpan = {0}, period = {1}", timeSpan, period);
            TdPeriodTimestampWithTimeZone result = period + timeSpan;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +( TimeSpan timeSpan, TdPeriodTimestampWithTimeZone period)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Checks both operands for null here and then calls Add(TimeSpan) directly, skipping
        /// Add(TdIntervalDayToSecond); the outcome is the same.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone operator +(TdPeriodTimestampWithTimeZone period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdPeriodTimestampWithTimeZone period, TdIntervalDayToSecond interval)", 0, "period = {0}, interval = {1}", period, interval);
            TdPeriodTimestampWithTimeZone result = Null;
            if (!(period.IsNull || interval.IsNull))
                result = period.Add(interval.InternalTimespan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdPeriodTimestampWithTimeZone period, TdIntervalDayToSecond interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Operand-swapped form of the operator above, with the same null checks and result.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone operator +(TdIntervalDayToSecond interval, TdPeriodTimestampWithTimeZone period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdIntervalDayToSecond interval, TdPeriodTimestampWithTimeZone period)", 0, "interval = {0}, period = {1}", interval, period);
            TdPeriodTimestampWithTimeZone result = Null;
            if (!(period.IsNull || interval.IsNull))
                result = period.Add(interval.InternalTimespan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdIntervalDayToSecond interval, TdPeriodTimestampWithTimeZone period)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Delegates fully to Add(TdIntervalYearToMonth), including its null checks, its handling
        /// of an until-changed end and its TdException for out-of-range months.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone operator +(TdPeriodTimestampWithTimeZone period, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdPeriodTimestampWithTimeZone period, TdIntervalYearToMonth interval)", 0, "period = {0}, interval = {1}", period, interval);
            TdPeriodTimestampWithTimeZone result = period.Add(interval);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdPeriodTimestampWithTimeZone period, TdIntervalYearToMonth interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Operand-swapped form; it gives the same result as period + interval.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone operator +(TdIntervalYearToMonth interval, TdPeriodTimestampWithTimeZone period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdIntervalYearToMonth interval, TdPeriodTimestampWithTimeZone period)", 0, "interval = {0}, period = {1}", interval, period);
            TdPeriodTimestampWithTimeZone result = period.Add(interval);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator +(TdIntervalYearToMonth interval, TdPeriodTimestampWithTimeZone period)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// This null check repeats the one inside Subtract(TimeSpan); either check alone gives Null
        /// for a null period.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone operator -(TdPeriodTimestampWithTimeZone period, System.TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator -(TdPeriodTimestampWithTimeZone period, TimeSpan timeSpan)", 0, "period = {0}, timeSpan = {1}", period, timeSpan);
            TdPeriodTimestampWithTimeZone result;
            if (period.IsNull)
            {
                result = Null;
            }
            else
            {
                result = period.Subtract(timeSpan);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator -(TdPeriodTimestampWithTimeZone period, TimeSpan timeSpan)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Null when either side is null; otherwise the interval's TimeSpan is subtracted through
        /// Subtract(TimeSpan).
        /// </summary>
        public static TdPeriodTimestampWithTimeZone operator -(TdPeriodTimestampWithTimeZone period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator -(TdPeriodTimestampWithTimeZone period, TdIntervalDayToSecond interval)", 0, "period = {0}, interval = {1}", period, interval);
            TdPeriodTimestampWithTimeZone result = Null;
            if (!(period.IsNull || interval.IsNull))
                result = period.Subtract(interval.InternalTimespan);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator -(TdPeriodTimestampWithTimeZone period, TdIntervalDayToSecond interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Delegates to Subtract(TdIntervalYearToMonth), so an until-changed end is kept and
        /// out-of-range results raise TdException.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone operator -(TdPeriodTimestampWithTimeZone period, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator -(TdPeriodTimestampWithTimeZone period, TdIntervalYearToMonth interval)", 0, "period = {0}, interval = {1}", period, interval);
            TdPeriodTimestampWithTimeZone result = period.Subtract(interval);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone operator -(TdPeriodTimestampWithTimeZone period, TdIntervalYearToMonth interval)", 0, "return value = {0}", result);
            return result;
        }
        #endregion

        #region comparable methods

        /// <summary>
        /// Three-way order taken from PeriodInternals.CompareTo on both Bounds, with default
        /// instances ordered as DefaultValue. How begins, ends and null periods rank against each
        /// other is decided there.
        /// </summary>
        public static int Compare(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Int32 Compare(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            int result = left.Bounds.CompareTo(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Int32 Compare(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Static equality through PeriodInternals.Equals, the same test used by the instance
        /// Equals methods and by ==.
        /// </summary>
        public static bool Equals(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean Equals(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = left.Bounds.Equals(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean Equals(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Built on CompareTo(...) != 0 rather than on negated Equals. So != follows the ordering
        /// comparison, while == follows Equals.
        /// </summary>
        public static bool NotEquals(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean NotEquals(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = left.Bounds.CompareTo(right.Bounds) != 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean NotEquals(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// The four ordering helpers forward to the matching PeriodInternals methods rather than
        /// testing the sign of CompareTo, so their results come from those methods and not from
        /// Compare.
        /// </summary>
        public static bool GreaterThan(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean GreaterThan(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = left.Bounds.GreaterThan(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean GreaterThan(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        public static bool GreaterThanOrEqual(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean GreaterThanOrEqual(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = left.Bounds.GreaterThanOrEqual(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean GreaterThanOrEqual(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        public static bool LessThan(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean LessThan(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = left.Bounds.LessThan(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean LessThan(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        public static bool LessThanOrEqual(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean LessThanOrEqual(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = left.Bounds.LessThanOrEqual(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean LessThanOrEqual(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        // Overloaded comparison operators - this duplicates the compare, equal, noequal, greaterthan etc
        public static bool operator ==(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator == (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            // Goes through the instance Equals(TdPeriodTimestampWithTimeZone), which adds its own
            // pair of trace calls.
            bool result = left.Equals(right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator == (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Routed through NotEquals and so through CompareTo, unlike ==.
        /// </summary>
        public static bool operator !=(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator != (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = NotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator != (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// The relational operators map one to one onto GreaterThan, GreaterThanOrEqual, LessThan
        /// and LessThanOrEqual.
        /// </summary>
        public static bool operator >(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator > (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = GreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator > (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        public static bool operator >=(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator >= (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = GreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator >= (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        public static bool operator <(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator < (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = LessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator < (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        public static bool operator <=(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator <= (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            bool result = LessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean operator <= (TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        #endregion

        #region toString mothods

        /// <summary>
        /// Instance form of Compare; it gives the same PeriodInternals.CompareTo result.
        /// </summary>
        public int CompareTo(TdPeriodTimestampWithTimeZone other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Int32 CompareTo(TdPeriodTimestampWithTimeZone other)", ObjectId, "other = {0}", other);
            int result = Bounds.CompareTo(other.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Int32 CompareTo(TdPeriodTimestampWithTimeZone other)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Follows the IComparable rule that any instance sorts after null, so null gives 1. A
        /// boxed instance is compared by value, and any other type raises ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Int32 CompareTo(Object obj)", ObjectId, "obj = {0}", obj == null ? "null" : obj.ToString());
            int result = 0;

            if (obj is null)
            {
                result = 1;
            }
            else if (obj is TdPeriodTimestampWithTimeZone)
            {
                TdPeriodTimestampWithTimeZone target = (TdPeriodTimestampWithTimeZone)obj;
                result = CompareTo(target);
            }
            else
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdInvalidType", nameof(TdPeriodTimestampWithTimeZone))));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Int32 CompareTo(Object obj)", ObjectId, "return obj = {0}", result);
            return result;
        }

        /// <summary>
        /// Uses the "G" format with no provider, whereas Value and IConvertible.ToString pass a
        /// null format.
        /// </summary>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public override string ToString()", ObjectId);
            string value = ToString("G", null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public override string ToString()", ObjectId, "return value = {0}", value);
            return value;
        }

        /// <summary>
        /// Always passes a null provider; the provider has no effect anyway, as shown in
        /// ToString(format, provider).
        /// </summary>
        public string ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public String ToString(String format)", ObjectId);
            string value = ToString(format, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public String ToString(String format)", ObjectId, "return value = {0}", value);
            return value;
        }

        /// <summary>
        /// The provider is only traced. The text comes from PeriodInternals.ToString with the
        /// format alone, so culture settings passed here change nothing.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public String ToString(String format, IFormatProvider provider)", ObjectId, "format = {0}, provider = {1}", format == null ? "null" : format, formatProvider == null ? "null" : (formatProvider.GetHashCode().ToString(CultureInfo.InvariantCulture)));
            string value = Bounds.ToString(format);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public String ToString(String format, IFormatProvider provider)", ObjectId, "return value = {0}", value);
            return value;
        }

        /// <summary>
        /// Rejects null with ArgumentNullException and passes the text to
        /// TdDateAndTimeUtil.AssertEmptyString before PeriodInternals.Parse does the parsing, with
        /// a null provider and this type's name. The parsed bounds are wrapped directly, so the
        /// null-bound check in the public constructors does not run on them.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone Parse(string value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone Parse(String value)", 0, "value = {0}", value);

            if (value == null)
            {
                throw UtlTrace.TraceException(new System.ArgumentNullException(nameof(value)));
            }
            TdDateAndTimeUtil.AssertEmptyString(value, nameof(TdPeriodTimestampWithTimeZone));            

            TdPeriodTimestampWithTimeZone type = new TdPeriodTimestampWithTimeZone(
                PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone>.Parse(
                    value,
                    null,
                    nameof(TdPeriodTimestampWithTimeZone)));

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone Parse(String value)", 0, "return value = {0}", type);
            return type;
        }

        /// <summary>
        /// Non-throwing form. On failure the out value is MinValue, not Null, so callers must test
        /// the return value rather than result.IsNull. There is no null test on value here; a null
        /// string goes straight to PeriodInternals.TryParse.
        /// </summary>
        public static bool TryParse(string value, out TdPeriodTimestampWithTimeZone result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean TryParse(String value, out TdPeriodTimestampWithTimeZone result)", 0, "value = {0}", value == null ? "null" : value);
            bool ret = PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone>.TryParse(value, null, out PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> periodInternal);
            if (ret)
            {
                result = new TdPeriodTimestampWithTimeZone(periodInternal);
            }
            else
            {
                result = MinValue;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static Boolean TryParse(String value, out TdPeriodTimestampWithTimeZone result)", 0, "result = {0}, return value = {1}", result, ret);
            return ret;
        }

        /// <summary>
        /// Named by the XmlSchemaProvider attribute, so XmlSerializer calls it to get the schema
        /// for this type. It rejects a null set and has PeriodUtility.GetXmlSchema build the
        /// complex type from the given type-name string and the XSD type name "dateTime".
        /// </summary>
        public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0, "xmlSchemaSet = {0}", xmlSchemaSet == null ? 0 : xmlSchemaSet.GetHashCode());
            
            if (xmlSchemaSet == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(xmlSchemaSet)));
            }

            XmlSchemaComplexType returnValue = PeriodUtility.GetXmlSchema(xmlSchemaSet, "Teradata.Client.Provider.TdPeriodTimestampWithTimestamp", "dateTime");

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)", 0);
            
            return returnValue;
        }

        /// <summary>
        /// XmlSerializer does not use this method when the type carries XmlSchemaProvider, so it
        /// throws; schema requests go to GetXmlSchema instead.
        /// </summary>
        XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "XmlSchema IXmlSerializable.GetSchema()", 0);
            throw UtlTrace.TraceException(new System.NotImplementedException());
        }

        /// <summary>
        /// Replaces this value's bounds with the ones read by PeriodInternals.ReadXml, which calls
        /// back into CreatePeriodTimestampWithTimeZone to turn the two bound strings into a period.
        /// A null reader is ignored: the value stays as it was and nothing is traced.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader = {0}", reader.GetHashCode());

            CreatePeriodTypeMethod<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> createPeriodTimestampWithTimeZone = new CreatePeriodTypeMethod<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone>(CreatePeriodTimestampWithTimeZone);

            this._bounds = PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone>.ReadXml(reader, createPeriodTimestampWithTimeZone);

            // Reset after the read so the deserialized value takes a new id from the shared
            // counter on its next ObjectId read, which is the return trace below when logging is
            // on.
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId);
        }

        /// <summary>
        /// A null writer is ignored without tracing. Otherwise PeriodInternals writes the period's
        /// XML content.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer = {0}", writer.GetHashCode());
            _bounds.WriteXml(writer);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId);
        }

        #endregion

        #region useful methods

        /// <summary>
        /// Length of the period as a TimeSpan, computed by PeriodInternals; a null period fails the
        /// assert first.
        /// </summary>
        public System.TimeSpan IntervalTimeSpan()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TimeSpan IntervalTimeSpan()", ObjectId);
            this.Bounds.AssertPeriodIsNotNull();
            TimeSpan timeSpan = this.Bounds.IntervalTimeSpan();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TimeSpan IntervalTimeSpan()", ObjectId, "return value = {0}", timeSpan);
            return timeSpan;
        }

        /// <summary>
        /// Wraps that same TimeSpan in a TdIntervalDayToSecond after the same null assert.
        /// </summary>
        public TdIntervalDayToSecond IntervalDayToSecond()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdIntervalDayToSecond IntervalDayToSecond()", ObjectId);
            this.Bounds.AssertPeriodIsNotNull();
            TdIntervalDayToSecond day = new TdIntervalDayToSecond(this.Bounds.IntervalTimeSpan());

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdIntervalDayToSecond IntervalDayToSecond()", ObjectId, "return value = {0}", day);
            return day;
        }

        /// <summary>
        /// Counts calendar months only. Each bound becomes year * 12 + month, and the difference is
        /// split into years and months; days, times and offsets play no part, and no zone
        /// conversion is done here. Example: begin 2020-11-30 and end 2022-01-01 give (2022*12+1) -
        /// (2020*12+11) = 24265 - 24251 = 14, that is 1 year 2 months. Begin and End are read
        /// through their properties, so each repeats the null assert and the trace.
        /// </summary>
        public TdIntervalYearToMonth IntervalYearToMonth()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdIntervalYearToMonth IntervalYearToMonth()", ObjectId);
            this.Bounds.AssertPeriodIsNotNull();
            int totalMonths = ((End.Year * 12) + End.Month) 
                - ((Begin.Year * 12) + Begin.Month);
            // Integer division and remainder split the count: 14 gives 1 and 2. C# truncates
            // toward zero, so a negative count gives a year part and a month part that are both
            // negative.
            TdIntervalYearToMonth month = new TdIntervalYearToMonth(totalMonths / 12, totalMonths % 12);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdIntervalYearToMonth IntervalYearToMonth()", ObjectId, "return value = {0}", month);
            return month;
        }

        /// <summary>
        /// The difference comes from PeriodInternals.LeftDiff. A null outcome is returned as the
        /// shared Null; any other outcome is wrapped through the private constructor.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone LeftDiff(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone LeftDiff(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> diff = left.Bounds.LeftDiff(right.Bounds);
            TdPeriodTimestampWithTimeZone result = diff.IsNull ? Null : new TdPeriodTimestampWithTimeZone(diff);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone LeftDiff(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Same pattern as LeftDiff, using PeriodInternals.RightDiff.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone RightDiff(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone RightDiff(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> diff = left.Bounds.RightDiff(right.Bounds);
            TdPeriodTimestampWithTimeZone result = diff.IsNull ? Null : new TdPeriodTimestampWithTimeZone(diff);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone RightDiff(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Combines the two periods with PeriodInternals.Normalize. If that reports a null result,
        /// the shared Null is returned; otherwise the result is wrapped.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone Normalize(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone Normalize(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> normalized = left.Bounds.Normalize(right.Bounds);
            TdPeriodTimestampWithTimeZone result = normalized.IsNull ? Null : new TdPeriodTimestampWithTimeZone(normalized);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone Normalize(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// The period-to-period relations Precedes, Succeeds and Meets are answered entirely by
        /// PeriodInternals on both Bounds.
        /// </summary>
        public bool Precedes(TdPeriodTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Precedes(TdPeriodTimestampWithTimeZone value)", ObjectId, "value = {0}", value);
            bool precedes = Bounds.Precedes(value.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Precedes(TdPeriodTimestampWithTimeZone value)", ObjectId, "return value = {0}", precedes);
            return precedes;
        }

        /// <summary>
        /// The timestamp overloads convert the argument to the internal bound type with the
        /// explicit cast before asking PeriodInternals. There is no null check on the timestamp
        /// here.
        /// </summary>
        public bool Precedes(TdTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Precedes(TdTimestampWithTimeZone value)", ObjectId, "value = {0}", value);
            bool precedes = Bounds.Precedes((InternalTdTimestampWithTimeZone)value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Precedes(TdTimestampWithTimeZone value)", ObjectId, "return value = {0}", precedes);
            return precedes;
        }

        public bool Succeeds(TdPeriodTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Succeeds(TdPeriodTimestampWithTimeZone value)", ObjectId, "value = {0}", value);
            bool succeeds = Bounds.Succeeds(value.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Succeeds(TdPeriodTimestampWithTimeZone value)", ObjectId, "return value = {0}", succeeds);
            return succeeds;
        }

        public bool Succeeds(TdTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Succeeds(TdTimestampWithTimeZone value)", ObjectId, "value = {0}", value);
            bool succeeds = Bounds.Succeeds((InternalTdTimestampWithTimeZone)value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Succeeds(TdTimestampWithTimeZone value)", ObjectId, "return value = {0}", succeeds);
            return succeeds;
        }

        public bool Meets(TdPeriodTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Meets(TdPeriodTimestampWithTimeZone value)", ObjectId, "value = {0}", value);
            bool result = Bounds.Meets(value.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Meets(TdPeriodTimestampWithTimeZone value)", ObjectId, "return value = {0}", result);
            return result;
        }

        public bool Meets(TdTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Meets(TdTimestampWithTimeZone value)", ObjectId, "value = {0}", value);
            bool result = Bounds.Meets((InternalTdTimestampWithTimeZone)value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Meets(TdTimestampWithTimeZone value)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// The overlap of the two periods comes from PeriodInternals.Intersect and is mapped to
        /// Null when that result is null.
        /// </summary>
        public static TdPeriodTimestampWithTimeZone Intersect(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone Intersect(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "left = {0}, right = {1}", left, right);
            PeriodInternals<InternalTdTimestampWithTimeZone, TdTimestampWithTimeZone> intersected = left.Bounds.Intersect(right.Bounds);
            TdPeriodTimestampWithTimeZone result = intersected.IsNull ? Null : new TdPeriodTimestampWithTimeZone(intersected);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public static TdPeriodTimestampWithTimeZone Intersect(TdPeriodTimestampWithTimeZone left, TdPeriodTimestampWithTimeZone right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Tests a single timestamp against this period after converting it to the internal bound
        /// type. Whether a bound itself counts as inside is decided by PeriodInternals.Contains.
        /// </summary>
        public bool Contains(TdTimestampWithTimeZone value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Contains(TdTimestampWithTimeZone value)", ObjectId, "value = {0}", value);
            bool contains = Bounds.Contains((InternalTdTimestampWithTimeZone)value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public Boolean Contains(TdTimestampWithTimeZone value)", ObjectId, "return value = {0}", contains);
            return contains;
        }

        /// <summary>
        /// Builds a period without zones by converting each bound with ToUtcDateTime and casting
        /// the result to TdTimestamp, keeping this period's scale. It reads _bounds directly and
        /// does no null check of its own; the explicit conversion to TdPeriodTimestamp tests IsNull
        /// before it calls this method.
        /// </summary>
        public TdPeriodTimestamp ToUtcPeriodTimestamp()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestamp ToUtcPeriodTimestamp()", ObjectId);

            TdPeriodTimestamp tdPeriod =
                            new TdPeriodTimestamp(
                                (TdTimestamp)_bounds.Begin.Value.ToUtcDateTime(),
                                (TdTimestamp)_bounds.End.Value.ToUtcDateTime(),
                                _bounds.Scale);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestampWithTimeZone), "public TdPeriodTimestamp ToUtcPeriodTimestamp()", ObjectId, "return value = {0}", tdPeriod);

            return tdPeriod;
        }
        #endregion
    }
}
