namespace Teradata.Client.Provider
{
    /// <summary>
    /// The Abort parcel is used to indicate that the requestor wants a request to be abort.
	///
    /// Use PclAbort() to create the connection cancel/abort request that can be used in 
    /// conjunction with ParcelWrite() to construct connection cancel/abort requests.
    /// </summary>
    internal class PclAbort : IParcelWrite
    {
        #region private constants
        /// <summary>
        /// Zero body size means the parcel is header only; the flavor alone tells the server to
        /// abort.
        /// </summary>
        private const uint PARCEL_BODY_SIZE = 0x00;
        #endregion

        #region private ParcelHeader _headerType
        private ParcelHeader _headerType;
        #endregion

        #region constructors
        public PclAbort(ParcelHeader headerType)
        {
            _headerType = headerType;
        }
        #endregion

        #region methods
        public uint Write(ParcelWriter writer)
        {
            // Write and GetMaxLength share _headerType and PARCEL_BODY_SIZE, so the buffer
            // reserved always matches the bytes written.
            return Parcel.Write
            (
                writer,
                _headerType,
                ParcelFlavor.ABORT,
                PARCEL_BODY_SIZE
            );
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }
        #endregion
    }
}
