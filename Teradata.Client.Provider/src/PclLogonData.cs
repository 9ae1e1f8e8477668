namespace Teradata.Client.Provider
{
    /// <summary>
    /// Logon data parcel: the logon source string (client machine, process, user and program),
    /// sent with the logon when the database records logon sources. The body is the string in the
    /// writer's encoding.
    /// </summary>
    internal sealed class PclLogonData : IParcelWrite
    {
        private readonly string _logonSource;

        public PclLogonData(string logonSource)
        {
            _logonSource = logonSource ?? string.Empty;
        }

        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = Parcel.Write(writer, ParcelHeader.Standard, ParcelFlavor.LogonData, writer.GetByteLength(_logonSource));
            bytesWritten += writer.WriteString(_logonSource);
            return bytesWritten;
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(ParcelHeader.Standard, writer.GetByteLength(_logonSource));
        }
    }
}
