namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature without a body: the client can redrive a request after a reconnect.
    /// Sent only when the connection's recovery is not Off.
    /// </summary>
    internal sealed class PclFeatureRedrive : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = PclGatewayConfig.REDRIVE;

        public PclFeatureRedrive()
            : base(FEATURE_CODE, 0)
        {
        }
    }
}
