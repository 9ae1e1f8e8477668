/*
 * Reads the negotiation state from a DER element as an enumerated value. The constructor accepts
 * only a universal, primitive Enumerated element whose value is 0 to 3 and throws otherwise. Value
 * exposes that number as the State enum.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using Teradata.Net.Security.Cryptography;
using Teradata.Net.Security.DerEncoding;


namespace Teradata.Net.Security.Mechanisms
{
    class SPNEGOState : DerEnumerated
    {

        internal enum State : int
        {
            AcceptComplete = 0,
            AcceptIncomplete = 1,
            Reject = 2,
            RequestMIC = 3
        }

        internal SPNEGOState(DerElement element)
            : base(element.Data)
        {
            if (element.Tag != (int)DerElement.X208Tag.Enumerated || element.IsConstructed || element.Class != DerElement.DerClass.Universal ||
                base.Value < 0 || base.Value > (int)State.RequestMIC)
                throw new ArgumentOutOfRangeException("element");
        }

        internal new State Value
        {
            get
            {
                // The constructor has already limited the value to 0 through 3, so the casts keep
                // it unchanged.
                return (State)(int)base.Value;
            }
        }

        public override String ToString()
        {
            return Value.ToString();
        }
    }
}
