/*
 * Base for the strategies that execute a command set's entries: the constructor copies the set's
 * BatchInfo and CommandList, subclasses implement ExecuteNonQuery, and Initialize,
 * DispatchCommands and RollbackStatus do nothing unless overridden.
 */
using System.Collections;

namespace Teradata.Client.Provider
{
    abstract internal class TeraCommandBatchController
    {
        #region Members
        ArrayList _commandList;
        TeraBatchInfo _batchInfo;
        #endregion

        #region Constructor
        public TeraCommandBatchController(TeraCommandSet commands)
        {
            BatchInfo = commands.BatchInfo;
            CommandList = commands.CommandList;
        }
        #endregion

        #region Methods

        public virtual void Initialize()
        { }

        protected virtual void DispatchCommands()
        { }

        /// <summary>
        /// Execute the commands. This method is the entry point for the strategy.
        /// </summary>
        /// <returns>The number of rows affected.</returns>
        public abstract int ExecuteNonQuery();

        /// <summary>
        /// The base version ignores rollback notifications; a strategy that tracks its own progress
        /// overrides it.
        /// </summary>
        public virtual void RollbackStatus(object sender, TeraRollbackEventArgs args)
        { }
        #endregion

        #region Properties
        public TeraBatchInfo BatchInfo
        {
            get { return _batchInfo; }
            set { _batchInfo = value; }
        }

        public ArrayList CommandList
        {
            get { return _commandList; }
            set { _commandList = value; }
        }

        #endregion
    }
}
