using System;
using System.Data;
using System.IO;
using Teradata.Client.Provider;


namespace Teradata.Client.Provider
{
	/// <summary>
	/// This is the External Representation of the native client level Blob parameter
	/// represented by the .NET Provider data types.  This is how a user's request is
	/// requesting the data to be sent across the wire
	/// </summary>
	internal sealed class TeraTypeBlob : TeraTypeLob
	{
		private Byte[] _valueBytes = null;

		private ulong _offset;

		private UInt64 _totalBytesWritten;

		private UInt64 _size;

		private Object _value;

        private ParameterDirection _direction;

		private bool _isRedriveable;

		/// <summary>
		/// This constructor is used when we are creating a TeraTypeBlob for a
		/// recieving day 1 metadata type.  The TeraType contains the information needed
		/// for this recieved column type
		/// </summary>
		/// <param name="maxLength">The maximum length in bytes of the recieved column type</param>
		/// <param name="isNullable">If the column is nullable</param>
		public TeraTypeBlob(UInt64 maxLength, bool isNullable)
			: base(maxLength, isNullable)
		{
		}

		/// <summary>
		/// This constructor is used when we are creating a TeraTypeBlob for a
		/// the input parameter. This contains the value specified by the user for 
		/// the blob parameter which can be converted to the native client type
		/// </summary>
		/// <param name="value">The value to be stored in the TeraType for the parcel</param>
		/// <param name="size">The size in bytes of the value to be sent</param>
		/// <param name="offset">The position/offset to pick the BLOB from</param>
		/// <param name="nullable">If the param is a nullable param</param>
		/// <param name="isNull">Is the TeraType representing an Sql Null (not to be confused with .NET's null)</param>
		/// <param name="direction">The direction of the parameter</param>
		public TeraTypeBlob(Object value, UInt64 size, UInt32 offset, bool nullable, bool isNull, ParameterDirection direction)
			: base(nullable)
		{
			// The offset is unsigned, so this check never fires; the real bound check is against
			// the array length.
			if (offset < 0)
			{
				throw UtlTrace.TraceException(new ArgumentOutOfRangeException("offset"));
			}

            this._direction     = direction;
            this.IsNull        = isNull;   // Has to be set from input parameter IsDbNull passed in
			this._size          = size;     // Size to be sent
			this._offset        = offset;   // Offset to send from
			this._value        = value;
			this._isRedriveable = true;

            if (!this.IsNull)
            {
                Type       valueType = value.GetType();
                if (valueType == typeof(byte[]))
                {
                    // An offset equal to the length is accepted and yields an empty LOB.
                    if (_offset > (ulong)((byte[])value).Length)
                    {
                        throw UtlTrace.TraceException(new TdException("InvalidOffset"));
                    }
                    _valueBytes = (byte[])_value;
                    _offset     = offset;   // Offset to send from
                    _size       = size;     // Size to be sent
                }
                else if (typeof(System.IO.Stream).IsAssignableFrom(valueType))
                {
					_isRedriveable = false;
					Stream stream = (Stream)_value;

					// Allocate enough to contain the specified number of bytes starting at the given offset.
					byte[] buffer = new byte[_size];

					// Reposition stream to specified offset.
					if (offset > 0)
						stream.Seek(offset, SeekOrigin.Begin);

					//
					// Read the rest of the BLOB
					//
                    int actual  = stream.ReadAtLeast(buffer, (int)_size, false); // We have read whatever we need
		            _valueBytes = buffer;
		            // The buffer already starts at the offset, so the send offset is reset to 0.
		            _offset     = 0;       // Offset to send from is 0
		            _size       = (ulong)actual;      // Size to be sent is whatever we read
                }
                else
                    _valueBytes = null;
            }

			// For InOut direction set the max to SESSION_MAX_OUT_LOB_SIZE
			if (_direction == ParameterDirection.InputOutput)
			{
				MaxByteLength = MaxLobByteSize;
			}
			else
			{
				//
				// MaxByteLength for a server defined place is the placed defined - zero cant be because
				// the parser cannot keep track of when its done
				// For inline if its zero we're reading from stream and the rest of the code can figure
				// out when its exhausted.
				//
				MaxByteLength = ((_size == 0) ? MaxLobByteSize : _size);
			}

			// Calculate the length of the lob: pass this info to InputParameter
			if (IsNull == true)
			{
				ActualByteLength  = LobFieldSize;			        // The LOB-LENGTH for NULL is 8 Bytes
			}
			else if (_valueBytes != null)
			{
				// This is an initial estimate over the whole array; BeginWrite refines it using
				// the offset and the size.
				ActualByteLength  = (ulong)_valueBytes.Length + LobFieldSize;
			}

			// 
			// Set the current length in the beginning so that this
			// unblocks InputParameter in its Parcel size calculation family of functions
			//
			CurrentLength      = (UInt32)this.ActualByteLength;
		}

		/// <summary>
		/// Returns if item is a lob.  Descended types will return
		/// this value a true and should implement respective interface
		/// </summary>
		public override bool IsLob
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the system type of the param -- in this case byte[]
		/// </summary>
		/// <returns>a native .NET type</returns>
		public override System.Type NetType 
		{
			get
			{
				return typeof(byte[]);
			}
		}

		/// <summary>
		/// Gets the wrapper data base type of the param -- in this case Blob
		/// </summary>
		/// <returns>a tera data type data enum type</returns>
		public override TdType TdType
		{
			get 
			{
				return TdType.Blob;
			}
		}

		/// <summary>
		/// Gets the wrapper data base type name of the param -- in this case Blob
		/// </summary>
		/// <returns>a tera data type data string name </returns>
		public override string TdTypeName
		{
			get
			{
				return "Blob";
			}
		}

		/// <summary>
		/// Gets the tera type of the param -- in this case BlobNull or Blob
		/// </summary>
		/// <returns>a tera type schema enumeration type</returns>
		public override TeraType TeraType 
		{
			get 
			{ 
				if(IsNullable) 
				{
					return TeraType.BlobNull;
				}
				return TeraType.Blob;
			}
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
		/// Retrieve bytes from this field
		/// </summary>
		public override long GetBytes(ParcelReader reader, long fieldOffset, byte[] buffer, int bufferOffset, int length)
		{
			bool addToPosition;
			long bytesRetrieved = TeraTypeLobUtilities.GetBytes(
				reader,
				fieldOffset,
				buffer,
				bufferOffset,
				length,
				ActualByteLength,
				CurrentOffset,
				CurrentLength,
				PositionWithinParcel,
				out addToPosition
			);

			// The position is not advanced when the read only touched the null indicator.
			if (addToPosition)	// not setting position if dealing with the indicator
				AdvancePosition(bytesRetrieved);

			return bytesRetrieved;
		}

		/// <summary>
		/// Establishes the current tracking info such as the lengths of the data
		/// before the first write.
		/// </summary>
		public override void BeginWrite(ParcelWriter writer)
		{
			if (!BeginWriteHasBeenCalled)
			{
				IsFirstParcel		= true;
				_totalBytesWritten	= 0;

			// Set each Max BLOB size to the size in bytes of the Lob
			// so that it can be verfified for size violation.

			// For InOut direction set the max to SESSION_MAX_OUT_LOB_SIZE
            if (_direction == ParameterDirection.InputOutput)
            {
				MaxByteLength = MaxLobByteSize;
            }
            else
            {
				//
				// MaxByteLength for a server defined place is the placed defined - zero cant be because
				// the parser cannot keep track of when its done
				// For inline if its zero we're reading from stream and the rest of the code can figure
				// out when its exhausted.
				//
				MaxByteLength = ((_size == 0) ? MaxLobByteSize : _size);
            }

			// Calculate the length of the lob: pass this info to InputParameter
			if (IsNull == true)
			{
                ActualByteLength  = LobFieldSize;			        // The LOB-LENGTH for NULL is 8 Bytes
			}
			else if (_valueBytes != null)
			{
				// Sends min(size, length - offset), or the rest of the array when the size is 0.
				// For example, a 50-byte array with offset 10 and size 0 gives 40 bytes, plus the
				// length field.
				ActualByteLength  = (ulong)(_valueBytes.Length - (long)_offset) < _size || _size == 0 ? (ulong)_valueBytes.Length - _offset : _size;
				ActualByteLength += LobFieldSize; 
			}

			// 
			// Set the current length in the beginning so that this
			// unblocks InputParameter in its Parcel size calculation family of functions
			//
			CurrentLength = (UInt32)this.ActualByteLength;
			// BytesRemaining starts with the length field included, matching CurrentLength.
			BytesRemaining = ActualByteLength;

			BeginWriteHasBeenCalled = true;
			}
		}

		/// <summary>
		/// This function writes the data to the data parcel for the databinding
		/// </summary>
		/// <param name="writer">The data parcel writer</param>
		/// <returns>the length that was written</returns>
		public override UInt32 Write(ParcelWriter writer)
		{
			UInt32 paramLength = 0;
			// A null or empty LOB is written as just a zero length field.
			if (IsNull || ActualByteLength == LobFieldSize)
			{
                paramLength      = writer.WriteInLineLOBLength(0);   // LOB-LENGTH is 0
			}
			else
			{
				//
				// This TeraType can be divided into multiple chunks and sent
				// across parcels using the length of each chunk : this is its
				// CurrentLength
				//

			UInt32 currentLength = CurrentLength;
			// CurrentLength is everything that still has to be sent. If that does not fit in the
			// parcel, nothing is written and 0 is returned, so the caller moves on to a new
			// parcel.
			if (currentLength > writer.AvailableBytes)
			{
				return 0;		// not enough space to write anything remaining in this parcel
			}

			UInt32 initialBytesUsed = 0;

			//
			// The very first parcel worth of data has the size of the data being
			// sent prefix appended to the message.
			// This will count towards the value returned by this function.
			//
			if (IsFirstParcel)
			{
						// The length field carries the data length only, which is CurrentLength
						// minus LobFieldSize; its bytes count towards this call's return value.
						initialBytesUsed = writer.WriteInLineLOBLength((UInt32)(CurrentLength - LobFieldSize));      // BLOB-LENGTH is set
							currentLength -= initialBytesUsed;
				IsFirstParcel = false;
			}

				// The chunk is limited to the parcel's buffer space left after the length field.
				if (currentLength > PossibleBytesToBuffer - initialBytesUsed)
					currentLength = PossibleBytesToBuffer - initialBytesUsed;

                //
                // Write however many bytes the total parcel length allows
                //
                UInt32 bytesLength = writer.WriteBytes(_valueBytes, (int)(_offset + _totalBytesWritten), (int)currentLength);
			// The next chunk starts at the offset plus the bytes already sent.
			_totalBytesWritten += bytesLength;
	
				paramLength      = (UInt32)(bytesLength + initialBytesUsed);
			}
			// Reduces the outstanding amount by data and length-field bytes alike.
			CurrentLength         = CurrentLength - paramLength;
			return paramLength;
		}

		/// <summary>
		/// Re-initializes the TeraType so that its Write() methods will start writing
		/// from the beginning again.
		/// </summary>
		public override void Reset()
		{
			// Only the flag is cleared; the next BeginWrite recomputes all lengths and restarts
			// _totalBytesWritten.
			BeginWriteHasBeenCalled = false;
		}

		public static	TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
		{
			return new TeraTypeBlob(metadata.MaxDataLengthInBytes, true);
		}
	} // TeraTypeBlob
} // namespace
