namespace Selmerel.Core;

/// <summary>
/// Values are explicit, so existing members keep their numbers when new ones are added or
/// reordered.
/// </summary>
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
}
