namespace Teradata.Client.Provider
{
    /// <summary>
    ///     The CopClass byte of the LAN header (offset 1). Bit 0x80 of that byte marks an
    ///     encrypted header (WpLanHeader), so the classes use the low seven bits only.
    /// </summary>
    internal enum WpMessageClass : byte
    {
        // Session control: config, assign, sign-on, connect, reconnect and logoff. A new
        // WpLanHeader starts with this class.
        ReqClass = 1,
        CopClassRequest = ReqClass,

        // Requests of a session and their responses: start, continue, abort, test
        RequestResponse = 2,

        // Data the client sends in answer to the database: elicited data and acknowledgements
        Data = 3,
    }
}
