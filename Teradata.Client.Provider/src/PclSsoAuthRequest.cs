using Teradata.Client.Provider;
using System.Diagnostics.CodeAnalysis;

namespace Teradata.Client.Provider
{
  [ExcludeFromCodeCoverage]
  internal class PclSsoAuthRequest : IParcelWrite
  {
    /// <summary>
    /// The request carries no body, only the parcel header.
    /// </summary>
    private const uint PARCEL_BODY_SIZE = 0;

    /// <summary>
    /// Create a new SSO Auth Mech request.
    /// </summary>
    public PclSsoAuthRequest()
    {
    }

    /// <summary>
    /// Write an SSO Auth Mech Request parcel to the parcel writer. The number of bytes written is returned.
    /// </summary>
    /// <param name="writer">Parcel writer to write to.</param>
    /// <returns>Number of bytes written.</returns>
    public uint Write(ParcelWriter writer)
    {
      // Sends the header alone to ask which auth mechanisms are available.
      return Parcel.Write(writer, ParcelHeader.Standard, ParcelFlavor.SsoAuthMechReq, PARCEL_BODY_SIZE);

    }


    /// <summary>
    /// Get the number of bytes that would be needed to write the current object.
    /// </summary>
    /// <param name="writer">Parcel writer that holds and operates on data.</param>
    /// <returns>Max number of bytes that would need to be written.</returns>
    public uint GetMaxLength(ParcelWriter writer)
    {
      return Parcel.GetLength(ParcelHeader.Standard, PARCEL_BODY_SIZE);
    }

  }

}
