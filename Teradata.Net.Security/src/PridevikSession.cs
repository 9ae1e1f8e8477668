/*
 * Base class for one security session. Derived classes generate tokens, authenticate a client
 * through a token exchange, and wrap or unwrap messages, while this class stores the flags around
 * that work. Callers set the public Request* flags, and derived classes report outcomes through
 * the Is* flags, whose setters are protected. UserProperties becomes readable only after a derived
 * class sets IsAuthenticated. Cleanup uses IDisposable, with a finalizer that calls the abstract
 * Dispose(bool) with false.
 */
using System;
namespace Teradata.Net.Security
{
    public abstract class PridevikSession : IDisposable
    {
        /// <summary>
        /// These outcome flags stay false until a derived class sets them.
        /// </summary>
        private bool _IsAnonymous;
        private bool _IsAuthenticated;
        private bool _IsDelegated;
        private bool _IsEncrypted;
        private bool _IsMutuallyAuthenticated;
        private bool _IsReplayDetectionEnabled;
        private bool _IsSequenceDetectionEnabled;
        private bool _IsSigned;
        private bool _IsCIBypass;
        /// <summary>
        /// These requested options default to false; this class only stores them and never reads
        /// them.
        /// </summary>
        private bool _RequestAnonymity;
        private bool _RequestDelegation;
        private bool _RequestEncryption;
        private bool _RequestMutualAuthentication;
        private bool _RequestReplayDetection;
        private bool _RequestSequenceDetection;
        private bool _RequestSigning;
        private bool _RequestCIBypass;
        /// <summary>
        /// Created on the first read of UserProperties after authentication, unless a derived class
        /// has already assigned it.
        /// </summary>
        private PridevikUserProperties _UserProperties;

        protected PridevikSession() { }

        /// <summary>
        /// The derived class drives the exchange through tokenAuthenticationExchange, using the
        /// given credential and target name.
        /// </summary>
        public abstract void AuthenticateAsClient(PridevikAuthenticationTokenExchange tokenAuthenticationExchange, string credential, string targetName);

        /// <summary>
        /// One overload builds a token from a credential and target name, the other from a token
        /// received from the server.
        /// </summary>
        public abstract byte[] GenerateToken(string credential, string targetName);

        public abstract byte[] GenerateToken(byte[] serverToken);

        /// <summary>
        /// Passing false tells Dispose(bool) not to touch other managed objects, which may already
        /// have been finalized when the finalizer runs.
        /// </summary>
        ~PridevikSession()
        {
            Dispose(false);
        }

        /// <summary>
        /// This is abstract, so each derived class decides whether it calls Dispose(true) and
        /// whether it suppresses finalization.
        /// </summary>
        public abstract void Dispose();

        protected abstract void Dispose(bool disposing);

        public bool IsAnonymous
        {
            get
            {
                return _IsAnonymous;
            }
            protected set
            {
                _IsAnonymous = value;
            }
        }

        public bool IsAuthenticated
        {
            get
            {
                return _IsAuthenticated;
            }
            protected set
            {
                _IsAuthenticated = value;
            }
        }

        public bool IsDelegated
        {
            get
            {
                return _IsDelegated;
            }
            protected set
            {
                _IsDelegated = value;
            }
        }

        public bool IsEncrypted
        {
            get
            {
                return _IsEncrypted;
            }
            protected set
            {
                _IsEncrypted = value;
            }
        }

        public bool IsMutuallyAuthenticated
        {
            get
            {
                return _IsMutuallyAuthenticated;
            }
            protected set
            {
                _IsMutuallyAuthenticated = value;
            }
        }

        public bool IsReplayDetectionEnabled
        {
            get
            {
                return _IsReplayDetectionEnabled;
            }
            protected set
            {
                _IsReplayDetectionEnabled = value;
            }
        }

        public bool IsSequenceDetectionEnabled
        {
            get
            {
                return _IsSequenceDetectionEnabled;
            }
            protected set
            {
                _IsSequenceDetectionEnabled = value;
            }
        }

        public bool IsSigned
        {
            get
            {
                return _IsSigned;
            }
            protected set
            {
                _IsSigned = value;
            }
        }

        public bool IsCIBypass
        {
            get
            {
                return _IsCIBypass;
            }
            protected set
            {
                _IsCIBypass = value;
            }
        }

        public bool RequestAnonymity
        {
            get
            {
                return _RequestAnonymity;
            }
            set
            {
                _RequestAnonymity = value;
            }
        }

        public bool RequestDelegation
        {
            get
            {
                return _RequestDelegation;
            }
            set
            {
                _RequestDelegation = value;
            }
        }

        public bool RequestEncryption
        {
            get
            {
                return _RequestEncryption;
            }
            set
            {
                _RequestEncryption = value;
            }
        }

        public bool RequestMutualAuthentication
        {
            get
            {
                return _RequestMutualAuthentication;
            }
            set
            {
                _RequestMutualAuthentication = value;
            }
        }

        public bool RequestReplayDetection
        {
            get
            {
                return _RequestReplayDetection;
            }
            set
            {
                _RequestReplayDetection = value;
            }
        }

        public bool RequestSequenceDetection
        {
            get
            {
                return _RequestSequenceDetection;
            }
            set
            {
                _RequestSequenceDetection = value;
            }
        }

        public bool RequestSigning
        {
            get
            {
                return _RequestSigning;
            }
            set
            {
                _RequestSigning = value;
            }
        }

        public bool RequestCIBypass
        {
            get
            {
                return _RequestCIBypass;
            }
            set
            {
                _RequestCIBypass = value;
            }
        }

        public PridevikUserProperties UserProperties
        {
            get
            {
                // Throws PridevikException with the unauthenticated-context message until
                // IsAuthenticated is true, even if a value was already assigned.
                if (!IsAuthenticated)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikUnauthenticatedContext"), "PridevikUnauthenticatedContextNumber");
                }
                // Double-checked creation: the unlocked test skips locking once the value is set,
                // and the test inside the lock stops two threads from each creating an instance.
                // The instance it creates is empty, built by the parameterless constructor.
                if (_UserProperties == null)
                {
                    lock (this)
                    {
                        if (_UserProperties == null)
                        {
                            _UserProperties = new PridevikUserProperties();
                        }
                    }
                }
                return _UserProperties;
            }
            protected set
            {
                _UserProperties = value;
            }
        }
        /// <summary>
        /// Unwrap and Wrap take either a whole array or a slice given by offset and count, and the
        /// last overloads add an outputOffset for the result; messageProperty carries the
        /// per-message options.
        /// </summary>
        public abstract byte[] Unwrap(byte[] input, PridevikMessageProperty messageProperty);

        public abstract byte[] Unwrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty);

        public abstract byte[] Unwrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset);

        public abstract byte[] Wrap(byte[] input, PridevikMessageProperty messageProperty);

        public abstract byte[] Wrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty);

        public abstract byte[] Wrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset);

        /// <summary>
        /// Returns the OID of the session's mechanism.
        /// </summary>
        public abstract PridevikOid GetMechanism();
    }
}
