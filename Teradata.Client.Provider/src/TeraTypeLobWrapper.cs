using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;

using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Holds a lob parameter value and forwards writing, lengths and type info to the inner _lob,
    /// which may be swapped between deferred and slob forms.
    /// </summary>
    abstract class TeraTypeLobWrapper : TeraTypeBase
    {
        #region Variables

        /// <summary>
        /// Limits for the current connection
        /// </summary>
        protected WpSessionContext _sessionContext;

        /// <summary>
        /// The slob/deferred/inlined data type for sending LOB
        /// </summary>
        protected TeraTypeBase _lob;

        /// <summary>
        /// This is to back up the deferred lob type. Used inturn to reset the lob type
        /// to deferred and to not to asked again recreate the slob
        /// Note: SetLobOptimization will not reset the _lob back to deferred.
        /// It will do internal processing and checking to see id the request for optimization is
        /// valid and has not been reset earlier and apply the change accordingly
        /// </summary>
        protected TeraTypeBase _backuplob;

        /// <summary>
        /// Size of the parameter in number of unit
        /// </summary>
        protected ulong _size;

        /// <summary>
        /// Offset and size to be transferred
        /// </summary>
        protected int _offset;

        /// <summary>
        /// Type of the Lob Value.For future use
        /// </summary>
        protected TypeOfLobData _typeOfLobData;

        /// <summary>
        /// Flag to say if server supports slob or not
        /// </summary>
        protected bool _isSlobSupported;

        /// <summary>
        /// The Lob Value reference
        /// </summary>
        object _value;

        /// <summary>
        /// Byte length that will be used for sending slob parameter
        /// </summary>
        ulong _byteLengthUsedForSlob;

        /// <summary>
        /// Byte length that will be used for sending parameter as inline
        /// </summary>
        ulong _byteLengthUsedForInLine;

        /// <summary>
        /// Maximum Byte length that will be allowed for optimizing the parameter
        /// (without multiplying by the repeat count)
        /// </summary>
        uint _maxByteLengthForOptimization;

        #region Setup
        #endregion Setup
        #endregion Variables

        #region Abstract Methods

        /// <summary>
        /// Determines if the parameter can be optimized within the given row space
        /// </summary>
        /// <param name="writer">writer for the parameter</param>
        /// <param name="maxParameterRowSpace">space left in the parameter row</param>
        /// <returns>true if the parameter is a candidate for optimization</returns>
        public abstract bool IsOptimizationCandidate(ParcelWriter writer, uint maxParameterRowSpace);

        /// <summary>
        /// Applies the requested optimization to the lob
        /// </summary>
        /// <param name="optimizeType">the optimization to apply</param>
        public abstract void SetLobOptimization(LobOptimization optimizeType);

        #endregion Abstract Methods

        /// <summary>
        /// Actual Constructor
        /// </summary>
        /// <param name="value">Value to be sent to the server</param>
        /// <param name="offset">Offset from where the data has to transferred to the server</param>
        /// <param name="size">Sizeof the data that has to transferred</param>
        /// <param name="isNullable">Will this paramter be nullable</param>
        /// <param name="direction">Direction of the parameter</param>
        /// <param name="sessionContext">Session Context</param>
        public TeraTypeLobWrapper(Object value, int offset, int size, bool isNullable, ParameterDirection direction, WpSessionContext sessionContext)
        :base(isNullable,direction,(size==0)? true : false)
        {
            // Offset and size are checked before the casts below, where a negative value would
            // become a huge unsigned number.
            if (offset < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("offset"));
            }

            if (size < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("size"));
            }

            _size = (ulong)size;
            _offset = offset;

            // A null reference is rejected; DBNull is accepted below and marks the parameter as
            // null.
            _value = value ?? throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("NullSpecifiedAsLobParameter")));
            _sessionContext = sessionContext;

            // These limits are read once at construction; later changes to the session are not
            // seen.
            _isSlobSupported = _sessionContext[WpSessionContext.DbsFeatures.SmartLobClientToServer];

            //check for max byte length for slob optimization from session context if implemented
            _maxByteLengthForOptimization = _sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest];

            Type valueType = value.GetType();

            if (typeof(System.DBNull) == valueType)
            {
                IsNull = true;
                return;
            }

            IsNull = false;
        }

        #region Methods

        /// <summary>
        /// Initializes the Lob and base class
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            _lob.Initialize();
        }

        #region IsX

        public override bool IsLob
        {
            get
            {
                return true;
            }
        }

        public override bool IsRedriveable
        {
            get
            {
                TypeOfLobData type = _typeOfLobData;

                // Only in-memory data can be sent again; streams and readers are used up by the
                // first send.
                if (type == TypeOfLobData.ByteArray || type == TypeOfLobData.CharArray || type == TypeOfLobData.String)
                    return true;

                return false;
            }
        }

        public override bool IsDeferredLob
        {
            get
            {
                return _lob.IsDeferredLob;
            }
        }

        #endregion IsX

        #region Parcel Writing

        public override uint Write(ParcelWriter writer)
        {
            uint written = 0;

            // _lob is set by derived types; until then writing is an invalid operation.
            if (_lob == null)
            {
                throw UtlTrace.TraceException(new InvalidOperationException());
            }

            written = _lob.Write(writer);
            return written; 
        }

        public override void BeginWrite(ParcelWriter writer)
        {
            if (_lob == null) throw UtlTrace.TraceException(new InvalidOperationException());
            _lob.BeginWrite(writer);
        }

        #endregion Parcel Writing

        #region Properties

        public override Type NetType
        {
            get
            {
                if (_lob != null)
                    return _lob.NetType;
                else
                    return null;
            }
        }

        public override string TdTypeName
        {
            // Unlike TdType and TeraType, this forwards without a null check and throws
            // NullReferenceException if _lob is not set.
            get {return _lob.TdTypeName;}
        }

        public override TdType TdType
        {
            get
            {
                if (_lob == null) throw UtlTrace.TraceException(new InvalidOperationException());
                return _lob.TdType;
            }
        }

        public override TeraType TeraType
        {
            get
            {
                if (_lob == null) throw UtlTrace.TraceException(new InvalidOperationException());
                return _lob.TeraType;
            }
        }

        /// <summary>
        /// Lengths are stored in the inner lob, so the base class fields of the wrapper are not
        /// used for them.
        /// </summary>
        public override ulong BytesRemaining
        {
            get
            {
                return _lob.BytesRemaining;
            }
            set
            {
                _lob.BytesRemaining = value;
            }
        }

        public override uint CurrentLength
        {
            get
            {
                return _lob.CurrentLength;
            }
            set
            {
                _lob.CurrentLength = value;
            }
        }

        public override ulong ActualByteLength
        {
            get
            {
                return _lob.ActualByteLength;
            }
            set
            {
                _lob.ActualByteLength = value;
            }
        }

        public override ulong MaxByteLength
        {
            get
            {
                return _lob.MaxByteLength;
            }
            set
            {
                _lob.MaxByteLength = value;
            }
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

        internal uint MaxSizeForOptimization
        {
            get
            {
                return _maxByteLengthForOptimization;
            }
            set
            {
                _maxByteLengthForOptimization = value;
            }
        }

        internal TeraTypeBase Lob { get { return _lob; } }

        internal ulong ByteLengthUsedForSlob
        {
            get { return _byteLengthUsedForSlob; }
            set { _byteLengthUsedForSlob = value; }
        }

        internal ulong ByteLengthUsedForInLine
        {
            get { return _byteLengthUsedForInLine; }
            set { _byteLengthUsedForInLine = value; }
        }

        internal object Value
        {
            get { return _value; }
        }

        #region Deferred
        internal TeraTypeDeferred TeraTypeLobDeferred 
        { 
            get 
            { 
                return _lob as TeraTypeDeferred;
            }
        }

        internal uint DeferredUID
        {
            set
            {
                TeraTypeDeferred temp = _lob as TeraTypeDeferred;
                if (temp == null)
                    throw UtlTrace.TraceException(new InvalidOperationException());
                temp.DeferredUID = value;
            }
        }

        internal uint MaxBytesInMessage
        {
            set
            {
                TeraTypeDeferred temp = _lob as TeraTypeDeferred;
                if (temp == null)
                    throw UtlTrace.TraceException(new InvalidOperationException());
                temp.MaxBytesInMessage = value;
            }
        }

        internal uint MaxBytesCanBeWritten
        {
            set
            {
                TeraTypeDeferred temp = _lob as TeraTypeDeferred;
                if (temp == null)
                    throw UtlTrace.TraceException(new InvalidOperationException());
                temp.MaxBytesCanBeWritten = value;
            }
        }
        #endregion

        protected uint MaxDataParcelSize
        {
            get
            {
                return _sessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize];
            }
        }
        #endregion Properties

        #region Miscellaneous Methods

        public override void Reset()
        {
            // Switching back from slob to the backed-up deferred lob lets the value be sent
            // deferred in a later parcel.
            if (LobOptimizationSetting == LobOptimization.Slob)
            {
                LobOptimizationSetting = LobOptimization.Deferred;
                this._lob = this._backuplob;
            }

            _lob.Reset();
        }

        /// <summary>
        /// This method checks if the max bytes can possibley fit in a buffer. It checks its with slob size if the the server
        /// supports it. else it checks to see if the number of bytes will fit in the buffer when
        /// we write all the paramter bytes inline.
        /// Returns true if it can fit otherwise returns false
        /// </summary>
        /// <param name="maxRequestBufferSize"></param>
        /// <returns></returns>
        public virtual bool CanPossiblyFitInBuffer(ulong maxRequestBufferSize)
        {
            // With slob support the slob length is tested, otherwise the inline length;
            // LobOptimizationKey uses the same rule.
            ulong byteLength = _isSlobSupported ? ByteLengthUsedForSlob : ByteLengthUsedForInLine;
            return byteLength <= maxRequestBufferSize;
        }

        /// <summary>
        /// Returns the byte length used to optimze the lob - Slob or Inline
        /// </summary>
        /// <returns>Returns Byte length</returns>
        internal virtual ulong LobOptimizationKey
        {
            get
            {
                if (!_isSlobSupported) return _byteLengthUsedForInLine;

                return _byteLengthUsedForSlob;
            }
        }
        #endregion Miscellaneous Methods 
        #endregion Methods
    }
}
