namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature without a body: the client understands the security policy the gateway
    /// reports (its SECURITY_POLICY field and the SecurityPolicy parcel).
    /// </summary>
    internal sealed class PclFeatureSecurityPolicy : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = PclGatewayConfig.SECURITY_POLICY;

        public PclFeatureSecurityPolicy()
            : base(FEATURE_CODE, 0)
        {
        }
    }
}
