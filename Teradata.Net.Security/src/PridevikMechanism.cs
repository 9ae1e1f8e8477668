/*
 * Describes a security mechanism as a set of capability flags, default flags, a name, an OID and a
 * ranking. Every property has a public getter and a protected setter, so only a derived class can
 * fill them in. Until it does, the name is empty, the OID is null, the ranking is 0 and every flag
 * is false. Derived classes also supply the mapping in both directions between
 * quality-of-protection names and integer codes.
 */
namespace Teradata.Net.Security
{
    public abstract class PridevikMechanism
    {
        /// <summary>
        /// Starts as an empty string rather than null, so Name can be read safely before a derived
        /// class sets it.
        /// </summary>
        private string _Name = "";
        /// <summary>
        /// Stays null until a derived class assigns it; nothing in this class checks it.
        /// </summary>
        private PridevikOid _Oid;
        /// <summary>
        /// These capability flags all start false and change only through the protected setters
        /// below.
        /// </summary>
        private bool _AuthenticationSupported;
        private bool _AuthorizationSupported;
        private bool _SingleSignOnSupported;
        private bool _Enabled;
        private bool _DefaultMechanism;
        /// <summary>
        /// There is no range check, so any int, including a negative one, can be stored; it starts
        /// at 0.
        /// </summary>
        private int _Ranking;
        private bool _GenerateCredentialFromLogon;
        private bool _MechanismIgnoresQop;
        private bool _DefaultNegotiatingMechanism;
        private bool _NegotiationSupported;
        private bool _CIBypassSupported;
        /// <summary>
        /// The Default* flags also start false; this base class stores them and never reads them.
        /// </summary>
        private bool _DefaultAnonymity;
        private bool _DefaultDelegation;
        private bool _DefaultEncryption;
        private bool _DefaultMutualAuthentication;
        private bool _DefaultReplayDetection;
        private bool _DefaultSequenceDetection;
        private bool _DefaultSigning;

        /// <summary>
        /// Only derived classes can create mechanisms.
        /// </summary>
        protected PridevikMechanism()
        {
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            protected set
            {
                _Name = value;
            }
        }

        public bool AuthenticationSupported
        {
            get
            {
                return _AuthenticationSupported;
            }
            protected set
            {
                _AuthenticationSupported = value;
            }
        }

        public bool AuthorizationSupported
        {
            get
            {
                return _AuthorizationSupported;
            }
            protected set
            {
                _AuthorizationSupported = value;
            }
        }

        public bool SingleSignOnSupported
        {
            get
            {
                return _SingleSignOnSupported;
            }
            protected set
            {
                _SingleSignOnSupported = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            protected set
            {
                _Enabled = value;
            }
        }

        /// <summary>
        /// This is a per-mechanism flag; nothing in this class keeps it true for just one
        /// mechanism.
        /// </summary>
        public bool DefaultMechanism
        {
            get
            {
                return _DefaultMechanism;
            }
            protected set
            {
                _DefaultMechanism = value;
            }
        }

        public int Ranking
        {
            get
            {
                return _Ranking;
            }
            protected set
            {
                _Ranking = value;
            }
        }

        public bool GenerateCredentialFromLogon
        {
            get
            {
                return _GenerateCredentialFromLogon;
            }
            protected set
            {
                _GenerateCredentialFromLogon = value;
            }
        }

        public bool MechanismIgnoresQop
        {
            get
            {
                return _MechanismIgnoresQop;
            }
            protected set
            {
                _MechanismIgnoresQop = value;
            }
        }

        /// <summary>
        /// Like DefaultMechanism, it is stored per instance with no check across mechanisms.
        /// </summary>
        public bool DefaultNegotiatingMechanism
        {
            get
            {
                return _DefaultNegotiatingMechanism;
            }
            protected set
            {
                _DefaultNegotiatingMechanism = value;
            }
        }

        public bool NegotiationSupported
        {
            get
            {
                return _NegotiationSupported;
            }
            protected set
            {
                _NegotiationSupported = value;
            }
        }

        /// <summary>
        /// Set only by a derived class; this base class attaches no behavior to it.
        /// </summary>
        public bool CIBypassSupported
        {
            get
            {
                return _CIBypassSupported;
            }
            protected set
            {
                _CIBypassSupported = value;
            }
        }

        public bool DefaultAnonymity
        {
            get
            {
                return _DefaultAnonymity;
            }
            protected set
            {
                _DefaultAnonymity = value;
            }
        }

        public bool DefaultDelegation
        {
            get
            {
                return _DefaultDelegation;
            }
            protected set
            {
                _DefaultDelegation = value;
            }
        }

        public bool DefaultEncryption
        {
            get
            {
                return _DefaultEncryption;
            }
            protected set
            {
                _DefaultEncryption = value;
            }
        }

        public bool DefaultMutualAuthentication
        {
            get
            {
                return _DefaultMutualAuthentication;
            }
            protected set
            {
                _DefaultMutualAuthentication = value;
            }
        }

        public bool DefaultReplayDetection
        {
            get
            {
                return _DefaultReplayDetection;
            }
            protected set
            {
                _DefaultReplayDetection = value;
            }
        }

        public bool DefaultSequenceDetection
        {
            get
            {
                return _DefaultSequenceDetection;
            }
            protected set
            {
                _DefaultSequenceDetection = value;
            }
        }

        public bool DefaultSigning
        {
            get
            {
                return _DefaultSigning;
            }
            protected set
            {
                _DefaultSigning = value;
            }
        }

        /// <summary>
        /// Holds the mechanism's OID, of the same type that PridevikManager.GetMechanism and
        /// GetSession accept.
        /// </summary>
        public PridevikOid Oid
        {
            get
            {
                return _Oid;
            }
            protected set
            {
                _Oid = value;
            }
        }

        /// <summary>
        /// Turns a quality-of-protection name into an int, the same type as
        /// PridevikMessageProperty.QualityOfProtection. Each derived class defines the accepted
        /// names and what happens on an unknown one.
        /// </summary>
        public abstract int MapQopStringToInt(string QopString);

        /// <summary>
        /// Maps the other way, from an int code back to its name; derived classes decide how
        /// unknown codes are handled.
        /// </summary>
        public abstract string MapQopIntToString(int QopInt);
    }
}
