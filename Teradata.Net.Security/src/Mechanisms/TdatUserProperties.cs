/*
 * Extracts user properties from a token byte array, after checking that the parsed token and its
 * declared message length exactly fill the array from the given offset.
 */
using System;

namespace Teradata.Net.Security.Mechanisms
	{
  	public sealed class TdatUserProperties
		{
		/// <summary>
		/// TdatUserProperties private constructor
		/// </summary>
		private TdatUserProperties()
			{
			}
		/// <summary>
		/// TdatUserProperties GetUserProperties
		/// </summary>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="PridevikException"></exception>
		public static PridevikUserProperties GetUserProperties(TdatTokenDefinition tokDef, byte[] token, int offset)
			{
			if (null == tokDef)
				{
				throw new System.ArgumentNullException("tokDef");
				}

			if (null == token)
				{
				throw new System.ArgumentNullException("token");
				}

			if (offset < 0)
				{
				throw new System.ArgumentOutOfRangeException("offset");
				}
			// An offset equal to the array length leaves nothing to parse, so it is rejected too.
			if (offset >= token.Length)
				{
				throw new System.ArgumentOutOfRangeException("offset");
				}

			TdatToken t = new TdatToken(tokDef, token, offset);
			uint length = t.MessageLength;
			int readSize = t.GetToken().Length;
			// For example, offset 4, read size 12 and message length 84 need a 100-byte array, and
			// the properties are then built from the 84 bytes starting at index 16.
			if (length + readSize + offset != token.Length)
				{
				PridevikException tex = new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
				throw tex;
				}
			return new PridevikUserProperties(token, readSize + offset, (int)length);
			}
		}
	}
