/*
 * Base for managers that each run one request and reply exchange with the server. Send builds a
 * message's parcels into a buffer and passes it to the execution context chosen at construction.
 * Receive, or BeginReceive with OnReceiveComplete, reads the reply header, lets the subclass
 * reject unexpected kinds, starts the parcel factory over the body and handles trailing control
 * data. Subclasses then read parcels through ParcelFactory, calling CheckForError first so that
 * error and failure parcels throw. The buffer, the factory, the last sent kind and the control
 * data results are shared across calls on one instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using System.Runtime.ExceptionServices;
using System.Text;

namespace Teradata.Client.Provider
{
    internal abstract class WpMessageManager
    {
        /// <summary>
        /// Shared counter behind ObjectId; it is incremented atomically, so instances get distinct
        /// ids.
        /// </summary>
        private static int s_objectId;
        /// <summary>
        /// Zero until ObjectId is first read.
        /// </summary>
        private int _objectId;
        private WpSession _session;
        /// <summary>
        /// Obtained from ExeContextFactory at construction. DisposeExeContext skips disposal when
        /// this equals the session.
        /// </summary>
        private ISession _exeCtx;
        private Buffer _buffer;
        private ParcelFactory _parcelFactory;
        private int _timeout;
        /// <summary>
        /// Kind of the last message sent, including acknowledgements sent from ProcessControlData;
        /// this class reads it only in trace messages and through SentMessageKind.
        /// </summary>
        private WpMessageKind _sentMessageKind;
        /// <summary>
        /// Header from the latest asynchronous receive; BeginReceive clears it and
        /// OnReceiveComplete sets it.
        /// </summary>
        private WpLanHeader _header;
        private bool _unicodeEncoding;
        /// <summary>
        /// Copy of the control data from the most recent reply that carried any; it is parsed
        /// separately from the body.
        /// </summary>
        private byte[] _controlDataBuffer;
        /// <summary>
        /// Last continue-context parcel seen in control data; later replies that lack one do not
        /// clear it.
        /// </summary>
        PclContinueContext _continueContextParcel;
        /// <summary>
        /// Redrive status of the latest reply; reset to false on every receive and set only when a
        /// redrive parcel is present.
        /// </summary>
        private bool _redrive;

        #region Public Methods

        public abstract void Action();

        #endregion Public Methods

        #region Internal Methods

        protected abstract void ValidateResponseMessage(WpLanHeader header);

        #endregion Internal Methods

        #region Internal properties

        internal int ObjectId
        {
            get
            {
                // Ids are assigned on first read and start at 1, because 0 marks an id not yet
                // assigned.
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        #endregion Internal properties

        #region ctor

        /// <summary>
        /// Builds its own buffer sized from the session's response buffer limit and leaves
        /// ParcelFactory null, so the first receive creates the factory.
        /// </summary>
        public WpMessageManager(WpSession session, ExeContextType contextType)
        {
            Initialize(session, contextType);
            _buffer = new Buffer(SessionContext[WpSessionContext.SessionLimits.ResponseBufferSize]);
        }

        /// <summary>
        /// Initialize clears the parcel factory, which is why the caller's factory is assigned only
        /// after it runs.
        /// </summary>
        public WpMessageManager(WpSession session, Buffer buffer, ParcelFactory parcelFactory, ExeContextType contextType)
        {
            Initialize(session, contextType);
            _buffer = buffer;
            _parcelFactory = parcelFactory;
        }
		
        #endregion ctor

        #region Protected Actions
        /// <summary>
        /// Bit flags, so one step can combine actions: Receive | Send is 3.
        /// </summary>
        [Flags]
        protected enum ManagerActions
        {
            Receive = 0x1,
            Send = 0x2,
            Reset = 0x4
        } ;

        protected static bool ActionIsSet(ManagerActions step, ManagerActions flag)
        {
            // True only if every bit of flag is also set in step. For step 3 and flag Send (2), 3
            // & 2 == 2 gives true; for flag Reset (4), 3 & 4 == 0 gives false. A flag of 0 always
            // gives true.
            return ((step & flag) == flag);
        }

        #endregion Protected Actions

        #region Protected Properties

        protected WpSessionContext SessionContext
        {
            get { return _session.SessionContext; }
        }

        protected uint RequestNumber
        {
            get { return _session.RequestNumber; }
        }

        protected Buffer Buffer
        {
            get { return _buffer; }
            set { _buffer = value; }
        }

        protected ParcelFactory ParcelFactory
        {
            get { return _parcelFactory; }
        }

        protected virtual WpMessageKind SentMessageKind
        {
            get { return _sentMessageKind; }
        }

        protected ParcelHeader ParcelHeaderType
        {
            get
            {
                // Alternate parcel headers are used only when the session reports the AphRequest
                // feature; standard headers are used otherwise.
                return (SessionContext[WpSessionContext.DbsFeatures.AphRequest])
                    ? ParcelHeader.Alternate : ParcelHeader.Standard;
            }
        }

        /// <summary>
        /// Selects the Unicode parcel writer in BuildAndWriteMessage and is passed to the execution
        /// context on every send, so it must be set before Send.
        /// </summary>
        protected bool UnicodeEncoding
        {
            get { return _unicodeEncoding; }
            set { _unicodeEncoding = value; }
        }

        /// <summary>
        /// Reflects only the control data of the most recent reply, as set by ProcessControlData.
        /// </summary>
        protected bool ControlDataRedriveEnabled
        {
            get { return _redrive; }
        }

        protected bool SessionRedriveActive
        {
            get { return _session.Redrive; }
        }

        #endregion Protected Properties

        #region Public Properties

        /// <summary>
        /// Read by the parameterless Receive; Initialize sets it to -1, and it keeps that value
        /// until assigned.
        /// </summary>
        public int ReceiveTimeout
        {
            set { _timeout = value; }
        }

        public PclContinueContext ContinueContextParcel
        {
            get { return _continueContextParcel; }
        }
        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Builds into the instance buffer and then sends. The message kind is recorded only after
        /// the send returns, so a send that throws leaves the previous kind in place.
        /// </summary>
        protected void Send(WpMessage message)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected void Send(WpMessage message)",
                        ObjectId, "message={0}", (message == null) ? -1 : message.ObjectId);

            BuildAndWriteMessage(message, _buffer);
            _exeCtx.Send(message, _buffer, UnicodeEncoding);

            _sentMessageKind = message.MessageKind;

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected void Send(WpMessage message)",
                        ObjectId, "void");
        }

        /// <summary>
        /// Same as Send(message), except that the encryption choice is passed to the execution
        /// context.
        /// </summary>
        protected void Send(WpMessage message, bool dataEncryption)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected void Send(WpMessage message)",
                        ObjectId, "message={0}", (message == null) ? -1 : message.ObjectId);

            BuildAndWriteMessage(message, _buffer);
            _exeCtx.Send(message, _buffer, dataEncryption, UnicodeEncoding);

            _sentMessageKind = message.MessageKind;

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected void Send(WpMessage message)",
                        ObjectId, "void");
        }

        protected WpLanHeader Receive()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected WpLanHeader Receive()", ObjectId);
            WpLanHeader header = Receive(_timeout);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected WpLanHeader Receive()",
                                         ObjectId, "RETURN_VALUE = {0}", header.ObjectId);
            return header;
        }

        protected WpLanHeader Receive(int timeout)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected WpLanHeader Receive(Int32 timeout)", ObjectId, "timeout={0}", timeout);

            // The context fills _buffer with the reply and returns its header.
            WpLanHeader header = _exeCtx.Receive(_buffer, timeout);

            Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(WpMessageManager), ObjectId,
                 "Response messageKind received=" + header.CopKind);
            Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(WpMessageManager), ObjectId,
                 "Validating response message for _sentMessageKind=" + _sentMessageKind);
            // Validation runs before any parcel is touched, so a reply of an unexpected kind
            // throws before the factory is started.
            ValidateResponseMessage(header);

            // Only the part of the body before the control data is given to the factory: a body
            // length of 200 with 40 bytes of control data lets the factory read 160 bytes. An
            // empty body skips factory setup entirely.
            if (header.MessageBodyLength != 0)
            {
                ReceiveInit(header.MessageBodyLength - header.ControlDataLength, header.HostCharSet);
            }

            // Runs even when the body is empty, since control data is handled independently of the
            // parcel body.
            ProcessControlData(header);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected WpLanHeader Receive(Int32 timeout)",
                                    ObjectId, "RETURN_VALUE = {0}", header.ObjectId);
            return header;
        }

        protected IAsyncResult BeginReceive(AsyncCallback callback, object state)
        {
            // Delegates with timeout -1 and no cancellation token.
            return BeginReceive(-1, System.Threading.CancellationToken.None, callback, state);
        }
        
        protected IAsyncResult BeginReceive(int timeout, System.Threading.CancellationToken ct, AsyncCallback callback, object state)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected IAsyncResult BeginReceive(AsyncCallback callback, object state)",
                                        ObjectId);

            // Cleared before the receive starts, so _header can only hold a header produced by
            // this receive's completion.
            _header = null;
            // Carries the caller's callback and state; the context gets OnReceiveComplete with
            // this result as its state, and OnReceiveComplete reads it back from AsyncState.
            TdAsyncResult asyncResult = new TdAsyncResult(callback, state, LogComponent.Session);
            _exeCtx.BeginReceive(_buffer, timeout, ct, new AsyncCallback(OnReceiveComplete), asyncResult);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected IAsyncResult BeginReceive(AsyncCallback callback, object state)",
                                        ObjectId, "RETURN_VALUE = {0}", asyncResult.ObjectId);
            return asyncResult;
        }

        protected IAsyncResult BeginSend(WpMessage message, Buffer buffer, bool encrypt, AsyncCallback callback, object state)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected IAsyncResult BeginSend(WpMessage message, Buffer buffer, Boolean encrypt, AsyncCallback callback, object state)",
                                        ObjectId);

            // Builds into the buffer argument, whereas Send builds into the instance buffer.
            BuildAndWriteMessage(message, buffer);
            // The message kind travels in the async state and is recorded in OnSendComplete, not
            // here.
            WpMessageManagerAsyncState asyncState = new WpMessageManagerAsyncState(new TdAsyncResult(callback, state, LogComponent.Session), message.MessageKind);
            _exeCtx.BeginSend(message, buffer, UnicodeEncoding, encrypt, new AsyncCallback(OnSendComplete), asyncState);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected IAsyncResult BeginSend(WpMessage message, Buffer buffer, Boolean encrypt, AsyncCallback callback, object state)",
                                        ObjectId, "RETURN_VALUE = {0}", (asyncState.AsyncResult == null) ? -1 : asyncState.AsyncResult.ObjectId);

            return asyncState.AsyncResult;
        }

        protected void EndReceive(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected WpLanHeader EndReceive(IAsyncResult asyncResult)",
                                        ObjectId, "asyncResult={0}", (asyncResult == null) ? -1 : asyncResult.GetHashCode());

            // Only rethrows a stored exception and returns no header; ExceptionDispatchInfo keeps
            // the original stack trace when it rethrows.
            TdAsyncResult result = (TdAsyncResult)asyncResult;
            if (result.Exception != null)
            {
                ExceptionDispatchInfo.Capture(UtlTrace.TraceException(result.Exception)).Throw();
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected WpLanHeader EndReceive(IAsyncResult asyncResult)",
                                        ObjectId, "null");
        }

        protected void EndSend(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected void EndSend(IAsyncResult asyncResult)",
                                        ObjectId, "asyncResult={0}", (asyncResult == null) ? -1 : asyncResult.GetHashCode());

            // Like EndReceive, this rethrows the exception that OnSendComplete stored and
            // otherwise does nothing.
            TdAsyncResult result = (TdAsyncResult)asyncResult;
            if (result.Exception != null)
            {
                ExceptionDispatchInfo.Capture(UtlTrace.TraceException(result.Exception)).Throw();
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected void EndSend(IAsyncResult asyncResult)",
                                        ObjectId, "void");
        }

        protected byte[] GetEncodedBytes(string text)
        {
            // Encodes with the session's encoding. The array is sized by GetByteCount first, so
            // GetBytes fills it exactly, and an empty text gives an empty array.
            Encoding encoding = _session.SessionContext.Encoding;
            byte[] encodedBytes = new byte[encoding.GetByteCount(text)];
            encoding.GetBytes(text, 0, text.Length, encodedBytes, 0);
            return encodedBytes;
        }

        /// <summary>
        /// For replies whose only expected parcel is a success parcel: error and failure parcels
        /// throw in CheckForError, and any other flavor throws as invalid.
        /// </summary>
        protected void ProcessResponse()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected void ProcessResponse()", ObjectId);

            CheckForError();

            if (ParcelFactory.GetFlavor() != ParcelFlavor.Success)
            {
                throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.Success, ParcelFactory.GetFlavor()));
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected void ProcessResponse()", ObjectId, "void");
        }

        protected void UpdateSessionRedrive(bool redriveEnabled)
        {
            // Stored on the session, where SessionRedriveActive reads it back.
            _session.Redrive = redriveEnabled;
        }

        /// <summary>
        /// Looks only at the current parcel. Error and failure parcels become a TdException that is
        /// thrown after IsFatalError has had its chance to disconnect the session and mark the
        /// request failed. Any other flavor returns normally, and the caller continues parsing.
        /// </summary>
        protected void CheckForError(Request request)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "protected void CheckForError()", ObjectId);

            ParcelFlavor flavor = ParcelFactory.GetFlavor();
            Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(WpMessageManager), ObjectId, flavor + " parcel received");

            switch (flavor)
            {
                case ParcelFlavor.Error:
                    {
                        TdException tdExcept = new TdException((PclError)ParcelFactory.GetParcel());
                        IsFatalError(tdExcept, request);
                        throw UtlTrace.TraceException(tdExcept);
                    }

                case ParcelFlavor.Failure:
                    {
                        TdException tdExcept = new TdException((PclFailure)ParcelFactory.GetParcel());
                        IsFatalError(tdExcept, request);
                        throw UtlTrace.TraceException(tdExcept);
                    }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "protected void CheckForError()", ObjectId, "void");
        }

        protected void CheckForError()
        {
            // Used by exchanges that have no request object to mark as failed.
            CheckForError(null);
        }

        protected void InvalidMessageKind(WpMessageKind copKind)
        {
            Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(WpMessageManager), ObjectId, "Unexpected response message kind=" + copKind);
            // The received kind is written only to the trace; the thrown exception does not carry
            // it.
            throw UtlTrace.TraceException(new TdException("WpSessionInvalidResponseMessage"));
        }

        protected bool IsFatalError(TdException except, Request request)
        {
            // Only the first error's number is examined. For either of the two numbers checked,
            // the session is disconnected, the recovery callback, if any, is told the connection
            // is broken, and a given request is set to Failed. The return value only reports
            // whether this happened; CheckForError throws either way.
            if (except.Errors[0].Number == 8056 || except.Errors[0].Number == 3134)
            {
                _session.DisconnectSession();
                _session.RecoveryCallback?.SetConnectionBrokenState();
                if (request != null)
                {
                    request.State = RequestState.Failed;
                }
                return true;
            }
            return false;
        }

        #endregion Protected Methods

        #region Private mehods

        public void DisposeExeContext()
        {
            // Leaves the context alone when it is the session itself, and disposes it only if it
            // implements IDisposable.
            if (_exeCtx.Equals(_session))
                return;
            if (_exeCtx is IDisposable disp)
                disp.Dispose();
        }

        private void Initialize(WpSession session, ExeContextType contextType)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "private void Initialize(WpSession session)",
                                        ObjectId, "WpSession={0}", (session == null) ? -1 : session.ObjectId);

            // A null session throws before any execution context is requested.
            _session = session ?? throw UtlTrace.TraceException(new ArgumentNullException(nameof(session)));
            // contextType selects the kind of execution context; WpAssignManager,
            // WpAuthMethodsManager and WpConfigManager all pass ExeContextType.Off.
            _exeCtx = ExeContextFactory.GetExeContext(session, contextType);
            // Reset here; the four-argument constructor assigns it again afterwards.
            _parcelFactory = null;
            _timeout = -1;


            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "private void Initialize(WpSession session)",
                                        ObjectId, "void");
        }

        private void ReceiveInit(uint messageBodyLength, byte hostCharSet)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "private void ReceiveInit(UInt32 messageBodyLength)",
                                        ObjectId, "messageBodyLength={0}", messageBodyLength);

            if (_parcelFactory == null)
            {
                // The factory is created once per manager and then reused, so host character set
                // 62 on the first reply selects the Unicode reader for every later reply as well.
                _parcelFactory = (hostCharSet == 62) ? new ParcelFactory(_session.GetUnicodeParcelReader(_buffer), SessionContext) :
                                                                                             new ParcelFactory(_session.GetParcelReader(_buffer), SessionContext);
            }
            // Parcels are read from byte offset 52, the same offset at which BuildAndWriteMessage
            // writes them.
            _parcelFactory.BeginRead(_buffer, 52, messageBodyLength);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "private void ReceiveInit(UInt32 messageBodyLength)",
                                        ObjectId, "void");
        }

        private void OnReceiveComplete(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "private void OnReceiveComplete(IAsyncResult asyncResult)",
                                        ObjectId, "asyncResult={0}", (asyncResult == null) ? -1 : asyncResult.GetHashCode());
            // AsyncState is the TdAsyncResult created in BeginReceive, which is how the caller's
            // callback is reached.
            TdAsyncResult tdAsyncResult = ((TdAsyncResult)asyncResult.AsyncState);
            tdAsyncResult.CompletedSynchronously = asyncResult.CompletedSynchronously;

            try
            {
                // Follows the same order as Receive(int): validate the kind, start the factory
                // over the body and handle control data; the header is kept in _header.
                _header = _exeCtx.EndReceive(asyncResult);

                Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(WpMessageManager), ObjectId,
                     "Response messageKind received=" + _header.CopKind);
                Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(WpMessageManager), ObjectId,
                     "Validating response message for _sentMessageKind=" + _sentMessageKind);
                ValidateResponseMessage(_header);

                if (_header.MessageBodyLength != 0)
                {
                    ReceiveInit(_header.MessageBodyLength - _header.ControlDataLength, _header.HostCharSet);
                }

                ProcessControlData(_header);
            }
            catch (Exception except)
            {
                // Traced and stored on the result rather than thrown, because this runs as a
                // completion callback; EndReceive rethrows it later.
                UtlTrace.TraceException(except);
                tdAsyncResult.Exception = except;
            }
            finally
            {
                // In finally, so the caller's callback fires on success and on failure alike.
                tdAsyncResult.InvokeCallback();
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "private void OnReceiveComplete(IAsyncResult asyncResult)",
                                        ObjectId, "void");
        }

        private void OnSendComplete(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "private void OnSendComplete(IAsyncResult asyncResult)",
                                        ObjectId, "asyncResult={0}", (asyncResult == null) ? -1 : asyncResult.GetHashCode());

            WpMessageManagerAsyncState asyncState = ((WpMessageManagerAsyncState)asyncResult.AsyncState);
            asyncState.AsyncResult.CompletedSynchronously = asyncResult.CompletedSynchronously;

            try
            {
                // Recorded before EndSend, so the kind is updated even when the send fails.
                _sentMessageKind = asyncState.MessageKind;
					
                _exeCtx.EndSend(asyncResult);
            }
            catch (Exception except)
            {
                asyncState.AsyncResult.Exception = except;
            }
            finally
            {
                asyncState.AsyncResult.InvokeCallback();
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "private void OnSendComplete(IAsyncResult asyncResult)",
                                        ObjectId, "void");
        }

        /// <summary>
        /// Builds the parcels, checks their size and writes them. The message may exceed the
        /// session's maximum request bytes only by its control data length: a 1000-byte limit with
        /// 24 bytes of control data allows 1024. A buffer smaller than the message is enlarged and
        /// is never shrunk.
        /// </summary>
        private void BuildAndWriteMessage(WpMessage message, Buffer buffer)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpMessageManager), "private void BuildAndWriteMessage(WpMessage message)",
                                        ObjectId, "message={0}", (message == null) ? -1 : message.ObjectId);

            ParcelWriter writer = UnicodeEncoding ? _session.GetUnicodeParcelWriter() : _session.GetParcelWriter();
            uint maxRequestSize = _session.SessionContext[WpSessionContext.SessionLimits.MaxBytesRequest];
            // The size is asked for only after BuildMessage, so it is computed on the built
            // message.
            message.BuildMessage(writer, SessionContext);
            uint maxMessageSize = message.MaxMessageSize(writer);

            if (maxMessageSize > (maxRequestSize + message.ControlDataLength))
            {
                throw UtlTrace.TraceException(new TdException("InvalidRequestMsgSize"));
            }

            // The size check and the resize both apply to the buffer that was passed in.
            if (buffer.Length < maxMessageSize)
            {
                
                Logger.Instance?.LogDebug(LogComponent.Session, "WpMessageManager buffer resized to larger size={0}", maxMessageSize);
                buffer.Resize((int)maxMessageSize);
            }
            writer.BeginWrite(buffer, (int)maxMessageSize, 10);
            // Parcels start at offset 52, which matches where ReceiveInit starts reading.
            writer.Position = 52;
            message.WriteParcels(writer);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpMessageManager), "private void BuildAndWriteMessage(WpMessage message)",
                                        ObjectId, "void");
        }

        private void ProcessControlData(WpLanHeader header)
        {
            // Reset first, so a reply without a redrive parcel reports false.
            _redrive = false;

            if (header.ControlDataLength == 0)
            {
                return;
            }

            // Control data sits at the end of the message: for a 300-byte message with 40 bytes of
            // control data, the copy starts at offset 260.
            uint controlDataOffset = header.MessageLength - header.ControlDataLength;
            _controlDataBuffer = new byte[header.ControlDataLength];
            System.Buffer.BlockCopy(_buffer, (int)controlDataOffset, _controlDataBuffer, 0, (int)header.ControlDataLength);
            // Control data is always parsed with the Unicode reader, whatever the body's character
            // set.
            ParcelReader reader = _session.GetUnicodeParcelReader(_controlDataBuffer);
            reader.BeginRead(_controlDataBuffer, 0);
            ParcelFactory parcelFactory = new ParcelFactory(reader, SessionContext);
            parcelFactory.BeginRead(_controlDataBuffer, 0, header.ControlDataLength);

            // The do-while handles the first parcel before MoveNextParcel is called; flavors other
            // than these three are skipped.
            do
            {
                switch (parcelFactory.GetFlavor())
                {
                    case ParcelFlavor.AcknowledgementRequested:
                        // Sends an acknowledgement at once, while the reply is still being
                        // processed, and this updates _sentMessageKind.
                        SendCopKindMessageReceived(header.RequestNumber);
                        break;
                    case ParcelFlavor.ContinueContext:
                        _continueContextParcel = (PclContinueContext)parcelFactory.GetParcel();
                        break;
                    case ParcelFlavor.Redrive:
                        PclRedrive parcel = (PclRedrive)parcelFactory.GetParcel();
                        _redrive = parcel.RedriveStatus;
                        break;
                }
            }
            while (parcelFactory.MoveNextParcel());
        }

        /// <summary>
        /// A separate buffer keeps the reply in _buffer intact, since that reply is still parsed
        /// after this send. The message is handed straight to the context, without
        /// BuildAndWriteMessage.
        /// </summary>
        private void SendCopKindMessageReceived(uint requestNumber)
        {
			//message size will never exceed response buffer size
			Buffer buffer = new Buffer(10 + SessionContext[WpSessionContext.SessionLimits.ResponseBufferSize]);
            WpCopKindMessageReceivedMessage message = new WpCopKindMessageReceivedMessage(ParcelHeaderType, requestNumber);
            _exeCtx.Send(message, buffer, UnicodeEncoding);
            _sentMessageKind = message.MessageKind;
        }

        #endregion Private Methods

        #region Private Classes

        /// <summary>
        /// Carries the caller's result and the sent message kind from BeginSend to OnSendComplete.
        /// </summary>
        private class WpMessageManagerAsyncState
        {
            TdAsyncResult _asyncResult;
            WpMessageKind _messageKind;

            public WpMessageManagerAsyncState(TdAsyncResult asyncResult, WpMessageKind messageKind)
            {
                _asyncResult = asyncResult;
                _messageKind = messageKind;
            }

            public WpMessageKind MessageKind
            {
                get { return _messageKind; }
            }

            public TdAsyncResult AsyncResult
            {
                get { return _asyncResult; }
            }
        }

        #endregion Private Classes
    }
}
