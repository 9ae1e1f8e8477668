/*
 * Fault policy that treats every error as unknown: nothing is retried, reconnected or redriven,
 * and, unlike the other fault policies, MustWaitBeforeRetrying returns false.
 */
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
  internal class RNPNullFault : IFault
  {
    private static readonly Dictionary<int, bool> _errorTable = new Dictionary<int, bool>();

    /// <summary>
    /// Empty: no error is known, so nothing is retried or reconnected.
    /// </summary>
    public Dictionary<int, bool> ErrorTable
    {
      get { return _errorTable; }
    }

    public bool IsRetryable(int error)
    {
      return false;
    }

    public bool IsRetryable(int error, out bool reconnectError)
    {
      // C# requires the out value to be set before returning; it is always false.
      reconnectError = false;
      return false;
    }

    public bool IsReconnectable(int error, int? inner)
    {
      return false;
    }

    public bool IsRedriveError(int error)
    {
      return false;
    }

    public bool MustWaitBeforeRetrying(int error)
    {
      return false;
    }

    public void Reset()
    {
    }
  }
}
