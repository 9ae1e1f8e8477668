namespace Teradata.Client.Provider
{
    /// <summary>
    /// The UcAbort parcel is used to indicate that user clicked Abort button and it has to cancel 
    /// the request which is in progress. This is against certification process satisfies for Bteq
    /// running on Worksation.
    ///
    /// Use PclUcAbort() to create the connection cancel/ucabort request that can be used in 
    /// conjunction with ParcelWrite() to construct connection cancel/ucabort requests.
    ///
    ///     ---------------------------------
    /// ==> | -40 | 0x28 |   0x0000      |  0 |
    ///      ---------------------------------
    ///     
    /// </summary>
    internal class PclUcAbort : IParcelWrite
    {
        #region private constants
        /// <summary>
        /// No body follows the header, so the parcel length is the header length for _headerType
        /// alone.
        /// </summary>
        private const uint PARCEL_BODY_SIZE = 0x00;
        #endregion

        #region private field ParcelHeader _headerType
        private ParcelHeader _headerType;
        #endregion

        #region constructor
        public PclUcAbort(ParcelHeader headerType)
        {
            _headerType = headerType;
        }
        #endregion

        #region methods
        public uint Write(ParcelWriter writer)
        {
            // Only the UCABORT flavor separates this parcel from PclAbort; the header type and
            // empty body are handled the same way.
            return Parcel.Write
            (
                writer,
                _headerType,
                ParcelFlavor.UCABORT,
                PARCEL_BODY_SIZE
            );
        }

        /// <summary>
        /// The writer is ignored; the size comes from the header type and zero body, matching what
        /// Write emits.
        /// </summary>
        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }
        #endregion
    }
}
