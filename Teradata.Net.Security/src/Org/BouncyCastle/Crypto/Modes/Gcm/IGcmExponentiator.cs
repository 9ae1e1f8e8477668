namespace Org.BouncyCastle.Crypto.Modes.Gcm
{
    /// <summary>
    /// GCM exponentiator.
    /// </summary>
    public interface IGcmExponentiator
    {
        /// <summary>
        /// Initialises the exponentiator.
        /// </summary>
        /// <param name="x"></param>
        void Init(byte[] x);

        /// <summary>
        /// Exponentiates.
        /// </summary>
        /// <param name="pow"></param>
        /// <param name="output"></param>
        void ExponentiateX(long pow, byte[] output);
    }
}
