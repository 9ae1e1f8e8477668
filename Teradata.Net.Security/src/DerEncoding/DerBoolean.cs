using System;

namespace Teradata.Net.Security.DerEncoding
	{
    /// <summary>
    /// A DER BOOLEAN whose content octet is always 0xFF for true and 0x00 for false, and locked
    /// against change.
    /// </summary>
    public class DerBoolean : DerElement
	    {
		/// <summary>
		/// Construct a DerBoolean instance.
		/// </summary>
		/// <param name="bval">A <see cref="bool"/> object</param>
		public DerBoolean(bool bval)
		    {
		    UniversalTag = X208Tag.Boolean;
		    IsPrimitive = true;
		    Data = new DerData(1);
		    if (bval)
			{
			Data[0] = 0xFF;
			}
		    else
			{
			Data[0] = 0x00;
			}
		    Data.Lock();
		    }
		/// <summary>
		/// Construct a <see cref="DerBoolean"/> instance using a <see cref="DerData"/> object.
		/// </summary>
		/// <param name="encodedData">A <see cref="DerData"/> object</param>
		public DerBoolean(DerData encodedData)
		    {
		    if (null == encodedData)
			{
			throw new System.ArgumentNullException("encodedData");
			}
		    if (1 != encodedData.Length)
			{
			throw new System.ArgumentOutOfRangeException("encodedData", "DerBoolSizeError");
			}

		    UniversalTag = X208Tag.Boolean;
		    IsPrimitive = true;
		    Data = new DerData(1);
		    // Any nonzero input octet is normalised to 0xFF, so Value (which tests for 0xFF) reads
		    // it as true.
		    if (0x00 != encodedData[0])
			{
			Data[0] = 0xFF;
			}
		    else
			{
			Data[0] = 0x00;
			}
		    Data.Lock();
		    }
		/// <summary>
		/// Construct a tagged <see cref="DerBoolean"/> instance.
		/// </summary>
		/// <param name="derClass">A <see cref="DerClass"/> value</param>
		/// <param name="tag">An integer tag number</param>
		/// <param name="encodedData">A <see cref="DerData"/> object</param>
		public DerBoolean(DerClass derClass, int tag, DerData encodedData)
		    {
		    if (null == encodedData)
			{
			throw new System.ArgumentNullException("encodedData");
			}
		    if (1 != encodedData.Length)
			{
			throw new System.ArgumentOutOfRangeException("encodedData", "DerBoolSizeError");
			}

		    Class = derClass;
		    Tag = tag;
		    IsPrimitive = true;
		    Data = new DerData(1);
		    if (0x00 != encodedData[0])
			{
			Data[0] = 0xFF;
			}
		    else
			{
			Data[0] = 0x00;
			}
		    Data.Lock();
		    }
		/// <summary>
		/// Construct a tagged <see cref="DerBoolean"/> instance.
		/// </summary>
		/// <param name="derClass">A <see cref="DerClass"/> value</param>
		/// <param name="tag">An integer tag number</param>
		/// <param name="bval">A <see cref="bool"/> object</param>
		public DerBoolean(DerClass derClass, int tag, bool bval)
		    {
		    Class = derClass;
		    Tag = tag;
		    IsPrimitive = true;
		    Data = new DerData(1);
		    if (bval)
			{
			Data[0] = 0xFF;
			}
		    else
			{
			Data[0] = 0x00;
			}
		    Data.Lock();
		    }
		/// <summary>
		/// <see cref="Value"/> property.
		/// </summary>
		public bool Value
		    {
		    get
			{
			return (0xFF == Data[0]);
			}
		    }
		/// <summary>
		/// Provide <see cref="ToString"/> capabilities.
		/// </summary>
		/// <returns>Bool value as String</returns>
		public override string ToString()
		    {
		    return Value.ToString();
		    }
		}
	}
