using System.Collections.Generic;
using System.Net.Sockets;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Defines a strategy for determining if Fault Tolerance retry or reconnect is possible given an error code
    /// </summary>
    internal abstract class FaultStrategyBase : IFault
    {
        /// <summary>
        /// Returns a hash specifying if each error code allows fault retry
        /// </summary>
        public abstract Dictionary<int,bool> ErrorTable { get; }

        /// <summary>
        /// Returns true if it is possible to retry the FT command
        /// </summary>
        /// <param name="error">The error code</param>
        /// <returns>Returns true if it is possible to retry the FT command</returns>
        public virtual bool IsRetryable(int error)
        {
            // An error code missing from the table leaves retryPossible at its default of false,
            // so unknown errors are never retried.
            bool retryPossible;
            ErrorTable.TryGetValue(error, out retryPossible);
            return retryPossible;
        }

        /// <summary>
        /// By default every retry waits first. Subclasses return false only for errors where
        /// waiting gains nothing.
        /// </summary>
        public virtual bool MustWaitBeforeRetrying(int error)
        {
            return true;
        }

        /// <summary>
        /// Returns true if it is possible to reconnect after this error
        /// </summary>
        /// <param name="error">the error code</param>
        /// <param name="inner">the innerException if any</param>
        /// <returns></returns>
        public bool IsReconnectable(int error, int? inner)
        {
            // The outer error code takes precedence. The inner code is consulted only when the
            // outer code has no entry at all, not when its entry is false.
            bool retryPossible;
            if (!ErrorTable.TryGetValue(error, out retryPossible))
            {
                if (inner != null)
                {
                    ErrorTable.TryGetValue((int)inner.Value, out retryPossible);
                }
            }
            return retryPossible;
        }

        /// <summary>
        /// Returns true if the error is an error that requires redrive, ie.responding to the requestor 
        /// that the last request should be resubmitted (with or without notification) due to some condition
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public virtual bool IsRedriveError(int error)
        {
            return false;
        }
        /// <summary>
        /// This is a no-op here. Strategies that keep per-attempt state override it to clear that
        /// state before a new connection attempt.
        /// </summary>
        public virtual void Reset()
        {

        }
    }
}
