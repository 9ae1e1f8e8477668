namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature without a body: the client can connect over TLS. The gateway answers
    /// with the ports it has enabled (its PORTS field).
    /// </summary>
    internal sealed class PclFeatureTls : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = PclGatewayConfig.PORTS;

        public PclFeatureTls()
            : base(FEATURE_CODE, 0)
        {
        }
    }
}
