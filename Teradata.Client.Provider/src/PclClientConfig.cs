namespace Teradata.Client.Provider
{
    /// <summary>
    /// Client configuration parcel, sent with the Config parcel before the logon: a standard
    /// header followed by the self-defining features the client supports (PclFeature*), in the
    /// order added. It is laid out like the ClientAttribute parcel, whose writing it shares. The
    /// gateway replies with a ConfigResponse and its GatewayConfig.
    /// </summary>
    internal sealed class PclClientConfig : PclClientAttribute
    {
        public PclClientConfig()
            : base(ParcelFlavor.ClientConfig)
        {
        }
    }
}
