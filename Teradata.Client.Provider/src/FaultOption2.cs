/*
 * Classifies error numbers for retry and reconnect through a static table shared by every
 * instance: a listed error counts as known, and its bool marks it as a reconnect case.
 * IsRetryable(int) returns that bool, while the out overload returns whether the error is listed
 * and grants reconnect only past a per-instance threshold of 10, so Reset must run at the start of
 * each attempt. Redrive is never offered.
 */
using System;
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
  internal class FaultOption2 : IFault
  {
    private static readonly Dictionary<int, bool> _errorTable = InitializeErrors();
    private readonly UInt32 _sendOrReceiveThreshold;
    private int _reconnectErrorCount;

    private static Dictionary<int, bool> InitializeErrors()
    {
      return new Dictionary<int, bool>
      {
        {ProviderErrors.ConnectionTimeout, false},
        {115025, true},
        {115001, false},
        {115038, false},
        {115039, false},
        {115002, true},
        {115011, true},
        {115004, false},
        {115009, true},
      };
    }

    public FaultOption2()
    {
      _sendOrReceiveThreshold = 10;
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

    /// <summary>
    /// Counts every call, listed or not: on the 11th call after Reset, a true entry such as 115025
    /// gives reconnectError true, while false or missing entries give false.
    /// </summary>
    public bool IsRetryable(int error, out bool reconnectError)
    {
      _reconnectErrorCount++;
      _errorTable.TryGetValue(error, out reconnectError);
      if (reconnectError)
      {
        reconnectError = (_sendOrReceiveThreshold < _reconnectErrorCount);
      }
      return _errorTable.ContainsKey(error);
    }

    public bool IsReconnectable(int error, int? inner)
    {
      bool reconnectError;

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
      return false;
    }
  }
}
