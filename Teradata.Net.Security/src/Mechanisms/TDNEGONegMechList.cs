using System;
using System.Collections.Generic;
using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Class that represents a TDNEGONegMechList ASN.1 element.
    /// 
    ///  TDNEGONegMechList ::=  SEQUENCE {
    ///   MechToBeSelected    [0] IMPLICIT TDNEGONegMech
    /// }
    /// </summary>
    public class TDNEGONegMechList
        :
        DerSequence
    {
        #region Private Fields

        /// <summary>
        /// List of negotiation mechanisms.
        /// </summary>
        private List<TDNEGONegMech> _NegMechs = new List<TDNEGONegMech>();

        #endregion Private Fields

        #region Constructors
        /// <summary>
        /// Constructor for TDNEGONegMechList.
        /// </summary>
        /// <param name="element">ASN.1 encoding for instantiating TDNEGONegMechList instance and setting members.</param>
        /// <param name="offset">Offset where the TDNEGONegMechList ASN.1 encoding begins.</param>
        public TDNEGONegMechList(byte[] element, int offset)
            : base(element, offset)
        {
            SetMembers();
        }

        /// <summary>
        /// Constructor for TDNEGONegMechList.
        /// </summary>
        /// <param name="derClass">TDNEGONegMechList class.</param>
        /// <param name="tag">TDNEGONegMechList tag.</param>
        /// <param name="elements">Array of DerElements as the value data.</param>
        public TDNEGONegMechList(DerElement.DerClass derClass, int tag, params DerElement[] elements)
            : base(derClass, tag, elements)
        {
            SetMembers();
        }

        /// <summary>
        /// Constructor for TDNEGONegMechList.
        /// </summary>
        /// <param name="derClass">TDNEGONegMechList class.</param>
        /// <param name="tag">TDNEGONegMechList tag.</param>
        /// <param name="elements">DerElements as the value data.</param>
        public TDNEGONegMechList(DerElement.DerClass derClass, int tag, DerElements elements)
            : base(derClass, tag, elements)
        {
            SetMembers();
        }

        /// <summary>
        /// Constructor for TDNEGONegMechList.
        /// </summary>
        /// <param name="derClass">TDNEGONegMechList class.</param>
        /// <param name="tag">TDNEGONegMechList tag.</param>
        /// <param name="state">TDNEGOState instance containing state information.</param>
        public TDNEGONegMechList(DerElement.DerClass derClass, int tag, TDNEGOState state)
            : base(derClass, tag)
        {
            Members = SetDerElements(state);
        }
        #endregion

        #region Properties
        /// <summary>
        /// List of mechanisms to be negotiated.
        /// </summary>
        public List<TDNEGONegMech> NegMechs
        {
            get { return _NegMechs; }
        }

        #endregion

        #region Utilities
        /// <summary>
        /// Sets the TDNEGONegMechList members from the underlying DER encodings.
        /// </summary>
        private void SetMembers()
        {
            // An empty list is valid and simply yields no mechanisms.
            if (Count < 1)
            {
                return;
            }

            DerElement member = null;

            for (int i = 0; i < Count; i++)
            {
                member = Members[i];
                // Each entry must be constructed, meaning it has Members; a primitive element here
                // is a syntax error.
                if (null == member || member.Members == null)
                {
                    throw new InvalidOperationException(DerMessages.Instance.GetString("DerElementSyntaxError"));
                }
                if(0 != member.Tag)
                {
                    throw new InvalidOperationException("Bad encoding in TDNEGONegMechList: Invalid tag value.");
                }
                // Every element must carry context tag 0 (MechToBeSelected), so every element is
                // parsed as a TDNEGONegMech.
                _NegMechs.Add(new TDNEGONegMech(member.Class, member.Tag, member.Members));
            }
        }

        /// <summary>
        /// Converts the members of TDNEGONegMechList into a collection of DERElements to be encoded into an ASN.1 structure.
        /// </summary>
        /// <param name="state">List of negotiation mechanisms as a TDNEGOState type to be converted into an ASN.1 structure.</param>
        /// <returns>Collection of TDNEGONegMechList members as DERElements.</returns>
        private DerElements SetDerElements(TDNEGOState state)
        {
            if(state == null)
            {
                throw new System.ArgumentNullException("state");
            }

            DerElements elements = new DerElements(0);

            // Mechanisms are encoded in the client state's order, which is also the priority order
            // used by SelectMechanism.
            foreach(TDNEGOMechInfo mechInfo in state.MechInfo)
            {
                TDNEGONegMech negMech = new TDNEGONegMech(DerElement.DerClass.Private, 0, mechInfo);
                elements.Add(negMech);
                // The list is filled in as well, so NegMechs is also populated on the encode path.
                _NegMechs.Add(negMech);
            }

            return elements;
        }
        #endregion
    }

}
