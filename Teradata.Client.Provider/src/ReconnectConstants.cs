namespace Teradata.Client.Provider
{
    /// <summary>
    /// Constants used by reconnect handling.
    /// </summary>
    internal class ReconnectConstants
    {
        // RECOVERY_TIMEOUT_DISABLED value depends on recoverytimeout parameter. 
        // The default recoverytimeout parameter is either 1200 if autorejoin is enabled or 0. If recoverytimeout=0, reconnect disabled.
        // This constant value is used, if recoverytimeout parameter is not specified and autorejoin is disabled.
        public const int RECOVERY_TIMEOUT_DISABLED = -1;
    }
}
