namespace Teradata.Client.Provider
{
    /// <summary>
    /// Request text parcel of the multipart protocol, used when the database supports multipart
    /// LOBs: the same body as PclIndicRequest, the SQL text in the writer's encoding. Parameter
    /// rows follow in MultipartIndicData parcels, and result rows come back in MultipartRecord
    /// parcels.
    /// </summary>
    internal sealed class PclMultipartRequest : PclIndicRequest
    {
        public PclMultipartRequest(string requestText, ParcelHeader headerType)
            : base(ParcelFlavor.MultipartRequest, requestText, headerType)
        {
        }
    }
}
