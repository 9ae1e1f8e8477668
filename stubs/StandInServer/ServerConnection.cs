// Stand-in for the database server, for tests and the example: the conversation with one client
// connection (config, assign and the logon mechanism's token exchange, connect, start, continue,
// abort/cancel, test, logoff), as the provider's message managers write and read it.
using System;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Teradata.Client.Provider;

namespace StandIn
{
    internal sealed partial class ServerConnection : IDisposable
    {
        private const int UnicodeCharSet = 62;
        // Error codes and texts of the database.
        private const int LogonFailed = 8017;
        private const string LogonFailedText = "The UserId, Password or Account is invalid.";
        private const int AbortedByUser = 3110;

        private readonly StandInServer _server;
        private readonly TcpClient _client;
        private readonly Stream _stream;
        private uint _sessionNumber;

        private IServerMechanism _mechanism;
        private int _disposed;
        private string _assignedUser;
        private SqlSession _sql;
        private bool _ansi;

        // The part of the current response the client has not fetched yet.
        private List<List<byte[]>> _pending;
        private int _pendingIndex;
        private uint _pendingRequest;

        // A message read while a request ran that was not its Abort: the next one served.
        private InMessage _early;

        public ServerConnection(StandInServer server, TcpClient client, Stream stream, uint sessionNumber)
        {
            _server = server;
            _client = client;
            _client.NoDelay = true;
            _stream = stream;
            _sessionNumber = sessionNumber;
        }

        /// <summary>Serves messages until the client logs off or disconnects.</summary>
        public void Run()
        {
            try
            {
                InMessage message;
                while ((message = _early ?? Wire.Read(_stream, Decrypt)) != null)
                {
                    _early = null;
                    _server.Received(message);
                    if (!Handle(message))
                    {
                        break;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception e)
            {
                _server.Log("session " + _sessionNumber + ": " + e.GetType().Name + ": " + e.Message);
            }
            finally
            {
                Dispose();
            }
        }

        private byte[] Decrypt(byte[] wrapped)
        {
            if (_mechanism == null)
            {
                throw new InvalidDataException("No security context for an encrypted message.");
            }
            return _mechanism.Unwrap(wrapped);
        }

        private static Encoding EncodingOf(WpLanHeader header)
        {
            return header.HostCharSet == UnicodeCharSet ? (Encoding)new UTF8Encoding(false) : Encoding.Latin1;
        }

        private void Reply(InMessage request, WpMessageKind kind, params byte[][] parcels)
        {
            Wire.Write(_stream, request.Header, kind, _sessionNumber, parcels, WrapFor(request), ControlDataFor(request, kind));
        }

        /// <summary>A reply to a protected message goes back protected.</summary>
        private Func<byte[], byte[]> WrapFor(InMessage request)
        {
            IServerMechanism mechanism = _mechanism;
            return request.Wrapped && mechanism != null ? mechanism.Wrap : null;
        }

        /// <summary>Handles one message; false ends the connection.</summary>
        private bool Handle(InMessage message)
        {
            Encoding encoding = EncodingOf(message.Header);
            bool? recovery = HandleRecovery(message, encoding);
            if (recovery.HasValue)
            {
                return recovery.Value;
            }
            switch (message.Kind)
            {
                case WpMessageKind.Config:
                    Reply(message, WpMessageKind.Config, _server.ConfigParcels(encoding, RecoveryGatewayFields(message)).ToArray());
                    return true;

                case WpMessageKind.Assign:
                case WpMessageKind.MsgReAssign:
                    HandleAssign(message, encoding);
                    return true;

                case WpMessageKind.MsgSso:
                    HandleSso(message, encoding);
                    return true;

                case WpMessageKind.AuthMethods:
                    HandleAuthMethods(message, encoding);
                    return true;

                case WpMessageKind.Connect:
                    HandleConnect(message, encoding);
                    return true;

                case WpMessageKind.Start:
                    HandleStart(message, encoding);
                    return true;

                case WpMessageKind.Continue:
                    HandleContinue(message, encoding);
                    return true;

                case WpMessageKind.Abort:
                    // An Abort of no running request or open response has nothing to end: no reply.
                    if (_pending != null && _pendingRequest == message.Header.RequestNumber)
                    {
                        HandleAbort(message, encoding, WpMessageKind.Continue);
                    }
                    return true;

                case WpMessageKind.Test:
                    // ByteVar 1 asks for an echo: the header alone, same kind.
                    if (message.Raw[5] == WpLanHeader.Constants.COPECHOTEST)
                    {
                        Reply(message, WpMessageKind.Test);
                    }
                    return true;

                case WpMessageKind.MsgReceived:
                    return true;

                case WpMessageKind.Logoff:
                    Reply(message, WpMessageKind.Logoff, ResponseWriter.Success(encoding, 0, 0, 0, 0), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                    return false;

                default:
                    Reply(message, message.Kind, ResponseWriter.ErrorParcel(ParcelFlavor.Error, encoding, 0, 8019, "The message kind " + message.Kind + " is not supported."), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                    return true;
            }
        }

        #region Logon

        /// <summary>
        /// Assign: the session number travels in the header of the reply; the AssignResp carries the
        /// version. With a sign-on token the mechanism's first step answers it in an SsoResp.
        /// </summary>
        private void HandleAssign(InMessage message, Encoding encoding)
        {
            InParcel assign = message.Find(ParcelFlavor.Assign);
            _assignedUser = assign != null ? RequestText.UserOfAssign(assign.Body, encoding) : null;
            byte[] assignResp = new ParcelBuilder(encoding, ParcelFlavor.AssignResp).VarChar(_server.Settings.Version).ToArray();

            InParcel sso = message.Find(ParcelFlavor.SsoReq);
            if (sso == null)
            {
                Reply(message, message.Kind, assignResp);
                return;
            }
            _mechanism?.Dispose();
            // The older gateway takes the mechanism from the method code of the SsoReq.
            _mechanism = _server.Settings.LegacyAuthMethods ? _server.CreateMechanism((WpAuthMethodTypes)sso.Body[0]) : _server.CreateMechanism(SsoToken(sso));
            if (_mechanism == null)
            {
                Reply(message, message.Kind, ResponseWriter.Failure(encoding, 0, 8018, "The logon mechanism is not supported."), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return;
            }
            byte[] answer;
            try
            {
                answer = _mechanism.Step(SsoToken(sso));
            }
            catch (Exception e)
            {
                _server.Log("logon mechanism: " + e.Message);
                Reply(message, message.Kind, ResponseWriter.Failure(encoding, 0, LogonFailed, LogonFailedText), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return;
            }
            Reply(message, message.Kind, assignResp, SsoResponse(sso, answer));
        }

        private void HandleSso(InMessage message, Encoding encoding)
        {
            InParcel sso = message.Find(ParcelFlavor.SsoReq);
            byte[] answer;
            try
            {
                if (_mechanism == null || sso == null)
                {
                    throw new InvalidDataException("sign-on message out of order");
                }
                answer = _mechanism.Step(SsoToken(sso));
            }
            catch (Exception e)
            {
                _server.Log("logon mechanism: " + e.Message);
                Reply(message, WpMessageKind.MsgSso, ResponseWriter.Failure(encoding, 0, LogonFailed, LogonFailedText), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return;
            }
            Reply(message, WpMessageKind.MsgSso, SsoResponse(sso, answer));
        }

        /// <summary>SsoReq (PclSsoRequest): mechanism, trip count, 2-byte length, token.</summary>
        private static byte[] SsoToken(InParcel sso)
        {
            int length = sso.UInt16(2);
            byte[] token = new byte[length];
            System.Buffer.BlockCopy(sso.Body, 4, token, 0, length);
            return token;
        }

        /// <summary>SsoResp (PclSsoResponse): mechanism, code, trip count, reserved, 2-byte length, token.</summary>
        private byte[] SsoResponse(InParcel request, byte[] token)
        {
            token = token ?? Array.Empty<byte>();
            return new ParcelBuilder(Encoding.ASCII, ParcelFlavor.SsoResp)
                .Byte(request.Body[0])
                .Byte((byte)(_mechanism.Complete ? 1 : 0))
                .Byte((byte)(request.Body[1] + 1))
                .Byte(0)
                .UInt16(token.Length)
                .Bytes(token)
                .ToArray();
        }

        /// <summary>
        /// Connect: the logon string "user,password[,'account']" (or only the account when the
        /// mechanism authenticated the user) is checked against the users of the settings.
        /// </summary>
        private void HandleConnect(InMessage message, Encoding encoding)
        {
            InParcel options = message.Find(ParcelFlavor.SessOpt);
            _ansi = options != null && options.Body.Length > 0 && options.Body[0] == (byte)'A';

            string user = LogonUser(message, encoding);
            if (user == null)
            {
                Reply(message, WpMessageKind.Connect, ResponseWriter.Failure(encoding, 0, LogonFailed, LogonFailedText), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return;
            }

            _sql?.Dispose();
            _sql = _server.OpenSql(_server.CanonicalUser(user), _sessionNumber, _ansi, encoding);
            _server.Log("session " + _sessionNumber + ": " + user + " logged on");
            Reply(message, WpMessageKind.Connect, ResponseWriter.Success(encoding, 1, 0, 0, 0), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
        }

        /// <summary>
        /// The user of a logon (or reconnect) message: the one the mechanism authenticated, or the
        /// one its logon string names when the password is right; null when the logon is refused.
        /// </summary>
        private string LogonUser(InMessage message, Encoding encoding)
        {
            if (_mechanism != null && _mechanism.Complete && _mechanism.User != null)
            {
                return _mechanism.User;
            }
            InParcel logon = message.Find(ParcelFlavor.Logon);
            string logonString = logon != null ? RequestText.LogonText(logon.Body, encoding) : string.Empty;
            string[] parts = logonString.Split(',');
            string user = parts[0].Trim().Trim('"');
            string password = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            if (string.IsNullOrEmpty(user))
            {
                user = _assignedUser;
            }
            if (!_server.CheckPassword(user, password))
            {
                _server.Log("session " + _sessionNumber + ": logon of '" + user + "' refused");
                return null;
            }
            return user;
        }

        #endregion

        #region Requests

        private void HandleStart(InMessage message, Encoding encoding)
        {
            ParkKeptResponse(message);
            _pending = null;
            if (_sql == null)
            {
                Reply(message, WpMessageKind.Start, ResponseWriter.Failure(encoding, 0, 8056, "The session is not logged on."), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return;
            }
            ReadOAuthTokens(message, encoding);
            if (BeforeStart(message, encoding))
            {
                return;
            }

            List<List<byte[]>> groups = ResponseOf(encoding, () =>
            {
                RequestText request = RequestText.Parse(message, encoding);
                ResolveLobs(message, encoding, request);
                List<StatementResult> results = _sql.ExecuteRequest(request.Text, request.ParameterRows);
                ReturnLobs(message, results);
                return results;
            });

            // An abort that arrived while the request ran answers in place of the result.
            InMessage abort = AbortWaiting(message.Header.RequestNumber);
            if (abort != null)
            {
                HandleAbort(abort, encoding, WpMessageKind.Start);
                return;
            }

            _pending = groups;
            _pendingIndex = 0;
            _pendingRequest = message.Header.RequestNumber;
            SendNext(message, WpMessageKind.Start, RequestText.ResponseBufferSize(message));
        }

        /// <summary>
        /// The response groups of a request that run executes: its results, or the failure that
        /// refuses it (a database error, or a syntax error for text the stand-in cannot read).
        /// </summary>
        private static List<List<byte[]>> ResponseOf(Encoding encoding, Func<List<StatementResult>> run)
        {
            try
            {
                return ResponseWriter.Build(run(), encoding);
            }
            catch (DbsException e)
            {
                return FailureGroups(encoding, e.Code, e.Message);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidDataException)
            {
                return FailureGroups(encoding, 3706, "Syntax error: " + e.Message);
            }
        }

        private static List<List<byte[]>> FailureGroups(Encoding encoding, int code, string text)
        {
            return new List<List<byte[]>>
            {
                new List<byte[]> { ResponseWriter.Failure(encoding, 1, code, text) },
                new List<byte[]> { ParcelBuilder.Empty(ParcelFlavor.EndRequest) },
            };
        }

        /// <summary>
        /// The Abort of the request that arrived while it ran, or null. A message waiting on the
        /// socket is read (TLS and WebSocket hide its header from a peek); one that is not that Abort
        /// is kept to be served next.
        /// </summary>
        private InMessage AbortWaiting(uint requestNumber)
        {
            if (_client.Available == 0)
            {
                return null;
            }
            _early = Wire.Read(_stream, Decrypt);
            if (_early == null || _early.Kind != WpMessageKind.Abort || _early.Header.RequestNumber != requestNumber)
            {
                return null;
            }
            InMessage abort = _early;
            _early = null;
            return abort;
        }

        /// <summary>
        /// Continue: the next part of the response, or, with a Cancel parcel, the end of it.
        /// </summary>
        private void HandleContinue(InMessage message, Encoding encoding)
        {
            ResumeKeptResponse(message);
            if (message.Find(ParcelFlavor.Cancel) != null)
            {
                _pending = null;
                _sql?.ReleaseLocators(message.Header.RequestNumber);
                Reply(message, WpMessageKind.Continue, ResponseWriter.Failure(encoding, 1, AbortedByUser, "The transaction was aborted by the user."), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return;
            }
            if (_pending == null || _pendingIndex >= _pending.Count)
            {
                Reply(message, WpMessageKind.Continue, ResponseWriter.ErrorParcel(ParcelFlavor.Error, encoding, 0, 2825, "No record of the last request was found."), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return;
            }
            SendNext(message, WpMessageKind.Continue, RequestText.ResponseBufferSize(message));
        }

        private void HandleAbort(InMessage message, Encoding encoding, WpMessageKind kind)
        {
            _pending = null;
            Reply(message, kind, ResponseWriter.Failure(encoding, 1, AbortedByUser, "The transaction was aborted by the user."), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
        }

        /// <summary>
        /// Sends as many whole groups as fit the client's response buffer. A single group that does
        /// not fit is answered with error 3177 and the size it needs, so the client grows its buffer
        /// and continues.
        /// </summary>
        private void SendNext(InMessage request, WpMessageKind kind, uint bufferSize)
        {
            BeginResponseMessage(kind, bufferSize);
            List<byte[]> parcels = new List<byte[]>();
            int size = 0;
            while (_pendingIndex < _pending.Count)
            {
                List<byte[]> group = _pending[_pendingIndex];
                int groupSize = 0;
                foreach (byte[] parcel in group)
                {
                    groupSize += parcel.Length;
                }
                if (size + groupSize > bufferSize)
                {
                    break;
                }
                parcels.AddRange(group);
                size += groupSize;
                _pendingIndex++;
            }
            if (parcels.Count == 0)
            {
                int needed = 0;
                foreach (byte[] parcel in _pending[_pendingIndex])
                {
                    needed += parcel.Length;
                }
                Encoding encoding = EncodingOf(request.Header);
                parcels.Add(ResponseWriter.ErrorParcel(ParcelFlavor.Error, encoding, 0, 3177, "Response buffer size is insufficient to hold one row."));
                parcels.Add(new ParcelBuilder(encoding, ParcelFlavor.ErrorInfo).UInt16(1).UInt16(4).UInt32((uint)(needed + Wire.HeaderLength)).ToArray());
            }
            if (_pendingIndex >= _pending.Count)
            {
                _pending = null;
            }
            WriteResponse(request, kind, parcels);
        }

        #endregion

        public void Dispose()
        {
            // Both the connection's own thread and Stop dispose it; the first one does the work.
            if (Interlocked.Exchange(ref _disposed, 1) != 0)
            {
                return;
            }
            KeepForRecovery();
            _sql?.Dispose();
            _sql = null;
            _mechanism?.Dispose();
            _mechanism = null;
            _stream.Dispose();
            _client.Dispose();
            _server.Forget(this);
        }
    }
}
