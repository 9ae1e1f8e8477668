using System;
using System.Diagnostics.CodeAnalysis;
using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Class that represents a TDNEGONegState ASN.1 element.
    /// 
    ///     TDNEGONegState : INTEGER { 
    ///              PartialAccept (1), 
    ///              Accept        (2), 
    ///              Reject        (3), 
    ///              RejectProtocol(4)
    ///     }
    /// </summary>
    public class TDNEGONegState
        :
        DerEnumerated
    {
        // Instance members

        /// <summary>
        /// Class of TDNEGONegotiationState
        /// </summary>
        public const DerElement.DerClass NegStateClass = DerElement.DerClass.Private;
        
        /// <summary>
        /// Enumerated tag for TDNEGONegState
        /// </summary>
        public const DerElement.X208Tag NegStateTag = DerElement.X208Tag.Boolean;
        
        /// <summary>
        /// Negotiation State for this TDNEGONegState.
        /// </summary>
        private NegState _NegState;
        
        /// <summary>
        /// Constructor for TDNEGONegState.
        /// </summary>
        /// <param name="enumValue">Enumerated value of TDNEGONegState.</param>
        /// <param name="tag">X208Tag of TDNEGONegState.</param>
        /// <param name="derClass">Class of TDNEGONegState.</param>
        /// <exception cref="ArgumentOutOfRangeException">If enumValue argument is out of range of negotiation state enumeration.</exception>
        public TDNEGONegState(long enumValue, DerElement.X208Tag tag, DerElement.DerClass derClass)
            : base(enumValue, tag, derClass)
        {
            ValidateNegStateValue(enumValue);
            _NegState = (NegState)((int)enumValue);
        }

        /// <summary>
        /// Constructor for TDNEGONegState.
        /// </summary>
        /// <param name="derData">DerData part of TDNEGONegState.</param>
        /// <param name="tag">Tag of TDNEGONegState.</param>
        /// <param name="derClass">Class of TDNEGONegState.</param>
        /// <exception cref="ArgumentOutOfRangeException">If enumValue argument is out of range of negotiation state enumeration.</exception>
        public TDNEGONegState(DerData derData, int tag, DerElement.DerClass derClass)
            : base(derData, (DerElement.X208Tag)tag, derClass)
        {
            // On decode, a negotiation state number from the peer outside 1 to 4 throws instead of
            // becoming an undefined enum.
            ValidateNegStateValue(Value);
            _NegState = (NegState)((int)Value);
        }

        /// <summary>
        /// Constructor for TDNEGONegState.
        /// </summary>
        /// <param name="negState">Enumerated value of TDNEGONegState.</param>
        /// <param name="tag">X208Tag of TDNEGONegState.</param>
        /// <param name="derClass">Class of TDNEGONegState.</param>
        /// <exception cref="ArgumentOutOfRangeException">If enumValue argument is out of range of negotiation state enumeration.</exception>
        public TDNEGONegState(NegState negState, int tag, DerElement.DerClass derClass)
            : base((long)negState, (DerElement.X208Tag)tag, derClass)
        {
            // The argument is validated after the base constructor has stored it, so the cached
            // NegState is read back from Value.
            ValidateNegStateValue((int)negState);
            _NegState = (NegState)((int)Value);
        }

        /// <summary>
        /// Property of the NegotiationState.
        /// </summary>
        public NegState NegState
        {
            get { return _NegState; }
        }

        /// <summary>
        /// Converts this instance into a formatted string.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override string ToString()
        {
            return _NegState.ToString();
        }

        #region Utilities

        /// <summary>
        /// Validation function for the negotiation state value.
        /// </summary>
        /// <param name="enumValue">Enumerated value of TDNEGONegState.</param>
        /// <exception cref="ArgumentOutOfRangeException">If enumValue argument is out of range of mech state enumeration.</exception>
        private static void ValidateNegStateValue(long enumValue)
        {
            // The accepted values are 1 to 4. Zero and negatives are rejected as well as anything
            // above RejectProtocol.
            if ((enumValue <= 0) || (enumValue >= 5))
            {
                throw new ArgumentOutOfRangeException("enumValue");
            }
        }
        #endregion Utilities
    }
}
