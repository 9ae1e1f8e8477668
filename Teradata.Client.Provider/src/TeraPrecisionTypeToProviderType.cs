/*
 * Fixed precision for each integer type and for Double, which SetPrecisionAndDataType writes into
 * a row's precision column; TdType.Number is handled separately there.
 */
using System;
using System.Collections.Generic;
namespace Teradata.Client.Provider
{
    internal static class TeraPrecisionTypeToProviderType
    {
        public static readonly Dictionary<TdType, Int16> Mappings = new Dictionary<TdType, Int16>
        {
            { TdType.ByteInt, 3 },
            { TdType.SmallInt, 5 },
            { TdType.Integer, 10 },
            { TdType.BigInt, 19 },
            { TdType.Double, 15 }
        };
    }
}
