/*
 * Wraps an authorization-code control inside this one and turns it into the PKCE variant. The
 * constructor places the inner control in the root panel, shares its OAuthInfo object, marks the
 * flow as PKCE and hides the client secret field. SetAuthInfoToRequest lets the inner control fill
 * the request first, then adds a fresh random code verifier and its challenge, and SetSecurity
 * writes saved values straight into the inner control's fields.
 */
using System.Security.Cryptography;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using OAuthFlowObject = Selmerel.Core.RestApi.OAuthFlowObject;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for OAuthAuthorizationCodePKCESecurityControlWPF.xaml
/// </summary>
public partial class OAuthAuthorizationCodePKCESecurityControlWPF
{
	/// <summary>
	/// The inner control that owns the input fields and token labels; this class reads and writes
	/// them directly.
	/// </summary>
	OAuthAuthorizationCodeSecurityControlWPF OAuthAuthorizationCodeSecurityControlWpf { get;
		set; }

	public OAuthAuthorizationCodePKCESecurityControlWPF(OAuthFlowObject oAuthFlow, RestApiSecurity restApiSecurity)
	{
		InitializeComponent();
		OAuthAuthorizationCodeSecurityControlWpf = new OAuthAuthorizationCodeSecurityControlWPF(oAuthFlow, restApiSecurity);
		root.Children.Add(OAuthAuthorizationCodeSecurityControlWpf);
		// Both controls now share one parameter object, so values written by the inner text boxes,
		// and the flow type set next, are seen by both.
		OAuthInfo = OAuthAuthorizationCodeSecurityControlWpf.OAuthInfo;
		OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.authorization_code_PKCE;
		// The PKCE flow runs without a client secret, so the inner secret field is hidden.
		OAuthAuthorizationCodeSecurityControlWpf.HideClientSecret();
	}

	/// <summary>
	/// This constructor leaves the inner control unset, and SetAuthInfoToRequest and SetSecurity
	/// use it, so those need the other constructor.
	/// </summary>
	public OAuthAuthorizationCodePKCESecurityControlWPF()
	{
		InitializeComponent();
	}

	protected  OAuthFlowObjectType GetOAuthFlowObjectType()
	{
		return OAuthFlowObjectType.authorization_code_PKCE;
	}

	/// <summary>
	/// Setting the request with required parameters of OAuth
	/// </summary>
	protected  void SetAuthInfoToRequest()
	{
		// The inner control fills its part first; the flow type is written last so the PKCE value
		// stands whatever that call sets.
		OAuthAuthorizationCodeSecurityControlWpf.SetAuthInfoToRequest();
		// A new 128-character verifier is made on each call, so each request gets its own verifier
		// and challenge pair.
		OAuthInfo.CodeVerifier = RandomString(128);
		OAuthInfo.CodeChallenge = OAuthInfo.CodeVerifier.ToSha256();
		OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.authorization_code_PKCE;
	}

	/// <summary>
	/// Each character is drawn separately from the 62-symbol set by RandomNumberGenerator.GetInt32,
	/// which yields 0 to 61; a length of 0 gives an empty string.
	/// </summary>
	public static string RandomString(int length)
	{
		const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		var s = new char[length];

		// Cryptographically secure random number generator
		for (var i = 0; i < s.Length; i++)
		{
			s[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
		}

		return new string(s);
	}
	/// <summary>
	/// Accepts only saved OAuth2 authorization_code sets and ignores anything else, copying the
	/// values into the inner control's boxes and token labels.
	/// </summary>
	public void SetSecurity(OAuthTokenParam oAuth2Info)
	{
		if (oAuth2Info is { oAuthFlowObjectType: OAuthFlowObjectType.authorization_code, ApiSecuritySchemeType: ApiSecuritySchemeType.OAuth2 })
		{
			OAuthInfo = oAuth2Info;
			OAuthAuthorizationCodeSecurityControlWpf.textBoxAccessTokenUrl.Text = OAuthInfo.AccesTokenUrl;
			OAuthAuthorizationCodeSecurityControlWpf.textBoxClientId.Text = OAuthInfo.ClientId;
			OAuthAuthorizationCodeSecurityControlWpf.textBoxClientSecret.Password = OAuthInfo.ClientSecret.Value;
			OAuthAuthorizationCodeSecurityControlWpf.accessToken.Content = OAuthInfo.Token?.AccessToken != null
				? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value)
				: string.Empty;
			// Full token values go into the inner control's fields, since the labels show only
			// shortened forms.
			OAuthAuthorizationCodeSecurityControlWpf._AccessToken = OAuthInfo.Token?.AccessToken?.Value;

			OAuthAuthorizationCodeSecurityControlWpf.refreshToken.Content = OAuthInfo.Token?.RefreshToken != null
				? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
			OAuthAuthorizationCodeSecurityControlWpf._RefreshToken = OAuthInfo.Token?.RefreshToken?.Value;

			OAuthAuthorizationCodeSecurityControlWpf.expiresIn.Content = GetExpiryDate();
			// Visibility is set after the labels are filled; a null token leaves the rows as they
			// were.
			OAuthAuthorizationCodeSecurityControlWpf.SetTokenVisibility(OAuthInfo.Token);
			OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.authorization_code;
		}

	}
}
