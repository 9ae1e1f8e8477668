/*
 * Represents a DER constructed element, either parsed from bytes or built from a class, tag and
 * member list. Primitive encodings and universal tags other than 16 are rejected.
 */
using System;

namespace Teradata.Net.Security.DerEncoding
{
	public class DerSequence : DerElement
	{
		public DerSequence(byte[] element,
						   int offset)
			: base(element, offset)
		{
			// A sequence holds members, so a primitive encoding is rejected before any subclass
			// reads Members.
			if (IsPrimitive)
			{
				throw new ArgumentException("IsPrimitive");
			}

			// universal tag type is [UNIVERSAL 16]
			if(Class == DerElement.DerClass.Universal && Tag != 16)
			{
				throw new ArgumentException("Tag");
			}
		}	// DerSequence

		public DerSequence(DerElement[] elements)
			: this(DerElement.DerClass.Universal, 16, elements)				
		{
		}	// DerSequence

		public DerSequence(DerElements elements)
			: this(DerElement.DerClass.Universal, 16, elements)
		{
		}	// DerSequence

		/// <summary>
		/// Leaves Members unset, so the JWT token classes assign Members right after this runs.
		/// </summary>
		public DerSequence(DerElement.DerClass derClass, int tag)
		{
			this.Class = derClass;
			this.Tag = tag;
			IsConstructed = true;
		}

		public DerSequence(DerElement.DerClass derClass, int tag, DerElement[] elements)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");

			// Copies the array element by element into a new DerElements of equal length.
			DerElements derElements = new DerElements(elements.Length);

			for (int i = 0; i < elements.Length; i++)
			{
				derElements[i] = elements[i];
			}

			InitializeDerSequence(derClass, tag, derElements);
		}

		public DerSequence(DerElement.DerClass derClass, int tag, DerElements elements)
		{
			InitializeDerSequence(derClass, tag, elements);
		}

		private void InitializeDerSequence(DerElement.DerClass derClass, int tag, DerElements elements)
		{
			// Only class values 0 through 3 pass; a cast value of 4 throws before any state
			// changes.
			if ((int)derClass < 0 || (int)derClass > 3)
			{
				throw new ArgumentOutOfRangeException("derClass", "DerGenericOffsetOutOfRange");
			}

			if (tag < 0)
			{
				throw new ArgumentOutOfRangeException("tag", "DerGenericOffsetOutOfRange");
			}

			if (elements == null)
				throw new ArgumentNullException("elements");

			Class = derClass;
			Tag = tag;
			IsConstructed = true;

			Members = elements;
		}
	}
}
