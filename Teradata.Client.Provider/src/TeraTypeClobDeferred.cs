using System;
using System.IO;
using System.Data;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Streams a CLOB parameter to the server in parcel-sized chunks from a string, a char array or
    /// a TextReader. Strings and char arrays can be resent from _offset after Reset; a TextReader
    /// is read forward once, so it cannot be redriven.
    /// </summary>
    internal class TeraTypeClobDeferred : TeraTypeDeferred
    {
        public TeraTypeClobDeferred(
            object value, 
            int offset, 
            int size,
            bool sizeInBytes, 
            bool nullable,
            ParameterDirection direction,
            WpSessionContext sessionContext)
            : base(nullable, direction)
        {
            // The offset is checked before the null check, so a negative offset throws even when
            // the value is null.
            if (offset < 0)
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("offset"));
            if (null == value)
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("NullSpecifiedAsLobParameter")));

            _isRedriveable = true;
            _sizeInBytes = sizeInBytes;
            this.SessionContext = sessionContext;

            // A DBNull value keeps the caller's size but sets no data kind and no offset, so
            // WriteDeferred would reach its default branch if it were called for a null value.
            if (value is DBNull)
            {
                this.IsNull = true;
                _size = (ulong)size;
            }
            else
            {
                var netType = value.GetType();

                this.IsNull = false;
                _size = (ulong)size;
                _offset = offset;

                if (typeof(string) == netType)
                {
                    string sValue = value as string;
                    // An offset equal to the length is allowed and leaves nothing to send. Only an
                    // offset past the end is rejected.
                    if(offset > sValue.Length)
                    {
                        throw UtlTrace.TraceException(new TdException("InvalidOffset"));
                    }

                    // A size of zero means "send the whole value", so it is replaced by the full
                    // length. The full length still counts from the start of the value, not from
                    // the offset.
                    if (0 == this._size)
                        _size = (ulong)sValue.Length;

                    this.TypeOfLobValueData = TypeOfLobData.String;
                }
                else if (typeof(char[]) == netType)
                {
                    char[] cValue = value as char[];
                    if (_offset > cValue.Length)
                    {
                        throw UtlTrace.TraceException(new TdException("InvalidOffset"));
                    }

                    if (0 == _size)
                        _size = (ulong)cValue.Length;

                    this.TypeOfLobValueData = TypeOfLobData.CharArray;
                }
                else if (netType.BaseType == typeof(TextReader))
                {
                    // skip the offset amount
                    TeraTypeLobUtilities.SkipPositionInTextReader((TextReader)value, offset);
                    // The reader has already been moved past the offset, so _offset is reset to 0.
                    // That way Initialize does not skip the same characters a second time.
                    this.TypeOfLobValueData = TypeOfLobData.TextReader;
                    _isRedriveable = false;
                    _offset = 0;
                }
                else
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", TeraType.ClobDeferred.ToString())));
                }

            }
            // For a TextReader this is still the caller's offset, but WriteTextReader never reads
            // _bufferPosition, so the value has no effect there.
            _bufferPosition = offset;
            _value = value;
        }

        private TeraTypeClobDeferred() : base(true, ParameterDirection.Input) { }

        /// <summary>
        /// Rewinds the write counters so the value can be sent again from the start offset. Only
        /// string and char array sources can be replayed this way.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            _totalCharactersWritten = 0;
            _totalBytesWritten = 0;
            _bufferPosition = _offset;
        }
        //
        // Summary:
        //     When overridden in a derived class, indicates whether the parameter value is
        //     large object data (BLOB or CLOB).
        //
        // Returns:
        //     True if we are large object data, false if not.
        public override bool IsLob { get { return true; } }
        /// <summary>
        /// Starts the LOB state machine at the UID step. The 4-byte length set here is what the UID
        /// step writes before any data goes out.
        /// </summary>
        public override void BeginWrite(ParcelWriter writer)
        {
            this._state = LOB_STATE.WRITE_UID;
            this.CurrentLength = 0;
            // 2097088000 is the largest CLOB size used throughout this file. WriteTextReader also
            // treats it as the size when _size is 0.
            this.MaxByteLength = 2097088000UL;
            this.ActualByteLength = 4UL;
            this.BytesRemaining = 4UL;
        }
        //
        // Summary:
        //     When overridden in a derived class, gets the TD type index.
        //
        // Returns:
        //     Teradata.Client.Provider.TeraType instance
        public override TeraType TeraType
        {
            get
            {
                if (this.IsNullable)
                    return TeraType.ClobDeferredNull;
                else
                    return TeraType.ClobDeferred;
            }
        }
        //
        // Summary:
        //     Gets the size of our data.
        //
        // Returns:
        //     Length in bytes.
        public override ulong Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }
        //
        // Summary:
        //     When overridden in a derived class, gets the native .Net data type.
        //
        // Returns:
        //     Type object
        public override Type NetType { get { return typeof(char[]); } }
        //
        // Summary:
        //     When overridden in a derived class, gets the Teradata data type.
        //
        // Returns:
        //     System.Type instance
        public override TdType TdType { get { return TdType.Clob; } }
        //
        // Summary:
        //     When overridden in a derived class, gets the Teradata data type name.
        //
        // Returns:
        //     A String object
        public override string TdTypeName { get { return TdType.Clob.ToString(); } }
        //
        // Summary:
        //     Write our data as deferred Lob. This is only executed by the TeraEngine if the
        //     LOB data is NOT defined as a locator.
        //
        // Returns:
        //     unit representing the number bytes written
        public override uint WriteDeferred(ParcelWriter writer)
        {
            uint bytesWrittenToParcel = 0;
            switch(TypeOfLobValueData)
            {
                case TypeOfLobData.String:
                case TypeOfLobData.CharArray:
                    bytesWrittenToParcel = WriteStringOrChars(writer);
                    break;
                case TypeOfLobData.TextReader:
                    bytesWrittenToParcel = WriteTextReader(writer);
                    break;
                default:
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdXmlInvalidParameterType", "TdXml")));
            }

            _firstParcel = false;
            return bytesWrittenToParcel;
        }

        /// <summary>
        /// This must run before the first WriteDeferred, because it sets the chunk limit and
        /// allocates the reader buffer. When size is in bytes, the limit counts bytes, not
        /// characters.
        /// </summary>
        public override void InitializeParameter(ParcelWriter writer)
        {
            _firstParcel = true;
            // we can only fill _maxCharactersToWrite chars in the parcel.
            // _maxCharactersToWrite = totalBytesAvailable / export width
            // totalBytesAvailable = parcelsize - tdliHeader - byteOrderIndicator - maxcharactersToWrite
            // parcelsize = 64K - 16
            // lobtdliHeader = 5 bytes
            // byte order indicator = 3 bytes
            // maxcharactersToWrite = 2 bytes
            // total header bytes = 5+3+2 = 10
            // totalBytesAvailable = 64K-26 = 65510
            _maxCharactersToWrite = _sizeInBytes ? _maxBytesCanBeWritten : _maxBytesCanBeWritten / writer.ExportWidth;
            if (_value is TextReader)
            {
                // If the value passed in is a textReader, then we will read a buffers worth of characters
                // upto _maxCharactersToWrite, and store it in this array at a time.
                _bufferForReader = new char[_maxCharactersToWrite];
            }

        }
        public override void Reset()
        {
            this._state = LOB_STATE.WRITE_UID;
            this.Initialize();
        }
        //
        // Summary:
        //     When overridden in a derived class gets/sets whether we can send another buffer
        //     of data.
        //
        // Returns:
        //     True if we are Redriveable
        public override bool IsRedriveable { get { return _isRedriveable; } }

        /// <summary>
        /// Returns how many characters fit in the next parcel when size is given in characters. It
        /// sets moreToWrite when the value or the size limit has data left after this chunk.
        /// </summary>
        public int MaxCharactersToParcel(ParcelWriter writer, ref bool moreToWrite)
        {
            // assume the header will contain 8 bytes
            uint paramHeaderCharLength = (uint)Math.Ceiling((decimal)8 / (decimal)writer.ExportWidth);

            // max number of characters to parcel minus the possible width of paramheader
            int possibleCharsToParcel = (int)_maxCharactersToWrite - (_firstParcel ? (int)paramHeaderCharLength : 0);

            // check for empty value
            int currentValueLength = TypeOfLobData.String == TypeOfLobValueData ? ((string)_value).Length : ((char[])_value).Length;
            if (0 == currentValueLength)
                return 0;

            // remaining data not written
            var dataWrittenRemaining = _size - _totalCharactersWritten;

            // possible chars is less than value length and we havent written out the whole thing above
            if (((currentValueLength - _bufferPosition) > possibleCharsToParcel) &&
                    dataWrittenRemaining > (ulong)possibleCharsToParcel)
            {
                moreToWrite = true;
                return possibleCharsToParcel;
            }
            else if ((ulong)(currentValueLength - _bufferPosition) > dataWrittenRemaining)
            {
                // possible to write is less than what we have but we're only allowed to write dataWrittenRemaining
                moreToWrite = true;
                return (int)dataWrittenRemaining;
            }
            else
                return currentValueLength - _bufferPosition;

        }

        /// <summary>
        /// Bytes available to the byte-sized path. On the first parcel, 8 bytes are subtracted for
        /// the header.
        /// </summary>
        private uint PossibleBytesToBuffer { get { return MaxBytesCanBeWritten - (uint)(_firstParcel ? 8 : 0); } }


        #region Private Methods

        /// <summary>
        /// Writes the next chunk from a string or char array and advances the position by the
        /// number of characters actually written.
        /// </summary>
        private uint WriteStringOrChars(ParcelWriter writer)
        {
            uint totalBytesWrittenToParcel = 0;
            uint possibleBytesToBuffer = PossibleBytesToBuffer;
            // Integer division rounds the character count down. A partly filled multibyte
            // character therefore never overflows the byte budget.
            ulong possibleCharsToBuffer = possibleBytesToBuffer / writer.ExportWidth;

            // TD-205244 Fix - Need to calculate the maxchars to write
            int charsToWrite = 0;
            ulong dataInByteBufferRemaining = 0;
            int currentValueLength = TypeOfLobValueData == TypeOfLobData.String ? ((string)_value).Length : ((char[])_value).Length;
            bool moreToWrite = false;
            // When size is in bytes, the remaining byte count is the smaller of the encoded value
            // length and _size, minus what has already been sent.
            if (_sizeInBytes)
            {
                ulong totalBytesToWrite = (ulong)currentValueLength * writer.ExportWidth;

                // Based on the header presence calculate the remaining bytes to write
                dataInByteBufferRemaining = ((totalBytesToWrite < _size) ? totalBytesToWrite : _size)
                                               - _totalBytesWritten;
                // If everything left fits, charsToWrite stays 0, and the byte-limited branch below
                // writes exactly dataInByteBufferRemaining bytes.
                if (dataInByteBufferRemaining > possibleBytesToBuffer)
                {
                    // More than we can parcel in one shot, need to set some stuff up
                    // _bufferPosition is our position in the atttribute regardless of bytes/chars
                    charsToWrite = (int)possibleCharsToBuffer;
                    moreToWrite = true;  // Explicitly set it to true
                }

            }
            else
            {
                charsToWrite = MaxCharactersToParcel(writer, ref moreToWrite);
            }

            // If this is true, we need to partially write out the last character if it is multibyte.
            if (charsToWrite != 0)
            {
                if (TypeOfLobValueData == TypeOfLobData.String)
                {
                    char lastChar = ((string)_value)[_bufferPosition + charsToWrite - 1];
                    charsToWrite = AdjustForHighSurrogate(
                        moreToWrite,
                        lastChar,
                        charsToWrite);
                    totalBytesWrittenToParcel = writer.WriteString((string)_value, _bufferPosition, charsToWrite);
                }
                else
                {
                    char lastChar = ((char[])_value)[_bufferPosition + charsToWrite - 1];
                    charsToWrite = AdjustForHighSurrogate(
                        moreToWrite,
                        lastChar,
                        charsToWrite);
                    totalBytesWrittenToParcel = writer.WriteChars((char[])_value, _bufferPosition, charsToWrite);
                }
                _totalCharactersWritten += (uint)charsToWrite;
                _bufferPosition += charsToWrite;
            }
            else
            {
                // This writer overload stops at a byte budget and reports how many characters it
                // used. The position advances by that count, not by the byte count.
                ulong charsWrittenToParcel;
                if (TypeOfLobValueData == TypeOfLobData.String)
                {
                    totalBytesWrittenToParcel = writer.WriteString((string)_value, _bufferPosition, (int)dataInByteBufferRemaining, out charsWrittenToParcel);
                }
                else
                {
                    totalBytesWrittenToParcel = writer.WriteChars((char[])_value, _bufferPosition, (int)dataInByteBufferRemaining, out charsWrittenToParcel);
                }
                _totalCharactersWritten += (uint)charsWrittenToParcel;
                _bufferPosition += (int)charsWrittenToParcel;
                dataInByteBufferRemaining = 0;
            }

            _totalBytesWritten += totalBytesWrittenToParcel;

            // yes i know, i know. but when T_SIZE is actually 0, we send up _size = 2097088000 not 0, but we
            // dont want to end up sending more than the actual string so account for these two cases seperately
            if (((currentValueLength - _bufferPosition) <= 0) || (((uint)_size <= _totalCharactersWritten) || (_sizeInBytes && dataInByteBufferRemaining == 0)))
                _state = LOB_STATE.NO_MORE_DATA;

            return totalBytesWrittenToParcel;
        }

        /// <summary>
        /// Fills a parcel from the reader. Since the reader cannot be rewound, a high surrogate at
        /// the end of a chunk is held in SavedHighSurrogate and sent first in the next parcel.
        /// </summary>
        private uint WriteTextReader(ParcelWriter writer)
        {
            // Box Type B
            TextReader reader = _value as TextReader;

            // if this is the first parcel, need bytelength + charlength in header
            uint paramHeaderCharLength = _sizeInBytes ? 8u : (uint)Math.Ceiling((decimal)8 / (decimal)writer.ExportWidth);
            
            // Take one space for the values identifier.
            // _maxCharactersToWrite is actually maxbytestowrite, so we've already removed the -2 
            // for length at this point
            uint charsPossibleTotalUQ = _maxCharactersToWrite - 1 - (uint)(_firstParcel ? paramHeaderCharLength : 0);

            // Take remaining length for future writes.
            uint totalCharactersWritten = 0;
            int charsPossibleUQuad;
            ulong dataInByteBufferRemaining = 0;
            // For a byte-sized limit, each read is capped by the bytes still allowed. The
            // character-sized path is used instead when _size is 0.
            if (0 != _size && _sizeInBytes)
            {
                dataInByteBufferRemaining = _size - _totalBytesWritten;

// remianing in buffer
                charsPossibleUQuad = (int)(dataInByteBufferRemaining > charsPossibleTotalUQ ? charsPossibleTotalUQ : dataInByteBufferRemaining);
            }
            else
            {
                // _totalCharactersWritten = size
                totalCharactersWritten = 0 == _size ? 2097088000u : (uint)_size;
                uint dataInBufferRemaining = totalCharactersWritten - _totalCharactersWritten;
                charsPossibleUQuad = (int)(dataInBufferRemaining > charsPossibleTotalUQ ? charsPossibleTotalUQ : dataInBufferRemaining);
            }

            int charsRead;
            // A carried-over high surrogate fills slot 0, and the read starts at slot 1. The extra
            // character is added back into charsRead.
            if (0 != SavedHighSurrogate)
            {
                _bufferForReader[0] = SavedHighSurrogate;
                charsRead = reader.Read(_bufferForReader, 1, charsPossibleUQuad) + 1;
                SavedHighSurrogate = '\0';
            }
            else
                charsRead = reader.Read(_bufferForReader, 0, charsPossibleUQuad);

            // A short read means the reader is exhausted. An equal or larger count assumes more
            // may follow.
            bool moreToWrite = charsPossibleUQuad <= charsRead;  // If we read less characters than we wanted, it means there is nothing more to write for this parameter.

            // Write these characters to the writer buffer.
            uint bytesWrittenToParcel = 0;
            if (0 < charsRead)
            {
                charsPossibleUQuad = AdjustForHighSurrogate(
                        moreToWrite,
                        _bufferForReader[charsRead - 1],
                        charsRead);
                bytesWrittenToParcel = writer.WriteChars(_bufferForReader, 0, charsPossibleUQuad);
                _totalBytesWritten += bytesWrittenToParcel;
                _totalCharactersWritten += (uint)charsPossibleUQuad;
            }

            // Stops when the reader is exhausted, the character cap is reached, or the byte budget
            // is used up.
            if (!moreToWrite || ((
                /* Size is as array size */
                !_sizeInBytes && (_totalCharactersWritten == totalCharactersWritten)) ||
                (_sizeInBytes && charsPossibleUQuad == (int)dataInByteBufferRemaining)))
            {
                _state = LOB_STATE.NO_MORE_DATA;
            }

            return bytesWrittenToParcel;
        }
        #endregion

        #region Privates

        private uint _maxCharactersToWrite;
        private char[] _bufferForReader;
        private uint _totalCharactersWritten;
        private bool _isRedriveable;
        private bool _sizeInBytes;
        private uint _totalBytesWritten;
        #endregion
    }
}
