/*
 * Collects data-row commands that share one connection and executes them as a batch. Append checks
 * each command's connection and adopts it for the set. ExecuteNonQuery chooses a batch controller
 * once, either parameter-array or multi-statement, and runs it. It retries while the server
 * rejects the request as too big, unless the run must stop at once. Per-command results stay in
 * the row contexts, where GetRecordsAffected and GetCommandStatus read them by index. Clear
 * empties the set and drops the controller, so the next run chooses again.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Globalization;


namespace Teradata.Client.Provider
{
  internal class TeraCommandSet
  {
    #region Private Fields
    private List<TeraTdCommandDataRowContext> _commandCtxs;
    private TeraBatchController _batchController;
    private TeraBatchContext _batchCtx;
    #endregion

    #region "TeraCommandSet Constructor"

    /// <summary>
    /// The connection, and the session context if the connection is open, come from the adapter's
    /// SelectCommand when it has one. Otherwise Append supplies them.
    /// </summary>
    public TeraCommandSet(TdDataAdapter adapter)
    {
      _commandCtxs = new List<TeraTdCommandDataRowContext> ();
      _batchCtx = new TeraBatchContext () { Adapter = adapter, CommandSet = this};

      if (adapter.SelectCommand != null && adapter.SelectCommand.Connection != null)
      {
        _batchCtx.Connection = adapter.SelectCommand.Connection;

        if (adapter.SelectCommand.Connection.State == ConnectionState.Open)
          _batchCtx.SessionContext = _batchCtx.Connection.InternalConnection.SessionContext;
      }
    }

    #endregion

    #region public, virtual methods
    public void Append (TeraTdCommandDataRowContext commandInfo)
    {
      if (commandInfo.Command.Connection != null)
      {
        // Connections are compared by reference; every command must use the connection already
        // adopted.
        if (_batchCtx.Connection != null && commandInfo.Command.Connection != _batchCtx.Connection)
        {
          throw UtlTrace.TraceException(new TdException (StringTable.Instance.GetString("AddToBatchDifferentConnection")));
        }

        if (_batchCtx.Connection == null)
          _batchCtx.Connection = commandInfo.Command.Connection;

        // The session context is captured only while the connection is open; ExecuteNonQuery
        // fetches it later if it is still missing.
        if (_batchCtx.SessionContext == null && _batchCtx.Connection.State == ConnectionState.Open)
          _batchCtx.SessionContext = _batchCtx.Connection.InternalConnection.SessionContext;

        _commandCtxs.Add (commandInfo);
      }
      else
      {
        throw UtlTrace.TraceException(new TdException (StringTable.Instance.GetString("AddToBatchNoConnection")));
      }
    }

    public int ExecuteNonQuery ()
    {
        Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TeraCommandSet), "Int32 ExecuteNonQuery", GetHashCode(), string.Empty);
      int affectedRows = 0;

      if (_commandCtxs.Count == 0)
      {
        affectedRows = 0;
      }
      else
      {
        // A connection is present here, because Append rejects commands without one.
        if(_batchCtx.SessionContext == null)
          _batchCtx.SessionContext = _batchCtx.Connection.InternalConnection.SessionContext;

        // The controller is created once and kept until Clear, so its UpdateBatchSizeLimit carries
        // across calls.
        if (_batchController == null)
        {
          _batchController = this.CreateBatchController ();
        }

        // Mirrors the throw-at-once rule in TeraBatch.ExecuteCommand. In that mode a too-big error
        // is not retried.
        bool immediatelyStopBatchProcessingAfterException = !_batchCtx.Adapter.ContinueUpdateOnError &&
          _batchCtx.Connection.ImmediatelyStopBatchProcessingAfterException ? true : false;

        bool retryUpdate;

        // Each pass runs the controller again, and affectedRows keeps only the count returned by
        // the final pass.
        do
        {
          retryUpdate = false;

          try
          {
            affectedRows = _batchController.ExecuteNonQuery ();
          }
          // Do not retry when ContinueUpdateOnError is true since it ignores
          // BatchSizeTooBig errors.
          catch (TdException tdEx) when (tdEx.Errors[0].Number == ProviderErrors.BatchSizeTooBig
                                         && !immediatelyStopBatchProcessingAfterException)
          {
            if (tdEx.InnerException is TdException innerTdEx)
            {
              // If no limit was set yet, limit the batch to the statements that were accepted.
              // Otherwise, reduce the limit and retry the batch.
              if (_batchController.UpdateBatchSizeLimit == 0
                    || _batchController.UpdateBatchSizeLimit >= innerTdEx.Errors[0].StatementNumber)
              {
                if (_batchController.UpdateBatchSizeLimit == 0)
                {
                  // This conversion is safe since the server will interpret this as a user counted batch if
                  // it is less than the value they retrieved in the first place.
                  _batchController.UpdateBatchSizeLimit = innerTdEx.Errors[0].StatementNumber - 1;
                }
                else
                {
                  // This conversion is safe since the calculation drives that value to zero
                  // or almost zero.
                  int statementSize = _batchController.UpdateBatchSizeLimit -
                      innerTdEx.Errors[0].StatementNumber;

                  // Later the limit shrinks by one eighth of the gap, rounded up, and at least one. For example,
                  // limit 40 with rejection at 30 gives 40-2=38.
                  _batchController.UpdateBatchSizeLimit -= Math.Max(1, (int)Math.Ceiling(statementSize / 8.0));
                }

                retryUpdate = true;
              }
            }

            // This also rethrows when the inner exception is not a TdException.
            if (!retryUpdate)
            {
              throw;
            }
          }
        } while (retryUpdate);
      }

        Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TeraCommandSet), "Int32 ExecuteNonQuery", GetHashCode(),
          string.Format(CultureInfo.InvariantCulture, "RETURN_VALUE={0}", affectedRows));

        return affectedRows;
    }

    public void RollbackStatus (object sender, TeraRollbackEventArgs args)
    {
      // The controller exists at this point, because the event that calls this method is raised
      // only while ExecuteNonQuery runs it.
      _batchController.RollbackStatus (sender, args);
    }
    #endregion

    #region private
    /// <summary>
    /// Parameter arrays are used only when the database supports them, the adapter does not need
    /// the command sequence kept, and every parameter of every command is eligible. Otherwise the
    /// multi-statement controller is used.
    /// </summary>
    private TeraBatchController CreateBatchController()
    {
        if (this._batchCtx.SessionContext[WpSessionContext.DbsFeatures.ParameterArrays] &&
            !this._batchCtx.Adapter.KeepCommandBatchSequence && 
            this.IsEligibleForParameterArray())
        {
            Logger.Instance?.LogDebug(LogComponent.DataAdapter, $"Creating a Parameter Array Batch Controller");
            return new TeraParameterArrayBatchController(this);
        }

        Logger.Instance?.LogDebug(LogComponent.DataAdapter, $"Creating a Multi Statement Batch Controller");
        return new TeraMultiStatementBatchController(this);
    }

    /// <summary>
    /// Returns false at the first ineligible parameter. Commands without parameters, and an empty
    /// set, give true.
    /// </summary>
    private bool IsEligibleForParameterArray ()
    {
      foreach (TeraTdCommandDataRowContext ctx in _commandCtxs)
      {
        foreach (TdParameter parameter in ctx.Command.Parameters)
        {
          if (!(parameter.IsEligibleForParameterArray ()))
          {
            return false;
          }
        }
      }

      return true;
    }

    #endregion

    #region internal
    /// <summary>
    /// Dropping the controller also discards its learned batch size limit.
    /// </summary>
    internal void Clear()
    {
      _commandCtxs.Clear ();
      _batchController = null;
    }
    internal IDataParameter GetParameters (int commandIndex, int parameterIndex)
    {
      return _commandCtxs[commandIndex].Command.Parameters[parameterIndex];
    }
    /// <summary>
    /// Returns whether a count was recorded. Without one, recordsAffected is 0, and error can still
    /// hold the row's exception.
    /// </summary>
    internal bool GetRecordsAffected (int commandIndex, out int recordsAffected, out Exception error)
    {
      recordsAffected = _commandCtxs[commandIndex].RecordsAffected.GetValueOrDefault ();
      error = _commandCtxs[commandIndex].RowException;
      return _commandCtxs[commandIndex].RecordsAffected.HasValue;
    }
    internal TeraCommandStatus GetCommandStatus (int commandIdentifier)
    {
      return this._commandCtxs[commandIdentifier].CommandStatus;
    }
    #endregion

    #region "Properties"

    public TeraBatchContext BatchContext
    {
      get { return _batchCtx; }
      set { _batchCtx = value; }
    }

    public List<TeraTdCommandDataRowContext> CommandContexts
    {
      get { return _commandCtxs; }
    }

    public int CommandCount
    {
      get { return _commandCtxs.Count; }
    }

    #endregion
  }
}
