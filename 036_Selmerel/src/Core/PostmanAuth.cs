/*
 * Maps the collection-level Postman auth entry to an ApiSecuritySchemeType; oauth2 holds the
 * key/value details that are read when the type is OAuth2.
 */
namespace Selmerel.Core
{
    public class PostmanAuth
    {
        public string type { get; set; }
        public PostmanAuthDetails[] oauth2 { get; set; }

        internal ApiSecuritySchemeType GetSecurityType()
        {
            // A missing or empty type means no authentication.
            if (string.IsNullOrEmpty(type))
                return ApiSecuritySchemeType.NoAuth;

            // Lowercasing lets "Bearer" or "BEARER" match the lowercase constants; "basic" maps to
            // Http, and an unknown type such as "digest" falls back to NoAuth.
            return type.ToLower() switch
            {
                PostmanConstants.Bearer => ApiSecuritySchemeType.BearerToken,

                PostmanConstants.basic => ApiSecuritySchemeType.Http,

                PostmanConstants.OAuth2 => ApiSecuritySchemeType.OAuth2,

                PostmanConstants.ApiKey => ApiSecuritySchemeType.ApiKey,

                _ => ApiSecuritySchemeType.NoAuth
            };
        }
    }
}
