namespace Teradata.Client.Provider
{
    using System.IO;

    /// <summary>
    /// An interface for external file handling.
    /// </summary>
    internal interface IExternalFile
    {
        /// <summary>
        /// The stream returned here is the one read or written for the external file. CloseFile is
        /// called with the same args when the file is finished.
        /// </summary>
        Stream OpenFile(TdFileEventArgs args);

        void CloseFile(TdFileEventArgs args);
    }
}
