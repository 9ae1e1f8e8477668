namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature without a body: the client supports the recoverable network protocol.
    /// Sent only when the connection's recovery is not Off.
    /// </summary>
    internal sealed class PclFeatureRecoverableNetworkProtocol : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = PclGatewayConfig.RECOVERABLE_PROTOCOL;

        public PclFeatureRecoverableNetworkProtocol()
            : base(FEATURE_CODE, 0)
        {
        }
    }
}
