/*
 * Estimates the size of a batch request built from several commands, so a caller can tell when the
 * batch should be sent before more commands are added. The constructor reads the session limits
 * and derives a byte budget from the dispatcher segments. AddCommand adds each command's parameter
 * count, SQL text bytes, parameter data bytes and descriptor bytes to running totals.
 * IsLimitReached checks those totals against the budget and the session limits, and Reset zeroes
 * them for the next batch.
 */
using System;
using System.Threading;

namespace Teradata.Client.Provider
{
    internal class TeraBatchMsgSizeCalculator
    {
        private static int s_objectId;
        private int _objectId;

        /// <summary>
        /// Enable Interlocked.Increment operation for computing the ObjectId
        /// </summary>
        internal int ObjectId
        {
            get
            {
                // Zero means no id has been given yet, so the id is drawn from the shared static
                // counter on first read and kept for later calls.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }

                return _objectId;
            }
        }

        private const int MESSAGE_OVERHEAD = 200;
        private const int PARAMETER_DESCRIPTION_SIZE = 22;
        private const int USING_ROW_PARAMETER_DESCRIPTOR_SIZE = 24;
        private const int DSP_SEGMENT_SIZE_64K = 64000;
        private const int DSP_SEGMENT_SIZE_1MB = 1024000;
        private const int DSP_SEGMENT_OVERHEAD = 2000;
        private const int RESERVED_DSP_SEGMENTS = 5;  // System reserved segments for the dispatcher

        private WpSessionContext _sessionContext;
        private ushort _exportWidth;
        private int _messageBodySize;
        private int _sqlTextSize;
        private int _dataSize;
        private int _numberOfParameters;
        private ParcelWriter _parcelWriter;
        private int _usingRowDescriptorsSize;
        private int _concreteStepLimit;
        private int _numberOfStatments;

        public TeraBatchMsgSizeCalculator(TdConnection connection)
        {
            _sessionContext = connection.InternalConnection.SessionContext;
            _exportWidth = Convert.ToUInt16(_sessionContext[WpSessionContext.SessionProperty.ExportUnicode], System.Globalization.CultureInfo.InvariantCulture);
            _parcelWriter = new ParcelWriter(_sessionContext.Encoding, _exportWidth, (int)_sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest]);
            var maxDispatcherSegments = (int)_sessionContext[WpSessionContext.SessionLimits.MaxDispatcherSegments];
            // A data parcel limit above 64256 selects 1MB segments; otherwise 64K segments are
            // assumed.
            var dbsMaxSegmentSize = _sessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize] > (DSP_SEGMENT_SIZE_64K+256) ? DSP_SEGMENT_SIZE_1MB : DSP_SEGMENT_SIZE_64K;
            // The first five segments are excluded, and 2000 bytes are taken from each remaining
            // segment. For example, 20 segments of 64K give (20 - 5) * (64000 - 2000) = 930000
            // bytes.
            _concreteStepLimit = (maxDispatcherSegments - RESERVED_DSP_SEGMENTS) * (dbsMaxSegmentSize - DSP_SEGMENT_OVERHEAD);
        }

        /// <summary>
        /// Add command information to the calcualtor
        /// </summary>
        public void AddCommand(TdCommand command)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TeraBatchMsgSizeCalculator), "void AddCommand(TdCommand command)", ObjectId, $"command={command?.ObjectId}");
            // A null command adds nothing to the totals.
            if (command == null)
            {
                return;
            }

            int estParamSize = 0;
            foreach (TdParameter parameter in command.Parameters)
            {
                estParamSize += GetEstimateParameterSize(parameter);
            }
            _numberOfParameters += command.Parameters.Count;
            _dataSize += estParamSize;
            // Text length includes one extra character and is scaled by the export width. For
            // example, 30 characters at width 2 give 62 bytes.
            _sqlTextSize += (command.CommandText.Length + 1) * _exportWidth;
            // The body total is 22 bytes for each parameter description, plus the same text bytes,
            // plus the estimated data bytes.
            _messageBodySize += ((command.Parameters.Count * PARAMETER_DESCRIPTION_SIZE) + ((command.CommandText.Length + 1) * _exportWidth) + estParamSize);
            _usingRowDescriptorsSize += command.Parameters.Count * USING_ROW_PARAMETER_DESCRIPTOR_SIZE;
            _numberOfStatments += 1;
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TeraBatchMsgSizeCalculator), "void AddCommand(TdCommand command)", ObjectId, $"numberOfParameter={_numberOfParameters}, dataSize={_dataSize}, messageBodySize={_messageBodySize},numberOfStatements={_numberOfStatments}");
        }

        /// <summary>
        /// Is the size limit of a batch message reached
        /// </summary>
        public bool IsLimitReached()
        {
            // This guard skips commands without parameters, so the division below never runs with
            // zero statements.
            if(_usingRowDescriptorsSize > 0)
            {
                // The step budget is divided by the average descriptor-plus-data bytes per
                // statement, and the double keeps the fraction. For example, 930000 / (600 / 3.0)
                // allows 4650 statements.
                var maxStatementSegmentSizeLimit = (int)(_concreteStepLimit/((_usingRowDescriptorsSize+_dataSize)/(double)_numberOfStatments));
                if (_numberOfStatments > maxStatementSegmentSizeLimit)
                {
                    Logger.Instance?.LogDebug(LogComponent.DataAdapter, $"MaxStatments {maxStatementSegmentSizeLimit} reached.");
                    return true;
                }
            }

            // Crossing any one session limit ends the batch. The message overhead counts only
            // against the request byte limit.
            if (_numberOfParameters > (long)_sessionContext[WpSessionContext.SessionLimits.MaxParamsRequest]
                || _messageBodySize + MESSAGE_OVERHEAD > (long)_sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest]
                || _dataSize > (long)_sessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize]
                || _sqlTextSize > (long)_sessionContext[WpSessionContext.SessionLimits.MaxRequestTextParcelSize])
            {
                Logger.Instance?.LogDebug(LogComponent.DataAdapter, $"Limit reached. MessaageBodySize={_messageBodySize}, DataSize={_dataSize}, NumberOfParameter={_numberOfParameters}, SqlTextSize={_sqlTextSize}");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the running totals are cleared. The session-derived limits and the ObjectId stay
        /// unchanged.
        /// </summary>
        public void Reset()
        {
            _messageBodySize = 0;
            _dataSize = 0;
            _numberOfParameters = 0;
            _sqlTextSize = 0;
            _usingRowDescriptorsSize = 0;
            _numberOfStatments = 0;
        }

        private int GetEstimateParameterSize(TdParameter parameter)
        {
            // We initialize the parameter without cache
            parameter.InitializeWithCache(null);
            
            TeraTypeBase teraTypeBase = parameter.GetTeraTypeBase(_sessionContext);
            // For a deferred LOB, the wrapped Lob writes to the parcel writer. In both branches,
            // the returned size is read from the outer teraTypeBase.
            if (teraTypeBase.IsDeferredLob)
            {
                ((TeraTypeLobWrapper)teraTypeBase).Lob.BeginWrite(_parcelWriter);
            }
            else
            {
                teraTypeBase.BeginWrite(_parcelWriter);
            }
            return (int)teraTypeBase.ActualByteLength;
        }
    }
}
