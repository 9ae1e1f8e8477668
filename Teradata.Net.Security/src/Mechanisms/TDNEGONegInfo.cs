using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{    
    /// <summary>
    /// Class for parsing and holding negotiation information.
    /// </summary>
    public class TDNEGONegInfo
    {
        #region Private Fields
        
        /// <summary>
        /// Generated AuthenticationId or the User's login name.
        /// </summary>
        private string _AuthenticationId;

        /// <summary>
        /// Is SingleSignOn required.
        /// </summary>
        private bool _IsSso;

        /// <summary>
        /// Username obtained from a SSO session or the username in the credential string.
        /// </summary>
        private string _UserName;

        /// <summary>
        /// User's profile name from the credential.
        /// </summary>
        private string _ProfileName;

        /// <summary>
        /// This is false until a mechanism policy must be applied because none of the mechanisms have completed contexts.
        /// Once a policy is applied and the mechanism has been selected on either the client or server, 
        /// the is no longer the need to keep track that it was applied.  This flag can be used to kick off another piece of logic
        /// on the server such as sending a "restrictive" error message to the client.
        /// </summary>
        private bool _IsPolicyApplied;

        /// <summary>
        /// OID of selected mechanism.  The only purpose for this field is so that that server can supply this information back to 
        /// the client so that it won't have to select the mechanism again.
        /// </summary>
        private string _SelectedMechOid;

        /// <summary>
        /// Logging token number. Increments every time logging
        /// Logging instance is serialized.
        /// </summary>
        private int _LoggingTokenNumber;
        #endregion

        #region Negotiation States

        /// <summary>
        /// Negotiation State relative to this instance.
        /// </summary>
        private NegState _NegotiationState = NegState.Incomplete;

        /// <summary>
        /// Negotiation State from its peer instance (Client/Server).
        /// </summary>
        private NegState _NegotiationStateFromPeer = NegState.Incomplete;

        #endregion Negotiation States

        #region Constructor

        /// <summary>
        /// Constructor for the TDNEGONegInfo class.
        /// </summary>
        public TDNEGONegInfo()
        {
        }
        #endregion
       
        #region Properties

        /// <summary>
        /// Gets/Sets the NegotiationState of this instance (Client/Server).
        /// </summary>
        public NegState NegotiationState
        {
            // Set by this side, for example to Completed when a mechanism is selected or to Reject
            // when none are left; SelectMechanism refuses to run once this is Completed.
            get { return _NegotiationState; }
            set { _NegotiationState = value; }
        }

        /// <summary>
        /// Gets/Sets the NegotiationState of the peer instance (Client/Server).
        /// </summary>
        public NegState NegotiationStateFromPeer
        {
            // Taken from the peer's response token, and Completed here means the server has
            // already chosen a mechanism.
            get { return _NegotiationStateFromPeer; }
            set { _NegotiationStateFromPeer = value; }
        }

        /// <summary>
        /// Gets/Sets the AuthenticationId of the client session.
        /// </summary>
        public string AuthenticationId
        {
            // When this is null or empty, it is what switches the client into single sign-on mode
            // in SetAuthenticationInformation.
            get { return _AuthenticationId; }
            set { _AuthenticationId = value; }
        }

        /// <summary>
        /// Gets/Sets the flag whether SingleSignOn is required by this client session.
        /// </summary>
        public bool IsSso
        {
            get { return _IsSso; }
            set { _IsSso = value; }
        }

        /// <summary>
        /// Gets/Sets the Username of the client session.
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        /// <summary>
        /// Gets/Sets the ProfileName of the client session.
        /// </summary>
        public string ProfileName
        {
            get { return _ProfileName; }
            set { _ProfileName = value; }
        }

        /// <summary>
        /// Gets/Sets the IsPolicyApplied flag of the client session.
        /// </summary>
        public bool IsPolicyApplied
        {
            // Once true, the client does not overwrite it from later server responses, so the
            // policy stays applied for the rest of the negotiation.
            get { return _IsPolicyApplied; }
            set { _IsPolicyApplied = value; }
        }

        /// <summary>
        /// Gets/Sets the OID of the mechanism selected by the client session.
        /// </summary>
        public string SelectedMechOid
        {
            // Required to be non-null when the peer reports Completed, otherwise SelectMechanism
            // throws.
            get { return _SelectedMechOid; }
            set { _SelectedMechOid = value; }
        }

        /// <summary>
        /// Gets/Sets the LoggingTokenNumber.
        /// </summary>
        public int LoggingTokenNumber
        {
            get { return _LoggingTokenNumber; }
            set { _LoggingTokenNumber = value; }
        }
        #endregion
    }
}
