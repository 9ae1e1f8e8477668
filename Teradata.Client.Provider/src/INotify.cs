namespace Teradata.Client.Provider
{
    /// <summary>
    /// A notifier wraps an inner IRecoveryNotification. Initialize must run before any notification
    /// is forwarded.
    /// </summary>
    internal interface INotify : IRecoveryNotification
    {
        /// <summary>
        /// Sets the current connection string and the inner notification object
        /// </summary>
        /// <param name="connectionString">the connection string to use</param>
        /// <param name="inner">the inner notification object</param>
        void Initialize(UtlConnectionString connectionString, IRecoveryNotification inner);
    }
}
