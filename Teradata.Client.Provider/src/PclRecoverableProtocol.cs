namespace Teradata.Client.Provider
{
    /// <summary>
    /// Recoverable Protocol parcel. Sent alone in an ElicitStartResponse message after a
    /// reconnect, it asks the database to send again the response of a start request it holds.
    /// The parcel has no body; the flavor and the request number in the LAN header carry the
    /// meaning.
    /// </summary>
    internal class PclRecoverableProtocol : IParcelWrite
    {
        private const uint PARCEL_BODY_SIZE = 0x00;

        private ParcelHeader _headerType;

        public PclRecoverableProtocol(ParcelHeader headerType)
        {
            _headerType = headerType;
        }

        public uint Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, _headerType, ParcelFlavor.RecoverableProtocol, PARCEL_BODY_SIZE);
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }
    }
}
