/*
 * Shows a settings panel for the OAuth 2 implicit flow: the user enters an authorization URL and
 * client id, requests a token, and sees the resulting access token, refresh token and expiry. The
 * text boxes write into the shared OAuthInfo parameters as the user types. The request-token click
 * validates them, builds a fresh parameter object and asks APITokenProviderWPF for a token. Tokens
 * arrive either from that call or from the login form's close event, and SetSecurity restores a
 * saved state. Each path refreshes the same labels, the full token fields behind the copy buttons,
 * and the row visibility.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls;

public partial class OAuthImplicitSecurityControlWPF : ApiSecurityBaseControlWPF
{
    /// <summary>
    /// Full refresh token value; the label shows only a shortened form, so the copy button reads
    /// this field instead.
    /// </summary>
    private string _RefreshToken;

    /// <summary>
    /// Chains to the parameterless constructor first, so OAuthInfo already exists and the
    /// TextChanged handlers are wired; setting the URL box therefore also copies a non-empty URL
    /// into OAuthInfo.AuthUrl.
    /// </summary>
    public OAuthImplicitSecurityControlWPF(OAuthFlowObject oAuthFlow, RestApiSecurity restApiSecurity) : this()
    {
        textBoxAuthUrl.Text = oAuthFlow.AuthorizationUrl ?? string.Empty;
        SchemeType = restApiSecurity.Type;
        OAuthInfo.ApiSecuritySchemeType = SchemeType;
        OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.Implicit;
    }

    public OAuthImplicitSecurityControlWPF()
    {
        InitializeComponent();
        // Both copy buttons show the same copy icon instead of text.
        buttonCopyAccessToken.Content = new Image
        {
            Source = IconManager.GetImage(Localizable.Images.Copy16_Image)
        };
        buttonCopyRefreshToken.Content = new Image
        {
            Source = IconManager.GetImage(Localizable.Images.Copy16_Image)
        };

        //Registering Request Token event handler
        buttonRequestToken.Click += ButtonRequestToken_Click;

        //Registering text change event handlers
        textBoxAuthUrl.TextChanged += TextBoxAuthUrl_TextChanged;
        textBoxClientId.TextChanged += TextBoxClientId_TextChanged;

        btnAdditional.Click += BtnAdditional_Click;

        //Registering copy button click event handlers
        buttonCopyAccessToken.Click += ButtonCopy_Click;
        buttonCopyRefreshToken.Click += CopyRefreshButton_Click;
        btnAdditional.Content = Localizable.Controls.FormAdditionalParameter_ButtonText;

        // Starts with empty parameters, which the other constructor and SetSecurity may fill or
        // replace.
        OAuthInfo = new OAuthTokenParam();

        buttonCopyAccessToken.ToolTip = Localizable.Strings.CopyAccessTokenToClipboard;
        buttonCopyRefreshToken.ToolTip = Localizable.Strings.CopyRefreshTokenToClipboard;
    }

    /// <summary>
    /// Full access token value used by the copy button, kept alongside the shortened label text.
    /// </summary>
    private string _AccessToken { get; set; }

    /// <summary>
    /// Does nothing while no refresh token has been received, so the clipboard is left untouched.
    /// </summary>
    private void CopyRefreshButton_Click(object sender, EventArgs e)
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

    /// <summary>
    /// Only non-empty text clears the error and is stored, so emptying the box keeps the last
    /// client id in OAuthInfo until validation runs.
    /// </summary>
    private void TextBoxClientId_TextChanged(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(textBoxClientId.Text))
        {
            ErrorHandlerWPF.SetError(textBoxClientId, string.Empty);
            OAuthInfo.ClientId = textBoxClientId.Text;
        }
    }

    /// <summary>
    /// Same rule as the client id box: an emptied URL box leaves the previous AuthUrl in place.
    /// </summary>
    private void TextBoxAuthUrl_TextChanged(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(textBoxAuthUrl.Text))
        {
            ErrorHandlerWPF.SetError(textBoxAuthUrl, string.Empty);
            OAuthInfo.AuthUrl = textBoxAuthUrl.Text;
        }
    }

    /// <summary>
    /// Requests a token only when validation passes. The display is updated only when a non-empty
    /// access token comes back, but the auth-list change is raised either way.
    /// </summary>
    private void ButtonRequestToken_Click(object sender, EventArgs e)
    {
        if (!ApplyValidation())
        {
            return;
        }

        // These values are read from the current OAuthInfo before it is replaced, so settings made
        // outside these two text boxes carry over into the new object.
        var resource = OAuthInfo.Resource;
        var scope = OAuthInfo.Scope;
        var state = OAuthInfo.State;
        var ignoreCertificateErrors = OAuthInfo.IgnoreCertificateErrors;
        var callbackUrl = OAuthInfo.CallbackUrl;
        // An unset or empty response type falls back to "token", the implicit-flow value.
        var responseType = string.IsNullOrEmpty(OAuthInfo.ResponseType) ? "token" : OAuthInfo.ResponseType;

        OAuthInfo = new OAuthTokenParam
        {
            AuthUrl = textBoxAuthUrl.Text,
            ApiSecuritySchemeType = SchemeType,
            Name = SecurityName,
            ClientId = textBoxClientId.Text,
            Resource = resource,
            Scope = scope,
            State = state,
            IgnoreCertificateErrors = ignoreCertificateErrors,
            CallbackUrl = callbackUrl ?? "http://localhost:8050/",
            oAuthFlowObjectType = OAuthFlowObjectType.Implicit,
            ResponseType = responseType,
            OAuth2AdditionalParams = OAuthInfo.OAuth2AdditionalParams,
        };

        // The result is stored even when it is null or empty; the check below then decides whether
        // the display changes.
        var token = APITokenProviderWPF.GetOAuth2Token(this, OAuthInfo, false);

        OAuthInfo.Token = token;

        if (!string.IsNullOrEmpty(OAuthInfo.Token?.AccessToken?.Value))
        {
            SetTokenVisibility(OAuthInfo.Token);

            accessToken.Content = OAuthInfo.Token?.AccessToken != null
                ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value)
                : string.Empty;

            _AccessToken = OAuthInfo.Token?.AccessToken?.Value;

            refreshToken.Content = OAuthInfo.Token?.RefreshToken != null
                ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value)
                : string.Empty;

            _RefreshToken = OAuthInfo.Token?.RefreshToken?.Value;

            expiresIn.Content = GetExpiryDate();
        }


        RaiseAuthListChanged();
    }


    /// <summary>
    /// Accepts only parameters for the OAuth 2 scheme with the implicit flow; null or any other
    /// flow is ignored and the control keeps its state.
    /// </summary>
    public void SetSecurity(OAuthTokenParam oAuth2Info)
    {
        if (oAuth2Info != null && oAuth2Info.oAuthFlowObjectType == OAuthFlowObjectType.Implicit &&
            oAuth2Info.ApiSecuritySchemeType == ApiSecuritySchemeType.OAuth2)
        {
            OAuthInfo = oAuth2Info;
            OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.Implicit;

            // Setting the boxes fires their TextChanged handlers, which write the same non-empty
            // values back into OAuthInfo.
            textBoxAuthUrl.Text = OAuthInfo.AuthUrl;
            textBoxClientId.Text = OAuthInfo.ClientId;

            SetTokenVisibility(OAuthInfo.Token);
            // A null token leaves the visibility untouched and makes both token fields null, which
            // disables copying.
            accessToken.Content = OAuthInfo.Token?.AccessToken != null
                ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value)
                : string.Empty;
            _AccessToken = OAuthInfo.Token?.AccessToken?.Value;

            refreshToken.Content = OAuthInfo.Token?.RefreshToken != null
                ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value)
                : string.Empty;
            _RefreshToken = OAuthInfo.Token?.RefreshToken?.Value;

            expiresIn.Content = GetExpiryDate();
        }
    }
    
    /// <summary>
    /// Builds the token from the closed login form's response. A sender that is not an
    /// OAuth2LoginFormWPF fails at the cast, and the catch leaves OAuthInfo and the display
    /// unchanged.
    /// </summary>
    public override void AuthFormClosed(object sender, EventArgs eventArgs)
    {
        try
        {
            var authFormWPF = (OAuth2LoginFormWPF)sender;

            var token = new Token
            {
                AccessToken =
                {
                    Value = authFormWPF.Response.AccessToken
                },
                RefreshToken =
                {
                    Value = authFormWPF.Response.RefreshToken
                }
            };

            // Copies both token parts into a new Token that also carries the expiry from the
            // response.
            OAuthInfo.Token = new Token
            {
                AccessToken = token.AccessToken,
                RefreshToken = token.RefreshToken,
                ExpiresIn = authFormWPF.Response.ExpiresIn
            };

            if (!string.IsNullOrEmpty(OAuthInfo.Token?.AccessToken?.Value))
            {
                SetTokenVisibility(OAuthInfo.Token);
                accessToken.Content = OAuthInfo.Token?.AccessToken != null
                    ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value)
                    : string.Empty;

                _AccessToken = OAuthInfo.Token?.AccessToken?.Value;

                refreshToken.Content = OAuthInfo.Token?.RefreshToken != null
                    ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value)
                    : string.Empty;

                _RefreshToken = OAuthInfo.Token?.RefreshToken?.Value;

                expiresIn.Content = GetExpiryDate();
            }
        }
        catch (Exception)
        {
            // ignored
        }
    }
    
    /// <summary>
    /// Runs both checks without stopping at the first, so both error marks can appear together. A
    /// URL such as "example.com" fails because it must be absolute. Invalid text is still written
    /// into OAuthInfo.
    /// </summary>
    public override bool ApplyValidation()
    {
        var isValidToApplySecurity = true;
    
        if (string.IsNullOrEmpty(textBoxAuthUrl.Text) || !Uri.IsWellFormedUriString(textBoxAuthUrl.Text, UriKind.Absolute))
        {
            ErrorHandlerWPF.SetError(textBoxAuthUrl, Localizable.Strings.InvalidAuthUrl, false, false);
            OAuthInfo.AuthUrl = textBoxAuthUrl.Text;
            isValidToApplySecurity = false;
        }
    
        if (string.IsNullOrEmpty(textBoxClientId.Text))
        {
            ErrorHandlerWPF.SetError(textBoxClientId, Localizable.Strings.NullClientId, false, false);
            OAuthInfo.ClientId = textBoxClientId.Text;
            isValidToApplySecurity = false;
        }
        
        return isValidToApplySecurity;
    }

    /// <summary>
    /// Shows each row (label, value, copy button) only when its token part has a value. A null
    /// token changes nothing, so earlier rows stay as they were.
    /// </summary>
    public void SetTokenVisibility(Token token)
    {
        if (token == null)
        {
            return;
        }

        var tokenHasAccessTokenValue = !string.IsNullOrEmpty(token.AccessToken?.Value);

        labelAccessToken.Visibility = tokenHasAccessTokenValue ? Visibility.Visible : Visibility.Collapsed;
        accessToken.Visibility = tokenHasAccessTokenValue ? Visibility.Visible : Visibility.Collapsed;
        buttonCopyAccessToken.Visibility = tokenHasAccessTokenValue ? Visibility.Visible : Visibility.Collapsed;

        var tokenHasRefreshTokenValue = !string.IsNullOrEmpty(token.RefreshToken?.Value);

        labelRefreshToken.Visibility = tokenHasRefreshTokenValue ? Visibility.Visible : Visibility.Collapsed;
        refreshToken.Visibility = tokenHasRefreshTokenValue ? Visibility.Visible : Visibility.Collapsed;
        buttonCopyRefreshToken.Visibility = tokenHasRefreshTokenValue ? Visibility.Visible : Visibility.Collapsed;

        // An ExpiresIn equal to DateTime.MinValue, the value an unset date holds, hides the expiry
        // row.
        var tokenHasExpiresInValue = !string.IsNullOrEmpty(token.ExpiresIn.ToLongDateString()) &&
                                     token?.ExpiresIn != DateTime.MinValue;

        labelExpiresIn.Visibility = tokenHasExpiresInValue ? Visibility.Visible : Visibility.Collapsed;
        expiresIn.Visibility = tokenHasExpiresInValue ? Visibility.Visible : Visibility.Collapsed;
    }
}
