namespace Teradata.Client.Provider
{
    /// <summary>
    /// This strategy is used to allocate all of the remaining buffer space avalaible to a specific parameter row.
    /// If the writer has 2000 bytes and the next paramter row 500 bytes, then putting the row in a separate parcel will
    /// cause 1500 to be wasted.
    /// </summary>
    internal class StrategyAllocateRemainingBufferSpace : IStrategyLobOptimization
    {
        public uint MaxParameterRowSpace(uint numberTeraTypeRows, uint numberOfParametersInRow, uint numberOfRowsProcessed, uint maxBufferSize, uint minParameterRowSize)
        {
            // The whole remaining buffer goes to this one row, so the row count and rows processed
            // are ignored.
            uint parameterRowSpace = maxBufferSize;
            if (parameterRowSpace < minParameterRowSize)
            {
                parameterRowSpace = 0;
            }
            else
            {
                // The parcel header and null indicator bits come out of the row's space.
                parameterRowSpace -= ParcelUtilities.OverheadForMultiIndicData(numberOfParametersInRow);
            }
            return parameterRowSpace;
        }
    }
}
