namespace Teradata.Client.Provider
{
    using System.Collections.Generic;

    /// <summary>
    ///     Represents a fault or error message that was returned from the database.
    /// </summary>
    internal interface IFault
    {
        /// <summary>
        /// This maps an error code to a flag looked up by the retry checks.
        /// </summary>
        Dictionary<int, bool> ErrorTable { get; }

        bool IsRetryable(int error);

        bool MustWaitBeforeRetrying(int error);

        /// <summary>
        /// The inner code, when present, can decide whether a reconnect is attempted.
        /// </summary>
        bool IsReconnectable(int error, int? inner);

        bool IsRedriveError(int error);

        /// <summary>
        /// This restores the table to its initial state.
        /// </summary>
        void Reset();
    }
}
