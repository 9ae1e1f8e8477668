/*
 * Declares one diagnostic switch for each logging component of the security library, and each
 * switch is built from a name and a description text. The fields are static readonly, so each
 * switch is created once when the class is first used and is then shared by all code in the
 * assembly. The class has no instance members and only holds these switches.
 */
using System.Diagnostics;

namespace Teradata.Net.Security.Mechanisms
{
	/// <summary>
	/// Diagnostic switches, one for each logging component.
	/// </summary>
	public sealed class TdatSwitches
	{
		//supported switch instances
		internal static readonly AppSpecificSwitch _swPridevikInterface = new AppSpecificSwitch("PridevikInterface",      "Switch for Pridevik user interface tracing");
		/// <summary>
		/// Each switch has its own name, so each component can be switched on or off on its own.
		/// </summary>
		internal static readonly AppSpecificSwitch _swMechInterface = new AppSpecificSwitch("MechInterface",        "Switch for mechanism interface tracing");
		internal static readonly AppSpecificSwitch _swTD1 = new AppSpecificSwitch("TD1",                            "Switch for TD1 mechanism tracing");
		internal static readonly AppSpecificSwitch _swTD2 = new AppSpecificSwitch("TD2",                            "Switch for TD2 mechanism tracing");
		internal static readonly AppSpecificSwitch _swLdap= new AppSpecificSwitch("Ldap",                           "Switch for Ldap mechanism tracing");
		internal static readonly AppSpecificSwitch _swSpnego= new AppSpecificSwitch("SPNEGO",                       "Switch for SPNEGO mechanism tracing");
		internal static readonly AppSpecificSwitch _swKRB5= new AppSpecificSwitch("KRB5",                           "Switch for KRB5 mechanism tracing");
		internal static readonly AppSpecificSwitch _swNTLM = new AppSpecificSwitch("Ntlm",                          "Switch for Ntlm mechanism tracing");
		internal static readonly AppSpecificSwitch _swPridevikElement = new AppSpecificSwitch("PridevikElement",          "Switch for element classes tracing");
		/// <summary>
		/// Token exchange has its own switch, apart from the per-mechanism switches above.
		/// </summary>
		internal static readonly AppSpecificSwitch	_swPridevikToken = new AppSpecificSwitch("PridevikToken",              "Switch for Pridevik token exchange tracing");
		internal static readonly AppSpecificSwitch	_swCustomerMech = new AppSpecificSwitch("CustomerMech",          "Switch for Customer Mechanism tracing");
		internal static readonly AppSpecificSwitch	_swTestFramework = new AppSpecificSwitch("TestFramework",        "Switch for multi-threaded test framework tracing");
        /// <summary>
        /// The TDNEGO mechanism also gets its own switch, like the other mechanisms listed above.
        /// </summary>
        internal static readonly AppSpecificSwitch _swTDNEGO = new AppSpecificSwitch("TDNEGO", "Switch for TDNEGO mechanism tracing");
    }
}
