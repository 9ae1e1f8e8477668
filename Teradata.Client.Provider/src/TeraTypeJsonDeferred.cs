using System;
using System.Data;
namespace Teradata.Client.Provider
{
    /// <summary>
    ///  Represents JSON data type of an variable and its associated methods.
    /// </summary>
    internal class TeraTypeJsonDeferred : TeraTypeClobDeferred
    {
        /// <summary>
        /// Creates a variable with the value, offset and size specified
        /// </summary>
        /// <param name="value"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <param name="nullable"></param>
        /// <param name="direction"></param>
        /// <param name="sessionContext"></param>
        public TeraTypeJsonDeferred(object value, int offset, int size, bool nullable, ParameterDirection direction, WpSessionContext sessionContext)
            : base(value, offset, size, false, nullable, direction, sessionContext)
        {
            // JSON reuses the code for deferred clob.
        }
        /// <summary>
        /// Size in characters
        /// </summary>
        public override ulong Size
        {
            get
            {
                // The size is read from the field but written through the base setter, so any
                // checks in the base setter still apply on assignment.
                return _size;
            }
            set
            {
                base.Size = value;
            }
        }
        /// <summary>
        /// Force it to get mapped for the lower layer
        /// </summary>
        public override TeraType TeraType
        {
            get
            {
                // The nullable code is reported whenever IsNullable is set, so the lower layer can
                // tell nullable and non-nullable JSON apart.
                if (IsNullable)
                    return TeraType.JsonDeferredNull;

                return TeraType.JsonDeferred;
            }
        }
        /// <summary>
        /// Tdtype for this Teratype
        /// </summary>
        public override TdType TdType
        {
            get
            {
                return TdType.Json;
            }
        }
        /// <summary>
        /// Name of the text type.
        /// </summary>
        public override string TdTypeName
        {
            get
            {
                return "Json";
            }
        }
        /// <summary>
        /// Uses the writer to write all the data
        /// </summary>
        /// <param name="writer"></param>
        public override void BeginWrite(ParcelWriter writer)
        {
            // The base class runs first so its own setup happens before MaxByteLength is replaced
            // here.
            base.BeginWrite(writer);
            // Max Byte length will be computed based on maximum byte count
            // possible for the full size of the Json value. Note that we must
            // not exceed the max JSON length while doing so.
            if ((Size == 0) || (Size > TeraTypeDesc.TERA_JSON_MAX_LEN))
            {
                MaxByteLength = TeraTypeDesc.TERA_JSON_MAX_LEN;
                return;
            }
            // The limit is one character short of the size because the writer's maximum byte count
            // for Size characters is reduced by one character's width; e.g. at 2 bytes per
            // character, a Size of 1000 gives 2000 - 2 = 1998 bytes, assuming GetMaxByteCount
            // returns 2000.
            int bytecount = (int)writer.GetMaxByteCount((int)Size) - writer.BytesPerCharacter;
            // The byte count is compared as unsigned, so a negative int would wrap to a large
            // value and be clamped to TERA_JSON_MAX_LEN rather than kept.
            MaxByteLength = (uint)(((uint)bytecount > TeraTypeDesc.TERA_JSON_MAX_LEN) ? (int)TeraTypeDesc.TERA_JSON_MAX_LEN : bytecount);
        }

        /// <summary>
        /// Internal method to try to parse serialized json into the correct TeraType. Normally this method will be 
        /// used from the data reader row parser since that has a combined input buffer to read from.
        /// </summary>
        /// <param name="teraType"></param>
        /// <param name="size"></param>
        /// <param name="precision"></param>
        /// <param name="scale"></param>
        /// <param name="offset"></param>
        /// <param name="deriveTeraTypeFromDbType"></param>
        /// <param name="sizeInBytes"></param>
        /// <param name="sessionContext"></param>
        /// <param name="direction"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TeraTypeBase CreateInstance(TeraType teraType,
            int size,
            byte precision,
            byte scale,
            int offset,
            bool deriveTeraTypeFromDbType,
            bool sizeInBytes,
            WpSessionContext sessionContext,
            ParameterDirection direction,
            object value)
        {
            // Both the plain and the deferred nullable JSON codes mark the value nullable, yet the
            // object built is always the deferred form.
            bool nullable = teraType == TeraType.JsonNull || teraType == TeraType.JsonDeferredNull;
            return new TeraTypeJsonDeferred(value, offset, size, nullable, direction, sessionContext);
        }
    }
}
