using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Provides data for the TdConnection.DeviceAuthenticationMessage event: during a device
    /// sign-in (AuthenticationMechanism=CODE), where and with which code the user signs in.
    /// </summary>
    public sealed class DeviceAuthenticationMessageEventArgs : EventArgs
    {
        internal DeviceAuthenticationMessageEventArgs(string message, string verificationUri, string verificationUriComplete, string userCode, int expiresIn)
        {
            Message = message;
            VerificationUri = verificationUri;
            VerificationUriComplete = verificationUriComplete;
            UserCode = userCode;
            ExpiresIn = expiresIn;
        }

        /// <summary>The text to show the user (address, code and expiry).</summary>
        public string Message { get; }

        /// <summary>The address where the user enters the code.</summary>
        public string VerificationUri { get; }

        /// <summary>The address with the code already filled in, when the provider gives one.</summary>
        public string VerificationUriComplete { get; }

        /// <summary>The code the user enters.</summary>
        public string UserCode { get; }

        /// <summary>Seconds until the code expires.</summary>
        public int ExpiresIn { get; }
    }
}
