using System;
using System.Threading;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Wrapper for the redrive information of a reconnected session
    /// </summary>
    internal class RedriveInfo
    {
        #region Fields
        private readonly WpReconnectManager.RedriveStatusCode _redriveStatusCode;
        private readonly PclSessionStatusResponse _sessionStatus;
        private readonly PclError _pclError;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of redrive wrapper
        /// </summary>
        /// <param name="statusCode">Redrive status code</param>
        /// <param name="sessionStatus">Table of session responses found</param>
        /// <param name="pclError">Response returned from error event</param>
        public RedriveInfo(WpReconnectManager.RedriveStatusCode statusCode, PclSessionStatusResponse sessionStatus, PclError pclError)
        {
            _redriveStatusCode = statusCode;
            _sessionStatus = sessionStatus;
            _pclError = pclError;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets the session status.
        /// </summary>
        public PclSessionStatusResponse SessionStatus
        {
            get { return _sessionStatus; }
        }

        /// <summary>
        /// Gets the redrive status code.
        /// </summary>
        public WpReconnectManager.RedriveStatusCode RedriveStatusCode
        {
            get { return _redriveStatusCode; }
        }

        /// <summary>
        /// Gets the PCL error.
        /// </summary>
        public PclError PclError
        {
            get { return _pclError; }
        }
        #endregion
    }
}

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Factory for creating a ExeContext with a Retry, Notify and Fault strategies based on the RNPValue indicator.
    /// </summary>
    internal class ExeContextFactory
    {
        #region Static 

        /// <summary>
        /// Gets the execution context for the strategy specified.
        /// </summary>
        /// <param name="session">WpSession object</param>
        /// <param name="strategy">ExeContext Strategy</param>
        /// <returns>Session implementing strategy specified</returns>
        public static ISession GetExeContext(WpSession session, ExeContextType strategy)
        {
            // Recovery is on only when the session negotiated RNP and the connection string does
            // not set Recovery to OFF, compared without regard to case. Otherwise, every strategy
            // except OpenConnection returns the bare session.
            bool isRNPOn = session.RNP && (string.Compare("OFF", session.ConnectionString.Recovery, StringComparison.OrdinalIgnoreCase) != 0);

            ISession context = session;

            switch (strategy)
            {
                case ExeContextType.OpenConnection:
                    // Allow and Prefer need the dual-port fault strategy, since the open may fall
                    // back between TLS and non-TLS ports. Any other mode, including an
                    // unrecognised one, uses the single-port strategy.
                    if (UtlConstants.SslModeValues.TryGetValue(session.ConnectionString.SslMode.ToUpperInvariant(), out SslMode sslModeVal))
                    {
                        if (sslModeVal == SslMode.Allow || sslModeVal == SslMode.Prefer)
                        {
                            context = new ExeContext<RetryFixedIntervalMaxRetry, RNPNullNotify, FaultStrategyInitialConnectDualPort>(session);
                        }
                        else
                        {
                            context = new ExeContext<RetryFixedIntervalMaxRetry, RNPNullNotify, FaultStrategyInitialConnect>(session);
                        }
                    }
                    else
                    {
                        context = new ExeContext<RetryFixedIntervalMaxRetry, RNPNullNotify, FaultStrategyInitialConnect>(session);
                    }
                    break;
                case ExeContextType.DefaultRetryFaultNotify:
                    if (isRNPOn)
                    {
                        context = new ExeContext<RetryVariableIntervalFixedFactor, RNPNotify, FaultStrategyReconnect>(session);
                    }
                    break;
                case ExeContextType.DefaultRetryFaultNoNotify:
                    if (isRNPOn)
                    {
                        context = new ExeContext<RetryVariableIntervalFixedFactor, RNPNullNotify, FaultStrategyReconnect>(session);
                    }
                    break;
                case ExeContextType.MultiplyIntervalRetryFaultNotify:
                    if (isRNPOn)
                    {
                        context = new ExeContext<RetryVariableInterval, RNPNotify, FaultStrategyReconnect>(session);
                    }
                    break;
                // This builds the same combination as DefaultRetryFaultNotify. Additive growth is
                // what RetryVariableIntervalFixedFactor does.
                case ExeContextType.AdditionIntervalRetryFaultNotify:
                    if (isRNPOn)
                    {
                        context = new ExeContext<RetryVariableIntervalFixedFactor, RNPNotify, FaultStrategyReconnect>(session);
                    }
                    break;
                case ExeContextType.FixedRetryNoFaultNoNotify:
                    if (isRNPOn)
                    {
                        context = new ExeContext<RetryFixedIntervalMaxRetry, RNPNullNotify, FaultStrategyNoReconnect>(session);
                    }
                    break;
                // Off, and any value not listed, returns the session itself, with no retry
                // wrapper.
                case ExeContextType.Off:
                    break;
            }

            return context;
        }
        #endregion
    }
}

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Retry logic that use multiplication and no reset of interval
    /// </summary>
    internal class RetryVariableInterval : IRetry
    {
        #region Fields

        private int _maxTotalMilliSeconds;
        private int _maxTotalMilliSecondsReset;
        private int _intervalFactor;
        private int _intervalMilliSeconds;
        private int _intervalMilliSecondsReset;
        private int _maxIntervalMilliSeconds;
        private bool _recoveryCommandTimeoutOverride;
        private int _retryCount;
        private int _recoveryTimeoutCount;
        private UtlStopwatchWrapper _watch = null;
        private int _commandTimeout;
        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of the retry class.
        ///
        /// </summary>
        public RetryVariableInterval()
        {
            _watch = new UtlStopwatchWrapper();
            _watch.Start();
            _recoveryTimeoutCount = 0;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reset the retry cycle.
        /// </summary>
        public void Reset(int? commandTimeout)
        {
            _retryCount = 0;
            _recoveryTimeoutCount = 0;
            _watch.Restart();
            _intervalMilliSeconds = _intervalMilliSecondsReset;
            // Zero here means no limit has been chosen yet. The first read of
            // RemainingRecoveryTimeout picks the limit.
            _maxTotalMilliSeconds = 0;
            // A null command timeout is treated as infinite, which is -1.
            _commandTimeout = commandTimeout ?? -1;
        }

        /// <summary>
        /// Retry interval in milliseconds.
        /// </summary>
        /// <returns></returns>
        public int GetRetryInterval()
        {
            if (!ValidateInterval())
            {
                throw UtlTrace.TraceException(new TdException("WpSessionRetryIntervalError", "Recovery Timeout", _maxTotalMilliSeconds));
            }
            return CalculateInterval();
        }

        /// <summary>
        /// Tries to get the retry interval in milliseconds.
        /// </summary>
        /// <returns></returns>
        public bool TryGetRetryInterval(out int interval)
        {
            interval = 0;
            if (!ValidateInterval())
            {
                return false;
            }
            interval = CalculateInterval();

            return true;
        }

        /// <summary>
        /// Initialize retry class based on connection options.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        public void Initialize(UtlConnectionString connectionString)
        {
            _intervalMilliSeconds = connectionString.RecoveryStartIntervalMilliseconds;
            _intervalMilliSecondsReset = _intervalMilliSeconds;
            _intervalFactor = connectionString.RecoveryIntervalFactor;
            _maxTotalMilliSeconds = 0;
            _maxTotalMilliSecondsReset = connectionString.RecoveryTimeoutMilliseconds;
            _maxIntervalMilliSeconds = connectionString.RecoveryMaximumIntervalMilliseconds;
            _recoveryCommandTimeoutOverride = connectionString.RecoveryCommandTimeoutOverride;
        }

        /// <summary>
        /// Gets or sets the remaining recovery timeout to complete the RNP process
        /// </summary>
        public int RemainingRecoveryTimeout
        {
            get 
            {
                // The counter makes the limit be chosen once for each Reset. Later reads only
                // subtract the elapsed time.
                _recoveryTimeoutCount++;

                // Only reset first time thru - no need to recalc on future passes
                if (_recoveryTimeoutCount == 1)
                {
                    // With an infinite command timeout, or the override switched on, the recovery
                    // timeout applies. Otherwise the command timeout itself limits recovery. A
                    // command timeout of 0 therefore gives a remaining time of 0.
                    if (TimeIsInfinite() || TimeoutOverride())
                    {   
                        _maxTotalMilliSeconds = _maxTotalMilliSecondsReset;
                    }
                    else
                    {
                        _maxTotalMilliSeconds = _commandTimeout;
                    }
                }

                int remainingTimeout = 0;

                // The clock is paused while it is read. It is restarted only if time is left, so
                // an expired budget stays stopped.
                _watch.Stop();

                if (_maxTotalMilliSeconds > 0)
                {
                    if (_watch.ElapsedMilliseconds > _maxTotalMilliSeconds)
                    {
                        remainingTimeout = 0;
                        // Cleared so ConstraintValue and ValidateInterval also see the budget as
                        // used up.
                        _maxTotalMilliSeconds = 0;
                    }
                    else
                    {
                        remainingTimeout = _maxTotalMilliSeconds - (int)_watch.ElapsedMilliseconds;
                        _watch.Start();
                    }
                }
                
                return remainingTimeout;
            }
            set 
            {
                _maxTotalMilliSeconds = value;
                // A new budget starts counting from now.
                _watch.Restart();
            }
        }

        /// <summary>
        /// Gets the name of the constraint
        /// </summary>
        public string ConstraintName
        {
            get { return "Recovery Timeout"; }
        }

        /// <summary>
        /// Gets the constraint value
        /// </summary>
        public int ConstraintValue
        {
            get { return _maxTotalMilliSeconds; }
        }

        /// <summary>
        /// Validates the interval.
        /// </summary>
        /// <returns></returns>
        private bool ValidateInterval()
        {
            bool retryingSkipped = false;
            _watch.Stop();
            // Despite its name, retryingSkipped is true when time is left, meaning a retry is
            // allowed. This also returns false when the limit is 0, as it is before the first read
            // of RemainingRecoveryTimeout.
            if (_maxTotalMilliSeconds > _watch.ElapsedMilliseconds)
            {
                _retryCount++;
                retryingSkipped = true;
            }

            _watch.Start();
            return retryingSkipped;
        }

        /// <summary>
        /// Calculates the interval.
        /// </summary>
        /// <returns></returns>
        private int CalculateInterval()
        {
            int calInterval = _intervalMilliSeconds;
            if (_maxIntervalMilliSeconds > _intervalMilliSeconds)
            {
                // A factor of 1 or less never grows the interval, and a factor of 0 drops it to 0
                // after the first wait.
                _intervalMilliSeconds *= _intervalFactor;
            }

            return calInterval;
        }

        /// <summary>
        /// Determines whether the recovery timeout overrides a specified command timeout.
        /// </summary>
        /// <returns>true if a command timeout is specified (>= 0) and the
        /// recovery command timeout override is enabled, otherwise false.</returns>

        private bool TimeoutOverride()
        {
            return _commandTimeout >= 0 && _recoveryCommandTimeoutOverride;
        }

        /// <summary>
        /// Determines whether the command timeout is infinite.
        /// </summary>
        /// <returns>true if the command timeout is -1, otherwise false.</returns>

        private bool TimeIsInfinite()
        {
            return _commandTimeout == -1;
        }
        #endregion
    }
}

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Retry Logic using a linear interval, that increments by the user start interval value
    /// </summary>
    internal class RetryVariableIntervalFixedFactor : IRetry
    {
        #region Fields
        private int _maxTotalMilliSeconds;
        private int _maxTotalMilliSecondsReset;
        private int _intervalFactor;
        private int _intervalMilliSeconds;
        private int _intervalMilliSecondsReset;
        private int _retryCount;
        private bool _recoveryCommandTimeoutOverride;
        private int _recoveryTimeoutCount;
        private int _maxIntervalMilliSeconds;
        private UtlStopwatchWrapper _watch = null;
        private int _commandTimeout;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates an instance of the retry class.
        /// </summary>
        public RetryVariableIntervalFixedFactor()
        {
            _retryCount = 0;
            _watch = new UtlStopwatchWrapper();
            _watch.Start();
            _recoveryTimeoutCount = 0;
            _maxTotalMilliSeconds = 0;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reset the retry cycle.
        /// </summary>
        public void Reset(int? commandTimeout)
        {
            _retryCount = 0;
            _recoveryTimeoutCount = 0;
            _watch.Restart();
            _maxTotalMilliSeconds = 0;
            _intervalMilliSeconds = _intervalMilliSecondsReset;
            _commandTimeout = commandTimeout ?? -1;
        }

        /// <summary>
        /// Retry interval in milliseconds.
        /// </summary>
        /// <returns></returns>
        public int GetRetryInterval()
        {
            if (!ValidateInterval())
            {
                throw UtlTrace.TraceException(new TdException("WpSessionRetryIntervalError", "Recovery Timeout", _maxTotalMilliSeconds));
            }
            return CalculateInterval();
        }

        /// <summary>
        /// Tries to get the retry interval in milliseconds.
        /// </summary>
        /// <returns></returns>
        public bool TryGetRetryInterval(out int interval)
        {
            interval = 0;
            if (!ValidateInterval())
            {
                return false;
            }
            interval = CalculateInterval();

            return true;
        }

        /// <summary>
        /// Initialize retry class based on connection options.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        public void Initialize(UtlConnectionString connectionString)
        {
            _intervalMilliSeconds = connectionString.RecoveryStartIntervalMilliseconds;
            _intervalMilliSecondsReset = _intervalMilliSeconds;
            _intervalFactor = connectionString.RecoveryIntervalFactor;
            _maxTotalMilliSeconds = 0;
            _maxIntervalMilliSeconds = connectionString.RecoveryMaximumIntervalMilliseconds;
            _maxTotalMilliSecondsReset = connectionString.RecoveryTimeoutMilliseconds;
            _recoveryCommandTimeoutOverride = connectionString.RecoveryCommandTimeoutOverride;
        }

        /// <summary>
        /// Gets or sets the remaining recovery timeout to complete the RNP process
        /// </summary>
        public int RemainingRecoveryTimeout
        {
            get 
            {
                _recoveryTimeoutCount++;

                // Only reset first time thru - no need to recalc on future passes
                if (_recoveryTimeoutCount == 1)
                {
                    // The limit is chosen the same way as in RetryVariableInterval. See that class
                    // for the command-timeout rules.
                    if (TimeIsInfinite() || TimeoutOverride())
                    {   
                        _maxTotalMilliSeconds = _maxTotalMilliSecondsReset;
                    }
                    else
                    {
                        _maxTotalMilliSeconds = _commandTimeout;
                    }
                }

                // A limit of -1 (none) is reported as such, so the notify strategy is asked for it.
                int remainingTimeout = _maxTotalMilliSeconds == ReconnectConstants.RECOVERY_TIMEOUT_DISABLED ? ReconnectConstants.RECOVERY_TIMEOUT_DISABLED : 0;

                _watch.Stop();

                if (_maxTotalMilliSeconds > 0)
                {
                    if (_watch.ElapsedMilliseconds > _maxTotalMilliSeconds)
                    {
                        remainingTimeout = 0;
                        _maxTotalMilliSeconds = 0;
                    }
                    else
                    {
                        remainingTimeout = _maxTotalMilliSeconds - (int)_watch.ElapsedMilliseconds;
                        _watch.Start();
                    }
                }
                
                return remainingTimeout;
            }
            set 
            {
                _maxTotalMilliSeconds = value;
                _watch.Restart();
            }
        }

        /// <summary>
        /// Gets the name of the constraint
        /// </summary>
        public string ConstraintName
        {
            get { return "Recovery Timeout"; }
        }

        /// <summary>
        /// Gets the constraint value
        /// </summary>
        public int ConstraintValue
        {
            get { return _maxTotalMilliSeconds; }
        }

        /// <summary>
        /// Validates the interval.
        /// </summary>
        /// <returns></returns>
        private bool ValidateInterval()
        {
            bool retryingSkipped = false;
            _watch.Stop();
            if (_maxTotalMilliSeconds > _watch.ElapsedMilliseconds)
            {
                _retryCount++;
                retryingSkipped = true;
            }

            _watch.Start();
            return retryingSkipped;
        }

        /// <summary>
        /// Calculates the interval.
        /// </summary>
        /// <returns></returns>
        private int CalculateInterval()
        {
            int calInterval = _intervalMilliSeconds;
            if (_maxIntervalMilliSeconds > _intervalMilliSeconds)
            {
                // The factor is in seconds here, unlike the multiplier in RetryVariableInterval.
                _intervalMilliSeconds += _intervalFactor * 1000;
            }

            return calInterval;
        }

        /// <summary>
        /// Determines whether the recovery timeout overrides a specified command timeout.
        /// </summary>
        /// <returns>true if a command timeout is specified (>= 0) and the
        /// recovery command timeout override is enabled, otherwise false.</returns>

        private bool TimeoutOverride()
        {
            return _commandTimeout >= 0 && _recoveryCommandTimeoutOverride;
        }

        /// <summary>
        /// Determines whether the command timeout is infinite.
        /// </summary>
        /// <returns>true if the command timeout is -1, otherwise false.</returns>

        private bool TimeIsInfinite()
        {
            return _commandTimeout == -1;
        }
        #endregion

    }
}

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Retry logic using a fixed interval and max retry count
    /// </summary>
    internal class RetryFixedIntervalMaxRetry : IRetry
    {
        #region Fields
        private int _maxNumberOfRetries;
        private int _intervalMilliSeconds;
        private int _maxTotalMilliSeconds;
        private int _maxTotalMilliSecondsReset;
        private bool _recoveryCommandTimeoutOverride;
        private int _recoveryTimeoutCount;
        private int _retryCount;
        private UtlStopwatchWrapper _watch = null;
        private int _commandTimeout;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates an instance of the OpenRetry class.
        /// </summary>
        public RetryFixedIntervalMaxRetry()
        {
            _watch = new UtlStopwatchWrapper();
            _watch.Start();
            _recoveryTimeoutCount = 0;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reset the retry cycle.
        /// </summary>
        public void Reset(int? commandTimeout)
        {
            _retryCount = 0;
            _recoveryTimeoutCount = 0;
            _watch.Restart();
            _maxTotalMilliSeconds = 0;
            _commandTimeout = commandTimeout ?? -1;
        }

        /// <summary>
        /// Retry interval in milliseconds.
        /// </summary>
        /// <returns></returns>
        public int GetRetryInterval()
        {
            if (!ValidateInterval())
            {
                // Reports the configured maximum. ConstraintValue reports the current count
                // instead.
                throw UtlTrace.TraceException(new TdException("WpSessionRetryIntervalError", "Connect Max Retry Count", _maxNumberOfRetries));
            }
            return CalculateInterval();
        }

        /// <summary>
        /// Tries to get the retry interval in milliseconds.
        /// </summary>
        /// <returns></returns>
        public bool TryGetRetryInterval(out int interval)
        {
            interval = 0;
            if (!ValidateInterval())
            {
                return false;
            }
            interval = CalculateInterval();

            return true;
        }

        /// <summary>
        /// Initialize retry class based on connection options.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        public void Initialize(UtlConnectionString connectionString)
        {
            // This strategy has no interval growth, so the factor and maximum interval settings
            // are not read.
            _maxNumberOfRetries = connectionString.ConnectMaxRetryCount;
            _intervalMilliSeconds = connectionString.RecoveryStartIntervalMilliseconds;
            _maxTotalMilliSeconds = 0;
            _maxTotalMilliSecondsReset = connectionString.RecoveryTimeoutMilliseconds;
            _recoveryCommandTimeoutOverride = connectionString.RecoveryCommandTimeoutOverride;
        }

        /// <summary>
        /// Gets or sets the remaining recovery timeout to complete the RNP process
        /// </summary>
        public int RemainingRecoveryTimeout
        {
            get 
            {
                _recoveryTimeoutCount++;

                // Only reset first time thru - no need to recalc on future passes
                if (_recoveryTimeoutCount == 1)
                {
                    if (TimeIsInfinite() || TimeoutOverride())
                    {   
                        _maxTotalMilliSeconds = _maxTotalMilliSecondsReset;
                    }
                    else
                    {
                        _maxTotalMilliSeconds = _commandTimeout;
                    }
                }

                int remainingTimeout = 0;

                _watch.Stop();

                if (_maxTotalMilliSeconds > 0)
                {
                    if (_watch.ElapsedMilliseconds > _maxTotalMilliSeconds)
                    {
                        remainingTimeout = 0;
                        _maxTotalMilliSeconds = 0;
                    }
                    else
                    {
                        remainingTimeout = _maxTotalMilliSeconds - (int)_watch.ElapsedMilliseconds;
                        _watch.Start();
                    }
                }
                
                return remainingTimeout;
            }
            set 
            {
                _maxTotalMilliSeconds = value;
                _watch.Restart();
            }
        }

        /// <summary>
        /// Gets the name of the constraint
        /// </summary>
        public string ConstraintName
        {
            get { return "Connect Max Retry Count"; }
        }

        /// <summary>
        /// Gets the constraint value
        /// </summary>
        public int ConstraintValue
        {
            // The number of retries attempted so far, which is one more than the maximum once the
            // limit has been hit.
            get { return _retryCount; }
        }

        /// <summary>
        /// Validates the interval.
        /// </summary>
        /// <returns></returns>
        private bool ValidateInterval()
        {
            _retryCount++;
            // Every check uses up one attempt. Example: a maximum of 3 allows checks 1 to 3 and
            // refuses the fourth. A maximum of 0 refuses the first retry.
            return _retryCount <= _maxNumberOfRetries;
        }

        /// <summary>
        /// Calculates the interval.
        /// </summary>
        /// <returns></returns>
        private int CalculateInterval()
        {
            return _intervalMilliSeconds;
        }

        /// <summary>
        /// Determines whether the recovery timeout overrides a specified command timeout.
        /// </summary>
        /// <returns>true if a command timeout is specified (>= 0) and the
        /// recovery command timeout override is enabled, otherwise false.</returns>

        private bool TimeoutOverride()
        {
            return _commandTimeout >= 0 && _recoveryCommandTimeoutOverride;
        }

        /// <summary>
        /// Determines whether the command timeout is infinite.
        /// </summary>
        /// <returns>true if the command timeout is -1, otherwise false.</returns>

        private bool TimeIsInfinite()
        {
            return _commandTimeout == -1;
        }
        #endregion
    }
}
