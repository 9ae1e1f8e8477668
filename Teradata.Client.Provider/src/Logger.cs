namespace Teradata.Client.Provider
{
	/// <summary>
	/// Provides the shared log instance.
	/// </summary>
	internal abstract class Logger : Log
	{
		/// <summary>
		/// Callers log through the Logger base type so they depend only on the shared LogDiag
		/// singleton. It is null when the trace configuration file (see LogSettings) requests no
		/// tracing, so callers log through Logger.Instance?.
		/// </summary>
		public static readonly Logger Instance = LogDiag.Instance;			//for diagnostic switches
	}
}
