namespace Teradata.Client.Provider
{
  /// <summary>
  /// Policy used when recovery is off: nothing is retried, reconnected or re-sent.
  /// </summary>
  internal class RNPNullFault : IFault
  {
    public bool IsRetryable(int error)
    {
      return false;
    }

    public bool IsRetryable(int error, out bool reconnectError)
    {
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
  }
}
