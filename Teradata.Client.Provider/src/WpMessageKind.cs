namespace Teradata.Client.Provider
{
    /// <summary>
    ///     The CopKind byte of the LAN header (offset 2): what a message asks for or answers.
    /// </summary>
    /// <remarks>
    ///     A request and its reply carry the same kind. The client sends a MsgXxx name and checks
    ///     the reply against the plain name, so the two are one value. Likewise the client sends
    ///     ElicitDataResponse, TestMessage and CopKindMessageReceived and keeps them as the
    ///     last sent kind under ElicitData, Test and MsgReceived.
    /// </remarks>
    internal enum WpMessageKind : byte
    {
        // A header that has not been given a kind yet (WpLanHeader)
        None = 0,

        Assign = 1,
        MsgAssign = Assign,

        MsgReAssign = 2,

        Connect = 3,
        MsgConnect = Connect,

        Reconnect = 4,
        MsgReConnect = Reconnect,

        Start = 5,

        Continue = 6,

        Abort = 7,

        Logoff = 8,
        MsgLogoff = Logoff,

        Test = 9,
        TestMessage = Test,

        Config = 10,
        MsgConfig = Config,

        AuthMethods = 11,
        MsgAuthMethods = AuthMethods,

        MsgSso = 12,

        ElicitData = 13,
        ElicitDataResponse = ElicitData,

        ElicitFile = 14,

        ElicitStartResponse = 15,

        MsgReceived = 16,
        CopKindMessageReceived = MsgReceived,
    }
}
