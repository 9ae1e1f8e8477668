using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;

using Teradata.Client.Provider;


namespace Teradata.Client.Provider
{
	/// <summary>
	/// This is the External Representation of the native client level Clob parameter
	/// represented by the .NET Provider data types.  This is how a user's request is
	/// requesting the data to be sent across the wire
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "The is a wrapper class")]
	internal class TeraTypeClobWrapper : TeraTypeLobWrapper
	{
		/// <summary>
		/// When true, the size counts bytes; otherwise it counts characters and is converted to
		/// bytes through the writer's encoding.
		/// </summary>
		private bool _sizeInBytes;

		/// <summary>
		/// Calculates the number of bytes the Clob uses in the row, including the lob length field.
		/// </summary>
		private UInt64 ByteLengthUsedForClob(ParcelWriter writer, uint maxRequestSize)
		{
			UInt64 byteLength = 0;

			if (_size == 0)
			{
				byteLength = LobFieldSize;
			}
			else if (_size >= maxRequestSize)
			{
				byteLength = TeraTypeLob.MaxLobByteSize;
			}
			else
			{
				// A character size is converted through GetMaxByteCount minus BytesPerCharacter,
				// which trims the extra character of the encoder's worst-case allowance.
				byteLength = (UInt64)((long)LobFieldSize + (_sizeInBytes ? (long)_size : (long)(writer.GetMaxByteCount((int)_size) - writer.BytesPerCharacter)));
				if (byteLength >= maxRequestSize)
					byteLength = TeraTypeLob.MaxLobByteSize;
			}

			return byteLength;
		}

		/// <summary>
		/// Constructor taking a parameter value, offset and size.
		/// This is the first function called from the TeraTypeValue code.
		/// </summary>
		public TeraTypeClobWrapper(Object value, int offset, int size, bool sizeInBytes, bool isNullable, ParameterDirection direction, WpSessionContext sessionContext)
            : base(value, offset, size, isNullable, direction, sessionContext)
        {
			//
			// 1. Set up the actual work horse class TeraTypeClobDeferred
			//
			_lob = new TeraTypeClobDeferred(Value, offset, (int)_size, sizeInBytes, isNullable, direction, sessionContext);
			_backuplob = _lob;

			//
			// 2. Set up the properties inherited from TeraTypeLob and TeraTypeLobWrapper
			//
			IsNull                 = _lob.IsNull;
			_typeOfLobData         = _lob.TypeOfLobValueData;
			_size                  = _lob.Size;
			// The deferred instance is built with the wrapper base's _size. Its resolved size and
			// offset are then copied back here, so that the wrapper and the deferred instance
			// agree.
			_offset                = (int)((TeraTypeClobDeferred)_lob).Offset;
			_sizeInBytes           = sizeInBytes;

			LobOptimizationSetting = LobOptimization.Deferred;
		}

		// 
		// A LOB Wrapper uses a wrapper Clob underneath which makes this Begin a
		// little differently than the real Clob
		//
		public override void BeginWrite(ParcelWriter writer)
		{
			if (!BeginWriteHasBeenCalled)
			{
				BeginWriteHasBeenCalled = true;

				ByteLengthUsedForInLine = 0;

				// The session limit caps every estimate; reaching it selects MaxLobByteSize
				// instead of a real size.
				uint maxRequestSize = _sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest];

				//
				// Get InLine Max Length Possibility
				//
				ByteLengthUsedForInLine = ByteLengthUsedForClob(writer, maxRequestSize);

				//
				// Find out where the data for this candidate is coming from,
				// and if it can be put inline.
				//
				if(IsNull)
				{
					// A null Clob takes only the 8-byte length field.
					ByteLengthUsedForSlob = 8;
				}
				else if (_typeOfLobData == TypeOfLobData.String || _typeOfLobData == TypeOfLobData.CharArray)
				{
					//
					// We know the byte length from the characters available
					//

					Int32 totalLengthAvailable = (_typeOfLobData == TypeOfLobData.String ? ((String)Value).Length : ((Char[])Value).Length) - _offset;
					UInt64 actualByteLength = 0;

					if (_size != 0)
					{
						//
						// Get the size if its in bytes or chars
						//
						if (_sizeInBytes == false)
						{
							// A character size is capped at the characters left after the offset.
							// For example, a 10-character string with offset 4 and size 20 uses 6
							// characters.
							UInt64 sizeToUse = ((UInt64)totalLengthAvailable < _size) ? (UInt64)totalLengthAvailable : _size;
							if (sizeToUse != 0)
							{
								actualByteLength = (UInt64)(LobFieldSize + (writer.GetMaxByteCount((int)sizeToUse) - writer.BytesPerCharacter));
							}
						}
						else
						{
							UInt64 maxBytes = (UInt64)(writer.GetMaxByteCount((int)totalLengthAvailable) - writer.BytesPerCharacter);
							actualByteLength = LobFieldSize + ((_size < maxBytes) ? (UInt64)_size : maxBytes);
						}
					}
					// Also covers an offset at the end of the text, where no characters remain and
					// only the length field is counted.
					if (_size == 0 || actualByteLength == 0)
					{
						ByteLengthUsedForSlob = LobFieldSize;

					}
					else if (actualByteLength >= maxRequestSize)
					{
						ByteLengthUsedForSlob = Decimal.ToUInt64(TeraTypeLob.MaxLobByteSize);

					}
					else
					{
						ByteLengthUsedForSlob = actualByteLength;
					}
				}
				else
				{
					//
					// The length of the data is not known up front, e.g. for a TextReader
					//
                    ByteLengthUsedForSlob = ByteLengthUsedForClob(writer, maxRequestSize);
				}

			}
			_lob.BeginWrite(writer);
		}

		/// <summary>
		/// Used to check if we can use <see cref="ParameterOptimization.InlineParameter">InlineParameter optimization</see> for a particular LOB.
		/// </summary>
		/// <param name="writer">The ParcelWriter associated with the request</param>
		/// <param name="maxParameterRowSpace">The maximum space (MaxRequestSize-MaxResponseSize-TableDefinitionSpace) available to store parameter rows</param>
        //
        // 0 size lobs that are just text readers that cant be rewound and other lobs
        // bigger than the max parameter row space cant be inlined
        //
		public override bool IsOptimizationCandidate(ParcelWriter writer, uint maxParameterRowSpace)
		{
			// Empty and non null Clobs or Clobs where the size is specified to be bigger then the remainder of the
			// parameter space cannot be inlined.
			if ((_typeOfLobData == TypeOfLobData.TextReader && _size == 0) | (_size > maxParameterRowSpace))
				return false;

			return true;
        }

		/// <summary>
		/// Re-initializes the TeraType so that its Write() methods will start writing
		/// from the beginning again.
		/// Used by InlineParameter optimization function.
		/// </summary>
		public override void SetLobOptimization(LobOptimization optimizeType)
		{
			//
			// assign the current choice of the optimization
			//
			LobOptimizationSetting = optimizeType;

			switch (optimizeType)
			{
				case LobOptimization.Deferred: 
					_lob = _backuplob;
					break;

				case LobOptimization.AttachmentInline:
				case LobOptimization.DirectInline: 
					// An inline Clob is built from the already resolved value, size and offset;
					// any TextReader is read inside its constructor.
					_lob = new TeraTypeClob(Value, _size, (uint)_offset, _sizeInBytes, IsNullable, Direction);
					_lob.LobOptimizationSetting = optimizeType;
                    _lob.SessionContext = _sessionContext;
					break;

				default: 
					throw UtlTrace.TraceException(new InvalidOperationException());
			}
		}

		/// <summary>
		/// Method to create a specific type of TeraType.   Each TeraType will
		/// have a method such as this.
		/// </summary>
		/// <param name="teraType">The tera type requested, used to determine nullability</param>
		/// <param name="size">The size of the value to be sent</param>
		/// <param name="precision">Specifies the maximum number of decimal digits for a DECIMAL column type</param>
		/// <param name="scale">Specifies the maximum number of digits to the right of the decimal for a Decimal column type</param>
		/// <param name="offset">The position/offset to pick the value from</param>
		/// <param name="deriveTeraTypeFromDbType">True if we need to consult the factory class type table that represents all the different TeraType mappings to the corresponding Data Types possibilities.</param>
		/// <param name="sizeInBytes">If the size is the number of bytes or the number of chars to send</param>
		/// <param name="sessionContext">The session context</param>
		/// <param name="direction">The direction of the parameter</param>
		/// <param name="value">The value to be stored in the TeraType</param>
		/// <returns>A specific type of TeraType</returns>
		public static	TeraTypeBase CreateInstance(TeraType teraType, 
													int size, 
													byte precision, 
													byte scale, 
													int offset, 
													bool deriveTeraTypeFromDbType, 
													bool sizeInBytes,
                                                    WpSessionContext sessionContext, 
													ParameterDirection direction,
													Object value)
		{
			// Any of the three nullable TeraType variants makes the wrapper nullable.
			return new TeraTypeClobWrapper(value, offset, size,  sizeInBytes, teraType == TeraType.ClobWrapperNull || teraType == TeraType.ClobDeferredNull || teraType == TeraType.ClobNull, direction, sessionContext);
		}
	} // TeraTypeClobWrapper
} // namespace
