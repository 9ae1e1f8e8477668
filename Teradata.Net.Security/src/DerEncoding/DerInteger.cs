namespace Teradata.Net.Security.DerEncoding
{
    using System;

    /// <summary>
    /// This class implements the part of the X.208 ASN.1 Integer type that is used
    /// by the network security library.
    /// </summary>
    public class DerInteger : DerElement
    {
        /// <summary>
        /// Create a new DER encoded integer from the value (which must be 
        /// <see cref="long"/>).
        /// </summary>
        /// <param name="intValue">
        /// The value of the integer as a <see cref="long"/>.  
        /// </param>
        /// <param name="tag">
        /// The type of the integer object.
        /// </param>
        internal DerInteger(long intValue, X208Tag tag)
        {
            this.InitializeDerElement(intValue, tag, DerClass.Universal);
        }

        /// <summary>
        /// Create a new DER encoded integer from a given value.
        /// </summary>
        /// <param name="intValue">
        /// The value of the integer as a <see cref = "long" />.  
        /// </param>
        /// <param name="tag">
        /// The type of the integer object.
        /// </param>
        /// <param name="derClass">
        /// The class of the integer object.
        /// </param>
        internal DerInteger(long intValue, X208Tag tag, DerClass derClass)
        {
            this.InitializeDerElement(intValue, tag, derClass);
        }

        /// <summary> 
        /// Originating constructor; accepts an unsigned encoded DER integer and
        /// interprets it with the given tag.  Subclasses may provide
        /// constructors that accept a <see cref="long" /> (adapted by a call
        /// to the other constructor) or that provide default tag values.
        /// </summary>
        /// <param name="encodedData">
        /// The encoded DER integer.
        /// </param>
        /// <param name="tag">
        /// The type of the integer object.
        /// </param>
        internal DerInteger(DerData encodedData, X208Tag tag)
        {
            this.InitializeDerElement(encodedData, tag, DerClass.Universal);
        }

        /// <summary>
        /// Originating constructor; accepts an unsigned encoded DER integer and
        /// interprets it with the given tag.  Subclasses may provide
        /// constructors that accept a <see cref = "long" /> (adapted by a call
        /// to the other constructor) or that provide default tag values.
        /// </summary>
        /// <param name="encodedData">
        /// The encoded DER integer.
        /// </param>
        /// <param name="tag">
        /// The type of the integer object.
        /// </param>
        /// <param name="derClass">
        /// The class of the integer object.
        /// </param>
        internal DerInteger(DerData encodedData, X208Tag tag, DerClass derClass)
        {
            this.InitializeDerElement(encodedData, tag, derClass);
        }

        /// <summary>
        ///  
        /// Create a new DER encoded integer from the value (which must be 
        /// <see cref = "long" />).   
        /// </summary>
        /// <param name="baseValue">
        /// The value of the integer as a <see cref = "long" />.  
        /// </param>
        public DerInteger(long baseValue)
        {
            this.InitializeDerElement(baseValue, X208Tag.Integer, DerClass.Universal);
        }

        /// <summary>
        ///  
        /// Originating constructor; accepts an unsigned encoded DER integer and
        /// interprets it with the given tag.  Subclasses may provide
        /// constructors that accept a <see cref = "long" /> (adapted by a call
        /// to the other constructor) or that provide default tag values.
        /// </summary>
        /// <param name="encodedData">
        /// The encoded DER integer.
        /// </param>
        public DerInteger(DerData encodedData)
        {
            this.InitializeDerElement(encodedData, X208Tag.Integer, DerClass.Universal);
        }

        /// <summary>
        /// Translate the contents of this DER integer object to a <see cref = "long" />
        /// value.
        /// </summary>
        /// <returns>
        /// The value as a <see cref = "long" />.
        /// </returns>
        public long Value
        {
            get
            {
                long newValue;
                // A set top bit marks a negative value, so the accumulator starts as all ones and
                // the shifts keep the sign. For example, data FF 7F gives -129, and data 00 80
                // gives 128.
                if ((0x80 & this.Data[0]) != 0)
                {
                    newValue = -1;
                }
                else
                {
                    newValue = 0;
                }
                // Data longer than 8 bytes would shift the leading bytes out of the long. The
                // DerData constructor rejects such input, but the long constructor never produces
                // it either.
                for (int i = 0; i < this.Data.Length; ++i)
                {
                    newValue <<= 8;
                    newValue |= this.Data[i];
                }
                return newValue;
            }
        }

        /// <summary>
        ///  
        /// Print the value of a DerInteger as formatted <see cref = "string" />.
        /// </summary>
        /// <returns>
        /// A <see cref = "string" />.
        /// </returns>
        public override string ToString()
        {
                return this.Value.ToString();
        }

        // ---- private methods ----

        private void InitializeDerElement(long intValue, X208Tag tag, DerClass derClass)
        {
            // The value is first written as 8 big-endian bytes. The redundant leading sign bytes
            // are then cut off, which leaves the shortest two's-complement form that DER requires.
            byte[] encoding = new byte[8];

            long tmp = intValue;
            int limit;

            for (limit = 0; limit < encoding.Length; ++limit)
            {
                encoding[encoding.Length - limit - 1] = (byte)(tmp & 0xff);
                tmp >>= 8;
            }
            if (intValue >= 0)
            {
                // This finds the first byte that is not zero. The loop stops at the last byte, so
                // zero still keeps one byte, 00.
                for (limit = 0; limit < encoding.Length - 1; ++limit)
                {
                    if (encoding[limit] != 00)
                    {
                        break;
                    }
                }
                // If the first kept byte has its top bit set, one 00 byte is kept before it so the
                // value still reads as positive. For example, 128 encodes as 00 80, not 80.
                if ((0x80 & encoding[limit]) != 0)
                {
                    --limit;
                }
            }
            else
            {
                // For a negative value, leading FF bytes are skipped. The loop stops at the last
                // byte, so -1 encodes as the single byte FF.
                for (limit = 0; limit < encoding.Length - 1; ++limit)
                {
                    if (0xff != encoding[limit])
                    {
                        break;
                    }
                }
                // If the first kept byte lacks the sign bit, one FF is kept before it so the value
                // stays negative. For example, -129 encodes as FF 7F.
                if ((0x80 & encoding[limit]) == 0)
                {
                    --limit;
                }
            }
            // At this point limit is the index of the first byte to keep, so the result is the
            // tail of the 8-byte buffer.
            byte[] trimmed = new byte[encoding.Length - limit];

            for (limit = 0; limit < trimmed.Length; ++limit)
            {
                trimmed[limit] = encoding[encoding.Length - trimmed.Length + limit];
            }
            this.Tag = (int)tag;
            this.Class = derClass;
            this.IsPrimitive = true;
            this.Data = new DerData(trimmed);
        }

        private void InitializeDerElement(DerData encodedData, X208Tag tag, DerClass derClass)
        {
            if (encodedData == null)
            {
                throw new ArgumentNullException("encodedData");
            }
            // More than 8 content bytes cannot fit in the long that Value returns.
            if (encodedData.Length > 8)
            {
                throw new ArgumentOutOfRangeException(
                    "encodedData",
                    "DerIntegerTooLong");
            }
            // This rejects non-minimal encodings, meaning a leading 00 or FF that only repeats the
            // sign bit of the next byte. Those leading bytes would make the DER encoding
            // non-unique.
            if (encodedData.Length >= 2)
            {
                if (((encodedData[0] == 0) && ((0x80 & encodedData[1]) == 0)) ||
                    ((0xff == encodedData[0]) && ((0x80 == (0x80 & encodedData[1])))))
                {
                    throw new ArgumentException(
                        DerMessages.Instance.GetString("DerIntegerNotCompact"),
                        "encodedData");
                }
            }
            this.Tag = (int)tag;
            this.Class = derClass;
            this.IsPrimitive = true;
            this.Data = encodedData;
            // The caller's buffer is locked rather than copied, so it becomes shared with this
            // element.
            this.Data.Lock();
        }
    }
}
