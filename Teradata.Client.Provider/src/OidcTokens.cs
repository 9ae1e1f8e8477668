using System;
using System.Threading;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents a snapshot of OIDC tokens.
    /// </summary>
    internal sealed class OidcTokens
    {
        private static int s_objectId;  // Counter used to hand out unique object ids.
        private int _objectId;          // Unique id for this OidcTokens object.

        private DateTimeOffset? _accessExpiration;
        private DateTimeOffset _accessIssuedAt;

        /// <summary>
        /// Unique id for this OidcTokens object, assigned on first use.
        /// </summary>
        internal int ObjectId
        {
            get
            {
                // Lazy assignment. Interlocked keeps ids distinct across objects, but two threads
                // reading a new object at once may each assign one.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        internal string Access { get; private set; }
        internal double? TTLSeconds { get; private set; }
        internal string Refresh { get; private set; }
        internal string Identity { get; private set; }

        /// <summary>
        /// Calculates what percentage of the access token's lifetime is still remaining.
        /// </summary>
        internal uint RemainingLifetimePercent
        {
            get
            {
                // No TTL available, just return the max so that we will never refresh.
                if (_accessExpiration == null) { return 100; }
                DateTimeOffset utcNow = DateTimeOffset.UtcNow;
                // At or past expiry, or with a zero or negative lifetime, report 0 so the caller
                // renews. This also keeps the division below from using a non-positive divisor.
                if (utcNow >= _accessExpiration.Value || TTLSeconds <= 0) { return 0; }
                TimeSpan expirationTimeLeft = _accessExpiration.Value - utcNow;
                // Share left of the full lifetime, truncated by the uint cast. Example: TTL 3600 s
                // with 900 s left gives 25.
                double? result = (expirationTimeLeft.TotalSeconds / TTLSeconds) * 100;
                return (uint)result;
            }
        }

        internal OidcTokens(string access, DateTimeOffset? accessExpiration, DateTimeOffset accessIssuedAt, string refresh, string identity)
        {
            Access = access;
            _accessExpiration = accessExpiration;
            _accessIssuedAt = accessIssuedAt;
            Refresh = refresh;
            Identity = identity;

            // Lifetime is measured from issue to expiry, so an expiry of 10:00 for a token issued
            // at 09:00 gives 3600. It stays null when no expiry is known.
            TTLSeconds = (_accessExpiration == null) ? (double?)null : (_accessExpiration.Value - _accessIssuedAt).TotalSeconds;
        }

        /// <summary>
        /// Update this instance to have the same access, refresh, identity, etc as newTokens.
        /// </summary>
        /// <param name="newTokens"><see cref="OidcTokens"/> that hold the new values.</param>
        internal void UpdateByValue(OidcTokens newTokens)
        {
            Access = newTokens.Access;
            _accessExpiration = newTokens._accessExpiration;
            _accessIssuedAt = newTokens._accessIssuedAt;
            Refresh = newTokens.Refresh;
            Identity = newTokens.Identity;

            // TTL is recomputed here rather than copied, so it always matches the expiry and issue
            // time just taken over.
            TTLSeconds = (_accessExpiration == null) ? (double?)null : (_accessExpiration.Value - _accessIssuedAt).TotalSeconds;
        }
    }
}
