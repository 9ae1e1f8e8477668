using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Sends stored-procedure text as a series of MultiTSR segments of at most
    /// MaxMultiTSRSegmentSize bytes and reads the reply to each segment. Redrive errors resend the
    /// same segment or just read again.
    /// </summary>
    sealed internal class WpStoredProcedureManager : WpRequestManager
    {
        public WpStoredProcedureManager(WpSession session,
                                        Buffer buffer,
                                        ParcelFactory parcelFactory,
                                        Request request,
                                        string requestText,
                                        bool printOption,
                                        bool saveOption)
            : base(session, buffer, parcelFactory, request)
        {
            _printOption = printOption;
            _saveOption = saveOption;

            // The text is encoded once, so segment boundaries are byte offsets into the encoded
            // text and not character positions.
            _requestBytes = GetEncodedBytes(requestText);
            this.ReceiveTimeout = request.RequestTimeout;
        }

        #region WpMessageProcessor

        /// <summary>
        /// The loop ends only after the final segment has been sent and its reply processed without
        /// a pending redrive. For example, with 2500 bytes and a segment size of 1000, segments 1
        /// to 3 carry 1000, 1000 and 500 bytes.
        /// </summary>
        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, 
                "WpStoredProcedureManager", "public override void Action()", ObjectId);

            // Next request parcel that needs to be sent to the server
            // Guaranteed to be aligned with a statement boundary
            int startParcel = 0;

            // Message sequence number (always starts at 1)
            ushort sequenceNo = 1;
            int byteCountToSend = 0;
            // Offset and sequence number of the segment most recently built for sending
            int segmentStart = 0;
            ushort segmentSequenceNo = 1;
            bool bMessageIsFinalSegment = false;
            bool redelicitRequestChunk = false;
            ManagerActions managerActions = ManagerActions.Send | ManagerActions.Receive | ManagerActions.Reset;
            // A segment size of zero or less would keep byteCountToSend at that value and never
            // reach the final segment.
            int maxSegSize = (int)SessionContext[WpSessionContext.SessionLimits.MaxMultiTSRSegmentSize];

            // Looping while executing the request
            do
            {
                try
                {
                    // A cancel is honored only before a send or a segment reset, not while a reply
                    // is merely being re-read. The continue re-tests the loop condition, which
                    // keeps looping unless the final segment has already gone out.
                    if (this.Request.CancelRequest)
                    {
                        if (ActionIsSet(managerActions, ManagerActions.Send) ||
                            ActionIsSet(managerActions, ManagerActions.Reset))
                        {
                            // abort before starting the request
                            AbortRequest(true);
                            continue;
                        }
                    }

                    // if the reset method is to be called, 
                    // calculate the length of the next chunk of the request to send
                    if (ActionIsSet(managerActions, ManagerActions.Reset))
                    {
                        // Send a request mssage of maximum length. 
                        // Subtract the starting position of the current parcel 
                        // to get byte count of the remainder of the parcel to be sent
                        if (_requestBytes.Length - startParcel <= maxSegSize)
                        {
                            bMessageIsFinalSegment = true;
                            byteCountToSend = _requestBytes.Length - startParcel;
                        }
                        else
                        {
                            bMessageIsFinalSegment = false;
                            byteCountToSend = maxSegSize;
                        }
                    }

                    if (ActionIsSet(managerActions, ManagerActions.Send))
                    {
                        // before sending message, set the request number for the lan header
                        this.Request.RequestNumber = this.RequestNumber;
                        segmentStart = startParcel;
                        segmentSequenceNo = sequenceNo;

                        // build the request message - if buffer overflow
                        // sent, then start a new message with subsequent statements
                        WpMultiTsrMessage message = new WpMultiTsrMessage(ParcelHeader.Standard, this.Request.RequestNumber, 
                            this.Request.ResponseBufferSize,
                            _requestBytes, startParcel, byteCountToSend, sequenceNo,
                            bMessageIsFinalSegment, _printOption, _saveOption);

                        // send the request message to Teradata 
                        SendRequestMessage(message);

                        // Change the managerActions before entering the "do" loop again
                        managerActions = ManagerActions.Receive | ManagerActions.Send | ManagerActions.Reset;
                        redelicitRequestChunk = false;
                        this.Request.State = RequestState.Active;
                        // The offset and sequence number advance only after a successful send. A
                        // resubmit redrive skips Reset and restores the offset and sequence number
                        // of the last segment, so the same bytes are sent again.
                        startParcel += byteCountToSend;
                        sequenceNo++;
                    }
                    if (ActionIsSet(managerActions, ManagerActions.Receive))
                    {
                        // For this implementation, just keep getting parcels, 
                        // expecting one from the server plus one in the case of a bufferOverflow, 
                        // until the server has nothing more to send.
                        if (bMessageIsFinalSegment)
                        {
                            this.Receive();
                        }
                        else
                        {
                            // Timeout is set for the final message
                            this.Receive(-1);
                        }

                        ProcessSegmentResponse();
                        // ready for next receive on this request (for a buffer overflow)
                        managerActions = ManagerActions.Receive | ManagerActions.Send | ManagerActions.Reset;
                        redelicitRequestChunk = false;
                    }
                }
                catch (TdException e)
                {
                    int errorNumber = e.Errors[0].Number;
                    // Resubmit keeps the byte count and final flag from the previous segment
                    // because Reset is left out of the action set.
                    if (errorNumber == ProviderErrors.RedriveResubmit)
                    {
                        // reset the request
                        redelicitRequestChunk = true;
                        startParcel = segmentStart;
                        sequenceNo = segmentSequenceNo;

                        // Resubmit the prevously submitted start request message
                        managerActions = ManagerActions.Receive | ManagerActions.Send;
                    }
                    else if (errorNumber == ProviderErrors.RedriveAndElicitResponse)
                    {
                        // Setting this flag keeps the loop running even if the final segment was
                        // already sent, so its reply can still be read.
                        redelicitRequestChunk = true;
                        managerActions = ManagerActions.Receive;
                    }
                    else
                    {
                        if (errorNumber == ProviderErrors.PridevikError)
                        {
                            // Check if this is out of order data, which indicates a badly formed message
                            if (e.InnerException is TdException innerEx && innerEx.Errors[0].Number == ProviderErrors.OutOfOrder)
                            {
                                // Mark request as failed to prevent further processing of this invalid session
                                this.Request.State = RequestState.Failed;
                            }
                            else
                            {
                                this.Request.State = RequestState.Errored;
                            }
                            throw;
                        }
                        else if (errorNumber == ProviderErrors.ReceiveTimeout)
                        {
                            throw;
                        }
                        else
                        {
                            if (this.Request.State != RequestState.Errored &&
                                this.Request.State != RequestState.Failed)
                            {
                                this.Request.State = RequestState.Errored;
                            }
                            throw;
                        }
                    }
                }
            }
            while (bMessageIsFinalSegment != true || redelicitRequestChunk == true);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, 
                "WpStoredProcedureManager", "public override void Action()", ObjectId, "void");
        }

        #endregion
        #region WpMessageManager Overrides

        /// <summary>
        /// Start, Continue and ElicitData replies are accepted only after an Abort, Start or
        /// Continue was sent. ElicitFile is accepted only after Start or Abort. Any other kind is
        /// rejected.
        /// </summary>
        override protected void ValidateResponseMessage(WpLanHeader header)
        {
            switch (header.CopKind) 
            {
                case WpMessageKind.Start:
                case WpMessageKind.Continue:
                case WpMessageKind.ElicitData:
                    if (this.SentMessageKind != WpMessageKind.Abort &&
                        this.SentMessageKind != WpMessageKind.Start &&
                        this.SentMessageKind != WpMessageKind.Continue)
                    {
                        this.InvalidMessageKind(header.CopKind);
                    }
                    break;

                case WpMessageKind.ElicitFile:
                    if (this.SentMessageKind != WpMessageKind.Start &&
                        this.SentMessageKind != WpMessageKind.Abort)
                    {
                        this.InvalidMessageKind(header.CopKind);
                    }
                    break;

                default:
                    this.InvalidMessageKind(header.CopKind);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Unlike the Continue manager, any unexpected flavor is treated as an error. ElicitFile is
        /// handed off and the request state stays as it is.
        /// </summary>
        private void ProcessSegmentResponse()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpStoredProcedureManager", "private void ProcessSegmentResponse()", ObjectId);
            // Check for a BufferOverflow
            this.CheckForBufferOverflow(null, null);

            // Process the response parcel
            ParcelFlavor flavor = ParcelFactory.GetFlavor();
            Logger.Instance?.LogTraceMessage(LogComponent.Session, "WpStoredProcedureManager", 
                ObjectId, flavor.ToString() + " parcel was received");

            switch (flavor)
            {
                case ParcelFlavor.Success:
                    this.Request.State = RequestState.Succeeded;
                    break;

                case ParcelFlavor.Error:
                    this.Request.State = RequestState.Errored;
                    HandleRequestError();
                    break;

                case ParcelFlavor.Failure:
                    this.Request.State = RequestState.Failed;
                    HandleRequestError();
                    break;

                case ParcelFlavor.ElicitFile:
                    HandleElicitFileParcel();
                    break;

                default:
                    this.Request.State = RequestState.Errored;
                    HandleRequestError();
                    break;
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, 
                "WpStoredProcedureManager", "private void ProcessSegmentResponse()", ObjectId, "void");
        }

        private byte[] _requestBytes;
        private bool _printOption;
        private bool _saveOption;
    }
}
