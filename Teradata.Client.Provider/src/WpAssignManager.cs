/*
 * Runs the assign exchange for a session. Action builds an assign message carrying the user id,
 * sends it and blocks in Receive, where the base class checks that the reply is of the Assign kind
 * and sets up the parcel factory. ProcessAssignResponse then throws on any error or failure
 * parcel, requires the first parcel to be an assign response, and keeps that parcel's version for
 * DbsVersion. The session number from the reply header goes to the callback given at construction
 * only after the reply has been accepted.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Teradata.Client.Provider
{
    [ExcludeFromCodeCoverage]
    internal sealed class WpAssignManager : WpMessageManager
    {
        /// <summary>
        /// Null until Action completes; it is then filled from the assign response parcel and read
        /// through DbsVersion.
        /// </summary>
        private string _version;
        private string _userId;
        private WpSession.SessionNumberCallback _setSessionNumber;

        #region ctor

        /// <summary>
        /// The base reuses a non-null parcel factory passed here when the reply arrives; if
        /// pclFactory is null, the base builds one on the first receive.
        /// </summary>
        public WpAssignManager(WpSession session, Buffer buffer, ParcelFactory pclFactory, string userId, WpSession.SessionNumberCallback setSessionNumber)
            : base(session, buffer, pclFactory, ExeContextType.Off)
        {
            _userId = userId;
            _setSessionNumber = setSessionNumber;
        }

        #endregion ctor

        #region Public Properties

        public string DbsVersion
        {
            get { return _version; }
        }

        #endregion Public Properties
        #region Public Methods

        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpAssignManager), "public override void Action()", ObjectId);
            WpAssignMessage message = new WpAssignMessage(ParcelHeaderType, _userId);
            Send(message);
            WpLanHeader header = Receive();
            // Runs before the callback, so an error reply throws and the session number is never
            // set from a rejected response.
            ProcessAssignResponse();
            _setSessionNumber(header.SessionNumber);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpAssignManager), "public override void Action()", ObjectId, "void");
        }

        #endregion Public Methods
        #region Protected Methods

        protected override void ValidateResponseMessage(WpLanHeader header)
        {
            // Receive calls this before any parcel is read, so a reply of another kind throws
            // through InvalidMessageKind before parsing starts.
            if (header.CopKind != WpMessageKind.Assign)
            {
                InvalidMessageKind(header.CopKind);
            }
        }

        #endregion Protected Methods
        #region Private Methods

        private void ProcessAssignResponse()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpAssignManager), "private void ProcessAssignResponse()", ObjectId);

            CheckForError();

            if (ParcelFactory.GetFlavor() == ParcelFlavor.AssignResp)
            {
                PclAssignResponse pclAssignResponse = (PclAssignResponse)ParcelFactory.GetParcel();
                _version = pclAssignResponse.Version;
            }
            else
            {
                throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.AssignResp, ParcelFactory.GetFlavor()));
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpAssignManager), "private void ProcessAssignResponse()", ObjectId, "void");
        }

        #endregion Private Methods
    }
}
