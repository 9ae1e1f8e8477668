/*
 * Describes one parcel header, made of a flavor code and a total length that includes the header,
 * and writes or reads it through ParcelWriter and ParcelReader. There are two layouts: a 4-byte
 * header of 16-bit flavor plus 16-bit length, and an 8-byte header whose flavor has bit 0x8000
 * set, followed by a zero 16-bit field and a 32-bit length. When the body size is known in
 * advance, callers use Write. When it is not, they call BeginWrite, write the body through the
 * same writer, then call EndWrite, which goes back and fills in the header. Read tells the two
 * layouts apart by the flavor's high bit.
 */
using System;

namespace Teradata.Client.Provider
{
  internal struct Parcel
  {
    private uint _bodyPosition;
    private uint _bodyLength;

    private ParcelFlavor _flavor;
    private uint _length;
    private ParcelHeader _headerType;
    private uint _startingPosition;

    public Parcel(ParcelHeader headerType, ParcelFlavor flavor, uint bodyLength)
    {
      _flavor = flavor;
      _headerType = headerType;
      _bodyLength = bodyLength;
      _bodyPosition = 0;
      _startingPosition = 0;
      _length = 0;
      // Length counts the header too: a 100-byte body gives 104 with header type 0 and 108 with
      // Alternate. Any other type leaves it at 0.
      switch ((ushort)_headerType)
      {
        case 0:
          _length = _bodyLength + 4u;
          break;
        case (ushort)ParcelHeader.Alternate:
          _length = _bodyLength + 8u;
          break;
      }
    }

    public uint Length
    {
      get => _length;
      set => _length = value;
    }

    public uint BodyLength => _bodyLength;

    public ParcelFlavor Flavor
    {
      get => _flavor;
      set => _flavor = value;
    }

    public uint HeaderPosition => _startingPosition;

    public uint BodyPosition => _bodyPosition;

    public ParcelHeader HeaderType => _headerType;

    /// <summary>
    /// Uses the same sizing as the constructor and returns 0 for a header type that is neither 0
    /// nor Alternate.
    /// </summary>
    public static uint GetLength(ParcelHeader headerType, uint bodyLength)
    {
      switch ((ushort)headerType)
      {
        case 0:
          return bodyLength + 4u;
        case (ushort)ParcelHeader.Alternate:
          return bodyLength + 8u;
      }

      return 0;
    }

    /// <summary>
    /// Records where the header starts and where the body will begin. The return value is only the
    /// header size (4 or 8), not the body.
    /// </summary>
    public uint Write(ParcelWriter writer)
    {
      _startingPosition = writer.Position;
      var bytesWritten = Write(writer, _headerType, _flavor, _bodyLength);
      _bodyPosition = _startingPosition + bytesWritten;
      return bytesWritten;
    }

    public static uint Write(ParcelWriter writer, ParcelHeader headerType, ParcelFlavor flavor, uint bodyLength)
    {
      uint bytesWritten = 0;

      // Header type 0 writes the flavor as is. Every other type sets bit 0x8000, which Read uses
      // to tell the layouts apart.
      if ((ushort)headerType == 0)
      {
        bytesWritten += writer.WriteUInt16((ushort)flavor);
      }
      else
      {
        bytesWritten += writer.WriteUInt16((ushort)(0x8000 | (ushort)flavor));
      }

      var length = GetLength(headerType, bodyLength);

      if ((ushort)headerType == 0)
      {
        // Both limits apply to the total length, header included, so a 4-byte-header parcel can
        // carry at most 64260 body bytes.
        if (length > 64264u)
        {
          throw UtlTrace.TraceException(new TdException("InvalidParcelBufferLength"));
        }

        bytesWritten += writer.WriteUInt16((ushort)length);
      }
      else
      {
        if (length > 1048500u)
        {
          throw UtlTrace.TraceException(new TdException("InvalidParcelBufferLength"));
        }

        bytesWritten += writer.WriteUInt16(0); // Standard Header value
        bytesWritten += writer.WriteUInt32(length);
      }

      return bytesWritten;
    }

    /// <summary>
    /// Jumps over the header's space instead of writing it, because the body length is not known
    /// yet. Positions are relative to the writer's starting position.
    /// </summary>
    public void BeginWrite(ParcelWriter writer)
    {
      if (writer == null)
      {
        throw UtlTrace.TraceException(new ArgumentNullException(nameof(writer)));
      }

      _startingPosition = writer.Position;

      uint headerLength = 4u;

      if ((ushort)_headerType != 0)
      {
        headerLength = 8u;
      }

      _length = headerLength;
      _bodyPosition = _startingPosition + headerLength;
      writer.Position = _bodyPosition;
    }

    /// <summary>
    /// Example: BeginWrite at position 10 with header type 0 puts the body at 14. After 20 body
    /// bytes the writer is at 34, so the body length is 20 and Length becomes 4 + 20 = 24. The
    /// header is then written at 10 and the writer returns to 34.
    /// </summary>
    public uint EndWrite(ParcelWriter writer)
    {
      _bodyLength = CalculateBytesWritten(writer);

      _length += _bodyLength;

      // Saving and restoring the position makes later writes continue after the body instead of
      // after the rewritten header.
      var positionProxy = writer.Position;

      writer.Position = _startingPosition;

      var bytesWritten = Write(writer, _headerType, _flavor, _bodyLength);

      writer.Position = positionProxy;

      return bytesWritten;
    }

    /// <summary>
    /// Consumes only the header fields; BodyPosition and BodyLength tell the caller where the body
    /// lies. A zero flavor throws before any field of this parcel changes.
    /// </summary>
    public void Read(ParcelReader reader)
    {
      var startingPosition = reader.Position;
      var flavor = reader.ReadUInt16();

      if (flavor == 0)
      {
        throw UtlTrace.TraceException(new TdException("InvalidParcelFlavor", ParcelFlavor.NoFlavor));
      }

      _startingPosition = startingPosition;

      if (0x8000 != (flavor & 0x8000))
      {
        _flavor = (ParcelFlavor)flavor;
        _length = reader.ReadUInt16();

        _headerType = ParcelHeader.Standard;
        _bodyPosition = _startingPosition + 4u;
        _bodyLength = _length - 4u;
      }
      else
      {
        // XOR clears the marker bit, so a stored 0x8001 yields flavor 1.
        _flavor = (ParcelFlavor)(ushort)(flavor ^ 0x8000);
        reader.ReadUInt16(); // Standard Header Length
        _length = reader.ReadUInt32();

        _headerType = ParcelHeader.Alternate;
        _bodyPosition = _startingPosition + 8u;
        _bodyLength = _length - 8u;
      }
    }

    private uint CalculateBytesWritten(ParcelWriter writer)
    {
      return writer.Position - _bodyPosition;
    }
  }
}
