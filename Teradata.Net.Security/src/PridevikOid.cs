namespace Teradata.Net.Security
{
    using System;
    using Teradata.Net.Security.DerEncoding;

    /// <summary>
    /// OID Class Derived from DerObjectIdentifier for Local use
    /// </summary>
    ///<remarks>
    /// Every security mechanism has at least one OID associated with it.  There
    /// is an additional OID called a negotiation OID that defines the transactions
    /// related to negotiating which underlying mechanism to use during an actual
    /// session transaction.
    ///</remarks>
    public sealed class PridevikOid : DerObjectIdentifier
    {
        /// <summary>
        /// Never null. The setter turns null into an empty string.
        /// </summary>
        private string _FriendlyName;

        /// <summary>Constructor to create an Object Identifier from string input</summary>
        /// <param name="oid">the string form of the OID</param>
        /// <remarks>
        /// <para>
        /// The class is designed such that is only requires the String form of
        /// the Oid to be generated.
        /// </para>
        /// <para>
        /// Parses an OID in the dotted-decimal format, validating each
        /// element to ensure correct ranges.  Creates an OID structure
        /// in DER format and stores it in the ObjectIdentifier field.
        /// </para>
        /// </remarks>
        public PridevikOid(string oid) : base(oid)
        {
            // Constructors without a name store an empty string, so FriendlyName is never null.
            this.FriendlyName = "";
        }

        /// <summary>Constructor to create an Object Identifier from string input</summary>
        /// <param name="oid">the string form of the OID</param>
        /// <param name="friendlyName">the English based name of the mechanism</param>
        /// <remarks>
        /// <para>
        /// In addition to the oid being created within the constructor we
        /// also add a Friendly Name Property.
        /// </para>
        /// <para>
        /// Parses an OID in the dotted-decimal format, validating each
        /// element to ensure correct ranges.  Creates an OID structure
        /// in DER format and stores it in the ObjectIdentifier field.
        /// </para>
        /// </remarks>
        public PridevikOid(string oid, string friendlyName) : base(oid)
        {
            this.FriendlyName = friendlyName;
        }

        /// <summary>Constructor to create an Object Identifier from DER encode DerData</summary>
        /// <param name="encodedData">the DER structure encoded within the DerData container</param>
        /// <remarks>
        /// Validate the DER encoding provided has proper X.208 Encodings which meet the scrutiny
        /// set forth in our API of this.ValidateData().
        /// </remarks>
        public PridevikOid(DerData encodedData) : base(encodedData)
        {
            this.FriendlyName = "";
        }

        /// <summary>Constructor to create an Object Identifier</summary>
        /// <param name="encodedData">the DER structure encoded within the DerData container</param>
        /// <param name="friendlyName">the English based name of the mechanism</param>
        /// <remarks>
        /// Validate the DER encoding provided has proper X.208 Encodings which meet the scrutiny
        /// set forth in our API of this.ValidateData().
        /// </remarks>
        public PridevikOid(DerData encodedData, string friendlyName) : base(encodedData)
        {
            this.FriendlyName = friendlyName;
        }

        /// <summary>Constructor to create an Object Identifier from DER encoded in a byte array</summary>
        /// <param name="encoding">the byte array to use to create an OID</param>
        /// <remarks>throw the base exceptions of both argument null (if encoding is null)
        /// and argument out of range (if the bytes contain invalid characters or will not conform to expectation.</remarks>
        public PridevikOid(byte[] encoding) : base(encoding)
        {
            this.FriendlyName = "";
        }

        /// <summary>Constructor to create an Object Identifier from DER encoded in a byte array</summary>
        /// <param name="encoding">the byte array to use to create an OID</param>
        /// <param name="friendlyName">the English based name of the mechanism</param>
        /// <remarks>throw the base exceptions of both argument null (if encoding is null)
        /// and argument out of range (if the bytes contain invalid characters or will not conform to expectation.</remarks>
        public PridevikOid(byte[] encoding, string friendlyName) : base(encoding)
        {
            this.FriendlyName = friendlyName;
        }

        /// <summary>Readonly Property OID's FriendlyName</summary>
        public string FriendlyName
        {
            get
            {
                return _FriendlyName;
            }
            // The setter is private, so the name is fixed once construction finishes.
            private set
            {
                // Null is stored as an empty string, so readers never need a null check.
                if (value == null)
                {
                    _FriendlyName = "";
                }
                else
                {
                    _FriendlyName = value;
                }
            }
        }
    } // End PridevikOid
}
