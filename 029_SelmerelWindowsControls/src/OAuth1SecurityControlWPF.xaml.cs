/*
 * Code-behind for a WPF panel that edits OAuth 1 settings and shows the tokens obtained with them.
 * Text-change handlers copy non-empty URLs, the client id and the secret into the OAuthInfo object
 * and clear field error marks. The request button validates the fields, asks APITokenProviderWPF
 * for a token and raises the auth-list change. When the login form closes, AuthFormClosed
 * exchanges its code for a token and fills the token labels, while SetSecurity loads a saved
 * OAuth1 parameter set into the fields.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using Selmerel.UserInterface;
using System;
using System.Windows;
using System.Windows.Controls;
using OAuthFlowObject = Selmerel.Core.RestApi.OAuthFlowObject;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for OAuth1SecurityControlWPF.xaml
/// </summary>
public partial class OAuth1SecurityControlWPF
{
	/// <summary>
	/// Runs the parameterless constructor first for the UI and event wiring, then starts a fresh
	/// OAuthTokenParam carrying the scheme type, so later handler writes go into an object of that
	/// scheme.
	/// </summary>
	public OAuth1SecurityControlWPF(RestApiSecurity restApiSecurity) : this()
	{
		SchemeType = restApiSecurity.Type;
		OAuthInfo = new OAuthTokenParam
		{
			ApiSecuritySchemeType = SchemeType
		};
	}

	public OAuth1SecurityControlWPF()
	{
		InitializeComponent();
		// The copy button shows an icon image instead of text.
		buttonCopy.Content = new Image { Source = IconManager.GetImage(Localizable.Images.Copy16_Image) };
		buttonRequestToken.Click += ButtonRequestToken_Click;
		textBoxRequestURL.TextChanged += textBoxRequestURL_TextChanged;
		textBoxAuthUrl.TextChanged += TextBoxAuthUrl_TextChanged;
		textBoxAccessTokenUrl.TextChanged += TextBoxAccessTokenUrl_TextChanged;
		textBoxClientId.TextChanged += TextBoxClientId_TextChanged;
		// The secret box is a PasswordBox, so it raises PasswordChanged rather than TextChanged.
		textBoxClientSecret.PasswordChanged += TextBoxClientSecret_TextChanged;
		btnAdditional.Click += BtnAdditional_Click;
		btnAdditional.Content = Localizable.Controls.FormAdditionalParameter_ButtonText;
		buttonCopy.Click += ButtonCopy_Click;
	}

	/// <summary>
	/// Holds the full access token text, while the label shows only the shortened form from
	/// MinimizeTokenDisplay; the copy button reads this value.
	/// </summary>
	string _AccessToken { get; set; }

	private void ButtonCopy_Click(object sender, EventArgs e)
	{
		// Nothing is copied while no token has been obtained.
		if (!string.IsNullOrEmpty(_AccessToken))
			Clipboard.SetText(_AccessToken);
	}

	private void TextBoxClientSecret_TextChanged(object sender, System.EventArgs e)
	{
		// Unlike the other handlers, the secret is written even when empty, so clearing the box
		// also clears the stored value.
		OAuthInfo.ClientSecret.Value = textBoxClientSecret.Password;
	}

	private void TextBoxClientId_TextChanged(object sender, EventArgs e)
	{
		// Empty text is not written back, so clearing a field keeps its previous value in
		// OAuthInfo; ApplyValidtion still reports it because it reads the text boxes, not
		// OAuthInfo.
		if (!string.IsNullOrEmpty(textBoxClientId.Text))
		{
			// Removes an error mark set by ApplyValidtion as soon as the field has text again.
			ErrorHandlerWPF.ResetError(textBoxClientId);
			OAuthInfo.ClientId = textBoxClientId.Text;
		}
	}

	private void TextBoxAccessTokenUrl_TextChanged(object sender, EventArgs e)
	{
		if (!string.IsNullOrEmpty(textBoxAccessTokenUrl.Text))
		{
			ErrorHandlerWPF.ResetError(textBoxAccessTokenUrl);
			OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
		}
	}

	private void textBoxRequestURL_TextChanged(object sender, System.EventArgs e)
	{
		if (!string.IsNullOrEmpty(textBoxRequestURL.Text))
		{
			ErrorHandlerWPF.ResetError(textBoxRequestURL);
			OAuthInfo.RequestTokenUrl = textBoxRequestURL.Text;
		}
	}

	private void TextBoxAuthUrl_TextChanged(object sender, EventArgs e)
	{
		if (!string.IsNullOrEmpty(textBoxAuthUrl.Text))
		{
			ErrorHandlerWPF.ResetError(textBoxAuthUrl);
			OAuthInfo.AuthUrl = textBoxAuthUrl.Text;
		}
	}

	private void ButtonRequestToken_Click(object sender, EventArgs e)
	{
		// Stops before any token request when a field fails validation; each failing field already
		// carries its own error mark.
		if (!ApplyValidtion())
			return;

		APITokenProviderWPF.GetOAuth1Token(this, OAuthInfo);
		RaiseAuthListChanged();
	}

	/// <summary>
	/// Runs when the login form closes: takes the authorization code from the form's response and
	/// exchanges it for a token.
	/// </summary>
	public override void AuthFormClosed(object sender, EventArgs eventArgs)
	{
		try
		{
			var oAuthInfo = new OAuthTokenParam();
			// The local now refers to the same object as OAuthInfo, so the token assigned below is
			// visible through both names.
			oAuthInfo = OAuthInfo;
			// A sender of another type makes form null and the exchange line throw; that, like a
			// failed exchange, ends in the empty catch before any label changes.
			var form = sender as Selmerel.BaseControls.OAuth2LoginFormWPF;
			var token = APITokenProviderWPF.AuthenticateByAuthCode(oAuthInfo, form.Response.Code);
			OAuthInfo.Token = token;
			SetTokenVisibility(oAuthInfo.Token);
			// The label gets the shortened token, and the full value goes to _AccessToken for
			// copying.
			accessToken.Content = oAuthInfo.Token?.AccessToken != null ?
			 MinimizeTokenDisplay(oAuthInfo.Token?.AccessToken?.Value) : string.Empty;
			_AccessToken = oAuthInfo.Token?.AccessToken?.Value;

			refreshToken.Content = oAuthInfo.Token?.RefreshToken != null ?
			MinimizeTokenDisplay(oAuthInfo.Token?.RefreshToken.Value) : string.Empty;

			expiresIn.Content = GetExpiryDate();
			RaiseAuthListChanged();
		}
		catch
		{
			// ignored
		}
	}

	/// <summary>
	/// Ignores null and any parameter set whose scheme is not OAuth1; otherwise adopts the caller's
	/// object itself as OAuthInfo, so later edits write into that instance.
	/// </summary>
	public void SetSecurity(OAuthTokenParam oAuthInfo)
	{
		if (oAuthInfo is { ApiSecuritySchemeType: ApiSecuritySchemeType.OAuth1 })
		{
			OAuthInfo = oAuthInfo;
			// The flow type is set to client_credentials on every load, whatever value the saved
			// set held.
			OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.client_credentials;
			// Assigning the boxes fires the change handlers, which write the same values back and
			// clear error marks on non-empty fields.
			textBoxAccessTokenUrl.Text = OAuthInfo.AccesTokenUrl;
			textBoxClientId.Text = OAuthInfo.ClientId;
			// ClientSecret is read without a null check, so the loaded set must carry a
			// ClientSecret object.
			textBoxClientSecret.Password = OAuthInfo.ClientSecret.Value;
			textBoxAuthUrl.Text = OAuthInfo.AuthUrl;
			textBoxRequestURL.Text = oAuthInfo.RequestTokenUrl;
			SetTokenVisibility(OAuthInfo.Token);
			accessToken.Content = OAuthInfo.Token?.AccessToken != null
				? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value)
				: string.Empty;
			_AccessToken = OAuthInfo.Token?.AccessToken?.Value;

			refreshToken.Content = OAuthInfo.Token?.RefreshToken != null
				? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value)
				: string.Empty;

			expiresIn.Content = GetExpiryDate();
		}
	}

	/// <summary>
	/// Checks every rule instead of stopping at the first, so all bad fields are marked in one
	/// pass; for example a blank auth URL and a token URL of "abc" both get marks and false is
	/// returned. The request URL is not checked.
	/// </summary>
	public bool ApplyValidtion()
	{
		var isValidate = true;

		if (string.IsNullOrEmpty(textBoxAccessTokenUrl.Text) || !Uri.IsWellFormedUriString(textBoxAccessTokenUrl.Text, UriKind.Absolute))
		{
			ErrorHandlerWPF.SetError(textBoxAccessTokenUrl, Localizable.Strings.InvalidTokenUrl);
			isValidate = false;
		}

		if (string.IsNullOrEmpty(textBoxAuthUrl.Text) || !Uri.IsWellFormedUriString(textBoxAuthUrl.Text, UriKind.Absolute))
		{
			ErrorHandlerWPF.SetError(textBoxAuthUrl, Localizable.Strings.InvalidAuthUrl);
			isValidate = false;
		}

		if (string.IsNullOrEmpty(textBoxClientId.Text))
		{
			ErrorHandlerWPF.SetError(textBoxClientId, Localizable.Strings.NullClientId);
			isValidate = false;
		}

		return isValidate;
	}

	/// <summary>
	/// Only ever makes rows visible and never hides them, so rows shown for an earlier token
	/// remain; a null token leaves everything unchanged.
	/// </summary>
	public void SetTokenVisibility(Token token)
	{
		if (token == null)
			return;
		if (!string.IsNullOrEmpty(token.AccessToken?.Value))
		{
			labelAccessToken.Visibility = Visibility.Visible;
			accessToken.Visibility = Visibility.Visible;
			buttonCopy.Visibility = Visibility.Visible;
		}
		if (!string.IsNullOrEmpty(token.RefreshToken?.Value))
		{
			labelRefreshToken.Visibility = Visibility.Visible;
			refreshToken.Visibility = Visibility.Visible;
		}
		if (!string.IsNullOrEmpty(token.ExpiresIn.ToLongDateString()))
		{
			labelExpiresIn.Visibility = Visibility.Visible;
			expiresIn.Visibility = Visibility.Visible;
		}

	}
}
