namespace Teradata.Client.Provider
{
    /// <summary>
    ///     Provides the ability to notify the rest of the driver when connection state changes
    /// </summary>
    internal interface IRecoveryNotification
    {
        /// <summary>
        /// This returns the recovery time to use, based on the recovery timeout passed in.
        /// </summary>
        int GetRecoveryTime(int recoveryTimeout);

        /// <summary>
        /// The state setters mark the connecting, open and broken transitions during recovery.
        /// </summary>
        void SetConnectionConnectingState();

        void SetConnectionOpenState();

        void SetConnectionBrokenState();

        /// <summary>
        /// This blocks until a reconnection finishes. The result reports whether to continue.
        /// </summary>
        bool WaitForReconnectionToComplete();
    }
}
