using System.Data;
using System.Diagnostics.CodeAnalysis;


namespace Teradata.Client.Provider
{
    /// <summary>
    /// Store a command and its status
    /// </summary>
    internal class TeraBatchCommandInfo
    {
        #region Members
        /// <summary>
        /// One pending row change: the command that applies it, its execution status, and the
        /// DataRow that receives any RowError text.
        /// </summary>
        private TdCommand _command;
        private TeraCommandStatus _commandStatus;
        private DataRow _row;
        #endregion

        #region Constructor

        public TeraBatchCommandInfo(TdCommand tdCommand)
        {
            _command = tdCommand;
            // Every command starts as NotExecuted. The batch loops pick up only commands in that
            // state.
            _commandStatus = TeraCommandStatus.NotExecuted;
        }
        public TeraBatchCommandInfo(TdCommand tdCommand, DataRow row)
        {
            _command = tdCommand;
            _commandStatus = TeraCommandStatus.NotExecuted;
            _row = row;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets and sets the Command
        /// </summary>
        public TdCommand Command
        {
            get { return _command; }
            set { _command = value; }
        }


        /// <summary>
        /// Gets or sets the Command Status
        /// </summary>
        public TeraCommandStatus CommandStatus
        {
            get { return _commandStatus; }
            set { _commandStatus = value; }
        }

        /// <summary>
        /// Gets or sets Row, the data row
        /// </summary>
        public DataRow Row
        {
            get { return _row; }
            set { _row = value; }
        }
        #endregion
    }
}
