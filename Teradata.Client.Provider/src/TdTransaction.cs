using System;
using System.Data;
using System.Data.Common;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents an explicit transaction of a <see cref="TdConnection"/>. It is created by
    /// <see cref="TdConnection.BeginTransaction()"/> and ended by <see cref="Commit"/>,
    /// <see cref="Rollback()"/> or <see cref="Dispose(bool)"/>, which rolls back a transaction
    /// still open.
    /// </summary>
    /// <remarks>
    /// <para>In a Teradata mode session the transaction is opened with BT and closed with ET or
    /// ROLLBACK WORK. In an ANSI mode session every request already runs in a transaction, so
    /// nothing is sent at the start and the transaction is closed with COMMIT WORK or
    /// ROLLBACK WORK; while it is open the connection does not append COMMIT WORK to the
    /// statements it sends.</para>
    /// <para>An isolation level other than the connection's is set for the session before the
    /// transaction starts and the connection's level is set back when it ends. A query band
    /// given to BeginTransaction is set FOR TRANSACTION right after the start.</para>
    /// </remarks>
    public sealed class TdTransaction : DbTransaction
    {
        private const string BeginTeradataTransactionStmt = "BT;";
        private const string EndTeradataTransactionStmt = "ET;";
        private const string CommitAnsiTransactionStmt = "COMMIT WORK;";
        private const string RollbackTransactionStmt = "ROLLBACK WORK;";

        private static int s_objectId;
        private int _objectId;

        // null once the transaction has been committed or rolled back
        private TdConnection _connection;
        private readonly IsolationLevel _isolationLevel;
        private readonly TdQueryBand _queryBand;
        private bool _disposed;

        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// Starts the transaction on the session of the connection. Only TdConnection creates
        /// transactions, after it has checked the level and the query band.
        /// </summary>
        internal TdTransaction(TdConnection connection, IsolationLevel isolationLevel, TdQueryBand queryBand)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Transaction, nameof(TdTransaction), "TdTransaction(TdConnection connection, IsolationLevel isolationLevel, TdQueryBand queryBand)", ObjectId, "isolationLevel = {0}, queryBand = {1}", isolationLevel, queryBand == null ? "null" : queryBand.ToString());

            _connection = connection;
            _isolationLevel = isolationLevel;
            // A copy, so a later change of the caller's band does not change what a restart sends.
            _queryBand = TdQueryBand.IsNullOrEmpty(queryBand) ? null : (TdQueryBand)queryBand.Clone();

            // The session level can only change outside a transaction, so it is set first.
            if (isolationLevel != connection.IsolationLevel)
            {
                connection.SetSessionIsolationLevel(isolationLevel);
            }

            try
            {
                StartTransaction(connection);
            }
            catch
            {
                // The transaction never started: the session goes back to the connection's level.
                if (isolationLevel != connection.IsolationLevel)
                {
                    connection.SetSessionIsolationLevel(connection.IsolationLevel);
                }
                _connection = null;
                throw;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Transaction, nameof(TdTransaction), "TdTransaction(TdConnection connection, IsolationLevel isolationLevel, TdQueryBand queryBand)", ObjectId, string.Empty);
        }

        #region Public members

        /// <summary>
        /// The connection of the transaction, or null once it has been committed or rolled back.
        /// </summary>
        public new TdConnection Connection
        {
            get
            {
                return _connection;
            }
        }

        /// <summary>
        /// The connection of the transaction through the base class.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get
            {
                return _connection;
            }
        }

        /// <summary>
        /// The isolation level the transaction runs with.
        /// </summary>
        public override IsolationLevel IsolationLevel
        {
            get
            {
                AssertNotDisposed();
                return _isolationLevel;
            }
        }

        /// <summary>
        /// The query band set for the transaction, or null.
        /// </summary>
        public TdQueryBand QueryBand
        {
            get
            {
                return _queryBand == null ? null : (TdQueryBand)_queryBand.Clone();
            }
        }

        /// <summary>
        /// Commits the transaction: ET in a Teradata mode session, COMMIT WORK in an ANSI one.
        /// </summary>
        public override void Commit()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Transaction, nameof(TdTransaction), "void Commit()", ObjectId);
            AssertNotDisposed();
            AssertNotCompleted();

            string stmt = IsAnsiSession(_connection) ? CommitAnsiTransactionStmt : EndTeradataTransactionStmt;
            EndTransaction(stmt, false, false);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Transaction, nameof(TdTransaction), "void Commit()", ObjectId);
        }

        /// <summary>
        /// Rolls the transaction back with ROLLBACK WORK. A query band the connection changed
        /// during the transaction is undone by the database, so the connection takes back the
        /// band it had before.
        /// </summary>
        public override void Rollback()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Transaction, nameof(TdTransaction), "void Rollback()", ObjectId);
            Rollback(false);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Transaction, nameof(TdTransaction), "void Rollback()", ObjectId);
        }

        #endregion

        #region Internal members

        /// <summary>
        /// Rolls the transaction back.
        /// </summary>
        /// <param name="isInternal">true when the connection rolls back on its own (Close,
        /// Dispose); the requests then run without reconnect-and-redrive.</param>
        internal void Rollback(bool isInternal)
        {
            AssertNotDisposed();
            AssertNotCompleted();
            EndTransaction(RollbackTransactionStmt, isInternal, true);
        }

        /// <summary>
        /// True once the transaction has been disposed.
        /// </summary>
        internal bool IsDisposed()
        {
            return _disposed;
        }

        /// <summary>
        /// Called after a request failed with an error that made the database roll the
        /// transaction back. In a Teradata mode session the transaction is over, so it is opened
        /// again with BT and its query band; in an ANSI mode session the next request opens a new
        /// one, which gets the query band again. The session query band the database rolled back
        /// is taken back by the connection as well.
        /// </summary>
        internal void ReStartTransaction(TdConnection connection)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Transaction, nameof(TdTransaction), "void ReStartTransaction(TdConnection connection)", ObjectId);

            // Only the open transaction of this connection is restarted.
            if (!_disposed && _connection != null && connection == _connection && connection.IsValidTx(this))
            {
                connection.SetQueryBandToOriginal();
                StartTransaction(connection);
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Transaction, nameof(TdTransaction), "void ReStartTransaction(TdConnection connection)", ObjectId, string.Empty);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Rolls back the transaction if it is still open and the connection is open.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Transaction, nameof(TdTransaction), "void Dispose(Boolean disposing)", ObjectId, "disposing = {0}", disposing);
            try
            {
                if (disposing && !_disposed && _connection != null && _connection.State == ConnectionState.Open)
                {
                    Rollback(true);
                }
            }
            finally
            {
                _connection = null;
                _disposed = true;
                base.Dispose(disposing);
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Transaction, nameof(TdTransaction), "void Dispose(Boolean disposing)", ObjectId, string.Empty);
        }

        #endregion

        #region Private helpers

        private static bool IsAnsiSession(TdConnection connection)
        {
            return connection.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession];
        }

        /// <summary>
        /// BT in a Teradata mode session, then the transaction query band if there is one.
        /// </summary>
        private void StartTransaction(TdConnection connection)
        {
            if (!IsAnsiSession(connection))
            {
                ExecuteStatement(connection, BeginTeradataTransactionStmt, false);
            }

            if (_queryBand != null)
            {
                ExecuteStatement(connection, _queryBand.QueryBandTransactionStmt, false);
            }
        }

        /// <summary>
        /// Sends the statement that ends the transaction. The transaction is over afterwards even
        /// when the statement fails, because a failed ET, COMMIT or ROLLBACK leaves the database
        /// with the transaction rolled back.
        /// </summary>
        private void EndTransaction(string stmt, bool isInternal, bool rolledBack)
        {
            TdConnection connection = _connection;
            try
            {
                ExecuteStatement(connection, stmt, isInternal);
            }
            catch (TdException e) when (rolledBack && e.Errors.Count > 0 && e.Errors[0].Number == (int)TeradataErrors.UserGeneratedAbort)
            {
                // The database answers a rollback with the failure that reports the abort it
                // asked for.
            }
            finally
            {
                _connection = null;
                if (rolledBack)
                {
                    connection.SetQueryBandToOriginal();
                }
                connection.EndTransaction(isInternal);
            }
        }

        /// <summary>
        /// Runs one statement on a request of the connection's session. The text is sent as
        /// given: COMMIT WORK must not be appended to statements of the transaction.
        /// </summary>
        private void ExecuteStatement(TdConnection connection, string stmt, bool isInternal)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Transaction, nameof(TdTransaction), "void ExecuteStatement(TdConnection connection, String stmt, Boolean isInternal)", ObjectId, "stmt = {0}", stmt);

            Request request = connection.InternalConnection.GetRequest();
            if (isInternal)
            {
                request.RNPStrategy = ExeContextType.Off;
            }
            try
            {
                request.Execute(stmt);
            }
            finally
            {
                connection.InternalConnection.ReturnRequest(request);
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Transaction, nameof(TdTransaction), "void ExecuteStatement(TdConnection connection, String stmt, Boolean isInternal)", ObjectId, string.Empty);
        }

        private void AssertNotDisposed()
        {
            if (_disposed)
            {
                throw UtlTrace.TraceException(new ObjectDisposedException(nameof(TdTransaction), StringTable.Instance.GetString("TdTransactionIsDisposed")));
            }
        }

        private void AssertNotCompleted()
        {
            // After Commit or Rollback the transaction has no connection any more.
            if (_connection == null)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidTdConnection")));
            }
        }

        #endregion
    }
}
