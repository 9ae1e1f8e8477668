/*
 * Builds the two-byte SPOptions parcel: a standard header, then the print option byte, then the
 * save option byte, each cast from the enum value given to the constructor.
 */
namespace Teradata.Client.Provider
{
    internal sealed class PclSPOptions : IParcelWrite
    {
        private SplPrintOption _printOption;

        private SplSaveOption _saveOption;

        private const uint PARCEL_BODY_SIZE = 2u;

        public PclSPOptions(SplPrintOption print, SplSaveOption save)
        {
            _printOption = print;
            _saveOption = save;
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            // Uses the literal 2 rather than PARCEL_BODY_SIZE, so this, Write's header length and
            // its two field writes must change together.
            return Parcel.GetLength(ParcelHeader.Standard, 2u);
        }

        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = Parcel.Write(writer, ParcelHeader.Standard, ParcelFlavor.SPOptions, 2u);
            bytesWritten += writer.WriteSByte((sbyte)_printOption);
            bytesWritten += writer.WriteSByte((sbyte)_saveOption);
            return bytesWritten;
        }

        public enum SplPrintOption : sbyte
        {
            Yes = 80,
            No = (sbyte)'N'
        }

        public enum SplSaveOption : sbyte
        {
            Yes = 89,
            No = (sbyte)'N'
        }
    }


}
