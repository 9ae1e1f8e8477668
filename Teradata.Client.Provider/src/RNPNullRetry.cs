/*
 * Retry settings that impose no delay or limit: every interval is 0, the remaining recovery
 * timeout reads 0 and ignores writes, and the constraint has an empty name.
 */
namespace Teradata.Client.Provider
{
  internal class RNPNullRetry : IRetry
  {
    public void Reset(int? commandTimeout)
    {
    }

    public int GetRetryInterval()
    {
      return 0;
    }

    public bool TryGetRetryInterval(out int interval)
    {
      interval = 0;
      return true;
    }

    public int RemainingRecoveryTimeout
    {
      get
      {
        return 0;
      }
      set
      {
      }
    }

    public void Initialize(UtlConnectionString connectionString)
    {

    }

    public string ConstraintName
    {
      get { return string.Empty; }
    }

    public int ConstraintValue
    {
      get { return 0; }
    }
  }
}
