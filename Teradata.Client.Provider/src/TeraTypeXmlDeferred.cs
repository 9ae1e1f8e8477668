/*
 * Sends an XML parameter as a deferred LOB. The constructor has XmlDataHandler.CreateXmlBuffer
 * wrap the source value, which also reports the source kind and may replace _size; the original
 * value stays in _value so Reset can rebuild the handler. BeginWrite sets the state to WRITE_UID
 * with a 4-byte length and sizes the handler's chunk, after which WriteDeferred sends content
 * through WriteXmlData until the handler reports the end, when the handler is dropped.
 * TeraTypeXmlWrapper reaches the handler through XmlBuffer.
 */
using System;
using System.Data;
using System.Diagnostics;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Summary description for TeraTypeXmlDeferred.
    /// </summary>
    [DebuggerDisplay("TeraType={this.TeraType}, Size={this.Size}, SubType={this._subtype}")]
    internal class TeraTypeXmlDeferred: TeraTypeDeferred
    {
        private XmlDataHandler _xmlBuffer;
        private bool _isRedriveable;

        public TeraTypeXmlDeferred(object value, int offset, int size, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            _size = (ulong)size;
            _offset = offset;
            // Writing starts at the caller's offset; Reset returns the position here.
            _bufferPosition = offset;
            Type t = value.GetType();
            _isRedriveable = true;
            
            if (typeof(DBNull) == t)
            {
                IsNull = true;
            }
            else
            {
              IsNull = false;
              TypeOfLobData dataValue;
              // Besides the handler, CreateXmlBuffer returns the source kind and the size to use,
              // which overwrites _size.
              _xmlBuffer = XmlDataHandler.CreateXmlBuffer((ulong)size, offset, value, out dataValue, out _size);
                TypeOfLobValueData = dataValue;
               // Kinds ordered before TypeOfLobData.String are marked not redriveable; DBNull
               // values stay redriveable.
               if (dataValue < TypeOfLobData.String ) { _isRedriveable = false; }
            }
          
            _value = value;
        }

        private TeraTypeXmlDeferred() : base(true, ParameterDirection.Input)
        {
        }

        public override bool IsLob
        {
            get
            {
                return true;
            }
        }

        public override void BeginWrite(ParcelWriter writer)
        {
            _state = LOB_STATE.WRITE_UID;
            CurrentLength = 0;
            MaxByteLength = 2097088000;				// We do not have the header size included.
            ActualByteLength = 4;					// UID = 4 bytes
            BytesRemaining = 4;						// UID = 4 bytes
            // The chunk size comes from MaxBytesCanBeWritten; a null value has no handler, so
            // nothing is initialized.
            if ((_xmlBuffer != null) && (MaxBytesCanBeWritten > 0))
                _xmlBuffer.Init(MaxBytesCanBeWritten);
        }

        public override TeraType TeraType
        {
            get
            {
                if (IsNullable)
                    return TeraType.XmlDeferredNull;
                else
                    return TeraType.XmlDeferred;
            }
        }

        public override Type NetType
        {
            get { return typeof(string); }
        }

        public override TdType TdType
        {
            get { return TdType.Xml; }
        }

        public override string TdTypeName
        {
            get { return "XML"; }
        }

        public override uint WriteDeferred(ParcelWriter writer)
        {     
            uint bytesWritten = 0;
            // Only these source kinds are sent deferred.
            switch (TypeOfLobValueData)
            {
                case TypeOfLobData.String:
                case TypeOfLobData.Stream:
                case TypeOfLobData.CharArray:
                case TypeOfLobData.TextReader:
                case TypeOfLobData.XmlReader:
                    bytesWritten = WriteXmlData(writer); ;
                    break;

                default:
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdXmlInvalidParameterType","TdXml")));
            }

            // The handler is already null when the final chunk was just written, hence the check.
            if (_xmlBuffer != null) { _xmlBuffer.FirstParcel = false; }
            return bytesWritten;
        }

        public override void InitializeParameter(ParcelWriter writer)
        {
            _firstParcel = true;
        }

        public override ulong Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public override void Reset()
        {
            _state = LOB_STATE.WRITE_UID;
            _bufferPosition = _offset;

            // WriteXmlData discards the handler once all data is out, so a resend needs a new
            // handler built from the stored _value; the size from the previous build is passed
            // back in.
            if (!IsNull)
            {
                
                _xmlBuffer = XmlDataHandler.CreateXmlBuffer(_size, _offset, _value, out TypeOfLobData dataValue, out _size);
                TypeOfLobValueData = dataValue;
            }
        }

        public override bool IsRedriveable { get { return _isRedriveable; } }

        /// <summary>
        /// Use this method to write out the source value.
        /// </summary>
        private uint WriteXmlData(ParcelWriter writer)
        {
            bool nullValue;
            // The out flag stays true while content remains; false means the value is finished.
            uint bytesWritten = _xmlBuffer.GenerateXmlContent(out nullValue, writer, false);

            // if we have reached EOV
            if (!nullValue) { 
                _state = LOB_STATE.NO_MORE_DATA;
                _xmlBuffer = null;
            }
            return bytesWritten;
        }

       /// <summary>
       /// Lets TeraTypeXmlWrapper share the handler created by the constructor; it becomes null
       /// once writing completes.
       /// </summary>
       internal XmlDataHandler XmlBuffer { get { return _xmlBuffer; } }
       
    }
}
