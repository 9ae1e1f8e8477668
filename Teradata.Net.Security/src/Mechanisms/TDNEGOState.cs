using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Security.Permissions;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Class definition for the state information used by the TDNEGO mechanism.
    /// </summary>
    public class TDNEGOState
    {
        #region

        // An instance of the TDNEGONegInfo class for the NegInfo element in the TDNEGO mechanism state
        private TDNEGONegInfo _NegInfo;

        // An instance of the TDNEGOMechInfo class for the MechInfo element in the TDNEGO mechanism state
        private List<TDNEGOMechInfo> _MechInfo;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for the TDNEGOState object
        /// </summary>
        public TDNEGOState()
        {
            // Both members exist from construction, so callers never see a null NegInfo or
            // MechInfo.
            this.NegInfo = new TDNEGONegInfo();
            this.MechInfo = new List<TDNEGOMechInfo>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Property to retrieve the TDNEGONegInfo instance
        /// </summary>
        public TDNEGONegInfo NegInfo
        {
            get { return this._NegInfo; }
            private set { this._NegInfo = value; }
        }

        /// <summary>
        /// Property to retrieve the TDNEGOMechInfo instance
        /// </summary>
        public List<TDNEGOMechInfo> MechInfo
        {
            get { return this._MechInfo; }
            private set { this._MechInfo = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Method to add information about a specific authentication mechanism and create an instance
        /// for TDNEGOMechInfo that is returned.
        /// </summary>
        /// <param name="oid">Authentication mechanism object ID</param>
        /// <param name="oidName">Authentication mechanism object name</param>
        /// <returns>An instance of TDNEGOMechInfo object</returns>
        public TDNEGOMechInfo AddMechanism(String oid, String oidName)
        {
            if (oid == null)
            {
                throw new ArgumentNullException("oid");
            }
            // Duplicate OIDs are not added. Null is returned instead, so callers must check before
            // using the result.
            if (this.GetMechanism(oid) != null)  // For the first NegTokenInit, there is only one set of MechInfo from trees
            {                                    // It should not hit here at the beginning of the first NegTokenInit being sent.
                // Mechanism is already in the mechanism information
                return null;
            }
            TDNEGOMechInfo mechsInfo = new TDNEGOMechInfo(oid, oidName);
            this.MechInfo.Add(mechsInfo);
            return mechsInfo;
        }

        /// <summary>
        /// Find an Mechanism in the Mechanism List for negotiation.
        /// </summary>
        /// <param name="oid">The oid to find.</param>
        /// <returns>A TDNEGOMechInfo object or null if not found.</returns>
        /// 
        public TDNEGOMechInfo GetMechanism(String oid)
        {
            if (oid == null)
            {
                // A null OID matches nothing. Callers may pass an unset SelectedMechOid without a
                // separate check.
                return null;
            }
            foreach (TDNEGOMechInfo mechInfo in this.MechInfo)
            {
                // OIDs are compared as exact, case-sensitive strings, and the first match in list
                // order is returned.
                if (oid == mechInfo.MechOid)
                {
                    return mechInfo;
                }
            }
            return null;
        }
        #endregion
    }
}
