using System;
using System.Text;
using Teradata.Net.Security;
using Teradata.Net.Security.DerEncoding;
using System.Runtime.InteropServices;

namespace Teradata.Net.Security.Mechanisms
{

    /// <summary> RFC 2478 Simple & Protected GSS-API Negotiation Mechanism
    /// http://www.ietf.org/rfc/rfc2478.txt
    /// This class implements a GSS-API Acceptor and Intiator token for the SPNEGO mechanism as described in RFC2478.
    /// The NegTokenInit contains the {n,L,n1,L1,L2,L3} data. The NegTokenResp contains the {n,L,n1,L1,L2} data. The
    /// outer wrapper element that contains the NegTokenInit and NegTokenResp is not included in this implementation, the
    /// reason being is that there are no optional elements that are applicable to the Teradata usage of the GSS-API
    /// protocol.
    /// 
    /// Note that this class similiary to PridevikProtocolProcessor class serves a bridge from the GSS-API client or server
    /// protocol exchange over TCP/IP to Teradata's emegedded SSPI token exchange. Differing from the PridevikProtocolProcessor
    /// the SPNEGOTokenProcessor does not define the PlainText mechanism which means that in addition to providing the
    /// authentication token exchange, this class does not provide bulk data encryption for data exchanged by the application.
    /// 
    /// </summary>
    internal class SPNEGOTokenProcessor
    {
        /// <summary>
        /// Five-byte preamble that frames each SPNEGO message: byte 0 is the record kind (20, 21 or
        /// 22), byte 1 is always 1, and bytes 2 to 4 hold the body length big-endian.
        /// </summary>
        private Byte[] Header = new Byte[5];

        private TdatTokenDefinition TokenDefinition = new SPNEGOTokenDefinition();

        private TdatTokenAttributes tokenAttributes;

        private byte[] initialMessage;

        private byte[] contMessageTrailer;

        private TdatToken clientTdatToken;

        private TdatToken serverTdatToken;

        private PridevikAuthenticationTokenExchange exchanger;

        private byte[] writeBuffer;

        private int writeCount = 0;

        private byte[] readBuffer;

        private int readCount = 0;

        /// <summary>
        /// Starts as AcceptIncomplete, so a token that carries no negResult state is still framed
        /// with header kind 22.
        /// </summary>
        private SPNEGOState.State spnegoState = SPNEGOState.State.AcceptIncomplete;

        private DerElement spnegoToken;

        /// <summary>
        /// True once the five-byte header for the current message has been consumed or produced; it
        /// is cleared again when a full body has been handed over or exchanged.
        /// </summary>
        private bool HeaderRead;

        /// <summary>
        /// Once set, reads and writes go through the wrap and unwrap paths instead of the header
        /// framing; nothing in this class clears it again.
        /// </summary>
        private bool IsAuthenticated;

        private int _Offset;

        private Exception _ActualException;


        private bool _PeerIsMpras;

        private bool _PeerIsGss;

        private TdatTokenCapabilities _PeerCapabilities;

        private TdatTokenSource _TokenSource;

        /// <summary>Create a SPNEGO Processor
        /// </summary>
        /// <param name="tokenAuthenticationExchange"></param>
        /// The tokenAuthenticationExchange routine is responsible for transfering the
        /// Token formatted for the SPNEGO token processor across the operating systems IP 
        /// facilities.
        /// <param name="message"></param>
        /// Upon completion of the of the token exachange the action delegate will return
        /// the next token reply used to continue/complete the authentication. PridevikCallback
        /// is defined as:
        /// delegate byte[] PridevikCallback(byte[] message)
        ///  <param name="message"></param>
        public SPNEGOTokenProcessor(PridevikAuthenticationTokenExchange tokenAuthenticationExchange, byte[] message)
        {
            this.exchanger = tokenAuthenticationExchange;
            this.initialMessage = message;
            this.contMessageTrailer = new Byte[0];

            // Both template tokens begin as InitMsg; each exchange moves its own side to ContMsg
            // so that later rounds are sent as continuations.
            clientTdatToken = new TdatToken(TokenDefinition, TdatTokenVersion.Two,
                                      TdatTokenMessageType.InitCtxMsg, TdatTokenMessageSubType.InitMsg,
                                      TdatTokenSource.Client, TokenAttributeInitializer,
                                      TdatTokenCapabilities.UniqueIVKeyedMic | TdatTokenCapabilities.LogData);

            serverTdatToken = new TdatToken(TokenDefinition, TdatTokenVersion.Two,
                                      TdatTokenMessageType.InitCtxRspMsg, TdatTokenMessageSubType.InitMsg,
                                      TdatTokenSource.Server, TokenAttributeInitializer,
                                      TdatTokenCapabilities.UniqueIVKeyedMic | TdatTokenCapabilities.LogData);

        }

        internal Exception ActualException
        {
            get
            {
                return this._ActualException;
            }
            private set
            {
                this._ActualException = value;
            }
        }

        internal Boolean IsEncrypted
        {
            // Setting true adds Bit2; setting false masks it out and keeps every other attribute
            // bit.
            set
            {
                if (value)
                    this.tokenAttributes |= TdatTokenAttributes.Bit2;
                else
                    this.tokenAttributes &= (TdatTokenAttributes.Bit0 | TdatTokenAttributes.Bit1 | TdatTokenAttributes.Bit3 | TdatTokenAttributes.Bit4 |
                                         TdatTokenAttributes.Bit5 | TdatTokenAttributes.Bit6 | TdatTokenAttributes.Bit7);
            }
        }

        internal Int32 OutputOffset
        {
            private get
            {
                return this._Offset;
            }
            set
            {
                this._Offset = value;
            }
        }

        internal Boolean DelegationRequested
        {
            set
            {
                // Passing false ORs in None, so it never clears a Bit3 that was set before.
                if (value)
                    this.clientTdatToken.Flags |= TdatTokenAttributes.Bit3;
                else
                    this.clientTdatToken.Flags |= TdatTokenAttributes.None;
            }
        }

        /// <summary> The write length is a 16 bit value that is returned in network byte order (big endian). </summary>
        private Int32 WriteLength
        {
            // Reads Header[2..4] as a 24-bit big-endian length; for example bytes 00 01 2C give
            // 300.
            get
            {
                return ConvertFromBigEndian(Header, 2, Header.Length - 2);
            }
        }

        /// <summary> The Output length is a 16 bit value that when returned is encaspulated in a TCP/IP header. </summary>
        private UInt32 OutputLength
        {
            get
            {
                // The wrapped size leaves out the 16-byte token envelope at OutputOffset and the
                // 8-byte trailer; for example a 140-byte buffer at offset 0 gives 140 - 16 - 8 =
                // 116.
                if (null == this.writeBuffer)
                    return 0U;
                return (UInt32)(this.writeBuffer.Length - 16 - OutputOffset);
            }
        }

        internal Boolean PeerIsMpras
        {
            get
            {
                return this._PeerIsMpras;
            }

            // The setter only latches to true; passing false leaves an earlier true in place.
            private set
            {
                if (value)
                {
                    this._PeerIsMpras = true;
                }

            }
        }

        internal Boolean PeerIsGss
        {
            get
            {
                return this._PeerIsGss;
            }
            // Latches the same way as PeerIsMpras: once true it stays true.
            private set
            {
                if (value)
                {
                    this._PeerIsGss = true;
                }
            }
        }

        internal TdatTokenCapabilities PeerCapabilities
        {
            get
            {
                return this._PeerCapabilities;
            }
            private set
            {
                this._PeerCapabilities = value;
            }
        }

        private TdatTokenAttributes TokenAttributeInitializer
        {
            // Bit5 is set on every token unless the peer has reported itself as MPRAS through
            // Bit4.
            get
            {
                if (this.PeerIsMpras)
                    return TdatTokenAttributes.None;
                return TdatTokenAttributes.Bit5;
            }
        }

        private TdatTokenSource TokenSource
        {
            get
            {
                return this._TokenSource;
            }
            set
            {
                this._TokenSource = value;
            }
        }

        /// <summary> This routine will be provide the teradata GSS-API token exchange. The key however is that it really does
        /// not touch the wire like a regular GSS-API implementation. It needs bridge to a "transport protocol", or in other
        /// words Teradata's transport wrapper mechanism. </summary>
        public void processFlush()
        {
            TdatToken token = new TdatToken(this.TokenDefinition, TdatTokenVersion.Two,
                                      TdatTokenMessageType.Flush, TdatTokenMessageSubType.NotApplicable,
                                      this.TokenSource, (TokenAttributeInitializer | this.tokenAttributes), TdatTokenCapabilities.None);

            token.MessageLength = this.OutputLength;
            Byte[] tokenenv = token.GetToken();
            // The envelope is written at OutputOffset, into the 16 bytes HandleWrap leaves free in
            // front of the data.
            Buffer.BlockCopy(tokenenv, 0, this.writeBuffer, this.OutputOffset, tokenenv.Length);


            // The last 8 bytes of writeBuffer are a trailer: a big-endian length value at -8 and a
            // big-endian 1 at -4.
            Int32 targetIndex = this.writeBuffer.Length - 8;
            Int32 value = 33;
            Int32 index = tokenenv.Length + this.OutputOffset;
            // If the wrapped data begins with a 0x60 application tag, the trailer value grows by
            // the tag, length and OID header bytes it skips; otherwise it stays at 33.
            if (0x60 == this.writeBuffer[index++])
            {
                if (0x80 == (0x80 & this.writeBuffer[index]))
                {
                    // With a long-form length (high bit set), the low seven bits give how many
                    // length bytes to step over.
                    Int32 length = this.writeBuffer[index] & 0x7F;
                    index += length;
                }
                if (0x06 == this.writeBuffer[index += 1])
                {
                    Int32 length = this.writeBuffer[index += 1] & 0x7F;
                    index += length;
                }
                value += index - (tokenenv.Length + this.OutputOffset);
            }
            ConvertToBigEndian(this.writeBuffer, targetIndex, value);

            targetIndex += 4;
            ConvertToBigEndian(this.writeBuffer, targetIndex, 1);
        }

        /// <summary> The authenticationToken will call this routine when the user code presents a
        /// buffer, offset and number of bytes that may hold a control structure that is associated
        /// with a authentication token that has the Flush flag (Bit[2]) set in the TDAP token header.
        /// It processes the control structure expecting a NegTokenInit or NegTokenResp message.</summary>
        public Int32 clientRead(Byte[] buffer, Int32 offset, Int32 count)
        {
            const Boolean UNAUTHENTICATED = false;
            const Boolean AUTHENTICATED = true;

            // Returns 0 when nothing is pending, meaning no data is waiting for the caller.
            if (null == this.readBuffer)
                return 0;

            Boolean authenticationState = this.IsAuthenticated;

            if (UNAUTHENTICATED == authenticationState)
            {
                if (!HeaderRead)
                {
                    // The first read of each message checks the pending DER token and takes its
                    // negState before the header kind is chosen.
                    ValidateSpnegoToken();
                    return buildServerHeader(buffer, offset, count);
                }

                return handoverData(buffer, offset, count);
            }
            else if (AUTHENTICATED == authenticationState)
            {
                return HandleUnwrap(buffer, offset, count);
            }
            return 0;
        }

        /// <summary> The authenticationToken will call this routine when the user code wants
        /// transmit a control structure that is associated with a authentication token that has the
        /// Flush flag (Bit[2]) set in the TDAP token header. It processes the control structure
        /// expecting a NegTokenInt or NegTokenResp message. </summary>
        public void clientWrite(Byte[] buffer, Int32 offset, Int32 count)
        {
            const Boolean UNAUTHENTICATED = false;
            const Boolean AUTHENTICATED = true;

            Boolean authenticationState = this.IsAuthenticated;

            if (UNAUTHENTICATED == authenticationState)
            {
                if (!HeaderRead)
                {
                    readHeader(buffer, offset, count);
                    return;
                }

                // Only kinds 20 (complete) and 22 (continue) carry a body; for any other kind the
                // bytes are dropped.
                if ((20 == Header[0]) ||
                    (22 == Header[0]))
                {
                    buildWriteBuffer(buffer, offset, count);

                    // The exchange runs only once the body length read from the header has fully
                    // arrived; smaller chunks just pile up in writeBuffer.
                    if (writeCount == this.WriteLength)
                    {
                        // A body of seven or more bytes must begin with 0x60 (an initial GSS
                        // token) or 0xA1 (a negTokenResp). A leading 'N' is rejected as NTLM and
                        // anything else as invalid.
                        if (((7 <= writeBuffer.Length) && ((0x60 != writeBuffer[0]) && (0xA1 != writeBuffer[0]))))
                        {
                            if (writeBuffer[0] == (byte)'N')
                            {
                                ThrowNTAuthenticationTokenNotSupported();
                            }
                            else
                            {
                                ThrowAuthenticationTokenInvalid();
                            }


                        }
                        // We are doing client GSS Api authentication. Check if we have
                        // Kerberos5 mechanism OID in the token. If it is not supplied, we must
                        // raise an exception. Refer DBS-14717

                        Byte[] oidToMatch = {
                            0x2a,            
                            0x86, 0x48, 0x86,            
                            0xf7, 0x12, 0x01,             
                            0x02,        
                            0x02        
                        };

                        Boolean oidMatch = false;
                        // Only an initial 0x60 token is searched for the Kerberos OID; 0xA1
                        // responses skip this check.
                        if(0x60 == writeBuffer[0])
                        {
                            for(int i = 1; i <= writeBuffer.Length-1; i++)
                            {
                                if(writeBuffer[i] == 0x06 )
                                {
                                    // Have 06 we just need to make sure that we have a small integer containing the length of the OID
                                    if((i + 2 + oidToMatch.Length <= writeBuffer.Length) && writeBuffer[i+1] == 0x09)
                                    {
                                        Byte[] oidFromToken = new Byte[oidToMatch.Length];
                                        Buffer.BlockCopy(writeBuffer, i + 2, oidFromToken, 0, oidToMatch.Length);

                                        // We have OID-Marker(0x06) and OID Length(0x09) comparing with kerberos5 oid
                                        oidMatch = ByteArrayCompare(oidFromToken, oidToMatch);
                                        
                                        if(oidMatch)
                                            break;
                                    }
                                }
                            }
                            if (!oidMatch)
                            {
                                ThrowKRB5AuthenticationNotSupportedinClient();
                            }
                        }

                        clientExchangeToken();
                        return;
                    }
                    else if (writeCount > (this.Header.Length + this.WriteLength))
                    {
                        throw new PridevikException(
                            PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikProgramError),
                            PridevikError.Message.Number.PridevikProgramErrorNumber
                        );
                    }
                }

                // This is now the spegno token and we ignore the processing since it appears like we should
            }
            else if (AUTHENTICATED == authenticationState)
            {
                HandleWrap(buffer, offset, count);
            }
        }

        /// <summary> The authenticationToken server implentation will call this routine when the user code presents a
        /// buffer, offset and number of bytes that may hold a control structure that is associated
        /// with a authentication token that has the Flush flag (Bit[2]) set in the TDAP token header.
        /// It processes the control structure expecting a NegTokenItin or NegTokenResp message. </summary>
        public Int32 serverRead(Byte[] buffer, Int32 offset, Int32 count)
        {
            const Boolean UNAUTHENTICATED = false;
            const Boolean AUTHENTICATED = true;

            if (null == readBuffer)
            {
                // The server side first returns the login message it was built with, as a copy, so
                // that initialMessage stays unchanged.
                readBuffer = new Byte[initialMessage.Length];
                System.Buffer.BlockCopy(initialMessage, 0, readBuffer, 0, initialMessage.Length);
            }

            Boolean authenticationState = this.IsAuthenticated;

            if (UNAUTHENTICATED == authenticationState)
            {
                if (!HeaderRead)
                {
                    // buildClientHeader always returns the full five-byte header whatever count
                    // is, so callers must supply at least five bytes of room.
                    buildClientHeader(buffer, offset, count);
                }
                else if ((20 == Header[0]) ||
                         (22 == Header[0]))
                {
                    buildReadBuffer(buffer, offset, count);
                }
                // This is now the spegno token and we ignore the processing since it appears like we should

            }
            else if (AUTHENTICATED == authenticationState)
            {
                HandleUnwrap(buffer, offset, count);
            }

            // Always reports count as consumed, including when nothing was copied.
            return count;
        }

        /// <summary> The authenticationToken will call this routine when the user code wants
        /// transmit a control structure that is associated with a authentication token that has the
        /// Flush flag (Bit[2]) set in the TDAP token header. It processes the control structure
        /// expecting a NegTokenInt or NegTokenResp message. </summary>
        public void serverWrite(byte[] buffer, int offset, int count)
        {
            const Boolean UNAUTHENTICATED = false;
            const Boolean AUTHENTICATED = true;

            Boolean authenticationState = this.IsAuthenticated;

            if (UNAUTHENTICATED == authenticationState)
            {
                if (!HeaderRead)
                {
                    readHeader(buffer, offset, count);
                    return;
                }

                if ((20 == Header[0]) ||
                    (22 == Header[0]))
                {
                    buildWriteBuffer(buffer, offset, count);

                    if (writeCount == this.WriteLength)
                    {
                        if (((7 <= writeBuffer.Length) && ((0x60 != writeBuffer[0]) && (0xA1 != writeBuffer[0]))))
                        {
                            if (writeBuffer[0] == (byte)'N')
                            {
                                ThrowNTAuthenticationTokenNotSupported();
                            }
                            else
                            {
                                ThrowAuthenticationTokenInvalid();
                            }

                        }
                        serverExchangeToken();

                        // Only a message of kind 20 (complete) finishes the server side; a kind 22
                        // message keeps negotiating.
                        if (20 == Header[0])
                        {
                            this.IsAuthenticated = true;
                        }
                        return;
                    }

                    else if (writeCount > (this.Header.Length + this.WriteLength))
                    {
                        throw new PridevikException(
                            PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikProgramError),
                            PridevikError.Message.Number.PridevikProgramErrorNumber
                        );
                    }
                }
                // This is now the spegno token and we ignore the processing since it appears like we should

            }
            else if (AUTHENTICATED == authenticationState)
            {
                HandleWrap(buffer, offset, count);
            }
        }

        /// <summary>A PridevikException will be thrown if the SPNEGOToken does not show the structure
        /// associated with the SPNEGO NegTokenInit or NegTokenResp messages.</summary>
        private void ValidateSpnegoToken()
        {
            try
            {
                // Expects a context tag [1] (negTokenResp) with exactly one constructed SEQUENCE
                // inside it. Any DER parse failure drops the pending buffer and is raised as an
                // invalid token.
                spnegoToken = new DerElement(readBuffer);

                if ((1 != spnegoToken.Tag) ||
                    (DerElement.DerClass.ContextSpecific != spnegoToken.Class) ||
                    !spnegoToken.IsConstructed ||
                    (1 != spnegoToken.Members.Count))
                    ThrowAuthenticationTokenInvalid();

                DerElement content = spnegoToken.Members[0];
                if ((DerElement.X208Tag.Sequence != content.UniversalTag) ||
                    !content.IsConstructed)
                    ThrowAuthenticationTokenInvalid();

                DerElement contentTag = content.Members[0];
                if ((DerElement.DerClass.ContextSpecific != contentTag.Class) ||
                    !contentTag.IsConstructed)
                    ThrowAuthenticationTokenInvalid();

                // Only field [0] (negState) is read; without it spnegoState keeps its earlier
                // value.
                if (contentTag.Tag == 0)
                {
                    DerElement state = contentTag.Members[0];
                    if (DerElement.X208Tag.Enumerated == state.UniversalTag)
                    {
                        SPNEGOState spnego = new SPNEGOState(state);
                        this.spnegoState = spnego.Value;
                    }
                }
            }
            catch (PridevikException error)
            {
                readBuffer = null;
                ThrowAuthenticationTokenInvalid(error);
            }
        }

        private int buildServerHeader(byte[] buffer, int offset, int count)
        {
            switch (this.spnegoState)
            {
                // negState maps to the header kind as follows: accept-completed gives 20, reject
                // gives 21, and every other state gives 22.
                case SPNEGOState.State.AcceptComplete:
                    Header[0] = 20;
                    break;
                case SPNEGOState.State.Reject:
                    Header[0] = 21;
                    break;
                default:
                    Header[0] = 22;
                    break;
            }
            Header[1] = 1;
            int value = readBuffer.Length;
            // The length is written big-endian into bytes 4, 3, 2; for example 300 gives 00 01 2C,
            // and any bits above 24 are lost.
            for (int index = Header.Length - 1; 2 <= index; index--)
            {
                Header[index] = (Byte)(value & 0xFF);
                value >>= 8;
            }
            // Copies count bytes of the header, so count must not be more than 5; readCount
            // records how much of the header has been handed out.
            System.Buffer.BlockCopy(Header, 0, buffer, offset, count);
            this.readCount = count;
            HeaderRead = true;
            return count;
        }

        private int handoverData(byte[] buffer, int offset, int count)
        {
            // A request that would run past the end of the pending body is rejected before
            // anything is copied.
            if ((count + readCount - this.Header.Length) > readBuffer.Length)
                ThrowAuthenticationTokenInvalid();

            // Any header bytes not yet delivered are copied ahead of the body within the same
            // buffer.
            while (this.readCount < this.Header.Length)
                buffer[offset++] = this.Header[this.readCount++];

            // The body is always copied from index 0, so the whole body is expected to be taken in
            // one call after the header.
            System.Buffer.BlockCopy(this.readBuffer, 0, buffer, offset, count);
            this.readCount += count;

            // When header and body have both been delivered, the state is reset for the next
            // message; an accept-completed state switches to the authenticated path.
            if ((this.readCount - this.Header.Length) == this.readBuffer.Length)
            {
                this.readBuffer = null;
                this.readCount = 0;
                this.HeaderRead = false;
                if ((this.spnegoState == SPNEGOState.State.AcceptComplete))
                    this.IsAuthenticated = true;
            }

            return count;
        }

        private void clientExchangeToken()
        {
            this.TokenSource = TdatTokenSource.Client;
            this.clientTdatToken.MessageLength = (UInt32)writeBuffer.Length;

            Byte[] sendToken = clientTdatToken.GetToken();
            // The client input is laid out as envelope, then SPNEGO body, then initialMessage (the
            // login data on the first round, empty after that).
            Byte[] inputToken = new Byte[writeBuffer.Length + sendToken.Length + initialMessage.Length];
            sendToken.CopyTo(inputToken, 0);
            writeBuffer.CopyTo(inputToken, sendToken.Length);
            initialMessage.CopyTo(inputToken, sendToken.Length + writeBuffer.Length);

            Byte[] outputToken;
            try
            {
                // Any failure in the transport delegate is wrapped as a token-exchange error.
                outputToken = this.exchanger(inputToken);
            }
            catch (Exception ex)
            {
                throw new PridevikException(
                    PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikAuthenticationTokenExchange),
                    PridevikError.Message.Number.PridevikAuthenticationTokenExchangeNumber,
                    ex
                );
            }

            try
            {
                this.serverTdatToken = new TdatToken(this.TokenDefinition, outputToken, 0);
            }
            catch (PridevikException ex)
            {
                ThrowAuthenticationTokenInvalid(ex);
            }

            if ((this.serverTdatToken.Flags & TdatTokenAttributes.Bit0) == TdatTokenAttributes.Bit0)
            {
                this.PeerIsGss = true;
            }

            if ((this.serverTdatToken.Flags & TdatTokenAttributes.Bit4) == TdatTokenAttributes.Bit4)
            {
                this.PeerIsMpras = true;
            }

            // A GSS peer may answer InitMsg even after the client has moved on to ContMsg, so that
            // subtype is accepted in that case.
            validateServerToken(this.serverTdatToken, TdatTokenMessageType.InitCtxRspMsg, this.PeerIsGss && this.serverTdatToken.MessageSubType == TdatTokenMessageSubType.InitMsg ? TdatTokenMessageSubType.InitMsg : this.clientTdatToken.MessageSubType);

            this.PeerCapabilities = this.serverTdatToken.Capabilities; 

            // The reply must be exactly its 16-byte envelope plus the declared message length.
            if ((UInt32)this.serverTdatToken.MessageLength != outputToken.Length - 16)
                ThrowAuthenticationTokenInvalid();

            this.readCount = 0;
            this.readBuffer = new Byte[(Int32)this.serverTdatToken.MessageLength];
            // The body starts right after the envelope; sendToken.Length is used as that offset,
            // which assumes the envelope size is the same in both directions.
            System.Buffer.BlockCopy(outputToken, sendToken.Length, readBuffer, 0, (Int32)this.serverTdatToken.MessageLength);
            this.writeBuffer = null;
            this.writeCount = 0;
            this.HeaderRead = false;

            //  Get the spnego token and check that it is correct.
            // We should only proceed if this is not the windows platform because non-Windows spnego
            // has different behaviour. 
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                DerElement spnegoToken = new DerElement(readBuffer);
                bool missingNegResultToken = true;

                DerElement content = spnegoToken.Members[0];

                for (int i = 0; i < content.Members.Count; i++)
                {
                    DerElement contentTag = content.Members[i];

                    if (null == contentTag)
                    {
                        throw new InvalidOperationException(DerMessages.Instance.GetString(DerMessages.Message.Id.DerElementSyntaxError));
                    }
                    switch (contentTag.Tag)
                    {
                        case 0:
                            break;

                        case 1:
                            break;

                        case 2:
                            missingNegResultToken = false;
                            break;

                        default:
                            // invalid tag
                            throw new InvalidOperationException("Bad encoding in spnego token");
                    }
                }

                if (missingNegResultToken)
                {
                    throw new PridevikException(
                    PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikSpnegoIncompatibleServer),
                    PridevikError.Message.Number.PridevikSpnegoIncompatibleServer);
                }

            }

            // Since we have a spnego token from the client, then we can empty the message trailer
            // that we sent for the INIT request.
            this.initialMessage = this.contMessageTrailer;
            // We need to supply the CONT instead of INIT from now on in the transition.
            clientTdatToken.MessageSubType = TdatTokenMessageSubType.ContMsg;
        }

        private void validateServerToken(TdatToken tokenToVerify, TdatTokenMessageType expectedMsgType, TdatTokenMessageSubType expectedMsgSubType)
        {
            try
            {
                if (TdatTokenSource.Server != tokenToVerify.Source)
                {
                    throw new PridevikException(
                     PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenInvalidSource),
                     PridevikError.Message.Number.TdatTokenInvalidSourceNumber,
                     tokenToVerify.Source.ToString()
                 );
                }

                // Validation is done according to new Mechanism extension
                if (TdatTokenMessageType.EncryptMsg2 == expectedMsgType || TdatTokenMessageType.EncryptMsg == expectedMsgType)
                {
                    if (TdatTokenMessageType.EncryptMsg != tokenToVerify.MessageType && TdatTokenMessageType.EncryptMsg2 != tokenToVerify.MessageType)
                    {
                        throw new PridevikException(
                             PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenUnexpectedMessageType),
                             PridevikError.Message.Number.TdatTokenUnexpectedMessageTypeNumber,
                             tokenToVerify.MessageType.ToString()
                         );
                    }

                    if ((expectedMsgSubType != tokenToVerify.MessageSubType) && (tokenToVerify.MessageSubType != TdatTokenMessageSubType.ContMsg))
                    {
                        throw new PridevikException(
                             PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenInvalidVersionMsgSubtype),
                             PridevikError.Message.Number.TdatTokenInvalidVersionMsgSubtypeNumber,
                             tokenToVerify.MessageSubType.ToString()
                         );
                    }
                }
                else
                {
                    if (expectedMsgType != tokenToVerify.MessageType)
                    {
                        throw new PridevikException(
                             PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenUnexpectedMessageType),
                             PridevikError.Message.Number.TdatTokenUnexpectedMessageTypeNumber,
                             tokenToVerify.MessageType.ToString()
                         );
                    }

                    if (expectedMsgSubType != tokenToVerify.MessageSubType)
                    {
                        throw new PridevikException(
                             PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenInvalidVersionMsgSubtype),
                             PridevikError.Message.Number.TdatTokenInvalidVersionMsgSubtypeNumber,
                             tokenToVerify.MessageSubType.ToString()
                         );
                    }
                }


            }
            catch (Exception ex)
            {
                ThrowAuthenticationTokenInvalid(ex);
            }
        }

        private int buildClientHeader(byte[] buffer, int offset, int count)
        {
            if (this.IsAuthenticated)
            {
                Header[0] = 20;
            }
            else
            {
                Header[0] = 22;
            }

            Header[1] = 1;
            int value = readBuffer.Length;
            for (int index = Header.Length - 1; 2 <= index; index--)
            {
                Header[index] = (Byte)(value & 0xFF);
                value >>= 8;
            }
            HeaderRead = true;
            System.Buffer.BlockCopy(Header, 0, buffer, offset, Header.Length);
            return Header.Length;
        }

        private int buildReadBuffer(byte[] buffer, int offset, int count)
        {
            // Copies from readCount without moving it forward, and clears HeaderRead so that the
            // next read sends a header again.
            System.Buffer.BlockCopy(this.readBuffer, readCount, buffer, offset, count);
            HeaderRead = false;
            return count;
        }

        private void serverExchangeToken()
        {
            this.TokenSource = TdatTokenSource.Server;
            this.serverTdatToken.MessageLength = (UInt32)writeBuffer.Length;

            Byte[] sendToken = this.serverTdatToken.GetToken();
            Byte[] inputToken = new Byte[writeBuffer.Length + sendToken.Length];
            sendToken.CopyTo(inputToken, 0);
            writeBuffer.CopyTo(inputToken, sendToken.Length);

            Byte[] outputToken;
            try
            {
                outputToken = this.exchanger(inputToken);
            }
            catch (Exception ex)
            {
                throw new PridevikException(
                    PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikAuthenticationTokenExchange),
                    PridevikError.Message.Number.PridevikAuthenticationTokenExchangeNumber,
                    ex
                );
            }

            try
            {
                // An empty reply from the exchange ends this round with nothing to return to the
                // client.
                if (0 == outputToken.Length)
                {
                    writeBuffer = null;
                    writeCount = 0;
                    HeaderRead = false;
                    return;
                }

                //The return data stream contains the packing in the mechanism format, we now need to re-pack the
                //buffer into the TDAP format so the wrap code recognizes it and converts the data for transmission across 
                //the wire.
                this.clientTdatToken = new TdatToken(this.TokenDefinition, outputToken, 0);
            }
            catch (PridevikException ex)
            {
                ThrowAuthenticationTokenInvalid(ex);
            }

            //As of TDAP R2, do not check wrapped client response for input sequence. There are times when the
            //messageSubType is not initial and rather than track that and also deal with different MPRAS versions,
            //this just checks for CONTCTXMSg.
            validateClientToken(this.clientTdatToken, TdatTokenMessageType.InitCtxMsg, TdatTokenMessageSubType.ContMsg);

            // The same rule as the client side: the reply length must equal 16 plus MessageLength.
            if ((UInt32)this.clientTdatToken.MessageLength != outputToken.Length - 16)
                ThrowAuthenticationTokenInvalid();

            readCount = 0;
            readBuffer = new Byte[(int)this.clientTdatToken.MessageLength];
            System.Buffer.BlockCopy(outputToken, sendToken.Length, readBuffer, 0, (int)this.clientTdatToken.MessageLength);
            this.writeBuffer = null;
            this.writeCount = 0;
            this.HeaderRead = false;

            this.serverTdatToken.MessageSubType = TdatTokenMessageSubType.ContMsg;
        }

        private void validateClientToken(TdatToken tokenToVerify, TdatTokenMessageType expectedMsgType, TdatTokenMessageSubType expectedMsgSubType)
        {
            try
            {
                if (TdatTokenSource.Client != tokenToVerify.Source)
                {
                    throw new PridevikException(
                     PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenInvalidSource),
                     PridevikError.Message.Number.TdatTokenInvalidSourceNumber,
                     tokenToVerify.Source.ToString()
                 );
                }

                // Validation is done according to new Mechanism extension
                if (TdatTokenMessageType.EncryptMsg2 == expectedMsgType || TdatTokenMessageType.EncryptMsg == expectedMsgType)
                {
                    if (TdatTokenMessageType.EncryptMsg != tokenToVerify.MessageType && TdatTokenMessageType.EncryptMsg2 != tokenToVerify.MessageType)
                    {
                        throw new PridevikException(
                             PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenUnexpectedMessageType),
                             PridevikError.Message.Number.TdatTokenUnexpectedMessageTypeNumber,
                             tokenToVerify.MessageType.ToString()
                         );
                    }

                    if ((expectedMsgSubType != tokenToVerify.MessageSubType) && (tokenToVerify.MessageSubType != TdatTokenMessageSubType.ContMsg))
                    {
                        throw new PridevikException(
                             PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenInvalidVersionMsgSubtype),
                             PridevikError.Message.Number.TdatTokenInvalidVersionMsgSubtypeNumber,
                             tokenToVerify.MessageSubType.ToString()
                         );
                    }
                }
                else
                {
                    if (expectedMsgType != tokenToVerify.MessageType)
                    {
                        throw new PridevikException(
                             PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenUnexpectedMessageType),
                             PridevikError.Message.Number.TdatTokenUnexpectedMessageTypeNumber,
                             tokenToVerify.MessageType.ToString()
                         );
                    }

                    if (expectedMsgSubType != tokenToVerify.MessageSubType)
                    {
                        throw new PridevikException(
                             PridevikError.Instance.GetString(PridevikError.Message.ID.TdatTokenInvalidVersionMsgSubtype),
                             PridevikError.Message.Number.TdatTokenInvalidVersionMsgSubtypeNumber,
                             tokenToVerify.MessageSubType.ToString()
                         );
                    }
                }

            }
            catch (Exception ex)
            {
                ThrowAuthenticationTokenInvalid(ex);
            }
        }

        private void buildWriteBuffer(byte[] buffer, int offset, int count)
        {
            // The first five bytes of a stream fill Header; writeCount then restarts at 0 as an
            // offset into the body.
            while (writeCount < Header.Length)
                Header[writeCount++] = buffer[offset++];

            if (null == writeBuffer)
            {
                writeBuffer = new byte[WriteLength];
                writeCount = 0;
            }

            // The body buffer is sized from the header length, so a chunk that runs past it makes
            // BlockCopy throw.
            System.Buffer.BlockCopy(buffer, offset, writeBuffer, writeCount, count);
            writeCount += count;
        }

        private void readHeader(byte[] buffer, int offset, int count)
        {
            // At most five bytes are accepted as a header; a shorter chunk leaves the rest of
            // Header as it was.
            if (count > Header.Length) ThrowAuthenticationTokenInvalid();
            System.Buffer.BlockCopy(buffer, offset, Header, 0, count);
            writeCount = count;
            HeaderRead = true;
        }

        private void HandleWrap(byte[] buffer, int offset, int count)
        {
            // Leaves 16 bytes in front for the token envelope written by processFlush and 8 bytes
            // behind for its trailer.
            int targetOffset = this.OutputOffset + 16;
            if (null == this.writeBuffer)
            {
                if (4 > count)
                    ThrowAuthenticationTokenInvalid();

                // The data begins with a 4-byte little-endian length; this length must be at least
                // the bytes that follow in this call.
                int actualLength = ConvertFromLittleEndian(buffer, offset);
                offset += 4;
                count -= 4;
                // The upper bound keeps actualLength + 24 + OutputOffset from overflowing Int32.
                if ((actualLength < count) || (actualLength > Int32.MaxValue - targetOffset - 8))
                    ThrowAuthenticationTokenInvalid();
                this.writeBuffer = new byte[actualLength + targetOffset + 8];
                System.Buffer.BlockCopy(buffer, offset, this.writeBuffer, targetOffset, count);
                this.writeCount = targetOffset + count;
            }
            else if (this.writeCount + count <= this.writeBuffer.Length - 8)
            {
                // The rest of the frame, when NegotiateStream writes the length and the data
                // apart. Only one wrap may be pending: writing past the frame is rejected.
                System.Buffer.BlockCopy(buffer, offset, this.writeBuffer, this.writeCount, count);
                this.writeCount += count;
            }
            else
            {
                ThrowAuthenticationTokenInvalid();
            }
        }

        private int HandleUnwrap(byte[] buffer, int offset, int count)
        {
            // Reads past the end of the unwrapped buffer are rejected; the buffer is released once
            // it has been fully read.
            if ((count + this.readCount) > this.readBuffer.Length)
                ThrowAuthenticationTokenInvalid();

            System.Buffer.BlockCopy(this.readBuffer, this.readCount, buffer, offset, count);
            this.readCount += count;
            if (this.readBuffer.Length == this.readCount)
            {
                this.readBuffer = null;
                this.readCount = 0;
            }

            return count;
        }

        internal byte[] processGetWrappedData()
        {
            // Hands over the buffer and clears it, which allows the next HandleWrap.
            Byte[] buffer = this.writeBuffer;
            this.writeBuffer = null;
            return buffer;
        }

        internal void processSetWrappedData(Byte[] buffer, Int32 offset, Int32 count)
        {
            // Needs at least the 16-byte envelope and 8-byte trailer; for example count 124 gives
            // a 100-byte payload.
            if ((null == buffer) || (offset < 0) || (count < 8 + 16) || (count > buffer.Length - offset))
                ThrowAuthenticationTokenInvalid();

            TdatToken token = new TdatToken(this.TokenDefinition, buffer, offset);

            if (TdatTokenSource.Server == token.Source)
            {
                validateServerToken(token, TdatTokenMessageType.EncryptMsg2, TdatTokenMessageSubType.NotApplicable);
            }
            else
            {
                validateClientToken(token, TdatTokenMessageType.EncryptMsg2, TdatTokenMessageSubType.NotApplicable);
            }

            Int32 length = count - 8 - 16;
            // Puts a 4-byte little-endian length in front of the payload, the same layout that
            // HandleWrap reads on input.
            this.readBuffer = new Byte[length + 4];
            this.readCount = 0;
            ConvertToLittleEndian(this.readBuffer, 0, length);
            System.Buffer.BlockCopy(buffer, offset + 16, this.readBuffer, 4, length);
        }

        /// <summary>
        /// Always writes four bytes, most significant first; for example 33 becomes 00 00 00 21.
        /// </summary>
        private static void ConvertToBigEndian(byte[] target, int offset, int value)
        {
            for (int index = 3; 0 <= index; index--)
            {
                target[offset + index] = (byte)(value & 0xFF);
                value >>= 8;
            }
        }

        private static int ConvertFromBigEndian(byte[] target, int offset, int count)
        {
            int value = 0;
            for (int index = 0; index < count; index++)
            {
                value <<= 8;
                value |= target[offset + index];
            }
            return value;
        }

        /// <summary>
        /// count bytes, least significant first; for example 2C 01 00 00 gives 300.
        /// </summary>
        private static int ConvertFromLittleEndian(byte[] target, int offset, int count)
        {
            int value = 0;
            for (int index = count - 1; index >= 0; index--)
            {
                value <<= 8;
                value |= target[offset + index];
            }
            return value;
        }

        private static void ConvertToLittleEndian(byte[] target, int offset, int value)
        {
            for (int index = 0; index < 4; index++)
            {
                target[offset++] = (byte)(value & 0xFF);
                value >>= 8;
            }
        }

        private static int ConvertFromLittleEndian(byte[] target, int offset)
        {
            return ConvertFromLittleEndian(target, offset, 4);
        }

        /// <summary>
        /// Each throw helper records the exception in ActualException before throwing it, so
        /// callers can read it afterwards.
        /// </summary>
        private void ThrowAuthenticationTokenInvalid()
        {
            this.ActualException = new PridevikException(
                PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikAuthenticationTokenInvalid),
                PridevikError.Message.Number.PridevikAuthenticationTokenInvalidNumber
            );
            throw this.ActualException;
        }

        private void ThrowAuthenticationTokenInvalid(Exception innerException)
        {
            this.ActualException = new PridevikException(
                PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikAuthenticationTokenInvalid),
                PridevikError.Message.Number.PridevikAuthenticationTokenInvalidNumber, innerException
            );
            throw this.ActualException;
        }

        private void ThrowNTAuthenticationTokenNotSupported()
        {
            this.ActualException = new PridevikException(
                PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikNTAuthenticationTokenNotSupported),
                PridevikError.Message.Number.PridevikNTAuthenticationTokenNotSupportedNumber
            );
            throw this.ActualException;
        }

        private void ThrowKRB5AuthenticationNotSupportedinClient()
        {
            this.ActualException = new PridevikException(
                PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikKRB5AuthenticationNotSupported),
                PridevikError.Message.Number.PridevikKRB5AuthenticationNotSupportedNumber
            );
            throw this.ActualException;
        }

        private bool ByteArrayCompare(Byte[] a1, Byte[] a2)
        {
            if (a1.Length != a2.Length)
            {
                return false;
            }

            for (int i = 0; i < a1.Length; i++)
            {
                if (a1[i] != a2[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
