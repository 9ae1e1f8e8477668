/*
 * Builds a feature item whose body is one charset byte followed by the given feature bytes,
 * written after the base header. The constructor fixes the body length (also passed to the base)
 * and the maximum length that GetMaxLength reports.
 */
using System;

namespace Teradata.Client.Provider
{
    class PclFeatureClientAttribute : PclSelfDefining
    {
        int _bodyLength = 0;
        int _featureLength;
        byte[] _featureBody;
        const byte UTFCharSetEncoding = 0x3E;
        byte _charset = UTFCharSetEncoding;

        internal PclFeatureClientAttribute(UInt16 featureCode,
            Byte[] featureBody)
            : base(featureCode, (UInt16)(featureBody.Length > 0 ? featureBody.Length + 1 : 0))
        {
            _featureBody = featureBody;
            if (_featureBody.Length > 0)
            {
                // An empty body stays at length 0, so Write adds no charset byte. A 3-byte body
                // gives 4.
                _bodyLength = _featureBody.Length + 1;
            }
            // For a 3-byte body, this gives 4 + 4 = 8.
            _featureLength = 4 + _bodyLength;
        }

        public override UInt32 Write(ParcelWriter writer)
        {
            UInt32 length = base.Write(writer);
            if (_bodyLength > 0)
            {
                // The charset byte is the extra byte counted by the +1 in the body length.
                length += writer.WriteByte(_charset);
                length += writer.WriteBytes(_featureBody, 0, _featureBody.Length);
            }
            return length;
        }

        public override UInt32 GetMaxLength(ParcelWriter writer)
        {
            return (UInt32)_featureLength;
        }
    }
}
