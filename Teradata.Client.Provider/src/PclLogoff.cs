namespace Teradata.Client.Provider
{
    /// <summary>
    /// Logoff parcel: ends the session. It has no body; the database answers with a Success
    /// parcel.
    /// </summary>
    internal sealed class PclLogoff : IParcelWrite
    {
        private const uint PARCEL_BODY_SIZE = 0;

        private readonly ParcelHeader _headerType;

        public PclLogoff(ParcelHeader headerType)
        {
            _headerType = headerType;
        }

        public uint Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, _headerType, ParcelFlavor.Logoff, PARCEL_BODY_SIZE);
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }
    }
}
