/*
 * Holds a DER sequence of a key-exchange type integer at tag 0 and a JWTDHParams sequence at tag
 * 1. Parsed members are sorted by SetMembers. The building constructor writes type 0 plus the
 * given parameters through SetDerElements.
 */
using System;
using System.Text;

using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
	public class JWTKeyExchangeParam : DerSequence
	{
		private DerInteger _KeyExchangeType;
		private JWTDHParams _JWTDHParams;

		public JWTKeyExchangeParam(byte[] element, int offset)
			: base(element, offset)
		{
			SetMembers();
		}

		public JWTKeyExchangeParam(DerElement.DerClass derClass, int tag, DerElement[] elements)
			: base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTKeyExchangeParam(DerElement.DerClass derClass, int tag, DerElements elements)
			: base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTKeyExchangeParam(DerElement.DerClass derClass, int tag, JWTDHParams jwtDHParams)
			: base(derClass, tag)
		{
			Members = SetDerElements(jwtDHParams);
		}

		public DerInteger KeyExchangeType { get { return _KeyExchangeType; } }

		public JWTDHParams JWTDHParams { get { return _JWTDHParams; } }

		private void SetMembers()
		{
			if (Count < 1)
			{
				throw new InvalidOperationException("No encoding in JWTKeyExchangeParam");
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
						// Reads the integer from the member's Data and gives it private class with
						// the member's tag cast to X208Tag.
						_KeyExchangeType = new DerInteger(element.Data, (DerElement.X208Tag)element.Tag, DerElement.DerClass.Private);
						break;

					case 1:
						_JWTDHParams = new JWTDHParams(element.Class, element.Tag, element.Members);
						break;

					case 2:
						// Tag 2 always throws here, and so does any unknown tag.
						throw new InvalidOperationException("ECDH not implemented");

					default:
						throw new InvalidOperationException("Bad encoding in JWTDHParam");
				}
			}
		}

		/// <summary>
		/// Always writes type 0 as the first member, then the given parameters as the second.
		/// </summary>
		private DerElements SetDerElements(JWTDHParams jwtDHParams)
		{
			DerElements elements = new DerElements(0);
			// Only supports DH so far
			int keyExchangeType = 0;
			_KeyExchangeType = new DerInteger((long)keyExchangeType, DerElement.X208Tag.EndOfContents, DerElement.DerClass.Private);
			elements.Add(_KeyExchangeType);

			_JWTDHParams = jwtDHParams;
			elements.Add(_JWTDHParams);
			return elements;
		}
	}
}
