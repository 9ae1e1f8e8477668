/*
 * Parses the configuration parcel sent by the logon security gateway into read-only properties.
 * The private constructor sets defaults first, and the reading constructor overwrites them only
 * for the feature fields that appear. The reader starts with a version number. Only version 1 is
 * walked as a list of feature fields, each made of a ushort id, a ushort length and the field
 * data. After each field the reader skips to that field's end, so unknown ids and unread trailing
 * bytes are passed over.
 */
using System;

namespace Teradata.Client.Provider
{
  /// <summary>
  /// Get configuration sent by the MPP Logon Security Gateway.
  /// </summary>
  internal sealed class PclGatewayConfig
  {
    /// <summary>
    /// Feature field ids as they appear in the parcel. SSO's value, 1, is also the only parcel
    /// version the constructor walks.
    /// </summary>
    internal const int SSO = 1;
    internal const int PRIDEVIK = 2;
    internal const int UTF = 3;
    internal const int RECOVERABLE_PROTOCOL = 5;
    internal const int CONTROL_DATA = 6;
    internal const int REDRIVE = 7;
    internal const int SECURITY_POLICY = 10;
    internal const int NEGOMECH = 12;
    internal const int IDENTITY_PROVIDER = 15;
    internal const int PORTS = 16;
    internal const int IDENTITY_PROVIDER_SCOPE = 17;

    internal enum SsoFeature
    {
      SsoOn = 1,
      SsoOff = 2,
      SsoOnly = 3,
    }

    private SsoFeature _singleSignOn;
    private bool _supportsGss;
    private Version _pridevikVersion;
    private byte _securityPolicyLevel;
    private bool _supportsUtfCredentials;
    private bool _supportsControlData;
    private bool _supportsSecurityPolicy;
    private bool _supportsRedrive;
    private bool _supportsRNP;
    private byte _tdnegoMechLevel;
    
    public Version PridevikVersion
    {
      get { return _pridevikVersion; }
    }

    public SsoFeature SingleSignOn 
    {
      get { return _singleSignOn; }
    }

    public bool SupportsUtfCredentials
    {
      get { return _supportsUtfCredentials; }
    }

    public bool SupportsGss 
    {
      get { return _supportsGss; }
    }

    public bool SupportsControlData
    {
      get { return _supportsControlData; }
    }
    
    public bool SupportsSecurityPolicy 
    {
      get { return _supportsSecurityPolicy; }
    }

    public byte SecurityPolicyLevel 
    {
      get { return _securityPolicyLevel; }
    }

    public bool SupportsRecoverableNetwork
    {
      get { return _supportsRNP; }
    }

    public bool SupportsRedrive
    {
      get { return _supportsRedrive; }
    }

    public byte TdnegoMechLevel
    {
      get { return _tdnegoMechLevel; }
    }

    public string OidcClientId { get; private set; }
    public string OidcIdpUrl { get; private set; }
    /// <summary>
    /// Stays "openid" unless an IDENTITY_PROVIDER_SCOPE field replaces it.
    /// </summary>
    public string OidcScope { get; private set; } = "openid";
    public bool UnencryptedPortEnabled { get; private set; }
    public bool TLSPortEnabled { get; private set; }

    /// <summary>
    /// These defaults, along with the default zero and false values, remain for any feature the
    /// parcel omits. For example, PridevikVersion is 0.0 and SupportsGss is false when no PRIDEVIK
    /// field arrives.
    /// </summary>
    private PclGatewayConfig()
    {
      _singleSignOn = SsoFeature.SsoOff;
      _pridevikVersion = new Version();
    }

    public PclGatewayConfig(ParcelReader reader)
      : this()
    {
      int version = reader.ReadInt32();

      if (version == SSO)
      {
        while (reader.Position < reader.EndPosition)
        {
          ushort fieldId = reader.ReadUInt16();
          ushort fieldLength = reader.ReadUInt16();
          // The field length includes the 4 bytes of id and length just read. For example, a field
          // starting at 100 is at 104 now, and with length 8 it ends at 108.
          uint nextPosition = reader.Position + fieldLength - 4;

          switch (fieldId)
          {
            case SSO:
              // The byte is cast directly, so values outside 1–3 produce an unnamed SsoFeature
              // value.
              _singleSignOn = (SsoFeature)reader.ReadByte();
              break;

            case PRIDEVIK:
              _supportsGss = true;
              // A length of 8 or more means four version bytes follow the header, read as major,
              // minor, build and revision. A shorter field falls back to 6.0.
              if (fieldLength >= 8)
              {
                _pridevikVersion = new Version(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
              }
              else
              {
                _pridevikVersion = new Version(6, 0);
              }
              break;

            case UTF:
              _supportsUtfCredentials = true;
              break;

            case CONTROL_DATA:
              _supportsControlData = true;
              break;

            case RECOVERABLE_PROTOCOL:
              _supportsRNP = true;
              break;

            case SECURITY_POLICY:
              _supportsSecurityPolicy = true;
              _securityPolicyLevel = reader.ReadByte();
              break;

            case REDRIVE:
              _supportsRedrive = true;
              break;

            case NEGOMECH:
              _tdnegoMechLevel = reader.ReadByte();
              break;

            case IDENTITY_PROVIDER:
              // Two length-prefixed strings in fixed order: the client id, then the identity
              // provider URL.
              OidcClientId = reader.ReadString((uint)reader.ReadVarCharLength());
              OidcIdpUrl = reader.ReadString((uint)reader.ReadVarCharLength());
              break;

            case PORTS:
              // Only a byte equal to 1 enables a port; any other value reads as disabled.
              UnencryptedPortEnabled = reader.ReadByte() == 1;
              TLSPortEnabled = reader.ReadByte() == 1;
              break;

            case IDENTITY_PROVIDER_SCOPE:
              OidcScope = reader.ReadString((uint)reader.ReadVarCharLength());
              break;
          }

          // Moves to the computed field end whatever the case read, which keeps the loop aligned
          // on the next field's id.
          reader.Skip(nextPosition - reader.Position);
        }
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
      // All parsing happens in the constructor, so the factory returns a fully populated object.
      return new PclGatewayConfig(reader);
    }

  }


}
