using System;
using System.Collections.Generic;
using System.Security.Authentication;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Constants shared across the provider: powers of ten, the characters of the invariant
    /// formats, the accepted SslMode and SslProtocol connection string values, and the initial
    /// capacities of the log message builders.
    /// </summary>
    internal static class UtlConstants
    {
        /// <summary>
        /// 10 to the power n for n = 0 to 9, the powers that fit an Int32.
        /// </summary>
        internal static readonly Int32[] TenToPowerN_Int32 =
        {
            1,
            10,
            100,
            1000,
            10000,
            100000,
            1000000,
            10000000,
            100000000,
            1000000000
        };

        /// <summary>
        /// 10 to the power n for n = 0 to 18, the powers that fit an Int64.
        /// </summary>
        internal static readonly Int64[] TenToPowerN_Int64 =
        {
            1L,
            10L,
            100L,
            1000L,
            10000L,
            100000L,
            1000000L,
            10000000L,
            100000000L,
            1000000000L,
            10000000000L,
            100000000000L,
            1000000000000L,
            10000000000000L,
            100000000000000L,
            1000000000000000L,
            10000000000000000L,
            100000000000000000L,
            1000000000000000000L
        };

        /// <summary>
        /// 2 to the power 32, the weight of one 32-bit word over the next lower one.
        /// </summary>
        internal const UInt64 TWO_POW_32 = 4294967296UL;

        internal const char CHAR_SPACE = ' ';
        internal const char CHAR_NEGATIVE_SIGN = '-';

        /// <summary>
        /// Format specifier characters; they are English letters whatever the culture.
        /// </summary>
        internal const char ENG_CHAR_UPPER_G = 'G';
        internal const char ENG_CHAR_UPPER_L = 'L';
        internal const char ENG_CHAR_LOWER_L = 'l';
        internal const char ENG_CHAR_UPPER_T = 'T';
        internal const char ENG_CHAR_LOWER_T = 't';

        /// <summary>
        /// The decimal separator of the invariant culture.
        /// </summary>
        internal const string STR_INVARIANT_PERIOD = ".";

        /// <summary>
        /// The SslMode connection string values, upper-cased (callers upper-case the value before
        /// the lookup), and the mode each one selects.
        /// </summary>
        internal static readonly Dictionary<string, SslMode> SslModeValues = new Dictionary<string, SslMode>
        {
            { "DISABLE", SslMode.Disable },
            { "ALLOW", SslMode.Allow },
            { "PREFER", SslMode.Prefer },
            { "REQUIRE", SslMode.Require },
            { "VERIFYCA", SslMode.VerifyCA },
            { "VERIFY-CA", SslMode.VerifyCA },
            { "VERIFYFULL", SslMode.VerifyFull },
            { "VERIFY-FULL", SslMode.VerifyFull },
        };

        /// <summary>
        /// The SslProtocol connection string values (compared without regard to case) and the
        /// protocols each one allows.
        /// </summary>
        internal static readonly Dictionary<string, SslProtocols> SslProtocolValues = new Dictionary<string, SslProtocols>(StringComparer.OrdinalIgnoreCase)
        {
            { "TLSv1.2", SslProtocols.Tls12 },
            { "TLSv1.3", SslProtocolsExtensions.Tls13 },
        };

        /// <summary>
        /// Initial capacities of the log message builders (LogDiag). Longer messages still grow
        /// and are not cut off.
        /// </summary>
        internal const int MAX_LOGTRACE_MSG = 500;
        internal const int MAX_ARGSTRING_MSG = 200;
    }
}
