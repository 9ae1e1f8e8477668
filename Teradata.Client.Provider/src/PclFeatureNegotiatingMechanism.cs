namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature without a body: the client has a logon mechanism that negotiates the
    /// mechanism to use. The gateway answers with its NEGOMECH level.
    /// </summary>
    internal sealed class PclFeatureNegotiatingMechanism : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = PclGatewayConfig.NEGOMECH;

        public PclFeatureNegotiatingMechanism()
            : base(FEATURE_CODE, 0)
        {
        }
    }
}
