/*
 * Holds the parameters P, G and a peer public key as a DER sequence of up to three private-class
 * strings at tags 0, 1 and 2. Parsed input is sorted into fields by SetMembers. Built input is
 * assembled by SetDerElements, which skips absent P or G.
 */
using System;
using System.Text;

using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
	public class JWTDHParams : DerSequence
	{
		private DerString _P;
		private DerString _G;
		private DerString _PeerPublicKey;

		public JWTDHParams(byte[] element, int offset) : base(element, offset)
		{
			SetMembers();
		}

		public JWTDHParams(DerElement.DerClass derClass, int tag, DerElement[] elements) : base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTDHParams(DerElement.DerClass derClass, int tag, DerElements elements) : base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTDHParams(DerElement.DerClass derClass, int tag, byte[] p, byte[] g, byte[] peerPublicKey)
			: base(derClass, tag)
		{
			Members = SetDerElements(p, g, peerPublicKey);
		}

		public DerString P { get { return _P; } }

		public DerString G { get { return _G; } }

		public DerString PeerPublicKey { get { return _PeerPublicKey; } }

		private void SetMembers()
		{
			if (Count < 1)
			{
				throw new InvalidOperationException("No encoding in JWTDHParam");
			}

			DerElement element = null;
			for (int i = 0; i < Count; i++)
			{
				element = Members[i];
				// Every field here is a string, so each member must also carry Data; a member with
				// null Data throws the syntax error.
				if (null == element || (element.Data == null))
				{
					throw new InvalidOperationException(DerMessages.Instance.GetString("DerElementSyntaxError"));
				}

				// Tags map to P, G and peer key in that order; other tags throw, a repeated tag
				// overwrites, and an absent tag leaves its property null.
				switch (element.Tag)
				{
					case 0:
						_P = new DerString(element.Class, element.Tag, element.Data);
						break;

					case 1:
						_G = new DerString(element.Class, element.Tag, element.Data);
						break;

					case 2:
						_PeerPublicKey = new DerString(element.Class, element.Tag, element.Data);
						break;

					default:
						throw new InvalidOperationException("Bad encoding in JWTDHParam");
				}
			}
		}

		/// <summary>
		/// The peer key is required, but P and G are optional. A call with only the peer key yields
		/// a one-member sequence holding tag 2, and members always keep tag order 0, 1, 2.
		/// </summary>
		private DerElements SetDerElements(byte[] p, byte[] g, byte[] peerPublicKey)
		{
			if (peerPublicKey == null)
			{
				throw new ArgumentNullException("peerPublickey should be present");
			}

			DerElements elements = new DerElements(0);

			if (p != null)
			{
				_P = new DerString(DerElement.DerClass.Private, 0, p);
				elements.Add(_P);
			}

			if (g != null)
			{
				_G = new DerString(DerElement.DerClass.Private, 1, g);
				elements.Add(_G);
			}

			if (peerPublicKey != null)
			{
				_PeerPublicKey = new DerString(DerElement.DerClass.Private, 2, peerPublicKey);
				elements.Add(_PeerPublicKey);
			}

			return elements;
		}
	}
}
