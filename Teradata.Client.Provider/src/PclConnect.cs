namespace Teradata.Client.Provider
{
    /// <summary>
    /// Connect parcel of the logon message: it follows the Logon and SessionOptions parcels and
    /// asks for the session to be connected. It has no body.
    /// </summary>
    internal sealed class PclConnect : IParcelWrite
    {
        private const uint PARCEL_BODY_SIZE = 0;

        public uint Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, ParcelHeader.Standard, ParcelFlavor.Connect, PARCEL_BODY_SIZE);
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(ParcelHeader.Standard, PARCEL_BODY_SIZE);
        }
    }
}
