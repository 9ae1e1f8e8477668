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
        NotApplicable = 0xFF,
        /// <summary>
        /// Subtype of a version 1 per-message token: a continuation, the only subtype besides
        /// InitMsg that the base definitions accept.
        /// </summary>
        EncryptedData = ContMsg
    }
}
