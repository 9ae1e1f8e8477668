using System;

namespace Teradata.Net.Security.DerEncoding
	{
    /// <summary>
    /// Byte content of a primitive element. Writes through the indexer are refused after Lock,
    /// which cannot be undone.
    /// </summary>
    public class DerData
	    {
		/// <summary>
		/// Internal data stored in this DerData instance
		/// </summary>
		private byte[] Data;
		/// <summary>
		/// A Boolean value to determine if the data can be overwritten
		/// </summary>
		private bool Locked;
		/// <summary>
		/// Creates a <see cref="DerData"/> instance with an internal byte array of
		/// the specified size.
		/// </summary>
		/// <param name="size">Size of internal byte array.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">if size is negative</exception>
		public DerData(int size)
		    {
		    if (0 > size)
			{
			throw new System.ArgumentOutOfRangeException("size", "DerDataSizeInvalid");
			}
		    Data = new byte[size];
		    }
		/// <summary>
		/// Creates a <see cref="DerData"/> instance with an internal byte array initialized
		/// from the specified <paramref name="data"/> parameter.
		/// </summary>
		/// <param name="data">Initialization data</param>
		/// <exception cref="System.ArgumentNullException">If <paramref name="data"/> is null.</exception>
		public DerData(byte[] data)
		    {
		    if (null == data)
			{
			throw new ArgumentNullException("data");
			}
		    // The bytes are copied, so later changes to the caller's array do not reach this
		    // instance. It is locked at once.
		    Data = new byte[data.Length];
		    data.CopyTo(Data, 0);
		    Lock();
		    }
		/// <summary>
		/// Accessor for the byte values held in this DerData instance.
		/// </summary>
		/// <param name="index">Index into internal data.</param>
		/// <returns>Byte stored at specified location.</returns>
		public byte this[int index]
		    {
		    get
			{
			return Data[index];
			}
		    set
			{
			if (Locked)
			    {
			    throw new System.FieldAccessException(DerMessages.Instance.GetString("DerGenericIndexedSetNotAllowed"));
			    }
			Data[index] = value;
			}
		    }
		/// <summary>
		/// Accessor for the length of the data held in this DerData instance.
		/// </summary>
		/// <returns>Size of the internal byte array.</returns>
		public int Length
		    {
		    get
			{
			return Data.Length;
			}
		    }
		/// <summary>
		/// Locks the internal data from further modification.
		/// </summary>
		public void Lock()
		    {
		    Locked = true;
		    }
		/// <summary>
		/// Copy the data held by this DerData instance into the
		/// specified target byte[] array at the <paramref name="offset"/>.
		/// </summary>
		/// <param name="target">An array into which data is copied.</param>
		/// <param name="offset">Offset within the <paramref name="target"/> to copy to.</param>
		/// <exception cref="System.ArgumentNullException">When <paramref name="target"/> is null.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">When <paramref name="offset"/> is
		/// negative, or the remaining space in <paramref name="target"/> is less than the
		/// size required to hold this DerData instance.</exception>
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
		    Data.CopyTo(target, offset);
		    }
		/// <summary>
		/// Copy the data held by this DerData instance into the specified target DerData.
		/// </summary>
		/// <param name="target">A DerData into which data is copied.</param>
		/// <param name="offset">Offset within the <paramref name="target"/> to copy to.</param>
		/// <exception cref="System.ArgumentNullException">When <paramref name="target"/> is null.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">When <paramref name="offset"/> is
		/// negative, or the remaining space in <paramref name="target"/> is less than the
		/// size required to hold this DerData instance.</exception>
		public void CopyTo(DerData target, int offset)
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
		    // Copying is skipped when the target already holds equal bytes. Writing goes to the
		    // target's array directly, bypassing its lock.
		    if (!Equals(target))
			{
			CopyTo(target.Data, offset);
			}
		    }
		/// <summary>
		/// Determine if this DerData object is equal to another.
		/// </summary>
		/// <param name="obj">The DerData instance or an object that will be tested for equality
		/// to see if it is a DerData instance.</param>
		/// <returns>True if this DerData instance is equal to the DerData or 
		/// object; False otherwise.</returns>
		public override bool Equals(object obj)
		    {
		    if (null == obj)
			{
			return false;
			}
		    DerData de = obj as DerData;
		    if (null == de)
			{
			return false;
			}
		    return Equals(de);
		    }
		/// <summary>
		/// Determine if this DerData instance is equal to the specified DerData instance
		/// </summary>
		/// <param name="derData">DerData instance to test against this instance.</param>
		/// <returns>True if this DerData instance is equal to the test instance; False
		/// otherwise.</returns>
		public bool Equals(DerData derData)
		    {
		    if (null == derData)
			{
			return false;
			}
		    if (Length != derData.Length)
			{
			return false;
			}
		    for (int i = 0; i < Length; i++)
			{
			// The comparison is byte by byte in order. Two empty instances are equal.
			if (Data[i] != derData[i])
			    {
			    return false;
			    }
			}
		    return true;
		    }
		/// <summary>
		/// Generate a hash code for this DerData instance.
		/// </summary>
		/// <returns>Int representation of a hash code for this DerData instance.</returns>
		public override int GetHashCode()
		    {
		    return DerHashCode.ComputeHashCode(Data);
		    }
		}
	}
