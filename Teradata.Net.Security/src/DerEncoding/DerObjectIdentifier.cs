using System;
using System.Collections.Generic;
using System.Text;


namespace Teradata.Net.Security.DerEncoding
{
    /// <summary>encapsulating the Distinguished Encoding Rules (DER) for Object Identifiers</summary>
    /// <remarks>
    /// <para>
    /// The DerObjectIdentifier class is created to show an appropriate object identifier of the .Net Security
    /// Client product.  An adequate three fields of the DerObjectIdentifier are the DerData (which holds unencoded
    /// data), the DerBitString Container (which holds encoded data), and a Tag (which indicates the type of data
    /// held within the DerData)
    /// </para>
    /// </remarks>
    public class DerObjectIdentifier : DerElement
    {
        /// <summary>
        /// Octet count of the DER contents, built up by AddArc during ParseOid. The first two arcs
        /// share one octet, and each later arc adds its base-128 length. For example, "1.2.840"
        /// gives 1 + 2 = 3.
        /// </summary>
        private int EncodedLength = 0;

        /// <summary>Constructor to create an Object Identifier from string input</summary>
        /// <param name="oid">string representation of the OID</param>
        /// <remarks>
        /// <para>
        /// The class is architected such that is expects data in one of three formats.<br/>
        ///  1) String<br/>
        ///  2) Byte[]<br/>
        ///  2) DerData<br/>
        /// </para>
        /// <para>
        /// Parses an OID in the dotted-decimal format, validating each
        /// element to ensure correct ranges.  Creates an OID structure
        /// in DER format and stores it in the ObjectIdentifier field.
        /// </para>
        /// </remarks>
        public DerObjectIdentifier(string oid)
        {
            // Parsing runs first, so a malformed string throws before any tag is assigned.
            ParseOid(oid);
            this.UniversalTag = X208Tag.ObjectIdentifier;
        }

        /// <summary>Constructor to create an OID from string input and user defined class/tag</summary>
        /// <param name="oid">string representation of the OID</param>
        /// <param name="derClass">user-defined DerClass</param>
        /// <param name="tag">user-defined tag</param>
        public DerObjectIdentifier(string oid, DerClass derClass, int tag)
        {
            // Class and tag come from the caller instead of the universal OBJECT IDENTIFIER tag,
            // while the contents keep the same encoding.
            ParseOid(oid);
            this.Tag = tag;
            this.Class = derClass;
        }

        /// <summary>Constructor to create an OID from DER encoded in DerData</summary>
        /// <param name="encodedData">the DER structure encoded within the DerData container</param>
        public DerObjectIdentifier(DerData encodedData) : base()
        {
            // Validation runs before the instance takes the container, so rejected input is never
            // stored or locked.
            ValidateData(encodedData);
            this.UniversalTag = X208Tag.ObjectIdentifier;
            this.IsPrimitive = true;
            this.Data = encodedData;
            this.Data.Lock();
        }

        /// <summary>Constructor to create an OID from DER encoded in a byte array</summary>
        /// <param name="encodedData">the byte array to use to create an OID</param>
        /// <remarks>Argument Null exception if attempt to create with a null byte array</remarks>
        public DerObjectIdentifier(byte[] encodedData) : base()
        {
            // Null is rejected here because Data is built from the array before ValidateData gets
            // a chance to check it.
            if (encodedData == null)
            {
                throw new ArgumentNullException("encodedData");
            }

            this.UniversalTag = X208Tag.ObjectIdentifier;
            this.IsPrimitive = true;
            // In this constructor, Data is assigned and locked before validation. A failing
            // ValidateData therefore throws from the constructor after the container is already
            // locked.
            Data = new DerData(encodedData);
            Data.Lock();
            ValidateData(Data);
        }

        /// <summary>Constructor to create an OID from DER encoded in DerData and user defined class/tag</summary>
        /// <param name="encodedData">the DER structure encoded within a DerData container</param>
        /// <param name="tag">user-defined tag</param>
        /// <param name="derClass">user-defined DerClass</param>
        public DerObjectIdentifier(DerData encodedData, int tag, DerElement.DerClass derClass) : base()
        {
            // Same order as the DerData constructor: validate first, then apply the caller's class
            // and tag and lock the data.
            ValidateData(encodedData);
            this.Class = derClass;
            this.Tag = tag;
            this.IsPrimitive = true;
            this.Data = encodedData;
            this.Data.Lock();
        }

        /// <summary>Return the OID value as a string</summary>
        public string Value
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // The first octet holds root*40 + second arc. For example, 42 gives "1.2".
                // ParseOid caps the second arc at 39, so the division splits the pair back
                // exactly.
                UInt64 v = (UInt64)(this.Data[0] / 40);
                sb.Append(v.ToString());
                v = (UInt64)(this.Data[0] % 40);
                sb.Append(".");
                sb.Append(v.ToString());
                v = 0;
                for (int i = 1; i < this.Data.Length; i++)
                {
                    // Each later octet adds 7 bits. A clear high bit ends the arc, so 0x86 0x48
                    // gives 6*128 + 72 = 840.
                    v <<= 7;
                    v |= this.Data[i] & 0x7FUL;
                    // Octets after the last terminating octet are dropped. ValidateData rejects
                    // that case for input given as encoded data.
                    if ((this.Data[i] & 0x80) == 0)
                    {
                        sb.Append(".");
                        sb.Append(v.ToString((IFormatProvider)null));
                        v = 0;
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>Create a String out of the Value</summary>
        /// <remarks>This will actually return the OID as a string</remarks>
        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// Records one arc and grows EncodedLength. The first arc adds nothing, the second sets the
        /// shared first octet, and every later arc adds ceil(bits/7) octets, with at least one
        /// octet even for 0.
        /// </summary>
        private void AddArc(List<UInt64> arcs, UInt64 arc)
        {
            int i = arcs.Count;

            if (i != 0)
            {
                if (i == 1)
                {
                    // The count is reset to 1 here rather than incremented, because the root arc
                    // and second arc occupy a single octet together.
                    EncodedLength = 1;
                }
                else
                {
                    UInt64 arcLength = arc;

                    // A do-while is used so that an arc of 0 still counts one octet.
                    do
                    {
                        arcLength >>= 7;
                        EncodedLength++;
                    }
                    while (arcLength > 0L);
                }
            }
            arcs.Add(arc);
        }

        /// <summary>Parses the OID in the dotted-decimal format</summary>
        /// <param name="oid">the OID to transform into value and DER encodings</param>
        /// <remarks>
        /// <para>
        /// The OID contents are broken into 64-bit integers (arcs) and the DER
        /// encoding is generated and stored in the Data container.
        /// </para>          
        /// <para>
        /// First verification is used to avoid and DER encoding rule violations:
        ///  e.g. leading dots, zero leading arcs (e.g. 0.03.41) etc.
        /// </para>
        /// </remarks>
        private void ParseOid(string oid)
        {
            if (oid == null)
            {
                throw new ArgumentNullException("oid");
            }

            // Break the contents of 'oid' into 64-bit integers (arcs) saved them into oidValueArray
            List<UInt64> oidValueArray = new List<UInt64>();
            UInt64 arc = 0UL;
            // True at the start and right after each dot, meaning no digit of the current arc has
            // been read yet. It is used both to detect empty arcs and to mark the arc's first
            // digit.
            bool skipLeadingZeroCheck = true; // true to skip leading zero checks.
            bool leadingZero = false;
            int position;

            // First verification is used to avoid any exceptions later in the 
            // generation of the DER encodings.
            for (int i = 0; i < oid.Length; i++)
            {
                if ('.' == oid[i])
                {
                    // A dot seen before any digit of the current arc means the arc is empty. At
                    // index 0 that is a leading dot; anywhere else it is two dots in a row.
                    if (skipLeadingZeroCheck)
                    {
                        if (0 == i)
                        {
                            throw new ArgumentOutOfRangeException("oid", DerMessages.SKEY_DerOidLeadingDot);
                        }

                        throw new ArgumentOutOfRangeException("oid", DerMessages.SKEY_DerOidContiguousDots);
                    }

                    skipLeadingZeroCheck = true;
                    leadingZero = false;

                    AddArc(oidValueArray, arc);
                    arc = 0;
                }
                else
                {
                    if ((char)('0') <= oid[i] && oid[i] <= (char)('9'))
                    {
                        if (leadingZero)
                        {
                            throw new ArgumentOutOfRangeException("oid", DerMessages.SKEY_DerOidLeadingZero);
                        }

                        // Only a '0' as an arc's first digit is remembered. Any digit after it
                        // then fails, so "0" is accepted but "03" is rejected.
                        leadingZero = skipLeadingZeroCheck && (char)('0') == oid[i];
                        skipLeadingZeroCheck = false;

                        // The value is built in decimal, one digit at a time.
                        arc *= 10;
                        arc += (UInt64)(oid[i] - (char)('0'));

                        // verify that any arc is within
                        // range of the unsigned 64-bit integer.
                        // highest bit is 0x8000 0000 0000 0000
                        if ((0x8000000000000000UL & arc) != 0)
                        {
                            throw new ArgumentOutOfRangeException("oid", DerMessages.SKEY_DerOidArcTooBig);
                        }
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("oid", DerMessages.SKEY_DerOidIllegalCharacter);
                    }
                }
            }

            // Still true after the loop means the last arc is empty. That covers a trailing dot
            // and also the empty string.
            if (skipLeadingZeroCheck)
            {
                throw new ArgumentOutOfRangeException("oid", DerMessages.SKEY_DerOidTrailingDot);
            }

            AddArc(oidValueArray, arc); // get the last arc

            // DER needs at least two arcs to form the combined first octet. A single arc such as
            // "1" is rejected here.
            if (oidValueArray.Count < 2)
            {
                throw new ArgumentOutOfRangeException("oid", DerMessages.SKEY_DerOidTooFewArcs);
            }

            // Root arcs are limited to 0, 1 or 2.
            if (oidValueArray[0] > 0x2)
            {
                throw new ArgumentOutOfRangeException("oid", DerMessages.SKEY_DerOidRootArcTooBig);
            }

            // The second arc is limited to 39 (0x27) for every root, including 2. This keeps
            // root*40 + second below 120, so it fits in one octet and decodes back exactly in
            // Value.
            if (oidValueArray[1] > 0x27)
            {
                throw new ArgumentOutOfRangeException("oid", DerMessages.SKEY_DerOidSecondArcTooBig);
            }

            // Verification is complete.
            // Build 8-bit octets of the encoded OID in DER format, and store them in our DerData container.
            byte[] buffer = new byte[EncodedLength];
            // Example: "1.2.840" gives a first octet of 1*40 + 2 = 42.
            buffer[0] = (byte)(oidValueArray[0] * 40 + oidValueArray[1]);
            // Arcs are written from the end of the buffer backwards, so the buffer size must be
            // exactly EncodedLength, with no gaps at the start.
            position = EncodedLength;

            // Begin values encoding
            for (int i = oidValueArray.Count - 1; i > 1; i--)
            {
                arc = oidValueArray[i];

                // encode the base 128 low order bits of the arc, from the last arc down to the third arc.
                // The first 2 arcs (root and second arc) are reserved for special encoding in the first octet.
                buffer[--position] = (byte)(arc & 0x7F);

                // encode the remaining higher order bits, each octet with the continuation bit set.
                while (arc > 0x7F)
                {
                    arc >>= 7;
                    buffer[--position] = (byte)(arc & 0x7F | 0x80);
                }
            }   // End of values encoding

            this.IsPrimitive = true;
            // The Data built here is not locked, unlike the encoded-data constructors.
            this.Data = new DerData(buffer);
        }

        /// <summary>Validate any DER encoding assigned to this OID</summary>
        /// <param name="encodedData">the DER encoding to validate</param>
        /// <remarks>
        /// <para>
        /// The following are checked:
        ///  - the encoded data contains at least one octet
        ///  - the root arc is in within [0, 2], as defined in X208 1988
        ///  - the final octet terminates an arc
        ///  - the encoded values must contain no more than eight(8) contiguous continuation octets
        ///  - the encoded value must be "compact"
        /// </para>
        /// </remarks>
        private void ValidateData(DerData encodedData)
        {
            if (encodedData == null)
            {
                throw new ArgumentNullException("encodedData");
            }

            // An empty encoding has no first octet and cannot hold the required two arcs.
            if (encodedData.Length < 1)
            {
                throw new ArgumentOutOfRangeException("encodedData", DerMessages.SKEY_DerOidEncodedDataTooSmall);
            }

            // enforce the X208 DER rules
            if (encodedData[0] / 40 > 0x2)
            {
                throw new ArgumentOutOfRangeException("encodedData", DerMessages.SKEY_DerOidRootArcTooBig);
            }

            // oidValue's last byte cannot have bit8 set
            if ((encodedData[encodedData.Length - 1] & 0x80) != 0)
            {
                throw new ArgumentOutOfRangeException("encodedData", DerMessages.SKEY_DerOidUnTerminatedFinalArc);
            }

            short octets = 0; // we begin with zero at the start of every arc.

            // Index 0 is skipped because the first octet holds the combined root and second arc,
            // not a base-128 group.
            for (int i = 1; i < encodedData.Length; i++)
            {
                if ((encodedData[i] & 0x80) != 0)
                {
                    // an arc may not begin with a 0x80 octet, since the encoding
                    // would then not be compact.
                    if (octets == 0 && encodedData[i] == 0x80)
                    {
                        throw new ArgumentOutOfRangeException("encodedData", DerMessages.SKEY_DerOidNotCompact);
                    }

                    octets++;
                }
                else
                {
                    // then we are about to transition back to another arc and
                    // must evaluate if the octet count is greater than 8.
                    if (octets > 8)
                    {
                        throw new ArgumentOutOfRangeException("encodedData", DerMessages.SKEY_DerOidArcTooBig);
                    }

                    // Reset the octet count for the next arc
                    octets = 0;
                }
            }
    }
  }
}
