using System;
using System.IO;
using System.Data;

using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// This is the External Representation of the native client level Clob parameter
	/// represented by the .NET Provider data types.  This is how a user's request is
	/// requesting the data to be sent across the wire
	/// </summary>
	internal class TeraTypeClob : TeraTypeLob
	{
		/// <summary>
		/// Character offset of the cached unit within the whole field; it grows as successive units
		/// are read.
		/// </summary>
		private Int64 _currentUnitOffset;
		private UInt64 _totalCharactersWritten;
		private UInt64 _totalBytesWritten;
		/// <summary>
		/// Characters still to send when the size is in characters; it counts down to 0, which ends
		/// the write.
		/// </summary>
		private UInt64 _numCharactersToWrite;
		protected ParameterDirection _direction;
		protected UInt64 _maxCharCount;
		protected char[] _valueCache;
		protected Int64 _unitPosition;
		protected Object _value;
		protected char[] _valueChars;
		protected string _valueString;
		protected UInt64 _offset;
		protected UInt64 _size;
		protected bool _sizeInBytes;
		protected bool _nullable;
		private bool _isRedriveable;

		/// <summary>
		/// This constructor is used when we are creating a TeraTypeClob for a
		/// recieving day 1 metadata type.  The TeraType contains the information needed
		/// for this recieved column type
		/// </summary>
		/// <param name="maxLength">The maximum length in bytes of the recieved column type</param>
		/// <param name="maxCharCount">The maximum number of characters of the recieved column type</param>
		/// <param name="isNullable">If the column is nullable</param>
		public TeraTypeClob(UInt64 maxLength, UInt64 maxCharCount, bool isNullable)
			: base(maxLength, isNullable)
		{
			_maxCharCount = maxCharCount;
		}

		/// <summary>
		/// This constructor is used when we are creating a TeraTypeClob for the output 
		/// databinding parameter.
		/// We have no value, we have the parameters Size or the default value (MaxLobByteSize) which is used
		/// </summary>
		/// <param name="size">The size in bytes of the value to be sent</param>
		/// <param name="offset">The position/offset to pick the CLOB from</param>
		/// <param name="sizeInBytes">If the parameter size is actually the number of bytes or number of chars to send</param>
		/// <param name="nullable">If the param is a nullable param</param>
		/// <param name="direction">IN, OUT or INOUT direction of the parameter</param>
		// Used for the wrapper.
		public TeraTypeClob(UInt64 size, UInt32 offset, bool sizeInBytes, bool nullable, ParameterDirection direction)
			: base(nullable)
		{
			// The offset is unsigned, so this check never fires.
			if (offset < 0)
				throw UtlTrace.TraceException(new ArgumentOutOfRangeException("offset"));

			_direction    = direction;
			_size         = size;
			_nullable     = nullable;
			_offset       = offset;
			_sizeInBytes  = sizeInBytes;
			// A provisional value; BeginWrite replaces it through CalculateMaxByteLength.
			MaxByteLength = size; // BeginWriteStuff
		}

		/// <summary>
		/// This constructor is used when we are creating a TeraTypeClob for the input 
		/// parameter. This contains the value retrieved from the native client type
		/// </summary>
		/// <param name="value">The value to be stored in the TeraType for the parcel</param>
		/// <param name="size">The size in bytes of the value to be sent</param>
		/// <param name="offset">The position/offset to pick the CLOB from</param>
		/// <param name="sizeInBytes">If the parameter size is actually the number of bytes or number of chars to send</param>
		/// <param name="nullable">If the param is a nullable param</param>
		/// <param name="direction">IN, OUT or INOUT direction of the parameter</param>
		public TeraTypeClob(Object value, UInt64 size, UInt32 offset, bool sizeInBytes, bool nullable, ParameterDirection direction)
			: this(size, offset, sizeInBytes, nullable, direction)
		{
			_value         = value;
			_isRedriveable = true;
			// A null value throws here; a database null must be passed as DBNull.
			Type valueType = value.GetType();

			if (valueType == typeof(System.DBNull))
			{
				IsNull = true;
				return;
			}

			IsNull = false;

			if (valueType == typeof(string))
			{
				_valueString = _value as string;
				// An offset equal to the length is allowed and yields an empty Clob.
				if (_offset > (UInt64)_valueString.Length)
				{
					throw UtlTrace.TraceException(new TdException("InvalidOffset"));
				}
				TypeOfLobValueData = TypeOfLobData.String;
				return;
			}
			else if (valueType == typeof(Char[]))
			{
				_valueChars = _value as char[];
				if (_offset > (UInt64)_valueChars.Length)
				{
					throw UtlTrace.TraceException(new TdException("InvalidOffset"));
				}
				TypeOfLobValueData = TypeOfLobData.CharArray;
				return;
			}
			//
			// inlined clob with textreader as input
			//
			else if (valueType.BaseType == typeof(System.IO.TextReader))
			{
				_isRedriveable = false;
				TextReader reader = (TextReader)_value;
				//
				// Seek the Reader to the offset if needed and keep track
				// of the offset in case of multiple TeraType.Write's.
				//
				if (_offset > 0)
				{
					// Skipping consumes the reader, so the offset is applied only once and then
					// cleared.
					TeraTypeLobUtilities.SkipPositionInTextReader(reader, (int)_offset);
					//
					// The offset has been used once - the reader is not going to go back
					// all the way. It can only go one way!
					//
					_offset = 0;
				}

				//
				// Read all the string from the reader if size is unspecified.
				//
				if (_size == 0)
				{
					// With no size given, the whole remainder is read at once into a string.
					_valueString       = reader.ReadToEnd();
					TypeOfLobValueData = TypeOfLobData.String;
					return;
				}
				else
				{
					//
					// Read only as much as possible till reading the specified size
					//
					_valueChars = new char[_size];
					int numRead = reader.Read(_valueChars, 0, (int)_size);
					// An exhausted reader becomes an empty string rather than a null char array,
					// so BeginWrite can still measure it.
					if (numRead == 0)
					{
						_valueString       = String.Empty;
						_valueChars        = null;
						TypeOfLobValueData = TypeOfLobData.String;
						return;
					}

					// The array is trimmed to the characters actually read, so the available
					// length matches the data.
					Array.Resize(ref _valueChars, numRead);
					TypeOfLobValueData = TypeOfLobData.CharArray;
					return;
				}
			}
			else
			{
				// The value is neither a string, a char array nor a TextReader, so nothing usable
				// is kept; BeginWrite would then fail on a non-null value.
				_valueChars  = null;
				_valueString = null;
			}
		} // constructor - clob

		protected virtual char[] GetData (ParcelReader reader)
		{
			return reader.ReadChars(PositionWithinParcel, CurrentLength);
		}

		/// <summary>
		/// Before a new unit is fetched, the previous unit's length is added to the running offset
		/// so that character positions stay continuous across units.
		/// </summary>
		protected override void SetCurrentUnitLength(ParcelReader reader)
		{
			// Save information about the current Clob instance to be saved in the unit-related
			// variables as it can be overwritten after we get the value using GetValue method.
			long currentUnitLength = 0;
			if (_valueCache != null)
			{
				currentUnitLength = _valueCache.Length;
				_currentUnitOffset += currentUnitLength;
				_unitPosition = _currentUnitOffset;
			}

			_valueCache = GetData(reader);

			// CurrentOffset is 0 when moving to a next column.
			if (CurrentOffset == 0)
			{
				_currentUnitOffset = 0L;
				_unitPosition = 0L;
			}
		}

		/// <summary>
		/// Retrieve chars from this field
		/// </summary>
		public override long GetChars(ParcelReader reader, long fieldOffset, char[] buffer, int bufferOffset, int length)
		{
			bool addToPosition;
			long bytesRetrieved = TeraTypeLobUtilities.GetChars(
				fieldOffset,
				buffer,
				_valueCache,
				bufferOffset,
				length,
				ActualByteLength,
				CurrentUnitLength,
				CurrentUnitOffset,
				out addToPosition
			);

			// not setting position if dealing with the indicator
			if (addToPosition)
				_unitPosition += bytesRetrieved;

			return bytesRetrieved;
		}

		/// <summary>
		/// Retrieve bytes from this field
		/// </summary>
		public override long GetBytes (ParcelReader reader, long fieldOffset, byte[] buffer, int bufferOffset, int length)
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

			if (addToPosition)	// not setting position if dealing with the indicator
				AdvancePosition(bytesRetrieved);

			return bytesRetrieved;
		}

		public bool IsEndOfField()
		{
			//
			// Changed to account for currentunitposition, total unit length and the end of the field
			//
			if (BytesRemaining == 0 && _unitPosition >= (_currentUnitOffset + (long)CurrentUnitLength))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// INOUT always uses MaxLobByteSize. A zero character size also falls back to the maximum,
		/// and a character size is converted to its worst-case byte count.
		/// </summary>
		public static ulong CalculateMaxByteLength(ParcelWriter writer, bool sizeInBytes, ulong size, ParameterDirection direction)
		{
			ulong maxByteLength = 0;

			if (!sizeInBytes)
			{
				// UDFs and Parser treat an INOUT accordingly
				//
				if (direction == ParameterDirection.InputOutput)
				{
					maxByteLength = MaxLobByteSize;
				}
				else
				{
					// The uint cast truncates the value, including MaxLobByteSize when it exceeds
					// uint range.
					maxByteLength = (uint)(size == 0 ? MaxLobByteSize : writer.GetMaxByteCount((int)size) - writer.BytesPerCharacter);

				}
			}
			else
			{
				// UDFs and Parser treat an INOUT accordingly
				//
				if (direction == ParameterDirection.InputOutput)
				{
					maxByteLength = MaxLobByteSize;
				}
				else
				{
					maxByteLength = size;
				}
			}
			return maxByteLength;
		}

		/// <summary>
		/// Establishes the current tracking info such as the lengths of the data
		/// before the first write.
		/// </summary>
		public override void BeginWrite(ParcelWriter writer)
		{
			if (!BeginWriteHasBeenCalled)
			{
				IsFirstParcel = true;
				MaxByteLength = CalculateMaxByteLength(writer, _sizeInBytes, _size, _direction);

				if (IsNull)
				{
					ActualByteLength = 0;
				}
				else
				{
					// Characters left after the offset; this assumes a non-null value, which the
					// constructor provides for strings, char arrays and TextReaders.
					UInt64 charsAvailable = (UInt64)(_valueChars != null ? _valueChars.Length : _valueString.Length) - _offset;
					if (!_sizeInBytes)
					{
						UInt64 charsToSend = charsAvailable > _size ? _size : charsAvailable;
						// This is a worst-case byte estimate. Write patches the real byte count
						// into the length field at the end.
						ActualByteLength = (UInt64)writer.GetMaxByteCount((int)charsToSend) - (UInt64)writer.BytesPerCharacter;
					}
					else
					{
						UInt64 maxBytes = (UInt64)writer.GetMaxByteCount((int)charsAvailable) - (UInt64)writer.BytesPerCharacter;
						ActualByteLength = maxBytes > _size ? _size : maxBytes;
					}
				}

				// The length field is counted in every case, including null.
				ActualByteLength = ActualByteLength + LobFieldSize;
				CurrentLength    = (UInt32)ActualByteLength;
				BytesRemaining   = ActualByteLength;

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
			if (IsNull || _size == 0)
			{
				paramLength += writer.WriteInLineLOBLength(0);   // LOB-LENGTH is 0
				CurrentLength    = 0;
			}
			else
			{
				// 
				// This TeraType can be divided into multiple chunks and sent
				// across parcels using the length of each chunk : this is its
				// CurrentLength
				//

				UInt32 leftOverBytesInParcel = PossibleBytesToBuffer;
				// Converts the parcel's free bytes into whole characters using the export width.
				// For example, 1000 bytes at width 2 gives 500 characters.
				UInt64 charsInLeftOverBytes  = (UInt64)leftOverBytesInParcel / writer.ExportWidth;

				//
				// Keep track of how much we've exported and how much we have left
				//
				UInt32 paramLengthInitial      = 0;

				//
				// The very first parcel worth of data has the size of the data being
				// sent prefix appended to the message.
				// This will count towards the value returned by this function.
				//
				if (IsFirstParcel)
				{
						if (_sizeInBytes == false)
						{
							UInt64 totalLengthAvailable = ((TypeOfLobValueData == TypeOfLobData.String) ? (UInt64)_valueString.Length : (UInt64)_valueChars.Length) - _offset;
							_numCharactersToWrite = totalLengthAvailable < _size ? totalLengthAvailable : _size;
						}
						_totalCharactersWritten       = 0;
						_totalBytesWritten            = 0;

					// The header position is remembered so that the real byte length can be
					// written back over the placeholder once all data is sent.
					PositionOfLobLengthInParcel = writer.Position;
					// A 0 placeholder is written because the encoded length is known only after
					// writing.
					paramLengthInitial          = writer.WriteInLineLOBLength(0);   // LOB-LENGTH is set
					IsFirstParcel               = false;
				}

				//
				// Start writing the string or a char[] off the offset
				//
				int   canWriteThisChunk = 0;       // 0 Characters can be written within this my buffer-size
				UInt64 remainderInBytes  = 0; // assume that number of bytes can all be written
				bool  specifiedSize     = false;

				if (_sizeInBytes)                                                       // We specified the number of bytes
				{
					remainderInBytes = (UInt64)_size - _totalBytesWritten;  // Number of bytes remaining is the size in bytes specified - Bytes written so far

				    // When the rest fits in the parcel, canWriteThisChunk stays 0 and the
				    // byte-limited write path below is taken.
				    UInt64 charsRemaining = (UInt64)(_valueString != null ? _valueString.Length : _valueChars.Length) - _offset - _totalCharactersWritten;
				    if (remainderInBytes > leftOverBytesInParcel && charsRemaining > charsInLeftOverBytes)            // The number of bytes is all that will fit in the remainder of the parcel
					{
						canWriteThisChunk = (int)charsInLeftOverBytes;       // can write as many chars as the remainder of the parcel in bytes/2
						specifiedSize     = true;
					}
				}
				else
				{
					specifiedSize     = charsInLeftOverBytes < _numCharactersToWrite;    // if the remainder of the parcel holds fewer chars than what needs to be written
					canWriteThisChunk = specifiedSize ? (int)charsInLeftOverBytes : (int)_numCharactersToWrite;
				}

				int lastWrittenOffset = (int)(_offset + _totalCharactersWritten);
				if (canWriteThisChunk != 0) // can write chars + surrogate pairs
				{
					if (_valueString != null)
					{
						//
						// There must be atleast one thing to write in the least case
						//
						Char lastChar      = _valueString[lastWrittenOffset + canWriteThisChunk - 1];
						// AdjustForHighSurrogate can shorten the chunk so that a surrogate pair is
						// not split across parcels.
						canWriteThisChunk = AdjustForHighSurrogate(specifiedSize, lastChar, canWriteThisChunk);

						paramLength        = writer.WriteString(_valueString, lastWrittenOffset, canWriteThisChunk);
					}
					else
					{
						Char lastChar      = _valueChars[lastWrittenOffset + canWriteThisChunk - 1];
						canWriteThisChunk = AdjustForHighSurrogate(specifiedSize, lastChar, canWriteThisChunk);

						paramLength        = writer.WriteChars(_valueChars, lastWrittenOffset, canWriteThisChunk);
					}
					if (_sizeInBytes == false)
					{
						_numCharactersToWrite -= (UInt64)canWriteThisChunk;
					}
						_totalCharactersWritten += (UInt64)canWriteThisChunk;
					}
				else
				{
					UInt64 numCharsToSend  = 0;
					if (_valueString != null)
					{
						// Writes up to the remaining bytes and reports how many characters that
						// consumed.
						paramLength = writer.WriteString(_valueString, lastWrittenOffset, (int)remainderInBytes, out numCharsToSend);
				}
				else
				{
						paramLength = writer.WriteChars(_valueChars, lastWrittenOffset, (int)remainderInBytes, out numCharsToSend);
					}
					remainderInBytes          = 0;
					_totalCharactersWritten += numCharsToSend;
				}

				//
				// Advance the values read
				//
				_totalBytesWritten        += paramLength;
				// The length-field bytes count towards the return value, but not towards the byte
				// total stored in the header.
				paramLength                = paramLength + paramLengthInitial;

				//
				// Keep track of how much we need to send
				//
				// paramLength counts for the LengthFieldSize
				//
				CurrentLength              = CurrentLength - paramLength;

				//
				// All done so fix up the LOB length in the parcel
				//
				if ((_sizeInBytes && remainderInBytes == 0) || (!_sizeInBytes && _numCharactersToWrite == 0))
				{
					// save off header location
					UInt32 saveHeaderLocation = writer.Position;

					// set back to header location
					writer.Position = PositionOfLobLengthInParcel;

					writer.WriteInLineLOBLength(_totalBytesWritten);

					// restore position
					writer.Position = saveHeaderLocation;
                    CurrentLength = 0;
				}
			}
			return paramLength;
		}

		public override void Reset()
		{
			BeginWriteHasBeenCalled = false;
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
		/// Gets the system type of the param -- in this case string
		/// </summary>
		/// <returns>a native .NET type</returns>
		public override System.Type NetType 
		{
			get
			{
				return typeof(string);
			}
		}

		/// <summary>
		/// Gets the wrapper data base type of the param -- in this case Clob
		/// </summary>
		/// <returns>a tera data type data enum type</returns>
		public override TdType TdType
		{
			get 
			{
				return TdType.Clob;
			}
		}

		/// <summary>
		/// Gets the wrapper data base type name of the param -- in this case Clob
		/// </summary>
		/// <returns>a tera data type data string name </returns>
		public override string TdTypeName
		{
			get
			{
				return "Clob";
			}
		}

		/// <summary>
		/// Gets the tera type of the param -- in this case ClobNull or Clob
		/// </summary>
		/// <returns>a tera type schema enumeration type</returns>
		public override TeraType TeraType 
		{
			get 
			{ 
				if(IsNullable) 
				{
					return TeraType.ClobNull;
				}
				return TeraType.Clob;
			}
		}

		/// <summary>
		/// Gets the Max number of characters in the clob, not size in bytes
		/// </summary>
		public override UInt64 Size
		{
			get
			{
				// Reports the maximum character count from the metadata, not the byte size that
				// was set.
				return _maxCharCount;
			}
			set
			{
				base.Size = value;
			}
		}

		public override UInt32 CurrentUnitLength
		{
			get
			{
				// Throws if no unit has been cached yet by SetCurrentUnitLength.
				return (uint)_valueCache.Length;
			}
		}

		public override Int64 CurrentUnitOffset
		{
			get
			{
				return _currentUnitOffset;
			}
		}

		public Int64 UnitPosition
		{
			get
			{
				return _unitPosition;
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

		public static	TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
		{
			return new TeraTypeClob(
				metadata.MaxDataLengthInBytes,
				metadata.MaxNumberOfCharacters.GetValueOrDefault(),
				true
			);
		}
	} // TeraTypeClob
} // namespace
