/*
 * Holds the outcome of an authentication as values set once in the constructor and never changed.
 * Building the authorization header is left to a delegate supplied by the caller, which runs again
 * on each CreateAuthorizationHeader call.
 */
using System;
using System.Collections.Generic;

namespace Qualefen.Authentication
{
	/// <inheritdoc />
	public class AuthenticationResult : IAuthenticationResult
	{
		private readonly Func<string> m_authorizationHeaderCreator;

		/// <inheritdoc />
		public AuthenticationResult(string accessToken, string uniqueId, DateTimeOffset expiresOn, string tenantId, object account, string idToken, IEnumerable<string> scopes, Func<string> authorizationHeaderCreator)
		{
			AccessToken = accessToken;
			UniqueId = uniqueId;
			ExpiresOn = expiresOn;
			TenantId = tenantId;
			Account = account;
			IdToken = idToken;
			Scopes = scopes;
			// Only the header delegate is checked for null; every other argument, including the
			// token strings and scopes, is stored as given, even when null.
			m_authorizationHeaderCreator = authorizationHeaderCreator ?? throw new ArgumentNullException(nameof(authorizationHeaderCreator));
		}

		/// <inheritdoc />
		public string AccessToken { get; }

		/// <inheritdoc />
		public string UniqueId { get; }

		/// <inheritdoc />
		public DateTimeOffset ExpiresOn { get; }

		/// <inheritdoc />
		public string TenantId { get; }

		/// <inheritdoc />
		public object Account { get; }

		/// <inheritdoc />
		public string IdToken { get; }

		/// <inheritdoc />
		public IEnumerable<string> Scopes { get; }

		/// <inheritdoc />
		public string CreateAuthorizationHeader() => m_authorizationHeaderCreator();
	}
}
