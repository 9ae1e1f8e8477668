/*
 * Holds a DER enumerated value as a kind of DerInteger. Each constructor forwards to the integer
 * base, either building from a long or parsing encoded data. The tag is Enumerated unless the
 * caller passes its own tag and class.
 */
namespace Teradata.Net.Security.DerEncoding
{
    public class DerEnumerated : DerInteger
    {
        public DerEnumerated(long enumValue)
            : base(enumValue, DerElement.X208Tag.Enumerated)
        {
        }

        public DerEnumerated(long enumValue, DerElement.X208Tag tag, DerElement.DerClass derClass)
            : base(enumValue, tag, derClass)
        {
        }

        public DerEnumerated(DerData encodedData)
            : base(encodedData, DerElement.X208Tag.Enumerated)
        {
        }

        public DerEnumerated(DerData encodedData, DerElement.X208Tag tag, DerElement.DerClass derClass)
            : base(encodedData, tag, derClass)
        {
        }
    }
}
