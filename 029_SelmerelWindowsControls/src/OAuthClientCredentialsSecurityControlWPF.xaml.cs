/*
 * Hosts the OAuth client-credentials form: it keeps the token endpoint, client ID and secret in
 * the shared OAuthInfo object, requests a token and shows the result. Text-change handlers copy
 * input into OAuthInfo as the user types. The request button marshals RequestToken onto the UI
 * dispatcher. RequestToken validates the fields, rebuilds OAuthInfo from the boxes and the earlier
 * settings, fetches the token, then refreshes the token labels and their visibility. SetSecurity
 * loads a saved parameter object into the same fields and labels.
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

/// <summary>
    /// Interaction logic for OAuthClientCredentialsSecurityControlWPF.xaml
    /// </summary>
public partial class OAuthClientCredentialsSecurityControlWPF : ApiSecurityBaseControlWPF
{
    /// <summary>
    /// Lets SetLabelandTokens hand itself to Dispatcher.Invoke when called off the UI thread.
    /// </summary>
    private delegate void SetLabelandToken();
    /// <summary>
    /// Holds the full refresh token for the clipboard, because the label shows only the shortened
    /// form.
    /// </summary>
    private string _RefreshToken;
    /// <summary>
    /// Chains to the parameterless constructor first, so the controls, handlers and a fresh
    /// OAuthInfo exist before the token URL is set. Setting the URL text raises TextChanged, which
    /// also copies a non-empty URL into OAuthInfo.
    /// </summary>
    public OAuthClientCredentialsSecurityControlWPF(OAuthFlowObject oAuthFlow, RestApiSecurity restApiSecurity) : this()
    {
        textBoxAccessTokenUrl.Text = oAuthFlow.TokenUrl ?? string.Empty;
        SchemeType = restApiSecurity.Type;
        OAuthInfo.ApiSecuritySchemeType = SchemeType;
        OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.client_credentials;
    }

    public OAuthClientCredentialsSecurityControlWPF()
    {
        InitializeComponent();
        buttonCopy.Content = new Image() { Source = IconManager.GetImage(Localizable.Images.Copy16_Image) };
        buttonCopyRefreshToken.Content = new Image() { Source = IconManager.GetImage(Localizable.Images.Copy16_Image) };

        buttonRequestToken.Click += ButtonRequestToken_Click;
        buttonCopyRefreshToken.Click += ButtonCopyRefreshToken_Click;
        textBoxAccessTokenUrl.TextChanged += TextBoxAccessTokenUrl_TextChanged;
        textBoxClientId.TextChanged += TextBoxClientId_TextChanged;
        textBoxClientSecret.PasswordChanged += TextBoxClientSecret_TextChanged;
        btnAdditional.Click += BtnAdditional_Click;
        buttonCopy.Click += ButtonCopy_Click;
        btnAdditional.Content = Localizable.Controls.FormAdditionalParameter_ButtonText;
        OAuthInfo = new OAuthTokenParam();
        buttonCopy.ToolTip = Localizable.Strings.CopyAccessTokenToClipboard;
        buttonCopyRefreshToken.ToolTip = Localizable.Strings.CopyRefreshTokenToClipboard;
    }

    /// <summary>
    /// Holds the full access token for the clipboard, while the label shows the shortened form.
    /// </summary>
    private string _AccessToken { get; set; }

    private void ButtonCopyRefreshToken_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(_RefreshToken))
        {
            Clipboard.SetText(_RefreshToken);
        }
    }

    private void ButtonCopy_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(_AccessToken))
        {
            Clipboard.SetText(_AccessToken);
        }
    }

    private void TextBoxClientSecret_TextChanged(object sender, EventArgs e)
    {
        // Copies the secret on every change, including to empty, unlike the URL and client ID
        // handlers.
        OAuthInfo.ClientSecret.Value = this.textBoxClientSecret.Password;
    }

    private void TextBoxClientId_TextChanged(object sender, EventArgs e)
    {
        // Empty text leaves the earlier value in OAuthInfo and keeps any error mark set by
        // ApplyValidation.
        if (!String.IsNullOrEmpty(this.textBoxClientId.Text))
        {
            ErrorHandlerWPF.ResetError(textBoxClientId);
            this.OAuthInfo.ClientId = textBoxClientId.Text;
        }
    }

    private void TextBoxAccessTokenUrl_TextChanged(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(this.textBoxAccessTokenUrl.Text))
        {
            ErrorHandlerWPF.ResetError(textBoxAccessTokenUrl);
            this.OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
        }
    }

    private async void ButtonRequestToken_Click(object sender, EventArgs e)
    {
        // Awaited, so an exception from the token request reaches this handler and is shown to
        // the user.
        try
        {
            await RequestTokenAsync();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    private async Task RequestTokenAsync()
    {
        // Runs the whole request on the UI thread, since it reads the text boxes and updates
        // labels. An exception thrown there surfaces through this await.
        await Dispatcher.InvokeAsync(RequestToken);
    }

    private void RequestToken()
    {
        if (!ApplyValidation())
        {
            return;
        }

        // These settings are saved before OAuthInfo is replaced below, so the new object keeps
        // what was configured earlier.
        string resource = OAuthInfo.Resource;
        string scope = OAuthInfo.Scope;
        string state = OAuthInfo.State;
        var ignoreCertificateErrors = OAuthInfo.IgnoreCertificateErrors;
        var includeSslCertificate = OAuthInfo.IncludeSSLCertificate;
        string callback = OAuthInfo.CallbackUrl;

        // Right-hand sides are evaluated before the new object is assigned, so
        // OAuth2AdditionalParams still comes from the previous OAuthInfo. The nested ClientSecret
        // initializer sets Value on the object the new instance already holds instead of assigning
        // a new one.
        OAuthInfo = new OAuthTokenParam
        {
            Name = SecurityName,
            ApiSecuritySchemeType = SchemeType,
            AccesTokenUrl = textBoxAccessTokenUrl.Text,
            ClientId = textBoxClientId.Text,
            Resource = resource,
            Scope = scope,
            State = state,
            IncludeSSLCertificate = includeSslCertificate,
            IgnoreCertificateErrors = ignoreCertificateErrors,
            CallbackUrl = callback ?? "http://localhost:8050/",
            OAuth2AdditionalParams = OAuthInfo.OAuth2AdditionalParams,
            ClientSecret = { Value = textBoxClientSecret.Password },
            oAuthFlowObjectType = OAuthFlowObjectType.client_credentials
        };

        // The result becomes OAuthInfo.Token, and the label, visibility and list-changed steps
        // that follow all read it from there.
        var token = APITokenProviderWPF.GetOAuth2Token(this, OAuthInfo, false);

        OAuthInfo.Token = token;
        ShowAccessToken();
        SetTokenVisibility(OAuthInfo.Token);
        RaiseAuthListChanged();
    }

    private void ShowAccessToken()
    {
        if (InvokeRequired)
        {
            Dispatcher.Invoke(ShowAccessToken);
            return;
        }

        // The null check on AccessToken picks the empty string, so the label clears when no token
        // came back. The raw value is kept separately for copying.
        accessToken.Content = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
        _AccessToken = OAuthInfo.Token?.AccessToken?.Value;

        refreshToken.Content = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
        _RefreshToken = OAuthInfo.Token?.RefreshToken?.Value;

        expiresIn.Content = GetExpiryDate();
    }

    /// <summary>
    /// Any other flow or scheme type leaves the control unchanged. The passed object itself becomes
    /// OAuthInfo. Setting the text boxes raises their change handlers, which write the same values
    /// back into it.
    /// </summary>
    public void SetSecurity(OAuthTokenParam oAuth2Info)
    {
        if (oAuth2Info != null && oAuth2Info.oAuthFlowObjectType == OAuthFlowObjectType.client_credentials && oAuth2Info.ApiSecuritySchemeType == ApiSecuritySchemeType.OAuthClientCredentials)
        {
            OAuthInfo = oAuth2Info;

            textBoxAccessTokenUrl.Text = OAuthInfo.AccesTokenUrl;
            textBoxClientId.Text = OAuthInfo.ClientId;
            textBoxClientSecret.Password = OAuthInfo.ClientSecret.Value;

            accessToken.Content = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
            _AccessToken = OAuthInfo.Token?.AccessToken?.Value;

            refreshToken.Content = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
            _RefreshToken = OAuthInfo.Token?.RefreshToken?.Value;

            expiresIn.Content = GetExpiryDate();
            SetTokenVisibility(OAuthInfo.Token);
            OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.client_credentials;
        }
    }

    /// <summary>
    /// Both checks always run, so an empty URL and an empty client ID are flagged together. A URL
    /// fails if it is empty or not absolute, so a relative path is rejected.
    /// </summary>
    public override bool ApplyValidation()
    {
        if (InvokeRequired)
        {
            return Dispatcher.Invoke(() => ApplyValidation());
        }

        bool valid = true;

        if (string.IsNullOrEmpty(textBoxAccessTokenUrl.Text) || !Uri.IsWellFormedUriString(this.textBoxAccessTokenUrl.Text, UriKind.Absolute))
        {
            ErrorHandlerWPF.SetError(textBoxAccessTokenUrl, Localizable.Strings.InvalidTokenUrl, false, false);
            // The rejected text is still stored in OAuthInfo, which the change handler skips when
            // the text is empty.
            OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
            valid = false;
        }
        if (string.IsNullOrEmpty(this.textBoxClientId.Text))
        {
            ErrorHandlerWPF.SetError(textBoxClientId, Localizable.Strings.NullClientId, false, false);
            OAuthInfo.ClientId = textBoxClientId.Text;
            valid = false;
        }

        return valid;
    }

    private void SetLabelandTokens()
    {
        // Marshals only when none of the three labels can be reached from the calling thread.
        if (!this.labelAccessToken.Dispatcher.CheckAccess() && !this.labelExpiresIn.Dispatcher.CheckAccess() && !this.labelRefreshToken.Dispatcher.CheckAccess())
        {
            var del = new SetLabelandToken(SetLabelandTokens);
            Dispatcher.Invoke(del);
        }
        else
        {
            // Visibility follows the displayed content rather than the token object. Hidden keeps
            // the layout space, so the rows do not shift when tokens appear.
            var isAccessTokenExists = !string.IsNullOrEmpty(accessToken.Content?.ToString());
            labelAccessToken.Visibility = isAccessTokenExists ? Visibility.Visible : Visibility.Hidden;
            accessToken.Visibility = isAccessTokenExists ? Visibility.Visible : Visibility.Hidden;
            buttonCopy.Visibility = isAccessTokenExists ? Visibility.Visible : Visibility.Hidden;

            var isRefreshTokenExists = !string.IsNullOrEmpty(refreshToken.Content?.ToString());
            labelRefreshToken.Visibility = isRefreshTokenExists ? Visibility.Visible : Visibility.Hidden;
            refreshToken.Visibility = isRefreshTokenExists ? Visibility.Visible : Visibility.Hidden;
            buttonCopyRefreshToken.Visibility = isRefreshTokenExists ? Visibility.Visible : Visibility.Hidden;

            var isExpiresIn= !string.IsNullOrEmpty(expiresIn.Content?.ToString());
            labelExpiresIn.Visibility = isExpiresIn ? Visibility.Visible : Visibility.Hidden;
            expiresIn.Visibility = isExpiresIn ? Visibility.Visible : Visibility.Hidden;
        }
    }

    public void SetTokenVisibility(Token token)
    {
        // A null token leaves the current visibility as it is, so labels from an earlier token
        // stay shown.
        if (token == null)
        {
            return;
        }

        SetLabelandTokens();
    }
}
