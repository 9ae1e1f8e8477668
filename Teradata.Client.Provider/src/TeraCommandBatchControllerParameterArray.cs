/*
 * Splits a command set by command text: runs of identical text longer than the threshold are sent
 * as parameter-array batches, and everything else is sent as multi-statement batches.
 * ExecuteNonQuery sorts a copy of the list so equal texts sit together, DispatchCommands moves the
 * long runs out of that copy, the remainder runs first and each run follows. _stage and
 * _lastCommandSuccessful record progress so RollbackStatus can tell which entries had completed.
 */
using System;
using System.Collections;

namespace Teradata.Client.Provider
{
    internal class TeraCommandBatchControllerParameterArray : TeraCommandBatchController
    {
        #region Constant
        /// <summary>
        /// Compared with the number of equal neighbours, which is one less than the run length: a
        /// run of 7 gives 6 and is moved, a run of 6 gives 5 and stays.
        /// </summary>
        private const int _threashHold = 5;
        #endregion

        #region Members
        /// <summary>
        /// Holds the same entry objects as CommandList (ArrayList.Clone is shallow), so statuses
        /// set during execution show through the original list.
        /// </summary>
        private ArrayList _sortedCommandList;
        private ArrayList _parameterArrayList;
        Hashtable _commandToIndex;
        RunningStage _stage;
        int _lastCommandSubmited;
        int _lastCommandSuccessful;
        #endregion

        #region inner class
        private class CommandComparator : IComparer
        {
            public int Compare(Object firstObject, Object secondObject)
            {
                TeraBatchCommandInfo firstCommand = firstObject as TeraBatchCommandInfo;
                TeraBatchCommandInfo secondCommand = secondObject as TeraBatchCommandInfo;
                if (firstCommand == null)
                {
                    throw new ArgumentNullException("firstObject");
                }
                if (secondCommand == null)
                {
                    throw new ArgumentNullException("secondObject");
                }

                // Orders by hash code only so that equal texts end up next to each other. Different
                // texts can collide, so the order carries no other meaning.
                return firstCommand.Command.CommandText.GetHashCode().CompareTo(secondCommand.Command.CommandText.GetHashCode());
            }
        }

        private enum RunningStage
        {
            started,
            runningMultiStatement,
            runningParameterArray
        }
        #endregion

        #region Constructor
        public TeraCommandBatchControllerParameterArray(TeraCommandSet commands)
            : base(commands)
        {
        }
        #endregion

        #region Methods


        private void SortCommandByText()
        {
            _sortedCommandList = (ArrayList)CommandList.Clone();
            if (CommandList.Count > 0)
            {
                _commandToIndex = new Hashtable();
                for (int index = 0; index < _sortedCommandList.Count; index++)
                {
                        _commandToIndex.Add(_sortedCommandList[index],index);
                }
            }

            IComparer commandComparator = new CommandComparator();

            _sortedCommandList.Sort(0, _sortedCommandList.Count, commandComparator);
        }

        public override int ExecuteNonQuery()
        {
            SortCommandByText();
            DispatchCommands();

            int count = 0;

            _stage = RunningStage.runningMultiStatement;
            if (_sortedCommandList.Count > 0)
            {
                TeraCommandBatch subBatch = new TeraCommandBatchMultiStatment(_sortedCommandList, BatchInfo);
                count += subBatch.ExecuteNonQuery();   
            }

            _stage = RunningStage.runningParameterArray;
            if (_parameterArrayList.Count > 0)
            {
                ArrayList savedIndex = new ArrayList();
                // savedIndex is the sub-batch's own command list, so refilling it before each call
                // makes the sub-batch send just the current group.
                TeraCommandBatch subBatch = new TeraCommandBatchParameterArray(savedIndex, BatchInfo);

                _lastCommandSubmited = -1;

                while (_lastCommandSubmited < _parameterArrayList.Count - 1)
                {
                    savedIndex.Clear();
                    // Every group before this one finished without an exception, which
                    // RollbackStatus relies on.
                    _lastCommandSuccessful = _lastCommandSubmited;
                    int index = 0;
                    // Extends the group while the next entry has the same text; the entry that
                    // ends the run is added after the loop. Example: texts X, X, Y give the group
                    // X, X and leave Y for the next pass.
                    for (index = _lastCommandSubmited + 1; 
                        index < _parameterArrayList.Count - 1 &&
                        ((TeraBatchCommandInfo)_parameterArrayList[index]).Command.CommandText == ((TeraBatchCommandInfo)_parameterArrayList[index + 1]).Command.CommandText; 
                        index++)
                    {
                        savedIndex.Add(_parameterArrayList[index]);
                    }
                    savedIndex.Add(_parameterArrayList[index]);
                    _lastCommandSubmited = index;
                    count += subBatch.ExecuteNonQuery();
                }
            }

            return count;
        }

        /// <summary>
        /// Compares actual texts because the hash order only brings equal texts together; a run of
        /// one text split by a different text with a colliding hash counts as separate runs.
        /// </summary>
        protected override void DispatchCommands()
        {
            _parameterArrayList = new ArrayList();
            for (int beginIndex = 0; beginIndex < _sortedCommandList.Count; beginIndex++)
            {
                int count = 0;
                int endIndex;
                for (endIndex = beginIndex; endIndex < _sortedCommandList.Count - 1 &&
                    ((TeraBatchCommandInfo)_sortedCommandList[endIndex]).Command.CommandText == ((TeraBatchCommandInfo)_sortedCommandList[endIndex + 1]).Command.CommandText;
                    endIndex++)
                {
                    count++;
                }

                if (count > _threashHold)
                {
                    for (int index = beginIndex; index <= endIndex;index++ )
                    {
                        _parameterArrayList.Add(_sortedCommandList[index]);
                    }
                    _sortedCommandList.RemoveRange(beginIndex,endIndex-beginIndex + 1);
                    // Removing the range shifts the next entry into beginIndex, and stepping back
                    // makes the loop increment land on it again.
                    beginIndex--;
                }
                else
                {
                    // Together with the loop increment this moves past the whole run.
                    beginIndex = endIndex;
                }
            }
        }


        /// <summary>
        /// Acts only in the parameter-array stage: every entry still in the multi-statement list
        /// had already run, and parameter-array entries up to _lastCommandSuccessful belong to
        /// completed groups.
        /// </summary>
        public override void RollbackStatus(object sender, TeraRollbackEventArgs args)
        {
            if (_stage == RunningStage.runningParameterArray)
            {
                foreach (TeraBatchCommandInfo commandInfo in _sortedCommandList)
                {
                    UpdateStatusRollback(commandInfo);
                }

                for (int index = 0; index <= _lastCommandSuccessful; index++)
                {
                    TeraBatchCommandInfo commandInfo = (TeraBatchCommandInfo)_parameterArrayList[index];
                    UpdateStatusRollback(commandInfo);
                }
            }

        }

        /// <summary>
        /// Only Successful entries change status, but any entry without a row error gets the
        /// rolled-back message, so an existing error message is kept.
        /// </summary>
        private static void UpdateStatusRollback(TeraBatchCommandInfo commandInfo)
        {
            //update all the rows in current batch to rolled back
            if (commandInfo.CommandStatus == TeraCommandStatus.Successful)
            {
                commandInfo.CommandStatus = TeraCommandStatus.Rolledback;
            }

            if (string.IsNullOrEmpty(commandInfo.Row.RowError))
            {
                commandInfo.Row.RowError = StringTable.Instance.GetString("RolledBackError");
            }
        }
        #endregion
    }

}
