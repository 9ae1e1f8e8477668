namespace Teradata.Client.Provider
{
    using System;
    using System.Threading;

    /// <summary>
    ///     Sends LOGON, CANCEL and LOGOFF command parcels
    /// </summary>
    internal interface ISession
    {
        /// <summary>
        /// These overloads choose encryption and the character set of the message text.
        /// </summary>
        void Send(WpMessage message, Buffer buffer, bool dataEncryption, bool unicodeCharset);

        void Send(WpMessage message, Buffer buffer, bool unicodeCharset);

        /// <summary>
        /// This returns the LAN header of the message placed in the buffer, and waits up to the
        /// given timeout.
        /// </summary>
        WpLanHeader Receive(Buffer buffer, int timeout);

        IAsyncResult BeginReceive(Buffer buffer, int timeout, CancellationToken ct, AsyncCallback callback,
            object state);

        WpLanHeader EndReceive(IAsyncResult asyncResult);

        /// <summary>
        /// Each BeginSend or BeginReceive must be completed by the matching End call, which
        /// surfaces any error.
        /// </summary>
        IAsyncResult BeginSend(WpMessage message, Buffer buffer, bool unicodeCharset, bool encrypt,
            AsyncCallback callback, object state);

        void EndSend(IAsyncResult asyncResult);

        /// <summary>
        ///     Opens a session logon
        /// </summary>
        void Open(int connectionTimeout, string password);

        /// <summary>
        ///     Open a session logon Async
        /// </summary>
        IAsyncResult BeginOpen(int connectionTimeout, string password, CancellationToken ct, AsyncCallback callback,
            object state);

        /// <summary>
        ///     Ends session Async
        /// </summary>
        void EndOpen(IAsyncResult asyncResult);
    }
}
