using System;
using System.Diagnostics.CodeAnalysis;
using Teradata.Net.Security.DerEncoding;
using System.Security;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Per-mechanism negotiation record: its OID, state, GSS status codes, tokens and capabilities.
    /// </summary>
    public class TDNEGOMechInfo
    {
        /// <summary>
        /// Indicates if the mechanism's state has changed.
        /// </summary>
        private bool _IsMechStateChanged = true;
        /// <summary>
        /// Negotiation object OID to query.
        /// </summary>
        private String _MechOid;
        /// <summary>
        /// The OID name.
        /// </summary>
        private String _OidName;
        /// <summary>
        /// The state of the mechanism.
        /// </summary>
        private MechState _MechanismState;
        /// <summary>
        /// The reason for the mechanism state.
        /// </summary>
        private MechReason _MechanismReason;
        /// <summary>
        /// The GSS Major Status after processing mechanism state.
        /// </summary>
        private long _GssMajorStatus;
        /// <summary>
        /// The GSS Minor Status after processing mechanism state.
        /// </summary>
        private long _GssMinorStatus;
        /// <summary>
        /// The GSS Minor Status Text content if GssMinorStatus was not zero.
        /// </summary>
        private string _GssMinorStatusText;
        /// <summary>
        /// Mechanism processed input token.
        /// </summary>
        private byte[] _InputToken;
        /// <summary>
        /// Mechanism processed output token.
        /// </summary>
        private byte[] _OutputToken;
        /// <summary>
        /// User name extracted from mechanism processed intput token.
        /// </summary>
        private string _SsoAuthenticationId;
        /// <summary>
        /// Indicates this mechanism is the locally supported mechanism.
        /// </summary>
        private bool _IsMechLocal = true;
        /// <summary>
        /// Mechanism session to process input token.
        /// </summary>
        private PridevikSession _MechSession;
        /// <summary>
        /// Indicates the selected mechanism established context successfully.
        /// </summary>
        private bool _IsCtxEstablished;
        /// <summary>
        /// Indicates if the mechanism provides authentication capability.
        /// </summary>
        private bool _AuthenticationSupported;
        /// <summary>
        /// The rank of the mechanism described by this mechanism discription.
        /// </summary>
        private int _MechanismRank;
        /// <summary>
        /// Indicates if the mechanism supports single sign-on.
        /// </summary>
        private bool _SingleSignOnSupported;
        /// <summary>
        /// Constructs a mechanism discription object to contain the discription elements.
        /// </summary>
        /// <param name="oid">Mechanism Oid string</param>
        /// <param name="oidName">Mechanim name string</param>
        public TDNEGOMechInfo(String oid, String oidName)
        {
            if (oid == null)
            {
                throw new ArgumentNullException("oid");
            }
            MechOid = oid;
            OidName = oidName;
        }
        /// <summary>
        /// Indicates if the mechanism's state has changed.
        /// </summary>
        public bool IsMechStateChanged
        {
            get { return _IsMechStateChanged; }
            set { _IsMechStateChanged = value; }
        }
        /// <summary>
        /// Mechanism Oid string for processing and identification.
        /// </summary>
        public string MechOid
        {
            get { return _MechOid; }
            private set
            {
                if (_MechOid != null)
                {
                    // The OID can be set only once. The constructor sets it, so any later set
                    // throws.
                    throw new System.FieldAccessException();
                }
                _MechOid = value;
            }
        }
        /// <summary>
        /// Mechanism Name string for identification.
        /// </summary>
        public string OidName
        {
            get { return _OidName; }
            set { _OidName = value; }
        }
        /// <summary>
        /// The state of the mechanism - typically ch_negotiation, accepted, rejected or failed.
        /// </summary>
        public MechState MechanismState
        {
            get { return _MechanismState; }
            set { _MechanismState = value; }
        }
        /// <summary>
        /// The mechanism defined reason.
        /// </summary>
        public MechReason MechanismReason
        {
            get { return _MechanismReason; }
            set { _MechanismReason = value; }
        }
        /// <summary>
        /// The GSS Major Status after processing mechanisms output.
        /// </summary>
        public long GssMajorStatus
        {
            get { return _GssMajorStatus; }
            set { _GssMajorStatus = value; }
        }
        /// <summary>
        /// The GSS Minor Status after processing mechanisms output.
        /// </summary>
        public long GssMinorStatus
        {
            get { return _GssMinorStatus; }
            set { _GssMinorStatus = value; }
        }
        /// <summary>
        /// The GSS Minor Status text
        /// </summary>
        public string GssMinorStatusText
        {
            get { return _GssMinorStatusText; }
            set { _GssMinorStatusText = value; }
        }
        /// <summary>
        /// The mechanism processed input token.
        /// </summary>
        public byte[] InputToken
        {
            get { return _InputToken; }
            set { _InputToken = value; }
        }
        /// <summary>
        /// The mechanism processed output token.
        /// </summary>
        public byte[] OutputToken
        {
            get { return _OutputToken; }
            set { _OutputToken = value; }
        }
        /// <summary>
        /// The mechanism processed user name.
        /// </summary>
        public string SsoAuthenticationId
        {
            get { return _SsoAuthenticationId; }
            set { _SsoAuthenticationId = value; }
        }

        public bool IsMechLocal
        {
            get { return _IsMechLocal; }
            set { _IsMechLocal = value; }
        }
        /// <summary>
        /// Mechanism session created to process selected token.
        /// </summary>
        public PridevikSession MechSession
        {
            get { return _MechSession; }
            set { _MechSession = value; }
        }
        /// <summary>
        /// Indicates the selected mechanism established context successfully.
        /// </summary>
        public bool IsCtxEstablished
        {
            get { return _IsCtxEstablished; }
            set { _IsCtxEstablished = value; }
        }
        /// <summary>
        /// Indicates if the mechanism provides authentication capability.
        /// </summary>
        public bool AuthenticationSupported
        {
            get { return _AuthenticationSupported; }
            set { _AuthenticationSupported = value; }
        }
        /// <summary>
        /// Rank of the mechanism
        /// </summary>
        public int MechanismRank
        {
            get { return _MechanismRank; }
            set { _MechanismRank = value; }
        }
        /// <summary>
        /// Indicates if the mechanism supports single sign-on.
        /// </summary>
        public bool SingleSignOnSupported
        {
            get { return _SingleSignOnSupported; }
            set { _SingleSignOnSupported = value; }
        }

    }

    //================================================================

    public class TDNEGOMechReason:DerEnumerated
    {
        /// <summary>
        /// The DER class and tag to use with this element.
        /// </summary>
        public const DerElement.DerClass MechReasonClass = DerElement.DerClass.Private;
        public const DerElement.X208Tag MechReasonTag = DerElement.X208Tag.Integer;

        /// <summary>
        /// The MechReason value.
        /// </summary>
        private MechReason _MechReason;
        
        /// <summary>
        /// Builds a MechReason element from an enumeration value.
        /// </summary>
        /// <param name="enumValue">Enumeration value for processing</param>
        /// <param name="tag">DerElement tag</param>
        /// <param name="derClass">DerElement class</param>
        public TDNEGOMechReason(Int64 enumValue, DerElement.X208Tag tag,
            DerElement.DerClass derClass) :base(enumValue, tag, derClass)
        {
            ValidateMechReasonValue(enumValue);
            _MechReason = (MechReason)enumValue;
        }

        /// <summary>
        /// Builds a real DerEnumerated from reading from a byte input stream.
        /// </summary>
        /// <param name="derData">The byte input stream</param>
        /// <param name="tag">DerElement tag</param>
        /// <param name="derClass">DerElement class</param>
        public TDNEGOMechReason(DerData derData, int tag,
            DerElement.DerClass derClass) : base(derData, (DerElement.X208Tag)tag, derClass)
        {
            ValidateMechReasonValue(this.Value);
            _MechReason = (MechReason)this.Value;
        }

        /// <summary>
        /// Builds a DerEnumerated from a MechReason value.
        /// </summary>
        /// <param name="mechReason">The MechReason value</param>
        /// <param name="tag">DerElement tag</param>
        /// <param name="derClass">DerElement class</param>
        public TDNEGOMechReason(MechReason mechReason, int tag, DerElement.DerClass derClass) : 
            base((Int64)mechReason, (DerElement.X208Tag)tag, derClass)
        {
            ValidateMechReasonValue((int)mechReason);
            _MechReason = mechReason;
        }

        /// <summary>
        /// Gets the MechReason value
        /// </summary>
        public MechReason MechReason
        {
            get
            {
                return this._MechReason;
            }
        }

        /// <summary>
        /// Override for string jobs
        /// </summary>
        /// <returns>String value of the MechReason data element</returns>
        public override string ToString()
        {
            return _MechReason.ToString();
        }

        /// <summary>
        /// Checks the enumValue argument to see that it is legal for a MechReason.
        /// </summary>
        /// <param name="enumValue">Value to check</param>
        private static void ValidateMechReasonValue(Int64 enumValue)
        {
            // Legal values are 1 through 8. Zero and 9 or more throw ArgumentOutOfRangeException.
            // The base constructor has already run by the time this check happens.
            if (enumValue <= 0 || enumValue >= 9)
            {
                throw new ArgumentOutOfRangeException("enumValue");
            }
        }
    }
}
