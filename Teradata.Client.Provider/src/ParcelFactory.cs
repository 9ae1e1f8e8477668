using System;
using System.Collections.Generic;
using System.Globalization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Core of the ADO.NET Driver Parcel Layer. Its job is to take a raw
    /// buffer of WorkProgressing-Layer Parcels and make them available
    /// one parcel at a time in an order that is easy to use.
    ///
    /// The Factory is responsible for intelligently routing raw buffers to
    /// the appropriate parcel readers for the duration of a request and to
    /// handle any permutations of the Success / Data / End sequences that are
    /// valid.
    /// </summary>
    internal sealed class ParcelFactory
    {
        /// <summary>
        /// The reader is repositioned on each parcel; only one parcel is ever decoded at a time.
        /// </summary>
        private ParcelReader _reader;
        private byte[] _buffer;
        /// <summary>
        /// Byte count of the whole message, counted from _startingPosition; EndOfData and
        /// MoveNextParcel compare _bytesRead against it.
        /// </summary>
        private uint _messageLength;
        private uint _startingPosition;
        /// <summary>
        /// Running total of parcel lengths consumed so far, including the parcel the reader is
        /// positioned on now.
        /// </summary>
        private uint _bytesRead;

        //
        // This object contains a reference to the current parcel object.
        // It may contain the following values:
        //      any valid PCL parcel object
        //      null
        //
        // The object will be null when a new parcel object can be created.
        //
        // After the needed parcel object is returned to the caller, the content
        // of the object will be remembered by keeping a reference to it.
        // This allows the caller to call the GetParcel() API more than one if needed.
        //
        private object _currentParcel;
        private WpSessionContext _sessionContext;

        // Should the parcel factory read ahead and note parcels before they are read
        private bool _readAhead = false;
        // If the parcel stream contains an end request parcel
        private bool _containsEndRequest;
        // The pclError parcel that will have been read off the wire
        private PclError _pclError;

        private readonly int _objectId;

        // a dictionary linking ParcelFlavor to the appropriate create method
        public delegate object ParcelCreateMethod(ParcelReader reader, WpSessionContext sessionContext);
        /// <summary>
        /// Built once per process; a flavor missing from this table makes GetParcel throw
        /// InvalidResponseSequence.
        /// </summary>
        private static readonly Dictionary<ParcelFlavor, ParcelCreateMethod> s_parcelFactoryMethods = InitParcelFactoryMethods();

        private static Dictionary<ParcelFlavor, ParcelCreateMethod> InitParcelFactoryMethods()
        {
            return new Dictionary<ParcelFlavor, ParcelCreateMethod>
            {
                { ParcelFlavor.Success, PclSuccess.CreateInstance },
                { ParcelFlavor.Error, PclError.CreateInstance },
                { ParcelFlavor.ErrorInfo, PclErrorInfo.CreateInstance },
                { ParcelFlavor.Failure, PclFailure.CreateInstance },
                { ParcelFlavor.EndRequest, PclEndRequest.CreateInstance },
                { ParcelFlavor.PreparedStatementInfoX, PclPrepInfoX.CreateInstance },
                { ParcelFlavor.PreparedStatementInfo, PclPrepInfo.CreateInstance },
                { ParcelFlavor.DataInfo, PclDataInfo.CreateInstance },
                { ParcelFlavor.DataInfoX, PclDataInfoX.CreateInstance },
                { ParcelFlavor.StatementInfo, PclStatementInfo.CreateInstance },
                { ParcelFlavor.MultipartRecord, PclMultipartRecord.CreateInstance },
                { ParcelFlavor.Data, PclMultipartRecord.CreateInstance },
                { ParcelFlavor.ElicitData, PclElicitData.CreateInstance },
                { ParcelFlavor.ConfigParcelReturn, PclConfigResponse.CreateInstance },
                { ParcelFlavor.AssignParcelReturn, PclAssignResponse.CreateInstance },
                { ParcelFlavor.GatewayConfig, PclGatewayConfig.CreateInstance },
                { ParcelFlavor.AuthenticationMechanism, PclAuthMechanism.CreateInstance },
                { ParcelFlavor.SsoResponse, PclSsoResponse.CreateInstance },
                { ParcelFlavor.SsoAuthResponse , PclSsoAuthResponse.CreateInstance},
                { ParcelFlavor.StatementError, PclStatementError.CreateInstance },
                { ParcelFlavor.MergeBlockRequest, PclSecurityPolicy.CreateInstance },
                { ParcelFlavor.StatementStatus, PclStatementStatus.CreateInstance },
                { ParcelFlavor.ElicitFile, PclElicitFile.CreateInstance },
                { ParcelFlavor.ContinueContext, PclContinueContext.CreateInstance },
                { ParcelFlavor.RecoverableNPDecimal, PclRecoverableNPSupported.CreateInstance },
                { ParcelFlavor.Redrive, PclRedrive.CreateInstance },
                { ParcelFlavor.RedriveSupported, PclRedriveSupported.CreateInstance },
                { ParcelFlavor.SessionStatusResponse, PclSessionStatusResponse.CreateInstance }
            };
        }

        public bool ReadAhead
        {
            set => _readAhead = value;
        }

        public PclError PclError => _pclError;

        public bool ContainsEndRequest => _containsEndRequest;

        /// <summary>
        /// True once BeginRead or MoveNextParcel has moved to a parcel that GetParcel has not yet
        /// decoded.
        /// </summary>
        public bool IsNewBuffer => ( _currentParcel == null );

        public ParcelFactory (ParcelReader reader, WpSessionContext sessionContext)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            _reader = reader;
            _sessionContext = sessionContext;

            // The hash code only tags trace lines so calls from one factory can be told apart in
            // the log.
            _objectId = GetHashCode();
        }

        public void BeginRead (byte[] buffer, uint startingPosition, uint messageLength)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "PclFactory", "public void BeginRead()", _objectId);

            if (buffer == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("buffer"));
            }

            // With an unsigned length this test only rejects zero; an empty message is refused
            // rather than scanned.
            if (messageLength <= 0)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("messageLength"));
            }

            _messageLength = messageLength;
            _buffer = buffer;
            _startingPosition = startingPosition;

            // Positions the reader on the first parcel; its length becomes the first step of
            // _bytesRead.
            _reader.BeginRead(_buffer, _startingPosition);
            _bytesRead = _reader.Length;
            _currentParcel = null;

            // The two branches both clear the error and end marker, so stale results from a
            // previous message never survive.
            if (_readAhead)
            {
                _pclError = null;
                _containsEndRequest = false;

                // The scan leaves the reader on the error or end parcel, and GetParcel may already
                // have cached a parcel, so both are reset below.
                ReadAheadScan();

                // Take a second look at the first parcel
                _reader.BeginRead(_buffer, _startingPosition);
                _bytesRead = _reader.Length;
                _currentParcel = null;
            }
            else
            {
               _pclError = null;
               _containsEndRequest = false;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "PclFactory", "public void BeginRead()", _objectId, "void");
        }

        public ParcelFlavor GetFlavor()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "PclFactory", "public ParcelFlavor GetFlavor()", _objectId);

            ParcelFlavor flavor = _reader.Flavor;

            // A StatementStatus parcel carries its real kind inside, so callers see Success,
            // Error, Failure or StatementError instead.
            if (_reader.Flavor == ParcelFlavor.StatementStatus)
            {
                flavor = _reader.FlavorInESSParcel;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "PclFactory", "public ParcelFlavor GetFlavor() ", _objectId, "RETURN_VALUE={0}", flavor);

            return flavor;
        }

        private ParcelFlavor GetCurrentParcelFlavor()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "PclFactory", "public ParcelFlavor GetCurrentParcelFlavor()", _objectId);

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "PclFactory", "public ParcelFlavor GetCurrentParcelFlavor() ", _objectId, "RETURN_VALUE={0}", _reader.Flavor);

            // Unlike GetFlavor this returns the raw flavor, which is the key the factory table is
            // built on.
            return _reader.Flavor;
        }

        public uint GetLength()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "PclFactory", "public UInt32 GetLength()", _objectId);
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "PclFactory", "public UInt32 GetLength()", _objectId, "Length = {0}", _reader.Length);

            return _reader.Length;
        }

        public bool EndOfData()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "PclFactory", "Boolean EndOfData()", _objectId);

            bool endOfData;

            // Example: message 200 bytes, parcels of 50 and 80 read, 130 < 200, so more data
            // remains.
            if (_bytesRead < _messageLength)
            {
                endOfData = false;
            }
            else
            {
                endOfData = true;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "PclFactory", "Boolean EndOfData()", _objectId, "RETURN_VALUE = {0}", endOfData);

            return endOfData;

        }

        public bool MoveNextParcel()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "PclFactory", "Boolean MoveNextParcel()", _objectId);

            if (_reader == null)
            {
                throw new InvalidOperationException();
            }

            bool success = false;

            // The next parcel starts right after the bytes consumed so far, offset from where the
            // message began in the buffer.
            if (_bytesRead < _messageLength)
            {
                success = true;
                _reader.BeginRead(_buffer, _startingPosition + _bytesRead);
                _bytesRead = _bytesRead + _reader.Length;
                _currentParcel = null;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "PclFactory", "Boolean MoveNextParcel()", _objectId, "RETURN_VALUE = {0}", success);

            return success;
        }

        public object GetParcel()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "PclFactory", "public Object GetParcel()", _objectId);

            // Repeated calls return the same object so the parcel is read from the buffer only
            // once.
            if (_currentParcel != null)
            {
                return _currentParcel;
            }

            object parcel = null;

            ParcelFlavor origin = GetCurrentParcelFlavor();

            // parcel factory method
            if (s_parcelFactoryMethods.TryGetValue(origin, out ParcelCreateMethod factoryMethod))
            {
                // StatementStatus parcels come back already converted to PclSuccess, PclError,
                // PclFailure or PclStatementError.
                parcel = factoryMethod(_reader, _sessionContext);
            }
            else
            {
                throw UtlTrace.TraceException(new TdException("InvalidResponseSequence"));
            }

            // Try to get ErrorInfo for 3177 Pre Error
            // This code should action only
            // if _readaheadScan() has not already scan it.
            if (origin == ParcelFlavor.Error)
            {
                PclError pclError = (PclError)parcel;

                // A 3177 error must be followed by an ErrorInfo parcel; the factory advances onto
                // it and attaches it, so the cursor ends past the error.
                if (pclError.ErrorCode == 3177)
                {
                    // MoveNextParcel clears _currentParcel, which is set again below so the cached
                    // object is the combined error.
                    if (MoveNextParcel() && ParcelFlavor.ErrorInfo == GetFlavor())
                    {
                        pclError.ErrorInfo = new PclErrorInfo(_reader);
                        parcel = pclError;
                    }
                    else
                    {
                        throw UtlTrace.TraceException(new TdException("ParcelExpectedErrorInfoPcl"));
                    }
                }
            }

            _currentParcel = parcel;

            Logger.Instance?.LogInfo(LogComponent.DataReader, string.Format(CultureInfo.InvariantCulture, "ParcelFactory.GetParcel() Read {0} Parcel", parcel.GetType().Name));

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "PclFactory", "public Object GetParcel()", _objectId, "Object.GetHashCode() = {0}", parcel.GetHashCode().ToString(CultureInfo.InvariantCulture));

            return parcel;
        }

        /// <summary>
        /// Initializes the fields of the parcel factory
        /// </summary>
        public void Initialize()
        {
            _containsEndRequest = false;
            _pclError = null;
        }
        /// <summary>
        /// Scans through the parcels and saves (and reads off the wire) any error or endRequest parcels
        /// </summary>
        private void ReadAheadScan()
        {
            // Scan through the parcel stream
            do
            {
                // Find out the type of parcel we have
                ParcelFlavor flavor = GetFlavor();
                // Scanning stops at the first end request; parcels after it are never examined.
                if (flavor == ParcelFlavor.EndRequest)
                {
                    // Saw an end request parcel
                    _containsEndRequest = true;
                }
                else if (flavor == ParcelFlavor.Error)
                {
                    // Save the error parcel
                    _pclError = (PclError)GetParcel();
                }
            } while (!_containsEndRequest && MoveNextParcel());
        }
    }
}
