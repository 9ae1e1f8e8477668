namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature without a body: the client can send and read control data after the
    /// parcels of a message. The gateway answers with its own CONTROL_DATA field when it does too.
    /// </summary>
    internal sealed class PclFeatureControlData : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = PclGatewayConfig.CONTROL_DATA;

        public PclFeatureControlData()
            : base(FEATURE_CODE, 0)
        {
        }
    }
}
