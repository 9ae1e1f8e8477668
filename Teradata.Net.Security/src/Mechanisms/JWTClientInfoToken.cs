/*
 * Holds a DER sequence of a JWT token header and a cipher suite string. Parsed input fills the
 * fields through SetMembers. The building constructor creates the members in SetDerElements and
 * assigns them to Members.
 */
using System;
using System.Text;

using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
	public class JWTClientInfoToken : DerSequence
	{
		private JWTTokenHeader _TokenHeader;
		private DerString _CipherSuite;

		public JWTClientInfoToken(byte[] element, int offset)
			: base(element, offset)
		{
			SetMembers();
		}

		public JWTClientInfoToken(DerElement.DerClass derClass, int tag, DerElement[] elements)
			: base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTClientInfoToken(DerElement.DerClass derClass, int tag, DerElements elements)
			: base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTClientInfoToken(DerElement.DerClass derClass, int tag, JWTTokenHeader tokenheader, byte[] cipherSuite)
			: base(derClass, tag)
		{
			Members = SetDerElements(tokenheader, cipherSuite);
		}

		public JWTTokenHeader TokenHeader { get { return _TokenHeader; } }

		public DerString CipherSuite { get { return _CipherSuite; } }

		/// <summary>
		/// Maps tag 0 to the header and tag 1 to the cipher suite, regardless of class. Any other
		/// tag throws, a repeated tag overwrites, and an absent tag leaves its property null.
		/// </summary>
		private void SetMembers()
		{
			if (Count < 1)
			{
				throw new InvalidOperationException("No encoding in JWTClientInfoToken");
			}

			DerElement element = null;
			for (int i = 0; i < Count; i++)
			{
				element = Members[i];
				if (null == element)
				{
					throw new InvalidOperationException(DerMessages.Instance.GetString("DerElementSyntaxError"));
				}

				switch (element.Tag)
				{
					case 0:
						_TokenHeader = new JWTTokenHeader(element.Class, element.Tag, element.Members);
						break;

					case 1:
						_CipherSuite = new DerString(element.Class, element.Tag, element.Data);
						break;

					default:
						throw new InvalidOperationException("Bad encoding in JWTClientInfoToken");
				}
			}
		}

		/// <summary>
		/// Both inputs are required. The header becomes the first member and the cipher suite
		/// follows as private tag 1, the tags SetMembers expects.
		/// </summary>
		private DerElements SetDerElements(JWTTokenHeader tokenHeader, byte[] cipherSuite)
		{
			if (cipherSuite == null)
			{
				throw new ArgumentNullException("cipherSuite");
			}

			if (null == tokenHeader)
			{
				throw new ArgumentNullException("tokenHeader");
			}

			DerElements elements = new DerElements(0);
			_TokenHeader = tokenHeader;
			elements.Add(_TokenHeader);
			_CipherSuite = new DerString(DerElement.DerClass.Private, 1, cipherSuite);
			elements.Add(_CipherSuite);

			return elements;
		}
	}
}
