namespace Teradata.Client.Provider
{
    /// <summary>
    /// Logon parcel: one byte that asks for extended object names in responses (1) or not (0),
    /// then the logon string to the end of the body, in the writer's encoding. The logon string
    /// is built by the session (data source, user, password and account).
    /// </summary>
    internal class PclLogon : IParcelWrite
    {
        private const byte EON_ENABLED = 1;
        private const byte EON_DISABLED = 0;

        private readonly ParcelFlavor _flavor;
        private readonly string _text;
        private readonly byte _eonResponseMode;

        public PclLogon(string logonString, bool eonResponseMode)
            : this(ParcelFlavor.Logon, logonString, eonResponseMode)
        {
        }

        /// <summary>
        /// For parcels with the same layout under another flavor.
        /// </summary>
        protected PclLogon(ParcelFlavor flavor, string text, bool eonResponseMode)
        {
            _flavor = flavor;
            _text = text ?? string.Empty;
            _eonResponseMode = eonResponseMode ? EON_ENABLED : EON_DISABLED;
        }

        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = Parcel.Write(writer, ParcelHeader.Standard, _flavor, GetBodyLength(writer));
            bytesWritten += writer.WriteByte(_eonResponseMode);
            bytesWritten += writer.WriteString(_text);
            return bytesWritten;
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(ParcelHeader.Standard, GetBodyLength(writer));
        }

        private uint GetBodyLength(ParcelWriter writer)
        {
            return 1u + writer.GetByteLength(_text);
        }
    }
}
