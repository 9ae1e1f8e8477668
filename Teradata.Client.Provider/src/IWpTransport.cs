/*
 * Abstracts a network transport: connecting within a timeout tracked by a stopwatch wrapper,
 * sending byte ranges, receiving into a Buffer, and disconnecting, with synchronous and Begin/End
 * asynchronous forms. It also reports the SSL and encryption state and the SslMode, and accepts
 * the session number and a logoff-sent flag.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Threading;

    internal interface IWpTransport
    {
        void Connect(UtlStopwatchWrapper timer, int timeout);

        /// <summary>
        /// Each Begin call pairs with its End call, which takes the IAsyncResult that Begin
        /// returned.
        /// </summary>
        IAsyncResult BeginConnect(UtlStopwatchWrapper timer, int timeout, CancellationToken ct, AsyncCallback callback,
            object state);

        void EndConnect(IAsyncResult asyncResult);

        void Disconnect();

        bool IsConnected();

        bool IsDisconnected();

        bool IsSslStream { get; }

        bool IsEncrypted { get; }

        SslMode SslMode { get; }

        void SetLogoffSent(bool logoffSent);

        void SetSessionNumber(uint sessionNumber);

        void Send(byte[] buffer, int offset, int size);

        void Receive(Buffer buffer, int timeout);

        IAsyncResult BeginReceive(Buffer buffer, int timeout, CancellationToken ct, AsyncCallback callback, object state);

        void EndReceive(IAsyncResult asyncResult);

        IAsyncResult BeginSend(byte[] buffer, int offset, int messageLength, AsyncCallback callback, object state);

        void EndSend(IAsyncResult asyncResult);

        IPTransportInfo GetSocketInfo();

        String GetTargetName();

        void Dispose();
    }
}
