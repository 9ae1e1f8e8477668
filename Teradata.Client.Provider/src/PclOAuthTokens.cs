using System;
using System.Collections.Generic;
using Duende.IdentityModel.OidcClient;

#if MONO
using System.Data.TeraClient;
#endif

namespace Teradata.Client.Provider
{
	/// <summary>
	/// Send OpenID Connect and OAuth Tokens on the LOGON parcel.
	/// Reference GDS
	/// </summary>

	internal class PclOAuthTokens : IParcelWrite
	{
		private readonly ParcelHeader _headerType;
		private readonly uint _parcelBodySize;
		private readonly List<KeyValuePair<string, string>> _tokens = new List<KeyValuePair<string, string>>();

		/// <summary>
		/// Constructor.  Attempts to obtain tokens.  The number of tokens
		/// sent depends on the logon parameters.
		/// </summary>
		/// <param name="session">used to get token set</param>
		/// <param name="requestTimeout">how long the request is allowed to take</param>
		public PclOAuthTokens(WpSession session, int requestTimeout)
		{
			UtlConnectionString cs = session.ConnectionString;

			// Use the ID token instead of the access token when requested.
			bool useIdtoken = string.Equals(cs.OidcToken?.ToUpperInvariant(), "ID_TOKEN");

			// Create the token manager.
			var tokenCommandTimer = new UtlStopwatchWrapper();
			using (OidcTokenManager tm = session.TokenManagerFactory(tokenCommandTimer, requestTimeout))
			{
				// Can reuse the timer because it was inactive prior to start.
				tokenCommandTimer.Start();

				// Get the OpenID Connect and OAuth tokens.
				// Note that multiple jwt tokens, which cannot be expressed as a JSON list
				// by the OAuth client can be returned.
				// Include offline request to get a refresh token in addition to any indicated in the
				// oauth scope.
				ScopedTokenSets tokenSets = null;
				try
				{
					tokenSets = tm.GetScopedTokenSets((int?)cs.OAuthLevel);
				}
				catch (Exception ex)
				{
					UtlTrace.TraceException(LogComponent.Session, ex);
					Logger.Instance?.LogTraceMessage(LogComponent.Session, nameof(PclOAuthTokens),
						0, "Failed to get tokens for PclOAuthTokens; proceeding without.");
				}

				// Collect the tokens in a key-value pair array with the key being the scope name and the value
				// being the JWT.
				if (tokenSets != null)
				{
					// Do OpenId Connect first, adding it to the token collection and tokenSetCollection.
					if ((cs.OAuthLevel & OAuthConfigLevel.OpenidConnect) != 0)
					{
						OidcTokenSet tk = tokenSets[tm.OidcScope];
						string jwt = useIdtoken ? tk.Identity : tk.Access;

						// Check against parcel size but don't throw; just don't send them.
						if (tm.OidcScope.Length <= UInt16.MaxValue && jwt != null && jwt.Length <= UInt16.MaxValue)
						{
							_tokens.Add(new KeyValuePair<string, string>(tm.OidcScope, jwt));
						}
					}

					// Do OAuth second.
					if ((cs.OAuthLevel & OAuthConfigLevel.Scopes) != 0 &&
						!string.IsNullOrEmpty(tm.OAuthScopes))
					{
						foreach (string scope in KeyValuePairs.ParseOAuthScopes(tm.OAuthScopes, true))
						{
							OidcTokenSet tk = tokenSets[scope];
							string jwt = useIdtoken ? tk.Identity : tk.Access;

							// Check against parcel size but don't throw; just don't send them.
							if (scope.Length <= UInt16.MaxValue && jwt != null && jwt.Length <= UInt16.MaxValue)
							{
								_tokens.Add(new KeyValuePair<string, string>(scope, jwt));
							}
						}
					}
				}
			}

			// Calculate the parcel size.
			if (_tokens.Count > 0)
			{
				// Start with the number of tokens.
				_parcelBodySize = sizeof(int);

				// Add the tokens.
				foreach (KeyValuePair<string, string> obj in _tokens)
				{
					_parcelBodySize += (uint)(2 + obj.Key.Length + 2 + obj.Value.Length);
				}
			}

			// Goes in the Standard Header always.
			_headerType = ParcelHeader.Standard;
		}

		/// <summary>
		/// Returns the size of the parcel if it is written.  
		/// </summary>
		/// <param name="writer">The ParcelWriter that has the buffer size.</param>
		/// <returns>The maximum size of the control data parcel.</returns>
		public uint GetMaxLength(ParcelWriter writer)
		{
			return _parcelBodySize == 0 ? (uint)0 : Parcel.GetLength(_headerType, _parcelBodySize);
		}

		/// <summary>
		/// Writes the OAuth token parcel to the buffer.
		/// </summary>
		/// <param name="writer">Writes the parcel to the buffer</param>
		/// <returns>Number of bytes written</returns>
		public uint Write(ParcelWriter writer)
		{
			// Don't write parcel unless enabled.
			if (_parcelBodySize == 0)
			{
				return 0;
			}

			// Parcel for body size.
			uint bytesWritten = Parcel.Write(writer, _headerType, ParcelFlavor.OAuthTokens, _parcelBodySize);

			// Number of tokens.
			bytesWritten += writer.WriteInt32(_tokens.Count);

			// Each token.
			foreach (KeyValuePair<string, string> obj in _tokens)
			{
				// Scope or the OpenID Connect type.
				bytesWritten += writer.WriteUInt16((UInt16)obj.Key.Length);
				bytesWritten += writer.WriteString(obj.Key);

				// The token.
				bytesWritten += writer.WriteUInt16((UInt16)obj.Value.Length);
				bytesWritten += writer.WriteString(obj.Value);
			}

			// Return the number written.
			return bytesWritten;
		}
	}
}
