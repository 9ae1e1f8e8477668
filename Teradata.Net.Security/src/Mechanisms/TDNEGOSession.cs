using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Drives the client side of the negotiation. It sends one NegTokenInit, then exchanges
    /// NegTokenResp tokens until both sides report completion, and after that passes wrap and
    /// unwrap to the selected mechanism's session.
    /// </summary>
    internal class TDNEGOSession : Session
    {
        #region Instance variables
        // Needed to check if other mandatory mechanisms are available for negotiation.
        private TdatMechanismManager _MechManager;
        // The INIT message can contain a trailer which must be wrapped (appended to the end of the INIT message).
        private byte[] _InitMessageTrailer;
        // Negotiation messages logging table.
        private NegotiationLog _NegLog;
        // An instance of the TDNEGONegotiator object to help with mechanism availability, mechanism generates negotiation tokens,
        // and mechanism negotiation.
        private TDNEGONegotiator _Negotiator;
        // TDNEGO mechanism negotiatiion state information, temperorily (per message).
        private TDNEGOState _State;
        // The negotiated mechanism to carry the rest of the sent or received messages.
        private PridevikSession _NegotiatedMechSession;
        // The instance of the TDNEGONegTokenInit object which is to be sent over to peer.
        private TDNEGONegTokenInit _NegTokenInit;
        // The instance of the TDNEGONegTokenResp object which is to be sent over to peer.
        private TDNEGONegTokenResp _NegTokenResp;

        private bool disposed;
        private int _ClientTokenNumber;
        #endregion

        #region Constructors
        /// <summary>
        /// A constructor of creating TDNEGOSession object, which is derived from the SESSION class.
        /// </summary>
        /// <param name="mechanismManager">A TdatMechanismManager object to created by TDNEGO Mechanism
        /// Manager for session initiation.</param>
        public TDNEGOSession(TdatMechanismManager mechanismManager)
            : base(mechanismManager)
        {
            this._MechManager = mechanismManager;
            // Read once per session. It is appended only to the first (INIT) token.
            this._InitMessageTrailer = this.MechManager.GetFirstMessageTrailer();
            this._NegLog = new NegotiationLog();
            this._State = new TDNEGOState();
            this._Negotiator = new TDNEGONegotiator(this.State);
            // Counts tokens produced by this session. The first-token and later-token overloads
            // use it to enforce their order.
            this._ClientTokenNumber  = 0;
        }
        #endregion

        #region Properties

        /// <summary>
        /// A TdatMechanismManager object for the TDNEGO mechanism
        /// </summary>
        internal TdatMechanismManager MechManager
        {
            get { return this._MechManager; }
        }

        /// <summary>
        /// A blob of INIT message to be sent to peer.
        /// </summary>
        internal byte[] InitMessageTrailer
        {
            get { return this._InitMessageTrailer; }
        }

        /// <summary>
        /// A TDNEGO mechanism negotiation message logging table
        /// </summary>
        internal NegotiationLog NegLog
        {
            get { return this._NegLog; }
        }

        /// <summary>
        /// A handle to the TDNEGONegotiator object to help TDNEGO
        /// </summary>
        internal TDNEGONegotiator Negotiator
        {
            get { return this._Negotiator; }
        }

        /// <summary>
        /// An instance of TDNEGOState object. It is per-message state
        /// informaiton outside PDN mechanism state
        /// </summary>
        internal TDNEGOState State
        {
            get { return this._State; }
        }

        /// <summary>
        /// The negotiated mechanism session signed on to. 
        /// </summary>
        internal PridevikSession NegotiatedMechSession
        {
            get { return this._NegotiatedMechSession; }
            private set { this._NegotiatedMechSession = value; }
        }

        /// <summary>
        /// The NEGTokenInit message that is to be sent to peer
        /// </summary>
        internal TDNEGONegTokenInit NegTokenInit
        {
            get { return this._NegTokenInit; }
            private set { this._NegTokenInit = value; }
        }

        /// <summary>
        /// The NEGTokenResp message that is to be sent to peer
        /// </summary>
        internal TDNEGONegTokenResp NegTokenResp
        {
            get { return this._NegTokenResp; }
            private set { this._NegTokenResp = value; }
        }

        /// <summary>
        /// A private member variable to track how many tokens the client has
        /// </summary>
        protected int ClientTokenNumber
        {
            get { return this._ClientTokenNumber; }
            private set { this._ClientTokenNumber = value; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// A method used to authenticated as a client type of session.
        /// </summary>
        /// <param name="tokenAuthenticationExchange">A callback method for the client to return the security context
        /// generated.</param>
        /// <param name="credential">Security credential to use for mechanism</param>
        /// <param name="targetName">Target name to use for authentication</param>
        public override void AuthenticateAsClientImplementation(PridevikAuthenticationTokenExchange tokenAuthenticationExchange, string credential, string targetName)
        {
            byte[] serverToken = null;

            // Checked before the argument so that a disposed session always reports disposal.
            if (this.disposed)
            {
                throw new ObjectDisposedException("TDNEGOSession");
            }
            if (tokenAuthenticationExchange == null)
            {
                throw new ArgumentNullException("tokenAuthenticationExchange");
            }

            // Get the first NegToken to send to the server
            byte[] clientToken = this.GenerateTokenImplementation(credential, targetName);

            // A missing first token fails the exchange immediately, before anything is sent to the
            // server.
            if (clientToken == null)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
            }
            // Exchange tokens while clientToken is not null or until the server returns no token
            while (clientToken != null)
            {
                // Send the clientToken to the the Security Provider to get a server response
                try
                {
                    // Any failure in the caller's exchange callback is rethrown as a
                    // PridevikException that keeps the original as the inner exception.
                    serverToken = tokenAuthenticationExchange(clientToken);
                }
                catch(Exception e)
                { 
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenExchange"), "PridevikAuthenticationTokenExchangeNumber", e);
                }

                // Get another clientToken
                if (serverToken != null)
                {
                    // Check if the token to be generated is null or not, if not, keep the loop going.
                    // The loop exists when the generated token is null meaning done with negotiation and authentication.
                    clientToken = this.GenerateTokenImplementation(serverToken);
                }
                else
                {
                    // A null server reply ends the loop even if this side still had tokens to
                    // send. The IsAuthenticated check below then decides the outcome.
                    break;
                }
            }
            
            // All done with the authentication exchanges and check if we have authenticated successfully before exiting the authentication method.
            if (!this.IsAuthenticated)
            {
                // Reached when the loop ended before negotiation completed, for example when the
                // server stopped replying early.
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
            }
        }

        #endregion

        #region Protected methods
        /// <summary>
        /// The method to generate the security context in client application. It can take the following two forms with
        /// the second parameter serverToken being optional.
        /// 
        /// byte[] initSecurityContext(credential, targetName) - called for the first call
        /// byte[] initSecurityContext(credential, targetName, serverToken) - called for subsequent calls
        /// </summary>
        /// <param name="credential">Security credential to use for mechanism authentication</param>
        /// <param name="targetName">Target name to use for authentication</param>
        /// <returns>Return a byte array for the client security context</returns>
        protected override byte[] GenerateTokenImplementation(string credential, string targetName)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TDNEGOSession");
            }
            // Tokens cannot be generated once the context is authenticated; a new session is
            // needed.
            if (this.IsAuthenticated)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticatedContext"), "PridevikAuthenticatedContextNumber");
            }

            // Builds the mechanism list from the configuration trees. It throws if no enabled
            // NegotiatedMechanism matches a configured mechanism.
            this.InitializeStateInfo();

            // This overload is valid only as the first token. A second call finds the counter at 2
            // and throws.
            ClientTokenNumber++;
            if (ClientTokenNumber != 1)   // Check to only allow the first and second calls to retrieve tokens
            {
                throw new InvalidOperationException("Authentication token exchange is already in progress");
            }
            this.State.NegInfo.LoggingTokenNumber++;
            // These steps must run before the token is built, because TDNEGONegTokenInit reads
            // NegInfo, including the AuthenticationId that non-SSO requires.
            this.Negotiator.SetAuthenticationInformation(credential, this.State);
            this.Negotiator.MechsGenerateTokens(credential, targetName, this.State);
            this.Negotiator.SelectMechanism(this.State);

            // Create the the clentToken to send to the server
            this.NegTokenInit = new TDNEGONegTokenInit(DerElement.DerClass.Private, 0, this.State);

            // Only the INIT token carries the trailer. The response tokens below are sent without
            // it.
            return MechanismManager.AppendInitMessageTrailer(this.NegTokenInit.GetEncoding(), this.InitMessageTrailer);
        }

        // Different from the first client token, this method to process server token
        protected override byte[] GenerateTokenImplementation(byte[] serverToken)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TDNEGOSession");
            }
            if (serverToken == null)
            {
                throw new ArgumentNullException("serverToken");
            }

            if (this.IsAuthenticated)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticatedContext"), "PridevikAuthenticatedContextNumber");
            }

            ClientTokenNumber++;
            // Rejects a server token that arrives before the first-token overload has run.
            if (ClientTokenNumber < 2)   // Check to only allow the first and second and beyond calls to retrieve tokens
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
            }
            this.State.NegInfo.LoggingTokenNumber++;
            // The peer's token is applied before the mechanisms regenerate and selection runs
            // again. The Completed check below reads the result.
            this.Negotiator.UpdateState(serverToken);
            this.Negotiator.MechsGenerateTokens(this.State);
            this.Negotiator.SelectMechanism(this.State);

            if (this.State.NegInfo.NegotiationState == NegState.Completed)
            {
                // Get the negotiated mechanism to handle the rest of the calls for wrap and unwrap.
                TDNEGOMechInfo negotiatedMech = this.State.GetMechanism(this.State.NegInfo.SelectedMechOid);
                // From here on, wrap and unwrap go through this session, and Dispose releases it
                // along with the others in State.MechInfo.
                this.NegotiatedMechSession = negotiatedMech.MechSession;
                this.IsAuthenticated = true;

                // Null is returned only when both sides report Completed. If only this side has
                // completed, one more response is sent so the peer learns the outcome.
                if (NegState.Completed == this.State.NegInfo.NegotiationStateFromPeer)
                {
                    // We are all done here, no more token exchanges.
                    return null;
                }
            }
            // The mechanism selected. Create the NegTokenResp for sending to the peer.
            this.NegTokenResp = new TDNEGONegTokenResp(DerElement.DerClass.Private, 1, this.State);
            return this.NegTokenResp.GetEncoding();
        }

        /// <summary>
        /// A method to unwrap the encrypted message into a clean encoding for application use.
        /// </summary>
        /// <param name="input">The buffer containing the encrypted (wrapped) messages.</param>
        /// <param name="offset">The offset for the encrypted messages beginning location in the input buffer.</param>
        /// <param name="count">Number of bytes in the encrypted (wrapped) message.</param>
        /// <param name="messageProperty">Restored message properties, returned by mechanism.</param>
        /// <param name="outputOffset">An offset location in the output buffer where the clean encoding will be written into.</param>
        /// <returns>A buffer containing the clean encoding for application use.</returns>
        protected override byte[] UnwrapImplementation(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset)
        {
            // In TDNEGO mechanism, there is already a default confidential services to secure the data going through.
            // Now check other mechanism manager to find out wrap/unwrap method needed to be exercised.
            if (this.disposed)
            {
                throw new ObjectDisposedException("TDNEGOSession");
            }

            // Unwrap is possible only after negotiation has selected a mechanism session.
            if (this.NegotiatedMechSession == null)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidOperationUnwrap"), "PridevikInvalidOperationUnwrapNumber");
            }
            // Call the negotiated mechansim to unwrap the message.
            return this.NegotiatedMechSession.Unwrap(input, offset, count, messageProperty, outputOffset);
        }

        /// <summary>
        /// A method to wrap the unencrypted message for network transport.
        /// </summary>
        /// <param name="input">The buffer containing the unencrypted (clean) messages.</param>
        /// <param name="offset">The offset for the encrypted messages beginning location in the input buffer.</param>
        /// <param name="count">Number of bytes in the encrypted (wrapped) message.</param>
        /// <param name="messageProperty">Message properties desires for the message, passed into method.</param>
        /// <param name="outputOffset">An offset location in the output buffer where the clean encoding will be written into.</param>
        /// <returns>A buffer containing the encrypted (wrapped) messages for transport.</returns>
        protected override byte[] WrapImplementation(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TDNEGOSession");
            }

            // Wrap is possible only after negotiation has selected a mechanism session.
            if (this.NegotiatedMechSession == null)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidOperationWrap"), "PridevikInvalidOperationWrapNumber");
            }

            return this.NegotiatedMechSession.Wrap(input, offset, count, messageProperty, outputOffset);
        }

        /// <summary>
        /// A method for the TDNEGO mechanism to expose the correct mechanism used by the negotiatior.
        /// </summary>
        /// <returns>A PridevikOide object containning an OID and mechanism name</returns>
        protected override PridevikOid GetMechanismImplementation()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TDNEGOSession");
            }

            // Before a mechanism is selected, this reports TDNEGO's own OID from its configuration
            // element. A missing name becomes an empty string, but a missing OID throws.
            if (this.State.NegInfo.SelectedMechOid == null)
            {
                // No selected mechanism yet get the TDNEGO OID from the negotiation trees
                string oid = this.MechanismManagerForSession.MyMechanismEelement.GetAttributeValue("ObjectId");
                string oidName = this.MechanismManagerForSession.MyMechanismEelement.GetAttributeValue("MechanismName");
                if (oid == null || oid.Length == 0)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikBadMechOid"), "PridevikBadMechOidNumber");
                }
                if (oidName == null)
                {
                    oidName = "";
                }
                return new PridevikOid(oid,oidName);
            }
            else
            {
                TDNEGOMechInfo mechInfoSelected = this.State.GetMechanism(this.State.NegInfo.SelectedMechOid);
                // Throws if the selected OID is not in the mechanism list built for this session.
                if (mechInfoSelected == null)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikBadMechOid"), "PridevikBadMechOidNumber");
                }
                else
                {
                    return new PridevikOid(this.State.NegInfo.SelectedMechOid, mechInfoSelected.OidName);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Mechanism sessions are managed objects, so they are released only on explicit
                // Dispose and never from the finalizer.
                if (disposing)
                {
                    foreach (TDNEGOMechInfo mechInfo in this.State.MechInfo)
                    {
                        if (mechInfo.MechSession != null)
                        {
                            mechInfo.MechSession.Dispose();
                        }
                    }
                }
            }
            // Set outside the check, so repeated calls only re-run the base Dispose.
            this.disposed = true;

            base.Dispose(disposing);

        }
        #endregion

        #region Overrides
        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~TDNEGOSession()
        {
            this.Dispose(false);
        }
        #endregion

        #region Private methods
         /// <summary>
        /// 1) Get the pool list of available mechanisms.
        /// 2) Get the session negotiation mechanism trees (current tree overwrites based tree). Each mechanism map tree has to have:
        ///     1) An 'ObjectId'   attribute in the 'Mechanisms/Mechanism' child element node named 'MechProperties' e.g.1.2.840.113635.100.6.7.xx
        ///     2) A  'MechanismName' attribute in the 'Mechanisms/Mechanism' child element node named 'MechProerties'
        ///     3) An MechProperties child node 
        ///          1) Each 'Mechanism/MechProperties'  node has to have the following child elements with an proper attribute value form:
        ///                0) 'MechanismRank' attribute in the attribute value of a numeric form. Preformace ranking for negotiation
        ///                1) 'AuthenticationSupported' attribute form: 'Yes' or 'No';
        ///                2) 'SingleSignOnSupported' attribute form: 'Yes' or 'No';
        ///                3) 'MessageConfidentialitySupported' attribute form: 'Yes' or 'No';
        ///                4) 'MessageIntegritySupported' attribute form: 'Yes' or 'No';
        /// 3) Find out the negotiation preference list 'NegotiatedMechanism' in the negotiation mechanism trees. This is to be obtained
        ///    from the 'Mechanism/MechProperties' child element (named:  e.g. <NegotiatedMechanism NegotiatedMechanismName='1.2.840.113635.100.6.7.8.9' Enable='Yes' />) attribute value 'NegotiatedMechanismName' which is an OID name of a mechanism.
        ///         0) Skip the 'NegotiatedMechanism' entries whose 'Enable' attribute is 'No'.
        ///         1) Synchronize the OID names in the 'Mechanism/MechProperties' with the 'NegotiatedMechanism/NegotiatedMechanismName'
        ///         2) If the OID name from 'Mechanism/MechProperties' does not match with the one from the node 'NegotiatedMechanism' (by comparing its attribute value 'NegotiatedMechanismName' ), go to the next mechanism tree child node 'Mechanism/MechProperties'.
        /// 
        /// This method is called only in generating the first INIT token and this initialization ony happen once per session.
        /// </summary>
        private void InitializeStateInfo()
        {

            ElementToObjectMap e2om = this.MechanismManagerForSession.MyMechanismEelement;
            List<NamedElementToObjectMap> mechSessionTree = e2om.RootParent.LocateNamedElements("Mechanisms/Mechanism");
            List<NamedElementToObjectMap> negotiatedMechs = e2om.LocateNamedElements("NegotiatedMechanism");
            if (negotiatedMechs == null || negotiatedMechs.Count < 1)
            {
                throw new PridevikException("No NegotiatedMechanismName is specified for TDNEGO mechanism!", "TODO");
            }
            System.Collections.Generic.SortedList<int, NamedElementToObjectMap> sortedMechsWithAuth = new System.Collections.Generic.SortedList<int, NamedElementToObjectMap>();
            System.Collections.Generic.SortedList<int, NamedElementToObjectMap> sortedMechsWithNoAuth = new System.Collections.Generic.SortedList<int, NamedElementToObjectMap>();
            int negotiatedMechCount = 0;
            int mechItemKey = 0;

            for (int i = 0; i < negotiatedMechs.Count; i++)
            {
                // Skip the negotiated mechanisms that are disabled.
                if (String.Equals(negotiatedMechs[i].GetAttributeValue("Enable"), "no", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // The inner loop stops at the first mechanism whose ObjectId matches. Each enabled
                // entry therefore adds at most one key.
                for (int j = 0; j < mechSessionTree.Count; j++)
                {
                    if (negotiatedMechs[i].GetAttributeValue("NegotiatedMechanismName") == mechSessionTree[j].GetAttributeValue("ObjectId"))
                    {
                        negotiatedMechCount++;
                        // Check if we can use this mechanism or not to construct the TDNEGO mechanism state being sent. There may be conflicts between mechanisms
                        // being used by TDNEGO and mechanisms used by the SPM. this may not be an issue if sequential mechanism session negotiation is used because they may use different mechs.
                        ElementToObjectMap mechProperties = mechSessionTree[j].LocateElement("MechProperties");
                        // The sort key orders mechanisms by rank first and then by their position
                        // in the NegotiatedMechanism list. Example: rank 3 at index 2 gives key
                        // 3002, which sorts before rank 4 at index 0 (4000). Convert.ToInt32 turns
                        // a missing rank into 0.
                        mechItemKey = Convert.ToInt32(mechProperties.GetAttributeValue("MechanismRank"), System.Globalization.CultureInfo.InvariantCulture) * 1000 + i;                        
                        if (String.Equals(mechProperties.GetAttributeValue("AuthenticationSupported"), "yes", StringComparison.OrdinalIgnoreCase))
                        {
                            sortedMechsWithAuth.Add(mechItemKey, mechSessionTree[j]);
                            break;
                        }
                        else
                        {
                            sortedMechsWithNoAuth.Add(mechItemKey, mechSessionTree[j]);
                            break;
                        }
                    }
                }
            }
            // If every entry is disabled or none matches a configured ObjectId, no mechanism is
            // added, and this fails the session.
            if (negotiatedMechCount < 1)
            {
                throw new PridevikException("NegotiatedMechanismName is not defined in Mechanism section of current tree or base tree", "TODO");
            }

            // Authentication-capable mechanisms are added first, so they always come before the
            // others in MechInfo whatever their rank.
            this.InitializeMechInfoList(sortedMechsWithAuth);
            this.InitializeMechInfoList(sortedMechsWithNoAuth);
        }
        /// <summary>
        /// Setup the TDNEGO mechanism state to be used for negotiation the first time the NegToken is generated.
        /// This method may uses the mechanism preference order if not empty (from the negotiation tree),
        /// otherwise uses the available mechanism pool order setup (from the negotiation tree)
        /// as the priority order.
        /// </summary>
        /// <param name="sortedMechNe2omList">An existing order of mechanism list pointed by a NamedElementToObjectMap object.</param>
        private void InitializeMechInfoList(System.Collections.Generic.SortedList<int, NamedElementToObjectMap> sortedMechNe2omList)
        {

            TDNEGOMechInfo mechInfo = null;

            ElementToObjectMap mechProperties = null;
            if (sortedMechNe2omList != null)
            {
                // Find out the mechanisms defined by the negotiation trees and use them for negotiation with peer.
                foreach (int key in sortedMechNe2omList.Keys)
                {
                    mechInfo = this.State.AddMechanism(sortedMechNe2omList[key].GetAttributeValue("ObjectId"), sortedMechNe2omList[key].GetAttributeValue("MechanismName"));

                    // AddMechanism returns null for an OID that is already listed. A duplicate
                    // keeps its first position and settings.
                    if (mechInfo != null)
                    {
                        // Set the state to an initial per session state which may not be the most efficient mechanism that can be used to negotiation with peer.
                        mechInfo.MechanismState = MechState.Available;
                        mechInfo.MechanismReason = MechReason.Available;
                        mechProperties = sortedMechNe2omList[key].LocateElement("MechProperties");
                        // Set the rank and the single sign on capability according to the definition in negotiation trees
                        mechInfo.MechanismRank = Convert.ToInt32(mechProperties.GetAttributeValue("MechanismRank"), System.Globalization.CultureInfo.InvariantCulture);
                        if (String.Equals(mechProperties.GetAttributeValue("AuthenticationSupported"), "yes", StringComparison.OrdinalIgnoreCase))
                        {
                            mechInfo.SingleSignOnSupported = true;
                        }
                        else
                        {
                            mechInfo.SingleSignOnSupported = false;
                        }
                        if (String.Equals(mechProperties.GetAttributeValue("SingleSignOnSupported"), "yes", StringComparison.OrdinalIgnoreCase))
                        {
                            mechInfo.SingleSignOnSupported = true;
                        }
                        else
                        {
                            mechInfo.SingleSignOnSupported = false;
                        }
                        NegotiationLog.NegotiationLogEntry("InitializeMechInfoList: Mechanism is available for negotiation", State, mechInfo);
                    }
                }
            }
        }
    }
        #endregion
}
