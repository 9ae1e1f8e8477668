namespace Teradata.Net.Security.DerEncoding
{
    using System;
    using System.Text;

    /// <summary>
    /// This class implements the part of the X.208 ASN.1 string type that is used
    /// by the authentication token structures.
    /// </summary>
    public class DerString : DerElement
    {

        /// <summary>
        /// Create a new element that contains a well-formed DER encoded
        /// element beginning at a specified offset inside another byte array.
        /// </summary>
        /// <param name="element">
        /// The byte array containing the element.
        /// </param>
        /// <param name="offset">
        /// The offset in the array at which the element begins.
        /// </param>
        /// <returns>
        ///  
        /// Constructs a new <see cref = "DerString" />.
        /// </returns>
        public DerString(byte[] element, int offset) : base(element, offset)
        {
        }

        /// <summary> 
        /// Create a new encoded DER string containing a given array of bytes.
        /// </summary>
        /// <param name="content">
        /// The array of bytes from which the new DER string should be
        /// constructed.
        /// </param>
        /// <returns>
        ///  
        /// Constructs a new <see cref = "DerString" />.
        /// </returns>
        public DerString(byte[] content)
            : this(DerClass.Universal, (int)X208Tag.OctetString, content)
        {
        }

        /// <summary>
        /// Create a new encoded DER string containing a given array of bytes. 
        /// The class will default to UNIVERSAL.
        /// </summary>
        /// <param name="tag">
        /// Tag type of the string.
        /// </param>
        /// <param name="content">
        /// The array of bytes from which the new DER string should be
        /// constructed.
        /// </param>
        /// <returns>
        ///  
        /// Constructs a new <see cref = "DerString" />.
        /// </returns>
        public DerString(int tag, byte[] content)
            : this(DerClass.Universal, tag, content)
        {
        }

        /// <summary>
        /// Create a new encoded DER string containing a given array of bytes,
        /// using the specified class and tag.
        /// </summary>
        /// <param name="derClass">
        /// DER class that encompasses the element being created
        /// </param>
        /// <param name="tag">
        /// Tag type of the string.
        /// </param>
        /// <param name="content">
        /// The array of bytes from which the new DER string should be
        /// constructed.
        /// </param>
        /// <returns>
        ///  
        /// Constructs a new <see cref = "DerString" />.
        /// </returns>
        public DerString(DerClass derClass, int tag, byte[] content)
        {
            this.InitializeDerString(derClass, tag, content);
        }

        /// <summary>
        /// Create a DerString based on the derClass, tag, and encodedData parameters.
        /// </summary>
        /// <param name="derClass">
        /// DER class that encompasses the element being created.
        /// </param>
        /// <param name="tag">
        /// Tag type of the string.
        /// </param>
        /// <param name="encodedData">
        /// The encoded DER string.
        /// </param>
        public DerString(DerClass derClass, int tag, DerData encodedData)
        {
            // Unlike the byte-array constructors, this one does not check the class or the tag.
            // The given data is also taken over and locked instead of copied.
            if (encodedData == null)
            {
                throw new ArgumentNullException("encodedData");
            }

            this.Class = derClass;
            this.Tag = tag;
            this.IsPrimitive = true;
            this.Data = encodedData;
            this.Data.Lock();
        }


        /// <summary>
        /// Create a new encoded DER string containing a given string of
        /// characters (converted to UTF-8 encoding).
        /// </summary>
        /// <param name="content">
        /// The string of characters from which the new DER string should be
        /// constructed.
        /// </param>
        /// <returns>
        ///  
        /// Constructs a new <see cref = "DerString" />.
        /// </returns>
        public DerString(string content)
            : this(DerClass.Universal, (int)X208Tag.OctetString, content)
        {
        }

        /// <summary>
        /// Create a new encoded DER string containing a given string of
        /// characters (converted to UTF-8 encoding).  
        /// The class will default to UNIVERSAL.
        /// </summary>
        /// <param name="tag">
        /// Tag type of the string.
        /// </param>
        /// <param name="content">
        /// The string of characters from which the new DER string should be
        /// constructed.
        /// </param>
        /// <returns>
        ///  
        /// Constructs a new <see cref = "DerString" />.
        /// </returns>
        public DerString(int tag, string content)
            : this(DerClass.Universal, tag, content)
        {
        }

        /// <summary>
        /// Create a new encoded DER string containing a given string of
        /// characters (converted to UTF-8 encoding), using the specified class and
        /// tag.
        /// </summary>
        /// <param name="derClass">
        /// DER class that encompasses the element being created.
        /// </param>
        /// <param name="tag">
        /// Tag type of the string.
        /// </param>
        /// <param name="content">
        /// The string of characters from which the new DER string should be
        /// constructed.
        /// </param>
        /// <returns>
        ///  
        /// Constructs a new <see cref="DerString"/>.
        /// </returns>
        public DerString(DerClass derClass, int tag, string content)
        {
            // A null string is rejected here, before UTF-8 conversion, so the exception names this
            // parameter.
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }
            this.InitializeDerString(
                derClass,
                tag,
                Encoding.UTF8.GetBytes(content));
        }

        /// <summary>
        /// Translate the content of the DER string to a normal C# string.
        /// </summary>
        /// <returns>
        /// A string
        /// </returns>
        public string GetContentAsString()
        {
            // The content is decoded as UTF-8 even when the string was built from arbitrary bytes.
            // Invalid sequences become replacement characters, so the bytes do not round-trip.
            byte[] dataBytes = new byte[this.Data.Length];
            this.Data.CopyTo(dataBytes, 0);
            return Encoding.UTF8.GetString(dataBytes, 0, dataBytes.Length);
        }

        // ---- private methods ----

        /// <summary>
        /// Given the class, tag, and content to use for the new DER string, fully
        /// initialize the string.
        /// </summary>
        /// <param name="derClass">
        /// DER class that encompasses the element being created.
        /// </param>
        /// <param name="tag">
        /// Tag type of the element.
        /// </param>
        /// <param name="content">
        /// The array of bytes from which the new DER string should be
        /// constructed.
        /// </param>
        private void InitializeDerString(DerClass derClass, int tag, byte[] content)
        {
            // The class must fall in the enum range that ends at DerClass.Private. The tag only
            // has to be non-negative.
            if (((int)derClass < 0) || ((int)derClass > (int)DerClass.Private))
            {
                throw new ArgumentOutOfRangeException("derClass", 
                              "DerGenericOffsetOutOfRange");
            }
            if (tag < 0)
            {
                throw new ArgumentOutOfRangeException("tag", "DerGenericOffsetOutOfRange");
            }
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            this.Class = derClass;
            this.Tag = tag;
            this.IsPrimitive = true;
            // The content is wrapped in a new DerData here and not locked, unlike the constructor
            // that takes DerData.
            this.Data = new DerData(content);
        }

    }
}
