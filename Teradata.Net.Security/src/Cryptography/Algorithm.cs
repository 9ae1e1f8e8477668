namespace Teradata.Net.Security.Cryptography
{
    using System;
    using System.Collections.Generic;

    /// <summary> Algorithm encapsulates a Crytographic ALgorithm with properties
    /// including Key Length, Padding, Mode of operation etc.
    /// </summary>
    public sealed class Algorithm
    {
        private string _AlgorithmName;
        private string _AlgorithmType;
        private List<Int32> _KeyLength = new List<Int32>();
        private List<string> _Mode = new List<string>();
        private List<string> _Padding = new List<string>();
        private List<Int32> _KeyLengthP = new List<Int32>();

        /// <summary> Default ctor.
        /// </summary>
        public Algorithm()
        {
        }

        /// <summary>Create an Algorithm from the name of a supported cipher.
        /// </summary>
        /// <param name="AlgorithmNameString">Name of a supported cipher.
        /// </param>
        public Algorithm(String AlgorithmNameString)
        {
            if (AlgorithmNameString == null)
            {
                throw new System.ArgumentNullException("AlgorithmNameString");
            }

            this.AlgorithmName = AlgorithmNameString;
            // The type lookup indexes the dictionary directly. An unknown name therefore throws
            // KeyNotFoundException, while the other properties are optional and stay empty when
            // missing.
            this.AlgorithmType = CipherSuites.SupportedAlgorithmTypes[AlgorithmNameString];
            
            if (CipherSuites.SupportedAlgorithmKeyLengths.ContainsKey(AlgorithmNameString))
            {
                this.KeyLength = CipherSuites.SupportedAlgorithmKeyLengths[AlgorithmNameString];
            }

            if (CipherSuites.SupportedAlgorithmModes.ContainsKey(AlgorithmNameString))
            {
                this.Mode = CipherSuites.SupportedAlgorithmModes[AlgorithmNameString];
            }

            if (CipherSuites.SupportedAlgorithmPaddings.ContainsKey(AlgorithmNameString))
            {
                this.Padding = CipherSuites.SupportedAlgorithmPaddings[AlgorithmNameString];
            }
            
            if (CipherSuites.SupportedAlgorithmKeyLengthPs.ContainsKey(AlgorithmNameString))
            {
                this.KeyLengthP = CipherSuites.SupportedAlgorithmKeyLengthPs[AlgorithmNameString];
            }
        }
        
        /// <summary>Name of the Algorithm (e.g. DES, RSA etc.).
        /// </summary>
        public string AlgorithmName
        {
            get
            {
                return this._AlgorithmName;
            }

            set
            {
                this._AlgorithmName = value;
            }
        }
        
        /// <summary>Type of the Algorithm (e.g. Symetric, Asymetric).
        /// </summary>
        public string AlgorithmType
        {
            get
            {
                return this._AlgorithmType;
            }

            set
            {
                this._AlgorithmType = value;
            }
        }

        /// <summary>Supported Key Length List for the specified Algorithm.
        /// </summary>
        public List<Int32> KeyLength
        {
            get
            {
                // The getters return the internal list itself, so callers can change this instance
                // through it.
                return this._KeyLength;
            }

            set
            {
                // The setters copy the list, so later changes to the CipherSuites tables do not
                // reach this instance. A null value throws ArgumentNullException.
                this._KeyLength = new List<int>(value);
            }
        }

        /// <summary>Supported Mode of Operation List for the specified Algorithm.
        /// </summary>
        public List<string> Mode
        {
            get
            {
                return this._Mode;
            }

            set
            {
                this._Mode = new List<string>(value);
            }
        }

        /// <summary>Supported Padding Methods for the specified Algorithm.
        /// </summary>
        public List<string> Padding
        {
            get
            {
                return this._Padding;
            }

            set
            {
                this._Padding = new List<string>(value);
            }
        }
        
        /// <summary>Supported Key Length for the specified Algorithm for
        /// Public Key.
        /// </summary>
        public List<Int32> KeyLengthP
        {
            get
            {
                return this._KeyLengthP;
            }

            set
            {
                this._KeyLengthP = new List<int>(value);
            }
        }
    }
}
