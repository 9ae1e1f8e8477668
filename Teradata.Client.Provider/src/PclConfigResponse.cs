using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The database's answer to the Config request: its release and version, the gateway's
    /// version, the features the database supports and the session limits. The session applies
    /// them to its WpSessionContext before the logon.
    ///
    /// The body is laid out like the GatewayConfig parcel: a 32-bit layout version, which must be
    /// 1, then fields up to the end of the body, each a 16-bit field id, a 16-bit field length that
    /// counts these 4 header bytes, and the payload. Unknown fields are skipped.
    /// <list type="bullet">
    /// <item>DBS_RELEASE, DBS_VERSION, GATEWAY_VERSION: a 16-bit length and that many characters.</item>
    /// <item>SESSION_LIMIT: a 16-bit LimitCode and the 32-bit value of that limit.</item>
    /// <item>DBS_FEATURE: a 16-bit FeatureCode and one byte, nonzero when the feature is supported.</item>
    /// </list>
    /// A feature that is not listed is not supported; a limit that is not listed keeps the
    /// session's default.
    /// </summary>
    internal sealed class PclConfigResponse
    {
        internal const int VERSION = 1;

        internal const ushort DBS_RELEASE = 1;
        internal const ushort DBS_VERSION = 2;
        internal const ushort GATEWAY_VERSION = 3;
        internal const ushort SESSION_LIMIT = 4;
        internal const ushort DBS_FEATURE = 5;

        /// <summary>
        /// Wire codes of the session limits. A code must not change or be reused.
        /// </summary>
        internal enum LimitCode : ushort
        {
            MaxMultiTSRSegmentSize = 1,
            ResponseBufferSize = 2,
            MaxBytesRequest = 3,
            MaxDataParcelSize = 4,
            DecimalPrecision = 5,
            MaxDispatcherSegments = 6,
            MaxParamsRequest = 7,
            MaxRequestTextParcelSize = 8,
            NumberOfDSPSegment = 9,
            MaxParcelSize = 10,
            MaxRowsInIteratedRequest = 11,
            MaxDecimalSize = 12,
            MaxSlobParcelSize = 13,
        }

        /// <summary>
        /// Wire codes of the database features. A code must not change or be reused.
        /// </summary>
        internal enum FeatureCode : ushort
        {
            LargeDecimalBigInt = 1,
            SmartLobClientToServer = 2,
            InLineLobToServer = 3,
            AphRequest = 4,
            MultiPartLob = 5,
            StatementInfoRequest = 6,
            ExtendedResponse = 7,
            AphResponse = 8,
            DynamicResultSets = 9,
            TrustedSession = 10,
            ExtendedObjectNames = 11,
            OpenTableFormat = 12,
            ParameterArrays = 13,
            QueryBanding = 14,
            ColumnsQV = 15,
            EONUnicodeVarChar128 = 16,
            SetIsolationLevel = 17,
            Redrive = 18,
            EnhancedStatementStatus = 19,
            VirtualSystemDictionary = 20,
            LogonSource = 21,
            ClientAttributes = 22,
            UnityClientAttributes = 23,
            RelaxedSPCallArgs = 24,
            StatementIndependence = 25,
            RecoverableNetworkProtocol = 26,
            PeriodTypes = 27,
            NumberType = 28,
            GeneratedDataBehavior = 29,
        }

        private static readonly Dictionary<LimitCode, WpSessionContext.SessionLimits> s_limits =
            new Dictionary<LimitCode, WpSessionContext.SessionLimits>
            {
                { LimitCode.MaxMultiTSRSegmentSize, WpSessionContext.SessionLimits.MaxMultiTSRSegmentSize },
                { LimitCode.ResponseBufferSize, WpSessionContext.SessionLimits.ResponseBufferSize },
                { LimitCode.MaxBytesRequest, WpSessionContext.SessionLimits.MaxBytesRequest },
                { LimitCode.MaxDataParcelSize, WpSessionContext.SessionLimits.MaxDataParcelSize },
                { LimitCode.DecimalPrecision, WpSessionContext.SessionLimits.DecimalPrecision },
                { LimitCode.MaxDispatcherSegments, WpSessionContext.SessionLimits.MaxDispatcherSegments },
                { LimitCode.MaxParamsRequest, WpSessionContext.SessionLimits.MaxParamsRequest },
                { LimitCode.MaxRequestTextParcelSize, WpSessionContext.SessionLimits.MaxRequestTextParcelSize },
                { LimitCode.NumberOfDSPSegment, WpSessionContext.SessionLimits.NumberOfDSPSegment },
                { LimitCode.MaxParcelSize, WpSessionContext.SessionLimits.MaxParcelSize },
                { LimitCode.MaxRowsInIteratedRequest, WpSessionContext.SessionLimits.MaxRowsInIteratedRequest },
                { LimitCode.MaxDecimalSize, WpSessionContext.SessionLimits.MaxDecimalSize },
                { LimitCode.MaxSlobParcelSize, WpSessionContext.SessionLimits.MaxSlobParcelSize },
            };

        private static readonly Dictionary<FeatureCode, WpSessionContext.DbsFeatures> s_features =
            new Dictionary<FeatureCode, WpSessionContext.DbsFeatures>
            {
                { FeatureCode.LargeDecimalBigInt, WpSessionContext.DbsFeatures.LargeDecimalBigInt },
                { FeatureCode.SmartLobClientToServer, WpSessionContext.DbsFeatures.SmartLobClientToServer },
                { FeatureCode.InLineLobToServer, WpSessionContext.DbsFeatures.InLineLobToServer },
                { FeatureCode.AphRequest, WpSessionContext.DbsFeatures.AphRequest },
                { FeatureCode.MultiPartLob, WpSessionContext.DbsFeatures.MultiPartLob },
                { FeatureCode.StatementInfoRequest, WpSessionContext.DbsFeatures.StatementInfoRequest },
                { FeatureCode.ExtendedResponse, WpSessionContext.DbsFeatures.ExtendedResponse },
                { FeatureCode.AphResponse, WpSessionContext.DbsFeatures.AphResponse },
                { FeatureCode.DynamicResultSets, WpSessionContext.DbsFeatures.DynamicResultSets },
                { FeatureCode.TrustedSession, WpSessionContext.DbsFeatures.TrustedSession },
                { FeatureCode.ExtendedObjectNames, WpSessionContext.DbsFeatures.ExtendedObjectNames },
                { FeatureCode.OpenTableFormat, WpSessionContext.DbsFeatures.OpenTableFormat },
                { FeatureCode.ParameterArrays, WpSessionContext.DbsFeatures.ParameterArrays },
                { FeatureCode.QueryBanding, WpSessionContext.DbsFeatures.QueryBanding },
                { FeatureCode.ColumnsQV, WpSessionContext.DbsFeatures.ColumnsQV },
                { FeatureCode.EONUnicodeVarChar128, WpSessionContext.DbsFeatures.EONUnicodeVarChar128 },
                { FeatureCode.SetIsolationLevel, WpSessionContext.DbsFeatures.SetIsolationLevel },
                { FeatureCode.Redrive, WpSessionContext.DbsFeatures.Redrive },
                { FeatureCode.EnhancedStatementStatus, WpSessionContext.DbsFeatures.EnhancedStatementStatus },
                { FeatureCode.VirtualSystemDictionary, WpSessionContext.DbsFeatures.VirtualSystemDictionary },
                { FeatureCode.LogonSource, WpSessionContext.DbsFeatures.LogonSource },
                { FeatureCode.ClientAttributes, WpSessionContext.DbsFeatures.ClientAttributes },
                { FeatureCode.UnityClientAttributes, WpSessionContext.DbsFeatures.UnityClientAttributes },
                { FeatureCode.RelaxedSPCallArgs, WpSessionContext.DbsFeatures.RelaxedSPCallArgs },
                { FeatureCode.StatementIndependence, WpSessionContext.DbsFeatures.StatementIndependence },
                { FeatureCode.RecoverableNetworkProtocol, WpSessionContext.DbsFeatures.RecoverableNetworkProtocol },
                { FeatureCode.PeriodTypes, WpSessionContext.DbsFeatures.PeriodTypes },
                { FeatureCode.NumberType, WpSessionContext.DbsFeatures.NumberType },
                { FeatureCode.GeneratedDataBehavior, WpSessionContext.DbsFeatures.GeneratedDataBehavior },
            };

        private readonly Dictionary<WpSessionContext.DbsFeatures, bool> _features;
        private readonly Dictionary<WpSessionContext.SessionLimits, uint> _limits;

        private PclConfigResponse()
        {
            _features = new Dictionary<WpSessionContext.DbsFeatures, bool>();
            _limits = new Dictionary<WpSessionContext.SessionLimits, uint>();
            DbsRelease = string.Empty;
            DbsVersion = string.Empty;
            GatewayVersion = string.Empty;
        }

        public PclConfigResponse(ParcelReader reader)
            : this()
        {
            // Any other layout version leaves the response empty: no features, no limits.
            int version = reader.ReadInt32();

            if (version == VERSION)
            {
                while (reader.Position < reader.EndPosition)
                {
                    ushort fieldId = reader.ReadUInt16();
                    ushort fieldLength = reader.ReadUInt16();
                    // The field length counts the 4 header bytes already read.
                    uint nextPosition = reader.Position + fieldLength - 4;

                    switch (fieldId)
                    {
                        case DBS_RELEASE:
                            DbsRelease = reader.ReadString((uint)reader.ReadVarCharLength());
                            break;

                        case DBS_VERSION:
                            DbsVersion = reader.ReadString((uint)reader.ReadVarCharLength());
                            break;

                        case GATEWAY_VERSION:
                            GatewayVersion = reader.ReadString((uint)reader.ReadVarCharLength());
                            break;

                        case SESSION_LIMIT:
                            {
                                LimitCode code = (LimitCode)reader.ReadUInt16();
                                uint value = reader.ReadUInt32();
                                if (s_limits.TryGetValue(code, out WpSessionContext.SessionLimits limit))
                                {
                                    _limits[limit] = value;
                                }
                            }
                            break;

                        case DBS_FEATURE:
                            {
                                FeatureCode code = (FeatureCode)reader.ReadUInt16();
                                bool supported = reader.ReadByte() != 0;
                                if (s_features.TryGetValue(code, out WpSessionContext.DbsFeatures feature))
                                {
                                    _features[feature] = supported;
                                }
                            }
                            break;
                    }

                    // Keeps the walk aligned when a field holds more than was read, or is unknown.
                    reader.Skip(nextPosition - reader.Position);
                }
            }
        }

        /// <summary>
        /// The database release, for example "17.20".
        /// </summary>
        public string DbsRelease { get; private set; }

        /// <summary>
        /// The database version, for example "17.20.03.01".
        /// </summary>
        public string DbsVersion { get; private set; }

        public string GatewayVersion { get; private set; }

        /// <summary>
        /// The features the database listed, with whether each is supported.
        /// </summary>
        public IReadOnlyDictionary<WpSessionContext.DbsFeatures, bool> Features =>
            new ReadOnlyDictionary<WpSessionContext.DbsFeatures, bool>(_features);

        /// <summary>
        /// The session limits the database listed.
        /// </summary>
        public IReadOnlyDictionary<WpSessionContext.SessionLimits, uint> Limits =>
            new ReadOnlyDictionary<WpSessionContext.SessionLimits, uint>(_limits);

        /// <summary>
        /// Create a new instance of this parcel type from a parcel reader, in the form the parcel
        /// factory calls.
        /// </summary>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclConfigResponse(reader);
        }
    }
}
