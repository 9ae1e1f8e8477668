namespace Teradata.Client.Provider
{
    /// <summary>
    /// Config request parcel: asks the gateway for the database features and session limits. It
    /// has no body and always uses the standard header, since the client does not yet know
    /// whether the database takes alternate headers.
    /// </summary>
    internal sealed class PclConfig : IParcelWrite
    {
        private const uint PARCEL_BODY_SIZE = 0;

        public uint Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, ParcelHeader.Standard, ParcelFlavor.Config, PARCEL_BODY_SIZE);
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(ParcelHeader.Standard, PARCEL_BODY_SIZE);
        }
    }
}
