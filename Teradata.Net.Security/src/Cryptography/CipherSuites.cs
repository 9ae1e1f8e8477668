using System;
using System.Collections.Generic;
using Teradata.Net.Security.DerEncoding;
using Teradata.Net.Security.Mechanisms;

namespace Teradata.Net.Security.Cryptography
{
    /// <summary>
    /// This class provides the CipherSuite objects for the Quality of Protection object.
    /// </summary>
    public sealed class CipherSuites
    {
        private static readonly CipherSuites _Instance;
        private byte[] _DerEncodedCipherSuites;

        private static readonly List<string> _SupportedAlgorithmNames;
        private static readonly Dictionary<string, string> _SupportedAlgorithmTypes;
        private static readonly Dictionary<string, List<string>> _SupportedAlgorithmModes;
        private static readonly Dictionary<string, List<string>> _SupportedAlgorithmPaddings;
        private static readonly Dictionary<string, List<int>> _SupportedAlgorithmKeyLengths;
        private static readonly Dictionary<string, List<int>> _SupportedAlgorithmKeyLengthPs;

        #region Constructors
        /// <summary>
        /// Static constructor.  It is called before the first member is called and ensures static only initialization
        /// is done one time.
        /// </summary>
        static CipherSuites()
        {
            // The instance is created before the static lists are filled. This works only because
            // the instance constructor and field initialiser never read those lists.
            _Instance = new CipherSuites();

            _SupportedAlgorithmNames = new List<string>();
            _SupportedAlgorithmTypes = new Dictionary<string, string>();
            _SupportedAlgorithmModes = new Dictionary<string, List<string>>();
            _SupportedAlgorithmPaddings = new Dictionary<string, List<string>>();
            _SupportedAlgorithmKeyLengths = new Dictionary<string, List<int>>();
            _SupportedAlgorithmKeyLengthPs = new Dictionary<string, List<int>>();

            // List order sets the order of the encoded suites in Instantiate.
            _SupportedAlgorithmNames.Add("AES");
            _SupportedAlgorithmNames.Add("SHA1");
            _SupportedAlgorithmNames.Add("SHA256");
            _SupportedAlgorithmNames.Add("SHA512");
            _SupportedAlgorithmNames.Add("DIFFIE_HELLMAN");

            _SupportedAlgorithmTypes.Add("AES", "Confidentiality");
            _SupportedAlgorithmTypes.Add("SHA1", "Integrity");
            _SupportedAlgorithmTypes.Add("SHA256", "Integrity");
            _SupportedAlgorithmTypes.Add("SHA512", "Integrity");
            _SupportedAlgorithmTypes.Add("DIFFIE_HELLMAN", "KeyExchange");

            // Only these values are encoded; anything else an Algorithm lists is silently dropped.
            // CFB and OFB, though CipherContext can build them, are not offered.
            _SupportedAlgorithmModes.Add("AES", new List<string>() { "CBC", "GCM", "CCM", "CTR", "AEADGCM" });

            _SupportedAlgorithmPaddings.Add("AES", new List<string>() { "PKCS5Padding" });
            
            _SupportedAlgorithmKeyLengths.Add("AES", new List<int>() { 128, 192, 256 });
            
            // DIFFIE_HELLMAN has only a prime length. AES has only modes, padding and key lengths.
            // The SHA names have none of these entries.
            _SupportedAlgorithmKeyLengthPs.Add("DIFFIE_HELLMAN", new List<int>() { 2048 });
        }
        #endregion

        /// <summary>
        /// This method (through the constructor) instantiaties the CipherSuites singleton
        /// </summary>
        /// <param name="RootElement">An ElementToObjectmap used container for container the root element of the cipher suites mapping</param>
        public static void Instantiate(ElementToObjectMap RootElement)
        {
            if (RootElement == null)
            {
                throw new ArgumentNullException("RootElement");
            }

            // Every call appends to the singleton's SupportedAlgorithms list, so calling twice
            // duplicates each algorithm there.
            DerElements arrayOfAlgorithmElements = new DerElements(0);

            try
            {
                foreach (string algorithm in SupportedAlgorithmNames)
                {
                    Algorithm newAlgorithm = new Algorithm(algorithm);
                    Instance._SupportedAlgorithms.Add(newAlgorithm);
                    // Any failure while building or encoding, including a dictionary lookup for a
                    // name with no entry, is rethrown as a PridevikException that carries the inner
                    // exception's text.
                    arrayOfAlgorithmElements.Add(Instance.EncodeAlgorithm(newAlgorithm, RootElement));
                }
            }
            catch (Exception e)
            {
                throw new PridevikException(
                PridevikError.Instance.GetString("PridevikInvalidCipherSuitesEncoding"),
                "PridevikInvalidCipherSuitesEncodingNumber", e.ToString());
            }
            DerElement cipherSuitesList = new DerElement();
            cipherSuitesList.Class = DerElement.DerClass.Private;
            cipherSuitesList.Tag = (int)DerTag.CipherSuitesList;
            cipherSuitesList.IsConstructed = true;
            cipherSuitesList.Members = arrayOfAlgorithmElements;

            // The buffer is sized from the element's total encoded length, tag and length octets
            // included, before CopyTo fills it from offset 0.
            Instance._DerEncodedCipherSuites = new byte[cipherSuitesList.Length];
            try
            {
                cipherSuitesList.CopyTo(Instance._DerEncodedCipherSuites, 0);
            }
            catch (Exception e)
            {
                throw new PridevikException(
                PridevikError.Instance.GetString("PridevikInvalidCipherSuitesEncoding"),
                "PridevikInvalidCipherSuitesEncodingNumber", e.ToString());
            }
        }

        /// <summary>
        /// This method parses the DER encoded cipher suites parcel.
        /// </summary>
        /// <param name="EncodedCipherSuites">The DER encoded cipher suites parcel.</param>
        public void DecodeCipherSuitesParcel(byte[] EncodedCipherSuites, ElementToObjectMap MechElement)
        {
            // This replaces whatever Instantiate encoded. The decoded algorithms are appended to
            // the existing list rather than replacing it.
            _DerEncodedCipherSuites = EncodedCipherSuites;

            DerElement decodedCipherSuites;
            try
            {
                decodedCipherSuites = new DerElement(_DerEncodedCipherSuites);
            }
            catch (Exception e)
            {
                throw new PridevikException(
                PridevikError.Instance.GetString("PridevikInvalidQOPEncoding"),
                "PridevikInvalidQOPEncoding", e.ToString());
            }
            if (decodedCipherSuites.Class != DerElement.DerClass.Private)
            {
                throw new PridevikException(
                PridevikError.Instance.GetString("PridevikInvalidDerClass"),
                "PridevikInvalidDerClassNumber",
                "Expected:" + 3 + "Received:" + decodedCipherSuites.Class);
            }
            if (decodedCipherSuites.Tag != (int)DerTag.CipherSuitesList)
            {
                throw new PridevikException(
                PridevikError.Instance.GetString("PridevikInvalidDerTag"),
                "PridevikInvalidDerTagNumber",
                "Expected:" + 3 + "Received:" + decodedCipherSuites.Tag);
            }
            // Members are decoded in wire order and kept in that order.
            for (int i = 0; i < decodedCipherSuites.Members.Count; i++)
            {
                Algorithm decodedAlgorithm = DerDecodeAlgorithm(decodedCipherSuites.Members[i], MechElement);
                _SupportedAlgorithms.Add(decodedAlgorithm);
            }
        }
        #region Private Methods

        /// <summary>
        /// This method encodes a basic integer as a DERelement.
        /// </summary>
        /// <param name="Value">The integer to encode.</param>
        /// <param name="Class">The DER class of the new DERelement.</param>
        /// <param name="Tag">The DER tag for the new DERelement.</param>
        /// <returns>The new DER Element containing the encoded integer.</returns>
        private DerElement EncodeBasicInteger(Int32 Value, DerElement.DerClass Class, DerTag Tag)
        {
            DerElement DerInteger = new DerElement();
            byte[] tempValue = new byte[4];
            Int32 temp = Value;
            int pad;

            //
            // Move the integer along the new array byte by byte.

            for (int i = 0; i < tempValue.Length; i++)
            {
                // This writes big-endian two's complement. For example, 128 becomes 00 00 00 80.
                tempValue[tempValue.Length - i - 1] = (byte) (temp & 0x0ff);
                temp >>= 8;
            }
            //
            // Are there any leading values not needed?

            if (Value >= 0)
            {
                //
                // Positive numbers have an MSB of zero.  Truncate extra zeros.

                for (pad = 0; pad < tempValue.Length - 1; pad++)
                {
                    if (tempValue[pad] != 0)
                    {
                        break;
                    }
                }

                //
                // If we end up on a byte that has the MSB set then we
                // need to back up by one byte.

                if ((0x80 & tempValue[pad]) != 0)
                {
                    pad--;
                }
            }
            else
            {
                //
                // Negative numbers have an MSB of one.  Truncate extra 0xfffs.

                for (pad = 0; pad < tempValue.Length - 1; pad++)
                {
                    if (0xff != tempValue[pad])
                    {
                        break;
                    }
                }

                //
                // If we end up on a byte that has the MSB clear then we
                // need to back up by one byte.

                if ((0x80 & tempValue[pad]) == 0)
                {
                    pad--;
                }
            }


            //
            // Now that we know the padding required, create a new array
            // with only the bytes needed for the integer.

            byte[] finalValue = new byte[tempValue.Length - pad];
            for (pad = 0; pad < finalValue.Length; pad++)
            {
                // The kept bytes are the low-order tail of the 4-byte array, with tempValue.Length
                // minus pad of them remaining.
                finalValue[pad] = tempValue[tempValue.Length - finalValue.Length + pad];
            }

            //
            // Create our new DERelement.

            DerInteger.IsPrimitive = true;
            DerInteger.Class = Class;
            DerInteger.Tag = (int) Tag;
            DerInteger.Data = new DerData(finalValue);

            return DerInteger;
        } // end EncodeBasicInteger()

        /// <summary>
        /// This method encodes an algorithm as a DERelement.
        /// </summary>
        /// <param name="Alg">The algorithm to encode.</param>
        /// <param name="RootElement">Our metadata dictionary interface.</param>
        /// <returns>The entire algorithm as a DERelement.</returns>
        private DerElement EncodeAlgorithm(Algorithm Alg, ElementToObjectMap RootElement)
        {
            DerTag tag = DerTag.ConfAlg;
            DerElements arrayOfValues = new DerElements(0);

            //
            // Locate our MechConfig section.

            ElementToObjectMap MechConfigAlgorithmName = RootElement.LocateElement("LegalValues/AlgorithmName");
            ElementToObjectMap MechConfigMode = RootElement.LocateElement("LegalValues/Mode");
            ElementToObjectMap MechConfigPadding = RootElement.LocateElement("LegalValues/Padding");
            
            //
            // Derive the type.

            if (String.Compare(Alg.AlgorithmType, "Confidentiality") == 0)
            {
                tag = DerTag.ConfAlg;
            }
            else if (String.Compare(Alg.AlgorithmType, "Integrity") == 0)
            {
                tag = DerTag.IntegAlg;
            }
            else if (String.Compare(Alg.AlgorithmType, "KeyExchange") == 0)
            {
                tag = DerTag.KeyExchangeAlg;
            }
            //
            // Add the algorithm.

            arrayOfValues.Add(EncodeBasicInteger(MechConfigAlgorithmName.GetAttributeValueAsInt32(Alg.AlgorithmName),
                DerElement.DerClass.Private, tag));

            //
            // Add the allowed modes.
            
            foreach (string mode in Alg.Mode)
            {
                // The indexer throws KeyNotFoundException when this algorithm has no modes entry
                // and Alg.Mode is not empty. The same holds for the paddings and key lengths
                // below.
                if (SupportedAlgorithmModes[Alg.AlgorithmName].Contains(mode))
                {
                    int value = MechConfigMode.GetAttributeValueAsInt32(mode);
                    arrayOfValues.Add(EncodeBasicInteger(value,
                        DerElement.DerClass.Private, DerTag.Mode));
                }
            }

            //
            // Add the allowed paddings.

            foreach (string padding in Alg.Padding)
            {
                if (SupportedAlgorithmPaddings[Alg.AlgorithmName].Contains(padding))
                {
                    int value = MechConfigPadding.GetAttributeValueAsInt32(padding);
                    arrayOfValues.Add(EncodeBasicInteger(value,
                        DerElement.DerClass.Private, DerTag.Padding));
                }
            }

            //
            // Add the allowed key lengths - SYMMETRIC.

            foreach (int keyLength in Alg.KeyLength)
            {
                if (SupportedAlgorithmKeyLengths[Alg.AlgorithmName].Contains(keyLength))
                {
                    arrayOfValues.Add(EncodeBasicInteger(keyLength,
                        DerElement.DerClass.Private, DerTag.KeyLength));
                }
            }

            //
            // Add the allowed key lengths - DHE.

            foreach (int keyLengthP in Alg.KeyLengthP)
            {
                // Key lengths and prime lengths use separate tags, so the decoder can tell
                // KeyLength and KeyLengthP apart.
                if (SupportedAlgorithmKeyLengthPs[Alg.AlgorithmName].Contains(keyLengthP))
                {
                    arrayOfValues.Add(EncodeBasicInteger(keyLengthP,
                        DerElement.DerClass.Private, DerTag.KeyLengthP));
                }
            }

            //
            // Finally done!

            return new DerElement()
            {
                Class = DerElement.DerClass.Private,
                Tag = (int) DerTag.CipherSuite,
                IsConstructed = true,
                Members = arrayOfValues
            };
        } // end EncodeAlgorithm()

        /// <summary>
        /// Gets an attribute value from a value.
        /// </summary>
        /// <param name="Value">The value to search for.</param>
        /// <param name="Attributes">The attribute dictionary to search.</param>
        /// <returns>The string name of attribute.</returns>
        private string GetAttributeNameFromValue(int Value, Dictionary<string, string> Attributes)
        {
            foreach (KeyValuePair<string, string> entry in Attributes)
            {
                // Convert.ToInt32 throws FormatException on a non-numeric attribute value. The
                // first matching attribute wins.
                if (Value == Convert.ToInt32(entry.Value))
                {
                    return (entry.Key);
                }
            }
            // An unknown code yields null. Callers store that null as a name or add it to a list
            // without checking.
            return (null);
        }

        /// <summary>
        /// This method parses an individual algorithm.
        /// </summary>
        /// <param name="DecodedAlgorithm">The individual algorithm DER Element.</param>
        /// <param name="MechElement">The mech config metadata.</param>
        /// <returns>Our algorithm object.</returns>
        private Algorithm DerDecodeAlgorithm(DerElement DecodedAlgorithm, ElementToObjectMap MechElement)
        {
            //
            // Create our algorithm object.

            Algorithm decodedAlgorithm = new Algorithm();

            if (DecodedAlgorithm.Class != DerElement.DerClass.Private)
            {
                throw new PridevikException(
                PridevikError.Instance.GetString("PridevikInvalidDerClass"),
                "PridevikInvalidDerClassNumber",
                "Expected:" + 3 + "Received:" + DecodedAlgorithm.Class);
            }
            if (DecodedAlgorithm.Tag != (int)DerTag.CipherSuite)
            {
                throw new PridevikException(
                PridevikError.Instance.GetString("PridevikInvalidDerTag"),
                "PridevikInvalidDerTagNumber",
                "Received:" + DecodedAlgorithm.Tag);
            }
            // Decoding looks up the tables through MechElement.RootParent, while encoding uses the
            // element it is given directly. Both must reach the same LegalValues section for codes
            // to round-trip.
            ElementToObjectMap MechCipherNames = MechElement.RootParent.LocateElement("LegalValues/AlgorithmName");
            ElementToObjectMap MechModes = MechElement.RootParent.LocateElement("LegalValues/Mode");
            ElementToObjectMap MechPaddings = MechElement.RootParent.LocateElement("LegalValues/Padding");
    

            //
            // Walk through the members of the algorithm.  This data structure
            // is a tricky one to deal with because we have to handle coalescing,
            // add data blocks to arrays and handle the fact the algorithm name and its type
            // are in a different order.

            for (int i = 0; i < DecodedAlgorithm.Members.Count; i++)
            {
                DerElement member = DecodedAlgorithm.Members[i];

                //
                // Check our class.

                if (member.Class != DerElement.DerClass.Private)
                {
                    throw new PridevikException(
                        PridevikError.Instance.GetString("PridevikInvalidDerClass"),
                        "PridevikInvalidDerClassNumber",
                        "Expected:" + 3 + "Received:" + member.Class);
                } // end if

                //
                // We have to rebuild the integer from each individual byte.

                int reconstructedValue = 0;
                // This rebuilds the value without sign extension. For example, 00 80 gives 128 and
                // ff gives 255. Only the last four bytes of longer data survive the shifts.
                for (int j = 0; j < member.Data.Length; j++)
                {
                    reconstructedValue <<= 8;
                    reconstructedValue |= member.Data[j];
                }

                //
                // Attach the data to its correct object.

                switch ((DerTag)member.Tag)
                {
                    case DerTag.ConfAlg:
                    {
                            // The three algorithm tags each overwrite the name and type, so if
                            // several appear the last one wins.
                            decodedAlgorithm.AlgorithmName = GetAttributeNameFromValue(reconstructedValue, MechCipherNames.Attributes);
                            decodedAlgorithm.AlgorithmType = "Confidentiality";
                        break;
                    }

                    case DerTag.IntegAlg:
                    {
                            decodedAlgorithm.AlgorithmName = GetAttributeNameFromValue(reconstructedValue, MechCipherNames.Attributes);
                            decodedAlgorithm.AlgorithmType = "Integrity";
                        break;
                    }

                    case DerTag.Mode:
                    {
                        // Modes and paddings build up in wire order, and an unmapped code adds a
                        // null entry.
                        decodedAlgorithm.Mode.Add(GetAttributeNameFromValue(reconstructedValue, MechModes.Attributes));
                        break;
                    }

                    case DerTag.Padding:
                    {
                        decodedAlgorithm.Padding.Add(GetAttributeNameFromValue(reconstructedValue, MechPaddings.Attributes));
                        break;
                    }

                    case DerTag.KeyLength:
                    {
                        decodedAlgorithm.KeyLength.Add(reconstructedValue);
                        break;
                    }

                    case DerTag.KeyExchangeAlg:
                    {
                            decodedAlgorithm.AlgorithmName = GetAttributeNameFromValue(reconstructedValue, MechCipherNames.Attributes);
                            decodedAlgorithm.AlgorithmType = "KeyExchange";
                        break;
                    }

                    case DerTag.KeyLengthP:
                    {
                        decodedAlgorithm.KeyLengthP.Add(reconstructedValue);
                        break;
                    }

                    default:
                    {
                        // Any tag outside the known set fails the whole parcel, rather than being
                        // skipped.
                        throw new PridevikException(
                        PridevikError.Instance.GetString("PridevikInvalidDerTag"),
                        "PridevikInvalidDerTagNumber",
                        "Received:" + member.Tag);
                    }
                } // end switch
            } // end for()

            return decodedAlgorithm;
        }
        #endregion
        #region Properties
        /// <summary>
        /// The singleton instance
        /// </summary>
        public static CipherSuites Instance
        {
            get { return (_Instance); }
        }

        /// <summary>
        /// The DER encoded cipher suites for network messaging
        /// </summary>
        public byte[] DerEncodedCipherSuites
        {
            get { return (_DerEncodedCipherSuites); }
        }

        /// <summary>
        /// A list of ciphersuites (algorithms)
        /// </summary>
        public List<Algorithm> SupportedAlgorithms
        {
            get { return (_SupportedAlgorithms); }
        }

        /// <summary>
        /// The names of the supported algorithms.
        /// </summary>
        public static List<string> SupportedAlgorithmNames
        {
            get { return (_SupportedAlgorithmNames); }
        }

        /// <summary>
        /// Gets the type of the algorithm dictionary.
        /// </summary>
        public static Dictionary<string, string> SupportedAlgorithmTypes
        {
            get { return (_SupportedAlgorithmTypes); }
        }


        /// <summary>
        /// Gets the mode of the algorithm dictionary.
        /// </summary>
        public static Dictionary<string, List<string>> SupportedAlgorithmModes
        {
            get { return (_SupportedAlgorithmModes); }
        }

        /// <summary>
        /// Gets the padding of the algorithm dictionary.
        /// </summary>
        public static Dictionary<string, List<string>> SupportedAlgorithmPaddings
        {
            get { return (_SupportedAlgorithmPaddings); }
        }

        /// <summary>
        /// Gets the key length of the algorithm dictionary.
        /// </summary>
        public static Dictionary<string, List<int>> SupportedAlgorithmKeyLengths
        {
            get { return (_SupportedAlgorithmKeyLengths); }
        }

        /// <summary>
        /// Gets the P key length of the algorithm dictionary.
        /// </summary>
        public static Dictionary<string, List<int>> SupportedAlgorithmKeyLengthPs
        {
            get { return (_SupportedAlgorithmKeyLengthPs); }
        }

        /// <summary>
        /// This list belongs to the instance and starts empty. Only Instantiate and
        /// DecodeCipherSuitesParcel add to it.
        /// </summary>
        List<Algorithm> _SupportedAlgorithms = new List<Algorithm>();
        #endregion
    }
}
