/*
 * Converts quality-of-protection (QOP) settings between QualityOfProtection objects and a
 * private-class DER encoding, keyed by the global levels 0 to 3 from MechQopGlobalQopMap.
 * DecodeQopSet parses a peer's encoded set into GlobalQOPs. ParseAndEncodeQops decodes the peer's
 * cipher suites and picks, for each locally supported level, the first candidate QOP the peer can
 * handle. It stores that QOP in GlobalQOPs and encodes the whole set into EncodedQopSet. Both
 * directions turn algorithm, mode and padding names into integer codes, or back, through the
 * attributes of the LegalValues elements under MechElement's root. GlobalQOPs only grows, and
 * Dictionary.Add throws on a level already present, so one instance takes each level once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Teradata.Net.Security.Mechanisms;
using Teradata.Net.Security.DerEncoding;

namespace Teradata.Net.Security.Cryptography
{
    public class DerQOPs
    {
        private byte[] _EncodedQopSet;
        /// <summary>
        /// QOPs by global level, filled by decoding or matching and read by GetQOPs and EncodeQops.
        /// </summary>
        private Dictionary<int, QualityOfProtection> GlobalQOPs = new Dictionary<int, QualityOfProtection>();

        #region public
        public byte[] EncodedQopSet
        {
            get
            {
                return this._EncodedQopSet;
            }

            set
            {
                this._EncodedQopSet = value;
            }
        }

        public DerQOPs()
        {
        }

        public DerQOPs(byte[] EncQopSet)
        {
            if (EncQopSet == null)
            {
                throw new System.ArgumentNullException("EncQopSet");
            }

            // The bytes are only stored here; the one-argument DecodeQopSet parses them later.
            this.EncodedQopSet = EncQopSet;
        }

        /// <summary>
        /// Decodes Qops from Remote Peer
        /// </summary>
        /// <param name="MechElement"></param>
        public void DecodeQopSet(ElementToObjectMap MechElement)
        {
            if (MechElement == null)
            {
                throw new System.ArgumentNullException("MechElement");
            }

            // The parameterless constructor leaves EncodedQopSet null, so the byte-array
            // constructor or the setter must run before this overload.
            if (this.EncodedQopSet == null)
            {
                throw new System.InvalidOperationException("Invalid Encoded string");
            }

            this.DecodeQopSet(this.EncodedQopSet, MechElement);
        }

        /// <summary>
        /// The stored encoding is replaced before parsing, so EncodedQopSet holds these bytes even
        /// when parsing fails. The outer element must be private-class with tag QopSet, and each
        /// member becomes one GlobalQOPs entry. A parse failure is rethrown as
        /// PridevikInvalidQOPEncoding with the inner exception text.
        /// </summary>
        public void DecodeQopSet(byte[] EncodedQopSet, ElementToObjectMap MechElement)
        {
            if (EncodedQopSet == null)
            {
                throw new System.ArgumentNullException("EncodedQopSet");
            }

            if (MechElement == null)
            {
                throw new System.ArgumentNullException("MechElement");
            }
            this.EncodedQopSet = EncodedQopSet;
            DerElement DecodedQopSet = null;
            try
            {
                DecodedQopSet = new DerElement(EncodedQopSet);
            }
            catch (Exception e)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidQOPEncoding"),
                        "PridevikInvalidQOPEncoding", e.ToString());
            }
            //Check for Class and Tag
            if (DecodedQopSet.Class != DerElement.DerClass.Private)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidDerClass"),
                       "PridevikInvalidDerClassNumber", "Expected:" + (int)DerElement.DerClass.Private + "Received:" + DecodedQopSet.Class);
            }

            if (DecodedQopSet.Tag != (int)DerTag.QopSet)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidDerTag"),
                       "PridevikInvalidDerTagNumber","Expected:" + (int)DerTag.QopSet + "Received:" + DecodedQopSet.Tag);
            }
            // Each member is one level's QOP. A second member with the same level tag makes
            // GlobalQOPs.Add throw an ArgumentException, which is not wrapped, and the levels
            // added before it remain.
            for (int i = 0; i < DecodedQopSet.Members.Count; i++)
            {
                KeyValuePair<int, QualityOfProtection> DecodedQOP = DerDecodeQOP(DecodedQopSet.Members[i], MechElement);
                GlobalQOPs.Add(DecodedQOP.Key, DecodedQOP.Value);
            }
        }

        /// <summary>
        /// Get Qops 
        /// </summary>
        /// <returns></returns>
        public QualityOfProtection[] GetQOPs()
        {
            // Each key is used as the array index, so Qops[2] is the Medium QOP. Levels absent
            // from the set leave their slots null.
            QualityOfProtection[] Qops = new QualityOfProtection[GlobalQOPs.Count == 0 ? 0 : GlobalQOPs.Keys.Max() + 1];
            foreach (var qop in GlobalQOPs)
            {
                Qops[qop.Key] = qop.Value;
            }
            // With no entries the array has length zero, because the conditional above avoids
            // calling Max on an empty key set.
            return Qops;
        }

        public void ParseAndEncodeQops(byte[] EncodedCipherSuites, Dictionary<int, List<QualityOfProtection>> SupportedQops, ElementToObjectMap MechElement)
        {
            QualityOfProtection MatchedQop = null;
            if (EncodedCipherSuites == null)
            {
                throw new System.ArgumentNullException("EncodedCipherSuites");
            }

            if (SupportedQops == null)
            {
                throw new System.ArgumentNullException("SupportedQops");
            }

            if (MechElement == null)
            {
                throw new System.ArgumentNullException("MechElement");
            }

            CipherSuites cs = new CipherSuites();
            // The peer's cipher suites are decoded first, so a malformed parcel fails before any
            // level is matched.
            cs.DecodeCipherSuitesParcel(EncodedCipherSuites, MechElement);
            // Levels are matched in dictionary enumeration order. If one has no match, the
            // exception reports its key, the entries already added for earlier levels stay in
            // GlobalQOPs, and nothing is encoded.
            foreach (var Qop in SupportedQops)
            {
                MatchedQop = GetMatchingQOP(cs.SupportedAlgorithms, Qop.Value);
                if (MatchedQop == null)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikUnSupportedQop"),
                        "PridevikUnSupportedQopNumber", Qop.Key.ToString());
                }
                GlobalQOPs.Add(Qop.Key, MatchedQop);
            }
            // Encoding runs only after every level has matched, and it rebuilds _EncodedQopSet
            // from all of GlobalQOPs, including any entries decoded earlier on this instance.
            EncodeQops(MechElement);

        }
        #endregion 
        #region private
        /// <summary>
        /// Maps an integer code back to an attribute name: the first attribute whose string value
        /// converts to Value wins, and null is returned when none does. Convert.ToInt32 throws
        /// FormatException on an attribute value that is not numeric.
        /// </summary>
        private string GetAttributeNameFromValue(int Value, Dictionary<string, string> Attributes)
        {
            foreach (var item in Attributes)
            {
                if (Value == Convert.ToInt32(item.Value))
                {
                    return item.Key;
                }
            }
            return null;
        }
        /// <summary>
        /// Turns one level element into a (level, QOP) pair. The element must be private-class and
        /// carry one of the four level tags, and the tag of each member decides which field its
        /// integer code fills.
        /// </summary>
        private KeyValuePair<int, QualityOfProtection> DerDecodeQOP(DerElement DecodedQOP, ElementToObjectMap MechElement)
        {
            int QOP = 0;
            QualityOfProtection ret = new QualityOfProtection();

            //first check for Consraints on the the TLV fields
            if (DecodedQOP.Class != DerElement.DerClass.Private)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidDerClass"),
                       "PridevikInvalidDerClassNumber", "Expected:" + (int)DerElement.DerClass.Private + "Received:" + DecodedQOP.Class);
            }
            switch ((DerTag)DecodedQOP.Tag)
            {
                case DerTag.DefaultQopSet:
                    QOP = MechQopGlobalQopMap.DefaultQOP;
                    break;
                case DerTag.LowQopSet:
                    QOP = MechQopGlobalQopMap.LowQOP;
                    break;
                case DerTag.MediumQopSet:
                    QOP = MechQopGlobalQopMap.MediumQOP;
                    break;
                case DerTag.HighQopSet:
                    QOP = MechQopGlobalQopMap.HighQOP;
                    break;
                default:
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidDerTag"),
                        "PridevikInvalidDerTagNumber", "Received:" + DecodedQOP.Tag);
            }
            // The three LegalValues lookups are made once per level element, before any member is
            // read.
            ElementToObjectMap AlgorithmName = MechElement.RootParent.LocateElement("LegalValues/AlgorithmName");
            ElementToObjectMap Mode = MechElement.RootParent.LocateElement("LegalValues/Mode");
            ElementToObjectMap Padding = MechElement.RootParent.LocateElement("LegalValues/Padding");

            for (int i = 0; i < DecodedQOP.Members.Count; i++)
            {
                DerElement Member = DecodedQOP.Members[i];
                int Value = 0;
                if (Member.Class != DerElement.DerClass.Private)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidDerClass"),
                     "PridevikInvalidDerClassNumber", "Expected:" + (int)DerElement.DerClass.Private + "Received:" + Member.Class);
                }

                // Member bytes are read as an unsigned big-endian integer: {0x01, 0x00} gives 256
                // and {0xFF} gives 255. Only the last four bytes shape the result, because bits
                // shifted past the top of an int are dropped.
                for (int j = 0; j < Member.Data.Length; j++)
                {
                    Value <<= 8;
                    Value |= Member.Data[j];
                }
                // Members with other tags are skipped, and a field whose tag never appears keeps
                // its default on the new QualityOfProtection; member order does not matter.
                switch ((DerTag)DecodedQOP.Members[i].Tag)
                {
                    case DerTag.ConfAlg:
                        // A code with no matching attribute leaves the name null rather than
                        // failing.
                        ret.ConfidentialityAlgorithm = this.GetAttributeNameFromValue(Value, AlgorithmName.Attributes);
                        break;
                    case DerTag.Mode:
                        ret.Mode = this.GetAttributeNameFromValue(Value, Mode.Attributes);
                        break;
                    case DerTag.Padding:
                        ret.Padding = this.GetAttributeNameFromValue(Value, Padding.Attributes);
                        break;
                    case DerTag.KeyLength:
                        ret.KeySize = Value;
                        break;
                    case DerTag.IntegAlg:
                        ret.IntegrityAlgorithm = this.GetAttributeNameFromValue(Value, AlgorithmName.Attributes);
                        break;
                    case DerTag.KeyExchangeAlg:
                        ret.KeyExchangeAlgorithm = this.GetAttributeNameFromValue(Value, AlgorithmName.Attributes);
                        break;
                    case DerTag.KeyLengthP:
                        ret.KeyLengthP = Value;
                        break;
                    default:
                        break;
                }
            }

            return new KeyValuePair<int, QualityOfProtection>(QOP, ret);
        }
        /// <summary>
        /// Builds a primitive element holding Value as a minimal big-endian two's-complement
        /// integer, the shortest form that keeps the sign.
        /// </summary>
        private DerElement EncodeBasicInteger(int Value, DerElement.DerClass Class, DerTag Tag)
        {
            DerElement intEncElement = new DerElement();
            byte[] IntBytes = new byte[4];
            int BasicOid = Value;

            int i = 0;
            // All four bytes are written most significant first; >>= on an int is an arithmetic
            // shift, so a negative value fills the upper bytes with 0xFF.
            for (; i < IntBytes.Length; i++)
            {
                IntBytes[IntBytes.Length - i - 1] = (byte)(BasicOid & 0xff);
                BasicOid >>= 8;
            }

            // For non-negative values, leading 0x00 bytes are skipped and at least the last byte
            // is kept. If the first kept byte has its top bit set, one zero is kept so the value
            // does not read as negative. Example: 128 is 00 00 00 80, the scan stops at index 3,
            // 0x80 steps it back to 2, and the result is {0x00, 0x80}; 5 gives {0x05} and 0 gives
            // {0x00}.
            if (Value >= 0x00)
            {
                i = 0;
                for (; i < IntBytes.Length - 1; i++)
                {
                    if (0 != IntBytes[i])
                        break;
                }
                if (0 != (0x80 & IntBytes[i]))
                    i--;
            }
            else
            {
                // Negative values mirror this with 0xFF: -1 gives {0xFF}. For -129 (FF FF FF 7F)
                // the scan stops at index 3 and steps back because 0x7F has its top bit clear,
                // giving {0xFF, 0x7F}.
                i = 0;
                for (; i < IntBytes.Length - 1; i++)
                {
                    if ((byte)0xff != IntBytes[i])
                        break;
                }
                if (0 == (0x80 & IntBytes[i]))
                    i--;
            }
            // i is now the count of dropped leading bytes, so the kept tail is 4 - i bytes long.
            byte[] OnlyIntegerValueBytes = new byte[(IntBytes.Length - i)];

            int j = 0;
            for (; j < OnlyIntegerValueBytes.Length; j++)
            {
                OnlyIntegerValueBytes[j] = IntBytes[IntBytes.Length - OnlyIntegerValueBytes.Length + j];
            }
            intEncElement.IsPrimitive = true;
            intEncElement.Class = Class;
            intEncElement.Tag = (int)Tag;
            intEncElement.Data = new DerData(OnlyIntegerValueBytes);
            return intEncElement;
        }
        /// <summary>
        /// Encodes one QOP as a constructed private-class element whose tag names its level. It
        /// holds seven primitive private-class integers in a fixed order: confidentiality
        /// algorithm, mode, padding, key length, integrity algorithm, key-exchange algorithm and
        /// KeyLengthP. Names become codes through the same LegalValues attributes that DerDecodeQOP
        /// reads back.
        /// </summary>
        private DerElement EncodeQOP(int MechQOP, QualityOfProtection Qop, ElementToObjectMap MechElement)
        {
            DerElements members = new DerElements(0);

            ElementToObjectMap r = MechElement.RootParent;
            ElementToObjectMap AlgorithmName = r.LocateElement("LegalValues/AlgorithmName");
            ElementToObjectMap Mode = r.LocateElement("LegalValues/Mode");
            ElementToObjectMap Padding = r.LocateElement("LegalValues/Padding");

            members.Add(this.EncodeBasicInteger(AlgorithmName.GetAttributeValueAsInt32(Qop.ConfidentialityAlgorithm), DerElement.DerClass.Private, DerTag.ConfAlg));

            int ModeEncodedValue = Mode.GetAttributeValueAsInt32(Qop.Mode);
            members.Add(this.EncodeBasicInteger(ModeEncodedValue, DerElement.DerClass.Private,
                DerTag.Mode));

            int PaddingEncodedValue = Padding.GetAttributeValueAsInt32(Qop.Padding);
            members.Add(this.EncodeBasicInteger(PaddingEncodedValue,
                DerElement.DerClass.Private, DerTag.Padding));

            members.Add(this.EncodeBasicInteger(Qop.KeySize, DerElement.DerClass.Private, DerTag.KeyLength));

            members.Add(this.EncodeBasicInteger(AlgorithmName.GetAttributeValueAsInt32(Qop.IntegrityAlgorithm),
                DerElement.DerClass.Private, DerTag.IntegAlg));

            members.Add(this.EncodeBasicInteger(AlgorithmName.GetAttributeValueAsInt32(Qop.KeyExchangeAlgorithm),
                DerElement.DerClass.Private, DerTag.KeyExchangeAlg));

            members.Add(this.EncodeBasicInteger(Qop.KeyLengthP, DerElement.DerClass.Private, DerTag.KeyLengthP));
            DerElement IndvidualQop = new DerElement();
            IndvidualQop.Class = DerElement.DerClass.Private;
            // The level must be one of the four values from MechQopGlobalQopMap; anything else
            // throws before the element is returned.
            if (MechQOP == MechQopGlobalQopMap.DefaultQOP)
            {
                IndvidualQop.Tag = (int)DerTag.DefaultQopSet;
            }
            else if (MechQOP == MechQopGlobalQopMap.LowQOP)
            {
                IndvidualQop.Tag = (int)DerTag.LowQopSet;
            }
            else if (MechQOP == MechQopGlobalQopMap.MediumQOP)
            {
                IndvidualQop.Tag = (int)DerTag.MediumQopSet;
            }
            else if (MechQOP == MechQopGlobalQopMap.HighQOP)
            {
                IndvidualQop.Tag = (int)DerTag.HighQopSet;
            }
            else
            {
                throw new PridevikException("Invalid MechQop Value. Possible values are 0, 1, 2, 3",
                    "");
            }
            IndvidualQop.IsConstructed = true;
            IndvidualQop.Members = members;
            return IndvidualQop;
        }
        /// <summary>
        /// Rebuilds _EncodedQopSet from every GlobalQOPs entry, one child per QOP in dictionary
        /// enumeration order. A failure in any child is reported as PridevikInvalidQOPEncoding.
        /// </summary>
        private void EncodeQops(ElementToObjectMap MechElement)
        {
            DerElements QopSet = new DerElements(0);
            try
            {
                foreach (var Qop in GlobalQOPs)
                {
                    QopSet.Add(this.EncodeQOP(Qop.Key, Qop.Value, MechElement));
                }
            }
            catch (Exception e)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidQOPEncoding"),
                          "PridevikInvalidQOPEncodingNumber", e.ToString());
            }
            DerElement EncodedQopSet = new DerElement();
            EncodedQopSet.Class = DerElement.DerClass.Private;
            EncodedQopSet.Tag = (int)DerTag.QopSet;
            EncodedQopSet.IsConstructed = true;
            EncodedQopSet.Members = QopSet;
            // The element's Length is read after all members are attached, and the array is sized
            // to it before the copy; if CopyTo throws, the field keeps that newly allocated
            // buffer.
            this._EncodedQopSet = new byte[EncodedQopSet.Length];
            try
            {
                EncodedQopSet.CopyTo(this._EncodedQopSet, 0);
            }
            catch (Exception e)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikInvalidQOPEncoding"),
                         "PridevikInvalidQOPEncodingNumber", e.ToString());
            }
        }
        #endregion
        #region private
        /// <summary>
        /// True when Name equals any list entry under string.Compare, which is case-sensitive and
        /// culture-aware; an empty list gives false.
        /// </summary>
        private bool GenericStringMatch(string Name, List<String> StrList)

        {
            foreach (var item in StrList)
            {
                if (string.Compare(Name, item) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        private bool GenericIntegerMatch(int Value, List<int> IntList)

        {
            foreach (var item in IntList)
            {
                if (Value == item)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Both name and type must match; the types passed in are "Confidentiality", "Integrity"
        /// and "KeyExchange".
        /// </summary>
        private bool CheckAlgorithmNameMatch(string Source, Algorithm Alg, string AlgType)
        {
            if (string.Compare(Source, Alg.AlgorithmName) == 0 &&
                string.Compare(AlgType, Alg.AlgorithmType) == 0)
            {
                return true;
            }
            return false;
        }
        //if a matching QOP is found return it
        private QualityOfProtection GetMatchingQOP(List<Algorithm> Algs, List<QualityOfProtection> Qops)
        {
            // Candidates are tried in list order, and the first that passes three stages is
            // returned, or null if none does. Stage one needs a single Confidentiality algorithm
            // that lists the candidate's mode, padding and key size. Stage two needs any Integrity
            // algorithm with its integrity name. Stage three needs a KeyExchange algorithm that
            // also lists its KeyLengthP. Match is reset before each stage so an earlier success
            // cannot carry over.
            bool Match = false;
            QualityOfProtection MatchedQop = null;
            foreach (var Qop in Qops)
            {
                foreach (var Alg in Algs)
                {
                    if (this.CheckAlgorithmNameMatch(Qop.ConfidentialityAlgorithm, Alg, "Confidentiality")
                        && this.GenericStringMatch(Qop.Mode, Alg.Mode)
                        && this.GenericStringMatch(Qop.Padding, Alg.Padding)
                        && this.GenericIntegerMatch(Qop.KeySize, Alg.KeyLength))
                    {
                        Match = true;
                        break;
                    }
                }
                if (Match)
                {
                    Match = false;
                    foreach (var Alg in Algs)
                    {
                        if (this.CheckAlgorithmNameMatch(Qop.IntegrityAlgorithm, Alg, "Integrity"))
                        {
                            Match = true;
                            break;
                        }
                    }
                    if (Match)
                    {
                        Match = false;
                        foreach (var Alg in Algs)
                        {
                            if (this.CheckAlgorithmNameMatch(Qop.KeyExchangeAlgorithm, Alg, "KeyExchange")
                                && this.GenericIntegerMatch(Qop.KeyLengthP, Alg.KeyLengthP))
                            {
                                Match = true;
                                break;
                            }
                        }
                        if (Match)
                        {
                            MatchedQop = Qop;
                            break;
                        }
                    }
                }
            }
            return MatchedQop;
        }
        #endregion
    }
}
