/*
 * 32-bit capability flags combined with OR; bits 0x01 to 0x10 are named, and CIBypass uses the top
 * bit 0x80000000.
 */
using System;

namespace Teradata.Net.Security.Mechanisms
{
    [Flags]
    public enum TdatTokenCapabilities : System.UInt32
    {
        None = 0x00000000,
        UniqueIVKeyedMic = 0x00000001,
        LogData = 0x00000002,
        EnhanceQOP = 0x00000004,
        EliminateToken = 0x00000008,
        Asn1WrapToken = 0x00000010,
        CIBypass = 0x80000000,
    }
}
