/*
 * Holds the descriptive attributes of one result column or procedure parameter in four
 * dictionaries keyed by the nested enums, and turns them into provider-facing values. The public
 * constructor first runs a private one that seeds every enum key with null. It then copies in
 * whatever entries the caller supplies, so each getter can index its dictionary without a
 * missing-key check and sees null for anything not supplied. Simple getters return a stored value
 * directly. The derived properties Size, Precision, Scale, Name, IsLong, IsReadOnly,
 * IsAutoIncrement and ColumnInfo branch on DataType and combine digit counts, lengths and flags.
 * Nothing writes to the dictionaries after construction, so an instance's answers do not change.
 */
using System;
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Once constructed, every enum member has a key in its dictionary. Adding a member to one of
    /// the nested enums therefore needs only a new getter, because the private constructor picks
    /// the member up through Enum.GetValues.
    /// </summary>
    internal class Metadata
    {
        /// <summary>
        /// Keys of the tri-state flags. A flag the caller never supplies reads as null, and
        /// IsReadOnly and IsAutoIncrement treat that differently from false.
        /// </summary>
        public enum BooleanProperty
        {
            IsIdentityColumn = 1,
            IsDefinitelyWritable = 2,
            IsNullable = 3,
            MaybeNull = 4,
            IsSearchable = 5,
            IsWritable = 6,
            IsCaseSensitive = 7,
            IsSigned = 8,
            IsKey = 9,
            IsUnique = 10,
            IsExpression = 11,
            IsSortable = 12
        }

        /// <summary>
        /// Keys of the numeric attributes, all stored as ulong?. Getters that return an enum or
        /// byte narrow these values with casts. The Number cases read TotalNumberOfDigits and
        /// FractionalDigits through a cast to short and compare the result with -128.
        /// </summary>
        public enum IntegerProperty
        {
            ColumnPositionInTable = 1,
            DataType = 2,
            UdtIndicator = 3,
            MaxDataLengthInBytes = 4,
            TotalNumberOfDigits = 5,
            IntervalDigits = 6,
            FractionalDigits = 7,
            CharacterSetCode = 8,
            MaxNumberOfCharacters = 9,
            TemporalType = 10,
            ServerDataType = 11,
            // The date, time or interval type PclPrepInfoX derives from a CHAR column's format;
            // DataType keeps the type the server sent.
            TeraType = 12
        }

        /// <summary>
        /// Session-level switches carried alongside the column attributes. Within this class only
        /// EnableTdIntervals changes a computed result, in Precision and Scale.
        /// </summary>
        public enum SessionOptionProperty
        {
            EnableTdDecimal = 1,
            EnableTdDateTime = 2,
            EnableTdIntervals = 3
        }

        /// <summary>
        /// Keys of the text attributes. An absent one reads as null, and Name and ColumnInfo treat
        /// an empty string the same as null.
        /// </summary>
        public enum StringProperty
        {
            DatabaseName = 1,
            TableOrProcedureName = 2,
            ColumnOrParameterName = 3,
            AsClauseName = 4,
            Title = 5,
            Format = 6,
            DefaultValue = 7,
            FullyQualifiedUdtName = 8,
            DataTypeMiscInfo = 9,
            CatalogName = 10
        }

        /// <summary>
        /// One dictionary per value kind. After construction each holds a key for every member of
        /// its enum, with null marking an attribute that was not supplied.
        /// </summary>
        private readonly Dictionary<IntegerProperty, ulong?> _integerProperties;
        private readonly Dictionary<BooleanProperty, bool?> _booleanProperties;
        private readonly Dictionary<StringProperty, string> _stringProperties;
        private readonly Dictionary<SessionOptionProperty, bool?> _sessionOptionProperties;

        /// <summary>
        /// Seeds every dictionary so that each enum member maps to null. The getters index with []
        /// and would throw KeyNotFoundException on a missing key, so this must run before any
        /// entries are copied in.
        /// </summary>
        private Metadata()
        {
            // Capacity equals the enum's member count, which is exactly the number of keys the
            // loops below add.
            _integerProperties = new Dictionary<IntegerProperty, ulong?>(Enum.GetValues(typeof(IntegerProperty)).Length);
            _booleanProperties = new Dictionary<BooleanProperty, bool?>(Enum.GetValues(typeof(BooleanProperty)).Length);
            _stringProperties = new Dictionary<StringProperty, string>(Enum.GetValues(typeof(StringProperty)).Length);
            _sessionOptionProperties = new Dictionary<SessionOptionProperty, bool?>(Enum.GetValues(typeof(SessionOptionProperty)).Length);
            foreach (IntegerProperty property in Enum.GetValues(typeof(IntegerProperty)))
            {
                _integerProperties[property] = null;
            }
            foreach (BooleanProperty property in Enum.GetValues(typeof(BooleanProperty)))
            {
                _booleanProperties[property] = null;
            }
            foreach (StringProperty property in Enum.GetValues(typeof(StringProperty)))
            {
                _stringProperties[property] = null;
            }
            foreach (SessionOptionProperty property in Enum.GetValues(typeof(SessionOptionProperty)))
            {
                _sessionOptionProperties[property] = null;
            }
        }

        /// <summary>
        /// Copies each supplied entry over the null seeded by this(). Any dictionary argument may
        /// be null and is then ignored, and keys it omits stay null. Only the entries are copied,
        /// so later changes to the caller's dictionaries do not reach this instance.
        /// </summary>
        public Metadata(Dictionary<IntegerProperty, ulong?> integerProperties,
                        Dictionary<StringProperty, string> stringProperties,
                        Dictionary<BooleanProperty, bool?> booleanProperties,
                        Dictionary<SessionOptionProperty, bool?> sessionOptionProperties) : this()
        {
            if (integerProperties != null)
            {
                foreach (IntegerProperty property in integerProperties.Keys)
                {
                    // Assignment through the indexer overwrites the seeded key rather than adding
                    // one, so a supplied key cannot raise a duplicate-key error. An explicit null
                    // value leaves the attribute absent.
                    _integerProperties[property] = integerProperties[property];
                }
            }
            if (stringProperties != null)
            {
                foreach (StringProperty property in stringProperties.Keys)
                {
                    _stringProperties[property] = stringProperties[property];
                }
            }
            if (booleanProperties != null)
            {
                foreach (BooleanProperty property in booleanProperties.Keys)
                {
                    _booleanProperties[property] = booleanProperties[property];
                }
            }
            if (sessionOptionProperties != null)
            {
                foreach (SessionOptionProperty property in sessionOptionProperties.Keys)
                {
                    _sessionOptionProperties[property] = sessionOptionProperties[property];
                }
            }
        }

        /// <summary>
        /// Like the other plain string getters, returns null when the attribute was not supplied.
        /// </summary>
        public string DatabaseName
        {
            get
            {
                return _stringProperties[StringProperty.DatabaseName];
            }
        }

        public string TableOrProcedureName
        {
            get
            {
                return _stringProperties[StringProperty.TableOrProcedureName];
            }
        }

        public string ColumnOrParameterName
        {
            get
            {
                return _stringProperties[StringProperty.ColumnOrParameterName];
            }
        }

        /// <summary>
        /// Stays null when not supplied, unlike the integer getters that apply GetValueOrDefault.
        /// </summary>
        public ulong? ColumnPositionInTable
        {
            get
            {
                return _integerProperties[IntegerProperty.ColumnPositionInTable];
            }
        }

        public string AsClauseName
        {
            get
            {
                return _stringProperties[StringProperty.AsClauseName];
            }
        }

        public string Title
        {
            get
            {
                return _stringProperties[StringProperty.Title];
            }
        }

        public string Format
        {
            get
            {
                return _stringProperties[StringProperty.Format];
            }
        }

        public string DefaultValue
        {
            get
            {
                return _stringProperties[StringProperty.DefaultValue];
            }
        }

        public bool? IsIdentityColumn
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsIdentityColumn];
            }
        }

        public bool? IsDefinitelyWritable
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsDefinitelyWritable];
            }
        }

        public bool? IsNullable
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsNullable];
            }
        }

        /// <summary>
        /// Exposed as MayBeNull but read from the MaybeNull key.
        /// </summary>
        public bool? MayBeNull
        {
            get
            {
                return _booleanProperties[BooleanProperty.MaybeNull];
            }
        }

        public bool? IsSearchable
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsSearchable];
            }
        }

        public bool? IsWritable
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsWritable];
            }
        }

        /// <summary>
        /// An absent value reads as 0 through GetValueOrDefault and is cast through ushort to
        /// TeraType. Size, Precision, Scale, IsLong and ColumnInfo all branch on this value.
        /// </summary>
        public TeraType DataType
        {
            get
            {
                return (TeraType)(ushort)_integerProperties[IntegerProperty.DataType].GetValueOrDefault();
            }
        }

        /// <summary>
        /// An absent value reads as 0 and is cast through int to MetaUdtIndicator.
        /// </summary>
        public MetaUdtIndicator UdtIndicator
        {
            get
            {
                return (MetaUdtIndicator)(int)(_integerProperties[IntegerProperty.UdtIndicator].GetValueOrDefault());
            }
        }

        public string FullyQualifiedUdtName
        {
            get
            {
                return _stringProperties[StringProperty.FullyQualifiedUdtName];
            }
        }

        public string DataTypeMiscInfo
        {
            get
            {
                return _stringProperties[StringProperty.DataTypeMiscInfo];
            }
        }

        /// <summary>
        /// Reads its own key with the same absent-to-0 cast as DataType. The derived properties in
        /// this class all switch on DataType, not on this value.
        /// </summary>
        public TeraType ServerDataType
        {
            get
            {
                return (TeraType)(ushort)_integerProperties[IntegerProperty.ServerDataType].GetValueOrDefault();
            }
        }

        public string CatalogName
        {
            get
            {
                return _stringProperties[StringProperty.CatalogName];
            }
        }

        /// <summary>
        /// An absent value reads as 0. Size returns this directly for the binary, numeric and XML
        /// families, and falls back to it for other types that have no MaxNumberOfCharacters.
        /// </summary>
        public ulong MaxDataLengthInBytes
        {
            get
            {
                return _integerProperties[IntegerProperty.MaxDataLengthInBytes].GetValueOrDefault();
            }
        }

        /// <summary>
        /// Chooses a size per DataType. Binary, numeric and XML types use the stored byte length,
        /// and dates and period dates use fixed counts. The other period types use formulas on
        /// Scale, time and timestamp types use Precision, and intervals count characters from
        /// IntervalDigits and FractionalDigits. Everything else uses MaxNumberOfCharacters if
        /// present, otherwise MaxDataLengthInBytes.
        /// </summary>
        public ulong Size
        {
          get
          {
            switch (DataType)
            {
              case TeraType.Blob:
              case TeraType.BlobNull:
              case TeraType.BlobDeferred:
              case TeraType.BlobDeferredNull:
              case TeraType.BlobLocator:
              case TeraType.BlobLocatorNull:
              case TeraType.Double:
              case TeraType.DoubleNull:
              case TeraType.Decimal:
              case TeraType.DecimalNull:
              case TeraType.Integer:
              case TeraType.IntegerNull:
              case TeraType.SmallInteger:
              case TeraType.SmallIntegerNull:
              case TeraType.BigInt:
              case TeraType.BigIntNull:
              case TeraType.Number:
              case TeraType.NumberNull:
              case TeraType.VarByte:
              case TeraType.VarByteNull:
              case TeraType.Byte:
              case TeraType.ByteNull:
              case TeraType.LongVarByte:
              case TeraType.LongVarByteNull:
              case TeraType.ByteInteger:
              case TeraType.ByteIntegerNull:
              case TeraType.Xml:
              case TeraType.XmlNull:
              case TeraType.XmlDeferred:
              case TeraType.XmlDeferredNull:
              case TeraType.XmlLocator:
              case TeraType.XmlLocatorNull:
              case TeraType.BlobInput:
              case TeraType.BlobInputOutput:
              case TeraType.BlobOutput:
              case TeraType.BlobDeferredInput:
              case TeraType.BlobDeferredInputOutput:
              case TeraType.BlobDeferredOutput:
              case TeraType.BlobLocatorInput:
              case TeraType.BlobLocatorInputOutput:
              case TeraType.BlobLocatorOutput:
              case TeraType.DoubleInput:
              case TeraType.DoubleInputOutput:
              case TeraType.DoubleOutput:
              case TeraType.DecimalInput:
              case TeraType.DecimalInputOutput:
              case TeraType.DecimalOutput:
              case TeraType.IntegerInput:
              case TeraType.IntegerInputOutput:
              case TeraType.IntegerOutput:
              case TeraType.SmallIntegerInput:
              case TeraType.SmallIntegerInputOutput:
              case TeraType.SmallIntegerOutput:
              case TeraType.BigIntInput:
              case TeraType.BigIntInputOutput:
              case TeraType.BigIntOutput:
              case TeraType.NumberInput:
              case TeraType.NumberInputOutput:
              case TeraType.NumberOutput:
              case TeraType.VarByteInput:
              case TeraType.VarByteInputOutput:
              case TeraType.VarByteOutput:
              case TeraType.ByteInput:
              case TeraType.ByteInputOutput:
              case TeraType.ByteOutput:
              case TeraType.LongVarByteInput:
              case TeraType.LongVarByteInputOutput:
              case TeraType.LongVarByteOutput:
              case TeraType.ByteIntegerInput:
              case TeraType.ByteIntegerInputOutput:
              case TeraType.ByteIntegerOutput:
              case TeraType.XmlInput:
              case TeraType.XmlInputOutput:
              case TeraType.XmlOutput:
              case TeraType.XmlDeferredInput:
              case TeraType.XmlDeferredInputOutput:
              case TeraType.XmlDeferredOutput:
              case TeraType.XmlLocatorInput:
              case TeraType.XmlLocatorInputOutput:
              case TeraType.XmlLocatorOutput:
                // For this group Size is the stored byte length, or 0 when absent. An INTEGER
                // column stored with MaxDataLengthInBytes 4 reports 4, not its digit count.
                return MaxDataLengthInBytes;
              case TeraType.DateAnsi:
              case TeraType.DateAnsiNull:
              case TeraType.Date:
              case TeraType.DateNull:
              case TeraType.DateAnsiInput:
              case TeraType.DateAnsiInputOutput:
              case TeraType.DateAnsiOutput:
              case TeraType.DateInput:
              case TeraType.DateInputOutput:
              case TeraType.DateOutput:
                // Date types return the fixed 10 regardless of any stored length.
                return 10;
              case TeraType.PeriodDate:
              case TeraType.PeriodDateNull:
              case TeraType.PeriodDateInput:
              case TeraType.PeriodDateInputOutput:
              case TeraType.PeriodDateOutput:
                return 24;
              case TeraType.PeriodTime:
              case TeraType.PeriodTimeNull:
              case TeraType.PeriodTimeInput:
              case TeraType.PeriodTimeInputOutput:
              case TeraType.PeriodTimeOutput:
                // Scale comes from FractionalDigits here: Scale 3 gives 34 - (6 - 3) * 2 = 28, and
                // Scale 6 gives 34. The formula would give 22 at Scale 0, so zero has its own
                // branch returning 20. The three period cases below follow the same shape with
                // bases 46, 56 and 68, each likewise 2 above its zero branch.
                return Scale == 0 ? 20 : (ulong)(34 - (6 - Scale) * 2);
              case TeraType.PeriodTimeWithTimeZone:
              case TeraType.PeriodTimeWithTimeZoneNull:
              case TeraType.PeriodTimeWithTimeZoneInput:
              case TeraType.PeriodTimeWithTimeZoneInputOutput:
              case TeraType.PeriodTimeWithTimeZoneOutput:
                return Scale == 0 ? 32 :  (ulong)(46 - (6 - Scale) * 2);
              case TeraType.PeriodTimestamp:
              case TeraType.PeriodTimestampNull:
              case TeraType.PeriodTimestampInput:
              case TeraType.PeriodTimestampInputOutput:
              case TeraType.PeriodTimestampOutput:
                return Scale == 0 ? 42 : (ulong)(56 - (6 - Scale) * 2);
              case TeraType.PeriodTimestampWithTimeZone:
              case TeraType.PeriodTimestampWithTimeZoneNull:
              case TeraType.PeriodTimestampWithTimeZoneInput:
              case TeraType.PeriodTimestampWithTimeZoneInputOutput:
              case TeraType.PeriodTimestampWithTimeZoneOutput:
                return Scale == 0 ? 54 : (ulong)(68 - (6 - Scale) * 2);
              case TeraType.Time:
              case TeraType.TimeNull:
              case TeraType.Timestamp:
              case TeraType.TimestampNull:
              case TeraType.TimeWithZone:
              case TeraType.TimeWithZoneNull:
              case TeraType.TimestampWithZone:
              case TeraType.TimestampWithZoneNull:
              case TeraType.TimeInput:
              case TeraType.TimeInputOutput:
              case TeraType.TimeOutput:
              case TeraType.TimestampInput:
              case TeraType.TimestampInputOutput:
              case TeraType.TimestampOutput:
              case TeraType.TimeWithZoneInput:
              case TeraType.TimeWithZoneInputOutput:
              case TeraType.TimeWithZoneOutput:
              case TeraType.TimestampWithZoneInput:
              case TeraType.TimestampWithZoneInputOutput:
              case TeraType.TimestampWithZoneOutput:
                // Reuses Precision, which for these types is a base count plus FractionalDigits
                // plus one. A TIMESTAMP with FractionalDigits 6 gives 19 + 6 + 1 = 26, and with
                // zero or absent digits just 19.
                return Precision;
              case TeraType.IntervalDay:
              case TeraType.IntervalDayNull:
              case TeraType.IntervalDayInput:
              case TeraType.IntervalDayInputOutput:
              case TeraType.IntervalDayOutput:
                // Every interval case returns 0 when IntervalDigits is absent. Otherwise this
                // single-field form adds one, so IntervalDigits 2 gives 3.
                return IntervalDigits == null ? 0 : IntervalDigits.Value + 1;
              case TeraType.IntervalDayToHour:
              case TeraType.IntervalDayToHourNull:
              case TeraType.IntervalDayToHourInput:
              case TeraType.IntervalDayToHourInputOutput:
              case TeraType.IntervalDayToHourOutput:
                // With IntervalDigits 2 this gives 1 + 2 + 1 + 2 = 6, and the DAY TO MINUTE case
                // below gives 1 + 2 + 1 + 5 = 9.
                return IntervalDigits == null ? 0 : 1 + IntervalDigits.Value + 1 + 2;
              case TeraType.IntervalDayToMinute:
              case TeraType.IntervalDayToMinuteNull:
              case TeraType.IntervalDayToMinuteInput:
              case TeraType.IntervalDayToMinuteInputOutput:
              case TeraType.IntervalDayToMinuteOutput:
                return IntervalDigits == null ? 0 : 1 + IntervalDigits.Value + 1 + 5;
              case TeraType.IntervalDayToSecond:
              case TeraType.IntervalDayToSecondNull:
              case TeraType.IntervalDayToSecondInput:
              case TeraType.IntervalDayToSecondInputOutput:
              case TeraType.IntervalDayToSecondOutput:
                // The seconds part adds FractionalDigits plus one only when FractionalDigits is
                // above 0. With IntervalDigits 2 and FractionalDigits 6 this is 1 + 2 + 1 + 8 + 7
                // = 19, and with FractionalDigits 0 it is 12.
                return IntervalDigits == null ? 0 : (ulong)(1 + IntervalDigits.Value + 1 + 8 + (FractionalDigits.Value > 0L ? FractionalDigits.Value + 1 : 0));
              case TeraType.IntervalHour:
              case TeraType.IntervalHourNull:
              case TeraType.IntervalHourInput:
              case TeraType.IntervalHourInputOutput:
              case TeraType.IntervalHourOutput:
                return IntervalDigits == null ? 0 : IntervalDigits.Value + 1;
              case TeraType.IntervalHourToMinute:
              case TeraType.IntervalHourToMinuteNull:
              case TeraType.IntervalHourToMinuteInput:
              case TeraType.IntervalHourToMinuteInputOutput:
              case TeraType.IntervalHourToMinuteOutput:
                return IntervalDigits == null ? 0 : 1 + IntervalDigits.Value + 3;
              case TeraType.IntervalHourToSecond:
              case TeraType.IntervalHourToSecondNull:
              case TeraType.IntervalHourToSecondInput:
              case TeraType.IntervalHourToSecondInputOutput:
              case TeraType.IntervalHourToSecondOutput:
                // With IntervalDigits 2 and FractionalDigits 6 this gives 1 + 2 + 6 + 7 = 16.
                // MINUTE TO SECOND below gives 1 + 2 + 3 + 7 = 13 for the same digits.
                return IntervalDigits == null ? 0 : (ulong)(1 + IntervalDigits.Value + 6 + (FractionalDigits.Value > 0L ? FractionalDigits.Value + 1 : 0));
              case TeraType.IntervalMinute:
              case TeraType.IntervalMinuteNull:
              case TeraType.IntervalMinuteInput:
              case TeraType.IntervalMinuteInputOutput:
              case TeraType.IntervalMinuteOutput:
                return IntervalDigits == null ? 0 : IntervalDigits.Value + 1;
              case TeraType.IntervalMinuteToSecond:
              case TeraType.IntervalMinuteToSecondNull:
              case TeraType.IntervalMinuteToSecondInput:
              case TeraType.IntervalMinuteToSecondInputOutput:
              case TeraType.IntervalMinuteToSecondOutput:
                return IntervalDigits == null ? 0 : (ulong)(1 + IntervalDigits.Value + 3 + (FractionalDigits.Value > 0L ? FractionalDigits.Value + 1 : 0));
              case TeraType.IntervalMonth:
              case TeraType.IntervalMonthNull:
              case TeraType.IntervalMonthInput:
              case TeraType.IntervalMonthInputOutput:
              case TeraType.IntervalMonthOutput:
                // MONTH and YEAR add one to IntervalDigits, like the other single-field forms.
                // YEAR TO MONTH adds three more, so IntervalDigits 4 gives 1 + 4 + 3 = 8.
                return IntervalDigits == null ? 0 : 1 + IntervalDigits.Value;
              case TeraType.IntervalSecond:
              case TeraType.IntervalSecondNull:
              case TeraType.IntervalSecondInput:
              case TeraType.IntervalSecondInputOutput:
              case TeraType.IntervalSecondOutput:
                // With IntervalDigits 2 and FractionalDigits 6 this gives 1 + 2 + 7 = 10.
                return IntervalDigits == null ? 0 : (ulong)(1 + IntervalDigits.Value + (FractionalDigits.Value > 0L ? FractionalDigits.Value + 1 : 0));
              case TeraType.IntervalYear:
              case TeraType.IntervalYearNull:
              case TeraType.IntervalYearInput:
              case TeraType.IntervalYearInputOutput:
              case TeraType.IntervalYearOutput:
                return IntervalDigits == null ? 0 : 1 + IntervalDigits.Value;
              case TeraType.IntervalYearToMonth:
              case TeraType.IntervalYearToMonthNull:
              case TeraType.IntervalYearToMonthInput:
              case TeraType.IntervalYearToMonthInputOutput:
              case TeraType.IntervalYearToMonthOutput:
                return IntervalDigits == null ? 0 : 1 + IntervalDigits.Value + 3;
              default:
                // Character types and any type not listed above land here. They get
                // MaxNumberOfCharacters when supplied, else MaxDataLengthInBytes, which is itself
                // 0 when absent. A column with 40 characters and 120 bytes therefore reports 40.
                return (ulong) (MaxNumberOfCharacters == null ? MaxDataLengthInBytes : MaxNumberOfCharacters.Value);
            }
          }
        }

        /// <summary>
        /// Picks the first non-empty label in a fixed order. That order is the AS clause name, then
        /// Title if the column is flagged as an expression, then the column or parameter name, then
        /// Title again. Empty strings count as missing, and the result is null when all are
        /// missing. An expression with a title and a column name reports the title; a
        /// non-expression with both reports the column name.
        /// </summary>
        public string Name
        {
          get
          {
            if (!string.IsNullOrEmpty(AsClauseName))
            {
              return AsClauseName;
            }
            if (IsExpression != null && (bool) IsExpression && !string.IsNullOrEmpty(Title))
            {
              return Title;
            }
            if (!string.IsNullOrEmpty(ColumnOrParameterName))
            {
              return ColumnOrParameterName;
            }
            return !string.IsNullOrEmpty(Title) ? Title : null;
          }
        }

        /// <summary>
        /// Returns a digit count per DataType. Exact numerics use stored TotalNumberOfDigits, with
        /// type defaults when absent. Time and timestamp types use DateTimePrecision, period types
        /// use the formulas shared with Size, and intervals use IntervalDigits. Every type not
        /// listed gets 255.
        /// </summary>
        public byte Precision
        {
          get
          {
            switch (DataType)
            {
              case TeraType.Decimal:
              case TeraType.DecimalNull:
              case TeraType.DecimalInput:
              case TeraType.DecimalInputOutput:
              case TeraType.DecimalOutput:
                // Decimal has no default and reports 0 when TotalNumberOfDigits is absent, unlike
                // the integer cases below.
                return (byte) (TotalNumberOfDigits == null ? 0L : TotalNumberOfDigits.Value);
              case TeraType.Time:
              case TeraType.TimeNull:
              case TeraType.TimeInput:
              case TeraType.TimeInputOutput:
              case TeraType.TimeOutput:
                // Time with FractionalDigits 6 gives 8 + 6 + 1 = 15. The bases 19, 25 and 14 below
                // work the same way.
                return DateTimePrecision(8);
              case TeraType.Timestamp:
              case TeraType.TimestampNull:
              case TeraType.TimestampInput:
              case TeraType.TimestampInputOutput:
              case TeraType.TimestampOutput:
                return DateTimePrecision(19);
              case TeraType.TimestampWithZone:
              case TeraType.TimestampWithZoneNull:
              case TeraType.TimestampWithZoneInput:
              case TeraType.TimestampWithZoneInputOutput:
              case TeraType.TimestampWithZoneOutput:
                return DateTimePrecision(25);
              case TeraType.TimeWithZone:
              case TeraType.TimeWithZoneNull:
              case TeraType.TimeWithZoneInput:
              case TeraType.TimeWithZoneInputOutput:
              case TeraType.TimeWithZoneOutput:
                return DateTimePrecision(14);
              case TeraType.Integer:
              case TeraType.IntegerNull:
              case TeraType.IntegerInput:
              case TeraType.IntegerInputOutput:
              // The integer types default to 10, 19, 5 and 3 digits when TotalNumberOfDigits is
              // absent. A supplied value is returned as is, even if it differs from the default.
              case TeraType.IntegerOutput: return (byte) (TotalNumberOfDigits == null ? 10L : TotalNumberOfDigits.Value);
              case TeraType.BigInt:
              case TeraType.BigIntNull:
              case TeraType.BigIntInput:
              case TeraType.BigIntInputOutput:
              case TeraType.BigIntOutput: return (byte) (TotalNumberOfDigits == null ? 19L : TotalNumberOfDigits.Value);
              case TeraType.SmallInteger:
              case TeraType.SmallIntegerNull:
              case TeraType.SmallIntegerInput:
              case TeraType.SmallIntegerInputOutput:
              case TeraType.SmallIntegerOutput: return (byte) (TotalNumberOfDigits == null ? 5L : TotalNumberOfDigits.Value);
              case TeraType.ByteInteger:
              case TeraType.ByteIntegerNull:
              case TeraType.ByteIntegerInput:
              case TeraType.ByteIntegerInputOutput:
              case TeraType.ByteIntegerOutput: return (byte) (TotalNumberOfDigits == null ? 3L : TotalNumberOfDigits.Value);
              case TeraType.Double:
              case TeraType.DoubleNull:
              case TeraType.DoubleInput:
              case TeraType.DoubleInputOutput:
              // Double always reports 15 and ignores any stored digits.
              case TeraType.DoubleOutput: return 15;
              case TeraType.Number:
              case TeraType.NumberNull:
              case TeraType.NumberInput:
              case TeraType.NumberInputOutput:
              case TeraType.NumberOutput:
                // Number uses 38 both when TotalNumberOfDigits is absent and when it reads -128 as
                // a short. That is the same value ColumnInfo reports as FLOAT.
                return (byte) (TotalNumberOfDigits == null || (short)TotalNumberOfDigits.Value == -128 ? 38L : TotalNumberOfDigits.Value);
              case TeraType.PeriodDate:
              case TeraType.PeriodDateNull:
              case TeraType.PeriodDateInput:
              case TeraType.PeriodDateInputOutput:
              case TeraType.PeriodDateOutput: return 24;
              case TeraType.PeriodTime:
              case TeraType.PeriodTimeNull:
              case TeraType.PeriodTimeInput:
              case TeraType.PeriodTimeInputOutput:
              case TeraType.PeriodTimeOutput:
                // Period types give the same results as Size, cast to byte; PeriodTime with Scale
                // 6 gives 34.
                return Scale == 0 ? (byte) 20 : (byte) (34 - (6 - Scale) * 2);
              case TeraType.PeriodTimeWithTimeZone:
              case TeraType.PeriodTimeWithTimeZoneNull:
              case TeraType.PeriodTimeWithTimeZoneInput:
              case TeraType.PeriodTimeWithTimeZoneInputOutput:
              case TeraType.PeriodTimeWithTimeZoneOutput:
                return Scale == 0 ? (byte) 32 : (byte) (46 - (6 - Scale) * 2);
              case TeraType.PeriodTimestamp:
              case TeraType.PeriodTimestampNull:
              case TeraType.PeriodTimestampInput:
              case TeraType.PeriodTimestampInputOutput:
              case TeraType.PeriodTimestampOutput:
               return Scale == 0 ? (byte) 42 : (byte) (56 - (6 - Scale) * 2);
              case TeraType.PeriodTimestampWithTimeZone:
              case TeraType.PeriodTimestampWithTimeZoneNull:
              case TeraType.PeriodTimestampWithTimeZoneInput:
              case TeraType.PeriodTimestampWithTimeZoneInputOutput:
              case TeraType.PeriodTimestampWithTimeZoneOutput:
                return Scale == 0 ? (byte) 54 : (byte) (68 - (6 - Scale) * 2);
              case TeraType.IntervalYear:
              case TeraType.IntervalYearNull:
              case TeraType.IntervalYearToMonth:
              case TeraType.IntervalYearToMonthNull:
              case TeraType.IntervalMonth:
              case TeraType.IntervalMonthNull:
              case TeraType.IntervalDay:
              case TeraType.IntervalDayNull:
              case TeraType.IntervalDayToHour:
              case TeraType.IntervalDayToHourNull:
              case TeraType.IntervalDayToMinute:
              case TeraType.IntervalDayToMinuteNull:
              case TeraType.IntervalDayToSecond:
              case TeraType.IntervalDayToSecondNull:
              case TeraType.IntervalHour:
              case TeraType.IntervalHourNull:
              case TeraType.IntervalHourToMinute:
              case TeraType.IntervalHourToMinuteNull:
              case TeraType.IntervalHourToSecond:
              case TeraType.IntervalHourToSecondNull:
              case TeraType.IntervalMinute:
              case TeraType.IntervalMinuteNull:
              case TeraType.IntervalMinuteToSecond:
              case TeraType.IntervalMinuteToSecondNull:
              case TeraType.IntervalSecond:
              case TeraType.IntervalSecondNull:
              case TeraType.IntervalYearInput:
              case TeraType.IntervalYearInputOutput:
              case TeraType.IntervalYearOutput:
              case TeraType.IntervalYearToMonthInput:
              case TeraType.IntervalYearToMonthInputOutput:
              case TeraType.IntervalYearToMonthOutput:
              case TeraType.IntervalMonthInput:
              case TeraType.IntervalMonthInputOutput:
              case TeraType.IntervalMonthOutput:
              case TeraType.IntervalDayInput:
              case TeraType.IntervalDayInputOutput:
              case TeraType.IntervalDayOutput:
              case TeraType.IntervalDayToHourInput:
              case TeraType.IntervalDayToHourInputOutput:
              case TeraType.IntervalDayToHourOutput:
              case TeraType.IntervalDayToMinuteInput:
              case TeraType.IntervalDayToMinuteInputOutput:
              case TeraType.IntervalDayToMinuteOutput:
              case TeraType.IntervalDayToSecondInput:
              case TeraType.IntervalDayToSecondInputOutput:
              case TeraType.IntervalDayToSecondOutput:
              case TeraType.IntervalHourInput:
              case TeraType.IntervalHourInputOutput:
              case TeraType.IntervalHourOutput:
              case TeraType.IntervalHourToMinuteInput:
              case TeraType.IntervalHourToMinuteInputOutput:
              case TeraType.IntervalHourToMinuteOutput:
              case TeraType.IntervalHourToSecondInput:
              case TeraType.IntervalHourToSecondInputOutput:
              case TeraType.IntervalHourToSecondOutput:
              case TeraType.IntervalMinuteInput:
              case TeraType.IntervalMinuteInputOutput:
              case TeraType.IntervalMinuteOutput:
              case TeraType.IntervalMinuteToSecondInput:
              case TeraType.IntervalMinuteToSecondInputOutput:
              case TeraType.IntervalMinuteToSecondOutput:
              case TeraType.IntervalSecondInput:
              case TeraType.IntervalSecondInputOutput:
              case TeraType.IntervalSecondOutput:
                // Intervals report 255 only when the EnableTdIntervals session option is
                // explicitly false. When it is true or absent they report IntervalDigits,
                // defaulting to 4.
                return EnableTdIntervals != null && EnableTdIntervals == false ? (byte) 255 : (byte) (IntervalDigits == null ? 4L : IntervalDigits.Value);
              // Every unlisted type, including the character and binary types, gets 255.
              default: return 255;
            }
          }
        }

        /// <summary>
        /// Returns the fractional-digit count for decimal, time, timestamp, period and
        /// seconds-bearing interval types, and 255 for every other type.
        /// </summary>
        public byte Scale
        {
          get
          {
            switch (DataType)
            {
              case TeraType.Decimal:
              case TeraType.DecimalNull:
              case TeraType.Time:
              case TeraType.TimeNull:
              case TeraType.Timestamp:
              case TeraType.TimestampNull:
              case TeraType.TimeWithZone:
              case TeraType.TimeWithZoneNull:
              case TeraType.TimestampWithZone:
              case TeraType.TimestampWithZoneNull:
              case TeraType.PeriodTime:
              case TeraType.PeriodTimeNull:
              case TeraType.PeriodTimeWithTimeZone:
              case TeraType.PeriodTimeWithTimeZoneNull:
              case TeraType.PeriodTimestamp:
              case TeraType.PeriodTimestampNull:
              case TeraType.PeriodTimestampWithTimeZone:
              case TeraType.PeriodTimestampWithTimeZoneNull:
              case TeraType.DecimalInput:
              case TeraType.DecimalInputOutput:
              case TeraType.DecimalOutput:
              case TeraType.TimeInput:
              case TeraType.TimeInputOutput:
              case TeraType.TimeOutput:
              case TeraType.TimestampInput:
              case TeraType.TimestampInputOutput:
              case TeraType.TimestampOutput:
              case TeraType.TimeWithZoneInput:
              case TeraType.TimeWithZoneInputOutput:
              case TeraType.TimeWithZoneOutput:
              case TeraType.TimestampWithZoneInput:
              case TeraType.TimestampWithZoneInputOutput:
              case TeraType.TimestampWithZoneOutput:
              case TeraType.PeriodTimeInput:
              case TeraType.PeriodTimeInputOutput:
              case TeraType.PeriodTimeOutput:
              case TeraType.PeriodTimeWithTimeZoneInput:
              case TeraType.PeriodTimeWithTimeZoneInputOutput:
              case TeraType.PeriodTimeWithTimeZoneOutput:
              case TeraType.PeriodTimestampInput:
              case TeraType.PeriodTimestampInputOutput:
              case TeraType.PeriodTimestampOutput:
              case TeraType.PeriodTimestampWithTimeZoneInput:
              case TeraType.PeriodTimestampWithTimeZoneInputOutput: 
              // These types read FractionalDigits, defaulting to 0 when absent. Period types reach
              // the Size and Precision formulas through this value, so FractionalDigits 3 here
              // makes PeriodTime report 28 there.
              case TeraType.PeriodTimestampWithTimeZoneOutput: return (byte) (FractionalDigits == null ? 0L : FractionalDigits.Value);
              case TeraType.Number:
              case TeraType.NumberNull:
              case TeraType.NumberInput:
              case TeraType.NumberInputOutput:
              case TeraType.NumberOutput:
                // Number reports 255 when FractionalDigits is absent or reads -128 as a short.
                // This mirrors the Precision rule that turns the same marker into 38.
                return (byte) (FractionalDigits == null || (short)FractionalDigits.Value == -128 ? 255L : FractionalDigits.Value);
              case TeraType.IntervalDayToSecond:
              case TeraType.IntervalDayToSecondNull:
              case TeraType.IntervalHourToSecond:
              case TeraType.IntervalHourToSecondNull:
              case TeraType.IntervalMinuteToSecond:
              case TeraType.IntervalMinuteToSecondNull:
              case TeraType.IntervalSecond:
              case TeraType.IntervalSecondNull:
              case TeraType.IntervalDayToSecondInput:
              case TeraType.IntervalDayToSecondInputOutput:
              case TeraType.IntervalDayToSecondOutput:
              case TeraType.IntervalHourToSecondInput:
              case TeraType.IntervalHourToSecondInputOutput:
              case TeraType.IntervalHourToSecondOutput:
              case TeraType.IntervalMinuteToSecondInput:
              case TeraType.IntervalMinuteToSecondInputOutput:
              case TeraType.IntervalMinuteToSecondOutput:
              case TeraType.IntervalSecondInput:
              case TeraType.IntervalSecondInputOutput:
              // Only interval types that include seconds are listed. Types such as IntervalDay or
              // IntervalYearToMonth fall to the default 255, and the listed ones also report 255
              // when EnableTdIntervals is explicitly false.
              case TeraType.IntervalSecondOutput: return EnableTdIntervals != null && EnableTdIntervals == false ? (byte) 255 : (byte) (FractionalDigits == null ? 0L : FractionalDigits.Value);
              default: return 255;
            }
          }
        }

        /// <summary>
        /// True for the BLOB, CLOB, XML and JSON families in every listed form, including deferred,
        /// locator, nullable and parameter-direction variants; any other DataType gives false. CLOB
        /// and JSON are absent from Size's first group, so their Size comes from its default
        /// branch.
        /// </summary>
        public bool IsLong
        {
            get
            {
                switch (DataType)
                {
                    case TeraType.Blob:
                    case TeraType.BlobNull:
                    case TeraType.BlobDeferred:
                    case TeraType.BlobDeferredNull:
                    case TeraType.BlobLocator:
                    case TeraType.BlobLocatorNull:
                    case TeraType.BlobInput:
                    case TeraType.BlobInputOutput:
                    case TeraType.BlobOutput:
                    case TeraType.BlobDeferredInput:
                    case TeraType.BlobDeferredInputOutput:
                    case TeraType.BlobDeferredOutput:
                    case TeraType.BlobLocatorInput:
                    case TeraType.BlobLocatorInputOutput:
                    case TeraType.BlobLocatorOutput:
                    case TeraType.Clob:
                    case TeraType.ClobNull:
                    case TeraType.ClobDeferred:
                    case TeraType.ClobDeferredNull:
                    case TeraType.ClobLocator:
                    case TeraType.ClobLocatorNull:
                    case TeraType.ClobInput:
                    case TeraType.ClobInputOutput:
                    case TeraType.ClobOutput:
                    case TeraType.ClobDeferredInput:
                    case TeraType.ClobDeferredInputOutput:
                    case TeraType.ClobDeferredOutput:
                    case TeraType.ClobLocatorInput:
                    case TeraType.ClobLocatorInputOutput:
                    case TeraType.ClobLocatorOutput:
                    case TeraType.Xml:
                    case TeraType.XmlNull:
                    case TeraType.XmlDeferred:
                    case TeraType.XmlDeferredNull:
                    case TeraType.XmlLocator:
                    case TeraType.XmlLocatorNull:
                    case TeraType.XmlInput:
                    case TeraType.XmlInputOutput:
                    case TeraType.XmlOutput:
                    case TeraType.XmlDeferredInput:
                    case TeraType.XmlDeferredInputOutput:
                    case TeraType.XmlDeferredOutput:
                    case TeraType.XmlLocatorInput:
                    case TeraType.XmlLocatorInputOutput:
                    case TeraType.XmlLocatorOutput:
                    case TeraType.Json:
                    case TeraType.JsonNull:
                    case TeraType.JsonLocator:
                    case TeraType.JsonLocatorNull:
                    case TeraType.JsonDeferred:
                    case TeraType.JsonDeferredNull:
                    case TeraType.JsonInput:
                    case TeraType.JsonInputOutput:
                    case TeraType.JsonOutput:
                    case TeraType.JsonLocatorInput:
                    case TeraType.JsonLocatorInputOutput:
                    case TeraType.JsonLocatorOutput:
                    case TeraType.JsonDeferredInput:
                    case TeraType.JsonDeferredInputOutput:
                    case TeraType.JsonDeferredOutput:
                        return true;
                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// True when IsWritable or IsDefinitelyWritable is explicitly false, and false otherwise.
        /// An absent flag never counts as false, so two absent flags give false through the early
        /// return.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // The nested if has no else. When only one of the two flags is null, control
                // continues to the check below.
                if (IsWritable == null)
                    if (IsDefinitelyWritable == null)
                        return false;

                if (IsWritable is false || IsDefinitelyWritable is false)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Reads the dictionaries directly rather than through the getters, with the same result.
        /// It is true only for an identity column whose IsWritable is explicitly false, and an
        /// absent value in either flag gives false.
        /// </summary>
        public bool IsAutoIncrement
        {
            get
            {
                if (_booleanProperties[BooleanProperty.IsIdentityColumn] is true
                    && _booleanProperties[BooleanProperty.IsWritable] is false)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// For every Number form, reports FLOAT when TotalNumberOfDigits reads -128 as a short and
        /// FIXED for any other value. Other types report DataTypeMiscInfo, or null when it is
        /// absent or empty.
        /// </summary>
        public string ColumnInfo
        {
          get
          {
            if (DataType == TeraType.NumberOutput || DataType == TeraType.Number || DataType == TeraType.NumberInput ||
                DataType == TeraType.NumberNull || DataType == TeraType.NumberInputOutput)
            {
              if ((short) TotalNumberOfDigits.Value == -128)
              {
                return "FLOAT";
              }
              else
              {
                return "FIXED";
              }
            }
            if (!string.IsNullOrEmpty(DataTypeMiscInfo))
            {
              return DataTypeMiscInfo;
            }
            return null;
          }
        }

        /// <summary>
        /// Nullable digit-count getters. Precision and Scale apply type-specific defaults when
        /// these are null, and Size returns 0 for an interval whose IntervalDigits is null.
        /// </summary>
        public ulong? TotalNumberOfDigits
        {
          get
          {
            return _integerProperties[IntegerProperty.TotalNumberOfDigits];
          }
        }

        public ulong? IntervalDigits
        {
          get
          {
            return _integerProperties[IntegerProperty.IntervalDigits];
          }
        }

        public ulong? FractionalDigits
        {
          get
          {
            return _integerProperties[IntegerProperty.FractionalDigits];
          }
        }

        /// <summary>
        /// An absent value reads as 0 and is cast through int to MetaCharacterSetCode.
        /// </summary>
        public MetaCharacterSetCode CharacterSetCode
        {
          get
          {
            return (MetaCharacterSetCode) (int) (_integerProperties[IntegerProperty.CharacterSetCode].GetValueOrDefault());
          }
        }

        public ulong? MaxNumberOfCharacters
        {
          get
          {
            return _integerProperties[IntegerProperty.MaxNumberOfCharacters];
          }
        }

        /// <summary>
        /// Unlike the other enum getters, an absent value becomes 255 rather than 0 before the cast
        /// to MetaTemporalType.
        /// </summary>
        public MetaTemporalType TemporalType
        {
          get
          {
            return (MetaTemporalType) (int)(_integerProperties[IntegerProperty.TemporalType].GetValueOrDefault(255));
          }
        }

        /// <summary>
        /// This and the following flag getters return null when the attribute was not supplied.
        /// </summary>
        public bool? IsCaseSensitive
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsCaseSensitive];
            }
        }

        public bool? IsSigned
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsSigned];
            }
        }

        public bool? IsKey
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsKey];
            }
        }

        public bool? IsUnique
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsUnique];
            }
        }

        public bool? IsExpression
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsExpression];
            }
        }

        public bool? IsSortable
        {
            get
            {
                return _booleanProperties[BooleanProperty.IsSortable];
            }
        }

        /// <summary>
        /// The session switches return null when not supplied. Precision and Scale treat null like
        /// true and switch to 255 only on an explicit false.
        /// </summary>
        public bool? EnableTdIntervals
        {
          get
          {
            return _sessionOptionProperties[SessionOptionProperty.EnableTdIntervals];
          }
        }

        public bool? EnableTdDateTime
        {
          get
          {
            return _sessionOptionProperties[SessionOptionProperty.EnableTdDateTime];
          }
        }

        public bool? EnableTdDecimal
        {
          get
          {
            return _sessionOptionProperties[SessionOptionProperty.EnableTdDecimal];
          }
        }

        /// <summary>
        /// Adds the fractional digits plus one to a base count when FractionalDigits is present and
        /// non-zero; an absent or zero value returns the base unchanged. With base 19 and
        /// FractionalDigits 3 the result is 19 + 3 + 1 = 23.
        /// </summary>
        private byte DateTimePrecision(byte minPrecision)
        {
          if (!FractionalDigits.HasValue)
            return minPrecision;
          return FractionalDigits.GetValueOrDefault() == 0UL ? minPrecision : (byte) ((long) minPrecision + (long) (ulong)FractionalDigits + 1L);
        }
    }

}
