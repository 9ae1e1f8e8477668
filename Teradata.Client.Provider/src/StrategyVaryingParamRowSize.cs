namespace Teradata.Client.Provider
{
    /// <summary>
    /// This strategy is used when the remaining parameter rows are of varying size. This strategy will allocate approximately 
	/// the same maximum parameter row size to each remaining parameter row starting from the first parameter row.
    /// </summary>
	internal class StrategyVaryingParamRowSize : IStrategyLobOptimization
    {
        public uint MaxParameterRowSpace(uint numberTeraTypeRows, uint numberOfParametersInRow, uint numberOfRowsProcessed, 
			uint maxBufferSize, uint minParameterRowSize)
        {
            // The caller must keep rows processed below the row count, or the division below
            // divides by zero.
            uint remainingTeraTypesRows = numberTeraTypeRows - numberOfRowsProcessed;
            // For example, 9000 bytes with 4 rows and 1 processed gives 9000 / 3 = 3000 per row,
            // before overhead.
            uint paramRowSpace = maxBufferSize / remainingTeraTypesRows;
            // Don't let the row space be smaller than the minimum allowed!
            paramRowSpace = paramRowSpace > minParameterRowSize ? paramRowSpace : minParameterRowSize;
            paramRowSpace -= ParcelUtilities.OverheadForMultiIndicData(numberOfParametersInRow);
            return paramRowSpace;
        }
    }
}
