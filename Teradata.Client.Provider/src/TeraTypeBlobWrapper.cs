using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// This is the External Representation of the native client level Blob parameter
	/// represented by the .NET Provider data types.  This is how a user's request is
	/// requesting the data to be sent across the wire
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "The is a wrapper class")]
	internal class TeraTypeBlobWrapper : TeraTypeLobWrapper
	{
		/// <summary>
		/// Constructor taking a parameter value, offset and size.
		/// This is the first function called from the TeraTypeValue code.
		/// </summary>
		public TeraTypeBlobWrapper(object value, int offset, int size, bool isNullable, ParameterDirection direction, WpSessionContext sessionContext)
			: this(value, offset, size, isNullable, false, direction, sessionContext)
		{
		}

		/// <summary>
		/// Constructor taking a parameter value, offset and size.
		/// This is the first function called from the TeraTypeValue code.
		/// </summary>
		public TeraTypeBlobWrapper(object value, int offset, int size, bool isNullable, bool isElicitFile, ParameterDirection direction, WpSessionContext sessionContext)
            : base(value, offset, size, isNullable, direction, sessionContext)
		{
			//
			// 1. Set up the actual work horse class TeraTypeBlobDeferred
			//
			_lob = new TeraTypeBlobDeferred(Value, offset, size, isNullable, isElicitFile, direction);
			// The backup keeps the deferred instance reachable after SetLobOptimization replaces
			// _lob with an inline TeraTypeBlob.
			_backuplob = _lob;

			//
			// 2. Set up the properties inherited from TeraTypeLob and TeraTypeLobWrapper
			//
			IsNull                 = _lob.IsNull;
			// Properties are copied from the deferred instance rather than recomputed, because its
			// constructor has already resolved the value type, a zero size and the stream offset.
			_typeOfLobData         = _lob.TypeOfLobValueData;
			_size                  = _lob.Size;
			// For a stream the deferred constructor has already skipped the offset and reset it to
			// 0, so the wrapper never applies the offset a second time.
			_offset                = (int)((TeraTypeBlobDeferred)_lob).Offset;

			// Every wrapper starts out deferred; the inline choice is made later through
			// SetLobOptimization.
			LobOptimizationSetting = LobOptimization.Deferred;
		}

		/// <summary>
		/// Computes the two candidate row sizes once, guarded by BeginWriteHasBeenCalled, and then
		/// always forwards to the current _lob so that it can prepare its own state.
		/// </summary>
		public override void BeginWrite(ParcelWriter writer)
        {

		    if (!BeginWriteHasBeenCalled)
		    {
				BeginWriteHasBeenCalled = true;

				//
				// Obtain the possible byte lengths used by the Blob.
				//
				ByteLengthUsedForInLine = 0;
				ByteLengthUsedForSlob   = 0;

				//
				// Possibility 1: assuming all data can fit into a row
				//
				if (_size != 0)											// Size can be specified we have the choice of putting it inline
				{
					// With no size given the data length is unknown, so the inline candidate
					// contributes only the length field.
					ByteLengthUsedForInLine = _size;
				}
				else
					ByteLengthUsedForInLine = 0;	// contributes this much to the row length

				//
				// Find out where the data for this candidate is coming from,
				// and how much of it is available.
				//
				if (!IsNull && _size != 0)
				{
					if (_typeOfLobData == TypeOfLobData.ByteArray)
					{
						UInt64 totalLength = (UInt64)((byte[])Value).Length;
						// Caps the requested size at what remains after the offset. For example, a
						// 100-byte array with offset 30 and size 200 gives 70.
						UInt64 availableLength = totalLength - (uint)_offset < _size || _size == 0 ? totalLength - (uint)_offset : _size;

						if (_size == 0 && totalLength == 0)
							ByteLengthUsedForSlob = 0;
						else if (_size > availableLength)
							ByteLengthUsedForSlob = availableLength;
						else
							ByteLengthUsedForSlob = _size;
					}
					else
						ByteLengthUsedForSlob = _size;
				}
				//
				// Remember to include the size of the lob length field in each of the possibilities
				//

				if (ByteLengthUsedForSlob < Decimal.ToUInt64(TeraTypeLob.MaxLobByteSize))
					ByteLengthUsedForSlob	+= TeraTypeLob.LobFieldSize;

				// The length field is added only while the size is below MaxLobByteSize, so a size
				// at the maximum is not pushed past it.
				if (ByteLengthUsedForInLine < Decimal.ToUInt64(TeraTypeLob.MaxLobByteSize))
					ByteLengthUsedForInLine	+= TeraTypeLob.LobFieldSize;
		    }
			_lob.BeginWrite(writer);
		}

		/// <summary>
		/// Used to check if we can use <see cref="ParameterOptimization.InlineParameter">InlineParameter optimization</see> for a particular LOB.
		/// </summary>
		/// <param name="writer">The ParcelWriter associated with the request</param>
		/// <param name="maxParameterRowSpace">The maximum space (MaxRequestSize-MaxResponseSize-TableDefinitionSpace) available to store parameter rows</param>
		public override bool IsOptimizationCandidate(ParcelWriter writer, uint maxParameterRowSpace)
		{
			// Empty and non null blobs or blobs where the size is specified to be bigger then the remainder of the
			// parameter space cannot be inlined.
			if ((_typeOfLobData == TypeOfLobData.Stream && _size == 0) | (_size > maxParameterRowSpace))
				return false;

			// A stream with a given size, or any byte array whose size fits in the row space, may
			// be inlined.
			return true;
        }

		/// <summary>
		/// Re-initializes the TeraType so that its Write() methods will start writing
		/// from the beginning again.
		/// Used by InlineParameter and Request::SuperReset functions.
		/// </summary>
		public override void SetLobOptimization(LobOptimization optimizeType)
		{
			//
			// assign the current choice of the optimization
			//
			LobOptimizationSetting = optimizeType;

			// The inline options replace _lob; Deferred restores the deferred form kept as the backup.
			switch (optimizeType)
			{
				case LobOptimization.Deferred : 
					_lob = _backuplob;
					break;

				case LobOptimization.DirectInline:
				case LobOptimization.AttachmentInline: 
					// A new inline Blob is built from the wrapper's resolved value, size and
					// offset, so its sizing is computed afresh in its own BeginWrite.
					_lob = new TeraTypeBlob(Value, _size, (uint)_offset, IsNullable, IsNull, this.Direction);
					_lob.LobOptimizationSetting = optimizeType;
                    _lob.SessionContext = _sessionContext;
					break;

				default: 
					throw UtlTrace.TraceException(new InvalidOperationException());
				}
        }

		public static TeraTypeBase CreateInstance(TeraType teraType,
												              int size, 
											                byte precision, 
													            byte scale, 
												              int offset, 
											                bool deriveTeraTypeFromDbType,
                                                            //
                                                            // This is used for LOBs, but for Blobs not needed
                                                            //
                                                            bool sizeInBytes, 
                                                            WpSessionContext sessionContext, 
                                                            ParameterDirection direction,
													        Object value)
		{
			// Any of the three nullable TeraType variants makes the wrapper nullable; sizeInBytes
			// is ignored for Blobs.
			return new TeraTypeBlobWrapper(value, offset, size, teraType == TeraType.BlobWrapperNull || teraType == TeraType.BlobDeferredNull || teraType == TeraType.BlobNull, direction, sessionContext);
		}
	}
} // namespace
