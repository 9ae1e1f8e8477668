/*
 * Chooses how an XML parameter is sent: deferred by default through TeraTypeXmlDeferred, or inline
 * through TeraTypeXml when SetLobOptimization selects Inline or Mixed. Both forms share the one
 * XmlDataHandler created for the deferred form. BeginWrite estimates once how many bytes the value
 * takes inline (ByteLengthUsedForInLine) and as ByteLengthUsedForSlob, then forwards to whichever
 * inner instance is current. IsOptimizationCandidate rules out sources whose size is not known
 * ahead.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Summary description for TeraTypeXmlWrapper.
    /// </summary>
    [DebuggerDisplay("TeraType={this.TeraType}, Size={this.Size}, SubType={this._subtype}")]
    internal class TeraTypeXmlWrapper : TeraTypeLobWrapper
    {
        /// <summary>
        /// Taken from the deferred instance at construction and handed to every inline instance;
        /// null when the value is DBNull.
        /// </summary>
        XmlDataHandler _xmlBuffer; 

        public TeraTypeXmlWrapper(object value, int offset, int size, bool isNullable, ParameterDirection direction, WpSessionContext sessionContext)
            : base(value, offset, size, isNullable, direction, sessionContext)
        {
            _lob = new TeraTypeXmlDeferred(value, offset, size, isNullable, direction);
            // The deferred instance is kept so switching back to Deferred reuses it rather than
            // building another.
            _backuplob = _lob;
            _xmlBuffer = ((TeraTypeXmlDeferred)_lob).XmlBuffer;
            // Uses the size as adjusted by CreateXmlBuffer, not the raw size argument.
            _size = _lob.Size;
            LobOptimizationSetting = LobOptimization.Deferred;
            _typeOfLobData = _lob.TypeOfLobValueData;
        }

        public override void SetLobOptimization(LobOptimization optimizeType)
        {
            LobOptimizationSetting = optimizeType;
            switch (optimizeType)
            {
                case LobOptimization.Deferred:
                    _lob = _backuplob;
                    break;
                case LobOptimization.Inline:
                case LobOptimization.Mixed:
                    // Each Inline or Mixed call builds a new inline instance, with the session's
                    // MaxBytesRequest as its request limit; any other setting throws.
                    _lob = new TeraTypeXml(Value, _size, (uint)_offset, false, IsNullable, _xmlBuffer, _typeOfLobData, _sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest], Direction)
                    {
                        LobOptimizationSetting = optimizeType,
                        SessionContext = _sessionContext
                    };
                    break;
                default:
                    throw UtlTrace.TraceException(new InvalidOperationException());
            }
        }

        public override void BeginWrite(ParcelWriter writer)
        {
            if (!BeginWriteHasBeenCalled)
            {
                BeginWriteHasBeenCalled = true;
                // Computed only on the first call; later calls just forward to the current inner
                // instance.
                ByteLengthUsedForInLine = 0;

                uint max_bytes_request = _sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest];

                Encoding encoding = _xmlBuffer?.Utf8Encoding ?? Encoding.UTF8;
                int maxBytesPerCharacter = ParcelWriter.GetMaxByteCount(1, encoding);
                int bytesPerCharacter = maxBytesPerCharacter / 2;
                // Subtracts half of the encoding's maximum bytes for one character from the
                // estimate for x characters, unlike TeraTypeXml, which subtracts the writer's
                // BytesPerCharacter.
                Func<int, ulong> GetXmlSize = delegate (int x) { return (ulong)(ParcelWriter.GetMaxByteCount(x, encoding) - bytesPerCharacter); };

                // Without a declared size, string and char array sources are measured by the
                // handler's SizeOfValue: 8 if empty, the 2097088000 maximum at or above the
                // request limit, else the encoded size plus 8; other kinds count only 8.
                if (_size == 0) // No size was given so we need to compute the max size the xml object could take
                {
                    if (_typeOfLobData == TypeOfLobData.CharArray || _typeOfLobData == TypeOfLobData.String)
                    {
                        if (_xmlBuffer.SizeOfValue != 0)
                        {
                            if (_xmlBuffer.SizeOfValue >= max_bytes_request)
                                ByteLengthUsedForInLine = 2097088000;
                            else
                            {
                                ByteLengthUsedForInLine = GetXmlSize((int)_xmlBuffer.SizeOfValue);
                                ByteLengthUsedForInLine += 8;
                            }
                        }
                        else
                            ByteLengthUsedForInLine = 8;
                    }
                    else
                    {
                        // For these type of parameters, recalculation will be done
                        // before they are actually deferred so we must assume the max
                        ByteLengthUsedForInLine = 8;
                    }
                }
                else
                {
                    // With a declared size, strings and char arrays use _size, e.g. _size 1000
                    // below the request limit gives GetXmlSize(1000) + 8.
                    if (_typeOfLobData == TypeOfLobData.CharArray || _typeOfLobData == TypeOfLobData.String)
                    {
                        if (_size >= max_bytes_request)
                            ByteLengthUsedForInLine = 2097088000;
                        else
                        {
                            ByteLengthUsedForInLine = GetXmlSize((int)_size);
                            ByteLengthUsedForInLine += 8;
                        }
                    }
                    else
                    {
                        ByteLengthUsedForInLine = 8;
                    }
                }

                // ByteLengthUsedForSlob is 0 for null values.
                if (!IsNull)
                {
                    if (_size == 0)
                    {
                        if (_typeOfLobData == TypeOfLobData.CharArray || _typeOfLobData == TypeOfLobData.String)
                        {
                            if (_xmlBuffer.SizeOfValue == 0)
                                ByteLengthUsedForSlob = 0;
                            else
                            {
                                ByteLengthUsedForSlob = GetXmlSize((int)_xmlBuffer.SizeOfValue);
                                ByteLengthUsedForSlob += 8;
                            }
                        }
                        else
                        {
                            // in general we always must make sure to assume the 
                            // maximum because we can not subtract start since we
                            // do not know the length;
                            ByteLengthUsedForSlob = (2097088000); /* We need to know max size of Text reader and its too late to deduct previous parameter size which could have changed */
                        }
                    }
                    else
                    {
                        if (_typeOfLobData == TypeOfLobData.CharArray || _typeOfLobData == TypeOfLobData.String)
                        {
                            // The smaller of declared size and content size is used, so a declared
                            // 1000 over a 200-character value gives GetXmlSize(200) + 8.
                            if (_size < _xmlBuffer.SizeOfValue)
                                ByteLengthUsedForSlob = GetXmlSize((int)_size);
                            else
                                ByteLengthUsedForSlob = GetXmlSize((int)_xmlBuffer.SizeOfValue);
                            ByteLengthUsedForSlob += 8;
                        }
                        else
                        {
                            // in general we always must make sure to assume the 
                            // maximum because we can not subtract start since we
                            // do not know the length;
                            ByteLengthUsedForSlob = (2097088000); 
                        }
                    }
                }
                else
                {
                    ByteLengthUsedForSlob = 0;
                }
            }

            // Forwarded on every call, including repeat calls after the estimates were fixed.
            _lob.BeginWrite(writer);
        }

        public override void Reset()
        {
            // base.Reset runs first; then the shared handler is rewound so a resend begins at the
            // start of the XML.
            base.Reset();
            
            // Start Xml Values off from the beginning.
            _xmlBuffer?.Reset();
        }


        public override bool IsOptimizationCandidate(ParcelWriter writer, uint maxParameterByteRowSpace)
        {
            // XmlReader sources, TextReader sources without a declared size, and declared sizes
            // above the available row space are rejected; everything else qualifies.
            if ((_typeOfLobData == TypeOfLobData.XmlReader) ||
                ((_typeOfLobData == TypeOfLobData.TextReader) && (_size == 0)) ||
                (_size > maxParameterByteRowSpace))
            {
                return false;
            }
            return true;
        }

        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
                                                bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Any of the three nullable XML type codes makes the parameter nullable; precision,
            // scale, deriveTeraTypeFromDbType and sizeInBytes are ignored.
            return new TeraTypeXmlWrapper(value, offset, size,
                                          (teraType == TeraType.XmlWrapperNull || teraType == TeraType.XmlDeferredNull || teraType == TeraType.XmlNull), direction, sessionContext);
        }
    }
}
