// Stand-in for the database server, for tests and the example: the server end of the WebSocket the
// client opens over TLS (RFC 6455). The opening handshake answers the client's upgrade request; then
// every message the server writes goes out as one unmasked binary frame, and reads return the payload
// of the client's frames (unmasked when the client masks them), skipping ping and pong frames.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace StandIn
{
    internal sealed class WebSocketStream : Stream
    {
        private const string WebSocketGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

        private readonly Stream _inner;
        private ulong _remaining;
        private byte[] _mask;
        private ulong _maskPosition;
        private bool _closed;

        private WebSocketStream(Stream inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// Reads the client's upgrade request from inner and answers it with 101 and the accept key;
        /// a request without a WebSocket key is refused with 400.
        /// </summary>
        public static WebSocketStream Accept(Stream inner)
        {
            string request = ReadHeaderBlock(inner);
            string key = null;
            foreach (string line in request.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && string.Equals(line.Substring(0, colon).Trim(), "Sec-WebSocket-Key", StringComparison.OrdinalIgnoreCase))
                {
                    key = line.Substring(colon + 1).Trim();
                }
            }
            if (key == null)
            {
                byte[] refusal = Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\n\r\n");
                inner.Write(refusal, 0, refusal.Length);
                inner.Flush();
                throw new InvalidDataException("The client asked for no WebSocket upgrade.");
            }
            string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + WebSocketGuid)));
            byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            inner.Write(response, 0, response.Length);
            inner.Flush();
            return new WebSocketStream(inner);
        }

        /// <summary>Reads an HTTP header block up to the blank line, a byte at a time.</summary>
        internal static string ReadHeaderBlock(Stream stream)
        {
            StringBuilder text = new StringBuilder();
            while (text.Length < 0x4000)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    throw new EndOfStreamException("The peer closed the connection in the HTTP header.");
                }
                text.Append((char)b);
                int n = text.Length;
                if (n >= 4 && text[n - 4] == '\r' && text[n - 3] == '\n' && text[n - 2] == '\r' && text[n - 1] == '\n')
                {
                    break;
                }
            }
            return text.ToString();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            while (_remaining == 0)
            {
                if (_closed || !NextFrame())
                {
                    return 0;
                }
            }
            int n = _inner.Read(buffer, offset, (int)Math.Min((ulong)count, _remaining));
            if (n <= 0)
            {
                return 0;
            }
            if (_mask != null)
            {
                for (int i = 0; i < n; i++)
                {
                    buffer[offset + i] ^= _mask[(int)(_maskPosition++ % 4)];
                }
            }
            _remaining -= (ulong)n;
            return n;
        }

        /// <summary>Reads the next data frame's header; false at a close frame or the end.</summary>
        private bool NextFrame()
        {
            byte[] header = new byte[2];
            if (!ReadAll(header, 2, true))
            {
                return false;
            }
            int opcode = header[0] & 0x0F;
            ulong length = (ulong)(header[1] & 0x7F);
            if (length == 126 || length == 127)
            {
                byte[] extended = new byte[length == 126 ? 2 : 8];
                ReadAll(extended, extended.Length, false);
                length = 0;
                foreach (byte b in extended)
                {
                    length = (length << 8) | b;
                }
            }
            _mask = null;
            // Unmasked client frames are accepted as they are, while RFC 6455 has a server close
            // the connection when a client frame comes without a mask.
            if ((header[1] & 0x80) != 0)
            {
                _mask = new byte[4];
                ReadAll(_mask, 4, false);
            }
            _maskPosition = 0;
            // A close frame only ends reading here; no close frame is sent back, while RFC 6455
            // has the endpoint that receives a close frame answer it with one.
            if (opcode == 0x8)
            {
                _closed = true;
                return false;
            }
            // Ping frames are dropped with their payload and get no pong here, while RFC 6455 has
            // an endpoint answer each ping with a pong.
            if ((opcode & 0x8) != 0)
            {
                // Ping and pong: their payload is skipped.
                byte[] skip = new byte[length];
                ReadAll(skip, skip.Length, false);
                return true;
            }
            _remaining = length;
            return true;
        }

        private bool ReadAll(byte[] buffer, int count, bool allowEnd)
        {
            int done = 0;
            while (done < count)
            {
                int n = _inner.Read(buffer, done, count - done);
                if (n <= 0)
                {
                    if (allowEnd && done == 0)
                    {
                        return false;
                    }
                    throw new EndOfStreamException("The client closed the connection in a WebSocket frame.");
                }
                done += n;
            }
            return true;
        }

        /// <summary>Writes the bytes as one final binary frame.</summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] header;
            if (count <= 125)
            {
                header = new byte[] { 0x82, (byte)count };
            }
            else if (count <= 0xFFFF)
            {
                header = new byte[] { 0x82, 126, (byte)(count >> 8), (byte)count };
            }
            else
            {
                header = new byte[10];
                header[0] = 0x82;
                header[1] = 127;
                for (int i = 0; i < 8; i++)
                {
                    header[9 - i] = (byte)((ulong)count >> (8 * i));
                }
            }
            byte[] frame = new byte[header.Length + count];
            System.Buffer.BlockCopy(header, 0, frame, 0, header.Length);
            System.Buffer.BlockCopy(buffer, offset, frame, header.Length, count);
            _inner.Write(frame, 0, frame.Length);
        }

        public override void Flush()
        {
            _inner.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
