/*
 * Loads tracing configuration from TeradataLogging.config in the application base directory: a
 * level, one flag per tracing category and a data size limit. Load deserializes the XML with
 * DataContractSerializer and returns a default instance when the file is missing or anything
 * fails, so a bad file never raises an exception to the caller. IsEnabled reduces the settings to
 * a single yes-or-no answer.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Teradata.Client.Provider {

    // Logging configuration settings.
    //
    // Settings could relate to which kind of operations have to be logged and log level.
    [DataContract(Namespace="")]
    internal class LogSettings {
        [DataMember] public int Level { get; set; }
        [DataMember] public bool MessageData { get; set; }
        [DataMember] public bool Command { get; set; }
        [DataMember] public bool Connection { get; set; }
        [DataMember] public bool DataAdapter { get; set; }
        [DataMember] public bool DataReader { get; set; }
        [DataMember] public bool TdError { get; set; }
        [DataMember] public bool Exception { get; set; }
        [DataMember] public bool Lobs { get; set; }
        [DataMember] public bool Parameter { get; set; }
        [DataMember] public bool Transaction { get; set; }
        [DataMember] public bool TdTypes { get; set; }
        [DataMember] public bool Session { get; set; }
        [DataMember] public bool SchemaCollections { get; set; }
        [DataMember] public bool SocketsDNS { get; set; }
        [DataMember] public bool EntityProvider { get; set; }
        [DataMember] public int MaxDataSize { get; set; } = 1024;

        /// <summary>
        /// DataContractSerializer builds the object without running constructors or property
        /// initializers, so this restores the 1024 default before reading; without it, a file that
        /// omits MaxDataSize would leave it at 0.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context) {
            MaxDataSize = 1024;
        }

        // A trace is requested if Level is greater than 0 and some switch is true.
        public bool IsEnabled {
            get {
                // Example: Level 2 with only Lobs true gives true, while Level 0 with every flag
                // true, or Level 3 with no flag true, gives false.
                return Level > 0 && 
                        (MessageData
                        || Command
                        || Connection
                        || DataAdapter
                        || DataReader
                        || TdError
                        || Exception
                        || Lobs
                        || Parameter
                        || Transaction
                        || TdTypes
                        || Session
                        || SchemaCollections
                        || SocketsDNS
                        || EntityProvider
                        );
            }
        }  // IsEnabled

        // Gets the trace settings from the trace configuration XML file,
        // TeradataLogging.config, which should be located in the application's base directory.
        internal static LogSettings Load() {
            try {
                string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeradataLogging.config");
                // The default instance has Level 0 and every flag false, so tracing stays off.
                if (!File.Exists(fileName)) {
                    return new LogSettings();
                }
                using (FileStream      fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas())) {
                    DataContractSerializer ds = new DataContractSerializer(typeof(LogSettings));
                    // Passing true requires the root element to be LogSettings in the empty
                    // namespace set by the DataContract attribute; otherwise it throws into the
                    // catch below.
                    LogSettings config = (LogSettings) ds.ReadObject(reader, true);
                    reader.Close();
                    fs.Close();
                    return config;
                }
            }
            catch {
                // Errors while opening or parsing give the same defaults as a missing file.
                return new LogSettings();
            }
        }  // Load
    }  // LogSettings
}  // Teradata.Client.Provider
