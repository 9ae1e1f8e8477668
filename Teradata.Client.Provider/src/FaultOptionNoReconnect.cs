/*
 * Fault policy that never reconnects or redrives: every listed error maps to false, so
 * IsRetryable(int) always returns false, while the out overload still reports listed errors
 * through its return value. It keeps no count, so Reset does nothing.
 */
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
  internal class FaultOptionNoReconnect : IFault
  {
    private static readonly Dictionary<int, bool> _errorTable = InitializeErrors();

    private static Dictionary<int, bool> InitializeErrors()
    {
      return new Dictionary<int, bool>
      {
        {115001, false},
        {115002, false},
        {115025, false},
        {115022, false},
        {115039, false},
      };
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

    public bool IsReconnectable(int error, int? inner)
    {
      return false;
    }

    /// <summary>
    /// No threshold here: reconnectError comes out false for every input, since every entry is
    /// false.
    /// </summary>
    public bool IsRetryable(int error, out bool reconnectError)
    {
      _errorTable.TryGetValue(error, out reconnectError);
      return _errorTable.ContainsKey(error);
    }

    public bool IsRedriveError(int error)
    {
      return false;
    }

    public bool MustWaitBeforeRetrying(int error)
    {
      return true;
    }

    public void Reset()
    {
    }
  }
}
