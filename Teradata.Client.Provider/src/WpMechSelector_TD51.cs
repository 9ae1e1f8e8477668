namespace Teradata.Client.Provider {
    using System;
    using Teradata.Net.Security;
    /// <summary>
    /// TD 5.1 Edition.  Implements the capabilities required to drive "automatic"
    /// security mechanism selection and negotiation.
    /// </summary>
    internal class WpMechSelector_TD51 : WpMechSelector {
        /// <summary>
        /// The set of authentication methods that the server supports in Phase 1 of the
        /// handshake and then additionlly indicates the user intends to use in Phase 2,
        /// after the statement is validated as one of the authorized statements.
        /// </summary>
        private byte[] _authMethods;
        /// <summary>
        /// The mechanism last chosen, whose code GetMechCode returns.
        /// </summary>
        private PridevikMechanism _selectedMech;
        /// <summary>
        /// WpMechSelector_TD51 constructor
        /// </summary>
        /// <param name="authMethods">
        /// The set of authentication methods that the server supports in Phase 1 of the
        /// handshake and then additionlly indicates the user intends to use in Phase 2,
        /// after the statement is validated as one of the authorized statements.
        /// </param>
        public WpMechSelector_TD51(byte[] authMethods) {
            _authMethods = authMethods;
        }
        /// <summary>
        /// Given a security mechanism object related to a logon session, obtain the code
        /// for the associated security mechanism.
        /// </summary>
        /// <param name="mech">
        /// The combination of parameters that implements a logon mechanism.
        /// </param>
        /// <returns>
        /// The code for the selected mechanism from within the logon authorization table
        /// of the Teradata SQL Engine.
        /// </returns>
        public override WpAuthMethodTypes GetMechCode() {
            return _selectedMech == null ? WpAuthMethodTypes.AuthNotSpecified : GetMechCode(_selectedMech);
        }

        public WpAuthMethodTypes GetMechCode(PridevikMechanism mech) {
            WpAuthMethodTypes rc = WpAuthMethodTypes.AuthNotSpecified;
            // Names are trimmed of trailing blanks and compared ignoring case, so "TD2 " style
            // padded names still match.
            if (string.Compare(MECH_TD1, mech.Name.TrimEnd(), StringComparison.OrdinalIgnoreCase) == 0) {
                rc = WpAuthMethodTypes.AuthTeradata;
            }
            else if (string.Compare(MECH_NTLMC, mech.Name.TrimEnd(), StringComparison.OrdinalIgnoreCase) == 0) {
                rc = WpAuthMethodTypes.AuthWinNtlm;
            }
            else if (string.Compare(MECH_KRB5C, mech.Name.TrimEnd(), StringComparison.OrdinalIgnoreCase) == 0) {
                rc = WpAuthMethodTypes.AuthWinKerberos;
            }
            // Unrecognised names return AuthNotSpecified rather than throwing.
            return rc;
        }
 
        /// <summary>
        /// Check validity of the named security mechanism.  If valid, establish the
        /// associated Pridevik parameter object.
        /// </summary>
        /// <param name="mechanismName">
        /// Named mechanism to be validated and then mapped.
        /// </param>
        /// <returns>
        /// The combination of parameters that implements a logon mechanism.
        /// </returns>
        protected override PridevikMechanism GetMechByName(string mechanismName) {
            // Old names are mapped first so the lookup and the error text both use the current
            // name.
            string mechName = MapMechName(mechanismName);
            PridevikMechanism mech = GetPridevikMechanism(mechName);
            if (mech == null) {
                throw UtlTrace.TraceException(new TdException("WpSessionMechErrNotFound", mechName.TrimEnd()));
            }
            return mech;
        }
 
        /// <summary>
        /// Identify the client default mechanism.
        /// </summary>
        /// <returns>
        /// The client default mechanism.
        /// </returns>
        protected override PridevikMechanism GetClientDefault() {
            // A null default is passed through unchanged; callers must handle it.
            PridevikMechanism mech = GetDefaultPridevikMechanism();
            if (mech != null) {
                /* map windows mechanisms to client style */
                string newMechName = MapMechName(mech.Name);
                // Only a name that actually changed under mapping is looked up again; an unmapped
                // default is returned as is, trailing blanks included.
                if (string.Compare(newMechName, mech.Name.TrimEnd(), StringComparison.OrdinalIgnoreCase) != 0) {
                    PridevikMechanism tempMech = GetPridevikMechanism(newMechName);
                    if (tempMech == null) {
                        // The error reports both the configured default and the name it was mapped
                        // to.
                        throw UtlTrace.TraceException(new TdException("WpSessionMechErrMappedNotFound", mech.Name, newMechName));
                    }
                    mech = tempMech;
                }
            }
            return mech;
        }
 
        /// <summary>
        /// Identify the server default mechanism.
        /// </summary>
        /// <returns>
        /// The server default mechanism.
        /// </returns>
        protected override WpMech GetServerDefault() {
            // GetMechByName already throws when the mechanism is missing, so this null check is a
            // second guard for the same case.
            PridevikMechanism mech = GetMechByName(MECH_TD1);
            if (mech == null) {
                throw UtlTrace.TraceException(new TdException("WpSessionMechErrDefaultErr"));
            }
            _selectedMech = mech;
            return new WpMech { PridevikMechanism = mech };
        }
 
        /// <summary>
        /// Update Security mechanism for integrtaed Windows security.
        /// </summary>
        /// <returns>
        /// The security mechanism to use for integrated Windows security.
        /// </returns>
        protected override WpMech GetIntegratedSecurityMechanism() {
            PridevikMechanism mech = null;
            // The server's list order decides preference: the first listed method with a known,
            // enabled mechanism wins; later entries are not examined.
            foreach (byte meth in _authMethods) {
                /* Determine Windows-preferred mechanism */
                WpAuthMethodTypes srcMethod = (WpAuthMethodTypes)meth;
                // Negotiate is skipped because GetMechName has no mapping for it and would throw
                // on it.
                if (WpAuthMethodTypes.AuthWinNegotiate == srcMethod) {
                    continue;
                }
                // Any other code without a mapping, including AuthNotSpecified, throws here rather
                // than being skipped.
                string mechName = GetMechName(srcMethod);
                /* If this security mechanism can be permitted */
                if (((mech = GetPridevikMechanism(mechName)) != null) && mech.Enabled) {
                    break;
                }
            }
            // Only reached non-null when at least one listed method mapped to a known mechanism;
            // an empty list always throws.
            if (mech == null) {
                throw UtlTrace.TraceException(new TdException("WpSessionMechErrDefaultErr"));
            }
            _selectedMech = mech;
            return new WpMech { PridevikMechanism = mech };
        }

        /// <summary>
        /// TD 5.1 has no mechanism negotiation, so there is no negotiating default.
        /// </summary>
        protected override PridevikMechanism GetClientDefaultNegotiating() {
            return null;
        }

        protected override WpMech GetServerDefaultNegotiating() {
            return new WpMech();
        }

        protected override bool IsSupportedOnServer(WpMech wpMech) {
            PridevikMechanism mech = wpMech.PridevikMechanism;
            bool rc = false;
            // A name GetMechCode does not recognise yields AuthNotSpecified, which matches only if
            // the server list contains that code.
            WpAuthMethodTypes servMech = GetMechCode(mech);
            foreach (byte meth in _authMethods) {
                if (((WpAuthMethodTypes)meth) == servMech) {
                    rc = true;
                    _selectedMech = mech;
                    break;
                }
            }
            return rc;
        }
 
        /// <summary>
        /// If the name is the "td2" mechanism, map it to the new TD name, else map other Windows
        /// mechanism names to the new Windows names.
        /// </summary>
        /// <param name="mechName">
        /// The old name of the security mechanism
        /// </param>
        /// <returns>
        /// The new logon mechanism name to use, based on being mapped or not mapped.
        /// </returns>
        private static string MapMechName(string mechName) {
            // Names that match no old name are returned untouched, without trimming.
            string newMechName = mechName;
            /* convert old name to new name? */
            if (string.Compare(MECH_TD2, mechName.TrimEnd(), StringComparison.OrdinalIgnoreCase) == 0) {
                newMechName = MECH_TD1;
            }
            else if (string.Compare(MECH_NTLM, mechName.TrimEnd(), StringComparison.OrdinalIgnoreCase) == 0) {
                newMechName = MECH_NTLMC;
            }
            else if (string.Compare(MECH_KRB5, mechName.TrimEnd(), StringComparison.OrdinalIgnoreCase) == 0) {
                newMechName = MECH_KRB5C;
            }
            return newMechName;
        }
        private static string GetMechName(WpAuthMethodTypes mechCode) {
            string mechName = null;
            switch (mechCode) {
                case WpAuthMethodTypes.AuthTeradata:
                    // Returns the old Teradata name; GetPridevikMechanism must still resolve it,
                    // since no MapMechName step runs on this path.
                    mechName = MECH_TD2;
                    break;
                case WpAuthMethodTypes.AuthWinKerberos:
                    mechName = MECH_KRB5C;
                    break;
                case WpAuthMethodTypes.AuthWinNtlm:
                    mechName = MECH_NTLMC;
                    break;
                default:
                    // Only the three codes above have names; every other code is an error.
                    throw UtlTrace.TraceException(new TdException("WpSessionMechErrMechCode", mechCode));
            }
            return mechName;
        }
    }
}
