/*
 * Authentication scheme choices, most carrying display text through a description attribute.
 */
namespace Selmerel.Core
{
    public enum ApiSecuritySchemeType
    {
        [EnumDescription("No Authentication")]
        NoAuth=0,
        [EnumDescription("API Key")]
        ApiKey,
        [EnumDescription("Basic Authentication")]
        Http,
        [EnumDescription("OAuth 2")]
        OAuth2,
        OpenIdConnect,
        [EnumDescription("Bearer Token")]
        BearerToken,
        [EnumDescription("OAuth 1")]
        OAuth1,
        [EnumDescription("Integrated Authentication")]
        IntegratedAuth,
        [EnumDescription("AWS Signature")]
        AwsSignature,
        NTLM,
        [EnumDescription("Open AI")]
        OpenAI,
        [EnumDescription("Anthropic AI")]
        Anthropic = 12,
        OAuthClientCredentials,
        OAuthAuthorizationCode,
        OAuthImplicit,
        PasswordPasswordFlow,
        [EnumDescription("Selmerel Training Service")]SelmerelTrainingService,
        AccessToken,
        SelmerelMuleClientId,
        Token_Renewal
    }
}
