using System;
using System.Diagnostics.CodeAnalysis;

namespace Teradata.Client.Provider
{
  [ExcludeFromCodeCoverage]
  internal sealed class PclSsoAuthResponse
  {

    private byte[] _authMethods;

    public byte[] AuthMethods
    {
      get { return _authMethods; }
    }

    private PclSsoAuthResponse()
    {
    }

    /// <summary>
    /// Create an SSO Response from a parcel reader.
    /// </summary>
    /// <param name="reader">Parcel reader containing a parcel.</param>
    public PclSsoAuthResponse(ParcelReader reader)
      : this()
    {
      // A single-byte count limits the list to 255 entries.
      byte authMethodLength = reader.ReadByte();

      // The count is bytes, each read as one method value.
      _authMethods = reader.ReadBytes(authMethodLength);
    }

    /// <summary>
    /// Create a new instance of this parcel type from a parcel reader. This method signature is specifically
    /// designed to be placed in a parcel factory.
    /// </summary>
    /// <param name="reader">Reader containing parcel data.</param>
    /// <returns>Object of this parcel type.</returns>
    public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
    {
      return new PclSsoAuthResponse(reader);
    }

  }

}
