using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Hands out internal connections. With Connection Pooling on (the default), connections
    /// are pooled by connection string: a returned connection stays logged on and is given to
    /// the next open with the same string. Max Pool Size bounds the connections of one pool
    /// (an open waits up to the connection timeout for one to come back), Min Pool Size keeps
    /// that many logged on, and Connection Pooling Timeout (seconds, 0 = no limit) ends
    /// connections idle longer than that, down to Min Pool Size.
    /// </summary>
    internal sealed class ConnectionFactory
    {
        private static readonly ConnectionFactory s_instance = new ConnectionFactory();

        private readonly Dictionary<string, ConnectionPool> _pools = new Dictionary<string, ConnectionPool>(StringComparer.Ordinal);

        private ConnectionFactory()
        {
        }

        public static ConnectionFactory Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Returns an open connection for the owner: a pooled one when one is free, otherwise a
        /// newly logged-on one.
        /// </summary>
        public Connection GetConnection(TdConnection owner, UtlConnectionString connectionString)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Connection, nameof(ConnectionFactory), "public Connection GetConnection(TdConnection owner, UtlConnectionString connectionString)", 0);
            Connection connection;
            if (!connectionString.ConnectionPooling)
            {
                connection = new Connection(connectionString, null);
                PrepareForOwner(connection, owner);
                try
                {
                    connection.Open();
                }
                catch
                {
                    connection.Dispose();
                    throw;
                }
            }
            else
            {
                connection = GetPool(connectionString).GetConnection(connectionString, owner);
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Connection, nameof(ConnectionFactory), "public Connection GetConnection(TdConnection owner, UtlConnectionString connectionString)", 0, "RETURN_VALUE = {0}", connection.ObjectId);
            return connection;
        }

        public async Task<Connection> GetConnectionAsync(TdConnection owner, UtlConnectionString connectionString, CancellationToken cancellationToken)
        {
            Connection connection;
            if (!connectionString.ConnectionPooling)
            {
                connection = new Connection(connectionString, null);
                PrepareForOwner(connection, owner);
                try
                {
                    await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                }
                catch
                {
                    connection.Dispose();
                    throw;
                }
            }
            else
            {
                connection = await GetPool(connectionString).GetConnectionAsync(connectionString, owner, cancellationToken).ConfigureAwait(false);
            }

            return connection;
        }

        /// <summary>
        /// Gives the connection back: to its pool when it is pooled and still logged on with a
        /// valid password, otherwise it is logged off.
        /// </summary>
        public static void ReturnConnection(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            connection.RecoveryCallback = null;
            connection.DeviceAuthCallback = null;
            ConnectionPool pool = connection.OwningPool;
            if (pool != null)
            {
                pool.ReturnConnection(connection);
            }
            else
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Points the connection's notifications at the TdConnection that is to use it.
        /// </summary>
        internal static void PrepareForOwner(Connection connection, TdConnection owner)
        {
            connection.SignalCloseHasBeenCalledEvent(false);
            if (owner != null)
            {
                connection.RecoveryCallback = owner.RecoveryCallback;
                connection.DeviceAuthCallback = owner.OnDeviceAuthenticationMessage;
            }
        }

        private ConnectionPool GetPool(UtlConnectionString connectionString)
        {
            string key = connectionString.ConnectionString;
            lock (_pools)
            {
                ConnectionPool pool;
                if (!_pools.TryGetValue(key, out pool))
                {
                    pool = new ConnectionPool(connectionString.MinPoolSize, connectionString.MaxPoolSize,
                        connectionString.ConnectionPoolingTimeout, connectionString.ConnectionTimeoutMilliseconds);
                    _pools.Add(key, pool);
                }
                return pool;
            }
        }
    }

    /// <summary>
    /// The connections of one connection string. A slot semaphore counts the connections in
    /// use against Max Pool Size; idle connections hold no slot. A new connection is made only
    /// when no idle one is left, so the pool never owns more than Max Pool Size connections.
    /// </summary>
    internal sealed class ConnectionPool
    {
        private readonly int _minPoolSize;
        private readonly int _maxPoolSize;
        private readonly TimeSpan _idleTimeout;
        private readonly int _waitTimeout;
        private readonly UtlSemaphore _slots;
        private readonly LinkedList<Connection> _idle = new LinkedList<Connection>();
        private int _count;
        private int _filling;

        public ConnectionPool(int minPoolSize, int maxPoolSize, int idleTimeoutSeconds, int waitTimeoutMilliseconds)
        {
            _maxPoolSize = Math.Max(1, maxPoolSize);
            _minPoolSize = Math.Min(Math.Max(0, minPoolSize), _maxPoolSize);
            _idleTimeout = idleTimeoutSeconds > 0 ? TimeSpan.FromSeconds(idleTimeoutSeconds) : TimeSpan.Zero;
            _waitTimeout = waitTimeoutMilliseconds > 0 ? waitTimeoutMilliseconds : -1;
            _slots = new UtlSemaphore((uint)_maxPoolSize, (uint)_maxPoolSize);
        }

        /// <summary>
        /// Number of connections the pool owns, idle or in use.
        /// </summary>
        public int Count
        {
            get { return Volatile.Read(ref _count); }
        }

        public Connection GetConnection(UtlConnectionString connectionString, TdConnection owner)
        {
            if (!_slots.Wait(_waitTimeout))
            {
                throw UtlTrace.TraceException(new TdException("TdConnectionTimeout"));
            }

            Connection connection = TakeIdle();
            if (connection != null)
            {
                ConnectionFactory.PrepareForOwner(connection, owner);
                return connection;
            }

            connection = new Connection(connectionString, this);
            ConnectionFactory.PrepareForOwner(connection, owner);
            Interlocked.Increment(ref _count);
            try
            {
                connection.Open();
            }
            catch
            {
                Discard(connection);
                throw;
            }
            FillToMinimum(connectionString);
            return connection;
        }

        public async Task<Connection> GetConnectionAsync(UtlConnectionString connectionString, TdConnection owner, CancellationToken cancellationToken)
        {
            // The slot wait blocks, so it runs off the caller's thread.
            bool gotSlot = _slots.Wait(0) || await Task.Run(() => _slots.Wait(_waitTimeout), cancellationToken).ConfigureAwait(false);
            if (!gotSlot)
            {
                throw UtlTrace.TraceException(new TdException("TdConnectionTimeout"));
            }

            Connection connection = TakeIdle();
            if (connection != null)
            {
                ConnectionFactory.PrepareForOwner(connection, owner);
                return connection;
            }

            connection = new Connection(connectionString, this);
            ConnectionFactory.PrepareForOwner(connection, owner);
            Interlocked.Increment(ref _count);
            try
            {
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
            }
            catch
            {
                Discard(connection);
                throw;
            }
            FillToMinimum(connectionString);
            return connection;
        }

        /// <summary>
        /// Keeps a logged-on connection for reuse; any other is logged off. Either way its slot
        /// is freed.
        /// </summary>
        public void ReturnConnection(Connection connection)
        {
            try
            {
                if (connection.IsConnected && !connection.HasPasswordExpired)
                {
                    connection.LastUsed = DateTime.UtcNow;
                    lock (_idle)
                    {
                        _idle.AddFirst(connection);
                    }
                }
                else
                {
                    CloseConnection(connection);
                }
            }
            finally
            {
                if (!_slots.Release())
                {
                    UtlTrace.TraceException(LogComponent.Connection, new TdException("SemaphoreReleaseFailed"));
                }
            }
            PruneIdle();
        }

        /// <summary>
        /// The most recently used idle connection that is still logged on and not past the idle
        /// timeout; the others met on the way are logged off.
        /// </summary>
        private Connection TakeIdle()
        {
            while (true)
            {
                Connection connection;
                lock (_idle)
                {
                    if (_idle.Count == 0)
                    {
                        return null;
                    }
                    connection = _idle.First.Value;
                    _idle.RemoveFirst();
                }

                if (connection.IsConnected && !IsExpired(connection))
                {
                    return connection;
                }
                CloseConnection(connection);
            }
        }

        /// <summary>
        /// Logs on connections in the background until the pool holds Min Pool Size of them.
        /// </summary>
        private void FillToMinimum(UtlConnectionString connectionString)
        {
            if (Count >= _minPoolSize || Interlocked.CompareExchange(ref _filling, 1, 0) != 0)
            {
                return;
            }

            UtlConnectionString copy = new UtlConnectionString(connectionString.ConnectionString);
            copy.OriginalAuthenticationMechanism = connectionString.OriginalAuthenticationMechanism;
            Task.Run(() =>
            {
                try
                {
                    while (Count < _minPoolSize && _slots.Wait(0))
                    {
                        Connection connection = new Connection(copy, this);
                        Interlocked.Increment(ref _count);
                        try
                        {
                            connection.Open();
                        }
                        catch (Exception e)
                        {
                            UtlTrace.TraceException(LogComponent.Connection, e);
                            Discard(connection);
                            break;
                        }
                        ReturnConnection(connection);
                    }
                }
                finally
                {
                    Volatile.Write(ref _filling, 0);
                }
            });
        }

        /// <summary>
        /// Logs off idle connections that passed the idle timeout, keeping Min Pool Size.
        /// </summary>
        private void PruneIdle()
        {
            if (_idleTimeout == TimeSpan.Zero)
            {
                return;
            }

            List<Connection> expired = new List<Connection>();
            lock (_idle)
            {
                LinkedListNode<Connection> node = _idle.Last;
                while (node != null && Count - expired.Count > _minPoolSize)
                {
                    LinkedListNode<Connection> previous = node.Previous;
                    if (DateTime.UtcNow - node.Value.LastUsed > _idleTimeout)
                    {
                        expired.Add(node.Value);
                        _idle.Remove(node);
                    }
                    node = previous;
                }
            }

            foreach (Connection connection in expired)
            {
                CloseConnection(connection);
            }
        }

        private bool IsExpired(Connection connection)
        {
            return _idleTimeout != TimeSpan.Zero && Count > _minPoolSize &&
                   DateTime.UtcNow - connection.LastUsed > _idleTimeout;
        }

        /// <summary>
        /// Logs a connection off and removes it from the pool's count.
        /// </summary>
        private void CloseConnection(Connection connection)
        {
            Interlocked.Decrement(ref _count);
            connection.Close();
        }

        /// <summary>
        /// Drops a connection whose open failed and frees the slot it was made in.
        /// </summary>
        private void Discard(Connection connection)
        {
            Interlocked.Decrement(ref _count);
            connection.Dispose();
            _slots.Release();
        }
    }
}
