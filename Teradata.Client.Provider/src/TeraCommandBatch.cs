/*
 * Sends a list of TeraBatchCommandInfo entries to the server in size-limited batches and records
 * each command's outcome on the entry and its DataRow. ExecuteNonQuery repeatedly skips entries
 * that already have a status, grows a batch with the message-size calculator, and asks the
 * subclass's BuildBatchCommand to merge that range into one TdCommand while filling the
 * statement-to-entry map. It then executes the command and maps the returned success records or
 * server errors back to entries through that map. When the server rolls back an explicit non-ANSI
 * transaction, it raises the rollback event so subscribers can mark earlier successes as rolled
 * back. Subclasses decide how a range is merged and how its size is measured.
 */
using System;
using System.Data;
using System.Collections;

namespace Teradata.Client.Provider
{
    internal abstract class TeraCommandBatch
    {
        #region Members
        /// <summary>
        /// Subscribed in the constructor only for a non-ANSI session inside an explicit
        /// transaction; otherwise it stays null and OnRollback does nothing.
        /// </summary>
        protected event TeraRollbackEventHandler _rollbackEvent;
        protected ArrayList _commandList;
        protected TeraBatchInfo _batchInfo;
        /// <summary>
        /// Maps a statement's 0-based position within the batch last built to its index in
        /// _commandList; BuildBatchCommand fills it and both status updaters read it, so it must be
        /// cleared before each new batch is built.
        /// </summary>
        protected ArrayList _submittedCommandIndexToBatchCommandIndex = new ArrayList();
        /// <summary>
        /// Index of the last entry covered by the batch being sent or last sent, -1 before any;
        /// rewinding it to _lastCommandSuccessful makes the next pass restart after the last fully
        /// completed batch.
        /// </summary>
        protected int _lastCommandSubmitted;
        /// <summary>
        /// Index of the last entry of the last batch whose statuses were all set without an
        /// exception; RollbackStatus marks entries up to here.
        /// </summary>
        protected int _lastCommandSuccessful;
        #endregion

        #region Constructor
        public TeraCommandBatch(ArrayList commandList, TeraBatchInfo batchInfo)
        {
            _commandList = commandList;
            _batchInfo = batchInfo;

            if (!batchInfo.Connection.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession] &&
                batchInfo.Connection.IsInExplicitTx())
            {
                // Handlers run in subscription order: adapter, then command set, then this batch.
                _rollbackEvent += _batchInfo.Adapter.RollbackStatus;
                _rollbackEvent += _batchInfo.CommandSet.RollbackStatus;
                _rollbackEvent += RollbackStatus;
            }

            _lastCommandSubmitted = -1;
            _lastCommandSuccessful = -1;
        }
        #endregion

        #region Properties
        public TeraBatchInfo BatchInfo
        {
            get
            {
                return _batchInfo;
            }
            set
            {
                _batchInfo = value;
            }
        }

        public TeraRollbackEventHandler RollbackEvent
        {
            get { return _rollbackEvent; }
            set { _rollbackEvent = value; }
        }
        public ArrayList CommandList
        {
            get { return _commandList; }
        }

        #endregion

        #region Abstract Methods
        internal abstract TdCommand BuildBatchCommand(ArrayList savedIndex, ArrayList commandInfoList, int start, int end);
        internal abstract void AddCommandForCalculator(TeraMsgSizeCalculator calculator, TdCommand command);
        #endregion

        #region Methods

        /// <summary>
        /// Returns the sum of affected-row counts from batches that completed without an exception;
        /// a batch that throws adds nothing. The submission markers are reset first so the same
        /// instance can be run again on a refilled list, as the parameter-array controller does.
        /// </summary>
        internal virtual int ExecuteNonQuery()
        {
            int updateCount = 0;
            _lastCommandSubmitted = -1;
            _lastCommandSuccessful = -1;

            // An empty list returns 0 before the calculator is created, since creating it reads
            // the first entry's connection.
            if (CommandList.Count <= 0)
            {
                return updateCount;
            }

            int index = _lastCommandSubmitted + 1;

            TeraMsgSizeCalculator calculator = new TeraMsgSizeCalculator(((TeraBatchCommandInfo)_commandList[index]).Command.Connection);

            while (index < _commandList.Count)
            {
                // Cleared on each pass so statement numbers from this pass map only to entries of
                // the batch about to be built.
                _submittedCommandIndexToBatchCommandIndex.Clear();

                //Skip all commands that are excuted successfully or with error.

                while (index < _commandList.Count && ((TeraBatchCommandInfo)_commandList[index]).CommandStatus != TeraCommandStatus.NotExecuted)
                {
                    index++;
                }

                // There is nothing to be executed.
                if (index == _commandList.Count)
                {
                    return updateCount;
                }
                // Create a batch while the message-size limit is not reached.

                calculator.Reset();
                // After the loop, if 'limitReachedBeforeAdding' is true,
                // it means the current SQL( the one in the current index)
                // is so long the message for it has exceded the limit.
                // So it must be exucuted alone. When such SQLs found at
                // at the begining, i.e. the loop will come to the end,
                // eventually. In this case we should not decrease the
                // index.
                // If 'limitReachedBeforeAdding' is false and
                // limitReachedAfterAdding is true, then we need to
                // decrease the index, so that current SQL can be
                // executed.
                TdCommand command = ((TeraBatchCommandInfo)_commandList[index]).Command;

                AddCommandForCalculator(calculator, command);

                // Records whether the first pending command alone already reaches the limit; in
                // that case the growing loop never runs and that command is sent by itself.
                bool limitReachedBeforeAdding = calculator.isLimitReached();
                bool limitReachedAfterAdding = false;
                while (!(limitReachedAfterAdding = calculator.isLimitReached()) && index < _commandList.Count - 1)
                {
                    index++;
                    if (((TeraBatchCommandInfo)_commandList[index]).CommandStatus == TeraCommandStatus.NotExecuted)
                    {
                        AddCommandForCalculator(calculator, ((TeraBatchCommandInfo) _commandList[index]).Command);
                    }
                }

                if (limitReachedAfterAdding && !limitReachedBeforeAdding)
                {
                    // The command added last pushed the batch over the limit, so it is left for
                    // the next pass. Example: pending A, B, C where A+B fits and A+B+C does not:
                    // index reaches C, steps back to B, and A through B are sent.
                    index--;
                }

                // The range starts right after the last submitted entry rather than at the first
                // pending one; BuildBatchCommand skips entries that are no longer NotExecuted.
                TdCommand batchCommand = BuildBatchCommand(_submittedCommandIndexToBatchCommandIndex, _commandList, _lastCommandSubmitted + 1, index);
                if (batchCommand != null)
                {
                    try
                    {
                        _lastCommandSubmitted = index;
                        ArrayList successArray = new ArrayList();
                        int affectedRowCount = batchCommand.ExecuteNonQueryInternal(out successArray);
                        // Can throw DBConcurrencyException or TdException after every statement
                        // has been marked, leaving _lastCommandSuccessful and updateCount
                        // unchanged.
                        UpdateCommandStatus(successArray);
                        _lastCommandSuccessful = _lastCommandSubmitted;
                        updateCount += affectedRowCount;
                    }
                    catch (DBConcurrencyException)
                    {
                        if (_batchInfo.Adapter.ContinueUpdateOnError)
                        {
                            // Rewinding is enough to continue: each statement of the failed batch
                            // already has a status, so the next pass skips them and moves on to
                            // the entries still NotExecuted.
                            _lastCommandSubmitted = _lastCommandSuccessful;
                            index = _lastCommandSubmitted + 1;
                        }
                        else
                        {
                            throw;  
                        }
                    }
                    catch (TdException e)
                    {   
                        // The event fires before the failing statements are marked, while
                        // _lastCommandSuccessful still excludes the failed batch.
                        if (!_batchInfo.Connection.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession] &&
                            _batchInfo.Connection.IsInExplicitTx() && e.TxRolledBack)
                        {
                            TeraRollbackEventArgs args = CreateRollbackEvent();
                            
                            OnRollback(args);
                        }

                        UpdateCommandStatusError(e);
                        // if there is a batch-size error, its a batch that was too big to send to the server because the size; 
                        // It cannot be parsed so would have no, statement number so need a special message
                        if (e.Errors.Count == 1 && e.Errors[0].Source == TdError.SOURCE_TERADATA && e.Errors[0].Number == 3714)
                        {
                            throw UtlTrace.TraceException(new TdException("BatchSizeTooBig",e.Errors[0].StatementNumber));
                        }
               
                        // Resubmitting needs an error tied to a statement, so the failing entry is
                        // marked Error and skipped next pass; an error without a statement number
                        // marks no entry and is rethrown.
                        if (_batchInfo.Adapter.ContinueUpdateOnError && isErrorReSubmitable(e))
                        {
                            _lastCommandSubmitted = _lastCommandSuccessful;
                            index = _lastCommandSubmitted + 1;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            return updateCount;
        }


        /// <summary>
        /// Marks the entry behind each Teradata error that names a statement as Error and copies
        /// the message to its row; statement numbers count from 1, so statement 1 is the first
        /// entry in the map. Errors from other sources or with statement number 0 are ignored. Each
        /// affected entry must carry a DataRow.
        /// </summary>
        protected virtual void UpdateCommandStatusError(TdException e)
        {
            foreach (TdError exception in e.Errors)
            {
                if (exception.Source == TdError.SOURCE_TERADATA && exception.StatementNumber != 0)
                {

                    int batchIndex = (int)_submittedCommandIndexToBatchCommandIndex[exception.StatementNumber - 1];
                    TeraBatchCommandInfo commandInfo = (TeraBatchCommandInfo)_commandList[batchIndex];
                    commandInfo.CommandStatus = TeraCommandStatus.Error;
                    commandInfo.Row.RowError = exception.Message;
                }
            }
        }

        /// <summary>
        /// Walks the success records in statement order against the map and ignores records beyond
        /// its length. Activity count 1 gives Successful, 0 gives SuccessfulWithZeroRow with a
        /// concurrency message, and more than 1 gives Error. Every record is processed before
        /// anything is thrown, and if both problems occur the DBConcurrencyException is thrown.
        /// </summary>
        protected void UpdateCommandStatus(ArrayList statusArray)
        {
            bool concurrencyError = false;
            bool multipleRowError = false;

            TdException concurrencyException = new TdException("ConcurrencyError");
            TdException multipleRowException = new TdException("MultipleRowsUpdated");
            int count = 0;

            foreach (PclSuccess success in statusArray)
            {
                if (count >= _submittedCommandIndexToBatchCommandIndex.Count)
                {
                    break;
                }
                int batchIndex = (int)_submittedCommandIndexToBatchCommandIndex[count++];
                TeraBatchCommandInfo commandInfo = (TeraBatchCommandInfo)_commandList[batchIndex];

                if (success.ActivityCount == 0)
                {
                    commandInfo.CommandStatus = TeraCommandStatus.SuccessfulWithZeroRow;
                    commandInfo.Row.RowError = concurrencyException.Message;
                    concurrencyError = true;
                }
                else if (success.ActivityCount > 1)
                {
                    commandInfo.CommandStatus = TeraCommandStatus.Error;
                    commandInfo.Row.RowError = multipleRowException.Message;
                    multipleRowError = true;
                }
                else
                {
                    commandInfo.CommandStatus = TeraCommandStatus.Successful;
                }
            }
            if (concurrencyError)
            {
                throw UtlTrace.TraceException(new DBConcurrencyException(StringTable.Instance.GetString("ConcurrencyError")));
            }

            if (multipleRowError)
            {
                throw UtlTrace.TraceException(multipleRowException);
            }
        }

        /// <summary>
        /// Only entries that reached Successful within completed batches (0 through
        /// _lastCommandSuccessful) become Rolledback; entries with zero rows or errors keep their
        /// status.
        /// </summary>
        public void RollbackStatus(object sender, TeraRollbackEventArgs args)
        {
            //update all the rows in current batch to rolled back
            TdException e = new TdException("RolledBackError");
            for (int i = 0; i <= _lastCommandSuccessful; i++)
            {
                TeraBatchCommandInfo commandInfo = (TeraBatchCommandInfo)_commandList[i];
                if (commandInfo.CommandStatus == TeraCommandStatus.Successful)
                {
                    commandInfo.CommandStatus = TeraCommandStatus.Rolledback;
                    commandInfo.Row.RowError = e.Message;
                }
            }
        }
        #endregion

        #region Static Methods
        protected static TeraRollbackEventArgs CreateRollbackEvent()
        {
            TeraRollbackEventArgs args = new TeraRollbackEventArgs();
            return args;
        }

        protected void OnRollback(TeraRollbackEventArgs args)
        {
            if (_rollbackEvent != null)
            {
                _rollbackEvent(this, args);
            }
        }

        /// <summary>
        /// True when at least one error is a Teradata error carrying a statement number, so it can
        /// be traced to a specific entry.
        /// </summary>
        internal static bool isErrorReSubmitable(TdException exception)
        {
            bool result = false;
            foreach (TdError error in exception.Errors)
            {
                if (error.Source == TdError.SOURCE_TERADATA && error.StatementNumber != 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        #endregion
    }
}
