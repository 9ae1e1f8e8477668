/*
 * Keeps an access token with its refresh and identity tokens, plus the access token's issue and
 * expiry times, and reports how much of the access token's lifetime remains. The lifetime in
 * seconds is recomputed from expiry minus issue time in both the constructor and UpdateByValue, so
 * it always matches the stored times. UpdateByValue replaces the contents in place, keeping the
 * same object and its ObjectId.
 */
using System;

using System.Threading;

namespace Teradata.Client.Provider {
    internal sealed class OidcTokenSet {
        private static int s_objectId;
        private int _objectId;

        /// <summary>
        /// Assigned lazily on first read from a shared static counter, so numbers follow the order
        /// of first access rather than of construction; later reads return the same value.
        /// </summary>
        internal int ObjectId    {
            get { 
                if (_objectId == 0) {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }
        internal string Access {
            get;
            private set;
        }
        internal double? TTLSeconds { 
            get;
            private set;
        }
        internal string Refresh {
            get;
            private set;
        }
        internal string Identity {
            get;
            private set;
        }
        private DateTimeOffset? _accessExpiration;
        private DateTimeOffset _accessIssuedAt;

        /// <summary>
        /// With no expiry the token counts as fully fresh (100). Example: issued 10:00 and expiring
        /// 11:00 gives a TTL of 3600; at 10:15, 2700 seconds remain, so 2700/3600*100 = 75.
        /// </summary>
        internal uint RemainingLifetimePercent {
            get {
                if (_accessExpiration == null) {
                    return 100;
                }
                DateTimeOffset now = DateTimeOffset.UtcNow;
                if (now >= _accessExpiration.Value || TTLSeconds <= 0) {
                    return 0;
                }
                TimeSpan remaining = _accessExpiration.Value - now;
                // The cast truncates, so 74.9 is reported as 74.
                double? lifetimePercent = ((remaining.TotalSeconds / TTLSeconds) * 100);
                return (uint)lifetimePercent;
            }
        }

        internal OidcTokenSet(string access, DateTimeOffset? accessExpiration, DateTimeOffset accessIssuedAt, string refresh, string identity) {
            Access = access;
            _accessExpiration = accessExpiration;
            _accessIssuedAt = accessIssuedAt;
            Refresh = refresh;
            Identity = identity;
            // Null when no expiry is known.
            TTLSeconds = _accessExpiration?.Subtract(_accessIssuedAt).TotalSeconds;
        }

        //  Pass in a new set of parameters to update the existing one
        internal void UpdateByValue(OidcTokenSet newSet) {
            Access = newSet.Access;
            _accessExpiration = newSet._accessExpiration;
            _accessIssuedAt = newSet._accessIssuedAt;
            Refresh = newSet.Refresh;
            Identity = newSet.Identity;
            TTLSeconds = _accessExpiration?.Subtract(_accessIssuedAt).TotalSeconds;
        }
    }
}
