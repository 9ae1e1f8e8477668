using System;

namespace Teradata.Net.Security.Mechanisms
{
    using DerEncoding;
    /// <summary>
    /// Class that represents a TDNEGONegMech ASN.1 element.
    /// 
    /// TDNEGONegMech ::= SEQUENCE { 
    ///      MechanismType         [0] IMPLICIT DER_OID, 
    ///      MechanismState        [1] IMPLICIT TDNEGOMechState,
    ///      MechanismReason       [2] IMPLICIT TDNEGOMechReason OPTIONAL,
    ///      MajorStatus           [3] IMPLICIT DER_INTEGER OPTIONAL, 
    ///      MinorStatus           [4] IMPLICIT DER_OCTET_STRING OPTIONAL,  -- IMPLICIT INTEGER
    ///      MinorStatusText       [5] IMPLICIT DER_OCTET_STRING OPTIONAL,
    ///      MechToken             [6] IMPLICIT DER_OCTET_STRING OPTIONAL,
    ///      SsoAuthId             [7] IMPLICIT DER_OCTET_STRING OPTIONAL,
    ///     ... }
    /// </summary>
    public class TDNEGONegMech
        :
        DerSequence
    {
        #region Private Fields

        /// <summary>
        /// The OID for this mechanism (NOTE: This must always be present).
        /// </summary>
        private DerObjectIdentifier _MechanismType;

        /// <summary>
        /// The state for this mechanism (NOTE: This must always be present).
        /// </summary>
        private TDNEGOMechState _MechanismState;

        /// <summary>
        /// The reason for a mechanism being set to a specific state (NOTE: This must always be present).
        /// </summary>
        private TDNEGOMechReason _MechanismReason;

        /// <summary>
        /// The GSS major status code (NOTE: This must be present if state is rejected due to GSSAPI error).
        /// </summary>
        private DerInteger _MajorStatus;

        /// <summary>
        /// The GSS minor status code (NOTE: This must be present if state is rejected due to GSSAPI error).
        /// </summary>
        private DerInteger _MinorStatus;

        /// <summary>
        /// Text description of last GSSAPI error (optional).
        /// </summary>
        private DerString _MinorStatusText;

        /// <summary>
        /// The token to be sent to the other party (optional).
        /// </summary>
        private DerString _MechToken;

        /// <summary>
        /// The AuthenticationId from a SSO session (optional).
        /// </summary>
        private DerString _SsoAuthId;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor for TDNEGONegMech.
        /// </summary>
        /// <param name="element">ASN.1 encoding for instantiating TDNEGONegMech instance and setting members.</param>
        /// <param name="offset">Offset where the TDNEGONegMech ASN.1 encoding begins.</param>
        public TDNEGONegMech(byte[] element, int offset)
            : base(element, offset)
        {
            // Members decoded by the base constructor are copied into typed fields here, and
            // unknown tags throw.
            SetMembers();
        }

        /// <summary>
        /// Constructor for TDNEGONegMech.
        /// </summary>
        /// <param name="derClass">TDNEGONegMech class.</param>
        /// <param name="tag">TDNEGONegMech tag.</param>
        /// <param name="elements">Array of DerElements as the value data.</param>
        public TDNEGONegMech(DerElement.DerClass derClass, int tag, params DerElement[] elements)
            : base(derClass, tag, elements)
        {
            SetMembers();
        }

        /// <summary>
        /// Constructor for TDNEGONegMech.
        /// </summary>
        /// <param name="derClass">TDNEGONegMech class.</param>
        /// <param name="tag">TDNEGONegMech tag.</param>
        /// <param name="elements">DerElements as the value data.</param>
        public TDNEGONegMech(DerElement.DerClass derClass, int tag, DerElements elements)
            : base(derClass, tag, elements)
        {
            SetMembers();
        }

        /// <summary>
        /// Constructor for TDNEGONegMech.
        /// </summary>
        /// <param name="derClass">TDNEGONegMech class.</param>
        /// <param name="tag">TDNEGONegMech tag.</param>
        /// <param name="mechInfo">Mechanism information to be sent to the other party.</param>
        public TDNEGONegMech(DerElement.DerClass derClass, int tag, TDNEGOMechInfo mechInfo)
            : base(derClass, tag)
        {
            // This is the encode path: members are built from the mechanism info instead of
            // parsed, so SetMembers is not called.
            Members = SetDerElements(mechInfo);
        }
        #endregion

        #region Properties
        /// <summary>
        /// OID of the particular mechanism for this TDNEGONegMech instance.
        /// </summary>
        public DerObjectIdentifier MechanismType
        {
            get { return _MechanismType; }
        }

        /// <summary>
        /// State of the particular mechanism for this TDNEGONegMech instance.
        /// </summary>
        public TDNEGOMechState MechanismState
        {
            get { return _MechanismState; }
        }

        /// <summary>
        /// Reason for the state of the particular mechanism for this TDNEGONegMech instance.
        /// </summary>
        public TDNEGOMechReason MechanismReason
        {
            get { return _MechanismReason; }
        }

        /// <summary>
        /// GSS major return status of the particular mechanism for this TDNEGONegMech instance.
        /// </summary>
        public DerInteger MajorStatus
        {
            get { return _MajorStatus; }
        }

        /// <summary>
        /// GSS minor return status of the particular mechanism for this TDNEGONegMech instance.
        /// </summary>
        public DerInteger MinorStatus
        {
            get { return _MinorStatus; }
        }

        /// <summary>
        /// Minor status text from the mechanism return information.
        /// </summary>
        public DerString MinorStatusText
        {
            get { return _MinorStatusText; }
        }

        /// <summary>
        /// Mechanism token required by the mechanism for establishing context.
        /// </summary>
        public DerString MechToken
        {
            get { return _MechToken; }
        }

        /// <summary>
        /// The SSO AuthenticationId for this user's login credentials if present.
        /// </summary>
        public DerString SsoAuthId
        {
            get { return _SsoAuthId; }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Sets the members of the TDNEGONegMech.
        /// </summary>
        private void SetMembers()
        {
            // An empty sequence is an error here, unlike TDNEGONegMechList, because the mechanism
            // type and state are always expected.
            if (Count < 1)
            {
                throw new InvalidOperationException("No encoding in TDNEGONegMech");
            }

            DerElement member = null;

            for (int i = 0; i < Count; i++)
            {
                member = Members[i];
                if (null == member || member.Data == null)
                {
                    throw new InvalidOperationException(DerMessages.Instance.GetString("DerElementSyntaxError"));
                }
                // The context tag alone picks the field; if a tag repeats, the later element
                // silently replaces the earlier one.
                switch (member.Tag)
                {
                    case 0:
                        _MechanismType = new DerObjectIdentifier(member.Data, member.Tag, DerElement.DerClass.Private);
                        break;
                    case 1:
                        _MechanismState = new TDNEGOMechState(member.Data, member.Tag, DerElement.DerClass.Private);
                        break;
                    case 2:
                        _MechanismReason = new TDNEGOMechReason(member.Data, member.Tag, DerElement.DerClass.Private);
                        break;
                    case 3:
                        _MajorStatus = new DerInteger(member.Data, (DerElement.X208Tag)member.Tag, DerElement.DerClass.Private);
                        break;
                    case 4:
                        _MinorStatus = new DerInteger(member.Data, (DerElement.X208Tag)member.Tag, DerElement.DerClass.Private);
                        break;
                    case 5:
                        _MinorStatusText = new DerString(DerElement.DerClass.Private, member.Tag, member.Data);
                        break;
                    case 6:
                        _MechToken = new DerString(DerElement.DerClass.Private, member.Tag, member.Data);
                        break;
                    case 7:
                        _SsoAuthId = new DerString(DerElement.DerClass.Private, member.Tag, member.Data);
                        break;
                    // Any tag above 7 throws, so encodings carrying extension fields beyond
                    // SsoAuthId are rejected.
                    default:
                        throw new InvalidOperationException("Bad encoding in TDNEGONegMech");
                }
            }
        }

        /// <summary>
        /// Converts the members of TDNEGONegMech into a collection of DERElements to be encoded into an ASN.1 structure.
        /// </summary>
        /// <param name="mechInfo">Mechanism information to be converted into an ASN.1 structure.</param>
        /// <returns>Collection of TDNEGONegMech members as DERElements.</returns>
        private DerElements SetDerElements(TDNEGOMechInfo mechInfo)
        {
            if(mechInfo == null)
            {
                throw new ArgumentNullException("mechInfo");
            }

            DerElements elements = new DerElements(0);

            _MechanismType = new DerObjectIdentifier(mechInfo.MechOid, DerElement.DerClass.Private, 0);
            elements.Add(_MechanismType);

            // The Boolean tag has the value 1 in ASN.1 X.208, which gives the [1] MechanismState
            // context tag.
            _MechanismState = new TDNEGOMechState((long)mechInfo.MechanismState, DerElement.X208Tag.Boolean, DerElement.DerClass.Private);
            elements.Add(_MechanismState);

            // A reason is sent only when the state has changed since the last encoding. The flag
            // is cleared so that the reason goes out just once.
            if (mechInfo.IsMechStateChanged)
            {
                // The Integer tag is used as context tag [2] for MechanismReason.
                _MechanismReason = new TDNEGOMechReason((long)mechInfo.MechanismReason, DerElement.X208Tag.Integer, DerElement.DerClass.Private);
                elements.Add(_MechanismReason);
                mechInfo.IsMechStateChanged = false;
            }

            // The GSS status pair is written only for GSSAPI errors. BitString and OctetString
            // serve as context tags [3] and [4].
            if(MechReason.GssapiError == mechInfo.MechanismReason)
            {
                _MajorStatus = new DerInteger(mechInfo.GssMajorStatus, DerElement.X208Tag.BitString, DerElement.DerClass.Private);
                elements.Add(_MajorStatus);

                _MinorStatus = new DerInteger(mechInfo.GssMinorStatus, DerElement.X208Tag.OctetString, DerElement.DerClass.Private);
                elements.Add(_MinorStatus);

                if (mechInfo.GssMinorStatusText != null)
                {
                    _MinorStatusText = new DerString(DerElement.DerClass.Private, 5, mechInfo.GssMinorStatusText);
                    elements.Add(_MinorStatusText);
                }
            }

            // Null optional fields are left out entirely, so the receiver sees them as absent
            // rather than empty.
            if(mechInfo.OutputToken != null)
            {
                _MechToken = new DerString(DerElement.DerClass.Private, 6, mechInfo.OutputToken);
                elements.Add(_MechToken);
            }

            if(mechInfo.SsoAuthenticationId != null)
            {
                _SsoAuthId = new DerString(DerElement.DerClass.Private, 7, mechInfo.SsoAuthenticationId);
                elements.Add(_SsoAuthId);
            }

            return elements;
        }
        #endregion
    }
}
