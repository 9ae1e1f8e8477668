using System;

namespace Teradata.Net.Security.DerEncoding
	{
    /// <summary>
    /// An ASN.1 DER element. Each field can be set only once, and a field read before it is set
    /// throws. An element is either primitive with Data or constructed with Members, never both.
    /// </summary>
    public class DerElement
	    {
		public enum DerClass
		    {
		    Universal = 0,
		    Application = 1,
		    ContextSpecific = 2,
		    Private = 3
		    }
		public enum X208Tag
		    {
		    EndOfContents = 0, /* Common (EOC) reserved for use in encodings of the value part of
				  * data r unencoded data that has indefinite length (see Recommendation Q.1400)
				  */
			Boolean = 1,
		    Integer = 2,
		    BitString = 3,
		    OctetString = 4,
		    Null = 5,
		    ObjectIdentifier = 6,
		    Enumerated = 10,
		    RelativeObjectIdentifier = 13,
		    Sequence = 16,
		    Set = 17
		    }
		private DerData _Data;
		private int _Tag;
		private DerClass _Class;
		private bool _IsConstructed;
		private DerElements _Members;
		private DerInitialization InitFlags;
		private int _OriginalLength;
		/// <summary>
		/// Initialize a DerElement given an encoded DER element.
		/// </summary>
		/// <param name="element">An array of bytes in DER encoded format.</param>
		/// <param name="offset">Offset within the <paramref name="element"/> 
		/// from which to decode.</param>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="element"/> does not have a valid output format.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="element"/> is a null object or has zero length.
		/// </exception>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// <paramref name="offset"/> specifies more bytes than <paramref name="element"/> 
		/// contains.
		/// </exception>
		public DerElement(byte[] element, int offset)
		    {
		    if (null == element)
			{
			throw new ArgumentNullException("element");
			}
		    // At least two bytes, the identifier and the length, must remain from offset.
		    if ((offset < 0)
			|| ((element.Length - offset) < 2))
			{
			throw new System.ArgumentOutOfRangeException("offset", "DerGenericOffsetOutOfRange");
			}
		    InitializeDerElement(element, offset);
		    }
		/// <summary>
		/// Initialize a DerElement given an encoded DER element.
		/// </summary>
		/// <param name="element">An array of bytes in DER encoded format.</param>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="element"/> does not have a valid output format.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="element"/> is a null object or has zero length.
		/// </exception>
		public DerElement(byte[] element)
		    {
		    if (null == element)
			{
			throw new ArgumentNullException("element");
			}
		    InitializeDerElement(element, 0);
		    }
		/// <summary>
		/// Construct an empty DerElement that becomes primitive or constructed when
		/// the <see cref="Data"/> or <see cref="Members"/> properties are set.
		/// </summary>
		public DerElement()
		    {
		    // all work performed by méthodes on the property accessors
		    }
		/// <summary>
		/// Accessor for the Tag field of a DER element.
		/// </summary>
		/// <exception cref="System.FieldAccessException">when setting and the property
		/// has been initialized or if attempting to get the value before setting it. </exception>
		/// <exception cref="System.ArgumentOutOfRangeException"> when attempting to set a 
		/// negative value.</exception>
		public int Tag
		    {
		    get
			{
			if (IsUninitialized(DerInitialization.Tag))
			    {
			    throw new System.FieldAccessException(DerMessages.Instance.GetString("DerElementTagUnInitialized"));
			    }
			return _Tag;
			}
		    set
			{
			if (0 > value)
			    {
			    throw new ArgumentOutOfRangeException("value", "DerElementTagOutOfRange");
			    }
			if (IsInitialized(DerInitialization.Tag))
			    {
			    throw new System.FieldAccessException(DerMessages.Instance.GetString("DerElementTagLocked"));
			    }
			MarkAsInitialized(DerInitialization.Tag);
			_Tag = value;
			}
		    }
		/// <summary>
		/// Accessor for the Universal Tag field of a DER element.
		/// </summary>
		/// <exception cref="System.FieldAccessException">when setting and the property
		/// has been initialized or if attempting to get the value before setting it. 
		/// Also, the <see cref="Class"/> property has a value other than
		/// <see cref="DerClass.Universal"/>.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException"> when attempting to set a 
		/// negative value.</exception>
		public DerElement.X208Tag UniversalTag
		    {
		    get
			{
			// This reads Tag without checking Class, so a non-universal tag is cast as it stands.
			return (X208Tag)Tag;
			}
		    set
			{
			// A universal tag forces the class to Universal. It fails if a different class was
			// already set.
			if (IsInitialized(DerInitialization.Class))
			    {
			    if (DerClass.Universal != Class)
				{
				throw new System.FieldAccessException();
				}
			    }
			else
			    {
			    Class = DerClass.Universal;
			    }
			Tag = (int)value;
			}
		    }
		/// <summary>
		/// Accessor for the <see cref="Class"/> field.
		/// </summary>
		/// <exception cref="System.FieldAccessException">when setting and the property
		/// has been initialized or if attempting to get the value before setting it.
		/// </exception>
		/// <exception cref="System.ArgumentOutOfRangeException"> when attempting to set a 
		/// value less than <see cref="Class.Universal"/> or greater than
		/// <see cref="Class.Private"/>.</exception>
		public DerClass Class
		    {
		    get
			{
			if (IsUninitialized(DerInitialization.Class))
			    {
			    throw new System.FieldAccessException(DerMessages.Instance.GetString("DerElementClassUnInitialized"));
			    }
			return _Class;
			}
		    set
			{
			if (((int)value > (int)DerClass.Private) || ((int)value < (int)DerClass.Universal))
			    {
			    throw new System.ArgumentOutOfRangeException("value"
					     , "DerElementClassOutOfRange");
			    }
			if (IsInitialized(DerInitialization.Class))
			    {
			    throw new System.FieldAccessException(DerMessages.Instance.GetString("DerElementClassLocked"));
			    }
			MarkAsInitialized(DerInitialization.Class);
			_Class = value;
			}
		    }
		/// <summary>
		/// Accessor for the <see cref="IsConstructed"/> field indicating if this DerElement
		/// is made up of other elements.
		/// </summary>
		/// <exception cref="System.FieldAccessException">when setting and the property
		/// has been initialized or if attempting to get the value before setting it.</exception>
		public bool IsConstructed
		    {
		    get
			{
			if (IsUninitialized(DerInitialization.IsConstructedOrPrimitive))
			    {
			    throw new System.FieldAccessException();
			    }
			return _IsConstructed;
			}
		    set
			{
			if (IsInitialized(DerInitialization.IsConstructedOrPrimitive))
			    {
			    throw new System.FieldAccessException();
			    }
			MarkAsInitialized(DerInitialization.IsConstructedOrPrimitive);
			_IsConstructed = value;
			}
		    }
		/// <summary>
		/// Accessor for the <see cref="IsPrimitive"/> field indicating if this DerElement
		/// is made up of a string of data items.
		/// </summary>
		/// <exception cref="System.FieldAccessException">when attempting to get the value before setting it.</exception>
		public bool IsPrimitive
		    {
		    get
			{
			return (!IsConstructed);
			}
		    set
			{
			IsConstructed = !value;
			}
		    }
		/// <summary>
		/// Accessor for the Data field of a DerElement.
		/// </summary>
		/// <exception cref="System.FieldAccessException">when setting and the property
		/// has been initialized or if attempting to get the value before setting it.</exception>
		public DerData Data
		    {
		    get
			{
			if (IsUninitialized(DerInitialization.Data))
			    {
			    throw new System.FieldAccessException();
			    }
			return _Data;
			}
		    set
			{
			if (IsInitialized(DerInitialization.Data))
			    {
			    throw new System.FieldAccessException();
			    }
			// Setting Data fixes the element as primitive if that was not yet decided. It is
			// rejected on a constructed element.
			if (IsUninitialized(DerInitialization.IsConstructedOrPrimitive))
			    {
			    IsPrimitive = true;
			    }
			else if (IsConstructed)
			    {
			    throw new System.FieldAccessException();
			    }

			MarkAsInitialized(DerInitialization.Data);
			// A null value becomes a locked zero-length DerData, so DataLength is 0 rather than
			// throwing.
			if (null == value)
			    {
			    _Data = new DerData(0);
			    _Data.Lock();
			    }
			else
			    {
			    _Data = value;
			    }
			}
		    }
		/// <summary>
		/// Accessor for the <see cref="Members"/> field.
		/// </summary>
		/// <exception cref="System.FieldAccessException">when setting and the property
		/// has been initialized or if attempting to get the value before setting it.</exception>
		public DerElements Members
		    {
		    get
			{
			if (IsUninitialized(DerInitialization.Members))
			    {
			    throw new System.FieldAccessException();
			    }
			return _Members;
			}
		    set
			{
			if (IsInitialized(DerInitialization.Members))
			    {
			    throw new System.FieldAccessException();
			    }
			// This mirrors Data: setting Members makes the element constructed, and it fails on a
			// primitive element.
			if (IsUninitialized(DerInitialization.IsConstructedOrPrimitive))
			    {
			    IsConstructed = true;
			    }
			else if (IsPrimitive)
			    {
			    throw new System.FieldAccessException();
			    }

			MarkAsInitialized(DerInitialization.Members);
			if (null == value)
			    {
			    _Members = new DerElements(0);
			    _Members.Lock();
			    }
			else
			    {
			    _Members = value;
			    }
			}
		    }
		/// <summary>
		/// Get the count of elements held by a constructed DER element.
		/// </summary>
		/// <returns>An integer count of held elements.</returns>
		public int Count
		    {
		    get
			{
			if (IsInitialized(DerInitialization.Members))
			    {
			    return Members.Count;
			    }
			return 0;
			}
		    }
		/// <summary>
		/// Get the length of a DerElement instance.
		/// </summary>
		/// <returns>A count of the number of bytes in the DER encoded element.</returns>
		public int Length
		    {
		    get
			{
			return HeaderLength + DataLength;
			}
		    }
		// This method calculates the data length
		private int DataLength
		    {
		    get
			{
			int ret_val;
			if (IsPrimitive)
			    {
			    if (IsUninitialized(DerInitialization.Data))
				{
				throw new System.FieldAccessException();
				}
			    ret_val = Data.Length;
			    }
			else
			    {
			    if (IsUninitialized(DerInitialization.Members))
				{
				throw new System.FieldAccessException();
				}
			    ret_val = Members.Length;
			    }
			return ret_val;
			}
		    }
		// This method calculates the length of the ident.
		private int IdentLength
		    {
		    get
			{
			int tagValue = Tag;
			// Tags 0 to 30 fit in the identifier byte. Larger tags add a 0x1F lead byte plus one
			// byte for every 7 bits. For example, tag 200 gives 3.
			int length = 1; /* handles tags less than 31 */
			    if (30 < tagValue)
			    {
			    while (0 < tagValue) 
				{
				length++;
				tagValue >>= 7;
			    }
			}
			return length;
		    }
		}
		/// <summary>
		/// Calculate the length of the DER length (bytes required to encode it).
		/// </summary>
		/// <returns>Length of the DER encoded length.</returns>
		private int LengthLength
		    {
		    get
			{
			int valueLength = DataLength;
			// Short form below 128. Long form uses one count byte plus the big-endian length
			// bytes. For example, 300 gives 3.
			if (128 > valueLength)
			    {
			    return 1;
			    }
			else
			    {
			    int retLength = 1;
			    do
				{
				retLength++;
				valueLength >>= 8;
				} while (0 < valueLength);
			    return retLength;
			    }
			}
		    }
		// This method calculates the header length.
		private int HeaderLength
		    {
		    get
			{
			return IdentLength + LengthLength;
			}
		    }
		/// <summary>
		/// Internal OriginalLength accessor property
		/// </summary>
		internal int OriginalLength
		    {
		    get
			{
			return _OriginalLength;
			}
		    private set
			{
			_OriginalLength = value;
			}
		    }
		/// <summary>
		/// Copy this DerElement to a target byte array at the specified <paramref name="offset"/>
		/// </summary>
		/// <param name="target">Byte array into which this DerElement is copied</param>
		/// <param name="offset">Offset within the target byte array to place DER encoded
		/// results</param>
		/// <exception cref="System.ArgumentNullException">If <paramref name="target"/> is null</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">If <paramref name="offset"/> is negative
		/// or the size of the target byte array is not large enough to hold this DerElement at <paramref name="offset"/></exception>
		public void CopyTo(byte[] target, int offset)
		    {
		    if (null == target)
			{
			throw new ArgumentNullException("target");
			}

		    if ((0 > offset)
			|| ((target.Length - offset) < Length))
			{
			throw new System.ArgumentOutOfRangeException("offset", "DerGenericOffsetOutOfRange");
			}

		    if (IsUninitialized(DerInitialization.Class))
			{
			throw new System.FieldAccessException(DerMessages.Instance.GetString("DerElementClassUnInitialized"));
			}

		    int pos = offset;
		    // The class goes in bits 8 and 7, and the constructed flag is 0x20.
		    target[pos] = (byte)(((int)Class) << 6);
		    if (IsConstructed)
			{
			target[pos] |= 0x20;
			}
		    int identLength = IdentLength;
		    if (30 < Tag)
			{
			target[pos++] |= 0x1F;
			for (int tagLen = 1; tagLen < (identLength - 1); tagLen++)
			    {
			    // Base-128 tag bytes are written most significant first, with the high bit set on
			    // every byte except the last.
			    target[pos++] = (byte)(((Tag >> 7 * (identLength - tagLen - 1)) & 0x7F) | 0x80);
			    }
			target[pos++] = (byte)(Tag & 0x7F);
			}
		    else
			{
			target[pos++] |= (byte)Tag;
			}

		    int length = DataLength;

		    // The long-form byte count here should equal LengthLength minus 1, because Length
		    // sized the target. For example, 300 writes 0x82 0x01 0x2C.
		    if (127 < length)
			{
			int retlen = 0;
			if (length < 256)
			    {
			    retlen = 1;
			    }
			else
			    {
			    retlen = 1;
			    int valueLength = length;
			    do
				{
				retlen++;
				valueLength >>= 8;
				} while (255 < valueLength); // 8 bytes per index
			    }
			target[pos++] = (byte)(0x80 | retlen);
			for (int i = 0; i < retlen; i++)
			    {
			    target[pos++] = (byte)((length >> 8 * (retlen - i - 1)) & 0xFF);
			    }
			}
		    else
			{
			target[pos++] = (byte)length;
			}

		    if (IsConstructed)
			{
			Members.CopyTo(target, pos);
			}
		    else
			{
			Data.CopyTo(target, pos);
			}
		    }
		/// <summary>
		/// Copy the encoding the this DerElement to a new byte array, returning the new byte array
		/// </summary>
		/// <returns>A byte[] array containing the encoding of this DerElement</returns>
		public byte[] GetEncoding()
		    {
		    byte[] copy = new byte[Length];
		    CopyTo(copy, 0);
		    return copy;
		    }
		/// <summary>
		/// Determine if this DerElement is equal to another DerElement instance
		/// </summary>
		/// <param name="obj">The DerElement instance or an object that will be tested to see if it is
		/// a DerElement instance.</param>
		/// <returns>True if this instance is equal to the object; False otherwise.</returns>
		public override bool Equals(object obj)
		    {
		    if (null == obj)
			{
			return false;
			}
		    DerElement de = obj as DerElement;
		    if (de == null)
			{
			return false;
			}
		    return Equals(de);
		    }
		/// <summary>
		/// Determine if this DerElement is equal to the specified DerElement instance
		/// </summary>
		/// <param name="elem">The DerElement to test against this instance</param>
		/// <returns>True is this instance is equal to the DerElement; False otherwise</returns>
		public bool Equals(DerElement elem)
		    {
		    if ((object)elem == null)
			{
			return false;
			}
		    if ((Tag != elem.Tag)
			|| (Class != elem.Class)
			|| (IsPrimitive != elem.IsPrimitive))
			{
			return false;
			}
		    if (IsPrimitive)
			{
			return Data.Equals(elem.Data); // leaf element; compare values
			}
		    if (Members.Count != elem.Members.Count)
			{
			return false;
			}
		    for (int i = 0; i < Members.Count; i++)
			{
			if (Members[i] == null)
			    {
			    if (elem.Members[i] != null)
				{
				return false;
				}
			    }
			else if (!Members[i].Equals(elem.Members[i]))
			    {
			    return false;
			    }
			}
		    return true;
		    }
		public static bool operator==(DerElement elem1, DerElement elem2)
		    {
		    if ((object)elem1 == (object)elem2)
			{
			return true;
			}
		    // If one is null, but not both, return false.
		    if ((object)elem1 == null)
			{
			return false;
			}
		    if ((object)elem2 == null)
			{
			return false;
			}
		    return elem1.Equals(elem2);
		    }
		public static bool operator !=(DerElement elem1, DerElement elem2)
		    {
		    return !(elem1 == elem2);
		    }
		/// <summary>
		/// Generate a hash code for this DerElement instance
		/// </summary>
		/// <returns>Int representation of a hash code for this instance</returns>
		public override int GetHashCode()
		    {
		    // The hash is computed from the full encoding, so it agrees with Equals on elements
		    // that encode identically.
		    return DerHashCode.ComputeHashCode(GetEncoding());
		    }
		/// <summary>
		/// Bit flags recording which write-once fields have been set.
		/// </summary>
		[Flags]
		private enum DerInitialization
		    {
		    None = 0,
		    Class = 1,
		    Tag = 2,
		    IsConstructedOrPrimitive = 4,
		    Members = 8,
		    Data = 16
		    }
		/// <summary>
		/// Determine if a section of the DerElement has been initialized
		/// </summary>
		/// <param name="item">Item enum to check</param>
		/// <returns>True if the item has been initialized; False if not</returns>
		private bool IsInitialized(DerInitialization item)
		    {
		    return ((InitFlags & item) != 0);
		    }
		/// <summary>
		/// Determine if a member has been initialized
		/// </summary>
		/// <param name="item">Item enum to check</param>
		/// <returns>True or False</returns>
		private bool IsUninitialized(DerInitialization item)
		    {
		    return !(IsInitialized(item));
		    }
		/// <summary>
		/// Mark a member as initialized
		/// </summary>
		/// <param name="item">item to mark as initialized</param>
		private void MarkAsInitialized(DerInitialization item)
		    {
		    InitFlags |= item;
		    }
		/// <summary>
		/// Initializes basic information about a DerElement; called by the constructors. Throws exceptions
		/// when the element is malformed.
		/// </summary>
		/// <param name="element">The DER encoded element to read from</param>
		/// <param name="offset">The offset in the element to start reading from</param>
		private void InitializeDerElement(byte[] element, int offset)
		    {
		    int pos = offset;
		    int length;
		    int value;
		    try
			{
			Class = (DerClass)((element[pos] >> 6) & 0x03);
			IsConstructed = (0 != (element[pos] & 0x20));
			value = element[pos] & 0x1F;
			/*
			 * If the value is 31, then the real value is in the next 7 bits
			 * format of the data in the next several bytes is in base 128
			 * pad high order bits with 0x80 except on the last byte
			 */
			if (0x1F == value)
			    {
			    value = 0x00;
			    // Reads base-128 tag bytes until one has the high bit clear. Running past the
			    // array end is reported as a syntax error.
			    while ((element[++pos] & 0x80) != 0)
				{
				value |= element[pos] & 0x7F;
				value <<= 7;
				}
			    value |= element[pos] & 0x7F;
			    }
			Tag = value;
			// The high bit selects the long form, in which the low 7 bits give the count of
			// big-endian length bytes that follow.
			length = element[++pos] & 0x7f; /* need to check bit 8 directly */
			if (0 != (element[pos] & 0x80)) // length encoded in the next "length" bytes
			    {
			    int lenLimit = length;
			    length = 0;
			    while (0 < lenLimit--)
				{
				length <<= 8;
				length |= element[++pos];
				}
			    }
			}
		    catch (IndexOutOfRangeException)
			{
			throw new System.ArgumentException(DerMessages.Instance.GetString("DerElementSyntaxError"), "element");
			}
		    // The content must fit within the remaining bytes. pos is at the last header byte,
		    // hence >=.
		    if (length >= (element.Length - pos))
			{
			throw new System.ArgumentException(DerMessages.Instance.GetString("DerElementSyntaxError"), "element");
			}
		    // The total encoded size counts from offset: the header bytes plus the content. The
		    // parent uses it to step to the next member.
		    OriginalLength = length + 1 + pos - offset;
		    if (IsPrimitive)
			{
			Data = new DerData(length);
			for (int i = 0; i < Data.Length; i++)
			    {
			    Data[i] = element[++pos];
			    }
			Data.Lock();
			}
		    else
			{
			int lengthStart = ++pos;
			DerElements newMembers = new DerElements(0);
			while ((pos - lengthStart) < length)
			    {
			    DerElement elem = new DerElement(element, pos);
			    newMembers.Add(elem);
			    pos += elem.OriginalLength;
			    }
			// The members must end exactly at the declared length. A member that overruns it is
			// rejected.
			if ((pos - lengthStart) != length)
			    {
			    throw new System.ArgumentException(DerMessages.Instance.GetString("DerElementSyntaxError"), "element");
			    }
			newMembers.Lock();
			Members = newMembers;
			}
		    }
		}
	}
