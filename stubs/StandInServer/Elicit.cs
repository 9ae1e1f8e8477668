// Stand-in for the database server, for tests and the example: what a request may ask of the client
// beyond its own message. An external routine whose EXTERNAL NAME names client files ('CS!name!path',
// 'CI!...', 'CO!...') has the server elicit each file: an ElicitFile message (file type, source language,
// file name), answered by ElicitDataResponse messages of MultipartData parcels up to EndMultipartData,
// each but the last acknowledged with ElicitDataReceived; the files are kept with the routine and SHOW
// gives them back. A CREATE PROCEDURE too long for one message comes in MultiTsr segments (the first one
// with the SPOptions parcel, whose save option decides whether the text is kept), each but the last
// answered with a Success, the whole text then run as one request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Teradata.Client.Provider;

namespace StandIn
{
    internal sealed partial class SqlSession
    {
        /// <summary>
        /// Asks the client for a file (file type, source language, name) and returns its bytes; set
        /// by the connection for the request being run.
        /// </summary>
        public Func<int, int, string, byte[]> ElicitFile { get; set; }

        /// <summary>False while a CREATE PROCEDURE runs whose client asked not to keep its text.</summary>
        public bool SaveRoutineText { get; set; } = true;

        // File types and source languages of the ElicitFile parcel.
        private const int FileSource = 1, FileInclude = 2, FileObject = 3;

        private static int Language(List<Token> tokens)
        {
            for (int i = 0; i + 1 < tokens.Count; i++)
            {
                if (tokens[i].Is("LANGUAGE"))
                {
                    Token language = tokens[i + 1];
                    if (language.Is("C")) return 1;
                    if (language.Is("CPP")) return 2;
                    if (language.Is("JAVA")) return 3;
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads an EXTERNAL NAME string: codes of two letters (C client or S server; S source, I
        /// include, O object, L library, P package), each followed by a name and a path, and F
        /// followed by the entry name, all parted by the character after the first code. Each client
        /// source, include or object file is asked of the client.
        /// </summary>
        private void ReadExternalFiles(Routine routine, string literal, int language)
        {
            string external = literal.Substring(1, literal.Length - 2).Replace("''", "'");
            int codeLength = external.Length > 0 && (external[0] == 'F' || external[0] == 'f') ? 1 : 2;
            if (external.Length <= codeLength)
            {
                return;
            }
            string[] parts = external.Split(external[codeLength]);
            for (int i = 0; i < parts.Length; i++)
            {
                string code = parts[i].ToUpperInvariant();
                if (code == "F" || code == "D")
                {
                    i += code == "F" ? 1 : 0;
                    continue;
                }
                if (code.Length != 2 || (code[0] != 'C' && code[0] != 'S') || "SIOLP".IndexOf(code[1]) < 0 || i + 2 >= parts.Length)
                {
                    throw new DbsException(3706, "Syntax error: the external name '" + external + "' is not understood.");
                }
                string path = parts[i + 2];
                i += 2;
                int fileType = code[1] == 'S' ? FileSource : code[1] == 'I' ? FileInclude : code[1] == 'O' ? FileObject : 0;
                if (code[0] != 'C' || fileType == 0)
                {
                    continue;
                }
                if (ElicitFile == null)
                {
                    throw new DbsException(7504, "No client is there to send the file " + path + ".");
                }
                routine.Files.Add(new RoutineFile { FileType = fileType, Name = path, Content = ElicitFile(fileType, language, path) });
            }
        }
    }

    internal sealed partial class ServerConnection
    {
        private MemoryStream _tsrText;
        private bool _tsrSave = true;

        /// <summary>
        /// Called for each Start before it runs: lets the session elicit files of this request, and
        /// takes MultiTsr segments; true when the message has been answered here.
        /// </summary>
        private bool BeforeStart(InMessage message, Encoding encoding)
        {
            _sql.ElicitFile = (fileType, language, name) => ElicitFromClient(message, encoding, fileType, language, name);

            InParcel segment = message.Find(ParcelFlavor.MultiTsr);
            if (segment == null)
            {
                return false;
            }
            ushort number = segment.UInt16(0);
            bool last = segment.Body.Length > 2 && segment.Body[2] == (byte)'Y';
            if (number == 1 || _tsrText == null)
            {
                _tsrText = new MemoryStream();
                InParcel options = message.Find(ParcelFlavor.SPOptions);
                _tsrSave = options == null || options.Body.Length < 2 || options.Body[1] != (byte)'N';
            }
            InParcel text = message.Find(ParcelFlavor.IndicatorRequest) ?? message.Find(ParcelFlavor.Request) ?? message.Find(ParcelFlavor.MultipartRequest);
            if (text != null)
            {
                _tsrText.Write(text.Body, 0, text.Body.Length);
            }
            if (!last)
            {
                Reply(message, WpMessageKind.Start, ResponseWriter.Success(encoding, 1, 0, 0, 0), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return true;
            }

            string requestText = encoding.GetString(_tsrText.ToArray());
            _tsrText = null;
            List<List<byte[]>> groups;
            _sql.SaveRoutineText = _tsrSave;
            try
            {
                groups = ResponseOf(encoding, () => _sql.ExecuteRequest(requestText, null));
            }
            finally
            {
                _sql.SaveRoutineText = true;
            }
            _pending = groups;
            _pendingIndex = 0;
            _pendingRequest = message.Header.RequestNumber;
            SendNext(message, WpMessageKind.Start, RequestText.ResponseBufferSize(message));
            return true;
        }

        /// <summary>
        /// Asks the client for a file in answer to the Start being run, and reads its data: the
        /// MultipartData parcels of ElicitDataResponse messages up to EndMultipartData, each message
        /// before the last acknowledged with ElicitDataReceived. An Abort instead of data fails the
        /// request (the failure then answers the Abort).
        /// </summary>
        private byte[] ElicitFromClient(InMessage start, Encoding encoding, int fileType, int language, string fileName)
        {
            byte[] name = encoding.GetBytes(fileName);
            Reply(start, WpMessageKind.ElicitFile, new ParcelBuilder(encoding, ParcelFlavor.ElicitFile)
                .UInt16(fileType).UInt16(language).UInt16(name.Length).Bytes(name).ToArray());
            return ReceiveElicitedData(fileName);
        }

        /// <summary>
        /// Reads the data the client sends for an elicit (of a file, or of a deferred LOB; fileName
        /// names it in the log).
        /// </summary>
        private byte[] ReceiveElicitedData(string fileName)
        {
            MemoryStream data = new MemoryStream();
            while (true)
            {
                InMessage message = Wire.Read(_stream, Decrypt);
                if (message == null)
                {
                    throw new EndOfStreamException("The client closed the connection while sending a file.");
                }
                _server.Received(message);
                if (message.Kind == WpMessageKind.Abort)
                {
                    throw new DbsException(AbortedByUser, "The transaction was aborted by the user.");
                }
                if (message.Kind != WpMessageKind.ElicitDataResponse)
                {
                    throw new InvalidDataException("expected the data of " + fileName + ", got a " + message.Kind + " message");
                }
                bool end = false;
                foreach (InParcel parcel in message.Parcels)
                {
                    if (parcel.Flavor == ParcelFlavor.MultipartData)
                    {
                        data.Write(parcel.Body, 0, parcel.Body.Length);
                    }
                    else if (parcel.Flavor == ParcelFlavor.EndMultipartData)
                    {
                        end = true;
                    }
                }
                if (end)
                {
                    _server.Log("session " + _sessionNumber + ": received " + data.Length + " bytes of " + fileName);
                    return data.ToArray();
                }
                Reply(message, WpMessageKind.ElicitData, ParcelBuilder.Empty(ParcelFlavor.ElicitDataReceived));
            }
        }
    }
}
