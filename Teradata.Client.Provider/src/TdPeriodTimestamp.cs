using System;
using System.Data;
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
    /// TdPeriodTimestamp implements the PERIOD(TIMESTAMP(n)) datatype.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdPeriodTimestamp : IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IComparable<TdPeriodTimestamp>, IEquatable<TdPeriodTimestamp>
    {
        /// <summary>
        /// This counter is shared by all instances and is only ever incremented atomically by the
        /// ObjectId getter. It gives each traced instance a distinct number, which lets log entries
        /// for one value be correlated.
        /// </summary>
        static int s_objectId;
        /// <summary>
        /// Zero means no trace id has been assigned yet. Every constructor and ReadXml reset it to
        /// 0, so a newly built or deserialized value draws a fresh id the first time it is logged.
        /// </summary>
        int _objectId;
        /// <summary>
        /// This calendar is static and readonly and is shared by every instance.
        /// </summary>
        static readonly Calendar InternalCalendar = new GregorianCalendar();  // assume PDM = TD.

        /// <summary>
        /// Bounds contains the begin and end bounds of the period.
        /// </summary>
        PeriodInternals<InternalTdTimestamp, TdTimestamp> _bounds;

        /// <summary>
        /// The value substituted for a zero-initialized struct. Both bounds take their date and
        /// time parts from DateTime.MinValue with a fractional part of 0 and scale 0. The end is
        /// one granule later, using the granule at index 0, which matches the scale 0 given to both
        /// bounds. Static readonly fields are initialized in textual order, so any constructor that
        /// reads another static field gets that field's state at the moment it runs. Reordering
        /// these declarations changes which values are already built.
        /// </summary>
        internal static readonly TdPeriodTimestamp DefaultValue = new TdPeriodTimestamp(
            new TdTimestamp(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, DateTime.MinValue.Hour, DateTime.MinValue.Minute, DateTime.MinValue.Second, 0, 0),
            new TdTimestamp(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, DateTime.MinValue.Hour, DateTime.MinValue.Minute, DateTime.MinValue.Second, 0, 0) + PeriodUtility.ONE_TIME_GRANULE[0]);

        /// <summary>
        /// The NULL value for a TdPeriodTimestamp.
        /// </summary>
        public static readonly TdPeriodTimestamp Null = new TdPeriodTimestamp(true);

        /// <summary>
        /// The minimum value that a TdPeriodTimestamp can contain.
        /// </summary>
        public static readonly TdPeriodTimestamp MinValue = new TdPeriodTimestamp(TdTimestamp.MinValue, TdTimestamp.MinValue + PeriodUtility.ONE_TIME_GRANULE[6]);

        /// <summary>
        /// The maximum value that a TdPeriodTimestamp can contain.
        /// </summary>
        public static readonly TdPeriodTimestamp MaxValue = new TdPeriodTimestamp(TdTimestamp.MaxValue - PeriodUtility.ONE_TIME_GRANULE[6], TdTimestamp.MaxValue);

        /// <summary>
        /// Gets the trace identifier of this instance.
        /// </summary>
        internal int ObjectId
        {
            get
            {
                // The id is assigned lazily, so values that are never traced never consume a
                // number. Since this is a struct, copies taken before the first read each draw
                // their own id, while copies taken afterwards carry the id already assigned.
                if (_objectId == 0)
                {
                    // Interlocked.Increment keeps ids unique when many threads trace at once. If
                    // two threads read the same instance before it has an id, each may store a
                    // different number and the last write wins. This affects only trace
                    // correlation, not the value itself.
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// TdPeriodTimestamp initializes a new instance of the TdPeriodTimestamp struct for the specified
        /// beginning and ending inclusive TdTimestamp values with the scale set to the maximum of the two
        /// bounds.
        /// </summary>
        /// <param name="beginBound">The begin bound.</param>
        /// <param name="endBound">The end bound.</param>
        /// <exception cref="System.ArgumentNullException">The begin and end bounds must not be null.</exception>
        public TdPeriodTimestamp(TdTimestamp beginBound, TdTimestamp endBound)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public TdPeriodTimestamp(TdTimestamp beginBound, TdTimestamp endBound)", 0, "beginBound = {0}, endBound = {1}", beginBound, endBound);
            // A null TdTimestamp bound is rejected with ArgumentNullException before anything is
            // stored. A period therefore never holds one null bound next to a non-null one.
            // Nullness is carried only by the period-level flag.
            AssertIsNotNullTimestamps(beginBound, endBound);

            // Get the scales of the begin and end bounds.
            var scale = (byte)Math.Max(beginBound.Scale, endBound.Scale);
            _bounds = new PeriodInternals<InternalTdTimestamp, TdTimestamp>((InternalTdTimestamp)beginBound, (InternalTdTimestamp)endBound, scale);
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public TdPeriodTimestamp(TdTimestamp beginBound, TdTimestamp endBound)", ObjectId, "no return value");
        }

        /// <summary>
        /// TdPeriodTimestamp initializes a new instance of the TdPeriodTimestamp struct for the specified
        /// beginning and ending inclusive TdTimestamp values with the scale set to the specified scale.
        /// </summary>
        /// <param name="beginBound">The begin bound.</param>
        /// <param name="endBound">The end bound.</param>
        /// <param name="scale">Sets the resolution or precision of the period.</param>
        /// <exception cref="System.ArgumentNullException">The begin and end bounds must not be null.</exception>
        public TdPeriodTimestamp(TdTimestamp beginBound, TdTimestamp endBound, byte scale)
        {
            // Must check for null here
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public TdPeriodTimestamp(TdTimestamp beginBound, TdTimestamp endBound, Byte scale)", 0, "beginBound = {0}, endBound = {1}, scale = {2}", beginBound, endBound, scale);
            AssertIsNotNullTimestamps(beginBound, endBound);
            // Here the caller's scale is passed through as given instead of being derived from the
            // bounds. Whether the bounds are adjusted to that scale, or checked against it, is
            // left to PeriodInternals.
            _bounds = new PeriodInternals<InternalTdTimestamp, TdTimestamp>((InternalTdTimestamp)beginBound, (InternalTdTimestamp)endBound, scale);
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public TdPeriodTimestamp(TdTimestamp beginBound, TdTimestamp endBound, Byte scale)", ObjectId, "no return value");
        }

        /// <summary>
        /// TdPeriodTimestamp initializes a new instance of the TdPeriodTimestamp struct to a null value.
        /// </summary>
        private TdPeriodTimestamp(bool isNull)
            : this()
        {
            // This reuses the bounds of MinValue only to fill the begin and end slots. The isNull
            // flag is what marks the period as null, and every accessor that asserts non-null
            // refuses to expose these bounds. This constructor runs while the static fields are
            // being set up in declaration order, so the MinValue it reads is whatever that field
            // holds at that point.
            _bounds = new PeriodInternals<InternalTdTimestamp, TdTimestamp>(MinValue._bounds.Begin, MinValue._bounds.End, isNull);
            _objectId = 0;
        }

        /// <summary>
        /// TdPeriodTimestamp initializes a new instance of the TdPeriodTimestamp struct with the begin and end period bounds specified.
        /// </summary>
        /// <param name="bounds">The boundary for the period.</param>
        private TdPeriodTimestamp(PeriodInternals<InternalTdTimestamp, TdTimestamp> bounds)
            : this()
        {
            // The bounds are adopted as they are, with no null-bound check. This constructor is
            // used for results already produced by PeriodInternals, such as arithmetic, set
            // operations and parsing.
            _bounds = bounds;
            _objectId = 0;
        }

        /// <summary>
        /// IsNull gets whether this TdPeriodTimestamp is Null.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">IsNull: A Period object that has been disposed of cannot be reused.</exception>
        public bool IsNull
        {
            get
            {
                // A zero-initialized struct reports false here, because the Bounds getter
                // substitutes DefaultValue and DefaultValue is not null.
                return Bounds.IsNull;
            }
        }

        /// <summary>
        /// Begin gets the beginning bound of the period as a TdTimestamp structure.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Begin: A Period object that has been disposed of cannot be reused.</exception>
        /// <exception cref="System.Data.SqlTypes.SqlNullValueException">The period is null.</exception>
        public TdTimestamp Begin
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdTimestamp) + " " + nameof(Begin), ObjectId);
                // Begin, End, Last, Scale and Value all throw for a Null period instead of
                // returning the placeholder bounds stored inside it.
                Bounds.AssertPeriodIsNotNull();
                var begin = Bounds.Begin.Value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdTimestamp) + " " + nameof(Begin), ObjectId, "return value = {0}", begin);
                return begin;
            }
        }

        /// <summary>
        /// End gets the ending bound of the period as a TdTimestamp structure.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">End: A Period object that has been disposed of cannot be reused.</exception>
        /// <exception cref="System.Data.SqlTypes.SqlNullValueException">The period is null.</exception>
        public TdTimestamp End
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdTimestamp) + " " + nameof(End), ObjectId);
                Bounds.AssertPeriodIsNotNull();
                var end = Bounds.End.Value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdTimestamp) + " " + nameof(End), ObjectId, "return value = {0}", end);
                return end;

            }
        }

        /// <summary>
        /// Gets the last TdTimestamp in the period.
        /// </summary>
        public TdTimestamp Last
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdTimestamp) + " " + nameof(Last), ObjectId);
                Bounds.AssertPeriodIsNotNull();
                // Last is the final timestamp that lies inside the period, as computed by
                // PeriodInternals. It is not the same as End, which is the bound returned by the
                // End property.
                var last = (TdTimestamp)Bounds.Last;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdTimestamp) + " " + nameof(Last), ObjectId, "return value = {0}", last);
                return last;
            }
        }

        /// <summary>
        /// The precision of a fractional second or the scale.
        /// </summary>
        public byte Scale
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Byte) + " " + nameof(Scale), ObjectId);
                Bounds.AssertPeriodIsNotNull();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Byte) + " " + nameof(Scale), ObjectId, "return value = {0}", Bounds.Scale);
                // The scale is a property of the period as a whole. It is not read from either
                // bound.
                return Bounds.Scale;
            }
        }

        /// <summary>
        /// Value gets the period as a string.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Value: A Period object that has been disposed of cannot be reused.</exception>
        /// <exception cref="System.Data.SqlTypes.SqlNullValueException">The period is null.</exception>
        public string Value
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(String) + " " + nameof(Value), ObjectId);
                Bounds.AssertPeriodIsNotNull();
                // The null format argument leaves the choice of the default layout to
                // PeriodInternals.
                var value = Bounds.ToString(null);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + "(" + nameof(TdTimestamp) + " beginBound, " + nameof(TdTimestamp) + " endBound)", ObjectId, "return value = {0}", value);
                return value;
            }
        }


        /// <summary>
        /// Gets the period bounds, providing an initialized value if necessary.
        /// </summary>
        PeriodInternals<InternalTdTimestamp, TdTimestamp> Bounds
        {
            // The getter repairs a zero-initialized struct. A TdPeriodTimestamp made by
            // default(TdPeriodTimestamp), by an array allocation or by a field left unset has
            // bounds with Initialized false. On first read those bounds are replaced with the
            // DefaultValue bounds, so such a value acts as the DefaultValue period rather than as
            // Null. Because this is a struct, only the copy whose getter runs is updated; other
            // copies stay uninitialized until they are read through this property. Any member that
            // reads _bounds directly instead of Bounds sees the raw uninitialized state, so new
            // members should go through this property.
            get
            {
                // If bounds is base value, init to default
                if (_bounds.Initialized == false)
                {
                    _bounds = DefaultValue._bounds;
                }
                return _bounds;
            }
        }

        /// <summary>
        /// AssertIsNotNullTimestamps checks if begin or end timestamp bounds are null.
        /// </summary>
        /// <param name="begin">The begin timestamp.</param>
        /// <param name="end">The end timestamp.</param>
        static private void AssertIsNotNullTimestamps(TdTimestamp begin, TdTimestamp end)
        {
            if (begin.IsNull || end.IsNull)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdPeriodBoundIsNull")));
            }
        }

        /// <summary>
        /// This factory is handed to PeriodInternals.ReadXml, which calls it to rebuild the period
        /// from the two bound strings it has read. Both strings are parsed with the invariant
        /// culture, so the XML text does not depend on the thread's current culture. A parse
        /// failure from TdTimestamp.Parse is not caught here and propagates out of ReadXml.
        /// </summary>
        static private PeriodInternals<InternalTdTimestamp, TdTimestamp> CreatePeriodTimestamp(string beginBound, string endBound)
        {
            // This overload does not pass a scale, so the scale of the resulting period is decided
            // by PeriodInternals.
            return new PeriodInternals<InternalTdTimestamp, TdTimestamp>(
                        new InternalTdTimestamp(TdTimestamp.Parse(beginBound, CultureInfo.InvariantCulture)),
                        new InternalTdTimestamp(TdTimestamp.Parse(endBound, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Converts value, which can be a Period or a string to a TdPeriodTimestamp
        /// </summary>
        /// <param name="value">The value to convert into a period.</param>
        /// <returns>A TdPeriodTimestamp structure that contains the value parameter.</returns>
        /// <exception cref="System.InvalidCastException">Value is an invalid value.</exception>
        internal static TdPeriodTimestamp ConvertFrom(object value)
        {
            // A database null maps to the Null period, not to an exception.
            if (value is DBNull)
            {
                return new TdPeriodTimestamp(true);
            }
            else if (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture) == "STRING")
            {
                return Parse((string)value);
            }

            // Any other runtime type, including a TdPeriodTimestamp passed in boxed form, is
            // reported as an invalid conversion.
            throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, "TdPeriodTimestamp"));
        }

        /// <summary>
        /// Explicitly converts the TdPeriodTimestamp to a TdPeriodDate.
        /// </summary>
        /// <param name="value">The TdPeriodTimestamp to be converted.</param>
        /// <returns>Returns the corresponding TdPeriodDate.</returns>
        /// <exception cref="System.ObjectDisposedException">The TdPeriodDate has been disposed.</exception>
        public static explicit operator TdPeriodDate(TdPeriodTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static explicit operator " + nameof(TdPeriodDate) + "(" + nameof(TdPeriodTimestamp) + " value)", 0, "value = {0}", value);
            TdPeriodDate periodDate;

            // Nullness is carried across to the target type, so a Null period converts to
            // TdPeriodDate.Null rather than throwing.
            if (value.IsNull)
            {
                periodDate = TdPeriodDate.Null;
            }
            else
            {
                // Each bound is cast to TdDate separately, and the date period is built from the
                // two results. The time-of-day part is handled by the TdTimestamp to TdDate cast,
                // and the date constructor applies its own rules to the resulting bounds.
                periodDate = new TdPeriodDate((TdDate)value.Bounds.Begin.Value, (TdDate)value.Bounds.End.Value);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + "(TdTimestamp beginBound, TdTimestamp endBound)", 0, "return value = {0}", periodDate);
            return periodDate;
        }

        /// <summary>
        /// Explicitly converts the TdPeriodTimestamp to a TdPeriodTimestampWithTimeZone.
        /// </summary>
        /// <param name="value">The TdPeriodTimestamp to be converted.</param>
        /// <returns>Returns the corresponding TdPeriodTimestampWithTimeZone.</returns>
        /// <exception cref="System.ObjectDisposedException">The TdPeriodTimestampWithTimeZone has been disposed.</exception>
        public static explicit operator TdPeriodTimestampWithTimeZone(TdPeriodTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static explicit operator " + nameof(TdPeriodTimestampWithTimeZone) + "(" + nameof(TdPeriodTimestamp) + " value)", 0, "value = {0}", value);
            TdPeriodTimestampWithTimeZone periodTimestampWithTimeZone;

            if (value.IsNull)
            {
                periodTimestampWithTimeZone = TdPeriodTimestampWithTimeZone.Null;
            }
            else if (value.Bounds.End.IsUntilChanged == true)
            {
                periodTimestampWithTimeZone = new TdPeriodTimestampWithTimeZone(
                    (TdTimestampWithTimeZone)(value.Begin),
                    ((InternalTdTimestampWithTimeZone)(TdTimestampWithTimeZone.MaxValue)).AdjustScale(value.Scale)
                );
            }
            else
            {
                // Ordinary periods convert each bound with the TdTimestamp to
                // TdTimestampWithTimeZone cast. Any offset or zone that the cast assigns comes
                // from that cast, not from this method.
                periodTimestampWithTimeZone = new TdPeriodTimestampWithTimeZone(
                    (TdTimestampWithTimeZone)(value.Begin),
                    (TdTimestampWithTimeZone)(value.End)
                );
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static explicit operator " + nameof(TdPeriodTimestampWithTimeZone) + "(" + nameof(TdPeriodTimestamp) + " value)", 0, "return value = {0}", periodTimestampWithTimeZone);
            return periodTimestampWithTimeZone;
        }

        /// <summary>
        /// This type reports TypeCode.Object. Convert therefore routes conversions through ToType
        /// instead of the primitive methods, and every primitive conversion below throws
        /// InvalidCastException.
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", "TdPeriodTimestamp")));
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", "TdPeriodTimestamp")));
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", "TdPeriodTimestamp")));
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "DateTime", "TdPeriodTimestamp")));
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", "TdPeriodTimestamp")));
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", "TdPeriodTimestamp")));
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", "TdPeriodTimestamp")));
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int32", "TdPeriodTimestamp")));
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int64", "TdPeriodTimestamp")));
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", "TdPeriodTimestamp")));
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", "TdPeriodTimestamp")));
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // ToType accepts only this type, for which the boxed value is returned, and string,
            // for which the "G" text is returned. Every other target type throws
            // InvalidCastException.
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
            }
            else if (conversionType == typeof(TdPeriodTimestamp))
            {
                return this;
            }
            else if (conversionType == typeof(string))
            {
                return ToString();
            }

            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType.FullName, "TdPeriodTimestamp")));
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", "TdPeriodTimestamp")));
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", "TdPeriodTimestamp")));
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", "TdPeriodTimestamp")));
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), nameof(String) + " " + nameof(IConvertible) + "." + nameof(IConvertible.ToString) + "(" + nameof(IFormatProvider) + " provider)", ObjectId, "provider = {0}", provider == null ? "null" : provider.GetHashCode().ToString(CultureInfo.InvariantCulture));
            // The provider is logged but not used. The output is the same as ToString(null, null).
            var str = ToString(null, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), nameof(String) + " " + nameof(IConvertible) + "." + nameof(IConvertible.ToString) + "(" + nameof(IFormatProvider) + " provider)", ObjectId, "return value = {0}", str);
            return str;
        }

        /// <summary>
        /// Calculates a hash value code for the current TdPeriodTimestamp structure.
        /// </summary>
        /// <returns>Returns a hash code for the current TdPeriodTimestamp structure.</returns>
        public override int GetHashCode()
        {
            // The hash comes entirely from the bounds, which keeps it consistent with Equals,
            // since Equals also compares only the bounds. The trace id takes no part in either.
            return Bounds.GetHashCode();
        }

        /// <summary>
        /// Returns a Boolean indicating whether a specified object instance is equal to the
        /// current TdPeriodTimestamp structure.
        /// </summary>
        /// <param name="obj">Specifies the object to evaluate.</param>
        /// <returns>Returns true if obj and this instance are the same type and represent the same value; otherwise,
        /// false.</returns>
        public override bool Equals(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public override " + nameof(Boolean) + " " + nameof(Equals) + "(" + nameof(Object) + " obj)", ObjectId, "obj = {0}", obj == null ? "null" : obj.ToString());
            var isEqual = false;

            // Any object that is not a boxed TdPeriodTimestamp compares as unequal, including
            // null. No exception is thrown in that case.
            if (obj is TdPeriodTimestamp)
            {
                var other = (TdPeriodTimestamp)obj;
                // Both sides go through the Bounds getter, so a zero-initialized operand is
                // compared as DefaultValue.
                isEqual = Bounds.Equals(other.Bounds);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public override " + nameof(Boolean) + " " + nameof(Equals) + "(" + nameof(Object) + " obj)", ObjectId, "return value = {0}", isEqual);
            return isEqual;
        }

        /// <summary>
        /// Returns a boolean indicating whether a specified TdPeriodTimestamp instance is equal to the
        /// current TdPeriodTimestamp structure.
        /// </summary>
        /// <param name="other">The other TdPeriodTimestamp value to compare.</param>
        /// <returns>Returns true if the value if other and this instance is same type and represent the same value; otherwise
        /// false.</returns>
        public bool Equals(TdPeriodTimestamp other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Equals) + "(" + nameof(TdPeriodTimestamp) + " other)", ObjectId, "other = {0}", other);

            var result = Bounds.Equals(other.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Equals) + "(" + nameof(TdPeriodTimestamp) + " other)", ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// Add adds the specified TimeSpan to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="timeSpan">The TimeSpan to be added to the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is increased by the TimeSpan specified.
        /// If this instance is a null value, it returns a null value.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">Add: A Period object that has been disposed of cannot be reused.</exception>
        public TdPeriodTimestamp Add(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Add) + "(" + nameof(TimeSpan) + " timeSpan)", ObjectId, "timeSpan = {0}", timeSpan);
            TdPeriodTimestamp result;

            // A Null period is returned as Null straight away. Shifting placeholder bounds would
            // otherwise produce a non-null result out of a null input.
            if (IsNull)
            {
                result = Null;
            }
            else
            {
                // AddUntilChanged shifts the bounds while accounting for an until-changed end.
                // Compare the year-to-month overload below, which leaves such an end in place
                // explicitly.
                result = new TdPeriodTimestamp(Bounds.AddUntilChanged(timeSpan));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Add) + "(" + nameof(TimeSpan) + " timeSpan)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Add adds the specified TdIntervalDayToSecond to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="interval">The interval to be added to the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is increased by the interval specified.
        /// If the calling or the parameter instance is a null value, it returns a null value.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">Add: A TdIntervalDayToSecond object that has been disposed of cannot be reused.</exception>
        public TdPeriodTimestamp Add(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Add) + "(" + nameof(TdIntervalDayToSecond) + " interval)", ObjectId, "interval = {0}", interval);
            TdPeriodTimestamp result;
            result = Null;

            // The result stays Null unless both the period and the interval are non-null. This
            // matches the SQL rule that null in gives null out.
            if (IsNull == false && interval.IsNull == false)
            {
                // A day-to-second interval is a fixed length of time, so it is applied through its
                // TimeSpan form and follows the same path as Add(TimeSpan).
                result = Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Add) + "(" + nameof(TdIntervalDayToSecond) + " interval)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Add adds the specified TdIntervalYearToMonth to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="interval">The interval to be added to the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is increased by the interval specified.
        /// If the calling or the parameter instance is a null value, it returns a null value.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">Add: A TdIntervalYearToMonth object that has been disposed of cannot be reused.</exception>
        public TdPeriodTimestamp Add(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Add) + "(" + nameof(TdIntervalYearToMonth) + " interval)", ObjectId, "interval = {0}", interval);
            var result = Null;

            try
            {
                if (IsNull == false && interval.IsNull == false)
                {
                    // An until-changed end is an open marker and is not shifted. Only the begin
                    // moves, so the period keeps its open end.
                    if (Bounds.End.IsUntilChanged == true)
                    {
                        // Month arithmetic is done on each bound by TdTimestamp.AddMonths. How a
                        // day that does not exist in the target month is handled is decided there.
                        result = new TdPeriodTimestamp(Begin.AddMonths(interval.TotalMonths), End);
                    }
                    else
                    {
                        // Moving both bounds by the same number of months can still change the
                        // length of the period in days, because months differ in length. The
                        // result is passed through the public constructor, which rejects null
                        // bounds.
                        result = new TdPeriodTimestamp(Begin.AddMonths(interval.TotalMonths), End.AddMonths(interval.TotalMonths));
                    }
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw UtlTrace.TraceException(new TdException(e, "TdPeriodInvalidPeriod"));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Add) + "(" + nameof(TdIntervalYearToMonth) + " interval)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Subtract subtracts the specified TimeSpan from each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="timeSpan">The TimeSpan to be subtracted from the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is decreased by the TimeSpan specified.
        /// If this instance is a null value, it returns a null value.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">Subtract: A TimeSpan object that has been disposed of cannot be reused.</exception>
        public TdPeriodTimestamp Subtract(TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Subtract) + "(" + nameof(TimeSpan) + " timeSpan)", ObjectId, "timeSpan = {0}", timeSpan);
            TdPeriodTimestamp result;

            // A Null period is returned as Null straight away, for the same reason as in
            // Add(TimeSpan).
            if (IsNull)
            {
                result = Null;
            }
            else
            {
                // SubtractUntilChanged mirrors AddUntilChanged, in the opposite direction.
                result = new TdPeriodTimestamp(Bounds.SubtractUntilChanged(timeSpan));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Subtract) + "(" + nameof(TimeSpan) + " timeSpan)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Subtract subtracts the specified TdIntervalDayToSecond from each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="interval">The interval to be subtracted from the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is decreased by the interval specified.
        /// If this instance or the parameter instance is a null value, it returns a null value.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">Subtract: A TdIntervalDayToSecond object that has been disposed of cannot be reused.</exception>
        public TdPeriodTimestamp Subtract(TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Subtract) + "(" + nameof(TdIntervalDayToSecond) + " interval)", ObjectId, "interval = {0}", interval);
            var result = Null;

            // The result stays Null unless both operands are non-null.
            if (IsNull == false && interval.IsNull == false)
            {
                result = Subtract(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Subtract) + "(" + nameof(TdIntervalDayToSecond) + " interval)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Subtract subtracts the specified TdIntervalYearToMonth from each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="interval">The interval to be subtracted from the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is decreased by the interval specified.
        /// If this instance or the parameter instance is a null value, it returns a null value.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">Subtract: A TdIntervalYearToMonth object that has been disposed of cannot be reused.</exception>
        public TdPeriodTimestamp Subtract(TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Subtract) + "(" + nameof(TdIntervalYearToMonth) + " interval)", ObjectId, "interval = {0}", interval);
            var result = Null;

            try
            {
                if (IsNull == false && interval.IsNull == false)
                {
                    // An until-changed end stays fixed when subtracting, just as it does when
                    // adding.
                    if (Bounds.End.IsUntilChanged == true)
                    {
                        // Subtraction is done as AddMonths with the negated month count. An
                        // interval whose TotalMonths is already negative therefore moves the
                        // bounds forward.
                        result = new TdPeriodTimestamp(Begin.AddMonths(-interval.TotalMonths), End);
                    }
                    else
                    {
                        result = new TdPeriodTimestamp(Begin.AddMonths(-interval.TotalMonths), End.AddMonths(-interval.TotalMonths));
                    }
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw UtlTrace.TraceException(new TdException(e, "TdPeriodInvalidPeriod"));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + " " + nameof(Subtract) + "(" + nameof(TdIntervalYearToMonth) + " interval)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Adds the specified TimeSpan to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="period">The TdPeriodTimestamp to be added to.</param>
        /// <param name="timeSpan">The TimeSpan to be added to the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is increased by the TimeSpan specified.
        /// If the calling or the parameter is null, it returns a null value.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static TdPeriodTimestamp operator +(TdPeriodTimestamp period, TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp)+ " operator +(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TimeSpan) + " timeSpan)", 0, "period = {0}, timeSpan = {1}", period, timeSpan);
            // The operator only delegates, so null handling and until-changed handling are the
            // same as in Add(TimeSpan).
            var result = period.Add(timeSpan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator " + "+(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TimeSpan) + " timeSpan)",0 , "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Adds the specified TimeSpan to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="timeSpan">The TimeSpan to be added to the period of this TdPeriodTimestamp.</param>
        /// <param name="period">The TdPeriodTimestamp to be added to.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is increased by the TimeSpan specified.
        /// If the calling or the parameter is null, it returns a null value.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static TdPeriodTimestamp operator +(TimeSpan timeSpan, TdPeriodTimestamp period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TimeSpan) + " timeSpan, " + nameof(TdPeriodTimestamp) + " period)", 0, "timeSpan = {0}, period = {1}", timeSpan, period);
            // Addition is symmetric, so the operand order does not affect the result.
            var result = period.Add(timeSpan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TimeSpan) + " timeSpan, " + nameof(TdPeriodTimestamp) + " period)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Adds the specified TdIntervalDayToSecond to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="period">The TdPeriodTimestamp to be added to.</param>
        /// <param name="interval">The interval to be added to the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is increased by the interval specified.
        /// If an interval is null, a null TdPeriodTimestamp is returned.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static TdPeriodTimestamp operator +(TdPeriodTimestamp period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TdIntervalDayToSecond) + " interval)", 0, "period = {0}, interval = {1}", period, interval);
            var result = Null;

            // This check repeats the one in Add(TdIntervalDayToSecond), so that method is bypassed
            // and Add(TimeSpan) is called directly.
            if (period.IsNull == false && interval.IsNull == false)
            {
                result = period.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TdIntervalDayToSecond) + " interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Adds the specified TdIntervalDayToSecond to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="interval">The interval to be added to the period of this TdPeriodTimestamp.</param>
        /// <param name="period">The TdPeriodTimestamp to be added to.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is increased by the interval specified.
        /// If an interval is null, a null TdPeriodTimestamp is returned.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static TdPeriodTimestamp operator +(TdIntervalDayToSecond interval, TdPeriodTimestamp period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TdIntervalDayToSecond) + " interval, " + nameof(TdPeriodTimestamp) + " period)", 0, "interval = {0}, period = {1}", interval, period);
            var result = Null;

            // This is the same as the operator with the operands the other way round. Both orders
            // give the same result.
            if (period.IsNull == false && interval.IsNull == false)
            {
                result = period.Add(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TdIntervalDayToSecond) + " interval, " + nameof(TdPeriodTimestamp) + " period)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Adds the specified TdIntervalYearToMonth to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="period">The TdPeriodTimestamp to be added to.</param>
        /// <param name="interval">The interval to be added to the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is increased by the interval specified.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static TdPeriodTimestamp operator +(TdPeriodTimestamp period, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TdIntervalYearToMonth) + " interval)", 0, "period = {0}, interval = {1}", period, interval);
            // Null handling and until-changed handling come from Add(TdIntervalYearToMonth),
            // including the translation of range errors into TdException.
            var result = period.Add(interval);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TdIntervalYearToMonth) + " interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Adds the specified TdIntervalYearToMonth to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="interval">The interval to be added to the period of this TdPeriodTimestamp.</param>
        /// <param name="period">The TdPeriodTimestamp to be added to.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is increased by the interval specified.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static TdPeriodTimestamp operator +(TdIntervalYearToMonth interval, TdPeriodTimestamp period)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TdIntervalYearToMonth) + " interval, " + nameof(TdPeriodTimestamp) + " period)", 0, "interval = {0}, period = {1}", interval, period);
            // This is the mirror of the operator above and gives the same result.
            var result = period.Add(interval);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator +(" + nameof(TdIntervalYearToMonth) + " interval, " + nameof(TdPeriodTimestamp) + " period)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Subtract subtracts the specified TimeSpan to each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="period">The TdPeriodTimestamp to be substracted from.</param>
        /// <param name="timeSpan">The TimeSpan to be subtracted to the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is decreased by the TimeSpan specified.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static TdPeriodTimestamp operator -(TdPeriodTimestamp period, TimeSpan timeSpan)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator -(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TimeSpan) + " timeSpan)", 0, "period = {0}, timeSpan = {1}", period, timeSpan);
            // This delegates to Subtract(TimeSpan). A Null period gives Null.
            var result = period.Subtract(timeSpan);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator -(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TimeSpan) + " timeSpan)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Subtract subtracts the specified TdIntervalDayToSecond from each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="period">The TdPeriodTimestamp to be substracted from.</param>
        /// <param name="interval">The interval to be subtracted to the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is decreased by the interval specified.
        /// The result is a null TdPeriodTimestamp if one or more parameters are null.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static TdPeriodTimestamp operator -(TdPeriodTimestamp period, TdIntervalDayToSecond interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator -(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TdIntervalDayToSecond) + " interval)", 0, "period = {0}, interval = {1}", period, interval);
            var result = Null;

            // The result stays Null unless both operands are non-null. Otherwise the interval's
            // TimeSpan is subtracted.
            if (period.IsNull == false && interval.IsNull == false)
            {
                result = period.Subtract(interval.InternalTimespan);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator -(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TdIntervalDayToSecond) + " interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Subtract subtracts the specified TdIntervalYearToMonth from each bound of this TdPeriodTimestamp.
        /// </summary>
        /// <param name="period">The TdPeriodTimestamp to be substracted from.</param>
        /// <param name="interval">The interval to be subtracted to the period of this TdPeriodTimestamp.</param>
        /// <returns>
        /// Returns a TdPeriodTimestamp whose begin and end bounds is decreased by the interval specified.
        /// The result is a null TdPeriodTimestamp when one or more parameters come out null.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static TdPeriodTimestamp operator -(TdPeriodTimestamp period, TdIntervalYearToMonth interval)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator -(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TdIntervalYearToMonth) + " interval)", 0, "period = {0}, interval = {1}", period, interval);
            // Null handling, until-changed handling and range-error translation all come from
            // Subtract(TdIntervalYearToMonth).
            var result = period.Subtract(interval);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " operator -(" + nameof(TdPeriodTimestamp) + " period, " + nameof(TdIntervalYearToMonth) + " interval)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Compare compares the values between two TdPeriodTimestamp, and returns an integer that
        /// indicates whether the value of the current instance is equal to, less than, or greater than
        /// the value of the specified object as shown in the following table.
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and the parameter.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static int Compare(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Int32) + " " + nameof(Compare) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // The ordering is whatever PeriodInternals.CompareTo defines, including where Null
            // periods sort. A zero-initialized operand is compared as DefaultValue.
            var result = left.Bounds.CompareTo(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Int32) + " " + nameof(Compare) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Equals returns a true value if the two TdPeriodTimestamps are equal.
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the two values are equal; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">One or both of the parameters have been disposed.</exception>
        public static bool Equals(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(Equals) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // This uses the same bounds equality as the instance Equals methods, so the static and
            // instance forms always agree.
            var result = left.Bounds.Equals(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(Equals) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// NotEquals returns a true value if the two Tds are not equals.
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the two values are not equal; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool NotEquals(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(NotEquals) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // NotEquals is derived from CompareTo and not from Equals. The == and != operators
            // therefore use two different tests, and if PeriodInternals' ordering and equality
            // ever disagree for some pair of values, == and != will stop being exact opposites.
            // Keep the two consistent if either one changes.
            var result = left.Bounds.CompareTo(right.Bounds) != 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(NotEquals) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// GreaterThan returns a true value if the left TdPeriodTimestamp is greater than the right TdPeriodTimestamp.
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the left operand is greater than the right operand; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool GreaterThan(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(GreaterThan) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // How a Null operand is treated by the relational tests is decided by PeriodInternals,
            // not here.
            var result = left.Bounds.GreaterThan(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(GreaterThan) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// GreaterThanOrEqual returns a true value if the left TdPeriodTimestamp is greater than or equal
        /// the right TdPeriodTimestamp.
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the left operand is greater than or equal to the right operand; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool GreaterThanOrEqual(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(GreaterThanOrEqual) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            var result = left.Bounds.GreaterThanOrEqual(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(GreaterThanOrEqual) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// LessThan returns a true value if the left TdPeriodTimestamp is less than the right TdPeriodTimestamp.
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the left operand is less than the right operand; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool LessThan(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(LessThan) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            var result = left.Bounds.LessThan(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(LessThan) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// LessThanOrEqual returns a true value if the left TdPeriodTimestamp is less than or equal a
        /// right TdPeriodTimestamp.
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the left operand is less than or equal to the right operand; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool LessThanOrEqual(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), " public static " + nameof(Boolean) + " " + nameof(LessThanOrEqual) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            var result = left.Bounds.LessThanOrEqual(right.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(LessThanOrEqual) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, " return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Overload "==" operator
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>True if the two values are equal; false otherwise.
        /// </returns>
        public static bool operator ==(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator == (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // == goes through the instance Equals(TdPeriodTimestamp), which compares the bounds.
            var result = left.Equals(right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator == (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Overload "!=" operator
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the two values are not equal; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool operator !=(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator != (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // != goes through NotEquals, which is based on CompareTo. See the note there about
            // keeping it consistent with ==.
            var result = NotEquals(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator != (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Overload ">" operator
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the left operand is greater than the right operand; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool operator >(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator > (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // The relational operators are thin wrappers around the named static methods, so any
            // change in behaviour belongs in those methods or in PeriodInternals.
            var result = GreaterThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator > (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Overload ">=" operator
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the left operand is greater than or equal to the right operand; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool operator >=(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator >= (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            var result = GreaterThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator >= (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Overload "&lt;" operator
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the left operand is less than the right operand; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool operator <(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator < (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            var result = LessThan(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator < (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Overload "&lt;=" operator
        /// </summary>
        /// <param name="left">Left side TdPeriodTimestamp operand.</param>
        /// <param name="right">Right side TdPeriodTimestamp operand.</param>
        /// <returns>
        /// True if the left operand is less than or equal to the right operand; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static bool operator <=(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator <= (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            var result = LessThanOrEqual(left, right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " operator <= (" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// CompareTo compares TdPeriodTimesamp instances in a manner most conducive to sorting.
        /// </summary>
        /// <param name="other">The TdPeriodTimestamp instance to compare to this instance.</param>
        /// <returns>A number less than 0 means "this" TdPeriodTimestamp is less than the "other" TdPeriodTimestamp instance;
        /// 0 means "this" TdPeriodTimestamp is equal to the "other" TdPeriodTimestamp instance; and a number greater than
        /// 0 means "this" TdPeriodTimestamp is greater than the "other" TdPeriodTimestamp instance.
        /// </returns>
        public int CompareTo(TdPeriodTimestamp other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Int32) + " " + nameof(CompareTo) + "(" + nameof(TdPeriodTimestamp) + " other)", ObjectId, "other={0}", other);
            // This uses the same ordering as the static Compare, so sorting a collection and
            // comparing two values directly give consistent results.
            var result = Bounds.CompareTo(other.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Int32) + " " + nameof(CompareTo) + "(" + nameof(TdPeriodTimestamp) + " other)", ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// CompareTo compares TdPeriodTimestamp instances in a manner most conducive to sorting.
        /// </summary>
        /// <param name="obj">an Object value to compare TdPeriodTimestamp with.
        /// </param>
        /// <returns>A number less than 0 means "this" TdPeriodTimestamp is less than the "obj" object;
        /// 0 means "this" TdPeriodTimestamp is equal to the "obj" object; and a number greater than
        /// 0 means "this" TdPeriodTimestamp is greater than the "obj" object.
        /// </returns>
        public int CompareTo(object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Int32) + " " + nameof(CompareTo) + "(" + nameof(Object) + " obj)", ObjectId, "obj= {0}", obj == null ? "null" : obj.ToString());
            var comparisonResult = 0;

            // Following the IComparable convention, any instance sorts after a null reference.
            if (obj == null)
            {
                comparisonResult = 1;
            }
            else if (obj is TdPeriodTimestamp)
            {
                var other = (TdPeriodTimestamp)obj;
                comparisonResult = CompareTo(other);
            }
            else
            {
                // Objects of any other type are rejected with ArgumentException instead of being
                // ordered arbitrarily.
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdInvalidType", nameof(TdPeriodTimestamp))));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Int32) + " " + nameof(CompareTo) + "(" + nameof(Object) + " obj)", ObjectId, "return value = {0}", comparisonResult);
            return comparisonResult;
        }

        /// <summary>
        /// Converts the value of the current TdPeriodTimestamp instance to its string representation.
        /// </summary>
        /// <returns>Returns an equivalent string representation.</returns>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public override string " + nameof(ToString) + "()", ObjectId);

            // The parameterless form is fixed to the "G" format with no provider.
            var str = ToString("G", null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdPeriodTimestamp) + "(" + nameof(TdTimestamp) + " beginBound, " + nameof(TdTimestamp) + " endBound)", ObjectId, "return value = {0}", str);
            return str;
        }

        /// <summary>
        /// Converts the value of the current TdPeriodTimestamp instance to its equivalent string representation
        /// using the specified format.
        /// </summary>
        /// <param name="format">A string containing a format descriptor.</param>
        /// <returns>
        /// The equivalent string representation of the value of this instance formatted as specified by the format parameter.
        /// If format is null, the General("G") format will be used.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">The format parameter is an empty string.</exception>
        public string ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(String) + " " + nameof(ToString) + "(" + nameof(String) + " format)", ObjectId, "format = {0}", format ?? "null");
            // A null format is passed on as it is. The general format is then applied further
            // down.
            var str = ToString(format, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(String) + " " + nameof(ToString) + "(" + nameof(String) + " format)", ObjectId, "return value = {0}", str);
            return str;
        }

        /// <summary>
        /// Converts the value of the current TdPeriodTimestamp instance to its equivalent
        /// string representation using the specified format and culture-specific format information.
        /// </summary>
        /// <param name="format">A string containing a format descriptor.</param>
        /// <param name="formatProvider">An IFormatProvider instance.</param>
        /// <returns>
        /// The equivalent string representation of the value of this instance formatted as specified by the format parameter.
        /// If format is null, the General("G") format will be used.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">The format parameter is an empty string.</exception>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(String) + " " + nameof(ToString) + "(" + nameof(String) + " format, " + nameof(IFormatProvider) + " formatProvider)", ObjectId, "format = {0}, formatProvider = {1}", format ?? "null", formatProvider == null ? "null" : formatProvider.GetHashCode().ToString(CultureInfo.InvariantCulture));
            // formatProvider is logged but never passed on, so the output does not vary with
            // culture. Only the format string affects it, and validation of that string is done by
            // PeriodInternals.ToString.
            var str = Bounds.ToString(format);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(String) + " " + nameof(ToString) + "(" + nameof(String) + " format, " + nameof(IFormatProvider) + " formatProvider)", ObjectId, "return value = {0}", str);
            return str;
        }

        /// <summary>
        /// Converts this TdPeriodTimestamp instance to its equivalent TdPeriodTimestamp representation.
        /// </summary>
        /// <param name="value">A TdPeriodTimestamp string containing a period.</param>
        /// <returns>Returns the parsed equivalent TdPeriodTimestamp instance.</returns>
        /// <exception cref="System.ArgumentNullException">The value parameter is null.</exception>
        /// <exception cref="System.FormatException">Unable to parse the value.</exception>
        public static TdPeriodTimestamp Parse(string value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(Parse) + "(" + nameof(String) + " value)", 0, "value = {0}", value ?? "null");

            // An explicit null check keeps ArgumentNullException separate from the format errors
            // raised for malformed text.
            if (value == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("value"));
            }

            // Empty input is rejected by its own check before parsing is attempted, which gives a
            // more specific error than the parser would.
            TdDateAndTimeUtil.AssertEmptyString(value, nameof(TdPeriodTimestamp));

            // The null culture argument leaves the choice of culture to PeriodInternals. The type
            // name is passed so that parse errors name this type.
            var result = new TdPeriodTimestamp(PeriodInternals<InternalTdTimestamp, TdTimestamp>.Parse(value, null, nameof(TdPeriodTimestamp)));
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(Parse) + "(" + nameof(String) + " value)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Converts the string representation of a period to its TdPeriodTimestamp equivalent. Returns a value that indicates whether the operation succeeded.
        /// </summary>
        /// <param name="value">A TdPeriodTimestamp string containing a period to convert.</param>
        /// <param name="result">When this method returns, contains the TdPeriodTimestamp value equivalent, by default, TdPeriodTimestamp.MinValue.</param>
        /// <returns>True when the conversion was successful otherwise false.</returns>
        public static bool TryParse(string value, out TdPeriodTimestamp result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(TryParse) + "(" + nameof(String) + " value, out " + nameof(TdPeriodTimestamp) + " result)", 0, "value = {0}", value ?? "null");
            // TryParse does no null check or empty-string check of its own. Those inputs are
            // handled entirely by PeriodInternals.TryParse.
            var isValid = PeriodInternals<InternalTdTimestamp, TdTimestamp>.TryParse(value, null, out var bounds);

            if (isValid)
            {
                result = new TdPeriodTimestamp(bounds);
            }
            else
            {
                // On failure, the out value is MinValue rather than Null or the default value.
                // Callers must rely on the returned bool and not inspect the out value to detect
                // failure.
                result = TdPeriodTimestamp.MinValue;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(Boolean) + " " + nameof(TryParse) + "(" + nameof(String) + " value, out " + nameof(TdPeriodTimestamp) + " result)", 0, "result = {0}, return value = {1}", result, isValid);
            return isValid;
        }

        /// <summary>
        /// GetXmlSchema returns the schema type of TdPeriodTimestamp class.
        /// </summary>
        /// <param name="xmlSchemaSet">An XmlSchemaSet instance.</param>
        /// <returns>The XmlSchemaComplexType instance representing a schema type. </returns>
        /// <exception cref="System.ArgumentNullException">The xmlSchemaSet parameter is null.</exception>
        public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(XmlSchemaComplexType) + " " + nameof(GetXmlSchema) + "(" + nameof(XmlSchemaSet) + " xmlSchemaSet)", 0, "xmlSchemaSet = {0}", xmlSchemaSet == null ? 0 : xmlSchemaSet.GetHashCode());

            // The schema set is checked before PeriodUtility uses it, so a null set fails here
            // with a clear argument name.
            if (xmlSchemaSet == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("xmlSchemaSet"));
            }

            // The XML schema type is named by the fully qualified type name, with each bound
            // mapped to xs:dateTime. XmlSerializer locates this method by name through the
            // XmlSchemaProvider attribute on the struct, so renaming the method breaks schema
            // generation.
            var xmlSchemaComplexType = PeriodUtility.GetXmlSchema(xmlSchemaSet, "Teradata.Client.Provider.TdPeriodTimestamp", "dateTime");
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(XmlSchemaComplexType) + " " + nameof(GetXmlSchema) + "(" + nameof(XmlSchemaSet) + " xmlSchemaSet)", 0, "no return value");
            return xmlSchemaComplexType;
        }

        /// <summary>
        /// GetSchema returns the XmlSchema for TdPeriodTimestamp.
        /// </summary>
        XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), nameof(XmlSchema) + " " + nameof(IXmlSerializable) + "." + nameof(IXmlSerializable.GetSchema) + "()", 0);
            // Because the XmlSchemaProvider attribute is present, the schema comes from
            // GetXmlSchema and the serializer does not call this method. A direct call throws
            // NotImplementedException.
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        /// <summary>
        /// ReadXml reads an XML representation of a TdPeriodTimestamp instance and deserializes
        /// the reader data into a TdPeriodTimestamp.
        /// </summary>
        /// <param name="reader">A Reader containing an XML representation of a period.</param>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // A null reader is silently ignored and leaves the current value untouched. No
            // exception is thrown.
            if (reader == null)
            {
                return;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "void " + nameof(IXmlSerializable) + "." + nameof(IXmlSerializable.ReadXml) + "(" + nameof(XmlReader) + " reader)", ObjectId, "reader = {0}", reader.GetHashCode());
            var creator = new CreatePeriodTypeMethod<InternalTdTimestamp, TdTimestamp>(CreatePeriodTimestamp);
            // The whole bounds value is replaced with the result read from XML. The previous
            // value, including any uninitialized state, is discarded.
            _bounds = PeriodInternals<InternalTdTimestamp, TdTimestamp>.ReadXml(reader, creator);
            // The value has been replaced, so the trace id is reset and the deserialized value
            // draws a fresh id when it is next logged.
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "void " + nameof(IXmlSerializable) + "." + nameof(IXmlSerializable.ReadXml) + "(" + nameof(XmlReader) + " reader)", ObjectId, "no return value");
        }

        /// <summary>
        /// WriteXml serializes a TdPeriodTimestamp into its XML representation via the
        /// specified XmlWriter.
        /// </summary>
        /// <param name="writer">An XmlWriter where the XML will be written to.</param>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // A null writer is silently ignored, and nothing is written.
            if (writer == null)
            {
                return;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "void " + nameof(IXmlSerializable) + "." + nameof(IXmlSerializable.WriteXml) + "(" + nameof(XmlWriter) + " writer)", ObjectId, "writer = {0}", writer.GetHashCode());
            // Writing goes through the Bounds getter, so a zero-initialized struct is serialized
            // as DefaultValue and not as an empty element.
            Bounds.WriteXml(writer);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "void " + nameof(IXmlSerializable) + "." + nameof(IXmlSerializable.WriteXml) + "(" + nameof(XmlWriter) + " writer)", ObjectId, "no return value");
        }

        /// <summary>
        /// IntervalTimeSpan returns a TimeSpan that equates to the total time elapsed between
        /// the beginning and ending bounds of a TdPeriodTimestamp. It is precise to the microsecond.
        /// </summary>
        /// <returns>A TimeSpan representing the duration of the period.</returns>
        /// <exception cref="System.ObjectDisposedException">CLR-interval: A Period object that has been disposed of cannot be reused.</exception>
        /// <exception cref="System.Data.SqlTypes.SqlNullValueException">The period is null.</exception>
        public TimeSpan IntervalTimeSpan()
        {
            // The null check runs before the entry trace, so a Null period throws
            // SqlNullValueException without writing an entry record for this call.
            Bounds.AssertPeriodIsNotNull();
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TimeSpan) + " " + nameof(IntervalTimeSpan) + "()", ObjectId);
            var span = Bounds.IntervalTimeSpan();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TimeSpan) + " " + nameof(IntervalTimeSpan) + "()", ObjectId, "return value = {0}", span);
            return span;
        }

        /// <summary>
        /// Returns a DayToSecond interval which represents the period.
        /// </summary>
        /// <returns>Interval DayToSecond representing the Period.</returns>
        public TdIntervalDayToSecond IntervalDayToSecond()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdIntervalDayToSecond) + " " + nameof(IntervalDayToSecond) + "()", ObjectId);
            Bounds.AssertPeriodIsNotNull();
            // The day-to-second interval wraps the same TimeSpan that IntervalTimeSpan returns, so
            // both forms describe the same length of time.
            var interval = new TdIntervalDayToSecond(Bounds.IntervalTimeSpan());
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdIntervalDayToSecond) + " " + nameof(IntervalDayToSecond) + "()", ObjectId, "return value = {0}", interval);
            return interval;
        }

        /// <summary>
        /// The month count uses only the year and month of each bound. Days and times of day are
        /// ignored. For example, a begin of November 2020 and an end of February 2022 give
        /// (2022*12+2)-(2020*12+11) = 24266-24251 = 15 months, which is 1 year and 3 months. A
        /// begin of 31 January and an end of 1 February give 1 month even though only one day
        /// passes. The Begin and End properties used here throw for a Null period.
        /// </summary>
        public TdIntervalYearToMonth IntervalYearToMonth()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdIntervalYearToMonth) + " " + nameof(IntervalYearToMonth) + "()", ObjectId);
            Bounds.AssertPeriodIsNotNull();

            // The difference between the total month numbers avoids borrowing between the year and
            // month fields.
            var months = (End.Year * 12 + End.Month) - (Begin.Year * 12 + Begin.Month);

            // The total is split into years and the months remaining. For example, 15 months
            // becomes 15/12 = 1 year and 15%12 = 3 months.
            var result = new TdIntervalYearToMonth((months) / 12, (months) % 12);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(TdIntervalYearToMonth) + " " + nameof(IntervalYearToMonth) + "()", ObjectId, "return value = {0}", result);
            return result;
        }


        /// <summary>
        /// TdPeriodTimestamp LeftDiff returns a TdPeriodTimestamp that begins with the first left period.
        /// The second value of the left period is set to the end of first value of the right period.
        /// If the begin bounds of both periods are equivalent, the left Timestamp is changed.
        /// A null TdPeriodTimestamp is returned if any parameter is null, if the periods do not overlap,
        /// or if any bound is the maximum or minimum timestamp.
        /// </summary>
        /// <param name="left">Left side operand.</param>
        /// <param name="right">Right side operand.</param>
        /// <returns>The result of taking the first period minus the intersection of the two periods.</returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static TdPeriodTimestamp LeftDiff(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(LeftDiff) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // The set arithmetic is done in PeriodInternals, which decides when the result is
            // null. This wrapper only converts a null result into the shared Null instance.
            var bounds = left.Bounds.LeftDiff(right.Bounds);
            // A null result is mapped to the Null field. It is not wrapped, so it cannot carry the
            // placeholder bounds of the intermediate result.
            var result = bounds.IsNull ? Null : new TdPeriodTimestamp(bounds);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(LeftDiff) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// RightDiff returns a TdPeriodTimestamp that ends with the last right period.
        /// The first value of the right period is set to the end of first value of the left period.
        /// If the begin bounds of both periods are equivalent, the right begin bound is changed.
        /// A null period is returned if any parameter is null, if the periods do not overlap, or
        /// if any bound is the maximum or minimum timestamp.
        /// </summary>
        /// <param name="left">Left side operand.</param>
        /// <param name="right">Right side operand.</param>
        /// <returns>The result of taking the last period minus the intersection of the two periods.</returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static TdPeriodTimestamp RightDiff(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(RightDiff) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // This mirrors LeftDiff. When no right-hand remainder exists, PeriodInternals returns
            // null bounds, and they become Null here.
            var bounds = left.Bounds.RightDiff(right.Bounds);
            var result = bounds.IsNull ? Null : new TdPeriodTimestamp(bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(RightDiff) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Normalize returns a TdPeriodTimestamp that is the union of the two periods returned as a single period.
        /// A null period is returned if any parameter is null, if the periods do not overlap, or
        /// if any bound is the maximum or minimum timestamp.
        /// </summary>
        /// <param name="left">Left side operand.</param>
        /// <param name="right">Right side operand.</param>
        /// <returns>The union of the two periods.</returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static TdPeriodTimestamp Normalize(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(Normalize) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // The union is computed only when PeriodInternals considers the periods combinable.
            // Otherwise its null result becomes Null.
            var bounds = left.Bounds.Normalize(right.Bounds);
            var result = bounds.IsNull ? Null : new TdPeriodTimestamp(bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(Normalize) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Precedes returns a true value if value of this TdPeriodTimestamp instance ends before or
        /// at the beginning of the period made up by the parameter.
        /// </summary>
        /// <param name="value">The period value to evaluate.</param>
        /// <returns>True if this instance ends before the input period. False if this instance operation is null.</returns>
        /// <exception cref="System.ObjectDisposedException">
        ///     <para>The calling period, the parameter period, or both periods cannot be reached.</para>
        /// </exception>
        public bool Precedes(TdPeriodTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Precedes) + "(" + nameof(TdPeriodTimestamp) + " value)", ObjectId, "value = {0}", value);
            // All of Precedes, Succeeds, Meets and Contains use the rules in PeriodInternals,
            // including whether a shared boundary counts and what a Null operand gives.
            var result = Bounds.Precedes(value.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Precedes) + "(" + nameof(TdPeriodTimestamp) + " value)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Precedes returns a true value if value of this TdPeriodTimestamp instance ends before or
        /// at the parameter value
        /// </summary>
        /// <param name="value">The Timestamp value to evaluate.</param>
        /// <returns>True if this instance ends before the input Timestamp.False if this instance operation is null.</returns>
        /// <exception cref="System.ObjectDisposedException">
        ///     <para>The Timestamp cannot be reached.</para>
        /// </exception>
        public bool Precedes(TdTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Precedes) + "(" + nameof(TdTimestamp) + " value)", ObjectId, "value = {0}", value);
            // The timestamp argument is converted to the internal form before comparison. No null
            // check is made on it here.
            var result = Bounds.Precedes((InternalTdTimestamp)value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), " public " + nameof(Boolean) + " " + nameof(Precedes) + "(" + nameof(TdTimestamp) + " value)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Succeeds returns a true value if value of this TdPeriodTimestamp instance starts after
        /// or at the end of the parameter TdPeriodTimestamp.
        /// </summary>
        /// <param name="value">The period value to evaluate.</param>
        /// <returns>True if this instance starts after the input period. False if this instance operation is null.</returns>
        /// <exception cref="System.ObjectDisposedException">
        ///     <para>The calling period, the parameter period, or both periods cannot be reached.</para>
        /// </exception>
        public bool Succeeds(TdPeriodTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Succeeds) + "(" + nameof(TdPeriodTimestamp) + " value)", ObjectId, "value = {0}", value);
            var result = Bounds.Succeeds(value.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Succeeds) + "(" + nameof(TdPeriodTimestamp) + " value)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Succeeds returns a true value if value of this TdPeriodTimestamp instance starts after
        /// or at the value parameter.
        /// </summary>
        /// <param name="value">The Timestamp value to evaluate.</param>
        /// <returns>True if this instance starts after the input Timestamp. False if this instance operation is null.</returns>
        /// <exception cref="System.ObjectDisposedException">
        ///     <para>The Timestamp cannot be reached.</para>
        /// </exception>
        public bool Succeeds(TdTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Succeeds) + "(" + nameof(TdTimestamp) + " value)", ObjectId, "value = {0}", value);
            var result = Bounds.Succeeds((InternalTdTimestamp)value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Succeeds) + "(" + nameof(TdTimestamp) + " value)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Meets returns a true value if the ending value of this TdPeriodTimestamp instance is the same as
        /// the beginning value of the input TdPeriodTimestamp.
        /// </summary>
        /// <param name="value">The period value to evaluate.</param>
        /// <returns>True if this instance ends at the beginning of the last period, and either the value of this
        /// value or the end of the last period is changed. False otherwise or if this instance operation is null.</returns>
        /// <exception cref="System.ObjectDisposedException">
        ///     <para>The calling period, the parameter period, or both periods cannot be reached.</para>
        /// </exception>
        public bool Meets(TdPeriodTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), " public " + nameof(Boolean) + " " + nameof(Meets) + "(" + nameof(TdPeriodTimestamp) + " value)", ObjectId, "value = {0}", value);
            var result = Bounds.Meets(value.Bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Meets) + "(" + nameof(TdPeriodTimestamp) + " value)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Checks if value meets the value. This means that value of this TdPeriodTimestamp instance
        /// ends just after or begins just before the parameter value.
        /// </summary>
        /// <param name="value">The Timestamp value to evaluate.</param>
        /// <returns>True if this instance ends at the beginning of the last value, and either the value of this
        /// instance or the end of current bound is changed. False otherwise or if this instance operation is null.</returns>
        /// <exception cref="System.ObjectDisposedException">
        ///     <para>The Timestamp cannot be reached.</para>
        /// </exception>
        public bool Meets(TdTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Meets) + "(" + nameof(TdTimestamp) + " value)", ObjectId, "value = {0}", value);
            var result = Bounds.Meets((InternalTdTimestamp)value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Meets) + "(" + nameof(TdTimestamp) + " value)", ObjectId, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Intersect returns the overlap of the two TdPeriodTimestamps, or a Null if the two do not overlap.
        /// A null TdPeriodTimestamp is returned if any parameter is null, or if the periods do not overlap.
        /// </summary>
        /// <param name="left">Left side operand.</param>
        /// <param name="right">Right side operand.</param>
        /// <returns>A TdPeriodTimestamp made up by the intersection of the two periods.</returns>
        /// <exception cref="System.ObjectDisposedException">The left or right period cannot be reached.</exception>
        public static TdPeriodTimestamp Intersect(TdPeriodTimestamp left, TdPeriodTimestamp right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(Intersect) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "left = {0}, right = {1}", left, right);
            // Intersect returns Null when there is no overlap or when either operand is null, as
            // PeriodInternals decides. It never returns a period with zero length.
            var bounds = left.Bounds.Intersect(right.Bounds);
            var result = bounds.IsNull ? Null : new TdPeriodTimestamp(bounds);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public static " + nameof(TdPeriodTimestamp) + " " + nameof(Intersect) + "(" + nameof(TdPeriodTimestamp) + " left, " + nameof(TdPeriodTimestamp) + " right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>
        /// Contains returns a true value if the left TdPeriodTimestamp contains a value.
        /// </summary>
        /// <param name="value">Right side Timestamp operand.</param>
        /// <returns>
        /// True if the left calling period contains the value; false otherwise.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The left period cannot be reached.</exception>
        public bool Contains(TdTimestamp value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Contains) + "(" + nameof(TdTimestamp) + " value)", ObjectId, "value = {0}", value);
            // Containment is tested against the internal form of the timestamp. Whether the end
            // bound itself counts as contained follows the rule in PeriodInternals.Contains.
            var result = Bounds.Contains((InternalTdTimestamp)value);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodTimestamp), "public " + nameof(Boolean) + " " + nameof(Contains) + "(" + nameof(TdTimestamp) + " value)", ObjectId, "return value = {0}", result);
            return result;
        }
    }
}
