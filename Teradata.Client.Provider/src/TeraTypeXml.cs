/*
 * Carries an XML value sent inline in the request row or read inline from a result. On the write
 * side TeraTypeXmlWrapper passes in an XmlDataHandler with the kind of source data and the
 * session's request byte limit; BeginWrite computes the maximum and actual byte lengths once and
 * sizes the handler's chunk, and Write sends content through GenerateXmlContent, keeping
 * CurrentLength as what is still to send. On the read side, instances from CreateInstance decode
 * UTF-8 bytes into characters through GetData and hand out raw bytes through GetBytes, which
 * relies on TeraTypeLobUtilities for bounds.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Xml;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Summary description for TeraTypeXml.
    /// </summary>
    [DebuggerDisplay("TeraType={this.TeraType}, Size={this.Size}, SubType={this._subtype}")]
    internal class TeraTypeXml : TeraTypeClob
    {
        /// <summary>
        /// Only the protected constructor creates this UTF-8 decoder, and GetData depends on it.
        /// </summary>
        private Decoder _decoder;
        XmlDataHandler _xmlBuffer;
        TeraTypeBase.TypeOfLobData _typeOfXmlData;
        ulong _maxBytesInRequest;
        bool _isRedriveable;

        protected TeraTypeXml(ulong maxLength, bool isNullable)
            : base(maxLength, 0, isNullable)
        {
            _decoder = System.Text.Encoding.UTF8.GetDecoder();
        }

        public TeraTypeXml(object value, ulong size, uint offset, bool sizeInBytes, bool nullable, XmlDataHandler xmlBuffer, TypeOfLobData typeOfXmlData, ulong maxBytesInRequest, ParameterDirection direction)
            : base(size, offset, sizeInBytes, nullable, direction)
        {
            _value = value;
            MaxByteLength = size;
            Type t = value.GetType();
            if (typeof(DBNull) == t)
            {
                IsNull = true;
            }

            _xmlBuffer = xmlBuffer;
            _typeOfXmlData = typeOfXmlData;
            // Source kinds ordered before TypeOfLobData.String in the enum are marked redriveable
            // here; all others are not.
            if (_typeOfXmlData < TypeOfLobData.String) { _isRedriveable = true; }
            _maxBytesInRequest = maxBytesInRequest;
        }

        public override Type NetType
        {
            get { return typeof(string); }
        }

        public override TdType TdType
        {
            get { return TdType.Xml; }
        }

        public override string TdTypeName
        {
            get { return "XML"; }
        }

        public override TeraType TeraType
        {
            get
            {
                if (IsNullable) { return TeraType.XmlNull; }
                else { return TeraType.Xml; }
            }
        }

        public override ulong Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public override bool IsRedriveable { get { return _isRedriveable; } }

        //-----------------------------------------------------------------------------
        // GetBytes - returns xml binary data in chunks.
        //-----------------------------------------------------------------------------
        public override long GetBytes(ParcelReader reader, long fieldOffset, byte[] buffer, int bufferOffset, int length)
        {

            bool advancePosition;
            // The utility returns the full length without copying when buffer is null, and 0 past
            // the end of the current unit; advancePosition is false in both, so AdvancePosition
            // moves only past bytes actually copied.
            long lengthRead = TeraTypeLobUtilities.GetBytes(reader, fieldOffset, buffer, bufferOffset, length, ActualByteLength, CurrentOffset, CurrentLength, PositionWithinParcel, out advancePosition);

            if (advancePosition)
                AdvancePosition(lengthRead);

            return lengthRead;
        }

        public override void BeginWrite(ParcelWriter writer)
        {
            // The guard keeps the sizes from the first call; repeat calls change nothing.
            if (!BeginWriteHasBeenCalled)
            {
                BeginWriteHasBeenCalled = true;
                // Maximum encoded byte count for x characters in the handler's encoding, UTF-8
                // when there is no handler, minus the writer's bytes per character.
                Func<int, ulong> GetXmlSize = delegate (int x) { return (ulong)(ParcelWriter.GetMaxByteCount(x, _xmlBuffer?.Utf8Encoding ?? Encoding.UTF8) - writer.BytesPerCharacter); };

                // InputOutput direction, a size at or above the request limit, and an unspecified
                // size of 0 all get the 2097088000 maximum; e.g. _size 100 under the limit gets
                // GetXmlSize(100).
                if (_direction == ParameterDirection.InputOutput)
                    MaxByteLength = 2097088000;

                else if (_size >= _maxBytesInRequest)
                    MaxByteLength = 2097088000;

                else
                    MaxByteLength = (_size == 0) ? 2097088000 : GetXmlSize((int)_size);

                // A null value is charged 8 bytes, and Write sends only a zero inline LOB length
                // for it; non-null estimates add the same 8.
                if (IsNull)
                    ActualByteLength = 8;
                else
                {
                    // Char array sources are sized from the declared _size; other kinds from the
                    // handler's SizeOfValue.
                    if (_typeOfXmlData == TypeOfLobData.CharArray)
                    {

                        ulong xmlSize;
                        if (_size == 0)
                            xmlSize = 0;
                        if (_size >= _maxBytesInRequest)
                            xmlSize = 2097088000;
                        else
                            xmlSize = GetXmlSize((int)_size);

                        ActualByteLength = xmlSize + 8;
                    }
                    else
                    {
                        if (_xmlBuffer.SizeOfValue >= _maxBytesInRequest)
                            ActualByteLength = 2097088000;
                        else
                            ActualByteLength = GetXmlSize((int)_xmlBuffer.SizeOfValue) + 8;
                    }

                    if ((_xmlBuffer != null) && (ActualByteLength > 0))
                    {
                        // The handler's chunk size is the request limit, capped at 1048492 bytes.
                        if (_maxBytesInRequest > 1048492)
                            _xmlBuffer.Init(1048492u);
                        else
                            _xmlBuffer.Init((uint)_maxBytesInRequest);
                    }
                }

                // Both counters start at the full estimate; Write lowers CurrentLength as content
                // goes out.
                CurrentLength = (uint)ActualByteLength;
                BytesRemaining = ActualByteLength;
            }
        }

        public override uint Write(ParcelWriter writer)
        {
            uint bytesWritten = 0;
            bool limitExceeded = false;
            if (IsNull)
                bytesWritten = writer.WriteInLineLOBLength(0);
            else
            {
                // Only String, Stream, CharArray and TextReader sources can be written here; any
                // other kind throws InvalidOperationException.
                switch (_typeOfXmlData)
                {
                    case TypeOfLobData.String:
                    case TypeOfLobData.Stream:
                    case TypeOfLobData.CharArray:
                        // An empty string, stream or char array is sent as a length of 0 with no content.
                        if (_xmlBuffer.SizeOfValue == 0)
                            bytesWritten = writer.WriteInLineLOBLength(0);
                        else
                            bytesWritten = _xmlBuffer.GenerateXmlContent(out limitExceeded, writer, true);                        
                        break;
                    case TypeOfLobData.TextReader:
                        // TextReader sources skip the empty check and always go through
                        // GenerateXmlContent.
                        bytesWritten = _xmlBuffer.GenerateXmlContent(out limitExceeded, writer, true);
                        break;
                    default:
                        throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdXmlInvalidParameterType","TdXml")));
                }
            }

            // When the limit cut the content short, CurrentLength keeps the count still to send;
            // otherwise 0 marks the value finished.
            if (limitExceeded) 
                CurrentLength -=  bytesWritten;
            else
                CurrentLength = 0;
            return bytesWritten;
        }

        protected override char[] GetData(ParcelReader reader)
        {
            // Decodes CurrentLength bytes starting at PositionWithinParcel into characters with
            // the stored decoder.
            return (reader.ReadXml(_decoder, PositionWithinParcel, CurrentLength));
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Result columns are always nullable, and the protected constructor passes 0 as the
            // second base argument.
            return new TeraTypeXml(metadata.MaxDataLengthInBytes, true) { };
        }
    }
}
