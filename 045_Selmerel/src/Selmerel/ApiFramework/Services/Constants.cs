/*
 * Groups string constants in nested static classes, reached by path such as
 * Constants.Strings.JwtClaims.ApiAccess. They cover JWT claim names and identifiers, a policy
 * name, token issuer, audience and secret settings, authentication scheme names, and the issuer
 * and audience for the AI proxy token.
 */
namespace Selmerel.ApiFramework.Services;

public static class Constants
{
    public static class Strings
    {
        public static class JwtClaims
        {
            public const string ApiAccess = "api_access";
        }

        public static class JwtClaimIdentifiers
        {
            /// <summary>
            /// AccessTokenId and Tenant take their own names through nameof, while Rol and Id use
            /// short lowercase literals.
            /// </summary>
            public const string Rol = "rol", Id = "id", AccessTokenId = nameof(AccessTokenId), Tenant = nameof(Tenant);
        }

        public static class Policy
        {
            public const string MultiAuthenticationPolicy = "MultiAuthenticationPolicy";
        }

        public static class JWTSecrets
        {
            public const string ApplicationSecret = "<APPLICATION_SECRET>";
            public const string ValidAudience = "https://issuer.example/";
            public const string ClaimIssuer = "https://issuer.example/";
        }

        public static class AuthenticationSchemes
        {
            public const string Azure = "Azure";
            public const string DefaultJWT = "DefaultJWT";
        }

        public static class AiProxyJwt
        {
            public const string Issuer = "on-prem-server";
            public const string Audience = "selmerel-ai-proxy-service";
        }
    }
}
