/*
 * Merges a range of pending entries into one multi-statement command: the first pending entry's
 * command is cloned, later pending texts are appended with semicolon separators, and their
 * parameters are moved onto the clone. Batch size is measured command by command.
 */
using System;
using System.Collections;
using System.Text;


namespace Teradata.Client.Provider
{
    internal class TeraCommandBatchMultiStatment : TeraCommandBatch
    {
        #region Constructor
        internal TeraCommandBatchMultiStatment(ArrayList commandList, TeraBatchInfo batchInfo)
            : base(commandList, batchInfo)
        {
        }
        #endregion

        #region Method
        /// <summary>
        /// Returns null when no entry in start..end is NotExecuted. Each merged entry's list index
        /// is added to savedIndex in statement order, which is how ExecuteNonQuery maps statement
        /// numbers back to entries.
        /// </summary>
        internal override TdCommand BuildBatchCommand(ArrayList savedIndex, ArrayList commandInfoList, int start, int end)
        {
            TdCommand command = null;
            while (start <= end && ((TeraBatchCommandInfo)commandInfoList[start]).CommandStatus != TeraCommandStatus.NotExecuted)
            {
                start++;
            }

            if (start <= end)
            {
                command = (TdCommand)((TeraBatchCommandInfo)commandInfoList[start]).Command.Clone();
                StringBuilder commandText = new StringBuilder(command.CommandText);
                    
                savedIndex.Add(start);

                for (int index = start + 1; index <= end; index++)
                {
                    if (((TeraBatchCommandInfo)commandInfoList[index]).CommandStatus == TeraCommandStatus.NotExecuted)
                    {
                        savedIndex.Add(index);
                        TdCommand tempCommand = ((TeraBatchCommandInfo)commandInfoList[index]).Command;
                        // A separator is added only when the text so far, ignoring trailing
                        // whitespace, does not end in a semicolon. Example: "UPDATE a" then
                        // "UPDATE b;" gives "UPDATE a; UPDATE b;".
                        if (!commandText.ToString().TrimEnd(null).EndsWith(";", StringComparison.Ordinal))
                        {
                            commandText.Append("; ");
                        }
                        commandText.Append(tempCommand.CommandText);
                            

                        foreach (TdParameter parameter in tempCommand.Parameters)
                        {
                            parameter.Parent = null;
                            command.Parameters.Add(parameter);
                        }

                    }
                }
                command.CommandText = commandText.ToString();
            }
            return command;
        }

        internal override void AddCommandForCalculator(TeraMsgSizeCalculator calculator,TdCommand command)
        {
            calculator.AddCommmand(command);
        }
        #endregion

    }
}
