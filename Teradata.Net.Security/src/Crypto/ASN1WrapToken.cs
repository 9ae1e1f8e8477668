namespace Teradata.Net.Security.Crypto
{
    using System;
    using Teradata.Net.Security.DerEncoding;
    using Teradata.Net.Security.Mechanisms;


    /// <summary>
    /// ASN1WrapToken class extends and overrides DerSequence to provide ASN.1 sequence encoding. 
    /// This corresponds to the constructed WRAP_TOKEN_DATA mechType used to wrap application
    /// payloads.
    /// </summary>
    public class ASN1WrapToken : DerSequence
    {
        /// <summary>
        /// On the wire, the wrap token message uses tag 0 and the header uses tag 1. In the built
        /// sequence, however, the header is placed first.
        /// </summary>
        private const int WrapTokenMessageTag = 0;
        private const int WrapTokenHeaderTag = 1;
        private const int WrapTokenHmacTag = 2;
        private const int WrapTokenAuthTagTag = 3;

        private ASN1TokenHeader _TokenHeader;
        private DerString _WrapTokenMessage;
        private DerString _WrapTokenHmac;
        private DerString _WrapTokenAuthTag;

        /// <summary>
        /// Create a new element that contains a DER encoded TDAT token.
        /// </summary>
        /// <param name="element">The TDAT token object containing the element.</param>
        /// <param name="offset">The offset in the array at which the element begins.</param>
        public  ASN1WrapToken(byte[] element, int offset) : base(element, offset)
        {
            this.SetMembers();
        }

        /// <summary>
        /// Create a new element that contains a DER encoded element.
        /// </summary>
        /// <param name="derClass">The class of the element.</param>
        /// <param name="tag">The tag of the element.</param>
        /// <param name="elements">An array of DER encoded elements.</param>
        public  ASN1WrapToken(DerClass derClass, int tag, DerElement[] elements) : base(derClass, tag, elements)
        {
            this.SetMembers();
        }

        /// <summary>
        /// Create a new element that contains a well-formed DER encoded element.
        /// </summary>
        /// <param name="derClass">The class of the element.</param>
        /// <param name="tag">The tag of the element.</param>
        /// <param name="elements">A collection of DER encoded elements.</param>
        public ASN1WrapToken(DerClass derClass, int tag, DerElements elements) : base(derClass, tag, elements)
        {
            this.SetMembers();
        }

        /// <summary>
        /// Given a DerClass, a DER tag (int), a TdatToken, a wrapTokenMessage byte array, a wrapTokenHmac byte array, 
        /// and a wrapTokenAuthTag byte array, create a DER encoded Wrap Token.  We will always provide a WrapTokenMessage.  We assume user
        /// will send appropriate information for the wrapTokenHmac and wrapTokenAuthTag (if necessary) 
        /// </summary>
        /// <param name="derClass">The class of the element.</param>
        /// <param name="tag">The tag of the element.</param>
        /// <param name="tokenHeader">The TDAT token header.</param>
        /// <param name="wrapTokenMessage">The payload to send.</param>
        /// <param name="wrapTokenHmac">The hmac data, null if not needed.</param>
        /// <param name="wrapTokenAuthTag">The authorization data, null if not needed.</param>
        public  ASN1WrapToken(DerClass derClass, int tag, TdatToken tokenHeader, byte[] wrapTokenMessage, byte[] wrapTokenHmac, byte[] wrapTokenAuthTag) : base(derClass, tag)
        {
            this.Members = this.SetDerElements(tokenHeader, wrapTokenMessage, wrapTokenHmac, wrapTokenAuthTag);
        }

        #region gets for member ASN1.1 values

        /// <summary>
        /// Get the DER encoded Token Header.
        /// </summary>
        /// <returns> The member <see cref="ASN1TokenHeader"/>.</returns>
        public ASN1TokenHeader TokenHeader
        {
            get
            {
                return this._TokenHeader;
            }
        }

        /// <summary>
        /// Get the DER encoded Wrap Token Message.
        /// </summary>
        /// <returns> The member <see cref="DerString"/>.</returns>
        public DerString WrapTokenMessage
        {
            get
            {
                return this._WrapTokenMessage;
            }
        }

        /// <summary>
        /// Get the DER encoded Wrap Token HMAC.
        /// </summary>
        /// <returns> The member <see cref="DerString"/>.</returns>
        public DerString WrapTokenHmac
        {
            get
            {
                return this._WrapTokenHmac;
            }
        }

        /// <summary>
        /// Get the DER encoded Wrap Token AuthTag
        /// </summary>
        /// <returns> The member <see cref="DerString"/>.</returns>
        public DerString WrapTokenAuthTag
        {
            get
            {
                return this._WrapTokenAuthTag;
            }
        }

        #endregion

        /// <summary>
        /// Determine the VALUE of the Tags [0-3] then sets appropriate
        /// context DerStrings/ASN1TokenHeader.
        /// 
        /// DO NOT CALL before component DerElements are set.  Whole purpose
        /// is derived from the wrapping of DerElements to elements to "sequence"...
        /// 
        /// V [0 - 3]  -- must match header marker to be applicable.
        /// 
        /// If things don't check out, throw InvalidOperationExceptions.
        /// </summary>
        private void  SetMembers()
        {
            if (this.Count < 1)
            {
                throw new InvalidOperationException("No encoding in ASN1WrapToken");
            }

            DerElement tmp = null;

            for (int ndx = 0; ndx < this.Count; ndx++)
            {
                tmp = this.Members[ndx];
                // Unlike ASN1TokenHeader, this does not check for a null member. A null member
                // throws NullReferenceException instead of InvalidOperationException.
                switch (tmp.Tag)
                {
                    case WrapTokenHeaderTag:
                        // The header is rebuilt from the nested members. Its class and tag are
                        // taken as found on the wire.
                        this._TokenHeader = new ASN1TokenHeader(tmp.Class, tmp.Tag, tmp.Members);
                        break;
                    case WrapTokenMessageTag:
                        // The string members take over the element's data and lock it. They do not
                        // copy it.
                        this._WrapTokenMessage = new DerString(tmp.Class, tmp.Tag, tmp.Data);
                        break;
                    case WrapTokenHmacTag:
                        this._WrapTokenHmac = new DerString(tmp.Class, tmp.Tag, tmp.Data);
                        break;
                    case WrapTokenAuthTagTag:
                        this._WrapTokenAuthTag = new DerString(tmp.Class, tmp.Tag, tmp.Data);
                        break;
                    default:
                        throw new InvalidOperationException("Bad encoding in ASN1WrapToken");
                }
            }
        }

        private DerElements SetDerElements(TdatToken tokenHeader, byte[] wrapTokenMessage, byte[] wrapTokenHmac, byte[] wrapTokenAuthTag)
        {
            if (tokenHeader == null)
            {
                throw new ArgumentNullException("tokenHeader");
            }

            // The message is required, even if it is empty. The HMAC and the auth tag are encoded
            // only when they are not null. An empty array is still encoded as an empty string.
            if (wrapTokenMessage == null)
            {
                throw new ArgumentNullException("wrapTokenMessage");
            }
            
            DerElements Elements = new DerElements(0);

            //Context 1
            this._TokenHeader = new ASN1TokenHeader(DerElement.DerClass.Private, WrapTokenHeaderTag, tokenHeader);
            Elements.Add(this._TokenHeader);

            //Context 0
            this._WrapTokenMessage = new DerString(DerElement.DerClass.Private, WrapTokenMessageTag, wrapTokenMessage);
            Elements.Add(this._WrapTokenMessage);

            //Context 2
            if(wrapTokenHmac != null)
            {
                this._WrapTokenHmac = new DerString(DerElement.DerClass.Private, WrapTokenHmacTag, wrapTokenHmac);
                Elements.Add(this._WrapTokenHmac);
            }

            //Context 3
            if (wrapTokenAuthTag != null)
            {
                this._WrapTokenAuthTag = new DerString(DerElement.DerClass.Private, WrapTokenAuthTagTag, wrapTokenAuthTag);
                Elements.Add(this._WrapTokenAuthTag);
            }

            return Elements;
        }
    }
}
