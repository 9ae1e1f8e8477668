namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Each version equals its numeral; None is 0.
    /// </summary>
    public enum TdatTokenVersion : byte
    {
        None = 0x00,
        Version1 = 0x01,
        Version2 = 0x02,
        Version3 = 0x03,
        /// <summary>
        /// Other names the mechanisms use for the versions above.
        /// </summary>
        V01 = Version1,
        Two = Version2,
    }
}
