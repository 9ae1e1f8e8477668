using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

namespace Teradata.Client.Provider
{
    /**
     * This batch turns multiple commands that executes same SQL with different values
     * into one ParameterArray request. Values should be stored in parameters.
     */

    // ************************************************************************
    //
    //  TeraParameterArrayBatch
    //
    /// <summary>
    /// Implementation of TeraBatch for parameter array batching
    /// </summary>
    // ************************************************************************
    internal class TeraParameterArrayBatch : TeraBatch
    {
        // --------------------------------------------------------------
        // TeradataParameterArrayBatch()
        // --------------------------------------------------------------
        /// <summary>
        /// Constructor of TeradataParameterArrayBatch
        /// </summary>
        /// <param name="commandCtxs">List of commands to be batched</param>
        /// <param name="batchCtx">Batch context of batch</param>
        // --------------------------------------------------------------
        internal TeraParameterArrayBatch(List<TeraTdCommandDataRowContext> commandCtxs,
            TeraBatchContext batchCtx) : base(commandCtxs, batchCtx)
        {
        }

        // --------------------------------------------------------------
        // GetLastCommandIndex()
        // --------------------------------------------------------------
        /// <summary>
        /// Get the index of last command that would be batched in the batch
        /// </summary>
        /// <returns>Last command to be batched in the batch</returns>
        // --------------------------------------------------------------
        internal override int GetLastCommandIndex(ref int currentCommand)
        {
            // Every context handed to this batch is taken as one group, so the last index is
            // always the final entry and currentCommand is left unchanged.
            return _commandCtxs.Count - 1;
        }

        // --------------------------------------------------------------
        // BuildBatchCommand()
        // --------------------------------------------------------------
        /// <summary>
        /// Build a new command out of the given sets of parameters of a command
        /// </summary>
        /// <param name="savedIndex">Saved index in commandInfoList</param>
        /// <param name="commandCtxs">List of commands to be batched</param>
        /// <param name="start">starting point of command list to be batched</param>
        /// <param name="end">end point of command list to be batched</param>
        /// <returns>A newly built command</returns>
        // --------------------------------------------------------------
        internal override TdCommand BuildBatchCommand(List<int> savedIndex,
            List<TeraTdCommandDataRowContext> commandCtxs, int start, int end)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TeraParameterArrayBatch", "TdCommand BuildBatchCommand(List<Int32> savedIndex, List<TeraTdCommandDataRowContext> commandInfoList, Int32 start, Int32 end)", ObjectId, "start={0}, end={1}", start, end);
            TdCommand parameterArrayCommand = null;

            //Move to the first not used command
            while (start <= end && commandCtxs[start].CommandStatus != TeraCommandStatus.NotExecuted)
            {
                start++;
            }
            Logger.Instance?.LogDebug(LogComponent.DataAdapter, "First command index is {0}", start);
            // If every context in the range is already handled, no command is built and null is
            // returned to the caller.
            if (start <= end)
            {
                TdCommand originalCommand = commandCtxs[start].Command;
                // Only the first pending command supplies text, connection, transaction and
                // options; later commands add values, so they must all share the same text.
                parameterArrayCommand = new TdCommand(originalCommand.CommandText, originalCommand.Connection, originalCommand.Transaction)
                {
                    CommandTimeout = originalCommand.CommandTimeout,
                    CommandType = originalCommand.CommandType,
                    UpdatedRowSource = originalCommand.UpdatedRowSource,
                    GeneratedDataBehavior = originalCommand.GeneratedDataBehavior
                };
                for (int i = start; i <= end; i++)
                {
                    // Contexts marked Error when they were built, or already executed, are left
                    // out of the request and get no entry in savedIndex.
                    if (commandCtxs[i].CommandStatus == TeraCommandStatus.NotExecuted)
                    {
                        // savedIndex keeps one entry per parameter set, in order, so the Nth
                        // result of the request can be mapped back to its context.
                        savedIndex.Add(i);
                        originalCommand = commandCtxs[i].Command;

                        // Each command's parameters become one row of the parameter array, in that
                        // command's parameter order.
                        ArrayList set = new ArrayList();
                        foreach (TdParameter p in originalCommand.Parameters)
                        {
                            set.Add(p);
                        }

                        parameterArrayCommand.Parameters.AddParameterSet(set);
                    }
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TeraParameterArrayBatch", "TdCommand BuildBatchCommand(List<Int32> savedIndex, List<TeraTdCommandDataRowContext> commandInfoList, Int32 start, Int32 end)", ObjectId, string.Empty);
            return parameterArrayCommand;
        }

    }//ENDS TeraParameterArrayBatch
}//ENDS namespace
