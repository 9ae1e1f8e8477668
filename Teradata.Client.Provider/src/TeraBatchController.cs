/*
 * Base for the objects that run a command set's rows. It takes the set's batch context and the
 * set's own command list, not a copy. Subclasses implement ExecuteNonQuery, and TeraCommandSet
 * reads and lowers UpdateBatchSizeLimit when retrying after a batch-too-big error.
 */
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
    internal abstract class TeraBatchController
    {
        private TeraBatchContext _batchCtx;
        private List<TeraTdCommandDataRowContext> _commandCtxs;
        private int _updateBatchSizeLimit;

        public TeraBatchContext BatchContext
        {
            get { return _batchCtx; }
            set { _batchCtx = value; }
        }
        public List<TeraTdCommandDataRowContext> CommandContexts
        {
            get { return _commandCtxs; }
            set { _commandCtxs = value; }
        }
        /// <summary>
        /// Zero means no limit has been learned yet. TeraCommandSet sets a value after a
        /// BatchSizeTooBig error.
        /// </summary>
        public int UpdateBatchSizeLimit
        {
            get { return _updateBatchSizeLimit; }
            set { _updateBatchSizeLimit = value; }
        }

        public TeraBatchController(TeraCommandSet commands)
        {
            BatchContext = commands.BatchContext;
            CommandContexts = commands.CommandContexts;
        }

        public abstract int ExecuteNonQuery();

        /// <summary>
        /// Does nothing by default; TeraCommandSet.RollbackStatus forwards here.
        /// </summary>
        public virtual void RollbackStatus(object sender, TeraRollbackEventArgs args)
        { }
    }

}
