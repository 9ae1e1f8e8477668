namespace Teradata.Client.Provider
{
    /// <summary>
    /// Session options parcel of the logon message, with a fixed five-byte body: the transaction
    /// mode ('A', 'T' or 'D'), enhanced statement status ('Y'/'N'), the recovery option ('Y', 'N'
    /// or 0 for the database default), the virtual system dictionary ('Y'/'N') and local catalogs
    /// ('Y'/'N').
    /// </summary>
    internal sealed class PclSessionOptions : IParcelWrite
    {
        private const uint PARCEL_BODY_SIZE = 5u;

        private const byte YES = (byte)'Y';
        private const byte NO = (byte)'N';

        private readonly byte _transactionMode;
        private readonly byte _enhancedStatementStatus;
        private readonly byte _recoveryOption;
        private readonly byte _virtualSystemDictionary;
        private readonly byte _localCatalog;

        public PclSessionOptions(WpLanHeader.WpTxMode txMode, bool enhancedStatementStatus, byte recoveryOption,
            bool virtualSystemDictionary, bool localCatalog)
        {
            _transactionMode = (byte)txMode;
            _enhancedStatementStatus = enhancedStatementStatus ? YES : NO;
            _recoveryOption = recoveryOption;
            _virtualSystemDictionary = virtualSystemDictionary ? YES : NO;
            _localCatalog = localCatalog ? YES : NO;
        }

        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = Parcel.Write(writer, ParcelHeader.Standard, ParcelFlavor.SessOpt, PARCEL_BODY_SIZE);
            bytesWritten += writer.WriteByte(_transactionMode);
            bytesWritten += writer.WriteByte(_enhancedStatementStatus);
            bytesWritten += writer.WriteByte(_recoveryOption);
            bytesWritten += writer.WriteByte(_virtualSystemDictionary);
            bytesWritten += writer.WriteByte(_localCatalog);
            return bytesWritten;
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(ParcelHeader.Standard, PARCEL_BODY_SIZE);
        }
    }
}
