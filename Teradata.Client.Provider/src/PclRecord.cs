/*
 * Gives PclMultipartRecord a sealed concrete form with the same reader constructor and nothing
 * added.
 */
using System.Data.SqlTypes;

namespace Teradata.Client.Provider
{
    internal sealed class PclRecord : PclMultipartRecord
    {
        public PclRecord(ParcelReader reader) : base(reader)
        {
        }

        // prevent accidental usage
        private PclRecord()
        {
        }
    }
}
