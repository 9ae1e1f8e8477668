// Stand-in for the database server, for tests and the example: the recoverable network protocol as the
// client negotiates it. A client whose ClientConfig offers the RecoverableNetworkProtocol, ControlData and
// Redrive features gets gateway config fields 5, 6 and 7 back. On such a session every reply of a response
// carries control data: a ContinueContext (the request and the place in its response where the next
// message starts; the client echoes it on its next Continue), and on the last one AcknowledgementRequested
// (the client's MsgReceived releases the response). The logon reply carries Redrive when the session
// options leave recovery on. When the socket of a logged-on session drops, the session (its SQL session
// and the response it holds) is kept; a new connection that names the session number in its headers
// reassigns, sends MsgReConnect with the logon string, and gets Success + EndRequest, then the session
// status (Error with a redrive status code + SessionStatusResponse) listing the request it holds. The
// client then asks for the Start response again (ElicitStartResponse) or resubmits its Continue.
// Tests make a response drop with StandInServer.DropResponse.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Teradata.Client.Provider;

namespace StandIn
{
    public sealed partial class StandInServer
    {
        private readonly ConcurrentDictionary<uint, KeptSession> _keptSessions = new ConcurrentDictionary<uint, KeptSession>();
        private int _dropAfterMessages = -1;
        private long _refuseReconnectsUntil;
        private int _reconnects;
        private int _drops;

        /// <summary>
        /// Makes the next response message of a request whose number in its response is
        /// afterMessages (0: the reply to the Start) break off: the server writes half of it and
        /// closes the socket. Reconnects that arrive within refuseReconnects after the drop have
        /// their socket closed too.
        /// </summary>
        public void DropResponse(int afterMessages, TimeSpan refuseReconnects = default)
        {
            Interlocked.Exchange(ref _refuseReconnectsUntil, refuseReconnects.Ticks);
            Volatile.Write(ref _dropAfterMessages, afterMessages);
        }

        /// <summary>Sessions taken over by a reconnect.</summary>
        public int Reconnects => Volatile.Read(ref _reconnects);

        /// <summary>Sockets the server closed in the middle of a response.</summary>
        public int Drops => Volatile.Read(ref _drops);

        internal bool Stopping => _stopping;

        /// <summary>True (once) when the response message with this number is to be dropped.</summary>
        internal bool TakeDrop(int messageNumber)
        {
            if (Volatile.Read(ref _dropAfterMessages) != messageNumber ||
                Interlocked.CompareExchange(ref _dropAfterMessages, -1, messageNumber) != messageNumber)
            {
                return false;
            }
            // From now on the refusal window counts.
            long window = Interlocked.Read(ref _refuseReconnectsUntil);
            Interlocked.Exchange(ref _refuseReconnectsUntil, window > 0 ? DateTime.UtcNow.Ticks + window : 0);
            Interlocked.Increment(ref _drops);
            return true;
        }

        internal bool RefusingReconnects => DateTime.UtcNow.Ticks < Interlocked.Read(ref _refuseReconnectsUntil);

        internal void Keep(KeptSession session)
        {
            _keptSessions[session.SessionNumber] = session;
            Log("session " + session.SessionNumber + ": connection lost, session kept for a reconnect");
        }

        internal bool IsKept(uint sessionNumber)
        {
            return _keptSessions.ContainsKey(sessionNumber);
        }

        internal KeptSession TakeKept(uint sessionNumber)
        {
            KeptSession session;
            if (_keptSessions.TryRemove(sessionNumber, out session))
            {
                Interlocked.Increment(ref _reconnects);
                return session;
            }
            return null;
        }

        /// <summary>Ends the sessions nobody reconnected to (when the server stops).</summary>
        private void DisposeKeptSessions()
        {
            foreach (uint number in _keptSessions.Keys)
            {
                KeptSession session;
                if (_keptSessions.TryRemove(number, out session))
                {
                    session.Sql.Dispose();
                }
            }
        }
    }

    /// <summary>A logged-on session whose connection dropped, waiting for the client to reconnect.</summary>
    internal sealed class KeptSession
    {
        public uint SessionNumber;
        public string User;
        public SqlSession Sql;
        public bool Ansi;
        public bool Redrive;
        public List<List<byte[]>> Response;
        public uint ResponseRequest;
        public uint ResponseBufferSize;
    }

    internal sealed partial class ServerConnection
    {
        // Status codes of the session status (the client's WpReconnectManager.RedriveStatusCode).
        private const int ResponseAvailable = 9615;
        private const int UnknownRequest = 2825;
        private const int NotLoggedOn = 8056;
        // Request state "complete" of the SessionStatusResponse open-response extension.
        private const ushort RequestComplete = 3;

        // Negotiated at config: the client offered the feature and the server answered it.
        private bool _rnp;
        private bool _controlData;
        private bool _redriveFeature;
        // Set at logon: the session options left recovery on.
        private bool _sessionRedrive;
        private bool _loggedOff;

        // The whole response of the last request, kept until the client acknowledges or replaces it.
        private List<List<byte[]>> _response;
        private uint _responseBufferSize;
        private int _messageStart;
        private int _responseMessages;

        /// <summary>
        /// The recovery part of message handling; null lets the ordinary handling go on.
        /// </summary>
        private bool? HandleRecovery(InMessage message, Encoding encoding)
        {
            uint number = message.Header.SessionNumber;
            if (number != 0 && number != _sessionNumber && _sql == null && _server.IsKept(number))
            {
                // A reconnecting client: its replies carry the session it names.
                _sessionNumber = number;
            }

            switch (message.Kind)
            {
                case WpMessageKind.MsgReConnect:
                    return HandleReconnect(message, encoding);

                case WpMessageKind.ElicitStartResponse:
                    HandleElicitStartResponse(message, encoding);
                    return true;

                case WpMessageKind.Continue:
                    if (message.Find(ParcelFlavor.Cancel) != null)
                    {
                        _response = null;
                    }
                    else
                    {
                        ApplyContinueContext(message);
                    }
                    return null;

                case WpMessageKind.MsgReceived:
                    // The acknowledgement of a response's last message releases it.
                    if (_pending == null && message.Header.RequestNumber == _pendingRequest)
                    {
                        _response = null;
                    }
                    return null;

                case WpMessageKind.Abort:
                    _response = null;
                    return null;

                case WpMessageKind.Logoff:
                    _loggedOff = true;
                    return null;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Gateway config fields for the recovery features the client's ClientConfig offers: 5
        /// recoverable network protocol, 6 control data, 7 redrive.
        /// </summary>
        private Action<ParcelBuilder> RecoveryGatewayFields(InMessage config)
        {
            HashSet<int> features = new HashSet<int>();
            InParcel clientConfig = config.Find(ParcelFlavor.ClientConfig);
            if (clientConfig != null)
            {
                // Self-defining features: a 2-byte id, a 2-byte payload length, the payload.
                int position = 0;
                while (position + 4 <= clientConfig.Body.Length)
                {
                    features.Add(clientConfig.UInt16(position));
                    position += 4 + clientConfig.UInt16(position + 2);
                }
            }
            _controlData = features.Contains(PclGatewayConfig.CONTROL_DATA);
            _rnp = features.Contains(PclGatewayConfig.RECOVERABLE_PROTOCOL);
            _redriveFeature = _controlData && features.Contains(PclGatewayConfig.REDRIVE);
            return gateway =>
            {
                if (_rnp)
                {
                    gateway.UInt16(PclGatewayConfig.RECOVERABLE_PROTOCOL).UInt16(4);
                }
                if (_controlData)
                {
                    gateway.UInt16(PclGatewayConfig.CONTROL_DATA).UInt16(4);
                }
                if (_redriveFeature)
                {
                    gateway.UInt16(PclGatewayConfig.REDRIVE).UInt16(4);
                }
            };
        }

        /// <summary>
        /// Control data of a reply made by Reply: the logon reply tells the client that redrive is
        /// on when its session options leave recovery on ('N' turns it off).
        /// </summary>
        private byte[] ControlDataFor(InMessage request, WpMessageKind kind)
        {
            if (kind != WpMessageKind.Connect || !_controlData || _sql == null)
            {
                return null;
            }
            InParcel options = request.Find(ParcelFlavor.SessOpt);
            _sessionRedrive = _redriveFeature && options != null && options.Body.Length > 2 && options.Body[2] != (byte)'N';
            return _sessionRedrive ? ControlData(null, true, false) : null;
        }

        /// <summary>ControlDataStart, [ContinueContext], [Redrive], [AcknowledgementRequested], ControlDataEnd.</summary>
        private static byte[] ControlData(byte[] continueContext, bool redrive, bool acknowledge)
        {
            List<byte[]> parcels = new List<byte[]>();
            if (continueContext != null)
            {
                parcels.Add(new ParcelBuilder(Encoding.ASCII, ParcelFlavor.ContinueContext).Bytes(continueContext).ToArray());
            }
            if (redrive)
            {
                parcels.Add(new ParcelBuilder(Encoding.ASCII, ParcelFlavor.Redrive).Byte(1).ToArray());
            }
            if (acknowledge)
            {
                parcels.Add(ParcelBuilder.Empty(ParcelFlavor.AcknowledgementRequested));
            }
            // Start and end: a 4-byte header and the 4-byte total each.
            uint total = 16;
            foreach (byte[] parcel in parcels)
            {
                total += (uint)parcel.Length;
            }
            parcels.Insert(0, new ParcelBuilder(Encoding.ASCII, ParcelFlavor.ControlDataStart).UInt32(total).ToArray());
            parcels.Add(new ParcelBuilder(Encoding.ASCII, ParcelFlavor.ControlDataEnd).UInt32(total).ToArray());

            byte[] result = new byte[total];
            int position = 0;
            foreach (byte[] parcel in parcels)
            {
                System.Buffer.BlockCopy(parcel, 0, result, position, parcel.Length);
                position += parcel.Length;
            }
            return result;
        }

        /// <summary>The parcels of a message's control data (after its parcels).</summary>
        private static List<InParcel> ControlDataOf(InMessage message)
        {
            List<InParcel> parcels = new List<InParcel>();
            int length = (int)message.Header.ControlDataLength;
            int position = message.Raw.Length - length;
            while (length > 0 && position + 4 <= message.Raw.Length)
            {
                ParcelFlavor flavor = (ParcelFlavor)(message.Raw[position] | (message.Raw[position + 1] << 8));
                int total = message.Raw[position + 2] | (message.Raw[position + 3] << 8);
                if (total < 4 || position + total > message.Raw.Length)
                {
                    break;
                }
                byte[] body = new byte[total - 4];
                System.Buffer.BlockCopy(message.Raw, position + 4, body, 0, body.Length);
                parcels.Add(new InParcel(flavor, body));
                position += total;
            }
            return parcels;
        }

        /// <summary>
        /// A Continue that echoes a ContinueContext of the held response goes on from the place the
        /// context names, so a Continue resubmitted after a reconnect gets the message that was lost.
        /// </summary>
        private void ApplyContinueContext(InMessage message)
        {
            foreach (InParcel parcel in ControlDataOf(message))
            {
                if (parcel.Flavor == ParcelFlavor.ContinueContext && parcel.Body.Length == 8 && _response != null &&
                    parcel.UInt32(0) == message.Header.RequestNumber && message.Header.RequestNumber == _pendingRequest)
                {
                    int index = (int)parcel.UInt32(4);
                    if (index <= _response.Count)
                    {
                        _pending = _response;
                        _pendingIndex = index;
                    }
                }
            }
        }

        /// <summary>Called by SendNext before it takes the groups of the next message.</summary>
        private void BeginResponseMessage(WpMessageKind kind, uint bufferSize)
        {
            if (kind == WpMessageKind.Start)
            {
                _response = _pending;
                _responseMessages = 0;
            }
            _responseBufferSize = bufferSize;
            _messageStart = _pendingIndex;
        }

        /// <summary>
        /// Writes a message of a response; on a session with control data it carries the
        /// ContinueContext, and the last one asks for an acknowledgement. The message the test
        /// asked to drop is written in half before the socket closes.
        /// </summary>
        private void WriteResponse(InMessage request, WpMessageKind kind, List<byte[]> parcels)
        {
            byte[] controlData = null;
            if (_controlData && _rnp)
            {
                byte[] context = new byte[8];
                BitConverter.GetBytes(request.Header.RequestNumber).CopyTo(context, 0);
                BitConverter.GetBytes((uint)_pendingIndex).CopyTo(context, 4);
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(context, 0, 4);
                    Array.Reverse(context, 4, 4);
                }
                controlData = ControlData(context, false, _pending == null);
            }

            if (!_server.TakeDrop(_responseMessages++))
            {
                Wire.Write(_stream, request.Header, kind, _sessionNumber, parcels, WrapFor(request), controlData);
                return;
            }

            using (MemoryStream whole = new MemoryStream())
            {
                Wire.Write(whole, request.Header, kind, _sessionNumber, parcels, WrapFor(request), controlData);
                _stream.Write(whole.GetBuffer(), 0, (int)whole.Length / 2);
                _stream.Flush();
            }
            // The message is still to be sent: the response goes on from its first group.
            _pending = _response;
            _pendingIndex = _messageStart;
            _server.Log("session " + _sessionNumber + ": socket dropped in the middle of response message " + (_responseMessages - 1));
            _client.Client.Close(0);
            throw new IOException("The stand-in dropped the connection.");
        }

        /// <summary>
        /// Called by Dispose: a logged-on session that negotiated the recoverable network protocol
        /// and lost its connection (no logoff) is kept for a reconnect.
        /// </summary>
        private void KeepForRecovery()
        {
            lock (this)
            {
                if (!_rnp || _sql == null || _loggedOff || _server.Stopping)
                {
                    return;
                }
                _server.Keep(new KeptSession
                {
                    SessionNumber = _sessionNumber,
                    User = _sql.User,
                    Sql = _sql,
                    Ansi = _ansi,
                    Redrive = _sessionRedrive,
                    Response = _response,
                    ResponseRequest = _pendingRequest,
                    ResponseBufferSize = _responseBufferSize,
                });
                _sql = null;
            }
        }

        /// <summary>
        /// MsgReConnect: the logon string is checked as at logon, then the kept session is taken
        /// over. Replies: Success + EndRequest, then the session status.
        /// </summary>
        private bool HandleReconnect(InMessage message, Encoding encoding)
        {
            if (_server.RefusingReconnects)
            {
                _server.Log("session " + _sessionNumber + ": reconnect refused, closing");
                return false;
            }

            string user = LogonUser(message, encoding);
            if (user == null)
            {
                Reply(message, WpMessageKind.Reconnect, ResponseWriter.Failure(encoding, 0, LogonFailed, LogonFailedText), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return true;
            }

            KeptSession kept = _server.IsKept(_sessionNumber) ? _server.TakeKept(_sessionNumber) : null;
            if (kept != null && !string.Equals(kept.User, _server.CanonicalUser(user), StringComparison.OrdinalIgnoreCase))
            {
                // Not this user's session: it stays for its owner.
                _server.Keep(kept);
                kept = null;
            }
            if (kept == null)
            {
                Reply(message, WpMessageKind.Reconnect, ResponseWriter.Failure(encoding, 0, NotLoggedOn, "The session is not logged on."), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return true;
            }

            _sql?.Dispose();
            _sql = kept.Sql;
            _ansi = kept.Ansi;
            _sessionRedrive = kept.Redrive;
            _response = kept.Response;
            _pendingRequest = kept.ResponseRequest;
            _responseBufferSize = kept.ResponseBufferSize;
            _pending = null;
            _server.Log("session " + _sessionNumber + ": " + user + " reconnected");

            Reply(message, WpMessageKind.Reconnect, ResponseWriter.Success(encoding, 1, 0, 0, 0), ParcelBuilder.Empty(ParcelFlavor.EndRequest));

            // The session status: the request whose response is held, complete (the stand-in runs
            // a request to its end at once); a new request or a redrive is allowed when redrive is on.
            bool held = _response != null && _pendingRequest == message.Header.RequestNumber;
            ParcelBuilder status = new ParcelBuilder(encoding, ParcelFlavor.SessionStatusResponse)
                .UInt16(1).UInt32(held ? 10u : 4u)
                .Byte((byte)(_sessionRedrive ? 1 : 0)).Byte(0).UInt16(held ? 1 : 0);
            if (held)
            {
                status.UInt32(_pendingRequest).UInt16(RequestComplete);
            }
            Reply(message, WpMessageKind.Reconnect,
                ResponseWriter.ErrorParcel(ParcelFlavor.Error, encoding, 0, held ? ResponseAvailable : UnknownRequest,
                    held ? "The response of the request is available." : "No record of the last request was found."),
                status.ToArray());
            return true;
        }

        /// <summary>ElicitStartResponse: the held response of the request, again from its start.</summary>
        private void HandleElicitStartResponse(InMessage message, Encoding encoding)
        {
            if (_response == null || message.Header.RequestNumber != _pendingRequest)
            {
                Reply(message, WpMessageKind.Start, ResponseWriter.ErrorParcel(ParcelFlavor.Error, encoding, 0, UnknownRequest, "No record of the last request was found."), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return;
            }
            _server.Log("session " + _sessionNumber + ": response of request " + _pendingRequest + " elicited again");
            _pending = _response;
            _pendingIndex = 0;
            SendNext(message, WpMessageKind.Start, _responseBufferSize);
        }
    }
}
