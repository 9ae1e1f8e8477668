namespace Teradata.Client.Provider
{
    using System;
    using System.IO;

    /// <summary>
    /// Provides data for the <see cref="TdConnection.FileTransfer"/> event.
    /// </summary>
    /// <remarks>
    /// This class is used by the <see cref="TdConnection.FileTransfer"/> event to request input data from
    /// an external file, and to return output data from SQL statements to the external file. Users
    /// have access to these file names and the file type and SourceLanguage type as passed from the database.
    /// </remarks>
    public sealed class TdFileEventArgs : EventArgs
    {
        private readonly string _fileName;
        private readonly FileType _fileType;
        private readonly SourceLanguage _sourceLanguage;
        /// <summary>
        /// Left null until the event handler assigns a stream; it is the only mutable field,
        /// because the handler supplies it for the driver to read from or write to.
        /// </summary>
        private Stream _fileStream;

        /// <summary>
        /// Copies the database request once; the file name, type and language cannot change after
        /// the event is raised.
        /// </summary>
        internal TdFileEventArgs(PclElicitFile elicitFile)
        {
            _fileName = elicitFile.FileName;

            // Only raw codes 0 through 3 are cast to FileType; any other code, including
            // negatives, maps to UNKNOWN so an unexpected value from the database never yields an
            // undefined enum member. For example, 2 becomes (FileType)2 while 7 becomes UNKNOWN.
            if (elicitFile.FileType < 0 || elicitFile.FileType > 3)
            {
                _fileType = FileType.Unknown;
            }
            else
            {
                _fileType = (FileType)elicitFile.FileType;
            }

            // The same 0 through 3 range check applies to the source language, so an unrecognised
            // code becomes SourceLanguage.UNKNOWN rather than an unnamed enum value.
            if (elicitFile.SourceLanguage < 0 || elicitFile.SourceLanguage > 3)
            {
                _sourceLanguage = SourceLanguage.Unknown;
            }
            else
            {
                _sourceLanguage = (SourceLanguage)elicitFile.SourceLanguage;
            }
        }

        /// <summary>
        /// Gets the file name for this file transfer.
        /// </summary>
        /// <remarks>
        /// The file name is requested by the driver when it requires information, and is used by the driver
        /// when SQL results are being returned to the external file.
        /// </remarks>
        public string FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// Gets the <see cref="FileType"/> for this file transfer.
        /// </summary>
        /// <remarks>
        /// The file type is requested by the driver when it requires input information, and indicates whether the
        /// file is a binary file or a text file.
        /// </remarks>
        public FileType FileType
        {
            get { return _fileType; }
        }

        /// <summary>
        /// Gets the <see cref="SourceLanguage"/> for this file transfer.
        /// </summary>
        /// <remarks>
        /// The Source Language is a directive from the database on how the database would like the external file written
        /// when information is returned to the client.
        /// </remarks>
        public SourceLanguage SourceLanguage
        {
            get { return _sourceLanguage; }
        }

        /// <summary>
        /// Gets or sets a stream that allows retrieval of the input file, with the size of the
        /// file being the length of the stream returned, or allows the output file to be written.
        /// </summary>
        /// <remarks>It is up to the <see cref="TdConnection.FileTransfer"/> event delegate to open the
        /// file and store a reference to the file stream using the <see cref="FileStream"/> property, so that
        /// the driver can read or write data against the external file.
        /// The FileStream can be of any class that allows a backing storage (read, write, seek and so forth). It is
        /// the responsibility of the client that the returned FileStream advances for every read or write operation.
        /// </remarks>
        public Stream FileStream
        {
            get { return _fileStream; }
            // No validation is done here, so null or a stream lacking read, write or seek support
            // is stored exactly as given.
            set { _fileStream = value; }
        }
    }
}
