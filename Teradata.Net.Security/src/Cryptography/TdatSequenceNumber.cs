/*
 * Holds the two per-session counters that QopContext reads and advances: the number stamped on the
 * next outgoing token and the number expected on the next incoming one.
 */
using System;
namespace Teradata.Net.Security.Cryptography
{
    /// <summary>
    /// This class encapsulates a member sequence number.
    /// </summary>
    public class TdatSequenceNumber
    {
        #region Member Variables
        private ulong _MySequenceNumber;
        private ulong _PeerSequenceNumber;
        #endregion Member Variables

        #region Constructors
        /// <summary>
        /// Both counters start at 1, so the first token sent carries 1 and the first token received
        /// is expected to carry 1.
        /// </summary>
        public TdatSequenceNumber()
        {
            _MySequenceNumber = 1u;
            _PeerSequenceNumber = 1u;
        }
        #endregion Constructors

        #region Class Properties
        /// <summary>
        /// <c>MySequenceNumber</c>
        /// </summary>
        [CLSCompliant(false)]
        public ulong MySequenceNumber
        {
            get { return _MySequenceNumber; }
            set { _MySequenceNumber = value; }
        }
        /// <summary>
        /// <c>PeerSequenceNumber</c>
        /// </summary>
        [CLSCompliant(false)]
        public ulong PeerSequenceNumber
        {
            get { return _PeerSequenceNumber; }
            set { _PeerSequenceNumber = value; }
        }

        #endregion
    }
}
