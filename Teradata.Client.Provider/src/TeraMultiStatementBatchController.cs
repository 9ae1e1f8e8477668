/*
 * Runs a command set as multi-statement requests. Each ExecuteNonQuery call builds a new
 * TeraMultiStatmentBatch over the set's command list and batch context and returns that batch's
 * total of affected rows.
 */
using System;

namespace Teradata.Client.Provider
{
    internal class TeraMultiStatementBatchController : TeraBatchController
    {
        public TeraMultiStatementBatchController(TeraCommandSet commands) : base(commands)
        { }

        public override int ExecuteNonQuery()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TeraCommandBatchControllerMultiStatement", "Int32 ExecuteNonQuery", GetHashCode(), string.Empty);

            // A new batch on each call starts with reset submission indices, while command
            // statuses live on in the shared contexts.
            var batch = new TeraMultiStatmentBatch(CommandContexts, BatchContext);
            int retValue = batch.ExecuteNonQuery();

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TeraCommandBatchControllerMultiStatement", "Int32 ExecuteNonQuery", GetHashCode(), $"RETURN_VALUE={retValue}");
            return retValue;
        }
    }

}
