/*
 * Holds one command parameter's input value, its type description and, after execution, the output
 * value read back from the server. On the input path, Value stores _value, and GetTeraTypeBase
 * builds the wire object. It goes through a delegate that either rebuilds each time through
 * GetTeraTypeBaseNoCache or reuses one cached instance. On the output path, SetValue reads one
 * column of a TdDataReader into _outValue, following session options. The Value getter,
 * ProviderSpecificValue and GetValue<T> then present that result. _value and _outValue exclude
 * each other, because each setter clears the other, and the TdType and DbType setters drive the
 * two derive flags that GetTeraTypeBaseNoCache consults.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents a parameter to a <see cref="TdCommand"/> and optionally its mapping to <see cref="DataSet"/> columns.
    /// </summary>
    public sealed class TdParameter : DbParameter, IDbDataParameter, IDataParameter, ICloneable
    {
        /// <summary>
        /// Counter shared by every instance in the process; Interlocked.Increment makes each
        /// handed-out id distinct even when several threads create ids at once.
        /// </summary>
        static private int s_objectId = 0;
        int _objectId = 0;
        /// <summary>
        /// The id is assigned lazily on first read rather than in a constructor, so instances never
        /// asked for an id never consume a counter value; 0 means not yet assigned.
        /// </summary>
        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    // The incremented counter becomes this instance's id, so the first parameter
                    // ever asked gets 1, the next 2, and a later read returns the stored value
                    // unchanged.
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// Wraps a single TeraTypeBase so the same object is handed out on every request. It is
        /// built through the supplied no-cache delegate only when nothing was cached yet.
        /// </summary>
        internal class TeraTypeBaseCache
        {
            TeraTypeBase _teraTypeBaseValue;
            Func<WpSessionContext, TeraTypeBase> _getTeraTypeBaseNoCache;

            /// <summary>
            /// value may be null; in that case the first GetTeraTypeBaseCache call builds the
            /// object through noCacheDelegate and keeps it.
            /// </summary>
            internal TeraTypeBaseCache(Func<WpSessionContext, TeraTypeBase> noCacheDelegate, TeraTypeBase value)
            {
                _getTeraTypeBaseNoCache = noCacheDelegate;
                _teraTypeBaseValue = value;
            }

            /// <summary>
            /// Returns the same instance on every call after the first; sessionContext is only used
            /// when the object has to be built.
            /// </summary>
            internal TeraTypeBase GetTeraTypeBaseCache(WpSessionContext sessionContext)
            {
                if (_teraTypeBaseValue != null)
                {
                    // A cached object is reused by calling Initialize on it rather than by
                    // building a new one, so callers always get this one shared instance.
                    _teraTypeBaseValue.Initialize();
                }
                else
                {
                    // Storing the built object here makes every later call take the reuse branch
                    // above instead of building again.
                    _teraTypeBaseValue = _getTeraTypeBaseNoCache(sessionContext);
                }

                return _teraTypeBaseValue;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdParameter"/> class.
        /// </summary>
        public TdParameter()
        {
            // The type description starts from TeraTypeDesc's own defaults; TdType, DbType,
            // IsNullable and value sniffing all later write into this single object.
            _typeDesc = new TeraTypeDesc();

            _direction = ParameterDirection.Input;
            _name = string.Empty;
            _sourceColumnName = string.Empty;
            _sourceRowVersion = DataRowVersion.Current;

            // Until TdType or DbType is set explicitly, GetTeraTypeBaseNoCache infers the type
            // description from the runtime type of the value.
            _deriveTeraTypeFromValue = true;

            // With no secondary type, an AnyType parameter falls back to sniffing the value's
            // runtime type.
            _secondaryTdType = null;

            // Parameters built through the public constructors rebuild their TeraTypeBase on every
            // GetTeraTypeBase call, so later changes to Value or the type are always picked up.
            InitializeWithoutCache();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdParameter"/> class
        /// that uses the parameter name and a value of
        /// the new TdParameter.
        /// </summary>
        /// <param name="name">The name of the parameter to map.</param>
        /// <param name="value">An Object that is the value of the <see cref="TdParameter"/>.</param>
        public TdParameter(string name, object value) : this()
        {
            // Both go through the property setters, so a null name becomes an empty string and the
            // LOB read state is reset.
            ParameterName = name;
            Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdParameter"/> class that 
        /// uses the parameter name, the <see cref="TdType"/>
        /// of the new TdParameter.
        /// </summary>
        /// <param name="name">The name of the parameter to map.</param>
        /// <param name="dataType">One of the <see cref="TdType"/> values.</param>
        public TdParameter(string name, TdType dataType) : this()
        {
            ParameterName = name;
            // Going through the TdType setter turns value sniffing off unless dataType is AnyType.
            TdType = dataType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdParameter"/> class that uses the 
        /// parameter name, the type of the parameter, and the size.
        /// </summary>
        /// <param name="name">The name of the parameter to map.</param>
        /// <param name="dataType">One of the <see cref="TdType"/> values.</param>
        /// <param name="size">The length of the parameter.</param>
        public TdParameter(string name, TdType dataType, int size) : this(name, dataType)
        {
            // The Size setter rejects negative lengths with an ArgumentException; 0 is accepted.
            Size = size;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdParameter"/> class that uses the parameter 
        /// name, the type of the column and the size.
        /// </summary>
        /// <param name="name">The name of the parameter to map.</param>
        /// <param name="dataType">One of the <see cref="TdType"/> values.</param>
        /// <param name="size">The length of the parameter.</param>
        /// <param name="columnName">The name of the source column</param>
        public TdParameter(string name, TdType dataType, int size, string columnName)
            : this(name, dataType, size)
        {
            // A null column name is stored as an empty string by the SourceColumn setter.
            SourceColumn = columnName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdParameter"/> class that uses the parameter 
        /// name, the type of the column, the size of the column, input/ouput type, scale indicates 
        /// number of decimal places, name of the source column, source version and parameter value.
        /// </summary>
        /// <param name="name">The name of the parameter to map.</param>
        /// <param name="dataType">One of the <see cref="TdType"/> values.</param>
        /// <param name="size">The length of the parameter.</param>
        /// <param name="direction">indicates whether the value is for input, output or both.</param>
        /// <param name="isNullable">indicates whether the parameter accepts null values.</param>
        /// <param name="precision">is the total number of digits to the left and right of the decimal point to which Value is resolved.</param>
        /// <param name="scale">is the total number of decimal places to which Value is resolved.</param>
        /// <param name="columnName">The name of the source column</param>
        /// <param name="sourceVersion">One of the DataRowVersion values.</param>
        /// <param name="value">An Object that is the value of the TdParameter.</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public TdParameter(string name, TdType dataType, int size, ParameterDirection direction,
            bool isNullable, byte precision, byte scale,
            string columnName, DataRowVersion sourceVersion, object value)
            : this(name, dataType, size, columnName)
        {
            // The chained constructors have already set TdType, which matters because the
            // Precision and Scale setters below validate their ranges against the current TdType.
            Direction = direction;
            IsNullable = isNullable;
            Precision = precision;
            Scale = scale;
            SourceVersion = sourceVersion;
            // Value is assigned last; its setter clears any output value and the cached LOB read.
            Value = value;
        }

        /// <summary>
        /// Wraps an existing TeraTypeBase for internal use. This constructor does not chain to the
        /// parameterless one, so only _direction and the delegate are set, and the type
        /// description, name and source column fields keep their default values.
        /// </summary>
        internal TdParameter(TeraTypeBase value)
        {
            _direction = ParameterDirection.Input;

            if (null == value)
            {
                UtlTrace.TraceException(new ArgumentNullException("value"));
            }

            // The given object becomes the cached instance, and every GetTeraTypeBase call returns
            // it after calling Initialize.
            this.InitializeWithCache(value);
        }
        /// <summary>
        /// Gets or sets the DbType of the parameter.
        /// </summary>
        public override DbType DbType
        {
            get
            {
                // Reads from the type description, which the TdType setter and value sniffing in
                // GetTeraTypeBaseNoCache can also change.
                return _typeDesc.DbType;
            }
            set
            {
                // Unless the type is Object, set DeriveTeraTypeFromValue false to stick 
                // with the user's explicit wishes for the type desc.
                _typeDesc.DbType = value;
                // DbType.Object means no explicit type, so the parameter goes back to inferring
                // its type from the value.
                if (DbType.Object == value)
                {
                    _deriveTeraTypeFromValue = true;
                    _deriveTeraTypeFromDbType = false;
                    return;
                }

                // An explicit DbType makes GetTeraTypeBaseNoCache skip sniffing and pass
                // deriveFromDbType true to the factory. Together with a nonzero Size, an
                // AnsiString or AnsiStringFixedLength DbType also turns on string padding.
                _deriveTeraTypeFromValue = false;
                _deriveTeraTypeFromDbType = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter is input-only, 
        /// output-only, bidirectional, or a stored procedure return value parameter.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public override ParameterDirection Direction
        {
            get
            {
                return _direction;
            }

            set
            {
                // Enum.IsDefined also rejects integers cast to the enum that match no member, for
                // example (ParameterDirection)99.
                if (!Enum.IsDefined(typeof(ParameterDirection), value))
                {
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                }

                _direction = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter accepts null values. NOTE: Parameters
        /// are NOT nullable by default.
        /// </summary>
        public override bool IsNullable
        {
            get
            {
                return _typeDesc.IsNullable;
            }

            set
            {
                _typeDesc.IsNullable = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the <see cref="TdParameter"/>.
        /// </summary>
        public override string ParameterName
        {
            get
            {
                return _name;
            }

            set
            {
                // A null name is normalized to an empty string, so through the public constructors
                // ParameterName never returns null.
                _name = null == value ? string.Empty : (string)value.Clone();
            }
        }

        /// <summary>
        /// Gets or sets the name of the source column that is mapped to the <see cref='DataSet'/> 
        /// and used for loading or returning the Value.
        /// </summary>
        public override string SourceColumn
        {
            get
            {
                return _sourceColumnName;
            }

            set
            {
                // A null column name is normalized to an empty string, the same way as
                // ParameterName.
                _sourceColumnName = null == value ? string.Empty : (string)value.Clone();
            }
        }

        /// <summary>
        /// Gets or sets the DataRowVersion to use when loading Value.
        /// </summary>
        public override DataRowVersion SourceVersion
        {
            get
            {
                return _sourceRowVersion;
            }

            set
            {
                // Enum.IsDefined also rejects integers cast to DataRowVersion that match no
                // member.
                if (!Enum.IsDefined(typeof(DataRowVersion), value))
                {
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                }

                _sourceRowVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public override object Value
        {
            get
            {
                // An output value takes priority over the input value. Only one of them is
                // non-null at a time, because the Value and OutValue setters each clear the other.
                if (null != _outValue)
                {
                    // Only outputs implementing INullable are unwrapped here. Plain CLR values
                    // from SetValue, such as an int, a string or DBNull.Value, skip this block and
                    // are returned as stored further down.
                    System.Data.SqlTypes.INullable nullable = _outValue as System.Data.SqlTypes.INullable;
                    if (null != nullable)
                    {
                        // A provider object that holds a database null is reported as DBNull.Value
                        // rather than as the wrapper object.
                        if (nullable.IsNull)
                        {
                            return DBNull.Value;
                        }

                        // The dispatch compares the upper-cased simple type name, not the type
                        // itself, so a type whose name matches none of these cases falls to
                        // default and is returned as the wrapper object.
                        switch (_outValue.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "TDBLOB":
                                // When EnableTdLobParameterValue was on at SetValue time, the
                                // TdBlob object itself is returned so the caller can read it
                                // however it likes.
                                if (_returnTdLobParameterValue)
                                {
                                    return this._outValue;
                                }
                                else if (_lobPramValueFirstInvocation)
                                {
                                    _lobParamValue = ((TdBlob)(this._outValue)).Read(this.Size);
                                    _lobPramValueFirstInvocation = false;
                                }

                                return _lobParamValue;

                            case "TDCLOB":
                                if (_returnTdLobParameterValue)
                                {
                                    return this._outValue;
                                }
                                else if (_lobPramValueFirstInvocation)
                                {
                                    // As for blobs, up to Size characters are read once and turned
                                    // into a string; later reads return the cached string.
                                    _lobParamValue = new string(((TdClob)(this._outValue)).Read(this.Size));
                                    _lobPramValueFirstInvocation = false;
                                }

                                return _lobParamValue;

                            case "TDDECIMAL":
                                return ((TdDecimal)(this._outValue)).Value;

                            case "TDDATE":
                                return ((TdDate)(this._outValue)).Value;

                            case "TDTIME":
                                return ((TdTime)(this._outValue)).Value;

                            case "TDTIMEWITHTIMEZONE":
                                return ((TdTimeWithTimeZone)(this._outValue)).Value;

                            case "TDTIMESTAMPWITHTIMEZONE":
                                // _enableDateTimeOffset was captured by SetValue from the
                                // session's EnableDateTimeOffset option. When it is on, the
                                // wrapper's string Value is parsed into a DateTimeOffset with the
                                // current culture, and DateTimeOffset.Parse throws FormatException
                                // if the text is not recognized.
                                if (_enableDateTimeOffset)
                                {
                                    return DateTimeOffset.Parse(((TdTimestampWithTimeZone)(this._outValue)).Value, CultureInfo.CurrentCulture);
                                }
                                else
                                    return ((TdTimestampWithTimeZone)(this._outValue)).Value;

                            case "TDTIMESTAMP":
                                return ((TdTimestamp)(this._outValue)).Value;

                            case "TDPERIODDATE":
                                return ((TdPeriodDate)(this._outValue)).Value;

                            case "TDPERIODTIME":
                                return ((TdPeriodTime)(this._outValue)).Value;

                            case "TDPERIODTIMEWITHTIMEZONE":
                                return ((TdPeriodTimeWithTimeZone)(this._outValue)).Value;

                            case "TDPERIODTIMESTAMP":
                                return ((TdPeriodTimestamp)(this._outValue)).Value;

                            case "TDPERIODTIMESTAMPWITHTIMEZONE":
                                return ((TdPeriodTimestampWithTimeZone)(this._outValue)).Value;

                            case "TDINTERVALYEAR":
                                return ((TdIntervalYear)(this._outValue)).Value;

                            case "TDINTERVALYEARTOMONTH":
                                return ((TdIntervalYearToMonth)(this._outValue)).Value;

                            case "TDINTERVALMONTH":
                                return ((TdIntervalMonth)(this._outValue)).Value;

                            case "TDINTERVALDAY":
                                return ((TdIntervalDay)(this._outValue)).Value;

                            case "TDINTERVALDAYTOHOUR":
                                return ((TdIntervalDayToHour)(this._outValue)).Value;

                            case "TDINTERVALDAYTOMINUTE":
                                return ((TdIntervalDayToMinute)(this._outValue)).Value;

                            case "TDINTERVALDAYTOSECOND":
                                return ((TdIntervalDayToSecond)(this._outValue)).Value;

                            case "TDINTERVALHOUR":
                                return ((TdIntervalHour)(this._outValue)).Value;

                            case "TDINTERVALHOURTOMINUTE":
                                return ((TdIntervalHourToMinute)(this._outValue)).Value;

                            case "TDINTERVALHOURTOSECOND":
                                return ((TdIntervalHourToSecond)(this._outValue)).Value;

                            case "TDINTERVALMINUTE":
                                return ((TdIntervalMinute)(this._outValue)).Value;

                            case "TDINTERVALMINUTETOSECOND":
                                return ((TdIntervalMinuteToSecond)(this._outValue)).Value;

                            case "TDINTERVALSECOND":
                                return ((TdIntervalSecond)(this._outValue)).Value;

                            case "TDNUMBER":
                                return ((TdNumber)(this._outValue)).Value;

                            case "TDXML":
                                if (_returnTdLobParameterValue)
                                {
                                    return this._outValue;
                                }
                                else if (_lobPramValueFirstInvocation)
                                {
                                    // The buffer holds Size characters, but Read may return fewer,
                                    // so only readNum characters form the string; with a Size of 0
                                    // the result is an empty string.
                                    char[] _lobParamCharArray = new char[Size];
                                    int readNum = (int)((TdXml)(this._outValue)).Read(_lobParamCharArray, 0, Size);
                                    _lobParamValue = new string(_lobParamCharArray, 0, readNum);
                                    _lobPramValueFirstInvocation = false;
                                }

                                return _lobParamValue;

                            default:
                                // Any other INullable output that is not null is returned as the
                                // wrapper object itself.
                                return this._outValue;
                        }
                    }

                    return this._outValue;
                }

                // With no output, the value last assigned is returned unchanged, including null.
                return _value;
            }

            set
            {
                // Assigning a new input discards the cached LOB text and forces the next LOB read
                // to read again. Clearing _outValue makes the getter report this value instead of
                // a previous output.
                _lobParamValue = null;
                _lobPramValueFirstInvocation = true;

                _outValue = null;
                _value = value;
            }
        }

        /// <summary>
        /// Resets the DbType property to its original settings.
        /// </summary>
        public override void ResetDbType()
        {
            // Only the type description is reset; the derive flags set by the TdType and DbType
            // setters keep their current values.
            _typeDesc.SetDefaults();
        }

        /// <summary>
        /// Stays true until the Value getter has read a LOB output once; both the Value setter and
        /// SetValue set it back to true.
        /// </summary>
        private bool _lobPramValueFirstInvocation = true;

        /// <summary>
        /// Gets or sets a value indicating whether the source column shall use source column nullability.
        /// </summary>
        public override bool SourceColumnNullMapping
        {
            get
            {
                // Stored as given; Clone copies it to the new parameter.
                return _sourceColumnNullMapping;
            }
            set
            {
                _sourceColumnNullMapping = value;
            }
        }

        /// <summary>
        /// Gets or sets the total number of digits to the left and right of the decimal point to which Value is resolved.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Always), DefaultValue((byte)0), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        public override byte Precision
        {
            get
            {
                return _precision;
            }

            set
            {
                // A precision of 0 is accepted without validation; the underlying Engine takes
                // care of the correct precision.
                if (0 != value)
                {
                    // Ranges are checked against the TdType current at assignment time, so TdType
                    // has to be set before Precision. Setting Precision first validates against
                    // whatever type was current then.
                    switch (_typeDesc.TdType)
                    {
                        case TdType.Decimal:
                            // Decimal accepts precisions 1 to 38.
                            if (38 < value)
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;

                        case TdType.Timestamp:
                            // Timestamp accepts precisions 1 to 26.
                            if (26 < value)
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;

                        case TdType.TimestampWithZone:
                            // TimestampWithZone accepts 25 and 27 to 32; 26 and anything outside
                            // that band are rejected.
                            if ((32 < value) || (25 > value) || (26 == value))
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;

                        case TdType.Time:
                            // Time accepts precisions 1 to 15.
                            if (15 < value)
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;

                        case TdType.TimeWithZone:
                            // TimeWithZone accepts 14 and 16 to 21; 15 is rejected.
                            if ((21 < value) || (14 > value) || (15 == value))
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;

                        case TdType.PeriodTimestamp:
                            // PeriodTimestamp accepts 42 to 56, so small values such as 10 throw
                            // even though they are nonzero.
                            if ((56 < value) || (42 > value))
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;

                        case TdType.PeriodTimestampWithTimeZone:
                            // PeriodTimestampWithTimeZone accepts 54 to 68.
                            if ((68 < value) || (54 > value))
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;

                        case TdType.PeriodTime:
                            // PeriodTime accepts 20 to 34.
                            if ((34 < value) || (20 > value))
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;

                        case TdType.PeriodTimeWithTimeZone:
                            // PeriodTimeWithTimeZone accepts 32 to 46.
                            if ((46 < value) || (32 > value))
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;

                        case TdType.IntervalDay:
                        case TdType.IntervalDayToHour:
                        case TdType.IntervalDayToMinute:
                        case TdType.IntervalDayToSecond:
                        case TdType.IntervalHour:
                        case TdType.IntervalHourToMinute:
                        case TdType.IntervalHourToSecond:
                        case TdType.IntervalMinute:
                        case TdType.IntervalMinuteToSecond:
                        case TdType.IntervalSecond:
                        case TdType.IntervalYear:
                        case TdType.IntervalYearToMonth:
                        case TdType.IntervalMonth:
                            // Every interval type accepts precisions 1 to 4, and its exception
                            // carries the TdIntervalInvalidParameter message from the string table
                            // instead of the bare argument name.
                            if (4 < value)
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "value"), (Exception)null));
                            }
                            break;

                        default:
                            // Every other type, AnyType included, accepts precisions up to 68.
                            if (68 < value)
                            {
                                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                            }
                            break;
                    }
                }

                // Reached only when the value passed the check for the current TdType, or when it
                // is 0, which skips the check.
                _precision = value;
            }
        }

        /// <summary>
        /// Gets or sets the total number of decimal places to which Value is resolved.
        /// </summary>
        [DefaultValue((byte)0), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        public override byte Scale
        {
            get
            {
                return _scale;
            }

            set
            {
                // Unlike Precision, 0 is not exempt here, but 0 passes every case anyway. Types
                // not listed, such as AnyType or VarChar, accept any byte value.
                switch (_typeDesc.TdType)
                {
                    // All values from 0 - 38 are permitted for Decimal
                    case TdType.Decimal:
                        if (38 < value)
                        {
                            throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                        }

                        break;

                    // All values from 0 - 6 are permitted for all datetime data types
                    case TdType.Time:
                    case TdType.TimeWithZone:
                    case TdType.Timestamp:
                    case TdType.TimestampWithZone:
                        // The four date and time types share one limit: a scale from 0 to 6, so 7
                        // throws.
                        if (6 < value)
                        {
                            throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                        }
                        break;

                    case TdType.PeriodTime:
                    case TdType.PeriodTimeWithTimeZone:
                    case TdType.PeriodTimestamp:
                    case TdType.PeriodTimestampWithTimeZone:
                        // The period types use the same 0 to 6 limit as the plain time and
                        // timestamp types.
                        if (6 < value)
                        {
                            throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                        }
                        break;

                    case TdType.IntervalDay:
                    case TdType.IntervalDayToHour:
                    case TdType.IntervalDayToMinute:
                    case TdType.IntervalDayToSecond:
                    case TdType.IntervalHour:
                    case TdType.IntervalHourToMinute:
                    case TdType.IntervalHourToSecond:
                    case TdType.IntervalMinute:
                    case TdType.IntervalMinuteToSecond:
                    case TdType.IntervalSecond:
                    case TdType.IntervalYear:
                    case TdType.IntervalYearToMonth:
                    case TdType.IntervalMonth:
                        // Interval types also allow a scale from 0 to 6 but report failures with
                        // the interval-specific message.
                        if (6 < value)
                        {
                            throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "value"), (Exception)null));
                        }
                        break;
                }

                // Stored only after the check for the current TdType has passed.
                _scale = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum size, in bytes, of the data within the column.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Always), DefaultValue(0), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        public override int Size
        {
            get
            {
                return _size;
            }

            set
            {
                // Zero is allowed. For output reads, Size caps how much character, byte and LOB
                // data is kept, so a Size of 0 yields empty strings and arrays.
                if (0 > value)
                {
                    throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TeraTypeInvalidSize")));
                }

                _size = value;
            }
        }

        /// <summary>
        /// Called from ICloneable.Clone to create a <see cref="TdParameter"/>.
        /// </summary>
        /// <returns>a <see cref="TdParameter"/>.</returns>
        object ICloneable.Clone()
        {
            // Building the clone through the full constructor re-runs the TdType, Precision and
            // Scale validation. Value is passed as null, and the stored values are copied straight
            // into the fields below, bypassing the Value and OutValue setters.
            TdParameter clone = new TdParameter(_name, _typeDesc.TdType, _size, _direction, _typeDesc.IsNullable,
                        _precision, _scale, _sourceColumnName, _sourceRowVersion, null);

            if (null != _value)
            {
                // Values implementing ICloneable are cloned; any other value is shared by
                // reference between the original and the clone.
                ICloneable cloneableValue = _value as ICloneable;
                if (null != cloneableValue)
                {
                    // Clone our value
                    clone._value = cloneableValue.Clone();
                }
                else
                {
                    clone._value = _value;
                }
            }

            if (null != _outValue)
            {
                // The output value follows the same rule as the input: cloned when ICloneable,
                // otherwise shared.
                ICloneable cloneableValue = _outValue as ICloneable;
                if (null != cloneableValue)
                {
                    // Clone our value
                    clone._outValue = cloneableValue.Clone();
                }
                else
                {
                    clone._outValue = _outValue;
                }
            }

            // The constructor's TdType setter has already cleared both flags on the clone. An
            // explicit DbType is replayed through its setter to restore the DbType-derived state,
            // while otherwise only the value-sniffing flag is copied.
            if (_deriveTeraTypeFromDbType)
            {
                // It doesn't matter, we can't do any better than the original,
                // which is why we are here, cloning ourselves.
                clone.DbType = DbType;
            }
            else
            {
                clone._deriveTeraTypeFromValue = _deriveTeraTypeFromValue;
            }

            // Offset and SourceColumnNullMapping are not constructor arguments, so they are copied
            // directly.
            clone._offset = _offset;
            clone._sourceColumnNullMapping = _sourceColumnNullMapping;

            return clone;
        }

        #region Internals

        /// <summary>
        /// The owning collection, stored here and assigned from outside this class.
        /// </summary>
        internal TdParameterCollection Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// Assigning an output clears _value, so after SetValue the input is gone and Value,
        /// ProviderSpecificValue and GetTeraTypeBaseNoCache all see the output instead.
        /// </summary>
        internal object OutValue
        {
            get
            {
                return _outValue;
            }

            set
            {
                _value = null;
                _outValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the span of characters to read when the data type is Character or Binary.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(0), EditorBrowsable(EditorBrowsableState.Advanced)]
        public int Offset
        {
            get
            {
                // The backing field is a long but the property is an int. Values set through this
                // property are widened on the way in and narrowed on the way out, so they
                // round-trip unchanged.
                return (int)_offset;
            }

            set
            {
                _offset = value;
            }
        }

        /// <summary>
        /// Initializes the delegate based on whether caching the TeraTypeBase is not needed.
        /// </summary>
        internal void InitializeWithoutCache()
        {
            // Every later GetTeraTypeBase call builds a fresh object from the current value and
            // type settings.
            _teraTypeBaseDelegate = GetTeraTypeBaseNoCache;
        }

        /// <summary>
        /// Initializes the delegate based on whether caching the TeraTypeBase is if needed.
        /// </summary>
        internal void InitializeWithCache(TeraTypeBase value = null)
        {
            // The cache wraps this instance's GetTeraTypeBaseNoCache; when value is null, the
            // first request builds the object and later requests reuse it.
            TeraTypeBaseCache caching = new TeraTypeBaseCache(GetTeraTypeBaseNoCache, value);
            _teraTypeBaseDelegate = caching.GetTeraTypeBaseCache;
        }

        /// <summary>
        /// Single entry point for building the wire object; which strategy runs depends on whether
        /// InitializeWithoutCache or InitializeWithCache ran last.
        /// </summary>
        internal TeraTypeBase GetTeraTypeBase(WpSessionContext sessionContext)
        {
            return (_teraTypeBaseDelegate(sessionContext));
        }

        internal void SetValue(ushort columnPosition, TdDataReader outParameterDataReader,
            TdErrorCollection spErrorCollection, WpSessionContext sessionCtx)
        {
            // The option is captured at read time, so a later change to the session does not
            // change how this output is returned by Value.
            _returnTdLobParameterValue = sessionCtx[WpSessionContext.SessionOptions.EnableTdLobParameterValue];

            // Resetting the LOB cache makes the Value getter read the new output instead of
            // returning text cached from a previous execution.
            _lobParamValue = null;
            _lobPramValueFirstInvocation = true;

            // Kept for the TextReader conversion in TypeConverter, which decodes a CLOB stream
            // with this encoding.
            _sessionEncoding = sessionCtx.Encoding;

            // Recorded separately for IsDBNull(), since some branches below store DBNull.Value
            // while others store a provider object whose null state is internal.
            _isDBNull = outParameterDataReader.IsDBNull(columnPosition);

            // The read type is the explicit TdType, else SecondaryTdType when TdType is AnyType,
            // else the reader's column type. For example, AnyType with a Decimal secondary type
            // takes the Decimal branch, and with neither set the server's column type decides.
            TdType columnTdType = TdType;
            if (SecondaryTdType.HasValue && TdType == TdType.AnyType)
            {
                columnTdType = SecondaryTdType.Value;
            }
            if (columnTdType == TdType.AnyType)
            {
                columnTdType = outParameterDataReader.GetTeraType(columnPosition).TdType;
            }
            switch (columnTdType)
            {
                case TdType.Decimal:
                    // With EnableTdDecimal on, a TdDecimal is stored even for null columns, and
                    // the Value getter turns its null into DBNull. With the option off, a CLR
                    // decimal or DBNull.Value is stored.
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdDecimal])
                    {
                        OutValue = outParameterDataReader.GetTdDecimal(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                            OutValue = outParameterDataReader.GetDecimal(columnPosition);
                        else
                            OutValue = DBNull.Value;
                    }
                    break;

                case TdType.Date:
                    // The date and time cases follow one pattern: EnableTdDateTime selects the
                    // provider object, otherwise a CLR value or DBNull.Value is stored. Date goes
                    // through GetDate, Time through GetTime and Timestamp through GetDateTime.
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime])
                    {
                        OutValue = outParameterDataReader.GetTdDate(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                            OutValue = outParameterDataReader.GetDate(columnPosition);
                        else
                            OutValue = DBNull.Value;
                    }
                    break;

                case TdType.Time:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime])
                    {
                        OutValue = outParameterDataReader.GetTdTime(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                            OutValue = outParameterDataReader.GetTime(columnPosition);
                        else
                            OutValue = DBNull.Value;
                    }
                    break;

                case TdType.Timestamp:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime])
                    {
                        OutValue = outParameterDataReader.GetTdTimestamp(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                            OutValue = outParameterDataReader.GetDateTime(columnPosition);
                        else
                            OutValue = DBNull.Value;
                    }
                    break;

                case TdType.TimeWithZone:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime])
                    {
                        OutValue = outParameterDataReader.GetTdTimeWithTimeZone(columnPosition);
                    }
                    else
                    {
                        // Without provider date-time objects, a time with zone has no CLR
                        // counterpart here and is returned as its string form.
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.TimestampWithZone:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime])
                    {
                        OutValue = outParameterDataReader.GetTdTimestampWithTimeZone(columnPosition);

                        // This flag only affects how the Value getter presents the stored
                        // TdTimestampWithTimeZone, and it is rewritten on every SetValue that
                        // takes this path.
                        if (sessionCtx[WpSessionContext.SessionOptions.EnableDateTimeOffset])
                        {
                            _enableDateTimeOffset = true;
                        }
                        else
                        {
                            _enableDateTimeOffset = false;
                        }
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            // With provider objects off, EnableDateTimeOffset chooses between a
                            // DateTimeOffset read from the reader and the column's string form.
                            if (sessionCtx[WpSessionContext.SessionOptions.EnableDateTimeOffset])
                            {
                                OutValue = outParameterDataReader.GetDateTimeOffset(columnPosition);
                            }
                            else
                            {
                                OutValue = outParameterDataReader.GetString(columnPosition);
                            }
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalYear:
                    // The interval cases all follow one pattern: EnableTdIntervals stores the
                    // matching provider interval object, otherwise the column's string form or
                    // DBNull.Value.
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalYear(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalYearToMonth:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalYearToMonth(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalMonth:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalMonth(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalDay:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalDay(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalDayToHour:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalDayToHour(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalDayToMinute:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalDayToMinute(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalDayToSecond:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalDayToSecond(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalHour:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalHour(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalHourToMinute:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalHourToMinute(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalHourToSecond:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalHourToSecond(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalMinute:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalMinute(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalMinuteToSecond:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalMinuteToSecond(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.IntervalSecond:
                    if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
                    {
                        OutValue = outParameterDataReader.GetTdIntervalSecond(columnPosition);
                    }
                    else
                    {
                        if (!outParameterDataReader.IsDBNull(columnPosition))
                        {
                            OutValue = outParameterDataReader.GetString(columnPosition);
                        }
                        else
                        {
                            OutValue = DBNull.Value;
                        }
                    }
                    break;

                case TdType.Blob:
                    // From here on, LOB, period, number and XML columns are always stored as
                    // provider objects regardless of session options, with nulls represented
                    // inside those objects.
                    OutValue = outParameterDataReader.GetTdBlob(columnPosition);
                    break;

                case TdType.Clob:
                case TdType.Json:
                    // JSON columns are read through the CLOB path and stored as a TdClob.
                    OutValue = outParameterDataReader.GetTdClob(columnPosition);
                    break;

                case TdType.PeriodDate:
                    OutValue = outParameterDataReader.GetTdPeriodDate(columnPosition);
                    break;

                case TdType.PeriodTime:
                    OutValue = outParameterDataReader.GetTdPeriodTime(columnPosition);
                    break;

                case TdType.PeriodTimeWithTimeZone:
                    OutValue = outParameterDataReader.GetTdPeriodTimeWithTimeZone(columnPosition);
                    break;

                case TdType.PeriodTimestamp:
                    OutValue = outParameterDataReader.GetTdPeriodTimestamp(columnPosition);
                    break;

                case TdType.PeriodTimestampWithTimeZone:
                    OutValue = outParameterDataReader.GetTdPeriodTimestampWithTimeZone(columnPosition);
                    break;

                case TdType.Number:
                    OutValue = outParameterDataReader.GetTdNumber(columnPosition);
                    break;

                case TdType.Xml:
                    OutValue = outParameterDataReader.GetTdXml(columnPosition);
                    break;

                default:
                    // All remaining types check for null first, so none of the typed reads below
                    // ever run on a null column.
                    if (outParameterDataReader.IsDBNull(columnPosition))
                    {
                        OutValue = DBNull.Value;
                    }
                    else
                    {
                        switch (columnTdType)
                        {
                            case TdType.Char:
                            // For a Char or VarChar parameter over a character, LOB, XML or JSON
                            // column, at most Size characters are read. For example, a
                            // 100-character column with Size 10 gives a 10-character string, and
                            // Size 0 gives an empty string.
                            case TdType.VarChar:
                                /* 
                                 * Clob to Char is supported. Only size number of characters are read in and the rest ignored. 
                                 */

                                switch (outParameterDataReader.GetTeraType(columnPosition).TdType)
                                {
                                    case TdType.Char:
                                    case TdType.Clob:
                                    case TdType.Graphic:
                                    case TdType.VarChar:
                                    case TdType.VarGraphic:
                                    case TdType.Xml:
                                    case TdType.Json:
                                        // The first GetChars call passes a null buffer and only
                                        // reports the column's total character length, which is
                                        // then capped at Size.
                                        int availableBytes = Math.Min((int)outParameterDataReader.GetChars(columnPosition, 0, null, 0, 0), Size);
                                        char[] charValue = new char[availableBytes];
                                        int readBytes = (int)outParameterDataReader.GetChars(columnPosition, 0, charValue, 0, availableBytes);
                                        // The string is built from the characters actually read,
                                        // which can be fewer than requested.
                                        OutValue = new string(charValue, 0, readBytes);
                                        break;

                                    default:
                                        // Other server column types bound to a character parameter
                                        // are converted through GetString without a Size limit.
                                        OutValue = outParameterDataReader.GetString(columnPosition);
                                        break;
                                }

                                break;

                            case TdType.Integer:
                                OutValue = outParameterDataReader.GetInt32(columnPosition);
                                break;

                            case TdType.BigInt:
                                OutValue = outParameterDataReader.GetInt64(columnPosition);
                                break;

                            case TdType.ByteInt:
                            case TdType.SmallInt:
                                // ByteInt and SmallInt are both returned as Int16.
                                OutValue = outParameterDataReader.GetInt16(columnPosition);
                                break;

                            case TdType.Double:
                                OutValue = outParameterDataReader.GetDouble(columnPosition);
                                break;

                            case TdType.Byte:
                            case TdType.VarByte:
                                int totalBytes;
                                // GetBytes with a null buffer reports the total length; at most
                                // Size bytes are then copied. For example, a 20-byte column with
                                // Size 8 yields an 8-byte array.
                                totalBytes = (int)outParameterDataReader.GetBytes(columnPosition, 0, null, 0, Size);
                                int readAmount = Math.Min(Size, totalBytes);
                                byte[] byteValue = new byte[readAmount];
                                outParameterDataReader.GetBytes(columnPosition, 0, byteValue, 0, readAmount);
                                OutValue = byteValue;
                                break;

                            case TdType.Graphic:
                            case TdType.VarGraphic:
                                OutValue = outParameterDataReader.GetString(columnPosition);
                                break;

                            default:
                                // No exception is thrown and no output value is assigned here; the
                                // failure is reported as an InvalidOutParameterCast entry in
                                // spErrorCollection.
                                spErrorCollection.Add(new TdError("InvalidOutParameterCast", string.Empty, columnPosition));
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Determines whether this parameter can take part in a parameter array.
        /// </summary>
        internal bool IsEligibleForParameterArray()
        {
            bool eligible;
            // With a value-derived type, only string, char[] or DBNull values qualify. With an
            // explicit type, everything qualifies except Decimal with precision 0, so Decimal with
            // Precision 10 is eligible and with Precision 0 is not.
            if (_deriveTeraTypeFromValue)
            {
                eligible = _value is string || _value is DBNull || _value is char[];
            }
            else
            {
                eligible = !(TdType == TdType.Decimal && 0 == _precision);
            }

            return eligible;
        }

        #endregion Internals

        /// <summary>
        /// Gets or sets the type used for the parameter when <see cref="TdType"/> is AnyType.
        /// </summary>
        public TdType? SecondaryTdType
        {
            // Consulted only while TdType is AnyType, both when building the wire object and when
            // reading an output in SetValue.
            get => _secondaryTdType;
            set { _secondaryTdType = value; }
        }

        /// <summary>
        /// Gets the TdType of the parameter defined on the SQL Engine
        /// </summary>
        /// <returns>The TdType equivalent to the value specified in this parameter</returns>
        [System.Data.Common.DbProviderSpecificTypeProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(TdType.AnyType)]
        public TdType TdType
        {
            get
            {
                return _typeDesc.TdType;
            }

            set
            {
                // Unless the type is AnyType, set DeriveTeraTypeFromValue false to stick 
                // with the user's explicit wishes for the type desc.
                _typeDesc.TdType = value;
                // AnyType restores value sniffing and clears the DbType-derived state.
                if (TdType.AnyType == _typeDesc.TdType)
                {
                    _deriveTeraTypeFromValue = true;
                    _deriveTeraTypeFromDbType = false;
                    return;
                }

                // An explicit TdType clears both flags, unlike the DbType setter. The factory is
                // therefore told not to derive from DbType, and no string padding happens.
                _deriveTeraTypeFromValue = false;
                _deriveTeraTypeFromDbType = false;
            }
        }

        /// <summary>
        /// Returns the value of the parameter. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object ProviderSpecificValue
        {
            get
            {
                // An output value is returned exactly as SetValue stored it, provider object or
                // CLR value, without the unwrapping the Value getter performs.
                if (OutValue != null)
                {
                    return OutValue;
                }
                else if (_value == null)
                {
                    return null;
                }

                // The input value is converted by its runtime type name combined with TdType. For
                // example, a decimal becomes a TdDecimal, and a DateTime becomes a TdDate when
                // TdType is Date or a TdTimestamp otherwise.
                switch (_value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
                {
                    case "DECIMAL":
                        return new TdDecimal((decimal)(this._value));
                    case "DATETIME":
                        switch (TdType)
                        {
                            case TdType.Date:
                                return new TdDate((DateTime)(this._value));
                            case TdType.Timestamp:
                            default:
                                {
                                    return new TdTimestamp((DateTime)(this._value));
                                }
                        }
                    case "DATETIMEOFFSET":
                        return new TdTimestampWithTimeZone((DateTimeOffset)(this._value));
                    case "TIMESPAN":
                        // A TimeSpan becomes the interval type selected by TdType, and TdTime for
                        // any other TdType. If a constructor throws one of the listed exceptions,
                        // the raw TimeSpan is returned instead.
                        try
                        {
                            switch (TdType)
                            {
                                case TdType.IntervalDay:
                                    return new TdIntervalDay((TimeSpan)(this._value));
                                case TdType.IntervalDayToHour:
                                    return new TdIntervalDayToHour((TimeSpan)(this._value));
                                case TdType.IntervalDayToMinute:
                                    return new TdIntervalDayToMinute((TimeSpan)(this._value));
                                case TdType.IntervalDayToSecond:
                                    return new TdIntervalDayToSecond((TimeSpan)(this._value));
                                case TdType.IntervalHour:
                                    return new TdIntervalHour((TimeSpan)(this._value));
                                case TdType.IntervalHourToMinute:
                                    return new TdIntervalHourToMinute((TimeSpan)(this._value));
                                case TdType.IntervalHourToSecond:
                                    return new TdIntervalHourToSecond((TimeSpan)(this._value));
                                case TdType.IntervalMinute:
                                    return new TdIntervalMinute((TimeSpan)(this._value));
                                case TdType.IntervalMinuteToSecond:
                                    return new TdIntervalMinuteToSecond((TimeSpan)(this._value));
                                case TdType.IntervalSecond:
                                    return new TdIntervalSecond((TimeSpan)(this._value));
                                default:
                                    return new TdTime((TimeSpan)(this._value));
                            }
                        }
                        catch (Exception e) when (e is FormatException || e is ArgumentNullException || e is OverflowException)
                        {
                            return _value;
                        }
                    case "STRING":
                        // Strings are parsed only for the time-zone and interval TdTypes; for any
                        // other TdType the switch breaks and the raw string is returned. A parse
                        // failure also returns the raw string.
                        try
                        {
                            switch (TdType)
                            {
                                case TdType.TimeWithZone:
                                    return TdTimeWithTimeZone.Parse((string)this._value, CultureInfo.CurrentCulture);
                                case TdType.TimestampWithZone:
                                    return TdTimestampWithTimeZone.Parse((string)this._value, CultureInfo.CurrentCulture);
                                case TdType.IntervalYear:
                                    return TdIntervalYear.Parse((string)this._value);
                                case TdType.IntervalYearToMonth:
                                    return TdIntervalYearToMonth.Parse((string)this._value);
                                case TdType.IntervalMonth:
                                    return TdIntervalMonth.Parse((string)this._value);
                                case TdType.IntervalDay:
                                    return TdIntervalDay.Parse((string)this._value);
                                case TdType.IntervalDayToSecond:
                                    return TdIntervalDayToSecond.Parse((string)this._value);
                                case TdType.IntervalDayToMinute:
                                    return TdIntervalDayToMinute.Parse((string)this._value);
                                case TdType.IntervalDayToHour:
                                    return TdIntervalDayToHour.Parse((string)this._value);
                                case TdType.IntervalHour:
                                    return TdIntervalHour.Parse((string)this._value);
                                case TdType.IntervalHourToSecond:
                                    return TdIntervalHourToSecond.Parse((string)this._value);
                                case TdType.IntervalHourToMinute:
                                    return TdIntervalHourToMinute.Parse((string)this._value);
                                case TdType.IntervalMinute:
                                    return TdIntervalMinute.Parse((string)this._value);
                                case TdType.IntervalMinuteToSecond:
                                    return TdIntervalMinuteToSecond.Parse((string)this._value);
                                case TdType.IntervalSecond:
                                    return TdIntervalSecond.Parse((string)this._value);
                            }
                            break;
                        }
                        catch (Exception e) when (e is FormatException || e is ArgumentNullException || e is OverflowException)
                        {
                            return _value;
                        }
                }
                return _value;
            }

            set
            {
                // The setter forwards to Value, so it clears any output and LOB cache in the same
                // way.
                Value = value;
            }
        }

        /// <summary>
        /// Gets the output data value that is returned for an output or input/output parameter.
        /// Throws an InvalidOperationException if the parameter is not an output or input/output parameter.
        /// </summary>
        /// <typeparam name="T">The type of the result being requested.  
        /// For cases where the return type is not an exact match of the data in the database, an attempt will be
        /// made to create the requested type from the database value, but the user is cautioned to be aware
        /// of possible rounding and truncation.
        /// <exception cref="System.InvalidOperationException">The result requested cannot be returned for the given database type.
        /// This exception is thrown when it is impossible to find a satisfactory API to return the data in the database using the requested .Net type.
        /// </exception>
        /// </typeparam>
        public T GetValue<T>()
        {
            // Only valid once SetValue has stored an output. Before execution, or after Value has
            // been reassigned, OutValue is null and this throws.
            if (OutValue == null)
            {
                // User error, this is only valid for output parameters and called within ExecuteNonQuery or using a DataAdapter.
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdParamNotOutputParam")));
            }

            // The struct is boxed and cast to the requested interface; the cast yields null when
            // TypeConverter does not implement IGetValue<T>, so for example GetValue<Guid>()
            // reaches the throw below.
            IGetValue<T> converter = new TypeConverter { Param = this } as IGetValue<T>;

            if (converter != null)
            {
                return converter.GetValue();
            }

            throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdParamInvalidType_P1", typeof(T).Name)));
        }

        /// <summary>
        /// This method returns a value which indicates whether the out parameter contains a null value.
        /// </summary>
        public bool IsDBNull()
        {
            // Only Input is rejected; for the other directions _isDBNull is returned, which stays
            // false until SetValue has run.
            if (_direction == ParameterDirection.Input)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdParamNotOutputParam")));
            }

            return _isDBNull;
        }

        /// <summary>
        /// Gets a string that contains the <see cref="ParameterName"/>.  This enables a <see cref="TdCommandBuilder"/> to be somewhat generic when performing 
        /// some operations.
        /// </summary>
        /// <returns><see cref="ParameterName"/>.</returns>
        public override string ToString()
        {
            // _name is null only for parameters built through the internal TeraTypeBase
            // constructor, which never sets it.
            return _name ?? base.ToString();
        }

        #region privates

        // INTERNAL PROPERTIES
        //
        object _outValue;

        // UTILITY FUNCTIONS
        //
        TeraTypeBase GetTeraTypeBaseNoCache(WpSessionContext sessionContext)
        {
            // The input value is preferred. Because the OutValue setter clears _value, the output
            // is used only after execution has replaced the input.
            object valueObject = null;
            if (_value != null)
            {
                valueObject = _value;
            }
            else if (_outValue != null)
            {
                valueObject = _outValue;
            }

            if (null == valueObject)
            {
                // A parameter with neither value cannot be built; DBNull.Value counts as a value,
                // so callers must assign at least that.
                throw UtlTrace.TraceException(new TdException("TdParamValueIsNull"));
            }

            if (_deriveTeraTypeFromValue)
            {
                // It doesn't matter, we can't do any better than the Value object,
                // which is why we are here, sniffing it.
                _deriveTeraTypeFromDbType = false;

                // based on the supplied value derive a teradata type description
                if (this.TdType == TdType.AnyType && SecondaryTdType.HasValue)
                {
                    // set the term description using the secondary tdType
                    _typeDesc.TdType = SecondaryTdType.Value;
                }
                else
                {
                    Type valueType = valueObject.GetType();

                    // in case of TimeSpan, value set on Value property doesn't have the explicit knowledge of target data type (e.g. IntervalMinute, Time), so DbType determines that knowledge.
                    if (valueType == typeof(TimeSpan))
                    {
                        _typeDesc.TeraTypeDescTwoWayMapping(valueObject.GetType(), DbType);
                    }
                    else
                    {
                        // For every runtime type other than TimeSpan, only the CLR type is
                        // recorded on the type description.
                        _typeDesc.NetType = valueType;
                    }
                }
            }

            // Find out if if we should pad the string if it's too short.
            bool padString = (_deriveTeraTypeFromDbType && _size != 0)
                    && ((DbType.AnsiString == DbType) || (DbType.AnsiStringFixedLength == DbType));

            // For example, DbType AnsiString with Size 10 gives padString true; the same settings
            // with Size 0, or with the type set through TdType, give false. The offset is narrowed
            // from long to int for the factory.
            return TeraTypeFactory.GetTeraType(_typeDesc.TeraType,
                        _size, _precision, _scale, (int)_offset,
                        _deriveTeraTypeFromDbType, padString, sessionContext, _direction, valueObject);
        }


        // INTERNAL MEMBERS
        //
        bool _deriveTeraTypeFromValue;
        /// <summary>
        /// True only after DbType is set to something other than Object; cleared by the TdType
        /// setter and by value sniffing.
        /// </summary>
        bool _deriveTeraTypeFromDbType;
        /// <summary>
        /// Captured in SetValue from the session; decides whether the Value getter returns LOB
        /// wrapper objects or their text and bytes.
        /// </summary>
        bool _returnTdLobParameterValue;
        /// <summary>
        /// The string or byte array last read from a LOB output, returned on repeated Value reads.
        /// </summary>
        object _lobParamValue;
        TdParameterCollection _parent;
        /// <summary>
        /// Chosen by InitializeWithoutCache or InitializeWithCache and called by GetTeraTypeBase.
        /// </summary>
        private Func<WpSessionContext, TeraTypeBase> _teraTypeBaseDelegate;
        TeraTypeDesc _typeDesc;
        ParameterDirection _direction;
        /// <summary>
        /// Set only on the provider-object path for TimestampWithZone in SetValue and read by the
        /// Value getter.
        /// </summary>
        bool _enableDateTimeOffset;
        string _name;
        byte _precision;
        byte _scale;
        int _size;
        long _offset; // used for output parameters only. The offset of data in the return row.
        string _sourceColumnName;
        bool _sourceColumnNullMapping;
        DataRowVersion _sourceRowVersion;
        /// <summary>
        /// Backing field of SecondaryTdType; null unless the caller sets it.
        /// </summary>
        TdType? _secondaryTdType;
        /// <summary>
        /// Null until SetValue runs; used to decode CLOB streams in the TextReader conversion.
        /// </summary>
        Encoding _sessionEncoding;
        object _value;
        /// <summary>
        /// Set by SetValue from the reader and returned by IsDBNull().
        /// </summary>
        bool _isDBNull;

        /// <summary>
        /// A class that implements all the converter methods.
        /// </summary>
        private struct TypeConverter :
                IGetValue<Int16>,
                IGetValue<Int32>,
                IGetValue<Int64>,
                IGetValue<Decimal>,
                IGetValue<double>,
                IGetValue<float>,
                IGetValue<String>,
                IGetValue<DateTime>,
                IGetValue<TimeSpan>,
                IGetValue<DateTimeOffset>,
                IGetValue<byte>,
                IGetValue<byte[]>,
                IGetValue<char>,
                IGetValue<char[]>,
                IGetValue<Stream>,
                IGetValue<TextReader>,
                IGetValue<XmlReader>,
                IGetValue<TdBlob>,
                IGetValue<TdClob>,
                IGetValue<TdXml>,
                IGetValue<TdDecimal>,
                IGetValue<TdNumber>,
                IGetValue<TdDate>,
                IGetValue<TdTime>,
                IGetValue<TdTimestamp>,
                IGetValue<TdTimeWithTimeZone>,
                IGetValue<TdTimestampWithTimeZone>,
                IGetValue<TdPeriodDate>,
                IGetValue<TdPeriodTime>,
                IGetValue<TdPeriodTimestamp>,
                IGetValue<TdPeriodTimeWithTimeZone>,
                IGetValue<TdPeriodTimestampWithTimeZone>,
                IGetValue<TdIntervalYear>,
                IGetValue<TdIntervalYearToMonth>,
                IGetValue<TdIntervalMonth>,
                IGetValue<TdIntervalDay>,
                IGetValue<TdIntervalDayToHour>,
                IGetValue<TdIntervalDayToMinute>,
                IGetValue<TdIntervalDayToSecond>,
                IGetValue<TdIntervalHour>,
                IGetValue<TdIntervalHourToMinute>,
                IGetValue<TdIntervalHourToSecond>,
                IGetValue<TdIntervalMinute>,
                IGetValue<TdIntervalMinuteToSecond>,
                IGetValue<TdIntervalSecond>
        {
            // The parameter whose OutValue every conversion reads; GetValue<T> sets it before
            // casting to the interface.
            public TdParameter Param { get; set; }

            #region IGetValue<Int16> Members
            // The numeric and date conversions all reject database nulls first, then convert
            // through the stored value's IConvertible with a null format provider. For example, a
            // stored Int32 of 42 read as Int64 gives 42.
            Int16 IGetValue<Int16>.GetValue()
            {
                AssertNotDBNull();
                return this.GetIConvertible("Int16").ToInt16(null);
            }
            #endregion

            #region IGetValue<Int32> Members
            Int32 IGetValue<Int32>.GetValue()
            {
                AssertNotDBNull();
                return this.GetIConvertible("Int32").ToInt32(null);
            }
            #endregion

            #region IGetValue<Int64> Members
            Int64 IGetValue<Int64>.GetValue()
            {
                AssertNotDBNull();
                return this.GetIConvertible("Int64").ToInt64(null);
            }
            #endregion

            #region IGetValue<Decimal> Members
            decimal IGetValue<decimal>.GetValue()
            {
                AssertNotDBNull();
                return this.GetIConvertible("Decimal").ToDecimal(null);
            }
            #endregion

            #region IGetValue<double> Members
            double IGetValue<double>.GetValue()
            {
                AssertNotDBNull();
                return this.GetIConvertible("Double").ToDouble(null);
            }
            #endregion

            #region IGetValue<float> Members
            float IGetValue<float>.GetValue()
            {
                AssertNotDBNull();
                return this.GetIConvertible("Single").ToSingle(null);
            }
            #endregion

            #region IGetValue<String> Members
            // Checks run in order: plain string, TdClob (up to Size characters), TdXml, byte[]
            // rendered by BitConverter.ToString (bytes 0x0A and 0xFF give "0A-FF"), TdBlob in the
            // same hex form, and finally ToString on whatever is left.
            String IGetValue<String>.GetValue()
            {
                AssertNotDBNull();
                string stringObject = this.Param.OutValue as string;
                if (stringObject != null)
                {
                    return stringObject;
                }

                TdClob clob = this.Param.OutValue as TdClob;
                if (clob != null)
                {
                    // The read is capped at the smaller of Size and the CLOB length, so Size 0
                    // gives an empty string.
                    int readChars = Math.Min(this.Param.Size, (int)clob.Length);
                    return new string(clob.Read(readChars));
                }

                TdXml xml = this.Param.OutValue as TdXml;
                if (xml != null)
                {
                    return xml.Value;
                }

                byte[] byteObject = this.Param.OutValue as byte[];
                if (byteObject != null)
                {
                    return BitConverter.ToString(byteObject);
                }

                TdBlob blob = this.Param.OutValue as TdBlob;
                if (blob != null)
                {
                    // A blob is capped at Size bytes before being rendered as hex.
                    int readBytes = Math.Min(this.Param.Size, (int)blob.BaseStream.Length);
                    return BitConverter.ToString(blob.Read(readBytes));
                }

                return this.Param.OutValue.ToString();
            }
            #endregion

            #region IGetValue<DateTime> Members
            DateTime IGetValue<DateTime>.GetValue()
            {
                AssertNotDBNull();
                return this.GetIConvertible("DateTime").ToDateTime(null);
            }
            #endregion

            #region IGetValue<TimeSpan> Members
            TimeSpan IGetValue<TimeSpan>.GetValue()
            {
                AssertNotDBNull();

                // The conversion succeeds only when the stored value's IConvertible.ToType can
                // produce a TimeSpan; otherwise that implementation's exception propagates.
                return (TimeSpan)this.GetIConvertible("TimeSpan").ToType(typeof(TimeSpan), null);
            }
            #endregion

            #region IGetValue<DateTimeOffset> Members
            DateTimeOffset IGetValue<DateTimeOffset>.GetValue()
            {
                AssertNotDBNull();

                // As with TimeSpan, the result depends entirely on what the stored value's ToType
                // supports.
                return (DateTimeOffset)this.GetIConvertible("DateTimeOffset").ToType(typeof(DateTimeOffset), null);
            }
            #endregion

            #region IGetValue<byte> Members
            byte IGetValue<byte>.GetValue()
            {
                AssertNotDBNull();
                return this.GetIConvertible("Byte").ToByte(null);
            }
            #endregion

            #region IGetValue<char> Members
            char IGetValue<char>.GetValue()
            {
                AssertNotDBNull();
                return this.GetIConvertible("Char").ToChar(null);
            }
            #endregion

            #region IGetValue<byte[]> Members
            byte[] IGetValue<byte[]>.GetValue()
            {
                AssertNotDBNull();
                // A stored byte array is returned as the same reference, so changes to it are
                // visible through the parameter.
                byte[] byteObject = this.Param.OutValue as byte[];
                if (byteObject != null)
                {
                    return byteObject;
                }

                TdBlob blob = this.Param.OutValue as TdBlob;
                if (blob != null)
                {
                    // A blob is read up to Size bytes, so a Size of 0 yields an empty array.
                    int readBytes = Math.Min(this.Param.Size, (int)blob.BaseStream.Length);
                    return blob.Read(readBytes);
                }

                throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",
                            this.Param.TdType.ToString(), "Byte[]"));
            }
            #endregion

            #region IGetValue<char[]> Members
            char[] IGetValue<char[]>.GetValue()
            {
                AssertNotDBNull();
                string stringObject = this.Param.OutValue as string;
                if (stringObject != null)
                {
                    // ToCharArray returns a new array, so changing the result leaves the stored
                    // string untouched.
                    return stringObject.ToCharArray();
                }

                TdClob clob = this.Param.OutValue as TdClob;
                if (clob != null)
                {
                    // CLOB reads are capped at Size characters, the same as the string conversion.
                    int readChars = Math.Min(this.Param.Size, (int)clob.Length);
                    return clob.Read(readChars);
                }

                TdXml xml = this.Param.OutValue as TdXml;
                if (xml != null)
                {
                    return xml.Value.ToCharArray();
                }

                throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",
                            this.Param.TdType.ToString(), "Char[]"));
            }
            #endregion

            #region IGetValue<Stream> Members
            Stream IGetValue<Stream>.GetValue()
            {
                AssertNotDBNull();
                byte[] byteObject = this.Param.OutValue as byte[];
                if (byteObject != null)
                {
                    // A byte array is wrapped in a MemoryStream over that same array; a blob
                    // returns its BaseStream, with no Size limit applied.
                    return new MemoryStream(byteObject);
                }

                TdBlob blob = this.Param.OutValue as TdBlob;
                if (blob != null)
                {
                    return blob.BaseStream;
                }

                throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",
                            this.Param.TdType.ToString(), "Stream"));
            }
            #endregion

            #region IGetValue<TextReader> Members
            TextReader IGetValue<TextReader>.GetValue()
            {
                AssertNotDBNull();
                string stringObject = this.Param.OutValue as string;
                if (stringObject != null)
                {
                    return new StringReader(stringObject);
                }

                TdClob clob = this.Param.OutValue as TdClob;
                if (clob != null)
                {
                    // The CLOB's raw stream is decoded with the session encoding captured in
                    // SetValue.
                    return new StreamReader(clob.BaseStream, Param._sessionEncoding);
                }

                throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",
                            this.Param.TdType.ToString(), "TextReader"));
            }
            #endregion

            #region IGetValue<XmlReader> Members
            XmlReader IGetValue<XmlReader>.GetValue()
            {
                AssertNotDBNull();
                TdXml xml = this.Param.OutValue as TdXml;
                if (xml == null)
                {
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",
                                this.Param.TdType.ToString(), "XmlReader"));
                }

                // Only a TdXml output can produce an XmlReader; every other output throws
                // InvalidCastException.
                return xml.CreateXmlReader();
            }
            #endregion

            #region IGetValue<TdBlob> Members

            // The provider LOB conversions skip AssertNotDBNull, so they return the wrapper object
            // even when the column was null.
            TdBlob IGetValue<TdBlob>.GetValue()
            {
                TdBlob blob = this.Param.OutValue as TdBlob;
                if (blob == null)
                {
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",
                                this.Param.TdType.ToString(), "TdBlob"));
                }

                return blob;
            }

            #endregion

            #region IGetValue<TdClob> Members

            TdClob IGetValue<TdClob>.GetValue()
            {
                TdClob clob = this.Param.OutValue as TdClob;
                if (clob == null)
                {
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",
                                this.Param.TdType.ToString(), "TdClob"));
                }

                return clob;
            }

            #endregion

            #region IGetValue<TdXml> Members

            TdXml IGetValue<TdXml>.GetValue()
            {
                TdXml xml = this.Param.OutValue as TdXml;
                if (xml == null)
                {
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",
                                this.Param.TdType.ToString(), "TdXml"));
                }

                return xml;
            }

            #endregion

            #region IGetValue<TD_Decimal> Members
            // The provider-type conversions return the stored object when it already has the
            // requested type, and otherwise delegate to that type's ConvertFrom. None of them
            // check for database null first.
            TdDecimal IGetValue<TdDecimal>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdDecimal)
                {
                    TdDecimal decimalValue = (TdDecimal)dataValue;
                    return decimalValue;
                }

                // Convert from  .Net Core datatypes, if convertable
                return TdDecimal.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_Number> Members
            TdNumber IGetValue<TdNumber>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdNumber)
                {
                    TdNumber decimalValue = (TdNumber)dataValue;
                    return decimalValue;
                }

                // Convert from  .Net Core datatypes, if convertable
                return TdNumber.ConvertFrom(this.Param.OutValue);
            }
            #endregion
            #region IGetValue<TD_Date> Members
            TdDate IGetValue<TdDate>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdDate)
                {
                    TdDate dateValue = (TdDate)dataValue;
                    return dateValue;
                }

                // Convert from .NetCore datatypes, if convertable
                return new TdDate(this.GetIConvertible("TdDate").ToDateTime(null));
            }
            #endregion

            #region IGetValue<TD_Time> Members
            TdTime IGetValue<TdTime>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdTime)
                {
                    TdTime timeValue = (TdTime)dataValue;
                    return timeValue;
                }

                // Only the time of day is kept: a DateTime holding 14:30:05 yields a TdTime of
                // 14:30:05 whatever its date part.
                DateTime nullableDateTimeOrTimeSpan = this.GetIConvertible("TdTime").ToDateTime(null);

                return new TdTime(nullableDateTimeOrTimeSpan.TimeOfDay);
            }
            #endregion

            #region IGetValue<TD_Timestamp> Members
            TdTimestamp IGetValue<TdTimestamp>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdTimestamp)
                {
                    TdTimestamp timeValue = (TdTimestamp)dataValue;
                    return timeValue;
                }

                // Any value convertible to DateTime becomes a TdTimestamp with the same date and
                // time.
                DateTime dateTime = this.GetIConvertible("TdTimestamp").ToDateTime(null);
                return new TdTimestamp(dateTime);
            }
            #endregion
            #region IGetValue<TD_TimeWithTimeZone> Members
            TdTimeWithTimeZone IGetValue<TdTimeWithTimeZone>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdTimeWithTimeZone)
                {
                    TdTimeWithTimeZone timeValue = (TdTimeWithTimeZone)dataValue;
                    return timeValue;
                }

                return TdTimeWithTimeZone.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_TimestampWithTimeZone> Members
            TdTimestampWithTimeZone IGetValue<TdTimestampWithTimeZone>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdTimestampWithTimeZone)
                {
                    TdTimestampWithTimeZone timeValue = (TdTimestampWithTimeZone)dataValue;
                    return timeValue;
                }

                return TdTimestampWithTimeZone.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_PeriodDate> Members
            TdPeriodDate IGetValue<TdPeriodDate>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdPeriodDate)
                {
                    TdPeriodDate timeValue = (TdPeriodDate)dataValue;
                    return timeValue;
                }

                // PERIOD(DATE) does nit have a corresponding .Net Core datatypes. The user has to stick with TdDate.
                return TdPeriodDate.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_PeriodTime> Members
            TdPeriodTime IGetValue<TdPeriodTime>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdPeriodTime)
                {
                    TdPeriodTime timeValue = (TdPeriodTime)dataValue;
                    return timeValue;
                }

                // PERIOD(TIME) does nit have a corresponding .Net Core datatypes. The user has to stick with TdTime.
                return TdPeriodTime.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_PeriodTimestamp> Members
            TdPeriodTimestamp IGetValue<TdPeriodTimestamp>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdPeriodTimestamp)
                {
                    TdPeriodTimestamp timeValue = (TdPeriodTimestamp)dataValue;
                    return timeValue;
                }

                // PERIOD(TIMESTAMP) does nit have a corresponding .Net Core datatypes. The user has to stick with TdTimestamp.
                return TdPeriodTimestamp.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_PeriodTimeWithTimeZone> Members
            TdPeriodTimeWithTimeZone IGetValue<TdPeriodTimeWithTimeZone>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdPeriodTimeWithTimeZone)
                {
                    TdPeriodTimeWithTimeZone timeValue = (TdPeriodTimeWithTimeZone)dataValue;
                    return timeValue;
                }

                // PERIOD(TIME WITH TIME ZONE) does not have a corresponding .Net Core datatypes. The user has to stick with TdTimeWithTimeZone.
                return TdPeriodTimeWithTimeZone.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_PeriodTimestampWithTimeZone> Members
            TdPeriodTimestampWithTimeZone IGetValue<TdPeriodTimestampWithTimeZone>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdPeriodTimestampWithTimeZone)
                {
                    TdPeriodTimestampWithTimeZone timeValue = (TdPeriodTimestampWithTimeZone)dataValue;
                    return timeValue;
                }

                return TdPeriodTimestampWithTimeZone.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalYear> Members
            TdIntervalYear IGetValue<TdIntervalYear>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalYear)
                {
                    TdIntervalYear intervalValue = (TdIntervalYear)dataValue;
                    return intervalValue;
                }

                // INTERVAL YEAR does nit have a corresponding .Net Core datatypes. The user has to stick with TdIntervalYear.
                return TdIntervalYear.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalYearToMonth> Members
            TdIntervalYearToMonth IGetValue<TdIntervalYearToMonth>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalYearToMonth)
                {
                    TdIntervalYearToMonth intervalValue = (TdIntervalYearToMonth)dataValue;
                    return intervalValue;
                }

                // INTERVAL YEAR TO MONTH does nit have a corresponding .Net Core datatypes. The user has to stick with TdIntervalYearToMonth.
                return TdIntervalYearToMonth.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalMonth> Members
            TdIntervalMonth IGetValue<TdIntervalMonth>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalMonth)
                {
                    TdIntervalMonth intervalValue = (TdIntervalMonth)dataValue;
                    return intervalValue;
                }

                // INTERVAL MONTH does not have a corresponding .Net Core datatypes. The user has to stick with TdIntervalMonth.
                return TdIntervalMonth.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalDay> Members
            TdIntervalDay IGetValue<TdIntervalDay>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalDay)
                {
                    TdIntervalDay intervalValue = (TdIntervalDay)dataValue;
                    return intervalValue;
                }

                // INTERVAL DAY does not have a corresponding .Net Core datatypes. The user has to stick with TdIntervalDay.
                return TdIntervalDay.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalDayToHour> Members
            TdIntervalDayToHour IGetValue<TdIntervalDayToHour>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalDayToHour)
                {
                    TdIntervalDayToHour intervalValue = (TdIntervalDayToHour)dataValue;
                    return intervalValue;
                }

                // INTERVAL DAY TO HOUR does not have a corresponding .Net Core datatypes. The user has to stick with TdIntervalDayToHour.
                return TdIntervalDayToHour.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalDayToMinute> Members
            TdIntervalDayToMinute IGetValue<TdIntervalDayToMinute>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalDayToMinute)
                {
                    TdIntervalDayToMinute intervalValue = (TdIntervalDayToMinute)dataValue;
                    return intervalValue;
                }

                // INTERVAL DAY TO MINUTE does nit have a corresponding .Net Core datatypes. The user has to stick with TdIntervalDayToMinute.
                return TdIntervalDayToMinute.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalDayToSecond> Members
            TdIntervalDayToSecond IGetValue<TdIntervalDayToSecond>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalDayToSecond)
                {
                    TdIntervalDayToSecond intervalValue = (TdIntervalDayToSecond)dataValue;
                    return intervalValue;
                }

                // INTERVAL DAY TO SECOND does not have a corresponding .Net Core datatypes. The user has to stick with TdIntervalDayToSecond.
                return TdIntervalDayToSecond.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalHour> Members
            TdIntervalHour IGetValue<TdIntervalHour>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalHour)
                {
                    TdIntervalHour intervalValue = (TdIntervalHour)dataValue;
                    return intervalValue;
                }

                // INTERVAL HOUR does nit have a corresponding .Net Core datatypes. The user has to stick with TdIntervalHour.
                return TdIntervalHour.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalHourToMinute> Members
            TdIntervalHourToMinute IGetValue<TdIntervalHourToMinute>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalHourToMinute)
                {
                    TdIntervalHourToMinute intervalValue = (TdIntervalHourToMinute)dataValue;
                    return intervalValue;
                }

                // INTERVAL HOUR TO MINUTE does nit have a corresponding .Net Core datatypes. The user has to stick with TdIntervalHourToMinute.
                return TdIntervalHourToMinute.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalHourToSecond> Members
            TdIntervalHourToSecond IGetValue<TdIntervalHourToSecond>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalHourToSecond)
                {
                    TdIntervalHourToSecond intervalValue = (TdIntervalHourToSecond)dataValue;
                    return intervalValue;
                }

                // INTERVAL HOUR TO SECOND does not have a corresponding .Net Core datatypes. The user has to stick with TdIntervalHourToSecond.
                return TdIntervalHourToSecond.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalMinute> Members
            TdIntervalMinute IGetValue<TdIntervalMinute>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalMinute)
                {
                    TdIntervalMinute intervalValue = (TdIntervalMinute)dataValue;
                    return intervalValue;
                }

                // INTERVAL MINUTE does nit have a corresponding .Net Core datatypes. The user has to stick with TdIntervalMinute.
                return TdIntervalMinute.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalMinuteToSecond> Members
            TdIntervalMinuteToSecond IGetValue<TdIntervalMinuteToSecond>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalMinuteToSecond)
                {
                    TdIntervalMinuteToSecond intervalValue = (TdIntervalMinuteToSecond)dataValue;
                    return intervalValue;
                }

                // INTERVAL MINUTE TO SECOND does nit have a corresponding .Net Core datatypes. The user has to stick with TdIntervalMinuteToSecond.
                return TdIntervalMinuteToSecond.ConvertFrom(this.Param.OutValue);
            }
            #endregion

            #region IGetValue<TD_IntervalSecond> Members
            TdIntervalSecond IGetValue<TdIntervalSecond>.GetValue()
            {
                object dataValue = this.Param.OutValue;
                if (dataValue is TdIntervalSecond)
                {
                    TdIntervalSecond intervalValue = (TdIntervalSecond)dataValue;
                    return intervalValue;
                }

                // INTERVAL SECOND does nit have a corresponding .Net Core datatypes. The user has to stick with TdIntervalSecond.
                return TdIntervalSecond.ConvertFrom(this.Param.OutValue);
            }
            #endregion


            // Param.IsDBNull also throws InvalidOperationException for an Input-direction
            // parameter, so that error can surface from any conversion that calls this check.
            private void AssertNotDBNull()
            {
                if (this.Param.IsDBNull())
                {
                    // The user has to call IsDbNull
                    throw new InvalidCastException(StringTable.Instance.GetString("TdDataReaderCannotConvertDBNull"));
                }
            }

            // The type argument only names the requested type in the error message; the conversion
            // itself is done by the caller on the returned IConvertible.
            private IConvertible GetIConvertible(string type)
            {
                IConvertible typedValue = this.Param.OutValue as IConvertible;
                if (typedValue == null)
                {
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion",
                        type, this.Param.TdType.ToString()));
                }

                return typedValue;
            }
        }

        /// <summary>
        /// A set of internal interfaces focused on converting values.
        /// </summary>
        private interface IGetValue<T>
        {
            /// <summary>
            /// Each implementation converts the parameter's current OutValue to T, or throws when
            /// it cannot.
            /// </summary>
            T GetValue();
        }

        #endregion privates
    }
}
