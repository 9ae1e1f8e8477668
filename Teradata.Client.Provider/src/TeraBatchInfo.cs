namespace Teradata.Client.Provider
{
    /// <summary>
    /// Shared context for one batch update. It holds the adapter and command set that receive
    /// rollback notifications and the connection whose session mode decides rollback handling.
    /// </summary>
    internal class TeraBatchInfo
    {
        private TdDataAdapter _adapter;
        private TeraCommandSet _commandSet;

        private WpSessionContext _sessionContext;
        private TdConnection _connection;

        /// <summary>
        /// Gets or sets the data adapter of the command set.
        /// </summary>
        public TdDataAdapter Adapter
        {
            get { return _adapter; }
            set { _adapter = value; }
        }

        /// <summary>
        /// Gets or sets the command set.
        /// </summary>
        public TeraCommandSet CommandSet
        {
            get { return _commandSet; }
            set { _commandSet = value; }
        }

        /// <summary>
        /// Gets or sets the TdConnection used to execute this command batch.
        /// </summary>
        public TdConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        /// <summary>
        /// Gets or sets the session control options from the connection
        /// using this command batch.
        /// </summary>
        public WpSessionContext SessionContext
        {
            get { return _sessionContext; }
            set { _sessionContext = value; }
        }
    }
}
