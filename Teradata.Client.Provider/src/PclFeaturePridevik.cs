using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature: the client logs on through the Pridevik security layer. The body is
    /// the layer's version, one byte per part (major, minor, build, revision), in the form the
    /// gateway sends back in its own PRIDEVIK field.
    /// </summary>
    internal sealed class PclFeaturePridevik : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = PclGatewayConfig.PRIDEVIK;

        private readonly byte[] _version;

        public PclFeaturePridevik(byte[] version)
            : base(FEATURE_CODE, (ushort)(version?.Length ?? 0))
        {
            _version = version ?? Array.Empty<byte>();
        }

        public override uint Write(ParcelWriter writer)
        {
            return base.Write(writer) + writer.WriteBytes(_version, 0, _version.Length);
        }
    }
}
