/*
 * Encodes and decodes a token header as a DER sequence of up to six private-class elements:
 * version, message type, a client/server boolean, capabilities, request flags and an optional
 * new-capabilities value. Each field is identified by the tag it carries, and those tags reuse
 * X.208 universal tag names. The byte-array and element-list constructors let the base class fill
 * Members, and then SetMembers decodes each member into its typed field by tag. The value
 * constructor instead builds the members from enums through SetDerElements, which sets the typed
 * fields as it goes.
 */
namespace Teradata.Net.Security.Mechanisms
{
    using System;
    using Teradata.Net.Security.DerEncoding;

    public class JWTTokenHeader : DerSequence
    {

        /// <summary>
        /// Each field stays null until decoding or building sets it, so a decoded header that lacks
        /// one of the tags leaves that field null.
        /// </summary>
        DerInteger _VersionNumber;
        DerInteger _MessageType;
        DerBoolean _ClientorServer;
        DerInteger _Capabilities;
        DerInteger _RequestFlags;
        DerInteger _NewCapabilities;

        /// <summary>
        /// Decodes from raw bytes starting at offset. It throws InvalidOperationException if the
        /// sequence has no members, or if any member is null, has no data or carries an unknown
        /// tag.
        /// </summary>
        public JWTTokenHeader(byte[] element, int offset)
            : base(element, offset)
        {
            this.SetMembers();
        }

        public JWTTokenHeader(DerElement.DerClass derClass, int tag, DerElement[] elements)
            : base(derClass, tag, elements)
        {
            this.SetMembers();
        }

        public JWTTokenHeader(DerElement.DerClass derClass, int tag, DerElements elements)
            : base(derClass, tag, elements)
        {
            this.SetMembers();
        }

        /// <summary>
        /// Builds a header for sending. SetMembers is not called here because SetDerElements fills
        /// the typed fields while it creates each member.
        /// </summary>
        public JWTTokenHeader(DerElement.DerClass derClass, int tag, TdatTokenVersion version, TdatTokenMessageType msgType, bool clientorServer, TdatTokenCapabilities capabilities, TdatTokenAttributes requestflags, TdatTokenCapabilities newCapabilities)
            : base(derClass, tag)
        {
            this.Members = SetDerElements(version, msgType, clientorServer, capabilities, requestflags, newCapabilities);
        }

        public DerInteger VersionNumber
        {
            get { return this._VersionNumber; }
        }

        public DerInteger MessageType
        {
            get { return this._MessageType; }
        }

        public DerBoolean ClientorServer
        {
            get { return this._ClientorServer; }
        }

        public DerInteger Capabilities
        {
            get { return this._Capabilities; }
        }

        public DerInteger RequestFlags
        {
            get { return this._RequestFlags; }
        }

        public DerInteger NewCapabilities
        {
            get { return this._NewCapabilities; }
        }


        private void SetMembers()
        {
            if (this.Count < 1)
                throw new System.InvalidOperationException("No encoding in JWTTokenHeader");

            DerElement element = null;

            // Members may appear in any order. A repeated tag overwrites the field set by its
            // earlier occurrence.
            for (int i = 0; i < this.Count; ++i)
            {
                // Get the current element.
                element = this.Members[i];

                // Verify the element is the proper format.
                if (null == element || null == element.Data)
                    throw new System.InvalidOperationException(DerMessages.Instance.GetString("DerElementSyntaxError"));

                switch (element.Tag)
                {
                    // This tag-to-field mapping must match the tags SetDerElements writes, or a
                    // header built here and decoded again would put values in the wrong fields or
                    // throw.
                    case ((int)DerElement.X208Tag.EndOfContents):

                        // Integer fields are rebuilt with the class forced to Private, whatever
                        // class the incoming element had.
                        this._VersionNumber = new DerInteger(element.Data,
                                                             (DerElement.X208Tag)(element.Tag),
                                                             DerElement.DerClass.Private);
                        break;

                    case ((int)DerElement.X208Tag.Boolean):

                        this._MessageType = new DerInteger(element.Data,
                                                           (DerElement.X208Tag)(element.Tag),
                                                           DerElement.DerClass.Private);
                        break;

                    case ((int)DerElement.X208Tag.BitString):

                        this._Capabilities = new DerInteger(element.Data,
                                                            (DerElement.X208Tag)(element.Tag),
                                                            DerElement.DerClass.Private);
                        break;

                    case ((int)DerElement.X208Tag.Integer):

                        // Unlike the integer fields, the boolean keeps the incoming element's own
                        // class and tag.
                        this._ClientorServer = new DerBoolean(element.Class,
                                                              element.Tag,
                                                              element.Data);
                        break;

                    case ((int)DerElement.X208Tag.OctetString):

                        this._RequestFlags = new DerInteger(element.Data,
                                                            (DerElement.X208Tag)(element.Tag),
                                                            DerElement.DerClass.Private);
                        break;


                    case ((int)DerElement.X208Tag.Null):

                        this._NewCapabilities = new DerInteger(element.Data,
                                                               (DerElement.X208Tag)(element.Tag),
                                                               DerElement.DerClass.Private);
                        break;

                    default:
                        throw new System.InvalidOperationException("Bad encoding in JWTTokenHeader");
                }
            }
        }
        private DerElements SetDerElements(TdatTokenVersion version, TdatTokenMessageType msgType, bool clientorServer, TdatTokenCapabilities capabilities, TdatTokenAttributes requestflags, TdatTokenCapabilities newCapabilities)
        {
            DerElements elements = new DerElements(0);

            // Set the DerElements fields.
            this._VersionNumber = new DerInteger((long)unchecked((byte)version), DerElement.X208Tag.EndOfContents, DerElement.DerClass.Private);
            elements.Add(this._VersionNumber);

            this._MessageType = new DerInteger((long)unchecked((byte)msgType), DerElement.X208Tag.Boolean, DerElement.DerClass.Private);
            elements.Add(this._MessageType);

            this._ClientorServer = new DerBoolean(DerElement.DerClass.Private, (int)DerElement.X208Tag.Integer, clientorServer);
            elements.Add(this._ClientorServer);

            this._Capabilities = new DerInteger((long)unchecked((uint)capabilities), DerElement.X208Tag.BitString, DerElement.DerClass.Private);
            elements.Add(this._Capabilities);

            this._RequestFlags = new DerInteger((long)unchecked((byte)requestflags), DerElement.X208Tag.OctetString, DerElement.DerClass.Private);
            elements.Add(this._RequestFlags);

            // New capabilities are added only when their 32-bit value is nonzero. Otherwise the
            // sequence has five members and NewCapabilities stays null, so decoders must accept a
            // missing value.
            if (unchecked((ulong)(uint)newCapabilities) > 0)
            {
                this._NewCapabilities = new DerInteger(unchecked((long)(uint)newCapabilities), DerElement.X208Tag.Null, DerElement.DerClass.Private);
                elements.Add(this._NewCapabilities);
            }
            return elements;
        }
    }

 }
