using static Selmerel.Localization.Localizable;

namespace Selmerel.DataContracts;

/// <summary>
/// The Azure (Office 365) settings for reading mail over IMAP: the host and port are fixed.
/// </summary>
[Serializable]
public class OAuth2AutheticatorInfoAzure : OAuth2AutheticatorInfoBase
{
    override public string Url { get => "outlook.office365.com"; set => base.Url = value; }

    override public int Port { get => 993; set => base.Port = value; }

    override public OAuth2Authenticators OAuth2Authenticator => OAuth2Authenticators.Azure;

    public OAuth2AutheticatorInfoAzure() { }

    public OAuth2AutheticatorInfoAzure(OAuth2AutheticatorInfoBase info) : base(info) { }

    public override void ProvidedInfoValid()
    {
        if (!RedirectUrl.StartsWith("http://") && !RedirectUrl.StartsWith("https://"))
            throw new Exception(Strings.RedirectUrlFormatInvalid);
    }
}
