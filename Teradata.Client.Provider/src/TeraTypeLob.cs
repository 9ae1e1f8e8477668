using System;
using System.Diagnostics.CodeAnalysis;

namespace Teradata.Client.Provider
{
    // The lob class handles columns, within a parcel, that are of LOB type.  In this type,
    // the number of bytes is denoted by a least significant bit as an 8 byte length indicator.
    // VARBYTE/DOUBLEBYTE are the base texts for lob types, with VARCHAR/VARGRAPHIC using the 
    // basic double byte/bytes functionality inherent in VARBYTE/DOUBLEBYTE.
    // 
    // It is (potentially) an even 8 bytes including a 2 bytes at the beginning of a parcel, or
    // 8 bytes including the indicator
    abstract class TeraTypeLob : TeraTypeBase
    {
        #region Fields
        /// <summary>
        /// Gets/sets whether the current parcel is the first parcel(either send or receive) for this lob datatype
        /// </summary>
        protected bool IsFirstParcel { get; set; }

        #endregion Fields

        #region Constructors

        protected TeraTypeLob (ulong maxLength, bool isNullable)
            : base(true, maxLength, isNullable)
        {
            this.IsFirstParcel = true;
        }

        protected TeraTypeLob (bool isNullable) : base(isNullable)
        {
            IsFirstParcel = true;
        }

        public override void BeginWrite (ParcelWriter writer)
        {
            throw UtlTrace.TraceException(new NotImplementedException());
        }

        public override uint Write (ParcelWriter writer)
        {
            throw UtlTrace.TraceException(new NotImplementedException());
        }
        #endregion Constructors

        /// <summary>
        /// For lobs, the column length is an ULONG at the beginning of the LOB(readOffset)
        /// Its up to us to find the length and return the position of the first byte of actual data to caller
        /// </summary>
        protected override ulong ReadActualLength(ref uint position, ParcelReader reader)
        {
            // The lob length is an 8-byte value at position; position moves past it so the caller
            // reads data from the first data byte.
            ulong length = reader.ReadUInt64(position);
            position += 8;
            return length;
        }

        #region Properties
        /// <summary>
        /// IsLob
        /// </summary>
        public override bool IsLob
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Position of Lob Length in the parcel. This is set by each lob type(s-lob, smooth-lob, lob-locator), as 
        /// per the length requirements and it calculates the size itself rather than waiting for it from derived classes
        /// </summary>
        protected uint PositionOfLobLengthInParcel{ get; set;}

        /// <summary>
        /// The number of bytes that can be buffered
        /// </summary>
        protected uint PossibleBytesToBuffer
        {
            get
            {
                // The slob parcel limit minus the 8-byte lob length and, in the first parcel only,
                // another 8 bytes. If the limit were below these, the uint subtraction would wrap.
                return SessionContext[WpSessionContext.SessionLimits.MaxSlobParcelSize]
                    - (8/*Lob Length*/)
                    - (uint)(/*Mime*/(IsFirstParcel)? 8 : 0); 
            }
        }
        #endregion Properties
    }
}
