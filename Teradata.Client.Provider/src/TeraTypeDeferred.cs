using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Sends a lob in deferred mode: the parameter row carries only a 4-byte UID, and the data
    /// follows in separate requests.
    /// </summary>
    abstract class TeraTypeDeferred : TeraTypeBase
    {
        internal enum LOB_STATE
        {
            WRITE_UID = 1,
            WRITE_DATA = 2,
            NO_MORE_DATA = 3
        }

        #region Fields
        protected LOB_STATE _state;

        /// <summary>
        /// Unique ID assisged on the server to a specific deferred LOB param
        /// </summary>
        protected uint _uid;

        /// <summary>
        /// Deferred Lobs data - parallel chunks on client and server side need this info to match the data.
        /// </summary>
        protected uint _maxBytesCanBeWritten;

        protected uint _maxBytesInMessage;

        /// <summary>
        /// Postion at which the next byte from the LOb value has to be sent to the server
        /// </summary>
        protected int _bufferPosition;
        
        /// <summary>
        /// Value that has to be sent as lob to server
        /// </summary>
        protected object _value;

        /// <summary>
        /// Size of the parameter in number of unit
        /// </summary>
        protected ulong _size;

        /// <summary>
        /// Index in the buffer from which the data has to be sent as Lob parameter to the server
        /// </summary>
        protected int _offset;

        /// <summary>
        /// PSDATA/ETC is not used currently
        /// for data that is always located into a (paramerter) server file?
        /// </summary>
        protected bool _firstParcel;

        /// <summary>
        /// True when PSDATA file having deferred lob data is in use
        /// </summary>
        protected bool _fromElicitFile;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes _bufferPosition, _state and the lob optimization setting
        /// </summary>
        /// <param name="isNullable"></param>
        /// <param name="direction"></param>
        public TeraTypeDeferred(bool isNullable, ParameterDirection direction)
            : base(isNullable, direction)
        {
            // Runs before any derived constructor can set _offset, so _bufferPosition is always 0
            // here.
            _bufferPosition = _offset;
            _state = LOB_STATE.WRITE_UID;
            _firstParcel = true;

            LobOptimizationSetting = LobOptimization.Deferred;
        }

        #endregion Constructors

        #region Parcel

        /// <summary>
        /// Returns true if the paramter can be inlined.. Every derived datatype of deferred
        /// must implement this.
        /// </summary>
        /// <param name="maxBytesPerRow">Maximum byte for the row</param>
        /// <returns>true if the parameter can be inlined</returns>

        public virtual bool CanBeInLined(ulong maxBytesPerRow)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This method WRITES the 4 byte unique ID associated with this DEFERRED parameter to the given writer at the current
        /// position then advances to position past the just written bytes.
        /// This is done when initalizing the parameters IN the PARAMETER REQUEST.
        /// No point to pass in type since its always INTEGER
        /// </summary>
        public override uint Write(ParcelWriter writer)
        {
            // Only the UID goes into the parameter row; the data is written later by
            // WriteDeferred.
            writer.WriteInt32((int)_uid);

            // Zero marks that no value bytes of the lob went into this parcel.
            this.CurrentLength = 0;
            return 4;
        }

        /// <summary>
        /// This method WRITES the data that goes in the DATA REQUEST in DEFERRED mode.
        /// </summary>
        /// <param name="writer">writer to update</param>
        public virtual uint WriteDeferred(ParcelWriter writer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Initilizes the parameter object. For ETL lobs and xmls, writts the requierd extra parameetrs i.e. Fileoffset and file chunk size(filelength)
        /// Any class derived from Teratypedeferred has the privilage to modify its class definition. 
        /// Which ultimately changes all the bytes going into this parameter in a parcel
        /// </summary>
        /// <param name="writer">writer object for the parameter</param>
        public virtual void InitializeParameter(ParcelWriter writer)
        {
            throw new NotImplementedException();
        }

        #endregion Parcel

        #region Properties

        /// <summary>
        /// Returns offset
        /// </summary>
        public long Offset { get { return _offset; } }
             
        /// <summary>
        /// Sets/Returns the Deferred UID
        /// </summary>
        internal uint DeferredUID { get { return this._uid; } set { _uid = value; } }

        /// <summary>
        /// Returns the TeraTypeLob's current state
        /// </summary>
        internal override LOB_STATE State { get { return _state; } }

        /// <summary>
        /// For deferred lobs, the maximum number of bytes that can be written in the current parcel.  This is determined
        /// by how many bytes remain in the datarequest.  For post vantage 1 releases, this means the max_lob_size in the
        /// datarequest.
        /// </summary>
        internal virtual uint MaxBytesCanBeWritten
        {
            get { return _maxBytesCanBeWritten; }
            set { _maxBytesCanBeWritten = value; }
        }

        /// <summary>
        /// Gets the maximum number of bytes that can be written in the current parcel. This is determined by how many bytes remain in the datarequest.  
        /// For post vantage 1 releases, this means the max_lob_size in the datarequest
        /// </summary>
        internal virtual uint MaxBytesInMessage
        {
            get { return _maxBytesInMessage; }
            set { _maxBytesInMessage = value; }
        }

        /// <summary>
        /// Returns true if datafile piece comes from psDATA file having deferred lob data is in use
        /// </summary>
        internal bool FromElicitFile 
        {
            get { return _fromElicitFile; }
        }

        /// <summary>
        /// Value of the parameter
        /// </summary>
        internal object Value
        {
            get { return _value; }
        }
        #endregion Properties
    }
}
