/*
 * Holds the rules for validating a Tdat token header and the byte offsets of its fields in two
 * layouts. Legal values are kept as sets (dictionaries whose values are unused), plus a capability
 * bitmask and version/message-type exclusion lists. A subclass constructor calls
 * AddDefaultlBaseDefinitions and then adds its own entries, as ldapTokenDefinition does. Callers
 * then test a parsed header with the Is... methods and use GetFieldOffsets to pick the layout for
 * its message type. Until AddDefaultlBaseDefinitions runs, both offset tables are all zero and Qop
 * and Reserved are null.
 */
using System;
using System.Collections.Generic;

namespace Teradata.Net.Security.Mechanisms;
/// <summary>
/// The Class TdatTokenDefinition.
/// </summary>
public class TdatTokenDefinition
{

    /// <summary>
    /// Positions in the Offsets and ExtendedOffsets tables, from 0 to 9; LastIndex equals the table
    /// length of 10.
    /// </summary>
    public const int VersionIndex = 0;
    public const int MessageTypeIndex = 1;
    public const int MessageSubTypeIndex = 2;
    public const int SourceIndex = 3;
    public const int MessageLengthIndex = 4;
    public const int QopIndex = 5;
    public const int FlagsIndex = 6;
    public const int ReservedIndex = 7;
    public const int SequenceNumberIndex = 8;
    public const int CapabilitiesIndex = 9;
    public const int LastIndex = 10;
    private byte[] _Reserved;
    private byte[] _Qop;
    public const int TokenSize = 16;
    private const int ExtendedTokenSize = 16;
    public const int VersionOffset = 0;
    public const int MessageTypeOffset = 1;
    /// <summary>
    /// Standard layout: subtype at byte 2, source at 3, message length from 4, QOP from 8, flags at
    /// 12 and reserved from 13. Capabilities also start at 8, so that field and QOP share the same
    /// bytes. The four-byte Qop and three-byte Reserved defaults fill bytes 8 to 11 and 13 to 15 of
    /// a 16-byte token.
    /// </summary>
    private const int MessageSubTypeOffsetV1 = 2;
    private const int SourceOffsetV1 = 3;
    private const int MessageLengthOffsetV1 = 4;
    private const int QOPIndexOffsetV1 = 8;
    private const int FlagsOffsetV1 = 12;
    private const int ReservedOffsetV1 = 13;
    private const int CapabilitiesOffsetV1 = 8;
    /// <summary>
    /// Extended layout: flags at byte 2, a single QOP byte at 3, message length from 4 and a
    /// sequence number from 8. It has no subtype, source, reserved or capabilities field.
    /// </summary>
    private const int FlagsOffsetV3 = 2;
    private const int QOPIndexOffsetV3 = 3;
    private const int MessageLengthOffsetV3 = 4;
    private const int SequenceNumberOffsetV3 = 8;
    /// <summary>
    /// Marks a field that a layout lacks; callers must check for it before using an offset as a
    /// byte position.
    /// </summary>
    public const int NotPresentOffset = -1;

    /// <summary>
    /// Byte positions shared by both layouts; a token is parsed from these before its layout is
    /// known.
    /// </summary>
    public enum CommonFieldOffsets
    {
        Version = VersionOffset,
        MessageType = MessageTypeOffset
    }

    /// <summary>
    /// Each Legal... dictionary is used as a set: only the keys are tested, and every value added
    /// is null.
    /// </summary>
    private Dictionary<TdatTokenVersion, string> LegalVersions = new Dictionary<TdatTokenVersion, string> ();
    private Dictionary<TdatTokenMessageType, string> LegalMessageTypes = new Dictionary<TdatTokenMessageType, string> ();
    private Dictionary<TdatTokenMessageSubType, string> LegalMessageSubTypes = new Dictionary<TdatTokenMessageSubType, string> ();
    private Dictionary<TdatTokenSource, string> LegalSources = new Dictionary<TdatTokenSource, string> ();
    private Dictionary<uint, string> LegalQops = new Dictionary<uint, string> ();
    /// <summary>
    /// Union of all allowed capability bits; it starts empty.
    /// </summary>
    private TdatTokenCapabilities LegalCapabilities = 0;
    /// <summary>
    /// Maps a message type to the one subtype that may carry capabilities, so a type can have only
    /// one entry.
    /// </summary>
    private Dictionary<TdatTokenMessageType, TdatTokenMessageSubType> LegalCapabilityMessageTypeMessageSubType = new Dictionary<TdatTokenMessageType, TdatTokenMessageSubType> ();
    /// <summary>
    /// Keys are the two enum names joined together, such as "Version1" + "EncryptMsg2" =
    /// "Version1EncryptMsg2". A pair absent from the table counts as legal.
    /// </summary>
    private Dictionary<string, string> IllegalVersionMessageTypes = new Dictionary<string, string> ();
    private Dictionary<string, string> IllegalVersionMessageSubTypes = new Dictionary<string, string> ();
    private Dictionary<TdatTokenMessageType, string> LegalWrapMessageTypes = new Dictionary<TdatTokenMessageType, string> ();
    private Dictionary<TdatTokenMessageType, string> ExtendedFormat = new Dictionary<TdatTokenMessageType, string> ();
    /// <summary>
    /// Indexed by the ...Index constants and filled by AddDefaultlBaseDefinitions.
    /// </summary>
    protected int[] Offsets = new int[10];
    protected int[] ExtendedOffsets = new int[10];
    /// <summary>
    /// Protected, so instances come only from subclasses.
    /// </summary>
    protected TdatTokenDefinition()
    {
    }
    /// <summary>
    /// Returns the stored array itself, so a caller that writes into it changes the definition's
    /// default.
    /// </summary>
    public byte[] Reserved
    {
        get { return _Reserved; }
        protected set { _Reserved = value; }
    }

    public byte[] Qop
    {
        get { return _Qop; }
        protected set { _Qop = value; }
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException for a repeated key, so each Add... method rejects
    /// duplicates and AddDefaultlBaseDefinitions can run only once per instance.
    /// </summary>
    public void AddLegalVersion(TdatTokenVersion version)
    {
        LegalVersions.Add(version, null);
    }

    public bool IsVersionValid(TdatTokenVersion version)
    {
        return LegalVersions.ContainsKey(version);
    }

    public void AddLegalMessageType(TdatTokenMessageType messageType)
    {
        LegalMessageTypes.Add(messageType, null);
    }

    public bool IsMessageTypeLegal(TdatTokenMessageType messageType)
    {
        return LegalMessageTypes.ContainsKey(messageType);
    }

    public void AddLegalMessageSubType(TdatTokenMessageSubType messageSubType)
    {
        LegalMessageSubTypes.Add(messageSubType, null);
    }

    public bool IsMessageSubTypeLegal(TdatTokenMessageSubType messageSubType)
    {
        return LegalMessageSubTypes.ContainsKey(messageSubType);
    }

    public void AddLegalSource(TdatTokenSource source)
    {
        LegalSources.Add(source, null);
    }

    public bool IsSourceLegal(TdatTokenSource source)
    {
        return LegalSources.ContainsKey(source);
    }

    [CLSCompliant(false)]
    public void AddLegalQop(uint qop)
    {
        LegalQops.Add(qop, null);
    }

    [CLSCompliant(false)]
    public bool IsQopLegal(uint qop)
    {
        return LegalQops.ContainsKey(qop);
    }
    public void AddLegalWrapMessageType(TdatTokenMessageType messageType)
    {
        LegalWrapMessageTypes.Add(messageType, null);
    }

    public bool IsLegalWrapMessageType(TdatTokenMessageType messageType)
    {
        return LegalWrapMessageTypes.ContainsKey(messageType);
    }

    public void AddIllegalVersionMessageType(TdatTokenVersion version, TdatTokenMessageType messageType)
    {
        IllegalVersionMessageTypes.Add(version.ToString() + messageType.ToString(), null);
    }

    /// <summary>
    /// True unless this exact version/type pair was registered as illegal.
    /// </summary>
    public bool IsVersionMessageTypeLegal(TdatTokenVersion version, TdatTokenMessageType messageType)
    {
        return !IllegalVersionMessageTypes.ContainsKey(version.ToString() + messageType.ToString());
    }

    public void AddIllegalVersionMessageSubType(TdatTokenVersion version, TdatTokenMessageSubType messageSubType)
    {
        IllegalVersionMessageSubTypes.Add(version.ToString() + messageSubType.ToString(), null);
    }

    public bool IsVersionMessageSubTypeLegal(TdatTokenVersion version, TdatTokenMessageSubType messageSubType)
    {
        return !IllegalVersionMessageSubTypes.ContainsKey(version.ToString() + messageSubType.ToString());
    }

    public void AddExtendedFormat(TdatTokenMessageType messageType)
    {
        ExtendedFormat.Add(messageType, null);
    }

    public bool IsExtendedFormat(TdatTokenMessageType messageType)
    {
        return ExtendedFormat.ContainsKey(messageType);
    }
    public void AddLegalCapabilityMessageTypeMessageSubType(TdatTokenMessageType messageType, TdatTokenMessageSubType messageSubType)
    {
        LegalCapabilityMessageTypeMessageSubType.Add(messageType, messageSubType);
    }

    /// <summary>
    /// With the defaults, InitCtxMsg with InitMsg gives true and InitCtxMsg with ContMsg gives
    /// false. EncryptMsg, which has no entry, also gives false.
    /// </summary>
    public bool IsLegalCapabilityMessageTypeMessageSubType(TdatTokenMessageType messageType, TdatTokenMessageSubType messageSubType)
    {
        if ((LegalCapabilityMessageTypeMessageSubType.ContainsKey(messageType)) &&
            (LegalCapabilityMessageTypeMessageSubType[messageType] == messageSubType))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// ORs the bits in, so repeated calls accumulate bits and never remove one.
    /// </summary>
    public void AddLegalCapabilities(TdatTokenCapabilities capabilities)
    {
        LegalCapabilities |= capabilities;

    }

    /// <summary>
    /// Example: if the legal mask is A|B, a request of A leaves ~(A|B) &amp; A = 0 and passes,
    /// while A|C leaves the C bit set and fails. A zero request always passes.
    /// </summary>
    public bool IsCapabilitiesLegal(TdatTokenCapabilities capabilities)
    {
        if (capabilities == 0)
        {
            return true;
        }

        // AND the illegal capabilities with the requested capabilities
        // if there is a nonzero result, then one or more of the requested
        // capabilities are not legal.   Otherwise, everything is OK
        if ((~LegalCapabilities & capabilities) == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Registers versions 1 and 3, four message types, two subtypes, two sources, QOP values 0 to
    /// 3, five capability flags, the two encrypt types as wrap types, and EncryptMsg2 as the only
    /// extended-format type. It then fills both offset tables.
    /// </summary>
    public void AddDefaultlBaseDefinitions()
    {
        AddLegalVersion(TdatTokenVersion.Version1);
        AddLegalVersion(TdatTokenVersion.Version3);

        AddLegalMessageType(TdatTokenMessageType.AcceptCtxMsg);
        AddLegalMessageType(TdatTokenMessageType.InitCtxMsg);
        AddLegalMessageType(TdatTokenMessageType.EncryptMsg);
        AddLegalMessageType(TdatTokenMessageType.EncryptMsg2);

        AddLegalMessageSubType(TdatTokenMessageSubType.InitMsg);
        AddLegalMessageSubType(TdatTokenMessageSubType.ContMsg);

        AddLegalSource(TdatTokenSource.Client);
        AddLegalSource(TdatTokenSource.Server);

        AddLegalQop((uint)0);
        AddLegalQop((uint)1);
        AddLegalQop((uint)2);
        AddLegalQop((uint)3);

        AddLegalCapabilityMessageTypeMessageSubType(TdatTokenMessageType.InitCtxMsg, TdatTokenMessageSubType.InitMsg);
        AddLegalCapabilityMessageTypeMessageSubType(TdatTokenMessageType.AcceptCtxMsg, TdatTokenMessageSubType.InitMsg);

        AddLegalCapabilities(TdatTokenCapabilities.UniqueIVKeyedMic);
        AddLegalCapabilities(TdatTokenCapabilities.EnhanceQOP);
        AddLegalCapabilities(TdatTokenCapabilities.EliminateToken);
        AddLegalCapabilities(TdatTokenCapabilities.Asn1WrapToken);
        AddLegalCapabilities(TdatTokenCapabilities.CIBypass);


        AddLegalWrapMessageType(TdatTokenMessageType.EncryptMsg);
        AddLegalWrapMessageType(TdatTokenMessageType.EncryptMsg2);

        AddExtendedFormat(TdatTokenMessageType.EncryptMsg2);

        // Each version is barred from the other version's encrypt type: EncryptMsg2 with Version1,
        // and EncryptMsg with Version3.
        AddIllegalVersionMessageType(TdatTokenVersion.Version1, TdatTokenMessageType.EncryptMsg2);
        AddIllegalVersionMessageType(TdatTokenVersion.Version3, TdatTokenMessageType.EncryptMsg);


        // Default the Qop and Reserved fields to zero
        this.Qop = new byte[] { (byte)0, (byte)0, (byte)0, (byte)0 };
        this.Reserved = new byte[] { (byte)0, (byte)0, (byte)0 };



        this.Offsets[(int)TdatTokenDefinition.VersionIndex] = (int)TdatTokenDefinition.VersionOffset;
        this.Offsets[(int)TdatTokenDefinition.MessageTypeIndex] = (int)TdatTokenDefinition.MessageTypeOffset;
        this.Offsets[(int)TdatTokenDefinition.MessageSubTypeIndex] = (int)TdatTokenDefinition.MessageSubTypeOffsetV1;
        this.Offsets[(int)TdatTokenDefinition.SourceIndex] = (int)TdatTokenDefinition.SourceOffsetV1;
        this.Offsets[(int)TdatTokenDefinition.MessageLengthIndex] = (int)TdatTokenDefinition.MessageLengthOffsetV1;
        this.Offsets[(int)TdatTokenDefinition.QopIndex] = (int)TdatTokenDefinition.QOPIndexOffsetV1;
        this.Offsets[(int)TdatTokenDefinition.FlagsIndex] = (int)TdatTokenDefinition.FlagsOffsetV1;
        this.Offsets[(int)TdatTokenDefinition.ReservedIndex] = (int)TdatTokenDefinition.ReservedOffsetV1;
        this.Offsets[(int)TdatTokenDefinition.SequenceNumberIndex] = (int)TdatTokenDefinition.NotPresentOffset;
        this.Offsets[(int)TdatTokenDefinition.CapabilitiesIndex] = (int)TdatTokenDefinition.CapabilitiesOffsetV1;

        // Fields missing from the extended layout get NotPresentOffset, while the standard table
        // gives that value only to the sequence number.
        this.ExtendedOffsets[(int)TdatTokenDefinition.VersionIndex] = (int)TdatTokenDefinition.VersionOffset;
        this.ExtendedOffsets[(int)TdatTokenDefinition.MessageTypeIndex] = (int)TdatTokenDefinition.MessageTypeOffset;
        this.ExtendedOffsets[(int)TdatTokenDefinition.MessageSubTypeIndex] = (int)TdatTokenDefinition.NotPresentOffset;
        this.ExtendedOffsets[(int)TdatTokenDefinition.SourceIndex] = (int)TdatTokenDefinition.NotPresentOffset;
        this.ExtendedOffsets[(int)TdatTokenDefinition.MessageLengthIndex] = (int)TdatTokenDefinition.MessageLengthOffsetV3;
        this.ExtendedOffsets[(int)TdatTokenDefinition.QopIndex] = (int)TdatTokenDefinition.QOPIndexOffsetV3;
        this.ExtendedOffsets[(int)TdatTokenDefinition.FlagsIndex] = (int)TdatTokenDefinition.FlagsOffsetV3;
        this.ExtendedOffsets[(int)TdatTokenDefinition.ReservedIndex] = (int)TdatTokenDefinition.NotPresentOffset;
        this.ExtendedOffsets[(int)TdatTokenDefinition.SequenceNumberIndex] = (int)TdatTokenDefinition.SequenceNumberOffsetV3;
        this.ExtendedOffsets[(int)TdatTokenDefinition.CapabilitiesIndex] = (int)TdatTokenDefinition.NotPresentOffset;

    }

    /// <summary>
    /// Example with the defaults: EncryptMsg2 returns ExtendedOffsets, so its flags are read at
    /// byte 2. Any other type, registered or not, returns Offsets, where flags sit at byte 12. The
    /// live table is returned, not a copy.
    /// </summary>
    public int[] GetFieldOffsets(TdatTokenMessageType messageType)
    {
        int[] offsets;
        if (this.ExtendedFormat.ContainsKey(messageType))
        {
            offsets = this.ExtendedOffsets;
        }
        else
        {
            offsets = this.Offsets;
        }
        return offsets;
    }
}
