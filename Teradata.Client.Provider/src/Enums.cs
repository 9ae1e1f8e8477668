namespace Teradata.Client.Provider
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    ///     This enum represents the different configuration properties sent from the
    ///     engine/gateway via the ClientConfig parcel. The values are to specific bits
    ///     in a 16-bit word. So PridevikVersion is bit 2.
    /// </summary>
    internal enum ConfigFeatureFlavor : ushort
    {
        /// <summary>
        ///     This bit is used to indicate whether the engine/gateway supports receiving the client version string
        /// </summary>
        ClientVersion = 0x0001,

        /// <summary>
        ///     This bit is used to indicate whether the engine/gateway supports PRIDEVIK
        /// </summary>
        PridevikVersion = 0x0002,

        /// <summary>
        ///     This bit is used to indicate whether ClientConfig contains control data
        /// </summary>
        ClientConfigControlData = 0x0004,

        /// <summary>
        ///     This bit is used to indicate that SecurityPolicyExtension in ClientConfigControlData is enabled
        /// </summary>
        SecurityPolicyExtension = 0x0008
    }

    /// <summary>
    ///     This enum represents the different versions of the Teradata DBS engine.
    /// </summary>
    internal enum DbsVersion
    {
        /// <summary>
        /// Numbering starts at 1, and each later member takes the next value. Inserting or
        /// reordering members shifts every value after that point.
        /// </summary>
        Ver41 = 1,
        Ver50,
        Ver51,
        Ver60,
        Ver61,
        Ver62,
        Ver12,
        Ver13,
        Ver13_10,
        Ver14,
        Ver14_10,
        Ver15,
        Ver15_10,
        Ver16
    }

    /// <summary>
    ///     This enum represents the different ExeContext types that is used for recovery-reconnect purposes.
    /// </summary>
    internal enum ExeContextType
    {
        /// <summary>
        /// Values are implicit from 0, so the order of members fixes their numbers.
        /// </summary>
        OpenConnection,
        DefaultRetryFaultNoNotify,
        DefaultRetryFaultNotify,
        MultiplyIntervalRetryFaultNotify,
        AdditionIntervalRetryFaultNotify,
        FixedRetryNoFaultNoNotify,
        Off
    };

    /// <summary>
    ///     This enum represents the different Error Sources.
    /// </summary>
    internal enum ErrorSource
    {
        Provider,
        Teradata,
        Socket,
        Pridevik     // authentication plugins
    }

    /// <summary>
    ///     This enum represents the different log message components that telemetry can log.
    /// </summary>
    internal enum LogComponent
    {
        MessageData,
        Command,
        Connection,
        DataAdapter,
        DataReader,
        TdError,
        Exception,
        Lobs,
        Parameter,
        Transaction,
        TdTypes,
        Session,
        SchemaCollections,
        SocketsDNS, // This is for generic Socket component
        EntityProvider,
    }


    /// <summary>
    ///     This enum represents the different multi-byte coding for character
    ///     used to parse DBC Meta Data.
    /// </summary>
    internal enum MetaCharacterSetCode
    {
        Undefined,
        Latin,
        Unicode,
        KanjiSjis,
        Graphic,
        Kanji1,
    }

    /// <summary>
    ///     This enum represents the different meta temporal types
    /// </summary>
    internal enum MetaTemporalType
    {
        NonTemporal,            // the table, view, macro contains no temporal column
        ValidTime,              // the table, view, macro contains a valid time column
        TransactionTime,        // the table, view, maco contains a transaction time column
        Undefined = 0xFF
    }

    /// <summary>
    ///     This enum represents the different user defined type indicator codes
    /// </summary>
    internal enum MetaUdtIndicator
    {
        Structured = 1,     // a structured UDT
        Distinct,           // a distinct UDT
        Internal,           // a predefined UDT
        Undefined = 0,
    }

    /// <summary>
    ///     This enum represents the different Network Parcel Protocol flavors.
    ///     The Flavor values are defined in the byte version of the value.
    ///     So FieldMode and StatementInfo are really codified on the wire as 0x0d00 and 0xa900.
    /// </summary>
    internal enum ParcelFlavor:ushort
    {
        /// <summary>
        /// These are wire codes, so a value must not change or be reused for another flavor.
        /// </summary>
        NoFlavor = 0x00,
        Request = 0X01,
        RunStartup = 0x02,
        Data = 0X03,
        Response = 0x04,
        KeepResponse = 0x05,
        Abort = 0x06,
        Cancel = 0x07,
        Success = 0x08,
        Failure = 0x09,
        Record = 0x0a,
        EndStatement = 0x0b,
        EndRequest = 0x0c,
        FieldModeRequest = 0x0d,
        FieldModeRunStartup = 0x0e,
        Value = 0x0f,
        NullValue = 0x10,
        Ok = 0x11,
        Field = 0x12,
        NullField = 0x13,
        TitleStart = 0x14,
        TitleEnd = 0x15,
        FormatStart = 0x16,
        FormatEnd = 0x17,
        SizeStart = 0x18,
        SizeEnd = 0x19,
        Size = 0x1a,
        RecordStart = 0x1b,
        RecordEnd = 0x1c,
        Prompt = 0x1d,
        EndPrompt = 0x1e,
        Rewind = 0x1f,
        NOP = 0x20,
        With = 0x21,
        Position = 0x22,
        EndWith = 0x23,
        Logon = 0x24,
        Logoff = 0x25,
        Run = 0x26,
        RunResponse = 0x27,
        UcAbort = 0x28,
        HostStart = 0x29,
        Config = 0x2a,
        ConfigResponse = 0x2b,
        Status = 0x2c,
        IfpSwitch = 0x2d,
        PostionStart = 0x2e,
        PostionEnd = 0x2f,
        BulkResponse = 0x30,
        Error = 0x31,
        Date = 0x32,
        Row = 0x33,
        FieldStatus = 0x43,
        IndicatorData = 0x44,
        IndicatorRequest = 0x45,
        DataInfo = 0x47,
        IvRunStartup = 0x48,
        Options = 0x55,
        PrepInfo = 0x56,
        Connect = 0x58,
        Lsn = 0x59,
        Assign = 0x64,
        AssignResp = 0x65,
        ErrorCnt = 0x69,
        SessInfo = 0x6A,
        SessInfoResp = 0x6B,
        SessOpt = 0x72,
        VoteRequest = 0x73,
        VoteTerm = 0x74,
        Commit2PC = 0x75,
        Abort2PC = 0x76,
        Forget2PB = 0x77,
        CursorHost = 0x78,
        CursorDbc = 0x79,
        Flagger = 0x7a,
        PrepInfoX = 0x7D,
        MultiTsr = 0x80,
        SpOptions = 0x81,
        SsoAuthReq = 0x82,
        SsoAuthResp = 0x83,
        SsoReq = 0x84,
        SsoDomain = 0x85,
        SsoResp = 0x86,
        SsoAuthInfo = 0x87,
        UserNameReq = 0x88,
        UserNameResp = 0x89,
        MultipartData = 0x8c,
        EndMultipartData = 0x8d,
        MultipartIndicData = 0x8e,
        EndMultipartIndicData = 0x8f,
        MultipartRecord = 0x90,
        EndMultipartRecord = 0x91,
        DataInfoX = 0x92,
        MultipartRunStartup = 0x93,
        MultipartRequest = 0x94,
        ElicitDataMailbox = 0x95,
        ElicitData = 0x96,
        ElicitFile = 0x97,
        ElicitDataReceived = 0x98,
        BigResp = 0x99,
        BigKeepResp = 0x9A,
        SetPosition = 0x9D,
        RowPosition = 0x9E,
        OffsetPosition = 0x9F,
        ErrorInfo = 0xa4,
        GatewayConfig = 0xa5,
        ClientConfig = 0xa6,
        AuthMechanism = 0xa7,
        StatementInfo = 0xa9,
        StatementInfoEnd = 0xaa,
        ResultSet = 0xac,
        ClientAttribute = 0xbd,
        LogonData = 0xbe,
        StatementError = 0xc0,
        SessionStatusResponse = 0xc3,
        ContinueContext = 0xc4,
        ControlDataStart = 0xc5,
        ControlDataEnd = 0xc6,
        RecoverableProtocol = 0xc8,
        Redrive = 0xc9,
        AcknowledgementRequested = 0xca,
        // RNP is no longer supported. Use new recovery value introduced for Redrive functionalty.
        // Redrive is an enchancement of RNP functionality.
        RedriveSupported = 0xcc,
        StatementStatus = 0xcd,
        SecurityPolicy = 0xce,
        RecoverableNPSupported = 0xd6,
        SlobDataStart = 0xdc,
        SlobData = 0xdd,
        SlobDataEnd = 0xde,
        OAuthTokens = 0xe4,

        // Other names the parcel classes use for the flavors above
        ABORT = Abort,
        CANCEL = Cancel,
        UCABORT = UcAbort,
        ConfigParcelReturn = ConfigResponse,
        PreparedStatementInfo = PrepInfo,
        AssignParcelReturn = AssignResp,
        PreparedStatementInfoX = PrepInfoX,
        SPOptions = SpOptions,
        SsoAuthMechReq = SsoAuthReq,
        SsoAuthResponse = SsoAuthResp,
        SsoResponse = SsoResp,
        AuthenticationMechanism = AuthMechanism,
        ContinueRequest = ContinueContext,
        AckResponse = AcknowledgementRequested,
        MergeBlockRequest = SecurityPolicy,
        RecoverableNPDecimal = RecoverableNPSupported,
    }

    /// <summary>
    ///     This enum represents the two different Parcel headers. The Standard versus Alternate conventions.
    ///     It is held in the Parcel Header structure so the parcels can be serialized and deserialized.
    /// </summary>
    internal enum ParcelHeader:ushort
    {
        /// <summary>
        /// Alternate sets only the top bit of the 16-bit word. Standard leaves it clear.
        /// </summary>
        Standard = 0x0000,
        Alternate = 0x8000
    }

    /// <summary>
    ///     This enum represents the two different PclGatewayConfigExt values:
    ///     A client tells the Gateway via a GatewayRequest parcel that it wants
    ///     to receive self-defining parcels or not using one of the enum values below.
    ///     This bit goes into the upper 31 bits of Option_TPT of GatewayRequest parcels.
    /// </summary>
    internal enum PclGatewayConfigExt:uint
    {
        /// <summary>
        /// Only bit 0 is defined here. SelfDefining asks the gateway for self-defining parcels.
        /// </summary>
        None = 0,
        SelfDefining = 1,
    }

    /// <summary>
    ///     This enum represents the different behaviors surrounding recovery from
    ///     a reset of the communications channel with the Teradata DBS.
    /// </summary>
    internal enum Recovery
    {
        /// <summary>
        /// Values start at 1. RNP is kept so existing settings still parse, but it maps to Redrive
        /// behavior.
        /// </summary>
        Off = 0x1,
        Default = 0x2,
        RNP = 0x3, // obsolete, now represents Redrive functionality
        Redrive = 0x4
    }

    /// <summary>
    ///     This enum represents the different possible states of a Request/RunStartup/Run/MoreData
    ///     message sent to the Database or Gateway.
    /// </summary>
    internal enum RequestState
    {
        /// <summary>
        /// Each state is a distinct power of two, so states can be combined and tested as bit
        /// flags.
        /// </summary>
        Active = 0x1,               // waiting for a response from GW or DBS
        ElicitingData = 0x2,        // sending ElicitData Response to GW/DBS
        Succeeded = 0x4,            //   ""
        Failed = 0x8,               //   ""
        Errored = 0x10,             //   ""
        Aborting = 0x20,            //   ""
        Closed = 0x40,              // a "close statement" will set this so it can be unprepared on the engine.
        Postioning = 0x80,
        Initialized = 0x100
    }

    /// <summary>
    /// This enumerates the SSL CRC (Certificate Revocation List) settings
    /// </summary>
    internal enum SslCRC
    {
        Allow,
        Require
    }

    /// <summary>
    /// This enumerates the SSL Modes
    /// </summary>
    internal enum SslMode
    {
        Disable,
        Allow,
        Prefer,
        Require,
        VerifyCA,
        VerifyFull
    }

    internal static class SslProtocolsExtensions
    {
        /// <summary>
        /// 0x3000 is the SslProtocols bit for TLS 1.3, cast from a number because .NET Framework
        /// 4.6.2 defines no named member for it.
        /// </summary>
        public const System.Security.Authentication.SslProtocols Tls13 = (System.Security.Authentication.SslProtocols)0x3000;
    }

    /// <summary>
    ///     This enum represents return status of an Individual Request in a Multi Request.
    /// </summary>
    internal enum StatementStatus : ushort
    {
        Success,
        Error,
        Failure,
        StatementError
    }

    /// <summary>
    ///     This enumerate represents the begin and end synchronization sequences state information.
    /// </summary>
    internal enum SynchronizationState
    {
        /// <summary>
        /// Undefined is -1, so it never collides with the sequence markers 1 and 2.
        /// </summary>
        Undefined = -1,
        Begin = 0x01,  // simulates TclSyncSequenceBegin definition
        End = 0x02     // simulates TclSyncSequenceEnd definition
    }

    /// <summary>
    ///     This enumerate represents the different type of Teradata database
    ///     types.
    /// </summary>
    [Serializable()]
    public enum TdType
    {
        /// <summary>
        /// Codes step by 10 (0x0A) and are public values, so existing numbers must stay fixed when
        /// types are added.
        /// </summary>
        BigInt                      = 0x5A,
        Blob                        = 0x64,
        Byte                        = 0x6E,
        ByteInt                     = 0x78,
        Char                        = 0x82,
        Clob                        = 0x8C,
        Date                        = 0x96,
        Decimal                     = 0xA0,
        Double                      = 0xAA,
        Graphic                     = 0xB4,
        Integer                     = 0xBE,
        IntervalDay                 = 0xC8,
        IntervalDayToHour           = 0xD2,
        IntervalDayToMinute         = 0xDC,
        IntervalDayToSecond         = 0xE6,
        IntervalHour                = 0xF0,
        IntervalHourToMinute        = 0xFA,
        IntervalHourToSecond        = 0x0104,
        IntervalMinute              = 0x010E,
        IntervalMinuteToSecond      = 0x0118,
        IntervalSecond              = 0x0122,
        IntervalYear                = 0x012C,
        IntervalYearToMonth         = 0x0136,
        IntervalMonth               = 0x0140,
        SmallInt                    = 0x014A,
        Time                        = 0x0154,
        TimeWithZone                = 0x015E,
        Timestamp                   = 0x0168,
        TimestampWithZone           = 0x0172,
        VarByte                     = 0x017C,
        VarChar                     = 0x0186,
        VarGraphic                  = 0x0190,

        PeriodDate                  = 0x019A,
        PeriodTime                  = 0x01A4,
        PeriodTimestamp             = 0x01B8,
        PeriodTimestampWithTimeZone = 0x01C2,
        /// <summary>
        /// PeriodTimeWithTimeZone (0x01AE) is listed out of order, but its value falls between
        /// PeriodTime and PeriodTimestamp.
        /// </summary>
        PeriodTimeWithTimeZone      = 0x01AE,

        /// <summary>
        /// AnyType uses 0xFFFF so it stays clear of every concrete type code.
        /// </summary>
        AnyType                     = 0xFFFF,

        Number                      = 0x01CC,
        Xml                         = 0x01E0,
        Json                        = 0x01F4
    }

    /// <summary>
    ///     An enumeration of command status.
    /// </summary>
    internal enum TeraCommandStatus
    {
        NotExecuted = 0,

        Successful ,
        SuccessfulWithZeroRow,

        Error,

        Rolledback
    }

    /// <summary>
    ///     This enumeration represents the different ways to adjust
    ///     the native Teradata data types.
    /// </summary>
    internal enum TeraDataTypeAdjustment: ushort
    {
            /// <summary>
            /// Values 0 and 1 are for normal columns. Parameter adjustments start at 0x1F4 (500),
            /// so InputOutputParameter is 501 and OutputParameter is 502.
            /// </summary>
            None = 0,
            Null,
            // used by stored procedures
            InputParameter = 0x1F4,
            InputOutputParameter,
            OutputParameter,
    }

    /// <summary>
    ///     This class is designed to be used as a container for all of the known
    ///     Help columns and their implied ordinal positions. Given that the known
    ///     fields rarely change we use this to represent all of the know columns.
    /// </summary>
    internal static class TeraHelpColumns
    {
        // We use const rather than readonly in this case
        // so we can take advantage of C#'s constant propagation
        public const String ColumnName = "Column Name";
        /// <summary>
        /// Each ordinal must equal the position of its column in the Help result. A column is
        /// looked up by both its name and its ordinal, so they must stay paired.
        /// </summary>
        public const Int32  ColumnNameOrdinal = 0;

        public const String Type = "Type";
        public const Int32  TypeOrdinal = 1;

        public const String Nullable = "Nullable";
        public const Int32  NullableOrdinal = 2;

        public const String Format = "Format";
        public const Int32  FormatOrdinal = 3;

        public const String MaxLength = "Max Length";
        public const Int32  MaxLengthOrdinal = 4;

        public const String DecimalTotalDigits = "Decimal Total Digits";
        public const Int32  DecimalTotalDigitsOrdinal = 5;

        public const String DecimalFractionalDigits = "Decimal Fractional Digits";
        public const Int32  DecimalFractionalDigitsOrdinal = 6;

        public const String RangeLow = "Range Low";
        public const Int32  RangeLowOrdinal = 7;

        public const String RangeHigh = "Range High";
        public const Int32  RangeHighOrdinal = 8;

        public const String UpperCase = "UpperCase";
        public const Int32  UpperCaseOrdinal = 9;

        public const String TableView = "Table/View?";
        public const Int32  TableViewOrdinal = 10;

        public const String Indexed = "Indexed?";
        public const Int32  IndexedOrdinal = 11;

        public const String Unique = "Unique?";
        public const Int32  UniqueOrdinal = 12;

        public const String Primary = "Primary?";
        public const Int32  PrimaryOrdinal = 13;

        public const String Title = "Title";
        public const Int32  TitleOrdinal = 14;

        public const String ColumnConstraint = "Column Constraint";
        public const Int32  ColumnConstraintOrdinal = 15;

        public const String CharType = "Char Type";
        public const Int32  CharTypeOrdinal = 16;

        public const String IdColType = "IdCol Type";
        public const Int32  IdColTypeOrdinal = 17;

        public const String UDTName = "UDT Name";
        public const Int32  UDTNameOrdinal = 18;

        public const string TemporalColumn = "Temporal Column";
        public const int    TemporalColumnOrdinal = 19;

        public const string CurrentValidTimeUnique = "Current ValidTime Unique";
        public const int    CurrentValidTimeUniqueOrdinal = 20;

        public const string SequencedValidTimeUnique = "Sequenced ValidTime Unique";
        public const int    SequencedValidTimeUniqueOrdinal = 21;

        public const string NonSequencedValidTimeUnique = "NonSequenced ValidTime Unique";
        public const int    NonSequencedValidTimeUniqueOrdinal = 22;

        public const string CurrentTransactionTimeUnique = "Current TransactionTime Unique";
        public const int    CurrentTransactionTimeUniqueOrdinal = 23;

        public const string PartitioningColumn = "Partitioning Column";
        public const int    PartitioningColumnOrdinal = 24;

        public const string ColumnPartitionNumber = "Column Partition Number";
        public const int    ColumnPartitionNumberOrdinal = 25;

        public const string ColumnPartitionFormat = "Column Partition Format";
        public const int    ColumnPartitionFormatOrdinal = 26;

        public const string ColumnPartitionAC = "Column Partition AC";
        public const int    ColumnPartitionACOrdinal = 27;

        public const string SecurityConstraint = "Security Constraint";
        public const int    SecurityConstraintOrdinal = 28;

        public const string Derived_UDTFieldType = "Derived_UDT";
        public const int    Derived_UDTFieldTypeOrdinal = 29;

        public const string DerivedUDTFieldID  = "Derived_UDTFieldID";
        public const int    DerivedUDTFieldIDOrdinal = 30;

        public const string ColumnDictionaryName = "Column Dictionary Name";
        public const int    ColumnDictionaryNameOrdinal = 31;

        public const string ColumnSQLName = "Column SQL Name";
        public const int    ColumnSQLNameOrdinal = 32;

        public const string ColumnNameUEscape = "Column Name UEscape";
        public const int    ColumnNameUEscapeOrdinal = 33;

        public const string DictionaryTitle = "Dictionary Title";
        public const int    DictionaryTitleOrdinal = 34;

        public const string SQLTitle = "SQL Title";
        public const int    SQLTitleOrdinal = 35;

        public const string TitleUEscape = "Title UEscape";
        public const int    TitleUEscapeOrdinal = 36;

        public const string UDTDatabaseDictionaryName = "UDT Database Dictionary Name";
        public const int    UDTDatabaseDictionaryNameOrdinal = 37;

        public const string UDTDatabaseSQLName = "UDT Database SQL Name";
        public const int    UDTDatabaseSQLNameOrdinal = 38;

        public const string UDTDatabaseNameUEscape = "UDT Database Name UEscape";
        public const int    UDTDatabaseNameUEscapeOrdinal = 39;

        public const string UDTDictionaryName = "UDT Dictionary Name";
        public const int    UDTDictionaryNameOrdinal = 40;

        public const string UDTSQLName = "UDT SQL Name";
        public const int    UDTSQLNameOrdinal = 41;

        public const string UDTNameUEscape = "UDT Name UEscape";
        public const int    UDTNameUEscapeOrdinal = 42;

        public const string WithoutOverlapsUnique = "Without Overlaps Unique";
        public const int    WithoutOverlapsUniqueOrdinal = 43;

        public const string StorageFormat = "Storage Format";
        public const int    StorageFormatOrdinal = 44;

        /// <summary>
        /// The name "SchemaName" differs from the constant name DatasetSchema. Lookups depend on
        /// the string, not on the identifier.
        /// </summary>
        public const string DatasetSchema = "SchemaName";
        public const int    DatasetSchemaOrdinal = 45;

        public const string InlineLength = "Inline Length";
        public const int    InlineLengthOrdinal = 46;

        public const string TransformLength = "Transform Length";
        public const int    TransformLengthOrdinal = 47;
    }

    /// <summary>
    ///     This enumeration represents the different character sets supported
    ///     during Session logon and DBS connections.
    /// </summary>
    internal enum TeraServerCharacterSet: ushort
    {
        /// <summary>
        /// These values are cast to ushort, and their order matches MetaCharacterSetCode.
        /// </summary>
        Undefined = 0,
        Latin,
        Unicode,
        KanjiSJIS,
        Graphic,
        Kanji1
    }
}
