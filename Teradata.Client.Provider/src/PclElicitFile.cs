namespace Teradata.Client.Provider
{
    /// <summary>
    /// The ElicitFile parcel (0x97) the database sends when a statement names a file on the
    /// client (e.g. the source of an external routine), which the client is to send like a
    /// deferred LOB. Body:
    /// <code>
    /// u16  file type        0 not supplied, 1 source, 2 include, 3 object (FileType)
    /// u16  source language  0 not supplied, 1 C, 2 C++, 3 Java (SourceLanguage)
    /// u16  file name length in bytes
    /// ...  file name in the session character set
    /// </code>
    /// TdFileEventArgs turns codes outside 0..3 into Unknown.
    /// </summary>
    internal class PclElicitFile
    {
        private readonly int _fileType;
        private readonly int _sourceLanguage;
        private readonly string _fileName;

        public PclElicitFile(ParcelReader reader, WpSessionContext sessionContext)
        {
            _fileType = reader.ReadUInt16();
            _sourceLanguage = reader.ReadUInt16();
            uint fileNameLength = reader.ReadUInt16();
            _fileName = fileNameLength > 0 ? reader.ReadString(fileNameLength) : string.Empty;
        }

        /// <summary>
        /// The name of the file the database asks for.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// The raw file type code.
        /// </summary>
        public int FileType
        {
            get { return _fileType; }
        }

        /// <summary>
        /// The raw source language code.
        /// </summary>
        public int SourceLanguage
        {
            get { return _sourceLanguage; }
        }

        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclElicitFile(reader, sessionContext);
        }
    }
}
