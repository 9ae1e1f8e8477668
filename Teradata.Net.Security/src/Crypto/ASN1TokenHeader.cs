namespace Teradata.Net.Security.Crypto
{
    using System;
    using Teradata.Net.Security.DerEncoding;
    using Teradata.Net.Security.Mechanisms;

    /// <summary>
    /// ASN1TokenHeader provides overriden methods to DerSequence to provide ASN.1 Sequence
    /// encoded data.  It sets ASN.1 tag VALUES [0 - 5] of the headerPayload for a DerSequence.
    /// 
    /// The DER encoding of the various pieces within the payload has been predefined so stringing
    /// these pieces together will form the payload to be ASN.1 encoded, prepend the token headerMarker
    /// and it becomes our ASN.1 token header.  
    /// </summary>
    public class ASN1TokenHeader : DerSequence
    {
        /// <summary>
        /// Each header field is kept as a Private-class integer. The field is identified by its tag
        /// number, 0 to 5, in the order version, message type, FQOP, flags, length, sequence. The
        /// X208Tag names are used here only for those numbers.
        /// </summary>
        private DerInteger _VersionNumber;
        private DerInteger _MessageType;
        private DerInteger _FQOP;
        private DerInteger _Flags;
        private DerInteger _MessageLength;
        private DerInteger _SequenceNumber;

        /// <summary>
        /// Create a new element that contains a DER encoded TDAT token.
        /// </summary>
        /// <param name="element">The TDAT token object containing the element.</param>
        /// <param name="offset">The offset in the array at which the element begins.</param>
        public ASN1TokenHeader(byte[] element, int offset) 
            : base(element, offset)
        {
            this.SetMembers();
        }

        /// <summary>
        /// Create a new element that contains a DER encoded element.
        /// </summary>
        /// <param name="derClass">The class of the element.</param>
        /// <param name="tag">The tag of the element.</param>
        /// <param name="elements">An array of DER encoded elements.</param>
        public ASN1TokenHeader(DerClass derClass, int tag, DerElement[] elements) 
            : base(derClass, tag, elements)
        {
            this.SetMembers();
        }

        /// <summary>
        /// Create a new element that contains a well-formed DER encoded element.
        /// </summary>
        /// <param name="derClass">The class of the element.</param>
        /// <param name="tag">The tag of the element.</param>
        /// <param name="elements">A collection of DER encoded elements.</param>
        public ASN1TokenHeader(DerClass derClass, int tag, DerElements elements) 
            : base(derClass, tag, elements)
        {
            this.SetMembers();
        }

        /// <summary>
        /// Given a DerClass, a DER Tag (int) and a TdatToken, 
        /// create a DER Encoded TdatToken.
        /// </summary>
        /// <param name="derClass">The class of the element.</param>
        /// <param name="tag">The tag of the element.</param>
        /// <param name="tokenHeader">The TDAT token header.</param>
        public  ASN1TokenHeader(DerClass derClass, int tag, TdatToken tokenHeader) : base(derClass, tag)
        {
            // This constructor builds the members from the token, and SetMembers is not called.
            // The fields are therefore filled by SetDerElements instead of being parsed.
            this.Members = this.SetDerElements(tokenHeader);
        }

        /// <summary>
        /// Get the DER encoded Version Number.
        /// </summary>
        /// <returns> The member <see cref="DerInteger"/>.</returns>
        public DerInteger VersionNumber
        {
            get
            {
                return this._VersionNumber;
            }
        }

        /// <summary>
        /// Get the DER encoded Message Type.
        /// </summary>
        /// <returns> The member <see cref="DerInteger"/>.</returns>
        public DerInteger MessageType
        {
            get
            {
                return this._MessageType;
            }
        }

        /// <summary>
        /// Get the DER encoded Fully Qualified Quality of Protection.
        /// </summary>
        /// <returns> The member <see cref="DerInteger"/>.</returns>
        public DerInteger FQOP
        {
            get
            {
                return this._FQOP;
            }
        }

        /// <summary>
        /// Get the DER encoded Flags.
        /// </summary>
        /// <returns> The member <see cref="DerInteger"/>.</returns>
        public DerInteger Flags
        {
            get
            {
                return this._Flags;
            }
        }

        /// <summary>
        /// Get the DER encoded Message Length.
        /// </summary>
        /// <returns> The member <see cref="DerInteger"/>.</returns>
        public DerInteger MessageLength
        {
            get
            {
                return this._MessageLength;
            }
        }

        /// <summary>
        /// Get the DER encoded Sequence Number.
        /// </summary>
        /// <returns> The member <see cref="DerInteger"/>.</returns>
        public DerInteger SequenceNumber
        {
            get
            {
                return this._SequenceNumber;
            }
        }

        /// <summary>
        /// Determine the VALUE of the Tags [0-5] then sets appropriate
        /// context DerIntegers.
        /// 
        /// DO NOT CALL before component DerElements are set.  It's whole purpose
        /// is derived from the wrapping of DerElements to elements to "sequence"...
        /// 
        /// V [0 - 5]  -- must match header marker to be applicable.
        /// 
        /// If things don't check out, throw InvalidOperationExceptions.
        /// </summary>
        private void SetMembers()
        {
            // An empty sequence is treated as malformed. Fields whose tags are absent are left
            // null and are not reported.
            if (this.Count < 1)
            {
                throw new InvalidOperationException("No encoding in ASN1TokenHeader");
            }

            DerElement tmp = null;

            for (int ndx = 0; ndx < this.Count; ndx++)
            {
                tmp = this.Members[ndx];

                // check for no encoding
                if (tmp == null || tmp.Data == null)
                {
                    throw new InvalidOperationException(DerMessages.Instance.GetString("DerElementSyntaxError"));
                }

                // The field is chosen by tag number, so members may come in any order. A repeated
                // tag overwrites the earlier value, and any tag above 5 throws. The element's own
                // class is not checked.
                switch (tmp.Tag)
                {
                    case (int)DerElement.X208Tag.EndOfContents:
                        // The DerInteger constructor re-checks the content, so content longer than
                        // 8 bytes or not in minimal form throws here.
                        this._VersionNumber = new DerInteger(tmp.Data, (DerElement.X208Tag)tmp.Tag, DerClass.Private);
                        break;
                    case (int)DerElement.X208Tag.Boolean:
                        this._MessageType = new DerInteger(tmp.Data, (DerElement.X208Tag)tmp.Tag, DerClass.Private);
                        break;
                    case (int)DerElement.X208Tag.BitString:
                        this._FQOP = new DerInteger(tmp.Data, (DerElement.X208Tag)tmp.Tag, DerClass.Private);
                        break;
                    case (int)DerElement.X208Tag.Integer:
                        this._Flags = new DerInteger(tmp.Data, (DerElement.X208Tag)tmp.Tag, DerClass.Private);
                        break;
                    case (int)DerElement.X208Tag.OctetString:
                        this._MessageLength = new DerInteger(tmp.Data, (DerElement.X208Tag)tmp.Tag, DerClass.Private);
                        break;
                    case (int)DerElement.X208Tag.Null:
                        this._SequenceNumber = new DerInteger(tmp.Data, (DerElement.X208Tag)tmp.Tag, DerClass.Private);
                        break;
                    default:
                        throw new InvalidOperationException("Bad encoding in ASN1TokenHeader");
                }
            }
        }

        private DerElements SetDerElements(TdatToken tokenHeader)
        {
            if (tokenHeader == null)
            {
                throw new ArgumentNullException("tokenHeader");
            }

            // This order, tags 0 to 5, is the encoded order. SetMembers does not depend on it.
            DerElements Elements = new DerElements(0);

            //Create and add version
            this._VersionNumber = new DerInteger((int)tokenHeader.Version, DerElement.X208Tag.EndOfContents, DerElement.DerClass.Private);
            
            Elements.Add(this._VersionNumber);

            //Create and add messageType
            this._MessageType = new DerInteger((int)tokenHeader.MessageType, DerElement.X208Tag.Boolean, DerElement.DerClass.Private);
            Elements.Add(this._MessageType);

            //Create and add fqop
            this._FQOP = new DerInteger((long)tokenHeader.QopIndex, DerElement.X208Tag.BitString, DerElement.DerClass.Private);
            Elements.Add(this._FQOP);

            //Create and add flags
            this._Flags = new DerInteger((int)tokenHeader.Flags, DerElement.X208Tag.Integer, DerElement.DerClass.Private);
            Elements.Add(this._Flags);

            //Create and add messageLength
            this._MessageLength = new DerInteger(tokenHeader.MessageLength, DerElement.X208Tag.OctetString, DerElement.DerClass.Private);
            Elements.Add(this._MessageLength);

            //Create and add sequenceNumber
            this._SequenceNumber = new DerInteger((long)tokenHeader.SequenceNumber, DerElement.X208Tag.Null, DerElement.DerClass.Private);
            Elements.Add(this._SequenceNumber);

            return Elements;
        }
    }
}
