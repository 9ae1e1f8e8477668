using System;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// A read-only, forward-only stream over the bytes of a LOB value (BLOB, CLOB, XML or JSON).
    /// </summary>
    /// <remarks>
    /// <para>There are two sources:</para>
    /// <list type="bullet">
    /// <item><description>An inline LOB column of the current row of a <see cref="TdDataReader"/>
    /// (SequentialAccess): the bytes are read from the response as it arrives. The reader
    /// disposes the stream when it moves to another row.</description></item>
    /// <item><description>A LOB locator: the value is asked from the database with a request
    /// <c>SELECT ?</c> that passes the locator as its parameter; the value comes back inline and is
    /// read forward as it arrives. Reading at an offset before the current position sends the
    /// request again; an offset past it skips the bytes in between.</description></item>
    /// </list>
    /// <para>Character reads decode the bytes with the encoding of the value: UTF-8 for XML, the
    /// session character set for CLOB and JSON.</para>
    /// </remarks>
    public sealed class TdStream : Stream
    {
        #region Constants

        // The request that returns the value of a locator inline.
        private const string SelectLocatorValueStmt = "SELECT ?;";

        // The requests that return the length of the value of a locator.
        private const string SelectBlobLengthStmt = "SELECT BYTES(?);";
        private const string SelectCharacterLengthStmt = "SELECT CHARACTER_LENGTH(?);";

        private const int DecodeBufferSize = 8192;

        private const string ComponentName = "TdStream";

        #endregion

        #region Fields

        private static int s_objectId;
        private int _objectId;

        // Inline source
        private readonly TdDataReader _inlineReader;
        private readonly int _ordinal;

        // Locator source
        private TdConnection _connection;
        private TeraTypeLobLocator _locator;
        private TdCommand _locatorCommand;
        private TdDataReader _locatorReader;
        private long _length = -1;

        // Byte position in the value of the next byte to read
        private long _position;
        private bool _endOfData;
        private bool _disposed;

        // Character reads
        private Encoding _encoding;
        private Decoder _decoder;
        private byte[] _byteBuffer;
        private char[] _charBuffer;
        private int _charBufferStart;
        private int _charBufferCount;
        private long _charPosition;

        #endregion

        #region Constructors

        /// <summary>
        /// A stream over the inline LOB column of the reader's current row.
        /// </summary>
        internal TdStream(TdDataReader reader, int ordinal)
        {
            _inlineReader = reader;
            _ordinal = ordinal;
        }

        /// <summary>
        /// A stream for a locator that is given later, to <see cref="OpenAsync"/>.
        /// </summary>
        internal TdStream(TdConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// A stream over the value of the locator. The value is asked for at the first read.
        /// </summary>
        internal TdStream(TdConnection connection, TeraTypeLobLocator locator)
        {
            _connection = connection;
            _locator = locator;
        }

        #endregion

        #region Stream

        public override bool CanRead
        {
            get { return !_disposed; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// The length of the value in bytes. For a locator of a character value it is not known
        /// in bytes and NotSupportedException is thrown.
        /// </summary>
        public override long Length
        {
            get
            {
                AssertNotDisposed();
                if (_inlineReader != null)
                {
                    return (long)_inlineReader.GetTeraType((uint)_ordinal).ActualByteLength;
                }

                if (_length < 0)
                {
                    if (!(_locator is TeraTypeBlobLocator))
                    {
                        throw UtlTrace.TraceException(new NotSupportedException(StringTable.Instance.GetString("TdStreamNotSupportSeeking")));
                    }
                    _length = QueryLength(SelectBlobLengthStmt);
                }
                return _length;
            }
        }

        /// <summary>
        /// The number of bytes read so far. It cannot be set: the stream does not seek.
        /// </summary>
        public override long Position
        {
            get
            {
                AssertNotDisposed();
                return _position;
            }
            set
            {
                throw UtlTrace.TraceException(new NotSupportedException(StringTable.Instance.GetString("TdStreamNotSupportSeeking")));
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            ValidateBuffer(buffer, offset, count);
            return (int)Read(_position, buffer, offset, count);
        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            ValidateBuffer(buffer, offset, count);
            AssertNotDisposed();
            cancellationToken.ThrowIfCancellationRequested();

            if (_inlineReader == null)
            {
                if (_locatorReader == null)
                {
                    await OpenLocatorReaderAsync(cancellationToken).ConfigureAwait(false);
                }
            }

            if (_endOfData || count == 0)
            {
                return 0;
            }

            TdDataReader reader = _inlineReader ?? _locatorReader;
            int ordinal = _inlineReader != null ? _ordinal : 0;
            long read = await reader.GetBytesInternalAsync(ordinal, _position, buffer, offset, count, cancellationToken).ConfigureAwait(false);
            Advance(read, count);
            return (int)read;
        }

        public override void Flush()
        {
            throw UtlTrace.TraceException(new NotSupportedException(StringTable.Instance.GetString("TdStreamNotSupportFlush")));
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw UtlTrace.TraceException(new NotSupportedException(StringTable.Instance.GetString("TdStreamNotSupportSeeking")));
        }

        public override void SetLength(long value)
        {
            throw UtlTrace.TraceException(new NotSupportedException(StringTable.Instance.GetString("TdStreamNotSupportWriting")));
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw UtlTrace.TraceException(new NotSupportedException(StringTable.Instance.GetString("TdStreamNotSupportWriting")));
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Lobs, ComponentName, "void Dispose(Boolean disposing)", ObjectId, "disposing={0}", disposing);
            try
            {
                if (disposing && !_disposed)
                {
                    CloseLocatorReader();
                    _connection = null;
                    _locator = null;
                }
                _disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Lobs, ComponentName, "void Dispose(Boolean disposing)", ObjectId, string.Empty);
        }

        #endregion

        #region Internal members

        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// The locator the stream reads, null for an inline stream.
        /// </summary>
        internal TeraTypeLobLocator Locator
        {
            get { return _locator; }
        }

        /// <summary>
        /// The encoding of the characters of the value.
        /// </summary>
        internal Encoding Encoding
        {
            get
            {
                if (_encoding == null)
                {
                    if (_locator is TeraTypeXmlLocator)
                    {
                        _encoding = new UTF8Encoding(false);
                    }
                    else
                    {
                        // Only locator streams decode characters; the reader decodes inline values
                        // itself.
                        AssertLocator();
                        _encoding = _connection.InternalConnection.SessionContext.Encoding;
                    }
                }
                return _encoding;
            }
        }

        /// <summary>
        /// The position, in characters, of the next character a character read returns.
        /// </summary>
        internal long CharPosition
        {
            get { return _charPosition; }
        }

        /// <summary>
        /// Sends the request for the value of the locator and waits for its first row.
        /// </summary>
        internal async Task OpenAsync(TeraTypeLobLocator locator, CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Lobs, ComponentName, "Task OpenAsync(TeraTypeLobLocator locator, CancellationToken cancellationToken)", ObjectId);
            AssertNotDisposed();
            CloseLocatorReader();
            _locator = locator;
            _encoding = null;
            ResetPositions();
            await OpenLocatorReaderAsync(cancellationToken).ConfigureAwait(false);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Lobs, ComponentName, "Task OpenAsync(TeraTypeLobLocator locator, CancellationToken cancellationToken)", ObjectId, string.Empty);
        }

        /// <summary>
        /// Reads up to length bytes of the value, starting at the byte fieldOffset, into the
        /// buffer. Returns the number of bytes read, 0 at the end of the value.
        /// </summary>
        internal long Read(long fieldOffset, byte[] buffer, int bufferOffset, int length)
        {
            AssertNotDisposed();
            if (fieldOffset < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(fieldOffset), StringTable.Instance.GetString("InvalidOffset")));
            }

            MoveTo(fieldOffset);
            // Character reads keep decoded characters ahead of the byte position; a byte read
            // makes them stale.
            _charBufferCount = 0;

            long total = 0;
            while (total < length && !_endOfData)
            {
                long read = ReadCore(buffer, bufferOffset + (int)total, length - (int)total);
                total += read;
            }
            return total;
        }

        /// <summary>
        /// Reads up to length characters of the value, starting at the character fieldOffset,
        /// into the buffer. Returns the number of characters read, 0 at the end of the value.
        /// </summary>
        internal long Read(long fieldOffset, char[] buffer, int bufferOffset, int length)
        {
            AssertNotDisposed();
            if (fieldOffset < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(fieldOffset), StringTable.Instance.GetString("InvalidOffset")));
            }

            if (fieldOffset < _charPosition)
            {
                Restart();
            }

            // Characters before the offset are decoded and dropped.
            while (_charPosition < fieldOffset)
            {
                if (!FillCharBuffer())
                {
                    return 0;
                }
                int skip = (int)Math.Min(_charBufferCount, fieldOffset - _charPosition);
                _charBufferStart += skip;
                _charBufferCount -= skip;
                _charPosition += skip;
            }

            long total = 0;
            while (total < length)
            {
                if (!FillCharBuffer())
                {
                    break;
                }
                int count = Math.Min(_charBufferCount, length - (int)total);
                Array.Copy(_charBuffer, _charBufferStart, buffer, bufferOffset + (int)total, count);
                _charBufferStart += count;
                _charBufferCount -= count;
                _charPosition += count;
                total += count;
            }
            return total;
        }

        /// <summary>
        /// The length of the value of a character locator, in characters.
        /// </summary>
        internal long GetCharacterLength()
        {
            AssertNotDisposed();
            return QueryLength(SelectCharacterLengthStmt);
        }

        /// <summary>
        /// Reads the rest of the value into an array.
        /// </summary>
        internal async Task<byte[]> GetValueAsync(CancellationToken cancellationToken)
        {
            using (MemoryStream value = new MemoryStream())
            {
                byte[] chunk = new byte[DecodeBufferSize * 8];
                int read;
                while ((read = await ReadAsync(chunk, 0, chunk.Length, cancellationToken).ConfigureAwait(false)) > 0)
                {
                    value.Write(chunk, 0, read);
                }
                return value.ToArray();
            }
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// One read from the source at the current position.
        /// </summary>
        private long ReadCore(byte[] buffer, int bufferOffset, int length)
        {
            if (_endOfData || length == 0)
            {
                return 0;
            }

            long read;
            if (_inlineReader != null)
            {
                read = _inlineReader.GetBytesInternal(_ordinal, _position, buffer, bufferOffset, length);
            }
            else
            {
                if (_locatorReader == null)
                {
                    OpenLocatorReader();
                }
                read = _endOfData ? 0 : _locatorReader.GetBytesInternal(0, _position, buffer, bufferOffset, length);
            }
            Advance(read, length);
            return read;
        }

        private void Advance(long read, int requested)
        {
            _position += read;
            // A source gives fewer bytes than asked only at the end of the value.
            if (read < requested)
            {
                _endOfData = true;
            }
        }

        /// <summary>
        /// Moves the byte position to the offset: backwards by asking for the value again,
        /// forwards by reading and dropping the bytes in between.
        /// </summary>
        private void MoveTo(long fieldOffset)
        {
            if (fieldOffset < _position)
            {
                Restart();
            }

            if (fieldOffset > _position)
            {
                byte[] skipBuffer = new byte[(int)Math.Min(DecodeBufferSize * 8, fieldOffset - _position)];
                while (_position < fieldOffset && !_endOfData)
                {
                    ReadCore(skipBuffer, 0, (int)Math.Min(skipBuffer.Length, fieldOffset - _position));
                }
            }
        }

        /// <summary>
        /// Starts reading the value from its first byte again. An inline value has gone by and
        /// cannot be read again.
        /// </summary>
        private void Restart()
        {
            if (_inlineReader != null)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderInvalidColumnOrdinalSequence")));
            }

            CloseLocatorReader();
            ResetPositions();
        }

        private void ResetPositions()
        {
            _position = 0;
            _endOfData = false;
            _decoder = null;
            _charBufferStart = 0;
            _charBufferCount = 0;
            _charPosition = 0;
        }

        /// <summary>
        /// Makes sure decoded characters are waiting; false at the end of the value.
        /// </summary>
        private bool FillCharBuffer()
        {
            if (_charBufferCount > 0)
            {
                return true;
            }

            if (_decoder == null)
            {
                _decoder = Encoding.GetDecoder();
                _byteBuffer = new byte[DecodeBufferSize];
                _charBuffer = new char[Encoding.GetMaxCharCount(DecodeBufferSize) + 2];
            }

            while (_charBufferCount == 0)
            {
                if (_endOfData)
                {
                    return false;
                }

                int read = (int)ReadCore(_byteBuffer, 0, _byteBuffer.Length);
                _charBufferStart = 0;
                // At the end of the value the decoder gives out what it still holds.
                _charBufferCount = _decoder.GetChars(_byteBuffer, 0, read, _charBuffer, 0, _endOfData);
            }
            return true;
        }

        private TdCommand CreateLocatorCommand(string stmt)
        {
            AssertLocator();
            // CreateCommand binds the command to the transaction the connection has open, if any.
            TdCommand command = _connection.CreateCommand();
            command.CommandText = stmt;
            command.Parameters.Add(new TdParameter(_locator));
            return command;
        }

        private void OpenLocatorReader()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Lobs, ComponentName, "void OpenLocatorReader()", ObjectId);
            _locatorCommand = CreateLocatorCommand(SelectLocatorValueStmt);
            // Sequential access has the value sent inline, read as it arrives.
            _locatorReader = _locatorCommand.ExecuteReader(CommandBehavior.SequentialAccess);
            if (!_locatorReader.Read() || _locatorReader.IsDBNull(0))
            {
                _endOfData = true;
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Lobs, ComponentName, "void OpenLocatorReader()", ObjectId, string.Empty);
        }

        private async Task OpenLocatorReaderAsync(CancellationToken cancellationToken)
        {
            _locatorCommand = CreateLocatorCommand(SelectLocatorValueStmt);
            _locatorReader = await _locatorCommand.ExecuteReaderAsync(CommandBehavior.SequentialAccess, cancellationToken).ConfigureAwait(false);
            if (!await _locatorReader.ReadAsync(cancellationToken).ConfigureAwait(false) || _locatorReader.IsDBNull(0))
            {
                _endOfData = true;
            }
        }

        private void CloseLocatorReader()
        {
            if (_locatorReader != null)
            {
                _locatorReader.Close();
                _locatorReader = null;
            }
            if (_locatorCommand != null)
            {
                _locatorCommand.Dispose();
                _locatorCommand = null;
            }
        }

        private long QueryLength(string stmt)
        {
            using (TdCommand command = CreateLocatorCommand(stmt))
            {
                object value = command.ExecuteScalar();
                return (value == null || value is DBNull) ? 0L : Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private void AssertLocator()
        {
            if (_locator == null || _connection == null)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidTdConnection")));
            }
        }

        private void AssertNotDisposed()
        {
            if (_disposed)
            {
                ThrowDisposed();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThrowDisposed()
        {
            throw UtlTrace.TraceException(new ObjectDisposedException(ComponentName));
        }

        private static void ValidateBuffer(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(buffer)));
            }
            if (offset < 0 || offset > buffer.Length)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(offset)));
            }
            if (count < 0 || offset + count > buffer.Length)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(count)));
            }
        }

        #endregion
    }
}
