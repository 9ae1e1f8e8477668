using System;
using Teradata.Net.Security.Mechanisms;
namespace Teradata.Net.Security.Cryptography
{
    /// <summary>
    /// [The QualityOfProtection class provides temporary storage of the Quality Of Protection for a particular Cipher Suite.
    /// ]
    /// </summary>
    public sealed class QualityOfProtection
    {
        #region Member Variables
        /// <summary>
        /// Holds one cipher suite's settings as plain strings and ints. The setters do no
        /// validation; IsQopSupported is the check.
        /// </summary>
        private string _ConfidentialityAlgorithm;
        private string _IntegrityAlgorithm;
        private int _KeySize;
        private string _Mode;
        private string _Padding;
        private string _KeyExchangeAlgorithm;
        private int _KeyLengthP;
        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// [QualityOfProtection Constructor.
        /// ]
        /// </summary>
        public QualityOfProtection()
        {
        }
        /// <summary>
        /// [QualityOfProtection Constructor.
        /// ]
        /// </summary>
        public QualityOfProtection(GlobalQOPElement globalQOPElement)
        {
            // A null element throws at once, before any attribute is read.
            if (globalQOPElement == null)
            {
                throw new ArgumentNullException("globalQOPElement");
            }
            ElementToObjectMap rootMap = globalQOPElement.RootParent;

            /*
             * obtain:
             *  ConfidentialityAlgorithm
             */
            this.ConfidentialityAlgorithm = globalQOPElement.GetAttributeValue("ConfidentialityAlgorithm");

            /*
             * obtain:
             *  IntegrityAlgorithm
             */
            this.IntegrityAlgorithm = globalQOPElement.GetAttributeValue("IntegrityAlgorithm");


            /*
             * obtain:
             *  KeySize
             */
            ElementToObjectMap legalKeyLength = rootMap.LocateElement("LegalValues/KeyLength");
            // The element's KeyLength value is passed into the LegalValues/KeyLength element, and
            // the integer that comes back becomes KeySize.
            this.KeySize = legalKeyLength.GetAttributeValueAsInt32(globalQOPElement.GetAttributeValue("KeyLength"));

            /*
             * obtain:
             *  Mode
             */
            this.Mode = globalQOPElement.GetAttributeValue("Mode");

            /*
             * obtain:
             *  Padding
             */
            this.Padding = globalQOPElement.GetAttributeValue("Padding");

            // For EI's extended ASN encoding
            if (globalQOPElement.Attributes.ContainsKey("KeyExchangeAlgorithm"))
            {
                this.KeyExchangeAlgorithm = globalQOPElement.GetAttributeValue("KeyExchangeAlgorithm");
            }
            if (globalQOPElement.Attributes.ContainsKey("KeyLengthP"))
            {
                ElementToObjectMap legalKeyLengthP = rootMap.LocateElement("LegalValues/KeyLengthP");
                this.KeyLengthP = legalKeyLengthP.GetAttributeValueAsInt32(globalQOPElement.GetAttributeValue("KeyLengthP"));
            }
        }
        #endregion

        #region Class Properties

        /// <summary>
        /// [Used to get and set the _ConfidentialityAlgorithm member value.
        /// ]
        /// </summary>
        public string ConfidentialityAlgorithm
        {
            get { return _ConfidentialityAlgorithm; }
            set { _ConfidentialityAlgorithm = value; }
        }
        /// <summary>
        /// [Used to get and set the _IntegrityAlgorithm member value.
        /// ]
        /// </summary>
        public string IntegrityAlgorithm
        {
            get { return _IntegrityAlgorithm; }
            set { _IntegrityAlgorithm = value; }
        }
        /// <summary>
        /// [Used to get and set the _KeySize member value.
        /// ]
        /// </summary>
        public int KeySize
        {
            get { return _KeySize; }
            set { _KeySize = value; }
        }
        /// <summary>
        /// [Used to get and set the _Mode member value.
        /// ]
        /// </summary>
        public string Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }
        /// <summary>
        /// [Used to get and set the _Padding member value.
        /// ]
        /// </summary>
        public string Padding
        {
            get { return _Padding; }
            set { _Padding = value; }
        }
        /// <summary>
        /// [Used to get and set the _KeyExchangeAlgorithm member value.
        /// ]
        /// </summary>
        public string KeyExchangeAlgorithm
        {
            get { return _KeyExchangeAlgorithm; }
            set { _KeyExchangeAlgorithm = value; }
        }
        /// <summary>
        /// [Used to get and set the _KeyLengthP member value.
        /// ]
        /// </summary>
        public int KeyLengthP
        {
            get { return _KeyLengthP; }
            set { _KeyLengthP = value; }
        }
        #endregion Class Properties

        #region Class Methods

        /// <summary>
        /// [This method is used to determine supported Cipher Suites.
        /// ]
        /// </summary>
        /// <param name="Qop"><see cref="Teradata.Net.Security.Cryptography.QualityOfProtection"/>.
        /// </param>
        /// <returns>[boolean indicating whether the supplied Quality of Protection is supported in this implementation.
        /// ]</returns>
        public static bool IsQopSupported(QualityOfProtection Qop)
        {
            /*
             * check that the confidentiality, integrity and key exchange algorithms are all supported
             */
            if (!CipherSuites.SupportedAlgorithmNames.Contains(Qop.ConfidentialityAlgorithm) ||
                !CipherSuites.SupportedAlgorithmNames.Contains(Qop.IntegrityAlgorithm) ||
                !CipherSuites.SupportedAlgorithmNames.Contains(Qop.KeyExchangeAlgorithm))
            {
                // All three names must be in SupportedAlgorithmNames, including
                // KeyExchangeAlgorithm, which is unset when the element lacked that attribute.
                return false;
            }
            else
            {
                // The lookups below are indexed by ConfidentialityAlgorithm and
                // KeyExchangeAlgorithm, so they run only after both names pass the check above.
                if (!CipherSuites.SupportedAlgorithmModes[Qop.ConfidentialityAlgorithm].Contains(Qop.Mode))
                {
                    return false;
                }
                else if (!CipherSuites.SupportedAlgorithmPaddings[Qop.ConfidentialityAlgorithm].Contains(Qop.Padding))
                {
                    return false;
                }
                else if (!CipherSuites.SupportedAlgorithmKeyLengths[Qop.ConfidentialityAlgorithm].Contains(Qop.KeySize))
                {
                    return false;
                }
                else if (!CipherSuites.SupportedAlgorithmKeyLengthPs[Qop.KeyExchangeAlgorithm].Contains(Qop.KeyLengthP))
                {
                    // KeyLengthP is checked against the key exchange algorithm's lengths, not the
                    // cipher's.
                    return false;
                }
            }

            return true;
        }
        #endregion Class Methods
    }
}
