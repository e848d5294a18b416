using System.Xml.Serialization;

namespace Selmerel.DataContracts;

/// <summary>
/// The OAuth2 client settings of a connection or of the server login: the registered application
/// (client id and secret, redirect URL), the tenant and account type it signs in to, the provider
/// and, for mail connections, the mail server's address and port. Provider- and protocol-specific
/// settings are the subclasses, made by OAuth2AuthenticatorInfoFactory.
/// </summary>
[Serializable]
[XmlInclude(typeof(OAuth2AutheticatorInfoAzure))]
[XmlInclude(typeof(OAuth2AuthenticatorInfoAzureSmtp))]
[XmlInclude(typeof(OAuth2AuthenticatorInfoAzureUsers))]
public class OAuth2AutheticatorInfoBase : IOAuth2AuthenticatorInfo
{
    private string _url;
    private int _port;
    private OAuth2Authenticators _oAuth2Authenticator;

    public OAuth2AutheticatorInfoBase()
    {
    }

    /// <summary>
    /// Copies the settings of another info, e.g. when the factory turns a general info into the
    /// one for a protocol.
    /// </summary>
    public OAuth2AutheticatorInfoBase(OAuth2AutheticatorInfoBase info)
    {
        if (info == null)
            return;

        ClientId = info.ClientId;
        ClientSecret = info.ClientSecret;
        TenantId = info.TenantId;
        AuthorizationUri = info.AuthorizationUri;
        RedirectUrl = info.RedirectUrl;
        AccountType = info.AccountType;
        UseOAuth2Authentication = info.UseOAuth2Authentication;
        _url = info._url;
        _port = info._port;
        _oAuth2Authenticator = info.OAuth2Authenticator;
    }

    public string ClientId { get; set; }

    public string ClientSecret { get; set; }

    public string TenantId { get; set; }

    public string AuthorizationUri { get; set; }

    public string RedirectUrl { get; set; }

    public AccountType? AccountType { get; set; }

    public bool UseOAuth2Authentication { get; set; }

    public virtual string Url
    {
        get => _url;
        set => _url = value;
    }

    public virtual int Port
    {
        get => _port;
        set => _port = value;
    }

    public virtual OAuth2Authenticators OAuth2Authenticator
    {
        get => _oAuth2Authenticator;
        set => _oAuth2Authenticator = value;
    }

    /// <summary>
    /// True when the client id and the redirect URL are both given.
    /// </summary>
    public virtual bool RequiredInfoProvided()
    {
        return !string.IsNullOrWhiteSpace(ClientId) && !string.IsNullOrWhiteSpace(RedirectUrl);
    }

    /// <summary>
    /// Throws when a given setting is not valid; the base accepts any.
    /// </summary>
    public virtual void ProvidedInfoValid()
    {
    }

    /// <summary>
    /// Clears the client settings, so that a change of provider starts from an empty form.
    /// </summary>
    public virtual void ResetFields()
    {
        ClientId = ClientSecret = AuthorizationUri = RedirectUrl = null;
        AccountType = null;
    }
}
