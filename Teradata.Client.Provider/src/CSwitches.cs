/*
 * Declares one static, read-only AppSpecificSwitch for each tracing category, each built from a
 * switch name and a description. The switches belong to the type itself and are created once when
 * the class is initialized, so callers read them as CSwitches fields without making an instance.
 * The fifteen switch names are spelled the same as the fifteen boolean category properties of
 * LogSettings.
 */
namespace Teradata.Client.Provider
{
	/// <summary>
	/// Controls which tracing categories are included.
	/// Each switch corresponds to a block  in the Tracing Configuration file.
	/// </summary>
	internal sealed class CSwitches
	{
		/// <summary>
		/// Instances hold nothing; the constructor has no work to do because every switch is a
		/// static field.
		/// </summary>
		public CSwitches()
		{
		} // CSwitches

		// Strings identifying the observed switches.
		internal static readonly AppSpecificSwitch _swMessageData = new AppSpecificSwitch("MessageData",
			"Switch for Network Message Data Buffer tracing");
		/// <summary>
		/// The first argument is the switch name and the second is only a description; each name
		/// matches the LogSettings property for the same category.
		/// </summary>
		internal static readonly AppSpecificSwitch _swCommand = new AppSpecificSwitch("Command",
			"Switch for TdCommand tracing");
		internal static readonly AppSpecificSwitch _swConnection = new AppSpecificSwitch("Connection",
			"Switch for TdConnection tracing");
		internal static readonly AppSpecificSwitch _swSchemaCollections = new AppSpecificSwitch("SchemaCollections",
			"Switch for Schema Collections tracing");
		internal static readonly AppSpecificSwitch _swDataAdapter = new AppSpecificSwitch("DataAdapter",
			"Switch for TdDataAdapter tracing");
		internal static readonly AppSpecificSwitch _swDataReader = new AppSpecificSwitch("DataReader",
			"Switch for TdDataReader tracing");
		internal static readonly AppSpecificSwitch _swTdError = new AppSpecificSwitch("TdError",
			"Switch for TdError tracing");
		internal static readonly AppSpecificSwitch _swException = new AppSpecificSwitch("Exception",
			"Switch for TdException tracing");
		internal static readonly AppSpecificSwitch _swLobs = new AppSpecificSwitch("Lobs",
			"Switch for TdLobs tracing");
		internal static readonly AppSpecificSwitch _swParameter = new AppSpecificSwitch("Parameter",
			"Switch for TdParameter tracing");
		internal static readonly AppSpecificSwitch _swTransaction = new AppSpecificSwitch("Transaction",
			"Switch for TdTransaction tracing");
		internal static readonly AppSpecificSwitch _swTdTypes = new AppSpecificSwitch("TdTypes",
			"Switch for TdTypes tracing");
		/// <summary>
		/// The name EntityProvider matches LogSettings.EntityProvider, although this description is
		/// worded differently from the others.
		/// </summary>
		internal static readonly AppSpecificSwitch _swEntityProvider = new AppSpecificSwitch("EntityProvider",
			"Switch for Entity Provider for Teradata");
		internal static readonly AppSpecificSwitch _swSession = new AppSpecificSwitch("Session",
			"Switch for WpSession tracing");
		/// <summary>
		/// The name SocketsDNS matches LogSettings.SocketsDNS, even though the description speaks
		/// of the concurrent connect feature rather than DNS.
		/// </summary>
		internal static readonly AppSpecificSwitch _swSocketsDNS = new AppSpecificSwitch("SocketsDNS",
			"Switch for Laddered Concurrent Connect feature tracing");
	} // CSwitches
} // Teradata.Client.Provider
