using System.Collections.Generic;
using System.Diagnostics;

#if MONO
using System.Data.TeraClient;
#endif

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Non-FaultTolernace class: Encapsulates Control Data parcels for writing an entire Control Data group.
    /// Reference GDS
    /// </summary>
    internal class PclControlData : IParcelWrite
    {
        const uint PCL_BODY_SIZE = 4;

        ParcelHeader _headerType;
        
        PclContinueContext _pclContinueContext;
        List<PclControlDataParcel> _controlDataParcel; 
        PclOAuthTokens _pclOAuthTokens;

        public PclControlData(PclOAuthTokens pclOauthTokens, PclContinueContext pclContinueContext = null)
        {
            _pclOAuthTokens = pclOauthTokens;
            _pclContinueContext = pclContinueContext;
            _controlDataParcel = new List<PclControlDataParcel>(0);
            _headerType = ParcelHeader.Standard;
        }

        /// <summary>
        /// Based on the parcel flavor passed in AddcontrolData will create the Control Data Parcel with or without a Redrive parcel. 
        /// </summary>
        /// <param name="parcelFlavor">The ControlDataStart ParcelFlavor.</param>
        public void AddControlData(ParcelFlavor parcelFlavor)
        {
            _controlDataParcel.Add( new PclControlDataParcel(parcelFlavor, _headerType));
        }

        /// <summary>
        /// Returns the size of the Control Data parcel Body.
        /// The Control Data Body contains the Start Control Data parcel, End Control Data parcel, Redrive parcel (Optional), Continue Context parcel (Optional).
        /// </summary>
        /// <returns>The entire length of the Control Data Body</returns>
        private uint ControlDataLength()
        {
            uint controlDataLength = 0;
            foreach( PclControlDataParcel parcel in _controlDataParcel)
            {
                controlDataLength += parcel.GetLength();
            }
            if (_pclContinueContext != null)
            {
                controlDataLength += Parcel.GetLength(_headerType, (uint)_pclContinueContext.Context.Length);
            }
            if (_pclOAuthTokens != null)
            {
                controlDataLength += _pclOAuthTokens.GetMaxLength(null);
            }
            controlDataLength += (2 * Parcel.GetLength(_headerType, PCL_BODY_SIZE));

            return controlDataLength;
        }

        /// <summary>
        /// Writes an entire control data parcel group to the specified buffer.
        /// </summary>
        /// <param name="writer">The ParcelWriter that has the buffer where the control data parcel is written </param>
        /// <returns>	The number of bytes written </returns>
        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = 0;
            uint controlDataLength = ControlDataLength(); 
            Debug.Assert(controlDataLength > 0);

            PclControlDataStart controlDataStart = 
                new PclControlDataStart(controlDataLength, _headerType);
            bytesWritten += controlDataStart.Write(writer);
           
            if(_pclContinueContext != null)
            {
                bytesWritten += _pclContinueContext.Write(writer);
            }

            foreach (PclControlDataParcel parcel in _controlDataParcel)
            {
                bytesWritten += parcel.Write(writer);
            }

            if(_pclOAuthTokens != null)
            {
                bytesWritten += _pclOAuthTokens.Write(writer);
            }

            PclControlDataEnd controlDataEnd = 
                new PclControlDataEnd(controlDataLength, _headerType);
            bytesWritten += controlDataEnd.Write(writer);
            
            return bytesWritten;
        }

        /// <summary>
        /// Returns the length of max buffer.
        /// </summary>
        /// <param name="writer">Not used any thing not null is passed.</param>
        /// <returns>Returns the max length of all Control data sections present.</returns>
        public uint GetMaxLength(ParcelWriter writer)
        {
            return ControlDataLength();
        }
    }
}
