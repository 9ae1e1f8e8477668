using System;

namespace Teradata.Client.Provider
{

  /// <summary>
  /// Parcel containing response from DBS in regards to SSO.
  /// </summary>
  internal sealed class PclSsoResponse
  {
    private enum SsoCode
    {
      ContinueNeeded = 0,
      LogonComplete = 1,
    }

    private SsoCode _code;
    private byte _tripCount;
    private byte[] _authData;

    public ushort TripCount
    {
      get { return _tripCount; }
    }

    public bool ContinueNeeded
    {
      get { return _code == SsoCode.ContinueNeeded; }
    }

    public byte[] AuthData
    {
      get { return _authData; }
    }

    private PclSsoResponse()
    {
      // Starts as ContinueNeeded until the wire code is read.
      _code = SsoCode.ContinueNeeded;
    }

    /// <summary>
    /// Create an SSO Response from a parcel reader.
    /// </summary>
    /// <param name="reader">Parcel reader containing a parcel.</param>
    public PclSsoResponse(ParcelReader reader)
      : this()
    {
      // Skip authMech
      reader.Skip(1);

      // Layout is mechanism, code, trip count, one reserved byte, then a 2-byte length.
      _code = (SsoCode)reader.ReadByte();
      _tripCount = reader.ReadByte();

      reader.Skip(1);

      ushort authLength = reader.ReadUInt16();

      // With a zero length, AuthData stays null rather than an empty array.
      if (authLength > 0)
      {
        _authData = reader.ReadBytes(authLength);
      }
    }

    /// <summary>
    /// Create a new instance of this parcel type from a parcel reader. This method signature is specifically
    /// designed to be placed in a parcel factory.
    /// </summary>
    /// <param name="reader">Reader containing parcel data.</param>
    /// <returns>Object of this parcel type.</returns>
    public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
    {
      return new PclSsoResponse(reader);
    }

  }

}
