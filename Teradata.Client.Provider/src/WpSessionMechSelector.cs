using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

using Teradata.Client.Provider;
using Teradata.Net.Security;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Encapsulate mechanism information
    /// </summary>
    internal sealed class WpMech
    {
        /// <summary>
        /// Pridevik mechanism for this mech
        /// </summary>
        public PridevikMechanism PridevikMechanism { get; set; }

        /// <summary>
        /// Does the server support CI Bypass
        /// </summary>
        public bool CIBypassSupportedByServer { get; set; }

        /// <summary>
        /// Does the client support CI Bypass
        /// </summary>
        public bool CIBypassSupportedByClient => PridevikMechanism.CIBypassSupported;

        /// <summary>
        /// Returns true if this mech is safe to use in FIPS mode
        /// </summary>
        public bool CanUseInFipsMode => this.CanRequestCIBypass ||
                                        string.Equals(this.Name, "SPNEGO", StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Returns true if CI bypass can be requested
        /// </summary>
        public bool CanRequestCIBypass => this.CIBypassSupportedByServer && this.CIBypassSupportedByClient;

        /// <summary>
        /// Name of the mech
        /// </summary>
        public string Name => this.PridevikMechanism.Name;

        /// <summary>
        /// Does the mech support negotiation
        /// </summary>
        public bool NegotiationSupported => PridevikMechanism.NegotiationSupported;

        /// <summary>
        /// Does the mech support authentication
        /// </summary>
        public bool AuthenticationSupported => PridevikMechanism.AuthenticationSupported;

        public PridevikOid Oid => PridevikMechanism.Oid;
    }

    /// <summary>
    /// Represent functionality needed to negotiate Pridevik mechanism
    /// </summary>
    internal abstract class WpMechSelector
    {
        /// <summary>
        /// Mechanism names of the TD 5.1 logon methods; the names ending in C are the client-style
        /// Windows mechanisms the older names map to. MECH_TD1 is the TD mechanism the security
        /// library configures (AuthTeradata), which the old "td2" name maps to.
        /// </summary>
        protected const string MECH_TD1 = "TD2";
        protected const string MECH_TD2 = "TD2";
        protected const string MECH_NTLM = "NTLM";
        protected const string MECH_NTLMC = "NTLMC";
        protected const string MECH_KRB5 = "KRB5";
        protected const string MECH_KRB5C = "KRB5C";

        /// <summary>
        /// Given a mechanism name or an indicator that the caller requests sso or SPNEGO,
        /// this methods selects the mechanism to use. Throws if the mech won't work
        /// </summary>
        /// <param name="mechanismName">the mech name or null</param>
        /// <param name="integratedSecurity">true if the caller wants integrated security</param>
        /// <param name="negotiationSupported">true if the client supports negotiation</param>
        public WpMech GetMechanism(string mechanismName, bool integratedSecurity, bool negotiationSupported)
        {
            WpMech wpMech = new WpMech();
            if (mechanismName != null)
            {
                // Throws when the name is unknown to Pridevik. A named mechanism never falls back to
                // the defaults.
                wpMech.PridevikMechanism = GetMechByName(mechanismName);
                ValidateServerSupport(wpMech);
            }
            else if (integratedSecurity)
            {
                wpMech = GetIntegratedSecurityMechanism();
            }
            else
            {
                if (negotiationSupported)
                {
                    wpMech.PridevikMechanism = GetClientDefaultNegotiating();
                    if (wpMech.PridevikMechanism != null)
                    {
                        ValidateServerSupport(wpMech);
                    }
                    else
                    {
                        // The server default is taken as reported and is not validated against the
                        // server list. It may carry a null mechanism, which the check below then
                        // handles.
                        wpMech = GetServerDefaultNegotiating();
                    }
                }

                // This is reached when negotiation is off, or when neither the client nor the
                // server names a negotiating default. In that case the plain defaults are tried.
                if (wpMech.PridevikMechanism == null)
                {
                    wpMech.PridevikMechanism = GetClientDefault();
                    if (wpMech.PridevikMechanism != null)
                    {
                        ValidateServerSupport(wpMech);
                    }
                    else
                    {
                        // GetServerDefault throws rather than return a null mechanism, so the
                        // Enabled check below always has a mechanism on this path.
                        wpMech = GetServerDefault();
                    }
                }
            }

            // Every path lands here, including SSO and server defaults. A mechanism that is
            // supported but disabled is still rejected.
            if (!wpMech.PridevikMechanism.Enabled)
            {
                string[] errmsgParms = { wpMech.PridevikMechanism.Name };
                throw UtlTrace.TraceException(new TdException("WpSessionMechErrNotEnabled", errmsgParms));
            }

            return wpMech;
        }

        /// <summary>
        /// return the current mechanism code
        /// </summary>
        public abstract WpAuthMethodTypes GetMechCode();

        #region Abstract protected methods

        protected abstract PridevikMechanism GetMechByName(string mechanismName);
        protected abstract PridevikMechanism GetClientDefault();
        protected abstract WpMech GetServerDefault();
        protected abstract PridevikMechanism GetClientDefaultNegotiating();
        protected abstract WpMech GetServerDefaultNegotiating();
        protected abstract WpMech GetIntegratedSecurityMechanism();
        protected abstract bool IsSupportedOnServer(WpMech wpMech);

        #endregion

        #region protected methods

        /// <summary>
        /// Each of these wrappers rethrows any Pridevik failure as a TdException tagged
        /// ErrorSource.Pridevik, so callers see a single error type.
        /// </summary>
        protected static PridevikMechanism GetPridevikMechanism(PridevikOid mechansismOid)
        {
            try
            {
                return PridevikManager.GetMechanism(mechansismOid);
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new TdException(ErrorSource.Pridevik, e, "WpSessionPridevikError"));
            }
        }

        protected static PridevikMechanism GetPridevikMechanism(string mechanismName)
        {
            try
            {
                return PridevikManager.GetMechanism(mechanismName);
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new TdException(ErrorSource.Pridevik, e, "WpSessionPridevikError"));
            }
        }

        protected static PridevikMechanism GetDefaultPridevikMechanism()
        {
            try
            {
                return PridevikManager.DefaultMechanism;
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new TdException(ErrorSource.Pridevik, e, "WpSessionPridevikError"));
            }
        }

        protected static PridevikMechanism GetDefaultNegotiatingPridevikMechanism()
        {
            try
            {
                return PridevikManager.DefaultNegotiatingMechanism;
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new TdException(ErrorSource.Pridevik, e, "WpSessionPridevikError"));
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Also copies the server's CI bypass flag onto the mech through IsSupportedOnServer.
        /// </summary>
        private void ValidateServerSupport(WpMech wpMech)
        {
            if (!IsSupportedOnServer(wpMech))
            {
                string[] errmsgParms = { wpMech.Name };
                throw UtlTrace.TraceException(new TdException("WpSessionMechErrServer", errmsgParms));
            }
        }

        #endregion
    }

    internal class WpMechSelector_TD60 : WpMechSelector
    {
        #region Constructor

        public WpMechSelector_TD60(List<PclAuthMechanism> dbsMechs)
        {
            _dbsMechs = dbsMechs;
        }

        #endregion

        public override WpAuthMethodTypes GetMechCode() => WpAuthMethodTypes.AuthNotSpecified;

        protected override PridevikMechanism GetMechByName(string mechanismName)
        {
            PridevikMechanism mech = GetPridevikMechanism(mechanismName);
            if (mech == null)
            {
                // The trailing blanks are dropped only from the name shown in the message. The
                // lookup itself used the name as given.
                string[] errmsgParms = { mechanismName.TrimEnd() };
                throw UtlTrace.TraceException(new TdException("WpSessionMechErrNotFound", errmsgParms));
            }

            return mech;
        }

        protected override PridevikMechanism GetClientDefault() => GetDefaultPridevikMechanism();

        protected override WpMech GetServerDefault()
        {
            WpMech wpMech = new WpMech();

            // Only the first entry flagged DefaultMech is used. If none is flagged, the error
            // below is raised.
            foreach (PclAuthMechanism al in _dbsMechs)
            {
                if (al.DefaultMech)
                {
                    PridevikOid oid = new PridevikOid(al.MechOid);
                    wpMech.PridevikMechanism = GetPridevikMechanism(oid);
                    wpMech.CIBypassSupportedByServer = al.CIBypassSupported;
                    break;
                }
            }

            if (wpMech.PridevikMechanism == null)
            {
                throw UtlTrace.TraceException(new TdException("WpSessionMechErrDefaultErr"));
            }

            return wpMech;
        }

        protected override PridevikMechanism GetClientDefaultNegotiating() => GetDefaultNegotiatingPridevikMechanism();

        protected override WpMech GetServerDefaultNegotiating()
        {
            WpMech wpMech = new WpMech();

            foreach (PclAuthMechanism al in _dbsMechs)
            {
                if (al.DefaultNegoMech)
                {
                    PridevikOid oid = new PridevikOid(al.MechOid);
                    wpMech.PridevikMechanism = GetPridevikMechanism(oid);
                    wpMech.CIBypassSupportedByServer = al.CIBypassSupported;
                    break;
                }
            }

            // Unlike GetServerDefault, a missing negotiating default is not an error. The returned
            // WpMech has a null mechanism so the caller can fall back.
            return wpMech;
        }

        protected override WpMech GetIntegratedSecurityMechanism()
        {
            // An empty list means no SSO mechanism is known on the client. That is reported apart
            // from the case where none of them is supported by the server.
            if (_ssoMechs.Count == 0)
            {
                throw UtlTrace.TraceException(new TdException("WpSessionMechSsoNotFound"));
            }

            // Walk the keys from highest to lowest ranking. The first SSO mechanism the server
            // also lists is used. Because every candidate is tried, a lower-ranked mechanism the
            // server supports still wins over a higher-ranked one it does not.
            for (int i = _ssoMechs.Keys.Count - 1; i >= 0; i--)
            {
                int key = _ssoMechs.Keys[i];
                // IsSupportedOnServer fills in CIBypassSupportedByServer on the returned instance,
                // so a fresh WpMech is built for each candidate.
                WpMech wpMech = new WpMech() { PridevikMechanism = _ssoMechs[key], };
                if (IsSupportedOnServer(wpMech))
                {
                    return wpMech;
                }
            }

            throw UtlTrace.TraceException(new TdException("WpSessionMechSsoServerNotFound"));
        }

        protected override bool IsSupportedOnServer(WpMech wpMech)
        {
            foreach (PclAuthMechanism serverMech in _dbsMechs)
            {
                PridevikOid serverOid = new PridevikOid(serverMech.MechOid);
                // A match also records the server's CI bypass flag on the caller's WpMech, so
                // CanRequestCIBypass depends on this call having run.
                if (wpMech.PridevikMechanism.Oid.Equals(serverOid))
                {
                    // Save off information given by pclauth about whether the server supports ci bypass and return
                    wpMech.CIBypassSupportedByServer = serverMech.CIBypassSupported;
                    return true;
                }
            }

            return false;
        }

        #region private methods

        /// <summary>
        /// Builds a sorted list of all SSO mechanisms
        /// </summary>
        private static SortedList<int,PridevikMechanism> GetSsoMechanisms()
        {
            SortedList<int,PridevikMechanism> ssoMechs = new SortedList<int, PridevikMechanism>();
            try
            {
                foreach (PridevikOid oid in PridevikManager.MechanismOids)
                {
                    PridevikMechanism mech = PridevikManager.GetMechanism(oid);
                    // Comparing to true keeps a null mechanism out of the list as well as one
                    // without SSO support.
                    if (mech?.SingleSignOnSupported == true)
                    {
                        // SortedList.Add throws on a duplicate key. Two SSO mechanisms with the
                        // same Ranking would fail here and be rethrown as a Pridevik error.
                        ssoMechs.Add(mech.Ranking, mech);
                    }
                }
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new TdException(ErrorSource.Pridevik, e, "WpSessionPridevikError"));
            }
            return ssoMechs;
        }

        #endregion


        #region private variables

        /// <summary>
        /// List of mechanisms supported by the server
        /// </summary>
        private readonly List<PclAuthMechanism> _dbsMechs;
        
        /// <summary>
        /// SSO mechanisms that we know about, sorted by rank
        /// </summary>
        private static readonly SortedList<int,PridevikMechanism> _ssoMechs = GetSsoMechanisms();

        #endregion
    }

    internal class WpAsyncReceiveState
    {
        /// <summary>
        /// Callers can force this flag to true. Otherwise it is true whenever the code runs on a
        /// thread other than the one that built the state.
        /// </summary>
        private bool _postedToAnotherThread = false;
        private readonly int _initialThreadId;

        public WpAsyncReceiveState(TdAsyncResult asyncResult, Buffer buffer)
        {
            AsyncResult = asyncResult;
            Buffer = buffer;
            _initialThreadId = Environment.CurrentManagedThreadId;
        }

        public TdAsyncResult AsyncResult { get; private set; }
        public Buffer Buffer { get; set; }

        public bool PostedToAnotherThread {
            get => this._postedToAnotherThread || this._initialThreadId != Environment.CurrentManagedThreadId;
            set => this._postedToAnotherThread = value;
        }
    }

    // 
    // This class represents details about a client's end point when connected to the data warehouse
    //
    internal struct IPTransportInfo
    {
        private string _remoteIPAddress;
        private string _localIPAddress;
        private int _localPortNumber;
        private int _remotePortNumber;
        private string _copSuffixedHostName;
        private string _primaryHostNameOrIpAddress;
        private string _dbcName;
        private int _gatewayPort;
        private System.Security.Authentication.SslProtocols _sslProtocol;

        //
        //This method will return a string of the Remote IP Address and Remote Port or if maxChar is greater than the length of those, the Gateway Port for the database that a client is connected to.
        //
        public string ConnectInfo(int maxChars)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpTcpTransport),
                                               "public String ConnectInfo(Int32 maxChars)", 0,
                                               "maxChars={0}", maxChars);
            string retval = this._remoteIPAddress + ":" + this._remotePortNumber;
            string dbcName = DBCName;
            // When the address:port text exactly fits maxChars, it is returned unchanged.
            if (retval.Length != maxChars)
            {
                // Need to optimize for the caller's buffer length
                if (retval.Length > maxChars)
                {
                    // When the address and port do not fit, only ":" plus the gateway port is
                    // kept. For example, gateway 1025 gives ":1025".
                    retval = $":{GatewayPortNumber}";
                }

                IPAddress ip;
                // When DBCName is an IP literal, the primary host name or address is shown in its
                // place.
                if (IPAddress.TryParse(dbcName, out ip))
                {
                    dbcName = PrimaryHostNameOrIpAddress;
                }

                // One character is kept back for the ":" separator. For example, maxChars 20 with
                // ":1025" (5 characters) leaves 14 for the name.
                int clippedNameLen = maxChars - retval.Length - 1;

                // The name is dropped when there is no room or no name. Otherwise it is cut to the
                // space left and put before the address.
                retval = (clippedNameLen <= 0) || string.IsNullOrEmpty(dbcName) ? retval :
                         dbcName.Length <= clippedNameLen ? dbcName + ":" + retval : dbcName.Remove(clippedNameLen) + ":" + retval;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpTcpTransport),
                                                "public String ConnectInfo(Int32 maxChars)", 0,
                                                "RETURN_VALUE={0}", retval);
            return retval;
        }

        /// <summary>
        /// Test event data for testing connectivity.
        /// </summary>
        private string IPTransportTestEventData()
        {
            var eventData = new System.Text.StringBuilder(LocalIPAddress);
            var slash = "/";
            eventData.Append(slash);
            eventData.Append(LocalPortNumber);
            eventData.Append(slash);
            eventData.Append(RemoteIPAddress);
            eventData.Append(slash);
            eventData.Append(RemotePortNumber);
            eventData.Append(slash);
            eventData.Append(CopSuffixedHostName);
            return eventData.ToString();
        }

        public string RemoteIPAddress { get { return _remoteIPAddress; } set { _remoteIPAddress = value; } }
        public string LocalIPAddress { get { return _localIPAddress; } set { _localIPAddress = value; } }
        public int RemotePortNumber { get { return _remotePortNumber; } set { _remotePortNumber = value; } }
        public int LocalPortNumber { get { return _localPortNumber; } set { _localPortNumber = value; } }
        public string CopSuffixedHostName { get { return _copSuffixedHostName; } set { _copSuffixedHostName = value; } }
        public string PrimaryHostNameOrIpAddress { get { return _primaryHostNameOrIpAddress; } set { _primaryHostNameOrIpAddress = value; } }
        public string DBCName { get { return _dbcName; } set { _dbcName = value; } }
        public int GatewayPortNumber { get { return _gatewayPort; } set { _gatewayPort = value; } }
        public System.Security.Authentication.SslProtocols SslProtocol { get { return _sslProtocol; } set { _sslProtocol = value; } }
    }

    /// <summary>
    /// Implements rudimentary transport factory services
    /// </summary>
    internal class WpTransportFactory
    {
        /// <summary>
        /// Gets a transport based on the connection string
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="useTls">Use TLS or not</param>
        /// <param name="proxyFactory">Proxy factory for calls needed to get information about the proxy configuration</param>
        public static IWpTransport GetTransport(UtlConnectionString connectionString, bool? useTls, ProxyFactory proxyFactory)
        {
            return new WpTcpTransport(connectionString, useTls, proxyFactory);
        }
    }
}
