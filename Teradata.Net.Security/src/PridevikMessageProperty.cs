/*
 * Carries per-message options for the Wrap and Unwrap calls of PridevikSession: a privacy flag, an
 * integer quality of protection and four token status flags. The constructors set only privacy and
 * quality of protection. The token flags start false and have public setters.
 */
namespace Teradata.Net.Security
{
    public sealed class PridevikMessageProperty
    {
        /// <summary>
        /// The one-argument constructor stores the literal 0, which equals this constant.
        /// </summary>
        public const int DefaultQualityOfProtection = 0;
        private bool _Privacy;
        private bool _IsDuplicateToken;
        private bool _IsOldToken;
        private bool _IsUnsequenceToken;
        private bool _IsGapToken;
        private int _QualityOfProtection;

        public PridevikMessageProperty(bool privacy)
        {
            Privacy = privacy;
            QualityOfProtection = 0;
        }
        /// <summary>
        /// Stores qualityOfProtection with no range check.
        /// </summary>
        public PridevikMessageProperty(int qualityOfProtection, bool privacy)
        {
            Privacy = privacy;
            QualityOfProtection = qualityOfProtection;
        }

        /// <summary>
        /// Nothing in this class sets the token status flags, so they stay false until a setter is
        /// called.
        /// </summary>
        public bool IsDuplicateToken
        {
            get
            {
                return _IsDuplicateToken;
            }
            set
            {
                _IsDuplicateToken = value;
            }
        }

        public bool IsOldToken
        {
            get
            {
                return _IsOldToken;
            }
            set
            {
                _IsOldToken = value;
            }
        }

        public bool IsUnsequenceToken
        {
            get
            {
                return _IsUnsequenceToken;
            }
            set
            {
                _IsUnsequenceToken = value;
            }
        }

        public bool IsGapToken
        {
            get
            {
                return _IsGapToken;
            }
            set
            {
                _IsGapToken = value;
            }
        }

        public bool Privacy
        {
            get
            {
                return _Privacy;
            }
            set
            {
                _Privacy = value;
            }
        }

        public int QualityOfProtection
        {
            get
            {
                return _QualityOfProtection;
            }
            set
            {
                _QualityOfProtection = value;
            }
        }
    }
}
