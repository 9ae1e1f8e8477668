using System;


namespace Teradata.Net.Security.Mechanisms
{
	/// <summary>
	/// This class provides the ability to log messages useful for debugging the negotiation process
	/// Each negotiation log entry is numbered sequentially. This is much lighter weight than the
	/// diagnostic logging
	/// </summary>
	public class NegotiationLog
	{
		/// <summary>
		/// The system maintains its own record numbering to allow mulitple sessions to be logged
		/// to the same location
		/// </summary>
		private static int RecordNumber;

		/// <summary>
		/// The StopWatch is useful for adding elapsed timing to the log entries
		/// which can be helpful in diagnosing performance issues
		/// </summary>
		private static System.Diagnostics.Stopwatch StopWatch;

		/// <summary>
		/// Static constructor for NegotiationLog - initializes StopWatch
		/// </summary>
		static NegotiationLog()
		{
			// Starting at -1 makes the first entry record number 0 after the increment.
			RecordNumber = -1 ;
			StopWatch = new System.Diagnostics.Stopwatch();
			StopWatch.Start(); 
		}
		/// <summary>
		/// Logs the message
		/// </summary>
		/// <param name="logEntry"></param>
		public static void NegotiationLogEntry(string logEntry)
		{

			// The counter is a plain static incremented without locking, so concurrent callers can
			// skip or repeat numbers.
			RecordNumber++;
			Console.WriteLine();
			Console.WriteLine("{0}: {1}", RecordNumber, logEntry);

		}
		/// <summary>
		/// This version of NegotiationLogEntry is deprecated; it only advances the record number
		/// and no longer writes anything.
		/// </summary>
		/// <param name="logEntry"></param>
		/// <param name="state"></param>
		/// <param name="mechInfo"></param>
		public static void NegotiationLogEntry(string logEntry, TDNEGOState state, TDNEGOMechInfo mechInfo = null)
		{
			try
			{
				// Any failure, including a null state, ends in the empty catch, so this overload
				// never throws to its caller.
				if (state == null) throw new ArgumentNullException("state") ;
				RecordNumber++;
				int position = state.NegInfo.LoggingTokenNumber;

				if (mechInfo != null)
				{
					string reason = mechInfo.MechanismReason.ToString();
				}

			}
			catch
			{
				return;   
			}
		}

		public void PrintDerEncodedToken(byte[] token)
		{
			if (token == null) return;
			DerEncoding.DerElement element = new DerEncoding.DerElement(token);
			int level = 0;
			PrintElem(element, level);
			// Only constructed elements have members; children are printed one tab deeper per
			// nesting level.
			if (element.IsConstructed) GetChildren(element, level + 1);
		}

		public void PrintHex(byte[] ByteArray, string Label)
		{
			if (ByteArray == null)
			{
				Console.WriteLine(Label + ": Byte array is null.");
				return;
			}
			Console.WriteLine(Label + ": length {0}", ByteArray.Length);
			if (ByteArray.Length == 0) return;
			int bytesPerLine = 8;
			// Bytes print 8 per line; for example 19 bytes give two full lines and one line of 3.
			int quotient = ByteArray.Length / bytesPerLine;
			int remainder = ByteArray.Length % bytesPerLine;
			for (int lineNumber = 0; lineNumber < quotient; lineNumber++)
			{
				PrintHexLine(ByteArray, lineNumber * bytesPerLine, bytesPerLine);
			}
			if (remainder > 0)
			{
				PrintHexLine(ByteArray, quotient * bytesPerLine, remainder);
			}
			Console.WriteLine();
		}
		private void PrintElem(DerEncoding.DerElement Element, int Level)
		{
			string indent = new string(('\t'), Level);
			if (Element.IsPrimitive)
			{
				Console.Write(indent + "Primitive:   Class: {0} Tag: {1} Length: {2} Data: ", Element.Class, Element.Tag, Element.Data.Length);
				// Only the first 16 data bytes of a primitive are shown, whatever its length.
				for (int dataIndex = 0; dataIndex < Math.Min(Element.Data.Length, 16); dataIndex++)
				{
					Console.Write("{0:x2} ", Element.Data[dataIndex]);
				}
				Console.WriteLine();
			}
			else
			{
				Console.WriteLine(indent + "Constructed: Class: {0} Tag: {1} Length: {2} Members: {3}", Element.Class, Element.Tag, Element.Members.Length, Element.Members.Count);
			}
		}

		private void GetChildren(DerEncoding.DerElement Element, int Level)
		{
			for (int memberIndex = 0; memberIndex < Element.Members.Count; memberIndex++)
			{
				DerEncoding.DerElement childElement = Element.Members[memberIndex];
				PrintElem(childElement, Level);
				if (childElement.IsConstructed) GetChildren(childElement, Level + 1);
			}
		}

		private void PrintHexLine(byte[] ByteArray, int Offset, int Length)
		{
			int bytesPerLine = 8;
			Console.Write("                 ");
			for (int index = 0; index < Length; index++)
			{
				Console.Write("0x{0:x2}, ", ByteArray[Offset + index]);
			}
			// Short lines are padded with six spaces per missing byte, the width of one "0x.., "
			// entry, so the character column lines up.
			int remainder = bytesPerLine - Length;
			for (int padIndex = 0; padIndex < remainder; padIndex++)
			{
				Console.Write("      ");
			}
			Console.Write("  //  ");
			for (int index = 0; index < Length; index++)
			{
				// Each byte is shown as the char with the same code, so values from 128 to 255
				// appear as Latin-1 characters.
				char rep = (char)ByteArray[Offset + index];
				// Show control and white space characters as a dot.
				if (Char.IsControl(rep) || Char.IsWhiteSpace(rep)) rep = '.';
				Console.Write("{0}", rep);
			}
			Console.WriteLine();
		}
	}
}
