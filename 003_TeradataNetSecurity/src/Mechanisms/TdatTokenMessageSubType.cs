namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// ContMsg to LogDataMsg take 2 to 5 implicitly after InitMsg.
    /// </summary>
    public enum TdatTokenMessageSubType : byte
    {
        None = 0x00,
        InitMsg = 0x01,
        ContMsg,
        KeyMsg,
        ConfirmationMsg,
        LogDataMsg,
        /// <summary>
        /// 0xFF is set explicitly, apart from the counted values.
        /// </summary>
        NotApplicable = 0xFF
    }
}
