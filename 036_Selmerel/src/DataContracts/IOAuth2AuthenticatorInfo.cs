/*
 * Holds OAuth2 client settings. RequiredInfoProvided answers with a bool, while ProvidedInfoValid
 * returns no value.
 */
namespace Selmerel.DataContracts;

public interface IOAuth2AuthenticatorInfo
{
    string ClientId { get; set; }
    string ClientSecret { get; set; }
    string TenantId { get; }
    string AuthorizationUri { get; set; }
    string RedirectUrl { get; set; }
    string Url { get; }
    int Port { get; }
    bool RequiredInfoProvided();
    void ProvidedInfoValid();
}
