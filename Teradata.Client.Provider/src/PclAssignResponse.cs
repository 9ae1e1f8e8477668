namespace Teradata.Client.Provider
{
    /// <summary>
    /// The gateway's answer to the Assign request. The session number it assigns travels in the
    /// message header; the body carries the database version: a 16-bit length and that many
    /// characters (for example "17.20.03.01"). The session keeps it as its Version property.
    /// </summary>
    internal sealed class PclAssignResponse
    {
        private readonly string _version;

        public PclAssignResponse(ParcelReader reader)
        {
            _version = reader.ReadString((uint)reader.ReadVarCharLength());
        }

        public string Version => _version;

        /// <summary>
        /// Create a new instance of this parcel type from a parcel reader, in the form the parcel
        /// factory calls.
        /// </summary>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclAssignResponse(reader);
        }
    }
}
