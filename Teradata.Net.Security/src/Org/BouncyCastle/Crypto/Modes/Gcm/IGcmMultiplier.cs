namespace Org.BouncyCastle.Crypto.Modes.Gcm
{
    /// <summary>
    /// Interface for inner GCM multiplication.
    /// </summary>
    public interface IGcmMultiplier
    {
        /// <summary>
        /// Initialises the multiplier with the hash subkey H.
        /// </summary>
        /// <param name="H"></param>
        void Init(byte[] H);

        /// <summary>
        /// Multiplies x by H.
        /// </summary>
        /// <param name="x"></param>
        void MultiplyH(byte[] x);
    }
}
