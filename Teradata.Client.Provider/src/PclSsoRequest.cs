namespace Teradata.Client.Provider
{
  internal class PclSsoRequest : IParcelWrite
  {
    /// <summary>
    /// Counts only the fixed fields; auth data length is added separately.
    /// </summary>
    private const uint PARCEL_BODY_SIZE = 4;

    private ushort _tripCount;
    private byte[] _authData;
    private ParcelHeader _headerType;
    private byte _authMech;

    /// <summary>
    /// Create a new SSO Continue request.
    /// </summary>
    /// <param name="tripCount">SSO round trip count indicator.</param>
    /// <param name="authData">SSO auth data sent to the DBS logon security node.</param>
    /// <param name="authMech">SSO auth mechanism data.</param>
    public PclSsoRequest(ParcelHeader headerType, ushort tripCount, byte[] authData, byte authMech)
    {
      _headerType = headerType;
      _tripCount = tripCount;
      _authData = authData;
      _authMech = authMech;
    }

    /// <summary>
    /// Write an SSO Request parcel to the parcel writer. The number of bytes written is returned.
    /// </summary>
    /// <param name="writer">Parcel writer to write to.</param>
    /// <returns>Number of bytes written.</returns>
    public uint Write(ParcelWriter writer)
    {
      int length = 0;

      Parcel parcel = new Parcel(_headerType, ParcelFlavor.SsoReq, 0);
      parcel.BeginWrite(writer);

      // Writes mechanism, trip count, data length then data; EndWrite closes the parcel and its
      // bytes join the total.
      return (uint)length + writer.WriteByte(_authMech) + writer.WriteByte((byte)_tripCount)
        + writer.WriteUInt16((ushort)_authData.Length)
        + writer.WriteBytes(_authData, 0, _authData.Length) + parcel.EndWrite(writer);

    }

    /// <summary>
    /// Get the number of bytes that would be needed to write the current object.
    /// </summary>
    /// <param name="writer">Parcel writer that holds and operates on data.</param>
    /// <returns>Max number of bytes that would need to be written.</returns>
    public uint GetMaxLength(ParcelWriter writer)
    {
      // The body is 4 fixed bytes (mech, trip count, 2-byte length) plus the auth data, so 10
      // bytes of data gives the header size plus 14.
      return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE) + (uint)_authData.Length;
    }

  }

}
