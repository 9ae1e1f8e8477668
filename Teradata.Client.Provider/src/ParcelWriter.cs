/*
 * Encodes values into a caller-supplied byte buffer at a moving cursor to build request parcels.
 * BeginWrite binds a buffer and a base offset, and Position is read and set relative to that base;
 * this is the coordinate system Parcel uses when it goes back to fill in a header. Integers go low
 * byte first unless the method is a BigEndian variant. Text goes through the configured Encoding,
 * and the VarChar, VarBytes and inline LOB methods put a 2- or 8-byte length before the data.
 * ReserveBytes lowers AvailableBytes without changing where writes land.
 */
using System;
using System.Text;

namespace Teradata.Client.Provider
{
  internal sealed class ParcelWriter
  {
    private byte[] _buffer;
    private Encoder _encoder;
    /// <summary>
    /// Absolute index into _buffer, unlike the Position property, which subtracts
    /// _startingPosition.
    /// </summary>
    private int _position;
    private int _maxRequestSize;
    private int _bufferLength;
    private Encoding _encoding;
    private int _startingPosition;
    /// <summary>
    /// Running total from ReserveBytes. BeginWrite does not clear it; only UnReserveAllBytes does.
    /// </summary>
    private int _reservedBytes;
    private int _bytesPerCharacter;
    private ushort _exportWidth;

    public ParcelWriter(Encoding encoding, ushort exportWidth, int maxRequestSize)
    {
      _maxRequestSize = maxRequestSize;
      _exportWidth = exportWidth;

      _encoding = encoding ?? throw UtlTrace.TraceException(new ArgumentNullException(nameof(encoding)));
      _encoder = _encoding.GetEncoder();
      // Half of the encoding's worst case for one character: with .NET's default UTF8Encoding,
      // GetMaxByteCount(1) is 6, which gives 3.
      _bytesPerCharacter = _encoding.GetMaxByteCount(1) / 2;
    }

    public void BeginWrite(byte[] buffer, int startingPosition)
    {
      _buffer = buffer;
      _bufferLength = buffer.Length;
      _startingPosition = startingPosition;

      _position = _startingPosition;
    }

    /// <summary>
    /// Takes bufferLength, not buffer.Length, as the end used by AvailableBytes, so only a leading
    /// part of a larger array is offered.
    /// </summary>
    public void BeginWrite(byte[] buffer, int bufferLength, int startingPosition)
    {
      _buffer = buffer;
      _bufferLength = bufferLength;
      _startingPosition = startingPosition;

      _position = _startingPosition;
    }

    public uint StartingPosition => (uint)_startingPosition;

    public uint Position
    {
      get => (uint)(_position - _startingPosition);
      // Setting 0 moves back to the base offset, not to index 0 of the array.
      set => _position = _startingPosition + (int)value;
    }

    /// <summary>
    /// Uses the absolute cursor. With a 100-byte buffer, base 10, Position 20 and 4 reserved bytes,
    /// the result is 100 - 30 - 4 = 66.
    /// </summary>
    public uint AvailableBytes => (uint)(_bufferLength - _position - _reservedBytes);

    public ushort ExportWidth
    {
      get => _exportWidth;
      set => _exportWidth = value;
    }

    public int BytesPerCharacter => _bytesPerCharacter;

    public uint WriteSByte(sbyte value)
    {
      _buffer[_position++] = (byte)value;
      return sizeof(sbyte);
    }

    /// <summary>
    /// Little-endian: 0x1234 is stored as 0x34, then 0x12.
    /// </summary>
    public uint WriteUInt16(ushort value)
    {
      _buffer[_position++] = (byte)value;
      _buffer[_position++] = (byte)(value >> 8);
      return sizeof(ushort);
    }

    public uint WriteUInt32(uint value)
    {
      _buffer[_position++] = (byte)value;
      _buffer[_position++] = (byte)(value >> 8);
      _buffer[_position++] = (byte)(value >> 16);
      _buffer[_position++] = (byte)(value >> 24);
      return sizeof(uint);
    }

    /// <summary>
    /// Most significant byte first, the reverse of WriteUInt32.
    /// </summary>
    public uint WriteUInt32BigEndian(uint value)
    {
      _buffer[_position++] = (byte)(value >> 24);
      _buffer[_position++] = (byte)(value >> 16);
      _buffer[_position++] = (byte)(value >> 8);
      _buffer[_position++] = (byte)(value);
      return sizeof(uint);
    }

    public uint WriteUInt64(ulong value)
    {
      _buffer[_position++] = (byte)value;
      _buffer[_position++] = (byte)(value >> 8);
      _buffer[_position++] = (byte)(value >> 16);
      _buffer[_position++] = (byte)(value >> 24);
      _buffer[_position++] = (byte)(value >> 32);
      _buffer[_position++] = (byte)(value >> 40);
      _buffer[_position++] = (byte)(value >> 48);
      _buffer[_position++] = (byte)(value >> 56);
      return sizeof(ulong);
    }

    public uint WriteUInt64BigEndian(ulong value)
    {
      _buffer[_position++] = (byte)(value >> 56);
      _buffer[_position++] = (byte)(value >> 48);
      _buffer[_position++] = (byte)(value >> 40);
      _buffer[_position++] = (byte)(value >> 32);
      _buffer[_position++] = (byte)(value >> 24);
      _buffer[_position++] = (byte)(value >> 16);
      _buffer[_position++] = (byte)(value >> 8);
      _buffer[_position++] = (byte)(value);
      return sizeof(ulong);
    }

    public uint WriteByte(byte value)
    {
      _buffer[_position++] = value;
      return sizeof(byte);
    }

    public uint WriteBytes(byte[] value, int index, int count)
    {
      System.Buffer.BlockCopy(value, index, _buffer, _position, count);
      _position += count;
      return (uint)count;
    }

    /// <summary>
    /// Writes a 2-byte length prefix, then the bytes, and returns count + 2. A count over 64000
    /// throws before anything is written.
    /// </summary>
    public uint WriteVarBytes(byte[] value, int index, int count)
    {
      WriteVarByteLength((uint)count);
      WriteBytes(value, index, count);
      return (uint)(count + 2);
    }

    /// <summary>
    /// Writes an 8-byte length prefix, checked against WriteInLineLOBLength's limit, then the
    /// bytes, and returns count + 8.
    /// </summary>
    public uint WriteInLineBlob(byte[] value, int index, int count)
    {
      WriteInLineLOBLength((ulong)count);
      WriteBytes(value, index, count);
      return (uint)(count + 8);
    }

    public uint WriteVarByteLength(uint value)
    {
      if (value > 64000u)
      {
        throw UtlTrace.TraceException(new TdException("InvalidVarByteLen", 64000u));
      }

      return WriteUInt16((ushort)value);
    }

    public uint WriteInt16(short value)
    {
      _buffer[_position++] = (byte)value;
      _buffer[_position++] = (byte)(value >> 8);
      return sizeof(short);
    }

    public uint WriteInt32(int value)
    {
      _buffer[_position++] = (byte)value;
      _buffer[_position++] = (byte)(value >> 8);
      _buffer[_position++] = (byte)(value >> 16);
      _buffer[_position++] = (byte)(value >> 24);
      return sizeof(int);
    }

    public uint WriteInt64(long value)
    {
      _buffer[_position++] = (byte)value;
      _buffer[_position++] = (byte)(value >> 8);
      _buffer[_position++] = (byte)(value >> 16);
      _buffer[_position++] = (byte)(value >> 24);
      _buffer[_position++] = (byte)(value >> 32);
      _buffer[_position++] = (byte)(value >> 40);
      _buffer[_position++] = (byte)(value >> 48);
      _buffer[_position++] = (byte)(value >> 56);
      return sizeof(long);
    }

    public uint WriteDouble(double value)
    {
      // Byte order follows BitConverter, and so the machine's, unlike the integer writers with
      // their fixed byte order.
      var bytes = BitConverter.GetBytes(value);
      WriteBytes(bytes, 0, bytes.Length);
      return sizeof(double);
    }

    public uint WriteString(string value)
    {
      var written = _encoding.GetBytes(value, 0, value.Length, _buffer, _position);
      _position += written;
      return (uint)written;
    }

    /// <summary>
    /// Encodes the whole string, then copies at most maxBytes of the result. The return value is
    /// the number of bytes copied.
    /// </summary>
    public uint WriteString(string value, int maxBytes)
    {
      var bytesString = _encoding.GetBytes(value);
      return WriteBytes(bytesString, 0, maxBytes > bytesString.Length ? bytesString.Length : maxBytes);
    }

    public uint WriteString(string value, int offset, int count)
    {
      return WriteString(value, offset, count, _encoding);
    }

    public uint WriteString(string value, int offset, int count, Encoding encoding)
    {
      var written = encoding.GetBytes(value, offset, count, _buffer, _position);
      _position += written;
      return (uint)written;
    }

    /// <summary>
    /// charsUsed counts characters from offset, so the caller can resume at offset + charsUsed.
    /// </summary>
    public uint WriteString(string value, int offset, int maxBytes, out ulong charsUsed)
    {
      var chars = value.ToCharArray(offset, (value.Length - offset));
      return WriteChars(chars, 0, maxBytes, out charsUsed);
    }

    public uint WriteChars(char[] value)
    {
      var written = _encoding.GetBytes(value, 0, value.Length, _buffer, _position);
      _position += written;
      return (uint)written;
    }

    public uint WriteChars(char[] value, int offset, int count)
    {
      var written = _encoding.GetBytes(value, offset, count, _buffer, _position);
      _position += written;
      return (uint)written;
    }

    public uint WriteChars(char[] value, int offset, int count, Encoding encoding)
    {
      var written = encoding.GetBytes(value, offset, count, _buffer, _position);
      _position += written;
      return (uint)written;
    }

    public uint WriteChars(char[] value, int offset, int maxBytes, out ulong charsUsed)
    {
      // With a byte cap, Convert writes only whole characters that fit in maxBytes. A new encoder
      // flushed on each call keeps no state between calls.
      _encoding.GetEncoder().Convert(value, offset, (value.Length - offset), _buffer, _position,
                                     maxBytes, true,
                                     out var chars,
                                     out var bytes,
                                     out var completed);
      _position += bytes;
      charsUsed = (ulong)chars;
      return (uint)bytes;
    }

    public uint GetByteLength(string value)
    {
      return (uint)_encoding.GetByteCount(value);
    }

    public uint GetByteLength(char[] value)
    {
      return (uint)_encoding.GetByteCount(value);
    }

    public uint GetByteLength(char[] value, int offset, int count)
    {
      return (uint)_encoding.GetByteCount(value, offset, count);
    }

    public uint WriteVarCharLength(uint value)
    {
      if (value > 64000u)
      {
        throw UtlTrace.TraceException(new TdException("InvalidVarCharLen"));
      }

      return WriteUInt16((ushort)value);
    }

    /// <summary>
    /// Allows up to 2097088000, written as an 8-byte little-endian value through WriteUInt64.
    /// </summary>
    public uint WriteInLineLOBLength(ulong value)
    {
      if (value > 2097088000ul)
      {
        throw UtlTrace.TraceException(new TdException("InvalidVarCharLen"));
      }

      return WriteUInt64(value);
    }

    /// <summary>
    /// Encodes straight into the buffer two bytes ahead, because the length is known only after
    /// encoding, then writes the length into the gap. If the length exceeds 64000, the exception
    /// leaves Position unchanged, though the encoded bytes stay in the buffer.
    /// </summary>
    public uint WriteVarChar(string value)
    {
      var written = _encoding.GetBytes(value, 0, value.Length, _buffer, _position + 2);
      WriteVarCharLength((uint)written);
      _position += written;
      return (uint)(written + 2);
    }

    public uint WriteInLineClob(string value)
    {
      return WriteInLineClob(value, 0, value.Length, _encoding);
    }

    public uint WriteInLineClob(string value, int offset, int count)
    {
      return WriteInLineClob(value, offset, count, _encoding);
    }

    /// <summary>
    /// Same scheme as WriteVarChar, but with an 8-byte gap for the length: 5 encoded bytes advance
    /// Position by 13.
    /// </summary>
    public uint WriteInLineClob(string value, int offset, int count, Encoding encoding)
    {
      var written = encoding.GetBytes(value, offset, count, _buffer, _position + 8);
      WriteInLineLOBLength((uint)written);
      _position += written;
      return (uint)(written + 8);
    }

    public uint WriteVarChar(char[] value)
    {
      var written = _encoding.GetBytes(value, 0, value.Length, _buffer, _position + 2);
      WriteVarCharLength((uint)written);
      _position += written;
      return (uint)(written + 2);
    }

    /// <summary>
    /// When sizeInBytes is set, size caps the encoded bytes and the shared _encoder drops
    /// characters that do not fit. Otherwise all charCount characters are encoded. The 2-byte
    /// length covers the encoded bytes only.
    /// </summary>
    public uint WriteVarChar(char[] value, int offset, int charCount, bool sizeInBytes, int size)
    {
      var bytes = 0;
      if (!sizeInBytes)
      {
        bytes = _encoding.GetBytes(value, offset, charCount, _buffer, _position + 2);
      }
      else
      {
        _encoder.Convert(value, offset, charCount, _buffer, _position + 2, size, true, out var charsEncoded, out bytes, out var completed);
      }

      WriteVarCharLength((uint)bytes);
      _position += bytes;
      return (uint)(bytes + 2);
    }

    public uint WriteInLineClob(char[] value, int offset, int count, bool isBytes)
    {
      return WriteInLineClob(value, offset, count, isBytes, _encoding);
    }

    /// <summary>
    /// With isBytes set, count serves both as the character count and as the byte cap passed to
    /// Convert.
    /// </summary>
    public uint WriteInLineClob(char[] value, int offset, int count, bool isBytes, Encoding encoding)
    {
      int written;

      if (!isBytes)
      {
        written = encoding.GetBytes(value, offset, count, _buffer, _position + 8);
      }
      else
      {
        encoding.GetEncoder().Convert(value, offset, count, _buffer, _position + 8, count, true, out var charsEncoded, out written, out var completed);
      }

      WriteInLineLOBLength((uint)written);
      _position += written;
      return (uint)(written + 8);
    }

    public int GetMaxByteCount(int charCount)
    {
      return _encoding.GetMaxByteCount(charCount);
    }

    public static int GetMaxByteCount(int charCount, Encoding encoding)
    {
      return encoding.GetMaxByteCount(charCount);
    }

    /// <summary>
    /// Advances without touching the buffer, so the skipped bytes keep whatever they held.
    /// </summary>
    public uint Skip(int count)
    {
      _position += count;
      return (uint)count;
    }

    /// <summary>
    /// Reservations add up: reserving 4 and then 6 returns 10 and lowers AvailableBytes by 10. A
    /// request of zero, a negative number, or more than AvailableBytes throws.
    /// </summary>
    public int ReserveBytes(int numBytes)
    {
      if (numBytes <= 0 || numBytes > AvailableBytes)
      {
        throw UtlTrace.TraceException(new TdException("InvalidReserveBytes", numBytes, AvailableBytes));
      }

      _reservedBytes += numBytes;
      return _reservedBytes;
    }

    public int TotalReservedBytes()
    {
      return _reservedBytes;
    }

    public void UnReserveAllBytes()
    {
      _reservedBytes = 0;
    }
  }
}
