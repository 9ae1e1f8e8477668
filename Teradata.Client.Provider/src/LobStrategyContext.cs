namespace Teradata.Client.Provider
{
    /// <summary>
    /// The data can be split across requests. The parameter rows can be of varying sizes.  Depending on the size
    /// of the rows, different strategies can be employed.
    /// </summary>
    internal class LobStrategyContext
    {
        /// <summary>
        /// The strategy is fixed at construction and never replaced, so every call uses the same
        /// space rule.
        /// </summary>
        IStrategyLobOptimization _strategy;

		public LobStrategyContext(IStrategyLobOptimization strategy)
        {
            _strategy = strategy;
        }

        public uint StrategyContextInterface(uint numberTeraTypeRows, uint numberOfParametersInRow, uint numberOfRowsProcessed, uint maxBufferSize, uint minParameterRowSize)
        {
            // The arguments are passed through unchanged and in the same order.
            return _strategy.MaxParameterRowSpace(numberTeraTypeRows, numberOfParametersInRow, numberOfRowsProcessed, maxBufferSize, minParameterRowSize);
        }
    }
}
