/*
 * Logging switch levels whose values rise from Disable 0 to Debug 6, with 2 and 5 left unnamed.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum AppSpecificSwitchLevel
    {
        Disable = 0,
        Error = 1,
        Info = 3,
        Trace = 4,
        Debug = 6,
    }
}
