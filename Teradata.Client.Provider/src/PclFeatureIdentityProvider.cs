namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature without a body: the client can log on with tokens from an identity
    /// provider. The gateway answers with the provider's client id and address (its
    /// IDENTITY_PROVIDER fields).
    /// </summary>
    internal sealed class PclFeatureIdentityProvider : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = PclGatewayConfig.IDENTITY_PROVIDER;

        public PclFeatureIdentityProvider()
            : base(FEATURE_CODE, 0)
        {
        }
    }
}
