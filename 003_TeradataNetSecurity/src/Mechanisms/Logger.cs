namespace Teradata.Net.Security.Mechanisms
{
	/// <summary>
	/// Provides the shared log instance.
	/// </summary>
	public sealed class Logger
	{
		/// <summary>
		/// Callers log through the Log base type so they depend only on the shared LogDiag
		/// singleton.
		/// </summary>
		public static readonly Log Instance = LogDiag.Instance;			//for diagnostic switches
	}
}
