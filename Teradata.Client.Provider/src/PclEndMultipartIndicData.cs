namespace Teradata.Client.Provider
{
    /// <summary>
    /// Closes the parcels of one parameter row of the multipart protocol. It has no body.
    /// </summary>
    internal sealed class PclEndMultipartIndicData : IParcelWrite
    {
        private const uint PARCEL_BODY_SIZE = 0;

        private readonly ParcelHeader _headerType;

        public PclEndMultipartIndicData(ParcelHeader headerType)
        {
            _headerType = headerType;
        }

        public uint Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, _headerType, ParcelFlavor.EndMultipartIndicData, PARCEL_BODY_SIZE);
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }
    }
}
