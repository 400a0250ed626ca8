/*
 * Exposes a sign-in result's tokens, scopes, expiry, tenant and account, and builds an
 * authorization header.
 */
using System;
using System.Collections.Generic;

namespace Qualefen.Authentication
{
    public interface IAuthenticationResult
    {
        string AccessToken { get; }
        string UniqueId { get; }
        DateTimeOffset ExpiresOn { get; }
        string TenantId { get; }
        object Account { get; }
        string IdToken { get; }
        IEnumerable<string> Scopes { get; }
        string CreateAuthorizationHeader();
    }
}
