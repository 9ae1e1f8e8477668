namespace Teradata.Client.Provider
{
    internal interface IStrategyLobOptimization
    {
        /// <summary>
        ///     This method is a strategy function that divides bufferSize by the TERA type size to get the RowSize
        /// </summary>
        uint MaxParameterRowSpace(uint numberTeraTypeRows, uint numberOfParametersInRow, uint numberofRowsProcessed
            ,uint maxBufferSize, uint minParamRowSize);
    }
}
