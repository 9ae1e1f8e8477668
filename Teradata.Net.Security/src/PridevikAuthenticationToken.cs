namespace Teradata.Net.Security
{
    using System;


    /// <summary>Base class for Authentication Protocol Token</summary>
    /// <remarks>
    /// <para>
    /// This class defines the structures to be used when using a Pridevik service
    /// to build and parse authentication protocol tokens.
    /// </para>
    /// </remarks>
    public abstract class PridevikAuthenticationToken
    {
        /// <summary>Gets a value indicating whether processing completed without error</summary>
        public abstract bool Success { get; }

        /// <summary>Gets the description of an error that occurred during processing</summary>
        public abstract string ErrorMessage { get; }

        /// <summary>Gets the internal error number that identifies the error</summary>
        public abstract Nullable<int> ErrorNumber { get; }

        /// <summary>Generate authentication tokens that are specific to the underlying mechanism with respect to
        /// the token's direction of travel.</summary>
        /// <param name="authenticationData">The token that was received from the security server</param>
        /// <returns>Token to send back to the security server to assist with authentication</returns>
        /// <remarks>
        /// Authentication proceeds by sending tokens back and forth while progressing through the necessary states
        /// to perform authentication.
        /// </remarks>
        public abstract byte[] PridevikClientAuthenticationRequest(byte[] authenticationData);
    }
}
