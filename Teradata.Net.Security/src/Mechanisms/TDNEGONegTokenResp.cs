using System;
using System.Linq;
using System.Text;
using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Class to represent the NegTokenResp message defined in the Teradata Negotiation Mechanism specification.
    /// This class inherits from the DerSequence class. It also encapsulates all of the encoded elements of the
    /// NegTokenResp message.
    /// </summary>
    public class TDNEGONegTokenResp : DerSequence
    {
        #region Instance variables

        // The NegTokenResp mechanism handle to the first element of NegMechList
        private TDNEGONegMechList _NegMechList;

        // The NegTokenResp mechanism handle to the first element of NegotiationState
        private TDNEGONegState _NegotiationState;

        // The NegTokenResp mechanism handle to the first element of MechTypeSelected
        private DerObjectIdentifier _MechTypeSelected;

        // The NegTokenResp mechanism handle to the first element of PolicyApplied
        private DerBoolean _PolicyApplied;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to return a TDNEGONegTokenResp instance from a DER encoding in byte array and the beginning position.
        /// </summary>
        /// <param name="element">A byte array to represent the DER encoding of a NegTokenResp message</param>
        /// <param name="offset">Number of bytes from the beginning of the encoding</param>
        public TDNEGONegTokenResp(byte[] element, int offset)
            : base(element, offset)
        {
            // Parsed tokens fill only the fields whose tags are present; members that are absent
            // stay null.
            SetMembers();
        }

        /// <summary>
        /// Constructor to return a TDNEGONegTokenResp instance from a DerClass enumeration, a DER universal
        ///  (or context-specific) tag, and an array of encoded elements.
        /// </summary>
        /// <param name="derClass">Class of the encoding</param>
        /// <param name="tag">Tag of the encoding</param>
        /// <param name="elements">An array of encoded elements</param>
        public TDNEGONegTokenResp(DerElement.DerClass derClass, int tag, DerElement[] elements)
            : base(derClass, tag, elements)
        {
            // Same rule as the byte-array form: fields come only from the supplied elements.
            SetMembers();
        }

        /// <summary>
        /// Constructor to return a TDNEGONegTokenResp instance from a DerClass enumeration, a DER universal
        ///  (or context-specific) tag, and a DerElements object to hold the encoded elements.
        /// </summary>
        /// <param name="derClass">Class of the encoding</param>
        /// <param name="tag">Tag of the encoding</param>
        /// <param name="elements">An array of encoded elements</param>
        public TDNEGONegTokenResp(DerElement.DerClass derClass, int tag, DerElements elements)
            : base(derClass, tag, elements)
        {
            SetMembers();
        }

        /// <summary>
        /// Constructor to return a TDNEGONegTokenResp instance from a DerClass enumeration, a DER universal
        ///  (or context-specific) tag, and a TDNEGOState object.
        /// </summary>
        /// <param name="derClass">Class of the encoding</param>
        /// <param name="tag">Tag of the encoding</param>
        /// <param name="state">A TDNEGOState object that holds the TDNEGO mechanism state information</param> 
        public TDNEGONegTokenResp(DerElement.DerClass derClass, int tag, TDNEGOState state)
            : base(derClass, tag)
        {
            // This path skips SetMembers. SetDerElements fills the fields itself while it builds
            // the members.
            this.Members = this.SetDerElements(state);

        }
        #endregion

        #region Instance property
        /// <summary>
        /// A NegTokenResp mechanism handle to the first element of NegMechList.
        /// </summary>
        public TDNEGONegMechList NegMechList
        {
            get { return this._NegMechList; }
        }

        /// <summary>
        /// A NegTokenResp mechanism handle to the first element of NegotiationState.
        /// </summary>
        public TDNEGONegState NegotiationState
        {
            get { return this._NegotiationState; }
        }

        /// <summary>
        /// A NegTokenResp mechanism handle to the first element of MechTypeSelected.
        /// </summary>
        public DerObjectIdentifier MechTypeSelected
        {
            get { return this._MechTypeSelected; }
        }

        /// <summary>
        /// A NegTokenResp mechanism handle to the first element of PolicyApplied.
        /// </summary>
        public DerBoolean PolicyApplied
        {
            get { return this._PolicyApplied; }
        }
        #endregion

        #region Private method
        /// <summary>
        /// A private method used in any constructors to set the member variables with the encoded elements (members)
        /// of the DerSequence (represent NegTokenResp message as a sequence).
        /// </summary>
        private void SetMembers()
        {
            // An empty sequence is rejected. A response always carries at least one member.
            if (this.Count < 1)     // A NegTokenResp message can't be empty.
            {  // Throw an exception if NegTokenResp is not in a right format.
                throw new InvalidOperationException("No encoding in TDNEGONegTokenResp");
            }

            DerElement del = null;

            for (int i = 0; i < this.Count; i++)
            {
                del = this.Members[i];

                if (null == del)
                {  // Throw an exception if NegTokenResp is not in a right format.
                    throw new InvalidOperationException(DerMessages.Instance.GetString("DerElementSyntaxError"));
                }

                // Tags 0 to 3 are the only ones accepted, and anything else throws. If a tag
                // repeats, the later element replaces the earlier one.
                switch (del.Tag)
                {
                    // Tag 0 is constructed and is read from its sub-members. The other tags are
                    // read from their raw data.
                    case 0:
                        this._NegMechList = new TDNEGONegMechList(del.Class, del.Tag, del.Members);
                        break;
                    case 1:
                        this._NegotiationState = new TDNEGONegState(del.Data, del.Tag, del.Class);
                        break;
                    case 2:
                        this._MechTypeSelected = new DerObjectIdentifier(del.Data, del.Tag, del.Class);

                        break;
                    case 3:
                        this._PolicyApplied = new DerBoolean(del.Class, del.Tag, del.Data);
                        break;
                    default:
                        throw new InvalidOperationException("Failed to decode member in TDNEGONegTokenResp");
                }
            }
        }

        /// <summary>
        /// A private method used in a constructor by using the TDNEGOState object to set up the "Members" (an array of
        ///  DerElements) to be used in the DerSequence constructor. 
        /// </summary>
        /// <param name="state">A TDNEGO mechanism state object (TDNEGOState class)</param>
        /// <returns>A DerElements object that contains all the encoded DER elements needed for the NegTokenResp message</returns>
        private DerElements SetDerElements(TDNEGOState state)
        {
            // Checked first because every member below reads from state.NegInfo.
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            DerElements Members = new DerElements(0);

            // Use the TDNEGOState class to build up the encoded elements (TLV object) in a NegTokenResp message
            // into a DerElements class object below.
            this._NegMechList = new TDNEGONegMechList(DerElement.DerClass.Private, 0, state);
            // The mechanism list and the negotiation state are always sent. Tags 2 and 3 below are
            // conditional.
            Members.Add(this._NegMechList);

            this._NegotiationState = new TDNEGONegState((long)state.NegInfo.NegotiationState, DerElement.X208Tag.Boolean, DerElement.DerClass.Private);
            Members.Add(this._NegotiationState);


            // The selected mechanism is sent only once negotiation has completed locally and an
            // OID has been chosen. Before that, tag 2 is omitted.
            if (NegState.Completed == state.NegInfo.NegotiationState && state.NegInfo.SelectedMechOid != null)
            {
                this._MechTypeSelected = new DerObjectIdentifier(state.NegInfo.SelectedMechOid, DerElement.DerClass.Private, 2);
                Members.Add(this._MechTypeSelected);
            }

            if (state.NegInfo.IsPolicyApplied == true)
            {
                // 0xFF is the DER encoding of boolean TRUE. The flag is sent only when true, and
                // its absence means the policy was not applied.
                this._PolicyApplied = new DerBoolean(DerElement.DerClass.Private, 3, new DerData(new Byte[] { 0xFF }));
                Members.Add(this._PolicyApplied);
            }
            return Members;
        }
        #endregion
    }
}
