/*
 * Executes the whole command list as multi-statement batches by handing it, with the batch info,
 * to one TeraCommandBatchMultiStatment and returning that object's affected-row count.
 */
namespace Teradata.Client.Provider
{
    internal class TeraCommandBatchControllerMultiStatement : TeraCommandBatchController
    {
        #region Constructor
        public TeraCommandBatchControllerMultiStatement(TeraCommandSet commands)
            : base(commands)
        { }
        #endregion

        #region Execution
        public override int ExecuteNonQuery()
        {
            TeraCommandBatch commands = new TeraCommandBatchMultiStatment(CommandList, BatchInfo);
            int count = commands.ExecuteNonQuery();
            return count;
        }

        #endregion
    }
}
