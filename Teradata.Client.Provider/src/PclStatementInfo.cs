/*
 * Converts between the statement-information parcel and column and parameter metadata. Built from
 * a ParcelReader, it walks the parcel body item by item and dispatches on each item's layout type
 * to one of the nested item structs. It turns full-content items into Metadata objects sorted into
 * column and parameter lists; Add merges lists from further parcels, and StatementMetadata and
 * TeraTypes expose the result. Built from an array of parameter values, it works the other way:
 * Write emits a parcel of the same flavor with one limited item per parameter and then an
 * end-of-list item, and GetMaxLength uses the same body-length formula.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Logger = Teradata.Client.Provider.Logger;

namespace Teradata.Client.Provider
{
    using static System.FormattableString;

    internal sealed class PclStatementInfo : IParcelWrite, IMetadata
    {

        /// <summary>
        /// Limited-content item: a 6-byte item header (layout, content type, item length) followed
        /// by a 16-byte body. The body holds the data type, an 8-byte maximum length and three
        /// 2-byte digit counts, 22 bytes in all, which is why TotalLength returns
        /// BYTES_PER_PARAMETER.
        /// </summary>
        private struct ItemLayoutLimitedContent : IParcelWrite
        {
            /// <summary>
            /// Body length written into each outgoing item: 2 (data type) + 8 (max length) + 2 + 2
            /// + 2 (digit fields) = 16, not counting the 6-byte item header.
            /// </summary>
            const short ITEM_LENGTH = 16;

            PclStatementInfo.ItemContentType _itemContentType;
            UInt16 _itemLengthInBytes;
            UInt16 _dataType;
            UInt64 _maxDataLengthInBytes;
            UInt16 _numberOfDigits;
            UInt16 _numberOfIntervalDigits;
            UInt16 _numberOfFractionalDigits;

            /// <summary>
            /// The caller has already consumed the 2-byte layout type, so reading starts at the
            /// content type. It reads the 16 known body bytes and then skips whatever the declared
            /// item length says remains, which leaves the reader at the next item. For example, a
            /// declared length of 20 skips 4 bytes.
            /// </summary>
            public void Read(ParcelReader reader)
            {
                _itemContentType = (PclStatementInfo.ItemContentType)reader.ReadUInt16();
                _itemLengthInBytes = reader.ReadUInt16();

                UInt32 startPosition = reader.Position;
                _dataType = reader.ReadUInt16();
                _maxDataLengthInBytes = reader.ReadUInt64();
                _numberOfDigits = reader.ReadUInt16();
                _numberOfIntervalDigits = reader.ReadUInt16();
                _numberOfFractionalDigits = reader.ReadUInt16();
                reader.Skip(_itemLengthInBytes - (reader.Position - startPosition));
            }

            public UInt32 GetMaxLength(ParcelWriter writer)
            {
                return TotalLength;
            }

            /// <summary>
            /// The instance Write throws NotSupportedException; outgoing items are produced by the
            /// static overload, which takes the parameter value directly.
            /// </summary>
            public UInt32 Write(ParcelWriter writer)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Writes one 22-byte limited item that describes a parameter value. It writes a header
            /// with the ParameterValue content type and ITEM_LENGTH, then the value's type and
            /// maximum byte length, then digit counts chosen by type. The returned length is the
            /// sum of the writer's per-field results.
            /// </summary>
            public static UInt32 Write(TeraTypeBase parameter, ParcelWriter writer)
            {
                UInt32 length = 0;
                // The layout type is written first here, whereas Read starts after it because its
                // caller consumes it.
                length += writer.WriteInt16((short)PclStatementInfo.ItemLayoutType.Limited);
                length += writer.WriteInt16((short)PclStatementInfo.ItemContentType.ParameterValue);
                length += writer.WriteInt16(ITEM_LENGTH);
                length += writer.WriteInt16((short)parameter.TeraType);

                length += writer.WriteUInt64(parameter.MaxByteLength);

                // All three digit fields default to zero. The switch fills only the fields that
                // apply to the type, so any type not listed in it is sent with all three as zero.
                short digits = 0;
                short intervalDigits = 0;
                short fractional = 0;

                switch (parameter.TeraType)
                {
                    // For decimal, the precision goes to the total-digits field and the scale to
                    // the fractional field.
                    case TeraType.Decimal:
                    case TeraType.DecimalNull:
                        digits = parameter.Precision;
                        fractional = parameter.Scale;
                        break;
                    // Time and timestamp types carry only fractional-second precision, taken from
                    // Scale.
                    case TeraType.Time:
                    case TeraType.TimeNull:
                    case TeraType.Timestamp:
                    case TeraType.TimestampNull:
                    case TeraType.TimeWithZone:
                    case TeraType.TimeWithZoneNull:
                    case TeraType.TimestampWithZone:
                    case TeraType.TimestampWithZoneNull:
                        fractional = parameter.Scale;
                        break;
                    // Interval types ending in seconds carry both the leading-field precision
                    // (from Precision) and fractional seconds (from Scale).
                    case TeraType.IntervalDayToSecond:
                    case TeraType.IntervalDayToSecondNull:
                    case TeraType.IntervalHourToSecond:
                    case TeraType.IntervalHourToSecondNull:
                    case TeraType.IntervalMinuteToSecond:
                    case TeraType.IntervalMinuteToSecondNull:
                    case TeraType.IntervalSecond:
                    case TeraType.IntervalSecondNull:
                        fractional = parameter.Scale;
                        intervalDigits = parameter.Precision;
                        break;
                    // These interval types have no seconds part, so only Precision is sent, in the
                    // interval-digits field.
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
                    case TeraType.IntervalHour:
                    case TeraType.IntervalHourNull:
                    case TeraType.IntervalHourToMinute:
                    case TeraType.IntervalHourToMinuteNull:
                    case TeraType.IntervalMinute:
                    case TeraType.IntervalMinuteNull:
                        intervalDigits = parameter.Precision;
                        break;
                    // Period types send only Scale, in the fractional field.
                    case TeraType.PeriodTime:
                    case TeraType.PeriodTimeNull:
                    case TeraType.PeriodTimeWithTimeZone:
                    case TeraType.PeriodTimeWithTimeZoneNull:
                    case TeraType.PeriodTimestamp:
                    case TeraType.PeriodTimestampNull:
                    case TeraType.PeriodTimestampWithTimeZone:
                    case TeraType.PeriodTimestampWithTimeZoneNull:
                        fractional = parameter.Scale;
                        break;
                    // Number sends -128 in both the digits and fractional fields instead of the
                    // parameter's own precision and scale.
                    case TeraType.Number:
                    case TeraType.NumberNull:
                        digits = -128;
                        fractional = -128;
                        break;
                }


                // The wire order is digits, interval digits, then fractional digits, matching the
                // order Read consumes them.
                length += writer.WriteInt16(digits);
                length += writer.WriteInt16(intervalDigits);
                length += writer.WriteInt16(fractional);

                Logger.Instance?.LogDebug(
                    LogComponent.Session,
                    "StatementInfo Parameter Data: Data Type={0} MaxLength={1}  NumericDigits={2} IntervalDigits={3} FractionalDigits={4}",
                    parameter.TeraType,
                    parameter.MaxByteLength,
                    digits,
                    intervalDigits,
                    fractional);

                return length;
            }

            /// <summary>
            /// Fixed size of one limited item. GetParcelBodyLength uses it so that the parcel
            /// header announces the body size Write then produces.
            /// </summary>
            public static UInt32 TotalLength
            {
                get
                {
                    return (UInt32)BYTES_PER_PARAMETER;
                }
            }
        }

        /// <summary>
        /// Full-content item describing one column or parameter. Fields are read in wire order. The
        /// fields after _isSortable exist only when the item is long enough, so Read checks the
        /// remaining byte count before each optional group.
        /// </summary>
        struct ItemLayoutFullContent
        {
            PclStatementInfo.ItemContentType _itemContentType;
            UInt16 _itemLengthInBytes;
            string _databaseName;
            string _procedureOrTableName;
            string _columnOrParameterName;
            UInt16 _columnPositionInTable;
            string _asClauseName;
            string _title;
            string _format;
            string _defaultValue;
            PclStatementInfo.ItemBooleanValues _isIdentityColumn;
            PclStatementInfo.ItemBooleanValues _isDefinitelyWritable;
            PclStatementInfo.ItemBooleanValues _isNullable;
            PclStatementInfo.ItemBooleanValues _mayBeNull;
            PclStatementInfo.ItemBooleanValues _isSearchable;
            PclStatementInfo.ItemBooleanValues _isWritable;
            UInt16 _dataType;
            UInt16 _udtIndicator;
            string _udtTypeName;
            string _miscInfo;
            UInt64 _maxDataLengthInBytes;
            UInt16 _numberOfDigits;
            UInt16 _numberOfIntervalDigits;
            UInt16 _numberOfFractionalDigits;
            Byte _characterSetCode;
            UInt64 _maxNumberOfCharacters;
            PclStatementInfo.ItemBooleanValues _isCaseSensitive;
            PclStatementInfo.ItemBooleanValues _isSigned;
            PclStatementInfo.ItemBooleanValues _isKeyColumn;
            PclStatementInfo.ItemBooleanValues _isUnique;
            PclStatementInfo.ItemBooleanValues _isExpression;
            PclStatementInfo.ItemBooleanValues _isSortable;
            // define the rest in case we are connected to a 14.xx database
            Byte _spParameterDirection;
            UInt16 _structDepth;
            Byte _temporalType;
            string _udtAttributeName;
            UInt16 _serverDataType;
            string _catalogName;
            //----End----- Parameter Fields in TD 14.xx format

            public void Read(ParcelReader reader)
            {
                // As in the limited item, the layout type was consumed by the caller.
                // startPosition marks the first byte counted by _itemLengthInBytes, so every later
                // remaining-bytes check is the item length minus the bytes consumed since here.
                _itemContentType = (PclStatementInfo.ItemContentType)reader.ReadUInt16();
                _itemLengthInBytes = reader.ReadUInt16();
                UInt32 startPosition = reader.Position;

                _databaseName = ReadString(reader);
                _procedureOrTableName = ReadString(reader);
                _columnOrParameterName = ReadString(reader);
                _columnPositionInTable = reader.ReadUInt16();
                _asClauseName = ReadString(reader);
                _title = ReadString(reader);
                _format = ReadString(reader);
                _defaultValue = ReadString(reader);
                _isIdentityColumn = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _isDefinitelyWritable = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _isNullable = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _mayBeNull = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _isSearchable = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _isWritable = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _dataType = reader.ReadUInt16();
                _udtIndicator = reader.ReadUInt16();
                _udtTypeName = ReadString(reader);
                _miscInfo = ReadString(reader);
                _maxDataLengthInBytes = reader.ReadUInt64();
                _numberOfDigits = reader.ReadUInt16();
                _numberOfIntervalDigits = reader.ReadUInt16();
                _numberOfFractionalDigits = reader.ReadUInt16();
                _characterSetCode = reader.ReadByte();
                _maxNumberOfCharacters = reader.ReadUInt64();
                _isCaseSensitive = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _isSigned = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _isKeyColumn = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _isUnique = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _isExpression = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();
                _isSortable = (PclStatementInfo.ItemBooleanValues)reader.ReadByte();

                // The optional group needs at least 8 bytes: 1 + 2 + 1 + a 2-byte string length
                // (for an empty name) + 2. More than 7 remaining bytes therefore means the group
                // fits; for example, with exactly 8 left the group is read and 0 remain.
                if (_itemLengthInBytes - (reader.Position - startPosition) > 7)
                {
                    // Define the rest in case we are communicating with a 14.xx database
                    _spParameterDirection = reader.ReadByte();
                    _structDepth = reader.ReadUInt16();
                    _temporalType = reader.ReadByte();
                    _udtAttributeName = ReadString(reader);
                    _serverDataType = reader.ReadUInt16();
                }

                // Now check if there is enough data left in the parcel to read the rest of the item
                if (_itemLengthInBytes - (reader.Position - startPosition) > 0)
                {
                    // The count is followed by that many 8-byte elements, which are skipped
                    // unread; for example, a count of 3 skips 24 bytes.
                    UInt32 next = reader.ReadUInt16();
                    reader.Skip(next * 4 * 2); // 4 columns with 2 bytes each per element
                }

                // A catalog name needs at least its 2-byte length prefix, hence the test for more
                // than 1 remaining byte.
                if (_itemLengthInBytes - (reader.Position - startPosition) > 1)
                {
                    _catalogName = ReadString(reader);
                }

                // Skips any trailing bytes not read above so the reader lands on the next item;
                // when everything was consumed this skips zero bytes.
                reader.Skip(_itemLengthInBytes - (reader.Position - startPosition));
            }

            /// <summary>
            /// Copies the fields into dictionaries keyed by property, running the flag bytes
            /// through ConvertToBoolean. It also adds three session options from the context, so
            /// each Metadata records those session settings alongside the item's own fields.
            /// </summary>
            public Metadata ConvertToMetadata(WpSessionContext ctx)
            {
                var integerProperties = new Dictionary<Metadata.IntegerProperty, UInt64?>();
                var booleanProperties = new Dictionary<Metadata.BooleanProperty, bool?>();
                var stringProperties = new Dictionary<Metadata.StringProperty, string>();
                var sessionOptionProperties = new Dictionary<Metadata.SessionOptionProperty, bool?>();

                stringProperties[Metadata.StringProperty.DatabaseName] = _databaseName;
                stringProperties[Metadata.StringProperty.TableOrProcedureName] = _procedureOrTableName;
                stringProperties[Metadata.StringProperty.ColumnOrParameterName] = _columnOrParameterName;
                integerProperties[Metadata.IntegerProperty.ColumnPositionInTable] = _columnPositionInTable;
                stringProperties[Metadata.StringProperty.AsClauseName] = _asClauseName;
                stringProperties[Metadata.StringProperty.Title] = _title;
                stringProperties[Metadata.StringProperty.Format] = _format;
                stringProperties[Metadata.StringProperty.DefaultValue] = _defaultValue;
                booleanProperties[Metadata.BooleanProperty.IsIdentityColumn] = ConvertToBoolean(_isIdentityColumn);
                booleanProperties[Metadata.BooleanProperty.IsDefinitelyWritable] = ConvertToBoolean(_isDefinitelyWritable);
                booleanProperties[Metadata.BooleanProperty.IsNullable] = ConvertToBoolean(_isNullable);
                booleanProperties[Metadata.BooleanProperty.MaybeNull] = ConvertToBoolean(_mayBeNull);
                booleanProperties[Metadata.BooleanProperty.IsSearchable] = ConvertToBoolean(_isSearchable);
                booleanProperties[Metadata.BooleanProperty.IsWritable] = ConvertToBoolean(_isWritable);
                integerProperties[Metadata.IntegerProperty.DataType] = _dataType;
                integerProperties[Metadata.IntegerProperty.UdtIndicator] = _udtIndicator;
                stringProperties[Metadata.StringProperty.FullyQualifiedUdtName] = _udtTypeName;
                stringProperties[Metadata.StringProperty.DataTypeMiscInfo] = _miscInfo;
                integerProperties[Metadata.IntegerProperty.MaxDataLengthInBytes] = _maxDataLengthInBytes;
                integerProperties[Metadata.IntegerProperty.TotalNumberOfDigits] = _numberOfDigits;
                integerProperties[Metadata.IntegerProperty.IntervalDigits] = _numberOfIntervalDigits;
                integerProperties[Metadata.IntegerProperty.FractionalDigits] = _numberOfFractionalDigits;
                integerProperties[Metadata.IntegerProperty.CharacterSetCode] = _characterSetCode;
                integerProperties[Metadata.IntegerProperty.MaxNumberOfCharacters] = _maxNumberOfCharacters;
                booleanProperties[Metadata.BooleanProperty.IsCaseSensitive] = ConvertToBoolean(_isCaseSensitive);
                booleanProperties[Metadata.BooleanProperty.IsSigned] = ConvertToBoolean(_isSigned);
                booleanProperties[Metadata.BooleanProperty.IsKey] = ConvertToBoolean(_isKeyColumn);
                booleanProperties[Metadata.BooleanProperty.IsUnique] = ConvertToBoolean(_isUnique);
                booleanProperties[Metadata.BooleanProperty.IsExpression] = ConvertToBoolean(_isExpression);
                booleanProperties[Metadata.BooleanProperty.IsSortable] = ConvertToBoolean(_isSortable);
                integerProperties[Metadata.IntegerProperty.TemporalType] = _temporalType;
                integerProperties[Metadata.IntegerProperty.ServerDataType] = _serverDataType;
                stringProperties[Metadata.StringProperty.CatalogName] = _catalogName;

                // Session Options
                sessionOptionProperties[Metadata.SessionOptionProperty.EnableTdDateTime] = ctx[WpSessionContext.SessionOptions.EnableTdDateTime] ;
                sessionOptionProperties[Metadata.SessionOptionProperty.EnableTdDecimal] = ctx[WpSessionContext.SessionOptions.EnableTdDecimal];
                sessionOptionProperties[Metadata.SessionOptionProperty.EnableTdIntervals] = ctx[WpSessionContext.SessionOptions.EnableTdIntervals];

                return new Metadata(integerProperties, stringProperties, booleanProperties, sessionOptionProperties);
            }

            /// <summary>
            /// Strings are length-prefixed, and a zero length yields null rather than an empty
            /// string, so absent names appear as null in Metadata.
            /// </summary>
            static string ReadString(ParcelReader reader)
            {
                UInt16 length = reader.ReadVarCharLength();

                if (length > 0)
                {
                    return reader.ReadString(length);
                }

                return null;
            }

            /// <summary>
            /// Maps the 'Y', 'N' and 'U' byte codes to true, false and null; any other byte value
            /// is also returned as null.
            /// </summary>
            static bool? ConvertToBoolean(PclStatementInfo.ItemBooleanValues value)
            {
                switch (value)
                {
                    case PclStatementInfo.ItemBooleanValues.No:
                        return false;

                    case PclStatementInfo.ItemBooleanValues.Yes:
                        return true;

                    case PclStatementInfo.ItemBooleanValues.Undefined:
                    default:
                        return null;
                }
            }

            public ItemContentType ItemContentType => _itemContentType;
        }

        /// <summary>
        /// End-of-list marker made of the layout type, content type and a zero item length: 6 bytes
        /// in all, with no body.
        /// </summary>
        struct ItemLayoutEndOfList : IParcelWrite
        {
            PclStatementInfo.ItemContentType _contentType;

            /// <summary>
            /// The caller consumed the layout type; the content type is kept, and the length is
            /// read and discarded.
            /// </summary>
            public void Read(ParcelReader reader)
            {
                _contentType = (PclStatementInfo.ItemContentType)reader.ReadUInt16();
                reader.ReadUInt16(); // length is always 0 for end of list
            }

            public UInt32 GetMaxLength(ParcelWriter writer)
            {
                return TotalLength;
            }

            /// <summary>
            /// Writes the content type captured by Read.
            /// </summary>
            public UInt32 Write(ParcelWriter writer)
            {
                return Write(_contentType, writer);
            }

            /// <summary>
            /// Static form used by PclStatementInfo.Write, which has no instance of this struct.
            /// </summary>
            public static UInt32 Write(ItemContentType contentType, ParcelWriter writer)
            {
                UInt32 length = 0;
                length += writer.WriteInt16((short)ItemLayoutType.EndOfList);
                length += writer.WriteInt16((short)contentType);
                length += writer.WriteInt16((short)0);
                return length;
            }

            public static UInt32 TotalLength
            {
                get
                {
                    return 6;
                }
            }
        }

        /// <summary>
        /// Statistics item. The caller consumed the layout type; Read skips the statistic type,
        /// reads the 8-byte double and then skips any bytes left in the declared length, keeping
        /// the reader aligned.
        /// </summary>
        struct ItemLayoutStatistic
        {
            double _statistic;

            public void Read(ParcelReader reader)
            {
                // skip statistic type, it is always estimated time
                reader.ReadUInt16();
                UInt16 length = reader.ReadUInt16();

                UInt32 startPosition = reader.Position;
                _statistic = reader.ReadDouble();

                reader.Skip(length - (reader.Position - startPosition));
            }
        }

        const short ITEM_HEADER_LENGTH = 6;
        /// <summary>
        /// Size of one outgoing limited item: a 6-byte header plus a 16-byte body.
        /// </summary>
        public const short BYTES_PER_PARAMETER = 22;

        ParcelHeader _headerType;
        /// <summary>
        /// Set only by the parameter-array constructor, so Write and GetMaxLength apply only to
        /// instances built from parameters.
        /// </summary>
        TeraTypeBase[] _parameters;
        /// <summary>
        /// Created only by the reader constructor, so Add, StatementMetadata and TeraTypes work on
        /// parsed instances.
        /// </summary>
        List<Metadata> _columnMetadata;
        List<Metadata> _parameterMetadata;
        WpSessionContext _sessionCtx;
        StatementMetadata _stmtMetadata;

        /// <summary>
        /// Assigns a process-wide id the first time it is read, drawing on a shared counter.
        /// Interlocked.Increment keeps ids distinct across threads, and because the counter starts
        /// at 0 the first id is 1, so 0 means not yet assigned. The id tags the trace log entries.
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

        static int s_objectId;
        int _objectId;

        /// <summary>
        /// Layout code at the start of each item; by implicit numbering Full = 1, Limited = 2,
        /// Statistics = 3 and EndOfList = 4.
        /// </summary>
        enum ItemLayoutType : ushort
        {
            Full = 1,
            Limited,
            Statistics,
            EndOfList,
        };

        /// <summary>
        /// Three-state flags sent as single ASCII characters.
        /// </summary>
        enum ItemBooleanValues : byte
        {
            Yes = (byte)'Y',
            No = (byte)'N',
            Undefined = (byte)'U',
        };

        /// <summary>
        /// Content type that follows the layout code; the reader constructor uses it to route full
        /// items into column or parameter metadata.
        /// </summary>
        enum ItemContentType : short
        {
            // Live Parcel Items (Common)
            Parameter = 1,
            Column = 2,
            Summary = 3,
            AuthGeneratedKey = 4,
            // Live Parcel Items (Stored Procedure Specific)
            StoredProcedureOutput = 5,
            StoredProcedureColumn = 6,
            // Statement Estimate
            EstimatedStatementProcessingTime = 7,
            // For Lazy LOBs
            ParameterValue = 8
        };

        /// <summary>
        /// Builds an outgoing instance for the given parameter values. A null or empty array is
        /// rejected with ArgumentNullException, so Write always emits at least one limited item.
        /// </summary>
        public PclStatementInfo(TeraTypeBase[] parameters, ParcelHeader headerType)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(PclStatementInfo), "public " + nameof(PclStatementInfo) + "(TeraTypeBase[] parameters, ParcelHeader headerType)", ObjectId, "parameters.Length={0} headerType={1}", parameters?.Length, headerType);

            if ((parameters == null) || (parameters.Length == 0))
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(parameters)));
            }

            _parameters = parameters;
            _headerType = headerType;

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(PclStatementInfo), "public " + nameof(PclStatementInfo) + "(TeraTypeBase[] parameters, ParcelHeader headerType)", ObjectId, string.Empty);
        }

        /// <summary>
        /// Parses an incoming parcel body. One instance of each nested item struct is created and
        /// reused for every item of its kind, and each Read overwrites the previous item's values.
        /// </summary>
        public PclStatementInfo(ParcelReader reader, WpSessionContext ctx)
        {
            _sessionCtx = ctx;
            _columnMetadata = new List<Metadata>();
            _parameterMetadata = new List<Metadata>();

            PclStatementInfo.ItemLayoutFullContent itemFull = new PclStatementInfo.ItemLayoutFullContent();
            PclStatementInfo.ItemLayoutEndOfList itemEndOfList = new PclStatementInfo.ItemLayoutEndOfList();
            PclStatementInfo.ItemLayoutStatistic itemStatistic = new PclStatementInfo.ItemLayoutStatistic();
            PclStatementInfo.ItemLayoutLimitedContent itemLimited = new PclStatementInfo.ItemLayoutLimitedContent();

            UInt32 startPosition = reader.Position;
            // Loops until the bytes consumed since startPosition reach the body length reported by
            // the reader; each item's Read leaves the reader at the start of the next item.
            while (reader.BodyLength - (reader.Position - startPosition) > 0)
            {
                // Each item starts with its layout type, read here; the item structs read from the
                // content type onward.
                ItemLayoutType layoutType = (ItemLayoutType)reader.ReadUInt16();

                switch (layoutType)
                {
                    case ItemLayoutType.Full:
                        itemFull.Read(reader);
                        // Column, generated-key and stored-procedure column or output items
                        // describe result columns, and Parameter items describe statement
                        // parameters. A Summary item raises TdException, and any other content
                        // type is read and dropped.
                        if ((itemFull.ItemContentType == ItemContentType.Column) ||
                            (itemFull.ItemContentType == ItemContentType.AuthGeneratedKey) ||
                            (itemFull.ItemContentType == ItemContentType.StoredProcedureColumn) ||
                            (itemFull.ItemContentType == ItemContentType.StoredProcedureOutput))
                        {
                            // ConvertToMetadata copies the struct's current values into a new
                            // Metadata, so later reads into the same struct do not change it.
                            _columnMetadata.Add(itemFull.ConvertToMetadata(ctx));
                        }
                        else if (itemFull.ItemContentType == ItemContentType.Parameter)
                        {
                            _parameterMetadata.Add(itemFull.ConvertToMetadata(ctx));
                        }
                        else
                        if (itemFull.ItemContentType == ItemContentType.Summary)
                        {
                            throw UtlTrace.TraceException(new TdException(StringTable.SKEY_TdDataReaderInvalidResponseSequenceWithClause));
                        }

                        break;

                    case ItemLayoutType.EndOfList:
                        // An end-of-list item does not stop the loop; parsing continues while body
                        // bytes remain.
                        itemEndOfList.Read(reader);
                        break;

                    // Statistics items are read to keep the reader aligned; their value is not
                    // stored on this instance.
                    case ItemLayoutType.Statistics:
                        itemStatistic.Read(reader);
                        break;

                    case ItemLayoutType.Limited:
                        // Limited items are read to keep the reader aligned and add no metadata.
                        itemLimited.Read(reader);
                        // The following statement should never hit--just protection for unknown future.
                        if (itemFull.ItemContentType == ItemContentType.Summary)
                        {
                            throw UtlTrace.TraceException(new TdException(StringTable.SKEY_TdDataReaderInvalidResponseSequenceWithClause));
                        }
                        break;
                }
            }
        }

        private PclStatementInfo()
        {
        }

        /// <summary>
        /// Built on first access from the column and parameter lists, then cached and returned on
        /// later calls.
        /// </summary>
        public StatementMetadata StatementMetadata => _stmtMetadata ?? (_stmtMetadata = new StatementMetadata(_columnMetadata, _parameterMetadata));  // Lazy Set

        /// <summary>
        /// Recomputed on every access from the column metadata and the session context.
        /// </summary>
        public TeraTypeBase[] TeraTypes => TeraTypeFactory.GetTeraTypes(_columnMetadata, _sessionCtx);

        /// <summary>
        /// Uses the same body-length formula as the header that Write emits.
        /// </summary>
        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, GetParcelBodyLength());
        }

        /// <summary>
        /// The output is the parcel header, one limited item per parameter in array order, then an
        /// end-of-list item. For example, 2 parameters give a body of 2 × 22 + 6 = 50 bytes.
        /// </summary>
        public uint Write(ParcelWriter writer)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(PclStatementInfo), "public UInt32 " + nameof(Write) + "(ParcelWriter writer)", ObjectId);

            UInt32 length = 0;
            // write the parcel we would receive from the server
            length += Parcel.Write(writer, _headerType, ParcelFlavor.StatementInfo, GetParcelBodyLength());

            foreach (TeraTypeBase type in _parameters)
            {
                length += PclStatementInfo.ItemLayoutLimitedContent.Write(type, writer);
            }

            length += PclStatementInfo.ItemLayoutEndOfList.Write(PclStatementInfo.ItemContentType.ParameterValue, writer);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(PclStatementInfo), "public UInt32 " + nameof(Write) + "(ParcelWriter writer)", ObjectId, string.Empty);

            return length;
        }

        /// <summary>
        /// Appends another parsed parcel's column and parameter metadata after this instance's,
        /// keeping their order. Both instances must come from the reader constructor, because only
        /// that constructor creates the lists.
        /// </summary>
        public void Add(PclStatementInfo parcel)
        {
            // Join the meta data returned from the parcel with the metadata in this instance.
            _columnMetadata.AddRange(parcel._columnMetadata);
            _parameterMetadata.AddRange(parcel._parameterMetadata);
        }

        /// <summary>
        /// The body is 22 bytes per parameter plus 6 for the end-of-list item; for example, 3
        /// parameters give 66 + 6 = 72.
        /// </summary>
        UInt32 GetParcelBodyLength()
        {
            return (UInt32)(_parameters.Length * PclStatementInfo.ItemLayoutLimitedContent.TotalLength) + PclStatementInfo.ItemLayoutEndOfList.TotalLength;
        }

        /// <summary>
        /// Factory with the reader and session context signature; the context is passed on so full
        /// items can record session options.
        /// </summary>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclStatementInfo(reader, sessionContext);
        }
    }
}
