/*
 * Runs a list of data-row commands as a sequence of multi-statement requests and records an
 * outcome on each command. ExecuteNonQuery skips commands that already have a status, lets the
 * subclass pick where a group ends with GetLastCommandIndex, and builds one combined command with
 * BuildBatchCommand. ExecuteCommand then sends that command, and UpdateCommandStatus maps each
 * statement result back to its command through _submittedCommandIndexToBatchCommandIndex. A
 * failure goes through HandleExecutionException, which can raise the rollback event, rewind to the
 * command after the last successful group, or throw. The latest error waits in
 * _exceptionToBeThrown and is thrown after all groups unless the adapter continues on errors.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Teradata.Client.Provider
{
  internal abstract class TeraBatch
  {
    /// <summary>
    /// Shared counter from which ObjectId draws the trace id of each instance.
    /// </summary>
    private static int s_objectId;
    private int _objectId;
    protected List<TeraTdCommandDataRowContext> _commandCtxs;
    protected TeraBatchContext _batchCtx;
    /// <summary>
    /// Index of the last command of the group most recently sent, or -1 before any send. It is
    /// rewound to _lastCommandSuccessful when a group has to be resent.
    /// </summary>
    protected int _lastCommandSubmitted;
    /// <summary>
    /// Index of the last command of the most recent group that executed successfully.
    /// RollbackStatus walks commands 0 through this index.
    /// </summary>
    protected int _lastCommandSuccessful;
    /// <summary>
    /// Pending error for the whole run. A later error overwrites an earlier one, and
    /// ThrowExceptionBasedOnAdapterSettings throws it after all groups.
    /// </summary>
    protected Exception _exceptionToBeThrown;
    /// <summary>
    /// Maps the position of each statement in the request being sent to its index in _commandCtxs.
    /// BuildBatchCommand fills it and UpdateCommandStatus reads it. Example: if commands 3 and 5
    /// are sent and 4 is skipped, the map is [3, 5].
    /// </summary>
    protected List<int> _submittedCommandIndexToBatchCommandIndex = new List<int>();

    /// <summary>
    /// Handlers are attached only in the constructor, so the event has subscribers only when the
    /// batch was created inside an explicit transaction on a non-ANSI session.
    /// </summary>
    protected event TeraRollbackEventHandler RollbackEvent;

    public TeraBatch (List<TeraTdCommandDataRowContext> commandList, 
                      TeraBatchContext batchCtx)
    {
      _commandCtxs = commandList;
      _batchCtx = batchCtx;

      // In a non-ANSI session a failure inside an explicit transaction can roll the transaction
      // back. The adapter, the command set and this batch therefore all subscribe, so earlier
      // successful rows can be marked as rolled back.
      if (!batchCtx.Connection.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession]
        && batchCtx.Connection.IsInExplicitTx ())
      {
        RollbackEvent += new TeraRollbackEventHandler (_batchCtx.Adapter.RollbackStatus);
        RollbackEvent += new TeraRollbackEventHandler (_batchCtx.CommandSet.RollbackStatus);
        RollbackEvent += new TeraRollbackEventHandler (this.RollbackStatus);
      }

      // -1 means nothing has been submitted or has succeeded yet.
      _lastCommandSubmitted = -1;
      _lastCommandSuccessful = -1;
    }

    #region Internal Methods
    /// <summary>
    /// Runs every command that is still NotExecuted, group by group, and returns the sum of the
    /// activity counts of the requests. The submission state is reset first, so the same batch
    /// object can run again.
    /// </summary>
    internal int ExecuteNonQuery ()
    {
        Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TeraBatch), "Int32 ExecuteNonQuery()", ObjectId, string.Empty);
      int totalImpactedRows = 0;

      _lastCommandSubmitted = -1;
      _lastCommandSuccessful = -1;
      _exceptionToBeThrown = null;

      // With no commands it returns 0 and throws nothing.
      if (_commandCtxs.Count <= 0)
      {
        return totalImpactedRows;
      }

      int currentCommand = _lastCommandSubmitted + 1;

      while (currentCommand < _commandCtxs.Count)
      {
        // The map is rebuilt for each group, so the statement positions used in
        // UpdateCommandStatus always refer to the group just sent.
        _submittedCommandIndexToBatchCommandIndex.Clear ();

        // Commands that already have a status are skipped. After a rewind this stops at the first
        // command that still needs sending.
        while ((currentCommand < _commandCtxs.Count) 
                && _commandCtxs[currentCommand].CommandStatus != TeraCommandStatus.NotExecuted)
        {
          currentCommand ++;
        }

        if (currentCommand < this._commandCtxs.Count)
        {
          // The start is currentCommand, read before GetLastCommandIndex
          // moves currentCommand to the end of the group.
          TdCommand batchCmd = BuildBatchCommand (_submittedCommandIndexToBatchCommandIndex, _commandCtxs, currentCommand, GetLastCommandIndex (ref currentCommand));

          if (batchCmd != null)
          {
            int impactedRows = 0;
            TeraCommandStatusData statusData;

            // On success this returns the index of the group's last command. If the group must be
            // resent, it returns the command after the last successful group. The skip loop above
            // then moves past the commands whose status was set.
            currentCommand = ExecuteCommand (batchCmd, currentCommand, out statusData, out impactedRows);

            totalImpactedRows += impactedRows;
          }
        }
        else
        {
          break;
        }
      }

      // Errors that did not throw during execution are raised here unless ContinueUpdateOnError is
      // set.
      this.ThrowExceptionBasedOnAdapterSettings ();
        Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TeraBatch), "Int32 ExecuteNonQuery()",
          ObjectId, string.Format(CultureInfo.InvariantCulture, "RETURN_VALUE={0}", totalImpactedRows));
      return totalImpactedRows;
    }

    /// <summary>
    /// Throws the pending exception of the batch unless the adapter continues on errors.
    /// </summary>
    internal void ThrowExceptionBasedOnAdapterSettings()
    {
      if (_exceptionToBeThrown != null && !_batchCtx.Adapter.ContinueUpdateOnError)
      {
        throw UtlTrace.TraceException(_exceptionToBeThrown);
      }
    }

    /// <summary>
    /// Finds the last command, starting at currentCommand, that still fits into the batch request.
    /// </summary>
    /// <param name="currentCommand">Index of the first command of the batch; receives the last index.</param>
    /// <returns>
    ///   Index of the last command in the batch
    /// </returns>
    internal abstract int GetLastCommandIndex (ref int currentCommand);

    /// <summary>
    /// Builds one command for commands start through end. It appends the _commandCtxs index of each
    /// included command to savedIndex, in statement order.
    /// </summary>
    internal abstract TdCommand BuildBatchCommand (List<int> savedIndex, List<TeraTdCommandDataRowContext> commandCtxs, int start, int end);
    #endregion

    #region Public Methods

    /// <summary>
    /// Sends one built group and returns the index at which ExecuteNonQuery continues.
    /// currentCommand must be the index of the group's last command. It is stored in
    /// _lastCommandSubmitted and becomes _lastCommandSuccessful when the request succeeds.
    /// </summary>
    public int ExecuteCommand (TdCommand command, int currentCommand, out TeraCommandStatusData statusData, out int impactedRows)
    {
      impactedRows = 0;
      statusData = null;

      try
      {
        // Statement independence is requested only when the database reports that feature; see
        // GetStatementIndependence.
        bool continueOnError = this.GetStatementIndependence (_batchCtx.Adapter.ContinueUpdateOnError);

        // The code throws at once only when the adapter stops on errors and the connection asks to
        // stop batch processing at the first exception.
        bool throwExceptionOnError = !_batchCtx.Adapter.ContinueUpdateOnError &&
            _batchCtx.Connection.ImmediatelyStopBatchProcessingAfterException;

        _lastCommandSubmitted = currentCommand;

        bool success = command.ExecuteNonQueryBatch (out statusData, continueOnError);

        impactedRows = statusData.ActivityCount;

        // Statuses are updated before success is checked, so every command row reflects the
        // response even when the request failed. This call can itself throw when stopping on
        // errors.
        UpdateCommandStatus (statusData);

        if (success)
        {
          _lastCommandSuccessful = _lastCommandSubmitted;
        }
        else
        {
          currentCommand = HandleExecutionException (currentCommand, statusData, throwExceptionOnError);
        }
      }
      catch (DBConcurrencyException)
      {
        // With ContinueUpdateOnError, a concurrency failure rewinds to the command after the last
        // successful group instead of ending the run.
        if (_batchCtx.Adapter.ContinueUpdateOnError) 
        {
          _lastCommandSubmitted = _lastCommandSuccessful;
          currentCommand = _lastCommandSubmitted + 1;
        }
        else
        {
          throw;
        }
      }

      return currentCommand;
    }

    /// <summary>
    /// Returns true only when the database supports statement independence and either the
    /// connection does not stop at the first exception or the adapter continues on errors. Example:
    /// feature on, stop-immediately on and continue off gives false.
    /// </summary>
    private bool GetStatementIndependence (bool continueUpdateOnError)
    {
      TdConnection conn = _batchCtx.Connection;

      return conn.InternalConnection.SessionContext[WpSessionContext.DbsFeatures.StatementIndependence] 
                  && (!conn.ImmediatelyStopBatchProcessingAfterException
                      || continueUpdateOnError);
    }

    /// <summary>
    /// A response holding exactly one Teradata error numbered 3714 is thrown again as a
    /// BatchSizeTooBig TdException, with the original as inner exception.
    /// TeraCommandSet.ExecuteNonQuery catches it and reads the inner error's StatementNumber to
    /// shrink the batch. Any other error returns normally.
    /// </summary>
    private static void ThrowOnBatchSizeTooBig(TdException e)
    {
      if (e.Errors.Count == 1 &&
        e.Errors[0].Source == TdError.SOURCE_TERADATA &&
        e.Errors[0].Number == 3714)
      {
        throw UtlTrace.TraceException(new TdException(e, "BatchSizeTooBig"));
      }
    }

    /// <summary>
    /// This method is called after executing the command when the execution failed.
    /// </summary>
    /// <param name="currentCommandIndex"></param>
    /// <param name="statusData"></param>
    /// <returns>
    ///    CurrentCommandIndex how far we have come in the batch of commands
    ///</returns>
    public int HandleExecutionException (int currentCommandIndex, TeraCommandStatusData statusData, bool throwExceptionOnError)
    {
      TdException exceptionProcessed = statusData.Exception;
      // Rollback handling always runs first, so rolled-back rows are marked before any throw.
      this.HandleExecutionException (statusData.Exception);

      if (throwExceptionOnError)
      {
        // When stopping on errors, the failing statement is marked first. A 3714 error is then
        // thrown as BatchSizeTooBig, and any other error as a new wrapping TdException.
        UpdateCommandStatusError (statusData);

        // handle 3714 error
        ThrowOnBatchSizeTooBig (exceptionProcessed);

        throw UtlTrace.TraceException (new TdException (exceptionProcessed));
      }
      else if (statusData.IsResubmitable)
      {
        // after being rolled back we start over
        _lastCommandSubmitted = _lastCommandSuccessful;
        // Returning this index makes ExecuteNonQuery resend starting from the command after the
        // last successful group.
        currentCommandIndex = _lastCommandSubmitted + 1;

        // handle error 3714
        ThrowOnBatchSizeTooBig (exceptionProcessed);
      }

      // Reached whenever nothing above has thrown. The error stays pending for
      // ThrowExceptionBasedOnAdapterSettings.
      _exceptionToBeThrown = statusData.Exception;

      return currentCommandIndex;
    }
    /// <summary>
    /// Raises the rollback event when the transaction was rolled back
    /// </summary>
    /// <param name="e"></param>
    public void HandleExecutionException (TdException e)
    {
      // The rollback event fires only inside an explicit transaction, only when the error reports
      // that the transaction was rolled back, and only when the connection is not open or the
      // session is not ANSI.
      if (_batchCtx.Connection.IsInExplicitTx ())
      {
        if (_batchCtx.Connection.State != ConnectionState.Open
                || !_batchCtx.Connection.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession])
        {
          if (e.TxRolledBack)
          {
            TeraRollbackEventArgs rollbackEventArgsComponent = TeraBatch.CreateRollbackEvent ();
            this.OnRollback (rollbackEventArgsComponent);
          }
        }
      }
    }


    /// <summary>
    /// Sets the command status to rolledback for all the
    /// successful commands in the batch
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void RollbackStatus (object sender, TeraRollbackEventArgs args)
    {
        Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TeraBatch), "void RollbackStatus(object sender, TeraRollbackEventArgs args)", ObjectId, string.Empty);
        TdException rolledBackEx = new TdException ("RolledBackError"); 

      // Only commands up to _lastCommandSuccessful whose status is Successful change. With -1
      // nothing changes, and SuccessfulWithZeroRow or Error rows keep their status. All changed
      // rows share one exception instance.
      for (int idx = 0; idx <= _lastCommandSuccessful; idx ++)
      {
        TeraTdCommandDataRowContext ctx = _commandCtxs[idx];

        if (ctx.CommandStatus == TeraCommandStatus.Successful)
        {
          ctx.CommandStatus = TeraCommandStatus.Rolledback;
          ctx.RowException = rolledBackEx;
          ctx.Row.RowError = rolledBackEx.Message;
          ctx.RecordsAffected = 0;
        }
      }
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TeraBatch), "void RollbackStatus(object sender, TeraRollbackEventArgs args)", ObjectId, string.Empty);
    }

    /// <summary>
    /// Copies the per-statement results of one response onto the command rows of the group. The
    /// submitted-index map pairs each statement with its command, and the latest error is kept in
    /// _exceptionToBeThrown.
    /// </summary>
    protected void UpdateCommandStatus (TeraCommandStatusData commandStatus)
    {
        Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TeraBatch), "void UpdateCommandStatus(TeraCommandStatusData commandStatus)", ObjectId, string.Empty);

        TdException ex = commandStatus.Exception;

        // A lone 3714 error leaves every row untouched. The group therefore stays NotExecuted and
        // can be resent after TeraCommandSet lowers the batch size.
        if (ex != null
              && ex.Errors.Count == 1
              && ex.Errors[0].Source == TdError.SOURCE_TERADATA
              && ex.Errors[0].Number == 3714)
      {
        return;
      }

        TdException concurrencyEx = new TdException ("ConcurrencyError"); 
        TdException multipleRowsError = new TdException ("MultipleRowsUpdated"); 
      int columnCount = 0;
      bool stopOnExecError = _batchCtx.Connection.ImmediatelyStopBatchProcessingAfterException;
      bool continueOnError = _batchCtx.Adapter.ContinueUpdateOnError;


      // processError
        if (stopOnExecError || commandStatus.Count == 0)
      {
        if (commandStatus.RetryableDatabaseError != null)
        {
          TdError e = commandStatus.RetryableDatabaseError;
          int stmtNo = commandStatus.ParameterErrorIndex;
          int stmtNoInCmds = _submittedCommandIndexToBatchCommandIndex[stmtNo];
          TeraTdCommandDataRowContext ctx = _commandCtxs[stmtNoInCmds];

            Logger.Instance?.LogDebug(LogComponent.DataAdapter, string.Format(CultureInfo.InvariantCulture, "statement {0} (1 based) in error, error: {1}", stmtNo, e.Message));

          ctx.CommandStatus = TeraCommandStatus.Error;
          ctx.RowException = commandStatus.Exception;

          if (continueOnError)
          {
            ctx.Row.RowError = e.Message;
          }
        }
      }

      // Results pair with commands in order. columnCount advances for every result, so a result
      // that is neither PclSuccess nor PclStatementError leaves its command unchanged but still
      // uses up its slot. Results beyond the group size are ignored.
      for (int i = 0; i < commandStatus.Count; i ++)
      {
        if (columnCount >= _submittedCommandIndexToBatchCommandIndex.Count)
        {
          break;//break out of the current loop
        }

        int stmtNoInCmds = _submittedCommandIndexToBatchCommandIndex[columnCount++];
        TeraTdCommandDataRowContext ctx = _commandCtxs[stmtNoInCmds];

        PclSuccess successInfo = commandStatus[i] as PclSuccess;

        if (successInfo != null)
        {
          ctx.RecordsAffected = (int)successInfo.ActivityCount;

          // Only exactly one affected row counts as Successful. Zero marks a concurrency failure
          // and more than one an error, and both leave an exception pending. Example: counts 1, 0,
          // 2 give Successful, SuccessfulWithZeroRow, Error.
          if (successInfo.ActivityCount == 0)
          {
              Logger.Instance?.LogDebug(LogComponent.DataAdapter, string.Format(CultureInfo.InvariantCulture, "statement {0} (1 based) has concurrency  error", columnCount));

            ctx.CommandStatus = TeraCommandStatus.SuccessfulWithZeroRow;
            ctx.RowException = concurrencyEx;
            ctx.Row.RowError = concurrencyEx.Message;
              _exceptionToBeThrown = new DBConcurrencyException(StringTable.Instance.GetString("ConcurrencyError"));
          }
          else if (successInfo.ActivityCount > 1)
          {
              Logger.Instance?.LogDebug(LogComponent.DataAdapter, string.Format(CultureInfo.InvariantCulture, "statement {0} (1 based) updated multiple rows", columnCount));

            ctx.CommandStatus = TeraCommandStatus.Error;
            ctx.RowException = multipleRowsError;
            ctx.Row.RowError = multipleRowsError.Message;
            _exceptionToBeThrown = multipleRowsError;
          }
          else
          {
            ctx.CommandStatus = TeraCommandStatus.Successful;
          }
        }
        else
        {
          PclStatementError errorInfo = commandStatus[i] as PclStatementError;

          if (errorInfo != null)
          {
              ctx.CommandStatus = TeraCommandStatus.Error;
              ctx.RowException = new TdException (errorInfo);

              if (continueOnError)
              {
                  ctx.Row.RowError = ctx.RowException.Message;
              }

              _exceptionToBeThrown = ctx.RowException;
              Logger.Instance?.LogDebug(LogComponent.DataAdapter, string.Format(CultureInfo.InvariantCulture, "statement {0} (1 based) in error, error: {1}", errorInfo.StatementNo, errorInfo.ErrorMsg));
          }
        }
      }

      if (commandStatus.RetryableDatabaseError == null && commandStatus.Exception != null)
      {
        // Rows of this group from the status count up to the end of the group get the
        // request's exception.
        for (int i = commandStatus.Count; i < _submittedCommandIndexToBatchCommandIndex.Count; i++)
        {
          TeraTdCommandDataRowContext ctx = _commandCtxs[_submittedCommandIndexToBatchCommandIndex[i]];

          ctx.CommandStatus = TeraCommandStatus.Error;
          ctx.RowException = commandStatus.Exception;

          if (continueOnError)
          {
            ctx.Row.RowError = commandStatus.Exception.Message;
          }
        }

        if (commandStatus.Count <= _commandCtxs.Count)
        {
          _exceptionToBeThrown = commandStatus.Exception;
        }
      }

      if (_exceptionToBeThrown != null)
      {
        // The code throws during status processing only when the connection stops at the first
        // exception and the adapter does not continue on errors. ExecuteCommand's
        // DBConcurrencyException handler then rethrows.
        if (stopOnExecError && !continueOnError)
        {
          throw _exceptionToBeThrown;
        }
      }
        Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TeraBatch), "void UpdateCommandStatus(TeraCommandStatusData commandStatus)", ObjectId, string.Empty);
    }

    /// <summary>
    /// Marks the statement named by the retryable error as Error. StatementNumber is 1-based, hence
    /// the -1 when indexing the map. Example: StatementNumber 2 with map [3, 5] marks command 5.
    /// </summary>
    protected void UpdateCommandStatusError (TeraCommandStatusData statusData)
    {
        Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TeraBatch), "void UpdateCommandStatusError(TeraCommandStatusData statusData)", ObjectId, string.Empty);

      if (statusData.RetryableDatabaseError != null)
      {
        TdError e = statusData.RetryableDatabaseError;
        int stmtNoInCmds = _submittedCommandIndexToBatchCommandIndex[e.StatementNumber - 1];
        TeraTdCommandDataRowContext ctx = _commandCtxs[stmtNoInCmds];

          Logger.Instance?.LogDebug(LogComponent.DataAdapter, string.Format(CultureInfo.InvariantCulture, "statement {0} (1 based) in error, error: {1}", e.StatementNumber, e.Message));

        ctx.CommandStatus = TeraCommandStatus.Error;
        ctx.RowException = statusData.Exception;

        if (_batchCtx.Adapter.ContinueUpdateOnError)
        {
           ctx.Row.RowError = e.Message;
        }
      }
        Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TeraBatch), "void UpdateCommandStatusError(TeraCommandStatusData statusData)", ObjectId, string.Empty);
    }

    #endregion

    #region Helper Method

    protected static TeraRollbackEventArgs CreateRollbackEvent ()
    {
      return new TeraRollbackEventArgs ();
    }

    protected void OnRollback (TeraRollbackEventArgs args)
    {
      if (RollbackEvent != null)
        RollbackEvent (this, args);
    }
    #endregion

    #region "Properties"
    /// <summary>
    /// Assigned on first read from the shared counter through Interlocked.Increment. It is nonzero
    /// once read and keeps that value afterwards.
    /// </summary>
    internal int ObjectId
    {
      get
      {
        if (_objectId == 0)
        {
          _objectId = System.Threading.Interlocked.Increment (ref s_objectId);
        }
        return this._objectId;
      }
    }
    #endregion
  }

  /// <summary>
  /// Carries no data; handlers act on the state of their own objects.
  /// </summary>
  internal class TeraRollbackEventArgs
  {
    public TeraRollbackEventArgs () { }
  }
}
