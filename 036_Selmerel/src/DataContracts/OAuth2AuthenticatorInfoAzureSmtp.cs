using static Selmerel.Localization.Localizable;

namespace Selmerel.DataContracts;

[Serializable]
public class OAuth2AuthenticatorInfoAzureSmtp : OAuth2AutheticatorInfoBase
{
    /// <summary>
    /// The getter always returns the fixed host, so a value assigned here is stored on the base but
    /// never read back through this class.
    /// </summary>
    override public string Url { get => "smtp.office365.com"; set => base.Url = value; }
    /// <summary>
    /// Always reports 587 regardless of what was assigned.
    /// </summary>
    override public int Port  { get => 587; set => base.Port = value; }

    override public OAuth2Authenticators OAuth2Authenticator => OAuth2Authenticators.Azure;

    public OAuth2AuthenticatorInfoAzureSmtp() { }

    public OAuth2AuthenticatorInfoAzureSmtp(OAuth2AutheticatorInfoBase info) : base(info) { }

    /// <summary>
    /// Clears to null, unlike the users variant which clears to empty strings.
    /// </summary>
    public override void ResetFields() // resetting information so that if client does 4xx call and another user tries to change provider, he gets new form
    {
        ClientId = ClientSecret = AuthorizationUri = RedirectUrl = null;
        AccountType = null;
    }

    public override void ProvidedInfoValid() 
    {
        if (!RedirectUrl.StartsWith("http://") && !RedirectUrl.StartsWith("https://"))
            throw new Exception(Strings.RedirectUrlFormatInvalid);
    }
}
