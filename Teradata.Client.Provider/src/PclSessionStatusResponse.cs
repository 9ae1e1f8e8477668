using System.Collections.Generic;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Session Status Response parcel, returned after a reconnect. It tells the client which of
    /// its requests the database still knows about, and in what state each one is, so the
    /// outstanding request can be redriven, resubmitted or have its response elicited.
    ///
    /// Body: a list of extensions, each a 2-byte id and a 4-byte length (the data that follows),
    /// then the data. Unknown extensions are skipped by their length.
    ///
    /// Open Response extension (id 1):
    ///     byte    RedriveOrNewRequestOk (1 = a request may be redriven or a new one submitted)
    ///     byte    reserved
    ///     ushort  number of request entries
    ///     per entry: uint request number, ushort request state
    /// </summary>
    internal sealed class PclSessionStatusResponse
    {
        /// <summary>
        /// Each extension starts with a 2-byte id and a 4-byte length.
        /// </summary>
        private const uint MIN_EXTENSION_LENGTH = 6;

        private enum ExtensionType : ushort { OpenResponse = 1 };

        /// <summary>
        /// State of a request as the database reports it after a reconnect.
        /// </summary>
        internal enum RequestState : ushort
        {
            /// <summary>
            /// Received but not yet processed.
            /// </summary>
            Queued = 1,

            /// <summary>
            /// Being processed; the response is not complete.
            /// </summary>
            Active = 2,

            /// <summary>
            /// Processed; the whole response is held by the database.
            /// </summary>
            Complete = 3,

            /// <summary>
            /// Processed, but the response was lost.
            /// </summary>
            OutputLost = 4,
        }

        /// <summary>
        /// One request entry of the Open Response extension.
        /// </summary>
        internal sealed class RequestInfo
        {
            public RequestInfo(uint requestNumber, RequestState requestState)
            {
                RequestNumber = requestNumber;
                RequestStates = requestState;
            }

            public uint RequestNumber { get; private set; }

            public RequestState RequestStates { get; private set; }
        }

        /// <summary>
        /// The Open Response extension: whether redrive or a new request is allowed, and the
        /// requests the database still holds for the session.
        /// </summary>
        internal sealed class PclOpenResponseExtension
        {
            private readonly List<RequestInfo> _requestInfoList = new List<RequestInfo>();

            public PclOpenResponseExtension()
            {
            }

            public PclOpenResponseExtension(ParcelReader reader)
            {
                RedriveOrNewRequestOk = reader.ReadByte();
                reader.ReadByte();      // reserved
                ushort count = reader.ReadUInt16();
                for (int i = 0; i < count; i++)
                {
                    uint requestNumber = reader.ReadUInt32();
                    RequestState state = (RequestState)reader.ReadUInt16();
                    _requestInfoList.Add(new RequestInfo(requestNumber, state));
                }
            }

            public byte RedriveOrNewRequestOk { get; private set; }

            public List<RequestInfo> RequestInfoList
            {
                get { return _requestInfoList; }
            }
        }

        private readonly PclOpenResponseExtension _openResponse;

        public PclSessionStatusResponse(ParcelReader reader)
        {
            while ((reader.EndPosition - reader.Position) >= MIN_EXTENSION_LENGTH)
            {
                ushort extensionId = reader.ReadUInt16();
                uint extensionLength = reader.ReadUInt32();
                uint nextPosition = reader.Position + extensionLength;

                if (extensionId == (ushort)ExtensionType.OpenResponse)
                {
                    _openResponse = new PclOpenResponseExtension(reader);
                }

                // Unknown extensions, and any bytes of a known one left unread, are skipped.
                if (nextPosition > reader.Position)
                {
                    reader.Skip(nextPosition - reader.Position);
                }
            }

            // A response without the extension reports no requests and no redrive.
            if (_openResponse == null)
            {
                _openResponse = new PclOpenResponseExtension();
            }
        }

        public PclOpenResponseExtension OpenResponse
        {
            get { return _openResponse; }
        }

        /// <summary>
        /// Generates an instance of the PclSessionStatusResponse parcel.
        /// </summary>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclSessionStatusResponse(reader);
        }
    }
}
