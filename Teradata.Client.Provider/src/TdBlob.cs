using System;
using System.Data.SqlTypes;
using System.IO;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents a BLOB value that the database returned as a locator. Returned by
    /// <see cref="TdDataReader.GetTdBlob"/> and by output parameters of type Blob.
    /// </summary>
    /// <remarks>
    /// The bytes are read through <see cref="BaseStream"/>, which asks the database for the value
    /// of the locator. The locator stays valid while the response it came with is open: read the
    /// value before the data reader moves on or is closed. Dispose the object when done.
    /// </remarks>
    public sealed class TdBlob : MarshalByRefObject, INullable, IDisposable
    {
        private const string ComponentName = "TdBlob";
        private static int s_objectId;
        private int _objectId;

        private TdConnection _connection;
        private TeraTypeBlobLocator _locator;
        private TdStream _stream;
        private bool _disposed;

        internal TdBlob(TdConnection connection, TeraTypeBlobLocator locator)
            : this(connection, locator, null)
        {
        }

        /// <summary>
        /// A BLOB whose value is read through a stream that is already open on the locator.
        /// </summary>
        internal TdBlob(TdConnection connection, TeraTypeBlobLocator locator, TdStream stream)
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
        /// The stream of the bytes of the value. It reads forward from the current position.
        /// </summary>
        public TdStream BaseStream
        {
            get
            {
                AssertNotDisposed();
                AssertNotDBNull();
                if (_stream == null)
                {
                    _stream = new TdStream(_connection, _locator);
                }
                return _stream;
            }
        }

        /// <summary>
        /// Reads up to count bytes from the current position of the value. The array returned is
        /// shorter than count when the value ends first.
        /// </summary>
        public byte[] Read(int count)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Lobs, ComponentName, "Byte[] Read(Int32 count)", ObjectId, "count={0}", count);
            if (count < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(count)));
            }

            TdStream stream = BaseStream;
            byte[] buffer = new byte[count];
            int read = (int)stream.Read(stream.Position, buffer, 0, count);
            if (read < count)
            {
                Array.Resize(ref buffer, read);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Lobs, ComponentName, "Byte[] Read(Int32 count)", ObjectId, "RETURN_VALUE.Length={0}", buffer.Length);
            return buffer;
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
