/*
 * Adapts an SPNEGOTokenProcessor to a Stream so NegotiateStream can run on top of it. Read and
 * Write go to the processor's server or client methods depending on the caller string given at
 * construction. Flush and the wrapped-data calls pass straight through. The stream cannot seek, so
 * Length, Position, Seek and SetLength all throw the program error. SPNEGOSession sets flags such
 * as IsEncrypted, OutputOffset and DelegationRequested through it and reads the peer's properties
 * from it.
 */
using System;
using System.IO;

namespace Teradata.Net.Security.Mechanisms
{
    class SPNEGOStream : System.IO.Stream
    {
        private SPNEGOTokenProcessor parseToken;
        private string objCaller;

        /// <summary>
        /// message is the initial trailer handed to the processor; caller decides which side of the
        /// processor later reads and writes use.
        /// </summary>
        public SPNEGOStream(PridevikAuthenticationTokenExchange tokenAuthenticationExchange, string caller, byte[] message)
        {
            this.parseToken = new SPNEGOTokenProcessor(tokenAuthenticationExchange, message);
            objCaller = caller;
        }

        public override bool CanRead
        {
            get
            {
                return true;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// No length can be known for this stream, so asking for one is treated as a program error.
        /// </summary>
        public override long Length
        {
            get
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber");
            }
        }

        public override long Position
        {
            get
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber");
            }
            set
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber");
            }
        }

        public override void Close()
        {
            base.Close();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber");
        }

        public override void SetLength(long value)
        {
            throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramErrorNumber");
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // The comparison is made on the lowercased caller, so "Server" also selects the server
            // side; any other string selects the client side.
            if (("server") == objCaller.ToLower())
                return parseToken.serverRead(buffer, offset, count);
            else
                return parseToken.clientRead(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (("server") == objCaller.ToLower())
                parseToken.serverWrite(buffer, offset, count);
            else
                parseToken.clientWrite(buffer, offset, count);
        }

        /// <summary>
        /// SPNEGOSession flushes after each chunk write, so this is where the processor finishes a
        /// wrapped chunk.
        /// </summary>
        public override void Flush()
        {
            parseToken.processFlush();
        }

        /// <summary>
        /// Returns the wrapped bytes collected after a write and flush, which become one chunk of
        /// SPNEGOSession's wrap output.
        /// </summary>
        internal byte[] GetWrappedData()
        {
            return parseToken.processGetWrappedData();
        }

        /// <summary>
        /// Loads one framed chunk for the next Read, which then returns its plaintext through
        /// NegotiateStream.
        /// </summary>
        internal void SetWrappedData(byte[] buffer, int offset, int count)
        {
            parseToken.processSetWrappedData(buffer, offset, count);
        }

        /// <summary>
        /// SPNEGOSession rethrows this, when set, in place of the exception from a failed
        /// handshake.
        /// </summary>
        internal Exception ActualException
        {
            get
            {
                return parseToken.ActualException;
            }
        }

        /// <summary>
        /// Write-only; the session sets it after the handshake from what NegotiateStream reports.
        /// </summary>
        internal bool IsEncrypted
        {
            set
            {
                parseToken.IsEncrypted = value;
            }
        }

        internal bool PeerIsMpras
        {
            get
            {
                return parseToken.PeerIsMpras;
            }
        }

        internal bool PeerIsGss
        {
            get
            {
                return parseToken.PeerIsGss;
            }
        }

        internal int OutputOffset
        {
            set
            {
                parseToken.OutputOffset = value;
            }
        }

        internal TdatTokenCapabilities PeerCapabilities
        {
            get
            {
                return parseToken.PeerCapabilities;
            }
        }

        internal bool DelegationRequested
        {
            set
            {
                parseToken.DelegationRequested = value;
            }
        }
    }
}
