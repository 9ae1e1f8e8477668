using System;
using System.IO;
using System.Data;

using Teradata.Client.Provider;


namespace Teradata.Client.Provider
{
	/// <summary>
	/// This is the External Representation of the native client level Blob parameter
	/// represented by the .NET Provider data types.  This is how a user's request is
	/// requesting the data to be sent across the wire
	/// </summary>
	internal class TeraTypeBlobDeferred : TeraTypeDeferred
	{
		/// <summary>
		/// Holds one chunk read from a stream; it is allocated in InitializeParameter only when the
		/// value is a stream.
		/// </summary>
		private byte[] _bufferForReader;
		private UInt32 _totalBytesWritten;
		/// <summary>
		/// Cleared for streams, because data already read from a stream cannot be sent again when
		/// the request is redriven.
		/// </summary>
		private bool _isRedriveable;

        public TeraTypeBlobDeferred(Object value, int offset, int size, bool nullable, bool fromElicitFile, ParameterDirection direction)
			: base(nullable, direction)
		{
			_fromElicitFile = fromElicitFile;
			Object tempValue   = value;
			// A null value throws here; a database null must be passed as DBNull.
			Type   valueType = tempValue.GetType();
			_offset            = offset;
			_bufferPosition    = offset;
			_value             = value;
			_isRedriveable	   = true;

			if (typeof(System.DBNull) == valueType)      //we have a database null, no lob data sent
			{
				IsNull = true;
				_size = (UInt64)size; // Dont care what you send it will be ignored by the engine
				return;
			}
			else if (typeof(System.IO.Stream).IsAssignableFrom(valueType))
			{
				// The stream is advanced past the offset once, so later writes start reading at
				// position 0 relative to the data.
				TeraTypeLobUtilities.SkipPositionInStream((Stream)value, offset);
				_isRedriveable = false;
				_offset = 0;
				_size  = (UInt64)size;
				TypeOfLobValueData = TypeOfLobData.Stream;
			}
			else if (typeof(byte[]) == valueType)
			{
				byte[] val = (byte[])value;

				// An offset equal to the length is allowed and yields an empty LOB.
				if (offset > val.Length)
				{
					throw UtlTrace.TraceException(new TdException("InvalidOffset"));
				}

				// If Size is zero, then send rest of byte[]
				_size = (UInt64)(((size == 0) ? (val.Length - offset) : size));
				TypeOfLobValueData = TypeOfLobData.ByteArray;
			}
			else
				throw UtlTrace.TraceException(new InvalidCastException
					(StringTable.Instance.GetString("TeraTypeCannotConvert", "BlobDeferred")));
		}

		private TeraTypeBlobDeferred()
			: base(true, ParameterDirection.Input)
		{
		}

		/// <summary>
		/// Rewinds the write position to the original offset so that a redriven request resends the
		/// array from the start.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			_totalBytesWritten = 0;
			// Position into _value now incorporates the initial offset.
			_bufferPosition    = _offset;
		}

		public override bool IsLob
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Prepares the deferred Blob for writing its uid.
		/// </summary>
		public override void BeginWrite(ParcelWriter writer)
		{
			// The deferred LOB first writes only its 4-byte uid; the data goes out later through
			// WriteDeferred.
			_state                  = LOB_STATE.WRITE_UID;

			CurrentLength           = 0;
			MaxByteLength           = MaxLobByteSize;           
			ActualByteLength        = 4; // The size of _uid will be written down


			BytesRemaining          = 4; // size of _uid needs to be written
		}

        public override TeraType TeraType 
		{
			get 
			{ 
				if(IsNullable) 
				{
					return TeraType.BlobDeferredNull;
				}
				return TeraType.BlobDeferred; 
			}
		}

		public override UInt64 Size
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

		public override Type NetType 
        {
			get
			{
				return typeof(byte[]);
			}
		}

		public override TdType TdType
		{
			get 
			{
				return TdType.Blob;
			}
		}

		public override string TdTypeName
		{
			get
			{
				return "Blob";
			}
		}

        public override UInt32 WriteDeferred(ParcelWriter writer)
        {
            UInt32 length = 0;

            switch (TypeOfLobValueData)
            {
                case TypeOfLobData.ByteArray:
                    length = WriteBytes(writer);
                    break;
                case TypeOfLobData.Stream:
                    length = WriteStream(writer);
                    break;
                default:
                    throw
                        UtlTrace.TraceException(
                            new InvalidOperationException(StringTable.Instance.GetString("TdXmlInvalidParameterType", "TdXml")));
            }
            // Only the first data parcel reserves room for the LOB length field, as
            // MaxBytesToParcel shows.
            _firstParcel = false;
			return length;
        }

        public override void InitializeParameter(ParcelWriter writer)
		{
			_firstParcel = true;
            if (_value is System.IO.Stream)
				_bufferForReader = new byte[_maxBytesCanBeWritten];
		}

        public override void Reset()
        {
            _state = LOB_STATE.WRITE_UID;
            Initialize();
        }

		/// <summary>
		/// Can data be resent if/when response is redriven
		/// </summary>
		public override bool IsRedriveable
		{
			get 
			{
				return _isRedriveable;
			}
		}

		/// <summary>
		/// Calculate the number of bytes to parcel
		/// </summary>
		private int MaxBytesToParcel()
		{
			// Bytes left to send, relative to the size. The cast to int assumes the size stays
			// below int.MaxValue.
			int remaining = (int)(_size - _totalBytesWritten);
			// The first parcel gives up LobFieldSize bytes of its capacity to the length field.
			int _maxBytes = (int)_maxBytesCanBeWritten - (_firstParcel ? TeraTypeLob.LobFieldSize : 0);

			if (TypeOfLobValueData == TypeOfLobData.ByteArray)
			{
				if (((byte[])_value).Length == 0)
					return 0;
				else if ((((byte[])_value).Length - _bufferPosition) > _maxBytes && remaining > _maxBytes)
					return _maxBytes;
				else if ((((byte[])_value).Length - _bufferPosition) > remaining)
					return remaining;
				else
					return (((byte[])_value).Length - _bufferPosition);
			}
			
			// For streams the full chunk capacity is returned; WriteStream then trims it against
			// the size.
			return _maxBytes;
			
		}

		private UInt32 WriteBytes(ParcelWriter writer)
		{
			int maxBytes = MaxBytesToParcel();
            writer.WriteBytes((Byte[])_value, _bufferPosition, maxBytes);
			_bufferPosition = _bufferPosition + maxBytes;

			_totalBytesWritten += (UInt32)maxBytes;

			// Writing ends when either the array is exhausted or the requested size has been sent.
			if (0 >= (((byte[])_value).Length - _bufferPosition) || _size <= _totalBytesWritten)
				_state = LOB_STATE.NO_MORE_DATA;

			return (UInt32)maxBytes;
		}

		private UInt32 WriteStream(ParcelWriter writer)
		{
			Stream reader = _value as Stream;
			int maxBytes = MaxBytesToParcel();

			// If the BLOB size is unspecified (i.e. zero) then set the tracking
			// size to the maximum size.
			UInt64 pendingSize = (_size == 0 ? MaxLobByteSize : _size);

			// Only write the number of bytes remaining per size.
			int bytesToWrite;
			if (_totalBytesWritten + (uint)maxBytes > pendingSize)
				bytesToWrite = (int)pendingSize - (int)_totalBytesWritten;
			else
				bytesToWrite = maxBytes;
			
			// Read may return fewer bytes than requested, so reading continues until the chunk is
			// full or the stream ends.
			int actual = reader.ReadAtLeast(_bufferForReader.AsSpan(0, bytesToWrite), bytesToWrite, false);

			// Rowset and StatementInfo can possibly send zero bytes
			if (0 < actual)
				writer.WriteBytes(_bufferForReader, 0, actual);

			// Counts the bytes actually read; a chunk shorter than requested means the stream ended.
			_totalBytesWritten += (uint)actual;

			// Check if at the end of the stream.
			if (actual < bytesToWrite || _totalBytesWritten == pendingSize)
				_state = LOB_STATE.NO_MORE_DATA;

			// The return value is the number of bytes actually written into the parcel.
			return (uint)actual;
		}
	} // TeraTypeBlobDeferred
} // namespace
