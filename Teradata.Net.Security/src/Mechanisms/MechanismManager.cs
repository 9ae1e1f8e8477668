using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Teradata.Net.Security.DerEncoding;
using Teradata.Net.Security.Cryptography;

namespace Teradata.Net.Security.Mechanisms
{
	/**
	 * Known mechanism types that may be used with the GSS_V2_acquire_cred security context's GSS_V2_init_sec_context and GSS_V2_accept_sec_context messages
	 * or with the GSS_V1_acquire_cred_ext_v0 security context's GSS_V1_init_sec_context_ext_v0 and GSS_V1_accept_sec_context_ext_v0 messages.
	 * Unknown mechanism types are rejected if submitted to the aforementioned messages.
	 */

	public class MechanismManager
	{
		/// <summary>
		/// Lock shared by the class rather than any one instance; the methods shown lock on the
		/// instance instead.
		/// </summary>
		private static object _classLock = typeof(MechanismManager);

		private int _TotalActiveSessions;
		private Mechanism _MechanismDefaults;
		private ElementToObjectMap _MyMechanismEelement;
		private byte[] _FirstMessageTrailer;

		private Dictionary<int, QualityOfProtection> _LegacyQOPsByValue = new Dictionary<int, QualityOfProtection>();
		private Dictionary<int, List<QualityOfProtection>> _SupportedQOPsByValue = new Dictionary<int, List<QualityOfProtection>>();

		public MechanismManager(ElementToObjectMap mechanismElement)
		{
			_MyMechanismEelement = mechanismElement;
			// Initialize PRIDEVIK Mechanism default settings
			_MechanismDefaults = InstantiatePridevikMechanismDefaults(mechanismElement);

			InstantiateSupportedQOPs(mechanismElement);
			InstantiateMechanismMessageTrailer(mechanismElement);

		}

		public Dictionary<int, List<QualityOfProtection>> SupportedQops
		{
			get { return _SupportedQOPsByValue; }
		}

		public virtual Mechanism MechanismDefaults
		{
			get { return _MechanismDefaults; }
		}

		public ElementToObjectMap MyMechanismEelement
		{
			get { return _MyMechanismEelement; }
		}

		public Int32 TotalActiveSessions
		{
			get
			{
				lock (this)
				{
					return _TotalActiveSessions;
				}
			}

			set
			{
				lock (this)
				{
					_TotalActiveSessions = value;
				}
			}
		}

		public byte[] GetFirstMessageTrailer()
		{
			return _FirstMessageTrailer;
		}

		/// <summary>
		/// Result is the token bytes followed directly by the trailer bytes; both inputs are copied
		/// unchanged into a new array.
		/// </summary>
		public static byte[] AppendInitMessageTrailer(byte[] clientToken, byte[] initMessageTrailer)
		{
			if (clientToken == null)
			{
				throw new ArgumentNullException("clientToken");
			}

			if (initMessageTrailer == null)
			{
				throw new ArgumentNullException("initMessageTrailer");
			}

			byte[] buffer = new byte[clientToken.Length + initMessageTrailer.Length];
			Buffer.BlockCopy(clientToken, 0, buffer, 0, clientToken.Length);
			Buffer.BlockCopy(initMessageTrailer, 0, buffer, clientToken.Length, initMessageTrailer.Length);
			return buffer;
		}

		/// <summary>
		/// The trailer is the last GetTrailerLength bytes, which carry their own total length, so
		/// no separate length field is needed.
		/// </summary>
		public static byte[] ExtractInitMessageTrailer(byte[] clientTokenWithTrailer)
		{
			if (clientTokenWithTrailer == null)
			{
				throw new ArgumentNullException("clientTokenWithTrailer");
			}

			int TrailerLength = GetTrailerLength(clientTokenWithTrailer);
			int start = clientTokenWithTrailer.Length - TrailerLength;

			byte[] buffer = new byte[TrailerLength];
			// Just copy the length of the extended client token message trailer element
			Buffer.BlockCopy(clientTokenWithTrailer, start, buffer, 0, buffer.Length);
			return buffer;
		}

		/// <summary>
		/// Returns everything before the trailer. GetTrailerLength requires the trailer to be
		/// shorter than the whole buffer, so the token part always has at least one byte.
		/// </summary>
		public static byte[] ExtractClientToken(byte[] clientTokenWithTrailer)
		{
			if (clientTokenWithTrailer == null)
			{
				throw new ArgumentNullException("clientTokenWithTrailer");
			}

			int TrailerLength = GetTrailerLength(clientTokenWithTrailer);
			int start = clientTokenWithTrailer.Length - TrailerLength;

			byte[] buffer = new byte[start];
			Buffer.BlockCopy(clientTokenWithTrailer, 0, buffer, 0, start);
			return buffer;
		}

		/// <summary>
		/// Layout of the trailer end: count (1 byte), total trailer length as a 4-byte
		/// network-order integer, then a format byte that must be 1. With length 20, a 30-byte
		/// buffer yields a trailer starting at index 10.
		/// </summary>
		public static int GetTrailerLength(byte[] clientTokenWithTrailer)
		{
			if (clientTokenWithTrailer == null)
			{
				throw new ArgumentNullException("clientTokenWithTrailer");
			}

			int rc = -1;

			// count (1 byte), length (4 bytes) and format (1 byte)
			if (clientTokenWithTrailer.Length < 6)
			{
				throw new InvalidOperationException("Client token trailer was malformed");
			}

			if (clientTokenWithTrailer[clientTokenWithTrailer.Length - 1] != (byte)1)
			{
				throw new InvalidOperationException("Client token trailer was malformed");
			}

			// The length field occupies the four bytes just before the final format byte.
			rc = NetworkBitConverter.ToInt32(clientTokenWithTrailer, (clientTokenWithTrailer.Length - 5));

			// The stated length must cover at least the 6 fixed bytes and leave some token in
			// front, otherwise the token and trailer split would be out of range.
			if (rc < 6 || rc >= clientTokenWithTrailer.Length)
			{
				throw new InvalidOperationException("Client token trailer was malformed");
			}

			return rc;
		}

		/// <summary>
		/// The session is created before the counter is raised. The counter is raised under the
		/// same instance lock the property already takes, which is legal because the lock is
		/// re-entrant.
		/// </summary>
		public virtual PridevikSession GetSession()
		{
			PridevikSession pridevikSession = new Session(this);
			lock(this)
			{
				TotalActiveSessions++;
			}

			return pridevikSession;
		}

		/// <summary>
		/// For mechanisms that uses legacy QOPs. such as TD2
		/// </summary>
		/// <param name="qopValue"></param>
		/// <returns></returns>
		public QualityOfProtection GetQualityOfProtectionByValue(int qopValue)
		{
			// Only QOPs stored under MechQop Value "0" are held here, so any other value throws.
			if (!_LegacyQOPsByValue.ContainsKey(qopValue))
			{
				throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber", "Unsupported QopValue");
			}

			return _LegacyQOPsByValue[qopValue];
		}

		protected Mechanism InstantiatePridevikMechanismDefaults(ElementToObjectMap mechanismElement)
		{
			Mechanism pridevikMechDefaults = InstantiateMechanismDefaults(mechanismElement);

			mechanismElement.LocateElement("MechanismProperties");

			return pridevikMechDefaults;
		}

		protected virtual Mechanism InstantiateMechanismDefaults(ElementToObjectMap mechanismElement)
		{
			return new Mechanism(mechanismElement);
		}

		/// <summary>
		/// 
		/// THIS METHOD IS ONLY FOR TD2.0 Mechs .
		/// Although it may be used for other mechs.
		/// 
		/// </summary>
		/// <param name="mechanismElement"></param>
		internal void InstantiateSupportedQOPs(ElementToObjectMap mechanismElement)
		{
			// Since the number of ordered "value= " attributes on the inst MechQop is inc,
			//		create a new list to store the QOPs in the specified order
			//      also create a list for the lexical scan error QOPs

			// There should be only one Mechqop on prod since no support for multiple QOPs 
			List<NamedElementToObjectMap> mechanismQOPs = mechanismElement.LocateNamedElements("MechQop");
			// It's not clear to me if we need to worry about accessing the global qop
			//		Global _part_ by proxy thru the MechQop entries, the non-qualified GlobalQOP
			//		Needs to exist, but we don't need to access the Element via MechQop[n]
			//		
			//		The desired method/way is to access the list of defined MechQops and get to the GlobalQOP
			//		which is how the Root_ConfidentialityQOP and Root_IntegrityQOP individual QOP elements are realized
			List<NamedElementToObjectMap> globalQOPs = mechanismElement.RootParent.LocateNamedElements("GlobalQOPs/GlobalQOP");

			//Initialize the MechQop QOPs 
			if (mechanismQOPs != null)
			{
				foreach (NamedElementToObjectMap mechQOP in mechanismQOPs)
				{
					List<String> algLists = mechQOP.ElementTextTokens;
					String value = mechQOP.GetAttributeValue("Value");

					foreach (String algName in algLists)
					{
						if (globalQOPs != null)
						{
							foreach (NamedElementToObjectMap globalQOP in globalQOPs)
							{
								//  need to check only those, which maps to MechQOP list...
								if (algName == globalQOP.GetAttributeValue("GlobalQOPName"))
								{
									// now completes the linking between abstract values and
									//		qop value on the  MechQop element...in other words 
									//		we derive the qop member from these two elements thru parsing
									//		the "algrithm names" from the MechQop element and using them to look up GlobalQOP element
									QualityOfProtection qop = new QualityOfProtection((GlobalQOPElement)globalQOP);

									// Initialize the QOPsByValue collection
									// Store Lexical Scan QOPs in secondary QOPS collection
									// this is used to check if the Algorithm names
									// defined in the "<MechQop>" element are valid 
									// example "<MechQop value="0">aes128-cbc-padding-mac-sha1</MechQop>"
									if (String.Compare(value, "0") == 0)
									{
										// Add throws if a second "0" QOP appears, so only one
										// default entry is allowed.
										_LegacyQOPsByValue.Add(Convert.ToInt32(value), qop);
										// if it's a default QOP we are done
										break;
									}

									// No need to add SupportedQOPs if QOP is not compatible with the session!
									if (!QualityOfProtection.IsQopSupported(qop))
									{
										throw new PridevikException("MechQop with Value" + value + " isn't supported", "");
									}

									// The value is first checked for session support and then
									// mapped; either failure stops construction of the whole
									// manager.
									int qopValue = MechQopGlobalQopMap.GetQop(value);
									if (-1 == qopValue)
									{
										// is it one of the known ones? If not...
										throw new PridevikException("MechQop Value is not one of \"default\" \"low\" \"medium\" \"high\"", "");
									}

									if (!_SupportedQOPsByValue.ContainsKey(qopValue))
									{
										_SupportedQOPsByValue.Add(qopValue, new List<QualityOfProtection>());
									}

									_SupportedQOPsByValue[qopValue].Add(qop);
									
									// if we found a match, break out of the inner most loop
									break;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Must run after InstantiateSupportedQOPs, because it builds one QOP OID per legacy QOP.
		/// Layout: mechanism OID, QOP OIDs, count byte, 4-byte total length, format byte 0x01.
		/// </summary>
		internal void InstantiateMechanismMessageTrailer(ElementToObjectMap mechanismElement)
		{
			List<MechanismQopOid> mechanismQopOidList = new List<MechanismQopOid>();

			PridevikOid mechanismOid = new PridevikOid(mechanismElement.GetAttributeValue("ObjectId"), 
				mechanismElement.GetAttributeValue("MechanismName"));

			// The running total starts with the mechanism OID and grows with each QOP OID, then
			// with 6 fixed bytes. For an OID of 10 bytes plus one QOP OID of 12, the total is 28.
			int FirstInitMsgTrailerTotalLen = mechanismOid.Length;

			// trailer count
			byte MechanismQopOidCount = 0;

			ElementToObjectMap legalValuesAlgorithmName = mechanismElement.RootParent.LocateElement("LegalValues/AlgorithmName");
			ElementToObjectMap legalValuesMode = mechanismElement.RootParent.LocateElement("LegalValues/Mode");
			ElementToObjectMap legalValuesPadding = mechanismElement.RootParent.LocateElement("LegalValues/Padding");

			foreach (KeyValuePair<int, QualityOfProtection> qopEntry in _LegacyQOPsByValue)
			{
				// YOU NEED ALL THESE VALUES TO CONSTRUCT A MECH QOP OID
				// You need to know
				// The Algorithms - XML"AlgrithmName" 
				// The Key size -XML"AlgorithmStrengthList" 
				// The Mode    XML"Mode" 
				// The Padding XML"Padding" 
				// The Integrity - XML"AlgorithmName"
				//---------------------------------------------------

				int algoIdentiferID = legalValuesAlgorithmName.GetAttributeValueAsInt32(qopEntry.Value.ConfidentialityAlgorithm);
				int integrityIdentiferID = legalValuesAlgorithmName.GetAttributeValueAsInt32(qopEntry.Value.IntegrityAlgorithm);
				int modeIdentiferID = legalValuesMode.GetAttributeValueAsInt32(qopEntry.Value.Mode);
				int paddingIdentiferID = legalValuesPadding.GetAttributeValueAsInt32(qopEntry.Value.Padding);
				
				StringBuilder mechOid = new StringBuilder();
				// The OID arcs are, in order: algorithm id, key size, mode id, padding id,
				// integrity id, and QOP value. The parser expects this order.
				mechOid.AppendFormat(CultureInfo.CurrentCulture,"0.0.{0}.{1}.{2}.{3}.{4}.{5}", algoIdentiferID.ToString(CultureInfo.CurrentCulture), qopEntry.Value.KeySize, modeIdentiferID.ToString(CultureInfo.CurrentCulture), paddingIdentiferID.ToString(CultureInfo.CurrentCulture), integrityIdentiferID.ToString(CultureInfo.CurrentCulture), qopEntry.Key.ToString(CultureInfo.CurrentCulture));
				MechanismQopOid mechQopOid = new MechanismQopOid(mechOid.ToString());

				mechanismQopOidList.Add(mechQopOid);
				// increment the total length of this array
				FirstInitMsgTrailerTotalLen += mechQopOid.Length;

				// add to our count to the first message trailer
				MechanismQopOidCount += 1;
			}

			// add count (1 byte), length (4bytes) and format( 1 byte)
			FirstInitMsgTrailerTotalLen = FirstInitMsgTrailerTotalLen + 1 + 4 + 1;

			_FirstMessageTrailer = new byte[FirstInitMsgTrailerTotalLen];

			mechanismOid.CopyTo(_FirstMessageTrailer, 0);
			int offset = mechanismOid.Length;

			foreach (MechanismQopOid entry in mechanismQopOidList)
			{
				entry.CopyTo(_FirstMessageTrailer, offset);
				offset += entry.Length;
			}

			// The length written next is the full trailer length, fixed bytes included, matching
			// what GetTrailerLength reads back.
			_FirstMessageTrailer[offset++] = MechanismQopOidCount;

			// Message upto and include MechQopOidCount sums up to TotalLen
			Buffer.BlockCopy(NetworkBitConverter.GetNetworkBytes(FirstInitMsgTrailerTotalLen), 0, _FirstMessageTrailer, offset, 4);

			_FirstMessageTrailer[FirstInitMsgTrailerTotalLen - 1] = 0x01;
		}
	}
}
