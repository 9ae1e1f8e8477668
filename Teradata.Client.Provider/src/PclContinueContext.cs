#if MONO
using System.Data.TeraClient;
using TD = Teradata.Client.Provider;
#endif

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This is a non-Fault Tolerance class that represents the ContinueContext protocol class of the GDS document. 
    /// The purpose of this class is to requeue and/or restart an iterative request that failed due to a parcel 
    /// overflow/underflow or a unexpected parcel kind.  
    /// </summary>
    internal class PclContinueContext : IParcelWrite
    {
        ParcelHeader _headerType;
        byte[] _context;
        uint _bodyLength;

        /// <summary>
        /// Constructor that reads the context array of bytes from the reader.
        /// </summary>
        /// <param name="reader">Parcel reader.</param>
        public PclContinueContext(ParcelReader reader, WpSessionContext context)
        {
            _bodyLength = reader.BodyLength;
            _context = reader.ReadBytes(_bodyLength);
            _headerType = ParcelHeader.Standard;  // no alt headers for this parcel
        }

        /// <summary>
        /// This method returns the size of the parcel.
        /// </summary>
        /// <param name="writer">The ParcelWriter that has the buffer size.</param>
        /// <returns>The size of the entire parcel.</returns>
        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, _bodyLength);
        }

        /// <summary>
        /// Writes the continue request parcel holding the context bytes.
        /// </summary>
        /// <param name="writer">The writer that has the buffer to write parcel to.</param>
        /// <returns>The number of bytes written.</returns>
        public uint Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, _headerType, ParcelFlavor.ContinueRequest, _bodyLength) + writer.WriteBytes(_context, 0, _context.Length);
        }

        /// <summary>
        /// A byte array retrieved from reader.
        /// </summary>
        public byte[] Context
        {
            get { return _context; }
        }

        /// <summary>
        /// Generates an instance of the PclContinueContext
        /// </summary>
        /// <param name="reader">The ParcelReader.</param>
        /// <param name="sessionContext">The WpSession Context.</param>
        /// <returns>The ContinueContext parcel.</returns>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclContinueContext(reader, sessionContext);
        }
    }
}
