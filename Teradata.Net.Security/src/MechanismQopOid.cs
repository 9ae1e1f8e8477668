using System;
using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security
{
    /// <summary>
    /// Derived DerObjectIdentifier to allow for use of User Defined OIDs
    /// </summary>
    /// <remarks>
    /// <para>
    /// User-defined OIDs are defined using a unique user class (Application instead of Universal)
    /// with a tag value of 6 (Object Identifier)
    /// </para>
    /// </remarks>
    public sealed class MechanismQopOid : DerObjectIdentifier
    {
        /// <summary>Construction for MechanismQopOid</summary>
        /// <param name="oid">string representation of the OID</param>
        public MechanismQopOid(string oid)
            : base(oid, DerClass.Application, 6)
	    {
	    }
    }
}
