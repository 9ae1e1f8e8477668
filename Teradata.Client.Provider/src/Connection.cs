using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The internal connection a TdConnection holds while it is open: one logged-on session and
    /// the requests run on it. Pooled connections outlive the TdConnection that opened them and
    /// are handed to the next TdConnection with the same connection string.
    /// </summary>
    internal sealed class Connection : IDisposable
    {
        #region Fields

        private static int s_objectId;
        private int _objectId;

        private readonly UtlConnectionString _connectionString;
        private readonly WpSession _session;
        private readonly ConnectionPool _owningPool;
        private readonly RecoveryState _recoveryState;
        private readonly Stack<Request> _freeRequests = new Stack<Request>();
        private bool _modifyUserSuccess;
        private bool _passwordExpired;
        private bool _disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an unopened connection. The connection string is copied, so a later change to
        /// the caller's string does not reach a pooled session.
        /// </summary>
        public Connection(UtlConnectionString connectionString, ConnectionPool owningPool)
        {
            _connectionString = new UtlConnectionString(connectionString.ConnectionString);
            _connectionString.OriginalAuthenticationMechanism = connectionString.OriginalAuthenticationMechanism;
            _owningPool = owningPool;
            _session = new WpSession(_connectionString);
            _recoveryState = new RecoveryState();
            _session.RecoveryCallback = _recoveryState;
            LastUsed = DateTime.UtcNow;
        }

        #endregion

        #region Properties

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

        public WpSessionContext SessionContext
        {
            get { return _session.SessionContext; }
        }

        public bool IsConnected
        {
            get { return !_disposed && _session.IsConnected; }
        }

        /// <summary>
        /// True while a broken session is being reconnected.
        /// </summary>
        public bool IsReconnecting
        {
            get { return _recoveryState.IsReconnecting; }
        }

        public bool HasPasswordExpired
        {
            get { return _passwordExpired; }
        }

        /// <summary>
        /// True when the open changed an expired password to the connection string's new
        /// password.
        /// </summary>
        public bool ModifyUserSuccess
        {
            get { return _modifyUserSuccess; }
        }

        /// <summary>
        /// The recovery notifications of the TdConnection that uses this connection now.
        /// </summary>
        public IRecoveryNotification RecoveryCallback
        {
            get { return _recoveryState.Inner; }
            set { _recoveryState.Inner = value; }
        }

        /// <summary>
        /// The device authentication messages of the TdConnection that uses this connection now.
        /// </summary>
        public DeviceAuthCallback DeviceAuthCallback
        {
            get { return _session.DeviceAuthCallback; }
            set { _session.DeviceAuthCallback = value; }
        }

        /// <summary>
        /// The pool this connection returns to; null when pooling is off.
        /// </summary>
        public ConnectionPool OwningPool
        {
            get { return _owningPool; }
        }

        /// <summary>
        /// When the connection was last opened or returned to its pool.
        /// </summary>
        internal DateTime LastUsed { get; set; }

        internal WpSession Session
        {
            get { return _session; }
        }

        #endregion

        #region Open and close

        /// <summary>
        /// Logs the session on, retrying as the open strategy allows, then changes an expired
        /// password when the connection string gives a new one.
        /// </summary>
        public void Open()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Connection, nameof(Connection), "public void Open()", ObjectId);
            ISession context = ExeContextFactory.GetExeContext(_session, ExeContextType.OpenConnection);
            try
            {
                context.Open(_connectionString.ConnectionTimeoutMilliseconds, _connectionString.Password);
            }
            finally
            {
                DisposeContext(context);
            }
            AfterLogon();
            Logger.Instance?.LogTraceCallReturn(LogComponent.Connection, nameof(Connection), "public void Open()", ObjectId, "void");
        }

        public async Task OpenAsync(CancellationToken cancellationToken)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Connection, nameof(Connection), "public Task OpenAsync(CancellationToken)", ObjectId);
            ISession context = ExeContextFactory.GetExeContext(_session, ExeContextType.OpenConnection);
            try
            {
                await Task.Factory.FromAsync(
                    (callback, state) => context.BeginOpen(_connectionString.ConnectionTimeoutMilliseconds, _connectionString.Password, cancellationToken, callback, state),
                    context.EndOpen,
                    null).ConfigureAwait(false);
            }
            finally
            {
                DisposeContext(context);
            }
            AfterLogon();
            Logger.Instance?.LogTraceCallReturn(LogComponent.Connection, nameof(Connection), "public Task OpenAsync(CancellationToken)", ObjectId, "void");
        }

        private void DisposeContext(ISession context)
        {
            if (!ReferenceEquals(context, _session))
            {
                (context as IDisposable)?.Dispose();
            }
        }

        private void AfterLogon()
        {
            _passwordExpired = _session.HasPasswordExpired;
            _modifyUserSuccess = false;
            LastUsed = DateTime.UtcNow;

            if (_passwordExpired && !string.IsNullOrEmpty(_connectionString.NewPassword))
            {
                ModifyPassword();
            }
        }

        /// <summary>
        /// Replaces the expired password of the logged-on user by the new password of the
        /// connection string. Neither can be a parameter of MODIFY USER, so both are written as
        /// quoted names.
        /// </summary>
        private void ModifyPassword()
        {
            Request request = GetRequest(_connectionString.EnableUnicodeInternalCommands);
            try
            {
                request.RNPStrategy = ExeContextType.Off;
                request.Execute(string.Format(CultureInfo.InvariantCulture, "MODIFY USER {0} AS PASSWORD = {1};",
                    QuoteName(_connectionString.UserId), QuoteName(_connectionString.NewPassword)));
                _passwordExpired = false;
                _modifyUserSuccess = true;
            }
            finally
            {
                ReturnRequest(request);
            }
        }

        private static string QuoteName(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Logs the session off and releases it.
        /// </summary>
        public void Close()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Connection, nameof(Connection), "public void Close()", ObjectId);
            lock (_freeRequests)
            {
                _freeRequests.Clear();
            }
            _session.Logoff();
            Dispose();
            Logger.Instance?.LogTraceCallReturn(LogComponent.Connection, nameof(Connection), "public void Close()", ObjectId, "void");
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                _session.Dispose();
            }
        }

        /// <summary>
        /// Tells the session that the owner is closing (true), so a reconnect wait stops, or that
        /// a new owner uses it (false).
        /// </summary>
        public void SignalCloseHasBeenCalledEvent(bool signalEvent)
        {
            if (!_disposed)
            {
                _session.SignalCancelReconnect(signalEvent);
            }
        }

        #endregion

        #region Requests

        public Request GetRequest()
        {
            return GetRequest(false, null);
        }

        public Request GetRequest(bool enableUnicodeEncoding)
        {
            return GetRequest(enableUnicodeEncoding, null);
        }

        /// <summary>
        /// A closed request of this connection is reused when one is free; otherwise a new one is
        /// made.
        /// </summary>
        public Request GetRequest(bool enableUnicodeEncoding, IExternalFile externalFile)
        {
            Request request = null;
            lock (_freeRequests)
            {
                if (_freeRequests.Count > 0)
                {
                    request = _freeRequests.Pop();
                }
            }

            if (request == null)
            {
                return new Request(_session, enableUnicodeEncoding, externalFile);
            }

            request.Initialize();
            request.UnicodeEncoding = enableUnicodeEncoding;
            request.ExternalFile = externalFile;
            return request;
        }

        /// <summary>
        /// Closes the request (cancelling a response the server still holds) and keeps it for
        /// reuse. A request that cannot be closed is dropped.
        /// </summary>
        public void ReturnRequest(Request request)
        {
            if (request == null)
            {
                return;
            }

            try
            {
                request.Close();
            }
            catch (TdException e)
            {
                UtlTrace.TraceException(LogComponent.Connection, e);
                return;
            }
            catch (InvalidOperationException e)
            {
                UtlTrace.TraceException(LogComponent.Connection, e);
                return;
            }

            if (request.State == RequestState.Closed && !_disposed)
            {
                lock (_freeRequests)
                {
                    _freeRequests.Push(request);
                }
            }
        }

        #endregion

        #region RecoveryState

        /// <summary>
        /// Sits between the session and the owner's recovery notifications: it records whether a
        /// reconnect is running and forwards every call to the current owner, if any.
        /// </summary>
        private sealed class RecoveryState : IRecoveryNotification
        {
            private volatile bool _reconnecting;

            public IRecoveryNotification Inner { get; set; }

            public bool IsReconnecting
            {
                get { return _reconnecting; }
            }

            public int GetRecoveryTime(int recoveryTimeout)
            {
                IRecoveryNotification inner = Inner;
                return inner != null ? inner.GetRecoveryTime(recoveryTimeout) : recoveryTimeout;
            }

            public void SetConnectionConnectingState()
            {
                _reconnecting = true;
                Inner?.SetConnectionConnectingState();
            }

            public void SetConnectionOpenState()
            {
                _reconnecting = false;
                Inner?.SetConnectionOpenState();
            }

            public void SetConnectionBrokenState()
            {
                _reconnecting = false;
                Inner?.SetConnectionBrokenState();
            }

            public bool WaitForReconnectionToComplete()
            {
                IRecoveryNotification inner = Inner;
                return inner == null || inner.WaitForReconnectionToComplete();
            }
        }

        #endregion
    }
}
