/*
 * Translates an API security scheme type into the matching AuthenticationMethod, with one case for
 * each scheme it recognises.
 */
namespace Selmerel.Core
{
    public static class ApiSecuritySchemeTypeExtensionMethods
    {
        // convert a securityScheme type to the AuthenticationMethod
        // which is used in the actionBlueprint configuration
        public static AuthenticationMethod GetAuthenticationMethod(this ApiSecuritySchemeType securitySchemeType)
        {
            AuthenticationMethod authMethod;
            switch (securitySchemeType)
            {
                case ApiSecuritySchemeType.OAuth2:
                    authMethod = AuthenticationMethod.OauthV2;
                    break;
                case ApiSecuritySchemeType.BearerToken:
                    authMethod = AuthenticationMethod.BearerToken;
                    break;
                case ApiSecuritySchemeType.ApiKey:
                    authMethod = AuthenticationMethod.APIKey;
                    break;
                // The Http scheme maps to Basic authentication.
                case ApiSecuritySchemeType.Http:
                    authMethod = AuthenticationMethod.Basic;
                    break;
                case ApiSecuritySchemeType.IntegratedAuth:
                    authMethod = AuthenticationMethod.IntegratedAuth;
                    break;
                case ApiSecuritySchemeType.AwsSignature:
                    authMethod = AuthenticationMethod.AwsSignature;
                    break;
                case ApiSecuritySchemeType.NTLM:
                    authMethod = AuthenticationMethod.NTLM;
                    break;
                // Any other scheme value yields None rather than throwing.
                default:
                    authMethod = AuthenticationMethod.None;
                    break;
            }

            return authMethod;
        }
    }
}
