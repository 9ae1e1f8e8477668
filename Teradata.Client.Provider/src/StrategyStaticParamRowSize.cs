namespace Teradata.Client.Provider
{
	/// <summary>
    /// This strategy is used if all of the remaining parameter rows are approximately the same size.
    /// </summary>
    internal class StrategyStaticParamRowSize : IStrategyLobOptimization
    {
		///<inheritdoc />
        public uint MaxParameterRowSpace(uint numberTeraTypeRows, uint numberOfParametersInRow, uint numberOfRowsProcessed, 
			uint maxBufferSize, uint minParameterRowSize)
        {
			// The helper takes the minimum before the maximum buffer, so these two arguments are
			// swapped here on purpose.
			return ParcelUtilities.CalculateParameterRowSpace(numberTeraTypeRows, numberOfParametersInRow, minParameterRowSize, maxBufferSize);
        }
    }
}
