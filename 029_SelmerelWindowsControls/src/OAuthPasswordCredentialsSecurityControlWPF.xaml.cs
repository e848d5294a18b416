/*
 * Edits and runs the OAuth2 password-credentials flow. Five text boxes feed an OAuthTokenParam
 * held in OAuthInfo: each TextChanged handler copies non-empty text into it and clears that box's
 * error marker. The request button validates every box, then rebuilds OAuthInfo from the boxes
 * while keeping the settings the boxes don't hold. It then asks APITokenProviderWPF for a token,
 * shows it and calls RaiseAuthListChanged. SetSecurity loads a saved password-flow OAuth2 setting
 * into the boxes and token labels. The labels show a shortened token, while private fields keep
 * the full values that the copy buttons put on the clipboard.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using Selmerel.UserInterface;
namespace Selmerel.WindowsControls;

public partial class OAuthPasswordCredentialsSecurityControlWPF : ApiSecurityBaseControlWPF

{
    /// <summary>
    /// Full refresh token of the last token shown or loaded. The label only holds a shortened form,
    /// so the copy button reads this field instead; it is null when the token has none.
    /// </summary>
    private string _RefreshToken;

    /// <summary>
    /// Chains to the parameterless constructor first, so the controls, handlers and a fresh
    /// OAuthInfo exist before the token URL goes into the box. That assignment fires
    /// TextBoxAccessTokenUrl_TextChanged, which also copies a non-empty URL into OAuthInfo.
    /// </summary>
    public OAuthPasswordCredentialsSecurityControlWPF(OAuthFlowObject oAuthFlow, RestApiSecurity restApiSecurity) : this()
    {
        this.textBoxAccessTokenUrl.Text = oAuthFlow.TokenUrl ?? string.Empty;
        this.SchemeType = restApiSecurity.Type;
        this.OAuthInfo.ApiSecuritySchemeType = SchemeType;
        this.OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.password;
    }

    public OAuthPasswordCredentialsSecurityControlWPF()
    {
        InitializeComponent();
        this.buttonRequestToken.Click  += ButtonRequestToken_Click;
        this.buttonCopyRefreshToken.Click += ButtonCopyRefreshToken_Click;
        this.buttonCopy.Content = new Image { Source = IconManager.GetImage(Localizable.Images.Copy16_Image) };
        this.buttonCopyRefreshToken.Content = new Image { Source = IconManager.GetImage(Localizable.Images.Copy16_Image)};
        this.textBoxAccessTokenUrl.TextChanged += TextBoxAccessTokenUrl_TextChanged;
        this.textBoxClientId.TextChanged        += TextBoxClientId_TextChanged;
        this.textBoxUsername.TextChanged        += TextBoxUsername_TextChanged;
        this.textBoxClientSecret.TextChanged    += TextBoxClientSecret_TextChanged;
        this.textBoxPassword.TextChanged        += TextBoxPassword_TextChanged;
        this.btnAdditional.Click                += BtnAdditional_Click;
        this.buttonCopy.Click                   += ButtonCopy_Click;
       
        this.btnAdditional.Content             = Localizable.Controls.FormAdditionalParameter_ButtonText;
        // Starts with an empty parameter set that the TextChanged handlers and ApplyValidation
        // write into. RequestToken or SetSecurity later replace it.
        this.OAuthInfo                    = new OAuthTokenParam();
        this.buttonCopy.ToolTip                   = Localizable.Strings.CopyAccessTokenToClipboard;
        this.buttonCopyRefreshToken.ToolTip       = Localizable.Strings.CopyRefreshTokenToClipboard;
    }

    /// <summary>
    /// Full access token, kept alongside the shortened label text so ButtonCopy_Click can copy the
    /// whole value.
    /// </summary>
    private string _AccessToken { get; set; }

    private void ButtonCopyRefreshToken_Click(object sender, EventArgs e)
    {
        // Nothing is copied while no refresh token is known, so the clipboard keeps its contents.
        if (string.IsNullOrEmpty(this._RefreshToken)==false)
        {
            Clipboard.SetText(_RefreshToken);
        }
    }

    private void ButtonCopy_Click(object sender, EventArgs e)
    {
        if (string.IsNullOrEmpty(this._AccessToken) == false)
        {
            Clipboard.SetText(_AccessToken);
        }
    }


    /// <summary>
    /// Only non-empty text is written, so clearing the box leaves the previous password in
    /// OAuthInfo until ApplyValidation copies the empty value in and marks the error. The other
    /// four box handlers follow the same rule.
    /// </summary>
    private void TextBoxPassword_TextChanged(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(this.textBoxPassword.Text))
        {
            ErrorHandlerWPF.ResetError(textBoxPassword);
            this.OAuthInfo.Password.Value = this.textBoxPassword.Text;
        }
    }

    private void TextBoxUsername_TextChanged(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(this.textBoxUsername.Text))
        {
            ErrorHandlerWPF.ResetError(textBoxUsername);
            this.OAuthInfo.Username = this.textBoxUsername.Text;
        }
    }

    private void TextBoxClientSecret_TextChanged(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(this.textBoxClientSecret.Text))
        {
            ErrorHandlerWPF.ResetError(textBoxClientSecret);
            this.OAuthInfo.ClientSecret.Value = this.textBoxClientSecret.Text;
        }
    }

    private void TextBoxClientId_TextChanged(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(this.textBoxClientId.Text))
        {
            ErrorHandlerWPF.ResetError(textBoxClientId);
            this.OAuthInfo.ClientId = this.textBoxClientId.Text;
        }
    }

    private void TextBoxAccessTokenUrl_TextChanged(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(this.textBoxAccessTokenUrl.Text))
        {
            ErrorHandlerWPF.ResetError(textBoxAccessTokenUrl);
            this.OAuthInfo.AccesTokenUrl = this.textBoxAccessTokenUrl.Text;
        }
    }

    private async void ButtonRequestToken_Click(object sender, EventArgs e)
    {
        // The returned task is awaited, so an exception thrown by RequestToken is caught here and
        // shown to the user.
        try
        {
            await RequestTokenAsync();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// RequestToken reads the text boxes, so it is queued on the control's Dispatcher, which ties
    /// it to the UI thread.
    /// </summary>
    private async Task RequestTokenAsync()
    {
        await this.Dispatcher.InvokeAsync(RequestToken);
    }


    private void RequestToken()
    {
        // Stops before anything changes when a box is invalid; ApplyValidation has already marked
        // each bad box.
        if (!ApplyValidation())
        {
            return;
        }

        // These settings have no box on this control, so they are read from the current OAuthInfo
        // before it is replaced and then carried into the new one.
        var resource            = this.OAuthInfo.Resource;
        var scope               = this.OAuthInfo.Scope;
        var state               = this.OAuthInfo.State;
        var ignoreCertificates  = this.OAuthInfo.IgnoreCertificateErrors;
        var callbackUrl         = this.OAuthInfo.CallbackUrl;
        
        // Inside the initializer, this.OAuthInfo still refers to the old object, because the
        // property is assigned only after construction; that is how OAuth2AdditionalParams carries
        // over. Password and ClientSecret use nested initializers, which set Value on the objects
        // the new instance already holds. A null callback URL becomes the local default.
        this.OAuthInfo = new OAuthTokenParam
        {
            Name                      = SecurityName,
            ApiSecuritySchemeType     = SchemeType,
            oAuthFlowObjectType       = OAuthFlowObjectType.password,
            AccesTokenUrl             = textBoxAccessTokenUrl.Text,
            ClientId                  = textBoxClientId.Text,
            Username                  = textBoxUsername.Text,
            Password                  = { Value = textBoxPassword.Text },
            ClientSecret              = { Value = textBoxClientSecret.Text },
            Resource                  = resource,
            Scope                     = scope,
            State                     = state,
            IgnoreCertificateErrors   = ignoreCertificates,
            CallbackUrl               = callbackUrl ?? "http://localhost:8050/",
            OAuth2AdditionalParams    = this.OAuthInfo.OAuth2AdditionalParams
        };
        
        // The token is stored on the new OAuthInfo before ShowAccessToken reads it and before
        // listeners are told the list changed.
        Token token = APITokenProviderWPF.GetOAuth2Token(this, OAuthInfo, false);
        this.OAuthInfo.Token = token;
        ShowAccessToken();
        RaiseAuthListChanged();
    }

    private void ShowAccessToken()
    {
        // Re-enters through the dispatcher when called off the UI thread, since the labels may
        // only be set on their owning thread.
        if (this.InvokeRequired)
        {
            this.Dispatcher.Invoke(ShowAccessToken);
        }
        else
        {
            // A token without an access-token value leaves the previous labels, fields and
            // visibility as they were.
            if (!string.IsNullOrEmpty(this.OAuthInfo.Token?.AccessToken?.Value))
            {
                this.accessToken.Content  = MinimizeTokenDisplay(this.OAuthInfo.Token.AccessToken?.Value);
                this._AccessToken         =  this.OAuthInfo.Token?.AccessToken?.Value;
                // With no refresh token the label is blanked and _RefreshToken becomes null, so
                // the refresh copy button does nothing.
                this.refreshToken.Content = this.OAuthInfo.Token.RefreshToken != null ? MinimizeTokenDisplay(this.OAuthInfo.Token.RefreshToken.Value) : string.Empty;
                this._RefreshToken        = this.OAuthInfo.Token?.RefreshToken?.Value;
                this.expiresIn.Content    = GetExpiryDate();
                SetTokenVisibility(this.OAuthInfo.Token);
            }
        }
    }

    public void SetSecurity(OAuthTokenParam oAuth2Info)
    {
        // Only a password-flow OAuth2 setting is loaded; null, or any other flow or scheme, leaves
        // the control unchanged.
        if (oAuth2Info is { oAuthFlowObjectType: OAuthFlowObjectType.password, ApiSecuritySchemeType: ApiSecuritySchemeType.OAuth2 })
        {
            this.OAuthInfo = oAuth2Info;
           this.OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.password;
            
            // Setting each box fires its TextChanged handler, which writes the same non-empty
            // value back into OAuthInfo.
            this.textBoxAccessTokenUrl.Text = OAuthInfo.AccesTokenUrl;
            this.textBoxClientId.Text       = OAuthInfo.ClientId;
            this.textBoxClientSecret.Text   = OAuthInfo.ClientSecret.Value;
            this.textBoxUsername.Text       = OAuthInfo.Username;
            this.textBoxPassword.Text       = OAuthInfo.Password.Value;

            // A blank token, or one shorter than five characters, shows as an empty label, but the
            // full value is still kept for copying. For example, a four-character token displays
            // nothing yet can be copied.
            this.accessToken.Content        = !string.IsNullOrWhiteSpace(OAuthInfo.Token?.AccessToken?.Value) && OAuthInfo.Token?.AccessToken?.Value.Length>=5 ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
            this._AccessToken               = OAuthInfo.Token?.AccessToken?.Value;
            this.refreshToken.Content       = this.OAuthInfo.Token?.RefreshToken?.Value is not (null or "") && (OAuthInfo.Token?.RefreshToken?.Value.Length >= 5) ? MinimizeTokenDisplay(this.OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
            this._RefreshToken              = OAuthInfo.Token?.RefreshToken?.Value;
            this.expiresIn.Content          = this.GetExpiryDate();
            SetTokenVisibility(this.OAuthInfo.Token);
        }
    }

    /// <summary>
    /// Checks every box rather than stopping at the first failure, so each invalid box gets its own
    /// error marker. A failing value is also copied into OAuthInfo, because the TextChanged
    /// handlers skip empty text and would leave an older value there.
    /// </summary>
    public override bool ApplyValidation()
    {
        bool isValid = true;

        var accessTokenUrl = this.textBoxAccessTokenUrl.Text;

        // The URL must be absolute and well formed; a relative path such as /token fails.
        if (String.IsNullOrEmpty(accessTokenUrl) || !Uri.IsWellFormedUriString(accessTokenUrl, UriKind.Absolute))
        {
            ErrorHandlerWPF.SetError(textBoxAccessTokenUrl, Localizable.Strings.InvalidTokenUrl);
            this.OAuthInfo.AccesTokenUrl = accessTokenUrl;
            isValid                           = false;
        }

        if (String.IsNullOrEmpty(this.textBoxUsername.Text))
        {
            ErrorHandlerWPF.SetError(textBoxUsername, Localizable.Strings.NullUserName);
            this.OAuthInfo.Username = this.textBoxUsername.Text;
            isValid                 = false;
        }

        if (String.IsNullOrEmpty(this.textBoxPassword.Text))
        {
            ErrorHandlerWPF.SetError(textBoxPassword, Localizable.Strings.NullPassword);
            this.OAuthInfo.Password.Value = this.textBoxPassword.Text;
            isValid                       = false;
        }

        if (String.IsNullOrEmpty(this.textBoxClientId.Text))
        {
            ErrorHandlerWPF.SetError(textBoxClientId, Localizable.Strings.NullClientId);
            this.OAuthInfo.ClientId = this.textBoxClientId.Text;
            isValid                 = false;
        }

        if (String.IsNullOrEmpty(this.textBoxClientSecret.Text))
        {
            ErrorHandlerWPF.SetError(textBoxClientSecret, Localizable.Strings.ClientSecretIsNotProvided);
            this.OAuthInfo.ClientSecret.Value = textBoxClientSecret.Text;
            isValid                           = false;
        }

        return isValid;
    }

    /// <summary>
    /// A null token changes nothing. Otherwise each row is shown only when its value is non-empty,
    /// and the expiry row follows the access token.
    /// </summary>
    public void SetTokenVisibility(Token token)
    {
        if (token != null)
        {
            bool accessTokenVisible = !string.IsNullOrEmpty(token.AccessToken?.Value);
            labelAccessToken.Visibility = accessTokenVisible ? Visibility.Visible : Visibility.Collapsed;
            accessToken.Visibility = accessTokenVisible ? Visibility.Visible : Visibility.Collapsed;
            buttonCopy.Visibility = accessTokenVisible ? Visibility.Visible : Visibility.Collapsed;

            bool refreshTokenVisible = !string.IsNullOrEmpty(token.RefreshToken?.Value);
            labelRefreshToken.Visibility = refreshTokenVisible ? Visibility.Visible : Visibility.Collapsed;
            refreshToken.Visibility = refreshTokenVisible ? Visibility.Visible : Visibility.Collapsed;
            buttonCopyRefreshToken.Visibility = refreshTokenVisible ? Visibility.Visible : Visibility.Collapsed;

            labelExpiresIn.Visibility = accessTokenVisible ? Visibility.Visible : Visibility.Collapsed;
            expiresIn.Visibility = accessTokenVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
