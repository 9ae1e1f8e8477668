/*
 * Turns a range of pending entries that share one command text into a single command carrying
 * several parameter sets, and measures batch size with the calculator's parameter-array sizing.
 */
using System.Collections;

namespace Teradata.Client.Provider
{
    internal class TeraCommandBatchParameterArray : TeraCommandBatch
    {

        internal TeraCommandBatchParameterArray(ArrayList commandList, TeraBatchInfo batchInfo)
            : base(commandList, batchInfo)
        {
        }

        /// <summary>
        /// Only the first pending command's text is used; each pending entry adds one parameter set
        /// in list order, starting with the clone's own parameters, and its index goes into
        /// savedIndex. Returns null if nothing in start..end is pending.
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
                ArrayList parameterArray = new ArrayList();
                foreach (TdParameter parameter in command.Parameters)
                {
                    parameterArray.Add(parameter);
                }
                // Clearing before re-adding keeps the first entry's parameters from appearing both
                // as plain parameters and as the first set.
                command.Parameters.Clear();
                command.Parameters.AddParameterSet(parameterArray);
                savedIndex.Add(start);

                for (int index = start + 1; index <= end; index++)
                {
                    if (((TeraBatchCommandInfo)commandInfoList[index]).CommandStatus == TeraCommandStatus.NotExecuted)
                    {
                        savedIndex.Add(index);
                        TdCommand tempCommand = ((TeraBatchCommandInfo)commandInfoList[index]).Command;
                        parameterArray = new ArrayList();
                        foreach (TdParameter parameter in tempCommand.Parameters)
                        {
                            parameterArray.Add(parameter);
                        }
                        command.Parameters.AddParameterSet(parameterArray);
                    }
                }
            }

            return command;
        }

        internal override void AddCommandForCalculator(TeraMsgSizeCalculator calculator, TdCommand command)
        {
             calculator.AddCommandParameterArray(command);
        }
    }
}
