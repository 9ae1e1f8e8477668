namespace Teradata.Client.Provider
{
    /// <summary>
    /// ClientConfig feature without a body: the client reads StatementStatus parcels in place of
    /// the Success, Failure, Error and StatementError parcels.
    /// </summary>
    internal sealed class PclFeatureEnhancedStatementStatus : PclSelfDefining
    {
        internal const ushort FEATURE_CODE = 8;

        public PclFeatureEnhancedStatementStatus()
            : base(FEATURE_CODE, 0)
        {
        }
    }
}
