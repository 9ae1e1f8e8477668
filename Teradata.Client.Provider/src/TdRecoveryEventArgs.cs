namespace Teradata.Client.Provider
{
    using System;

    /// <summary>
    /// Provides data for the <see cref="TdConnection.Recovery"/> event.
    /// </summary>
    /// <remarks>
    /// This class is used by the <see cref="TdConnection.Recovery"/> event to inform users that a connection was
    /// lost and that TPA recovery is being attempted. The user can possibly extend the length of the recovery
    /// by setting a specific value using the <see cref="RecoveryTimeout"/> property. Increasing this value can be helpful
    /// in environments where multiple instances of the driver are trying to recover, or if the user has knowledge regarding
    /// the cause of the event and the estimated length until the database can be recovered.
    /// </remarks>
    public sealed class TdRecoveryEventArgs : EventArgs
    {
        /// <summary>
        /// Not readonly, because handlers may change the timeout while the event is being raised.
        /// </summary>
        private int _recoveryTimeout;

        /// <summary>
        /// The starting value is whatever the caller passes, in seconds, and no range check is
        /// applied to it.
        /// </summary>
        internal TdRecoveryEventArgs(int recoveryTimeout)
        {
            _recoveryTimeout = recoveryTimeout;
        }

        /// <summary>
        /// Gets or sets the number of seconds the <see cref="TdConnection"/> should be allowed to attempt recovery.
        /// </summary>
        /// <remarks>
        /// The default value of this property will be set inside of the connection string. In other words, the connection
        /// string needs to be properly configured before this property can change the length of time that recovery will be active.
        /// Changing of this property takes effect immediately, meaning that any extension of the recovery window will occur once
        /// this property has changed.
        /// </remarks>
        public int RecoveryTimeout
        {
            get { return _recoveryTimeout; }
            // Any int is accepted, including zero or negative values; no bound is enforced here,
            // so callers reading it back must deal with such values themselves.
            set { _recoveryTimeout = value; }
        }
    }
}
