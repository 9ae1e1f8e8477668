/*
 * Exposes the mechanism registry as static members, forwarding every call to the Manager member
 * and adding only a null check for GetSession.
 */
using System;
using System.Collections.ObjectModel;
using Teradata.Net.Security.Mechanisms;
using Teradata.Net.Security.DerEncoding;
namespace Teradata.Net.Security
{
    public sealed class PridevikManager
    {
        /// <summary>
        /// The private constructor keeps callers from creating instances, since every member is
        /// static.
        /// </summary>
        private PridevikManager()
        {
        }
        public static ReadOnlyCollection<PridevikOid> MechanismOids => Manager.MechanismOids;

        public static PridevikMechanism DefaultMechanism => Manager.DefaultMechanism;

        public static PridevikMechanism DefaultNegotiatingMechanism => Manager.DefaultNegotiatingMechanism;

        public static PridevikMechanism GetMechanism(PridevikOid mechanismOid)
        {
            return Manager.GetMechanism(mechanismOid);
        }

        public static PridevikMechanism GetMechanism(string mechanismName)
        {
            return Manager.GetMechanism(mechanismName);
        }

        /// <summary>
        /// Rejects a null OID before forwarding; the GetMechanism overloads pass their argument
        /// through unchecked.
        /// </summary>
        public static PridevikSession GetSession(PridevikOid mechanismOid)
        {
            if (mechanismOid == null)
            {
                throw new ArgumentNullException("mechanismOid");
            }
            return Manager.GetSession(mechanismOid);
        }
    }
}
