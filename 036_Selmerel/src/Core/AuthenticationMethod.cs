/*
 * Authentication schemes with explicit integer values, so reordering members leaves each value
 * unchanged; None is 0 and therefore the default. Four members carry an EnumDescription string.
 */
namespace Selmerel.Core;

public enum AuthenticationMethod
{
    None = 0,

    Basic = 1,

    OAuthV1 = 2,

    [EnumDescription("OAuth 2")]
    OauthV2 = 3,

    APIKey = 4,

    [EnumDescription("Bearer Token")]
    BearerToken = 5,

    [EnumDescription("Service Account")]
    ServiceAccount = 6,

    IntegratedAuth = 7,

    AccessKey = 8,

    SharedAccessSignature = 9,

    [EnumDescription("AWS Signature")]
    AwsSignature = 10,

    NTLM = 11,
    OAuth = 12,
    AccessToken = 13,
    SecurityToken = 14,
    OAuthRefreshToken = 15,
    JsonWebToken = 16,
    ServiceAccountJSON = 17,
    OAuth2_OPTIONS2 = 18,
    OAuth2Standard = 19,
    OAuth2RequestBody = 20,
    OAuth2Credentials = 21,
    OAuth2Code = 22,
    OAuth2ClientCredentials = 23,
    OAuth2Basic = 24,
    /// <summary>
    /// Values run from 0 to 24 without gaps and then skip numbers such as 25, 26, 28 and 33;
    /// casting an integer that falls in a gap yields a value with no named member.
    /// </summary>
    GoogleDefault = 27,
    CloudBased = 29,
    AzureAccountName = 30,
    AzureADV1 = 31,
    Azure = 32,
    CurrentUser = 34,
    AccountName = 36,
    AzureSASUrl = 38,
    GoogleAccessToken = 40,
    GoogleOAuth2 = 41,
    GoogleServiceFile = 42,
    JwtWebToken = 44,
    Key = 45,
    OldOauth = 49,
}
