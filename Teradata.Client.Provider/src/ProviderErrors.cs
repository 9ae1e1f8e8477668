namespace Teradata.Client.Provider
{
    /// <summary>
    /// Numbers of the provider errors that code compares with TdError.Number. A TdError raised
    /// from a StringTable key takes its number from the key's "Number" entry in
    /// Resources/StringTable.resx (the key is named on each constant), so the two must agree.
    /// Provider error numbers start at 100001, above the database's own error codes.
    /// </summary>
    internal static class ProviderErrors
    {
        /// <summary>
        /// The connection could not be opened in time. Key TdConnectionTimeout.
        /// </summary>
        internal const int ConnectionTimeout = 100091;

        /// <summary>
        /// None of the nodes of the data source could be reached. Key WpSessionCopNodesDown.
        /// </summary>
        internal const int CopNodesDown = 100162;

        /// <summary>
        /// Sending a message failed. Key WpSessionSendError.
        /// </summary>
        internal const int SendError = 100135;

        /// <summary>
        /// Processing after a send failed. Key WpSessionPostSendError.
        /// </summary>
        internal const int PostSendError = 100146;

        /// <summary>
        /// Starting a send failed. Key WpSessionBeginSendError.
        /// </summary>
        internal const int BeginSendError = 100138;

        /// <summary>
        /// Receiving a message failed. Key WpSessionReceiveError.
        /// </summary>
        internal const int ReceiveError = 100134;

        /// <summary>
        /// Processing a received message failed. Key WpSessionPostReceiveError.
        /// </summary>
        internal const int PostReceiveError = 100145;

        /// <summary>
        /// Starting a receive failed. Key WpSessionBeginReceiveError.
        /// </summary>
        internal const int BeginReceiveError = 100137;

        /// <summary>
        /// A received message was truncated. Key WpSessionMessageTruncation.
        /// </summary>
        internal const int MessageTruncation = 100143;

        /// <summary>
        /// Receiving a response timed out. Key WpSessionReceiveTimeout.
        /// </summary>
        internal const int ReceiveTimeout = 100133;

        /// <summary>
        /// The connection was lost. Key WpSessionSocketLostConnection.
        /// </summary>
        internal const int SocketLostConnection = 100180;

        /// <summary>
        /// The TLS handshake failed. Key WpSessionTlsError.
        /// </summary>
        internal const int TlsHandshake = 100189;

        /// <summary>
        /// The WebSocket handshake failed. Key WpWebSocketHandshakeError.
        /// </summary>
        internal const int WebSocketHandshake = 100192;

        /// <summary>
        /// The port accepts only unencrypted connections. Key WpSessionEnforceUnencryptedPort.
        /// </summary>
        internal const int EnforceUnencryptedPort = 100195;

        /// <summary>
        /// The port accepts only TLS connections. Key WpSessionEnforceTlsPort.
        /// </summary>
        internal const int EnforceTlsPort = 100196;

        /// <summary>
        /// The logon security mechanism reported an error. Key WpSessionPridevikError.
        /// </summary>
        internal const int PridevikError = 100159;

        /// <summary>
        /// The logon security mechanism received a message out of order. Key WpSessionPridevikOutOfOrder.
        /// </summary>
        internal const int OutOfOrder = 100160;

        /// <summary>
        /// A claim of the OpenID Connect token does not match. Key WpSessionMechOidcMismatchedClaim.
        /// </summary>
        internal const int MismatchedClaim = 100188;

        /// <summary>
        /// The OpenID Connect identity provider returned an error. Key WpSessionMechOidcIdpError.
        /// </summary>
        internal const int WpSessionMechOidcIdpError = 100184;

        /// <summary>
        /// After a reconnect the request must be resubmitted. Key WpSessionRedriveResubmit.
        /// </summary>
        internal const int RedriveResubmit = 100172;

        /// <summary>
        /// After a reconnect the response must be asked for again. Key WpSessionRedriveElicitResponse.
        /// </summary>
        internal const int RedriveAndElicitResponse = 100173;

        /// <summary>
        /// After a reconnect the request data must be sent again. Key WpSessionRedriveElicitData.
        /// </summary>
        internal const int RedriveElicitData = 100174;

        /// <summary>
        /// After a reconnect the request must be resubmitted with a new request number. Key WpSessionRedriveResubmitWithNewRequestNo.
        /// </summary>
        internal const int RedriveResubmitWithNewRequestNo = 100175;

        /// <summary>
        /// The session is busy with another request. Key AsyncSessionBusy.
        /// </summary>
        internal const int SessionBusy = 100218;

        /// <summary>
        /// The batch is too big for the database. Key BatchSizeTooBig.
        /// </summary>
        internal const int BatchSizeTooBig = 100212;
    }
}
