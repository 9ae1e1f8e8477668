/*
 * Contract for parcels that report a maximum length and serialize themselves through a
 * ParcelWriter.
 */
namespace Teradata.Client.Provider
{
    internal interface IParcelWrite
    {
        uint GetMaxLength(ParcelWriter writer);

        uint Write(ParcelWriter writer);
    }
}
