using System;
using System.Collections.Generic;

#if MONO
using System.Data.TeraClient;
#endif

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Multipart Indic Data Parcel.
    /// This parcels is for handling Multi-Row Inserts.
    /// 
    /// Reference GDS.
    /// </summary>
    internal class PclMultiIndicDataGroup : IParcelWrite
    {
        ParcelHeader _headerType;
        TeraTypeBase[][] _teraTypes;
        uint _startingParameterRowIndex;
        uint _lastParameterRowIndexProcessed;
        WpSessionContext _sessionContext;

        /// <summary>
        /// The maximum parameter row space for use in slob optimization
        /// </summary>
        uint _maxParamRowSpace;

        /// <summary>
        /// This is a list of each parameter rows byte length.
        /// The list starts at <c>_startingParameterRowIndex</c> and 
        /// contains <c>_teraTypes.Length</c> entries.
        /// </summary>
        private List<uint> _parameterRowsByteLength; 

        //****************************************************
        //****************** Properties **********************
        //****************************************************

        /// <summary>
        /// The last parameter row written to the buffer.
        /// </summary>
        public uint LastParameterRowIndexProcessed
        {
            get{ return _lastParameterRowIndexProcessed;}
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public PclMultiIndicDataGroup(ParcelHeader headerType, WpSessionContext sessionContext, uint maxParamRowSpace)
        {
            _headerType = headerType;
            _sessionContext = sessionContext;
            _startingParameterRowIndex = 0;
            _lastParameterRowIndexProcessed = 0;
            _maxParamRowSpace = maxParamRowSpace;
            _parameterRowsByteLength = new List<uint>();
        }

        /// <summary>
        /// The maximum length of the parcel body is the length of many parameter rows or the max bytes size (which ever 
		/// one is the smallest) + the length of an MultiIndicData parcel.
        /// additionally recalculate the byte lengths of each parameter row.
        /// </summary>
        /// <returns></returns>
        public uint GetMaxLength(ParcelWriter writer)
        {
            bool hasExceededMax = false;
            uint maxBufferLength = _sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest];
            ulong totalParameterBytes = MultiIndicDataParameterRowLength( writer, _startingParameterRowIndex );
            _parameterRowsByteLength.Add((uint)totalParameterBytes);
            uint paramRowIndex;
           
            for( paramRowIndex = _startingParameterRowIndex + 1;
                 paramRowIndex < _teraTypes.Length; paramRowIndex++ )
            {
                uint byteLength = MultiIndicDataParameterRowLength( writer, paramRowIndex );
                _parameterRowsByteLength.Add(byteLength);
                totalParameterBytes += byteLength;
                if (totalParameterBytes >= maxBufferLength)
                {
                    hasExceededMax = true;
                }
            }
           
            if(hasExceededMax)
            {
                return maxBufferLength;
            }
            else
            {
                return (uint)totalParameterBytes;
            }
        }


        /// <summary>
        /// This method returns the max length of a Multipart Indic Data group. 
        /// A MultipartIndicData parcel is appended with an EndMultipartIndicData parcel.
        /// </summary>
        /// <returns>The maximum length of the Multi-Row Insert parcel.</returns>
        private uint MultiIndicDataParameterRowLength( ParcelWriter writer, uint parameterRow)
        {
            uint byteLength = PclMultipartIndicData.CalculateNullIndicatorBits( (uint)_teraTypes[0].Length );
            uint inLinedLob = 0;
            foreach( TeraTypeBase teraType in _teraTypes[parameterRow] )
            {
                TeraTypeLobWrapper wrapper = teraType as TeraTypeLobWrapper;
                if(wrapper != null)
                {
                    wrapper.Lob.BeginWrite(writer);
                }
                else
                {
                    teraType.BeginWrite(writer);
                }
                byteLength = byteLength + (uint)teraType.ActualByteLength;
                if (teraType.IsInLinedLob)
                {
                    inLinedLob += (uint)teraType.ActualByteLength;
                }
            }
            
			if (byteLength > _maxParamRowSpace || (byteLength - inLinedLob) > _sessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize])
            {
                throw UtlTrace.TraceException(new TdException("InvalidDataPclSize"));
            }

            Parcel mipParcel = new Parcel(_headerType, ParcelFlavor.MultipartIndicData, byteLength);
            Parcel endMipParcel = new Parcel( _headerType, ParcelFlavor.EndMultipartIndicData, 0);            
            
            return (mipParcel.Length + endMipParcel.Length);
        }

        /// <summary>
        /// Accept the parameter values to write as parcels
        /// </summary>
        /// <param name="teraTypes"></param>
        /// <param name="startingParameterIndex"></param>
        public void BindParameters( TeraTypeBase[][] teraTypes, uint startingParameterIndex )
        {
            if (teraTypes == null) 
            {  
              throw new ArgumentNullException("teraTypes");  
            }
            if (teraTypes.Length == 0) 
            {  
               throw new ArgumentOutOfRangeException("teraTypes");         
            }

            _teraTypes = teraTypes;
            _startingParameterRowIndex = startingParameterIndex;
        }
        

        /// <summary>
        /// Takes in the TeraType[][] array, start writing from the starting parameter index.
        /// Creates instances of Multipart IndicData request as
        /// a single Multipart IndicData Parcel and End Multipart IndicData parcel for the rows that will fit in the 
        /// buffer given.
        /// iterativley create new Multipart IndicData parcels until the remaining parameter row(s) can fit into the
        /// buffer or the writer is unable to write all remaining parameter row(s) to the buffer.
        /// Calls Parcel.Write which writes the Parcel Header.
        /// </summary>
        /// <param name="writer">Binary Writer</param>
        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = 0;
            
            if (_teraTypes.Length > 1)
            {
                PclIteratedRequest iteratedParameterRowRequests = new PclIteratedRequest( _headerType, _teraTypes, _sessionContext, _startingParameterRowIndex, _maxParamRowSpace, _parameterRowsByteLength );
                bytesWritten += iteratedParameterRowRequests.Write( writer );
                _lastParameterRowIndexProcessed = iteratedParameterRowRequests.LastParameterIndexProcessed;
            }
            else
            {
                bool lobsExist = ParcelUtilities.LobExistsInParameterRow( _teraTypes[0] );
				ulong maxRowSpace = 0;
				
				if (!_sessionContext[WpSessionContext.DbsFeatures.SmartLobClientToServer]  &&
					!_sessionContext[WpSessionContext.DbsFeatures.InLineLobToServer] )
				{
					maxRowSpace = _maxParamRowSpace;
				}
				else if(lobsExist)
				{
					maxRowSpace = writer.AvailableBytes;
				}
				else
				{
					maxRowSpace = _sessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize];
				}

                bytesWritten += PclIteratedRequest.WriteData( writer, _headerType, _teraTypes[0], maxRowSpace, 
					_sessionContext[WpSessionContext.DbsFeatures.SmartLobClientToServer], lobsExist);
            }
            return bytesWritten;
        }

        /// <summary>
        /// LOBs are grouped together by size.  For those LOB's that are of the groupSize,
        /// the parameter index and LOB key are used to create an LobKey struct.
        /// This struct is then added to a collection sorted by the LOB size.  If the LOB size matches then 
        /// the parameter index is used to sort the data.  
        /// If the LOB's are of the same size and the same parameter index then, it won't matter,
        /// because they are all the same LOB.  
        /// This collection will be used to supply data to the client in certain queries for SLOB
        /// optimization. 
        /// </summary>
        internal struct LobKey : IComparable<LobKey>
        {
            int _paramIndex;
            ulong _size;
            public LobKey(int paramIndex, ulong paramSize)
            {
                _paramIndex = paramIndex;
                _size = paramSize;
            }

            public int ParamIndex
            {
                get { return _paramIndex; }
            }

            public ulong ParamSize
            {
                get { return _size; }
            }

            /// <summary>
            /// CompareTo returns:
            /// 
            /// Zero - This instance is equal to RIGHT.
            /// 
            /// Greater than zero - This instance is greater than RIGHT.
            /// 
            /// Less than zero - This instance is less than RIGHT.
            /// </summary>
            /// <param name="right">entry class</param>
            /// <returns>0 when same; greater than 0 when larger; less than 0 when smaller</returns>
            public int CompareTo(LobKey right)
            {
                if (this._size == right._size)
                {
                    if (this._paramIndex < right._paramIndex)
                    {
                        return -1;
                    }
                    else if (this._paramIndex > right._paramIndex)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else if (this._size > right._size)
                {
                    return 1;
                }
                else if (this._size < right._size)
                {
                    return -1;
                }
                else // should never happen
                {
                    return 1;
                }
            }
        }
    }
}
