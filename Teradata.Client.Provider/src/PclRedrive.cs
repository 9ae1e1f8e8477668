#if MONO
using System.Data.TeraClient;
using TD = Teradata.Client.Provider;
#endif

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Redrive Request Parcel
    /// Reference GDS.
    /// </summary>
    internal class PclRedrive : IParcelWrite
    {
        bool _redriveStatus;
        const uint PARCEL_BODY_SIZE = 1;
        ParcelHeader _headerType;

        /// <summary>
        /// Redrive Request for Redrive Request without Fault Tolerance.
        /// </summary>
        /// <param name="headerType">Indicates whether the header is an Alternate Header.</param>
        public PclRedrive(ParcelHeader headerType)
        {
            _headerType = headerType;
        }

        /// <summary>
        /// Redrive Request for Redrive Request with Fault Tolerance.
        /// </summary>
        /// <param name="reader">The reader used to read in the contents of the Redrive Parcel.</param>
        /// <param name="context">The WpSessionContext object.</param>
        public PclRedrive(ParcelReader reader, WpSessionContext context)
        {
            if (context[WpSessionContext.DbsFeatures.AphRequest])
            {
                _headerType = ParcelHeader.Alternate;
            }
            else
            {
                _headerType = ParcelHeader.Standard;
            }

            _redriveStatus = (reader.ReadByte() != 0);
        }

        /// <summary>
        /// This method returns the size of the entire Redrive Request parcel.
        /// </summary>
        /// <param name="writer">The ParcelWriter object</param>
        /// <returns>The parcel body's maxlength</returns>
        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }
        
        /// <summary>
        /// This method will write a Redrive Request parcel to the specified writer
        /// </summary>
        /// <param name="writer">The ParcelWriter object</param>
        /// <returns>number of bytes written</returns>
        public uint Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, _headerType, ParcelFlavor.Redrive, PARCEL_BODY_SIZE) + writer.WriteSByte(1);
        }

        /// <summary>
        /// Generates an instance of the PclRedrive parcel.
        /// </summary>
        /// <param name="reader">The ParcelReader.</param>
        /// <param name="sessionContext">The WpSession Context.</param>
        /// <returns>The Redrive parcel.</returns>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclRedrive(reader, sessionContext);
        }

        /// <summary>
        /// Indicates whether the Redrive Request is to be re-driven.
        /// </summary>
        public bool RedriveStatus
        { 
            get{ return _redriveStatus; }
        }
    }
}
