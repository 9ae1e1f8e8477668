namespace Teradata.Client.Provider
{
    using System;
    using System.Data;

    /// <summary>
    /// Immutable snapshot of one connection state transition, built once per change and read by
    /// listeners through CurrentState, FutureState and ResetPrepared.
    /// </summary>
    internal sealed class StateChangingEventArgs : EventArgs
    {
        private readonly ConnectionState _fromState; // From state, You are in
        private readonly ConnectionState _toState; // To State, You are going to
        private readonly bool _resetPrepared;

        /// <summary>
        /// constructor, creates an instance 
        /// </summary>
        /// <param name="fromState">The state you are currently in</param>
        /// <param name="toState">The state you are going to</param>
        public StateChangingEventArgs(ConnectionState fromState, ConnectionState toState, bool resetPrepared)
        {
            // The logger is read once into a local and every call is null-conditional, so
            // construction still succeeds when no logger instance exists. The traced signature
            // omits resetPrepared, so its value never appears in the trace.
            Logger logger = Logger.Instance;
            logger?.LogTraceCallEnter(LogComponent.Connection, nameof(StateChangingEventArgs),
                $"{nameof(StateChangingEventArgs)}(ConnectionState fromState, ConnectionState toState)",
                GetHashCode(), "fromState={0}, toState={1}", fromState.ToString("g"), toState.ToString("g"));
            // Fields are readonly and set only here, so a handler cannot alter the transition it
            // is told about.
            _fromState = fromState;
            _toState = toState;
            _resetPrepared = resetPrepared;
            logger?.LogTraceCallReturn(LogComponent.Connection, nameof(StateChangingEventArgs),
                $"{nameof(StateChangingEventArgs)}(ConnectionState fromState, ConnectionState toState)",
                GetHashCode(), string.Empty);
        }

        /// <summary>
        /// Exposes the current state of the Connection object
        /// </summary>
        public ConnectionState CurrentState { get { return _fromState; } }

        /// <summary>
        /// Exposes the intended new state of the Connection object
        /// </summary>
        public ConnectionState FutureState { get { return _toState; } }

        /// <summary>
        /// Whether the ConnectionPool should reset this connection instead of putting it back
        /// in the available connections pool, used internally by the connection pooling to make sure
        /// the connections are handled correctly
        /// </summary>
        public bool ResetPrepared { get { return _resetPrepared; } }
    }
}
