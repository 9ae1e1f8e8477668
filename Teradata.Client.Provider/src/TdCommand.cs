/*
 * Runs SQL statements and stored procedure calls against a Teradata connection for ADO.NET
 * callers. It holds the command text, parameters, connection, transaction and timeout, and turns
 * them into Request objects taken from the connection's internal connection. Synchronous,
 * Begin/End and Task-based entry points all end up in ExecuteRequest or
 * PrepareHandler.PrepareInternal. An Idle/ExecuteSync/ExecuteAsync state, switched by
 * compare-exchange, lets only one execution run per command at a time. The live Request is passed
 * under a lock to a data reader, to the activity-count loop or back to the pool. Asynchronous
 * completion goes through OnRequestComplete, which can chain a COMMIT WORK in ANSI sessions before
 * it signals the caller.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Data;
    using System.Data.Common;
    using System.Text;
    using System.Linq;
    using static Teradata.Client.Provider.Logger;
    using ExceptionDispatchInfo = System.Runtime.ExceptionServices.ExceptionDispatchInfo;

    #region TdCommand
    /// <summary>
    /// Sealed provider command. Public members check disposal first and most setters also refuse
    /// changes while an execution is running. Edits that change what is sent to the server (text,
    /// command type, connection, generated-data behavior, some behaviors) clear the cached prepare
    /// metadata through IsPrepared. Cloning through the explicit ICloneable member copies settings
    /// and parameters but not the prepared state.
    /// </summary>
    [DefaultProperty("CommandText")]
    [DesignerCategoryAttribute("")]
    [ToolboxItem(true)]
    [DesignerAttribute("Microsoft.VSDesigner.Data.VS.DataCommandDesigner, Microsoft.VSDesigner, Version=8.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class TdCommand : DbCommand, System.ICloneable
    {
        #region Fields

        /// <summary>
        /// Process-wide counter shared by all commands; ObjectId draws from it to give each
        /// instance a distinct number for trace output.
        /// </summary>
        private static int s_objectId;
        private int _objectId;
        /// <summary>
        /// Read and written through the IsPrepared property. Its setter also clears cached metadata
        /// and the generated CALL text when the flag drops to false.
        /// </summary>
        private bool _isPrepared;
        /// <summary>
        /// Stored as an int rather than the enum so SetExecutionState can switch it atomically with
        /// Interlocked.CompareExchange; it holds one of the ExecutionState values.
        /// </summary>
        private int _executionState;
        private bool _disposed;
        private string _commandText;
        /// <summary>
        /// Last CALL statement built by GenerateCallStmt for a stored procedure command; cleared
        /// whenever the prepared state is reset.
        /// </summary>
        private string _internalCommandText;
        /// <summary>
        /// Timeout in seconds; 0 means no limit. InternalCommandTimeoutMillis converts it to
        /// milliseconds for each request.
        /// </summary>
        private int _commandTimeout;
        private CommandType _commandType;
        private TdConnection _connection;
        private bool _designTimeVisible;
        private TdParameterCollection _parameters;
        private TdTransaction _transaction;
        private UpdateRowSource _updatedRowSource;
        /// <summary>
        /// One metadata parcel per statement, filled by PrepareHandler.ProcessPrepareResponse. The
        /// first entry also supplies parameter names to GenerateCallStmt, and readers receive the
        /// list for schema information.
        /// </summary>
        private List<IMetadata> _metadataPcls;
        /// <summary>
        /// Weak so an abandoned reader can still be collected. AssertNoDataReader and Cancel only
        /// act on it while IsAlive reports a target.
        /// </summary>
        private WeakReference _dataReader;
        /// <summary>
        /// Request currently owned by this command. Every access goes through _requestLock, via the
        /// Request property or InterlockedExchangeRequest, because Cancel and async callbacks touch
        /// it from other threads.
        /// </summary>
        private Request _request;
        /// <summary>
        /// Runs the prepare step and parses its response on behalf of this command; it reaches into
        /// this instance's private fields directly.
        /// </summary>
        private TdCommand.PrepareHandler _prepareHandler;
        private const int DEFAULT_TIMEOUT = 30;
        /// <summary>
        /// Reader opened by ProcessOutParameter to fetch output parameter values of a procedure
        /// call. GenerateDataReader later reuses it for the next result set, and the next execution
        /// closes it.
        /// </summary>
        private TdDataReader _internalReaderForSP;
        /// <summary>
        /// Created fresh by each Begin call and returned to the caller. End methods accept only
        /// this exact instance, and OnRequestComplete records errors on it.
        /// </summary>
        private TdAsyncResult _asyncResult;
        /// <summary>
        /// Records which End method belongs to the pending Begin call, so AssertEndMethod can
        /// reject EndExecuteReader after BeginExecuteNonQuery and the reverse.
        /// </summary>
        private EndExecuteMethod _endExecuteMethod;
        /// <summary>
        /// Holds 0 or 1 instead of a bool so IsEndMethodCalled can test and set it in one
        /// Interlocked.CompareExchange.
        /// </summary>
        private int _endExecuteCalled;
        private CommandBehavior _commandBehavior;
        /// <summary>
        /// Guards _request only. Holding it never blocks on I/O except inside Cancel, which calls
        /// Abort while holding it.
        /// </summary>
        private readonly Object _requestLock;
        /// <summary>
        /// Taken by Dispose for its whole run and by AssertNotDisposed. A disposal in progress
        /// therefore holds back other members until it finishes.
        /// </summary>
        private readonly Object _disposeLock;
        private GeneratedDataBehavior _generatedDataBehavior;
        /// <summary>
        /// Activity type from the last success parcel of a prepare or procedure execution. The
        /// value 105 is what HasStoredProcedureBeenCalled treats as a procedure call, and it
        /// selects the output-parameter and reader paths.
        /// </summary>
        private ushort _activityType;
        /// <summary>
        /// Kept so UnregisterForConnectionStateChangingEvent removes the very delegate instance
        /// that was added.
        /// </summary>
        private EventHandler<StateChangingEventArgs> _connectionStateChangingEventHandler;
        /// <summary>
        /// Signalled event that is reset while a request runs. A connection about to close waits on
        /// it in OnConnectionStateChanging.
        /// </summary>
        private ExecutionLock _executeLock;
        private bool _unicodeEncoding;
        /// <summary>
        /// Index of the last parameter-array row the server has handled. -1 means a fresh
        /// execution: ExecuteRequest then gets a new request and rebuilds the typed parameter rows.
        /// </summary>
        private int _lastParameterRowIndexProcessed;
        /// <summary>
        /// Parameter values converted to wire types once per execution, on the first batch, and
        /// reused when later batches resume at a higher row index.
        /// </summary>
        private TeraTypeBase[][] _teraTypeParameters;
        /// <summary>
        /// Set by the CommandTimeout setter. Once true, assigning a connection no longer copies
        /// that connection's CommandTimeout into this command.
        /// </summary>
        private bool _commandTimeoutSet;
        private const short INITIAL_PARAMETER_INDEX = -1;

        /// <summary>
        /// Lazily numbers the instance on first read by incrementing the shared counter, so
        /// commands that are never traced never consume a number.
        /// </summary>
        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Builds an unconnected Text command. The timeout comes from the CommandTimeout default in
        /// KeyValuePairs until a connection or the setter replaces it.
        /// </summary>
        public TdCommand()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "TdCommand()", this.ObjectId);

            _isPrepared = false;

            // the prepareHandler needs to be initialized before other members of the command class
            _prepareHandler = new TdCommand.PrepareHandler(this);

            _commandText = string.Empty;
            _commandType = CommandType.Text;
            _updatedRowSource = UpdateRowSource.Both;
            _parameters = new TdParameterCollection();
            _metadataPcls = new List<IMetadata>();
            _dataReader = new WeakReference(null);
            _designTimeVisible = true;
            _generatedDataBehavior = GeneratedDataBehavior.None;
            // Writes the field directly instead of calling the setter, so _commandTimeoutSet stays
            // false and a later Connection assignment can still apply the connection's timeout.
            _commandTimeout = (int)KeyValuePairs.DefaultValue("CommandTimeout");

            _requestLock = new Object();
            _disposeLock = new Object();

            // The enum starts at 1, so the field's default 0 matches no state. It must hold Idle
            // before the first SetExecutionState call, or that call would throw.
            _executionState = (int)ExecutionState.Idle;

            _executeLock = new ExecutionLock();
            _commandTimeoutSet = false;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "TdCommand()", this.ObjectId);
        }

        /// <summary>
        /// Chains to the default constructor and then goes through the CommandText setter, so a
        /// null text is stored as an empty string.
        /// </summary>
        public TdCommand(string commandText)
        : this()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "TdCommand(String commandText)", this.ObjectId, "commandText = {0}", commandText);

            CommandText = commandText;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "TdCommand(String commandText)", this.ObjectId);
        }

        /// <summary>
        /// Assigns through the Connection setter. Because no timeout has been set yet, the command
        /// takes the connection's CommandTimeout.
        /// </summary>
        public TdCommand(string commandText, TdConnection connection)
        	: this(commandText)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "TdCommand(String commandText, TdConnection connection)", this.ObjectId, "commandText = {0}, connection = {1}", commandText, "connection");

            this.Connection = connection;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "TdCommand(String commandText, TdConnection connection)", this.ObjectId);
        }

        /// <summary>
        /// The transaction is only stored here. Whether it belongs to the connection is checked by
        /// AssertValidTx at execution time, not at construction.
        /// </summary>
        public TdCommand(string commandText, TdConnection connection, TdTransaction transaction)
        	: this(commandText, connection)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "TdCommand(String commandText, TdConnection connection, TdTransaction transaction)", this.ObjectId, "commandText = {0}, connection = {1}, transaction = {2}", commandText, "connection", "transaction");

            Transaction = transaction;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "TdCommand(String commandText, TdConnection connection, TdTransaction transaction)", this.ObjectId);
        }

        #endregion


        #region IDispose interface

        /// <summary>
        /// Runs under _disposeLock, so concurrent AssertNotDisposed callers wait until teardown
        /// completes. Cancel re-enters that lock through AssertNotDisposed on the same thread,
        /// which works because Monitor locks are reentrant. A second Dispose call does nothing
        /// besides the base call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (_disposeLock)
            {
                try
                {
                    if (disposing && !_disposed)
                    {
                        // Cancel the command if an asynchronous execution is in progress
                        // and wait for the execution to complete.
                        if ((State == ExecutionState.ExecuteAsync) && (Request != null) && Request.IsActive())
                        {
                        	// Aborts the in-flight request and then blocks on the async wait
                        	// handle. The completion callback therefore finishes before the fields
                        	// it uses are cleared below.
                        	this.Cancel();

                            if (!_asyncResult.IsCompleted)
                            {
                                _asyncResult.AsyncWaitHandle.WaitOne();
                            }
                        }

                        // do not unregister if command is not prepared
                        // because this object may have been cloned
                        if (IsPrepared)
                        {
                            // Drops the connection event subscription. An unprepared command has
                            // already unsubscribed after its last execution, so only the prepared
                            // case is handled here.
                            UnregisterForConnectionStateChangingEvent();
                        }

                        if (_internalReaderForSP != null)
                        {
                            // Closes the output-parameter reader of a previous procedure call,
                            // which still owns a request.
                            _internalReaderForSP.Close();
                            _internalReaderForSP = null;
                        }

                        // Closes the ManualResetEvent; any later LockExecution on this command
                        // would fail on the nulled event.
                        _executeLock.Dispose();

                        _transaction = null;
                        _connection = null;

                        _commandText = null;
                        _metadataPcls.Clear();
                        _parameters.Clear();
                        _disposed = true;
                    }
                }
                finally
                {
                    // In finally so the base class is always disposed, even when cancelling or
                    // closing the internal reader throws.
                    base.Dispose(disposing);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getter and setter both refuse a disposed command; the setter also refuses while an
        /// execution is active.
        /// </summary>
        public override String CommandText
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "String get_CommandText()", this.ObjectId);

                AssertNotDisposed();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "String get_CommandText()", this.ObjectId, "RETURN VALUE = {0}", _commandText);

                return _commandText;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "set_CommandText(String value)", this.ObjectId, "value = {0}", value);

                AssertNotDisposed();
                AssertNotActive();

                // Null is normalised to an empty string, so the getter never returns null before
                // disposal. Dispose, however, sets the field to null.
                if (value == null)
                {
                    value = string.Empty;
                }
                // Uses an ordinal comparison, so assigning identical text keeps the prepared
                // metadata, while any difference, even in case, forces a new prepare.
                if (String.Compare(_commandText, value, StringComparison.Ordinal) != 0)
                {
                    IsPrepared = false;
                    _commandText = (string)value.Clone();
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "set_CommandText(String value)", this.ObjectId);
            }
        }

        /// <summary>
        /// Timeout in whole seconds. Zero is accepted and means no timeout; negative values throw
        /// ArgumentOutOfRangeException. Any successful set stops the connection's timeout from
        /// overriding it later.
        /// </summary>
        public override int CommandTimeout
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Int32 get_CommandTimeout()", this.ObjectId);

                AssertNotDisposed();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Int32 get_CommandTimeout()", this.ObjectId, "RETURN VALUE = {0}", _commandTimeout);

                return _commandTimeout;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "void set_CommandTimeout(Int32 value)", this.ObjectId, "value = {0}", value);

                AssertNotDisposed();
                AssertNotActive();

                if (value < 0)
                {
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                }

                _commandTimeout = value;
                _commandTimeoutSet = true;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "void set_CommandTimeout(Int32 value)", this.ObjectId);
            }
        }

        /// <summary>
        /// Only Text and StoredProcedure are accepted. Others, such as TableDirect, raise
        /// ArgumentOutOfRangeException with the TdCommandInvalidCommandType message.
        /// </summary>
        public override CommandType CommandType
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "CommandType get_CommandType()", this.ObjectId);

                AssertNotDisposed();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "CommandType get_CommandType()", this.ObjectId, "commandType = {0}", _commandType);

                return _commandType;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "CommandType set_CommandType(CommandType value)", this.ObjectId, "commandType = {0}", value);

                AssertNotDisposed();
                AssertNotActive();

                if (CommandType.StoredProcedure != value && CommandType.Text != value)
                {
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException(null, StringTable.Instance.GetString("TdCommandInvalidCommandType")));
                }

                // Setting the same type returns early, so it neither unprepares the command nor
                // touches the field.
                if (_commandType == value)
                {
                    Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "CommandType get_CommandType(CommandType value)", this.ObjectId);
                    return;
                }

                // setting the command type to Text or Storedprocedure when
                // commandText is empty has no impact on the prepare state
                if (_commandText.Length > 0)
                {
                    IsPrepared = false;
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "CommandType get_CommandType(CommandType value)", this.ObjectId);
                _commandType = value;
            }
        }

        /// <summary>
        /// Stored for DbDataAdapter use. Enum.IsDefined rejects any integer cast to UpdateRowSource
        /// that is not a named member.
        /// </summary>
        public override UpdateRowSource UpdatedRowSource
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "UpdateRowSource get_UpdateRowSource()", this.ObjectId);

                AssertNotDisposed();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "UpdateRowSource get_UpdateRowSource()", this.ObjectId, "RETURN VALUE= {0}", _updatedRowSource.ToString());

                return _updatedRowSource;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "void set_UpdateRowSource(UpdateRowSource value)", this.ObjectId, "value = {0}", value.ToString());

                AssertNotDisposed();
                AssertNotActive();

                if (!Enum.IsDefined(typeof(UpdateRowSource), value))
                {
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "void set_UpdateRowSource(UpdateRowSource value)", this.ObjectId);
                _updatedRowSource = value;
            }
        }

        /// <summary>
        /// Base-class bridge to Connection. The setter casts, so passing a DbConnection that is not
        /// a TdConnection raises InvalidCastException.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "DBConnection get_DbConnection()", this.ObjectId);
                var ret = Connection;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "DbConnection get_DbConnection()", this.ObjectId, "RETURN VALUE = {0}", "DbConnection");
                return ret;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "void set_DbConnection(DbConnection value)", this.ObjectId, "value = {0}", "DbConnection");
				Connection = (TdConnection)value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "void set_DbConnection(DbConnection value)", this.ObjectId);
            }
        }

        /// <summary>
        /// Read-only bridge that hands the same TdParameterCollection to DbCommand callers.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "DbParameterCollection get_DbParameterCollection()", this.ObjectId);
                var ret = Parameters;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "DbParameterCollection get_DbParameterCollection()", this.ObjectId, "RETURN VALUE = {0}", "DbParameterCollection");
                return ret;
           }
        }

        /// <summary>
        /// Bridge to Transaction. A non-TdTransaction value fails the cast with
        /// InvalidCastException.
        /// </summary>
        protected override DbTransaction DbTransaction
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "DbTransaction get_DbTransaction()", this.ObjectId);
                var ret = Transaction;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "DbTransaction get_DbTransaction()", this.ObjectId, "RETURN VALUE = {0}", "DbTransaction");
                return ret;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "DbTransaction set_DbTransaction(DbTranaction value)", this.ObjectId, "value= {0}", "DbTransaction");
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "DbTransaction set_DbTransaction(DbTransaction value)", this.ObjectId);
				Transaction = (TdTransaction)value;
            }
        }

        #endregion

        #region Internal Command Routines

        /// <summary>
        /// Cancels any open reader first, then flags and aborts the pending request. With no
        /// request it only cancels the reader. On a connection reported as Broken it returns right
        /// after the reader step.
        /// </summary>
        public override void Cancel()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "void Cancel()", this.ObjectId);

            AssertNotDisposed();

            if (_dataReader.IsAlive)
            {
                // Cancel Reader if one exist...
                ((TdDataReader)_dataReader.Target)?.Cancel();
            }

            // Nothing to cancel on a broken connection
            if (_connection != null && _connection.State == ConnectionState.Broken)
            {
                return;
            }

            // Holding _requestLock keeps the request from being released or handed to a reader
            // while it is being flagged and aborted.
            lock (_requestLock)
            {
                // Only a pending request can be canceled
                if (_request != null)
                {
                     // Throws if the connection is null or neither open nor connecting, even
                     // though a request exists.
                     AssertConnectedOrConnecting();

                    _request.CancelRequest = true;

                    // During Connecting only the flag is set. ExecuteRequest checks CancelRequest
                    // before sending and throws RequestCanceled, so the request never reaches the
                    // server.
                    if (_connection.State != ConnectionState.Connecting)
                    {
                        _request.Abort(true);
                    }
                }
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "void Cancel()", this.ObjectId);
        }

       
        /// <summary>
        /// Runs the statement synchronously and returns the summed activity count. State goes to
        /// ExecuteSync before the request is sent and always back to Idle in finally, whatever the
        /// outcome.
        /// </summary>
        public override Int32 ExecuteNonQuery()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Int32 ExecuteNonQuery()", this.ObjectId);

            AssertNotDisposed();
            AssertNotActive();
            AssertValidTx();
            AssertNoDataReader();
            AssertGeneratedDataBehavior();

            // Called before the state switch. It closes a previous procedure reader, resets the
            // row index to -1 and recounts parameter directions; the LOB-output test below depends
            // on those counts.
            InitializeExecution();
            SetExecutionState(ExecutionState.ExecuteSync);

            try
            {
                // With LOB output parameters the request uses Default behavior, so LOBs can be
                // deferred rather than inlined. Otherwise SequentialAccess makes ExecuteRequest
                // inline LOBs and drop the kept response.
                if (0 < Parameters.LobOutParameterCounter)
                {
                    ExecuteRequest(CommandBehavior.Default, false);
                }
                else
                {
                    ExecuteRequest(CommandBehavior.SequentialAccess, false);
                }

                // When LOB output parameters exist, RetrieveActivityCount skips the parcels and
                // returns -1. A procedure with only plain output parameters also yields -1,
                // because ProcessOutParameter has already taken the request away.
                Int32 ret = RetrieveActivityCount();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "ExecuteNonQuery()", this.ObjectId, "RETURN VALUE={0}", ret);

                return ret;
            }
            finally
            {
                SetExecutionState(ExecutionState.Idle);
            }
        }

        // This function has to be only called from Executearray.internalExecute
        internal bool ExecuteNonQueryBatch(out TeraCommandStatusData commandStatus, bool useStatementIndependence)
        {
            // Used for parameter arrays. It sends rows in as many round trips as needed and
            // collects a success or statement-error parcel for each statement. It reports failures
            // through commandStatus and the return value instead of throwing TdException.
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "Int32 ExecuteNonQueryBatch(out ArrayList pclSuccesssList)", this.ObjectId, string.Empty);

            AssertNotDisposed();
            AssertNotActive();
            AssertValidTx();
            AssertGeneratedDataBehavior();
            AssertNoDataReader();

            // Unlike ExecuteNonQuery it does not call InitializeExecution, so parameter direction
            // counters and any open procedure reader are left as they were.
            SetExecutionState(ExecutionState.ExecuteSync);
            _lastParameterRowIndexProcessed = -1;
            int iTotalActCount = 0;
            ArrayList pclSuccessList = new ArrayList();

            // Total number of rows to send: the collection's Count when a parameter array is in
            // use, otherwise a single row.
            uint iTotalRowsSent = (uint)(_parameters.ParameterArrayBeingUsed ? _parameters.Count : 1);

            try
            {
                // Each pass resumes after the last row the server acknowledged. Example with 5
                // rows: the first call starts at 0 and may report index 2, the next starts at 3,
                // and the loop ends once the index reaches 4. The int index compares against the
                // uint total as long, so -1 works correctly.
                while (_lastParameterRowIndexProcessed < (iTotalRowsSent - 1))
                {
                    // Only the first pass acquires a new request; later passes reuse it because
                    // the row index is no longer -1.
                    ExecuteRequest(CommandBehavior.SequentialAccess, false, useStatementIndependence);

                    // AnsiSession: replicate commitwork behavior done while executing request
                    if (_parameters.ParameterArrayBeingUsed)
                    {
                        // In an ANSI session outside an explicit transaction this sends COMMIT
                        // WORK after every chunk of rows; otherwise CommitWorkInternal does
                        // nothing.
                        CommitWork();
                    }

                    if (Request != null)
                    {
                        // RetrievePcls from DbRequest Response
                        // RetrieveActCount and errors
                        do
                        {
                            // Walks every statement response in this chunk. Success parcels add
                            // their activity count and are checked for warnings; statement errors
                            // are recorded without stopping the loop.
                            ParcelFlavor flavor = Request.GetFlavor();

                            if (ParcelFlavor.Success == flavor)
                            {
                                PclSuccess pclSuccess = (PclSuccess)Request.GetParcel();

                                iTotalActCount += (int)pclSuccess.ActivityCount;
                                Connection.CheckForWarningMessages(pclSuccess);
                                pclSuccessList.Add(Request.GetParcel());
                            }
                            else if (ParcelFlavor.StatementError == flavor)
                            {
                                pclSuccessList.Add(Request.GetParcel());
                            }
                            else
                            {
                                // Any other parcel flavor aborts the batch through the TdException
                                // catch below, which still reports the parcels gathered so far.
                                throw UtlTrace.TraceException(new TdException("ParcelUnexpectedReceivedDuringStmtIndep", flavor));
                            }
                        } while (Request.NextResultSet(true));
                    }
                }
            }
            catch (TdException e)
            {
                // Reports the parcels and count gathered before the failure together with the
                // exception, and returns false. Non-TdException errors are not caught and
                // propagate after the finally block.
                commandStatus = new TeraCommandStatusData(pclSuccessList, e, iTotalActCount);
                Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "Int32 ExecuteNonQueryBatch(out ArrayList pclSuccessList)", this.ObjectId, string.Empty, "RETURN_VALUE={0}", iTotalActCount);
                return false;
            }
            finally
            {
                // Runs on every exit. The request goes back to the pool or is closed, and the
                // state returns to Idle even after partial failures.
                ReleaseRequest();
                SetExecutionState(ExecutionState.Idle);
            }

            commandStatus = new TeraCommandStatusData(pclSuccessList, null, iTotalActCount);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "Int32 ExecuteNonQueryInternal(out ArrayList pclSuccessList)", this.ObjectId, string.Empty, "RETURN_VALUE={0}", iTotalActCount);
            return true;
        }


        #endregion

        /// <summary>
        /// Returns the first column of the first row, or null when the result has no rows. All
        /// validation happens inside ExecuteReader, including the connected check.
        /// </summary>
        public override Object ExecuteScalar()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "ExecuteScalar()", this.ObjectId);

            object objRet = null;
            TdDataReader dr = ExecuteReader();

            try
            {
                if (dr.Read())
                {
                    objRet = dr.GetValue(0);
                }

                // With LOB output parameters the reader stays open. It holds deferred LOB values
                // that are still needed, so the next execution closes it instead.
                if (Parameters.LobOutParameterCounter == 0)
                {
                    dr.Close();
                }
            }
            catch
            {
                // On any failure the reader is closed before rethrowing, so a failed scalar read
                // does not leave the command blocked by an open reader.
                dr.Close();
                throw;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "ExecuteScalar()", this.ObjectId, "RETURN VALUE= {0}", objRet ?? "null");
            return objRet;
        }

        /// <summary>
        /// Execute Create Procedure
        /// This methods sends the CREATE PROCEDURE text to the database
        /// and returns the number of compilation messages.
        /// Compilation warnings are reported through the InfoMessage event,
        /// compilation errors are thrown.
        /// </summary>
        /// <param name="saveSourceText">whether the database keeps the procedure source text</param>
        /// <returns>the activity count of the request</returns>
        public int ExecuteCreateProcedure(bool saveSourceText)
        {
            // Skips GeneratedDataBehavior and InitializeExecution checks, and sends the text
            // through ExecuteMultiTsr rather than the prepare/execute path.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "void ExecuteCreateProcedure(Boolean spSaveOpt)", this.ObjectId, "splSaveOpt={0}", saveSourceText);

            AssertNotDisposed();
            AssertValidTx();
            AssertNotActive();
            AssertNoDataReader();

            // Only trailing spaces are trimmed, so text made solely of spaces is rejected with
            // InvalidSqlStatement before any request is taken.
            if (String.IsNullOrEmpty(_commandText) || (_commandText.TrimEnd(' ').Length == 0))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidSqlStatement", _commandText)));
            }

            SetExecutionState(ExecutionState.ExecuteSync);

            try
            {
                // Takes a pooled request without the unicode-encoding and file-callback arguments
                // used by ExecuteRequest.
                Request = _connection.InternalConnection.GetRequest();

                try
                {

                    // The timeout is converted through InternalCommandTimeoutMillis, so 0 seconds
                    // becomes -1.
                    Request.RequestTimeout = InternalCommandTimeoutMillis;
                    Request.ExecuteMultiTsr(_commandText, false, saveSourceText);

                }
                catch (TdException e)
                {
                    // HandleExecuteException returns false only after it successfully aborted a
                    // still-active request. That failure is then not rethrown, and the method
                    // reports zero messages.
                    if (HandleExecuteException(e))
                    {
                        throw;
                    }
                    else
                    {
                        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "ExecuteCreateProcedure(Boolean splSaveOpt)", this.ObjectId, "RETURN VALUE={0}", 0);
                        return 0;
                    }
                }

                int actCount = 0;

                // A success parcel's activity count here is the number of compilation message rows
                // that follow. Zero means the procedure compiled without messages.
                if (ParcelFlavor.Success == Request.GetFlavor())
                {
                    PclSuccess temp_var = (PclSuccess)Request.GetParcel();
                    actCount = (int)temp_var.ActivityCount;

                    if (0 < actCount)
                    {
                        TdErrorCollection wList = new TdErrorCollection();
                        TdError warning;

                        // The request moves from the command to the reader, so the null check
                        // below finds nothing to release and the reader's disposal is responsible
                        // for it.
                        Request request = InterlockedExchangeRequest(null);

                        using (TdDataReader dataReader = new TdDataReader(Connection, this, request, CommandBehavior.Default, null, false))
                        {
                            while (dataReader.Read())
                            {
                                // Each message row becomes a TdError numbered 5526 with severity
                                // 1, kept in the order received.
                                warning = new TdError(ErrorSource.Teradata, 5526, dataReader.GetString(0), 1, false);
                                wList.AddInOrderReceived(warning);
                            }

                            // A warning code equal to StoredProcedureCodes.Error turns the
                            // collected messages into a thrown TdException. Any other code only
                            // raises InfoMessage with them.
                            if (5526 == temp_var.WarningCode)
                            {
                                throw UtlTrace.TraceException(new TdException(wList));
                            }
                            else
                            {
                                try
                                {
                                    // Exceptions thrown by InfoMessage handlers are swallowed, so
                                    // a faulty subscriber cannot fail the procedure creation.
                                    Connection.OnInfoMessage(new TdInfoMessageEventArgs(wList));
                                }
                                catch { }
                            }
                        }
                    }
                }

                if (null != Request)
                {
                    ReleaseRequest();
                }

                // In ANSI sessions outside an explicit transaction the creation is committed here.
                // It happens after the request is released, so COMMIT WORK uses a separate pooled
                // request.
                CommitWork();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "ExecuteCreateProcedure(Boolean splSaveOpt)", this.ObjectId, "RETURN VALUE={0}", actCount);
                return actCount;
            }
            finally
            {
                SetExecutionState(ExecutionState.Idle);
            }
        }

        /// <summary>
        /// Prepares synchronously so parameter and column metadata are cached. Under the
        /// ExecuteSync state no other execution can start meanwhile, and the state always returns
        /// to Idle.
        /// </summary>
        public override void Prepare()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Prepare()", this.ObjectId);

            AssertNotDisposed();
            AssertNotActive();
            AssertNoDataReader();
            AssertValidTx();
            AssertGeneratedDataBehavior();

            SetExecutionState(ExecutionState.ExecuteSync);

            try
            {
                // Does nothing if the command is already prepared. Otherwise it sends the text for
                // preparation, stores the metadata and, in ANSI sessions, commits.
                _prepareHandler.PrepareInternal(false);
            }
            finally
            {
                SetExecutionState(ExecutionState.Idle);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Prepare()", this.ObjectId);
        }

        /// <summary>
        /// Base-class bridge; the new parameter is not added to Parameters.
        /// </summary>
        protected override DbParameter CreateDbParameter()
        {
            return CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        /// <summary>
        /// Builds the copy through the three-argument constructor, so the copy's connection,
        /// transaction and text go through their setters. The timeout setter then marks the copied
        /// timeout as explicitly set. Each parameter is cloned, so later edits to one command's
        /// parameters don't affect the other.
        /// </summary>
        Object System.ICloneable.Clone()
        {
            AssertNotDisposed();

            TdCommand clonedCommand = new TdCommand(_commandText, _connection, _transaction);
            try
            {
                // Clone the members of the object
                clonedCommand.CommandTimeout = _commandTimeout;
                clonedCommand.CommandType = _commandType;
                clonedCommand.UpdatedRowSource = _updatedRowSource;
                clonedCommand.GeneratedDataBehavior = GeneratedDataBehavior;

                // Clone the paramaters
                foreach (TdParameter param in _parameters)
                {
                    ((DbParameterCollection)clonedCommand.Parameters).Add(((ICloneable)param).Clone());
                }
            }
            catch
            {
                // A partially built copy is disposed before the error propagates, so no
                // half-initialised command leaks.
                clonedCommand.Dispose();

                throw;
            }

            return clonedCommand;
        }

        #region TDCommand specific Properities
        /// <summary>
        /// Reading requires only that the command is not disposed. Assigning is refused while an
        /// execution is active.
        /// </summary>
        public TdConnection Connection
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "TdConnection get_Connection()", this.ObjectId);

                AssertNotDisposed();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "TdConnection get_Connection()", this.ObjectId, "RETURN VALUE = {0}", "TdConnection");

                return _connection;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "void set_Connection(TdConnection value)", this.ObjectId, "value = {0}", "TdConnection");

                AssertNotDisposed();
                AssertNotActive();

                // no lock is needed because user can not call close now

                if (object.ReferenceEquals(_connection, value))
                {
                    Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "void set_Connection(TdConnection value)", this.ObjectId);
                    return;
                }

                // Assigning null is allowed and leaves the command unconnected until another
                // connection is set.
                _connection = value;

                // A connection's CommandTimeout replaces the command's timeout unless the caller
                // set one explicitly on this command.
                if (value != null && !_commandTimeoutSet)
                {
                    _commandTimeout = value.CommandTimeout;
                }

                // A transaction whose own Connection is null is kept only if it is not disposed
                // and the new connection accepts it; otherwise the command drops it.
                if ((_transaction != null) && (_transaction.Connection == null))
                {
                    if (_transaction.IsDisposed() || !_connection.IsValidTx(_transaction))
                    {
                        _transaction = null;
                    }
                }

                // Switching to a different connection always discards prepared metadata and the
                // event subscription, since both belonged to the old session.
                IsPrepared = false;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "void set_Connection(TdConnection value)", this.ObjectId);
            }
        }

        /// <summary>
        /// Designer-only flag; unlike most setters it may be changed during an execution.
        /// </summary>
        public override bool DesignTimeVisible
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Boolean get_DesignTimeVisible()", this.ObjectId);

                AssertNotDisposed();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Boolean get_DesignTimeVisible()", this.ObjectId, "RETURN VALUE = {0}", _designTimeVisible);

                return _designTimeVisible;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Boolean set_DesignTimeVisible(Boolean value)", this.ObjectId, "value = {0}", value);

                AssertNotDisposed();

                _designTimeVisible = value;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Boolean set_DesignTimeVisible(Boolean value)", this.ObjectId);
            }
        }

        /// <summary>
        /// Returns the same live collection every time; edits between executions change what the
        /// next InitializeExecution counts and sends.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TdParameterCollection Parameters
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "TdParameterCollection get_Parameters()", this.ObjectId);

                AssertNotDisposed();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "TdParameterCollection get_Parameters()", this.ObjectId, "RETURN VALUE = {0}", "TdParameterCollection");

                return _parameters;
            }
        }

        /// <summary>
        /// Assignment only stores the reference. AssertValidTx checks at execution time that the
        /// connection accepts it, and clears it if it has been disposed.
        /// </summary>
        public TdTransaction Transaction
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "TdTransaction get_Transaction()", this.ObjectId);

                AssertNotDisposed();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "TdTranaction get_Transaction()", this.ObjectId, "RETURN VALUE = {0}", "TdTransaction");

                return _transaction;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "void set_Transaction(TdTransaction value)", this.ObjectId);

                AssertNotDisposed();
                AssertNotActive();

                _transaction = value;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "void set_Transaction(TdTransaction value)", this.ObjectId, "RETURN VALUE = {0}", "TdTransaction");
            }
        }

        /// <summary>
        /// Neither accessor checks disposal or activity. A real change unprepares the command, and
        /// AssertGeneratedDataBehavior rejects any value other than None on servers without the
        /// feature.
        /// </summary>
        public GeneratedDataBehavior GeneratedDataBehavior
        {
            get
            {
                return _generatedDataBehavior;
            }

            set
            {
                if (_generatedDataBehavior != value)
                {
                    _generatedDataBehavior = value;
                    IsPrepared = false;
                }
            }
        }

        #endregion



        #region Customer facing routines
        /// <summary>
        /// Returns a detached TdParameter; the caller must add it to Parameters for it to be sent.
        /// </summary>
        public TdParameter CreateParameter()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "TdParameter CreateParameter()", this.ObjectId);

            TdParameter returnVal = new TdParameter();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "TdParameter CreateParameter()", this.ObjectId, "RETURN VALUE = {0}", returnVal.ToString());
            return returnVal;
        }

        public TdDataReader ExecuteReader()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "ExecuteReader()", this.ObjectId);

            TdDataReader returnVal = ExecuteReader(CommandBehavior.Default);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "ExecuteReader()", this.ObjectId, "RETURN VALUE = {0}", "TdDataReader");
            return returnVal;
        }

        /// <summary>
        /// Validates, records the behavior, then either only prepares (SchemaOnly) or executes, and
        /// wraps the response in a reader. The state returns to Idle on exit, so activity is
        /// tracked afterwards through the open reader.
        /// </summary>
        public TdDataReader ExecuteReader(System.Data.CommandBehavior behavior)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "ExecuteReader(CommandBehavior behavior)", this.ObjectId, "behavior = {0}", behavior);

            AssertNotDisposed();
            AssertValidTx();
            AssertNotActive();
            AssertNoDataReader();
            AssertConnected();
            AssertValidCommandBehavior(behavior);

            // Set before preparing, because the setter may unprepare the command and
            // PrepareInternal reads the SequentialAccess bit to choose inline LOBs.
            CommandBehavior = behavior;

            InitializeExecution();
            SetExecutionState(ExecutionState.ExecuteSync);

            try
            {
                // With SchemaOnly nothing is executed. The prepare request has already been
                // released by ProcessPrepareResponse, so the reader relies on _metadataPcls for
                // its schema.
                if ((behavior & CommandBehavior.SchemaOnly) > 0)
                {
                    _prepareHandler.PrepareInternal(false);
                }
                else
                {
                    ExecuteRequest(behavior, false);
                }

                // For a procedure call with output parameters this returns the internal reader
                // advanced past the output row; otherwise a new reader takes over the request.
                TdDataReader returnVal = GenerateDataReader(behavior);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "ExecuteReader(CommandBehavior behavior)", this.ObjectId, "RETURN VALUE = {0}", "TdDataReader");
                return returnVal;
            }
            finally
            {
                SetExecutionState(ExecutionState.Idle);
            }
        }
        #endregion

        #region Customer facing Async routines
        /// <summary>
        /// Convenience overload; it returns the _asyncResult field set by the full overload rather
        /// than that overload's return value.
        /// </summary>
        public IAsyncResult BeginExecuteNonQuery()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteNonQuery()", this.ObjectId);
            this.BeginExecuteNonQuery(null, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteNonQuery()", this.ObjectId, "RETURN_VALUE={0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        /// <summary>
        /// All validation runs synchronously on the caller's thread before any request is sent, so
        /// argument and state errors are thrown directly instead of being stored in the async
        /// result.
        /// </summary>
        public IAsyncResult BeginExecuteNonQuery(System.AsyncCallback callback, Object state)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, Object stateObject)", this.ObjectId);

            AssertAll (CommandBehavior.Default);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, Object stateObject)", this.ObjectId);
            return BeginExecuteNonQueryInternal(callback, state);
        }

        /// <summary>
        /// Same as the full overload with no callback, no state and Default behavior.
        /// </summary>
        public IAsyncResult BeginExecuteReader()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReader()", this.ObjectId);
            this.BeginExecuteReader(null, null, CommandBehavior.Default);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReader()", this.ObjectId, "RETURN_VALUE={0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        public IAsyncResult BeginExecuteReader(CommandBehavior behavior)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReader(CommandBehavior behavior)", this.ObjectId, "behavior = {0}", behavior);

            this.BeginExecuteReader(null, null, behavior);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReader(CommandBehavior behavior)", this.ObjectId, "RETURN_VALUE={0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        public IAsyncResult BeginExecuteReader(System.AsyncCallback callback, Object state)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReader(AsyncCallback callback, Object stateObject)", this.ObjectId);

            this.BeginExecuteReader(callback, state, CommandBehavior.Default);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReader(AsyncCallback callback, Object stateObject)", this.ObjectId, "RETURN_VALUE={0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        /// <summary>
        /// Validates, then starts either an asynchronous prepare (SchemaOnly) or an asynchronous
        /// execute; completion is reported through OnRequestComplete and the given callback.
        /// </summary>
        public IAsyncResult BeginExecuteReader(System.AsyncCallback callback, Object state, System.Data.CommandBehavior behavior)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReader(AsyncCallback callback, Object stateObject, CommandBehavior behavior)", this.ObjectId, "behavior = {0}", behavior);

            AssertAll(behavior);
            BeginExecuteReaderInternal(behavior, callback, state);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReader(AsyncCallback callback, Object stateObject, CommandBehavior behavior)", this.ObjectId, "RETURN_VALUE={0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        /// <summary>
        /// Accepts only the TdAsyncResult produced by the matching BeginExecuteNonQuery; another
        /// IAsyncResult type fails the cast with InvalidCastException.
        /// </summary>
        public Int32 EndExecuteNonQuery(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Int32 EndExecuteNonQuery(IAsyncResult asyncResult)", this.ObjectId);

            TdAsyncResult tdAsyncResult = (TdAsyncResult)asyncResult;

            AssertValidAsyncResult(tdAsyncResult);
            // Fails before waiting if the pending operation was a reader execution, leaving that
            // operation to its own End method.
            AssertEndMethod(EndExecuteMethod.EndExecuteNonQuery);

            try
            {
                // Blocks until completion, rethrows any stored error and, for procedure calls,
                // reads output parameters; a second End call throws AsyncExecAlreadyCompleted.
                WaitForExecutionToComplete();

                Int32 returnVal = RetrieveActivityCount();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Int32 EndExecuteNonQuery(IAsyncResult asyncResult)", this.ObjectId, "RETURN_VALUE={0}", returnVal);
                return returnVal;
            }
            finally
            {
                // Always clears the pending End method and returns the state to Idle, even when
                // the operation failed.
                _endExecuteMethod = EndExecuteMethod.Noop;
                SetExecutionState(ExecutionState.Idle);
            }
        }

        /// <summary>
        /// Builds the reader with the CommandBehavior recorded by BeginExecuteReaderInternal, so
        /// SchemaOnly and SequentialAccess carry through to the reader.
        /// </summary>
        public TdDataReader EndExecuteReader(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "TdDataReader EndExecuteReader(IAsyncResult asyncResult)", this.ObjectId);

            TdAsyncResult tdAsyncResult = (TdAsyncResult)asyncResult;
            AssertValidAsyncResult(tdAsyncResult);
            AssertEndMethod(EndExecuteMethod.EndExecuteReader);

            try
            {
                WaitForExecutionToComplete();

                TdDataReader returnVal = GenerateDataReader(this.CommandBehavior);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "TdDataReader EndExecuteReader(IAsyncResult asyncResult)", this.ObjectId, "RETURN VALUE={0}", returnVal.ObjectId);
                return returnVal;
            }
            finally
            {
                _endExecuteMethod = EndExecuteMethod.Noop;
                SetExecutionState(ExecutionState.Idle);
            }
        }
        #endregion

        #region Customer facing Async Task routines

        /// <summary>
        /// Validation runs before the task is created, so it throws synchronously. The token can
        /// cancel the request while it runs, through CancelIgnoreExceptions.
        /// </summary>
        public override Task<Int32> ExecuteNonQueryAsync(CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Task<Int32> ExecuteNonQueryAsync(CancellationToken cancellationToken)", this.ObjectId);
            AssertAll(CommandBehavior.Default);

            Task<Int32> returnValue = ExecuteNonQueryInternalAsync(cancellationToken);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Task<Int32> ExecuteNonQueryAsync(CancellationToken cancellationToken)", this.ObjectId);
            return returnValue;
        }


        /// <summary>
        /// Shortcut for Default behavior with no cancellation token.
        /// </summary>
        public Task<TdDataReader> ExecuteReaderAsync()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderAsync()", this.ObjectId);
            Task<TdDataReader> returnValue = this.ExecuteReaderAsync(CommandBehavior.Default, CancellationToken.None);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderAsync()", this.ObjectId);
            return returnValue;
        }

        public Task<TdDataReader> ExecuteReaderAsync(CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderAsync(CancellationToken cancellationToken)", this.ObjectId);
            Task<TdDataReader> returnValue = this.ExecuteReaderAsync(CommandBehavior.Default, cancellationToken);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderAsync(CancellationToken cancellationToken)", this.ObjectId);
            return returnValue;
        }

        public Task<TdDataReader> ExecuteReaderAsync(CommandBehavior behavior)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderAsync(CommandBehavior behavior)", this.ObjectId);
            Task<TdDataReader> returnValue = this.ExecuteReaderAsync(behavior, CancellationToken.None);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderAsync(CommandBehavior behavior)", this.ObjectId);
            return returnValue;
        }

        /// <summary>
        /// Validates synchronously, then wraps the Begin/End reader pair in a task that honours the
        /// token.
        /// </summary>
        public Task<TdDataReader> ExecuteReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)", this.ObjectId);

            AssertAll (behavior);
            Task<TdDataReader> returnValue = ExecuteReaderInternalAsync(behavior, cancellationToken);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)", this.ObjectId);
            return returnValue;
        }

        /// <summary>
        /// Validates with Default behavior, though the scalar is then read with SequentialAccess
        /// inside ExecuteScalarInternalAsync.
        /// </summary>
        public override Task<object> ExecuteScalarAsync(CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Task<object> ExecuteScalarAsync(CancellationToken cancellationToken)", this.ObjectId);

            AssertAll (CommandBehavior.Default);
            Task<object> returnValue = ExecuteScalarInternalAsync(cancellationToken);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Task<object> ExecuteScalarAsync(CancellationToken cancellationToken)", this.ObjectId);

            return returnValue;
        }

        protected override Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)", this.ObjectId);

            AssertAll (behavior);
            // Converts the task to the base DbDataReader type. A fault is rethrown as its inner
            // exception, so awaiting callers see the original exception. NotOnCanceled makes the
            // returned task cancelled when the inner one is.
            Task<DbDataReader> returnValue = ExecuteReaderInternalAsync(behavior, cancellationToken).ContinueWith<DbDataReader>(result =>
            {
                if (result.IsFaulted)
                {
                    throw result.Exception.InnerException;
                }

                return result.Result;
            },
            CancellationToken.None, TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)", this.ObjectId);
            return returnValue;
        }

        /// <summary>
        /// Goes through the CommandTimeout setter, so the 30-second value also counts as explicitly
        /// set, and assigning a connection later will not replace it.
        /// </summary>
        public void ResetCommandTimeout()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand", "void ResetCommandTimeout()", this.ObjectId);

            AssertNotDisposed();
            AssertNotActive();

            CommandTimeout = DEFAULT_TIMEOUT;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "void ResetCommandTimeout()", this.ObjectId);
        }
        #endregion


        #region TdCommand internal private routines
        /// <summary>
        /// Each read or write of the field is wrapped in _requestLock so other threads see the
        /// current request.
        /// </summary>
        private Request Request
        {
            get
            {
                lock (_requestLock)
                {
                    return _request;
                }
            }
            set
            {
                lock (_requestLock)
                {
                    _request = value;
                }
            }
        }

        //This is a command behavior that effects the Prepared state
        private CommandBehavior CommandBehavior
        {
            get
            {
                return _commandBehavior;
            }

            // SchemaOnly is masked out before comparing. Going from Default to SchemaOnly keeps
            // the prepared state, while going from Default to SequentialAccess resets it, because
            // that bit changes how LOBs are requested.
            set
            {
                // Self-correct cached prepare info when mode changes
                if (((_commandBehavior & ~CommandBehavior.SchemaOnly) != (value & ~CommandBehavior.SchemaOnly)) && IsPrepared)
                {
                    IsPrepared = false;
                }

                _commandBehavior = value;
            }
        }

        /// <summary>
        /// Plain read of the int field. Transitions only happen through SetExecutionState.
        /// </summary>
        private ExecutionState State
        {
            get
            {
                return (ExecutionState)_executionState;
            }
        }

        // Performs an InterlockExchange on the _request object which can be read by multiple threads
        // If the value of _request is read by multiple thread without a lock then the change in the 
        // _request object contents may not visible in the all threads 
        private Request InterlockedExchangeRequest(Request value)
        {
            Request ret;
            // The returned request belongs to the caller alone. After the swap no other path in
            // this class can release or abort it through the field.
            lock (_requestLock)
            {
                 ret = _request;
                _request = value;
            }
            return ret;
        }

        /// <summary>
        /// For procedures it builds or normalises the CALL text. For SQL text the connection's
        /// ModifySqlStatement adjusts the statement. Prepare passes false, so output parameters
        /// become markers; execution passes true, so they may be named.
        /// </summary>
        private string GetInternalCommandText(bool handleOutputParameterNames)
        {
            AssertCommandTextNotNullOrEmpty();

            if (CommandType.StoredProcedure == _commandType)
            {
                // Text that is already a valid CALL statement is sent as written, only with
                // newlines replaced.
                if (!UtlSqlParser.IsSQLValidCallStmt(_commandText))
                {
                    // A bare procedure name is turned into a CALL statement
                    // with a marker for each parameter.
                    return GenerateCallStmt(handleOutputParameterNames);
                }
                else
                {
                    return UtlSqlParser.ReplaceNewLine(_commandText);
                }
            }

            // No parameter array in use
            if (!_parameters.ParameterArrayBeingUsed)
            {
                // Single-row execution lets ModifySqlStatement decide on its own; parameter arrays
                // call the overload with hasResultSet false.
                return _connection.ModifySqlStatement(_commandText);
            }

            return _connection.ModifySqlStatement(_commandText, false /* hasResultSet */);
        }

        private int InternalCommandTimeoutMillis
        {
            get
            {
                //Default timeout = 0 means infinite timeout
                //Timeouts that do not fit into milliseconds are treated as infinite
                if (_commandTimeout != 0 && _commandTimeout <= (Int32.MaxValue/1000))
                {
                    // Example: 30 seconds becomes 30000 ms. Values above 2147483 seconds, such as
                    // 2147484, would overflow Int32 when multiplied, so they return -1 like 0
                    // does.
                    return _commandTimeout*1000;
                }
                return -1;
            }
        }

        /// <summary>
        /// Sends the statement as an execute of a prepared statement or as prepare-and-execute,
        /// synchronously or with OnRequestComplete as callback. On the synchronous procedure path
        /// it also commits and reads output parameters. Batches resume at
        /// _lastParameterRowIndexProcessed + 1.
        /// </summary>
        private void ExecuteRequest(CommandBehavior cmdBehavior, bool asynchronousCall, bool useStatementIndependence = false)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "ExecuteRequest(CommandBehavior cmdBehavior)", this.ObjectId, "cmdBehavior = {0}", cmdBehavior);

            // Built before the request is taken; for procedures this may itself prepare the
            // command to learn output parameter names.
            string sqlStmt = GetInternalCommandText(true);

            // Only a fresh execution closes the previous procedure reader, with its deferred LOBs,
            // and takes a new request. Later batches of a parameter array keep the current
            // request.
            if (-1 == _lastParameterRowIndexProcessed)
            {
                if (_internalReaderForSP != null)
                {
                    if (Parameters.LobOutParamInPreviousExecution)
                    {
                        Parameters.CloseDeferredOutLobs(false);
                    }
                    _internalReaderForSP.Close();
                    _internalReaderForSP = null;
                    Request = null;
                }

                // A new request is acquired only for the first batch of rows.
                Request = _connection.InternalConnection.GetRequest(EnableUnicodeEncoding, _connection.OpenCloseFileCallbacks);
            }

            // Example: after the server handled rows up to index 2, the next call starts at row 3;
            // a fresh execution starts at 0.
            Request.StartingParameterRowIndex = (uint)(_lastParameterRowIndexProcessed + 1);

            try
            {
                // Lobs are returned inline for sequential access or when
                // the server does not support multi-part lobs
                if (((cmdBehavior & CommandBehavior.SequentialAccess) > 0) ||
                    !_connection.InternalConnection.SessionContext[WpSessionContext.DbsFeatures.MultiPartLob])
                {
                    Request.InlineLobs = true;
                    Request.KeepResponse = false;
                }
                else
                {
                    Request.InlineLobs = false;
                    Request.KeepResponse = true;
                }

                Request.RequestTimeout = InternalCommandTimeoutMillis;
                Request.GeneratedDataBehavior = GeneratedDataBehavior;

                // Picks up a Cancel issued while the connection was still connecting, before
                // anything is sent.
                if (Request.CancelRequest)
                {
                    throw UtlTrace.TraceException(new TdException("RequestCanceled"));
                }

                // Resets the event so a connection closing meanwhile waits in
                // OnConnectionStateChanging until the finally block, or OnRequestComplete for
                // async calls, unlocks it.
                _executeLock.LockExecution();

                // Subscribes on each execution. The finally block or OnRequestComplete removes the
                // subscription again unless the command ends up prepared.
                RegisterForConnectionStateChangingEvent();

                if (-1 == _lastParameterRowIndexProcessed)
                {
                    // Converting parameters happens once per execution; later batches reuse the
                    // converted rows from the starting index.
                    _teraTypeParameters = _parameters.GetTeraTypes(Connection.InternalConnection.SessionContext);
                }

                // If Command is Prepared, and its not an SP
                if (IsPrepared && (105 != _activityType))
                {
                    // Asynchronous calls return right after sending. Row index tracking, commit
                    // and output parameters are handled through OnRequestComplete and the End
                    // methods.
                    if (asynchronousCall)
                    {
                        Request.Execute(sqlStmt, _teraTypeParameters, false, OnRequestComplete, null);
                    }
                    else
                    {
                        // Statement independence and the processed row index are only applied on
                        // the synchronous path, the one ExecuteNonQueryBatch uses.
                        Request.EnableStatementIndependence = useStatementIndependence;
                        Request.Execute(sqlStmt, _teraTypeParameters, false);
                        _lastParameterRowIndexProcessed = (int)Request.LastParameterRowIndexProcessed;
                    }
                }
                else
                {
                    // Not prepared, or a procedure call with activity type 105: the text is
                    // prepared and executed in one request.
                    if (asynchronousCall)
                    {
                        Request.PrepareAndExecute(sqlStmt, _teraTypeParameters, OnRequestComplete, null);
                    }
                    else
                    {
                        Request.EnableStatementIndependence = useStatementIndependence;
                        Request.PrepareAndExecute(sqlStmt, _teraTypeParameters);
                        _lastParameterRowIndexProcessed = (int)Request.LastParameterRowIndexProcessed;

                        if (HasStoredProcedureBeenCalled())
                        {
                            try
                            {
                                // Commits first, in ANSI sessions, then reads output parameters.
                                // On failure the transaction may be restarted and the request is
                                // released before the error propagates.
                                CommitWork();
                                ProcessOutParameter();
                            }
                            catch (TdException e)
                            {
                                //Restart transaction if transaction aborted and session is teramode
                                HandleExceptionDuringTransaction(e);
                                ReleaseRequest();
                                throw;
                            }
                        }
                    }
                }
            }
            catch (TdException e)
            {
                // A rethrown TdException has already had its request released. An exception
                // swallowed after a successful abort leaves the method returning normally.
                if (HandleExecuteException(e))
                {
                    throw;
                }
                else
                {
                    Logger.Instance?.LogTraceMessage(LogComponent.Command, "TdCommand", ObjectId, "TdException has been handled, but has not been re-thrown");
                }
            }
            catch (Exception e)
            {
                // Non-Td exceptions release the request and propagate unchanged.
                ReleaseRequest();
                Logger.Instance?.LogTraceMessage(LogComponent.Command, "TdCommand", ObjectId, "Exception has been handled: " + e.Message);
                throw;
            }
            finally
            {
                // Only synchronous calls unlock and unsubscribe here. Asynchronous calls keep the
                // event reset until OnRequestComplete runs.
                if (!asynchronousCall)
                {
                    _executeLock.UnlockExecution();

                    // make sure to unregister if command is not prepared
                    // because we already have registered above
                    if (!IsPrepared)
                    {
                       UnregisterForConnectionStateChangingEvent();
                    }
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "ExecuteRequest(CommandBehavior cmdBehavior)", this.ObjectId, "void");
        }

        /// <summary>
        /// Callback for asynchronous prepare, execute and COMMIT WORK requests; AsyncState tells
        /// them apart. It records errors on _asyncResult, may start an async commit, and otherwise
        /// unlocks, unsubscribes and invokes the caller's callback. When a commit is started, that
        /// commit's own completion invokes the callback.
        /// </summary>
        private void OnRequestComplete(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "private void OnRequestComplete(IAsyncResult asyncResult)", this.ObjectId);

            bool commitWorkNeeded = false;

            try
            {
                TdAsyncResult completedResult = (TdAsyncResult)asyncResult;

                // An error reported by the request itself skips response processing and goes
                // straight to the error handling below.
                if (completedResult.Exception != null)
                {
                    _asyncResult.Exception = completedResult.Exception;
                }
                else
                {
                    try
                    {
                        if (completedResult.AsyncState != null)
                        {
                            Type asyncStateType = completedResult.AsyncState.GetType();

                            // Completion of an async prepare (SchemaOnly reader): success is
                            // checked before the response is parsed, because parsing releases the
                            // request.
                            if (asyncStateType == typeof(PrepareHandler.PrepareAsyncState))
                            {
                                _asyncResult.CompletedSynchronously = completedResult.CompletedSynchronously;

                                // When executing a prepared stored procedure in an ANSI session we need
                                // to determine whether or not the stored procedure has been prepared by
                                // checking the prepare response.
                                commitWorkNeeded = IsAnsiSessionInImplicitTransaction() & _prepareHandler.IsPrepareSuccessful();
                                _prepareHandler.ProcessPrepareResponse();
                            }
                            else if (asyncStateType == typeof(PrepareHandler.CommitAsyncState))
                            {
                                // A commit completes only as part of a prior operation, so
                                // completed-synchronously stays true only if both steps finished
                                // synchronously.
                                _asyncResult.CompletedSynchronously &= completedResult.CompletedSynchronously;
                                EndCommitWork(completedResult);
                            }
                        }
                        else
                        {
                            // Completion of an async execute. HasStoredProcedureBeenCalled records
                            // the activity type later used by WaitForExecutionToComplete to read
                            // output parameters.
                            _asyncResult.CompletedSynchronously = completedResult.CompletedSynchronously;

                            // A commit is needed when the session is ANSI, in an implicit
                            // transaction, and a stored procedure has been called
                            commitWorkNeeded = IsAnsiSessionInImplicitTransaction() & HasStoredProcedureBeenCalled();
                        }
                    }
                    // catch for the case where the prepare command has failed due to errors that
                    //  occur while executing a read response (i.e. reading the header/body) or when
                    //  all the prepare response is read, but process prepare response or call sp has a failure
                    catch (Exception exception)
                    {
                        _asyncResult.Exception = exception;
                    }
                }

                // Errors should be forwarded to application even if asynchronous commit fails
                if (_asyncResult.Exception != null)
                {
                	// Only TdExceptions carry the rolled-back flags
                	// HandleExceptionDuringTransaction inspects. Every error releases the request
                	// and cancels the planned commit.
                	TdException eOuter = _asyncResult.Exception as TdException;
                    if (eOuter != null)
                    {
                        // Restart transaction if transaction aborted and session is teramode
                        HandleExceptionDuringTransaction(eOuter);
                    }
                    ReleaseRequest();
                    commitWorkNeeded = false;
                }
            }
            finally
            {
                // The callback fires now unless a commit was started; in that case the commit's
                // own completion re-enters this method and fires it.
                bool callbackNeeded = !commitWorkNeeded;
                if (commitWorkNeeded)
                {
                    try
                    {
                        BeginCommitWork();
                    }
                    catch (Exception e)
                    {
                        // A commit that fails to start is reported like an execution error, and
                        // the callback is invoked right away.
                        _asyncResult.Exception = e;
                        ReleaseRequest();
                        callbackNeeded = true;
                    }
                }

                if (callbackNeeded)
                {
                    _executeLock.UnlockExecution();
                    if (!IsPrepared)
                    {
                        UnregisterForConnectionStateChangingEvent();
                    }
                    _asyncResult.InvokeCallback();
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "private void OnRequestComplete(IAsyncResult asyncResult)", this.ObjectId, "void");
        }

        /// <summary>
        /// Reacts only to the command's own connection. A ResetPrepared notice drops cached
        /// metadata. An Open-to-Closed change cancels and then blocks the closing thread until the
        /// running execution unlocks. A Broken-to-Closed change only cancels.
        /// </summary>
        private void OnConnectionStateChanging(object sender, StateChangingEventArgs e)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "void OnConnectionStateChanging(Object sender, StateChangeEventArgs e)", this.ObjectId, "sender={0}, e={1}", sender.GetHashCode(), e.GetHashCode());

            // we are not supporting detection of changes on connection objects other than
            // the one which is used by this command object so that we keep the rules simple

            if (sender is TdConnection && sender == _connection)
            {
                if (e.ResetPrepared)
                {
                    IsPrepared = false;
                }
                else if ((e.CurrentState == ConnectionState.Open) && (e.FutureState == ConnectionState.Closed))
                {
                    this.Cancel();
                    _executeLock.WaitForExecution();
                }
                else if ((e.CurrentState == ConnectionState.Broken) && (e.FutureState == ConnectionState.Closed))
                {
                    this.Cancel();
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "void OnConnectionStateChanging(Object sender, StateChangeEventArgs e)", this.ObjectId, string.Empty);
        }

        /// <summary>
        /// Stores a new delegate each time, so the later removal targets exactly this subscription;
        /// the ApiCli filter value is passed to the connection.
        /// </summary>
        private void RegisterForConnectionStateChangingEvent()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "void RegisterForConnectionStateChangingEvent()", this.ObjectId);

            if (null != _connection)
            {
                _connectionStateChangingEventHandler = new EventHandler<StateChangingEventArgs>(this.OnConnectionStateChanging);
                _connection.AddStateChangingEvent(_connectionStateChangingEventHandler, (short)StateChangingEventArgsFilter.ApiCli);
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "void RegisterForConnectionStateChangingEvent()", this.ObjectId, string.Empty);
        }

        /// <summary>
        /// Does nothing when there is no connection or no stored handler, so calling it twice is
        /// harmless.
        /// </summary>
        private void UnregisterForConnectionStateChangingEvent()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "void UnregisterForConnectionStateChangingEvent()", this.ObjectId);

            if (_connection != null && _connectionStateChangingEventHandler != null)
            {
                _connection.RemoveStateChangingEvent(_connectionStateChangingEventHandler);
                _connectionStateChangingEventHandler = null;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "void UnregisterForConnectionStateChangingEvent()", this.ObjectId, string.Empty);
        }

        /// <summary>
        /// Takes the request out of the field under the lock; it goes back to the connection's pool
        /// only while the connection is Open, otherwise it is closed.
        /// </summary>
        private void ReleaseRequest()
        {
            //
            // Return active request to connection pool
            //

            Request request = InterlockedExchangeRequest(null);

            if ((null != request) && (ConnectionState.Open == _connection.State))
            {
                _connection.InternalConnection.ReturnRequest(request);
            }
            else
            {
                request?.Close();
            }
        }

        /// <summary>
        /// Reads the single output row of a procedure call into the non-input parameters in order.
        /// Cast errors are collected and thrown together once all parameters have been tried. The
        /// reader stays in _internalReaderForSP for later result sets.
        /// </summary>
        private void ProcessOutParameter()
        {
            if ((_parameters.OutParameterCounter + _parameters.InOutParameterCounter) == 0)
            {
                // No output parameters to retrieve
                return;
            }

            // i is the column in the output row and j the parameter position used in error
            // messages. For parameters (Input, Output, InputOutput), column 0 goes to parameter 1
            // and column 1 to parameter 2.
            ushort i = 0;
            ushort j = 0;
            TdErrorCollection aggrErrors = null;

            // The request passes to the internal reader, so Request stays null and later
            // activity-count reads find nothing.
            Request request = InterlockedExchangeRequest(null);

            _internalReaderForSP = new TdDataReader(Connection, this, request, CommandBehavior, null, true);

            // An empty output row closes deferred LOBs and the reader and throws
            // NoLobOutParametersReturned.
            if (!_internalReaderForSP.Read())
            {
                Parameters.CloseDeferredOutLobs(false);
                _internalReaderForSP.Close();
                throw UtlTrace.TraceException(new TdException("NoLobOutParametersReturned"));
            }

            foreach (TdParameter param in _parameters)
            {
                if (ParameterDirection.Input == param.Direction)
                {
                    j++;
                    continue;
                }

                try
                {
                    param.SetValue(i, _internalReaderForSP, aggrErrors, Connection.InternalConnection.SessionContext);
                    i++;
                    j++;
                }
                catch (InvalidCastException e)
                {
                    if (null == aggrErrors)
                    {
                        aggrErrors = new TdErrorCollection();
                    }

                    aggrErrors.Add(new TdError("InvalidOutParameterCast", e.Message, j));
                    j++;
                    i++;
                }
                catch (Exception)
                {
                    Parameters.CloseDeferredOutLobs(false);
                    _internalReaderForSP.Close();
                    throw;
                }
            }

            // Without LOB outputs nothing stays pending. With them, the flag tells the next
            // ExecuteRequest to close deferred LOBs before reusing the command.
            if (0 == Parameters.LobOutParameterCounter)
            {
                Request = null;
                Parameters.LobOutParamInPreviousExecution = false;
            }
            else
            {
                Parameters.LobOutParamInPreviousExecution = true;
            }

            // All cast errors are thrown together after closing deferred LOBs and the reader.
            if (null != aggrErrors)
            {
                Parameters.CloseDeferredOutLobs(false);
                _internalReaderForSP.Close();
                throw UtlTrace.TraceException(new TdException(aggrErrors));
            }
        }

        /// <summary>
        /// Builds the CALL text from the procedure name and the parameter list. Example: name
        /// myproc with Input, Output named p2, InputOutput gives CALL, the normalised name, then
        /// (?,p2,?) with p2 normalised, when output names are requested and relaxed call arguments
        /// are off. A name containing a dot is appended unchanged.
        /// </summary>
        private string GenerateCallStmt(bool handleOutputParameterNames)
        {
            bool paramEncountered = false;

            ushort iTeraParamCounter = 0;

            AssertCommandTextNotNullOrEmpty();

            StringBuilder call_clause = new StringBuilder("CALL ");

            var sessionContext = Connection.InternalConnection.SessionContext;
            if (_commandText.Contains('.'))
            {
                call_clause.Append(_commandText);
            }
            else
            {
                call_clause.Append(UtlSqlParser.NormalizeSqlObjectNames(_commandText, sessionContext[WpSessionContext.DbsFeatures.EONUnicodeVarChar128], sessionContext.Encoding));
            }
            call_clause.Append('(');

            // Every parameter, input or not, adds exactly one argument, so argument positions
            // match the collection order.
            foreach (TdParameter param in _parameters)
            {
                if (paramEncountered == true)
                {
                    call_clause.Append(',');
                }

                // Unless the server relaxes the rules for CALL arguments, output parameters
                // are passed by their names.
                if ((ParameterDirection.Output == param.Direction) && handleOutputParameterNames && !Connection.InternalConnection.SessionContext[WpSessionContext.DbsFeatures.RelaxedSPCallArgs])
                {
                    // An unnamed output parameter takes its name from the prepared metadata at the
                    // same position. If the command is not prepared, it is prepared first; that
                    // path passes false, so it cannot recurse back here.
                    if (string.IsNullOrEmpty(param.ParameterName))
                    {
                        // Take the name from the prepared metadata
                        if (!IsPrepared)
                        {
                            _prepareHandler.PrepareInternal(false);
                        }

                        // Uses the statement's parameter metadata when present, otherwise the
                        // column metadata at the same index.
                        if (_metadataPcls[0].StatementMetadata.Parameters.Count != 0)
                        {
                            call_clause.Append(UtlSqlParser.NormalizeSqlObjectNames(_metadataPcls[0].StatementMetadata.Parameters[iTeraParamCounter].Name, sessionContext[WpSessionContext.DbsFeatures.EONUnicodeVarChar128], sessionContext.Encoding));
                        }
                        else
                        {
                            call_clause.Append(UtlSqlParser.NormalizeSqlObjectNames(_metadataPcls[0].StatementMetadata.Columns[iTeraParamCounter].Name, sessionContext[WpSessionContext.DbsFeatures.EONUnicodeVarChar128], sessionContext.Encoding));
                        }
                        paramEncountered = true;
                    }
                    else
                    {
                        call_clause.Append(UtlSqlParser.NormalizeSqlObjectNames(param.ParameterName, sessionContext[WpSessionContext.DbsFeatures.EONUnicodeVarChar128], sessionContext.Encoding));
                        paramEncountered = true;
                    }
                }
                else
                {
                    // AnyType output parameters with a secondary type get a RETURNS clause after
                    // their marker. Example: secondary Decimal, precision 10, scale 2 gives ?
                    // RETURNS DECIMAL(10,2).
                    if (param.TdType == TdType.AnyType && param.Direction == ParameterDirection.Output)
                    {
                        if (param.SecondaryTdType != null)
                        {
                            call_clause.Append('?');
                            call_clause.Append(GenerateAnyTypeParameter(param));
                        }
                        else
                        {
                            call_clause.Append('?');
                        }
                    }
                    else
                    {
                        call_clause.Append('?');
                    }

                    paramEncountered = true;
                }

                iTeraParamCounter++;
            }

            call_clause.Append(')');

            _internalCommandText = call_clause.ToString();
            return _internalCommandText;
        }

        /// <summary>
        /// Format strings for secondary types that take precision and/or scale, keyed by TdType
        /// name and matched case-insensitively, as the enum names produced by ToString are.
        /// </summary>
        private static readonly Dictionary<string, string> _dictionaryAnyTypeFormats = InitializeAnyTypeFormats();

        private static Dictionary<string, string> InitializeAnyTypeFormats()
        {
            var dictionaryAnyTypeFormats = new Dictionary<string, string>(18, StringComparer.OrdinalIgnoreCase)
            {
                { Enum.GetName(typeof(TdType), TdType.IntervalDay), "INTERVAL DAY({0})" },
                { Enum.GetName(typeof(TdType), TdType.IntervalDayToHour), "INTERVAL DAY({0}) TO HOUR" },
                { Enum.GetName(typeof(TdType), TdType.IntervalDayToMinute), "INTERVAL DAY({0}) TO MINUTE" },
                { Enum.GetName(typeof(TdType), TdType.IntervalHour), "INTERVAL HOUR({0})" },
                { Enum.GetName(typeof(TdType), TdType.IntervalHourToMinute), "INTERVAL HOUR({0}) TO MINUTE" },
                { Enum.GetName(typeof(TdType), TdType.IntervalMinute), "INTERVAL MINUTE({0})" },
                { Enum.GetName(typeof(TdType), TdType.IntervalYear), "INTERVAL YEAR({0})" },
                { Enum.GetName(typeof(TdType), TdType.IntervalYearToMonth), "INTERVAL YEAR({0}) TO MONTH" },
                { Enum.GetName(typeof(TdType), TdType.IntervalMonth), "INTERVAL MONTH({0})" },
                { Enum.GetName(typeof(TdType), TdType.IntervalDayToSecond), "INTERVAL DAY({0}) TO SECOND({1})" },
                { Enum.GetName(typeof(TdType), TdType.IntervalHourToSecond), "INTERVAL HOUR({0}) TO SECOND({1})" },
                { Enum.GetName(typeof(TdType), TdType.IntervalMinuteToSecond), "INTERVAL MINUTE({0}) TO SECOND({1})" },
                { Enum.GetName(typeof(TdType), TdType.IntervalSecond), "INTERVAL SECOND({0},{1})" },
                { Enum.GetName(typeof(TdType), TdType.Decimal), "DECIMAL({0},{1})" },
                { Enum.GetName(typeof(TdType), TdType.Time), "TIME({0})" },
                { Enum.GetName(typeof(TdType), TdType.TimeWithZone), "TIME({0}) WITH TIME ZONE" },
                { Enum.GetName(typeof(TdType), TdType.Timestamp), "TIMESTAMP({0})" },
                { Enum.GetName(typeof(TdType), TdType.TimestampWithZone), "TIMESTAMP({0}) WITH TIME ZONE" }
            };
            return dictionaryAnyTypeFormats;
        }

        /// <summary>
        /// Clauses used when precision or scale is 0, so the database applies its own defaults for
        /// that type.
        /// </summary>
        private static readonly Dictionary<string, string> _dictionaryAnyTypeDefaults = InitializeAnyTypeDefaults();

        private static Dictionary<string, string> InitializeAnyTypeDefaults()
        {
            var dictionaryAnyTypeDefaults = new Dictionary<string, string>(18, StringComparer.OrdinalIgnoreCase)
            {
                { Enum.GetName(typeof(TdType), TdType.IntervalDay), "INTERVAL DAY" },
                { Enum.GetName(typeof(TdType), TdType.IntervalDayToHour), "INTERVAL DAY TO HOUR" },
                { Enum.GetName(typeof(TdType), TdType.IntervalDayToMinute), "INTERVAL DAY TO MINUTE" },
                { Enum.GetName(typeof(TdType), TdType.IntervalHour), "INTERVAL HOUR" },
                { Enum.GetName(typeof(TdType), TdType.IntervalHourToMinute), "INTERVAL HOUR TO MINUTE" },
                { Enum.GetName(typeof(TdType), TdType.IntervalMinute), "INTERVAL MINUTE" },
                { Enum.GetName(typeof(TdType), TdType.IntervalYear), "INTERVAL YEAR" },
                { Enum.GetName(typeof(TdType), TdType.IntervalYearToMonth), "INTERVAL YEAR TO MONTH" },
                { Enum.GetName(typeof(TdType), TdType.IntervalMonth), "INTERVAL MONTH" },
                { Enum.GetName(typeof(TdType), TdType.IntervalDayToSecond), "INTERVAL DAY TO SECOND" },
                { Enum.GetName(typeof(TdType), TdType.IntervalHourToSecond), "INTERVAL HOUR TO SECOND" },
                { Enum.GetName(typeof(TdType), TdType.IntervalMinuteToSecond), "INTERVAL MINUTE TO SECOND" },
                { Enum.GetName(typeof(TdType), TdType.IntervalSecond), "INTERVAL SECOND" },
                { Enum.GetName(typeof(TdType), TdType.Decimal), "DECIMAL" },
                { Enum.GetName(typeof(TdType), TdType.Time), "TIME" },
                { Enum.GetName(typeof(TdType), TdType.TimeWithZone), "TIME WITH TIME ZONE" },
                { Enum.GetName(typeof(TdType), TdType.Timestamp), "TIMESTAMP" },
                { Enum.GetName(typeof(TdType), TdType.TimestampWithZone), "TIMESTAMP WITH TIME ZONE" }
            };
            return dictionaryAnyTypeDefaults;
        }

        /// <summary>
        /// Maps each supported secondary type name to the function that writes its RETURNS clause;
        /// a type missing here makes AnyTypeCallStatementFunctionHandler throw.
        /// </summary>
        private static readonly Dictionary<string, DelegateFunctionHandler> _dictionaryAnyTypeFunctions = InitializeAnyTypeFunctions();

        private static Dictionary<string, DelegateFunctionHandler> InitializeAnyTypeFunctions()
        {
            var dictionaryAnyTypeFunctions = new Dictionary<string, DelegateFunctionHandler>(32, StringComparer.OrdinalIgnoreCase)
            {
                { Enum.GetName(typeof(TdType), TdType.Integer), AnyTypeFixedLength },
                { Enum.GetName(typeof(TdType), TdType.BigInt), AnyTypeFixedLength },
                { Enum.GetName(typeof(TdType), TdType.Date), AnyTypeFixedLength },
                { Enum.GetName(typeof(TdType), TdType.SmallInt), AnyTypeFixedLength },
                { Enum.GetName(typeof(TdType), TdType.ByteInt), AnyTypeFixedLength },
                { Enum.GetName(typeof(TdType), TdType.Double), AnyTypeDouble },
                { Enum.GetName(typeof(TdType), TdType.Char), AnyTypeVariableLength },
                { Enum.GetName(typeof(TdType), TdType.VarChar), AnyTypeVariableLength },
                { Enum.GetName(typeof(TdType), TdType.Byte), AnyTypeVariableLength },
                { Enum.GetName(typeof(TdType), TdType.VarByte), AnyTypeVariableLength },
                { Enum.GetName(typeof(TdType), TdType.Graphic), AnyTypeVariableLength },
                { Enum.GetName(typeof(TdType), TdType.VarGraphic), AnyTypeVariableLength },
                { Enum.GetName(typeof(TdType), TdType.Blob), AnyTypeVariableLength },
                { Enum.GetName(typeof(TdType), TdType.Clob), AnyTypeVariableLength },
                { Enum.GetName(typeof(TdType), TdType.IntervalDay), AnyTypeCallStatementOneParam },
                { Enum.GetName(typeof(TdType), TdType.IntervalDayToHour), AnyTypeCallStatementOneParam },
                { Enum.GetName(typeof(TdType), TdType.IntervalDayToMinute), AnyTypeCallStatementOneParam },
                { Enum.GetName(typeof(TdType), TdType.IntervalHour), AnyTypeCallStatementOneParam },
                { Enum.GetName(typeof(TdType), TdType.IntervalHourToMinute), AnyTypeCallStatementOneParam },
                { Enum.GetName(typeof(TdType), TdType.IntervalMinute), AnyTypeCallStatementOneParam },
                { Enum.GetName(typeof(TdType), TdType.IntervalYear), AnyTypeCallStatementOneParam },
                { Enum.GetName(typeof(TdType), TdType.IntervalYearToMonth), AnyTypeCallStatementOneParam },
                { Enum.GetName(typeof(TdType), TdType.IntervalMonth), AnyTypeCallStatementOneParam },
                { Enum.GetName(typeof(TdType), TdType.IntervalDayToSecond), AnyTypeCallStatementTwoParams },
                { Enum.GetName(typeof(TdType), TdType.IntervalHourToSecond), AnyTypeCallStatementTwoParams },
                { Enum.GetName(typeof(TdType), TdType.IntervalMinuteToSecond), AnyTypeCallStatementTwoParams },
                { Enum.GetName(typeof(TdType), TdType.IntervalSecond), AnyTypeCallStatementTwoParams },
                { Enum.GetName(typeof(TdType), TdType.Decimal), AnyTypeCallStatementTwoParams },
                { Enum.GetName(typeof(TdType), TdType.Time), AnyTypeCallStatementTime },
                { Enum.GetName(typeof(TdType), TdType.TimeWithZone), AnyTypeCallStatementTime },
                { Enum.GetName(typeof(TdType), TdType.Timestamp), AnyTypeCallStatementTime },
                { Enum.GetName(typeof(TdType), TdType.TimestampWithZone), AnyTypeCallStatementTime }
            };
            return dictionaryAnyTypeFunctions;
        }

        /// <summary>
        /// Signature shared by the RETURNS-clause builders in the table above.
        /// </summary>
        private delegate string DelegateFunctionHandler(TdParameter tdParam);

        private static string GenerateAnyTypeParameter(TdParameter tdparam)
        {
            return AnyTypeCallStatementFunctionHandler(_dictionaryAnyTypeFunctions, tdparam);
        }

        /// <summary>
        /// Example: secondary type Integer gives " RETURNS Integer", the enum name with no size.
        /// </summary>
        private static string AnyTypeFixedLength(TdParameter tdparam)
        {
            StringBuilder sqlStatement = new StringBuilder(" RETURNS ");
            sqlStatement.Append(tdparam.SecondaryTdType.ToString());

            return sqlStatement.ToString();
        }

        /// <summary>
        /// Example: secondary type Double gives " RETURNS Double Precision".
        /// </summary>
        private static string AnyTypeDouble(TdParameter tdparam)
        {
            StringBuilder sqlStatement = new StringBuilder(" RETURNS ");
            sqlStatement.Append(tdparam.SecondaryTdType.ToString());
            sqlStatement.Append(" Precision");

            return sqlStatement.ToString();
        }

        /// <summary>
        /// Requires a positive Size; 0 or less throws SizeIsZero. Example: VarChar with Size 20
        /// gives " RETURNS VarChar(20)".
        /// </summary>
        private static string AnyTypeVariableLength(TdParameter tdparam)
        {
            StringBuilder sqlStatement = new StringBuilder(" RETURNS ");
            if (0 >= tdparam.Size)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("SizeIsZero")));
            }

            sqlStatement.Append(tdparam.SecondaryTdType.ToString());
            sqlStatement.Append('(');
            sqlStatement.Append(tdparam.Size.ToString(CultureInfo.InvariantCulture));
            sqlStatement.Append(')');

            return sqlStatement.ToString();
        }

        /// <summary>
        /// Example: IntervalDay with precision 2 gives " RETURNS INTERVAL DAY(2)"; precision 0
        /// gives " RETURNS INTERVAL DAY".
        /// </summary>
        private static string AnyTypeCallStatementOneParam(TdParameter tdparam)
        {
            StringBuilder sqlStatement = new StringBuilder(" RETURNS ");
            string anyFormattedType = _dictionaryAnyTypeFormats[tdparam.SecondaryTdType.ToString()];

            if (tdparam.Precision == 0)
            {
                sqlStatement.Append(_dictionaryAnyTypeDefaults[tdparam.SecondaryTdType.ToString()]);
            }
            else
            {
                sqlStatement.Append(string.Format(CultureInfo.InvariantCulture, anyFormattedType, tdparam.Precision.ToString(CultureInfo.InvariantCulture)));
            }

            return sqlStatement.ToString();
        }

        /// <summary>
        /// Formats precision and scale together. Example: IntervalDayToSecond with precision 2 and
        /// scale 3 gives INTERVAL DAY(2) TO SECOND(3). Precision 0 drops both numbers, even when a
        /// scale is set.
        /// </summary>
        private static string AnyTypeCallStatementTwoParams(TdParameter tdparam)
        {
            StringBuilder sqlStatement = new StringBuilder(" RETURNS ");
            string anyFormattedType = _dictionaryAnyTypeFormats[tdparam.SecondaryTdType.ToString()];

            if (tdparam.Precision == 0)
            {
                // With zero precision user wants to mandate DBS to assign defaults
                sqlStatement.Append(_dictionaryAnyTypeDefaults[tdparam.SecondaryTdType.ToString()]);
            }
            else
            {
                sqlStatement.Append(string.Format(CultureInfo.InvariantCulture, anyFormattedType, tdparam.Precision.ToString(CultureInfo.InvariantCulture), tdparam.Scale.ToString(CultureInfo.InvariantCulture)));
            }

            return sqlStatement.ToString();
        }

        /// <summary>
        /// Time and timestamp types are keyed on Scale instead of Precision. Example: Timestamp
        /// with scale 6 gives " RETURNS TIMESTAMP(6)", scale 0 gives " RETURNS TIMESTAMP".
        /// </summary>
        private static string AnyTypeCallStatementTime(TdParameter tdparam)
        {
            StringBuilder sqlStatement = new StringBuilder(" RETURNS ");
            string anyFormattedType = _dictionaryAnyTypeFormats[tdparam.SecondaryTdType.ToString()];

            if (tdparam.Scale == 0)
            {
                // With zero scale user wants to mandate DBS to assign defaults
                sqlStatement.Append(_dictionaryAnyTypeDefaults[tdparam.SecondaryTdType.ToString()]);
            }
            else
            {
                sqlStatement.Append(string.Format(CultureInfo.InvariantCulture, anyFormattedType, tdparam.Scale.ToString(CultureInfo.InvariantCulture)));
            }

            return sqlStatement.ToString();
        }

        /// <summary>
        /// With a transaction attached, the first error marked TxRolledBack restarts it on the
        /// connection; later errors are not examined.
        /// </summary>
        private void HandleExceptionDuringTransaction(TdException eOuter)
        {
            if (null != _transaction)
            {
                Logger.Instance?.LogTraceMessage(LogComponent.Command, "TdCommand", ObjectId, "Going to restart transaction");
                foreach (TdError e in eOuter.Errors)
                {
                    if (e.TxRolledBack == true)
                    {
                        _transaction.ReStartTransaction(_connection);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when a still-active request was aborted successfully; the request is
        /// then kept and the caller may swallow the error. Otherwise it adds abort or timeout
        /// details, may restart the transaction, releases the request and returns true so the
        /// caller rethrows.
        /// </summary>
        private bool HandleExecuteException(TdException eOuter)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "private void HandleExecuteException(TdException eOuter)", this.ObjectId, "eOuter.GetHashCode() = {0}", eOuter.GetHashCode());

            if (Request != null)
            {
                if (Request.IsActive())
                {
                    Logger.Instance?.LogTraceMessage(LogComponent.Command, "TdCommand", ObjectId, "Request is active, going to abort request");
                    try
                    {
                        Request.Abort(false);
                        Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "private void HandleExecuteException(TdException eOuter)", this.ObjectId, "false");
                        return false;
                    }
                    catch (TdException abortException)
                    {
                        // If aborting fails, its errors are appended to the original exception
                        // along with a TdCommandTimeout entry.
                        foreach (TdError abortErr in abortException.Errors)
                        {
                            eOuter.Errors.Add(abortErr);                            
                        }
                        eOuter.Errors.Add(new TdError("TdCommandTimeout"));
                    }
                }
                else if (!Request.CancelRequest && Request.CancelRequestDueToTimeout && 3110 == eOuter.Errors[0].Number)
                {
                    // An inactive request stopped by the timeout, not by Cancel, whose first error
                    // is number 3110 also gets a TdCommandTimeout entry.
                    eOuter.Errors.Add(new TdError("TdCommandTimeout"));
                }
            }

            //Restart transaction if transaction aborted and session is teramode
            HandleExceptionDuringTransaction(eOuter);
            // Releases the request on every path that returns true, so rethrowing callers don't
            // need to release it again.
            ReleaseRequest();
            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "private void HandleExecuteException(TdException eOuter)", this.ObjectId, "true");
            return true;
        }

        /// <summary>Counts the number of LOB output parameters and INOUT parameters which
        /// were specified for the command.</summary>
        private void CountParameterDirection()
        {
            // Recomputes all three counters from scratch. Example: Input, Output Clob, InputOutput
            // Integer, Output Integer gives Out 2, InOut 1, LobOut 1. Blob, Clob, Xml and Json
            // outputs count as LOBs.
            Parameters.LobOutParameterCounter = 0;
            Parameters.InOutParameterCounter = 0;
            Parameters.OutParameterCounter = 0;

            int i;
            for (i = 0; i < Parameters.Count; i++)
            {
                if (ParameterDirection.InputOutput == Parameters[i].Direction)
                {
                    Parameters.InOutParameterCounter++;
                    switch (Parameters[i].TdType)
                    {
                        case TdType.Blob:
                        case TdType.Clob:
                        case TdType.Xml:
                        case TdType.Json:
                            Parameters.LobOutParameterCounter++;
                            break;
                        default:
                            break;
                    }
                }
                else if (ParameterDirection.Output == Parameters[i].Direction)
                {
                    Parameters.OutParameterCounter++;
                    switch (Parameters[i].TdType)
                    {
                        case TdType.Blob:
                        case TdType.Clob:
                        case TdType.Xml:
                        case TdType.Json:
                            Parameters.LobOutParameterCounter++;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <returns>true if session is ansi requiring explicit COMMIT WORK</returns>
        private bool IsAnsiSessionInImplicitTransaction()
        {
            // session is ansi and session is not in an explicit transaction that requires a commit work after executing
            return _connection.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession] && !_connection.IsInExplicitTx();
        }

        /// <summary>
        /// Synchronous COMMIT WORK, sent only in an ANSI session outside an explicit transaction.
        /// </summary>
        private void CommitWork()
        {
            CommitWorkInternal(false);
        }

        /// <summary>
        /// Asynchronous form. Its completion comes back through OnRequestComplete with a
        /// CommitAsyncState, which then calls EndCommitWork.
        /// </summary>
        private void BeginCommitWork()
        {
             CommitWorkInternal(true);
        }


        /// <summary>
        /// Commits on a separate pooled request, so the command's own request and its pending
        /// response stay untouched.
        /// </summary>
        private void CommitWorkInternal(bool asynchronous)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "IAsyncResult CommitWorkInternal(AsyncCallback callback, Object state)", this.ObjectId);

            if (IsAnsiSessionInImplicitTransaction())
            {
                Request request = _connection.InternalConnection.GetRequest();
                if (asynchronous)
                {
                    // The commit request travels inside the state object, so EndCommitWork can
                    // return it to the pool afterwards.
                    request.Execute("COMMIT WORK", OnRequestComplete, new PrepareHandler.CommitAsyncState(request));
                }
                else
                {
                    request.Execute("COMMIT WORK");
                    _connection.InternalConnection.ReturnRequest(request);
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "IAsyncResult CommitWorkInternal(AsyncCallback callback, Object state)", this.ObjectId, "void");
        }

        /// <summary>
        /// Returns the commit request to the pool on success and rethrows any failure into
        /// OnRequestComplete, which records it on the caller's async result.
        /// </summary>
        private void EndCommitWork(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "private void EndCommitWork(IAsyncResult asyncResult)", this.ObjectId);

            TdAsyncResult completedResult = (TdAsyncResult)asyncResult;

            if (completedResult.Exception == null)
            {
                try
                {
                    _connection.InternalConnection.ReturnRequest(((PrepareHandler.CommitAsyncState)asyncResult.AsyncState).CommitRequest);
                }
                catch (Exception exception)
                {
                    completedResult.Exception = exception;
                }
            }

            if (completedResult.Exception != null)
            {
                // ExceptionDispatchInfo keeps the original stack trace when the stored exception
                // is rethrown.
                ExceptionDispatchInfo.Capture(completedResult.Exception).Throw();
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "private void EndCommitWork(IAsyncResult asyncResult)", this.ObjectId, "void");
        }

        /// <summary>
        /// Adds up the activity counts of all statement responses and returns -1 when none is
        /// usable. A total above Int32.MaxValue returns Int32.MaxValue and raises InfoMessage with
        /// the full total. Example: 2,000,000,000 plus 500,000,000 returns 2147483647.
        /// </summary>
        private Int32 RetrieveActivityCount()
        {
            const decimal MAX_DECIMAL =  int.MaxValue;
            const int MIN_INT = -1;
            const int MAX_INT = int.MaxValue;

            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "private Int32 RetrieveActivityCount()", this.ObjectId);

            // resultDecimal starts at the -1 sentinel and becomes null once the decimal sum
            // overflows, after which resultDouble carries the total.
            TdNumber resultDouble = (TdNumber)MIN_INT;
            decimal? resultDecimal = MIN_INT;

            // Nothing is read when the request is gone or LOB output parameters are pending; the
            // result is then -1.
            if ((null != Request) && (0 == Parameters.LobOutParameterCounter))
            {
                // The request may not have contained any activity parcels. Therefore, activityCounts will be
                // initialized with MIN_INT
                do
                {
                    PclSuccess pclSuccess = (PclSuccess)Request.GetParcel();
                    // This has to be called before checking the activity type used below
                    this.Connection.CheckForWarningMessages(pclSuccess);

                    // Activity type 241 tells the connection through TransformGroupChanged.
                    if (241 == pclSuccess.ActivityType)
                    {
                        this.Connection.TransformGroupChanged();
                    }

                    // However, if it did we need to confirm the count is valid
                    if (pclSuccess.CanUseActivityCount())
                    {
                        // The first usable count replaces the -1 sentinel instead of being added
                        // to it.
                        if (resultDecimal == MIN_INT)
                        {
                            resultDecimal = pclSuccess.ActivityCount;
                        }
                        else if (resultDecimal is null)
                        {
                            resultDouble += (TdNumber)pclSuccess.ActivityCount;
                        }
                        else
                        {
                            try
                            {
                                // The checked addition only overflows past decimal's range; the
                                // running total then moves to the TdNumber accumulator.
                                resultDecimal = checked(resultDecimal + pclSuccess.ActivityCount);
                            }
                            catch (OverflowException)
                            {
                                resultDouble = (TdNumber)resultDecimal.Value;
                                resultDouble += (TdNumber)pclSuccess.ActivityCount;
                                resultDecimal = null;
                            }
                        }
                    }
                } while(Request.NextResultSet(true));

                // All response parcels have been consumed, so the request goes back to the pool
                // here.
                ReleaseRequest();
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "private Int32 RetrieveActivityCount()", this.ObjectId, "RETURN_VALUE = {0}", resultDecimal is null ? MAX_INT : (resultDecimal > MAX_INT ? MAX_INT : resultDecimal));

            // Check for activity counts overflow
            if (resultDecimal is null)
            {
                TdErrorCollection overflowError = new TdErrorCollection();
                overflowError.Add(new TdError("ActivityCountOverflow", resultDouble));
                TdErrorCollection eColl = overflowError;
                Connection.OnInfoMessage(new TdInfoMessageEventArgs(eColl));

                // A total too large even for decimal is reported through InfoMessage and returned
                // as Int32.MaxValue.
                return int.MaxValue;
            }
            else if (resultDecimal > MAX_DECIMAL)
            {
                TdErrorCollection overflowError = new TdErrorCollection();
                overflowError.Add(new TdError("ActivityCountOverflow", resultDecimal));
                TdErrorCollection eColl = overflowError;
                Connection.OnInfoMessage(new TdInfoMessageEventArgs(eColl));

                return MAX_INT;
            }

            return (int)resultDecimal;
        }

        /// <summary>
        /// Stores the activity type of the current success parcel, or 0 for any other flavor, and
        /// reports whether it is 105. Later steps rely on the stored value.
        /// </summary>
        private bool HasStoredProcedureBeenCalled()
        {
            if (ParcelFlavor.Success == Request.GetFlavor())
            {
                PclSuccess successParcel = (PclSuccess)Request.GetParcel();
                _activityType = successParcel.ActivityType;
            }
            else
            {
                _activityType = 0;
            }

            return 105 == _activityType;
        }


        /// <summary>
        /// Guards End methods so each asynchronous execution can be ended only once. Setting true
        /// atomically claims the end; setting false resets it for the next execution.
        /// </summary>
        internal bool IsEndMethodCalled
        {
            get
            {
                Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "Boolean get_EndMethodCalled()", _objectId);
                Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "Boolean get_EndMethodCalled()", _objectId, "RETURN_VALUE = {0}", _endExecuteCalled);

                return Convert.ToBoolean(_endExecuteCalled);
            }

            set
            {
                Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "Boolean set_EndMethodCalled()", _objectId);

                // If the flag was already 1, another End call got there first and this one throws
                // AsyncExecAlreadyCompleted.
                if (value)
                {
                    // Doing interlocked.compareexchange between test and set will prevent other
                    // threads from grabbing the read lock in between the
                    // test and set and will return the volatile location to the caller
                    if (Convert.ToInt32(true) == Interlocked.CompareExchange(ref _endExecuteCalled, Convert.ToInt32(true), Convert.ToInt32(false)))
                    {
                        throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("AsyncExecAlreadyCompleted")));
                    }
                }
                else
                {
                    _endExecuteCalled = Convert.ToInt32(false);
                }

                Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "Boolean set_EndMethodCalled()", _objectId, "RETURN_VALUE = {0}", _endExecuteCalled);
            }
        }

        /// <summary>
        /// Shared by both End methods. It claims the end, waits on the handle unless completion
        /// already happened, rethrows stored errors and reads output parameters after a procedure
        /// call.
        /// </summary>
        private void WaitForExecutionToComplete()
        {
            // When EndExecuteReader is called, interlockedexchange is used to ensure
            // that multiple concurrent calls are not allowed.
            IsEndMethodCalled = true;

            if (!_asyncResult.CompletedSynchronously && !_asyncResult.IsCompleted)
            {
                _asyncResult.AsyncWaitHandle.WaitOne();
            }

            // If there were any errors that occured during the execution of the async operation
            // then report them now
           if (_asyncResult.Exception != null)
           {
                // TdException and IndexOutOfRangeException are rethrown as they are, with their
                // stack traces kept; any other error is wrapped in a TdException carrying its
                // message.
                if (_asyncResult.Exception is TdException
                    || _asyncResult.Exception is IndexOutOfRangeException)
                {
                    ExceptionDispatchInfo.Capture(_asyncResult.Exception).Throw();
                }
                else
                {
                    throw new TdException(_asyncResult.Exception.Message, _asyncResult.Exception);
                }
            }

            // Output parameters of an asynchronously executed procedure are read here, on the End
            // caller's thread.
            if (105 == _activityType)
            {
                ProcessOutParameter();
            }
        }

        /// <summary>
        /// Resets per-execution state: closes the previous procedure reader, forgets the old async
        /// result, records the expected End method, clears the end-called flag and restarts the row
        /// index at -1.
        /// </summary>
        private void InitializeExecution(EndExecuteMethod endExecuteMethod = EndExecuteMethod.Noop)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "void InitializeExecution()", this.ObjectId);

            // Need to close the internal reader, if we are executing the Command class again
            if (_internalReaderForSP != null)
            {
                _internalReaderForSP.Close();
                _internalReaderForSP = null;
            }

            _asyncResult = null;
            _endExecuteMethod = endExecuteMethod;
            IsEndMethodCalled = false;
            _lastParameterRowIndexProcessed = -1;

            // Direction counters are refreshed only for single-row executions with parameters;
            // otherwise they keep their previous values.
            if (!_parameters.ParameterArrayBeingUsed && 0 < _parameters.Count)
            {
                CountParameterDirection();
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "void InitializeExecution()", this.ObjectId, "void");
        }

        /// <summary>
        /// The reader takes over the command's request, so the command no longer owns it. The weak
        /// reference lets AssertNoDataReader and Cancel find the reader later.
        /// </summary>
        private TdDataReader CreateTdDataReader(CommandBehavior behavior)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "private TdDataReader CreateTdDataReader(CommandBehavior behavior)", this.ObjectId, "behavior={0}", behavior);

            TdDataReader dataReader;
            Request request = InterlockedExchangeRequest(null);

            // The last argument tells the reader the response came from a procedure call, using
            // the stored activity type.
            dataReader = new TdDataReader(Connection, this, request, behavior, _metadataPcls, _activityType == 105);
            try
            {
                // For procedure calls under SchemaOnly the reader first moves to its next result.
                if (105 == _activityType || _commandType == CommandType.StoredProcedure)
                {
                    if ((behavior & CommandBehavior.SchemaOnly) > 0)
                    {
                        dataReader.NextResult();
                    }
                }
            }
            catch
            {
                // If moving to the next result fails, the reader is disposed so its request is not
                // leaked.
                dataReader.Dispose();
                throw;
            }

            _dataReader.Target = dataReader;

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "private TdDataReader CreateTdDataReader(CommandBehavior behavior)", this.ObjectId, "dataReader.ObjectId = {0}", dataReader.ObjectId);
            return dataReader;
        }

        /// <summary>
        /// After a procedure call with output parameters, the open internal reader already holds
        /// the response. It is moved past the output row and returned instead of building a new
        /// reader.
        /// </summary>
        private TdDataReader GenerateDataReader(CommandBehavior behavior)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "private TdDataReader GenerateDataReader(CommandBehavior behavior)", this.ObjectId, "behavior={0}", behavior);

            TdDataReader returnVal;
            if (_internalReaderForSP == null)
            {
                returnVal = CreateTdDataReader(behavior);
            }
            else
            {
                _internalReaderForSP.NextResult();
                returnVal = _internalReaderForSP;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand", "private TdDataReader GenerateDataReader(CommandBehavior behavior)", this.ObjectId, "RETURN VALUE = {0}", "TdDataReader");
            return returnVal;
        }

        /// <summary>
        /// Cancellation callback for the Task-based methods; failures such as disposal or a broken
        /// connection are ignored, so a late or repeated cancel does no harm.
        /// </summary>
        private void CancelIgnoreExceptions()
        {
            try
            {
                Cancel();
            }

            // allows for consecutive calls to Cancel
            catch
            {
            	/* eat exceptions */
            }
        }

        /// <summary>
        /// Starts an asynchronous non-query and returns _asyncResult; callers must have validated
        /// first. A failure while starting resets the End method and state, so the command can be
        /// executed again.
        /// </summary>
        private IAsyncResult BeginExecuteNonQueryInternal(System.AsyncCallback callback, Object state)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteNonQueryInternal(AsyncCallback callback, Object state)", this.ObjectId);

            InitializeExecution(EndExecuteMethod.EndExecuteNonQuery);
            SetExecutionState(ExecutionState.ExecuteAsync);

            try
            {
                // Created before the request is sent, because OnRequestComplete may run and use it
                // before ExecuteRequest returns.
                _asyncResult = new TdAsyncResult(callback, state, LogComponent.Command);
                if (0 < Parameters.LobOutParameterCounter)
                {
                    ExecuteRequest(CommandBehavior.Default, true);
                }
                else
                {
                    ExecuteRequest(CommandBehavior.SequentialAccess, true);
                }

                Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteNonQueryInternal(AsyncCallback callback, Object state)", this.ObjectId, "RETURN_VALUE={0}", _asyncResult.ObjectId);
                return _asyncResult;
            }
            catch
            {
                _endExecuteMethod = EndExecuteMethod.Noop;
                SetExecutionState(ExecutionState.Idle);
                throw;
            }
        }

        /// <summary>
        /// Reader counterpart of BeginExecuteNonQueryInternal. SchemaOnly only prepares; other
        /// behaviors execute. Completion flows through OnRequestComplete in both cases.
        /// </summary>
        private IAsyncResult BeginExecuteReaderInternal(CommandBehavior behavior, AsyncCallback callback, Object state)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReaderInternal(AsyncCallback callback, Object stateObject, CommandBehavior behavior)", this.ObjectId, "behavior = {0}", behavior);
            InitializeExecution(EndExecuteMethod.EndExecuteReader);

            SetExecutionState(ExecutionState.ExecuteAsync);
            // Stored after InitializeExecution so EndExecuteReader can rebuild the reader with the
            // same behavior.
            CommandBehavior = behavior;

            try
            {
                _asyncResult = new TdAsyncResult(callback, state, LogComponent.Command);
                if ((behavior & CommandBehavior.SchemaOnly) > 0)
                {
                    // A failing asynchronous prepare is reported through the async result and the
                    // callback, not thrown here, so the caller still gets an IAsyncResult to end.
                    try
                    {
                        _prepareHandler.PrepareInternal(true /* asynchronous */);
                    }
                    catch (Exception e)
                    {
                        _asyncResult.Exception = e;
                        _asyncResult.CompletedSynchronously = true;
                        _asyncResult.InvokeCallback();
                    }
                }
                else
                {
                    ExecuteRequest(behavior, true);
                }

                Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "IAsyncResult BeginExecuteReaderInternal(AsyncCallback callback, Object stateObject, CommandBehavior behavior)", this.ObjectId, "RETURN_VALUE={0}", _asyncResult.ObjectId);
                return _asyncResult;
            }
            catch
            {
                _endExecuteMethod = EndExecuteMethod.Noop;
                SetExecutionState(ExecutionState.Idle);
                throw;
            }
        }

        /// <summary>
        /// Bridges Begin/End into a task; the token is checked before starting, and while
        /// registered it cancels the running request.
        /// </summary>
        private async Task<Int32> ExecuteNonQueryInternalAsync(CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "Task<Int32> ExecuteNonQueryInternalAsync(CancellationToken cancellationToken)", this.ObjectId);

            cancellationToken.ThrowIfCancellationRequested();
            using (cancellationToken.Register(CancelIgnoreExceptions))
            {
                try
                {
                    // FromAsync calls the Begin method immediately and EndExecuteNonQuery on
                    // completion; ConfigureAwait(false) avoids resuming on the caller's context.
                    Int32 returnVal = await Task<Int32>.Factory.FromAsync(BeginExecuteNonQueryInternal, EndExecuteNonQuery, null).ConfigureAwait(continueOnCapturedContext: false);

                    Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "Task<Int32> ExecuteNonQueryInternalAsync(CancellationToken cancellationToken)", this.ObjectId, "Task<Int32>");
                    return returnVal;
                }
                catch (TdException e) when (e.Errors[0].Number == 3110)
                {
                    // When the token was cancelled, a TdException whose first error is 3110
                    // becomes an OperationCanceledException; otherwise the original exception
                    // propagates.
                    cancellationToken.ThrowIfCancellationRequested();
                    throw;
                }
            }
        }

        /// <summary>
        /// Same bridge for readers; FromAsync passes the behavior as the Begin method's first
        /// argument.
        /// </summary>
        private async Task<TdDataReader> ExecuteReaderInternalAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderInternalAsync(CommandBehavior behavior, CancellationToken cancellationToken)", this.ObjectId);

            cancellationToken.ThrowIfCancellationRequested();
            using (cancellationToken.Register(CancelIgnoreExceptions))
            {
                try
                {
                    TdDataReader returnVal = await Task<TdDataReader>.Factory.FromAsync(BeginExecuteReaderInternal, EndExecuteReader, behavior, null).ConfigureAwait(continueOnCapturedContext: false);

                    Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "Task<TdDataReader> ExecuteReaderInternalAsync(CommandBehavior behavior, CancellationToken cancellationToken)", this.ObjectId, "Task<TdDataReader>");
                    return returnVal;
                }
                catch (TdException e) when (e.Errors[0].Number == 3110)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the first column of the first row with SequentialAccess and disposes the reader
        /// afterwards; returns null when there are no rows.
        /// </summary>
        private async Task<object> ExecuteScalarInternalAsync(CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "Task<object> ExecuteScalarInternalAsync(CancellationToken cancellationToken)", this.ObjectId);

            object result = null;

            using (TdDataReader reader = await ExecuteReaderInternalAsync(CommandBehavior.SequentialAccess, cancellationToken).ConfigureAwait(false))
            {
                if (reader.Read())
                {
                    // LOB types are fetched asynchronously, as a byte array for Blob and as a
                    // string for Clob, Xml and Json; other types are read directly.
                    switch (reader.GetTeraType(0).TdType)
                    {
                        case TdType.Blob:
                            result = await reader.GetFieldValueAsync<byte[]>(0).ConfigureAwait(false);
                            break;
                        case TdType.Clob:
                        case TdType.Xml:
                        case TdType.Json:
                            result = await reader.GetFieldValueAsync<string>(0).ConfigureAwait(false);
                            break;
                        default:
                            result = reader.GetValue(0);
                            break;
                    }
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "Task<object> ExecuteScalarInternalAsync(CancellationToken cancellationToken)", this.ObjectId, "Task<object>");

            return result;
        }

        #endregion

        #region TdCommand internal methods for unicode command text

        /// <summary>
        /// Passed to the connection when requests are taken in ExecuteRequest and PrepareInternal.
        /// </summary>
        internal bool EnableUnicodeEncoding
        {
            get
            {
                return _unicodeEncoding;
            }

            set
            {
                _unicodeEncoding = value;
            }
        }

        #endregion

        #region TdCommand internal methods for auto conversion of metatype

        /// <summary>
        /// Prepares through the public Prepare, with all its checks, and then replaces every
        /// parameter with one built from the prepared metadata of each statement in order.
        /// </summary>
        internal void LoadParametersFromMetadata()
        {
            this.Prepare();

            // Clear existing TdParameters
            _parameters.Clear();

            for (int i = 0; i < this._metadataPcls.Count; i ++)
            {
                for (int j = 0; j < _metadataPcls[i].StatementMetadata.Parameters.Count; j++)
                {
                    Metadata currentParameter = _metadataPcls[i].StatementMetadata.Parameters[j];
                    TeraTypeBase teraParamType = TeraTypeFactory.GetTeraType(currentParameter, Connection.InternalConnection.SessionContext);
                    // Name and provider type come from the metadata, converted for this session.
                    TdParameter tdParam = new TdParameter(currentParameter.ColumnOrParameterName, teraParamType.TdType);

                    // When the metadata's data type differs from the converted type, the
                    // difference plus one picks the direction: 501 gives InputOutput, 502 gives
                    // Output, anything else Input. Equal types keep the default direction.
                    if (currentParameter.DataType != teraParamType.TeraType) //other data type
                    {
                        int Addition = currentParameter.DataType - teraParamType.TeraType + 1;

                        switch (Addition)
                        {
                            case 501:
                                tdParam.Direction = ParameterDirection.InputOutput;
                                break;
                            case 502:
                                tdParam.Direction = ParameterDirection.Output;
                                break;
                            default:
                                tdParam.Direction = ParameterDirection.Input;
                                break;
                        }

                    }
                    // A precision of 255 makes the metadata size become the parameter's Size;
                    // otherwise precision is copied, and scale too unless it is 255.
                    if (currentParameter.Precision == 255)
                    {
                        tdParam.Size = (int)currentParameter.Size;
                    }
                    else
                    {
                        tdParam.Precision = currentParameter.Precision;
                        if (currentParameter.Scale != 255)
                        {
                            tdParam.Scale = currentParameter.Scale;
                        }
                    }

                    // Nullability is copied only when the metadata states it.
                    if (null != currentParameter.IsNullable)
                    {
                        tdParam.IsNullable = currentParameter.IsNullable.Value;
                    }

                    Parameters.Add(tdParam);
                }
            }
        }

        #endregion

        #region TdCommand internal helper methods for AnyType

        /// <summary>
        /// Looks up the RETURNS-clause builder by the secondary type's name. Unsupported secondary
        /// types throw TdParamInvalidSecondaryTdType.
        /// </summary>
        private static string AnyTypeCallStatementFunctionHandler(Dictionary<string, DelegateFunctionHandler> handler, TdParameter tdparam)
        {
            if (handler.ContainsKey(tdparam.SecondaryTdType.ToString()))
            {
                return handler[tdparam.SecondaryTdType.ToString()](tdparam);
            }
            else
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdParamInvalidSecondaryTdType")));
            }
        }

        #endregion TdCommand internal helper methods for AnyType

        #region internal private routines and properties, and Assert* routines

        /// <summary>
        /// Clearing the flag also clears the generated CALL text and metadata. If the command was
        /// prepared, it also removes the connection subscription added while preparing.
        /// </summary>
        private bool IsPrepared
        {
            get
            {
                return _isPrepared;
            }
            set
            {
                if (!value)
                {
                    _internalCommandText = null;
                    _metadataPcls.Clear();
                    if (_isPrepared)
                    {
                        UnregisterForConnectionStateChangingEvent();
                    }
                }
                _isPrepared = value;
            }
        }

        /// <summary>
        /// Moving to Idle succeeds only from ExecuteSync or ExecuteAsync; moving to either execute
        /// state succeeds only from Idle. Each check is a compare-exchange, so two threads cannot
        /// both start an execution, and a second Idle transition throws
        /// TdCommandInvalidStateTransition.
        /// </summary>
        private void SetExecutionState(ExecutionState futureState)
        {
            if (futureState == ExecutionState.Idle)
            {
                // allow transitions from:
                //                          - ExecuteSync
                //                          - ExecuteAsync
                if ((ExecutionState.ExecuteSync != (ExecutionState)Interlocked.CompareExchange(ref _executionState, (int)futureState, (int)ExecutionState.ExecuteSync))
                     && (ExecutionState.ExecuteAsync != (ExecutionState)Interlocked.CompareExchange(ref _executionState, (int)futureState, (int)ExecutionState.ExecuteAsync)))
                {
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandInvalidStateTransition", _executionState, futureState)));
                }
            }
            else if ((futureState == ExecutionState.ExecuteSync) || (futureState == ExecutionState.ExecuteAsync))
            {
                // allow transitions from:
                //                          - Idle            (initial state)
                if (ExecutionState.Idle != (ExecutionState)Interlocked.CompareExchange(ref _executionState, (int)futureState, (int)ExecutionState.Idle))
                {
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandIsActive")));
                }
            }
        }

        /// <summary>
        /// Checked under _disposeLock, so a call made during Dispose waits and then sees the
        /// disposed flag.
        /// </summary>
        private void AssertNotDisposed()
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    throw UtlTrace.TraceException(new ObjectDisposedException("TdCommand"));
                }
            }
        }

        /// <summary>
        /// Quick exit when nothing is pending; otherwise throws only while an execution state is
        /// set or the held request is active. A live reader or an idle leftover request alone does
        /// not block.
        /// </summary>
        private void AssertNotActive()
        {
            if ((Request == null) && !_dataReader.IsAlive && State == ExecutionState.Idle)
            {
                return;
            }

            if ((State != ExecutionState.Idle) || ((Request != null) && Request.IsActive()))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandIsActive")));
            }
        }

        /// <summary>
        /// Only an open reader blocks; a closed or collected reader lets a new execution start.
        /// </summary>
        private void AssertNoDataReader()
        {
            if (_dataReader.IsAlive)
            {
                TdDataReader dataReader = (TdDataReader)_dataReader.Target;
                if ((dataReader != null) && (!dataReader.IsClosed))
                {
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandActiveDataReader")));
                }
            }
        }

        /// <summary>
        /// Requires an assigned connection and delegates the open check to the connection.
        /// </summary>
        private void AssertConnected()
        {
            if (_connection == null)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandNullConnection")));
            }

            _connection.AssertOpen();
        }

        /// <summary>
        /// Used by Cancel, which must also work while the connection is still connecting.
        /// </summary>
        private void AssertConnectedOrConnecting()
        {
            if (_connection == null)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandNullConnection")));
            }

            _connection.AssertOpenOrConnecting();
        }

        /// <summary>
        /// Also asserts an open connection, so every caller needs one. A disposed transaction is
        /// forgotten before the connection checks whether the remaining transaction, possibly none,
        /// is acceptable.
        /// </summary>
        private void AssertValidTx()
        {
            AssertConnected();

            if (_transaction != null && _transaction.IsDisposed())
                _transaction = null; // Disposed; eliminates an obsolete transaction reference in memory.

            if (!_connection.IsValidTx(_transaction))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandInvalidTransaction")));
            }
        }

        /// <summary>
        /// Any bit outside the seven listed behaviors raises InvalidEnumArgumentException;
        /// combinations of listed bits are accepted.
        /// </summary>
        private static void AssertValidCommandBehavior(CommandBehavior behavior)
        {
            // mask out all valid values
            if ((behavior & ~(CommandBehavior.Default |
                              CommandBehavior.SingleResult |
                              CommandBehavior.SchemaOnly |
                              CommandBehavior.KeyInfo |
                              CommandBehavior.SingleRow |
                              CommandBehavior.SequentialAccess |
                              CommandBehavior.CloseConnection)) > 0)
            {
                throw UtlTrace.TraceException(new InvalidEnumArgumentException("behavior", (int)behavior, typeof(CommandBehavior)));
            }
        }

        /// <summary>
        /// Rejects an End method that does not match the pending Begin call, naming both in the
        /// message.
        /// </summary>
        private void AssertEndMethod(EndExecuteMethod endMethodCalled)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand", "void AssertEndMethod(EndExecuteMethod endExecuteMethod)", this._objectId, "endMethodCalled = {0}", endMethodCalled);

            if (endMethodCalled != _endExecuteMethod)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("AsyncMismatchEndMethod", _endExecuteMethod.ToString(), endMethodCalled.ToString())));
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand", "void AssertEndMethod(EndExecuteMethod endMethodCalled)", this._objectId, "void");
        }

        /// <summary>
        /// A value other than None is refused on servers without the GeneratedDataBehavior feature,
        /// and the message includes the server version.
        /// </summary>
        private void AssertGeneratedDataBehavior()
        {
            if (!Connection.InternalConnection.SessionContext[WpSessionContext.DbsFeatures.GeneratedDataBehavior] && this.GeneratedDataBehavior != GeneratedDataBehavior.None)
            {
                throw UtlTrace.TraceException(new TdException("AutoGeneratedKeyRetrievalNotSupported", this._connection.ServerVersion));
            }
        }

        /// <summary>
        /// Null throws ArgumentNullException; any result other than this command's current one
        /// throws TdCommandInvalidAsyncResult.
        /// </summary>
        private void AssertValidAsyncResult(TdAsyncResult asyncResult)
        {
            if (asyncResult == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("asyncResult"));
            }

            if (!asyncResult.Equals(_asyncResult))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandInvalidAsyncResult")));
            }
        }

        /// <summary>
        /// Null and empty text are rejected; text made only of spaces passes this check.
        /// </summary>
        private void AssertCommandTextNotNullOrEmpty()
        {
            if (string.IsNullOrEmpty(_commandText))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandInvalidCommandText")));
            }
        }

        /// <summary>
        /// Validation shared by the Begin and Task-based methods: text, behavior, connection,
        /// generated-data support, no open reader, not active, valid transaction.
        /// </summary>
        private void AssertAll(CommandBehavior behavior)
        {
            AssertNotDisposed();
            AssertCommandTextNotNullOrEmpty ();
            AssertValidCommandBehavior(behavior);
            AssertConnected();
            AssertGeneratedDataBehavior();
            AssertNoDataReader();
            AssertNotActive();
            AssertValidTx();
        }

        #endregion


        #region ExecutionLock class

        /// <summary>
        /// Event that is open while idle and reset while a request runs, so a connection about to
        /// close can wait for the running execution to finish.
        /// </summary>
        private class ExecutionLock : IDisposable
        {
            private ManualResetEvent _executeLock;
            private static int s_objectId;
            private int _objectId;

            internal int ObjectId
            {
                get
                {
                    if (_objectId == 0)
                    {
                        _objectId = Interlocked.Increment(ref s_objectId);
                    }
                    return _objectId;
                }
            }



            public ExecutionLock()
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand.ExecutionLock", "public ExecutionLock()", this.ObjectId);
                // Starts signalled, so WaitForExecution returns at once when no request has been
                // sent.
                _executeLock = new ManualResetEvent(true);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand.ExecutionLock", "public ExecutionLock()", this.ObjectId, "void");
            }

            /// <summary>
            /// Called just before a request is sent; later waiters block until UnlockExecution.
            /// </summary>
            public void LockExecution()
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand.ExecutionLock", "public LockExecution()", this.ObjectId);
                _executeLock.Reset();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand.ExecutionLock", "public LockExecution()", this.ObjectId, "void");
            }

            /// <summary>
            /// Blocks the calling thread, the one closing the connection, until the running
            /// execution unlocks.
            /// </summary>
            public void WaitForExecution()
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand.ExecutionLock", "public void WaitForExecution()", this.ObjectId);
                _executeLock.WaitOne();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand.ExecutionLock", "public void WaitForExecution()", this.ObjectId, "void");
            }

            /// <summary>
            /// Releases every waiter; calling it when already signalled has no effect.
            /// </summary>
            public void UnlockExecution()
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Command, "TdCommand.ExecutionLock", "public void UnlockExecution()", this.ObjectId);
                _executeLock.Set();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Command, "TdCommand.ExecutionLock", "public void Unlock()", this.ObjectId, "void");
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Closes the event handle once; a second Dispose finds the field null and does
            /// nothing.
            /// </summary>
            void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_executeLock != null)
                    {
                        _executeLock.Close();
                        _executeLock = null;
                    }
                }
            }
        }

        #endregion

        #region PrepareHandler class
        /// <summary>
        /// Runs the prepare step for its parent command and turns the response into cached
        /// metadata, using the parent's private fields.
        /// </summary>
        private class PrepareHandler
        {
            private TdCommand _parent;

            public PrepareHandler(TdCommand parent)
            {
                _parent = parent;
            }

            /// <summary>
            /// Already prepared: returns at once, firing the async callback synchronously if
            /// needed. Otherwise it takes a request, chooses LOB handling, locks execution,
            /// subscribes to connection events and sends the prepare. Synchronous calls also parse
            /// the response and commit.
            /// </summary>
            public void PrepareInternal(Boolean asynchronous)
            {

                Logger.Instance?.LogTraceCallEnter(LogComponent.Command, "TdCommand.PrepareHandler", "PrepareInternal(Boolean asynchronous)", _parent.ObjectId, "asynchronous = {0}", asynchronous);

                if (_parent.IsPrepared)
                {
                    if (asynchronous)
                    {
                        // Async callers still get their completion callback, marked as completed
                        // synchronously, so the End method has a finished result to pick up.
                        _parent._asyncResult.CompletedSynchronously = true;
                        _parent._asyncResult.InvokeCallback();
                    }
                    return;
                }

                _parent.Request = _parent._connection.InternalConnection.GetRequest(_parent.EnableUnicodeEncoding);

                try
                {
                    // Lobs are returned inline for sequential access or when
                    // the server does not support multi-part lobs
                    if (((_parent._commandBehavior & CommandBehavior.SequentialAccess) > 0) ||
                         !_parent._connection.InternalConnection.SessionContext[WpSessionContext.DbsFeatures.MultiPartLob])
                    {
                        _parent.Request.InlineLobs = true;
                        _parent.Request.KeepResponse = false;
                    }
                    else
                    {
                        _parent.Request.InlineLobs = false;
                        _parent.Request.KeepResponse = true;
                    }

                    _parent.Request.GeneratedDataBehavior = _parent.GeneratedDataBehavior;

                    // Locked before sending; the synchronous finally block or OnRequestComplete
                    // unlocks it.
                    _parent._executeLock.LockExecution();
                    _parent.RegisterForConnectionStateChangingEvent();

                    // Passing false keeps output parameters as markers in a generated CALL, so
                    // preparing never recurses into itself through GenerateCallStmt.
                    string sqlStmt = _parent.GetInternalCommandText(false);

                    if (asynchronous)
                    {
                        PrepareAsyncState state = new PrepareAsyncState();
                        _parent.Request.Prepare(sqlStmt, _parent.OnRequestComplete, state);
                    }
                    else
                    {
                        // Success is checked before the response is parsed, because
                        // ProcessPrepareResponse releases the request at its end.
                        _parent.Request.Prepare(sqlStmt);

                        // When executing a prepared stored procedure in an ANSI session we need
                        // to determine whether or not the stored procedure has been prepared by
                        // checking the prepare response.
                        bool wasSqlStatementPrepared = _parent.IsAnsiSessionInImplicitTransaction() & IsPrepareSuccessful();

                        ProcessPrepareResponse();
                        // Commits in an ANSI session outside an explicit transaction, and only
                        // after a successful prepare.
                        if (wasSqlStatementPrepared)
                        {
                            // The prepare was successful, send off the commit
                            _parent.CommitWork();
                        }
                    }
                }
                catch (Exception eOuter)
                {
                    // On failure the transaction may be restarted and the request is released
                    // before the exception propagates.
                    TdException tdEx = eOuter as TdException;
                    if (tdEx != null)
                    {
                        //Restart transaction if transaction aborted and session is teramode
                        _parent.HandleExceptionDuringTransaction(tdEx);
                    }
                    _parent.ReleaseRequest();
                    Logger.Instance?.LogTraceMessage(LogComponent.Command, "TdCommand.PrepareInternal", _parent.ObjectId, "Exception has been handled: " + eOuter.Message);
                    throw;
                }
                finally
                {
                    // Only the synchronous path unlocks here. The subscription remains only if the
                    // prepare succeeded and marked the command prepared.
                    if (!asynchronous)
                    {
                        _parent._executeLock.UnlockExecution();

                        // make sure to unregister if command is not prepared
                        // because we already have registered above
                        if (!_parent.IsPrepared)
                        {
                            _parent.UnregisterForConnectionStateChangingEvent();
                        }
                    }
                }
                Logger.Instance?.LogTraceCallReturn(LogComponent.Command, "TdCommand.PrepareInternal", "PrepareInternal(Boolean asynchronous)", _parent.ObjectId, "void");
            }

            /// <summary>
            /// Records the activity type from a success parcel and surfaces its warnings; any other
            /// flavor records 0 and returns false.
            /// </summary>
            public bool IsPrepareSuccessful()
            {
                if (ParcelFlavor.Success == _parent.Request.GetFlavor())
                {
                    PclSuccess success = (PclSuccess)_parent.Request.GetParcel();
                    _parent._activityType = success.ActivityType;
                    _parent.Connection.CheckForWarningMessages(success);
                    return true;
                }
                else
                {
                    _parent._activityType = 0;
                    return false;
                }
            }

            /// <summary>
            /// Collects one metadata entry per statement response. PrepInfo and PrepInfoX parcels
            /// are stored directly, and a run of StatementInfo parcels is merged into one. The
            /// command is marked prepared only if the whole response was read; the request is
            /// released either way.
            /// </summary>
            public void ProcessPrepareResponse()
            {
                Request request = _parent.Request;
                try
                {
                    _parent._metadataPcls.Clear();
                    while (true)
                    {
                        // Once a metadata parcel is found, the loop moves to the next statement
                        // without scanning the remaining parcels of this one.
                        if (ParcelFlavor.PrepInfo == request.GetFlavor() || ParcelFlavor.PrepInfoX == request.GetFlavor())
                        {
                            _parent._metadataPcls.Add((IMetadata)request.GetParcel());
                        }
                        else if (ParcelFlavor.StatementInfo == request.GetFlavor())
                        {
                            // Appends each following StatementInfo parcel to the first until
                            // StatementInfoEnd is reached.
                            PclStatementInfo multiStmtMetadata = (PclStatementInfo)request.GetParcel();
                            do
                            {
                                request.NextParcel();
                                if (ParcelFlavor.StatementInfo == request.GetFlavor())
                                {
                                    multiStmtMetadata.Add((PclStatementInfo)request.GetParcel());
                                }
                            } while (request.GetFlavor() != ParcelFlavor.StatementInfoEnd);
                            _parent._metadataPcls.Add(multiStmtMetadata);
                        }
                        else if (request.NextParcel())
                        {
                            continue;
                        }

                        if (!request.NextResultSet(true))
                        {
                            break;
                        }
                    }

                    _parent.IsPrepared = true;
                }
                finally
                {
                    _parent.ReleaseRequest();
                }
            }

            /// <summary>
            /// Marks a completion as the asynchronous COMMIT WORK and carries its request, so
            /// EndCommitWork can return it to the pool.
            /// </summary>
            public class CommitAsyncState
            {
                public CommitAsyncState(Request commitRequest)
                {
                    this.CommitRequest = commitRequest;
                }
                public Request CommitRequest { get; internal set; }
            }

            /// <summary>
            /// Marker type with no data; OnRequestComplete recognises an asynchronous prepare by
            /// this state's type.
            /// </summary>
            public class PrepareAsyncState
            {
                public PrepareAsyncState()
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// Noop means no asynchronous execution is pending, so AssertEndMethod rejects both End
        /// methods.
        /// </summary>
        internal enum EndExecuteMethod
        {
            Noop             = 0,
            EndExecuteNonQuery = 1,
            EndExecuteReader = 2
        }

        /// <summary>
        /// 5526 is the warning code that ExecuteCreateProcedure turns into a thrown exception; it
        /// also numbers each message row it collects.
        /// </summary>
        internal enum StoredProcedureCodes
        {
            Error = 5526,
            Warning = 5527
        }

        /// <summary>
        /// The field's default of 0 matches none of these values; the constructor stores Idle
        /// before any transition is attempted.
        /// </summary>
        private enum ExecutionState
        {
            Idle =         1,
            ExecuteSync =  2,
            ExecuteAsync = 3,
        }
    }
    #endregion
}
