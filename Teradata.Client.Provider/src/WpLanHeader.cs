/*
 * Holds the fields of the 52-byte header that precedes each message. It builds a header with fixed
 * defaults for outgoing messages, parses one from received bytes, and writes it back
 * most-significant byte first. The body length is split into a high 16 bits at bytes 3-4 and a low
 * 16 bits at bytes 8-9, and static helpers read or patch that split length and the encryption bit
 * directly in a buffer. In an encrypted header only the first 24 bytes carry fields, so both
 * parsing and Write skip everything from the authentication field onward. ObjectId is assigned
 * lazily from a shared counter and is used to tag trace log entries.
 */
using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents LAN header
    /// Format of Lan header is  :
    /// 0       Version (identifies COP protocol version) 
    /// 1       CopClass (flag)   Request, Response, Authentication Request, Authentication Response
    /// 2       CopKind (function)    Control Buffer Descriptor, Start, Continue, Cancel, Test, Data Buffer Descriptor, Control Data,
    /// 3-4     Message body length (high-order bytes)
    /// 5       ByteVar
    /// 6-7     Reserved   
    /// 8-9     Message body length (low-order bytes)
    /// 10-15   Reserved 
    /// 16-19   CorrelationTag (only [respond with "exactly" what is requested) 
    /// 20-23   SessionNumber 
    /// 24-31   Authentication (Used for 2PC transactions)
    /// 32-35   RequestNumber 
    /// 36      GatewayByte (for future use)
    ///         Bit mask : SSO 0x1, GSSON 0x4
    /// 37      HostCharSet (identifies character sets in parcels to be sent or received)
    /// 38-39   Reserved 
    /// 40-43   Control Data Block Length
    /// 44-51   Reserved
    /// </summary>
    internal class WpLanHeader
    {
        /// <summary>
        /// Zero means not yet assigned. Interlocked.Increment on the shared counter gives each
        /// header instance a distinct id on first read, even across threads.
        /// </summary>
        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        #region Constructors

        /// <summary>
        /// Defaults for an outgoing header. Kind, lengths, session and request numbers are set
        /// afterwards through the properties, and GatewayByte stays 0.
        /// </summary>
        public WpLanHeader()
        {
            // Set up constant values
            _version = Constants.CopVersion; // See Constants section
            _messageClass = WpMessageClass.CopClassRequest;
            _copKind = WpMessageKind.None;
            _byteVar = Constants.CopFormatPC;
            _hostCharSet = Constants.AsciiCharSet;
        }

        /// <summary>
        /// The buffer must hold at least 24 bytes. It needs 38 when the message is not encrypted,
        /// and 44 whenever controlDataSupported is true, because bytes 40-43 are then read even for
        /// an encrypted header.
        /// </summary>
        public WpLanHeader(byte[] buffer, bool controlDataSupported)
        {
            _version = buffer[0];
            // The stored class keeps the raw byte, including the 0x80 encryption bit when it is
            // set.
            _messageClass = (WpMessageClass)buffer[1];
            // When the class byte's high bit is set, authentication, request number, gateway byte
            // and character set are not read and keep their defaults.
            if ((buffer[1] & (byte)Encryption.EncryptionOn) == (byte)Encryption.EncryptionOn)
            {
                _encryptedMessage = true;
            }
            _copKind = (WpMessageKind)buffer[2];
            _byteVar = buffer[5];
            // Combines the two halves. For example, bytes 3-4 = 00 01 and bytes 8-9 = 02 03 give
            // 0x00010203 = 66051.
            _messageBodyLength = GetMessageBodyLength(buffer);
            // The total length adds the fixed 52-byte header; for example, a body of 100 gives
            // 152.
            _messageLength = _messageBodyLength + Constants.LanHeaderLen; // + LAN header length
            _correlationTag = ConvertToUInt32(buffer, 16);
            _sessionNumber = ConvertToUInt32(buffer, 20);
            if (!_encryptedMessage)
            {
                _authentication = ConvertToUInt64(buffer, 24);
                _requestNumber = ConvertToUInt32(buffer, 32);
                _gatewayByte = buffer[36];
                _hostCharSet = buffer[37];
            }
            // Without control-data support, the block length stays 0.
            if (controlDataSupported)
            {
                _controlDataBlockLength = ConvertToUInt32(buffer, 40);
            }
        }
        #endregion Constructors

        /// <summary>
        /// Write-only: the value is only ever emitted by Write, and a parsed header reads it but
        /// never exposes it.
        /// </summary>
        public ulong Authentication
        {
            set { _authentication = value; }
        }

        public WpMessageKind CopKind
        {
            get { return _copKind; }
            set { _copKind = value; }
        }

        public uint CorrelationTag
        {
            get { return _correlationTag; }
            set { _correlationTag = value; }
        }

        public bool EncryptedMessage
        {
            get { return _encryptedMessage; }
        }

        public byte GatewayByte
        {
            get { return _gatewayByte; }
        }

        public byte HostCharSet
        {
            set { _hostCharSet = value; }
            get { return _hostCharSet; }
        }

        public WpMessageClass MessageClass
        {
            get { return _messageClass; }
            set { _messageClass = value; }
        }

        public uint MessageBodyLength
        {
            get { return _messageBodyLength; }
        }
        
        /// <summary>
        /// Setting the total length re-derives the body length; for example, 152 gives a body of
        /// 100.
        /// </summary>
        public uint MessageLength
        {
            get { return _messageLength; }
            set
            {
                _messageLength = value;
                _messageBodyLength = _messageLength - Constants.LanHeaderLen; // - LAN header length
            }
        }
        
        public uint RequestNumber
        {
            get { return _requestNumber; }
            set { _requestNumber = value; }
        }
        
        public uint SessionNumber
        {
            get { return _sessionNumber; }
            set { _sessionNumber = value; }
        }
        
        public uint ControlDataLength
        {
            get { return _controlDataBlockLength; }
            set { _controlDataBlockLength = value; }
        }
        
        public byte ByteVar
        {
            set { _byteVar = value; }
        }

        #region Methods

        ////////////////////////////////////////////////////////////////////
        //  Write()
        //
        //  The LAN header will be written out in big endian format
        //
        ////////////////////////////////////////////////////////////////////
        public void Write(ParcelWriter writer)
        {
            writer.WriteByte(_version);
            writer.WriteByte((byte)_messageClass);
            writer.WriteByte((byte)_copKind);
            // The high half of the body length goes to bytes 3-4 and the low half to bytes 8-9,
            // with the byte var and two zero bytes in between. For example, a length of 300
            // (0x0000012C) writes 00 00 and then 01 2C.
            writer.WriteByte((byte)(_messageBodyLength >> 24));
            writer.WriteByte((byte)(_messageBodyLength >> 16));
            writer.WriteByte(_byteVar);
            writer.WriteSByte(0);
            writer.WriteSByte(0);
            writer.WriteByte((byte)(_messageBodyLength >> 8));
            writer.WriteByte((byte)_messageBodyLength);
            // Zero-fills bytes 10-15 so that the correlation tag lands at byte 16.
            for (int i = 0; i < 6; i++)
            {
                writer.WriteSByte(0);
            }
            writer.WriteUInt32BigEndian(_correlationTag);
            writer.WriteUInt32BigEndian(_sessionNumber);
            // Only a header parsed from an encrypted message has this flag, so it stops at 24
            // bytes. Headers built with the default constructor always write all 52 bytes.
            if (!_encryptedMessage)
            {
                writer.WriteUInt64BigEndian(_authentication);
                writer.WriteUInt32BigEndian(_requestNumber);
                writer.WriteByte(_gatewayByte);
                writer.WriteByte(_hostCharSet);
                writer.WriteSByte(0);
                writer.WriteSByte(0);
                writer.WriteUInt32BigEndian(_controlDataBlockLength);
                // Write 8 bytes of zero here so the header is the correct size
                // even if control DataParcel support isn't there
                for (int i = 0; i < 8; ++i)
                {
                    writer.WriteSByte(0);
                }
            }
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// Clears the high bit of byte 1 at buffer offset 0 only, for example 0x81 becomes 0x01.
        /// </summary>
        public static void ClearEncryptionFlags(byte[] buffer)
        {
            buffer[1] = (byte)(buffer[1] & (byte)Encryption.EncryptionOff);
        }

        /// <summary>
        /// Sets the high bit of the class byte for a header starting at offset, for example 0x01
        /// becomes 0x81.
        /// </summary>
        public static void SetEncryptionFlags(byte[] buffer, int offset)
        {
            buffer[offset + 1] = (byte)(buffer[offset + 1] | (byte)Encryption.EncryptionOn);
        }

        /// <summary>
        /// The bytes are reversed because BitConverter reads in machine order, which is
        /// little-endian on common platforms; 00 00 01 00 yields 256.
        /// </summary>
        internal static uint ConvertToUInt32(byte[] bigEndian, int offset)
        {
            return BitConverter.ToUInt32(new byte[] { bigEndian[offset + 3], 
                                                      bigEndian[offset + 2], 
                                                      bigEndian[offset + 1], 
                                                      bigEndian[offset + 0] }, 0);
        }

        /// <summary>
        /// Same reversal over eight bytes, for the authentication field.
        /// </summary>
        private static ulong ConvertToUInt64(byte[] bigEndian, int offset)
        {
            return BitConverter.ToUInt64(new byte[] { bigEndian[offset + 7],
                                                      bigEndian[offset + 6],
                                                      bigEndian[offset + 5],
                                                      bigEndian[offset + 4],
                                                      bigEndian[offset + 3],
                                                      bigEndian[offset + 2],
                                                      bigEndian[offset + 1],
                                                      bigEndian[offset + 0] }, 0);
        }

        /// <summary>
        /// Patches only the four length bytes, leaving bytes 5-7 untouched. For example, a length
        /// of 66051 writes 00 01 at offset+3 and 02 03 at offset+8.
        /// </summary>
        public static void WriteMessageBodyLength(byte[] buffer, int offset, uint messageBodyLength)
        {
            // Message body length
            buffer[offset + 3] = (byte)(messageBodyLength >> 24);
            buffer[offset + 3 + 1] = (byte)(messageBodyLength >> 16);
            // skip the byte var and 2 reserved bytes here
            buffer[offset + 8] = (byte)(messageBodyLength >> 8);
            buffer[offset + 8 + 1] = (byte)messageBodyLength;
        }

        /// <summary>
        /// Inverse of WriteMessageBodyLength; offset defaults to 0 for a header at the start of the
        /// buffer.
        /// </summary>
        public static uint GetMessageBodyLength(byte[] buffer, int offset = 0)
        {
            return BitConverter.ToUInt32(new byte[] { buffer[offset + 8 + 1], 
                                                      buffer[offset + 8], 
                                                      buffer[offset + 3 + 1], 
                                                      buffer[offset + 3] }, 0);
        }

        #endregion Other Methods

        #region Fields

        private readonly byte _version; // Identifies COP protocol version
        private WpMessageClass _messageClass; // Summary classification of Data or Response (+-encrypted)
        private WpMessageKind _copKind; // COP discriminator (specific function/purpose like Start or Continue)
        private byte _byteVar;       // EchoReturn TestMode
        private uint _correlationTag;
        private uint _sessionNumber;
        private ulong _authentication;
        private uint _requestNumber;
        /// <summary>
        /// Assigned only when parsing, so outgoing headers send 0 here.
        /// </summary>
        private readonly byte _gatewayByte;
        private byte _hostCharSet;
        private uint _messageBodyLength; // length of data inside the body has to account for the header length in the total length
        private uint _messageLength;
        /// <summary>
        /// Assigned only by the parsing constructor, from the class byte's high bit.
        /// </summary>
        private readonly bool _encryptedMessage;
        private uint _controlDataBlockLength;

        #endregion Fields

        #region Offsets

        /// <summary>
        /// Byte positions that match the layout documented above.
        /// </summary>
        private const int VERSION = 0;
        private const int COPCLASS = 1;
        internal const int COPKIND = 2;
        private const int HIGH_MSG_LEN = 3;
        private const int BYTEVAR = 5;
        private const int LOW_MSG_LEN = 8;
        private const int CORRELATION = 16;
        internal const int SESSION_NUM = 20;
        private const int AUTHENTICATION = 24;
        internal const int REQUEST_NUM = 32;
        private const int GATEWAY_BYTE = 36;
        private const int HOST_CHAR_SET = 37;
        private const int CONTROL_DATA_BLOCK_LEN = 40;

        #endregion Offsets

        #region Constants

        internal sealed class Constants
        {
            /// <summary>
            /// Total header size; MessageLength and MessageBodyLength always differ by this amount.
            /// </summary>
            public const int LanHeaderLen = 52;
            /// <summary>
            /// First byte omitted from an encrypted header; EncryptedLanHeader is the count of
            /// omitted bytes (28).
            /// </summary>
            public const int EncryptionOffset = 24;
            public const int EncryptedLanHeader = LanHeaderLen - EncryptionOffset;

            public const byte CopVersion = 0x03;

            public const byte CopFormatPC = 0x08;
            public const byte AsciiCharSet = 0x7F;

            // Cop message type.
            public const byte CopDiscardTest = 0x00;
            public const byte COPECHOTEST = 0x01;

            // Echo byte for start request
            public const byte ReturnStartResponse = 0x01;
            public const byte NoStartResponseReturned = 0x00;
        }
        #endregion Constants
        #region Enums

        internal enum WpTxMode : sbyte // Current Transaction Mode
        {
            Ansi = (sbyte)'A',
            Default = (sbyte)'D',
            Teradata = (sbyte)'T',
        }

        [Flags]
        internal enum GatewayCapabilities : byte
        {
            Null = 0x00,
            SingleSignOn = 0x01,
            GSS_On = 0x04,
        }

        private enum Encryption : byte
        {
            /// <summary>
            /// Used as an AND mask, so it clears only the high bit.
            /// </summary>
            EncryptionOff = 0x7F,
            EncryptionOn = 0x80,
        }

        #endregion Enums

        #region static Initializer

        /// <summary>
        /// Shared across all instances; every id is drawn from it.
        /// </summary>
        private static int s_objectId;

        #endregion static Initializer

        #region ObjectID
        private int _objectId;
        #endregion ObjectID
    }
}
