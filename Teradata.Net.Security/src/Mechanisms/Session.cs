namespace Teradata.Net.Security.Mechanisms
{
    using Teradata.Net.Security;
    using Teradata.Net.Security.Cryptography;

    /// <summary>
    /// This class covers the security session. 
    /// </summary>
    public class Session:PridevikSession
    {
        /// <summary>
        /// Supplies the mechanism defaults and the element that GetMechanismImplementation reads;
        /// it is null when the parameterless constructor is used.
        /// </summary>
        protected MechanismManager MechanismManagerForSession;
        protected QopContext[] QopCtx;
        protected TdatSequenceNumber SessionSeqNum;

        /// <summary>
        /// Leaves the mechanism manager null, so GetMechanismImplementation and the request
        /// defaults are only usable through the other constructor.
        /// </summary>
        public Session()
        {
        }

        /// <summary>
        /// Copies every requested service flag from the mechanism defaults, so a new session asks
        /// for exactly what the mechanism is configured to offer until a caller changes a flag.
        /// </summary>
        public Session(MechanismManager mechanismManager)
		{
            this.MechanismManagerForSession = mechanismManager;

			// The manager must not be null here; its defaults are read right away.
			Mechanism mechDefaults = this.MechanismManagerForSession.MechanismDefaults;

            this.RequestAnonymity = mechDefaults.DefaultAnonymity;
			this.RequestDelegation = mechDefaults.DefaultDelegation;
			this.RequestEncryption = mechDefaults.DefaultEncryption;
			this.RequestMutualAuthentication = mechDefaults.DefaultMutualAuthentication;
			this.RequestReplayDetection = mechDefaults.DefaultReplayDetection;
			this.RequestSequenceDetection = mechDefaults.DefaultSequenceDetection;
			this.RequestSigning = mechDefaults.DefaultSigning;
		}

        public override void AuthenticateAsClient(PridevikAuthenticationTokenExchange tokenAuthenticationExchange,
                                                        string credential, string targetName)
        {
            // The method specified in tokenExchange is expected to take a token byte stream as input parameter,
            // send the token to the peer, and return a token byte stream received from the peer.  The invokation
            // of tokenAuthenticationExchange is repeated until success or an exception is thrown.
            if (tokenAuthenticationExchange == null)
                throw new System.ArgumentNullException("tokenAuthenticationExchange");

            // IsAuthenticated is set only if the implementation returns without throwing; an
            // override that returns early still leaves the session marked authenticated.
            this.AuthenticateAsClientImplementation(tokenAuthenticationExchange, credential, targetName);

            this.IsAuthenticated = true;
        }

        public void AuthenticateAsServer(PridevikAuthenticationTokenExchange tokenExchange, byte[] clientRequest)
        {
            // Server-side authentication is not offered through this public entry point; it always
            // throws regardless of its arguments.
            throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationAsServer"),
                                     "PridevikAuthenticationAsServerNumber");
        }

        public override byte[] GenerateToken(string credential, string targetName)
        {
            return this.GenerateTokenImplementation(credential, targetName);
        }

        public override byte[] GenerateToken(byte[] serverToken)
        {
            // Only the server-token overload checks for null here; the credential overload passes
            // null credential or target straight to the implementation.
            if (serverToken == null)
                throw new System.ArgumentNullException("serverToken");

            return this.GenerateTokenImplementation(serverToken);
        }

        public override void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Releases nothing itself; it only stops finalization, whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            System.GC.SuppressFinalize(this);
        }

        public override byte[] Unwrap(byte[] input, PridevikMessageProperty messageProperty)
        {
            if (input == null)
                throw new System.ArgumentNullException("input");
            if (messageProperty == null)
                throw new System.ArgumentNullException("messageProperty");
            // Wrapping and unwrapping need the keys negotiated during authentication, so both
            // refuse to run before IsAuthenticated is true.
            if (!this.IsAuthenticated)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidOperationUnwrap"),
                                            "PridevikInvalidOperationUnwrapNumber");
            }

            // Clears the replay and sequence flags before the implementation sets them, so stale
            // results from an earlier call on a reused property object never leak through.
            this.InitializeMessageProperty(messageProperty);

            // Unlike the offset overloads, this one leaves QualityOfProtection as the caller set
            // it.
            return this.UnwrapImplementation(input, 0, input.Length, messageProperty, 0);
        }

        /// <summary>
        /// This api is used to unwrap an incoming packet.
        /// This api does the following - 
        /// a) Call the mechanism's UnwrapImplementation
        /// </summary>
        /// <param name="input">byte array to be unwrapped</param>
        /// <param name="offset">Offset in the byte array</param>
        /// <param name="count">Number of bytes in the input from where message start</param>
        /// <param name="messageProperty">PridevikMessageProperty object for the status code</param>
        /// <returns>An unwrapped byte array</returns>
        public override byte[] Unwrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty)
        {
            if (input == null)
                throw new System.ArgumentNullException("input");
            // Offset must point inside the array, so an empty input array is always rejected here,
            // even with a count of zero.
            if (offset < 0 || offset >= input.Length)
                throw new System.ArgumentOutOfRangeException("offset");
            // offset + count is computed in int; values near int.MaxValue can wrap negative and
            // pass this check.
            if (count < 0 || offset + count > input.Length)
                throw new System.ArgumentOutOfRangeException("count");
            if (messageProperty == null)
                throw new System.ArgumentNullException("messageProperty");
            if (!this.IsAuthenticated)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidOperationUnwrap"),
                                            "PridevikInvalidOperationUnwrapNumber");
            }

            this.InitializeMessageProperty(messageProperty);

            // Reset before the implementation runs so the value reported back reflects only this
            // message.
            messageProperty.QualityOfProtection = 0;

            return this.UnwrapImplementation(input, offset, count, messageProperty, 0);
        }

        /// <summary>
        /// This api is used to unwrap an incoming packet.
        /// This api does the following - 
        /// a) Call the mechanism's UnwrapImplementation
        /// </summary>
        /// <param name="input">byte array to be unwrapped</param>
        /// <param name="offset">Offset in the byte array</param>
        /// <param name="count">Number of bytes in the input from where message start</param>
        /// <param name="messageProperty">PridevikMessageProperty object for the status code</param>
        /// <param name="outputOffset">Offset in the output array</param>
        /// <returns>An unwrapped byte array</returns>
        public override byte[] Unwrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset)
        {
            if (input == null)
                throw new System.ArgumentNullException("input");
            // Same bounds rules as the four-argument overload, plus a non-negative output offset.
            if (offset < 0 || offset >= input.Length)
                throw new System.ArgumentOutOfRangeException("offset");
            if (count < 0 || offset + count > input.Length)
                throw new System.ArgumentOutOfRangeException("count");
            if (messageProperty == null)
                throw new System.ArgumentNullException("messageProperty");
            if (outputOffset < 0)
                throw new System.ArgumentOutOfRangeException("outputOffset");
            if (!this.IsAuthenticated)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidOperationUnwrap"),
                                            "PridevikInvalidOperationUnwrapNumber");
            }

            this.InitializeMessageProperty(messageProperty);

            // QualityOfProtection is zeroed before unwrapping so the implementation reports a
            // fresh value.
            messageProperty.QualityOfProtection = 0;

            return this.UnwrapImplementation(input, offset, count, messageProperty, outputOffset);
        }

        public override byte[] Wrap(byte[] input, PridevikMessageProperty messageProperty)
        {
            if (input == null)
                throw new System.ArgumentNullException("input");
            if (messageProperty == null)
                throw new System.ArgumentNullException("messageProperty");
            if (!this.IsAuthenticated)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidOperationWrap"),
                                        "PridevikInvalidOperationWrapNumber");
            }


            // The Wrap overloads reset only the token flags; QualityOfProtection is left as the
            // caller set it.
            this.InitializeMessageProperty(messageProperty);

            return this.WrapImplementation(input, 0, input.Length, messageProperty, 0);
        }

        /// <summary>
        /// This api is used to wrap an outgoing packet.
        /// This api does the following - 
        /// a) Call the mechanism's WrapImplementation.
        /// </summary>
        /// <param name="input">byte array to be wrapped</param>
        /// <param name="offset">Offset in the byte array</param>
        /// <param name="count">Number of bytes in the input from where message start</param>
        /// <param name="messageProperty">PridevikMessageProperty object for the status code</param>
        /// <returns>A wrapped byte array</returns>
        public override byte[] Wrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty)
        {
            if (input == null)
                throw new System.ArgumentNullException("input");
            // Offset must be inside the array, so an empty input is rejected by the offset
            // overloads even with count zero.
            if (offset < 0 || offset >= input.Length)
                throw new System.ArgumentOutOfRangeException("offset");
            if (count < 0 || offset + count > input.Length)
                throw new System.ArgumentOutOfRangeException("count");
            if (messageProperty == null)
                throw new System.ArgumentNullException("messageProperty");
            if (!this.IsAuthenticated)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidOperationWrap"),
                                        "PridevikInvalidOperationWrapNumber");
            }

            this.InitializeMessageProperty(messageProperty);

            return this.WrapImplementation(input, offset, count, messageProperty, 0);
        }

        /// <summary>
        /// This api is used to wrap an outgoing packet.
        /// This api does the following - 
        /// a) Call the mechanism's WrapImplementation.
        /// </summary>
        /// <param name="input">byte array to be wrapped</param>
        /// <param name="offset">Offset in the byte array</param>
        /// <param name="count">Number of bytes in the input from where message start</param>
        /// <param name="messageProperty">PridevikMessageProperty object for the status code</param>
        /// <param name="outputOffset">Offset in the output array</param>
        /// <returns>A wrapped byte array</returns>
        public override byte[] Wrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset)
        {
            if (input == null)
                throw new System.ArgumentNullException("input");
            if (offset < 0 || offset >= input.Length)
                throw new System.ArgumentOutOfRangeException("offset");
            if (count < 0 || offset + count > input.Length)
                throw new System.ArgumentOutOfRangeException("count");
            if (messageProperty == null)
                throw new System.ArgumentNullException("messageProperty");
            // Output offset is only checked for being non-negative; any upper bound is left to the
            // implementation.
            if (outputOffset < 0)
                throw new System.ArgumentOutOfRangeException("outputOffset");
            if (!this.IsAuthenticated)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidOperationWrap"),
                                        "PridevikInvalidOperationWrapNumber");
            }
            this.InitializeMessageProperty(messageProperty);

            return this.WrapImplementation(input, offset, count, messageProperty, outputOffset);
        }

        public override PridevikOid GetMechanism()
        {
            return this.GetMechanismImplementation();
        }



        /// <summary>
        /// Does nothing by default, so a derived class that forgets to override it makes
        /// AuthenticateAsClient mark the session authenticated without any exchange.
        /// </summary>
        public virtual void AuthenticateAsClientImplementation(PridevikAuthenticationTokenExchange tokenAuthenticationExchange,
                                                                string credential, string targetName)
        {
            // This method must be overridden in derived class.  We need this place holder for the AuthenticateAsClient method.
        }

        /// <summary>
        /// This protected method is used to authenticate a client. The authenticated client can than be used to access
        /// a service. Once this method is called for the server,the server cannot be used for any other service. If the 
        /// server is to provide a different service than the one to which it was authenticated, then a different server 
        /// object must be created.
        /// </summary>
        /// <param name="tokenExchange">Allows a process to exchange tokens with its peer.</param>
        /// <param name="clientInitialRequest">First token received from the client.</param>
        protected virtual void AuthenticateAsServerImplementation(PridevikAuthenticationTokenExchange tokenExchange,
                                                                            byte[] clientInitialRequest)
        {
            // The default implementations throw a program error so a mechanism that lacks an
            // override fails loudly instead of returning an empty token.
            throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber",
                                        "AuthenticateAsServerImplementation not overriden");
        }

        protected virtual byte[] GenerateTokenImplementation(string credential, string targetName)
        {
            // This method must be overridden in derived class.
            throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber",
                                        "GenerateTokenImplementation not overriden");
        }

        protected virtual byte[] GenerateTokenImplementation(byte[] serverToken)
        {
            // This method must be overridden in derived class.
            throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber",
                                        "GenerateTokenImplementation not overriden");
        }

        protected virtual byte[] GenerateServerTokenImplementation(byte[] clientToken)
        {
            // This method must be overridden in derived class.
            throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber",
                                        "GenerateServerTokenImplementation not overriden");
        }

        protected virtual byte[] UnwrapImplementation(byte[] input, int offset, int count,
                                                        PridevikMessageProperty messageProperty, int outputOffset)
        {
            // This method must be overridden in derived class.
            throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber",
                                        "UnwrapImplementation not overriden");
        }

        protected virtual byte[] WrapImplementation(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset)
        {
            // This method must be overridden in derived class.
            throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber",
                                        "WrapImplementation not overriden");
        }

        /// <summary>
        /// Initialize the properties of the TdgddsMessageProperty object.
        /// </summary>
        /// <param name="messageProperty">PridevikMessageProperty object to be initialized.</param>
        protected void InitializeMessageProperty(PridevikMessageProperty messageProperty)
        {
            // Only the four token-status flags are reset; the other properties keep whatever the
            // caller put in them.
            messageProperty.IsDuplicateToken = false;
            messageProperty.IsOldToken = false;
            messageProperty.IsUnsequenceToken = false;
            messageProperty.IsGapToken = false;
        }

        /// <summary>
        /// This method returns the mechanism's oid.
        /// </summary>
        protected virtual PridevikOid GetMechanismImplementation()
        {
            // Both attributes come from the mechanism element, so this needs a session built with
            // a manager.
            string mechOidValue = this.MechanismManagerForSession.MyMechanismEelement.GetAttributeValue("ObjectId");

            string mechName = this.MechanismManagerForSession.MyMechanismEelement.GetAttributeValue("MechanismName");

            // Pack the mechanism's OID and name into a DerOID.
            if (mechOidValue == null || mechOidValue.Length == 0)
            {
                // A missing or empty object id makes the mechanism unusable, so it is an error; a
                // missing name is tolerated.
                throw new PridevikException(PridevikError.Instance.GetString("PridevikBadMechOid"), "PridevikBadMechOidNumber");
            }


            // The name is optional, so null becomes an empty string before the OID is built.
            if (mechName == null)
                mechName = "";

            PridevikOid mechDerOid = new PridevikOid(mechOidValue, mechName);

            return mechDerOid;
        }

    }
}
