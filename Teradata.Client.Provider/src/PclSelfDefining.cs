namespace Teradata.Client.Provider
{
    /// <summary>
    /// Base of the self-defining items carried in the body of a ClientConfig or ClientAttribute
    /// parcel. Each item is a 4-byte header, the feature code then the length of the item body
    /// (the header itself not counted), followed by that body. An item is not a parcel of its own:
    /// it is written inside the parcel that holds it, which counts the bytes returned by Write.
    /// </summary>
    internal abstract class PclSelfDefining : IParcelWrite
    {
        /// <summary>
        /// Feature code and body length, two 16-bit values.
        /// </summary>
        protected const uint HEADER_LENGTH = 4u;

        private readonly ushort _featureCode;
        private readonly ushort _featureLength;

        /// <param name="featureCode">Code that names the feature or attribute.</param>
        /// <param name="featureLength">Length of the item body that follows the header.</param>
        protected PclSelfDefining(ushort featureCode, ushort featureLength)
        {
            _featureCode = featureCode;
            _featureLength = featureLength;
        }

        public ushort FeatureCode => _featureCode;

        public ushort FeatureLength => _featureLength;

        /// <summary>
        /// Writes the item header. A derived item writes its body after calling this and returns
        /// the sum of both.
        /// </summary>
        public virtual uint Write(ParcelWriter writer)
        {
            return writer.WriteUInt16(_featureCode) + writer.WriteUInt16(_featureLength);
        }

        /// <summary>
        /// The header plus the body length given to the constructor.
        /// </summary>
        public virtual uint GetMaxLength(ParcelWriter writer)
        {
            return HEADER_LENGTH + _featureLength;
        }
    }
}
