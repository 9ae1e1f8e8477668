using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents an error from a request.
    /// </summary>
    internal class PclError
    {
        private uint _statementNo;
        /// <summary>
        /// Meaning depends on the error code; for 3115 and 3116 it is the size used to grow the
        /// buffer.
        /// </summary>
        private uint _info;
        private ushort _errorCode;
        private uint _errorMsgLength;
        private string _errorMsg;
        private PclErrorInfo _pclErrorInfo;

        /// <summary>
        /// Create an instance of the parcel.
        /// </summary>
        protected PclError()
        {
        }

        /// <summary>
        /// Read the Error parcel from the database.
        /// </summary>
        /// <param name="reader">The ParcelReader to use to read the parcel's contents frm the database.</param>
        public PclError(ParcelReader reader)
        {
            _statementNo = reader.ReadUInt16();
            _info = reader.ReadUInt16();
            _errorCode = reader.ReadUInt16();
            _errorMsgLength = reader.ReadUInt16();
            // With a zero length the message stays null, not empty.
            if (_errorMsgLength > 0)
            {
                _errorMsg = reader.ReadString(_errorMsgLength);
            }
        }

        public PclError (uint statementNumber, uint info, ushort errorCode, uint errorMessageLength, string errorMessage)
        {
            _statementNo = statementNumber;
            _info = info;
            _errorCode = errorCode;
            _errorMsg = errorMessage;
            _errorMsgLength = errorMessageLength;

        }

        /// <summary>
        /// The statement number this Error applies to.
        /// </summary>
        public uint StatementNo => _statementNo;

        /// <summary>
        /// For 3115, should be value of maximal byte length supported for VARCHAR in characters
        /// For 3116, should be value of maximul byte length supported for VARCHAR in characters
        /// For 3177, not used; the ErrorInfo parcel holds the needed size.
        /// </summary>
        public uint Info => _info;

        /// <summary>
        /// The error code.
        /// </summary>
        public ushort ErrorCode => _errorCode;

        /// <summary>
        /// The length of the error message.
        /// </summary>
        public uint ErrorMsgLength => _errorMsgLength;

        /// <summary>
        /// The error message from the dabase.
        /// </summary>
        public string ErrorMsg => _errorMsg;

        /// <summary>
        /// This property is set indirectly in parcel factory
        /// </summary>
        public PclErrorInfo ErrorInfo { get => _pclErrorInfo; set => _pclErrorInfo = value; }

        /// <summary>
        /// Determines if the connection response buffer should be grown due to this Error.
        /// </summary>
        /// <param name="responseBufferSize">The response buffer size that should be set.</param>
        /// <returns>True if the response buffer should be grown, otherwise false.</returns>
        [Obsolete("This method is obsolete. Please use method in PClError without \"out\" paramater")]
        public bool ShouldGrowResponseBuffer(out uint responseBufferSize)
        {
            if (ShouldGrowResponseBuffer((int)_errorCode))
            {
                if (_errorCode == 3177)
                {

                    // Use the ErrorInfo parcel that was returned for the 3177 error to figure out how much space is needed now.
                    if (_pclErrorInfo != null)
                    {
                        // Example: server needs 64000 bytes, so 64100 is requested; the 100 covers
                        // internal structures.
                        responseBufferSize = _pclErrorInfo.ResponseBufferSize + 100;
                    }
                    else
                    {
                        // A 3177 without its ErrorInfo cannot say how large the buffer must be.
                        throw UtlTrace.TraceException(new TdException("ParcelExpectedErrorInfoPcl"));
                    }
                }
                else
                {
                    // Add the margin in order to take care of internal structures that were not figured into the calculations
                    responseBufferSize = Info + 100;
                }
                return true;
            }

            responseBufferSize = 0;
            return false;
        }

                    /// <summary>
        /// Determines if the connection response buffer should be grown due to this Error.
        /// </summary>
        /// <returns>True if the response buffer should be grown, otherwise false.</returns>
        public bool ShouldGrowResponseBuffer()
        {
            return ShouldGrowResponseBuffer((int)_errorCode);
        }


        public static bool ShouldGrowResponseBuffer(int errorCode)
        {
            // Only these three codes mean the response did not fit and can be retried with a
            // larger buffer.
            if (errorCode == 3115 || errorCode == 3116 || errorCode == 3177)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is the external API used by the ParcelFactory to create an instance of this parcel.
        /// </summary>
        /// <param name="reader">The ParcelReader to use to read the parcel's contents from the database.</param>
        /// <param name="sessionContext">Session parameters used for creating the parcel</param>
        /// <returns>A new instance of the PclError parcel.</returns>
        public static object CreateInstance (ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclError(reader);
        }
    } // PclError
}
