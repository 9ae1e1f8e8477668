using System;
using System.Globalization;
using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The state of one session that the message, parcel and type layers consult: the features and
    /// limits the database reported (config response), the options taken from the connection
    /// string, the properties learned at logon, and the session character set.
    /// </summary>
    /// <remarks>
    /// The four nested enums key the indexers. A feature the database never reported reads false,
    /// a limit it never reported reads the default below, an option reads its connection string
    /// value, and a property reads null until the session sets it (ExportUnicode excepted).
    /// </remarks>
    internal class WpSessionContext
    {
        #region Enums

        /// <summary>
        /// What the database supports; set from the config response and by the session.
        /// </summary>
        internal enum DbsFeatures
        {
            AphRequest,
            AphResponse,
            ClientAttributes,
            ColumnsQV,
            DynamicResultSets,
            EONUnicodeVarChar128,
            EnhancedStatementStatus,
            ExtendedObjectNames,
            ExtendedResponse,
            GeneratedDataBehavior,
            InLineLobToServer,
            LargeDecimalBigInt,
            LogonSource,
            MultiPartLob,
            NumberType,
            OpenTableFormat,
            ParameterArrays,
            PeriodTypes,
            QueryBanding,
            RecoverableNetworkProtocol,
            Redrive,
            RelaxedSPCallArgs,
            SetIsolationLevel,
            SmartLobClientToServer,
            StatementIndependence,
            StatementInfoRequest,
            TrustedSession,
            UnityClientAttributes,
            VirtualSystemDictionary,
        }

        /// <summary>
        /// Sizes and counts the database allows; set from the config response.
        /// </summary>
        internal enum SessionLimits
        {
            DecimalPrecision,
            MaxBytesRequest,
            MaxDataParcelSize,
            MaxDecimalSize,
            MaxDispatcherSegments,
            MaxMultiTSRSegmentSize,
            MaxParamsRequest,
            MaxParcelSize,
            MaxRequestTextParcelSize,
            MaxRowsInIteratedRequest,
            MaxSlobParcelSize,
            NumberOfDSPSegment,
            ResponseBufferSize,
        }

        /// <summary>
        /// Client choices, from the connection string unless the session changes them.
        /// </summary>
        internal enum SessionOptions
        {
            AnsiSession,
            DataEncryption,
            EnableDateTimeOffset,
            EnableTdDateTime,
            EnableTdDecimal,
            EnableTdIntervals,
            EnableTdLobParameterValue,
            ReadAhead,
            UseEnhancedSchemaTable,
            UseLocalCatalog,
        }

        /// <summary>
        /// Text properties of the session, learned at logon.
        /// </summary>
        internal enum SessionProperty
        {
            CurrentDatabase,
            CurrentDatabaseSQLName,
            CurrentDatabaseUEscape,
            ExportUnicode,
            Version,
        }

        #endregion Enums

        #region Default limits

        // Used while the database has not reported the limit. A server without alternate parcel
        // headers takes requests of at most 64K, and a standard parcel header holds at most 64264
        // bytes with the header (Parcel.Write), so at most 64260 bytes of body.
        private const uint DefaultMaxBytesRequest = WpSessionConstants.REQUEST_BUF_64K;
        private const uint DefaultMaxParcelSize = 64260;
        private const uint DefaultMaxRequestTextParcelSize = 64260;
        // A data parcel limit of 64000 + 256 or less means 64K dispatcher segments
        // (TeraBatchMsgSizeCalculator).
        private const uint DefaultMaxDataParcelSize = 64000 + 256;
        private const uint DefaultMaxSlobParcelSize = 64000 + 256;
        private const uint DefaultMaxMultiTSRSegmentSize = 64000;
        // Both message size calculators reserve 5 dispatcher segments, so the default must be
        // larger.
        private const uint DefaultDispatcherSegments = 10;
        private const uint DefaultMaxParamsRequest = 2048;
        private const uint DefaultMaxRowsInIteratedRequest = 16383;
        // DECIMAL holds 18 digits, or 38 when the database has large decimals.
        private const uint DefaultMaxDecimalSize = 18;
        private const uint LargeMaxDecimalSize = 38;

        #endregion Default limits

        #region Fields

        private readonly bool[] _features = new bool[Enum.GetValues(typeof(DbsFeatures)).Length];
        private readonly uint?[] _limits = new uint?[Enum.GetValues(typeof(SessionLimits)).Length];
        private readonly bool[] _options = new bool[Enum.GetValues(typeof(SessionOptions)).Length];
        private readonly string[] _properties = new string[Enum.GetValues(typeof(SessionProperty)).Length];

        private Encoding _encoding;

        #endregion Fields

        #region Constructors

        static WpSessionContext()
        {
            // The session character sets other than UTF8 and UTF16 are Windows code pages, which
            // .NET provides only through this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Takes the character set, the options and the response buffer size from the connection
        /// string.
        /// </summary>
        public WpSessionContext(UtlConnectionString connectionString)
        {
            if (connectionString == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(connectionString)));
            }

            Encoding = Encoding.GetEncoding(UtlSessionCharacterSets.GetCodePage(connectionString.SessionCharacterSet));

            this[SessionOptions.DataEncryption] = connectionString.DataEncryption;
            this[SessionOptions.EnableDateTimeOffset] = connectionString.EnableDateTimeOffset;
            this[SessionOptions.EnableTdDateTime] = connectionString.EnableTdDateTime;
            this[SessionOptions.EnableTdDecimal] = connectionString.EnableTdDecimal;
            this[SessionOptions.EnableTdIntervals] = connectionString.EnableTdIntervals;
            this[SessionOptions.EnableTdLobParameterValue] = connectionString.EnableTdLobParameterValue;
            this[SessionOptions.ReadAhead] = connectionString.ReadAhead;
            this[SessionOptions.UseEnhancedSchemaTable] = connectionString.UseEnhancedSchemaTable;
            this[SessionOptions.UseLocalCatalog] = connectionString.UseLocalCatalog;
            // ANSI or Teradata mode is decided by the session when it logs on.

            this[SessionLimits.ResponseBufferSize] = connectionString.ResponseBufferSize;
            // The precision asked for in the Options parcel of each request.
            this[SessionLimits.DecimalPrecision] = (uint)connectionString.MaxDecimalPrecision;
        }

        #endregion Constructors

        #region Properties

        public bool this[DbsFeatures feature]
        {
            get { return _features[(int)feature]; }
            set { _features[(int)feature] = value; }
        }

        public uint this[SessionLimits limit]
        {
            get { return _limits[(int)limit] ?? DefaultLimit(limit); }
            set { _limits[(int)limit] = value; }
        }

        public bool this[SessionOptions option]
        {
            get { return _options[(int)option]; }
            set { _options[(int)option] = value; }
        }

        public string this[SessionProperty property]
        {
            get
            {
                // Until the database says otherwise, a Unicode character is exported in as many
                // bytes as the session character set needs for one (1, 2 for UTF16, 3 for UTF8).
                if (property == SessionProperty.ExportUnicode && _properties[(int)property] == null)
                {
                    return BytesPerCharacter(_encoding).ToString(CultureInfo.InvariantCulture);
                }
                return _properties[(int)property];
            }
            set { _properties[(int)property] = value; }
        }

        /// <summary>
        /// The session character set: the encoding of all text in the parcels.
        /// </summary>
        public Encoding Encoding
        {
            get { return _encoding; }
            set { _encoding = value ?? throw UtlTrace.TraceException(new ArgumentNullException(nameof(value))); }
        }

        /// <summary>
        /// The major release of the database, read from the Version property (for example
        /// "17.20.03.09" gives 17). An older form such as "V2R.06.02" or no version at all gives
        /// DatabaseVersion.Unknown.
        /// </summary>
        public DatabaseVersion DbsVersion
        {
            get
            {
                string version = this[SessionProperty.Version];
                if (string.IsNullOrEmpty(version))
                {
                    return DatabaseVersion.Unknown;
                }

                version = version.Trim();
                int end = 0;
                while (end < version.Length && char.IsDigit(version[end]))
                {
                    end++;
                }

                int major;
                if (end == 0 || !int.TryParse(version.Substring(0, end), NumberStyles.None, CultureInfo.InvariantCulture, out major))
                {
                    return DatabaseVersion.Unknown;
                }
                return (DatabaseVersion)major;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Turns the enhanced schema information on or off for the requests that follow.
        /// </summary>
        public void SetUseEnhanceSchema(bool useEnhanceSchema)
        {
            this[SessionOptions.UseEnhancedSchemaTable] = useEnhanceSchema;
        }

        private uint DefaultLimit(SessionLimits limit)
        {
            switch (limit)
            {
                case SessionLimits.MaxBytesRequest:
                    return DefaultMaxBytesRequest;
                case SessionLimits.ResponseBufferSize:
                    return (uint)WpSessionConstants.RESPONSE_BUF_64K;
                case SessionLimits.MaxParcelSize:
                    return DefaultMaxParcelSize;
                case SessionLimits.MaxRequestTextParcelSize:
                    return DefaultMaxRequestTextParcelSize;
                case SessionLimits.MaxDataParcelSize:
                    return DefaultMaxDataParcelSize;
                case SessionLimits.MaxSlobParcelSize:
                    return DefaultMaxSlobParcelSize;
                case SessionLimits.MaxMultiTSRSegmentSize:
                    return DefaultMaxMultiTSRSegmentSize;
                case SessionLimits.MaxDispatcherSegments:
                case SessionLimits.NumberOfDSPSegment:
                    return DefaultDispatcherSegments;
                case SessionLimits.MaxParamsRequest:
                    return DefaultMaxParamsRequest;
                case SessionLimits.MaxRowsInIteratedRequest:
                    return DefaultMaxRowsInIteratedRequest;
                case SessionLimits.MaxDecimalSize:
                case SessionLimits.DecimalPrecision:
                    return this[DbsFeatures.LargeDecimalBigInt] ? LargeMaxDecimalSize : DefaultMaxDecimalSize;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The same measure ParcelWriter uses: half the worst case for one char, so 1 for single
        /// byte character sets, 2 for UTF16 and double byte sets, 3 for UTF8.
        /// </summary>
        internal static ushort BytesPerCharacter(Encoding encoding)
        {
            return (ushort)(encoding.GetMaxByteCount(1) / 2);
        }

        #endregion Methods
    }
}
