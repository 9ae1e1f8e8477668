/*
 * Groups consecutive NotExecuted commands into one request whose size stays within the limit
 * measured by TeraBatchMsgSizeCalculator. GetLastCommandIndex finds where a group ends.
 * BuildBatchCommand then joins the group's statement texts with semicolons into one TdCommand that
 * carries all their parameters, and records each included command's index so results can be mapped
 * back.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

namespace Teradata.Client.Provider
{
  internal class TeraMultiStatmentBatch : TeraBatch
  {
    /// <summary>
    /// The same calculator is reused for every group; GetLastCommandIndex resets it before
    /// measuring.
    /// </summary>
    private TeraBatchMsgSizeCalculator _calculator;

    internal TeraMultiStatmentBatch(List<TeraTdCommandDataRowContext> commandCtxs, TeraBatchContext batchInfo)
      : base(commandCtxs, batchInfo)
    {
      _calculator = new TeraBatchMsgSizeCalculator(batchInfo.Connection);
    }

    /// <summary>
    /// Finds the last command, starting at currentCommand, whose text still fits
    /// into the request size limit
    /// </summary>
    /// <param name="currentCommand"></param>
    /// <returns></returns>
    internal override int GetLastCommandIndex(ref int currentCommand)
    {
      _calculator.Reset();

      _calculator.AddCommand(this._commandCtxs[currentCommand].Command);

      // If the first command alone reaches the limit, it is sent by itself rather than dropped.
      bool limitReachedOnFirstEntry = _calculator.IsLimitReached();
      bool limitReached;

      while (!(limitReached = _calculator.IsLimitReached())
        && currentCommand < (_commandCtxs.Count - 1))
      {
        ++currentCommand;
        if (_commandCtxs[currentCommand].CommandStatus == TeraCommandStatus.NotExecuted)
        {
          _calculator.AddCommand(this._commandCtxs[currentCommand].Command);
        }
      }

      // Example: starting at 0, if the limit is reached after adding command 2, currentCommand is
      // 2 and steps back to 1. Commands 0 and 1 form the group, and command 2 starts the next one.
      if (limitReached && limitReachedOnFirstEntry == false)
      {
        --currentCommand;
      }

      return currentCommand;
    }

    internal override TdCommand BuildBatchCommand(List<int> savedIndex, List<TeraTdCommandDataRowContext> commandCtxs, int start, int end)
      {
          Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TeraMultiStatementBatch", "TdCommand BuildBatchCommand(List<Int32> savedIndex, List<TeraTdCommandDataRowContext> commandCtxs, Int32 start, Int32 end)", ObjectId,
              string.Format("start={0}, end={1}", start, end));

      TdCommand exeCmd = null;

      // Leading commands that already have a status are skipped. If none in the range remain, null
      // is returned.
      while ((start <= end) && (commandCtxs[start].CommandStatus != TeraCommandStatus.NotExecuted))
      {
        ++start;
      }
        Logger.Instance?.LogDebug(LogComponent.DataAdapter, $"First command index is {start}");

      if (start <= end)
      {
        TdCommand command = commandCtxs[start].Command;

        // Connection, transaction, timeout and the other settings come from the first included
        // command only.
        exeCmd = new TdCommand(command.CommandText, command.Connection, command.Transaction);
        exeCmd.CommandTimeout = command.CommandTimeout;
        exeCmd.CommandType = command.CommandType;
        exeCmd.UpdatedRowSource = command.UpdatedRowSource;
        exeCmd.GeneratedDataBehavior = command.GeneratedDataBehavior;

        StringBuilder combinedCommandText = new StringBuilder();

        for (int i = start; i <= end; i++)
        {
          if (commandCtxs[i].CommandStatus == TeraCommandStatus.NotExecuted)
          {
            savedIndex.Add(i);
            command = commandCtxs[i].Command;
            combinedCommandText.Append(command.CommandText);

            // Add a semicolon as statement separator if not already there
            if (!command.CommandText.TrimEnd().EndsWith(";", StringComparison.Ordinal))
            {
                combinedCommandText.Append(';');
            }

            // Parameters are appended in command order, matching the order of the statement texts.
            foreach (TdParameter p in command.Parameters)
            {
              p.Parent = null;
              exeCmd.Parameters.Add(p);
            }
          }
        }

        exeCmd.CommandText = combinedCommandText.ToString ();
      }
        Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TeraMultiStatementBatch", "TdCommand BuildBatchCommand(List<Int32> savedIndex, List<TeraTdCommandDataRowContext> commandCtxs, Int32 start, Int32 end)", ObjectId, string.Empty);
      return exeCmd;
    }
  }
}
