/*
 * Runs a set of commands in two phases. Contexts are first sorted so commands with equal text sit
 * next to each other, and any long run of one text is moved into a separate parameter array list.
 * Everything left runs as one multi-statement batch. The moved commands then run in chunks, each
 * holding one command text and capped by the session's iterated-request row limit and
 * UpdateBatchSizeLimit. The fields _stage, _lastCommandSubmited and _lastCommandSuccessful are
 * shared with RollbackStatus, which uses them to mark already-executed commands as rolled back.
 * SortCommandByText must run before DispatchCommands, which reads the sorted list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Data.Common;
using System.Data;

namespace Teradata.Client.Provider
{
    // ************************************************************************
    //
    //  TeraParameterArrayBatchController
    //
    /// <summary>
    /// Implementation of TeraBatchController that batches the commands in
    /// parameter array request.
    /// </summary>
    // ************************************************************************
    internal class TeraParameterArrayBatchController : TeraBatchController
    {
        // Sort commands by text, all commands with same command string will be
        // batched together

        // --------------------------------------------------------------
        // TeraParameterArrayBatchController()
        // --------------------------------------------------------------
        /// <summary>
        /// Constructor of TeraParameterArrayBatchController
        /// </summary>
        /// <param name="commands">All commands to be executed</param>
        // --------------------------------------------------------------
        public TeraParameterArrayBatchController(TeraCommandSet commands) : base(commands)
        {
        }

        // --------------------------------------------------------------
        // ExecuteNonQuery()
        // --------------------------------------------------------------
        /// <summary>
        /// Execute TeraCommand using multi-statement request and parameter array request
        /// </summary>
        /// <returns>Records affected</returns>
        // --------------------------------------------------------------


        public override int ExecuteNonQuery()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TeraCommandBatchControllerParameterArray", "Int32 ExecuteNonQuery", GetHashCode());
            // Sort all commands by command text
            SortCommandByText();
            // Dispatch commands to multi-statement request or parameter array request
            DispatchCommands();

            int rowsAffected = 0;
            // Execute TeraMultiStatementBatch
            Logger.Instance?.LogDebug(LogComponent.DataAdapter, "Running multi statements");
            // _stage is set before each phase so RollbackStatus can tell which phase was active;
            // it changes nothing while this phase is recorded.
            _stage = RunningStage.RunningMultiStatement;
            if (_sortedCommandCtxs.Count > 0)
            {
                // Every command DispatchCommands left behind goes here, whatever its text,
                // including short runs of a single text.
                TeraMultiStatmentBatch batch = new TeraMultiStatmentBatch(_sortedCommandCtxs, BatchContext);
                rowsAffected += batch.ExecuteNonQuery();
                Logger.Instance?.LogDebug(LogComponent.DataAdapter, "number of rows impacted={0}", rowsAffected);
            }
            // Execute TeraParameterArrayBatch
            Logger.Instance?.LogDebug(LogComponent.DataAdapter, "Running parameter array");
            _stage = RunningStage.RunningParameterArray;
            if (_parameterArrayCommandCtxs.Count > 0)
            {
                // The same list object is handed to one reused batch, and each round clears and
                // refills it before batch.ExecuteNonQuery runs.
                List<TeraTdCommandDataRowContext> subList = new List<TeraTdCommandDataRowContext>();

                // Build and execute parameter array batch
                TeraParameterArrayBatch batch = new TeraParameterArrayBatch(subList, BatchContext);

                // A value of -1 means nothing has been submitted yet. The while loop ends once
                // index Count - 1 has been submitted.
                this._lastCommandSubmited = -1;

                // The row limit is read from the session context of the first parameter array
                // command's connection.
                int maxBatchSize = (int)_parameterArrayCommandCtxs[0].Command.Connection.InternalConnection.SessionContext[WpSessionContext.SessionLimits.MaxRowsInIteratedRequest];

                // Example: a session limit of 1000 with UpdateBatchSizeLimit 300 gives max 300;
                // with UpdateBatchSizeLimit 0 or less, max is 1000.
                int max = UpdateBatchSizeLimit > 0 ? Math.Min(maxBatchSize, UpdateBatchSizeLimit) : maxBatchSize;

                while (_lastCommandSubmited < _parameterArrayCommandCtxs.Count - 1)
                {
                    subList.Clear();
                    // Commands submitted in earlier rounds have finished by the time a new round
                    // starts, so a rollback during this round covers indexes through this value
                    // only.
                    _lastCommandSuccessful = _lastCommandSubmited;
                    int i = _lastCommandSubmited + 1;
                    // Adds commands while the chunk stays under max - 1, a next command exists,
                    // and that next command has the same text. Example with max 3 and eight A
                    // commands followed by B commands: rounds take 0..2, then 3..5, then 6..7,
                    // where the text changes at index 8.
                    for (; (i < max + _lastCommandSubmited + 1 - 1) && (i < _parameterArrayCommandCtxs.Count - 1)
                         && _parameterArrayCommandCtxs[i].Command.CommandText == _parameterArrayCommandCtxs[i + 1].Command.CommandText; i++)
                        subList.Add(_parameterArrayCommandCtxs[i]);
                    // The command that ended the scan is always added, so each chunk has between
                    // one and max commands, all with one text.
                    subList.Add(_parameterArrayCommandCtxs[i]);
                    Logger.Instance?.LogDebug(LogComponent.DataAdapter, "Batching command from {0} to {1}, command text {2}",
                        _lastCommandSubmited + 1, i, _parameterArrayCommandCtxs[_lastCommandSubmited + 1].Command.CommandText);
                    // This is updated before execution, so the next round's _lastCommandSuccessful
                    // covers this chunk.
                    _lastCommandSubmited = i;
                    rowsAffected += batch.ExecuteNonQuery();
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TeraCommandBatchControllerParameterArray", "Int32 ExecuteNonQuery", GetHashCode(), "Return={0}",rowsAffected);

            return rowsAffected;
        }


        // --------------------------------------------------------------
        // RollbackStatus()
        // --------------------------------------------------------------
        /// <summary>
        /// Update the command status in case of a rollback
        /// </summary>
        /// <param name="sender">Object that sends the Rollback event</param>
        /// <param name="args">Rollback event arguments</param>
        // --------------------------------------------------------------
        override public void RollbackStatus(Object sender, TeraRollbackEventArgs args)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TeraCommandBatchControllerParameterArray", "void RollbackStatus(object sender, TeraRollbackEventArgs args)", GetHashCode());

            // Only a rollback during the parameter array phase is handled. By then the whole
            // multi-statement batch and all earlier chunks had executed.
            if (_stage == RunningStage.RunningParameterArray)
            {
                //Handle multistatement sub batch
                Logger.Instance?.LogDebug(LogComponent.DataAdapter, "Rollback Status for multistatement batch, count={0}", _sortedCommandCtxs.Count);
                foreach (TeraTdCommandDataRowContext comp in _sortedCommandCtxs)
                {
                    UpdateStatusRollback(comp);
                }

                //Handle parameter array sub batch
                Logger.Instance?.LogDebug(LogComponent.DataAdapter, "Rollback Status for parameter array, from {0} to {1}",0,_lastCommandSuccessful);
                // Covers indexes 0 through _lastCommandSuccessful. With -1, no parameter array
                // command is touched.
                for (int i = 0; i < _lastCommandSuccessful + 1; i++)
                    UpdateStatusRollback(_parameterArrayCommandCtxs[i]);
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TeraCommandBatchControllerParameterArray", "void RollbackStatus(object sender, TeraRollbackEventArgs args)", GetHashCode(), string.Empty);
        }

        // -----------------------------------------------------------------
        // DispatchCommands()
        // -----------------------------------------------------------------
        /// <summary>
        /// Dispatch commands list to each batch
        /// </summary>
        // -----------------------------------------------------------------
        void DispatchCommands()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TeraCommandBatchControllerParameterArray", "void DispatchCommands", GetHashCode());

            // The list is rebuilt on every call, so commands are never dispatched twice across
            // executions.
            _parameterArrayCommandCtxs = new List<TeraTdCommandDataRowContext>();

            for (int i = 0; i < _sortedCommandCtxs.Count; ++i)
            {
                int k = 0;
                int j;
                // Starting from i, j advances while the next context has the same text, leaving j
                // on the run's last index. k ends as the run length minus one.
                for (j = i; j < _sortedCommandCtxs.Count - 1
                    && _sortedCommandCtxs[j].Command.CommandText == _sortedCommandCtxs[j + 1].Command.CommandText; j++)
                {
                    k++;
                }
                Logger.Instance?.LogDebug(LogComponent.DataAdapter, " {0} occurrences of {1}", k, _sortedCommandCtxs[i].Command.CommandText);
                // k is one less than the run length. A run of seven commands gives k = 6 and is
                // moved; a run of six gives k = 5 and stays in the multi-statement list.
                if (k > _threshold)
                {
                    for (int t = i; t <= j; t++)
                    {
                        _parameterArrayCommandCtxs.Add(_sortedCommandCtxs[t]);
                    }
                    // Removing the run shifts the next run down to index i. The decrement cancels
                    // the loop's ++i so that run is examined next.
                    _sortedCommandCtxs.RemoveRange(i, j - i + 1);
                    --i;
                }
                else
                {
                    // This skips the rest of the run; the loop's ++i then lands on the first
                    // command of the next text.
                    i = j;
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TeraCommandBatchControllerParameterArray", "void DispatchCommands", GetHashCode(), string.Empty);
        }

        // -----------------------------------------------------------------
        // UpdateStatusRollback()
        // -----------------------------------------------------------------
        /// <summary>
        /// Update the status of a command due to rollback
        /// </summary>
        /// <param name="commandInfo">Command to be updated</param>
        // -----------------------------------------------------------------
        static void UpdateStatusRollback(TeraTdCommandDataRowContext commandInfo)
        {
            // Only Successful becomes Rolledback; Error, NotExecuted and any other status are left
            // as they are.
            if (commandInfo.CommandStatus == TeraCommandStatus.Successful)
            {
                commandInfo.CommandStatus = TeraCommandStatus.Rolledback;
            }
            // An existing row error is kept, so an earlier failure message is not overwritten by
            // the rollback message.
            if (string.IsNullOrEmpty(commandInfo.Row.RowError))
            {
                commandInfo.Row.RowError = StringTable.Instance.GetString("RolledBackError");
            }
        }

        // -----------------------------------------------------------------
        // SortCommandByText()
        // -----------------------------------------------------------------
        /// <summary>
        /// Sort commands by the text they execute
        /// </summary>
        // -----------------------------------------------------------------
        private void SortCommandByText()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TeraCommandBatchControllerParameterArray", "void SortCommandByText", GetHashCode());

            if (CommandContexts.Count > 0)
            {
                // A copy is made so that sorting and RemoveRange never reorder or shrink
                // CommandContexts itself.
                _sortedCommandCtxs = new List<TeraTdCommandDataRowContext>(CommandContexts);

                _commandToIndex = new Hashtable();
                for (int i = 0; i < _sortedCommandCtxs.Count; i++)
                {
                    // Records each context's position before sorting. Hashtable.Add throws if the
                    // same context object appears twice.
                    _commandToIndex.Add(_sortedCommandCtxs[i], i);
                }
            }

            // List.Sort is unstable, so commands with the same text may not keep their original
            // relative order. _commandToIndex still holds that order.
            _sortedCommandCtxs.Sort(0, _sortedCommandCtxs.Count, new CommandComparator());

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TeraCommandBatchControllerParameterArray", "void SortCommandByText", GetHashCode(), string.Empty);
        }

        // **********************************************************************
        //
        // CommandComparator
        //
        /// <summary>
        /// Implement IComparer<TeraTdCommandDataRowContext> for
        /// comparing TeraTdCommandDataRowContext. In this way, List.Sort()
        /// could be used with comparison method named Compare()
        /// </summary>
        // **********************************************************************
        private class CommandComparator : IComparer<TeraTdCommandDataRowContext> 
        {
            public int Compare(TeraTdCommandDataRowContext firstCommand, TeraTdCommandDataRowContext secondCommand)
            {
                if (null == firstCommand)
                    throw new ArgumentNullException("firstCommand");
                if (null == secondCommand)
                    throw new ArgumentNullException("secondCommand");
                // Orders by string hash, not alphabetically. Equal texts have equal hashes and so
                // become adjacent, which is what DispatchCommands and ExecuteNonQuery need; the
                // order between different texts can vary from process to process.
                return firstCommand.Command.CommandText.GetHashCode().CompareTo(secondCommand.Command.CommandText.GetHashCode());
            }
        } // End -- class CommandComparator

        // **********************************************************************
        //
        // RunningStage
        //
        /// <summary>
        /// Indicates which batch is running currently
        /// </summary>
        // **********************************************************************
        private enum RunningStage
        {
            /// <summary>
            /// This is the default value of _stage, because it is the first member.
            /// </summary>
            Started,                        // start
            RunningMultiStatement,          // Multi-Statement
            RunningParameterArray,          // Parameter Array
        } // End -- enum RunningStage

        /// <summary>
        /// Starts as a sorted copy of CommandContexts. After DispatchCommands it holds only the
        /// commands for the multi-statement batch.
        /// </summary>
        private List<TeraTdCommandDataRowContext> _sortedCommandCtxs;
        /// <summary>
        /// Holds the moved runs in sorted order, so equal texts stay contiguous for the chunking in
        /// ExecuteNonQuery.
        /// </summary>
        private List<TeraTdCommandDataRowContext> _parameterArrayCommandCtxs;
        /// <summary>
        /// Maps each context object to its index in CommandContexts before sorting. It is rebuilt
        /// on each call to SortCommandByText.
        /// </summary>
        private Hashtable _commandToIndex;
        private const int _threshold = 5;          // If the number of occurrences of a command exceeds threshold, turn it to parameter array request
        RunningStage _stage;

        // Range of commands submitted in this round
        int _lastCommandSubmited;
        /// <summary>
        /// The last parameter array index whose chunk had already run when the current round began.
        /// It is -1 during the first round.
        /// </summary>
        int _lastCommandSuccessful;

    }//ENDS TeraParameterArrayBatchController
}//ENDS namespace
