namespace Teradata.Net.Security.Mechanisms
{
	/// <summary>
	/// UtlConstants Class define all constants used for Logging and Tracing.
	/// Constants:
	/// _________________
	/// MAX_LOGTRACE_MSG
	/// MAX_HEX_CONVERT_MSG
	/// MAX_ASCII_CONVERT_MSG
	/// MAX_ARGSTRING_MSG
	/// </summary>
	class UtlConstants
	{
		/// <summary>
		/// These sizes are only initial StringBuilder capacities; longer messages still grow and
		/// are not cut off.
		/// </summary>
		public const int MAX_LOGTRACE_MSG     = 500;
		public const int MAX_HEX_CONVERT_MSG  = 300;
		public const int MAX_ASCII_CONVERT_MSG= 100;
		public const int MAX_ARGSTRING_MSG    = 200;	
	}
}
