using static Selmerel.Localization.Localizable;

namespace Selmerel.DataContracts;

[Serializable]
public class OAuth2AuthenticatorInfoAzureUsers : OAuth2AutheticatorInfoBase
{
    /// <summary>
    /// Fixed directory query requesting up to 500 users per page.
    /// </summary>
    override public string Url => "https://graph.microsoft.com/v1.0/users?$top=500";

    override public OAuth2Authenticators OAuth2Authenticator { get; set; }

    /// <summary>
    /// The parameterless constructor presets the native-client redirect; the copy constructor keeps
    /// whatever redirect the source had.
    /// </summary>
    public OAuth2AuthenticatorInfoAzureUsers() => RedirectUrl = "https://login.microsoftonline.com/common/oauth2/nativeclient";

    public OAuth2AuthenticatorInfoAzureUsers(OAuth2AutheticatorInfoBase info) : base(info) { }


    public override void ResetFields()  // resetting information so that if client does 4xx call and another user tries to change provider, he gets new form
    {
        // Clears to empty strings, so the redirect check in ProvidedInfoValid fails on a reset
        // form instead of throwing on null.
        ClientId = ClientSecret = AuthorizationUri = RedirectUrl = string.Empty;
        AccountType = null;
    }

    public override void ProvidedInfoValid()
    {
        if (!RedirectUrl.StartsWith("http://") && !RedirectUrl.StartsWith("https://"))
            throw new Exception(Messages.RedirectUrlFormatInvalid.Text);
    }
}
