namespace Teradata.Client.Provider
{
    /// <summary>
    /// Error numbers of the transaction exceptions of the call-level library, as the fault
    /// policies (FaultOption1) list them beside the database, library (115000 range) and provider
    /// (ProviderErrors, 100001 and above) numbers. The values lie in their own range so that they
    /// never collide with those.
    /// </summary>
    internal enum LibraryErrors
    {
        /// <summary>
        /// The transaction the request belonged to is no longer defined.
        /// </summary>
        UndefinedTransactionException = 200001,

        /// <summary>
        /// The operation timed out.
        /// </summary>
        OperationTimedOut = 200002,
    }
}
