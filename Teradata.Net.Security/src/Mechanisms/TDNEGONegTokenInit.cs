using System;
using System.Linq;
using System.Text;
using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Class to represent the NegTokenInit message defined in the Teradata Negotiation Mechanism specification.
    /// This class inherits from the DerSequence class. It also encapsulates all of the encoded elements of the
    /// NegTokenInit message.
    /// </summary>
    public class TDNEGONegTokenInit : DerSequence
    {
        #region Instance variables

        // The NegTokenInit mechanism handle to the first element of NegMechList
        private TDNEGONegMechList _NegMechList;

        // The NegTokenInit mechanism handle to the first element of NegState
        private TDNEGONegState _NegState;

        // The NegTokenInit mechanism handle to the first element of AuthId
        private DerString _AuthId;

        // The NegTokenInit mechanism handle to the first element of IsSso
        private DerBoolean _IsSso;

        // The NegTokenInit mechanism handle to the first element of UserName
        private DerString _UserName;

        // The NegTokenInit mechanism handle to the first element of ProfileName
        private DerString _ProfileName;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to return a TDNEGONegTokenInit instance from a DER encoding in byte array and the beginning position.
        /// </summary>
        /// <param name="element">A byte array to represent the DER encoding of a NegTokenInit message</param>
        /// <param name="offset">Number of bytes from the beginning of the encoding</param>
        public TDNEGONegTokenInit(byte[] element, int offset)
            : base(element, offset)
        {
            // Parsed tokens fill only the fields whose tags are present; members that are absent
            // stay null.
            SetMembers();
        }

        /// <summary>
        /// Constructor to return a TDNEGONegTokenInit instance from a DerClass enumeration, a DER universal
        ///  (or context-specific) tag, and an array of encoded elements.
        /// </summary>
        /// <param name="derClass">Class of the encoding</param>
        /// <param name="tag">Tag of the encoding</param>
        /// <param name="elements">An array of encoded elements</param>
        public TDNEGONegTokenInit(DerElement.DerClass derClass, int tag, DerElement[] elements)
            : base(derClass, tag, elements)
        {
            // Same rule as the byte-array form: fields come only from the supplied elements.
            SetMembers();
        }

        /// <summary>
        /// Constructor to return a TDNEGONegTokenInit instance from a DerClass enumeration, a DER universal
        ///  (or context-specific) tag, and a DerElements object to hold the encoded elements.
        /// </summary>
        /// <param name="derClass">Class of the encoding</param>
        /// <param name="tag">Tag of the encoding</param>
        /// <param name="elements">An array of encoded elements</param>
        public TDNEGONegTokenInit(DerElement.DerClass derClass, int tag, DerElements elements)
            : base(derClass, tag, elements)
        {
            SetMembers();
        }

        /// <summary>
        /// Constructor to return a TDNEGONegTokenInit instance from a DerClass enumeration, a DER universal
        ///  (or context-specific) tag, and a TDNEGOState object.
        /// </summary>
        /// <param name="derClass">Class of the encoding</param>
        /// <param name="tag">Tag of the encoding</param>
        /// <param name="state">A TDNEGOState object that holds the TDNEGO mechanism state information</param> 
        public TDNEGONegTokenInit(DerElement.DerClass derClass, int tag, TDNEGOState state)
            : base(derClass, tag)
        {
            // This path skips SetMembers. SetDerElements fills the fields itself while it builds
            // the members, so the two never disagree.
            this.Members = this.SetDerElements(state);

        }
        #endregion

        #region Instance property
        /// <summary>
        /// A NegTokenInit mechanism handle to the first element of NegMechList.
        /// </summary>
        public TDNEGONegMechList NegMechList
        {
            get { return _NegMechList; }
        }

        /// <summary>
        /// A NegTokenInit mechanism handle to the first element of NegState.
        /// </summary>
        public TDNEGONegState NegState
        {
            get { return _NegState; }
        }

        /// <summary>
        /// A NegTokenInit mechanism handle to the first element of AuthId.
        /// </summary>
        public DerString AuthId
        {
            get { return _AuthId; }
        }

        /// <summary>
        /// A NegTokenInit mechanism handle to the first element of IsSso.
        /// </summary>
        public DerBoolean IsSso
        {
            get { return _IsSso; }
        }

        /// <summary>
        /// A NegTokenInit mechanism handle to the first element of UserName.
        /// </summary>
        public DerString UserName
        {
            get { return _UserName; }
        }

        /// <summary>
        /// A NegTokenInit mechanism handle to the first element of ProfileName.
        /// </summary>
        public DerString ProfileName
        {
            get { return _ProfileName; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// A private method used in any constructors to set the member variables with the encoded elements (members)
        /// of the DerSequence (represent NegTokenInit message as a sequence).
        /// </summary>
        private void SetMembers()
        {
            // An empty sequence is rejected before the loop. That way a parsed token always has at
            // least one member.
            if (this.Count < 1)     // A NegTokenInit message can't be empty, at least NegMechList has to be in it.
            {  // Throw an exception if NegTokenInit is not in a right format.
                throw new InvalidOperationException("No encoding in TDNEGONegTokenInit");
            }

            DerElement del = null;

            // Members may come in any order. If a tag appears twice, the later element replaces
            // the earlier one.
            for (int i = 0; i < this.Count; i++)
            {
                del = this.Members[i];

                if (null == del)
                {  // Throw an exception if NegTokenInit is not in a right format.
                    throw new InvalidOperationException(DerMessages.Instance.GetString("DerElementSyntaxError"));
                }

                // Tags 0 to 5 are the only ones accepted. Any other tag throws, so an unknown
                // member fails the parse instead of being dropped.
                switch (del.Tag)
                {
                    // Tag 0 is a constructed element, so it is read from its sub-members. The
                    // other tags are read from their raw data.
                    case 0:
                        this._NegMechList = new TDNEGONegMechList(del.Class,del.Tag,del.Members);
                        break;
                    case 1:
                        this._NegState = new TDNEGONegState(del.Data, del.Tag, del.Class);
                        break;
                    case 2:
                        this._AuthId = new DerString(del.Class, del.Tag, del.Data);
                        break;
                    case 3:
                        this._IsSso = new DerBoolean(del.Class, del.Tag, del.Data);
                        break;
                    case 4:
                        this._UserName = new DerString(del.Class, del.Tag, del.Data);
                        break;
                    case 5:
                        this._ProfileName = new DerString(del.Class, del.Tag, del.Data);
                        break;
                    default:
                        throw new InvalidOperationException("Failed to decode member in TDNEGONegTokenInit");
                }
            }
        }

        /// <summary>
        /// A private method used in a constructor by using the TDNEGOState object to set up the "Members" (an array of
        ///  DerElements) to be used in the DerSequence constructor. 
        /// </summary>
        /// <param name="state">A TDNEGO mechanism state object (TDNEGOState class)</param>
        /// <returns>A DerElements object that contains all the encoded DER elements needed for the NegTokenInit message</returns>
        private DerElements SetDerElements(TDNEGOState state)
        {
            // Checked first because every member below reads from state.NegInfo.
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            DerElements Members = new DerElements(0);

            // Use the TDNEGOState class to build up the encoded elements (TLV object) in a NegTokenInit message
            // into a DerElements class object below.
            this._NegMechList = new TDNEGONegMechList(DerElement.DerClass.Private, 0, state);
            // Members are appended in tag order: mechanism list (0), negotiation state, then
            // either AuthId (2) or IsSso (3), then the optional tags 4 and 5. SetMembers accepts
            // any order, but this builder always emits this one.
            Members.Add(this._NegMechList);

            this._NegState = new TDNEGONegState((long)state.NegInfo.NegotiationState, DerElement.X208Tag.Boolean, DerElement.DerClass.Private);
            Members.Add(this._NegState);

            // AuthId and IsSso exclude each other. A non-SSO token must carry an authentication
            // id, and an SSO token carries only the flag.
            if (state.NegInfo.IsSso == false)
            {
                if (state.NegInfo.AuthenticationId == null)
                {
                    // Thrown rather than skipped, because a non-SSO token without AuthId would
                    // reach the peer with no identity.
                    throw new ArgumentException("Bad encoding in TDNEGONegTokenInit: AuthenticationId is null for non-SSO.");
                }
                this._AuthId = new DerString(DerElement.DerClass.Private, 2, state.NegInfo.AuthenticationId);
                Members.Add(this._AuthId);
            }
            else  // It is SSO, add _IsSso
            {
                // 0xFF is the DER encoding of boolean TRUE. The flag is only ever sent as true,
                // and its absence means non-SSO.
                this._IsSso = new DerBoolean(DerElement.DerClass.Private, 3, new DerData(new Byte[] { 0xFF }));
                Members.Add(this._IsSso);
            }

            // Optional infomration. Only add them into the message if they exist.
            if (state.NegInfo.UserName != null)
            {
                this._UserName = new DerString(DerElement.DerClass.Private, 4, state.NegInfo.UserName);
                Members.Add(this._UserName);
            }
            if (state.NegInfo.ProfileName != null)
            {
                this._ProfileName = new DerString(DerElement.DerClass.Private, 5, state.NegInfo.ProfileName);
                Members.Add(this._ProfileName);
            }
            return Members;
        }
        #endregion
    }
}
