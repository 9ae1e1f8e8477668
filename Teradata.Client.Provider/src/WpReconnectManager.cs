namespace Teradata.Client.Provider
{
    using System;
    using System.Runtime.ExceptionServices;
    using Teradata.Net.Security;

    /// <summary>
    /// Class for handling the reconnect of sessions.
    /// </summary>
    internal sealed class WpReconnectManager : WpMessageManager
    {
        /// <summary>
        /// Reconnect status codes.
        /// </summary>
        public enum RedriveStatusCode
        {
            /// <summary>
            /// The redrive protocol manager has been initialized but no operation has been started.
            /// </summary>
            Initialized                        = 0,

            /// <summary>
            /// The request that was being processed on the database at the time the connection was lost.
            /// It is necessary to either redrive the request to receive the response, or resubmit the request.
            /// </summary>
            RedriveOrSubmitNewRequest        = 9617,

            /// <summary>
            /// The database has processed the request, and the request and its response need not be redriven.
            /// </summary>
            ResponseAvailable                = 9615,

            /// <summary>
            /// The request was not completely processed prior to the loss of connection between the requester and the database,
            /// and the database is currently processing the request and producing the response.
            /// </summary>
            BeingRedriven                    = 9616,

            /// <summary>
            /// The request is in the queue for processing but no processing has been done on it; it is not necessary to redrive
            /// the request by either redriving the request or resubmitting it for processing.
            /// </summary>
            Active                            = 9618,

            /// <summary>
            /// Unknown request error.
            /// </summary>
            UnknownRequestCannotRedrive        = 2825,

            /// <summary>
            /// Request complete output lost error.
            /// </summary>
            RequestCompleteOutputLost        = 2826,

            /// <summary>
            /// Entire transaction rolled back error.
            /// </summary>
            EntireTransactionRolledBack      = 2828
        }

        /// <summary>
        /// The lastOutstandingRequestNumber supplied by the control channel.
        /// </summary>
        private UInt32 _lastOutstandingRequestNumber;

        /// <summary>
        /// The redrive information gathered from the Pcl.SessionStatusResp.
        /// </summary>
        private RedriveInfo _redriveInfo;

        /// <summary>
        /// The logon string built by the ConnectionFsm from the original logon string.
        /// </summary>
        private string _logonStr;

        /// <summary>
        /// Initializes a new instance of the WpReconnectManager class.
        /// </summary>
        /// <param name="session">The associated WpSessionManager.</param>
        /// <param name="buffer">Buffer to be used for send/receive - must be at least as large as the old buffer.</param>
        /// <param name="pclFactory">Factory to be used for receive - must be at least as large as the old factory.</param>
        /// <param name="logonStr">The logon string to be redelivered.</param>
        /// <param name="lastOutstandingRequestNumber">The fixed lastOutstandingRequestNumber value relayed from the control connection.</param>
        public WpReconnectManager(WpSession session, Buffer buffer, ParcelFactory pclFactory, string logonStr, UInt32 lastOutstandingRequestNumber)
            : base(session, buffer, pclFactory, ExeContextType.Off)
        {
            // Kept unchanged and sent in the reconnect message so the database can report on that
            // request.
            this._lastOutstandingRequestNumber = lastOutstandingRequestNumber;

            this._logonStr = logonStr;
        }

        /// <summary>
        /// Gets the redrive information saved from the Reconnect and Session Status Response messages.
        /// </summary>
        public RedriveInfo RedriveInformation
        {
            // Stays null until Action has processed the start response; if Action throws, it is
            // never set.
            get { return this._redriveInfo; }
        }

        /// <summary>
        /// Performs the socket operations associated with a Reconnect, and the processing of the messages returned by the DBS.
        /// </summary>
        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpReconnectManager", "public override void Action()", this.ObjectId);

            // The logon string, the ExtendedObjectNames feature flag and the last outstanding
            // request number all travel in this one message.
            WpReconnectMessage reconnectMessage = new WpReconnectMessage(
                this.ParcelHeaderType, 
                this._logonStr, 
                this.SessionContext[WpSessionContext.DbsFeatures.ExtendedObjectNames],
                this._lastOutstandingRequestNumber);

            // One send produces two replies: first the reconnect reply (Success, EndRequest), then
            // the start reply carrying the redrive status.
            this.Send(reconnectMessage);
            // Each Process method reads the parcels of the most recent Receive, so the Receive
            // calls and the Process calls must stay paired in this order.
            this.Receive();
            this.ProcessReconnectMessageResponse();

            this.Receive();
            this.ProcessStartMessageResponse();

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpReconnectManager", "public override void Action()", this.ObjectId, "void");
        }

        /// <summary>
        /// Validates the header of a response message.
        /// </summary>
        /// <param name="header">The header section of a WpLanMessage.</param>
        protected override void ValidateResponseMessage(WpLanHeader header)
        {
            // Both kinds are accepted because this manager receives both replies; their order is
            // enforced by the parcel checks, not here.
            if (header.CopKind != WpMessageKind.Reconnect && header.CopKind != WpMessageKind.Start)
            {
                this.InvalidMessageKind(header.CopKind);
            }
        }

        /// <summary>
        /// Processes our Pcl.Success/Pcl.EndStatement response messages from the Pcl.ReconnectMessage.
        /// </summary>
        private void ProcessReconnectMessageResponse()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpReconnectManager", "protected void ProcessReconnectMessageResponse()", this.ObjectId);

            // idx counts parcels accepted in order: Success must be at 0 and EndRequest at 1; a
            // repeated or out-of-order parcel throws.
            UInt32 idx = 0;
            do
            {
                switch (this.ParcelFactory.GetFlavor())
                {
                    case ParcelFlavor.Success:  // Always idx  0
                        if (idx != 0)
                        {
                            // Assume a static string exists for each valid flavor.
                            throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidResponseParcelReceived", ParcelFlavor.Success, this.ParcelFactory.GetFlavor())));
                        }
                        idx++;
                        break;
                    case ParcelFlavor.EndRequest:   // Always idx  1
                        if (idx != 1)
                        {
                            // Assume a static string exists for each valid flavor.
                            throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidResponseParcelReceived", ParcelFlavor.EndRequest, this.ParcelFactory.GetFlavor())));
                        }
                        idx++;
                        break;
                    // An Error or Failure parcel at any position ends the reconnect with a
                    // TdException built from that parcel.
                    case ParcelFlavor.Error:
                        throw UtlTrace.TraceException(new TdException((PclError)this.ParcelFactory.GetParcel()));
                    case ParcelFlavor.Failure:
                        throw UtlTrace.TraceException(new TdException((PclFailure)this.ParcelFactory.GetParcel()));
                    default:
                        throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidParcelFlavor", this.ParcelFactory.GetFlavor())));
                }
            }
            while (this.ParcelFactory.MoveNextParcel());

            // A reply that stops after Success leaves idx at 1 and is rejected here.
            if (idx != 2)
            {
                // Assume a static string exists for each valid flavor.
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidResponseParcelReceived", ParcelFlavor.EndRequest, this.ParcelFactory.GetFlavor())));
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpReconnectManager", "protected void ProcessReconnectMessageResponse()", this.ObjectId, "void");
        }

        /// <summary>
        /// Processes the Pcl.SessionStatus, Pcl.Error, and Pcl.Failure message received after the Pcl.StartMessage is sent.
        /// </summary>
        private void ProcessStartMessageResponse()
        {
            // If no Error or Failure parcel arrives, the status stays Initialized and pclError
            // stays null in the RedriveInfo.
            RedriveStatusCode statusCode = RedriveStatusCode.Initialized;
            PclSessionStatusResponse sessionStatusResponse = null;
            PclError pclError = null;
            UInt32 idx = 0;

            do
            {
                switch (this.ParcelFactory.GetFlavor())
                {
                    // The Error parcel's ErrorCode carries the redrive status, so it is cast to
                    // RedriveStatusCode before the checks.
                    case ParcelFlavor.Error:                                                            // Always idx  0
                        pclError = (PclError)this.ParcelFactory.GetParcel();
                        statusCode = (RedriveStatusCode)pclError.ErrorCode;

                        // Only codes declared in RedriveStatusCode count as redrive outcomes; any
                        // other code surfaces as a TdException from the parcel.
                        if (idx != 0)
                        {
                            // Assume a static string exists for each valid flavor.
                            throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidResponseParcelReceived", ParcelFlavor.Error, this.ParcelFactory.GetFlavor())));
                        }
                        else if (!Enum.IsDefined(typeof(RedriveStatusCode), statusCode))
                        {
                            // Error is a redrive failure, but not one we recognize.
                            throw UtlTrace.TraceException(new TdException(pclError));
                        }

                        idx++;
                        break;
                    // A Failure is handled like an Error and is stored as pclError, so RedriveInfo
                    // receives it either way.
                    case ParcelFlavor.Failure:                                                          // Always idx  0
                        var pclFailure = (PclFailure)this.ParcelFactory.GetParcel();
                        pclError = pclFailure;
                        statusCode = (RedriveStatusCode)(pclFailure).ErrorCode;

                        if (idx != 0)
                        {
                            // Assume a static string exists for each valid flavor.
                            throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidResponseParcelReceived", ParcelFlavor.Failure, this.ParcelFactory.GetFlavor())));
                        }
                        else if (!Enum.IsDefined(typeof(RedriveStatusCode), statusCode))
                        {
                            // Failure is a redrive failure, but not one we recognize.
                            throw UtlTrace.TraceException(new TdException(pclFailure));
                        }

                        idx++;
                        break;
                    // A SessionStatusResponse is accepted only after an Error or Failure parcel; a
                    // reply that starts with one throws, because idx is still 0.
                    case ParcelFlavor.SessionStatusResponse:                                            // Always idx  1
                        if (idx != 1)
                        {
                            // Assume a static string exists for each valid flavor.
                            throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidResponseParcelReceived", ParcelFlavor.EndRequest, this.ParcelFactory.GetFlavor())));
                        }

                        idx++;
                        sessionStatusResponse = (PclSessionStatusResponse)this.ParcelFactory.GetParcel();
                        break;
                    default:
                        throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidParcelFlavor", this.ParcelFactory.GetFlavor())));
                }
            }
            while (this.ParcelFactory.MoveNextParcel());

            // No final idx check runs here: a reply holding only the Error or Failure parcel
            // yields a RedriveInfo with a null session status response.
            this._redriveInfo = new RedriveInfo(statusCode, sessionStatusResponse, pclError);
        }
    }
}
