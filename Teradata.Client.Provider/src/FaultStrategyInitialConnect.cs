using System.Collections.Generic;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Defines a strategy for determining if Fault Tolerance retry or reconnect is possible before logon is sent
    /// </summary>
    internal class FaultStrategyInitialConnect : FaultStrategyBase
    {
        /// <summary>
        /// _errorTable is used to build all tables and should determine if we support failover AFTER logon is sent
        /// Failover support after the session is established is NOT determined by the error table as the failover
        /// semantics are different.
        /// </summary>
        private static readonly Dictionary<int, bool> _errorTable = new Dictionary<int, bool>() {
            {ProviderErrors.ConnectionTimeout,			false},
            {ProviderErrors.CopNodesDown,				true},
            {ProviderErrors.SendError,					false},
            {ProviderErrors.PostSendError,				false},
            {ProviderErrors.BeginSendError,				false},
            {ProviderErrors.ReceiveError,				true},
            {ProviderErrors.PostReceiveError,			true},
            {ProviderErrors.BeginReceiveError,			false},
            {ProviderErrors.MessageTruncation,			true},
        };

        /// <summary>
        /// The table is static and shared by every instance. It must not be modified through this
        /// property.
        /// </summary>
        public override Dictionary<int,bool> ErrorTable { get { return _errorTable; } }
    }

    /// <summary>
    /// A fault handling strategy for dual port connections that allows fallback to alternate port. 
    /// </summary>
    internal class FaultStrategyInitialConnectDualPort : FaultStrategyBase
    {
        /// <summary>
        /// _errorTable is used to build all tables and should determine if we support failover AFTER logon is sent
        /// Failover support after the session is established is NOT determined by the error table as the failover
        /// semantics are different.
        /// </summary>
        private static readonly Dictionary<int, bool> _errorTable = new Dictionary<int, bool>() {
            {ProviderErrors.ConnectionTimeout,			false},
            {ProviderErrors.CopNodesDown,				true},
            {ProviderErrors.SendError,					false},
            {ProviderErrors.PostSendError,				false},
            {ProviderErrors.BeginSendError,				false},
            {ProviderErrors.ReceiveError,				true},
            {ProviderErrors.PostReceiveError,			true},
            {ProviderErrors.BeginReceiveError,			false},
            {ProviderErrors.MessageTruncation,			true},
            {ProviderErrors.TlsHandshake,               true},
            {ProviderErrors.WebSocketHandshake,         true},
            {8059,                                      true},
            {ProviderErrors.EnforceUnencryptedPort,     true},
            {ProviderErrors.EnforceTlsPort,             true},
        };

        public override Dictionary<int, bool> ErrorTable { get { return _errorTable; } }


        private bool _doNotUseHttps;

        private bool _doNotUseUnencrypted;

        /// <summary>
        /// This is stateful. The first port-related error marks the other port family as the one to
        /// try next. If the next error points back at the family already ruled out, both ports have
        /// failed, so no further retry is allowed.
        /// </summary>
        public override bool IsRetryable(int error)
        {
            bool isHttpsError = (
                error == ProviderErrors.TlsHandshake ||
                error == ProviderErrors.WebSocketHandshake ||
                error == ProviderErrors.EnforceUnencryptedPort);
                
            bool isUnencryptedError = (
                error == 8059 ||
                error == ProviderErrors.EnforceTlsPort);
                
            // Example: a TlsHandshake error sets _doNotUseHttps. If the next error is 8059, it is
            // an unencrypted-family error while HTTPS is barred, so the result is false.
            if ((_doNotUseUnencrypted && isHttpsError) ||
                (_doNotUseHttps && isUnencryptedError))
            {
                return false;
            }
            
            // Both flags are overwritten on every call. A non-port error therefore clears any
            // earlier port decision.
            _doNotUseHttps = isHttpsError;
            _doNotUseUnencrypted = isUnencryptedError;
            
            return base.IsRetryable(error);
        }

        /// <summary>
        /// The port-switch errors retry at once on the alternate port. All other errors keep the
        /// base behaviour of waiting first.
        /// </summary>
        public override bool MustWaitBeforeRetrying(int error)
        {
            // No need to wait since we already tried both ports
            return !(error == ProviderErrors.TlsHandshake ||
                     error == ProviderErrors.WebSocketHandshake ||
                     error == 8059 ||
                     error == ProviderErrors.EnforceUnencryptedPort ||
                     error == ProviderErrors.EnforceTlsPort);
        }
        
        /// <summary>
        /// This must run before each new connection attempt. Otherwise flags left over from an
        /// earlier attempt would block fallback at once.
        /// </summary>
        public override void Reset()
        {
            _doNotUseHttps = false;
            _doNotUseUnencrypted = false;
        }
    }

    /// <summary>
    /// Defines a strategy for determining if Fault Tolerance retry or reconnect is possible after logon. Used by 
    /// all protocols other than BYNET socket messaging as it supports reconnect after failure. There is no point in
    /// doing a 2-Phase retry as this just wastes time. If the failure impacts more than one node, fault tolerance kicks
    /// in and retries connection. If only a single node was impacted we should reconnect immediately rather than
    /// fail. This is most common in TCP connections where a VIP manages which RestJett node we connect to. If that
    /// node fails, we get connection reset, which causes only one connection to fail and thus we restart
    /// This is also used by the cloud
    /// </summary>
    internal class FaultStrategyReconnect : FaultStrategyBase
    {
        /// <summary>
        /// _errorTable is used to build all tables and should determine if we support failover AFTER logon is sent
        /// Failover support after the session is established is NOT determined by the error table as the failover
        /// semantics are different.
        /// </summary>
        private static readonly Dictionary<int, bool> _errorTable = new Dictionary<int, bool>() {
            {ProviderErrors.ConnectionTimeout,			true},
            {ProviderErrors.CopNodesDown,				true},
            {ProviderErrors.SendError,					false},
            {ProviderErrors.PostSendError,				true},
            {ProviderErrors.BeginSendError,				false},
            {ProviderErrors.ReceiveError,				true},
            {ProviderErrors.BeginReceiveError,			false},
            {ProviderErrors.MessageTruncation,			true},
            {ProviderErrors.PostReceiveError,			false},
            {ProviderErrors.SocketLostConnection,       true},
        };

        public override Dictionary<int, bool> ErrorTable { get { return _errorTable; } }

        /// <summary>
        /// Redrive membership is checked separately from ErrorTable. An error can be a redrive
        /// error without being retryable, and the reverse.
        /// </summary>
        private static readonly List<int> _redriveErrorTable = new List<int> {
            ProviderErrors.RedriveResubmit,
            ProviderErrors.RedriveAndElicitResponse,
            ProviderErrors.RedriveElicitData,
            9618,
            9616,
            2828,
            9617,
            2826,
            9615,
            2825,
        };

        /// <summary>
        /// Returns true if the error is an error that requires redrive, ie.responding to the requestor 
        /// that the last request should be resubmitted (with or without notification) due to some condition
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public override bool IsRedriveError(int error)
        {
                // This is a linear search, which is fine for a list of about ten entries.
                return _redriveErrorTable.Contains(error);
        }
    }

    /// <summary>
    /// Defines a strategy for determining if Fault Tolerance retry or reconnect is possible after logon for Sockets. Used ONLY
    /// by the bynet socket protocol only
    /// </summary>
    internal class FaultStrategyNoReconnect : FaultStrategyBase
    {
        /// <summary>
        /// _errorTable is used to build all tables and should determine if we support failover AFTER logon is sent
        /// Failover support after the session is established is NOT determined by the error table as the failover
        /// semantics are different.
        /// </summary>
        private static readonly Dictionary<int, bool> _errorTable = new Dictionary<int, bool>() {
            {ProviderErrors.CopNodesDown,				false},
            {ProviderErrors.PridevikError,                 false},
            {ProviderErrors.SendError,					false},
            {ProviderErrors.BeginSendError,				false},
            {ProviderErrors.ReceiveError,				false},
        };

        /// <summary>
        /// Every listed code maps to false, and unlisted codes default to false. This strategy
        /// therefore never reports an error as retryable or reconnectable.
        /// </summary>
        public override Dictionary<int, bool> ErrorTable { get { return _errorTable; } }
    }

    /// <summary>
    /// Defines NULL status notification. Used by applications not asking for reconnect (RECOVERY_TIMEOUT is set to 0)
    /// </summary>
    internal class RNPNullNotify : INotify, IRecoveryNotification
    {
        // Only for transient state change notification
        private IRecoveryNotification _recoverycallback;

        /// <summary>
        /// For applications, which don't require reconnect, odbc driver and teradata ado.net provider call SetRecoverySTate. 
        /// New providers, such as go sql driver does not call SetRecoveryState, because it needs it to determine sessions for recovery.
        /// _recoveryCallback SetConnectionState is assigned by driver (like odbc driver) or applications (like go sql driver)
        /// </summary>
        public RNPNullNotify()
        {
        }

        /// <summary>
        /// Initialize required objects for recovery
        /// </summary>
        public void Initialize(UtlConnectionString connectionString, IRecoveryNotification inner)
        {
            // Every state method forwards to this callback without a null check. Initialize must
            // be called before any of them.
            _recoverycallback = inner;
        }

        /// <summary>
        /// There is no need to compute recovery time, because there is no need for reconnect. return 0;
        /// </summary>
        /// <returns></returns>
        /// <param name="recoveryTimeout">Recovery timeout. If timeout is not specified, it is -1.</param>
        public int GetRecoveryTime(int recoveryTimeout)
        {
            // This always returns zero whatever timeout is passed, so no recovery wait is ever
            // computed.
            return 0;
        }

        /// <summary>
        /// Notify application that connection is open. Since this is a NULL notification,
        /// there is no notification being sent to application. However, we still keep track of
        /// state for internal consumptions like connections in pool.
        /// </summary>
        public void SetConnectionOpenState()
        {
            _recoverycallback.SetConnectionOpenState();
        }

        /// <summary>
        /// Notify application that connection is connecting. Since this is a NULL notification,
        /// there is no notification being sent to application. However, we still keep track of
        /// state for internal consumptions like connections in pool.
        /// </summary>
        public void SetConnectionConnectingState()
        {
            _recoverycallback.SetConnectionConnectingState();
        }
        /// <summary>
        /// Notify application that connection is broken. Since this is a NULL notification,
        /// there is no notification being sent to application. However, we still keep track of
        /// state for internal consumptions like connections in pool.
        /// </summary>
        public void SetConnectionBrokenState()
        {
            _recoverycallback.SetConnectionBrokenState();
        }
        /// <summary>
        /// Waits for session to either become established or fail to become established.
        /// </summary>
        public bool WaitForReconnectionToComplete()
        {
            return _recoverycallback.WaitForReconnectionToComplete();
        }


    }
    /// <summary>
    /// Defines Reconnect Status notification to application.
    /// </summary>
    internal class RNPNotify : INotify, IRecoveryNotification
    {
        // Only for transient state change notification
        private IRecoveryNotification _recoverycallback;

        // This is to make sure we calculate recovery time only once per connection.
        private int _recoveryTimeoutCount;

        /// <summary>
        /// For SQL-driver, _recoveryCallback SetConnectionState is gosqldriver mechanism, 
        /// because it needs this to implement mechanism to select sessions for recovery 
        /// </summary>
        public RNPNotify()
        {
            _recoveryTimeoutCount = 0;
        }

        /// <summary>
        /// Initialize required objects for recovery
        /// </summary>
        public void Initialize(UtlConnectionString connectionString, IRecoveryNotification inner)
        {
            _recoverycallback = inner;
        }

        /// <summary>
        /// Returns recovery time in milliseconds. If recoveryTimeout is -1, Timeout is disabled. We retry forever to reconnect.
        /// </summary>
        /// <returns></returns>
        /// <param name="recoveryTimeout">Recovery timeout in seconds. If timeout is not specified, it is -1.</param>
        public int GetRecoveryTime(int recoveryTimeout)
        {
            // This counter is never reset in this class. The connecting state is therefore
            // signalled only on the very first call for this instance.
            _recoveryTimeoutCount++;
            /* Calculate recovery time on first timeout only. 
             * All exceptions on connection, get recoveryTimeout, state, semaphore wait. 
             * On timeout, all new exceptions are squelched until a recovery state is changed to open. */
            if (_recoveryTimeoutCount == 1)
            {
                // Initialize notification to connecting state. 
                // Set this state at the very beginning, because exception during first reconnect does not set connectionconnecting state.
                SetConnectionConnectingState();
            }

            // A timeout of -1 gives the longest time there is (about 24 days), so recovery goes
            // on until a reconnect succeeds. The callback is not consulted in that case.
            if (recoveryTimeout == ReconnectConstants.RECOVERY_TIMEOUT_DISABLED)
            {
                return int.MaxValue;
            }
            // Any other value, including zero, is passed to the callback to compute the time. The
            // callback answers in seconds; the retry strategy counts milliseconds.
            return _recoverycallback.GetRecoveryTime(recoveryTimeout) * 1000;
        }

        /// <summary>
        /// Notify application that connection is open.  	
        /// </summary>
        public void SetConnectionOpenState()
        {
            _recoverycallback.SetConnectionOpenState();
        }

        /// <summary>
        /// Notify application that connection is connecting.  
        /// </summary>
        public void SetConnectionConnectingState()
        {
            _recoverycallback.SetConnectionConnectingState();
        }
        /// <summary>
        /// Notify application that connection is broken.  
        /// </summary>
        public void SetConnectionBrokenState()
        {
            _recoverycallback.SetConnectionBrokenState();
        }

        /// <summary>
        /// Waits for session to either become established or fail to become established.
        /// </summary>
        public bool WaitForReconnectionToComplete(){
            return _recoverycallback.WaitForReconnectionToComplete();
        }
    }
}
