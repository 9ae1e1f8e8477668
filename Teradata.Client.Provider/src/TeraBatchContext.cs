/*
 * Holds the adapter, command set, connection and session context that one command set shares with
 * its batch controller and with each batch it runs.
 */
namespace Teradata.Client.Provider
{
  internal class TeraBatchContext
  {
    private TdDataAdapter _adapter;
    private TeraCommandSet _commandSet;
    /// <summary>
    /// Stays null until the connection is open; TeraCommandSet fills it in before execution.
    /// </summary>
    private WpSessionContext _sessionContext;
    private TdConnection _connection;

    public TdDataAdapter Adapter
    {
      get { return _adapter; }
      set { _adapter = value; }
    }
    public TeraCommandSet CommandSet
    {
      get { return _commandSet; }
      set { _commandSet = value; }
    }
    public TdConnection Connection
    {
      get { return _connection; }
      set { _connection = value; }
    }
    public WpSessionContext SessionContext
    {
      get { return _sessionContext; }
      set { _sessionContext = value; }
    }
  }
}
