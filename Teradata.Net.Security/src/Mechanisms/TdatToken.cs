/*
 * Holds the 16-byte header of a token and converts it to and from bytes, checking most fields
 * against a TdatTokenDefinition that rules on versions, message types, subtypes, sources, QOP
 * values and capabilities. A token is built from field values, through one constructor for
 * EncryptMsg2 and SignatureMsg2 and another for every other type, or by parsing a byte buffer. For
 * each message type the definition picks the extended or the full layout and supplies its field
 * offsets. GetToken writes that layout and VerifyToken compares bytes with it. TokenDefinition,
 * Version and MessageType must be set in that order, because later setters read earlier fields.
 */
using System;
using System.Text;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Token definition. A definition is tied to a specific mechanism.
    /// </summary>
    public sealed class TdatToken
    {
        /// <summary>
        /// The definition of a token for a given mechanism.
        /// </summary>
        private TdatTokenDefinition TokenDefinition;
        private TdatTokenVersion _Version;
        private TdatTokenMessageType _MessageType;
        private TdatTokenMessageSubType _MessageSubType;
        private TdatTokenSource _Source;
        private UInt32 _MessageLength;
        private UInt32 _QopIndex;
        private TdatTokenAttributes _Flags;
        /// <summary>
        /// Stays zero unless set, except that the QOP constructor raises it to 1; GetToken writes
        /// it only for the extended layout.
        /// </summary>
        private ulong _SequenceNumber;
        private byte[] Reserved;
        /// <summary>
        /// Byte offsets of each header field for the current MessageType, indexed by
        /// TdatExtendedTokenFieldDefIndex or TdatFullTokenFieldDefIndex. A QopIndex entry of -1
        /// means the full layout has no separate QOP field.
        /// </summary>
        private int[] FieldOffsets;
        private TdatTokenCapabilities _Capabilities;

        /// <summary>
        /// Builds an outgoing token for any type but EncryptMsg2 and SignatureMsg2. The definition
        /// is stored first because every validating setter below consults it, and Version precedes
        /// MessageType because the MessageType setter checks the pair. MessageLength and QopIndex
        /// start at zero.
        /// </summary>
        [CLSCompliant(false)]
        public TdatToken(TdatTokenDefinition tokenDefinition, TdatTokenVersion version,
            TdatTokenMessageType messageType, TdatTokenMessageSubType messageSubType,
            TdatTokenSource source, TdatTokenAttributes flags, TdatTokenCapabilities capabilities)
        {
            if (tokenDefinition == null)
                throw new ArgumentNullException("tokenDefinition");
            // These two types are built only by the QOP constructor, which rejects all the others.
            if ((messageType == TdatTokenMessageType.EncryptMsg2) || (messageType == TdatTokenMessageType.SignatureMsg2))
                throw new ArgumentOutOfRangeException("messageType");
            TokenDefinition = tokenDefinition;
            Version = version;
            MessageType = messageType;
            MessageSubType = messageSubType;
            Source = source;
            MessageLength = 0;
            QopIndex = 0;
            Flags = flags;
            FieldOffsets = TokenDefinition.GetFieldOffsets(messageType);
            // A nonzero capabilities value is refused unless the definition allows capabilities
            // for this type and subtype pair. Zero always passes this test.
            if ((capabilities != 0) && (!TokenDefinition.IsLegalCapabilityMessageTypeMessageSubType(messageType, messageSubType)))
            {
                throw new ArgumentOutOfRangeException("capabilities");
            }
            Capabilities = capabilities;
        }

        /// <summary>
        /// Builds a token for EncryptMsg2 or SignatureMsg2 only, carrying the caller's QOP index.
        /// Capabilities is forced to None and MessageSubType is never assigned.
        /// </summary>
        [CLSCompliant(false)]
        public TdatToken(TdatTokenDefinition tokenDefinition, TdatTokenVersion version,
            TdatTokenMessageType messageType,
            TdatTokenSource source,  TdatTokenAttributes flags, UInt32 qop)
        {
            if (tokenDefinition == null)
                throw new ArgumentNullException("tokenDefinition");
            if ((messageType != TdatTokenMessageType.EncryptMsg2) && (messageType != TdatTokenMessageType.SignatureMsg2))
                throw new ArgumentOutOfRangeException("messageType");
            TokenDefinition = tokenDefinition;
            Version = version;
            MessageType = messageType;
            Source = source;
            Flags = flags;
            MessageLength = 0;
            QopIndex = qop;
            Capabilities = TdatTokenCapabilities.None;
            // The field starts at zero, so a new token built here has SequenceNumber 1.
            SequenceNumber++;
            FieldOffsets = TokenDefinition.GetFieldOffsets(messageType);
        }

        /// <summary>
        /// Parses a header from buffer at offset. Version and MessageType come from fixed common
        /// offsets; the definition's IsExtendedFormat answer for that MessageType then chooses
        /// which layout's offsets are decoded. Values pass through the validating setters, so an
        /// illegal byte throws PridevikException.
        /// </summary>
        public TdatToken(TdatTokenDefinition tokenDefinition, byte[] buffer, int offset)
        {
            bool extendedFormat = true;
            if (tokenDefinition == null)
                throw new ArgumentNullException("tokenDefinition");
            TokenDefinition = tokenDefinition;
            if (buffer == null)
                throw new ArgumentNullException("buffer");
            if ((offset < 0) || (offset >= buffer.Length))
                throw new ArgumentOutOfRangeException("offset");
            // Get generic token information
            Version = (TdatTokenVersion)buffer[offset + (int)TdatTokenDefinition.CommonFieldOffsets.Version];
            // At least 16 bytes must remain from offset. For example, a 20-byte buffer accepts
            // offsets 0 through 4 and rejects 5.
            if (offset > buffer.Length - 16)
                throw new ArgumentOutOfRangeException("offset");
            MessageType = (TdatTokenMessageType)buffer[offset + (int)TdatTokenDefinition.CommonFieldOffsets.MessageType];
            // Now that we know the messageType.
            FieldOffsets = TokenDefinition.GetFieldOffsets(MessageType);
            // Get the token.
            extendedFormat = tokenDefinition.IsExtendedFormat(MessageType);
            if (extendedFormat)
            {
                if (extendedFormat == true)
                {
                    // In the extended layout the top bit of the flags byte names the sender: set
                    // means server, clear means client. A byte of 0x83 gives Source Server, and
                    // Flags keeps the whole 0x83 because the extended layout stores the byte
                    // unmasked.
                    if ((buffer[offset + FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.Flags]] & 0x80)
                        == 0x80)
                    {
                        Source = TdatTokenSource.Server;
                    }
                    else
                    {
                        Source = TdatTokenSource.Client;
                    }
                    Flags = (TdatTokenAttributes)buffer[offset + FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.Flags]];
                    // QOP occupies a single byte here. Length and sequence number are read as four
                    // and eight bytes.
                    QopIndex = buffer[offset + FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.QopIndex]];
                    MessageLength = NetworkBitConverter.ToUInt32(buffer, offset + FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.MessageLength]);
                    SequenceNumber = NetworkBitConverter.ToUInt64(buffer, offset + FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.SequenceNumber]);
                }
            }
            else
            {
                // Get the msg subtype. Ignore the rest of it for now because we already have the length.
                MessageSubType = (TdatTokenMessageSubType)buffer[offset + FieldOffsets[(int)TdatFullTokenFieldDefIndex.MessageSubType]];
                // Get who sent the token
                Source = (TdatTokenSource)buffer[offset + FieldOffsets[(int)TdatFullTokenFieldDefIndex.Source]];
                // Get byte length to now.
                MessageLength = NetworkBitConverter.ToUInt32(buffer, offset + FieldOffsets[(int)TdatFullTokenFieldDefIndex.MessageLength]);
                // A 4-byte QopIndex is read only when the layout has a QOP offset and the type and
                // subtype pair carries no capabilities. Otherwise QopIndex is zero.
                if ((FieldOffsets[(int)TdatFullTokenFieldDefIndex.QopIndex] != -1)
                    && (!TokenDefinition.IsLegalCapabilityMessageTypeMessageSubType(MessageType, MessageSubType)))
                {
                    QopIndex = NetworkBitConverter.ToUInt32(buffer, offset + FieldOffsets[(int)TdatFullTokenFieldDefIndex.QopIndex]);
                }
                else
                {
                    QopIndex = 0;
                }
                // Capabilities are read only for pairs the definition allows them for; every other
                // pair gets None.
                if (TokenDefinition.IsLegalCapabilityMessageTypeMessageSubType(MessageType, MessageSubType))
                {
                    Capabilities = (TdatTokenCapabilities)NetworkBitConverter.ToUInt32(buffer, offset + FieldOffsets[(int)TdatFullTokenFieldDefIndex.Capabilities]);
                }
                else
                {
                    Capabilities = TdatTokenCapabilities.None;
                }
                // Get header attributes.
                Flags = (TdatTokenAttributes)buffer[offset + FieldOffsets[(int)TdatFullTokenFieldDefIndex.Flags]];
                // Copy the reserved bytes into the token definition.
                Buffer.BlockCopy(buffer, offset + FieldOffsets[(int)TdatFullTokenFieldDefIndex.Reserved], TokenDefinition.Reserved, 0, tokenDefinition.Reserved.Length);
            }
        }

        /// <summary>
        /// Setting a version that the definition rejects throws PridevikException.
        /// </summary>
        public TdatTokenVersion Version
        {
            get { return (_Version); }
            private set
            {
                // Runs on each assignment, including parsing, so a version byte the definition
                // rejects fails before MessageType is read.
                if (!TokenDefinition.IsVersionValid(value))
                    throw new PridevikException(PridevikError.Instance.GetString("TdatTokenInvalidVersion"), "TdatTokenInvalidVersionNumber", value.ToString());
                _Version = value;
            }
        }

        public TdatTokenMessageType MessageType
        {
            get { return (_MessageType); }
            set
            {
                // Rejects a type the definition does not know, then a type not allowed with the
                // current Version. The second message names both values.
                if (!TokenDefinition.IsMessageTypeLegal(value))
                    throw new PridevikException(PridevikError.Instance.GetString("TdatTokenInvalidMsgtype"), "TdatTokenInvalidMsgtypeNumber", value.ToString());
                if (!TokenDefinition.IsVersionMessageTypeLegal(Version, value))
                    throw new PridevikException(PridevikError.Instance.GetString("TdatTokenInvalidVersionMsgtype"), "TdatTokenInvalidVersionMsgtypeNumber",
                        Version.ToString() + ", " + value.ToString());
                _MessageType = value;
            }
        }


        public TdatTokenMessageSubType MessageSubType
        {
            get { return (_MessageSubType); }
            set
            {
                // Checks the subtype on its own and then paired with Version, so Version must
                // already be set.
                if (!TokenDefinition.IsMessageSubTypeLegal(value))
                    throw new PridevikException(PridevikError.Instance.GetString("TdatTokenInvalidMsgSubtype"), "TdatTokenInvalidMsgSubtypeNumber", value.ToString());
                if (!TokenDefinition.IsVersionMessageSubTypeLegal(Version, value))
                    throw new PridevikException(PridevikError.Instance.GetString("TdatTokenInvalidVersionMsgSubtype"), "TdatTokenInvalidVersionMsgtypeNumber",
                        Version.ToString() + ", " + value.ToString());
                _MessageSubType = value;
            }
        }

        public TdatTokenSource Source
        {
            get { return (_Source); }
            set
            {
                // The definition decides which sources are legal; an illegal source throws
                // PridevikException.
                if (!TokenDefinition.IsSourceLegal(value))
                    throw new PridevikException(PridevikError.Instance.GetString("TdatTokenInvalidSource"), "TdatTokenInvalidSourceNumber", value.ToString());
                _Source = value;
            }
        }

        [CLSCompliant(false)]
        public UInt32 MessageLength
        {
            get { return (_MessageLength); }
            // Any value is accepted; GetToken writes it as four bytes in both layouts.
            set
            {
                _MessageLength = value;
            }
        }

        [CLSCompliant(false)]
        public UInt32 QopIndex
        {
            get { return (_QopIndex); }
            set
            {
                // Validated by the definition. The extended layout stores only the low byte, so a
                // legal 0x105 would be written as 0x05.
                if (!TokenDefinition.IsQopLegal(value))
                    throw new PridevikException(PridevikError.Instance.GetString("TdatTokenInvalidQop"), "TdatTokenInvalidQopNumber", value.ToString((System.IFormatProvider)null));
                _QopIndex = value;
            }
        }

        public TdatTokenAttributes Flags
        {
            get { return (_Flags); }
            set
            {
                // Reads MessageType, so that must be set first. The extended layout keeps the
                // value unchanged. The full layout keeps only Bit0 through Bit6, dropping every
                // other bit before storage.
                if (TokenDefinition.IsExtendedFormat(MessageType))
                {
                    _Flags = value;
                }
                else
                {
                    _Flags = value & (TdatTokenAttributes.Bit0 | TdatTokenAttributes.Bit1 | TdatTokenAttributes.Bit2 | TdatTokenAttributes.Bit3 | TdatTokenAttributes.Bit4 | TdatTokenAttributes.Bit5 | TdatTokenAttributes.Bit6);
                }
            }
        }

        [CLSCompliant(false)]
        public ulong SequenceNumber
        {
            get { return (_SequenceNumber); }
            // Not validated; a plain counter the caller controls.
            set
            {
                _SequenceNumber = value;
            }
        }

        public bool IsExtendedFormat
        {
            // Recomputed from the definition on each read, so it follows MessageType.
            get { return (TokenDefinition.IsExtendedFormat(MessageType)); }
        }

        public TdatTokenCapabilities Capabilities
        {
            get { return (_Capabilities); }
            set
            {
                // Validated on each assignment, including the None set by the QOP constructor.
                if (!TokenDefinition.IsCapabilitiesLegal(value))
                    throw new PridevikException(PridevikError.Instance.GetString("TdatTokenInvalidCapabilities"), "TdatTokenInvalidCapabilitiesNumber", value.ToString());
                _Capabilities = value;
            }
        }

        /// <summary>
        /// Serializes the current property values into a new 16-byte array at the FieldOffsets
        /// positions. Bytes no field covers stay zero, and the array is rebuilt on each call.
        /// </summary>
        public byte[] GetToken()
        {
            bool extendedFormat = true;
            // Define the length of the token header
            byte[] tokenBuffer = new byte[16];
            byte[] temp;

            extendedFormat = TokenDefinition.IsExtendedFormat(MessageType);
            if (extendedFormat)
            {
                if (extendedFormat == true)
                {
                    tokenBuffer[(int)TdatTokenDefinition.CommonFieldOffsets.Version] = (byte)Version;
                    tokenBuffer[(int)TdatTokenDefinition.CommonFieldOffsets.MessageType] = (byte)MessageType;
                    tokenBuffer[FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.Flags]] = (byte)Flags;
                    // Source shares the flags byte: a server token has the top bit ORed onto
                    // Flags, while a client token leaves Flags as it is.
                    if (Source == TdatTokenSource.Server)
                    {
                        tokenBuffer[FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.Flags]] |= 0x80;
                    }
                    tokenBuffer[FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.QopIndex]] = (byte)QopIndex;
                    temp = NetworkBitConverter.GetNetworkBytes(MessageLength);
                    Buffer.BlockCopy(temp, 0, tokenBuffer, FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.MessageLength], 4);
                    temp = NetworkBitConverter.GetNetworkBytes(SequenceNumber);
                    Buffer.BlockCopy(temp, 0, tokenBuffer, FieldOffsets[(int)TdatExtendedTokenFieldDefIndex.SequenceNumber], 8);
                }
            }
            else
            {
                tokenBuffer[(int)TdatTokenDefinition.CommonFieldOffsets.Version] = (byte)Version;
                tokenBuffer[(int)TdatTokenDefinition.CommonFieldOffsets.MessageType] = (byte)MessageType;
                tokenBuffer[FieldOffsets[(int)TdatFullTokenFieldDefIndex.MessageSubType]] = (byte)MessageSubType;
                tokenBuffer[FieldOffsets[(int)TdatFullTokenFieldDefIndex.Source]] = (byte)Source;
                temp = NetworkBitConverter.GetNetworkBytes(MessageLength);
                Buffer.BlockCopy(temp, 0, tokenBuffer, FieldOffsets[(int)TdatFullTokenFieldDefIndex.MessageLength], 4);
                // With a QOP offset, that 4-byte slot holds Capabilities for pairs that carry
                // capabilities and QopIndex for every other pair.
                if (FieldOffsets[(int)TdatFullTokenFieldDefIndex.QopIndex] != -1)
                {
                    if (TokenDefinition.IsLegalCapabilityMessageTypeMessageSubType(MessageType, MessageSubType))
                    {
                        temp = NetworkBitConverter.GetNetworkBytes((UInt32)Capabilities);
                        Buffer.BlockCopy(temp, 0, tokenBuffer, FieldOffsets[(int)TdatFullTokenFieldDefIndex.QopIndex], 4);
                    }
                    else
                    {
                        temp = NetworkBitConverter.GetNetworkBytes(QopIndex);
                        Buffer.BlockCopy(temp, 0, tokenBuffer, FieldOffsets[(int)TdatFullTokenFieldDefIndex.QopIndex], 4);
                    }
                }
                else
                {
                    // Without a QOP offset, the Capabilities slot is written; a pair without
                    // capabilities gets four zero bytes there.
                    if (TokenDefinition.IsLegalCapabilityMessageTypeMessageSubType(MessageType, MessageSubType))
                    {
                        temp = NetworkBitConverter.GetNetworkBytes((UInt32)Capabilities);
                        Buffer.BlockCopy(temp, 0, tokenBuffer, FieldOffsets[(int)TdatFullTokenFieldDefIndex.Capabilities], 4);
                    }
                    else
                    {
                        temp = NetworkBitConverter.GetNetworkBytes((UInt32)0);
                        Buffer.BlockCopy(temp, 0, tokenBuffer, FieldOffsets[(int)TdatFullTokenFieldDefIndex.Capabilities], 4);
                    }
                }
                tokenBuffer[FieldOffsets[(int)TdatFullTokenFieldDefIndex.Flags]] = (byte)Flags;
                Reserved = new byte[TokenDefinition.Reserved.Length];
                // Reserved bytes come from the shared definition, so every token on that
                // definition writes the same content, including bytes the parsing constructor
                // copied in.
                Buffer.BlockCopy(TokenDefinition.Reserved, 0, tokenBuffer, FieldOffsets[(int)TdatFullTokenFieldDefIndex.Reserved], TokenDefinition.Reserved.Length);
            }
            return tokenBuffer;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // EncryptMsg2 and SignatureMsg2 list the sequence number and omit subtype and reserved
            // bytes; other types list the subtype and the definition's reserved bytes but no
            // sequence number.
            switch (MessageType)
            {
                case TdatTokenMessageType.EncryptMsg2:  /* Fall thru processing */
                case TdatTokenMessageType.SignatureMsg2:
                    builder.Append("Version: " + Version.ToString() + " MessageType: " + MessageType.ToString());
                    builder.Append(" Source: " + Source.ToString());
                    builder.Append(" Flags: " + Flags.ToString() + " QopIndex: " + QopIndex.ToString((string)null, (System.IFormatProvider)null));
                    builder.Append(" MessageLength: " + MessageLength.ToString((string)null, (System.IFormatProvider)null) + " SequenceNumber: " + SequenceNumber.ToString((string)null, (System.IFormatProvider)null));
                    builder.Append(" Capabilities: " + Capabilities.ToString());
                    break;
                default:
                    builder.Append("Version: " + Version.ToString() + " MessageType: " + MessageType.ToString());
                    builder.Append(" MessageSubType: " + MessageSubType.ToString() + " Source: " + Source.ToString());
                    builder.Append(" MessageLength: " + MessageLength.ToString((string)null, (System.IFormatProvider)null));
                    builder.Append(" Capabilities: " + Capabilities.ToString());
                    builder.Append(" QOPIndex: " + QopIndex.ToString((string)null, (System.IFormatProvider)null));
                    builder.Append(" Flags: " + Flags.ToString());
                    builder.Append(" Reserved: ");
                    foreach (byte b in TokenDefinition.Reserved)
                    {
                        // Lowercase hex without padding, so a byte of 10 prints as a.
                        builder.AppendFormat("{0:x} ", b);
                    }
                    break;
            }
            return (builder.ToString());
        }

        /// <summary>
        /// Compares the 16 bytes at inputOffset with a fresh GetToken result and returns false at
        /// the first mismatch. For example, a 20-byte array allows inputOffset up to 4, and an
        /// inputOffset of 5 throws ArgumentOutOfRangeException.
        /// </summary>
        public bool VerifyToken(byte[] tokenToVerify, int inputOffset)
        {
            // Will validate the whole thing we just submit the bytes and compare
            // the input to the bytes we expect in the tokenBuffer.
            // Consider alternatives to this if doing a byte by byte comparison
            // is too expensive time wise
            if (tokenToVerify.Length < 16)
                throw new ArgumentOutOfRangeException("tokenToVerify");
            if (tokenToVerify.Length - inputOffset < 16)
                throw new ArgumentOutOfRangeException("inputOffset");
            byte[] expectedTokenBuffer = GetToken();
            for (int scan = 0; scan < 16; scan++)
            {
                if (expectedTokenBuffer[scan] != tokenToVerify[inputOffset + scan])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
