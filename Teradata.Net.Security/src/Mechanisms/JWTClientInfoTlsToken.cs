/*
 * Holds a DER sequence of a JWT token header, a JWT byte buffer and optional extended log data.
 * The parsing constructors let the base build Members, then SetMembers sorts those members into
 * fields by tag. The building constructor creates the members itself through SetDerElements and
 * assigns them to Members. The properties expose the fields either way.
 */
using System;
using System.Text;

using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Mechanisms
{
	public class JWTClientInfoTlsToken : DerSequence
	{
		private JWTTokenHeader _TokenHeader;
		private DerString _JWTBuffer;
		private DerString _ExtLogdata;

		public JWTClientInfoTlsToken(byte[] element, int offset)
			: base(element, offset)
		{
			SetMembers();
		}

		public JWTClientInfoTlsToken(DerElement.DerClass derClass, int tag, DerElement[] elements)
			: base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTClientInfoTlsToken(DerElement.DerClass derClass, int tag, DerElements elements)
			: base(derClass, tag, elements)
		{
			SetMembers();
		}

		public JWTClientInfoTlsToken(DerElement.DerClass derClass, int tag, JWTTokenHeader tokenHeader, byte[] jwtBuffer, byte[] extLogdata)
			: base(derClass, tag)
		{
			Members = SetDerElements(tokenHeader, jwtBuffer, extLogdata);
		}

		public JWTTokenHeader TokenHeader
		{
			get { return _TokenHeader; }
		}

		public DerString JWTBuffer
		{
			get { return _JWTBuffer; }
		}

		public DerString ExtLogdata
		{
			get
			{
				return _ExtLogdata;
			}
		}

		/// <summary>
		/// Dispatches on tag number alone, ignoring class: 0 becomes the header, 2 the JWT buffer,
		/// 3 the log data, and tag 1 or any other tag throws. A repeated tag overwrites the earlier
		/// field, and a missing tag leaves its property null.
		/// </summary>
		private void SetMembers()
		{
			if (Count < 1)
			{
				throw new InvalidOperationException("No encoding in JWTClientInfoTlsToken");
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

					case 2:
						_JWTBuffer = new DerString(element.Class, element.Tag, element.Data);
						break;

					case 3:
						_ExtLogdata = new DerString(element.Class, element.Tag, element.Data);
						break;

					default:
						throw new InvalidOperationException("Bad encoding in JWTClientInfoTlsToken");
				}
			}
		}

		/// <summary>
		/// Builds the header, then the buffer as private tag 2, then optional private tag 3, so
		/// SetMembers would map them back to the same fields. A null extLogdata simply omits the
		/// tag 3 member.
		/// </summary>
		private DerElements SetDerElements(JWTTokenHeader tokenHeader, byte[] jwtBuffer, byte[] extLogdata)
		{
			if (null == tokenHeader || jwtBuffer == null)
				throw new ArgumentNullException("tokenHeader or jwtBuffer can not be null");
			DerElements elements = new DerElements(0);
			_TokenHeader = tokenHeader;
			elements.Add(_TokenHeader);
			_JWTBuffer = new DerString(DerElement.DerClass.Private, 2, jwtBuffer);
			elements.Add(_JWTBuffer);
			if (extLogdata != null)
			{
				_ExtLogdata = new DerString(DerElement.DerClass.Private, 3, extLogdata);
				elements.Add(_ExtLogdata);
			}
			return elements;
		}
	}
}
