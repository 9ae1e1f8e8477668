/*
 * Holds a DER sequence of a JWT token header, a nested key-exchange parameter sequence and an
 * encrypted payload string. Parsed members are sorted into fields by SetMembers. The building
 * constructor assembles them in SetDerElements and assigns them to Members.
 */
using System;
using System.Text;

using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
	public class JWTEncryptedToken : DerSequence
	{
		private JWTTokenHeader _TokenHeader;
		private JWTKeyExchangeParam _KeyExchangeParam;
		private DerString _Payload;

		public JWTEncryptedToken(byte[] element, int offset)
			: base(element, offset)
		{
			SetMembers();
		}

		public JWTEncryptedToken(DerElement.DerClass derClass, int tag, DerElement[] elements)
			: base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTEncryptedToken(DerElement.DerClass derClass, int tag, DerElements elements)
			: base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTEncryptedToken(DerElement.DerClass derClass, int tag, JWTTokenHeader tokenHeader, JWTKeyExchangeParam keyExchangeParam, byte[] payload)
			: base(derClass, tag)
		{
			Members = SetDerElements(tokenHeader, keyExchangeParam, payload);
		}

		public JWTTokenHeader TokenHeader
		{
			get { return _TokenHeader; }
		}

		public JWTKeyExchangeParam KeyExchangeParam { get { return _KeyExchangeParam; } }

		public DerString Payload { get { return _Payload; } }

		/// <summary>
		/// Tags 0 and 1 are rebuilt as nested sequences from each member's Members, so their own
		/// SetMembers checks also run, and tag 2 takes the raw Data as payload. Other tags throw,
		/// repeated tags overwrite, and absent tags leave properties null.
		/// </summary>
		private void SetMembers()
		{
			if (Count < 1)
			{
				throw new InvalidOperationException("No encoding in JWTEncryptedToken");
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
						_KeyExchangeParam = new JWTKeyExchangeParam(element.Class, element.Tag, element.Members);
						break;

					case 2:
						_Payload = new DerString(element.Class, element.Tag, element.Data);
						break;

					default:
						throw new InvalidOperationException("Bad encoding in JWTEncryptedToken");
				}
			}
		}

		/// <summary>
		/// All three parts are required. The header and key-exchange param are stored as given and
		/// become members 0 and 1, and the payload is added as private tag 2.
		/// </summary>
		private DerElements SetDerElements(JWTTokenHeader tokenHeader, JWTKeyExchangeParam keyExchangeParam, byte[] payload)
		{
			if (null == tokenHeader || null == keyExchangeParam || payload == null)
				throw new ArgumentNullException("tokenHeader or keyExchangeParam or payload can not be null");
			DerElements elements = new DerElements(0);
			_TokenHeader = tokenHeader;
			elements.Add(_TokenHeader);
			_KeyExchangeParam = keyExchangeParam;
			elements.Add(_KeyExchangeParam);
			_Payload = new DerString(DerElement.DerClass.Private, 2, payload);
			elements.Add(_Payload);
			return elements;
		}
	}
}
