using System;
using System.Data.SqlTypes;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents a CLOB (or JSON) value that the database returned as a locator. Returned by
    /// <see cref="TdDataReader.GetTdClob"/> and by output parameters of type Clob.
    /// </summary>
    /// <remarks>
    /// Characters are read forward from <see cref="Position"/>; <see cref="BaseStream"/> gives the
    /// same value as bytes in the session character set. The locator stays valid while the
    /// response it came with is open. Dispose the object when done.
    /// </remarks>
    public sealed class TdClob : MarshalByRefObject, INullable, IDisposable
    {
        private const string ComponentName = "TdClob";
        private const int ReadBlockSize = 60000;
        private static int s_objectId;
        private int _objectId;

        private TdConnection _connection;
        private TeraTypeClobLocator _locator;
        private TdStream _stream;
        private long _length = -1;
        private bool _disposed;

        internal TdClob(TdConnection connection, TeraTypeClobLocator locator)
            : this(connection, locator, null)
        {
        }

        /// <summary>
        /// A CLOB whose value is read through a stream that is already open on the locator.
        /// </summary>
        internal TdClob(TdConnection connection, TeraTypeClobLocator locator, TdStream stream)
        {
            _connection = connection;
            _locator = locator;
            _stream = stream;
        }

        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// True when the value is NULL.
        /// </summary>
        public bool IsNull
        {
            get
            {
                AssertNotDisposed();
                return _locator.IsNull;
            }
        }

        /// <summary>
        /// The number of characters of the value; the database is asked once.
        /// </summary>
        public long Length
        {
            get
            {
                AssertNotDisposed();
                AssertNotDBNull();
                if (_length < 0)
                {
                    _length = Stream.GetCharacterLength();
                }
                return _length;
            }
        }

        /// <summary>
        /// The number of characters read so far, i.e. where the next Read starts.
        /// </summary>
        public long Position
        {
            get
            {
                AssertNotDisposed();
                return _stream == null ? 0L : _stream.CharPosition;
            }
        }

        /// <summary>
        /// The value as a stream of bytes in the session character set.
        /// </summary>
        public Stream BaseStream
        {
            get
            {
                AssertNotDisposed();
                AssertNotDBNull();
                return Stream;
            }
        }

        /// <summary>
        /// Reads up to count characters from the current position. The array returned is shorter
        /// than count when the value ends first.
        /// </summary>
        public char[] Read(int count)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Lobs, ComponentName, "Char[] Read(Int32 count)", ObjectId, "count={0}", count);
            if (count < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(count)));
            }

            char[] buffer = new char[count];
            int read = (int)Read(Position, buffer, 0, count);
            if (read < count)
            {
                Array.Resize(ref buffer, read);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Lobs, ComponentName, "Char[] Read(Int32 count)", ObjectId, "RETURN_VALUE.Length={0}", buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Reads up to length characters, starting at the character fieldOffset of the value,
        /// into the buffer. Returns the number of characters read.
        /// </summary>
        public long Read(long fieldOffset, char[] buffer, int bufferOffset, int length)
        {
            AssertNotDisposed();
            AssertNotDBNull();
            if (buffer == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(buffer)));
            }
            if (bufferOffset < 0 || length < 0 || bufferOffset + length > buffer.Length)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(length)));
            }

            return Stream.Read(fieldOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// The whole value as a string.
        /// </summary>
        public string GetString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Lobs, ComponentName, "String GetString()", ObjectId);
            AssertNotDisposed();
            AssertNotDBNull();

            StringBuilder sb = new StringBuilder();
            char[] block = new char[ReadBlockSize];
            long offset = 0;
            long read;
            while ((read = Stream.Read(offset, block, 0, block.Length)) > 0)
            {
                sb.Append(block, 0, (int)read);
                offset += read;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Lobs, ComponentName, "String GetString()", ObjectId, "RETURN_VALUE.Length={0}", sb.Length);
            return sb.ToString();
        }

        /// <summary>
        /// Reads the rest of an open locator stream as text: T is string or char[].
        /// </summary>
        internal static async Task<T> GetValueAsync<T>(TdStream stream, TeraTypeLobLocator locator, CancellationToken cancellationToken)
        {
            object result;

            // XML is sent in UTF-8; CLOB and JSON in the session character set, which the stream
            // knows.
            Encoding encoding = locator is TeraTypeXmlLocator ? new UTF8Encoding(false) : stream.Encoding;
            using (StreamReader reader = new StreamReader(stream, encoding, false))
            {
                cancellationToken.ThrowIfCancellationRequested();
                result = await reader.ReadToEndAsync().ConfigureAwait(false);
            }

            if (typeof(T) == typeof(char[]))
            {
                result = ((string)result).ToCharArray();
            }

            return (T)result;
        }

        /// <summary>
        /// Releases the stream and the request it uses.
        /// </summary>
        public void Dispose()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Lobs, ComponentName, "void Dispose()", ObjectId);
            if (!_disposed)
            {
                _stream?.Dispose();
                _stream = null;
                _connection = null;
                _disposed = true;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Lobs, ComponentName, "void Dispose()", ObjectId);
        }

        private TdStream Stream
        {
            get
            {
                if (_stream == null)
                {
                    _stream = new TdStream(_connection, _locator);
                }
                return _stream;
            }
        }

        private void AssertNotDBNull()
        {
            if (_locator.IsNull)
            {
                TdDataReader.ThrowDBNull();
            }
        }

        private void AssertNotDisposed()
        {
            if (_disposed)
            {
                throw UtlTrace.TraceException(new ObjectDisposedException(ComponentName));
            }
        }
    }
}
