using System;

namespace Teradata.Client.Provider
{
  /// <summary>
  /// Hold authentication mechanisms supported by the MPP in response to SPNEGO request.
  /// </summary>
  internal sealed class PclAuthMechanism
  {
    /// <summary>
    /// Feature field ids found after the mechanism OID.
    /// </summary>
    private const int MECHANISM_DEFAULT = 16;
    private const int MECHANISM_RANK = 17;
    private const int MECHANISM_DEFAULT_NEGOTIATING = 112;
    private const int MECHANISM_CIBYPASS_SUPPORTED = 129;

    /// <summary>
    /// Data types allowed in feature data returns.
    /// </summary>
    private enum PridevikDataType
    {
      Integer = 1,
      String = 2,
      Boolean = 3,
    }

    private byte[] _mechOid;
    private uint _rank;
    private bool _defaultMech;
    private bool _defaultNegoMech;
    private bool _CIBypassSupported;

    /// <summary>
    /// MechOid returned from logon security node
    /// </summary>
    public byte[] MechOid
    {
      get { return _mechOid; }
    }

    /// <summary>
    /// Indicates the rank of this mechanism, the lower the value the higher the ranking.
    /// </summary>
    public uint Rank
    {
      get { return _rank; }
    }

    /// <summary>
    /// Indicates whether we should assume this is the mechanism to use if an explicit mechanism is not to be provided by the client application.
    /// Not specified in messaging, but needed by the logic that calls this parcel.
    /// </summary>
    public bool DefaultMech
    {
      get { return _defaultMech; }
    }

    /// <summary>
    /// Indicates whether we should assume this is the mechanism to use if the client application has negotiated mechanisms enabled.
    /// </summary>
    public bool DefaultNegoMech
    {
      get { return _defaultNegoMech; }
    }

    /// <summary>
    /// Indicates whether cipher bypass is supported.
    /// </summary>
    public bool CIBypassSupported
    {
      get { return _CIBypassSupported; }
    }

    /// <summary>
    /// Static Empty method is not needed as this parcel is used to produce an object and not in a write mode.
    /// </summary>
    private PclAuthMechanism()
    {
    }

    /// <summary>
    /// Object created by ParcelReader
    /// </summary>
    /// <param name="reader"></param>
    public PclAuthMechanism(ParcelReader reader): this()
    {
      int version = reader.ReadInt32();

      uint oidLength = reader.ReadUInt32();

      // The OID is read for every version; feature fields are parsed only when version is 1.
      _mechOid = reader.ReadBytes(oidLength);
      
      if (version == 1)
      {
        // run through the mechanism features
        while (reader.Position < reader.EndPosition)
        {
          ushort fieldId = reader.ReadUInt16();
          ushort fieldLength = reader.ReadUInt16();
          // The field length includes its 4-byte header; nextPosition is where the next field
          // begins.
          uint nextPosition = reader.Position + fieldLength - 4;

          switch (fieldId)
          {
            case MECHANISM_DEFAULT:
              // The cast throws if the field's data type does not match, including when
              // ReadFeatureData returns null for an unlisted type.
              _defaultMech = (bool)ReadFeatureData(reader);
              break;
            case MECHANISM_RANK:
              // Rank must arrive as the Integer type to unbox as uint.
              _rank = (uint)ReadFeatureData(reader);
              break;
            case MECHANISM_DEFAULT_NEGOTIATING:
              _defaultNegoMech = (bool)ReadFeatureData(reader);
              break;
            case MECHANISM_CIBYPASS_SUPPORTED:
              _CIBypassSupported = (bool)ReadFeatureData(reader);
              break;
          }

          // Realigns to the next field after a known field is read or an unknown one is ignored.
          reader.Skip(nextPosition - reader.Position);
        }
      }

    }

    /// <summary>
    /// Read the data portion of the feature fields
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private static object ReadFeatureData(ParcelReader reader)
    {
      // Every feature value begins with a 4-byte type tag.
      PridevikDataType dataType = (PridevikDataType)(int)reader.ReadUInt32();
      object returnObject = null;

      switch (dataType)
      {
        case PridevikDataType.Boolean:
          // Booleans travel as 4 bytes; any nonzero value is true.
          returnObject = Convert.ToBoolean(reader.ReadUInt32());
          break;
        case PridevikDataType.Integer:
          returnObject = reader.ReadUInt32();
          break;
        case PridevikDataType.String:
          // String values carry a 2-byte length prefix.
          ushort stringLength = reader.ReadUInt16();
          returnObject = reader.ReadString(stringLength);
          break;
      }
      return returnObject;
    }

    /// <summary>
    /// Create a new instance of this parcel type from a parcel reader. This method signature is specifically
    /// designed to be placed in a parcel factory.
    /// </summary>
    /// <param name="reader">Reader containing parcel data.</param>
    /// <returns>Object of this parcel type.</returns>
    public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
    {
      return new PclAuthMechanism(reader);
    }
    
  }
}
