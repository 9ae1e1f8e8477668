/*
 * Represents a successful statement result, built either by reading a legacy Success parcel from
 * the reader or from values PclStatementStatus has already decoded. Warnings are kept as a list of
 * PclWarningExt; the single-warning properties expose only the first entry, while
 * WarningExtensionList exposes them all. CanUseActivityCount tells callers whether the activity
 * type is one whose activity count is meaningful.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Teradata.Client.Provider
{
    internal sealed class PclSuccess
    {
        private uint _statementNo;
        private ulong _activityCount;
        private uint _fieldCount;
        private ushort _activityType;

        private List<PclWarningExt> _warningMsgExts;

        private PclSuccess()
        {
            _warningMsgExts = new List<PclWarningExt>();
        }

        /// <summary>
        /// Reads the legacy layout: 16-bit statement number, 32-bit activity count, warning code,
        /// field count, activity type, message length, then the message characters.
        /// </summary>
        public PclSuccess(ParcelReader reader)
            : this()
        {
            _statementNo = reader.ReadUInt16();
            _activityCount = reader.ReadUInt32();
            ushort warningCode = reader.ReadUInt16();
            _fieldCount = reader.ReadUInt16();
            _activityType = reader.ReadUInt16();
            uint warningMsgLen = reader.ReadUInt16(); // Message Length
            char[] warningMsg = string.Empty.ToCharArray();
            if (warningMsgLen > 0)
            {
                warningMsg = reader.ReadChars(warningMsgLen); // Actual message
            }
            // Exactly one warning entry is always added, even when the warning code is 0 and the
            // length is 0, so WarningCode returns the wire value rather than the fallback.
            _warningMsgExts.Add(new PclWarningExt(warningCode, warningMsgLen, new string(warningMsg)));
        }

        public PclSuccess(uint statementNo, ulong activityCount, ushort activityType, uint fieldCount, List<PclWarningExt> warningExtList)
            : this()
        {
            _statementNo = statementNo;
            _activityCount = activityCount;
            _activityType = activityType;
            _fieldCount = fieldCount;
            // Replaces the list allocated by the chained constructor with the caller's list
            // reference, so warnings added to it by PclStatementStatus appear here.
            _warningMsgExts = warningExtList;
        }

        public uint StatementNo => _statementNo;

        public ulong ActivityCount => _activityCount;

        /// <summary>
        /// Only the first warning is reported; 0 is returned when the list is empty, as it is for a
        /// statement-status success that carried no warning extension.
        /// </summary>
        public ushort WarningCode
        {
            get
            {
                return (_warningMsgExts.Count > 0) ? _warningMsgExts[0].WarningCode : (ushort)0;
            }
        }

        public uint FieldCount => _fieldCount;

        public ushort ActivityType => _activityType;

        public uint WarningMsgLength
        {
            get
            {
                return (_warningMsgExts.Count > 0) ? _warningMsgExts[0].WarningMessageLength : 0;
            }
        }

        /// <summary>
        /// A new character array is produced on every call, so changing it does not alter the
        /// stored message.
        /// </summary>
        public char[] WarningMsg
        {
            get
            {
                return (_warningMsgExts.Count > 0) ? _warningMsgExts[0].WarningMessage.ToCharArray() : string.Empty.ToCharArray();
            }
        }

        /// <summary>
        /// Each call wraps the live list in a new read-only view; entries added to the underlying
        /// list later still show through it.
        /// </summary>
        public ReadOnlyCollection<PclWarningExt> WarningExtensionList
        {
            get
            {
                return new ReadOnlyCollection<PclWarningExt>(_warningMsgExts);
            }
        }
        /// <summary>
        /// This is the external API used by the ParcelFactory to create an instance of this parcel.
        /// </summary>
        /// <param name="reader">The ParcelReader to use to read the parcel's contents frm the database.</param>
        /// <param name="sessionContext">Session parameters used for creating the parcel</param>
        /// <returns>A new instance of the PclSuccess parcel.</returns>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclSuccess(reader);
        }

        /// <summary>
        /// These ActivityTypes can use ActivityCount
        /// </summary>
        /// <returns>True: The activityType is one can use ActivityCount</returns>
        public bool CanUseActivityCount()
        {
            // True only for the insert, update, delete, merge and function-execution activity
            // types; a Select (1), for instance, returns false.
            return ActivityType == (ushort)ActivityTypes.Insert ||
                   ActivityType == (ushort)ActivityTypes.Update ||
                   ActivityType == (ushort)ActivityTypes.Delete ||
                   ActivityType == (ushort)ActivityTypes.MergeIntoAllDeletes ||
                   ActivityType == (ushort)ActivityTypes.MergeIntoInsertUpdate ||
                   ActivityType == (ushort)ActivityTypes.MergeIntoAllUpdates ||
                   ActivityType == (ushort)ActivityTypes.MergeIntoAllInserts ||
                   ActivityType == (ushort)ActivityTypes.ExecFunctionStatement;
        }

        public enum ActivityTypes : ushort { Select = 1, Insert = 2, Update = 3, Delete = 5, Echo = 33, Show = 49, Help = 50,
            DropProcedure = 103, CreateProcedure = 104, Call = 105, MergeIntoInsertUpdate = 127, MergeIntoAllUpdates = 128,
            MergeIntoAllInserts = 129, DynamicResultSet = 176, MergeIntoAllDeletes = 206, SetTransformGroup = 241, ExecFunctionStatement = 246 }
    }
}
