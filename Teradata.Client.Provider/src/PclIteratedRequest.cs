using System;
using System.Collections.Generic;

#if MONO
using System.Data.TeraClient;

#endif
namespace Teradata.Client.Provider
{
    /// <summary>
    /// This class is an iterative group of PclMultipartIndicData parcels.
    /// The request will attempt to write as many TeraType rows that will fit into the buffer.
    /// If no LOBs exist in the rows, it will attempt to fill out the buffer.  
    /// If LOBs do exist in any parameter row, the parameter rows will be split into separate parameter rows. 
    /// This will ensure that LOBs are not split between requests.
    /// </summary>
    internal class PclIteratedRequest
    {
        private const uint LENGTH_OF_REMAINING_PARCELS = 12;

        private TeraTypeBase[][] _teraTypes;
        private WpSessionContext _sessionContext;
        private uint _startingParameterRowIndex;
        private uint _lastParameterRowProcessed;
        private ParcelHeader _headerType;
        private bool _lobsExist;
        
        private LobStrategyContext _slobStrategy;

        /// <summary>
        /// The maximum parameter row space for use in slob optimization
        /// </summary>
        uint _maxParamRowSpace;

        /// <summary>
        /// This is a list of each parameter rows byte length.
        /// The list starts at <c>_startingParameterRowIndex</c> and 
        /// contains <c>_teraTypes.Length</c> entries.
        /// </summary>
        private List<uint> _paramRowsByteLength;
        
        /// <summary>
        /// Constructor accepts starting param index and teraTypes.
        /// </summary>
        /// <param name="teraTypes"></param>
        /// <param name="startingParameterRowIndex"></param>
        public PclIteratedRequest( ParcelHeader headerType, TeraTypeBase[][] teraTypes, WpSessionContext sessionContext, uint startingParameterRowIndex, uint maxParamRowSpace, List<uint> paramRowsByteLength)
        {   
            _teraTypes = teraTypes;
            _sessionContext = sessionContext;
            _startingParameterRowIndex = startingParameterRowIndex;            
            _headerType = headerType;
            _lobsExist = ParcelUtilities.LobExistsInParameterRow(_teraTypes[_startingParameterRowIndex]);
            _slobStrategy = new LobStrategyContext(new StrategyVaryingParamRowSize());
            _maxParamRowSpace = maxParamRowSpace;
            _paramRowsByteLength = paramRowsByteLength;
        }

        /// <summary>
        /// Which Parameter Row did the Iterative request finish on.
        /// </summary>
        public uint LastParameterIndexProcessed
        {
            get { return _lastParameterRowProcessed; }
        }


        /// <summary>
        /// The only real key is the param size. The parameter index is included for uniqueness
        /// and constant sort functionality to keep parameters in order within similarly sized
        /// parameters.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="teraTypeRow"></param>
        /// <param name="maxByteRowSpace"></param>
        /// <returns>smallest entry is first; largest shared value in the list is the last item</returns>
        private static SortedList<PclMultiIndicDataGroup.LobKey, TeraTypeLobWrapper> FindLobsForSlobOptimization(
            ParcelWriter writer, TeraTypeBase[] teraTypeRow, ulong maxByteRowSpace)
        {
            int i = 0; // this is the index of the parameter -- not the object type identifier
            PclMultiIndicDataGroup.LobKey key;
            ulong byteLengthToBeUsed;
            SortedList<PclMultiIndicDataGroup.LobKey, TeraTypeLobWrapper> slobOptimizationCandidates =
                new SortedList<PclMultiIndicDataGroup.LobKey, TeraTypeLobWrapper>();

            foreach (TeraTypeBase teraType in teraTypeRow)
            {
                if (!teraType.IsNull && teraType.IsDeferredLob)
                {
                    TeraTypeLobWrapper lobWrapper = (TeraTypeLobWrapper) teraType;
                    if (lobWrapper.IsOptimizationCandidate(writer, (uint) maxByteRowSpace) && lobWrapper.CanPossiblyFitInBuffer(maxByteRowSpace))
                    {
                        key = new PclMultiIndicDataGroup.LobKey(i, lobWrapper.LobOptimizationKey);
                        slobOptimizationCandidates.Add(key, lobWrapper);
                    }
                }
                i++; // nulls consume an index as well as non-nulls
            }
            return slobOptimizationCandidates;
        }

        /// <summary>
        /// SLOB optimization only applies to the single parameter rows.
        /// make recursive call to write large row in single parcel by itself.
        /// </summary>
        /// <param name="writer"></param>
        public static uint WriteData(ParcelWriter writer, ParcelHeader pclHeader, TeraTypeBase[] teraTypesRow, ulong maxRowSpace, bool isSlobSupported, bool lobsExist)
        {
            uint bytesWritten = 0;

            PclMultipartIndicData mipData;
            mipData = new PclMultipartIndicData(pclHeader);
            uint nullIndex;
            bool truncated;
            mipData.BindParameters(writer, teraTypesRow, true, (uint)maxRowSpace, 0, out nullIndex, out truncated);
            if (truncated || nullIndex != (teraTypesRow.Length - 1))
            {
                throw UtlTrace.TraceException(new TdException("InvalidDataPclSize"));
            }

            uint startPosition = writer.Position;
            bytesWritten += mipData.Write(writer);
            ulong bytesWrittenToBuffer = writer.Position - startPosition;

            if (isSlobSupported && lobsExist)
            {
                SortedList<PclMultiIndicDataGroup.LobKey, TeraTypeLobWrapper> sortedListOfLobs = FindLobsForSlobOptimization(writer, teraTypesRow, maxRowSpace);
				if(sortedListOfLobs != null && sortedListOfLobs.Count > 0 && bytesWrittenToBuffer < maxRowSpace)
				{
					foreach (var entry in sortedListOfLobs)
					{
						TeraTypeLobWrapper wrapper = entry.Value;
						if (!wrapper.IsNull)
						{
							// keep track of overhead space for slob data group
							ulong slobParcelOverhead = PclSlobDataGroup.SlobGroupApproximateLength(pclHeader, wrapper.ByteLengthUsedForSlob) + ParcelUtilities.SPACE_FOR_PARCEL;
     
							// Can't add even a single char; we leave that for the last parcel
							if ((slobParcelOverhead + 1 + ParcelUtilities.SPACE_FOR_LAST_PARCEL) > writer.AvailableBytes)
							{
								break;
							}

							// can't fit even with maximum overhead considered
							if (bytesWrittenToBuffer + slobParcelOverhead > maxRowSpace)
							{
								break;
							}

							wrapper.SetLobOptimization(TeraTypeBase.LobOptimization.Slob);
							wrapper.Lob.BeginWrite(writer);
							wrapper.BeginWriteHasBeenCalled = true;

							PclSlobDataGroup slobData = new PclSlobDataGroup(pclHeader, entry.Key.ParamIndex + 1, wrapper);
							bytesWritten += slobData.Write(writer);

							bytesWrittenToBuffer = writer.Position - startPosition;
						}
					}
				}
            }

            PclEndMultipartIndicData endMipData = new PclEndMultipartIndicData(pclHeader);
            bytesWritten += endMipData.Write(writer);
            return bytesWritten;
        }

        /// <summary>
        /// This method will write multipart indic data on the request, this may be in multiple parcels depending on lob sizes, buffer size.
        /// First calculate the maximum buffer size for a single parcel:
        ///    BufferSize - Overhead.
        /// If LOBs do exist in the parameter rows, then send the maximum buffer size to be processed by WriteData method 
        /// in the group.
        /// If there are no LOBs then write as much data as possible to the buffer.
        /// If the length of the next parameter row is larger than the available bytes then set the _lastParameterRowProcessed and return.
        /// If LOBs do exists in the parameter row, then recalculate the maximum buffer size available.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public uint Write( ParcelWriter writer)
        {
            uint bufferSize = _sessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize];
            uint lengthOfRemainingTeraTypesRows = (uint)_teraTypes.Length;
            int remainingTeraTypesRows = (int)lengthOfRemainingTeraTypesRows - (int)_startingParameterRowIndex;
            uint numberOfParametersInRow = (uint)_teraTypes[_startingParameterRowIndex].Length;
            uint parameterRowSpace = 0;
            bool isSlobSupported = _sessionContext[WpSessionContext.DbsFeatures.SmartLobClientToServer];
            uint availableBytesToWrite = writer.AvailableBytes - ParcelUtilities.SPACE_FOR_LAST_PARCEL ;

            if (_lobsExist)
            {
				if(!isSlobSupported)
				{
					parameterRowSpace = _maxParamRowSpace;
				}
				else
				{
					parameterRowSpace = (uint)_slobStrategy.StrategyContextInterface(lengthOfRemainingTeraTypesRows, numberOfParametersInRow, _startingParameterRowIndex, availableBytesToWrite, bufferSize);
				}
            }
            else
            {
                parameterRowSpace = bufferSize;
            }

            uint currentTeraTypeRow = _startingParameterRowIndex;
            uint totalBytesWritten = 0;
            uint i;

            lengthOfRemainingTeraTypesRows = (uint)_teraTypes.Length;
            for (i = _startingParameterRowIndex; i < lengthOfRemainingTeraTypesRows; i++)
            {
                totalBytesWritten += WriteData(writer, _headerType, _teraTypes[i], parameterRowSpace, isSlobSupported, _lobsExist);

                uint numberOfTeraTypesProcessedInParameterRow = i - _startingParameterRowIndex + 1;

                if (numberOfTeraTypesProcessedInParameterRow < _paramRowsByteLength.Count)
                {
                    if (_paramRowsByteLength[(int) numberOfTeraTypesProcessedInParameterRow] + 1 + ParcelUtilities.SPACE_FOR_LAST_PARCEL > writer.AvailableBytes)
                    {
                        _lastParameterRowProcessed = i;
                        break;
                    }
                }

                if (isSlobSupported && _lobsExist)
                {
                    availableBytesToWrite = writer.AvailableBytes - ParcelUtilities.SPACE_FOR_LAST_PARCEL;
                    currentTeraTypeRow++;
                    if (currentTeraTypeRow < remainingTeraTypesRows)
                    {
                        parameterRowSpace = (uint)_slobStrategy.StrategyContextInterface((uint)remainingTeraTypesRows, numberOfParametersInRow, currentTeraTypeRow, availableBytesToWrite, bufferSize);
                    }
                }
            }

            if (i == lengthOfRemainingTeraTypesRows)
            {
                _lastParameterRowProcessed = lengthOfRemainingTeraTypesRows - 1;
            }

            return totalBytesWritten;
        }
    }
}
