/*
 * Holds fixed buffer sizes and a keep-alive timer delay as compile-time constants.
 */
using Teradata.Client.Provider;
using Teradata.Net.Security;
namespace Teradata.Client.Provider
{
    internal sealed class WpSessionConstants
    {
        /// <summary>
        /// 64 &lt;&lt; 10 is 65536, so this evaluates to 65473, just under REQUEST_BUF_64K.
        /// </summary>
        public const int RESPONSE_BUF_64K = ((64 << 10) - 63);
        public const int RESPONSE_MAX_BUF = 1048418;
        public const int RESPONSE_BUF_PAD = 0x64;
        public const int REQUEST_BUF_64K = (64 << 10);
        public const int KeepAliveTimerDelay = 2 * 1000;
    }
}
