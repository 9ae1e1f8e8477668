/*
 * A byte of bit flags for token attributes; each bit has a Bit0 to Bit7 name and, except Bit6, a
 * meaning alias.
 */
using System;

namespace Teradata.Net.Security.Mechanisms
{
    [Flags]
    public enum TdatTokenAttributes : byte
    {
        None = 0x00,

        Bit0 = 0x01,
        GssProtocol = Bit0,

        Bit1 = 0x02,
        BigEndian = Bit1,

        Bit2 = 0x04,
        Confidentiality = Bit2,

        Bit3 = 0x08,
        SspiDelagation = Bit3,

        Bit4 = 0x10,
        LdapDelagation = Bit4,
        /// <summary>
        /// Shares bit 0x10 with LdapDelagation, so the two values can't be told apart.
        /// </summary>
        Mpras = Bit4,

        Bit5 = 0x20,
        ChunkedData = Bit5,

        Bit6 = 0x40,

        Bit7 = 0x80,
        Server = Bit7,
    }
}
