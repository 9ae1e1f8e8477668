/*
 * Runs one request over a session and reads back its response parcels. A start message is built
 * from command text and optional parameter rows, sent either synchronously or through a
 * TdAsyncResult callback, and the response is then read parcel by parcel through a ParcelFactory
 * that sits over a Buffer. More of the response is fetched with continue messages. With read-ahead
 * on, two buffer/factory pairs are used: the caller reads one while a continue fills the other,
 * and UtlWaitHandle plus _continueException hand the outcome of that background fetch back to the
 * reader. Every send is bracketed by BeginTransmit and EndTransmit on the session. Close waits for
 * any pending fetch and cancels a response that was not read to its end, and Initialize makes a
 * Closed request reusable.
 */
using System;
using System.Data;
using System.Runtime.ExceptionServices;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
namespace Teradata.Client.Provider
{
    // This class is used for internal purposes only, not to be exposed in the API
    sealed internal class Request
    {
        /// <summary>
        /// Counter shared by all instances. It is bumped atomically the first time an instance's
        /// ObjectId is read, so trace ids start at 1 and are handed out in order of first use
        /// rather than order of construction.
        /// </summary>
        static int s_objectId;
        int _objectId;

        /// <summary>
        /// Lifecycle state. Initialize accepts only Closed or Initialized. Close refuses Active,
        /// ElicitingData and Aborting, and IsActive reports that same set. OnContinueComplete moves
        /// the state to Errored when a background continue fails.
        /// </summary>
        RequestState _state;
        UInt32 _requestNumber;
        WpSession _session;
        UInt32 _responseBufferSize;
        /// <summary>
        /// Buffers and parcel factories are parallel arrays indexed by _activeBuffer. They hold two
        /// entries when read-ahead is on and one otherwise. ResetActiveBuffer, which flips between
        /// the two slots, is reached only on read-ahead paths.
        /// </summary>
        Buffer[] _buffers;
        ParcelFactory[] _parcelFactories;
        int _activeBuffer;
        const int PRIMARY = 0;
        const int SECONDARY = 1;
        /// <summary>
        /// Completed whenever no asynchronous continue is outstanding. SendContinueMessageAsyncApm
        /// resets it before sending, and OnContinueComplete (or a failed send) sets it, so readers
        /// that wait on it see the finished buffer or the stored exception.
        /// </summary>
        UtlWaitHandle _continueWaitHandle;
        /// <summary>
        /// Outcome of the last asynchronous continue. Null means it succeeded. It is written before
        /// the wait handle is set, so a woken reader always sees the final value.
        /// </summary>
        Exception _continueException;
        /// <summary>
        /// Factory the caller is reading from. Under read-ahead it differs from the ParcelFactory
        /// property, which names the buffer being filled in the background. The two are brought
        /// together only when GetNextBuffer or GetNextBufferAsync switches to the new buffer.
        /// </summary>
        ParcelFactory _currentParcelFactory;
        Dictionary<UInt32, TeraTypeLobWrapper> _deferredParameterList;
        /// <summary>
        /// Tracks whether this request has begun a session transmit. EndTransmit skips the session
        /// call while it is Undefined, the value set by the constructor and by Initialize.
        /// </summary>
        SynchronizationState _syncSessionState;
        Boolean _keepResponse;
        Boolean _inlineLobs;
        /// <summary>
        /// Request timeout in the unit the session uses. -1 means no timeout, and the
        /// RequestTimeout setter folds any value of zero or below into -1.
        /// </summary>
        int _timeout;
        Boolean _mapErrorToException;
        TdAsyncResult _asyncResult;
        Boolean _readAhead;
        GeneratedDataBehavior _generatedDataBehavior;
        Boolean _dataEncryption;
        Boolean _enableStatementIndependence;
        Boolean _unicodeEncoding;
        IExternalFile _externalFile;
        /// <summary>
        /// Batch position fields for multi-row parameter arrays. A starting index of 0 marks the
        /// first pass, which is the only pass that normalizes rows, considers LOB inlining and
        /// assigns deferred LOB ids.
        /// </summary>
        UInt32 _lastParameterRowIndexProcessed;
        UInt32 _startingParameterRowIndex;
        UInt32 _commandTextByteLength;
        PclContinueContext _continueContextParcel;
        ExeContextType _rnpStrategy;

        internal int ObjectId
        {
            get
            {
                // Assigned lazily, so a request whose id is never traced never consumes a counter
                // value.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        public Request(WpSession session)
            : this(session, false)
        {
        }

        public Request(WpSession session, Boolean enableUnicodeEncoding)
            : this(session, enableUnicodeEncoding, null)
        {
        }

        /// <summary>
        /// Reads data encryption, response buffer size and read-ahead from the session context
        /// before allocating buffers. The order matters: InitBuffers sizes each buffer from
        /// _responseBufferSize and picks the unicode or plain parcel reader from _unicodeEncoding,
        /// so both must already be set. A null session throws ArgumentNullException before anything
        /// is read.
        /// </summary>
        public Request(WpSession session, Boolean enableUnicodeEncoding, IExternalFile externalFile)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            _unicodeEncoding = enableUnicodeEncoding;
            _session = session;
            _dataEncryption = session.SessionContext[WpSessionContext.SessionOptions.DataEncryption];
            _responseBufferSize = _session.SessionContext[WpSessionContext.SessionLimits.ResponseBufferSize];
            _readAhead = _session.SessionContext[WpSessionContext.SessionOptions.ReadAhead];
            _state = RequestState.Initialized;
            _externalFile = externalFile;

            // Read-ahead needs a second buffer so one can be filled by a background continue while
            // the other is read.
            if (_readAhead)
            {
                InitBuffers(2);
            }
            else
            {
                InitBuffers(1);
            }

            // Initialize leaves the handle completed, so the first Wait in Close or GetNextBuffer
            // returns at once when no continue was ever sent.
            _continueWaitHandle = new UtlWaitHandle();
            _continueWaitHandle.Initialize();
            // The start response is read from the primary slot, which is also the active slot at
            // this point.
            _currentParcelFactory = _parcelFactories[PRIMARY];
            _timeout = -1; // default
            _mapErrorToException = true; // Providing data exceptions on a per request basis
            _generatedDataBehavior = GeneratedDataBehavior.None;
            _syncSessionState = SynchronizationState.Undefined;
            // Default retry strategy, exposed and changeable through RNPStrategy.
            _rnpStrategy = ExeContextType.DefaultRetryFaultNotify;
        }

        private Request()
        {
        }

        public Dictionary<uint, TeraTypeLobWrapper> DeferredParameterList
        {
            get
            {
                return _deferredParameterList;
            }
            set
            {
                _deferredParameterList = value;
            }
        }

        public RequestState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        public Boolean KeepResponse
        {
            get
            {
                return _keepResponse;
            }
            set
            {
                _keepResponse = value;
            }
        }

        public Boolean InlineLobs
        {
            get
            {
                return _inlineLobs;
            }
            set
            {
                _inlineLobs = value;
            }
        }

        public int RequestTimeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                // Example: 0 or -5 are stored as -1, while 30 is kept as 30.
                _timeout = (value <= 0) ? -1 : value; // normalize to the no value designator
            }
        }

        public Boolean MapErrorToException
        {
            get
            {
                return _mapErrorToException;
            }
            set
            {
                _mapErrorToException = value;
            }
        }

        /// <summary>
        /// Both cancel flags are cleared by Initialize when a Closed request is reused; nothing in
        /// this class sets them.
        /// </summary>
        public Boolean CancelRequest { get; set; }
        
        public Boolean CancelRequestDueToTimeout { get; set; }

        public UInt32 RequestNumber
        {
            get
            {
                return _requestNumber;
            }
            set
            {
                _requestNumber = value;
            }
        }

        public UInt32 ResponseBufferSize
        {
            get
            {
                return _responseBufferSize;
            }
            set
            {
                _responseBufferSize = value;
            }
        }

        public GeneratedDataBehavior GeneratedDataBehavior
        {
            get
            {
                return _generatedDataBehavior;
            }
            set
            {
                _generatedDataBehavior = value;
            }
        }

        public Boolean DataEncryption
        {
            get
            {
                return _dataEncryption;
            }
            set
            {
                _dataEncryption = value;
            }
        }

        public Boolean EnableStatementIndependence
        {
            get
            {
                return _enableStatementIndependence;
            }
            set
            {
                _enableStatementIndependence = value;
            }
        }

        public Boolean UnicodeEncoding
        {
            get
            {
                return _unicodeEncoding;
            }
            set
            {
                _unicodeEncoding = value;
            }
        }

        public IExternalFile ExternalFile
        {
            get
            {
                return _externalFile;
            }
            set
            {
                _externalFile = value;
            }
        }

        /// <summary>
        /// Copied from the start request manager after its Action returns, so multi-row batches can
        /// resume from the next row.
        /// </summary>
        public UInt32 LastParameterRowIndexProcessed
        {
            get
            {
                return _lastParameterRowIndexProcessed;
            }
        }

        /// <summary>
        /// Write-only. It must be set before ExecuteStartRequest, because 0 selects the first-pass
        /// work (normalization, LOB inlining, deferred UID assignment) and any other value
        /// continues a batch.
        /// </summary>
        public UInt32 StartingParameterRowIndex
        {
            set
            {
                _startingParameterRowIndex = value;
            }
        }
        
        /// <summary>
        /// Write-only. ExecuteStartRequest overwrites it from the command text before using it, so
        /// a value set here does not reach that path.
        /// </summary>
        public UInt32 CommandTextByteLength
        {
            set
            {
                _commandTextByteLength = value;
            }
        }

        public PclContinueContext ContinueContextParcel
        {
            get
            {
                return _continueContextParcel;
            }
            set
            {
                _continueContextParcel = value;
            }
        }

        public ExeContextType RNPStrategy
        {
            get
            {
                return _rnpStrategy;
            }
            set
            {
                _rnpStrategy = value;
            }
        }

        /// <summary>
        /// Factory of the active slot, which is the one a send fills. Compare
        /// _currentParcelFactory, which is the one being read.
        /// </summary>
        ParcelFactory ParcelFactory
        {
            get
            {
                return _parcelFactories[_activeBuffer];
            }
        }

        /// <summary>
        /// Buffer of the active slot, paired with the ParcelFactory property above.
        /// </summary>
        Buffer Buffer
        {
            get
            {
                return _buffers[_activeBuffer];
            }
        }

        #region Public Methods

        // Synchronous Execute
        public void Execute(String commandText)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void Execute(String commandText)", ObjectId,"commandText = {0}", commandText);
            // Plain text execution: no parameter rows and not a trusted request.
            Execute(commandText, null, false);
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void Execute(String commandText)", ObjectId, "void");
        }//Execute

        public void Execute(String commandText, TeraTypeBase[][] parameters, Boolean isTrustedRequest)
        {
            if (Logger.Instance!=null)  Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void Execute(String commandText, TeraTypeBase[][] parameters, Boolean isTrustedRequest)", ObjectId, "commandText = {0}", commandText);
            // Synchronous path: ExecuteStartRequest rethrows any failure to the caller.
            ExecuteStartRequest(commandText, parameters, PclOptions.ExecutionMode.Execute, false, isTrustedRequest);
            if (Logger.Instance!=null)  Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void Execute(String commandText, TeraTypeBase[][] parameters, Boolean isTrustedRequest)", ObjectId, "void");
        }

        public void Prepare(String commandText)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void Prepare(String commandText)", ObjectId, "commandText = {0}", commandText);
            // Prepare sends no parameter rows, whatever the caller holds.
            ExecuteStartRequest(commandText, null, PclOptions.ExecutionMode.Prepare, false, false);
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void Prepare(String commandText)", ObjectId, "void");
        }

        public IAsyncResult Prepare(String commandText, AsyncCallback callback, Object state)
        {
            if (Logger.Instance!=null)  Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void Prepare(String commandText, AsyncCallback callback, Object state)", ObjectId, "commandText = {0}", commandText);
            // The async result must exist before ExecuteStartRequest runs, because both its catch
            // block and OnRequestComplete report through _asyncResult.
            _asyncResult = new TdAsyncResult(callback, state, LogComponent.Session);
            ExecuteStartRequest(commandText, null, PclOptions.ExecutionMode.Prepare, true, false);
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void Prepare(String commandText, AsyncCallback callback, Object state)", ObjectId, "_asyncResult={0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        public void PrepareAndExecute(String commandText)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void PrepareAndExecute(String commandText)", ObjectId, "commandText = {0}", commandText);
            // Forwards with null parameters, so only the command text is sent.
            PrepareAndExecute(commandText, null);
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void PrepareAndExecute(String commandText)", ObjectId, "void");
        }

        public void PrepareAndExecute(String commandText, TeraTypeBase[][] parameters)
        {
            if (Logger.Instance!=null)  Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void PrepareAndExecute(String commandText, TeraTypeBase[][] parameters)", ObjectId, "commandText = {0}", commandText);
            ExecuteStartRequest(commandText, parameters, PclOptions.ExecutionMode.PrepareAndExecute, false, false);
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void PrepareAndExecute(String commandText, TeraTypeBase[][] parameters)", ObjectId, "void");
        }

        // TSR Multisession
        public void ExecuteMultiTsr(String requestText, Boolean splPrintOpt, Boolean splSaveOpt)
        {
            if (Logger.Instance!=null)  Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void ExecuteMultiTsr(String requestText, Boolean splPrintOpt, Boolean splSaveOpt)", ObjectId, "requestText = {0}, splPrintOpt = {1}, splSaveOpt = {2}", requestText, splPrintOpt, splSaveOpt);
            // Starts a start message on the session and lets a stored-procedure manager send and
            // receive on the active buffer. EndTransmit runs on success and on every failure
            // except a receive timeout, and the manager's execution context is disposed in every
            // case.
            BeginTransmit(WpSession.MessageType.StartMessage, false);
            WpStoredProcedureManager startRequestManager = new WpStoredProcedureManager(_session, Buffer, ParcelFactory, this, requestText, splPrintOpt, splSaveOpt);
            try
            {
                startRequestManager.Action();
                EndTransmit();
            }
            catch (Exception e)
            {
                TdException te = e as TdException;
                // A TdException whose first error is ReceiveTimeout leaves the transmit open, the
                // same rule ExecuteStartRequest applies. Any other exception, including
                // non-TdException ones, ends it before rethrowing.
                if (te == null || te.Errors[0].Number != ProviderErrors.ReceiveTimeout)
                {
                    EndTransmit();
                }
                throw;
            }
            finally
            {
                startRequestManager.DisposeExeContext();
            }
            if (Logger.Instance!=null)  Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void ExecuteMultiTsr(String requestText, Boolean splPrintOpt, Boolean splSaveOpt)", ObjectId, "void");
        }

        public IAsyncResult Execute(String commandText, AsyncCallback callback, Object state)
        {
            if (Logger.Instance!=null)  Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void Execute(String commandText, AsyncCallback callback, Object state)", ObjectId, "commandText = {0}", commandText);
            // Same ordering as the async Prepare: create _asyncResult first, since the start path
            // completes or fails through it.
            _asyncResult = new TdAsyncResult(callback, state, LogComponent.Session);
            ExecuteStartRequest(commandText, null, PclOptions.ExecutionMode.Execute, true, false);
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void Execute(String commandText, AsyncCallback callback, Object state)", ObjectId, "_asyncResult={0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        public IAsyncResult Execute(String commandText, TeraTypeBase[][] parameters, Boolean isTrustedRequest, AsyncCallback callback, Object state)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void Execute(String commandText, TeraTypeBase[][] parameters, AsyncCallback callback, object state)", ObjectId, "commandText = {0}", commandText);
            // Trusted flag and parameter rows go to the synchronous-style overload of the start
            // manager only in the sync path; the async path passes neither the trusted flag nor
            // statement independence to the manager.
            _asyncResult = new TdAsyncResult(callback, state, LogComponent.Session);
            ExecuteStartRequest(commandText, parameters, PclOptions.ExecutionMode.Execute, true, isTrustedRequest);
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void Execute(String commandText, TeraTypeBase[][] parameters, AsyncCallback callback, object state)", ObjectId, "_aysncResult={0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        public IAsyncResult PrepareAndExecute(String commandText, TeraTypeBase[][] parameters, AsyncCallback callback, Object state)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void PrepareAndExecute(String commandText, TeraTypeBase[][] parameters, AsyncCallback callback, object state)", ObjectId, "commandText = {0}", commandText);
            _asyncResult = new TdAsyncResult(callback, state, LogComponent.Session);
            ExecuteStartRequest(commandText, parameters, PclOptions.ExecutionMode.PrepareAndExecute, true, false);
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void PrepareAndExecute(String commandText, TeraTypeBase[][] parameters, AsyncCallback callback, object state)", ObjectId, "_asyncResult={0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        public void Initialize()
        {
            // Only a Closed or freshly Initialized request can be reinitialized; any other state
            // throws InvalidOperationException.
            switch (_state)
            {
                // Restores every per-execution option to its constructor default. Read-ahead, data
                // encryption and the allocated buffers are kept, and the response buffer size is
                // re-read from the session while the existing buffers keep whatever larger size
                // they grew to.
                case RequestState.Closed:
                    _state = RequestState.Initialized;
                    CancelRequest = false;
                    CancelRequestDueToTimeout = false;
                    _keepResponse = false;
                    _inlineLobs = false;
                    _generatedDataBehavior = GeneratedDataBehavior.None;
                    _timeout = -1;
                    _mapErrorToException = true;
                    _responseBufferSize = _session.SessionContext[WpSessionContext.SessionLimits.ResponseBufferSize];
                    // Points reading back at the primary slot, matching the layout a new start
                    // request expects.
                    _activeBuffer = PRIMARY;
                    _currentParcelFactory = _parcelFactories[PRIMARY];
                    _continueException = null;
                    _enableStatementIndependence = false;
                    _unicodeEncoding = false;
                    _externalFile = null;
                    _startingParameterRowIndex = 0;

                    // Replaces the wait handle's source with a completed one, discarding any
                    // earlier state.
                    _continueWaitHandle.Initialize();
                    // Each factory, including the read-ahead one, is reset so no parcel position
                    // carries over into the next request.
                    foreach (ParcelFactory pf in _parcelFactories)
                    {
                        pf.Initialize();
                    }
                    // Falls through so both entry states end with the transmit state Undefined,
                    // which makes EndTransmit a no-op until the next BeginTransmit.
                    goto case RequestState.Initialized;
                case RequestState.Initialized:
                    _syncSessionState = SynchronizationState.Undefined;
                    break;
                default:
                    throw UtlTrace.TraceException(new InvalidOperationException());
            }//switch
        }

        public void Close()
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void Close()", ObjectId);

            // First, wait for any outstanding readAhead. 
            _continueWaitHandle.Wait();
            bool found;
            switch (_state)
            {
                // Requests that failed, errored or never ran just move to Closed; nothing is sent.
                case RequestState.Failed:
                case RequestState.Errored:
                case RequestState.Initialized:
                    _state = RequestState.Closed;
                    break;
                case RequestState.Succeeded:
                    // A cancel is sent only on a live session, and only when part of the response
                    // may still be held on the server.
                    if (_session.IsConnected)
                    {
                        // Cancel when the caller asked to keep the response, or under read-ahead
                        // when neither the buffer being read nor the one being filled holds
                        // EndRequest.
                        if (_keepResponse ||
                            (_readAhead && !_currentParcelFactory.ContainsEndRequest && !ParcelFactory.ContainsEndRequest))
                        {
                            SendCancelMessage();
                        }
                        else if (!_readAhead)
                        {
                            found = false;
                            do
                            {
                                if (_currentParcelFactory.GetFlavor() == ParcelFlavor.EndRequest)
                                {
                                    found = true;
                                    break;
                                }
                            } while (_currentParcelFactory.MoveNextParcel());
                            if (!found)
                            {
                                SendCancelMessage();
                            }
                        }
                    }
                    // Succeeded always ends Closed, whether or not a cancel was sent or the
                    // session was connected.
                    _state = RequestState.Closed;
                    break;
                case RequestState.Active:
                case RequestState.ElicitingData:
                case RequestState.Aborting:
                    // The state is left unchanged; the caller must finish or abort the request
                    // before closing.
                    throw UtlTrace.TraceException(new TdException("CannotCloseActiveRequest"));
                case RequestState.Closed:
                default:
                    break;
            }
            // Deferred LOB bookkeeping is dropped in every state except the throwing ones,
            // including when the request was already Closed.
            if (_deferredParameterList != null)
            {
                _deferredParameterList.Clear();
                _deferredParameterList = null;
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void Close()", ObjectId, "void");
        }

        public void Abort(Boolean anotherThread)
        {
            if (Logger.Instance!=null)  Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public void Abort(Boolean cancelRequest)", ObjectId, "cancelRequest={0}", anotherThread);
            // Only an Active request is aborted; in any other state the call does nothing.
            if (_state == RequestState.Active)
            {
                // From another thread a separate response buffer and factory are built at the
                // current response size, so the abort reply does not overwrite the buffer the
                // owning thread may be reading. No EndTransmit is done on this path.
                if (anotherThread)
                {
                    Buffer responseBuffer = new Buffer(_responseBufferSize);
                    ParcelFactory parcelFactory = new ParcelFactory(_session.GetParcelReader(responseBuffer), _session.SessionContext);
                    WpAbortRequestManager abortRequestManager = new WpAbortRequestManager(_session, responseBuffer, parcelFactory, this, false);
                    abortRequestManager.Action();
                }
                else
                {
                    // On the owning thread the active buffer and factory take the abort reply. The
                    // finally ends the transmit, which is skipped while the sync state is
                    // Undefined, and disposes the manager even if the abort fails.
                    WpAbortRequestManager abortRequestManager = new WpAbortRequestManager(_session, Buffer, ParcelFactory, this, true);
                    try
                    {
                        abortRequestManager.Action();
                    }
                    finally
                    {
                        EndTransmit();
                        abortRequestManager.DisposeExeContext();
                    }
                }
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void Abort(Boolean readResponse)", ObjectId, "void");
        }//Abort

        public Boolean IsActive()
        {
            // The same three states that make Close throw CannotCloseActiveRequest.
            switch (_state)
            {
                case RequestState.Active:
                case RequestState.ElicitingData:
                case RequestState.Aborting:
                    return true;
            }
            return false;
        }//IsActive

        public Boolean NextParcel()
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "Boolean NextParcel()", ObjectId);
            // Reached only on an instance built by the private constructor, where no factory was
            // ever assigned.
            if (_currentParcelFactory == null)
            {
                throw UtlTrace.TraceException(new InvalidOperationException());
            }
            Boolean foundParcel;
            // Buffer exhausted without EndRequest: fetch the next buffer and report true without
            // checking its contents, relying on the new factory being placed on its first parcel.
            if (_currentParcelFactory.EndOfData() && _currentParcelFactory.GetFlavor() != ParcelFlavor.EndRequest)
            {
                GetNextBuffer(false, null);
                foundParcel = true;
            }
            else
            {
                // An Error parcel asking for a larger response buffer is not handed to the caller.
                // It is passed on so that, without read-ahead, SendContinueMessage grows the
                // buffer through SetResponseBuffer before fetching again.
                foundParcel = _currentParcelFactory.MoveNextParcel();
                if (_currentParcelFactory.GetFlavor() == ParcelFlavor.Error)
                {
                    PclError pclError = (PclError)_currentParcelFactory.GetParcel();
                    if (pclError.ShouldGrowResponseBuffer())
                    {
                        GetNextBuffer(false, pclError);
                        foundParcel = true;
                    }
                }
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "Boolean NextParcel()", ObjectId, "RETURN_VALUE = {0}", foundParcel);
            return foundParcel;
        }//NextParcel

        public async Task<Boolean> NextParcelAsync(CancellationToken cancellationToken)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "Boolean NextParcelAsync()", ObjectId);
            if (_currentParcelFactory == null)
            {
                throw UtlTrace.TraceException(new InvalidOperationException());
            }
            Boolean foundParcel;
            // Same decisions as NextParcel. Cancellation is checked only right before a network
            // fetch, so stepping within a buffer is never interrupted.
            if (_currentParcelFactory.EndOfData() && _currentParcelFactory.GetFlavor() != ParcelFlavor.EndRequest)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The continue sent by GetNextBufferAsync takes its error from the current
                // factory's PclError, not from this argument.
                await GetNextBufferAsync(null).ConfigureAwait(false);
                foundParcel = true;
            }
            else
            {
                foundParcel = _currentParcelFactory.MoveNextParcel();
                if (_currentParcelFactory.GetFlavor() == ParcelFlavor.Error)
                {
                    PclError pclError = (PclError)_currentParcelFactory.GetParcel();
                    if (pclError.ShouldGrowResponseBuffer())
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        await GetNextBufferAsync(pclError).ConfigureAwait(false);
                        foundParcel = true;
                    }
                }
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "Boolean NextParcelAsync()", ObjectId, "RETURN_VALUE = {0}", foundParcel);
            return foundParcel;
        }//NextParcelAsync

        // Throws DataException if a new row is not found.
        public Boolean NextRow()
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "Boolean NextRow()", ObjectId);
            // Example: with parcels Record, Record, EndStatement and the reader on the first
            // Record, a call steps to the second Record and returns true, the next call steps to
            // EndStatement and returns false, and later calls return false at once without moving.
            ParcelFlavor flavor = GetFlavor();
            switch (flavor)
            {
                case ParcelFlavor.EndStatement:
                case ParcelFlavor.EndRequest:
                    if (Logger.Instance!=null) Logger.Instance.LogTraceExternalCallReturn(LogComponent.DataReader, "Request", "Boolean NextRow()", ObjectId, "RETURN_VALUE={0}", false);
                    return false;
                // A multipart row is skipped to its EndMultipartRecord, fetching buffers while the
                // search runs out of data or stops on an Error parcel; that error is passed on so
                // the buffer can grow.
                case ParcelFlavor.MultipartRecord:
                    // Look for EndMultipartRecord in buffer
                    PclError pclError;
                    while (!FindEndMultipartRecordParcelInBuffer(out pclError))
                    {
                        GetNextBuffer(false, pclError);
                    }
                    break;
                case ParcelFlavor.Record:
                case ParcelFlavor.DataInfo:
                case ParcelFlavor.EndMultipartRecord:
                case ParcelFlavor.DataInfoX:
                case ParcelFlavor.StatementInfoEnd:
                    // Nothing to do here.
                    break;
                // Error and Failure parcels become TdExceptions built from the parcel; any other
                // flavor is reported as an unexpected response.
                default:
                    ThrowParcelException(flavor, ParcelFlavor.NoFlavor);
                    break;
            }//switch

            // Step one parcel, or one buffer if this one is used up, so the flavor check below
            // looks at what follows the current row.
            if (_currentParcelFactory.EndOfData())
            {
                GetNextBuffer(false, null);
            }
            else
            {
                NextParcel();
            }

            flavor = GetFlavor();
            // EndStatement ends the rows of this result set. A With parcel here gets its own
            // error, and anything else is reported against the expected MultipartRecord or
            // EndStatement.
            switch (flavor)
            {
                case ParcelFlavor.EndStatement:
                    if (Logger.Instance!=null) Logger.Instance.LogTraceExternalCallReturn(LogComponent.DataReader, "Request", "Boolean NextRow()", ObjectId, "RETURN_VALUE={0}", false);
                    return false;
                case ParcelFlavor.Record:
                case ParcelFlavor.MultipartRecord:
                    if (Logger.Instance!=null) Logger.Instance.LogTraceExternalCallReturn(LogComponent.DataReader, "Request", "Boolean NextRow()", ObjectId, "RETURN_VALUE={0}", true);
                    return true;
                case ParcelFlavor.With:
                    throw UtlTrace.TraceException(new TdException("TdDataReaderInvalidResponseSequenceWithClause"));
                default:
                    throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", "MultipartRecord or EndStatement", GetFlavor()));
            }//switch
        }//NextRow

        public async Task<Boolean> NextRowAsync(CancellationToken cancellationToken)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "Task<Boolean> NextRowAsync()", ObjectId);
            ParcelFlavor flavor = GetFlavor();
            switch (flavor)
            {
                case ParcelFlavor.EndStatement:
                case ParcelFlavor.EndRequest:
                    if (Logger.Instance!=null) Logger.Instance.LogTraceExternalCallReturn(LogComponent.DataReader, "Request", "Task<Boolean> NextRowAsync()", ObjectId, "RETURN_VALUE={0}", false);
                    return false;
                case ParcelFlavor.MultipartRecord:
                    // Look for EndMultipartRecord in buffer
                    PclError pclError;
                    while (!FindEndMultipartRecordParcelInBuffer(out pclError))
                    {
                        // Cancellation is checked before each buffer fetch in the multipart scan.
                        // The trace records false, then OperationCanceledException is thrown
                        // rather than a value returned.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            if (Logger.Instance!=null) Logger.Instance.LogTraceExternalCallReturn(LogComponent.DataReader, "Request", "Task<Boolean> NextRowAsync()", ObjectId, "RETURN_VALUE={0}", false);
                            cancellationToken.ThrowIfCancellationRequested();
                        }
                        await GetNextBufferAsync(pclError).ConfigureAwait(false);
                    }
                    break;
                case ParcelFlavor.Record:
                case ParcelFlavor.DataInfo:
                case ParcelFlavor.EndMultipartRecord:
                case ParcelFlavor.DataInfoX:
                case ParcelFlavor.StatementInfoEnd:
                    // Nothing to do here.
                    break;
                default:
                    ThrowParcelException(flavor, ParcelFlavor.NoFlavor);
                    break;
            }//switch

            // Mirrors NextRow; the cancellation token is checked before a direct fetch and passed
            // on to NextParcelAsync otherwise.
            if (_currentParcelFactory.EndOfData())
            {
                cancellationToken.ThrowIfCancellationRequested();
                await GetNextBufferAsync(null).ConfigureAwait(false);
            }
            else
            {
                await NextParcelAsync(cancellationToken).ConfigureAwait(false);
            }

            flavor = GetFlavor();
            switch (flavor)
            {
                case ParcelFlavor.EndStatement:
                    if (Logger.Instance!=null) Logger.Instance.LogTraceExternalCallReturn(LogComponent.DataReader, "Request", "Task<Boolean> NextRowAsync()", ObjectId, "RETURN_VALUE={0}", false);
                    return false;
                case ParcelFlavor.Record:
                case ParcelFlavor.MultipartRecord:
                    if (Logger.Instance!=null) Logger.Instance.LogTraceExternalCallReturn(LogComponent.DataReader, "Request", "Task<Boolean> NextRowAsync()", ObjectId, "RETURN_VALUE={0}", true);
                    return true;
                case ParcelFlavor.With:
                    throw UtlTrace.TraceException(new TdException("TdDataReaderInvalidResponseSequenceWithClause"));
                default:
                    throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", "MultipartRecord or EndStatement", GetFlavor()));
            }//switch
        }//NextRowAsync

        //
        // returns:
        //  false: if no more result sets exists, or ParcelFlavor.EndRequest in buffer, or statement error occurred
        //  true: if another result set is found; call GetFlavor to determine success or error
        //
        public Boolean NextResultSet(Boolean waitForMsgGateToOpen)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public Boolean NextResultSet(Boolean waitForMsgGateToOpen)", ObjectId, "waitForMsgGateToOpen = {0}", waitForMsgGateToOpen);
            // Holds the method's result. It becomes true only when a Success or StatementError
            // parcel opening another result set is found.
            Boolean lastStatementError = false;

            ParcelFlavor flavor = _currentParcelFactory.GetFlavor();

            // Still on the Success or StatementError that opened the current result set, with data
            // left: step past it so the search below finds the next one instead.
            if ((_currentParcelFactory.EndOfData() == false) && (flavor == ParcelFlavor.Success || flavor == ParcelFlavor.StatementError))
            {
                _currentParcelFactory.MoveNextParcel();
            }

            while (ParcelFlavor.EndRequest != _currentParcelFactory.GetFlavor())
            {
                PclError pclError;
                //
                // closes the result set where the next one is needed. May land on EndRequest or Record parcel flavor
                //
                if (FindNextSuccessParcelInBuffer(out pclError))
                {
                    lastStatementError = true;
                    break;
                }
                //
                // call GetFlavor if find fails, or trapped across Record parcel flavor
                //
                flavor = _currentParcelFactory.GetFlavor();
                // Buffer exhausted before EndRequest: fetch more, passing any Error parcel the
                // search stopped on so the response buffer can grow. The gate flag is passed
                // through to BeginTransmit.
                if (_currentParcelFactory.EndOfData() && (flavor != ParcelFlavor.EndRequest))
                {
                    //
                    // request a new buffer
                    //
                    GetNextBuffer(waitForMsgGateToOpen, pclError);
                }
                // statement error
                else if (flavor == ParcelFlavor.Error)
                {
                    break;
                }
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public Boolean NextResultSet(Boolean waitForMsgGateToOpen)", ObjectId, "RETURN_VALUE = {0}", lastStatementError);
            return lastStatementError;
        }

        public async Task<Boolean> NextResultSetAsync(CancellationToken cancellationToken)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "public Boolean NextResultSetAsync()", ObjectId);
            Boolean returnValue = false;
            // Unlike NextResultSet, this does not first step past a Success parcel the reader is
            // already on, and it fetches whenever EndRequest is not current, even when stopped on
            // an Error parcel.
            while (ParcelFlavor.EndRequest != _currentParcelFactory.GetFlavor())
            {
                PclError pclError;
                if (FindNextSuccessParcelInBuffer(out pclError))
                {
                    returnValue = true;
                    break;
                }
                if (ParcelFlavor.EndRequest != _currentParcelFactory.GetFlavor())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Always sent with the message gate flag false, since
                    // SendContinueMessageAsyncApm passes false to SendContinueMessage.
                    await GetNextBufferAsync(pclError).ConfigureAwait(false);
                }
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public Boolean NextResultSetAsync()", ObjectId, "RETURN_VALUE = {0}", returnValue);
            return returnValue;
        }

        public ParcelFlavor GetFlavor()
        {
            // Reads the factory being consumed, not the one a read-ahead continue may be filling.
            return _currentParcelFactory.GetFlavor();
        }//GetFlavor

        public Object GetParcel()
        {
            return _currentParcelFactory.GetParcel();
        }//GetParcel

        public void AdjustResponseBuffer(UInt32 size)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "void AdjustResponseBuffer(UInt32 size)", ObjectId, "size = {0}", size);
            // The size is stored even when the buffer is not resized, so later continues and a
            // reinitialized Close path use it.
            _responseBufferSize = size;
            // Grows only, and only the active buffer. Example: a 64000-byte buffer asked for
            // 1000000 is resized, while asked for 32000 it stays at 64000 and only the stored size
            // drops.
            if (Buffer.Length < size)
            {
                Buffer.Resize((int)size);
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "Byte[] AdjustResponseBuffer(UInt32 size)", ObjectId, "RETURN_VALUE = void");

        }//AdjustResponseBuffer

        public PclOAuthTokens GetOAuthTokensParcel()
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "PclOAuthTokens GetOAuthTokens()", ObjectId);
            PclOAuthTokens oAuthTokens = null;
            UtlConnectionString p = _session.ConnectionString;
            // Tokens are built only when the connection string sets an OAuth level; otherwise null
            // is returned. RequestTimeout is -1 when no timeout is set.
            if (p.OAuthLevel != OAuthConfigLevel.None)
            { // get oauth tokens
                oAuthTokens = new PclOAuthTokens(_session, RequestTimeout);
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "PclOAuthTokens GetOAuthTokens()", ObjectId, "RETURN_VALUE = {0}", (oAuthTokens != null ? "PclOAuthTokens" : "null"));
            return oAuthTokens;
        }//GetOAuthTokensParcel

        #endregion Public Methods

        #region Private Methods

        //
        // Returns the space left for LOBs in a parameter row
        //
        static Int32 CalculateSpaceForLobs(ParcelWriter writer, TeraTypeBase[] teraTypeRow, UInt32 maxParameterRowSpace)                                           
        {
            // Sums the byte length of every cell in the row despite the local's name. Non-deferred
            // cells count their MaxByteLength, which is known only after BeginWrite, and deferred
            // LOB wrappers count the wrapped LOB's actual length. Example: a 64000-byte row budget
            // with cells of 1000 and 20000 bytes leaves 43000; a total over the budget throws
            // InvalidRequestMsgSize.
            UInt64 byteLengthOfLobs = 0;
            foreach (TeraTypeBase teraTypeBase in teraTypeRow)
            {
                if (!teraTypeBase.IsDeferredLob)
                { // must call BeginWrite to determine byte length
                    teraTypeBase.BeginWrite(writer);
                    byteLengthOfLobs += teraTypeBase.MaxByteLength;
                }//if
                else
                {
                    TeraTypeLobWrapper teraTypeLobWrapper = (TeraTypeLobWrapper)teraTypeBase;
                    teraTypeLobWrapper.Lob.BeginWrite(writer);
                    byteLengthOfLobs += teraTypeLobWrapper.Lob.ActualByteLength;
                }//else
            }//foreach
            Int32 spaceAvailableForLobs = (Int32)maxParameterRowSpace - (Int32)byteLengthOfLobs;
            if (spaceAvailableForLobs < 0)
            {
                throw UtlTrace.TraceException(new TdException("InvalidRequestMsgSize"));
            }
            return spaceAvailableForLobs;
        }//CalculateSpaceForLobs

        static void OptimizeLobsForInLining(
                WpSessionContext sessionContext,
                TeraTypeBase[][] teraTypes,
                UInt32 startingParameterRowIndex,
                UInt32 maxBufferSize,
                out UInt32 maxParameterRowSpace)
        {
            // No parameters, or no LOB in the starting row: the out value 0 tells
            // ExecuteStartRequest to fall back to the session's MaxDataParcelSize.
            if (teraTypes == null || teraTypes.Length == 0 || ParcelUtilities.LobExistsInParameterRow(teraTypes[startingParameterRowIndex]) == false)
            {
                maxParameterRowSpace = 0;
                return;
            }
            bool isMultiple = true;
            TeraTypeBase[] firstTeraTypeRow = teraTypes[startingParameterRowIndex];
            if (teraTypes.Length == 1)
            {
                isMultiple = false;
            }

            //
            // Calculate the amount of space we have available for Lobs in first row of row array
            //
            UInt32 multipleRecordCount = (UInt32)teraTypes.Length - startingParameterRowIndex;
            UInt32 paramCount = (UInt32)teraTypes[startingParameterRowIndex].Length;
            maxParameterRowSpace =
                ParcelUtilities.CalculateParameterRowSpace(multipleRecordCount,
                        paramCount,
                        sessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize],
                        maxBufferSize);
            // Row space is capped at the fixed limit 1048492.
            if (maxParameterRowSpace > 1048492u)
            {
                maxParameterRowSpace = 1048492u;
            }

            //
            // Do LOB optimization:
            // SortedList keyed by parameter index and LOB optimization key
            // for the LOBs in the first row of the request
            //
            SortedList<PclMultiIndicDataGroup.LobKey, TeraTypeLobWrapper> locL = new SortedList<PclMultiIndicDataGroup.LobKey, TeraTypeLobWrapper>();

            Int32 length = firstTeraTypeRow.Length;
            UInt64 byteLengthOfNonLobs = 0;
            UInt16 exportUnicode = Convert.ToUInt16(sessionContext[WpSessionContext.SessionProperty.ExportUnicode], CultureInfo.InvariantCulture);
            ParcelWriter writer = new ParcelWriter(sessionContext.Encoding, exportUnicode, (Int32)sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest]);
            PclMultiIndicDataGroup.LobKey grpLobKey;
            // Throws InvalidRequestMsgSize when the row cannot fit the row space at all, before
            // any inlining is tried.
            Int32 spaceAvailableForLobs = CalculateSpaceForLobs(writer, firstTeraTypeRow, maxParameterRowSpace);

            //
            // Determine the candidate LOBs to inline in the parameter rows
            //
            for (Int32 i = 0; i < length; i++)
            {
                TeraTypeLobWrapper teraLobWrapper = firstTeraTypeRow[i] as TeraTypeLobWrapper;
                if (teraLobWrapper != null)
                {
                    if (teraLobWrapper.IsOptimizationCandidate(writer, (UInt32)spaceAvailableForLobs) == true)
                    {
                        teraLobWrapper.BeginWrite(writer);
                        if (teraLobWrapper.CanPossiblyFitInBuffer((UInt32)spaceAvailableForLobs) == false)
                        {
                            // Too large to inline, not tracked in list
                            byteLengthOfNonLobs += firstTeraTypeRow[i].ActualByteLength;
                        }
                        else
                        {
                            //Create an object to encapsulate lobUID and ParmIndex value
                            grpLobKey = new PclMultiIndicDataGroup.LobKey(i, teraLobWrapper.LobOptimizationKey);
                            locL.Add(grpLobKey, teraLobWrapper);
                            byteLengthOfNonLobs += firstTeraTypeRow[i].ActualByteLength;
                        }
                    }
                    else
                    {
                        teraLobWrapper.Lob.BeginWrite(writer);
                        teraLobWrapper.BeginWriteHasBeenCalled = true;
                        byteLengthOfNonLobs += firstTeraTypeRow[i].ActualByteLength;
                    }
                }
                else
                {
                    // Non-LOB cells count their maximum length when several rows are sent, since
                    // every row must fit the same row space, and their actual length for a single
                    // row.
                    firstTeraTypeRow[i].BeginWrite(writer);
                    if (isMultiple)
                    {
                        byteLengthOfNonLobs += firstTeraTypeRow[i].MaxByteLength;
                    }
                    else
                    {
                        byteLengthOfNonLobs += firstTeraTypeRow[i].ActualByteLength;
                    }
                }//else
            }//for

            //
            // Inline the candidate LOBs as long as they fit in the remaining row space
            //
            if (locL.Count > 0)
            {
                // Space left after the non-inline cells. A negative value means the row itself
                // does not fit and throws InvalidDataPclSize.
                Int64 rowSpaceRemaining = (Int64)maxParameterRowSpace - (Int64)byteLengthOfNonLobs;
                if (rowSpaceRemaining < 0)
                {
                    throw UtlTrace.TraceException(new TdException("InvalidDataPclSize"));
                }

                // Track the parameter indexes of the inlined LOBs
                List<Int32> lobsRemoved = new List<Int32>();
                Int64 rowSpaceRemainingForOptimization = 0;

                // LOBs are inlined in sorted order while each fits. The first one that does not
                // fit ends the pass, so later smaller ones are not tried. Example: with 10000 left
                // and candidates needing 4000, 7000 and 2000, only the first is inlined.
                foreach (KeyValuePair<PclMultiIndicDataGroup.LobKey, TeraTypeLobWrapper> itlocL in locL)
                {
                    TeraTypeLobWrapper tLob = itlocL.Value;
                    rowSpaceRemainingForOptimization = rowSpaceRemaining - ((Int64)tLob.ByteLengthUsedForInLine + (Int64)tLob.ActualByteLength);
                    if (rowSpaceRemainingForOptimization < 0)
                    {
                        break;
                    }
                    tLob.SetLobOptimization(TeraTypeBase.LobOptimization.Inline);
                    tLob.Lob.BeginWrite(writer);
                    tLob.BeginWriteHasBeenCalled = true;
                    lobsRemoved.Add(itlocL.Key.ParamIndex);
                    rowSpaceRemaining = rowSpaceRemainingForOptimization;
                }

                // This method runs only when the starting row index is 0, so rows 1 onward are the
                // remaining rows. Each is assumed to hold a LOB wrapper at the same parameter
                // index, and those are inlined the same way as in the first row.
                if (isMultiple && lobsRemoved.Count > 0)
                {
                    // For multiple parameter rows, inline the LOBs at the same parameter indexes in the remaining rows
                    for (Int32 i = 1; i < teraTypes.Length; i++)
                    {
                        foreach (Int32 value in lobsRemoved)
                        {
                            TeraTypeLobWrapper lob = (TeraTypeLobWrapper)teraTypes[i][value];
                            lob.SetLobOptimization(TeraTypeBase.LobOptimization.Inline);
                            lob.Lob.BeginWrite(writer);
                            lob.BeginWriteHasBeenCalled = true;
                        }
                    }
                }
            }
        }//OptimizeLobsForInLining

        /// <summary>
        /// Reads only row 0 and flags, per parameter, the properties left at zero that should take
        /// the largest value found across rows. Deferred or inlined LOBs flag size; character,
        /// graphic and byte types flag size; intervals without seconds flag precision; intervals
        /// with seconds flag precision and scale; time, timestamp and period types flag precision
        /// only when size, precision and scale are all zero. Types not listed flag nothing.
        /// </summary>
        static void NormalizeSizePrecisionScale(TeraTypeBase[][] teraTypes, out Boolean[] setTeraTypeBaseSize, out Boolean[] setTeraTypeLobSize, out Boolean[] setTeraTypeBasePrecision, out Boolean[] setTeraTypeBaseScale)
        {
            // set teraBaseCell size, precision and scale booleans to max values of corresponding int equivalence classes in each rectagular array position.
            int length = teraTypes[0].Length;  
            setTeraTypeBaseSize = new Boolean[length];
            setTeraTypeLobSize = new Boolean[length];
            setTeraTypeBasePrecision = new Boolean[length];
            setTeraTypeBaseScale = new Boolean[length];
       
            for (int parameter = 0; parameter < teraTypes[0].Length; parameter++)
            { 
                TeraTypeBase teraBase = teraTypes[0][parameter]; 
                if ((teraBase.IsDeferredLob) || (teraBase.IsInLinedLob))
                { 
                    if (teraBase.SizeIsZero)
                    {
                        setTeraTypeLobSize[parameter] = true;
                    }
                } 
                else
                {
                    switch (teraBase.TeraType)
                    {
                        case TeraType.VarChar:
                        case TeraType.VarCharNull:
                        case TeraType.Char:
                        case TeraType.CharNull:
                        case TeraType.VarGraphic:
                        case TeraType.VarGraphicNull:
                        case TeraType.Graphic:
                        case TeraType.GraphicNull:
                        case TeraType.VarByte:
                        case TeraType.VarByteNull:
                        case TeraType.Byte:
                        case TeraType.ByteNull:
                        if (teraBase.SizeIsZero) 
                        { 
                            setTeraTypeBaseSize[parameter] = true;
                        }
                        break;
                        case TeraType.IntervalYear:
                        case TeraType.IntervalYearNull:
                        case TeraType.IntervalYearToMonth:
                        case TeraType.IntervalYearToMonthNull:
                        case TeraType.IntervalMonth:
                        case TeraType.IntervalMonthNull:
                        case TeraType.IntervalDay:
                        case TeraType.IntervalDayNull:
                        case TeraType.IntervalDayToHour:
                        case TeraType.IntervalDayToHourNull:
                        case TeraType.IntervalDayToMinute:
                        case TeraType.IntervalDayToMinuteNull:
                        case TeraType.IntervalHour:
                        case TeraType.IntervalHourNull:
                        case TeraType.IntervalHourToMinute:
                        case TeraType.IntervalHourToMinuteNull:
                        case TeraType.IntervalMinute:
                        case TeraType.IntervalMinuteNull:
                        if (teraBase.PrecisionIsZero)
                        {
                            setTeraTypeBasePrecision[parameter] = true;
                        }
                        break;
                        case TeraType.IntervalDayToSecond:
                        case TeraType.IntervalDayToSecondNull:
                        case TeraType.IntervalHourToSecond:
                        case TeraType.IntervalHourToSecondNull:
                        case TeraType.IntervalMinuteToSecond:
                        case TeraType.IntervalMinuteToSecondNull:
                        case TeraType.IntervalSecond:
                        case TeraType.IntervalSecondNull:
                        if (teraBase.PrecisionIsZero)
                        {
                             setTeraTypeBasePrecision[parameter] = true;
                             setTeraTypeBaseScale[parameter] = true;
                        }
                        break;
                
                        case TeraType.Time:
                        case TeraType.TimeNull:
                        case TeraType.Timestamp:
                        case TeraType.TimestampNull:
                        case TeraType.TimeWithZone:
                        case TeraType.TimeWithZoneNull:
                        case TeraType.TimestampWithZone:
                        case TeraType.TimestampWithZoneNull:
                        case TeraType.PeriodTime:
                        case TeraType.PeriodTimeNull:
                        case TeraType.PeriodTimeWithTimeZone:
                        case TeraType.PeriodTimeWithTimeZoneNull:
                        case TeraType.PeriodTimestamp:
                        case TeraType.PeriodTimestampNull:
                        case TeraType.PeriodTimestampWithTimeZone:
                        case TeraType.PeriodTimestampWithTimeZoneNull:
                        if (teraBase.PrecisionIsZero && teraBase.SizeIsZero && teraBase.ScaleIsZero)
                        {
                            setTeraTypeBasePrecision[parameter] = true;
                        }
                        break;
                    }//switch    
                }//else
            }//for parameter  
        }//NormalizeSizePrecisionScale

        static void NormalizeParameterPropertiesAcrossCommands(TeraTypeBase[][] teraTypes, int startingParameterRowIndex)
        {
            // A single row, or none, leaves nothing to line up across rows.
            if (teraTypes == null || teraTypes.Length <= 1)
            {
                return;
            }
            Boolean[] setTeraTypeBaseSize;
            Boolean[] setTeraTypeLobSize;
            Boolean[] setTeraTypeBasePrecision;
            Boolean[] setTeraTypeBaseScale;
            NormalizeSizePrecisionScale(teraTypes, out setTeraTypeBaseSize, out setTeraTypeLobSize, out setTeraTypeBasePrecision, out setTeraTypeBaseScale);

            int rows;
            int parameter;
            int maxLength;
            // maxLength is the number of parameters in the first row
            maxLength = setTeraTypeBaseSize.Length;
            // check if all parameter values are not to be normalized 
            bool nullSizePrecisionScaleArrays = true;
            // If no parameter is flagged there is nothing to normalize, and the two passes below
            // are skipped.
            for (parameter = 0; parameter < maxLength; parameter++)
            {
                if (setTeraTypeBaseSize[parameter] || setTeraTypeBaseScale[parameter] || setTeraTypeBasePrecision[parameter] || setTeraTypeLobSize[parameter])
                {
                    nullSizePrecisionScaleArrays = false;
                    break;
                }
            }
            if (nullSizePrecisionScaleArrays == true)
            {
                return;
            }

            // First pass finds the largest flagged value per parameter from the starting row
            // onward. Rows are expected to have no more parameters than row 0, since the flag
            // arrays are sized from it.
            ulong[] size = new ulong[maxLength];
            ulong[] lobSize = new ulong[maxLength];
            byte[] precision = new byte[maxLength];
            byte[] scale = new byte[maxLength];
            for (rows = startingParameterRowIndex; rows < teraTypes.Length; rows++)
            {
                TeraTypeBase[] teraArray = teraTypes[rows];
                for (parameter = 0; parameter < teraArray.Length; parameter++)
                {
                    if ((setTeraTypeBaseSize[parameter] == true) && (size[parameter] < teraArray[parameter].Size))
                    {
                        size[parameter] = teraArray[parameter].Size;
                    }
                    if ((setTeraTypeLobSize[parameter] == true) && (lobSize[parameter] < teraArray[parameter].Size))
                    {
                        lobSize[parameter] = teraArray[parameter].Size;
                    }
                    if ((setTeraTypeBasePrecision[parameter] == true) && (precision[parameter] < teraArray[parameter].Precision))
                    {
                        precision[parameter] = teraArray[parameter].Precision;
                    }
                    if ((setTeraTypeBaseScale[parameter] == true) && (scale[parameter] < teraArray[parameter].Scale))
                    {
                        scale[parameter] = teraArray[parameter].Scale;
                    }
                }
            }

            // Second pass writes the maxima into every row. Example: a VarChar flagged in row 0
            // with sizes 0, 10 and 25 across three rows ends with size 25 in all three. LOB and
            // base size never both apply to one parameter, because the flagging branches are
            // exclusive.
            for (rows = startingParameterRowIndex; rows < teraTypes.Length; rows++)
            {  // prepare && exec
                for (parameter = 0; parameter < teraTypes[rows].Length; parameter++)
                {
                    TeraTypeBase teraArrayCell = teraTypes[rows][parameter];
                    if (setTeraTypeBaseSize[parameter] == true)
                    {
                        teraArrayCell.Size = size[parameter];
                    }
                    if (setTeraTypeLobSize[parameter] == true)
                    {
                        teraArrayCell.Size = lobSize[parameter];
                    }
                    if (setTeraTypeBasePrecision[parameter] == true)
                    {
                        teraArrayCell.Precision = precision[parameter];
                    }
                    if (setTeraTypeBaseScale[parameter] == true)
                    {
                        teraArrayCell.Scale = scale[parameter];
                    }
                }//for size
            }//for rows
        }

        void VerifyRequestDoesNotExceedMaxBuffer(TeraTypeBase[][] parameters)
        {
            // Fixed overhead of the start request parcels for row 0's parameter count and
            // _commandTextByteLength, so that length must be set before this call. If the overhead
            // alone exceeds MaxBytesRequest, InvalidRequestMsgSize is thrown.
            UInt32 byteLengthOfStartRequestParcels =  ParcelUtilities.CalculateMaxByteLengthOfStartRequestParcels((parameters != null) ? (UInt32)parameters[0].Length : 0, _commandTextByteLength, true);
            if ( (((Int32)_session.SessionContext[WpSessionContext.SessionLimits.MaxBytesRequest])-(Int32)byteLengthOfStartRequestParcels) < 0)
            {
                throw UtlTrace.TraceException(new TdException("InvalidRequestMsgSize"));
            }
        }//VerifyRequestDoesNotExceedMaxBuffer

        void PreProcessTeraTypes(TeraTypeBase[][] parameters, UInt32 usableBufferSpace, out UInt32 maxParamRowSpace)
        {
            if (parameters == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("parameters"));
            }
            // Stays 0 unless a LOB path below computes a row space; 0 makes ExecuteStartRequest
            // use the session's MaxDataParcelSize.
            maxParamRowSpace = 0;
            // When Server supports smart LOB transfer, client LOB inlining is turned off
            bool SetDeferredLobs = _session.SessionContext[WpSessionContext.DbsFeatures.SmartLobClientToServer];
            // on first and _only_ pass, normalize params across all rows
            if (_startingParameterRowIndex == 0)
            {
                NormalizeParameterPropertiesAcrossCommands(parameters, (int)_startingParameterRowIndex);
                // Inlining is considered only when the server lacks smart LOB transfer, supports
                // inline LOBs, and the usable space holds at least one maximum data parcel.
                if (!SetDeferredLobs && _session.SessionContext[WpSessionContext.DbsFeatures.InLineLobToServer])
                {
                    // only performing LOB inlining checks if usable buffer space
                    // is at least the Data Parcel Max. Otherwise regular path is needed
                    //
                    UInt32 maxDataParcelSize = _session.SessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize];
                    if (usableBufferSpace >= maxDataParcelSize)
                    {
                        // Compute the longest row length while checking for lob candidates
                        OptimizeLobsForInLining(_session.SessionContext, parameters, _startingParameterRowIndex, usableBufferSpace, out maxParamRowSpace);
                    }
                }//if
            }//if
            else
            { // calculate space needed by a parameter row if there is a LOB
                // Later passes skip normalization and inlining. When row 0 has a LOB and smart LOB
                // transfer is off, the row space is computed for the rows still to send.
                if (ParcelUtilities.LobExistsInParameterRow(parameters[0]))
                {
                    if (!SetDeferredLobs && (maxParamRowSpace == 0))
                    { // for multirow execution
                        uint rowsLeft = (uint)parameters.Length - _startingParameterRowIndex;
                        uint paramCount = (uint)parameters[_startingParameterRowIndex].Length;
                        maxParamRowSpace = ParcelUtilities.CalculateParameterRowSpace(rowsLeft, paramCount, _session.SessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize], usableBufferSpace);
                    }
                }
            }
        }//PreProcessTeraTypes

        void ExecuteStartRequest(String commandText, TeraTypeBase[][] parameters, PclOptions.ExecutionMode executionMode, Boolean asynchronous, Boolean isTrustedRequest)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "ExecuteStartRequest(String commandText, TeraTypeBase[][] parameters, PclOptions.ExecutionMode executionMode, Boolean asynchronous, Boolean isTrustedRequest)", ObjectId, "commandText = {0}, executionMode = {1}, keepResponse = {2}, inlineLobs = {3}, asynchronous = {4}, isTrustedRequest = {5}", new object[] { commandText, executionMode, _keepResponse, _inlineLobs, asynchronous, isTrustedRequest });

            // Opened outside the try block, so a failure in BeginTransmit is thrown without the
            // EndTransmit below.
            BeginTransmit(WpSession.MessageType.StartMessage, false);

            WpStartRequestManager startRequestManager = null;

            try
            {
                UInt32 usableBufferSpace = 0, maxDataParcelSize = 0;
                string exportUnicode = _session.SessionContext[WpSessionContext.SessionProperty.ExportUnicode];
                ushort exportUnicodeMultiplier = 0;
                // Example: an ExportUnicode value of "2" with a 100-character command gives a text
                // byte length of 200. An empty value counts one byte per character.
                if (!string.IsNullOrEmpty(exportUnicode))
                {
                    exportUnicodeMultiplier = Convert.ToUInt16(exportUnicode, CultureInfo.InvariantCulture);
                }
                else
                {
                    exportUnicodeMultiplier = 1;
                }

                _commandTextByteLength = (UInt32)(commandText.Length * exportUnicodeMultiplier);

                // Runs after _commandTextByteLength is set, because the overhead check depends on
                // it.
                VerifyRequestDoesNotExceedMaxBuffer(parameters);

                if (parameters != null)
                {
                    // Usable space is MaxBytesRequest less the start-parcel overhead for row 0's
                    // parameter count and the command text.
                    usableBufferSpace = _session.SessionContext[WpSessionContext.SessionLimits.MaxBytesRequest] -
                            ParcelUtilities.CalculateMaxByteLengthOfStartRequestParcels((UInt32)parameters[0].Length, _commandTextByteLength, false);
                    PreProcessTeraTypes(parameters, usableBufferSpace, out maxDataParcelSize);
                }
                if (maxDataParcelSize == 0)
                {
                    maxDataParcelSize = _session.SessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize];
                }
                // Deferred LOB ids are assigned only on the first pass of a batch, so later passes
                // reuse the list built then.
                if (_startingParameterRowIndex == 0)
                {
                    if (parameters != null && parameters.Length != 0)
                    {
                        SetUIDAndGetDeferredParameters(parameters);
                    }
                }
                // The async manager finishes in OnRequestComplete, which ends the transmit and
                // starts read-ahead, so neither is done here.
                if (asynchronous)
                {
                    startRequestManager = new WpStartRequestManager(_session, Buffer, ParcelFactory, this, executionMode, commandText, parameters, OnRequestComplete, _externalFile, _startingParameterRowIndex, maxDataParcelSize);
                    startRequestManager.Action();                
                    _lastParameterRowIndexProcessed = startRequestManager.LastParameterRowIndexProcessed;
                }
                else // synchronous
                {
                    startRequestManager = new WpStartRequestManager(_session, Buffer, ParcelFactory, this, executionMode, commandText, parameters, isTrustedRequest, _enableStatementIndependence, _externalFile, _startingParameterRowIndex, maxDataParcelSize);
                    startRequestManager.Action();
                    _lastParameterRowIndexProcessed = startRequestManager.LastParameterRowIndexProcessed;
                    // Synchronous order: end the transmit, dispose the manager, then start filling
                    // the second buffer if the response has not reached EndRequest yet.
                    EndTransmit();
                    startRequestManager.DisposeExeContext();
                    if (_readAhead && (!_currentParcelFactory.ContainsEndRequest))
                    {
                        SendContinueMessageAsyncApm(true, _currentParcelFactory.PclError); // Async
                    }
                }//else
            }
            catch (Exception exception)
            {
                // On failure the manager is disposed and the transmit ended, except after a
                // receive timeout.
                startRequestManager?.DisposeExeContext();
                TdException tdException = exception as TdException;
                if (tdException == null || tdException.Errors[0].Number != ProviderErrors.ReceiveTimeout)
                {
                    EndTransmit();
                }
                // Async callers never see a thrown exception: it is stored on the async result,
                // marked as completed synchronously, and delivered through the callback.
                if (asynchronous)
                {
                    _asyncResult.CompletedSynchronously = true;
                    _asyncResult.Exception = exception;
                    _asyncResult.InvokeCallback();
                }
                else
                {
                    throw;
                }//is syncrhonous
            }//catch
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "public void ExecuteStartRequest(String commandText, TeraTypeBase[][] parameters, PclOptions.ExecutionMode executionMode, Boolean asynchronous, Boolean isTrustedRequest)", ObjectId, "void");
        }//ExecuteStartRequest

        internal void OnRequestComplete(IAsyncResult asyncResult)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "void OnRequestComplete(IAsyncResult asyncResult)", ObjectId);
            try
            {
                TdAsyncResult tdAsyncResult = asyncResult as TdAsyncResult;
                // Copies the start manager's completion into the async result the caller holds,
                // then ends the transmit the start path began.
                _asyncResult.CompletedSynchronously = tdAsyncResult.CompletedSynchronously;
                _asyncResult.Exception = tdAsyncResult.Exception;
                EndTransmit();

                // Read-ahead is started only after a clean start and only if more response
                // remains.
                if ((_asyncResult.Exception == null) && _readAhead && !_currentParcelFactory.ContainsEndRequest)
                {
                    SendContinueMessageAsyncApm(true, _currentParcelFactory.PclError); // Async
                }
            }
            finally
            {
                // The caller's callback runs even if ending the transmit throws.
                _asyncResult.InvokeCallback();
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "void OnRequestComplete(IAsyncResult asyncResult)", ObjectId, "void");
        }

        void GetNextBuffer(Boolean waitForMsgGateToOpen, PclError error)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "void GetNextBuffer(Boolean waitForMsgGateToOpen, PclError error)", ObjectId, "waitForMsgGateToOpen = {0}", waitForMsgGateToOpen);
            // Without read-ahead, a synchronous continue refills the single buffer, and an error
            // parcel passed in can grow it first.
            if (_readAhead == false)
            {
                SendContinueMessage(waitForMsgGateToOpen, error, false);
            }
            else // READ AHEAD
            {
                // Under read-ahead a background continue is already filling the other buffer; wait
                // for it to finish.
                _continueWaitHandle.Wait();
                if (_continueException != null)
                {
                    TdException tdException = _continueException as TdException;
                    // A SessionBusy failure is retried once with a synchronous continue into the
                    // same active buffer; any other stored error is rethrown with its original
                    // stack trace.
                    if (tdException != null && tdException.Errors[0].Number == ProviderErrors.SessionBusy)
                    {
                        SendContinueMessage(waitForMsgGateToOpen, error, false);
                    }
                    else
                    {
                        ExceptionDispatchInfo.Capture(_continueException).Throw();
                    }
                }
                // Switch reading to the freshly filled buffer, and unless it holds EndRequest,
                // start filling the other one. Example with slots 0 and 1: the start fills 0 and a
                // continue fills 1; here reading moves to 1 and a continue starts on 0.
                _currentParcelFactory = ParcelFactory;
                if (!_currentParcelFactory.ContainsEndRequest)
                {
                    SendContinueMessageAsyncApm(true, _currentParcelFactory.PclError); // Async
                }
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "void GetNextBuffer(Boolean waitForMsgGateToOpen, PclError error)", ObjectId, "void");
        }//GetNextBuffer

        async Task GetNextBufferAsync(PclError error)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "Task<void> GetNextBufferAsync(PclError error)", ObjectId);
            if (_readAhead == false)
            {
                // Without read-ahead an async continue is sent into the same buffer (no slot
                // flip), and the wait below is for that send.
                SendContinueMessageAsyncApm(false, _currentParcelFactory.PclError); // Async
            }
            await _continueWaitHandle.WaitAsync().ConfigureAwait(false);
            //
            // if an earlier error (database error, communications error, etc.) was found, throw immediately
            //
            if (_continueException != null)
            {
                // Under read-ahead, a SessionBusy failure is resent once into the same active
                // buffer and awaited again; an error still present afterward is thrown.
                if (_readAhead != false)
                {
                    TdException tdException = _continueException as TdException;
                    if (tdException != null && tdException.Errors[0].Number == ProviderErrors.SessionBusy)
                    {
                        SendContinueMessageAsyncApm(false, _currentParcelFactory.PclError); // Async
                        await _continueWaitHandle.WaitAsync().ConfigureAwait(false);
                    }
                }
                if (_continueException != null)
                {
                    ExceptionDispatchInfo.Capture(_continueException).Throw();
                }
            }
            //
            // if no earlier error was found and the results were received, advance current ParcelFactory
            //
            _currentParcelFactory = ParcelFactory;
            //
            // request next buffer (by request to the server) if there isn't alread an outstanding request waiting
            //
            if (_readAhead && !_currentParcelFactory.ContainsEndRequest)
            {
                SendContinueMessageAsyncApm(true, _currentParcelFactory.PclError); // Async
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "Task<void> GetNextBufferAsync(PclError error)", ObjectId, "void");
        }//GetNextBufferAsync

        Boolean FindEndMultipartRecordParcelInBuffer(out PclError pclError)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "Boolean FindEndMultipartRecordParcelInBuffer()", ObjectId);
            Boolean foundParcel = false;
            pclError = null;
            // Starts by moving, so the MultipartRecord the reader is on is skipped. Further
            // MultipartRecord parcels are passed over; EndMultipartRecord returns true, an Error
            // parcel returns false with the error, and any other flavor throws. Running out of
            // buffer returns false with no error, which means fetch and keep searching.
            while (_currentParcelFactory.MoveNextParcel())
            {
                ParcelFlavor flavor = GetFlavor();
                if (flavor != ParcelFlavor.MultipartRecord)
                {
                    if (flavor == ParcelFlavor.EndMultipartRecord)
                    {
                        foundParcel = true;
                        break;
                    }
                    else if (flavor == ParcelFlavor.Error)
                    {
                        pclError = (PclError)_currentParcelFactory.GetParcel();
                        foundParcel = false;
                        break;
                    }
                    else
                    {
                        ThrowParcelException(flavor, ParcelFlavor.MultipartRecord);
                    }
                }//if
            }//while
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "Boolean FindEndMultipartRecordParcelInBuffer()", ObjectId, "RETURN_VALUE = {0}", foundParcel);
            return foundParcel;
        }//FindEndMultipartRecordParcelInBuffer

        Boolean FindNextSuccessParcelInBuffer(out PclError pclError)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "Boolean FindNextSuccessParcelInBuffer()", ObjectId);
            Boolean foundParcel = false;
            pclError = null;
            ParcelFlavor flavor;

            // On a freshly received buffer the reader already sits on the first parcel, which
            // MoveNextParcel would skip, so it is checked in place first.
            if (_currentParcelFactory.IsNewBuffer)
            {
                flavor = _currentParcelFactory.GetFlavor();
                if (flavor == ParcelFlavor.Success || flavor == ParcelFlavor.StatementError)
                {
                    foundParcel = true;
                }
            }

            if (!foundParcel)
            {
                // Stops true on Success or StatementError. Stops false on EndRequest, on an Error
                // parcel (returned for buffer growth), or when the buffer runs out.
                while (_currentParcelFactory.MoveNextParcel())
                {
                    flavor = _currentParcelFactory.GetFlavor();
                    if (flavor == ParcelFlavor.Success || flavor == ParcelFlavor.StatementError)
                    {
                        foundParcel = true;
                        break;
                    }

                    if (flavor == ParcelFlavor.EndRequest)
                    {
                        break;
                    }

                    if (flavor == ParcelFlavor.Error)
                    {
                        pclError = (PclError)_currentParcelFactory.GetParcel();
                        break;
                    }
                }
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "Boolean FindNextSuccessParcelInBuffer()", ObjectId, "RETURN_VALUE = {0}", foundParcel);
            return foundParcel;
        }//FindNextSuccessParcelInBuffer

        internal void ThrowParcelException(ParcelFlavor flavor, ParcelFlavor expectedFlavor)
        {
            // Always throws. The error and failure branches read the current parcel, so the reader
            // must still be on the parcel whose flavor was passed in.
            if (flavor == ParcelFlavor.Error)
            {
                throw UtlTrace.TraceException(new TdException((PclError)GetParcel()));
            }
            else if (flavor == ParcelFlavor.Failure)
            {
                throw UtlTrace.TraceException(new TdException((PclFailure)GetParcel()));
            }
            else
            {
                throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", expectedFlavor, flavor));
            }
        }//ThrowParcelException

        void SendContinueMessage(Boolean waitForMsgGateToOpen, PclError error, Boolean asynchronous)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "void SendContinueMessage(Boolean waitForMsgGateToOpen, PclError error, Boolean async)", ObjectId, "waitForMsgGateToOpen = {0}, asynchronous={1}", waitForMsgGateToOpen, asynchronous);

            // Opened before the try block; the catch ends the transmit only for failures after
            // this point.
            BeginTransmit(WpSession.MessageType.OtherMessage, waitForMsgGateToOpen);
            WpContinueRequestManager continueRequestManager = null;
            try
            {
                // The buffer is sized before the manager reads into it, so a growth request in the
                // error takes effect on this continue.
                SetResponseBuffer(error);
                // The async manager calls OnContinueComplete, which ends the transmit and sets the
                // wait handle; the sync path ends and disposes here.
                if (asynchronous)
                {
                    continueRequestManager = new WpContinueRequestManager(_session, Buffer, ParcelFactory, this, OnContinueComplete);
                    continueRequestManager.Action();
                }
                else // synchronous
                {
                    continueRequestManager = new WpContinueRequestManager(_session, Buffer, ParcelFactory, this);
                    continueRequestManager.Action();
                    EndTransmit();
                    continueRequestManager.DisposeExeContext();
                }
            }
            catch
            {
                EndTransmit();               
                continueRequestManager?.DisposeExeContext();
                throw;
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "private void SendContinueMessage(Boolean waitForMsgGateToOpen, PclError error, Boolean async)", ObjectId, "void");
        }//SendContinueMessage

        void SetResponseBuffer(PclError error)
        {
            // Growth comes from the error's requested size. Otherwise the stored size is
            // reapplied, which under read-ahead lets the other slot's buffer catch up after a
            // growth once it becomes active again.
            if (error != null)
            {
                uint size;
                if (error.ShouldGrowResponseBuffer(out size))
                {
                    AdjustResponseBuffer(size);
                }
                else
                {
                    AdjustResponseBuffer(_responseBufferSize);
                }
            }
            else
            {
                AdjustResponseBuffer(_responseBufferSize);
            }
        }//SetResponseBuffer

        void SendCancelMessage()
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "void SendCancelMessage()", ObjectId);
            // The cancel brings its own encryption and unicode settings and uses no response
            // buffer of this request; the finally ends the transmit even if it fails.
            BeginTransmit(WpSession.MessageType.OtherMessage, false);
            WpCancelRequestManager cancelRequest = new WpCancelRequestManager(_session, _dataEncryption, this);
            try
            {
                cancelRequest.UnicodeEncodingEnabled = UnicodeEncoding;
                cancelRequest.Action();
            }
            finally
            {
                EndTransmit();
                cancelRequest.DisposeExeContext();
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "void SendCancelMessage()", ObjectId, "void");
        }//SendCancelMessage

        private void SendContinueMessageAsyncApm(Boolean useNewBuffer, PclError error)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "void FillReadAheadBuffer(Boolean useNewBuffer, PclError error)", ObjectId);
            // Reset throws AsyncRequestSequenceError while an earlier continue is still pending,
            // so only one background continue can be outstanding.
            _continueWaitHandle.Reset();
            _continueException = null;
            try
            {
                // Flipping the slot makes the continue fill the buffer not being read.
                if (useNewBuffer)
                {
                    ResetActiveBuffer();
                }
                SendContinueMessage(false, error, true);
            }
            catch (Exception exception)
            {
                _continueException = exception;
                _continueWaitHandle.Set();
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "void FillReadAheadBuffer(Boolean useNewBuffer, PclError error)", ObjectId, "void");
        }//SendContinueMessageAsyncApm

        void OnContinueComplete(IAsyncResult asyncResult)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "void OnContinueComplete(IAsyncResult asyncResult)", ObjectId);
            // Ends the transmit opened by SendContinueMessage before waking any reader.
            EndTransmit();
            TdAsyncResult tdAsyncResult = (TdAsyncResult)asyncResult;
            _continueException = tdAsyncResult.Exception;
            if (_continueException != null)
            {
                _state = RequestState.Errored;
            }
            // Set comes last so a woken reader sees _continueException and the state already
            // updated.
            _continueWaitHandle.Set();
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "void OnContinueComplete(IAsyncResult asyncResult)", ObjectId, "void");
        }

        private void ResetActiveBuffer()
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "void ResetActiveBuffer()", ObjectId);
            // Flips between the two read-ahead slots; a single-buffer request never calls it.
            if (_activeBuffer == PRIMARY)
            {
                _activeBuffer = SECONDARY;
            }
            else
            {
                _activeBuffer = PRIMARY;
            }
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "void ResetActiveBuffer()", ObjectId, "void");
        }

        void BeginTransmit(WpSession.MessageType messageType, Boolean waitForMsgGate)
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "BeginTransmit(MessageType messageType, Boolean waitForMsgGate)", ObjectId, "MessageType = {0}, waitForMsgGate = {1}", messageType, waitForMsgGate);
            _session.BeginTransmit(messageType, waitForMsgGate);
            // Recorded after the session call, so a failing BeginTransmit leaves the state as it
            // was.
            _syncSessionState = SynchronizationState.Begin;
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "BeginTransmit(MessageType messageType, Boolean waitForMsgGate)", ObjectId, "void");
        }//BeginTransmit

        void EndTransmit()
        {
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallEnter(LogComponent.Session, "Request", "void EndTransmit()", ObjectId);
            // Only Undefined suppresses the session call; after End a further call still reaches
            // the session.
            if (SynchronizationState.Undefined == _syncSessionState)
                return;

            _session.EndTransmit();
            _syncSessionState = SynchronizationState.End;
            if (Logger.Instance!=null) Logger.Instance.LogTraceCallReturn(LogComponent.Session, "Request", "void EndTransmit()", ObjectId, "void");
        }//EndTransmit

        internal UInt32 SetUIDAndGetDeferredParameters(TeraTypeBase[][] teraTypes)
        {
            // Ids start at 1 and are given in row-major order from the starting row. Null deferred
            // LOBs get none. Example: rows [lobA, null LOB] and [lobB, int] give lobA 1 and lobB 2
            // and a count of 2.
            UInt32 deferredLobUID = 1;
            Boolean anyDeferredLOBFound = false;
            
            // A new dictionary is built on every call, replacing any list from an earlier pass.
            _deferredParameterList = new Dictionary<UInt32, TeraTypeLobWrapper>();

            for (int i = (int)_startingParameterRowIndex; i < teraTypes.Length; i++)
            {
                for (int j = 0; j < teraTypes[i].Length; j++)
                {
                    if (teraTypes[i][j].IsDeferredLob)
                    {
                        anyDeferredLOBFound = true;
                        if (teraTypes[i][j].IsNull == false)
                        {
                            TeraTypeLobWrapper teraLobWrapper = (TeraTypeLobWrapper)teraTypes[i][j];
                            teraLobWrapper.DeferredUID = deferredLobUID++;
                            teraLobWrapper.MaxBytesInMessage = _session.SessionContext[WpSessionContext.SessionLimits.MaxBytesRequest];
                            // Writable bytes per piece are MaxDataParcelSize less 8 when
                            // AphRequest is on, or less 4 otherwise.
                            teraLobWrapper.MaxBytesCanBeWritten = _session.SessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize]
                            - (UInt32)(_session.SessionContext[WpSessionContext.DbsFeatures.AphRequest] ? 8 : 4);

                            // Keyed by the wrapped deferred LOB's own DeferredUID, read after the
                            // wrapper's id is set.
                            _deferredParameterList.Add(((TeraTypeDeferred)teraLobWrapper.Lob).DeferredUID, teraLobWrapper);
                        }
                    }
                }//for
                // If the first scanned row has no deferred LOB, scanning stops. Once one is found,
                // every later row is scanned, and UnsupportedLobs is thrown after the row when the
                // server lacks multipart LOB support.
                if (anyDeferredLOBFound == false)
                {
                    break;
                }
                if (_session.SessionContext[WpSessionContext.DbsFeatures.MultiPartLob] == false)
                {
                    throw UtlTrace.TraceException(new TdException("UnsupportedLobs"));
                }
            }//for
            return (UInt32)_deferredParameterList.Count;
        }//SetUIDAndGetDeferredParameters

        private void InitBuffers(int nBuffers)
        {
            _buffers = new Buffer[nBuffers];
            _parcelFactories = new ParcelFactory[nBuffers];
            // Each slot gets a buffer of the current response size and a factory reading it,
            // unicode or plain, told whether read-ahead is on.
            for (int i = 0; i < nBuffers; i++)
            {
                _buffers[i] = new Buffer(_responseBufferSize);
                if (_unicodeEncoding)
                {
                    _parcelFactories[i] = new ParcelFactory(_session.GetUnicodeParcelReader(_buffers[i]), _session.SessionContext);
                }
                else
                {
                    _parcelFactories[i] = new ParcelFactory(_session.GetParcelReader(_buffers[i]), _session.SessionContext);
                }
                _parcelFactories[i].ReadAhead = _readAhead;
            }
        }
        #endregion private methods

        /// <summary>
        /// One-shot completion signal built on TaskCompletionSource&lt;bool&gt;. Initialize creates
        /// an already completed source, Reset swaps in a pending one only after the last completed,
        /// and Set completes it. Errors are never put on the task; they travel through
        /// _continueException, so Wait and WaitAsync only signal completion.
        /// </summary>
        class UtlWaitHandle
        {
            TaskCompletionSource<Boolean> _tcs;

            public UtlWaitHandle()
            {
            }

            public void Initialize()
            {
                _tcs = new TaskCompletionSource<Boolean>();
                _tcs.SetResult(true);
            }

            public void Set()
            {
                if (_tcs == null)
                {
                    throw UtlTrace.TraceException(new TdException("AsyncRequestSequenceError"));
                }
                // Completing an already completed source throws InvalidOperationException, so Set
                // must follow a Reset exactly once.
                _tcs.SetResult(true);
            }

            public void Reset()
            {
                if (_tcs == null || _tcs.Task.IsCompleted == false)
                {
                    throw UtlTrace.TraceException(new TdException("AsyncRequestSequenceError"));
                }
                _tcs = new TaskCompletionSource<Boolean>();
            }

            public void Wait()
            {
                if (_tcs == null)
                {
                    throw UtlTrace.TraceException(new TdException("AsyncRequestSequenceError"));
                }
                // Blocks the calling thread until Set runs; returns at once after Initialize.
                _tcs.Task.Wait(); 
            }

            public Task WaitAsync() 
            {
                if (_tcs == null)
                {
                    throw UtlTrace.TraceException(new TdException("AsyncRequestSequenceError"));
                }
                return _tcs.Task;
            }
        }//UtlWaitHandle
    }//Request
}//Teradata.Client.Provider
