namespace Teradata.Client.Provider
{
    using System.IO;

    /// <summary>
    ///     Web socket frame header.
    /// </summary>
    /// <remarks>
    ///     -----------------------------------------------------------------------------
    ///     |   Byte-1:       128      | Byte-2: 126     |         Byte-3-4: 0 - 65535  |
    ///     |   Fin + Opcode = 130     |    + Len        |                              |
    ///     -----------------------------------------------------------------------------
    ///     |   Byte-1:       128      | Byte-2: 127     |         Byte-3-10:  0 - 2^63 |
    ///     |   Fin + Info = 130       |                 |                              |
    ///     -----------------------------------------------------------------------------
    /// </remarks>
    internal class WpWebSocketHeader
    {
        /// <summary>
        ///     Header buffer
        /// </summary>
        private byte[] _header = new byte[Constants.MaxLength];

        /// <summary>
        ///     Constructor to initialize header buffer
        /// </summary>
        /// <param name="payloadLength">length of payload</param>
        /// <param name="isClosing">is close frame</param>
        public WpWebSocketHeader(ulong payloadLength, bool isClosing = false)
        {
            // The frame's first byte is FIN (0x80) ORed with the opcode. Opcode 0x8 is a close
            // frame and 0x2 is a binary frame, so the byte is 0x82 (130) or 0x88 (136).
            this.PayloadLength = payloadLength;
            var frameType = isClosing ? (byte)0x8 : (byte)0x2;
            var firstByte = (byte)(0x80 | frameType); // FIN + OpCode. FIN=FINAL=END MARKER

            // A length of 0 to 125 fits in the 7-bit length field itself, so no extended length
            // bytes are needed.
            if (payloadLength <= 125)
            {
                // The header is right-aligned so it always ends at index 9 of the 10-byte buffer.
                // HeaderOffset (10 - HeaderLength) marks where it starts.
                this.HeaderLength = 2;
                // Byte-1 => 128 + OpCode
                this._header[8] = firstByte;
                // Byte-2 => payload length
                this._header[9] = (byte)payloadLength;
            }
            else if (payloadLength <= 65535)
            {
                // For 126 to 65535 bytes, marker 126 is followed by a 16-bit big-endian length.
                // For example, 300 gives bytes 6..9 = 0x82, 126, 0x01, 0x2C and HeaderOffset 6.
                this.HeaderLength = 4;
                // Byte-1 => 128 + OpCode
                this._header[6] = firstByte;
                // Byte-2 => 1111110 = 126 [followed by 16bits of Payload Length]
                this._header[7] = 126;
                this._header[8] = (byte)(payloadLength >> 8); // Byte-3
                this._header[9] = (byte)(payloadLength); // Byte-4
            }
            else
            {
                // Above 65535, marker 127 is followed by a 64-bit big-endian length, which fills
                // all 10 bytes, so HeaderOffset is 0.
                this.HeaderLength = 10;
                this._header[0] = firstByte;
                // Byte-2 => 1111111 = 127 [followed by 64 bits of Payload Length]
                this._header[1] = 127;
                this._header[2] = (byte)(payloadLength >> 56); // Byte-3
                this._header[3] = (byte)(payloadLength >> 48); // Byte-4
                this._header[4] = (byte)(payloadLength >> 40); // Byte-5
                this._header[5] = (byte)(payloadLength >> 32); // Byte-6
                this._header[6] = (byte)(payloadLength >> 24); // Byte-7
                this._header[7] = (byte)(payloadLength >> 16); // Byte-8
                this._header[8] = (byte)(payloadLength >> 8); // Byte-9
                this._header[9] = (byte)(payloadLength); // Byte-10
            }
            // Index[0] to Index[9]  => 10 bytes
            // Byte-1 to Byte-10     => 10 bytes
            this.HeaderOffset = 10 - this.HeaderLength;
        }

        /// <summary>
        ///     Constructor to initialize header buffer
        /// </summary>
        /// <param name="buffer">byte buffer with header bytes</param>
        public WpWebSocketHeader(byte[] buffer)
        {
            // A frame without the FIN bit is rejected, because fragmented messages are not
            // reassembled here.
            const int fin = 0x80;
            if ((buffer[0] & fin) != fin)
                throw UtlTrace.TraceException(new TdException("WpWebSocketFinError"));

            // first byte is 130 or 136
            // only get the right-most 7 bits of the second byte
            byte second = (byte)(buffer[1] & 0x7f);
            // Only the low 7 bits of the second byte carry the length marker. The high bit is
            // masked off before the value is compared.
            if (second <= 125) // the second byte holds the payload length itself
            {
                this.HeaderLength = 2;
                this.PayloadLength = second;
            }
            // 126 is followed by 16 bits of payload length
            else if (second == 126)
            {
                this.HeaderLength = 4;
                // This reads a 16-bit big-endian length: buffer[2] is the high byte and buffer[3]
                // the low byte.
                this.PayloadLength = (ulong)((0x0 | (byte)(buffer[2] & 0xff)) << 8 | buffer[3]);
            }
            // 127 is followed by 64 bits of payload length
            else
            {
                this.HeaderLength = 10;
                // This reads a 64-bit big-endian length from buffer[2] to buffer[9]. Each byte is
                // widened to ulong before shifting so the high bytes are not lost.
                this.PayloadLength = (ulong)(buffer[2] & 0xff) << 56 |
                        (ulong)(buffer[3] & 0xff) << 48 |
                        (ulong)(buffer[4] & 0xff) << 40 |
                        (ulong)(buffer[5] & 0xff) << 32 |
                        (ulong)(buffer[6] & 0xff) << 24 |
                        (ulong)(buffer[7] & 0xff) << 16 |
                        (ulong)(buffer[8] & 0xff) << 8 |
                        buffer[9];
            }

            // A parsed header is expected at the start of the given buffer, unlike a built header,
            // which is right-aligned.
            this.HeaderOffset = 0;
        }

        /// <summary>
        ///     Offset of the header within the header buffer
        /// </summary>
        public int HeaderOffset { get; private set; }

        /// <summary>
        ///     Websocket header length
        /// </summary>
        public ushort HeaderLength { get; private set; }

        /// <summary>
        ///     Payload length
        /// </summary>
        public ulong PayloadLength { get; private set; }

        /// <summary>
        ///     Get list of bytes that represent this websocket header
        /// </summary>
        public byte[] Header
        {
            get
            {
                return _header;
            }
        }

        /// <summary>
        ///     Write websocket header to parcel send stream
        /// </summary>
        /// <param name="writer">parcel send stream</param>
        public void Write(ParcelWriter writer)
        {
            // Only the HeaderLength bytes actually used are written, starting at HeaderOffset.
            writer.WriteBytes(_header, this.HeaderOffset, this.HeaderLength);
        }

        /// <summary>
        ///     Write websocket header to stream
        /// </summary>
        /// <param name="writer">stream</param>
        public void Write(Stream writer)
        {
            // Only the HeaderLength bytes actually used are written, starting at HeaderOffset.
            writer.Write(this.Header, this.HeaderOffset, this.HeaderLength);
        }


        /// <summary>
        ///     Constants
        /// </summary>
        internal sealed class Constants
        {
            /// <summary>
            ///     Web socket header max length (server to client)
            /// </summary>
            public const int MaxLength = 10;
        }
    }
}
