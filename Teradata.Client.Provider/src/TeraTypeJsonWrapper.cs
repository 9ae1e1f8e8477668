using System;
using System.Data;
using System.IO;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    /// <summary>
    ///     Defines a Json TeraType based on the size of the data.
    /// </summary>
    internal class TeraTypeJsonWrapper : TeraTypeLobWrapper
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">
        ///     The value for the TeraType, either DBNull or of NetType String or one of the possible
        ///     valid LOB providers.
        /// </param>
        /// <param name="offset">
        ///     The offset to start reading from or writing to
        /// </param>
        /// <param name="size">The length of valid data in the value</param>
        /// <param name="isNullable"></param>
        /// <param name="direction">The parameter direction for this item.</param>
        /// <param name="sessionContext"></param>
        public TeraTypeJsonWrapper(object value, int offset, int size, bool isNullable, ParameterDirection direction, WpSessionContext sessionContext)
            : base(value, offset, size, isNullable, direction, sessionContext)
        {
            // Default to Deferred
            _lob = new TeraTypeJsonDeferred(value, offset, (int) _size, isNullable, direction, sessionContext);
            // Deferred is kept as the backup, so SetLobOptimization can swap _lob and still fall
            // back to it.
            _backuplob = _lob; // Always use the Deferred as the backup;
            LobOptimizationSetting = LobOptimization.Deferred;
            IsNull = _lob.IsNull;
            _typeOfLobData = _lob.TypeOfLobValueData;
            // Size is taken back from the deferred LOB, which may have worked it out from the
            // value.
            _size = _lob.Size;
        }

        /// <summary>
        ///     Responsible for initializing the TeraType length fields.
        /// </summary>
        public override void BeginWrite(ParcelWriter writer)
        {
            // The byte lengths are computed only once even if BeginWrite is called again, but
            // _lob.BeginWrite still runs every time.
            if (!BeginWriteHasBeenCalled)
            {
                BeginWriteHasBeenCalled = true;

                ByteLengthUsedForInLine = 0;

                // Data at or above the session's maximum request size is sized at the 16776192
                // ceiling instead of by its length.
                var maxSmallLobSize = _sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest];

                if (_size != 0)
                {
                    if (_size >= maxSmallLobSize)
                        ByteLengthUsedForInLine = 16776192;
                    else
                    {
                        // Worst-case bytes for _size characters, less one character's bytes, plus
                        // 8 for the locator; e.g. 100 chars at 3 bytes each gives 300 - 3 + 8 =
                        // 305.
                        ByteLengthUsedForInLine = (ulong) writer.GetMaxByteCount((int) _size) - (ulong) writer.BytesPerCharacter;
                        ByteLengthUsedForInLine += 8; // Locator length
                    }
                }
                else
                    ByteLengthUsedForInLine = 8; // Locator length

                // A null sends only a locator.
                if (IsNull)
                    ByteLengthUsedForSlob = 8; // Locator length
                else
                {
                    if (_typeOfLobData == TypeOfLobData.String || _typeOfLobData == TypeOfLobData.CharArray)
                    {
                        var intstrLength = _typeOfLobData == TypeOfLobData.String ? ((string) Value).Length : ((char[]) Value).Length;
                        // Uses the characters left after the offset, capped by _size when _size is
                        // nonzero; e.g. length 50, offset 10, size 100 gives 40.
                        var dataLength = (ulong) (intstrLength - _offset) < _size || _size == 0 ? (ulong) (intstrLength - _offset) : _size;
                        if (dataLength == 0)
                            ByteLengthUsedForSlob = 0; // Allow an empty string without a locator
                        else if (dataLength >= maxSmallLobSize)
                            ByteLengthUsedForSlob = 16776192;
                        else
                            ByteLengthUsedForSlob = (ulong) writer.GetMaxByteCount((int) dataLength) - (ulong) writer.BytesPerCharacter;
                    }
                    else if (_size != 0)
                    {
                        if (_size >= maxSmallLobSize)
                            ByteLengthUsedForSlob = 16776192;
                        else
                            ByteLengthUsedForSlob = (ulong) writer.GetMaxByteCount((int) _size) - (ulong) writer.BytesPerCharacter;
                    }
                    else
                        ByteLengthUsedForSlob = 16776192;

                    // Every non-null value reserves 8 more bytes for the locator, including the
                    // empty string whose data length was 0.
                    ByteLengthUsedForSlob += 8; // Locator length
                }
            }

            // Always call BeginWrite to allow subtype specific initialization
            _lob.BeginWrite(writer);
        }

        /// <summary>
        ///     Returns a Boolean indicating if this UDT instance is a LOB optimization candidate.
        /// </summary>
        public override bool IsOptimizationCandidate(ParcelWriter writer, uint maxParameterRowSpace)
        {
            // Parsed as (TextReader and size 0) or size too large: an unsized reader has no known
            // length, and data bigger than the row space cannot go inline.
            if (_typeOfLobData == TypeOfLobData.TextReader &&
                _size == 0 ||
                _size > maxParameterRowSpace)
                return false;

            return true;
        }

        /// <summary>
        ///     Updates the CLOB based on the optimization setting
        /// </summary>
        /// <remarks>
        ///     Throws OverFlowException if the new size is bigger than the previous size. This happens for
        ///     file types LOBs and SizeInBytes is False.
        /// </remarks>
        public override void SetLobOptimization(LobOptimization optimizeType)
        {
            LobOptimizationSetting = optimizeType;

            switch (optimizeType)
            {
                case LobOptimization.Deferred:
                    // Deferred restores the deferred form kept as the backup.
                    _lob = _backuplob;
                    break;
                case LobOptimization.None:
                case LobOptimization.Import:
                    // Inline and import modes swap in a plain TeraTypeJson built from the same
                    // value, offset and size, with size counted in characters.
                    _lob = new TeraTypeJson(Value, _size, (uint) _offset, false, IsNullable, Direction)
                    {
                        LobOptimizationSetting = optimizeType,
                        SessionContext = _sessionContext
                    };
                    break;
                default:
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException("optimizeType"));
            }
        }

        /// <inheritdoc cref="TeraTypeFactory" />
        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, bool deriveTeraTypeFromDbType,
            bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Nullability comes only from the requested TeraType, not from the value.
            return new TeraTypeJsonWrapper(value, offset, size, teraType == TeraType.JsonNull ? true : false, direction, sessionContext);
        }
    }
}
