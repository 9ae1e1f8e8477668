namespace Teradata.Client.Provider
{
    /// <summary>
    /// The ElicitData parcel (0x96) the database sends when it wants the data of a deferred LOB
    /// parameter. The request row carried only a 4-byte UID in place of each deferred LOB (see
    /// TeraTypeDeferred); the body names which of them is wanted:
    /// <code>
    /// u32  deferred UID (the UID Request.SetUIDAndGetDeferredParameters gave the parameter)
    /// </code>
    /// The client answers with an ElicitDataResponse message of MultipartData parcels ending with
    /// EndMultipartData.
    /// </summary>
    internal class PclElicitData
    {
        private readonly uint _deferredUID;

        public PclElicitData(ParcelReader reader, WpSessionContext sessionContext)
        {
            _deferredUID = reader.ReadUInt32();
        }

        /// <summary>
        /// The UID of the deferred LOB parameter the database asks for.
        /// </summary>
        public uint DeferredUID
        {
            get { return _deferredUID; }
        }

        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclElicitData(reader, sessionContext);
        }
    }
}
