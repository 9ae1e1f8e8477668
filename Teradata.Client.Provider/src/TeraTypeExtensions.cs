/*
 * Gives TeraType values a display string: the two dataset storage formats get descriptive text,
 * Td_AnyType gets an empty string, and other values fall back to their enum name.
 */
namespace Teradata.Client.Provider
{
    internal static class TeraTypeExtensions
    {
        public static string ToFriendlyString(this TeraType me)
        {
            switch (me)
            {
                case TeraType.Avro:
                    return "Dataset Storage Format Avro";
                case TeraType.CSV:
                    return "Dataset Storage Format CSV";
                case TeraType.Td_AnyType:
                    return string.Empty;
                default:
                    return me.ToString();
            }
        }

    }
}
