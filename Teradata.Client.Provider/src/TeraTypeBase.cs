using System;
using System.Data;
using System.IO;
using System.Diagnostics.CodeAnalysis;


namespace Teradata.Client.Provider
{
    /// <summary>
    /// Base class for the data types read from and written to parcels.
    /// </summary>
    abstract class TeraTypeBase
    {
        #region Fields

        /// <summary>
        /// The largest LOB value, in bytes; also the largest length an inline LOB length field
        /// may carry (ParcelWriter.WriteInLineLOBLength). Declared here, and not in TeraTypeLob,
        /// because the deferred and wrapper LOB types size themselves with it too.
        /// </summary>
        internal const long MaxLobByteSize = 2097088000;

        /// <summary>
        /// Size of the length field in front of LOB data.
        /// </summary>
        internal const int LobFieldSize = 8;

        /// <summary>
        /// Total byte length of the current value, which can be more than fits in one parcel;
        /// CurrentOffset and the read bindings are derived from it.
        /// </summary>
        ulong _actualByteLength;
        /// <summary>
        /// Bytes of the value that lie in the current parcel; the setter keeps it no larger than
        /// _actualByteLength.
        /// </summary>
        uint _currentLength;
        /// <summary>
        /// Bytes of the value still to come in later parcels; zero means the next read binding
        /// starts a new column.
        /// </summary>
        ulong _bytesRemaining;
        long _position;
        uint _positionWithinParcel;
        bool _isFixedPosition;
        bool _isNull;
        ulong _maxByteLength;  // The size for Char(500),Varchar(1000),Blob(10000000000)
        string _name;
        readonly bool _isNullable;
        bool _isVariableLengthType;  // true .. varchar, byte, double byte
        LobOptimization _lobOptimizationSetting = LobOptimization.NotLob;
        TypeOfLobData _typeOfLobData;
        ParameterDirection _direction;
        bool _sizeIsZero;
        bool _precisionIsZero;
        bool _scaleIsZero;
        bool _beginWriteCalled = false;
        /// <summary>
        /// A '\0' here means no high surrogate is being held back between parcels.
        /// </summary>
        char _savedHighSurrogate = '\0';
        WpSessionContext _sessionContext;

        internal enum LobOptimization
        {
            /// <summary>
            /// The parameter is not LOB datatype
            /// </summary>
            NotLob,

            /// <summary>
            /// The parameter is LOB datatype and will be sent as deferred only
            /// </summary>
            Deferred,

            /// <summary>
            /// The parameter is LOB datatype and will will be sent as InLined only
            /// </summary>
            Inline,

            /// <summary>
            /// The parameter is LOB datatype and will fit in a SLOB only
            /// </summary>
            Slob,

            /// <summary>
            /// The parameter is LOB datatype and will be sent as deferred and using Lob Locators
            /// </summary>
            Locator,

            // The names the LOB wrapper types use for the two inline choices: each wrapper accepts
            // Deferred and these two in SetLobOptimization. Blob and Clob wrappers call them
            // DirectInline and AttachmentInline, the Json wrapper None and Import, and the Xml
            // wrapper Inline and Mixed.

            /// <summary>
            /// Inline: the LOB value goes inside the parameter row.
            /// </summary>
            DirectInline = Inline,
            None = Inline,

            /// <summary>
            /// Slob: the LOB value goes after the row, in SlobData parcels.
            /// </summary>
            AttachmentInline = Slob,
            Import = Slob,
            Mixed = Slob
        }

        #endregion

        #region Abstract Properties

        /// <summary>
        /// Property returns the enum type for TdType to support switch statements
        /// </summary>
        public abstract TeraType TeraType
        {
            get;
        }

        /// <summary>
        /// Property returns .Net system type corresponding to TdType
        /// for example INTEGER type will return <see cref="Int32"/>
        /// </summary>
        public abstract System.Type NetType
        {
            get;
        }

        /// <summary>
        /// Property returns the enum type for TdType to support switch statemtents
        /// </summary>
        public abstract TdType TdType
        {
            get;
        }

        /// <summary>
        /// Property returns the textual name for the type
        /// </summary>
        public abstract string TdTypeName
        {
            get;
        }
        #endregion

        #region Abstract Functions

        /// <summary>
        /// Setup to begin writing.  Initializes state and set up length fields.
        /// </summary>
        /// <param name="writer">provides current writer in which position to write at</param>
        public abstract void BeginWrite(ParcelWriter writer);

        /// <summary>
        /// Write data into the parcel
        /// </summary>
        /// <param name="writer">provides current writer in which position to write at</param>
        public abstract uint Write(ParcelWriter writer);
        #endregion

        #region Constructors


        /// <summary>
        /// Starts with the actual length equal to the maximum, so a fixed-length type is fully
        /// described before any parcel is read. The uint cast keeps only the low 32 bits of
        /// maxLength.
        /// </summary>
        protected TeraTypeBase (ulong maxLength, bool isNullable)
        {
            _actualByteLength = _maxByteLength = maxLength;
            _currentLength = (uint)_actualByteLength;
            this._isNullable = isNullable;
        }

        /// <summary>
        /// Variable-length types read their real length from the parcel in SetParcelBindings
        /// instead of using the maximum.
        /// </summary>
        protected TeraTypeBase (bool isVarLengthType, ulong maxLength, bool isNullable)
            : this(maxLength, isNullable)
        {
            _isVariableLengthType = isVarLengthType;
        }

        protected TeraTypeBase (bool isNullable, ParameterDirection direction)
            : this(isNullable)
        {
            _direction = direction;
        }

        protected TeraTypeBase (bool isNullable, ParameterDirection direction, bool sizeIsZero)
            : this(isNullable, direction)
        {
            _sizeIsZero = sizeIsZero;
        }

        /// <summary>
        /// A maximum length of zero is used here; such types set or read their length later.
        /// </summary>
        protected TeraTypeBase (bool isNullable)
            : this(0, isNullable)
        {
        }

        /// <summary>
        /// You can only construct TeraTypes indirectly.
        /// </summary>
        TeraTypeBase ()
        {
        }

        #endregion

        #region Indicator Setting
        /// <summary>
        /// Records only whether each value was zero, not the value itself, so callers can tell an
        /// unspecified size, precision or scale apart.
        /// </summary>
        internal void SetSizePrecisionScaleIndicators(int size, int precision, int scale)
        {
            _sizeIsZero = size == 0;
            _precisionIsZero = precision == 0;
            _scaleIsZero = scale == 0;
        }
        internal bool PrecisionIsZero { get { return _precisionIsZero; } }
        internal bool ScaleIsZero { get { return _scaleIsZero; } }
        internal bool SizeIsZero { get { return _sizeIsZero; } }

        #endregion

        #region Position and Length Info

        /// <summary>
        /// Translates to Length
        /// The actual byte length of the parcel
        /// </summary>
        public virtual ulong ActualByteLength
        {
            get
            {
                return _actualByteLength;
            }

            set
            {
                _actualByteLength = value;
            }
        }

        /// <summary>
        /// Length - The current length of every varchar, byte and doublebyte parcel
        /// Length + 1 
        /// The current length of a TeraTypeBase that is inside a parcel.  Not that a TeraTypeiBase type may be
        /// split across parcels so that the current length is less than the actual length.
        /// </summary>
        public virtual uint CurrentLength
        {
            get
            {
                return _currentLength;
            }

            // Rejects a current length larger than the total length, since one parcel cannot hold
            // more of the value than exists.
            set
            {
                if ( value > this._actualByteLength )
                {
                    throw UtlTrace.TraceException(new System.ArgumentOutOfRangeException("value"));
                }
                _currentLength = value;
            }
        }

        /// <summary>
        /// Translates into the current length in Characters instead of Byte Length bytes
        /// </summary>
        public virtual uint CurrentUnitLength
        {
            get
            {
                return CurrentLength;
            }
        }

        /// <summary>
        /// This is the number of bytes that have been read so far from the parcel.
        /// </summary>
        public virtual long CurrentOffset
        {
            // Bytes already consumed before this parcel: total minus what is here and what is
            // still to come. Example: total 1000, 300 remaining, 200 in this parcel gives 500.
            get
            {
                return (long)ActualByteLength - ((long)BytesRemaining + CurrentLength);
            }
        }
        /// <summary>
        /// This is the number of bytes that have been read so far from the parcel.
        /// </summary>
        public virtual long CurrentUnitOffset
        {
            get
            {
                return CurrentOffset;
            }
        }


        /// <summary>
        /// Position Table Indicator
        /// Position Table Indicator explains the meaning of the Position value.
        /// If PositionTableIndicator == 0, Position is an index into the row (not the parcel)
        /// If PositionTableIndicator == 1, Position is the index into the parcel and updated
        /// PWI's are supplied in the body.
        /// which means that TRUE: postion is not row based but parcel based whereas FALSE means
        /// that position is row based.
        /// </summary>
        public long Position
        {
            get
            {
                return _position;
            }
        }

        /// <summary>
        /// Update the position of the next byte
        /// </summary>
        /// <param name="length">Number of bytes to advance</param>
        protected void AdvancePosition (long length)
        {
            this._position += length;
        }

        /// <summary>
        /// The number of bytes left for a current operation.
        /// </summary>
        public virtual ulong BytesRemaining
        {
            get
            {
                return _bytesRemaining;
            }

            // Same bound as CurrentLength: nothing can remain beyond the total length.
            set
            {
                if ( value > this._actualByteLength )
                {
                    throw UtlTrace.TraceException(new System.ArgumentOutOfRangeException("value"));
                }
                _bytesRemaining = value;
            }
        }
        /// <summary>
        /// origin 0 offset into the parcel
        /// </summary>
        public uint PositionWithinParcel
        {
            get
            {
                return _positionWithinParcel;
            }

            set
            {
                _positionWithinParcel = value;
            }
        }

        /// <summary>
        /// True - The parcels position is independent of the body (FileRead)
        /// False - The parcels position depend on the body (Variable length, CLOB)
        /// </summary>
        public bool IsFixedPosition
        {
            get
            {
                return _isFixedPosition;
            }

            set
            {
                _isFixedPosition = value;
            }
        }

        /// <summary>
        /// NullType - is legacy;  This is redundant with Dataype checking for null type.
        /// </summary>
        public bool IsNull
        {
            get
            {
                return _isNull;
            }
            set
            {
                _isNull = value;
            }
        }

        /// <summary>
        /// Gets/sets the indicator that the parameters must be treated as LOB
        /// </summary>
        public LobOptimization LobOptimizationSetting
        {
            get { return _lobOptimizationSetting; }
            set { _lobOptimizationSetting = value; }
        }

        /// <summary>
        /// Gets/sets the session whose limits a LOB type sizes its parcels with. The LOB wrappers
        /// hand theirs to the LOB they wrap.
        /// </summary>
        public WpSessionContext SessionContext
        {
            get { return _sessionContext; }
            set { _sessionContext = value; }
        }

        /// <summary>
        /// How far the value has been sent. Only a deferred LOB sends its data after the row;
        /// every other type is complete once the row is written.
        /// </summary>
        internal virtual TeraTypeDeferred.LOB_STATE State
        {
            get { return TeraTypeDeferred.LOB_STATE.NO_MORE_DATA; }
        }

        #endregion

        #region Read
        /// <summary>
        /// Reset the item so it can be used to read the next column/datatype
        /// </summary>
        public void ResetParcelBindings()
        {
            // Zeroing _bytesRemaining makes the next SetParcelBindings treat the item as a new
            // column instead of a continuation.
            this._bytesRemaining = 0;
            this._isNull = false;
        }

        /// <summary>
        /// Clear all dirty fields.
        /// If the number of bytes remaining from a previous parcel (_bytesRemaining > 0) is greater than the bytes
        /// in the parcel then re-set so as to read the entire current parcel <br/>
        ///
        /// otherwise <br/>
        /// 
        /// This is a new column to read, check if this column has data <br/>
        ///     get the actual length if it is a variable length field by calling readShort 
        ///     from the body.  Otherwise, get the maximum length.  This little thing is the <br/>
        ///     number 0-32000 maximum length for this column
        ///
        /// Look at the actual length of the column indicator to determine if the total number of bytes left is greater 
        /// than the bytes in the parcel.  If yes, we need to read more
        /// 
        /// Otherwise, just set the cursor to the first bit beyond the actual length
        /// </summary>
        /// <param name="position">Is the position of the current column in the row within the parcels body.</param>
        public void SetParcelBindings(uint position, ParcelReader reader)
        {
            // A continuation of a value split over parcels: take as much as this parcel's body
            // holds and carry the rest.
            if ( this._bytesRemaining > 0 )
            {
                 // Example: 5000 bytes remaining and a 4000-byte body gives a current length of
                 // 4000 with 1000 left over.
                 if ( this._bytesRemaining > reader.BodyLength )
                {
                    this._currentLength = reader.BodyLength;
                }
                else
                {
                    this._currentLength = (uint)_bytesRemaining;
                }

                 // Cannot underflow, since _currentLength is never more than _bytesRemaining here.
                 this._bytesRemaining -= this._currentLength;
            }
            else
            {
                // Typically GetActualLength depends on the data type; however, the field is read from the bytes at position.
                // This may result in the actual length being longer than the remaining bytes in the parcel.
                if ( this._isVariableLengthType )
                {
                    // For lobs this moves position past the length field, so position then points
                    // at the first data byte.
                    _actualByteLength = this.ReadActualLength(ref position, reader);
                }
                else
                {
                    this._actualByteLength = this._maxByteLength;
                }

                // Use this now - protects from bogus reads, but column name indicates longer than parcel, problem still exists
                if ( position + _actualByteLength <= reader.BodyLength )
                {
                    _bytesRemaining = 0;
                    _currentLength = (uint)_actualByteLength ;
                }
                else
                {
                    this._bytesRemaining = this._actualByteLength - (reader.BodyLength - position);
                    _currentLength = (uint)(_actualByteLength - this._bytesRemaining);
                }
            }

            // Must follow the length calculation above, because CurrentOffset is derived from the
            // lengths just set.
            this._positionWithinParcel = position;
            this._position = this.CurrentOffset;

            // Runs last so that overrides see the final current length and position.
            SetCurrentUnitLength(reader);
        }

        /// <summary>
        /// For a double byte type, set the _currentUnitLength.  Can be overriden by derived classes with double byte data.
        /// </summary>
        /// <param name="reader"></param>
        protected virtual void SetCurrentUnitLength (ParcelReader reader)
        {
        }

        #endregion

        #region Write
        /// <summary>
        /// Instructs the parcel how to write what it was told to understand it
        /// </summary>
        /// <param name="maxBytesToWrite"></param>
        /// <returns>true if column can completely fit in the parcel</returns>
        public virtual bool SetParcelBindings (uint maxBytesToWrite, ParcelWriter writer)
        {
            if (this.ActualByteLength <= maxBytesToWrite)
            {
                this.CurrentLength = (uint)this.ActualByteLength;
            }
            else
            {
                return false;
            }

            // The BytesRemaining setter throws if this subtraction wraps below zero, since the
            // wrapped value is larger than the actual length.
            this.BytesRemaining = this.BytesRemaining - this.CurrentLength;

            return true;
        }

        /// <summary>
        /// Reset the column so that it can be initialized in a later parcel to continue processing data
        /// </summary>
        public virtual void Reset ()
        {
            // Do nothing; only the lob datatype uses this function.
        }

        /// <summary>
        /// Set if BeginWrite has been called.  Only used by testcases
        /// </summary>
        public bool BeginWriteHasBeenCalled
        {
            get { return _beginWriteCalled; }
            set { _beginWriteCalled = value; }
        }
        #endregion

        /// <summary>
        /// Get/Sets the type of Lob data(String, Byte Array, etc)
        /// </summary>
        public TypeOfLobData TypeOfLobValueData
        {
            get { return _typeOfLobData; }
            set { _typeOfLobData = value; }
        }

        /// <summary>
        /// In the case where we are meant to serialize data, this property reveals whether we can
        /// redrive a row containing the data.  For some data, such as the stream, this is not possible,
        /// so those types should override this property.
        /// </summary>
        public virtual bool IsRedriveable
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if the LOB is to be transported in deferred mode or inline mode
        /// </summary>
        public virtual bool IsDeferredLob
        {
            // The base type reports these modes from LobOptimizationSetting; wrapper types forward
            // them to their inner lob.
            get { return _lobOptimizationSetting == LobOptimization.Deferred; }
        }

        public virtual bool IsInLinedLob
        {
            get { return _lobOptimizationSetting == LobOptimization.Inline; }
        }

        /// <summary>
        /// Determines if the LOB is to be transported as slob
        /// </summary>
        public virtual bool IsSlobLob
        {
            get { return _lobOptimizationSetting == LobOptimization.Slob; }
        }

        /// <summary>
        /// finds the direction of the parameter.  If the type is part of a row, then it will be input.  Otherwise, this reveals
        /// whether the parameter is input.  Note that a storedprocedure is determined by using a MarkedParameter.
        /// </summary>
        public ParameterDirection Direction 
        { 
            get { return _direction; } 
        }

        public string Name
        {
            get { return _name; }
            // A null name is stored as an empty string, so the getter never returns null.
            set { this._name = value ?? string.Empty; }
        }
        
        /// <summary>
        /// The maximum length of the column.
        /// A variable length with a byte length of 255 indicates that the maximum length within the row of that variable length type is 255.
        /// expressed as row length.  For clob there is a length for the entire clob, but also a length for the value within the row.
        /// The byte length is the length of the column value within the column/row pairing, not the value within the LOB.
        /// </summary>
        /// <remarks>Given the insertion of lob type handling, there is some confusion as to whether this property means maximum length for this column within a row, or whether it is the length of the
        /// lob.</remarks> 
        public virtual ulong MaxByteLength
        {
            get
            {
                return this._maxByteLength;
            }

            set
            {
                if ( 0 > value)
                {
                    throw UtlTrace.TraceException(new System.ArgumentOutOfRangeException("value"));
                }
                this._maxByteLength = value;
            }
        }

        /// <summary>
        /// A 16 bit max length for interfacing with certain parcel items.  This is a temporary value that will be removed.
        /// </summary>
        public virtual ushort MaxByteLength16
        {
            // The cast keeps only the low 16 bits; maximum lengths above 65535 wrap.
            get
            {
                return (ushort)this._maxByteLength;
            }
        }

        /// <summary>
        /// Precision
        /// </summary>
        public virtual byte Precision
        {
            // 255 is returned for types that have no precision or scale, and the setters ignore
            // any value.
            get
            {
                return 255;
            }
            set
            {
            }
        }

        /// <summary>
        /// Scale
        /// </summary>
        public virtual byte Scale
        {
            get
            {
                return 255;
            }
            set
            {
            }
        }
        
        /// <summary>
        /// Size as reported by automatic generation of metadata.
        /// </summary>
        public virtual ulong Size
        {
            get
            {
                return this._maxByteLength;
            }
            set
            {
            }
        }

        
        /// <summary>
        /// Returns true if the Type is fixed or false if the type is variable
        /// Differs from the underlying _isFixedLengthField in that above
        /// denotes for that property fixed positions or variable positions
        /// </summary>
        public bool IsFixedLength
        {
            get
            {
                return !(this._isVariableLengthType);
            }
        }

        /// <summary>
        /// Return if this column/datatype pairing is nullable
        /// </summary>
        public virtual bool IsNullable
        {
            get
            {
                return _isNullable;
            }
        }

        /// <summary>
        /// IsLob
        /// </summary>
        public virtual bool IsLob
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// ProviderSpecificType
        /// </summary>
        public virtual System.Type ProviderSpecificType
        {
            get
            {
                return this.NetType;
            }
        }

        /// <summary>
        /// Tells us if the high or low surrogates have been saved.
        /// </summary>
        public char SavedHighSurrogate
        {
            get { return _savedHighSurrogate; }
            set { _savedHighSurrogate = value; }
        }

        #region GetTYPE() methods
        #region Un-memorialized getTYPE() methods
        /// <summary>
        /// The getTYPE() methods all return a particular .Net type from the type
        /// use the underscored parameters as the return value for the type being extended.
        /// </summary>
        /// <param name="reader">Additional information.  Includes byte order to use</param>
        /// <returns>An appropriate Type</returns>

        public virtual Boolean GetBoolean (ParcelReader reader)
        {
            ThrowInvalidCast("System.Boolean");
            return false;
        }

        public virtual Byte GetByte (ParcelReader reader)
        {
            ThrowInvalidCast("System.Byte");
            return (Byte)1;
        }

        public virtual Byte[] GetBytes (ParcelReader reader)
        {
            ThrowInvalidCast("System.Byte[]");
            return null;
        }

        /// <summary>
        /// Necessary to support the standard .net GetBytes function for sequential 
        /// access of datareader contents.
        /// </summary>
        public virtual long GetBytes (ParcelReader reader, long fieldOffset, byte[] buffer, int bufferOffset, int length)
        {
            ThrowInvalidCast("System.Byte[]");
            return 0L;
        }

        public virtual Stream GetStream (ParcelReader reader)
        {
            ThrowInvalidCast("System.IO.Stream");
            return null;
        }

        public virtual char GetChar (ParcelReader reader)
        {
            ThrowInvalidCast("System.Char");
            return '0';
        }

        public virtual char[] GetChars (ParcelReader reader)
        {
            ThrowInvalidCast("System.Char[]");
            return null;
        }

        public virtual TextReader GetTextReader (ParcelReader reader)
        {
            ThrowInvalidCast("System.IO.TextReader");
            return null;
        }

        /// <summary>
        /// implementation of GetChars reading into an existing buffer.
        /// </summary>
        public virtual long GetChars (ParcelReader reader, long fieldOffset, Char[] buffer, int bufferOffset, int length)
        {
            ThrowInvalidCast("System.Char[]");
            return 0L;
        }

        public virtual DateTime GetDateTime (ParcelReader reader)
        {
            ThrowInvalidCast("System.DateTime");
            return new DateTime(1, 1, 1);  // = TdDate.Epoch;
        }

        public virtual DateTimeOffset GetDateTimeOffset (ParcelReader reader)
        {
            ThrowInvalidCast("System.DateTimeOffset");
            return default(DateTimeOffset);  
        }

        public virtual DateTime GetDate (ParcelReader reader)
        {
            ThrowInvalidCast("System.DateTime");
            return new DateTime(1, 1, 1);  // = TdDate.Epoch;
        }

        public virtual TdDate GetTdDate(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdDate");
            return new TdDate(1, 1, 1);  // = TdDate.Epoch;
        }

        public virtual TdTimestamp GetTdTimestamp(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdTimestamp");
            return new TdTimestamp();  
        }

        public virtual TdTimestampWithTimeZone GetTdTimestampWithTimeZone(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdTimestampWithTimeZone");
            return new TdTimestampWithTimeZone();
        }

        public virtual TdTime GetTdTime(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdTime");
            return new TdTime();
        }

        public virtual TdTimeWithTimeZone GetTdTimeWithTimeZone(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdTimeWithTimeZone");
            return new TdTimeWithTimeZone();
        }

        public virtual TdPeriodDate GetTdPeriodDate(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdPeriodDaTe");
            return new TdPeriodDate();
        }

        public virtual TdPeriodTime GetTdPeriodTime(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdPeriodTime");
            return new TdPeriodTime();
        }

        public virtual TdPeriodTimeWithTimeZone GetTdPeriodTimeWithTimeZone(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdPeriodTimeWithTimeZone");
            return new TdPeriodTimeWithTimeZone();
        }

        public virtual TdPeriodTimestamp GetTdPeriodTimestamp(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdPeriodTimestamp");
            return new TdPeriodTimestamp();
        }

        public virtual TdPeriodTimestampWithTimeZone GetTdPeriodTimestampWithTimeZone(ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdPeriodTimestampWithTimeZone");
            return new TdPeriodTimestampWithTimeZone();
        }

        public virtual decimal GetDecimal (ParcelReader reader)
        {
            ThrowInvalidCast("System.Decimal");
            return new Decimal (0);
        }

        public virtual Double GetDouble (ParcelReader reader)
        {
            ThrowInvalidCast("System.Double");
            return (0.0);
        }

        public virtual Single GetSingle (ParcelReader reader)
        {
            ThrowInvalidCast("System.Single");
            return (0.0f);
        }

        public virtual SByte GetSByte (ParcelReader reader)
        {
            ThrowInvalidCast("System.SByte");
            return ((SByte)0);
        }

        public virtual Int16 GetInt16 (ParcelReader reader)
        {
            ThrowInvalidCast("System.Int16");
            return ((Int16)0);
        }

        public virtual Int32 GetInt32 (ParcelReader reader)
        {
            ThrowInvalidCast("System.Int32");
            return ((Int32)0);
        }

        public virtual Int64 GetInt64 (ParcelReader reader)
        {
            ThrowInvalidCast("System.Int64");
            return ((Int64)0);
        }

        public virtual String GetString (ParcelReader reader)
        {
            ThrowInvalidCast("System.String");
            return null;
        }

        public virtual Object GetValue ( ParcelReader reader)
        {
            ThrowInvalidCast("System.Object");  
            return null;
        }       

        //PED 557756 GetProviderSpecificValue needs to handle DBNull (Unexpected Overflow in DataAdapter)
        public virtual Object GetProviderSpecificValue(ParcelReader reader)
        {
            if (this.IsNull)
            {
                return System.DBNull.Value;
            }
            else
            {
                return this.GetValue(reader);
            }
        }

        public virtual TdDecimal GetTdDecimal (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdDecimal");
            return new TdDecimal();
        }

        public virtual TimeSpan GetTimeSpan (ParcelReader reader)
        {
            ThrowInvalidCast("System.TimeSpan");
            return new TimeSpan(0);
        }

        public virtual TimeSpan GetTime(ParcelReader reader)
        {
            ThrowInvalidCast("System.TimeSpan");
            return new TimeSpan(0);
        }

        public virtual TdIntervalDay GetTdIntervalDay (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalDay");
            return new TdIntervalDay();
        }

        public virtual TdIntervalDayToHour GetTdIntervalDayToHour (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalDayToHour");
            return new TdIntervalDayToHour();
        }

        public virtual TdIntervalDayToMinute GetTdIntervalDayToMinute (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalDayToMinute");
            return new TdIntervalDayToMinute();
        }

        public virtual TdIntervalDayToSecond GetTdIntervalDayToSecond (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalDayToSecond");
            return new TdIntervalDayToSecond();
        }

        public virtual TdIntervalHour GetTdIntervalHour (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalHour");
            return new TdIntervalHour();
        }

        public virtual TdIntervalHourToMinute GetTdIntervalHourToMinute (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalHourToMinute");
            return new TdIntervalHourToMinute();
        }

        public virtual TdIntervalHourToSecond GetTdIntervalHourToSecond (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalHourToSecond");
            return new TdIntervalHourToSecond();
        }

        public virtual TdIntervalMinute GetTdIntervalMinute (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalMinute");
            return new TdIntervalMinute();
        }

        public virtual TdIntervalMinuteToSecond GetTdIntervalMinuteToSecond (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalMinuteToSecond");
            return new TdIntervalMinuteToSecond();
        }

        public virtual TdIntervalSecond GetTdIntervalSecond (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalSecond");
            return new TdIntervalSecond();
        }

        public virtual TdIntervalYear GetTdIntervalYear (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalYear");
            return new TdIntervalYear();
        }

        public virtual TdIntervalYearToMonth GetTdIntervalYearToMonth (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalYearToMonth");
            return new TdIntervalYearToMonth();
        }

        public virtual TdIntervalMonth GetTdIntervalMonth (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdIntervalMonth");
            return new TdIntervalMonth();
        }

        public virtual TdNumber GetTdNumber (ParcelReader reader)
        {
            ThrowInvalidCast("Teradata.Client.Provider.TdNumber");
            return new TdNumber();
        }

        #region Lob Locator
        public virtual TeraTypeLobLocator GetLobLocator(ParcelReader reader, Type type)
        {
            ThrowInvalidCast("Teradata.Client.Provider.LobLocator");
            return null;
        }
        #endregion

        #endregion
        #endregion
        
        public virtual void Initialize ()
        {
            _beginWriteCalled = false;
        }

        /// <summary>
        /// Determines if the given char is a high surrogate.  If so, then it does NOT count.  Instead
        /// that is saved in savedHighSurrogate.
        /// </summary>
        /// <param name="moreToWrite">True if there is another parcel to write before ending.</param>
        /// <param name="lastChar">last character int he buffer that is being written.</param>
        /// <param name="charsToWrite">Number of characters to write.</param>
        /// <returns>The new number of characters to write.</returns>
        public int AdjustForHighSurrogate(bool moreToWrite, char lastChar, int charsToWrite)
        {
            if (moreToWrite && Char.IsHighSurrogate(lastChar))
            {
                SavedHighSurrogate = lastChar;
                charsToWrite--;
            }

            return charsToWrite;
        }

        #region Support Functions

        /// <summary>
        /// Throw an InvalidCast because the Type class does not support the requested cast
        /// </summary>
        /// <param name="netTypeName">Name of requested cast</param>
        protected void ThrowInvalidCast (string netTypeName)
        {
            // The message names both the TdType and the requested .NET type, so reading TdType
            // here must not throw for the type in question.
            throw UtlTrace.TraceException(
                new System.InvalidCastException(
                    StringTable.Instance.GetString(
                        "InvalidConversion",
                        new object[] { TdType, netTypeName })));
        }

        /// <summary>
        /// Call before a conversion to raise InvalidCastException on a null column instead of
        /// decoding empty data.
        /// </summary>
        protected void AssertNotNull()
        {
            if (this._isNull)
            {
                throw UtlTrace.TraceException(new System.InvalidCastException(StringTable.Instance.GetString("TdDataReaderCannotConvertDBNull")));
            }
        }

        /// <summary>
        /// Routine to read the ActualLength of the current column from the parcel.
        /// For VARBYTE/DOUBLEBYTE the first 2 bytes of the column contains the length of the column.
        ///
        /// Overriden by NULLINDICATORTYPE - which is not really a type, but rather a flag.  Notice that the reader has two
        /// indexes as noted by the comment, but we only use the first one here.
        /// </summary>
        /// <param name="position">On enter, the position to read the length.  On exit, one parcel.Integer beyond the enter position.</param>
        /// <param name="reader">The reader we'll be reading from.</param>
        /// <returns>The actual length of the current item.</returns>
        protected virtual ulong ReadActualLength(ref uint position, ParcelReader reader)
        {
            return this._maxByteLength;
        }
        #endregion

        #region Enums
        
        /// <summary>
        /// Defines the data type of the Lob value
        /// </summary>
        public enum TypeOfLobData
        {
            /// <summary>
            /// Specifies the type of data as Byte[]
            /// </summary>
            ByteArray,

            /// <summary>
            /// Specifies the type of data as char[]
            /// </summary>
            CharArray,

            /// <summary>
            /// Specifies the type of data as String
            /// </summary>
            String,

            /// <summary>
            /// Specifies the type of data as Stream
            /// </summary>
            Stream,

            /// <summary>
            /// Specifies the type of data as TextReader
            /// </summary>
            TextReader,

            /// <summary>
            /// Specifies the type of data as Xml Reader
            /// </summary>
            XmlReader
        }
        #endregion
    }
}
