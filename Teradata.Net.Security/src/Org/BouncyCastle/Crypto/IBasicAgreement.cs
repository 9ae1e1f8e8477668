using Org.BouncyCastle.Math;

namespace Org.BouncyCastle.Crypto
{
	/**
	 * The basic agreement interface - this is the base for Diffie-Helman and
	 * others.
	 * <p>
	 * If the implementing key agreement algorithm also supports phases these can
	 * be supported by the {@link ICipherParameters} passed to the agreement. The
	 * algorithm <b>must not care</b> and must simply return the result of the
	 * last <code>CalculateAgreement</code>.
	 * </p>
	 */
    public interface IBasicAgreement
    {
        /**
         * Init the agreement engine.
         *
         * @param parameters the public/private key parameters.
         */
        void Init(ICipherParameters parameters);

        /**
         * Return the field size for the resulting pre-master secret
         * @return the size of the result from CalculateAgreement() in bits.
         */
        int GetFieldSize();

        /**
         * Given a public key from a given party calculate the next
         * message in the agreement sequence.
         *
         * @param pubKey the party's public key
         * @return the shared secret expressed as a BigInteger
         */
        BigInteger CalculateAgreement(ICipherParameters pubKey);
    }
}
