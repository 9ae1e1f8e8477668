using System;
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.ComponentModel;
    using System.Data.Common;
    using System.IO;

    [DefaultEvent("InfoMessage")]
    [DesignerCategory("")]
    public sealed class TdConnection : DbConnection, ICloneable
    {
        #region Member variables

        private static int s_objectId;
        
        private int _objectId;
        internal int ObjectId
        {
            get
            {
                // The identifier is assigned lazily on first use; the shared counter keeps
                // identifiers unique across threads.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        // current state of the connection
        private ConnectionState _state;
        private IsolationLevel _isolationLevel = IsolationLevel.Serializable;

        // private connection string that the user passed in
        private UtlConnectionString _connectionString;

        // connection string handed back to the user, with persist security info enforced
        private string _conStrEnforcePersistSecurityInfo;

        // referencing internal connection
        private Connection _internalConnection;

        // reference to an existing open transaction
        private TdTransaction _explicitTx;

        // dispose flag
        private bool _disposed;

        // lock object for dispose
        private readonly object _disposeLock = new object();

        // current database name
        private string _currentDatabase;

        // session context        
        private TdQueryBand _queryBand;
        private TdQueryBand _originalQueryBand;

        // open close file callback 
        private ElicitFileCallbacks _openCloseFileCallbacks;

        // indicates if a Open File Event has been assigned to this connection
        private bool _openFileEventHasBeenSet;

        // indicates if a Close File Event has been assigned to this connection
        private bool _closeFileEventHasBeenSet;

        // recovery event callbacks
        private RecoveryNotification _recoveryEventCallback;

        // state changing event callbacks 
        private List<WeakReference> _stateChangingCallbacks = new List<WeakReference>();

        // track active call to Open
        private int _openInProgress = 0;

        // track instance of ongoing Open task
        private Task _openTask = null;

        // Token source to cancel all operations in TdConnection if need be
        private CancellationTokenSource _cancellationTokenSource = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TdConnection"/> class.
        /// </summary>
        public TdConnection()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(TdConnection) + "()", ObjectId);
            InitializeConnection();
            // Created signalled so WaitForReconnectionToComplete returns at once until a recovery
            // moves the connection into Connecting.
            _reconnectionStateChangeEvent = new ManualResetEvent(true);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(TdConnection) + "()", ObjectId);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdConnection"/> class with the
        /// specified connection string.
        /// </summary>
        /// <param name="connectionString">
        /// A connection string that includes the following:
        /// source database, Teradata userid and password
        /// </param>
        public TdConnection(string connectionString)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(TdConnection) + "(String connectionString)", ObjectId);
            InitializeConnection();
            _reconnectionStateChangeEvent = new ManualResetEvent(true);
            this.ConnectionString = connectionString;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(TdConnection) + "(String connectionString)", ObjectId);
        }

        #endregion

        #region Private helper functions

        /// <summary>
        /// Reset all member variables
        /// </summary>
        private void InitializeConnection()
        {
            _state = ConnectionState.Closed;
            _connectionString = new UtlConnectionString();
            _conStrEnforcePersistSecurityInfo = string.Empty;
            _disposed = false;
            _internalConnection = null;
            _currentDatabase = string.Empty;
            _queryBand = null;
            _openCloseFileCallbacks = new ElicitFileCallbacks(this);
            _recoveryEventCallback = new RecoveryNotification(this);
        }

        /// <summary>
        /// Prohibit further use of this object.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The lock stops concurrent Dispose calls from closing and resetting the same fields
            // twice.
            lock (_disposeLock)
            {
                try
                {
                    if (disposing)
                    {
                        if (!_disposed)
                        {
                            //rollback the transaction if there is any
                            if (_explicitTx != null)
                            {
                                // The open transaction is disposed before Close so the work is
                                // rolled back while the session is still open.
                                _explicitTx.Dispose();
                            }

                            Close();
                            _cancellationTokenSource?.Dispose();

                            // Clear connection so we won't be put back to the pool.
                            InitializeConnection();
                            _reconnectionStateChangeEvent.Close();
                        }
                    }
                }
                finally
                {
                    // release unmanaged objects
                    base.Dispose(disposing);
                }
            }
        }

        private void AssertNotDisposed()
        {
            if (_disposed)
            {
                throw UtlTrace.TraceException(new ObjectDisposedException(GetType().Name));
            }
        }

        /// <summary>
        /// affirm that the state of this connection object is open
        /// </summary>
        internal void AssertOpen()
        {
            if ((ConnectionState.Open != _state) || (_internalConnection == null))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdConnectionNotInOpenState")));
            }
        }

        internal void AssertOpenOrConnecting()
        {
            if (((_state != ConnectionState.Open) && (_state != ConnectionState.Connecting)) || (_internalConnection == null))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdConnectionNotInOpenState")));
            }
        }

        /// <summary>
        /// affirm that the state of this connection object is closed
        /// </summary>
        internal void AssertClosed()
        {
            if ((_state != ConnectionState.Closed) || (_internalConnection != null))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdConnectionNotInClosedState")));
            }
        }

        /// <summary>
        /// affirm that the isolation level is valid
        /// </summary>
        /// <param name="level">isolation level</param>
        internal void AssertIsolationLevel(IsolationLevel level)
        {
            //only ReadUncommitted and Serializable are allowed for SetIsolation Teradata, other isolation levels are not allowed for SetIsolation Teradata
            //only Serializable are allowed for Non SetIsolation Teradata, other isolation levels are not allowed for Non SetIsolation Teradata

            if (_internalConnection.SessionContext[WpSessionContext.DbsFeatures.SetIsolationLevel] &&
                (level != IsolationLevel.ReadUncommitted && level != IsolationLevel.Serializable))
            {

                throw UtlTrace.TraceException(new NotSupportedException(StringTable.Instance.GetString("InvalidIsolationLevel")));
            }
            else if (!_internalConnection.SessionContext[WpSessionContext.DbsFeatures.SetIsolationLevel] &&
                (level != IsolationLevel.Serializable))
            {
                throw UtlTrace.TraceException(new NotSupportedException(StringTable.Instance.GetString("InvalidIsolationLevel")));
            }
        }

        /// <summary>
        /// affirm whether query band is supported if query band is not empty or null
        /// </summary>
        /// <param name="queryBand">session context</param>
        internal void AssertOnQueryBandSupport(TdQueryBand queryBand)
        {
            if (!TdQueryBand.IsNullOrEmpty(queryBand))
            {
                if (!InternalConnection.SessionContext[WpSessionContext.DbsFeatures.QueryBanding])
                {
                    // Session-context not support.
                    throw UtlTrace.TraceException(new TdException("TdQueryBandNotSupported"));
                }
                queryBand.CheckTrustedSession(InternalConnection.SessionContext[WpSessionContext.DbsFeatures.TrustedSession]);
            }
        }

            /// <summary>
            /// completes the connection and database change, updates query band if applicable.
            /// </summary>
        private void ExecuteInitializationStmts(Stopwatch openConTimer)
        {
            AssertNotDisposed();

            // _queryBand and _currentDatabase must be properly set
            if (_queryBand == null)
            {
                _queryBand = (TdQueryBand)_connectionString.QueryBand.Clone();
            }

            TdCommand cmd = null;

            try
            {
                if (_queryBand.Count > 0)
                {
                    // check required session-context features
                    if (!InternalConnection.SessionContext[WpSessionContext.DbsFeatures.QueryBanding])
                    {
                        // Session-context not support.
                        throw UtlTrace.TraceException(new TdException("TdQueryBandNotSupported"));
                    }

                    ExecuteQueryBandStmt(_queryBand);
                }

                String databaseName = _connectionString.Database;
                if (!String.IsNullOrEmpty(databaseName))
                {
                    try
                    {
                        // A connection timeout of 0 means no limit; otherwise the database change
                        // gets only what remains, e.g. 20000 ms minus 3500 ms already spent leaves
                        // 16500 ms.
                        ChangeDatabaseInternal(databaseName, (_connectionString.ConnectionTimeout == 0) ?
                            0 : (_connectionString.ConnectionTimeoutMilliseconds - openConTimer.ElapsedMilliseconds));
                    }
                    catch (TdException tdEx) when (tdEx.Errors[0].Number == 3802)
                    {
                        // database does not exist
                        return;
                    }
                }
            }
            finally
            {
                cmd?.Dispose();
            }
        }
        #endregion
        #region Public properties

        /// <summary>
        /// This property is used to get or set the connection string.
        /// </summary>
        [SettingsBindable(true)]
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            DefaultValue(""),
            Category("Data"),
            TdDescription("DESCRIPTION_CONNECTIONSTRING"),
            RefreshPropertiesAttribute(RefreshProperties.All),
        ]
        public override string ConnectionString
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(String) + " get_ConnectionString()", ObjectId);
                AssertNotDisposed();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(String) + " get_ConnectionString()", ObjectId, "RETURN_VALUE = {0}", _connectionString.SecureConnectionString);
                return _conStrEnforcePersistSecurityInfo;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(String) + " set_ConnectionString()", ObjectId);
                AssertNotDisposed();
                // The string can be changed only while closed and with no session attached.
                AssertClosed();
                if (value == null)
                {
                    _connectionString.ConnectionString = String.Empty;
                    _conStrEnforcePersistSecurityInfo = String.Empty;
                }
                else
                {
                    _connectionString.ConnectionString = value;
                    _conStrEnforcePersistSecurityInfo = value;
                    // The band is taken from the new string so the next open applies it; a null
                    // value keeps the previous band.
                    _queryBand = (TdQueryBand)_connectionString.QueryBand.Clone();
                }
                Logger.Instance?.LogInfo(LogComponent.Connection, "set_ConnectionString value = {0}", _connectionString.SecureConnectionString);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(String) + " set_ConnectionString()", ObjectId);
            }
        }

        /// <summary>
        /// This property is used to get the connection timeout.
        /// </summary>
        [SettingsBindable(false)]
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            DefaultValue(20),
            TdCategory("CATEGORY_MISC"),
            TdDescription("DESCRIPTION_CONNECTIONTIMEOUT"),
            RefreshPropertiesAttribute(RefreshProperties.None),
        ]
        public override int ConnectionTimeout
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(Int32) + " get_ConnectionTimeout()", ObjectId);
                AssertNotDisposed();

                uint ret = _connectionString.ConnectionTimeout;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(Int32) + " get_ConnectionTimeout()", ObjectId, "RETURN_VALUE = {0}", _connectionString.ConnectionTimeout);
                return (int)ret;
            }
        }

        /// <summary>
        /// This property is used to get the database name of the current session.
        /// </summary>
        [SettingsBindable(false)]
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(""),
        TdCategory("CATEGORY_MISC"),
        TdDescription("DESCRIPTION_DATABASE"),
        RefreshPropertiesAttribute(RefreshProperties.None),
        ]        
        public override string Database
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(String) + " get_Database()", ObjectId);
                AssertNotDisposed();
                // While open, the name the session reports (or the last database change) is
                // returned; otherwise the one from the connection string.
                if (_state == ConnectionState.Open)
                {
                    Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(String) + " get_Database()", ObjectId, "RETURN_VALUE = {0}", _currentDatabase);
                    return _currentDatabase;
                }
                else
                {
                    Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(String) + " get_Database()", ObjectId, "RETURN_VALUE = {0}", _connectionString.Database);
                    return _connectionString.Database;
                }
            }
        }

        /// <summary>
        /// This property is used to get the current state of the connection object.
        /// </summary>
        [SettingsBindable(false)]
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)
        ]
        public override ConnectionState State
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(ConnectionState) + " get_State()", ObjectId);
                AssertNotDisposed();
                // Open is reported as Broken once the session is neither connected nor
                // reconnecting; the change sticks and raises no StateChange event.
                if (_state == ConnectionState.Open && _internalConnection != null &&
                    !_internalConnection.IsConnected && !_internalConnection.IsReconnecting)
                {
                    _state = ConnectionState.Broken;
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, "@" + nameof(TdConnection), nameof(ConnectionState) + " get_State()", ObjectId, "RETURN_VALUE = {0}", _state);
                return _state;
            }
        }

        #endregion        

        #region Commands

        /// <summary>
        /// This property is used to change the default database of the connection.
        /// </summary>
        public override void ChangeDatabase(string databaseName)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "void ChangeDatabase(String databaseName)", ObjectId, "databaseName = {0}", databaseName);
            AssertNotDisposed();
            AssertOpen();
            ChangeDatabaseInternal(databaseName);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "void ChangeDatabase(String databaseName)", ObjectId);
        }

        private void SetCurrentDBIfPasswordOK()
        {
            System.Diagnostics.Debug.Assert(_internalConnection != null);
            // Password has expired. The current db in the session-context is bogus.
            if (!_internalConnection.HasPasswordExpired)
            {
                WpSessionContext sessionContext = _internalConnection.SessionContext;
                // A quoted SQL name is preferred; with a Unicode escape it is rebuilt from the
                // escaped form, otherwise the quotes are removed.
                if (!String.IsNullOrEmpty(sessionContext[WpSessionContext.SessionProperty.CurrentDatabaseSQLName]))
                {
                    _currentDatabase = !String.IsNullOrEmpty(sessionContext[WpSessionContext.SessionProperty.CurrentDatabaseUEscape]) ?
                        UtlSqlParser.BuildStringFromUnicodeDelimitedId(
                            sessionContext[WpSessionContext.SessionProperty.CurrentDatabaseUEscape],
                            sessionContext[WpSessionContext.SessionProperty.CurrentDatabaseSQLName]
                            )
                            :
                            UtlSqlParser.StripQuotesFromSQLName(sessionContext[WpSessionContext.SessionProperty.CurrentDatabaseSQLName]);
                }
                else
                {
                    _currentDatabase = sessionContext[WpSessionContext.SessionProperty.CurrentDatabase];
                }
            }
            // The recovery callback is attached even when the password has expired.
            _internalConnection.RecoveryCallback = RecoveryCallback;
        }

        /// <summary>
        /// changes state of connection, returns exception if failed but doesn't throw so open can do any necessary
        /// cleanup.
        /// </summary>
        private Exception AttemptChangeStateToOpen()
        {
            // Calling SetState could throw an Exception.
            // It is important to close any opened connection in all failure cases.
            // So, it should be taken out from the try block.
            try
            {
                SetState(ConnectionState.Open);
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        /// <summary>
        /// fires information message for expired password or different password
        /// </summary>
        private void FireInfoMessageForExpiredPassword()
        {
            if (_internalConnection.HasPasswordExpired || _internalConnection.ModifyUserSuccess)
            {
                TdErrorCollection errorCollection = new TdErrorCollection();
                if (_internalConnection.ModifyUserSuccess)
                {
                    // Change password was successful.
                    errorCollection.Add(new TdError("TdConnectionChangePassword"));
                }
                else
                {
                    // Password has expired.
                    errorCollection.Add(new TdError("TdConnectionExpiredPassword"));
                }
                OnInfoMessage(new TdInfoMessageEventArgs(errorCollection));
            }
        }

            /// <summary>
            /// Opens a connection to the data source.
            /// </summary>
            /// <remarks> This operation affects the current database or session context.</remarks>
            public override void Open()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "void Open()", ObjectId);

            ValidateConnectionInfo();
            // Only one Open or OpenAsync may run at a time; the 0 to 1 swap claims the slot and a
            // second caller fails instead of racing on _internalConnection.
            if (Interlocked.CompareExchange(ref _openInProgress, 1, 0) != 0)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdConnectionOpenAlreadyInProgress")));
            }
            
            Stopwatch openConTimer = new Stopwatch();
            openConTimer.Start();
            Exception stateChangeException = null;

            try
            {
                _internalConnection = ConnectionFactory.Instance.GetConnection(this, _connectionString);

                SetCurrentDBIfPasswordOK();
                // Calling SetState could throw an Exception.
                // It is important to close any opened connection in all failure cases.
                // So, it should be taken out from the try block.

                stateChangeException = AttemptChangeStateToOpen();

                try
                {
                    FireInfoMessageForExpiredPassword();

                    // Initialization runs only after a successful state change and only with a
                    // valid password, because the session's database and query band cannot be set
                    // while the password has expired.
                    if (_state == ConnectionState.Open && !_internalConnection.HasPasswordExpired)
                    {
                        ExecuteInitializationStmts(openConTimer);
                    }
                }
                catch
                {
                    // Any failure after the session was obtained closes it, so it goes back to the
                    // factory and the state returns to Closed.
                    CloseInternal();
                    throw;
                }

                // The string handed back to the user is rebuilt only after a successful open,
                // applying the persist-security-info rule.
                _conStrEnforcePersistSecurityInfo = (new TdConnectionStringBuilder(_connectionString.ConnectionString)).EnforcePersistSecurityInfo;

                // if the password and set database are successful, then throws the password exception
                if (stateChangeException != null)
                {
                    throw UtlTrace.TraceException(stateChangeException);
                }

            }
            finally
            {
                openConTimer.Stop();
                _openInProgress = 0;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "void Open()", ObjectId);
            }
        }

        public override Task OpenAsync(CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "Task OpenAsync(CancellationToken)", ObjectId);

            ValidateConnectionInfo();

            // Same single-open guard as Open; the slot is released in the finally of
            // OpenInternalAsync, not here, because the work continues after this method returns.
            if (Interlocked.CompareExchange(ref _openInProgress, 1, 0) != 0)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdConnectionOpenAlreadyInProgress")));
            }

            // Connecting is set before the task starts so a Close during the open sees a
            // non-Closed state and goes through CloseInternal.
            SetState(ConnectionState.Connecting);

            _cancellationTokenSource = new CancellationTokenSource();
            // If user supplied cancellation token is cancelable, then use it to create linked token for the local task.
            // If the user cancellation token is cancelled at any moment, per design we close the connection,
            // which cancels the cancellation token and stops the OpenInternalAsync.
            if (cancellationToken.CanBeCanceled)
            {
                // The linked source fires when either the user token or Close cancels, so both
                // stop OpenInternalAsync through one token.
                _cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_cancellationTokenSource.Token, cancellationToken);
            }
            _openTask = OpenInternalAsync(_cancellationTokenSource.Token);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "Task OpenAsync(CancellationToken)", ObjectId, "RETURN_VALUE={0}", _openTask.GetHashCode());
            return _openTask;
        }

        private async Task OpenInternalAsync(CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Connection, nameof(TdConnection), "Task OpenInternalAsync(CancellationToken)", ObjectId);

            try
            {

                Connection temp = await ConnectionFactory.Instance.GetConnectionAsync(this, _connectionString, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                _internalConnection = temp;

                SetCurrentDBIfPasswordOK();
                // Calling SetState could throw an Exception.
                // It is important to close any opened connection in all failure cases.
                // So, it should be taken out from the try block.                

                Exception stateChangeException = AttemptChangeStateToOpen();

                try
                {

                    FireInfoMessageForExpiredPassword();

                    if (_state == ConnectionState.Open && !_internalConnection.HasPasswordExpired)
                    {
                        /* open task begins */
                        // _queryBand and _currentDatabase must be properly set
                        if (_queryBand == null)
                        {
                            _queryBand = (TdQueryBand)_connectionString.QueryBand.Clone();
                        }
                        if (_queryBand.Count > 0)
                        {
                            AssertOnQueryBandSupport(_queryBand);
                            Request request = InternalConnection.GetRequest(_connectionString.EnableUnicodeInternalCommands);
                            try
                            {
                                string queryBandStmt = ModifySqlStatement(_queryBand.QueryBandConnectionStmt);
                                await Task.Factory.FromAsync<string, TeraTypeBase[][], bool>(request.Execute, EndSetQueryband,
                                    queryBandStmt, null, true, null).ConfigureAwait(continueOnCapturedContext: false);
                            }
                            finally { InternalConnection.ReturnRequest(request); }
                        }

                        String databaseName = _connectionString.Database;
                        if (!String.IsNullOrEmpty(databaseName))
                        {
                            TdCommand cmd = CreateCommand();
                            try
                            {
                                cmd.EnableUnicodeEncoding = _connectionString.EnableUnicodeInternalCommands;
                                cmd.CommandText = String.Format(CultureInfo.InvariantCulture,
                                    "DATABASE {0};", UtlSqlParser.NormalizeSqlObjectNames(databaseName));
                                await cmd.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                                _currentDatabase = databaseName;
                                OnInfoMessage(new TdInfoMessageEventArgs(
                                    new TdErrorCollection {
                                        new TdError("TdConnectionChangeDatabase", new object[] { databaseName }) }));
                            }
                            catch (TdException tdEx) when (tdEx.Errors[0].Number == 3802)
                            {
                                // database does not exist
                            }
                            finally { cmd.Dispose(); }
                        }
                    }
                }
                catch
                {
                    CloseInternal();
                    throw;
                }

                _conStrEnforcePersistSecurityInfo = (new TdConnectionStringBuilder(_connectionString.ConnectionString)).EnforcePersistSecurityInfo;

                // if the password and set database are successful, then throws the password exception
                if (stateChangeException != null)
                {
                    throw UtlTrace.TraceException(stateChangeException);
                }
            }
            finally
            {
                // If the open failed before reaching Open, the state is put back to Closed so the
                // connection can be opened again.
                if (State == ConnectionState.Connecting)
                {
                    SetState(ConnectionState.Closed);
                }

                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
                _openTask = null;

                // Cleared last so a new Open cannot start while the token source and task fields
                // are still being reset.
                _openInProgress = 0;

                Logger.Instance?.LogTraceCallReturn(LogComponent.Connection, nameof(TdConnection), "Task OpenInternalAsync(CancellationToken)", ObjectId, "void");
            }
        }
        
        public override void Close()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "void Close()", ObjectId);
            AssertNotDisposed();

            try
            {
                // Cancel the pending async open and wait for it, so CloseInternal does not run
                // while OpenInternalAsync is still assigning _internalConnection.
                _cancellationTokenSource?.Cancel();
                _openTask?.Wait();
            }
            catch(Exception ex) when(ex is AggregateException || ex is ObjectDisposedException || ex is NullReferenceException)
            {
                //Ignore exception if someone already dispose the task & toke source object
            }
            CloseInternal();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "void Close()", ObjectId);
        }

        void EndSetQueryband(IAsyncResult asyncResult)
        {
            TdAsyncResult result = (TdAsyncResult)asyncResult;
            if (result.Exception != null)
            {
                // Rethrows the request's failure with its original stack so the awaiting open sees
                // it.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(result.Exception).Throw();
            }
        }

        private void ChangeDatabaseInternal(String databaseName, long timeOut = -1)
        {
            // A name that is null, empty or all spaces is rejected before any statement is built.
            if (String.IsNullOrEmpty(databaseName?.Trim(' ')))
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("InvalidDatabaseName"), nameof(databaseName)));
            }

            TdCommand cmd = CreateCommand();
            cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "DATABASE {0};", UtlSqlParser.NormalizeSqlObjectNames(databaseName));
            cmd.EnableUnicodeEncoding = _connectionString.EnableUnicodeInternalCommands;
            if (timeOut == 0)
            {
                cmd.CommandTimeout = 0;
            }
            else if (timeOut > cmd.CommandTimeout * 1000L)
            {
                cmd.CommandTimeout = (int)timeOut / 1000;
            }
            cmd.ExecuteNonQuery();
            cmd.Dispose();

            // Recorded only after ExecuteNonQuery succeeds, so a failed change keeps the old name.
            // The session keeps it too, for the next open that takes the session from the pool.
            _currentDatabase = databaseName;
            _internalConnection.SessionContext[WpSessionContext.SessionProperty.CurrentDatabase] = databaseName;
            OnInfoMessage(new TdInfoMessageEventArgs(
                new TdErrorCollection {
                    new TdError("TdConnectionChangeDatabase", new object[] { databaseName }) }));
        }

        private void CloseInternal()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Connection, nameof(TdConnection), "void CloseInternal()", ObjectId);
            // do nothing if already closed
            if (_state == ConnectionState.Closed)
            {
                Logger.Instance?.LogTraceCallReturn(LogComponent.Connection, nameof(TdConnection), "void CloseInternal()", ObjectId, "");
                return;
            }
            // The session is told Close was called before waiting, so an ongoing reconnection can
            // stop early.
            SignalCloseHasBeenCalledEvent(true);
            // waiting for on going reconneciton to finish
            WaitForReconnectionToComplete();

            lock (_stateChangingCallbacks)
            {
                // State-changing callbacks run before the session is returned, while it can still
                // be used.
                OnStateChanging(_state, ConnectionState.Closed, false);

                try
                {
                    if (_state == ConnectionState.Open)
                    {
                        // rollback the transaction if there is any
                        if (_explicitTx != null)
                        {
                            _explicitTx.Rollback(true);
                        }

                        // reset the session context.
                        if (_internalConnection.OwningPool != null &&
                            _queryBand != null && _queryBand.Count > 0 &&
                            _internalConnection.SessionContext[WpSessionContext.DbsFeatures.QueryBanding])
                        {
                            // Null makes ExecuteQueryBandStmt send SET QUERY_BAND = NONE, clearing
                            // the session's band before the pooled session is reused; the support
                            // check is skipped and RNP is turned off.
                            _queryBand = null;
                            ExecuteQueryBandStmt(_queryBand, false, true);
                        }
                    }
                    else if (_state == ConnectionState.Broken)
                    {
                        // in Broken state, there is no need to reset session level attributes.
                        _explicitTx = null;
                        _queryBand = null;
                    }
                }
                finally
                {
                    try
                    {
                        if (_internalConnection != null)
                        {
                            Connection temp = _internalConnection;
                            // Cleared before returning to the pool so this object no longer points
                            // at a session that another connection may take.
                            _internalConnection = null;
                            //return connection back to pool
                            ConnectionFactory.ReturnConnection(temp);
                        }
                    }
                    finally
                    {
                        // set state
                        SetState(ConnectionState.Closed);
                    }
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Connection, nameof(TdConnection), "void CloseInternal()", ObjectId, "");
        }

        /// <summary>
        /// Validate any connection attributes and any prerequisites for trying to open this connection
        /// </summary>
        private void ValidateConnectionInfo()
        {
            AssertNotDisposed();
            if (_state != ConnectionState.Closed)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdConnectionNotInClosedState")));
            }

            if (String.IsNullOrEmpty(_connectionString.ConnectionString))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidConnectionString")));
            }

            // Store the compatibility "Configured Authentication" as the "Original" authentication,
            // even though we might bring it back to JWT because of no other user configured authentication
            _connectionString.OriginalAuthenticationMechanism = _connectionString.AuthenticationMechanism;

            _connectionString.ValidateConnectionAttributes();
        }

        private void SetState(ConnectionState state, bool isRecovery = false)
        {
            ConnectionState originalState = _state;
            _state = state;

            if (isRecovery)
            {
                if (ConnectionState.Connecting == state)
                {
                    // Only a recovery-driven move into Connecting resets the event, so Close waits
                    // for the recovery to finish; every other recovery state (Open or Broken)
                    // releases waiters.
                    _reconnectionStateChangeEvent.Reset();
                }
                else
                {
                    _reconnectionStateChangeEvent.Set();
                }
            }
            StateChangeEventArgs stateChangeEvent = new StateChangeEventArgs(originalState, _state);
            // fires the state change event
            OnStateChange(stateChangeEvent);
        }

        #endregion

        /// <summary>
        /// builds a TdTransaction object with the specified isolation level.
        /// </summary>
        /// <returns></returns>
        public TdTransaction BeginTransaction()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(TdTransaction) + " BeginTransaction()", ObjectId);
            TdTransaction ret = BeginTransaction(_isolationLevel, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(TdTransaction) + " BeginTransaction()", ObjectId, "RETURN_VALUE = {0}", _explicitTx);
            return ret;
        }
        
        /// <summary>
        /// builds a TeradataTransation object with the specified isolation level.
        /// </summary>
        /// <param name="isolationLevel">isolation level</param>
        public TdTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(TdTransaction) + " BeginTransaction(IsolationLevel isolationLevel)", ObjectId, "isolationLevel = {0}", isolationLevel);
            TdTransaction ret = BeginTransaction(isolationLevel, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(TdTransaction) + " BeginTransaction(IsolationLevel iLevel)", ObjectId);
            return ret;
        }

        /// <summary>
        /// Builds a TeradataTransation object in the connection context with the specified query band
        /// </summary>
        public TdTransaction BeginTransaction(TdQueryBand queryBand)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(TdTransaction) + " BeginTransaction(TdQueryBand queryBand)", ObjectId, "queryBand = {0}", queryBand == null ? "null" : queryBand.ToString());
            TdTransaction ret = BeginTransaction(_isolationLevel, queryBand);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(TdTransaction) + " BeginTransaction(TdQueryBand queryBand)", ObjectId);
            return ret;
        }

        /// <summary>
        /// Builds a TeradataTransation object with the specified isolation level and query band
        /// </summary>
        /// <param name="isolationLevel">Isolation level</param>
        /// <param name="queryBand">Query band</param>
        public TdTransaction BeginTransaction(IsolationLevel isolationLevel, TdQueryBand queryBand)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(TdTransaction) + " BeginTransaction(IsolationLevel isolationLevel, TdQueryBand qb)", ObjectId, "isolationLevel = {0}, qb = {1}", isolationLevel, queryBand == null ? "null" : queryBand.ToString());
            AssertNotDisposed();
            AssertOpen();
            AssertIsolationLevel(isolationLevel);
            AssertOnQueryBandSupport(queryBand);
            // Nested transactions are not supported; only one explicit transaction may exist per
            // connection.
            if (_explicitTx != null)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidNestedTransaction")));
            }

            // start a new tx transaction, which is recognized by the Call Level Interface
            _originalQueryBand = null;
            _explicitTx = new TdTransaction(this, isolationLevel, queryBand);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(TdTransaction) + " BeginTransaction(IsolationLevel iLevel, TdQueryBand queryBand)", ObjectId);
            return _explicitTx;
        }

        /// <summary>
        /// Starts a transaction through the base class interface.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Unspecified falls back to the connection's current level.
            if (IsolationLevel.Unspecified != isolationLevel)
            {
                return BeginTransaction(isolationLevel);
            }
            return BeginTransaction();
        }

        #region Create Command

        /// <summary>
        /// Creates a TeradataCommand
        /// </summary>
        public TdCommand CreateCommand()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(TdCommand) + " CreateCommand()", ObjectId);
            AssertNotDisposed();
            // The command is bound to the current explicit transaction, if any.
            TdCommand cmd = new TdCommand(string.Empty, this, _explicitTx);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(TdCommand) + " CreateCommand()", ObjectId, "RETURN_VALUE = {0}", cmd.ObjectId);
            return cmd;
        }

        /// <summary>
        /// Creates a command through the base class interface.
        /// </summary>
        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        /// <summary>
        /// The provider factory of this connection.
        /// </summary>
        protected override DbProviderFactory DbProviderFactory
        {
            get
            {
                return TdFactory.Instance;
            }
        }

        #endregion

        #region Schema

        /// <summary>
        /// This property is used to get the schema of the result.
        /// </summary>
        public override DataTable GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.SchemaCollections, "@" + nameof(TdConnection), nameof(DataTable) + " GetSchema()", ObjectId);
            DataTable ret = GetSchema(DbMetaDataCollectionNames.MetaDataCollections, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.SchemaCollections, nameof(TdConnection), nameof(DataTable) + " GetSchema()", ObjectId);
            return ret;
        }


        /// <summary>
        /// retrieving information from the database
        /// </summary>
        /// <param name="collectionName">schema collection name</param>
        public override DataTable GetSchema(string collectionName)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.SchemaCollections, "@" + nameof(TdConnection), nameof(DataTable) + " GetSchema(String CollectionName)", ObjectId, "collectionName={0}", collectionName);
            DataTable ret = GetSchema(collectionName, null);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.SchemaCollections, nameof(TdConnection), nameof(DataTable) + " GetSchema(String CollectionName)", ObjectId);
            return ret;

        }

        /// <summary>
        /// retrieving information from the database
        /// </summary>
        /// <param name="collectionName">schema collection name</param>
        /// <param name="restrictionValues">conditions</param>
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.SchemaCollections, nameof(TdConnection), nameof(DataTable) + " GetSchema(String collectionName, String[] restrictionValues)", ObjectId, "collectionName = {0} restrictionValues = {1}", collectionName, UtlTrace.ToString(restrictionValues));
            DataTable ret = Teradata.Client.Provider.SchemaFactory.GetSchema(this, collectionName, restrictionValues);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.SchemaCollections, nameof(TdConnection), nameof(DataTable) + " GetSchema(String collectionName, String[] restrictionValues)", ObjectId, "RETURN_VALUE={0}", UtlTrace.ToString(ret));
            return ret;
        }

        #endregion

        #region Query Band

        /// <summary>
        /// Change the query band of this connection within the current transaction.
        /// </summary>
        /// <example>
        /// // begin a transaction and change query band
        ///  TdTransaction transaction = connection.BeginTransaction();
        ///
        ///  // change query band of the session continuously
        ///  TdQueryBand qb1 = new TdQueryBand();
        ///  qb1.Set("b1", "v1");
        ///  connection.ChangeQueryBand(qb1);
        ///  TdQueryBand qb2 = new TdQueryBand();
        ///  qb2.Set("b2", "v2");
        ///  connection.ChangeQueryBand(qb2);
        ///
        ///  transaction.Commit();
        /// </example>
        /// <exception cref="InvalidOperationException"></exception>
        /// <param name="queryBand">the query band to change to</param>
        public void ChangeQueryBand(TdQueryBand queryBand)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "public void ChangeQueryBand(TdQueryBand queryBand)", ObjectId, "queryBand = {0}", queryBand == null ? "null" : queryBand.ToString());

            AssertOpen();

            if (queryBand == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(queryBand)));
            }

            ExecuteQueryBandStmt(queryBand);

            // Save the original querry band if applicable
            if (_queryBand != null && IsInExplicitTx() && _originalQueryBand == null)
            {
                _originalQueryBand = _queryBand;
            }

            // Save new query band now it has been set in database.
            _queryBand = (TdQueryBand)queryBand.Clone();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "public void ChangeQueryBand(TdQueryBand queryBand)", ObjectId);
        }

        /// <summary>
        /// Change the session context If there is no or empty Session-context in ADO.NET connection string.
        /// ADO.NET needs to clear the session context from the database.
        /// null value means that the session context should be reset.
        /// </summary>
        /// <param name="queryBand">connection string session context is ment to be tried</param>
        /// <param name="verifyQueryBandSupport">whether to verify that the target database supports the query banding feature</param>
        /// <param name="internalCommand">whether to run command internal mode which doesn't support RNP</param>
        private void ExecuteQueryBandStmt(TdQueryBand queryBand, bool verifyQueryBandSupport, bool internalCommand)
        {
            if (verifyQueryBandSupport)
            {
                AssertOnQueryBandSupport(queryBand);
            }

            // null value means that the session context should be reset.
            String setQueryBandStmt = (queryBand == null) ? "SET QUERY_BAND = NONE FOR SESSION;" :
                queryBand.QueryBandConnectionStmt;

            Request request = InternalConnection.GetRequest(_connectionString.EnableUnicodeInternalCommands);
            if (internalCommand)
            {
                request.RNPStrategy = ExeContextType.Off;
            }
            try
            {
                request.Execute(ModifySqlStatement(setQueryBandStmt), null, true);
            }
            finally { InternalConnection.ReturnRequest(request); }
        }

        private void ExecuteQueryBandStmt(TdQueryBand queryBand)
        {
            ExecuteQueryBandStmt(queryBand, true, false);
        }

        #endregion

        #region file callback related stuff

        /// <summary>
        /// Open file event args need for file not found RNP scenario
        /// </summary>
        public event TdOpenFileEventHandler OpenFile
        {
            add
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event TdInfoMessageEventHandler add_ExternalFile", ObjectId);

                // Only one handler is allowed; a second add throws until the first is removed.
                if (_openFileEventHasBeenSet)
                {
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandOnlyOneDelegateCanBeRegistered", "ExternalFile")));
                }
                Events.AddHandler(typeof(TdOpenFileEventHandler), value);
                _openFileEventHasBeenSet = true;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event TdInfoMessageEventHandler add_ExternalFile", ObjectId);
            }
            remove
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event TdExternalFileEventHandler remove_ExternalFile", ObjectId);

                // Remove clears the flag even if value is not the handler that was registered.
                if (_openFileEventHasBeenSet)
                {
                    Events.RemoveHandler(typeof(TdOpenFileEventHandler), value);
                    _openFileEventHasBeenSet = false;
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event TdExternalFileEventHandler remove_ExternalFile", ObjectId);
            }
        }

        /// <summary>
        /// CloseFile event
        /// </summary>
        public event TdCloseFileEventHandler CloseFile
        {
            add
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event TdInfoMessageEventHandler add_ExternalFile", ObjectId);

                if (_closeFileEventHasBeenSet)
                {
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandOnlyOneDelegateCanBeRegistered", "ExternalFileReadCompleted")));
                }
                 Events.AddHandler(typeof(TdCloseFileEventHandler), value);

                _closeFileEventHasBeenSet = true;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event TdInfoMessageEventHandler add_ExternalFile", ObjectId);
            }
            remove
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event TdExternalFileEventHandler remove_ExternalFile", ObjectId);

                if (_closeFileEventHasBeenSet)
                {
                    Events.RemoveHandler(typeof(TdCloseFileEventHandler), value);
                    _closeFileEventHasBeenSet = false;
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event TdExternalFileEventHandler remove_ExternalFile", ObjectId);
            }
        }

        /// <summary>
        /// Elicit File Callbacks
        /// </summary>
        class ElicitFileCallbacks : IExternalFile
        {
            TdConnection _parent;
            public ElicitFileCallbacks(TdConnection parent)
            {
                _parent = parent;
            }

            /// <summary>
            ///  Open File
            /// </summary>
            public Stream OpenFile(TdFileEventArgs args)
            {
                TdOpenFileEventHandler tdOpenFileEvent = (TdOpenFileEventHandler)_parent.Events[typeof(TdOpenFileEventHandler)];

                if (tdOpenFileEvent != null)
                {
                    tdOpenFileEvent(_parent, args);
                }
                else
                {
                    throw UtlTrace.TraceException(new TdException("TdCommandNoExternalSourceFileEvent"));
                }

                // A handler that sets no stream is an error, because the upload needs a stream to
                // read.
                if (args.FileStream == null)
                {
                    throw UtlTrace.TraceException(new TdException("TdCommandInvalidExternalFileObject"));
                }

                return args.FileStream;
            }
            /// <summary>
            /// close the file
            /// </summary>
            public void CloseFile(TdFileEventArgs args)
            {
                TdCloseFileEventHandler tdCloseFileEvent = (TdCloseFileEventHandler)_parent.Events[typeof(TdCloseFileEventHandler)];
                try
                {
                    if (tdCloseFileEvent != null)
                    {
                        tdCloseFileEvent(_parent, args);
                    }
                }
                // ignore any exceptions thrown during closing of a file.
                catch (Exception){}
            }
        }
        #endregion

        /// <summary>
        /// This method creates and returns a new object that is a copy of the current instance
        /// </summary>
        object ICloneable.Clone()
        {
            AssertNotDisposed();
            // The clone has the same connection string but is always closed and shares no session,
            // transaction or band.
            return new TdConnection(_connectionString.ConnectionString);
        }

        #region Information messages related stuff

#pragma warning disable CS0108
        /// <summary>
        /// Occurs when the provider sends a warning or an informational message.
        /// </summary>
        [TdCategory("CATEGORY_INFOMESSAGE")]
        [TdDescription("DESCRIPTION_INFOMESSAGE")]
        public event TdInfoMessageEventHandler InfoMessage
        {
            add
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event " + nameof(TdInfoMessageEventHandler) + " add_" + nameof(InfoMessage), ObjectId);
                AssertNotDisposed();
                Events.AddHandler(typeof(TdInfoMessageEventHandler), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event " + nameof(TdInfoMessageEventHandler) + " add_" + nameof(InfoMessage), ObjectId);
            }
            remove
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event " + nameof(TdInfoMessageEventHandler) + " remove_" + nameof(InfoMessage), ObjectId);
                AssertNotDisposed();
                Events.RemoveHandler(typeof(TdInfoMessageEventHandler), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event " + nameof(TdInfoMessageEventHandler) + " add_" + nameof(InfoMessage), ObjectId);
            }
        }
#pragma warning restore CS0108

        /// <summary>
        /// DeviceAuthenticationMessage
        /// </summary>
        [TdCategory("CATEGORY_DEVICEAUTHENTICATIONMESSAGE")]
        [TdDescription("DESCRIPTION_DEVICEAUTHENTICATIONMESSAGE")]
        public event DeviceAuthenticationMessageEventHandler DeviceAuthenticationMessage
        {
            add
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event TdDeviceAuthenticationMessageEventHandler add_" + nameof(DeviceAuthenticationMessage), ObjectId);
                AssertNotDisposed();
                Events.AddHandler(typeof(DeviceAuthenticationMessageEventHandler), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event TdDeviceAuthenticationMessageEventHandler add_" + nameof(DeviceAuthenticationMessage), ObjectId);
            }
            remove
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event TdDeviceAuthenticationMessageEventHandler remove_" + nameof(DeviceAuthenticationMessage), ObjectId);
                AssertNotDisposed();
                Events.RemoveHandler(typeof(DeviceAuthenticationMessageEventHandler), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event TdDeviceAuthenticationMessageEventHandler remove_" + nameof(DeviceAuthenticationMessage), ObjectId);
            }
        }

        /// <summary>
        /// DeviceAuthenticationMessage event
        /// </summary>
        internal void OnDeviceAuthenticationMessage(DeviceAuthenticationMessageEventArgs args)
        {
            DeviceAuthenticationMessageEventHandler handler;
            handler = (DeviceAuthenticationMessageEventHandler)Events[typeof(DeviceAuthenticationMessageEventHandler)];
            handler?.Invoke(this, args);
        }

        /// <summary>
        /// InfoMessage event
        /// </summary>
        internal void OnInfoMessage(TdInfoMessageEventArgs args)
        {
            TdInfoMessageEventHandler handler;
            handler = (TdInfoMessageEventHandler)Events[typeof(TdInfoMessageEventHandler)];

            handler?.Invoke(this, args);
        }

        /// <summary>
        /// check for whether there is a warning message, if there is then fires the connection information event
        /// </summary>
        /// <param name="success">success from the response</param>
        internal void CheckForWarningMessages(PclSuccess success)
        {
            // 0 means no warning and 5527 is ignored; 5526 is also dropped in the default branch;
            // any other code is raised as InfoMessage.
            switch (success.WarningCode)
            {
                case 0:
                case 5527:
                    //ignore: no warning, or a warning already reported through the connection event
                    break;
                default:
                    if (success.WarningCode != 5526)
                    {
                        TdErrorCollection errorCollection = new TdErrorCollection(success);
                        OnInfoMessage(new TdInfoMessageEventArgs(errorCollection));
                    }
                    break;
            }
        }

        #endregion

        #region state change related stuff

        /// <summary>
        /// state change event
        /// </summary>
        [TdCategory("CATEGORY_STATECHANGE")]
        [TdDescription("DESCRIPTION_STATECHANGE")]
        public override event StateChangeEventHandler StateChange
        {
            add
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event StateChangeEventHandler add_" + nameof(StateChange), ObjectId);
                AssertNotDisposed();
                Events.AddHandler(typeof(StateChangeEventHandler), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event StateChangeEventHandler add_" + nameof(StateChange), ObjectId);
            }
            remove
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event StateChangeEventHandler remove_" + nameof(StateChange), ObjectId);
                AssertNotDisposed();
                Events.RemoveHandler(typeof(StateChangeEventHandler), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event StateChangeEventHandler remove_" + nameof(StateChange), ObjectId);
            }
        }

        /// <summary>
        /// On state change event
        /// </summary>
        protected override void OnStateChange(StateChangeEventArgs args)
        {
            StateChangeEventHandler handler;
            handler = (StateChangeEventHandler)Events[typeof(StateChangeEventHandler)];

            handler?.Invoke(this, args);
        }

        /// <summary>
        /// Occurs while a broken connection is being recovered.
        /// </summary>
        public event EventHandler<TdRecoveryEventArgs> RecoverConnection
        {
            add
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event EventHandler<TdRecoveryEventArgs> add_Recovery", ObjectId);
                AssertNotDisposed();
                Events.AddHandler(typeof(EventHandler<TdRecoveryEventArgs>), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event EventHandler<TdRecoveryEventArgs> add_Recovery", ObjectId);
            }
            remove
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event EventHandler<TdRecoveryEventArgs> remove_Recovery", ObjectId);
                AssertNotDisposed();
                Events.RemoveHandler(typeof(EventHandler<TdRecoveryEventArgs>), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event EventHandler<TdRecoveryEventArgs> remove_Recovery", ObjectId);
            }
        }

        /// <summary>
        /// Occurs when a reconnection may be cancelled.
        /// </summary>
        internal event CancelEventHandler CancelReconnectEvent
        {
            add
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event CancelEventHandler add_CancelReconnectEvent", ObjectId);
                AssertNotDisposed();
                Events.AddHandler(typeof(CancelEventHandler), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event TdRecoveryEventHandler add_RecoveryEvent", ObjectId);
            }
            remove
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), "event TdRecoveryEventHandler remove_RecoveryEvent", ObjectId);
                AssertNotDisposed();
                Events.RemoveHandler(typeof(CancelEventHandler), value);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), "event CancelEventHandler remove_CancelReconnectEvent", ObjectId);
            }
        }

        #endregion

        /// <summary>
        /// This property is used to specify which Data Source Provider to use by default.
        /// </summary>
        [SettingsBindable(false)]
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(""),
        TdCategory("CATEGORY_MISC"),
        TdDescription("DESCRIPTION_DATASOURCE"),
        RefreshPropertiesAttribute(RefreshProperties.None),
        ]
        public override string DataSource
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(String) + " get_DataSource()", ObjectId);
                AssertNotDisposed();
                string ret = _connectionString.DataSource;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(String) + " get_DataSource()", ObjectId, "RETURN_VALUE = {0}", _connectionString.DataSource);
                return ret;
            }
        }

        /// <summary>
        /// Gets the server version of the connection
        /// </summary>
        [SettingsBindable(false)]
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)
        ]
        public override string ServerVersion
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(String) + " get_ServerVersion()", ObjectId);
                AssertNotDisposed();

                // Only an open connection reports a version; a session with no reference gives an
                // empty string.
                if (ConnectionState.Open != _state)
                {
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdConnectionNotInOpenState")));
                }
                string serverVersion = string.Empty;
                if (_internalConnection != null)
                {
                    serverVersion = _internalConnection.SessionContext[WpSessionContext.SessionProperty.Version];
                }
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(String) + " get_ServerVersion", ObjectId, "RETURN_VALUE = {0}", serverVersion);
                return serverVersion;
            }
        }

        internal string ProfileName { get { return _connectionString.ProfileName; } }

        /// <summary>
        /// The command timeout defined in the connection string interpreted as seconds.
        /// </summary>
        internal int CommandTimeout { get { return _connectionString.CommandTimeout; } }

        /// <summary>
        /// Isolation level
        /// </summary>
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)
        ]
        public IsolationLevel IsolationLevel
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(IsolationLevel) + " get_SessionIsolationLevel()", ObjectId);
                AssertOpen();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(IsolationLevel) + " get_SessionIsolationLevel()", ObjectId, "RETURN_VALUE = {0}", _isolationLevel);
                return this._isolationLevel;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Connection, nameof(TdConnection), nameof(IsolationLevel) + " set_SessionIsolationLevel()", ObjectId, "value = {0}", value);
                AssertOpen();
                AssertIsolationLevel(value);
                // The level cannot change while a transaction is open; setting the same level is
                // allowed and does nothing.
                if (_explicitTx != null && _isolationLevel != value)
                {
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("CannotChangeIsolationLevelWithinTransaction")));
                }
                //ignore when session mode is ANSI
                if (_internalConnection.SessionContext[WpSessionContext.DbsFeatures.SetIsolationLevel] &&
                    _isolationLevel != value)
                {
                    SetSessionIsolationLevel(value);
                    _isolationLevel = value;
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Connection, nameof(TdConnection), nameof(IsolationLevel) + " set_SessionIsolationLevel()", ObjectId);
            }
        }

        /// <summary>
        /// Query band
        /// </summary>
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)
        ]
        public TdQueryBand QueryBand
        {
            get
            {
                // A copy is returned so the caller cannot change the band recorded for this
                // connection.
                if (_queryBand == null)
                {
                    return null;
                }
                else
                {
                    return (TdQueryBand)_queryBand.Clone();
                }
            }
        }

        private System.Threading.ManualResetEvent _reconnectionStateChangeEvent;

        /// <summary>
        /// Wait until an ongoing reconnection has completed.
        /// </summary>
        /// <returns>true if no reconnection was in progress, false if it had to wait</returns>
        internal bool WaitForReconnectionToComplete()
        {
            // Zero-timeout probe: a signalled event means no reconnection is running, so return at
            // once without blocking; otherwise block until SetState(…, isRecovery: true) sets the
            // event again.
            if (_reconnectionStateChangeEvent.WaitOne(0))
            {
                return true;
            }
            _reconnectionStateChangeEvent.WaitOne();
            return false;
        }

        /// <summary>
        /// Ends the explicit transaction and restores the session isolation level.
        /// </summary>
        internal void EndTransaction()
        {
            EndTransaction(false);
        }

        /// <summary>
        /// Ends the explicit transaction and restores the session isolation level.
        /// </summary>
        /// <param name="isInternal">whether it's an internal call</param>
        internal void EndTransaction(bool isInternal)
        {
            if (_explicitTx != null)
            {
                IsolationLevel txIsolationLevel = _explicitTx.IsolationLevel;
                _explicitTx = null;
                // The session level is reset only when the transaction used a level other than the
                // connection's.
                if (txIsolationLevel != _isolationLevel)
                {
                    SetSessionIsolationLevel(_isolationLevel, isInternal);
                }
            }
        }

        /// <summary>
        /// Prepares a statement for execution, appending COMMIT WORK in ANSI sessions outside a transaction.
        /// </summary>
        internal string ModifySqlStatement(string sql)
        {
            return ModifySqlStatement(sql, true);
        }

        /// <summary>
        /// Prepares a statement for execution, optionally appending COMMIT WORK in ANSI sessions outside a transaction.
        /// </summary>
        internal string ModifySqlStatement(string sql, bool appendCommitWork)
        {
            AssertNotDisposed();
            AssertOpen();
            // In an ANSI session outside an explicit transaction each statement gets COMMIT WORK
            // appended, e.g. "DATABASE x" becomes "DATABASE x;COMMIT WORK".
            if (appendCommitWork && _internalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession] && _explicitTx == null)
            {
                if (sql == null)
                {
                    throw UtlTrace.TraceException(new ArgumentNullException(nameof(sql)));
                }
                StringBuilder statement = new StringBuilder(sql.TrimEnd(' '));
                if (statement.Length == 0)
                {
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(sql), StringTable.Instance.GetString("InvalidSqlStatement", sql)));
                }
                // When the statement ends in a simple comment the separator goes on a new line, so
                // the semicolon and COMMIT WORK are not commented out.
                if (UtlSqlParser.DetectSimpleComment(statement.ToString()))
                {
                    statement.Append("\r;");
                }
                else if (statement[statement.Length - 1] != ';')
                {
                    statement.Append(';');
                }
                // With an expired password COMMIT WORK is left out, but the terminating semicolon
                // is still added.
                if (!_internalConnection.HasPasswordExpired)
                {
                    statement.Append("COMMIT WORK");
                }
                return UtlSqlParser.ReplaceNewLine(statement.ToString());
            }
            return UtlSqlParser.ReplaceNewLine(sql);
        }

        internal Connection InternalConnection
        {
            get
            {
                AssertNotDisposed();
                AssertOpen();
                return _internalConnection;
            }
        }

        internal bool IsValidTx(TdTransaction tx)
        {
            AssertNotDisposed();
            return tx == _explicitTx;
        }

        internal bool IsInExplicitTx()
        {
            AssertNotDisposed();
            return _explicitTx != null;
        }

        /// <summary>
        /// Whether to return X-Views for queries or not.
        /// </summary>
        internal bool XViews
        {
            get
            {
                return _connectionString.USEXViews;
            }
        }

        /// <summary>
        /// Whether to get values from the local catalog for queries contianing DD_XXX tables.
        /// </summary>
        internal bool UseLocalCatalog
        {
            get
            {
                return _connectionString.UseLocalCatalog;
            }
        }

        /// <summary>
        /// set current session isolation level
        /// </summary>
        /// <param name="iLevel">isolation level</param>
        internal void SetSessionIsolationLevel(IsolationLevel iLevel)
        {
            SetSessionIsolationLevel(iLevel, false);
        }

        /// <summary>
        /// set current session isolation level
        /// </summary>
        /// <param name="iLevel">isolation level</param>
        /// <param name="isInternal">whether it's an internal call</param>
        internal void SetSessionIsolationLevel(IsolationLevel iLevel, bool isInternal)
        {
            Request request = InternalConnection.GetRequest();

            // 1001694: don't allow RNP as REWRITE can add too many additional messages that
            // we don't want.
            if (isInternal)
            {
                // RNP is turned off for internal calls.
                request.RNPStrategy = ExeContextType.Off;
            }
            try
            {
                string stmt;
                if (iLevel == IsolationLevel.ReadUncommitted)
                {
                    stmt = "SET SESSION CHARACTERISTICS AS TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;";
                }
                else
                {
                    // if it is not ReadUncommitted other Isolation levels are not supported by Teradata
                    stmt = "SET SESSION CHARACTERISTICS AS TRANSACTION ISOLATION LEVEL SERIALIZABLE;";
                }

                stmt = this.ModifySqlStatement(stmt);
                request.Execute(stmt);
            }
            finally { InternalConnection.ReturnRequest(request); }
        }

        /// <summary>
        /// Update the session context to original if rolled back[session-context is updated during a tx
        /// then]
        /// </summary>
        internal void SetQueryBandToOriginal()
        {
            if (_originalQueryBand != null)
            {
                _queryBand = _originalQueryBand;
                _originalQueryBand = null;
            }
        }

        /// <summary>
        /// Method for call open close file call back function
        /// </summary>
        internal IExternalFile OpenCloseFileCallbacks
        {
            get
            {
                return _openCloseFileCallbacks;
            }
        }

        /// <summary>
        /// Method for call recovery callback function
        /// </summary>
        internal IRecoveryNotification RecoveryCallback
        {
            get
            {
                return _recoveryEventCallback;
            }
        }

        /// <summary>
        /// Should the internal read thread abort processing responses after an exception occurs
        /// and not run to completed until the buffered responses are processed.
        /// </summary>
        internal bool ImmediatelyStopBatchProcessingAfterException
        {
            get
            {
                return _connectionString.ImmediatelyStopBatchProcessingAfterException;
            }
        }

        internal sealed class RecoveryNotification : IRecoveryNotification
        {
            TdConnection _parent;

            public RecoveryNotification(TdConnection parent)
            {
                _parent = parent;
            }

            /// <summary>
            /// Call Recovery Callback function once to get the estimate of max amount of reconnection,
            /// then keep call this function until return 0
            /// </summary>
            /// <param name="recoveryTimeout">
            /// the time passed in is the number of seconds remaining in recovery.
            /// return  the number of seconds allowed for the library to get recovered (between 0
            /// and 120). Return 0 to not continue. Return recoveryTimeout to re-use current time-out.
            /// Return a lesser number to cause a stand-down before the recovery timeout happens.
            /// </param>
            public int GetRecoveryTime(int recoveryTimeout)
            {
                EventHandler<TdRecoveryEventArgs> tdRecoveryEvent = (EventHandler<TdRecoveryEventArgs>)_parent.Events[typeof(EventHandler<TdRecoveryEventArgs>)];
                if (tdRecoveryEvent != null)
                {
                    TdRecoveryEventArgs args = new TdRecoveryEventArgs(recoveryTimeout);
                    tdRecoveryEvent(_parent, args);
                    // The handler may lower the seconds allowed for recovery; 0 stops recovery.
                    return args.RecoveryTimeout;
                }

                // return back recovery timeout
                return recoveryTimeout;
                
            }

            /// <summary>
            /// Once called - set the connection to be in the connecting state 
            /// </summary>
            public void SetConnectionConnectingState()
            {
                SetState(ConnectionState.Connecting);
            }

            /// <summary>
            /// Once called after recovery call set the connection to be in the open state 
            /// </summary>
            public void SetConnectionOpenState()
            {
                SetState(ConnectionState.Open);
            }

            /// <summary>
            /// Once called set the connection to be in the broken state 
            /// </summary>
            public void SetConnectionBrokenState()
            {
                SetState(ConnectionState.Broken);
            }

            /// <summary>
            /// Wait to be signaled when a reconnection is completed. Call to see if a reconnection is in
            /// progress.
            /// </summary>
            /// <returns>
            /// true if a recovery is not in progress.
            /// false if a recovery is in progress and through waiting.
            /// </returns>
            public bool WaitForReconnectionToComplete()
            {
                return _parent.WaitForReconnectionToComplete();
            }

            private void SetState(ConnectionState state)
            {
                try
                {
                    _parent.SetState(state, true);
                }
                catch
                {
                    //
                    // ingore any error during current connection change. 
                    //
                }
            }
        }

        /// <summary>
        /// Add a new state changing event callback that would be called just before
        /// the _state variable is changed to the new state.
        /// This handler will not be called if the value of the new state is the same as the current
        /// state - so adding or removing the handler does not affect anything
        /// </summary>
        /// <param name="value">callback</param>
        /// <param name="priority">0 for high priority, 1 for low priority</param>
        internal void AddStateChangingEvent(EventHandler<StateChangingEventArgs> value, short priority)
        {
            lock (_stateChangingCallbacks)
            {
                // Callbacks can be registered only on an open connection; priority 0 goes first,
                // any other value goes last.
                if (_state == ConnectionState.Open)
                {
                    // add high priority at the beginging
                    if (priority == 0)
                    {
                        _stateChangingCallbacks.Insert(0, new WeakReference(value));
                    }
                    else
                    {
                        _stateChangingCallbacks.Add(new WeakReference(value));
                    }
                }
                else
                {
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdConnectionNotInOpenState")));
                }
            }
        }

        /// <summary>
        /// remove the state changing event delegate if it is valid in the call back list
        /// </summary>
        /// <param name="value">callback</param>
        internal void RemoveStateChangingEvent(EventHandler<StateChangingEventArgs> value)
        {
            lock (_stateChangingCallbacks)
            {
                // remove all the call back and also check all the orphaned call back from other
                // connection and remove it. and also remove the registered event
                for (int i = 0; i < _stateChangingCallbacks.Count; i++)
                {
                    EventHandler<StateChangingEventArgs> target = (EventHandler<StateChangingEventArgs>)_stateChangingCallbacks[i].Target;
                    if (target == null)
                    {
                        // Collected entries are dropped while searching; only the first matching
                        // target and method is removed.
                        _stateChangingCallbacks.RemoveAt(i--);
                    }
                    else if (target.Target == value.Target && target.Method == value.Method)
                    {
                        _stateChangingCallbacks.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Call this method to notify ConnectionState changing callbacks that transform group information
        /// has changed
        /// </summary>
        internal void TransformGroupChanged()
        {
            //
            // All the deltes registered for this event need to be called regardless of the
            // value of resetPrepared parameter because the delegate list is also build upon properties
            // other than the ResetPrepared property
            //
            OnStateChanging(_state, _state, true);
        }

        /// <summary>
        /// loops through the state changing callbacks and calls all the delegates that are not null
        /// </summary>
        private void OnStateChanging(ConnectionState fromState, ConnectionState toState, bool resetPrepared)
        {
            StateChangingEventArgs args = new StateChangingEventArgs(fromState, toState, resetPrepared);

            //
            // Using a weak reference here helps ensure that the method does not go into call back
            // hell if an exception is thrown or one of the callback methods does not remove the itself
            // from the delegate list.
            // Using a strong reference won't work in the weak reference loop stage - by which point the
            // entire delegate parameter set (target,methodname) will not be avaialble anymore
            //
            lock (_stateChangingCallbacks)
            {
                // A snapshot is iterated so a handler that removes itself does not change the list
                // during the loop.
                foreach (WeakReference weakRef in _stateChangingCallbacks.ToArray())
                {
                    EventHandler<StateChangingEventArgs> handler = (EventHandler<StateChangingEventArgs>)weakRef.Target;
                    if (handler != null)
                    {
                        try
                        {
                            handler(this, args);
                        }
                        catch
                        {
                            // Ignore any exceptions here - do not want to be called when this
                            // method is called
                        }
                    }
                }

                // loop through the callbacks and remove callbacks that are orphaned 
                for (int i = 0; i < _stateChangingCallbacks.Count; i++)
                {
                    if ((EventHandler<StateChangingEventArgs>)_stateChangingCallbacks[i].Target == null)
                    {
                        _stateChangingCallbacks.RemoveAt(i--);
                    }
                }
            }            
        }

        internal void SignalCloseHasBeenCalledEvent(bool signalEvent)
        {
            if (_internalConnection != null)
            {
                _internalConnection.SignalCloseHasBeenCalledEvent(signalEvent);
            }
        }
    }
}
