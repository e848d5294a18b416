/*
 * Carries the fields of an OAuth token request. GrantType defaults to authorization_code, and
 * every other field starts out null.
 */
namespace Selmerel.Core
{
    public class TokenRequest
    {
        public string Code { get; set; }
        public string GrantType { get; set; } = "authorization_code";
        public string RedirectUri { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string RefreshToken { get; set; }
        public string TenantId { get; set; }
        public string ScopesQuery { get; set; }
    }
}
