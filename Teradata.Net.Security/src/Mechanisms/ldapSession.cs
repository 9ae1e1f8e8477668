namespace Teradata.Net.Security.Mechanisms
{
    using System;
    using Teradata.Net.Security;
    using Teradata.Net.Security.Cryptography;

    internal class ldapSession : TD2Session
    {
        private string ldapServerName = null;
        /// <summary>
        /// A successful login passes through client states one to four.
        /// </summary>
        private static int expectedLdapClientTokenNumber = 4;
        private int _ldapClientTokenNumber = 0;
        private string _ldapCredential = null;
        private string _ldapTargetName = null;
        private byte[] clientPublicKey = null;
        private byte[] encLogdata = null;
        private int _ldapServerTokenNumber = 0;
        private System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();

        public ldapSession(TdatMechanismManager mechanismManager) : base(mechanismManager, new ldapTokenDefinition())
        {
            QualityOfProtection qop = new QualityOfProtection();
            qop.IntegrityAlgorithm = "SHA1";
            qop.ConfidentialityAlgorithm = "AES";
            qop.KeySize = 128;
            qop.Mode = "OFB";
            qop.Padding = "PKCS5Padding";
            this.QOP = qop;

            ldapMechanismManager ldapManager = (ldapMechanismManager)mechanismManager;
            this.ldapServerName = ldapManager.ServerName;
            // Every session starts at state zero; each GenerateTokenImplementation call moves the
            // state forward.
            this.ldapClientTokenNumber = 0;
            this.ldapServerTokenNumber = 0;
        }

        protected int ldapClientTokenNumber
        {
            get
            {
                return this._ldapClientTokenNumber;
            }

            private set
            {
                this._ldapClientTokenNumber = value;
            }
        }

        private string ldapCredential
        {
            get
            {
                return this._ldapCredential;
            }
            set
            {
                this._ldapCredential = value;
            }
        }

        private string ldapTargetName
        {
            get
            {
                return this._ldapTargetName;
            }
            set
            {
                this._ldapTargetName = value;
            }


        }

        protected int ldapServerTokenNumber
        {
            get
            {
                return this._ldapServerTokenNumber;
            }

            private set
            {
                this._ldapServerTokenNumber = value;
            }
        }

        public override void AuthenticateAsClientImplementation(PridevikAuthenticationTokenExchange tokenAuthenticationExchange,
                                                                string credential, string targetName)
        {
            byte[] challengeResponse = null;

            if (tokenAuthenticationExchange == null)
                throw new System.ArgumentNullException("tokenAuthenticationExchange");
            // Cleared before the first token is built so the base token does not request the
            // bypass.
            this.RequestCIBypass = false;

            byte[] token = this.GenerateTokenImplementation(credential, targetName);
            if (token == null)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");

            // Loops until the state machine returns null; a null reply from the peer ends the loop
            // early.
            while (token != null)
            {
                try
                {
                    challengeResponse = tokenAuthenticationExchange(token);
                }
                catch (Exception exception)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenExchange"),
                                                "PridevikAuthenticationTokenExchangeNumber", exception);
                }

                if (challengeResponse == null)
                    break;

                token = this.GenerateTokenImplementation(challengeResponse);
            }
            // Success needs both state four reached and no token left to send; a peer that stops
            // replying early leaves the state short and fails here.
            if (this.ldapClientTokenNumber != expectedLdapClientTokenNumber || token != null)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
        }

        protected override byte[] GenerateTokenImplementation(string credential, string targetName)
        {
            // The state is advanced before the check, so a second call also moves the counter past
            // one before throwing.
            this.ldapClientTokenNumber += 1;
            if (this.ldapClientTokenNumber != 1)
                throw new InvalidOperationException("Authentication token exchange is already in progress");

            this.ldapCredential = credential;
            this.ldapTargetName = targetName;

            // Get the token from base
            byte[] token = base.GenerateTokenImplementation(this.ldapCredential, this.ldapTargetName);

            // A base token does not mean login is finished, so the flag is forced back to false.
            this.IsAuthenticated = false;

            // We need to set the message properties on the response to negotiate over the login request.
            TdatToken pcToken = new TdatToken(this.TokenDefinition, token, 0);

            // Set attributes so we can do a single round trip on login
            pcToken.Capabilities |= TdatTokenCapabilities.EliminateToken;
            byte[] priorToken = pcToken.GetToken();

            // The edited header overwrites the front of the original token in place, keeping its
            // trailing payload; this assumes the re-encoded header is no longer than the one it
            // replaces.
            System.Buffer.BlockCopy(priorToken, 0, token, 0, priorToken.Length);

            return token;
        }

        protected override byte[] GenerateTokenImplementation(byte[] serverToken)
        {
            if (serverToken == null)
                throw new System.ArgumentNullException("serverToken");

            // Every call advances the state, so a repeated or out-of-order server token lands in
            // the wrong case or reaches the final throw.
            switch (++this.ldapClientTokenNumber)
            {
                case 2:
                    {
                        byte[] token = base.GenerateTokenImplementation(serverToken);
                        this.IsAuthenticated = false;

                        // Check for Login Token negotiation (single roundtrip without message length of zero)
                        if ((this.PeerCapabilities & TdatTokenCapabilities.EliminateToken) != 0)
                        {
                            if (token == null)
                                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"),
                                                            "PridevikAuthenticationTokenInvalidNumber");

                            TdatToken receivedPcToken = new TdatToken(this.TokenDefinition, token, 0);
                            int tokenLength = receivedPcToken.GetToken().Length;
                            // The base token carries the client public key right after its header,
                            // and MessageLength gives its size.
                            int pubKeyLength = (int)receivedPcToken.MessageLength;
                            clientPublicKey = new byte[pubKeyLength];
                            // the Client DH Public Key will be sent as a token itself, so we need to first get the token, then the Dh Public Key.
                            // Since this is the first time we are sending the token, the token length will remain the same.
                            // If future, this will change if we decide to send the secure logon in future

                            System.Buffer.BlockCopy(token, tokenLength, clientPublicKey, 0, pubKeyLength);
                            // Append the password
                            if (ldapCredential == null)
                            {
                                // Without a credential an empty identity and password are sent, so
                                // the server, not this code, rejects the login.
                                ldapCredential = "authcid=\"\" password=\"\"";
                            }
                            byte[] password = utf8.GetBytes(ldapCredential);

                            // encrypt the password using session keys
                            PridevikMessageProperty messageProperty = new PridevikMessageProperty(true);
                            // Must come after the base token is built, because wrapping uses the
                            // session keys it sets up.
                            encLogdata = base.WrapImplementation(password, 0, password.Length, messageProperty, 0);

                            // Update the PcToken with the new values
                            byte[] preamble = TD2Preamble.GetPreamble();
                            // update TD2 length fields
                            this.updatePreamble(preamble);
                            // Update the length fields
                            receivedPcToken.MessageLength = (uint)preamble.Length + (uint)pubKeyLength + (uint)encLogdata.Length;
                            // The reply is turned from the base message type into a login
                            // continuation carrying preamble, key and encrypted credential.
                            receivedPcToken.MessageType = TdatTokenMessageType.LoginMsg;
                            receivedPcToken.MessageSubType = TdatTokenMessageSubType.ContMsg;

                            byte[] updatedToken = receivedPcToken.GetToken();

                            // Layout: header, then preamble, then public key, then encrypted
                            // credential; MessageLength above counts everything after the header.
                            byte[] updatedLoginPkt = new byte[(updatedToken.Length
                                                               + preamble.Length
                                                               + pubKeyLength
                                                               + encLogdata.Length)];

                            // Now build the Login Response Packet

                            tokenLength = 0;
                            // Now copy the token over to the packet
                            System.Buffer.BlockCopy(updatedToken, 0, updatedLoginPkt, tokenLength, updatedToken.Length);
                            tokenLength += updatedToken.Length;

                            // the preamble
                            System.Buffer.BlockCopy(preamble, 0, updatedLoginPkt, tokenLength, preamble.Length);
                            tokenLength += preamble.Length;

                            // the pub key
                            System.Buffer.BlockCopy(clientPublicKey, 0, updatedLoginPkt, tokenLength, clientPublicKey.Length);
                            tokenLength += clientPublicKey.Length;

                            // the encrypted login data
                            System.Buffer.BlockCopy(encLogdata, 0, updatedLoginPkt, tokenLength, encLogdata.Length);
                            tokenLength += encLogdata.Length;

                            token = updatedLoginPkt;

                            // Release the encrypted login data
                            encLogdata = null;


                            //this is the last part of authentication.  
                            ldapClientTokenNumber += 1; // go to state 3
                        }

                        return token;
                    }

                // Second challenge response case statement. We skip this for eliminate token negotiation
                case 3:
                    {
                        // Pass the server token to the base
                        byte[] token = base.GenerateTokenImplementation(serverToken);
                        // Without EliminateToken the credential travels in a separate wrapped
                        // challenge response, and the base must have nothing more to send.
                        this.IsAuthenticated = false;

                        // should not receive a token here.
                        if (token != null)
                        {
                            throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"),
                                                        "PridevikAuthenticationTokenInvalidNumber");
                        }

                        // Append the password
                        if (ldapCredential == null)
                        {
                            ldapCredential = "authcid=\"\" password=\"\"";
                        }
                        byte[] buffer = utf8.GetBytes(ldapCredential);

                        // Delegation is asked for through a token attribute bit.
                        if (this.RequestDelegation)
                        {
                            this.TokenAttributes = TdatTokenAttributes.Bit4;
                        }

                        byte[] pcToken = new TdatToken(TokenDefinition, TdatTokenVersion.V01,
                                                       TdatTokenMessageType.ChallengeResponseMsg,
                                                       TdatTokenMessageSubType.ContMsg,
                                                       this.TokenSource, TdatTokenAttributes.Bit3, TdatTokenCapabilities.None)
                                         {
                                             MessageLength = (uint)(buffer.Length + 1)
                                         }.GetToken();

                        // One extra byte holds a terminating zero after the credential, which
                        // MessageLength also counts.
                        byte[] cramToken = new byte[(pcToken.Length + buffer.Length + 1)];

                        int i = 0;
                        System.Buffer.BlockCopy(pcToken, 0, cramToken, i, pcToken.Length);
                        i += pcToken.Length;
                        System.Buffer.BlockCopy(buffer, 0, cramToken, i, buffer.Length);
                        i += buffer.Length;
                        cramToken[i] = 0;


                        PridevikMessageProperty messageProperty = new PridevikMessageProperty(true);
                        // The whole challenge token, header included, is encrypted with the
                        // session keys.
                        token = base.WrapImplementation(cramToken, 0, cramToken.Length, messageProperty, 0);
                        return token;
                    }

                case 4:
                    {
                        // Parse the server's final response.
                        TdatToken pcToken = new TdatToken(this.TokenDefinition, serverToken, 0);
                        // Only a login message from the server completes authentication; anything
                        // else is rejected.
                        if (pcToken.MessageType != TdatTokenMessageType.LoginMsg)
                        {
                            throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"),
                                          "PridevikAuthenticationTokenInvalidNumber");
                        }
                        // User properties are parsed from the same server token before the session
                        // is marked authenticated.
                        this.UserProperties = TdatUserProperties.GetUserProperties(this.TokenDefinition, serverToken, 0);

                        if (this.RequestDelegation)
                            this.IsDelegated = true;
                        this.IsAuthenticated = true;

                        // The credential is no longer needed once login succeeds, so it is dropped
                        // from the session.
                        this.ldapCredential = null;
                        this.ldapTargetName = null;

                        // ... and we are done.  Return null.
                        return null;
                    }
            }

            // Reached for any state outside 2 to 4, such as a server token after authentication
            // ended.
            throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"),
                                     "PridevikAuthenticationTokenInvalidNumber");
        }

        protected override void AuthenticateAsServerImplementation(PridevikAuthenticationTokenExchange tokenExchange,
                                                                            byte[] clientInitialRequest)
        {
            byte[] serverToken = null;
            byte[] tokenReceived = null;

            if (tokenExchange == null)
                throw new System.ArgumentNullException("tokenAuthenticationExchange");

            tokenReceived = clientInitialRequest;

            // Loops until a server token step marks the session authenticated; each exchange feeds
            // the client's reply back in.
            while (!this.IsAuthenticated)
            {
                // Generate the server's challenge (the first will be a response, not a challenge).
                serverToken = this.GenerateServerTokenImplementation(tokenReceived);
                if (serverToken == null)
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"),
                                                "PridevikAuthenticationTokenInvalidNumber");

                // Exchange the token and get the client's response.
                try
                {
                    tokenReceived = tokenExchange(serverToken);
                }
                catch (Exception exception)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenExchange"),
                                                "PridevikAuthenticationTokenExchangeNumber", exception);
                }
            }
        }

        /// <summary>
        /// Needs clientPublicKey and encLogdata set first; it writes their lengths into the
        /// preamble at fixed offsets.
        /// </summary>
        private void updatePreamble(byte[] tokenPreamble)
        {
            // positions for the length fields in the preamble (init len, password Len)
            int offset = 12;
            // update the length fields in the TD2 preamble... all set by platform version.
            // For now we only support 4 byte lengths (the datasets for public key (and maybe encrypted passwords)
            // will never be more than 2k, the logmech is small as well, so we'll always use a 4 byte encoding (the max)
            offset = ConvertIntToByteArray(tokenPreamble, offset, this.clientPublicKey.Length);
            // now the encpassword Len (skipping user properties flags since we access by offset and not simple copy)
            offset = 24;  // 4 (Initial Len) + 4 (num sets) + 2 (user logmech set id) + 2 (num fields) + 8 (flags field)
            // The second length field sits at offset 24, after the 4-byte key length and the
            // fields noted above, so the bytes written by the first call are not reused.
            offset = ConvertIntToByteArray(tokenPreamble, offset, this.encLogdata.Length);
        }

        /// <summary>
        /// Writes the value big-endian whatever the machine order, by reversing BitConverter's
        /// bytes on little-endian hardware, and returns the offset just past the four bytes. For
        /// example, 300 becomes 00 00 01 2C.
        /// </summary>
        private int ConvertIntToByteArray(byte[] target, int offset, int value)
        {
            byte[] badValues = BitConverter.GetBytes(Convert.ToInt32(value));
            for (int i = badValues.Length - 1; i >= 0; i--)
            {
                target[offset++] = badValues[i];
            }
            return offset;
        }
    }
}
