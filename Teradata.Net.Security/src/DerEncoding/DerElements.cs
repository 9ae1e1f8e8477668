using System;

namespace Teradata.Net.Security.DerEncoding
	{
    /// <summary>
    /// An ordered array of member elements. Each Add reallocates the array, so building n members
    /// costs O(n²) copies.
    /// </summary>
    public class DerElements
	    {
		/// <summary>
		/// Internal data store for the DerElements
		/// </summary>
		private DerElement[] Elements; 
		private bool Locked; // mark the array as locked against overwrite
		/// <summary>
		/// Create a DerElements instance given a size.
		/// </summary>
		/// <param name="count">Size of the internal DerElement array store.</param>
		/// <exception cref="System.ArgumentOutOfRangeException"> if count
		/// is negative.</exception>
		public DerElements(int count)
		    {
		    // A negative count throws OverflowException from the array allocation. The collection
		    // is left unlocked so Add can fill it, and null slots may remain.
		    Elements = new DerElement[count];
		    }
		/// <summary>
		/// Create a DerElements instance with a single element stored.
		/// </summary>
		/// <param name="element">DerElement instance to use to initialize this instance.</param>
		public DerElements(DerElement element)
		    {
		    // This and the empty constructor lock at once, so these instances cannot be extended.
		    Elements = new DerElement[1];
		    Elements[0] = element;
		    Lock();
		    }
		/// <summary>
		/// Create an empty DerElements instance
		/// </summary>
		public DerElements()
		    {
		    Elements = new DerElement[0];
		    Lock();
		    }
		/// <summary>
		/// Accessor for the DerElement at the specified <paramref name="index"/>
		/// </summary>
		/// <param name="index">Index of the element.</param>
		/// <returns>The DerElement at the specified index.</returns>
		public DerElement this[int index]
		    {
		    get
			{
			return Elements[index];
			}
		    set
			{
			if (Locked)
			    {
			    throw new System.FieldAccessException(DerMessages.Instance.GetString("DerGenericIndexedSetNotAllowed"));
			    }
			Elements[index] = value;
			}
		    }
		/// <summary>
		/// Accessor for the count of the internal elements
		/// </summary>
		/// <returns>Number of elements stored in this object.</returns>
		public int Count
		    {
		    get
			{
			return Elements.Length;
			}
		    }
		/// <summary>
		/// Determine the length of the DER encoded elements held in this object.
		/// </summary>
		/// <returns>Length of DER encoding.</returns>
		public int Length
		    {
		    get
			{
			int length = 0;
			    for (int i = 0; i < Count; i++)
			    {
			    // Every slot must be non-null here, or this throws NullReferenceException.
			    length += Elements[i].Length;
			    }
			return length;
		    }
		}
		/// <summary>
		/// Add a set of DerElements to this DerElements collection.
		/// </summary>
		/// <param name="elements">Elements to add to this collection.</param>
		/// <exception cref="System.ArgumentNullException"> When <paramref name="elements"/> is null.
		/// </exception>
		/// <exception cref="FieldAccessException"> After a lock command has been exectued on this
		/// collection.</exception>
		public void Add(DerElements elements)
		    {
		    if (null == elements)
			{
			throw new System.ArgumentNullException("elements");
			}
		    if (Locked)
			{
			throw new System.FieldAccessException(DerMessages.Instance.GetString("DerElementsLocked"));
			}
		    // Elements from the argument are appended in their order. A null slot among them
		    // throws ArgumentNullException partway through, leaving the earlier ones already
		    // added.
		    for (int i = 0; i < elements.Count; i++)
			{
			Add(elements[i]);
			}
		    }
		/// <summary>
		/// Add the specified DerElement to the DerElements collection.
		/// </summary>
		/// <param name="element">DerElement to add to collection.</param>
		/// <exception cref="System.ArgumentNullException">When <paramref name="element"/> is null.
		/// </exception>
		/// <exception cref="FieldAccessException"> After a lock command has been exectued on this
		/// collection.</exception>
		public void Add(DerElement element)
		    {
		    if (null == element)
			{
			throw new System.ArgumentNullException("element");
			}
		    if (Locked)
			{
			throw new System.FieldAccessException(DerMessages.Instance.GetString("DerElementsLocked"));
			}
		    DerElement[] copy = new DerElement[Count + 1];
		    copy[Count] = element;
		    for (int i = 0; i < Count; i++)
			{
			copy[i] = Elements[i];
			}
		    Elements = copy;
		    }
		/// <summary>
		/// Lock the DerElements collection against further modification.
		/// </summary>
		public void Lock()
		    {
		    Locked = true;
		    }
		/// <summary>
		/// Copy the DER encodings held in this object into a specified target byte[] array
		/// at the specified <paramref name="offset"/>.
		/// </summary>
		/// <param name="target">Byte array into which data should be copied.</param>
		/// <param name="offset">Offset within the <paramref name="target"/> array to copy to.</param>
		/// <exception cref="System.ArgumentNullException">When <paramref name="target"/> is null.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// When <paramref name="offset"/> is negative or the space remaining in <paramref name="offset"/>
		/// is less than the size required to hold the DER encodings held in this object.
		/// </exception>
		public void CopyTo(byte[] target, int offset)
		    {
		    if (null == target)
			{
			throw new ArgumentNullException("target");
			}
		    if ((0 > offset) 
			|| (Length > (target.Length - offset)))
			{
			throw new System.ArgumentOutOfRangeException("offset", "DerGenericOffsetOutOfRange");
			}
		    int pos = offset;
		    for (int i = 0; i < Count; i++)
			{
			Elements[i].CopyTo(target, pos);
			// Each element is placed directly after the previous one, which is the layout
			// InitializeDerElement reads back.
			pos += Elements[i].Length;
			}
		    }
		}
	}
