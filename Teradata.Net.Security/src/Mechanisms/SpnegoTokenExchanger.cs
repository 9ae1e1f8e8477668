/*
 * Connects a background authentication thread to a caller through two blocking queues. The
 * background side calls TokenDelegate, which queues its outgoing token on the client queue and
 * blocks for a reply on the server queue. The caller side uses the GenerateToken overloads, which
 * queue a server token if given and then take the next client token, with or without a timeout.
 * Setting Done queues null on both queues to release whoever is waiting. Every public member
 * throws ObjectDisposedException once the exchanger is disposed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Concurrent;

namespace Teradata.Net.Security.Mechanisms
{
    public class SpnegoTokenExchanger : IDisposable
    {
        /// <summary>
        /// Carries tokens toward the caller: handshake tokens, error tokens and the null that marks
        /// completion.
        /// </summary>
        private readonly BlockingQueue<byte[]> clientQueue;
        /// <summary>
        /// Carries server tokens toward the background thread, which blocks on it inside
        /// TokenDelegate.
        /// </summary>
        private readonly BlockingQueue<byte[]> serverQueue;
        private bool disposed;
        private bool _done;

        public SpnegoTokenExchanger()
        {
            clientQueue = new BlockingQueue<byte[]>("Client");
            serverQueue = new BlockingQueue<byte[]>("Server");
        }

        public bool Done
        {
            get
            {
                if (disposed)
                    throw new ObjectDisposedException("SpnegoTokenExchanger");
                return _done;
            }
            set
            {
                if (disposed)
                    throw new ObjectDisposedException("SpnegoTokenExchanger");
                _done = value;
                if (_done)
                {
                    // A null on the client queue tells the caller no more tokens follow; a null on
                    // the server queue makes a TokenDelegate still waiting return null.
                    clientQueue.Enqueue(null);
                    serverQueue.Enqueue(null);
                }
            }
        }

        public byte[] TokenDelegate(byte[] token)
        {
            if (disposed)
                throw new ObjectDisposedException("SpnegoTokenExchanger");
            clientQueue.Enqueue(token);
            return serverQueue.Dequeue();
        }

        /// <summary>
        /// Queues the error token without waiting for a reply, so the failing background thread
        /// does not block.
        /// </summary>
        public void TokenDelegateHandleError(byte[] errorToken)
        {
            if (disposed)
                throw new ObjectDisposedException("SpnegoTokenExchanger");
            clientQueue.Enqueue(errorToken);
        }

        public byte[] GenerateToken()
        {
            if (disposed)
                throw new ObjectDisposedException("SpnegoTokenExchanger");
            return clientQueue.Dequeue();
        }

        public bool GenerateToken(out byte[] clientToken, int millisecondsTimeout)
        {
            if (disposed)
                throw new ObjectDisposedException("SpnegoTokenExchanger");
            // Returns false when the timeout passes with no token, which lets the caller check the
            // background thread and try again.
            return clientQueue.Dequeue(out clientToken, millisecondsTimeout);
        }

        public byte[] GenerateToken(byte[] token)
        {
            if (disposed)
                throw new ObjectDisposedException("SpnegoTokenExchanger");
            if (token == null)
                throw new ArgumentNullException("token");
            serverQueue.Enqueue(token);
            return clientQueue.Dequeue();
        }

        public bool GenerateToken(byte[] serverToken, out byte[] clientToken, int millisecondsTimeout)
        {
            if (disposed)
                throw new ObjectDisposedException("SpnegoTokenExchanger");
            if (serverToken == null)
                throw new ArgumentNullException("serverToken");
            // The server token is queued before the wait, so the background thread can produce its
            // next token during the timeout.
            serverQueue.Enqueue(serverToken);
            return clientQueue.Dequeue(out clientToken, millisecondsTimeout);
        }

        /// <summary>
        /// Only an explicit dispose releases the queues; the finalizer path just sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose managed state (managed objects).
                    clientQueue.Dispose();
                    serverQueue.Dispose();
                }
 
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~SpnegoTokenExchanger()
        {
            Dispose(false);
        }
    }
}
