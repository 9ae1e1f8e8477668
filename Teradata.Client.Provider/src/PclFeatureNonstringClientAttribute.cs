using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// A client attribute whose value is not text: the body is the value bytes alone, with no
    /// charset marker. Numbers are written little-endian, like every other parcel field. The
    /// terminator attribute has an empty body.
    /// </summary>
    internal sealed class PclFeatureNonstringClientAttribute : PclSelfDefining
    {
        /// <summary>
        /// The attributes that are not text, with the codes of
        /// PclClientAttribute.ClientAttributeFeature.
        /// </summary>
        internal enum AttributeId : ushort
        {
            ClientPortNumber = (ushort)PclClientAttribute.ClientAttributeFeature.ClientPortNumber,
            ServerPortNumber = (ushort)PclClientAttribute.ClientAttributeFeature.ServerPortNumber,
            KnownConfidentialityType = (ushort)PclClientAttribute.ClientAttributeFeature.ConfidentialityType,
            // Ends the list; it must be the last attribute of the parcel.
            Terminator = (ushort)PclClientAttribute.ClientAttributeFeature.Terminator,
        }

        private readonly byte[] _value;

        internal PclFeatureNonstringClientAttribute(AttributeId attributeId, byte[] value)
            : base((ushort)attributeId, (ushort)(value?.Length ?? 0))
        {
            _value = value ?? Array.Empty<byte>();
        }

        /// <summary>
        /// A one-byte value, such as the confidentiality type.
        /// </summary>
        internal PclFeatureNonstringClientAttribute(AttributeId attributeId, byte value)
            : this(attributeId, new byte[] { value })
        {
        }

        /// <summary>
        /// A 32-bit value, such as a port number.
        /// </summary>
        internal PclFeatureNonstringClientAttribute(AttributeId attributeId, int value)
            : this(attributeId, new byte[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) })
        {
        }

        public override uint Write(ParcelWriter writer)
        {
            return base.Write(writer) + writer.WriteBytes(_value, 0, _value.Length);
        }
    }
}
