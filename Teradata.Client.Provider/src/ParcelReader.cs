using System;
using System.Text;

namespace Teradata.Client.Provider
{
  /// <summary>
  /// Reads one parcel at a time out of a received buffer: the counterpart of ParcelWriter. Numbers
  /// are little-endian and text is in the reader's encoding, as ParcelWriter writes them.
  /// </summary>
  /// <remarks>
  /// BeginRead places the reader on a parcel and reads its standard or alternate header. Position
  /// and EndPosition count from the start of that parcel, so after BeginRead Position is the
  /// header size (4 or 8) and EndPosition is the parcel length. The sequential reads (no position
  /// argument) start at the body and move Position on. The number reads that take a position
  /// read at that offset into the body (0 is the first body byte, as TeraTypeBase.PositionWithinParcel
  /// counts) and leave Position just after the value, so a sequential read continues there (as
  /// TeraTypePeriodDate reads its two dates); the other positional reads leave Position where it
  /// is. Seek moves Position to such an offset. Like
  /// ParcelWriter, no read checks bounds: reading past the buffer end throws from the array
  /// access.
  /// </remarks>
  internal sealed class ParcelReader
  {
    private byte[] _buffer;
    private readonly Encoding _encoding;
    private readonly ushort _exportWidth;
    private Parcel _parcel;
    private int _startingPosition;
    private int _position;

    public ParcelReader(byte[] buffer, Encoding encoding)
    {
      _buffer = buffer;
      _encoding = encoding ?? throw UtlTrace.TraceException(new ArgumentNullException(nameof(encoding)));
      _exportWidth = WpSessionContext.BytesPerCharacter(_encoding);
    }

    /// <summary>
    /// Places the reader on the parcel that starts at startingPosition and reads its header; a
    /// zero flavor throws InvalidParcelFlavor (Parcel.Read). Position is then at the body.
    /// </summary>
    public void BeginRead(byte[] buffer, uint startingPosition)
    {
      _buffer = buffer ?? throw UtlTrace.TraceException(new ArgumentNullException(nameof(buffer)));
      _startingPosition = (int)startingPosition;
      _position = _startingPosition;

      _parcel.Read(this);
    }

    /// <summary>
    /// Offset of the next sequential read from the start of the parcel.
    /// </summary>
    public uint Position => (uint)(_position - _startingPosition);

    /// <summary>
    /// Offset of the first byte after the parcel, counted like Position.
    /// </summary>
    public uint EndPosition => _parcel.Length;

    /// <summary>
    /// Parcel length, header included.
    /// </summary>
    public uint Length => _parcel.Length;

    public uint BodyLength => _parcel.BodyLength;

    public ParcelFlavor Flavor => _parcel.Flavor;

    /// <summary>
    /// For a StatementStatus parcel, the flavor of the legacy parcel it stands for, from the
    /// status byte that starts its body.
    /// </summary>
    public ParcelFlavor FlavorInESSParcel => PclStatementStatus.PeekAtStatus(_buffer[BodyStart]);

    /// <summary>
    /// Bytes per character the database uses for each server character set when it exports text
    /// in the session character set; PclPrepInfoX turns byte lengths into character counts with
    /// them. Every one is the session encoding's width (ParcelWriter's BytesPerCharacter).
    /// </summary>
    public ushort ExportWidthLatin => _exportWidth;

    public ushort ExportWidthUnicode => _exportWidth;

    public ushort ExportWidthKanjiSJIS => _exportWidth;

    public ushort ExportWidthGraphic => _exportWidth;

    private int BodyStart => _startingPosition + (int)_parcel.BodyPosition;

    /// <summary>
    /// Moves Position to an offset into the body.
    /// </summary>
    public void Seek(uint position)
    {
      _position = BodyStart + (int)position;
    }

    public uint Skip(uint count)
    {
      _position += (int)count;
      return count;
    }

    #region Numbers

    public byte ReadByte()
    {
      return _buffer[_position++];
    }

    public byte ReadByte(uint position)
    {
      Seek(position);
      return ReadByte();
    }

    public sbyte ReadSByte()
    {
      return (sbyte)_buffer[_position++];
    }

    public sbyte ReadSByte(uint position)
    {
      Seek(position);
      return ReadSByte();
    }

    public short ReadInt16()
    {
      var value = (short)ToUInt64(_position, sizeof(short));
      _position += sizeof(short);
      return value;
    }

    public short ReadInt16(uint position)
    {
      Seek(position);
      return ReadInt16();
    }

    public ushort ReadUInt16()
    {
      var value = (ushort)ToUInt64(_position, sizeof(ushort));
      _position += sizeof(ushort);
      return value;
    }

    public int ReadInt32()
    {
      var value = (int)ToUInt64(_position, sizeof(int));
      _position += sizeof(int);
      return value;
    }

    public int ReadInt32(uint position)
    {
      Seek(position);
      return ReadInt32();
    }

    public uint ReadUInt32()
    {
      var value = (uint)ToUInt64(_position, sizeof(uint));
      _position += sizeof(uint);
      return value;
    }

    public long ReadInt64()
    {
      var value = (long)ToUInt64(_position, sizeof(long));
      _position += sizeof(long);
      return value;
    }

    public long ReadInt64(uint position)
    {
      Seek(position);
      return ReadInt64();
    }

    public ulong ReadUInt64()
    {
      var value = ToUInt64(_position, sizeof(ulong));
      _position += sizeof(ulong);
      return value;
    }

    public ulong ReadUInt64(uint position)
    {
      Seek(position);
      return ReadUInt64();
    }

    /// <summary>
    /// An IEEE double in the byte order ParcelWriter.WriteDouble uses (BitConverter's).
    /// </summary>
    public double ReadDouble()
    {
      var value = BitConverter.ToDouble(_buffer, _position);
      _position += sizeof(double);
      return value;
    }

    public double ReadDouble(uint position)
    {
      Seek(position);
      return ReadDouble();
    }

    /// <summary>
    /// A DECIMAL of the given precision: an unscaled two's complement integer of 1, 2, 4, 8 or 16
    /// bytes (TeraTypeDecimal.Size), widened to the four 32-bit words of a TdDecimal, low word
    /// first.
    /// </summary>
    public TdDecimal ReadDecimal(uint position, byte precision, byte scale)
    {
      var index = BodyStart + (int)position;
      uint data1, data2, data3, data4;

      if (precision >= 19 || precision == 0)
      {
        data1 = (uint)ToUInt64(index, sizeof(uint));
        data2 = (uint)ToUInt64(index + 4, sizeof(uint));
        data3 = (uint)ToUInt64(index + 8, sizeof(uint));
        data4 = (uint)ToUInt64(index + 12, sizeof(uint));
      }
      else
      {
        long value;
        if (precision <= 2)
        {
          value = (sbyte)_buffer[index];
        }
        else if (precision <= 4)
        {
          value = (short)ToUInt64(index, sizeof(short));
        }
        else if (precision <= 9)
        {
          value = (int)ToUInt64(index, sizeof(int));
        }
        else
        {
          value = (long)ToUInt64(index, sizeof(long));
        }

        data1 = (uint)value;
        data2 = (uint)(value >> 32);
        // Sign extension into the high words.
        data3 = value < 0 ? uint.MaxValue : 0u;
        data4 = data3;
      }

      return new TdDecimal(data1, data2, data3, data4, precision, scale);
    }

    #endregion Numbers

    #region Lengths

    /// <summary>
    /// The 2-byte length ParcelWriter.WriteVarCharLength writes ahead of a VARCHAR or varchar
    /// field.
    /// </summary>
    public ushort ReadVarCharLength()
    {
      return ReadUInt16();
    }

    public ushort ReadVarCharLength(uint position)
    {
      return (ushort)ToUInt64(BodyStart + (int)position, sizeof(ushort));
    }

    /// <summary>
    /// The 2-byte length ParcelWriter.WriteVarByteLength writes ahead of a VARBYTE.
    /// </summary>
    public ushort ReadVarByteLength(uint position)
    {
      return (ushort)ToUInt64(BodyStart + (int)position, sizeof(ushort));
    }

    /// <summary>
    /// The 2-byte length ahead of a PERIOD value.
    /// </summary>
    public ushort ReadPeriodLength(uint position)
    {
      return (ushort)ToUInt64(BodyStart + (int)position, sizeof(ushort));
    }

    #endregion Lengths

    #region Bytes and text

    public byte[] ReadBytes(uint count)
    {
      var bytes = new byte[count];
      System.Buffer.BlockCopy(_buffer, _position, bytes, 0, (int)count);
      _position += (int)count;
      return bytes;
    }

    public byte[] ReadBytes(uint count, uint position)
    {
      var bytes = new byte[count];
      System.Buffer.BlockCopy(_buffer, BodyStart + (int)position, bytes, 0, (int)count);
      return bytes;
    }

    /// <summary>
    /// Copies count bytes from the body offset position into buffer at bufferOffset.
    /// </summary>
    public uint ReadBytes(byte[] buffer, ulong bufferOffset, uint count, uint position)
    {
      System.Buffer.BlockCopy(_buffer, BodyStart + (int)position, buffer, (int)bufferOffset, (int)count);
      return count;
    }

    /// <summary>
    /// Decodes byteCount bytes; lengths in parcels count bytes, not characters.
    /// </summary>
    public string ReadString(uint byteCount)
    {
      var value = _encoding.GetString(_buffer, _position, (int)byteCount);
      _position += (int)byteCount;
      return value;
    }

    public string ReadString(uint position, uint byteCount)
    {
      return _encoding.GetString(_buffer, BodyStart + (int)position, (int)byteCount);
    }

    public char[] ReadChars(uint byteCount)
    {
      var value = _encoding.GetChars(_buffer, _position, (int)byteCount);
      _position += (int)byteCount;
      return value;
    }

    public char[] ReadChars(uint position, uint byteCount)
    {
      return _encoding.GetChars(_buffer, BodyStart + (int)position, (int)byteCount);
    }

    /// <summary>
    /// Decodes into chars at charIndex and returns the number of characters written.
    /// </summary>
    public int ReadChars(uint position, uint byteCount, char[] chars, int charIndex)
    {
      return _encoding.GetChars(_buffer, BodyStart + (int)position, (int)byteCount, chars, charIndex);
    }

    /// <summary>
    /// The number of characters byteCount bytes at position decode to.
    /// </summary>
    public uint ReadCharCount(uint position, uint byteCount)
    {
      return (uint)_encoding.GetCharCount(_buffer, BodyStart + (int)position, (int)byteCount);
    }

    /// <summary>
    /// Decodes with the caller's decoder, which keeps a character split between two parcels and
    /// completes it with the next call.
    /// </summary>
    public char[] ReadXml(Decoder decoder, uint position, uint byteCount)
    {
      var index = BodyStart + (int)position;
      var chars = new char[decoder.GetCharCount(_buffer, index, (int)byteCount, false)];
      decoder.GetChars(_buffer, index, (int)byteCount, chars, 0, false);
      return chars;
    }

    #endregion Bytes and text

    /// <summary>
    /// Assembles size little-endian bytes starting at index.
    /// </summary>
    private ulong ToUInt64(int index, int size)
    {
      ulong value = 0;
      for (var i = size - 1; i >= 0; i--)
      {
        value = (value << 8) | _buffer[index + i];
      }
      return value;
    }
  }
}
