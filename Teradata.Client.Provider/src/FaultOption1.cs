using System;
using System.Collections.Generic;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
  /// <summary>
  /// Fault policy whose table marks some connection errors as retryable and counts send/receive
  /// failures before allowing a reconnect.
  /// </summary>
  internal class FaultOption1 : IFault
  {
    private static readonly Dictionary<int, bool> _errorTable = InitializeErrors();
    private readonly UInt32 _sendOrReceiveThreshold;
    private int _reconnectErrorCount;

    private static Dictionary<int, bool> InitializeErrors()
    {
      return new Dictionary<int, bool>
      {
        {ProviderErrors.ConnectionTimeout, true},
        {115025, true},
        {115001, false},
        {115038, true},
        {115039, false},
        {115002, true},
        {115004, false},
        {115009, true},
        {115011, false},
        
        // Transaction exceptions
        {(int) LibraryErrors.UndefinedTransactionException, true},
      };
    }

    public FaultOption1()
    {
      _sendOrReceiveThreshold = 5;
    }

    public Dictionary<int, bool> ErrorTable
    {
      get { return _errorTable; }
    }

    public bool IsRetryable(int error)
    {
      bool retryable;
      _errorTable.TryGetValue(error, out retryable);
      return retryable;
    }

    public bool IsRetryable(int error, out bool reconnectError)
    {
      // The count rises on every call, whatever the error, and is never reset within this
      // instance.
      _reconnectErrorCount++;
      _errorTable.TryGetValue(error, out reconnectError);
      if (reconnectError)
        reconnectError = (_sendOrReceiveThreshold < _reconnectErrorCount);
      // Any listed error counts as retryable, even one whose table value is false.
      return _errorTable.ContainsKey(error);
    }

    public bool IsReconnectable(int error, int? inner)
    {
      bool reconnectError;

      // The inner code is consulted only when the outer code is absent from the table.
      if (!_errorTable.TryGetValue(error, out reconnectError) && inner != null)
        _errorTable.TryGetValue((int) inner, out reconnectError);

      return reconnectError;
    }

    public bool MustWaitBeforeRetrying(int error)
    {
      return true;
    }

    /// <summary>
    /// Starts the send/receive failure count again, so the threshold applies to each new attempt.
    /// </summary>
    public void Reset()
    {
      _reconnectErrorCount = 0;
    }

    public bool IsRedriveError(int error)
    {
      bool redriveRetryable = false;
      switch (error)
      {
        case 2825: // Error interpreting query
        case 2826: // Re-parse query
        case 2828: // Global dead lock
        case 9615: // Parsing engine send/receive message size mismatch
        case 9616: // Timeout during message send or receive
        case 9617: // Currently performing reconfig
        case 9618: // Unable to start or join SWIM task. Retry.

        case 115043: // Connect Parcel length Incorrect. Retry
        case 115044: // Connect Parcel Signature Incorrect. Retry

        // Transaction exceptions
        case (int) LibraryErrors.OperationTimedOut:
          redriveRetryable = true;
          break;
      }
      return redriveRetryable;
    }
  }
}
