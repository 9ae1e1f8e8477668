using System;
using System.IO;
using System.Text;

using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class containing methods used by all LOB types.
    /// </summary>
    internal class TeraTypeLobUtilities
    {
        /// <summary>
        /// Reads part of a LOB that has been received in units. currentOffset and currentLength
        /// describe the unit held in the parcel at positionWithinParcel. advancePosition tells the
        /// caller whether to move past the bytes read.
        /// </summary>
        public static long GetBytes(ParcelReader reader, long fieldOffset, byte[] buffer, int bufferOffset, int length, ulong actualLength, long currentOffset, uint currentLength, uint positionWithinParcel, out bool advancePosition)
        {
            advancePosition = true;

            // In this case the caller wants to know how long the complete clob value is.
            if (buffer == null)
            {
                // A null buffer is a length query. It returns the full value length and does not
                // move the position.
                advancePosition = false;
                return (long)actualLength;
            }

            // caller has indicated they are at the end of the clob value
            if (fieldOffset >= (currentOffset + currentLength))
            {
                // An offset at or past the end of the current unit returns 0 bytes and leaves the
                // position unchanged.
                advancePosition = false;
                return 0;
            }

            // make sure we don't overrun the end of the current unit
            if ((fieldOffset + length) > (currentOffset + currentLength))
            {
                // Clips the request to the unit's end. For example, a unit at 100 with length 50,
                // read from 130 for 40 bytes, returns 20.
                length = (int)(currentOffset + currentLength - fieldOffset);
            }
            // Load the data and return.
            reader.ReadBytes(buffer, (ulong)bufferOffset, (uint)length, (uint)(positionWithinParcel + (fieldOffset - currentOffset)));

            return (length);
        }

        /// <summary>
        /// The same rules as GetBytes, but it copies from a char array already decoded for the
        /// current unit.
        /// </summary>
        public static long GetChars(long fieldOffset, char[] buffer, char[] sourceValue, int bufferOffset, int length, ulong actualLength, uint currentUnitLength, long currentUnitOffset, out bool advancePosition)
        {
            advancePosition = true;

            // In this case the caller wants to know how long the complete clob value is.
            if (buffer == null)
            {
                advancePosition = false;
                return (long)actualLength;
            }

            // caller has indicated they are at the end of the clob value
            if (fieldOffset >= (currentUnitOffset + currentUnitLength))
            {
                advancePosition = false;
                return 0;
            }

            // make sure we don't overrun the end of the current unit
            if ((fieldOffset + length) > (currentUnitOffset + currentUnitLength))
            {
                // Clips at the unit's end in the same way, so Array.Copy never reads past the
                // unit.
                length = (int)(currentUnitOffset + currentUnitLength - fieldOffset);
            }

            // Load the data and return.
            Array.Copy(sourceValue, (fieldOffset - currentUnitOffset), buffer, bufferOffset, length);

            return (length);
        }

        public static String GenerateLobErrorMessage(TeraTypeBase teraType, string tdTypeName)
        {
            string errorMessage;

            // Inline LOBs are reported under a fixed name instead of their own TdType.
            if (teraType is TeraTypeLob)
            {
                errorMessage = StringTable.Instance.GetString("InvalidConversion", "Inline LOB", tdTypeName);
            }
            else
            {
                errorMessage = StringTable.Instance.GetString("InvalidConversion", teraType.TdType, tdTypeName);
            }

            return errorMessage;
        }

        /// <summary>
        /// Skips offset characters by reading and discarding them in 60000-character blocks. For
        /// example, offset 130000 takes two full blocks and then a 10000-character read.
        /// </summary>
        public static void SkipPositionInTextReader(TextReader reader, int offset)
        {
            const int BUFFER_SIZE = 60000;
            char[] buffer = new char[BUFFER_SIZE];
            long remainingBytes = offset;
            int bytesToRead = BUFFER_SIZE;

            try
            {
                // Stops early if a read returns less than a full block, which means the reader ran
                // out.
                while (bytesToRead == BUFFER_SIZE && remainingBytes >= BUFFER_SIZE)
                {
                    bytesToRead = reader.Read(buffer, 0, BUFFER_SIZE);
                    remainingBytes -= bytesToRead;
                }

                // The remainder is read only if the last block was full. After a short read
                // nothing more is available.
                if (bytesToRead == BUFFER_SIZE)
                    remainingBytes -= reader.Read(buffer, 0, (int)remainingBytes);
            }
            catch (ObjectDisposedException)
            {
                throw UtlTrace.TraceException(new TdException("TdParamStreamIsClosed"));
            }

            // Any characters not consumed mean the offset was past the end of the data.
            if (remainingBytes != 0)
                throw UtlTrace.TraceException(new TdException("InvalidOffset"));
        }

        /// <summary>
        /// The byte-stream version of SkipPositionInTextReader, with the same block size and
        /// end-of-data rules.
        /// </summary>
        public static void SkipPositionInStream(Stream stream, int offset)
        {
            const int BUFFER_SIZE = 60000;
            byte[] buffer = new byte[BUFFER_SIZE];
            long remainingBytes = offset;
            int bytesToRead = BUFFER_SIZE;

            try
            {
                while (bytesToRead == BUFFER_SIZE && remainingBytes >= BUFFER_SIZE)
                {
                    bytesToRead = stream.Read(buffer, 0, BUFFER_SIZE);
                    remainingBytes -= bytesToRead;
                }

                if (bytesToRead == BUFFER_SIZE)
                    remainingBytes -= stream.Read(buffer, 0, (int)remainingBytes);
            }
            catch (ObjectDisposedException)
            {
                throw UtlTrace.TraceException(new TdException("TdParamStreamIsClosed"));
            }

            // A nonzero remainder means the stream ended before the offset.
            if (remainingBytes != 0)
                throw UtlTrace.TraceException(new TdException("InvalidOffset"));
        }

        public TeraTypeLobUtilities() { }
    }
}
