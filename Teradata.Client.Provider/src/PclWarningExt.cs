/*
 * Immutable holder for one warning's code, declared message length and text, created by PclSuccess
 * and PclStatementStatus. The length is stored as passed and is not derived from the message.
 */
namespace Teradata.Client.Provider
{
    /// <summary>
    /// Respresnts a warning from a SUCCESS parcel.
    /// </summary>
    internal sealed class PclWarningExt
    {
        private ushort _warningCode;
        private uint _warningMsgLength;
        private string _warningMsg;

        private PclWarningExt()
        {
        }

        public PclWarningExt(ushort warningCode, uint msgLength, string warningMsg)
        {
            _warningCode = warningCode;
            _warningMsgLength = msgLength;
            _warningMsg = warningMsg;
        }

        public uint WarningMessageLength => _warningMsgLength;

        public string WarningMessage => _warningMsg;

        public ushort WarningCode => _warningCode;
    }
}
