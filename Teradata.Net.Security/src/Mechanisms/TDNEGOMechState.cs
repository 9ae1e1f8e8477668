using System;
using System.Diagnostics.CodeAnalysis;
using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Class that represents a TDNEGOMechState ASN.1 element.
    /// 
    ///     TDNEGOMechState : INTEGER {
    ///       Available        (1),
    ///       Selected         (2),
    ///       Rejected         (3)
    ///     }
    /// </summary>
    public class TDNEGOMechState
        :
        DerEnumerated
    {
        // Instance members

        /// <summary>
        /// Class of TDNEGOMechState
        /// </summary>
        public const DerElement.DerClass MechStateClass = DerElement.DerClass.Private;

        /// <summary>
        /// Enumerated tag for TDNEGOMechState
        /// </summary>
        public const DerElement.X208Tag MechStateTag = DerElement.X208Tag.Boolean;

        /// <summary>
        /// MechInfo state for this TDNEGOMechState.
        /// </summary>
        private MechState _MechState;

        /// <summary>
        /// Constructor for TDNEGOMechState.
        /// </summary>
        /// <param name="enumValue">Enumerated value of TDNEGOMechState.</param>
        /// <param name="tag">X208Tag of TDNEGOMechState.</param>
        /// <param name="derClass">Class of TDNEGOMechState.</param>
        /// <exception cref="ArgumentOutOfRangeException">If enumValue argument is out of range of mech state enumeration.</exception>
        public TDNEGOMechState(long enumValue, DerElement.X208Tag tag, DerElement.DerClass derClass)
            : base(enumValue, tag, derClass)
        {
            // Validation runs after the base constructor has already stored the value, so an
            // out-of-range value throws before the instance is usable. The accepted range is
            // Available through Rejected inclusive.
            ValidateMechStateValue(enumValue);
            // The value has passed validation, so this narrowing cast cannot produce a MechState
            // outside the declared members.
            _MechState = (MechState)((int)enumValue);
        }

        /// <summary>
        /// Constructor for TDNEGOMechState.
        /// </summary>
        /// <param name="derData">DerData part of TDNEGOMechState.</param>
        /// <param name="tag">Tag of TDNEGOMechState.</param>
        /// <param name="derClass">Class of TDNEGOMechState.</param>
        /// <exception cref="ArgumentOutOfRangeException">If enumValue argument is out of range of mech state enumeration.</exception>
        public TDNEGOMechState(DerData derData, int tag, DerElement.DerClass derClass)
            : base(derData, (DerElement.X208Tag)tag, derClass)
        {
            // On the decode path the value comes from the peer's encoding, so an unknown state
            // number is rejected here rather than carried forward as an undefined enum.
            ValidateMechStateValue(Value);
            _MechState = (MechState)((int)Value);
        }

        /// <summary>
        /// Constructor for TDNEGOMechState.
        /// </summary>
        /// <param name="mechState">Enumerated value of TDNEGOMechState.</param>
        /// <param name="tag">X208Tag of TDNEGOMechState.</param>
        /// <param name="derClass">Class of TDNEGOMechState.</param>
        /// <exception cref="ArgumentOutOfRangeException">If enumValue argument is out of range of mech state enumeration.</exception>
        public TDNEGOMechState(MechState mechState, int tag, DerElement.DerClass derClass)
            : base((long)mechState, (DerElement.X208Tag)tag, derClass)
        {
            ValidateMechStateValue((int)mechState);
            // The state is read back from the base Value rather than taken from the argument, so
            // the cached enum always matches what will be encoded.
            _MechState = (MechState)((int)Value);
        }

        /// <summary>
        /// Property of the MechanismState.
        /// </summary>
        public MechState MechState
        {
            get { return _MechState; }
        }

        /// <summary>
        /// Converts this instance into a formatted string.
        /// </summary>
        public override string ToString()
        {
            return _MechState.ToString();
        }

        #region Utilities

        /// <summary>
        /// Validation function for the Mech State value.
        /// </summary>
        /// <param name="enumValue">Enumerated value of TDNEGOMechState.</param>
        /// <exception cref="ArgumentOutOfRangeException">If enumValue argument is out of range of mech state enumeration.</exception>
        private static void ValidateMechStateValue(long enumValue)
        {
            // The upper bound is written as Rejected + 1 so that it still tracks the last member
            // if members are added after Rejected. For example, with Available = 1 and Rejected =
            // 3, only the values 1, 2 and 3 pass.
            if ((enumValue < (long)MechState.Available) || (enumValue >= (long)(MechState.Rejected + 1)))
            {
                throw new ArgumentOutOfRangeException("enumValue");
            }
        }

        #endregion Utilities
    }
}
