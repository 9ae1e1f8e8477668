using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature: the version of the client, as ASCII text (for example "17.20.0.0").
    /// The text is encoded once here, so the length in the header is known before writing and does
    /// not depend on the session character set.
    /// </summary>
    internal sealed class PclFeatureClientVersion : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = 4;

        private readonly byte[] _version;

        public PclFeatureClientVersion(string clientVersion)
            : this(Encoding.ASCII.GetBytes(clientVersion ?? string.Empty))
        {
        }

        private PclFeatureClientVersion(byte[] version)
            : base(FEATURE_CODE, (ushort)version.Length)
        {
            _version = version;
        }

        public override uint Write(ParcelWriter writer)
        {
            return base.Write(writer) + writer.WriteBytes(_version, 0, _version.Length);
        }
    }
}
