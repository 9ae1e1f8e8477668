namespace Teradata.Client.Provider
{
    /// <summary>
    /// One parameter row of the multipart protocol: the same body as PclIndicData (null indicator,
    /// then the values). A LOB of the row that is sent as a small LOB follows in SlobData parcels,
    /// and PclEndMultipartIndicData closes the row.
    /// </summary>
    internal sealed class PclMultipartIndicData : PclIndicData
    {
        public PclMultipartIndicData(ParcelHeader headerType)
            : base(ParcelFlavor.MultipartIndicData, headerType)
        {
        }
    }
}
