/*
 * Decodes a statement-status parcel into the older parcel types the rest of the driver consumes.
 * The constructor reads a fixed 28-byte header, then walks a chain of extensions, keeping only
 * those whose type matches the statement status. CreateInstance, which the parcel factory's table
 * reaches for StatementStatus parcels, immediately turns the result into a PclSuccess, PclError,
 * PclFailure or PclStatementError through GetLegacyParcel. Callers therefore never hold a
 * PclStatementStatus, and the factory's GetFlavor reports the inner flavor rather than
 * StatementStatus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Holds the decoded header and extension values only until GetLegacyParcel copies them into a
    /// legacy parcel object.
    /// </summary>
    internal sealed class PclStatementStatus
    {
        //
        // This will indicate the minimum size of the subparcel, not including
        // the actual message/data. This can be used to make sure there is enough
        // left in the parcel to read before trying to read it
        //
        private const byte MIN_EXTENSION_LENGTH = 6;

        /// <summary>
        /// Status Extension Types
        /// </summary>
        private enum ExtensionType : ushort { WarningMsgExtension = 1, ErrorFailureMsgExtension = 2, MinRespBufferSizeExtension = 5 };

        private StatementStatus _statementStatus;
        private uint _statementNumber;
        private ushort _errorCode;
        private ushort _activityType;
        /// <summary>
        /// Activity count is 64 bits here, so it can be larger than the 32-bit count a PclSuccess
        /// read straight from the wire carries.
        /// </summary>
        private ulong _activityCount;
        private uint _fieldCount;
        /// <summary>
        /// Filled only by warning extensions on a Success status; every other status leaves it
        /// empty.
        /// </summary>
        private List<PclWarningExt> _warningMsgExts;
        private uint _errorMessageLength;
        private string _errorMessage = string.Empty;
        /// <summary>
        /// Stays 0 unless an Error status carries a minimum-response-buffer extension.
        /// </summary>
        private uint _minimumResponseBufferSize;

        private PclStatementStatus()
        {
            // Allocating the list here means the reader constructor, which chains to this one, can
            // add warnings without a null check.
            _warningMsgExts = new List<PclWarningExt>();
        }

        /// <summary>
        /// Creates an instance of this class from a PclEssParcel.
        /// </summary>
        /// <param name="reader">A parcel reader to use to create the parcel.</param>
        public PclStatementStatus(ParcelReader reader)
            : this()
        {
            // Activity Count is UInt64
            _statementStatus = (StatementStatus)reader.ReadByte();
            // Both application-error fields are read only to advance the reader and are discarded.
            reader.ReadByte();          // AppError
            reader.ReadUInt16();        // AppError
            _statementNumber = reader.ReadUInt32();
            // This header code can be overwritten later by an error/failure extension in the loop
            // below.
            _errorCode = reader.ReadUInt16();
            _activityType = reader.ReadUInt16();
            _activityCount = reader.ReadUInt64();
            _fieldCount = reader.ReadUInt32();
            reader.ReadUInt32();        // initiator identifier

            // Six bytes is the extension ID (2) plus the extension length (4), so the loop stops
            // once too little is left for another header; for example, 5 trailing bytes are never
            // read.
            while (( reader.EndPosition - reader.Position ) >= MIN_EXTENSION_LENGTH)
            {
                ushort extensionID = reader.ReadUInt16();
                uint extenstionLength = reader.ReadUInt32();

                // Warnings are kept only for a successful statement; a warning extension under any
                // other status falls to the skip branch.
                if (extensionID == (ushort)ExtensionType.WarningMsgExtension && (ushort)_statementStatus == (ushort)StatementStatus.Success)
                {
                    string warningMessage = string.Empty;

                    ushort warningCode = reader.ReadUInt16();
                    reader.ReadUInt16(); // AppWarning
                    uint warningMsgLength = reader.ReadUInt32();
                    if (warningMsgLength > 0)
                    {
                        warningMessage = reader.ReadString(warningMsgLength); // Actual message
                    }
                    // One PclWarningExt is added per warning extension, so a Success status may
                    // yield zero, one or several warnings.
                    _warningMsgExts.Add(new PclWarningExt(warningCode, warningMsgLength, warningMessage));
                }
                else if (extensionID == (ushort)ExtensionType.ErrorFailureMsgExtension && (_statementStatus == StatementStatus.Error ||
                    _statementStatus == StatementStatus.Failure || _statementStatus == StatementStatus.StatementError))
                {
                    // Recognized extensions read their fields directly; only unrecognized ones use
                    // the declared extension length to move past their body.
                    _errorCode = reader.ReadUInt16();
                    reader.ReadUInt16(); // AppWarning
                    _errorMessageLength = reader.ReadUInt32();
                    if (_errorMessageLength > 0)
                    {
                        _errorMessage = reader.ReadString(_errorMessageLength);
                    }
                }
                else if (extensionID == (ushort)ExtensionType.MinRespBufferSizeExtension && _statementStatus == StatementStatus.Error)
                {
                    _minimumResponseBufferSize = reader.ReadUInt32();
                }
                else
                {
                    // We don't need this one so skip it
                    reader.Skip(extenstionLength);
                }
            }
        }

        public StatementStatus StatementStatus => _statementStatus;

        public uint StatementNumber => _statementNumber;

        public ushort ActivityType => _activityType;

        public ulong ActivityCount => _activityCount;

        public uint FieldCount => _fieldCount;

        public uint MinResponseBufferSize => _minimumResponseBufferSize;

        public ushort ErrorCode => _errorCode;

        public uint ErrorMessageLength => _errorMessageLength;

        public string ErrorMessage => _errorMessage;

        public List<PclWarningExt> WarningMsgExts => _warningMsgExts;

        /// <summary>
        /// Maps a raw status byte to the flavor the statement would have had as a legacy parcel,
        /// throwing for any value other than the four handled statuses.
        /// </summary>
        internal static ParcelFlavor PeekAtStatus(byte statementStatusInfo)
        {
            ParcelFlavor parcelFlavor;

            switch ((StatementStatus)statementStatusInfo)
            {
                case StatementStatus.Success:
                    parcelFlavor = ParcelFlavor.Success;
                    break;

                case StatementStatus.Error:
                    parcelFlavor = ParcelFlavor.Error;
                    break;

                case StatementStatus.Failure:
                    parcelFlavor = ParcelFlavor.Failure;
                    break;

                case StatementStatus.StatementError:
                    parcelFlavor = ParcelFlavor.StatementError;
                    break;
                default:
                    throw UtlTrace.TraceException(new TdException("InvalidStatementStatusTypeInESSParcel"));
            }

            return parcelFlavor;
        }

        /// <summary>
        /// Picks the legacy type from the status and copies the decoded fields into it, so existing
        /// handling of Success, Error and Failure parcels works unchanged.
        /// </summary>
        public object GetLegacyParcel()
        {
            object parcel;

            switch (_statementStatus)
            {
                case StatementStatus.Success:
                    parcel = new PclSuccess(_statementNumber,_activityCount,_activityType,_fieldCount, _warningMsgExts);
                    break;
                case StatementStatus.Error:
                    PclError pclError;
                    // For 3177 the minimum size goes into an attached PclErrorInfo with Info set
                    // to 0, because PclError.ShouldGrowResponseBuffer reads
                    // ErrorInfo.ResponseBufferSize for that code; a minimum of 64000 gives 64100
                    // after its margin of 100 is added.
                    if( _errorCode ==  3177)
                    {
                        pclError = new PclError(_statementNumber, 0, _errorCode, _errorMessageLength, _errorMessage)
                        {
                            ErrorInfo = new PclErrorInfo(_minimumResponseBufferSize)
                        };
                    }
                    else
                    {
                        // For other codes the minimum size travels in Info, which
                        // ShouldGrowResponseBuffer uses for 3115 and 3116 as Info + 100.
                        pclError = new PclError(_statementNumber, _minimumResponseBufferSize, _errorCode, _errorMessageLength, _errorMessage);
                    }
                    parcel = pclError;
                    break;

                case StatementStatus.Failure:
                    parcel = new PclFailure(_statementNumber,_minimumResponseBufferSize, _errorCode, _errorMessageLength, _errorMessage);
                    break;

                case StatementStatus.StatementError:
                    parcel = new PclStatementError(_statementNumber, _minimumResponseBufferSize, _errorCode, _errorMessageLength, _errorMessage);
                    break;
                default:
                    throw UtlTrace.TraceException(new TdException("InvalidStatementStatusTypeInESSParcel"));
            }
            return parcel;

        }

        /// <summary>
        /// This is the external API used by the ParcelFactory to create an instance of this parcel.
        /// </summary>
        /// <param name="reader">The ParcelReader to use to read the parcel's contents from the database.</param>
        /// <param name="sessionContext">Session parameters used for creating the parcel</param>
        /// <returns>The legacy parcel that matches the statement status.</returns>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            PclStatementStatus parcel = new PclStatementStatus(reader);
            return parcel.GetLegacyParcel();
        }
    }
}
