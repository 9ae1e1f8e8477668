namespace Teradata.Client.Provider
{
    /// <summary>
    /// The Cancel parcel is used to indicate that the requestor wishes to cancel a request
    /// that is in progress. The message is currently defined as a Parcel; only Record Mode
	/// Macros, Stored Procedures, and Load requests are guaranteed to be cancelled by the
    /// database. They will remain active until the request is completed. Other requests are
	/// best effort cancels, and will complete normally if the request is left uncancelled.
    ///
	/// Use PclCancel() to create the connection cancel/abort request that can be used in 
    /// conjunction with ParcelWrite() to construct connection cancel/abort requests.
    /// </summary>
    internal class PclCancel : IParcelWrite
    {
        #region private constants
        /// <summary>
        /// The parcel carries no body, so its total size is only the header length chosen by
        /// Parcel.GetLength for the header type.
        /// </summary>
        private const uint PARCEL_BODY_SIZE = 0x00;
        #endregion

        #region private ParcelHeader _headerType
        private ParcelHeader _headerType;
        #endregion

        #region constructors
        /// <summary>
        /// The header type is fixed at construction and used by both Write and GetMaxLength, so the
        /// reserved and written sizes always agree.
        /// </summary>
        public PclCancel(ParcelHeader headerType)
        {
            _headerType = headerType;
        }
        #endregion

        #region methods
        public uint Write(ParcelWriter writer)
        {
            return Parcel.Write
            (
                writer,
                _headerType,
                ParcelFlavor.CANCEL,
                PARCEL_BODY_SIZE
            );
        }

        /// <summary>
        /// The writer is not used; the length depends only on the header type and the zero body
        /// size.
        /// </summary>
        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }
        #endregion
    }
}
