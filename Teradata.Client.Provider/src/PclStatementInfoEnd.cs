/*
 * Writes an empty-body parcel of flavor StatementInfoEnd with the given header type, and
 * GetMaxLength reports the same header-only size.
 */
using System;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    internal sealed class PclStatementInfoEnd : IParcelWrite
    {
        ParcelHeader _headerType;

        public PclStatementInfoEnd(ParcelHeader headerType)
        {
            _headerType = headerType;
        }

        private PclStatementInfoEnd()
        {
        }

        public UInt32 GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, 0);
        }

        public UInt32 Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, _headerType, ParcelFlavor.StatementInfoEnd, 0);
        }
    }
}
