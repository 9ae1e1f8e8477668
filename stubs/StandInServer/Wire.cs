// Stand-in for the database server, for tests and the example: reading and writing the messages of the
// wire protocol (52-byte LAN header, then parcels) with the provider's own WpLanHeader, Parcel,
// ParcelReader and ParcelWriter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Teradata.Client.Provider;

namespace StandIn
{
    /// <summary>
    /// One parcel of a received message: its flavor and its body.
    /// </summary>
    internal sealed class InParcel
    {
        public InParcel(ParcelFlavor flavor, byte[] body)
        {
            Flavor = flavor;
            Body = body;
        }

        public ParcelFlavor Flavor { get; }

        public byte[] Body { get; }

        public ushort UInt16(int offset)
        {
            return (ushort)(Body[offset] | (Body[offset + 1] << 8));
        }

        public uint UInt32(int offset)
        {
            return (uint)(Body[offset] | (Body[offset + 1] << 8) | (Body[offset + 2] << 16) | (Body[offset + 3] << 24));
        }

        public ulong UInt64(int offset)
        {
            return UInt32(offset) | ((ulong)UInt32(offset + 4) << 32);
        }
    }

    /// <summary>
    /// A message received from the client: the header and the parcels of the body (control data left
    /// out).
    /// </summary>
    internal sealed class InMessage
    {
        public InMessage(WpLanHeader header, byte[] raw, List<InParcel> parcels, bool wrapped)
        {
            Header = header;
            Raw = raw;
            Parcels = parcels;
            Wrapped = wrapped;
        }

        /// <summary>True when the message arrived protected by the security context.</summary>
        public bool Wrapped { get; }

        public WpLanHeader Header { get; }

        /// <summary>The whole message as received (header and body).</summary>
        public byte[] Raw { get; }

        public List<InParcel> Parcels { get; }

        public WpMessageKind Kind => Header.CopKind;

        public InParcel Find(ParcelFlavor flavor)
        {
            foreach (InParcel parcel in Parcels)
            {
                if (parcel.Flavor == flavor)
                {
                    return parcel;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Reads and writes whole messages on a stream.
    /// </summary>
    internal static class Wire
    {
        public const int HeaderLength = WpLanHeader.Constants.LanHeaderLen;

        /// <summary>
        /// Reads the next message; null when the client closed the connection. An encrypted message
        /// (class bit 0x80) is handed to decrypt, which returns the clear bytes from offset 24 on.
        /// </summary>
        public static InMessage Read(Stream stream, Func<byte[], byte[]> decrypt)
        {
            byte[] header = new byte[HeaderLength];
            if (!ReadExactly(stream, header, 0, HeaderLength, true))
            {
                return null;
            }
            uint bodyLength = WpLanHeader.GetMessageBodyLength(header);
            byte[] raw = new byte[HeaderLength + bodyLength];
            System.Buffer.BlockCopy(header, 0, raw, 0, HeaderLength);
            ReadExactly(stream, raw, HeaderLength, (int)bodyLength, false);

            bool isWrapped = (raw[1] & 0x80) != 0;
            if (isWrapped)
            {
                if (decrypt == null)
                {
                    throw new InvalidDataException("An encrypted message came before a security context was set up.");
                }
                byte[] wrapped = new byte[raw.Length - WpLanHeader.Constants.EncryptionOffset];
                System.Buffer.BlockCopy(raw, WpLanHeader.Constants.EncryptionOffset, wrapped, 0, wrapped.Length);
                byte[] plain = decrypt(wrapped);
                byte[] clear = new byte[WpLanHeader.Constants.EncryptionOffset + plain.Length];
                System.Buffer.BlockCopy(raw, 0, clear, 0, WpLanHeader.Constants.EncryptionOffset);
                System.Buffer.BlockCopy(plain, 0, clear, WpLanHeader.Constants.EncryptionOffset, plain.Length);
                WpLanHeader.WriteMessageBodyLength(clear, 0, (uint)(clear.Length - HeaderLength));
                WpLanHeader.ClearEncryptionFlags(clear);
                raw = clear;
            }

            WpLanHeader lanHeader = new WpLanHeader(raw, true);
            return new InMessage(lanHeader, raw, ReadParcels(raw, HeaderLength, (int)(lanHeader.MessageBodyLength - lanHeader.ControlDataLength)), isWrapped);
        }

        /// <summary>The message with everything from offset 24 on wrapped; null when wrap gives nothing.</summary>
        private static byte[] Wrap(byte[] message, Func<byte[], byte[]> wrap)
        {
            int offset = WpLanHeader.Constants.EncryptionOffset;
            byte[] clear = new byte[message.Length - offset];
            System.Buffer.BlockCopy(message, offset, clear, 0, clear.Length);
            byte[] wrapped = wrap(clear);
            if (wrapped == null)
            {
                return null;
            }
            byte[] result = new byte[offset + wrapped.Length];
            System.Buffer.BlockCopy(message, 0, result, 0, offset);
            System.Buffer.BlockCopy(wrapped, 0, result, offset, wrapped.Length);
            WpLanHeader.WriteMessageBodyLength(result, 0, (uint)(result.Length - HeaderLength));
            WpLanHeader.SetEncryptionFlags(result, 0);
            return result;
        }

        private static List<InParcel> ReadParcels(byte[] raw, int start, int length)
        {
            List<InParcel> parcels = new List<InParcel>();
            ParcelReader reader = new ParcelReader(raw, Encoding.UTF8);
            int position = start;
            int end = start + length;
            while (position < end)
            {
                reader.BeginRead(raw, (uint)position);
                byte[] body = reader.ReadBytes(reader.BodyLength);
                parcels.Add(new InParcel(reader.Flavor, body));
                position += (int)reader.Length;
            }
            return parcels;
        }

        private static bool ReadExactly(Stream stream, byte[] buffer, int offset, int count, bool allowEnd)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, offset + done, count - done);
                if (n <= 0)
                {
                    if (allowEnd && done == 0)
                    {
                        return false;
                    }
                    throw new EndOfStreamException("The client closed the connection in the middle of a message.");
                }
                done += n;
            }
            return true;
        }

        /// <summary>
        /// Writes one message: a header answering request (same class, correlation tag, request
        /// number and character set) with the given kind, then the framed parcels and the control data, if any. With wrap, the
        /// message from offset 24 on is protected and the encryption flag set, as the client's
        /// session does it.
        /// </summary>
        public static void Write(Stream stream, WpLanHeader request, WpMessageKind kind, uint sessionNumber, IList<byte[]> parcels, Func<byte[], byte[]> wrap = null, byte[] controlData = null)
        {
            int bodyLength = 0;
            foreach (byte[] parcel in parcels)
            {
                bodyLength += parcel.Length;
            }
            int controlDataLength = controlData?.Length ?? 0;
            bodyLength += controlDataLength;

            WpLanHeader header = new WpLanHeader();
            header.MessageClass = (WpMessageClass)((byte)request.MessageClass & 0x7F);
            header.CopKind = kind;
            header.MessageLength = (uint)(HeaderLength + bodyLength);
            header.CorrelationTag = request.CorrelationTag;
            header.SessionNumber = sessionNumber;
            header.RequestNumber = request.RequestNumber;
            header.HostCharSet = request.HostCharSet;
            header.ControlDataLength = (uint)controlDataLength;

            byte[] message = new byte[HeaderLength + bodyLength];
            ParcelWriter writer = new ParcelWriter(Encoding.ASCII, 0, message.Length);
            writer.BeginWrite(message, 0);
            header.Write(writer);
            int position = HeaderLength;
            foreach (byte[] parcel in parcels)
            {
                System.Buffer.BlockCopy(parcel, 0, message, position, parcel.Length);
                position += parcel.Length;
            }
            if (controlData != null)
            {
                // Control data follows the parcels; the header's bytes 40-43 give its length.
                System.Buffer.BlockCopy(controlData, 0, message, position, controlDataLength);
            }
            byte[] protectedMessage = wrap != null ? Wrap(message, wrap) : null;
            if (protectedMessage != null)
            {
                message = protectedMessage;
            }
            stream.Write(message, 0, message.Length);
            stream.Flush();
        }
    }

    /// <summary>
    /// Builds one framed parcel (standard header) with a ParcelWriter: Parcel.BeginWrite reserves the
    /// header, the body is written, Parcel.EndWrite fills in the length.
    /// </summary>
    internal sealed class ParcelBuilder
    {
        // A standard parcel holds at most 64264 bytes with its header.
        private const int MaxParcel = 64264;

        private readonly byte[] _buffer = new byte[MaxParcel + 1024];
        private readonly ParcelWriter _writer;
        private Parcel _parcel;

        public ParcelBuilder(Encoding encoding, ParcelFlavor flavor)
        {
            _writer = new ParcelWriter(encoding, 0, _buffer.Length);
            _writer.BeginWrite(_buffer, 0);
            _parcel = new Parcel(ParcelHeader.Standard, flavor, 0);
            _parcel.BeginWrite(_writer);
        }

        /// <summary>Bytes of body written so far.</summary>
        public int BodyLength => (int)_writer.Position - 4;

        public ParcelBuilder Byte(byte value)
        {
            _writer.WriteByte(value);
            return this;
        }

        public ParcelBuilder UInt16(int value)
        {
            _writer.WriteUInt16((ushort)value);
            return this;
        }

        public ParcelBuilder UInt32(uint value)
        {
            _writer.WriteUInt32(value);
            return this;
        }

        public ParcelBuilder UInt64(ulong value)
        {
            _writer.WriteUInt64(value);
            return this;
        }

        public ParcelBuilder Bytes(byte[] value)
        {
            _writer.WriteBytes(value, 0, value.Length);
            return this;
        }

        /// <summary>A 2-byte length and the text in the parcel's encoding; null writes length 0.</summary>
        public ParcelBuilder VarChar(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                _writer.WriteUInt16(0);
            }
            else
            {
                _writer.WriteVarChar(value);
            }
            return this;
        }

        public byte[] ToArray()
        {
            if (_writer.Position > MaxParcel)
            {
                throw new InvalidOperationException("A parcel grew beyond the standard parcel size.");
            }
            _parcel.EndWrite(_writer);
            byte[] result = new byte[_writer.Position];
            System.Buffer.BlockCopy(_buffer, 0, result, 0, result.Length);
            return result;
        }

        public static byte[] Empty(ParcelFlavor flavor)
        {
            return new ParcelBuilder(Encoding.ASCII, flavor).ToArray();
        }
    }
}
