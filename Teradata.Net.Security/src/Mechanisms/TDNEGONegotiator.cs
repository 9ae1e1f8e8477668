using System;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Class for carrying out requisite steps of negotiation.
    /// </summary>
    public class TDNEGONegotiator
    {
        #region Default Contexts

        /// <summary>
        /// These are the default failure values for GSS_MAJOR_STATUS (53248)
        /// </summary>
        private const long GssMajorStatusDefaultFailureValue = 0xD000;

        /// <summary>
        /// These are the default failure values for GSS_MINOR_STATUS (3774873854)
        /// </summary>
        private const long GssMinorStatusDefaultFailureValue = 0xE10000FE;
        #endregion

        #region Private Fields

        /// <summary>
        /// The state of the client.
        /// </summary>
        private TDNEGOState _ClientState;

        #endregion Private Fields

        #region Constructors
        /// <summary>
        /// TDNEGONegotiator constructor.
        /// </summary>
        /// <param name="state">Current client negotiation state.</param>
        public TDNEGONegotiator(TDNEGOState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            _ClientState = state;
        }        
        #endregion

        #region Properties

        /// <summary>
        /// Gets the state of the client.
        /// </summary>
        public TDNEGOState ClientState
        {
            get { return _ClientState; }
        }
        #endregion Properties
        #region Public Methods
        /// <summary>
        /// Modifies the Client state with the information contained in the Encoded Server Token.
        /// </summary>
        /// <param name="serverToken">Encoded Server Token.</param>
        public void UpdateState(byte[] serverToken)
        {
            if (serverToken == null)
            {
                throw new ArgumentNullException("serverToken");
            }


            try
            {
                // Any failure while parsing or applying the response is rewrapped as an
                // ArgumentException with the inner message added on, so the original exception
                // type is lost.
                TDNEGONegTokenResp negTokenResp = new TDNEGONegTokenResp(serverToken, 0);
                UpdateState(negTokenResp.NegMechList);
                ClientState.NegInfo.NegotiationStateFromPeer = negTokenResp.NegotiationState.NegState;
                if (null != negTokenResp.MechTypeSelected)
                {
                    ClientState.NegInfo.SelectedMechOid = negTokenResp.MechTypeSelected.Value;
                }

                // The policy flag only ever moves from false to true here, because a later
                // response cannot clear it.
                if (null != negTokenResp.PolicyApplied && !ClientState.NegInfo.IsPolicyApplied)
                {
                    ClientState.NegInfo.IsPolicyApplied = negTokenResp.PolicyApplied.Value;
                    if (true == ClientState.NegInfo.IsPolicyApplied)
                    {
                        NegotiationLog.NegotiationLogEntry("UpdateState: Mechanism Policy has been applied at the Server", ClientState);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new ArgumentException("Bad encoding in TDNEGONegTokenResp!" + exc.Message);
            }
        }

        /// <summary>
        /// Updates the ClientState's mechanism entry given additional information with respect to state and reason.
        /// </summary>
        /// <param name="mech">The mechanism for which the state and reason should be updated.</param>
        /// <param name="state">The state of this mechanism in the selection list (available/rejected/selected).</param>
        /// <param name="reason">The reason for it being in a particular state.</param>
        /// <param name="majorStatus">Major status if rejected due to gss architecutre or implementation.</param>
        /// <param name="minorStatus">Minor status if rejected due to gss architecutre or implementation.</param>
        /// <param name="minorStatusText">Minor status if rejected due to gss architecutre or implementation.</param>
        /// <param name="message">Message to be used in order to identify the logging trace for this update.</param>
        public void UpdateState(TDNEGOMechInfo mech, MechState state, MechReason reason,
                long majorStatus, long minorStatus, string minorStatusText,
                string message)
        {
            if (mech == null)
            {
                throw new ArgumentNullException("mech");
            }

            // These bounds match TDNEGOMechState validation, so any state stored here can always
            // be encoded.
            if ((state < MechState.Available) || (state >= (MechState.Rejected + 1)))
            {
                throw new ArgumentOutOfRangeException("state");
            }

            // The only reasons accepted are values 1 to 8 inclusive.
            if (((int)reason <= 0) || ((int)reason >= 9))
            {
                throw new ArgumentOutOfRangeException("reason");
            }

            mech.MechanismState = state;
            mech.MechanismReason = reason;

            mech.GssMajorStatus = majorStatus;
            mech.GssMinorStatus = minorStatus;
            if (null == minorStatusText)
            {
                mech.GssMinorStatusText = null;
            }
            else
            {
                // A separate string instance is stored instead of sharing the caller's reference.
                mech.GssMinorStatusText = string.Copy(minorStatusText);
            }
        }

        /// <summary>
        /// Sets the authentication information in the TDNEGOState.
        /// </summary>
        /// <param name="credential">Username/password credential string.</param>
        /// <param name="state">TDNEGOState instance that holds client state.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Spec expects lower case")]
        public void SetAuthenticationInformation(string credential, TDNEGOState state)
        {
            if(state == null)
            {
                throw new ArgumentNullException("state");
            }

            TdatCredential tdatCredential = new TdatCredential(credential);
            state.NegInfo.AuthenticationId = tdatCredential.Authcid;

            // From RFC:
            // The client MUST send an empty credential as described in Section 2.3.4
            // to invoke the SSO mechanism.
            if(string.IsNullOrEmpty(state.NegInfo.AuthenticationId))
            {
                // Set the client negotiation state to Single Sign-In of credential without password.
                state.NegInfo.IsSso = true;


                // Check to make sure all client mechs support Sso.
                // Reject mechs that don't support it.
                foreach (TDNEGOMechInfo mechInfo in state.MechInfo)
                {
                    if (false == mechInfo.SingleSignOnSupported)
                    {
                        mechInfo.MechanismState = MechState.Rejected;
                        // NOTE: The Sso plugin will
                        // be unable to move this mech into the Selected state
                        // so the negotiation will end up terminating
                        // somewhere during Hello authentication.
                        UpdateState(mechInfo, MechState.Rejected, MechReason.SsoRequired,
                                    0, 0,
                                    null,
                                    mechInfo.OidName + ": Has been rejected due to SSO required");
                        NegotiationLog.NegotiationLogEntry(
                            "SetAuthenticationInformation: A mechanism has been rejected due to SSO required",
                            state, mechInfo);
                    }
                    else // This mech could participate in sso so set the current user name.
                    {
                        mechInfo.SsoAuthenticationId = System.Environment.UserName;
                    }
                }
            }

            // User and profile names are recorded whether or not SSO was chosen.
            state.NegInfo.UserName = tdatCredential.UserName;
            state.NegInfo.ProfileName = tdatCredential.ProfileName;
        }

        /// <summary>
        /// Iterates through all none rejected mechs and gets the first token associated
        /// with context restablishment. 
        /// </summary>
        /// <param name="credential">Authentication Information.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "CLI requirement")]
        public void MechsGenerateTokens(string credential, string targetName, TDNEGOState state)
        {
            byte[] outputToken = null;

            if (state == null)
            {
                throw new ArgumentNullException("state");
            }


            if (state.MechInfo.Count < 1)
            {
                throw new InvalidOperationException("The list of negotiated mechanisms is empty");
            }


            foreach (TDNEGOMechInfo mechInfo in state.MechInfo)
            {
                // Get first token from mechs.
                try
                {
                    // Rejected mechanisms, such as those rejected for SSO, get no session and no
                    // token.
                    if (mechInfo.MechanismState != MechState.Rejected)
                    {
                        PridevikOid oid = new PridevikOid(mechInfo.MechOid);

                        mechInfo.MechSession = PridevikManager.GetSession(oid);
                        if(mechInfo.MechSession == null)
                        {
                            throw new InvalidOperationException(mechInfo.OidName +
                                ": Could not obtain Mechanism Session (MechsGenerateTokens).");
                        }

                        outputToken = mechInfo.MechSession.GenerateToken(credential, targetName);
                        if (null == outputToken)
                        {
                            throw new InvalidOperationException(mechInfo.OidName + ": First token was null (MechsGenerateTokens)");
                        }

                        // Only the client part of the mechanism's output is stored for sending.
                        mechInfo.OutputToken = MechanismManager.ExtractClientToken(outputToken);
                        NegotiationLog.NegotiationLogEntry(
                            "MechsGenerateTokens: Continue needed for mechanism to establish context",
                            state, mechInfo);
                    }
                }
                catch (Exception exception)
                {
                    // Only the listed exception types demote a single mechanism to Rejected; any
                    // other exception ends the whole loop. The exception HResult is used as the
                    // minor status.
                    if (IsMechanismException(exception))
                    {
                        UpdateState(mechInfo, MechState.Rejected, MechReason.GssapiError,
                            GssMajorStatusDefaultFailureValue, exception.HResult, exception.Message,
                            "Error");
                        NegotiationLog.NegotiationLogEntry(
                            "MechsGenerateTokens: Mechanism is rejected because it failed to generate a token",
                            state, mechInfo);
                        // A session may be null here if the failure happened before or during
                        // GetSession.
                        if (mechInfo.MechSession != null)
                        {
                            mechInfo.MechSession.Dispose();
                            mechInfo.MechSession = null;
                        }
                    }
                    else
                    {
                        // Only catch specific exceptions
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// Loops around all client mechs and gets the next token from the server
        /// while updating the Mech State table to sync it with the Server.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "CLI requirement")]
        public void MechsGenerateTokens(TDNEGOState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            if (state.MechInfo.Count < 1)
            {
                throw new InvalidOperationException("The list of negotiated mechanisms is empty");
            }


            foreach (TDNEGOMechInfo mechInfo in state.MechInfo)
            {
                try
                {
                    // The output is cleared on every pass so that rejected or finished mechanisms
                    // do not resend a stale token.
                    mechInfo.OutputToken = null;

                    if (mechInfo.MechanismState != MechState.Rejected && !mechInfo.IsCtxEstablished)
                    {
                        // MechSession must have been created by the first-token overload. A null
                        // value throws NullReferenceException, which is treated as a mechanism
                        // failure.
                        mechInfo.OutputToken = mechInfo.MechSession.GenerateToken(mechInfo.InputToken);

                        if (mechInfo.MechSession.IsAuthenticated) // Exited context
                        {
                            mechInfo.IsCtxEstablished = true;
                            NegotiationLog.NegotiationLogEntry("MechsGenerateTokens: Mechanism established context", state, mechInfo);
                        }
                        else
                        {
                            // A mechanism that has not established its context
                            // must produce a token for the peer.
                            if (null == mechInfo.OutputToken)
                            {
                                throw new InvalidOperationException(mechInfo.OidName + ": Token was null but session was not authenticated (MechsGenerateTokens)");
                            }

                            // Continue with sec context.
                            NegotiationLog.NegotiationLogEntry("MechsGenerateTokens: Continue needed for mechanism to establish context", state, mechInfo);
                        }
                    }

                    if (mechInfo.MechanismState == MechState.Rejected)
                    {
                        mechInfo.GssMinorStatusText = "Mechanism is rejected on server";
                        NegotiationLog.NegotiationLogEntry("Mechanism is rejected on server", state, mechInfo);
                    }
                }
                catch (Exception exception)
                {
                    if (IsMechanismException(exception))
                    {
                        UpdateState(mechInfo, MechState.Rejected, MechReason.GssapiError,
                            GssMajorStatusDefaultFailureValue, exception.HResult, exception.Message,
                            "Error");
                        NegotiationLog.NegotiationLogEntry(
                            "MechsGenerateTokens: Mechanism is rejected because it failed to generate a token",
                            state, mechInfo);
                        // MechSession is not null-checked here. If it was null, this line throws
                        // out of the catch block and the error propagates.
                        mechInfo.MechSession.Dispose();
                        mechInfo.MechSession = null;
                    }
                    else
                    {
                        // Only catch specific exceptions
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the mechanism chosen by the negotiation process.
        /// </summary>
        /// <param name="state">Current state of the client after processing responses from the server.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage",
            "CA2201:DoNotRaiseReservedExceptionTypes",
            Justification = "Necessary exception")]
        public void SelectMechanism(TDNEGOState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            if(NegState.Completed == state.NegInfo.NegotiationState)
            {
                throw new InvalidOperationException("SelectMechanism: NegotiationState should not be Completed");
            }

            // Since exceptions are the only way to notify the DAL, make sure to output helpful messages.
            if (state.MechInfo.Count < 1)
            {
                throw new InvalidOperationException("SelectMechanism: The list of negotiated mechanisms is empty");
            }

            // Server selected mechanism.
            if(NegState.Completed == state.NegInfo.NegotiationStateFromPeer)
            {
                if(null == state.NegInfo.SelectedMechOid)
                {
                    throw new InvalidOperationException("SelectMechanism: SelectedMechOid is null");
                }
                // The server's choice must match one of the client's own mechanisms and must
                // already have established its context.
                TDNEGOMechInfo serverSelectedMechInfo = state.GetMechanism(state.NegInfo.SelectedMechOid);
                if (null == serverSelectedMechInfo)
                {
                    throw new InvalidOperationException("SelectMechanism: Could not find selected mechanism");
                }

                if(serverSelectedMechInfo.IsCtxEstablished)
                {
                    state.NegInfo.NegotiationState = NegState.Completed;
                    NegotiationLog.NegotiationLogEntry("SelectMechanism: Negotiation State set to Completed due to Server selection",
                        state);

                    NegotiationLog.NegotiationLogEntry("SelectMechanism: A mechanism has been selected by the Server", state, serverSelectedMechInfo);
                }
                else
                {
                    NegotiationLog.NegotiationLogEntry("SelectMechanism: Server selected mechanism that was not ready", state, serverSelectedMechInfo);
                    throw new InvalidOperationException("SelectMechanism: Server selected mechanism that was not ready");
                }

                return;
            }

            // Check to see if there are any mechanisms available

            // Check to see if there are any mechanisms currently selected.
            // The client should not have any selected yet.
            // There are some condtions in which the server can send back a selected 
            // mechanism and it gets to Completed immediately.
            // But the client can't be complete until it receives the response to that selection.
            bool isAvailable = false;
            // Any mechanism already in Selected means the state is inconsistent, because only this
            // method selects on the client.
            foreach (TDNEGOMechInfo mechInfo in state.MechInfo)
            {
                if(MechState.Selected == mechInfo.MechanismState)
                {
                    NegotiationLog.NegotiationLogEntry("SelectMechanism: Client should not have a selected mechanism");
                    throw new InvalidOperationException("SelectMechanism: Client should not have a selected mechanism");
                }
                if(MechState.Available == mechInfo.MechanismState)
                {
                    isAvailable = true;
                }
            }

            if(!isAvailable)
            {
                // The state is set to Reject before throwing, so callers can see the outcome
                // afterwards.
                state.NegInfo.NegotiationState = NegState.Reject;
                NegotiationLog.NegotiationLogEntry("SelectMechanism: No mechanisms are available");
                throw new InvalidOperationException("SelectMechanism: No mechanisms are available");
            }


            // Base selection off of policy for priority.
            if (state.NegInfo.IsPolicyApplied)
            {
                // Find the first one without an error in the list of mechinfos that is in the available state.
                foreach (TDNEGOMechInfo mechInfo in state.MechInfo)
                {
                    if (MechState.Available == mechInfo.MechanismState)
                    {
                        // The first Available mechanism in list order decides. If it has no
                        // context yet, selection waits instead of skipping to a lower-ranked one.
                        if(!mechInfo.IsCtxEstablished)
                        {
                            break;
                        }

                        // Select this one.
                        UpdateState(mechInfo, MechState.Selected, MechReason.DueToRank,
                            0, 0,
                            null,
                            mechInfo.OidName + ": Has been selected due to rank (SelectMechanism)");
                        state.NegInfo.NegotiationState = NegState.Completed;
                        state.NegInfo.SelectedMechOid = mechInfo.MechOid;
                        NegotiationLog.NegotiationLogEntry("SelectMechanism: A mechanism has been selected", state, mechInfo);

                        // Reject the remaining mechanisms.
                        foreach (TDNEGOMechInfo subMechInfo in state.MechInfo)
                        {
                            // The chosen mechanism is already Selected, so only the others match
                            // here.
                            if(MechState.Available == subMechInfo.MechanismState)
                            {
                                UpdateState(subMechInfo, MechState.Rejected, MechReason.DueToRank,
                                    0, 0,
                                    null,
                                    subMechInfo.OidName + ": Has been rejected due to rank (SelectMechanism)");
                                NegotiationLog.NegotiationLogEntry("SelectMechanism: A mechanism has been rejected due to rank", state, subMechInfo);

                                // Release memory.
                                if (subMechInfo.MechSession != null)
                                {
                                    subMechInfo.MechSession.Dispose();
                                    subMechInfo.MechSession = null;
                                }
                            }
                        }


                        break; //kick out of this foreach loop
                    }
                }

            }

        }

        #endregion Public Methods
        #region Utilities

        /// <summary>
        /// Method for modifying the Client State with negotiation information from the server.
        /// </summary>
        /// <param name="negMechlist">Negotiation mechanisms section of the negotiation response token from the server.</param>
        private void UpdateState(TDNEGONegMechList negMechlist)
        {
            if (null == negMechlist)
            {
                throw new ArgumentNullException("negMechlist");
            }

            try
            {
                // Modify state according to mech list.
                foreach (TDNEGONegMech negMech in negMechlist.NegMechs)
                {
                    UpdateState(negMech);
                }
            }
            catch (Exception exc)
            {
                throw new ArgumentException("Error in UpdateState(TDNEGONegMechList negMechlist)!" + exc.Message);
            }
        }

        /// <summary>
        /// Method for modifying the Client State with negotiation information from a mechanism in a TDNEGONegToken.
        /// </summary>
        /// <param name="negMech">Negotiation mechanism section of the server's negotiation response token.</param>
        private void UpdateState(TDNEGONegMech negMech)
        {
            if (null == negMech)
            {
                throw new ArgumentNullException("negMech");
            }

            bool found = false;
            // Loop through all of the client mechanisms to match up the ones from the server.
            try
            {
                foreach (TDNEGOMechInfo mechInfo in ClientState.MechInfo)
                {
                    // If this is the matching mechanism entry, update the state.
                    if (string.Equals(mechInfo.MechOid, negMech.MechanismType.Value))
                    {
                        found = true;

                        // NOTE:  Check to see if the new state is different than the client has recorded.
                        // This is reqi-1027 where the client only wants the transition from Available to Rejected or Selected. (Saves cycles).
                        if (MechState.Available == mechInfo.MechanismState && (long)MechState.Available != negMech.MechanismState.Value)
                        {
                            UpdateState(mechInfo,
                                        negMech.MechanismState.MechState,
                                        negMech.MechanismReason != null ? negMech.MechanismReason.MechReason : mechInfo.MechanismReason,
                                        negMech.MajorStatus != null ? negMech.MajorStatus.Value : mechInfo.GssMajorStatus,
                                        negMech.MinorStatus != null ? negMech.MinorStatus.Value : mechInfo.GssMinorStatus,
                                        negMech.MinorStatusText != null ? negMech.MinorStatusText.GetContentAsString() : mechInfo.GssMinorStatusText,
                                        "Mechanism state has been changed.");

                            mechInfo.IsMechStateChanged = true;
                        }

                        // If there is a mech token stash it here.
                        if (negMech.MechToken != null)
                        {
                            // The token bytes are copied so the input does not alias the parsed
                            // response buffer.
                            byte[] tempToken = new byte[negMech.MechToken.Data.Length];
                            negMech.MechToken.Data.CopyTo(tempToken, 0);
                            mechInfo.InputToken = tempToken;
                        }

                        // If the ssoAuthId is present, stash it here.
                        if (negMech.SsoAuthId != null)
                        {
                            mechInfo.SsoAuthenticationId = negMech.SsoAuthId.GetContentAsString();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new ArgumentException("Error in UpdateState(TDNEGONegMech negMech)!" + exc.Message);
            }
        }

        /// <summary>
        /// Check if the exception is a mechanism exception.
        /// </summary>
        /// <param name="exception">Exception to be checked</param>
        /// <returns>True if the exception is a mechanism exception, false otherwise</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "It does not seem reasonable to define one exception per type of mechanism exception")]
        private static bool IsMechanismException(Exception exception)
        {
            // ArgumentException also covers ArgumentNullException and ArgumentOutOfRangeException,
            // because they derive from it.
            if ((exception is PridevikException) ||
                (exception is ArgumentNullException) ||
                (exception is InvalidOperationException) ||
                (exception is ArgumentOutOfRangeException) ||
                (exception is ArgumentException) ||
                (exception is System.ObjectDisposedException) ||
                (exception is NullReferenceException) ||
                (exception is IndexOutOfRangeException) ||
                (exception is AggregateException))
                {
                    return true;
                }

            return false;
        }
        #endregion Utilities
    }
}
