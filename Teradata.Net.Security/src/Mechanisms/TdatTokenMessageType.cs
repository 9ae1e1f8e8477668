namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Members after InitCtxMsg take 2 to 6 implicitly, so AvailableMsg is 6.
    /// </summary>
    public enum TdatTokenMessageType : byte
    {
        None = 0x00,
        InitCtxMsg = 0x01,
        AcceptCtxMsg,
        EncryptMsg,
        SignatureMsg,
        LoginMsg,
        AvailableMsg,
        /// <summary>
        /// The explicit 7 and 8 match what implicit counting would give.
        /// </summary>
        EncryptMsg2 = 0x07,
        SignatureMsg2 = 0x08,
        /// <summary>
        /// Names the SPNEGO and LDAP code uses for the types above: the server's reply to an
        /// InitCtx token, the per-message tokens of the version 1/2 (EncryptMsg) and version 3
        /// (EncryptMsg2) layouts, and the LDAP credential token.
        /// </summary>
        InitCtxRspMsg = AcceptCtxMsg,
        Flush = EncryptMsg,
        Pdt = EncryptMsg,
        EncryptedData = EncryptMsg2,
        ChallengeResponseMsg = LoginMsg,
    }
}
