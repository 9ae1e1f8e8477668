/*
 * Runs one request over a session: builds and sends a start message with the command text and
 * parameter rows, receives the reply, and sets Request.State from the flavor of the returned
 * parcel. RedriveAction loops over send and receive steps, resending or only receiving again when
 * a redrive error number is raised. When the reply is ElicitData or ElicitFile, a nested
 * ElicitDataManager answers it from the request's deferred parameter list or from the external
 * file. While it does so, it swaps the manager's Buffer for a larger one, which
 * ReceiveStartMessage later restores. With a callback, receives use BeginReceive and the
 * completion handlers carry the loop on, reporting failures through the TdAsyncResult callback
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Linq;

using Teradata.Net.Security;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// This class contains the logic for the handling of a StartRequest. It sends an Start and
	/// process the Response. If the Response is an ElicitData or ElicitFile, it will do as many
	/// Continues as are necessary and also send the responses to the ElicitData or ElicitFile
	/// messages.
	/// It will also send Abort messages when the request is being aborted.
	/// </summary>
	internal class WpStartRequestManager : WpRequestManager
	{	
		/// <summary>
		/// Passed into every start message; it also decides whether SendAsyncAbort forwards to the
		/// base class, which it does only for Execute and PrepareAndExecute.
		/// </summary>
		private PclOptions.ExecutionMode _executionMode;
		/// <summary>
		/// True only when a non-null callback was given; it switches every receive, including those
		/// made by ElicitDataManager, to BeginReceive.
		/// </summary>
		private bool _asynchronous;
		/// <summary>
		/// A new result object is created for each asynchronous receive in ReceiveStartMessage;
		/// completion handlers store the exception here and invoke its callback.
		/// </summary>
		private TdAsyncResult _reqAsyncResult;
		private AsyncCallback _callback;
		private string _commandText;
		/// <summary>
		/// Only row 0 is consulted when deciding whether a resubmit is allowed and when restoring
		/// parameters on a Reset send.
		/// </summary>
		private TeraTypeBase[][] _parameters;
		private bool _isTrustedRequest;
		private bool _enableStatementIndependence;
		/// <summary>
		/// Opened by ElicitDataManager when the reply is ElicitFile; if it is null, that path
		/// throws TdCommandExternalSourceInternalInvalidOperation.
		/// </summary>
		private IExternalFile _externalFile;
		/// <summary>
		/// Copied from the start message after each send, so it reflects the most recent send,
		/// including a resend.
		/// </summary>
		private uint _lastParameterRowIndexProcessed;
		private uint _startingParameterRowIndex;
		private uint _maxParamRowSpace;
        /// <summary>
        /// Holds the Buffer that was in use before the first elicit exchange; ReceiveStartMessage
        /// puts it back before receiving the next start reply.
        /// </summary>
        private Buffer _saveBuffer = null;
		/// <summary>
		/// Created once, on the first elicit, with MaxBytesRequest plus 10 bytes, and reused for
		/// every later elicit on this manager.
		/// </summary>
		private Buffer _bigBuffer = null;
        /// <summary>
        /// Stays non-null once any elicit has happened, and ReceiveStartMessage uses that to decide
        /// whether to restore _saveBuffer.
        /// </summary>
        private ElicitDataManager _elicitDataManager;

		/// <summary>
		/// Chains to the full constructor with Execute mode and null text, parameters, callback and
		/// file, so this manager is synchronous.
		/// </summary>
		protected WpStartRequestManager(WpSession session, Buffer buffer, ParcelFactory parcelFactory, Request request)
			:
			this(session, buffer, parcelFactory, request, PclOptions.ExecutionMode.Execute, null, null, null, null, 0, 0)
		{
		}

		/// <summary>
		/// Passes a null callback, so the manager is synchronous; the flag is stored after the
		/// chained constructor runs because that constructor has no parameter for it.
		/// </summary>
		public WpStartRequestManager(
				WpSession session, 
				Buffer buffer, 
				ParcelFactory parcelFactory,
				Request request,
				PclOptions.ExecutionMode executionMode,
				string commandText,
				TeraTypeBase[][] parameters,
				bool isTrustedRequest = false
			) : this(session, buffer, parcelFactory, request, executionMode, commandText, parameters, null, null, 0, 0)
		{
			_isTrustedRequest = isTrustedRequest;
		}


		/// <summary>
		/// This is the only constructor that accepts a callback; the other public overloads all end
		/// up here with a null one. The receive timeout and Unicode encoding are taken from the
		/// request.
		/// </summary>
		public WpStartRequestManager(
				WpSession session, 
				Buffer buffer, 
				ParcelFactory parcelFactory,
				Request request,
				PclOptions.ExecutionMode executionMode,
				string commandText,
				TeraTypeBase[][] parameters,
				AsyncCallback callback,
				IExternalFile externalFile,
				uint startingParameterRowIndex,
				uint maxParamRowSpace
			) : base(session, buffer, parcelFactory, request)
		{
			_executionMode = executionMode;
			_commandText = commandText;
			_parameters = parameters;
			ReceiveTimeout = request.RequestTimeout;
			_callback = callback;
			_externalFile = externalFile;
			_startingParameterRowIndex = startingParameterRowIndex;
			UnicodeEncoding = request.UnicodeEncoding;

			// Asynchronous mode depends solely on whether a callback was given; no other setting
			// turns it on.
			if(_callback != null) 
			{
				_asynchronous = true;
			}

			_maxParamRowSpace = maxParamRowSpace;
		}

		/// <summary>
		/// Synchronous overload that adds statement independence on top of the flag-setting
		/// overload.
		/// </summary>
		public WpStartRequestManager
		(
			WpSession session,
			Buffer buffer,
			ParcelFactory parcelFactory,
			Request request,
			PclOptions.ExecutionMode executionMode,
			string commandText,
			TeraTypeBase[][] parameters,
			bool isTrustedRequest,
			bool enableStatementIndependence
		) : this(session, buffer, parcelFactory, request, executionMode, commandText, parameters, isTrustedRequest)
		{
			_enableStatementIndependence = enableStatementIndependence;
		}

		/// <summary>
		/// Synchronous overload; the external file and row window set here overwrite the null and
		/// zero values that the chained constructors left.
		/// </summary>
		public WpStartRequestManager
		(
			WpSession session,
			Buffer buffer,
			ParcelFactory parcelFactory,
			Request request,
			PclOptions.ExecutionMode executionMode,
			string commandText,
			TeraTypeBase[][] parameters,
			bool isTrustedRequest,
			bool enableStatementIndependence,
			IExternalFile externalFile,
			uint startingParameterRowIndex,
			uint maxParamRowSpace
		) : this(session, buffer, parcelFactory, request, executionMode, commandText, parameters, isTrustedRequest, enableStatementIndependence)
		{
			_externalFile = externalFile;
			_startingParameterRowIndex = startingParameterRowIndex;
			_maxParamRowSpace = maxParamRowSpace;
		}

		/// <summary>
		/// Meaningful only after SendStartMessage has run at least once; before that it is 0.
		/// </summary>
		public uint LastParameterRowIndexProcessed
		{
			get { return (_lastParameterRowIndexProcessed); }
		}
		

		/// <summary> 
		/// Entry point for state processing.
		/// </summary>
		public override void Action()
		{
			Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpStartRequestManager), "public override void Action()", ObjectId);

#pragma warning disable SYSLIB0005 // Type or member is obsolete
			// Copies the manager's request number onto the request before the first send, so the
			// start message built from Request.RequestNumber carries it.
			this.Request.RequestNumber = RequestNumber;
#pragma warning restore SYSLIB0005 // Type or member is obsolete

			// The first pass both sends and receives; later passes receive only, unless a redrive
			// error asks for a resend.
			RedriveAction(WpMessageManager.ManagerActions.Receive | WpMessageManager.ManagerActions.Send);

			Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpStartRequestManager), "public override void Action()", ObjectId, "void");
		}
		
		/// <summary>
		/// Validate responding parcel and Throw an exception if validation fails.
		/// </summary>
		protected override void ValidateResponseMessage(WpLanHeader header)
		{
			// Accepts a reply kind only if it can follow the last message sent. Start and
			// ElicitData replies may follow Start, ElicitData or Abort; Continue may follow only
			// Continue or Abort; ElicitFile may follow Start, ElicitData or Abort; any other kind
			// is rejected. For example, an ElicitFile reply after a Continue goes to
			// InvalidMessageKind.
			switch(header.CopKind)
			{
				case WpMessageKind.Start:
				{
					if(SentMessageKind != WpMessageKind.ElicitData
					&& SentMessageKind != WpMessageKind.Start
					&& SentMessageKind != WpMessageKind.Abort)
					{
						InvalidMessageKind(header.CopKind);
					}
					break;
				}
				case WpMessageKind.ElicitData:
				{
					if(SentMessageKind != WpMessageKind.ElicitData
					&& SentMessageKind != WpMessageKind.Start
					&& SentMessageKind != WpMessageKind.Abort)
					{
						InvalidMessageKind(header.CopKind);
					}
					break;
				}
				case WpMessageKind.Continue:
				{
					if(SentMessageKind != WpMessageKind.Continue
					&& SentMessageKind != WpMessageKind.Abort)
					{
						InvalidMessageKind(header.CopKind);
					}
					break;
				}
				case WpMessageKind.ElicitFile:
				{
					if(SentMessageKind != WpMessageKind.Start
					&& SentMessageKind != WpMessageKind.ElicitData
					&& SentMessageKind != WpMessageKind.Abort)
					{
						InvalidMessageKind(header.CopKind);
					}
					break;
				}
				default:
				{
					InvalidMessageKind(header.CopKind);
					break;
				}
			}
		}

		/// <summary>
		/// Maps the flavor of the received parcel to Request.State. It returns true only for the
		/// two elicit flavors, after ElicitDataManager has handled them. In RedriveAction, true
		/// makes the loop receive again to pick up the reply that follows the elicited data; in
		/// OnStartRequestComplete, true stops the callback from being invoked there.
		/// </summary>
		protected bool ProcessRequestResponse()
		{
			Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpStartRequestManager), "protected Boolean ProcessRequestResponse()", ObjectId);

			// The buffer is checked before the flavor is read from the parcel factory.
			CheckForBufferOverflow();
			bool asyncIO = false;
			var flavor = ParcelFactory.GetFlavor();
			Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(WpStartRequestManager), ObjectId, $"{flavor.ToString()} parcel was received");
			switch(flavor)
			{
				case ParcelFlavor.ElicitData:
				{
					Request.State = RequestState.ElicitingData;
					// An ElicitData reply is valid only while deferred parameters are pending; an
					// empty or null list throws DeferredParameterExpected.
					if(Request.DeferredParameterList != null && 0 < Request.DeferredParameterList.Count)
					{
						Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(WpStartRequestManager), ObjectId, "Processing deferred input parameters");
						asyncIO = true;

						// The original buffer is saved only on the first elicit; otherwise a
						// second elicit would save _bigBuffer as the buffer to restore.
						if (_bigBuffer == null) //GetNextDeferredParameter can be called more than once if there are many deferred parameters
						{                       //In this case we only want to set the saveBuffer once.
							_saveBuffer = Buffer;
							_bigBuffer = new Buffer(10u + SessionContext[WpSessionContext.SessionLimits.MaxBytesRequest]);
						}

                        Buffer = _bigBuffer;
						// A new ElicitDataManager is made for each elicit parcel. Synchronously,
						// its Action runs the whole exchange before returning; asynchronously, it
						// returns after starting a receive.
						_elicitDataManager = new ElicitDataManager(this, _callback, this.Request, ParcelFlavor.ElicitData);
						_elicitDataManager.Action();
					}
					else
					{
						Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(WpStartRequestManager), ObjectId, "Error occurred. Teradata responded with an ElicitData parcel but there are no deferred parameters");
						throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("DeferredParameterExpected")));
					}
					break;
				}
				// StatementError is handled exactly like Success and marks the request Succeeded.
				case ParcelFlavor.Success:
				case ParcelFlavor.StatementError:
				{ 
					Request.State = RequestState.Succeeded;
					break;
				}
				// Error and Failure differ only in the state recorded before HandleRequestError is
				// called.
				case ParcelFlavor.Error:
				{
					Request.State = RequestState.Errored;
					HandleRequestError();
					break;
				}
				case ParcelFlavor.Failure:
				{
					Request.State = RequestState.Failed;
					HandleRequestError();
					break;
				}
				// Unlike ElicitData, this path does not require deferred parameters; the data
				// comes from the external file instead.
				case ParcelFlavor.ElicitFile:
				{
					Request.State = RequestState.ElicitingData;
					asyncIO = true;		
					
					if (_bigBuffer == null) //GetNextDeferredParameter can be called more than once if there are many deferred parameters
						//In this case we only want to set the saveBuffer once.
					{                       
                        _bigBuffer = new Buffer(10u + SessionContext[WpSessionContext.SessionLimits.MaxBytesRequest]);
						_saveBuffer = Buffer;							
					}
					Buffer = _bigBuffer;           
					
					_elicitDataManager = new ElicitDataManager(this, _callback, this.Request, ParcelFlavor.ElicitFile);
					_elicitDataManager.Action();
					break;
				}
				// Any flavor not listed is treated like Error.
				default:
				{
					Request.State = RequestState.Errored;
					HandleRequestError();
					break;
				}
			}

			UpdateSessionRedrive(ControlDataRedriveEnabled);
			Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpStartRequestManager), "protected Boolean ProcessRequestResponse()", ObjectId, $"RETURN_VALUE = {asyncIO.ToString()}");

			return asyncIO;
		}

        #region Redrive section - synchronous and asynchronous (callback form) methods for sending an Start message and receiving the response

        /// <summary>
        /// Each pass runs Action(step). A false result ends the loop. A true result, or a redrive
        /// error that allows retrying, sets the next step and loops again. Every other exception
        /// sets a final state and is rethrown.
        /// </summary>
        private void RedriveAction(WpMessageManager.ManagerActions step)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpStartRequestManager), "private void RedriveAction(ManagerActions step)", ObjectId, $"step = {step.ToString()}");

            while(true)
			{
				try
				{
                    if(Action(step) == false){
                        break;
                    }

                    // After a pass that handled an elicit exchange, only a receive is needed to
                    // get the reply that follows.
                    step = WpMessageManager.ManagerActions.Receive;
				}
				catch (TdException te)
				{
					// Only the first error in the exception is used to choose a redrive case.
					int errorNumber = te.Errors[0].Number;
					
					bool requestIsRedriveable = true;

					// With no parameters the request is treated as redriveable; otherwise row 0
					// decides.
					if(_parameters != null)
					{
						requestIsRedriveable = ParcelUtilities.RequestIsRedriveable(_parameters [0]);
					}

					// For both elicit-related redrive errors, nothing is resent; the loop only
					// receives again.
					if(errorNumber == ProviderErrors.RedriveAndElicitResponse)
					{						
						step = WpMessageManager.ManagerActions.Receive;
                        continue; //repeat while loop
					}
                    else if (errorNumber == ProviderErrors.RedriveElicitData)
                    {
                        step = WpMessageManager.ManagerActions.Receive;
                        continue; //repeat while loop
                    }
					else if(errorNumber == ProviderErrors.RedriveResubmit)
					{
						if(Request.CancelRequest)
						{
							Request.State = RequestState.Failed;
							throw UtlTrace.TraceException(new TdException("RequestCanceled", te));
						}
                        else if(Request.CancelRequestDueToTimeout)
                        {
                            Request.State = RequestState.Failed;
                            throw UtlTrace.TraceException(new TdException("TdCommandTimeout", te));
                        }
                        else if (requestIsRedriveable == false)
						{
							Request.State = RequestState.Failed;
							throw UtlTrace.TraceException(new TdException("WpSessionRedriveNotRedriveable"));
						}
						
						step = WpMessageManager.ManagerActions.Receive | WpMessageManager.ManagerActions.Send | WpMessageManager.ManagerActions.Reset;
                        continue; //repeat while loop
					}
                    else if (errorNumber == ProviderErrors.RedriveResubmitWithNewRequestNo)
                    {
#pragma warning disable SYSLIB0005 // Type or member is obsolete
                        // A new request number is stamped before resending, so the rebuilt start
                        // message carries it.
                        Request.RequestNumber = RequestNumber;
#pragma warning restore SYSLIB0005 // Type or member is obsolete

                        step = WpMessageManager.ManagerActions.Receive | WpMessageManager.ManagerActions.Send | WpMessageManager.ManagerActions.Reset;
                        continue; //repeat while loop
                    }
                    else if (errorNumber == ProviderErrors.PridevikError)
                    {
                        //Authentication error from DBS
                        var serverException = te.InnerException as TdException;
                        if (serverException != null && serverException.Errors[0].Number == ProviderErrors.OutOfOrder)
                        {
                            Request.State = RequestState.Failed;
                        }
                        else
                        {
                            Request.State = RequestState.Errored;
                        }
                    }				

					// A ReceiveTimeout leaves the state as it was; any other error not already
					// Errored or Failed is marked Errored before rethrowing.
					if(errorNumber != ProviderErrors.ReceiveTimeout && Request.State != RequestState.Errored && Request.State != RequestState.Failed)
					{
						Request.State = RequestState.Errored; 
					}					
					throw;
				}
				catch
                {
                    // Non-TdException errors are always rethrown, after marking the request
                    // Errored unless it has already reached Errored or Failed.
                    if (Request.State != RequestState.Errored && Request.State != RequestState.Failed)
                    {
                        Request.State = RequestState.Errored;
                    }
                    throw;
				}
			}
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpStartRequestManager), "private void RedriveAction(ManagerActions step)", ObjectId, "void");
        }
				
		/// <summary>
		/// Runs one pass: send if requested, then send an abort if the request was cancelled or
		/// timed out, then receive if requested. Because the cancel check sits between send and
		/// receive, the abort goes out before the receive is attempted. It returns
		/// ProcessRequestResponse's result synchronously and always false asynchronously.
		/// </summary>
		private bool Action(WpMessageManager.ManagerActions step)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpStartRequestManager), "private Boolean Action(ManagerActions step)", ObjectId, $"step = {step.ToString()}");

			bool asyncIO = false;
			if(WpMessageManager.ActionIsSet(step, WpMessageManager.ManagerActions.Send))
			{
				SendStartMessage(step);
			}
			if(Request.CancelRequest || Request.CancelRequestDueToTimeout)
			{
				SendAsyncAbort(false);
			}

			if(WpMessageManager.ActionIsSet(step, WpMessageManager.ManagerActions.Receive))
			{
				asyncIO = ReceiveStartMessage();
			}

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpStartRequestManager), "private Boolean Action(ManagerActions step)", ObjectId, $"RETURN_VALUE = {asyncIO.ToString()}");
			return asyncIO;
		}
		

		/// <summary>
		/// Runs from completion callbacks, where there is no caller to throw to. Any failure is
		/// stored on _reqAsyncResult, the execution context is disposed and the callback is
		/// invoked. A TdException keeps the state RedriveAction already set; other exceptions mark
		/// the request Errored.
		/// </summary>
		private void RedriveAsyncAction(WpMessageManager.ManagerActions step)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpStartRequestManager), "private void RedriveAsyncAction()", ObjectId, $"step = {step.ToString()}");

			try
			{
				RedriveAction(step);
			}
			catch(TdException ex)
			{
				_reqAsyncResult.Exception = ex;
				DisposeExeContext();
				_reqAsyncResult.InvokeCallback();
			}
			catch(Exception otherEx)
			{
                Request.State = RequestState.Errored;
				_reqAsyncResult.Exception = otherEx;
				DisposeExeContext();
				_reqAsyncResult.InvokeCallback();
			}

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpStartRequestManager), "private void RedriveAsyncAction()", ObjectId, "void");
        }
		
		/// <summary>
		/// Builds a fresh start message on every send from the request's current settings and the
		/// stored parameters, so a resend picks up a changed request number.
		/// </summary>
		private void SendStartMessage(WpMessageManager.ManagerActions step)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpStartRequestManager), "private void SendStartMessage(ManagerActions step)", ObjectId, $"step = {step.ToString()}");

			// Decimal precision is sent only when the session reports the LargeDecimalBigInt
			// feature; otherwise 0 is sent.
			sbyte decimalPrecision = (sbyte) ((SessionContext[WpSessionContext.DbsFeatures.LargeDecimalBigInt]) ? SessionContext[WpSessionContext.SessionLimits.DecimalPrecision] : 0);
			WpStartMessage wpStartMessage = new WpStartMessage(ParcelHeaderType, 
				_commandText, 
				_parameters, 
				_executionMode, 
				Request.RequestNumber, 
				Request.ResponseBufferSize, 
                Request.KeepResponse,
				Request.InlineLobs,
				decimalPrecision,
				Request.GeneratedDataBehavior,
				_isTrustedRequest,
				_enableStatementIndependence,
				_startingParameterRowIndex,
				_maxParamRowSpace,
				SessionRedriveActive,
				SessionContext[WpSessionContext.DbsFeatures.SmartLobClientToServer],
				Request.GetOAuthTokensParcel()
			);
						
			// On a resubmit (Reset set), parameter row 0 is restored before the message is sent.
			if(WpMessageManager.ActionIsSet(step, WpMessageManager.ManagerActions.Reset))
			{
				if(_parameters != null)
				{									
                    ParcelUtilities.RestoreParameters(_parameters [0]);
				}
			}

			// Send the message.
			SendRequestMessage(wpStartMessage);
						
			// After sending, entries whose wrapper is IsSlobLob are removed from the deferred
			// list, so later ElicitData lookups see only the remaining deferred parameters. The
			// keys are copied with ToList first, so the dictionary is not changed while it is
			// being enumerated.
			if(Request.DeferredParameterList != null && Request.DeferredParameterList.Count > 0)
			{
				foreach (var key in Request.DeferredParameterList.Where(temp =>
				{
					var asKvp = temp;
					return asKvp.Value.IsSlobLob;
				}).Select(temp =>
				{
					var asKvp = temp;
					return asKvp.Key;
				}).ToList())
				{
					Request.DeferredParameterList.Remove(key);
				}
			}

            // Taken from the message after SendRequestMessage, so it reflects how far the send got
            // through the parameter rows.
            _lastParameterRowIndexProcessed = wpStartMessage.LastParameterRowIndexProcessed;

			Request.State = RequestState.Active;

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpStartRequestManager), "private void SendStartMessage(ManagerActions step)", ObjectId, "void");
		}
		
		/// <summary>
		/// Receives the next reply to the start request. If an elicit exchange has happened, it
		/// first restores the original buffer and marks the request Active again. Asynchronously it
		/// starts BeginReceive and returns false at once; synchronously it receives and processes
		/// the reply.
		/// </summary>
		private bool ReceiveStartMessage()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpStartRequestManager), "private Boolean ReceiveStartMessage()", ObjectId);

			bool asyncIO = false;

            if (_elicitDataManager != null)
            {
				Request.State = RequestState.Active;
				Buffer = _saveBuffer;
			}		

			if(_asynchronous)
			{
				// Each asynchronous receive gets its own result object, which replaces the
				// previous one in _reqAsyncResult.
				_reqAsyncResult = new TdAsyncResult(_callback, null, LogComponent.Session);
				BeginReceive(OnStartRequestComplete, _reqAsyncResult);

                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpStartRequestManager), "private Boolean ReceiveStartMessage()", ObjectId, $"RETURN_VALUE = {asyncIO.ToString()}");
				return (asyncIO);
			}
			
			Receive(); 

			// The continue context from this reply is copied to the request before the parcel is
			// processed, so later messages on the request can use it.
			Request.ContinueContextParcel = ContinueContextParcel;

			asyncIO = ProcessRequestResponse();

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpStartRequestManager), "private Boolean ReceiveStartMessage()", ObjectId, $"RETURN_VALUE = {asyncIO.ToString()}");
			return (asyncIO);
		}
		
		/// <summary>
		/// Completes an asynchronous start receive. The try block records any failure on
		/// _reqAsyncResult; the finally block then decides whether to redrive, fail through the
		/// callback, or leave completion to an elicit exchange that is still running.
		/// </summary>
		private void OnStartRequestComplete(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpStartRequestManager), "private void OnStartRequestComplete(IAsyncResult asyncResult)", ObjectId, $"asyncResult={(asyncResult == null ? -1 : asyncResult.GetHashCode())}");

			// AsyncState is the TdAsyncResult that ReceiveStartMessage passed to BeginReceive.
			TdAsyncResult result = (TdAsyncResult) asyncResult.AsyncState;
			bool asyncIO = false;
			try
			{
				_reqAsyncResult.CompletedSynchronously = result.CompletedSynchronously;

				// An exception already carried by the result is a receive failure, so EndReceive
				// and response processing are skipped.
				if (result.Exception == null)
				{
					try
					{
						EndReceive(asyncResult);
					}
					catch(Exception ex)
					{
                        Request.State = RequestState.Errored;
						_reqAsyncResult.Exception = ex;
					}

					// The response is processed only when EndReceive did not record an exception.
					if(_reqAsyncResult.Exception == null)
					{
						try
						{
							Request.ContinueContextParcel = ContinueContextParcel;

							asyncIO = ProcessRequestResponse();
						}
						catch(Exception ex) 
						{
							_reqAsyncResult.Exception = ex;
							UtlTrace.TraceException(_reqAsyncResult.Exception);
						}
					}						
				}
				else
				{
                    Request.State = RequestState.Errored;
					_reqAsyncResult.Exception = result.Exception;
					UtlTrace.TraceException(_reqAsyncResult.Exception);
				}
			} 
			finally 
			{
				int teradataErrorNumber = 99999;
				if(_reqAsyncResult.Exception is TdException teradataException)
				{
					teradataErrorNumber = teradataException.Errors[0].Number;
				}

				bool requestIsRedriveable = true;

				if(_parameters != null)
				{
					requestIsRedriveable = ParcelUtilities.RequestIsRedriveable(_parameters [0]);
				}
				
				// A resubmit error completes the callback with RequestCanceled, TdCommandTimeout
				// or WpSessionRedriveNotRedriveable when that case applies; otherwise it resends.
				if(teradataErrorNumber == ProviderErrors.RedriveResubmit)
				{
					if(Request.CancelRequest)
					{
						_reqAsyncResult.Exception = new TdException("RequestCanceled");
						DisposeExeContext();
						_reqAsyncResult.InvokeCallback();
					} 
                    else if (Request.CancelRequestDueToTimeout)
                    {
                        _reqAsyncResult.Exception = new TdException("TdCommandTimeout");
                        DisposeExeContext();
                        _reqAsyncResult.InvokeCallback();
                    }
                    else if (requestIsRedriveable == false)
					{
						_reqAsyncResult.Exception = new TdException("WpSessionRedriveNotRedriveable");
						DisposeExeContext();
						_reqAsyncResult.InvokeCallback();
					}
					else
					{
						// As on the synchronous path, Reset restores the parameters before the resend.
						RedriveAsyncAction(WpMessageManager.ManagerActions.Receive | WpMessageManager.ManagerActions.Send | WpMessageManager.ManagerActions.Reset);
					}
				}
				else if(teradataErrorNumber == ProviderErrors.RedriveAndElicitResponse)
				{ 
					// For elicit-related redrive errors, the request is set Active again and only
					// a new receive is started.
					Request.State = RequestState.Active;
					RedriveAsyncAction(WpMessageManager.ManagerActions.Receive);
				}
				else if(teradataErrorNumber == ProviderErrors.RedriveElicitData)
				{
					Request.State = RequestState.Active;
					RedriveAsyncAction(WpMessageManager.ManagerActions.Receive);
				}
				else if (asyncIO == false)
				{
					DisposeExeContext();
					_reqAsyncResult.InvokeCallback();
				}
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpStartRequestManager), "private void OnStartRequestComplete(IAsyncResult asyncResult)", ObjectId, "void");
        }

        /// <summary>
        /// Aborts are forwarded only in Execute and PrepareAndExecute modes; in any other mode the
        /// call does nothing.
        /// </summary>
        protected override void SendAsyncAbort(bool invokedByTimer)
        {
            if (_executionMode == PclOptions.ExecutionMode.Execute || _executionMode == PclOptions.ExecutionMode.PrepareAndExecute)
            {
                base.SendAsyncAbort(invokedByTimer);
            }
        }
        #endregion

        /// <summary>
        /// This class provides the capability for processing both Elicit Flavors - ElicitData and ElicitFile
        /// </summary>
        class ElicitDataManager
        {
			/// <summary>
			/// Built once per manager and sent again on each pass of Action, until the lob
			/// wrapper's state reaches NO_MORE_DATA.
			/// </summary>
			WpElicitDataResponseMessage _elicitDataResponseMessage;
            WpStartRequestManager _reqMgr;
            /// <summary>
            /// Event args from OpenFile, kept so the same file can be closed once all its data has
            /// been sent.
            /// </summary>
            TdFileEventArgs _lastProcessedArgs;
            /// <summary>
            /// For ElicitData, this is the wrapper found in the request's deferred list; for
            /// ElicitFile, it wraps the stream opened from the external file.
            /// </summary>
            TeraTypeLobWrapper _lobWrapper;
            /// <summary>
            /// Created for each asynchronous elicit receive; OnElicitDataComplete records failures
            /// on it.
            /// </summary>
            TdAsyncResult _reqAsyncResult;
            AsyncCallback _callback;
			/// <summary>
			/// Decides which of the two Create methods builds the response message.
			/// </summary>
			ParcelFlavor _elicitDataParcelFlavor;
			Request _request;
			
			

			/// <summary>
			/// This class is used to send message / receive with DBS for elicit data/file messages
			/// </summary>
			/// <param name="startRequestManager"></param>
			/// <param name="callback"></param>
			/// <param name="request"></param>
			/// <param name="elicitFlavor"></param>
			public ElicitDataManager(WpStartRequestManager startRequestManager, AsyncCallback callback, Request request, ParcelFlavor elicitFlavor)
			{
				_reqMgr = startRequestManager;
				_lastProcessedArgs = null;
				_callback = callback;
				_request = request;
				_lobWrapper = null;
				_elicitDataParcelFlavor = elicitFlavor;
				_elicitDataResponseMessage = null;
			}
			
            /// <summary>
            /// Action() is method encapsulating sync processing workflow for interaction with Teradata
            /// for deferred or external lobs
            /// </summary>
            public void Action()
            {
                Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(ElicitDataManager), "public void Action()", _reqMgr.ObjectId);
                RedriveAction(WpMessageManager.ManagerActions.Receive | WpMessageManager.ManagerActions.Send);

                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(ElicitDataManager), "public void Action()", _reqMgr.ObjectId, "void");
            }


			/// <summary>
			/// Builds the response message only on the first call and leaves it unchanged on later
			/// calls; a flavor other than ElicitData or ElicitFile throws
			/// TdCommandErrorDuringElicitingOfData.
			/// </summary>
			private void CreateElicitResponseMessage()
			{
                Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(ElicitDataManager), "private void CreateElicitResponseMessage()", _reqMgr.ObjectId);

				if (_elicitDataResponseMessage == null)
				{
					switch (_elicitDataParcelFlavor)
					{
						case ParcelFlavor.ElicitData:
							CreateElicitDataMessage();
							break;

						case ParcelFlavor.ElicitFile:
							CreateElicitFileMessage();
							break;
						default:
							throw UtlTrace.TraceException(new TdException("TdCommandErrorDuringElicitingOfData"));
					}
				}

                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(ElicitDataManager), "private void CreateElicitResponseMessage()", _reqMgr.ObjectId, "void");
            }


            /// <summary>
            /// Action(ManagerActions step) is method encapsulating synch processing workflow for interaction with Teradata
            /// for deferred or external lobs
            /// </summary>
            /// <param name="step">indicates working state - Receive/Send</param>
            /// <returns></returns>
            private bool Action(WpMessageManager.ManagerActions step)
            {
                Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(ElicitDataManager), "private Boolean Action(ManagerActions step)", _reqMgr.ObjectId, $"step = {step.ToString()}");

				while (true)
                {
                    // Send Request Message
                    if (WpMessageManager.ActionIsSet(step, WpMessageManager.ManagerActions.Send))
                    {
                        // When the request is cancelled, an abort is sent instead of data, and the
                        // loop goes on to the receive step.
                        if (_request.CancelRequest)
                        {
                            _reqMgr.SendAsyncAbort(invokedByTimer: false);
                        }
                        else
                        {
                            try
                            {
                                CreateElicitResponseMessage();
								_reqMgr.SendRequestMessage(_elicitDataResponseMessage);

								// Assumes the wrapper's Lob is a TeraTypeDeferred; its state after
								// the send shows whether data remains.
								if(((TeraTypeDeferred)_lobWrapper.Lob).State == TeraTypeDeferred.LOB_STATE.NO_MORE_DATA)
								{
	                                // Only the ElicitFile path sets _lastProcessedArgs, so only an
	                                // opened external file is closed here.
	                                if (_lastProcessedArgs != null)
	                                {
	                                    _reqMgr._externalFile.CloseFile(_lastProcessedArgs);
	                                    _lastProcessedArgs = null;
	                                }

									// Asynchronously, the owning manager restores its buffer and
									// starts receiving the start reply; that reply then goes
									// through OnStartRequestComplete.
									if(_reqMgr._asynchronous)
                                    {
										_reqMgr.ReceiveStartMessage();
									}

	                                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(ElicitDataManager), "private Boolean Action(ManagerActions step)", _reqMgr.ObjectId, "RETURN_VALUE = True");
	                                return (true);
								}
                            }
                            catch(Exception ex)
                            {
								// Any failure other than RedriveElicitData aborts the request and
								// is wrapped in TdCommandErrorDuringElicitingOfData; if the abort
								// also fails, both exceptions are combined in an
								// AggregateException. RedriveElicitData is rethrown unchanged so
								// RedriveAction can receive again.
								int teradataErrorNumber = 999999;

								if(ex is TdException teradataException)
								{
									teradataErrorNumber = teradataException.Errors[0].Number;
								}

								if(teradataErrorNumber != ProviderErrors.RedriveElicitData)
								{                               
									try
									{
										_reqMgr.AbortRequest(false);
									}
									catch(Exception abortEx)
									{
										throw UtlTrace.TraceException(new TdException(new AggregateException(new List<Exception>{abortEx, ex}), "TdCommandErrorDuringElicitingOfData"));
									}

									throw UtlTrace.TraceException(new TdException(innerException: ex, messageName: "TdCommandErrorDuringElicitingOfData"));
								}

								throw;																	
                            }
                        }
                    }

                    // Receive Response Message
                    if (WpMessageManager.ActionIsSet(step, WpMessageManager.ManagerActions.Receive))
                    {
                        // Asynchronously, the loop stops here; OnElicitDataComplete continues it
                        // when the receive finishes.
                        if (_reqMgr._asynchronous)
                        {
                            _reqAsyncResult = new TdAsyncResult(_callback, null, LogComponent.Session);
                            _reqMgr.BeginReceive(OnElicitDataComplete, _reqAsyncResult);
                            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(ElicitDataManager), "private Boolean Action(ManagerActions step)", _reqMgr.ObjectId, "RETURN_VALUE = False");
                            return false;
                        }

                        // Synchronously, the loop goes back to the send step whatever
                        // ProcessDeferredResponse returns; it ends only at NO_MORE_DATA or on an
                        // exception.
                        _reqMgr.Receive();
                        _request.ContinueContextParcel = _reqMgr.ContinueContextParcel;
                        ProcessDeferredResponse();
                    }
                }
            }

            /// <summary>
            /// Completes an asynchronous elicit receive. If the reply calls for more data, it sends
            /// and receives again through RedriveAsyncAction. If processing returns true and no
            /// exception is recorded, this handler neither redrives nor invokes the callback.
            /// </summary>
            private void OnElicitDataComplete(IAsyncResult asyncResult)
            {
                Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(ElicitDataManager), "private void OnElicitDataComplete(IAsyncResult asyncResult)", _reqMgr.ObjectId, $"asyncResult={(asyncResult == null ? -1 : asyncResult.GetHashCode())}");

                // AsyncState is the TdAsyncResult created for this receive in Action.
                TdAsyncResult result = (TdAsyncResult) asyncResult.AsyncState;
                
                            try
                            {
                                _reqAsyncResult.CompletedSynchronously = result.CompletedSynchronously;

                                if (result.Exception == null)
                                {
                                    try
                                    {
                                        _reqMgr.EndReceive(asyncResult);
                                    }
                                    catch (Exception ex)
                                    {
                                        _request.State = RequestState.Errored;
										_reqAsyncResult.Exception = ex;
                                    }

                                    if(_reqAsyncResult.Exception == null)
                                    {
                                        try
                                        {
											_request.ContinueContextParcel = _reqMgr.ContinueContextParcel;

                                            if (ProcessDeferredResponse() == false)
                                            {
												// Since the sync receiveLength often sets the no more data
												// after getting the parcel from DBS, the async flow never knew when to
												// close the deferred input parameter - ex - could result in a file locked Exception.
												RedriveAsyncAction(WpMessageManager.ManagerActions.Receive | WpMessageManager.ManagerActions.Send);
                                            }
                                        }
                                        catch (Exception ex) 
                                        {
											_reqAsyncResult.Exception = ex;
                                            UtlTrace.TraceException(_reqAsyncResult.Exception);
                                        }
                                    }
                                }
                                else
                                {
                                    _request.State = RequestState.Errored;
									_reqAsyncResult.Exception = result.Exception;
                                    UtlTrace.TraceException(_reqAsyncResult.Exception);
                                }
                            } 
                            finally 
                            {
                                int teradataErrorNumber = 99999;
                                if(_reqAsyncResult.Exception is TdException teradataException)
                                {
                                    teradataErrorNumber = teradataException.Errors[0].Number;
                                }

                                // RedriveElicitData only starts another receive; any other
                                // recorded exception disposes the context and completes the
                                // callback with that exception.
                                if(teradataErrorNumber == ProviderErrors.RedriveElicitData)
                                {
                                    RedriveAsyncAction(WpMessageManager.ManagerActions.Receive);
								}
								else if(_reqAsyncResult.Exception != null)
								{
									_reqMgr.DisposeExeContext();
									_reqAsyncResult.InvokeCallback();
								}

                            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(ElicitDataManager), "private void OnElicitDataComplete(IAsyncResult asyncResult)", _reqMgr.ObjectId, "void");
                            }
                        
            }
            
			/// <summary>
			/// ProcessDeferredResponse() - processing workflow for receiving parcels back from Teradata
			/// for deferred or external lobs. Most of this work has been moved to WpRequestManager class.
			/// </summary>
            private bool ProcessDeferredResponse()
            {
                Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(ElicitDataManager), "private Boolean ProcessDeferredResponse()", _reqMgr.ObjectId);

                // The buffer is checked before the flavor is read.
                _reqMgr.CheckForBufferOverflow();
                bool done = false;
                var flavor = _reqMgr.ParcelFactory.GetFlavor();
                
                switch(flavor)
                {
                    case ParcelFlavor.Success:
                    case ParcelFlavor.StatementError:
                    {
                        _request.State = RequestState.Succeeded;
                        done = true;
                        break;
                    }
                    case ParcelFlavor.ElicitDataReceived:
                    {   
                        _request.State = RequestState.ElicitingData;
                        break;
                    }
                    case ParcelFlavor.Error:
                    {
                        _request.State = RequestState.Errored;
                        _reqMgr.HandleRequestError();
                        break;
                    }
                    case ParcelFlavor.Failure:
                    {
                        _request.State = RequestState.Failed;
                        _reqMgr.HandleRequestError();
                        break;
                    }
                    default:
                    { 
                        _request.State = RequestState.Errored;
                        _reqMgr.HandleRequestError();
                        break;
                    }
                }

                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(ElicitDataManager), "private Boolean ProcessDeferredResponse()", _reqMgr.ObjectId, $"RETURN_VALUE = {done.ToString()}");
                return (done);
            }
			
			/// <summary>
			/// Method is for sync processing - RedriveAction(ManagerActions step) - the Action()
			/// y Will Send and Receive All Continues Necessary
			/// </summary>
			/// <param name="step">indicates working state - Receive/Send</param>
			/// <returns></returns>
			private bool RedriveAction(WpMessageManager.ManagerActions step)
            {
                Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(ElicitDataManager), "private Boolean RedriveAction(ManagerActions step)", _reqMgr.ObjectId, $"step = {step.ToString()}");

                bool done;
                while(true)
				{
					try
					{
						done = Action(step);
                        Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(ElicitDataManager), "private Boolean RedriveAction(ManagerActions step)", _reqMgr.ObjectId, $"RETURN_VALUE = {done.ToString()}");
                        return (done);
					}
					catch(TdException te)
					{
						int teradataErrorNumber = te.Errors[0].Number;
						
						if(teradataErrorNumber == ProviderErrors.RedriveElicitData)
						{
							step = WpMessageManager.ManagerActions.Receive;
                            continue; //repeat while loop
                        } 

						throw;
					}
				}
			}
			
			/// <summary>
			/// Method is for async processing - RedriveAsyncAction(ManagerActions step) - the Action()
			/// y Will Send and Receive All Continues Necessary
			/// </summary>
			/// <param name="step"></param>
			private void RedriveAsyncAction(WpMessageManager.ManagerActions step)
            {
                Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(ElicitDataManager), "private void RedriveAsyncAction(ManagerActions step)", _reqMgr.ObjectId, $"step = {step.ToString()}");

				try
				{
					RedriveAction(step);
				}
				catch(TdException ex)
				{
					_reqAsyncResult.Exception = ex;
					_reqMgr.DisposeExeContext();
					_reqAsyncResult.InvokeCallback();
				}
				catch(Exception otherEx)
				{
					_request.State = RequestState.Errored;
					_reqAsyncResult.Exception = otherEx;
					_reqMgr.DisposeExeContext();
					_reqAsyncResult.InvokeCallback();
				}

                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(ElicitDataManager), "private void RedriveAsyncAction(ManagerActions step)", _reqMgr.ObjectId, "void");
            }

			/// <summary>
			/// CreateElicitFileMessage creates the WpElicitDataResponseMessage from an External source
			/// object.
			/// </summary>
			private void CreateElicitFileMessage()
			{
                Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpElicitDataManager", "private void CreateElicitFileMessage()", _reqMgr.ObjectId);

				PclElicitFile pclElicitFile = (PclElicitFile) _reqMgr.ParcelFactory.GetParcel();
				
				if(_reqMgr._externalFile != null)
				{
					TdFileEventArgs tdFileEventArgs = new TdFileEventArgs(pclElicitFile);

                    Stream openedFileStream = _reqMgr._externalFile.OpenFile(tdFileEventArgs);

                    if (openedFileStream != null && openedFileStream.CanRead)
                    {
                        _lobWrapper = new TeraTypeBlobWrapper(openedFileStream, 0, 2097088000, true, true, ParameterDirection.Input, _reqMgr.SessionContext);
					}
					else
					{
						throw UtlTrace.TraceException(new TdException("TdCommandUnableToReadExternalSource"));
					}

					// Kept so Action can close the file once the lob reaches NO_MORE_DATA.
					_lastProcessedArgs = tdFileEventArgs;
				
					// Sets the lob wrapper as an Input Parameter - overloading the parameter
					// object - in case we need to defer the lob later on.
					TeraTypeBase[][] tempParameterArray = new TeraTypeBase[1][];
					tempParameterArray[0] = new TeraTypeBase[1];
					tempParameterArray[0][0] = _lobWrapper;
	
					_request.SetUIDAndGetDeferredParameters(tempParameterArray);
				}
				else
				{
					throw UtlTrace.TraceException(new TdException("TdCommandExternalSourceInternalInvalidOperation"));
				}

				// Message size is bounded by the session's MaxBytesRequest and MaxDataParcelSize
				// limits.
				_elicitDataResponseMessage = new WpElicitDataResponseMessage(_reqMgr.ParcelHeaderType, 
					_request.RequestNumber, 
					_lobWrapper,
					maxRequestMessageSize:_reqMgr.SessionContext[WpSessionContext.SessionLimits.MaxBytesRequest],
                    maxDataParcelSize: _reqMgr.SessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize]);
				
                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpElicitDataManager", "private void CreateElicitFileMessage()", _reqMgr.ObjectId, "void");
            }
		

			/// <summary>
			/// CreateElicitDataMessage creates the WpElicitDataResponseMessage from a deferred
			/// parameter.
			/// </summary>
			private void CreateElicitDataMessage()
			{
                // Looks up the wrapper by the DeferredUID in the ElicitData parcel. For example,
                // if the parcel asks for UID 3 and the list holds only 1 and 2, or the entry for 3
                // is not a deferred lob, TdCommandDeferredParameterNotFoundInList is thrown.
                Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpElicitDataManager", "private void CreateElicitDataMessage()", _reqMgr.ObjectId);

				_request.State = RequestState.ElicitingData;
				PclElicitData pclElicitData = (PclElicitData) _reqMgr.ParcelFactory.GetParcel();
				_lobWrapper = null;

				// Entries flagged IsSlobLob were removed after the start message was sent, so they
				// can never match here.
				if (_request.DeferredParameterList.TryGetValue((uint)pclElicitData.DeferredUID, out _lobWrapper) == false || _lobWrapper.IsDeferredLob == false)
				{
					throw UtlTrace.TraceException(new TdException("TdCommandDeferredParameterNotFoundInList"));
				}

				_elicitDataResponseMessage = new WpElicitDataResponseMessage(_reqMgr.ParcelHeaderType, _request.RequestNumber, _lobWrapper,
					maxRequestMessageSize:_reqMgr.SessionContext[WpSessionContext.SessionLimits.MaxBytesRequest], maxDataParcelSize: _reqMgr.SessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize]);

                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpElicitDataManager", "private void CreateElicitDataMessage()", _reqMgr.ObjectId, "void");

            }
		}
	}
}
