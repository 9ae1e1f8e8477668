/*
 * Streams an XML parameter value to a ParcelWriter as UTF-8, in chunks sized to fit one parcel
 * each. CreateXmlBuffer picks a handler subclass from the runtime type of the value: string, char
 * array, XmlReader subclass or TextReader subclass. The caller then passes the parcel byte budget
 * to Init and calls GenerateXmlContent repeatedly until moreData comes back false. Each call
 * budgets PossibleCharsToBuffer characters, which holds back eight bytes on the first parcel for
 * the LOB length. For in-line values, the string, char-array and TextReader handlers remember
 * where the first chunk began, and after the last chunk they seek back, write the byte length
 * there and restore the writer position.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using Teradata.Client.Provider;


namespace Teradata.Client.Provider
{
    internal abstract class XmlDataHandler
    {
        /// <summary>
        /// A byte budget becomes a character count at four bytes per character, so 1000 bytes allow
        /// 250 characters.
        /// </summary>
        protected const int UNICODE_EXPORT_WIDTH = 4;
        /// <summary>
        /// Room held back in the first parcel of an in-line value for its length field. It is also
        /// subtracted from the running byte total when that length is patched in.
        /// </summary>
        protected const uint BYTES_FOR_LOB_LENGTH = 8;

        /// <summary>
        /// Character index in the source where sending starts. The XmlReader handler always passes
        /// 0.
        /// </summary>
        protected int _offset;
        /// <summary>
        /// Requested character count as given by the caller; 0 means send everything from the
        /// offset on.
        /// </summary>
        protected int _size;
        /// <summary>
        /// True until the first chunk is written. While it is true, PossibleBytesToBuffer holds
        /// back BYTES_FOR_LOB_LENGTH and the handlers record where the in-line length goes.
        /// </summary>
        protected bool _firstParcel;
        /// <summary>
        /// Writer position captured just before the first in-line chunk, so the final length can be
        /// written back there.
        /// </summary>
        protected uint _positionOfLobLengthInParcelWriter;
        protected UTF8Encoding _utf8Encoding;
        /// <summary>
        /// Byte budget per parcel, set by Init. Every size property derives from it, so Init must
        /// run before GenerateXmlContent.
        /// </summary>
        protected uint _maxBytesInParcel;
        protected int _totalCharsWritten;
        /// <summary>
        /// Running totals across calls. The byte total includes whatever the first in-line write
        /// added for the length field.
        /// </summary>
        protected uint _totalBytesWritten;

        public abstract uint SizeOfValue { get; }

        public abstract void Init( uint maxCharactersInParcel );

        // Reset the positions to start from beigining
        public abstract void Reset();

        internal XmlDataHandler( int offset, int size )
        {
            _utf8Encoding = new UTF8Encoding();
            _offset = offset;
            _size = size;
            _firstParcel = true;
        }

        public bool FirstParcel
        {
            set { _firstParcel = value; }
        }

        public uint PossibleCharsToBuffer
        {
            get { return PossibleBytesToBuffer / UNICODE_EXPORT_WIDTH; }
        }

        /// <summary>
        /// Example: with _maxBytesInParcel 1000, the first parcel gets 992 bytes (248 characters)
        /// and later parcels get 1000 bytes (250 characters).
        /// </summary>
        public uint PossibleBytesToBuffer
        {
            get { return _maxBytesInParcel - (uint)(_firstParcel ? BYTES_FOR_LOB_LENGTH : 0); }
        }

        /// <summary>
        /// Ignores the first-parcel reservation. It sizes the XmlReader buffer and the TextReader
        /// read array, so both are never smaller than one chunk.
        /// </summary>
        public int MaxCharactersInParcel
        {
            get { return (int)(_maxBytesInParcel / UNICODE_EXPORT_WIDTH); }
        }

        public Encoding Utf8Encoding
        {
            get { return _utf8Encoding; }
        }

        /// <summary>
        /// The base version reports no data. Callers loop on the subclass override until moreData
        /// is false.
        /// </summary>
        public virtual uint GenerateXmlContent( out bool moreData, ParcelWriter writer, bool isInLined )
        {
            // Must be overridden
            moreData = false;
            return 0;
        }

        /// <summary>
        /// Strings and char arrays are matched on their exact runtime type, but readers on their
        /// immediate base type, so a class derived two levels below XmlReader or TextReader does
        /// not match and reaches the InvalidCastException.
        /// </summary>
        internal static XmlDataHandler CreateXmlBuffer( ulong inputSize, int offset, object value, out TeraTypeBase.TypeOfLobData typeOfXmlData, out ulong outputSize )
        {
            XmlDataHandler xHandler;
            {
                Type typeOfValue = value.GetType();

                if ( typeOfValue == typeof( System.String ) )
                {
                    // User is intending to send data as string
                    string valueString = (string)value;
                    // An offset equal to the length is accepted and yields an empty value; only a
                    // larger one throws.
                    if ( offset > valueString.Length )
                    {
                        throw UtlTrace.TraceException( new TdException( "InvalidOffset" ) );
                    }
                    xHandler = new XmlDataHandlerForString( valueString, offset, (int)inputSize );
                    typeOfXmlData = TeraTypeBase.TypeOfLobData.String;
                    // outputSize is the full string length when no size was requested, otherwise
                    // the requested size; for example, "abcdef" with inputSize 0 gives 6.
                    outputSize = ( inputSize == 0 ) ? ( uint )valueString.Length : inputSize;
                }
                else if ( typeOfValue == typeof( System.Char[] ) )
                {
                    // User is intending to read data from character array
                    char[] valueArray = (char[])value;
                    if ( offset > valueArray.Length )
                    {
                        throw UtlTrace.TraceException( new TdException( "InvalidOffset" ) );
                    }
                    xHandler = new XmlDataHandlerForCharArray( valueArray, offset, (int)inputSize );
                    typeOfXmlData = TeraTypeBase.TypeOfLobData.CharArray;
                    outputSize = inputSize == 0 ? (uint)valueArray.Length : inputSize;
                }
                else if ( typeOfValue.BaseType == typeof( System.Xml.XmlReader ) )
                {
                    // User is intending to read data from XMLReader
                    XmlReader eXmlReader = (XmlReader)value;
                    typeOfXmlData = TeraTypeBase.TypeOfLobData.XmlReader;
                    xHandler = new XmlDataHandlerForXmlReader( eXmlReader );
                    // Readers get no offset check, and outputSize just echoes inputSize.
                    outputSize = inputSize;
                }
                else if ( typeOfValue.BaseType == typeof( System.IO.TextReader ) )
                {
                    // User is intending to read data from TextReader
                    TextReader xTextReader = (TextReader)value;
                    typeOfXmlData = TeraTypeBase.TypeOfLobData.TextReader;
                    // Unlike the XmlReader handler, the TextReader handler honours both offset and
                    // size.
                    xHandler = new XmlDataHandlerForTextReader( xTextReader, offset, (int)inputSize );
                    outputSize = inputSize;
                }
                else
                {
                    throw UtlTrace.TraceException( new InvalidCastException( StringTable.Instance.GetString( "TeraTypeCannotConvert", "XmlDeferred" ) ) );
                }
            }

            return xHandler;
        }
    }

    /// <summary>
    /// Re-serializes the nodes of an XmlReader into a StringBuilder through an XmlWriter, then
    /// sends that text in slices. The buffer is refilled only after its previous contents have been
    /// fully sent.
    /// </summary>
    internal class XmlDataHandlerForXmlReader : XmlDataHandler
    {
        private System.Xml.XmlReader _xReader;
        private System.Xml.XmlWriter _xWriter;
        /// <summary>
        /// Serialized XML not yet sent; _xmlBufferPos is the next character to send from it.
        /// </summary>
        private System.Text.StringBuilder _xmlReaderBuffer;
        private int _xmlBufferPos;
        /// <summary>
        /// True when the buffer is drained and the next call must pull more nodes. ProcessXmlReader
        /// clears the buffer, so it must not run while this is false.
        /// </summary>
        private bool _needToReadMoreXmlData;
        /// <summary>
        /// Depth at which copying started. Nodes deeper than it, plus the closing end tag at the
        /// same depth, belong to the value; -1 copies the whole document.
        /// </summary>
        private int _xmlDepth;

        public XmlDataHandlerForXmlReader( System.Xml.XmlReader xReader )
            : base( 0, 0 )
        {

            // Readers that are closed or in an error state are rejected up front as disposed.
            if ( xReader.ReadState == System.Xml.ReadState.Closed || xReader.ReadState == System.Xml.ReadState.Error )
            {
                throw UtlTrace.TraceException( new ObjectDisposedException( StringTable.Instance.GetString( "TdXmlClosedObject", "XmlReader" ) ) );
            }

            _xReader = xReader;
        }

        public override uint SizeOfValue
        {
            get { throw UtlTrace.TraceException( new NotImplementedException() ); }
        }

        public bool MoreXmlReaderData
        {
            get
            {
                // True in the Initial and Interactive states, that is, while Read may still yield
                // nodes.
                return ( _xReader.ReadState != System.Xml.ReadState.EndOfFile &&
                         _xReader.ReadState != System.Xml.ReadState.Closed &&
                         _xReader.ReadState != System.Xml.ReadState.Error );
            }
        }

        private void ProcessXmlData()
        {
            // Writes only the reader's current node; the reader is not advanced here.
            switch ( _xReader.NodeType )
            {
                case System.Xml.XmlNodeType.Element:
                    // Start tag
                    _xWriter.WriteStartElement( _xReader.Prefix, _xReader.LocalName, _xReader.NamespaceURI );
                    // Copies the element's attributes, defaulted ones included, while the reader
                    // stays positioned on the element.
                    _xWriter.WriteAttributes( _xReader, true );
                    // A self-closing element produces no EndElement node from the reader, so its
                    // end tag is written here.
                    if ( _xReader.IsEmptyElement )
                    {
                        // Empty element, must explicitly end
                        _xWriter.WriteEndElement();
                    }
                    // End
                    break;
                case System.Xml.XmlNodeType.Text:
                    // Text String
                    _xWriter.WriteString( _xReader.Value );
                    // End
                    break;
                case System.Xml.XmlNodeType.CDATA:
                    // CDATA block
                    _xWriter.WriteCData( _xReader.Value );
                    // End
                    break;
                case System.Xml.XmlNodeType.EntityReference:
                    // Entity Reference
                    _xWriter.WriteEntityRef( _xReader.Name );
                    // End
                    break;
                case System.Xml.XmlNodeType.ProcessingInstruction:
                case System.Xml.XmlNodeType.XmlDeclaration:
                    // XML PI ... or declaration
                    _xWriter.WriteProcessingInstruction( _xReader.Name, _xReader.Value );
                    // End
                    break;
                case System.Xml.XmlNodeType.Comment:
                    // Comment string
                    _xWriter.WriteComment( _xReader.Value );
                    // End
                    break;
                case System.Xml.XmlNodeType.DocumentType:
                    // Document Type
                    _xWriter.WriteDocType( _xReader.Name, _xReader.GetAttribute( "PUBLIC" ), _xReader.GetAttribute( "SYSTEM" ), _xReader.Value );
                    // End
                    break;
                case System.Xml.XmlNodeType.Whitespace:
                case System.Xml.XmlNodeType.SignificantWhitespace:
                    // Significant whitespace (or not...)
                    _xWriter.WriteWhitespace( _xReader.Value );
                    // End
                    break;
                // WriteFullEndElement always emits a separate closing tag, so an element read as
                // an open and close pair is not collapsed into a self-closing tag.
                case System.Xml.XmlNodeType.EndElement:
                    // End element
                    _xWriter.WriteFullEndElement();
                    break;
                // Any other node type, such as EndEntity, stops the send with a TdException.
                default:
                    throw UtlTrace.TraceException( new TdException( "TdXmlInvalidParameterType", _xReader.NodeType ) );
            }
        }

        private void ProcessXmlReader()
        {
            // Only reached once the previous contents are fully sent, so clearing the buffer loses
            // nothing.
            _xmlReaderBuffer.Length = 0; // Reset Position
            int iPossibleCharsToBuffer = (int)this.PossibleCharsToBuffer;

            // A reader that has never been read is moved to its first node, so the loop starts on
            // real content.
            if ( _xReader.ReadState == System.Xml.ReadState.Initial )
            {
                _xReader.Read();
            }

            // Copies one node per pass and stops when Read fails or the reader leaves the starting
            // subtree. With _xmlDepth 1, a depth-2 node continues the loop, a depth-1 EndElement
            // is copied as the closing tag, and the next depth-1 node ends it.
            do
            {
                ProcessXmlData();
                // Flushing after each node makes the buffer length reflect everything written so
                // far, which the size check depends on.
                _xWriter.Flush();
                // The check runs after the node is written, so the buffer can pass the budget by
                // one node's text; GetXmlContentToSend slices it down anyway.
                if ( _xmlReaderBuffer.Length > iPossibleCharsToBuffer )
                {
                    // Advancing before breaking keeps the node just written from being copied
                    // again on the next refill.
                    _xReader.Read();
                    break;
                }

                // Loop until end of current document
            } while ( _xReader.Read() && ( ( _xmlDepth < _xReader.Depth ) || ( _xmlDepth == _xReader.Depth && _xReader.NodeType == XmlNodeType.EndElement ) ) );
        }

        /// <summary>
        /// Sends at most PossibleCharsToBuffer characters, starting at _xmlBufferPos, as UTF-8 and
        /// returns the bytes written. Example: 600 buffered characters with a 248-character budget
        /// go out as 248, 248 and 104 over three calls, and the third call resets the position and
        /// asks for a refill.
        /// </summary>
        private uint GetXmlContentToSend( ParcelWriter writer )
        {
            uint totalBytesWritten = 0;
            int iPossibleCharsToBuffer = (int)this.PossibleCharsToBuffer;
            int iTotalLength = _xmlReaderBuffer.Length;
            int iCharCount;
            string stringToSend;

            // A refill that produced no text sends nothing and asks for another refill.
            if ( iTotalLength == 0 ) // No data to return
            {
                _needToReadMoreXmlData = true;
                _xmlBufferPos = 0;
                return totalBytesWritten;
            }

            iCharCount = iTotalLength - _xmlBufferPos;
            iCharCount = ( iCharCount > iPossibleCharsToBuffer ) ? iPossibleCharsToBuffer : iCharCount;
            stringToSend = _xmlReaderBuffer.ToString( _xmlBufferPos, iCharCount );

            // Move position pointer forward
            _xmlBufferPos += iCharCount;

            // Setup for next loop to look for more data
            if ( _xmlBufferPos >= iTotalLength )
            {
                _needToReadMoreXmlData = true;
                _xmlBufferPos = 0;
            }
            else
            {
                _needToReadMoreXmlData = false;
            }

            {
                int byteCount = _utf8Encoding.GetByteCount( stringToSend );
                totalBytesWritten += writer.WriteBytes( _utf8Encoding.GetBytes( stringToSend ), 0, byteCount );
            }

            return totalBytesWritten;
        }

        /// <summary>
        /// Creates the buffer and writer that ProcessXmlReader writes through. Fragment conformance
        /// lets the writer accept a subtree or bare text without a single document root.
        /// </summary>
        public override void Init( uint maxBytesToParcel )
        {
            base._maxBytesInParcel = maxBytesToParcel;
            if ( _xReader != null )
            {
                System.Xml.XmlWriterSettings xWriteSettings = new System.Xml.XmlWriterSettings();
                xWriteSettings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
                xWriteSettings.Encoding = System.Text.UTF8Encoding.UTF8;

                _xmlReaderBuffer = new System.Text.StringBuilder( this.MaxCharactersInParcel );
                _xWriter = System.Xml.XmlWriter.Create( _xmlReaderBuffer, xWriteSettings );

                // A reader that has not been read yet (NodeType None) copies everything; one
                // already positioned on a node copies only that node's subtree.
                _xmlDepth = ( _xReader.NodeType == System.Xml.XmlNodeType.None ) ? -1 : _xReader.Depth;
                _needToReadMoreXmlData = true;
            }
        }

        /// <summary>
        /// Returns 0 with moreData false only when the reader is exhausted and the buffer is empty.
        /// Otherwise it refills the buffer if needed and sends one slice.
        /// </summary>
        public override uint GenerateXmlContent( out bool moreData, ParcelWriter writer, bool isInLine )
        {
            // No more data in XmlReader
            if ( !this.MoreXmlReaderData && _needToReadMoreXmlData )
            {
                moreData = false;
                return 0;
            }

            // Check for more data in XmlReader
            if ( _needToReadMoreXmlData )
            {
                ProcessXmlReader();
            }

            // Read data to send to Host
            uint totalBytesWritten = GetXmlContentToSend( writer );
            // Text still held in the buffer counts as more data even when the reader is at EOF.
            moreData = this.MoreXmlReaderData || !_needToReadMoreXmlData;

            return totalBytesWritten;
        }

        /// <summary>
        /// Nothing is rewound, so after a reset the handler keeps reading from the reader's current
        /// node.
        /// </summary>
        public override void Reset()
        {
            // nothing to do
        }
    }

    /// <summary>
    /// Streams a TextReader. It skips _offset characters on the first parcel and stops after _size
    /// characters, or at end of input when _size is 0.
    /// </summary>
    internal sealed class XmlDataHandlerForTextReader : XmlDataHandler
    {
        private TextReader _xTextReader;
        private char[] _textReaderBuffer;

        #region CTors

        public XmlDataHandlerForTextReader( TextReader xTextReader, int offset, int size )
            : base( offset, size )
        {
            _xTextReader = xTextReader;
        }

        #endregion

        #region Abstract and virtual methods of base class
        public override uint SizeOfValue
        {
            get { return (uint)_size; }
        }

        public override void Init( uint maxBytesInParcel )
        {
            _maxBytesInParcel = maxBytesInParcel;
            // Sized to MaxCharactersInParcel, which is never smaller than PossibleCharsToBuffer,
            // so every Read fits in it.
            _textReaderBuffer = new char[_maxBytesInParcel / UNICODE_EXPORT_WIDTH];
        }

        public override uint GenerateXmlContent( out bool moreData, ParcelWriter writer, bool isInLine )
        {
            uint totalBytesWritten = 0;
            moreData = true;

            int maxCharsPossible = (int)PossibleCharsToBuffer;
            // Example: with _size 1000, 900 already written and a 248-character budget, only 100
            // more characters are read.
            if ( ( _size != 0 ) && ( _totalCharsWritten + maxCharsPossible > _size ) )
            {
                // It means there are last few characters to be read from text reader
                maxCharsPossible = ( _size - _totalCharsWritten );
            }

            if ( isInLine )
            {
                // If the worst-case UTF-8 size of the chunk does not fit the current parcel,
                // nothing is read. The method returns 0 with moreData still true and _firstParcel
                // unchanged, so a retry in a new parcel still has the offset skip and length
                // position pending.
                if ( ParcelWriter.GetMaxByteCount( maxCharsPossible, UTF8Encoding.UTF8 ) > writer.AvailableBytes )
                {
                    return 0; // No room in the Parcel; It means this row can't be sent, so data is returned only by bytes we sent.
                }
            }

            // Skip the initial position to start reading from.
            if ( _firstParcel && ( _offset > 0 ) )
            {
                // Happens only on the first parcel and only after the room check, so the skip is
                // done once even when the first attempt found no room.
                TeraTypeLobUtilities.SkipPositionInTextReader( _xTextReader, _offset );
            }

            int charCountRead = _xTextReader.Read( _textReaderBuffer, 0, maxCharsPossible );

            if ( charCountRead > 0 )
            {
                if ( isInLine )
                {
                    if ( _firstParcel )
                    {
                        // Records where the value starts, so its length can be written there once
                        // the total is known.
                        _positionOfLobLengthInParcelWriter = writer.Position;
                        totalBytesWritten += writer.WriteInLineClob( _textReaderBuffer, 0, charCountRead, false, _utf8Encoding );
                    }
                    else
                    {
                        totalBytesWritten += writer.WriteChars( _textReaderBuffer, 0, charCountRead, _utf8Encoding );
                    }
                }
                else
                {
                    // Deferred values are written through WriteChars with no length position
                    // recorded.
                    totalBytesWritten = writer.WriteChars( _textReaderBuffer, 0, charCountRead, _utf8Encoding );
                }
                _totalCharsWritten += charCountRead;
            }

            _totalBytesWritten += totalBytesWritten;

            // Either EOF or total chars equals total chars to be read.
            if ( ( charCountRead < maxCharsPossible ) || ( _totalCharsWritten == _size ) )
            {
                // Fill LOB length for In-Line LOB data.
                moreData = false;
                // A read shorter than requested means end of input, and reaching _size means the
                // requested count is done. If the last read filled the buffer exactly at end of
                // input, the end is found by the next call, which reads 0 characters.
                if ( isInLine )
                {
                    // Nothing was ever written, so no length position was recorded; a zero length
                    // is written at the current position instead.
                    if ( _totalBytesWritten == 0 )
                    {
                        writer.WriteInLineLOBLength( 0 );
                    }
                    else
                    {
                        // Current position is where next value will be written.
                        uint presentPos = writer.Position;
                        // Example: 500 bytes of text plus the 8 counted with the first chunk gives
                        // a total of 508, so 500 is written at the saved position.
                        writer.Position = _positionOfLobLengthInParcelWriter;

                        // All LOB length are in bytes. _totalLobLength includes LOB terminator string, so we shouldn't count that now.
                        writer.WriteInLineLOBLength( _totalBytesWritten - XmlDataHandlerForString.BYTES_FOR_LOB_LENGTH );

                        // Reset the current position to proceed writing next row/parcels.
                        writer.Position = presentPos;
                    }
                }
            }

            // Cleared even after a zero-character read, so later calls never skip the offset
            // again.
            _firstParcel = false;
            return totalBytesWritten;
        }

        /// <summary>
        /// Counters and _firstParcel are kept, so calling Reset does not restart the value.
        /// </summary>
        public override void Reset()
        {
            // Nothing to do
        }

        #endregion
    }

    /// <summary>
    /// Sends a slice of a char array that starts at _offset and is _sizeOfCharArray characters
    /// long. The slice can be replayed from the start through Reset.
    /// </summary>
    internal class XmlDataHandlerForCharArray : XmlDataHandler
    {
        private char[] _xCharArray;
        private int _inputPosition;
        private int _sizeOfCharArray;

        #region CTors
        public XmlDataHandlerForCharArray( char[] xCharArray, int offset, int size )
            : base( offset, size )
        {
            _xCharArray = xCharArray;
            // A size of 0, or one larger than the array, means the rest of the array from the
            // offset is sent.
            if ( size == 0 )
            {
                // Example: a 10-character array with offset 3 sends 7 characters when size is 0 or
                // 20, and 5 characters when size is 5.
                _sizeOfCharArray = xCharArray.Length - offset;
            }
            else if ( size > xCharArray.Length )
            {
                _sizeOfCharArray = xCharArray.Length - offset;
            }
            else
            {
                _sizeOfCharArray = size;
            }
        }
        #endregion

        #region Abstract and virtual methods of base class
        public override uint SizeOfValue
        {
            get { return (uint)_sizeOfCharArray; }
        }

        public override void Init( uint maxBufferLength )
        {
            _maxBytesInParcel = maxBufferLength;
        }

        public override uint GenerateXmlContent( out bool moreData, ParcelWriter writer, bool isInLine )
        {
            uint totalBytesWritten = 0;
            int maxCharsPossible = (int)this.PossibleCharsToBuffer;

            // Entered when the whole slice has already been sent, or when it was empty from the
            // start.
            if ( _totalCharsWritten >= SizeOfValue )
            {
                // An empty in-line value still needs its length field, so a zero length is written
                // once and counted.
                if ( isInLine && _firstParcel && _totalCharsWritten == 0 )
                {
                    totalBytesWritten = writer.WriteInLineLOBLength( 0 );
                    _totalBytesWritten += totalBytesWritten;
                    _firstParcel = false;
                }
                moreData = false;
                return totalBytesWritten;
            }

            // Example: with SizeOfValue 600 and a 1000-byte parcel, the first chunk sends 248
            // characters (992 bytes free after the reservation), the next sends 250, and the last
            // sends 102.
            int leftOverCharsToBeRead = (int)SizeOfValue - _totalCharsWritten;
            if ( leftOverCharsToBeRead < maxCharsPossible )
            {
                maxCharsPossible = leftOverCharsToBeRead;
            }

            moreData = true;
            if ( _firstParcel )
            {
                // Reset sets _firstParcel again, so a replay starts from the offset.
                _inputPosition = _offset;
            }

            if ( isInLine )
            {
                // Returns before _firstParcel is cleared, so a retry still starts at the offset
                // and records the length position.
                if ( ParcelWriter.GetMaxByteCount( maxCharsPossible, _utf8Encoding ) > writer.AvailableBytes )
                {
                    return 0; // No room in the Parcel; It means this row can't be sent, so data is returned only by bytes we sent.
                }

                if ( _firstParcel )
                {
                    _positionOfLobLengthInParcelWriter = writer.Position;
                    totalBytesWritten += writer.WriteInLineClob( _xCharArray, _inputPosition, maxCharsPossible, false, Utf8Encoding );
                }
                else
                {
                    totalBytesWritten += writer.WriteChars( _xCharArray, _inputPosition, maxCharsPossible, Utf8Encoding );
                }
            }
            else
            {
                totalBytesWritten += writer.WriteChars( _xCharArray, _inputPosition, maxCharsPossible, Utf8Encoding );
            }

            _firstParcel = false;
            _inputPosition += maxCharsPossible;
            _totalCharsWritten += maxCharsPossible;
            _totalBytesWritten += totalBytesWritten;

            // The final chunk patches the length as the total bytes minus the eight counted with
            // the first chunk.
            if ( _totalCharsWritten == SizeOfValue )
            {
                moreData = false;
                if ( isInLine )
                {
                    // Current position is where next value will be written.
                    uint presentPos = writer.Position;
                    writer.Position = _positionOfLobLengthInParcelWriter;

                    // All LOB length are in bytes. _totalLobLength includes LOB terminator string, so we shouldn't count that now.
                    // WriteInlineLoblength doesn't return bytes written as change the position back to end of buffer
                    writer.WriteInLineLOBLength( _totalBytesWritten - XmlDataHandlerForString.BYTES_FOR_LOB_LENGTH );

                    // Reset the current position to proceed writing next row/parcels.
                    writer.Position = presentPos;
                }
            }

            return totalBytesWritten;
        }

        /// <summary>
        /// Makes the next GenerateXmlContent resend the whole slice from the offset, recording a
        /// fresh length position for in-line use.
        /// </summary>
        public override void Reset()
        {
            _totalCharsWritten = 0;
            _totalBytesWritten = 0;
            _firstParcel = true;
        }

        #endregion
    }

    /// <summary>
    /// Uses the same chunking and in-line length handling as the char-array handler, but reads from
    /// a string through the string-based writer calls.
    /// </summary>
    internal sealed class XmlDataHandlerForString : XmlDataHandler
    {
        private string _xString;
        private int _inputPosition;
        private int _sizeOfString;

        #region CTors

        /// <summary>
        /// Example: "abcdef" with offset 2 sends 4 characters when size is 0 or 10, and 3
        /// characters when size is 3.
        /// </summary>
        public XmlDataHandlerForString( string xString, int offset, int size )
            : base( offset, size )
        {
            _xString = xString;
            // As with the char array, size 0 or an oversized size means the rest of the string from the offset.
            if ( size == 0 || size > xString.Length )
            {
                _sizeOfString = _xString.Length - offset;
            }
            else
            {
                _sizeOfString = size;
            }
        }
        #endregion

        #region Abstract and virtual methods of base class
        public override uint SizeOfValue
        {
            get { return (uint)_sizeOfString; }
        }

        public override void Init( uint maxBytesInParcel )
        {
            _maxBytesInParcel = maxBytesInParcel;
        }

        public override uint GenerateXmlContent( out bool moreData, ParcelWriter writer, bool isInLine )
        {
            uint totalBytesWritten = 0;
            int maxCharsPossible = (int)this.PossibleCharsToBuffer;

            // An empty value sent in-line gets a single zero length; any later call just reports
            // no more data.
            if ( _totalCharsWritten >= SizeOfValue )
            {
                if ( isInLine && _firstParcel && _totalCharsWritten == 0 )
                {
                    totalBytesWritten = writer.WriteInLineLOBLength( 0 );
                    _totalBytesWritten += totalBytesWritten;
                    _firstParcel = false;
                }
                moreData = false;
                return totalBytesWritten;
            }

            int leftOverCharsToBeRead = (int)SizeOfValue - _totalCharsWritten;
            if ( leftOverCharsToBeRead < maxCharsPossible )
            {
                maxCharsPossible = leftOverCharsToBeRead;
            }

            moreData = true;
            if ( _firstParcel )
            {
                _inputPosition = _offset;
            }

            if ( isInLine )
            {
                // With no room, the method returns 0 before advancing anything, leaving the
                // first-parcel state in place for the retry.
                if ( ParcelWriter.GetMaxByteCount( maxCharsPossible, _utf8Encoding ) > writer.AvailableBytes )
                {
                    return 0; // No room in the Parcel; It means this row can't be sent, so data is returned only by bytes we sent.
                }

                if ( _firstParcel )
                {
                    _positionOfLobLengthInParcelWriter = writer.Position;
                    totalBytesWritten += writer.WriteInLineClob( _xString, _inputPosition, maxCharsPossible, Utf8Encoding );
                }
                else
                {
                    totalBytesWritten += writer.WriteString( _xString, _inputPosition, maxCharsPossible, Utf8Encoding );
                }
            }
            else
            {
                totalBytesWritten += writer.WriteString( _xString, _inputPosition, maxCharsPossible, Utf8Encoding );
            }

            _firstParcel = false;
            _inputPosition += maxCharsPossible;
            _totalCharsWritten += maxCharsPossible;
            _totalBytesWritten += totalBytesWritten;

            // Example: 300 ASCII characters sent in-line in two chunks are counted as 308 bytes,
            // so 300 is written as the length.
            if ( _totalCharsWritten == SizeOfValue )
            {
                moreData = false;
                if ( isInLine )
                {
                    // Current position is where next value will be written.
                    uint presentPos = writer.Position;
                    writer.Position = _positionOfLobLengthInParcelWriter;

                    // All LOB length are in bytes. _totalLobLength includes LOB terminator string, so we shouldn't count that now.
                    // WriteInlineLoblength doesn't return bytes written as change the position back to end of buffer
                    writer.WriteInLineLOBLength( _totalBytesWritten - BYTES_FOR_LOB_LENGTH );

                    // Reset the current position to proceed writing next row/parcels.
                    writer.Position = presentPos;
                }
            }
            return totalBytesWritten;
        }

        /// <summary>
        /// Restoring _firstParcel and clearing both totals makes the next call start again from the
        /// offset.
        /// </summary>
        public override void Reset()
        {
            _totalCharsWritten = 0;
            _totalBytesWritten = 0;
            _firstParcel = true;
        }
        #endregion
    }
}
