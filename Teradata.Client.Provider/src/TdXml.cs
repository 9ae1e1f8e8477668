using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents Client-side data as an XML document. Can be used to access the
    /// underlying data history of Client XML. Returned by <see cref="TdDataReader.GetXml">TdDataReader.GetXml</see>.
    /// </summary>
    /// <remarks>
    /// <para>Client does not currently support streamed inserts of Xml LOB data type using the
    /// <see cref="TdXml"/>type. 
    /// </para>
    /// <para>To take advantage of Xml LOB streaming during reads:</para>
    /// <para>
    /// <list type="number">
    /// <item>
    /// <description>
    /// When executing <see cref="TdCommand">TdCommand</see>, use a
    /// <see cref="TdDataReader">TdDataReader</see> object with the
    /// CommandBehavior parameter set to SequentialAccess and a result set returns the Xml column(s). 
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// The <see cref="TdDataReader">TdDataReader</see> object gets the values for the Xml columns
    /// using the <see cref="TdDataReader.GetXml">TdDataReader.GetXml</see> method, and return <see cref="TdXml">TdXml</see>
    /// object.
    /// </description>
    /// </item>
    /// <item>
    /// <description>Call the <see cref="TdXml.Value">TdXml.Value</see> to get synchronous, or
    /// <see cref="TdXml.GetValueAsync{T}">TdXml.GetValueAsync</see> to get asynchronous.
    /// </description>
    /// </item>
    /// </list>
    /// </para>
    /// </remarks>
    public sealed class TdXml : MarshalByRefObject, INullable, ICloneable, IDisposable
    {
        #region ICloneable

        /// <summary>
        /// Explicit interface form that delegates to the typed Clone and adds trace logging.
        /// </summary>
        object ICloneable.Clone()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Lobs, ComponentName,
                "Object ICloneable.Clone()", this.ObjectId);
            var result = this.Clone();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Lobs, ComponentName,
                "Object ICloneable.Clone()", this.ObjectId,
                "RETUERN_VALUE(ObjectID)={0}", result.GetHashCode());

            return result;
        }

        /// <summary>
        /// Creates a copy of the current <see cref="TdXml">TdXml</see> instance.
        /// </summary>
        /// <remarks>
        /// Some methods and properties of the returned <see cref="TdXml">TdXml</see>
        /// instance are source dependent.
        /// </remarks>
        /// <returns>
        /// The cloned <see cref="TdXml">TdXml</see> object.
        /// </returns>
        public TdXml Clone()
        {
            this.AssertNotDisposed();

            TdXml result = null;
            TdXml cloneXml = null;
            try
            {
                // The clone shares the connection and locator but starts with no stream and
                // position zero, so it reads independently of this instance.
                cloneXml = new TdXml(_connection, _xmlLocator);

                // transfer here so exception will grab _cloneXml == null
                //
                result = cloneXml;
                // The local is cleared once ownership moves to result, so the finally block
                // disposes only a clone that failed partway.
                cloneXml = null;
            }
            finally
            {
                if (null != cloneXml)
                {
                    cloneXml.Dispose();
                }
            }

            return result;
        }

        #endregion

        public bool IsNull
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, ComponentName, "Boolean get_IsNull()", ObjectId);

                // Checked before the locator is read, because Dispose sets the locator to null.
                AssertNotDisposed();
                var result = _xmlLocator.IsNull;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes,
                    ComponentName,
                    "Boolean get_IsNull()", ObjectId,
                    "RETURN_VALUE={0}", result);

                return result;
            }
        }

        /// <summary>
        /// Releases all resources used by the current instance of the TdXml class.
        /// </summary>
        public void Dispose()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Lobs, ComponentName, "void Dispose()", this.ObjectId);
            this.Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, ComponentName, "void Dispose()", this.ObjectId);
        }

        /// <summary>
        /// Releases all resources used by the current instance of the TdXml class.
        /// </summary>
        /// <param name="disposing">The value indicating if the objects managed resources should be disposed.</param>
        private void Dispose(bool disposing)
        {
            // Fields are released only when disposing. The object is marked disposed in either
            // case.
            if (disposing)
            {
                // release resources we hold.
                _connection = null;
                _xmlLocator = null;

                if (_internalStream != null)
                {
                    _internalStream.Close();
                    _internalStream = null;
                }
            }

            _disposed = true;
        }

        internal int ObjectId
        {
            get
            {
                // Zero means no id has been assigned yet. Interlocked gives each instance a
                // distinct id even when ids are first requested on several threads.
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }

                return _objectId;
            }
        }

        internal TdXml(TdConnection cn, TeraTypeXmlLocator xmlLocator)
        {
            _connection = cn;
            _xmlLocator = xmlLocator;
        }

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <value>
        /// The string value of this <see cref="TdXml"/>.
        /// </value>
        public string Value
        {
            get
            {
                AssertNotDBNull();
                AssertNotDisposed();
                // The whole value is read from offset zero regardless of any earlier sequential
                // reads.
                StringBuilder sb = new StringBuilder();
                

                try
                {
                    char[] temp = new char[60000];
                    long readSize = 0;
                    long currentPosition = 0;

                    do
                    {
                        // Reads in 60000-character blocks. A 130000-character value takes reads of
                        // 60000, 60000 and 10000. A value of exactly 120000 needs a third read
                        // that returns 0.
                        readSize = Read(currentPosition, temp, 0, temp.Length);
                        if (readSize > 0)
                        {
                            sb.Append(temp, 0, (int)readSize);
                            currentPosition += readSize;
                        }
                    } while (readSize == 60000);
                }
                finally
                {
                    // The stream is closed even on failure, so the next Value or Read opens a
                    // fresh stream.
                    if (_internalStream != null)
                    {
                        _internalStream.Close();
                        _internalStream = null;
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Indicates whether the current TdXml instance has been disposed.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return _disposed;
            }
        }

        internal long Position
        {
            get
            {
                AssertNotDisposed();
                return _position;
            }
        }

        /// <summary>
        /// Reads a stream of characters from the <see cref="TdXml">TdXml</see> column at
        /// the current sequential position, and writes them to a buffer.
        /// </summary>
        /// <remarks>
        /// Each consecutive read operation begins where the last one left off.
        /// </remarks>
        /// <param name="buffer">The destination buffer.</param>
        /// <param name="offset">The offset into the destination buffer to begin writing.</param>
        /// <param name="count">The maximum number of characters to read.</param>
        /// <returns>
        /// Number of characters read. This may be less than the requested number if
        /// there are not enough characters available in the source, or if the
        /// source points at null TdXml value.
        /// </returns>
        internal long Read(char[] buffer, int offset, int count)
        {
            return this.Read(_position, buffer, offset, count);
        }

        /// <summary>
        /// Reads a stream of characters from the <see cref="TdXml">TdXml</see> column
        /// starting at the specified offset, and writes them to a buffer.
        /// </summary>
        /// <param name="fieldOffset">The offset into the stream.</param>
        /// <param name="buffer">The destination buffer.</param>
        /// <param name="bufferOffset">The offset into the destination buffer to begin writing.</param>
        /// <param name="length">The maximum number of characters to read.</param>
        /// <returns>
        /// Number of characters read. This may be less than the requested number if
        /// there are not enough characters available in the source, or if the
        /// source points at null TdXml value.
        /// </returns>
        internal long Read(long fieldOffset, char[] buffer, int bufferOffset, int length)
        {
            // A null buffer reads nothing and returns 0. It does not throw.
            if (null == buffer)
            {
                return 0;
            }

            // The stream is opened lazily and reused by later reads until Value or Dispose closes
            // it.
            if (_internalStream == null)
            {
                _internalStream = new TdStream(_connection, _xmlLocator);
            }

            long read = _internalStream.Read(fieldOffset, buffer, bufferOffset, length);
            // The position advances even when an explicit fieldOffset is given, so it counts
            // characters read, not where the next read starts.
            _position += read;
            return read;
        }

        internal static async System.Threading.Tasks.Task<T> GetValueAsync<T>(TdStream stream)
        {
            object result;

            // The data is always decoded as UTF-8, and byte order marks are not used to detect the
            // encoding. Disposing the reader also disposes the stream.
            using (System.IO.TextReader textRdr =
                   new System.IO.StreamReader(stream, System.Text.Encoding.UTF8, false))
            {
                result = await textRdr.ReadToEndAsync().ConfigureAwait(false);
            }

            // T must be string or char[]. Any other T fails at the final cast.
            if (typeof(T) == typeof(char[]))
            {
                result = ((string)result).ToCharArray();
            }

            return (T)result;
        }

        private void AssertNotDBNull()
        {
            if (_xmlLocator.IsNull)
            {
                ThrowDBNull();
            }
        }

        /// <summary>
        /// Keeping the throw in a separate method that is not inlined keeps it out of the calling
        /// check methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThrowDBNull()
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDataReaderCannotConvertDBNull")));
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
            throw UtlTrace.TraceException(new System.ObjectDisposedException(ComponentName));
        }

        /// <summary>
        /// Create and return an XML reader for the <see cref="TdXml">TdXml</see> data,
        /// with the XML node type set to content (XmlReader.NodeType == NodeType.Content).
        /// </summary>
        public XmlReader CreateXmlReader()
        {
            AssertNotDisposed();
            AssertNotDBNull();

            // Uses its own stream, separate from the one used by Value and Read. Disposing the
            // returned reader's underlying StreamReader closes that stream.
            return GetXmlReaderFromStream(new TdStream(_connection, _xmlLocator));
        }

        internal static XmlReader GetXmlReaderFromStream(TdStream xStream)
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings();

            // Fragment conformance accepts content with several top-level nodes or bare text, not
            // only a single-rooted document.
            readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
            // Async is required for callers to use the reader's async methods.
            readerSettings.Async = true;

            System.IO.StreamReader sxreader = null;
            System.IO.StreamReader tempReader = null;

            try
            {
                // Ownership moves to sxreader once construction succeeds. If construction throws,
                // the catch closes the stream before the exception propagates.
                tempReader = new System.IO.StreamReader(xStream, System.Text.Encoding.UTF8, false);
                sxreader = tempReader;
                tempReader = null;
            }
            catch
            {
                // If an exception was thrown in the reader constructor, close the stream,
                // and let the original exception go on
                if (xStream != null)
                {
                    xStream.Close();
                }

                throw;
            }
            finally
            {
                if (tempReader != null)
                {
                    tempReader.Close();
                }
            }

            XmlReader result = null;
            XmlReader tempXmlReader = null;

            try
            {
                // If creating the XmlReader fails, the stream is closed so it does not remain
                // open.
                tempXmlReader = XmlReader.Create(sxreader, readerSettings);
                result = tempXmlReader;
                tempXmlReader = null;
            }
            catch
            {
                if (xStream != null)
                {
                    xStream.Close();
                }

                throw;
            }
            finally
            {
                if (tempXmlReader != null)
                {
                    tempXmlReader.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Closes the current TdXml.
        /// </summary>
        public void Close()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Lobs, ComponentName, "void Close()", this.ObjectId);
            // Close and Dispose are interchangeable.
            this.Dispose();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Lobs, ComponentName, "void Close()", this.ObjectId);
        }
        #region instance data

        private TeraTypeXmlLocator _xmlLocator;
        private TdConnection _connection;
        private bool _disposed = false;
        private TdStream _internalStream;
        private long _position; // this is used for internal only
        private int _objectId;  // used for logging

        #endregion

        #region static data

        private const string ComponentName = "TdXml";
        private static int s_objectId;
        #endregion
    }
}
