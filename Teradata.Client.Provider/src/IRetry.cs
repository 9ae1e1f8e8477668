namespace Teradata.Client.Provider
{
    using System;
    internal interface IRetry
    {
        /// <summary>
        ///     Gets the retry interval for the next retry (if there is a next) and will increment
        /// </summary>
        /// <param name="interval">interval value</param>
        /// <returns>true if it was able to retrieve an interval, false otherwise</returns>
        Boolean TryGetRetryInterval(out Int32 interval);

        /// <summary>
        /// This returns the current interval without the success flag of TryGetRetryInterval.
        /// </summary>
        int GetRetryInterval();

        /// <summary>
        /// A null command timeout resets retry state without a command time limit.
        /// </summary>
        void Reset(int? commandTimeout);

        /// <summary>
        /// This is settable so callers can reduce the remaining recovery time as attempts use it
        /// up.
        /// </summary>
        Int32 RemainingRecoveryTimeout { get; set; }

        /// <summary>
        ///     This is the deprecated "InitializationContext" wrapper for exe context equivalent
        /// </summary>
        /// <param name="connectionString">The connection string used to initialize</param>
        void Initialize(UtlConnectionString connectionString);

        /// <summary>
        /// The parameter name that the intervals are specified by
        /// </summary>
        string ConstraintName { get; }

        /// <summary>
        ///  This contains either the percentage of the interval or the actual length of the intervals
        /// </summary>
        int ConstraintValue { get; }
    }
}
