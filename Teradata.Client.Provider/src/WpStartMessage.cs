/*
 * Builds the message that starts a request by adding, in order, an options parcel, the command
 * text, optional parameter metadata and data, a response parcel and, when redrive is active, a
 * control-data parcel. The session's MultiPartLob feature chooses the protocol. Without it, the
 * indicator protocol sends one PclIndicData parcel per parameter row. With it, the multipart
 * protocol packs rows from the starting row index into a PclMultiIndicDataGroup. BuildMessage also
 * stores the session's MaxBytesRequest for MaxMessageSize, so it must run first, and the group it
 * creates is what LastParameterRowIndexProcessed reports.
 */
using System;
using System.Data;
using System.Text;

namespace Teradata.Client.Provider {
    internal sealed class WpStartMessage : WpMessage {
        private uint _responseBufferSize;
        private bool _keepResponse;
        private bool _inlineLobs;
        private string _commandText;
        private PclOptions.ExecutionMode _executionMode;
        private TeraTypeBase[][] _parameters;
        private sbyte _decimalPrecision;
        private GeneratedDataBehavior _generatedDataBehavior;
        private bool _isTrustedRequest;
        private bool _enableStatementIndependence;
        /// <summary>
        /// Created only on the multipart path when there are parameters; it stays null otherwise.
        /// </summary>
        private PclMultiIndicDataGroup _multiIndicDataGroup;
        /// <summary>
        /// The row of _parameters where multipart data binding starts, and also the row used to
        /// build the statement info parcel.
        /// </summary>
        private uint _startingParameterRowIndex;
        private uint _maxParamRowSpace;
        private bool _redriveActive;
        private bool _isSLOBEnabled;
        /// <summary>
        /// Zero until BuildMessage copies in the session's MaxBytesRequest limit.
        /// </summary>
        private uint _maxBytesRequest;
        private readonly PclOAuthTokens _pclOAuthTokens;

        public WpStartMessage(ParcelHeader headerType, String commandText, TeraTypeBase[][] parameters,
                              PclOptions.ExecutionMode executionMode, uint requestNumber,
                              uint responseBufferSize, bool keepResponse, bool inlineLobs,
                              sbyte decimalPrecision, GeneratedDataBehavior generatedDataBehavior,
                              bool isTrustedRequest, bool enableStatementIndependence, uint startingParameterRowIndex,
                              uint maxParamRowSpace, bool redriveActive, bool isSLOBEnabled, PclOAuthTokens pclOAuthTokens)
            : base(WpMessageClass.RequestResponse, WpMessageKind.Start, headerType, requestNumber) {
            _commandText = commandText;
            _parameters = parameters;
            _executionMode = executionMode;
            _responseBufferSize = responseBufferSize;
            _keepResponse = keepResponse;
            _inlineLobs = inlineLobs;
            _decimalPrecision = decimalPrecision;
            _generatedDataBehavior = generatedDataBehavior;
            _isTrustedRequest = isTrustedRequest;
            _enableStatementIndependence = enableStatementIndependence;
            _startingParameterRowIndex = startingParameterRowIndex;
            _maxParamRowSpace = maxParamRowSpace;
            _redriveActive = redriveActive;
            _isSLOBEnabled = isSLOBEnabled;
            _pclOAuthTokens = pclOAuthTokens;
        }

        /// <summary>
        /// Reports 0 whenever no multipart data group was built: before BuildMessage, on the
        /// indicator protocol, or when there are no parameters.
        /// </summary>
        public uint LastParameterRowIndexProcessed {
            get {
                if (null != _multiIndicDataGroup) {
                    return _multiIndicDataGroup.LastParameterRowIndexProcessed;
                }
                else {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Counts rows, not parameters: a 5-row parameter array reports 5, whatever the width of
        /// each row.
        /// </summary>
        public uint NumberOfParameterRows {
            get {
                if (null != _parameters) {
                    return (uint)_parameters.Length;
                }
                else {
                    return 0;
                }
            }
        }

        public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx) {
            // save the state for use in the MaxMessageSize method
            _maxBytesRequest = sessionCtx[WpSessionContext.SessionLimits.MaxBytesRequest];
            AddOptionsParcel(sessionCtx);

            // Without the MultiPartLob feature, PclDataInfo describes the parameters from row 0,
            // and every row must fit in a single PclIndicData parcel.
            if (!sessionCtx[WpSessionContext.DbsFeatures.MultiPartLob]) {
                // Indicator protocol
                // Indic request parcel
                AddIndicRequestParcel();
                if (null != _parameters) {
                    AddDataInfoParcel(_parameters[0]);
                    AddIndicDataParcel(_parameters, writer, sessionCtx);
                }
            }
            else {
                // Multipart protocol
                // Multipart request parcel
                AddMultipartRequestParcel();
                // With the feature, statement info built from the starting row is sent if the
                // session supports StatementInfoRequest; otherwise PclDataInfoX describes row 0.
                if (null != _parameters) {
                    if (sessionCtx[WpSessionContext.DbsFeatures.StatementInfoRequest]) {
                        AddStatementInfoParcel(_parameters[_startingParameterRowIndex]);
                        AddStatementInfoEndParcel();
                    }
                    else {
                        AddDataInfoXParcel(_parameters[0]);
                    }
                    AddMultiIndicDataGroup(_parameters, sessionCtx);
                }
            }
            // Response
            AddParcel(CreateResponseParcel(sessionCtx[WpSessionContext.DbsFeatures.ExtendedResponse],
                _keepResponse, _responseBufferSize, ParcelHeader));

            // The redrive control data here carries only the OAuth tokens and passes no continue
            // context.
            if (_redriveActive) {
                PclControlData controlData = new PclControlData(_pclOAuthTokens, null);
                controlData.AddControlData(ParcelFlavor.Redrive);
                AddParcel(controlData);
            }
        }

        /// <summary>
        /// Caps the base size at MaxBytesRequest plus the control-data length, and forces exactly
        /// that cap when SLOB is enabled and row 0 holds a LOB, even if the base is smaller.
        /// Example: with MaxBytesRequest 1000 and control data 50, a base of 1200 becomes 1050, and
        /// a base of 600 stays 600 unless the SLOB case applies, which raises it to 1050.
        /// </summary>
        public override uint MaxMessageSize(ParcelWriter writer) {
            uint maxMsgSize = base.MaxMessageSize(writer);

            uint maxPossibleMsgSize = _maxBytesRequest + ControlDataLength;
            if (maxMsgSize > maxPossibleMsgSize) {
                maxMsgSize = maxPossibleMsgSize;
            }
            else if (_isSLOBEnabled && _parameters != null && ParcelUtilities.LobExistsInParameterRow(_parameters[0])) {
                maxMsgSize = maxPossibleMsgSize;
            }

            return maxMsgSize;
        }


        private void AddOptionsParcel(WpSessionContext sessionCtx) {
            PclOptions.ResponseMode responseMode;
            PclOptions.LobResponseMode lobResponseMode;
            // Multipart sessions get multi-indicator responses, with LOBs returned inline or as
            // static locators according to the inline flag; indicator sessions send
            // LobResponseMode.NotSupported.
            if (sessionCtx[WpSessionContext.DbsFeatures.MultiPartLob]) {
                responseMode = PclOptions.ResponseMode.MultiIndicator;
                if (_inlineLobs) {
                    lobResponseMode = PclOptions.LobResponseMode.Inline;
                }
                else {
                    lobResponseMode = PclOptions.LobResponseMode.StaticLocator;
                }
            }
            else {
                responseMode = PclOptions.ResponseMode.Indicator;
                lobResponseMode = PclOptions.LobResponseMode.NotSupported;
            }

            // Since this is constant true, IncludeCatalogName below depends only on the
            // UseLocalCatalog option and the OpenTableFormat feature.
            bool openTableFormat = true; //hard code the value for now

            // Each flag is OR-ed in on its own, so one mask can hold any mix of session features
            // and the per-request trusted and statement-independence settings.
            PclOptions.PclOptionFlags optionMask = PclOptions.PclOptionFlags.None;

            if (sessionCtx[WpSessionContext.DbsFeatures.AphResponse]) {
                optionMask |= PclOptions.PclOptionFlags.APHResponse;
            }
            if (sessionCtx[WpSessionContext.DbsFeatures.DynamicResultSets]) {
                optionMask |= PclOptions.PclOptionFlags.DynamicResultSet;
            }
            if (sessionCtx[WpSessionContext.SessionOptions.UseEnhancedSchemaTable]) {
                optionMask |= PclOptions.PclOptionFlags.EnhancedSchemaTable;
            }
            if (sessionCtx[WpSessionContext.DbsFeatures.TrustedSession]) {
                optionMask |= PclOptions.PclOptionFlags.TrustedSession;
            }
            if (_isTrustedRequest) {
                optionMask |= PclOptions.PclOptionFlags.TrustedRequest;
            }
            if (sessionCtx[WpSessionContext.DbsFeatures.ExtendedObjectNames]) {
                optionMask |= PclOptions.PclOptionFlags.ExtendedObjectNames;
            }
            if (_enableStatementIndependence) {
                optionMask |= PclOptions.PclOptionFlags.StatementIndependence;
            }            
            if (sessionCtx[WpSessionContext.SessionOptions.UseLocalCatalog] && (sessionCtx[WpSessionContext.DbsFeatures.OpenTableFormat] && openTableFormat)) {
                optionMask |= PclOptions.PclOptionFlags.IncludeCatalogName;
            }

            AddParcel(new PclOptions(responseMode, _executionMode, lobResponseMode, ParcelHeader,
                _decimalPrecision, _generatedDataBehavior, optionMask));
        }

        private void AddMultipartRequestParcel() {
            PclMultipartRequest pclMultipartRequest = new PclMultipartRequest(_commandText, ParcelHeader);
            AddParcel(pclMultipartRequest);
        }

        private void AddIndicRequestParcel() {
            PclIndicRequest pclIndicRequest = new PclIndicRequest(_commandText, ParcelHeader);
            AddParcel(pclIndicRequest);
        }

        private void AddDataInfoParcel(TeraTypeBase[] parameters) {
            AddParcel(new PclDataInfo(parameters, ParcelHeader));
        }

        private void AddDataInfoXParcel(TeraTypeBase[] parameters) {
            AddParcel(new PclDataInfoX(parameters, ParcelHeader));
        }

        /// <summary>
        /// Arrays of more than one row are rejected with InvalidOperationException when the session
        /// lacks ParameterArrays, while a single row always passes. Binding starts at
        /// _startingParameterRowIndex, and the group is kept so that LastParameterRowIndexProcessed
        /// can read it.
        /// </summary>
        private void AddMultiIndicDataGroup(TeraTypeBase[][] parameters, WpSessionContext sessionCtx) {
            if (!sessionCtx[WpSessionContext.DbsFeatures.ParameterArrays]) {
                if (1 < parameters.Length) {
                    throw UtlTrace.TraceException(new InvalidOperationException(
                                StringTable.Instance.GetString("UnsupportedParameterArray")));
                }
            }

            _multiIndicDataGroup = new PclMultiIndicDataGroup(ParcelHeader, sessionCtx, _maxParamRowSpace);
            _multiIndicDataGroup.BindParameters(parameters, _startingParameterRowIndex);
            AddParcel(_multiIndicDataGroup);
        }

        /// <summary>
        /// Builds one PclIndicData per row, each bound against the session's MaxDataParcelSize. A
        /// row fails with InvalidDataPclSize if binding deferred any value or if parametersBound is
        /// not the row's last index; for example, a 3-parameter row must report 2. So every row
        /// must fit wholly in its own parcel.
        /// </summary>
        private void AddIndicDataParcel(TeraTypeBase[][] parameters, ParcelWriter writer, WpSessionContext sessionCtx) {
            for (int i = 0; i < parameters.Length; i++) {
                PclIndicData indicData = new PclIndicData(ParcelHeader);
                uint parametersBound;
                bool isDeferred;
                indicData.BindParameters(writer, parameters[i], true,
                        sessionCtx[WpSessionContext.SessionLimits.MaxDataParcelSize], 0, out parametersBound,
                        out isDeferred);
                if (isDeferred || ((uint)parameters[i].Length - 1) != parametersBound) {
                    throw UtlTrace.TraceException(new TdException("InvalidDataPclSize"));
                }
                AddParcel(indicData);
            }
        }

        private void AddStatementInfoParcel(TeraTypeBase[] parameters) {
            AddParcel(new PclStatementInfo(parameters, ParcelHeader));
        }

        private void AddStatementInfoEndParcel() {
            AddParcel(new PclStatementInfoEnd(ParcelHeader));
        }

        /// <summary>
        /// WpContinueMessage uses this too. keepResponse chooses between keep and plain, and
        /// bigResponse chooses between big and standard: keep true with big false gives
        /// PclKeepResponse, and both true gives PclBigKeepResponse.
        /// </summary>
        public static IParcelWrite CreateResponseParcel(bool bigResponse, bool keepResponse,
                                                        uint responseBufferSize, ParcelHeader header) {
            if (keepResponse) {
                if (bigResponse) {
                    return new PclBigKeepResponse(responseBufferSize, header);
                }
                else {
                    return new PclKeepResponse(responseBufferSize, header);
                }
            }
            else {
                if (bigResponse) {
                    return new PclBigResponse(responseBufferSize, header);
                }
                else {
                    return new PclResponse(responseBufferSize, header);
                }
            }
        }
    }
}
