/*
 * Edits an OAuthTokenParam for a bearer-token scheme in two modes, switched by radio buttons that
 * show one panel and set ProvideTokenManually. In basic mode a user name, password and token URL
 * are sent to APITokenProviderWPF to fetch a token, whose shortened value and expiry are then
 * shown. In manual mode the access token, refresh token, token URL, client ID and secret are typed
 * in directly. Field handlers copy each edit into BearerTokenParams. While SetSecurity fills the
 * fields, _ModifiedByRefresh makes every handler return at once.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls;

public partial class BearerTokenSecurityControlWPF : ApiSecurityBaseControlWPF
{
    /// <summary>
    /// True only while SetSecurity runs. It stops the TextChanged and Checked events fired by
    /// filling the fields from writing values back or switching modes.
    /// </summary>
    private bool _ModifiedByRefresh;

    public BearerTokenSecurityControlWPF(RestApiSecurity restApiSecurity)
        : this()
    {
        SchemeType = restApiSecurity.Type;

        // Name comes from the base control's SecurityName, so tokens fetched later keep the same
        // name.
        BearerTokenParams = new OAuthTokenParam()
        {
            Name = SecurityName,
            ApiSecuritySchemeType = SchemeType,
        };
    }

    public BearerTokenSecurityControlWPF()
    {
        InitializeComponent();

        buttonCopy.Content = new Image { Source = IconManager.GetImage(Images.Copy16_Image) };
        // Hidden until a token is shown; CheckVisible shows it again when the access-token label
        // has text.
        buttonCopy.Visibility = Visibility.Collapsed;
        // Checked and Unchecked share one handler, and the handler acts only when its own radio is
        // checked.
        radioBasic.Checked += radioBasic_CheckedChanged;
        radioBasic.Unchecked += radioBasic_CheckedChanged;

        radioManuall.Checked += radioManuall_CheckedChanged;
        radioManuall.Unchecked += radioManuall_CheckedChanged;

        textBoxPassword.PasswordChanged += TextBoxPassword_TextChanged;
        textBoxUserName.TextChanged += TextBoxUserName_TextChanged;
        textBoxTokenUrl.TextChanged += TextBoxTokenUrl_TextChanged;
        buttonRequestToken.Click += ButtonRequestToken_Click;
        txtToken.TextChanged += TxtToken_TextChanged;
        txtRefresh.TextChanged += TxtRefresh_TextChanged;
        txtTokenUrl.TextChanged += TxtTokenUrl_TextChanged;
        txtClientId.TextChanged += TxtClientId_TextChanged;
        txtSecret.TextChanged += TxtSecret_TextChanged;
        buttonCopy.Click += ButtonCopy_Click;

        buttonCopy.ToolTip = Strings.CopyAccessTokenToClipboard;
    }

    public OAuthTokenParam BearerTokenParams { get; set; }

    private void TextBoxTokenUrl_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Both this basic-mode box and the manual txtTokenUrl box write AccesTokenUrl, so the box
        // edited last decides the value.
        BearerTokenParams.AccesTokenUrl = textBoxTokenUrl.Text;
        if (!string.IsNullOrEmpty(textBoxTokenUrl.Text.Trim()))
        {
            ErrorHandlerWPF.ResetError(textBoxTokenUrl);
        }

        RaiseAuthListChanged();
    }

    private void TextBoxUserName_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        BearerTokenParams.Username = textBoxUserName.Text;
        if (!string.IsNullOrEmpty(textBoxUserName.Text.Trim()))
        {
            ErrorHandlerWPF.ResetError(textBoxUserName);
        }

        RaiseAuthListChanged();
    }

    private void TextBoxPassword_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Reads PasswordBox.Password, because a PasswordBox has no Text property.
        BearerTokenParams.Password.Value = textBoxPassword.Password;
        if (!string.IsNullOrEmpty(textBoxPassword.Password.Trim()))
        {
            ErrorHandlerWPF.ResetError(textBoxPassword);
        }

        RaiseAuthListChanged();
    }

    private void ButtonRequestToken_Click(object sender, EventArgs e)
    {
        if (!ApplyValidation())
        {
            return;
        }

        // Builds a new object from the basic fields only. Client ID, secret and any earlier token
        // on the old object are not carried over. The nested Password initializer sets Value on
        // the instance the constructor created rather than assigning a new one.
        BearerTokenParams = new()
        {
            Name = SecurityName,
            ApiSecuritySchemeType = SchemeType,
            AccesTokenUrl = textBoxTokenUrl.Text,
            Username = textBoxUserName.Text,
            Password =
            {
                Value = textBoxPassword.Password
            }
        };

        // The same user name is sent under both "user" and "username" as form fields.
        var tokenResponseData = new Dictionary<string, string>
        {
            { "user", BearerTokenParams.Username },
            { "username", BearerTokenParams.Username },
            { "password", BearerTokenParams.Password.Value }
        };

        var token = APITokenProviderWPF.GetBearerToken(tokenResponseData, BearerTokenParams.AccesTokenUrl);
        // A missing or blank access token only shows an error. The method carries on, so the
        // labels and the change notification still update.
        if (string.IsNullOrWhiteSpace(token?.AccessToken?.Value))
        {
            InfoBoxWPF.ShowError(Messages.InvalidCredentials.Text);
        }
        // A null response keeps the Token the new object already holds, while a non-null response
        // is stored even when its access token is empty.
        BearerTokenParams.Token = token ?? BearerTokenParams.Token;
        // Shortens the token only when it is at least 5 characters. For example, a 3-character
        // token leaves the label empty, and CheckVisible then hides the label and the copy button.
        accessToken.Content = !string.IsNullOrWhiteSpace(BearerTokenParams.Token?.AccessToken?.Value) && BearerTokenParams.Token?.AccessToken?.Value.Length >= 5 ? MinimizeTokenDisplay(BearerTokenParams.Token.AccessToken?.Value) : string.Empty;
        expiresIn.Content = GetExpiryDate();
        CheckVisible();
        RaiseAuthListChanged();
    }

    /// <summary>
    /// Visibility follows the label contents: empty text collapses the access-token label, the copy
    /// button and the expiry label.
    /// </summary>
    private void CheckVisible()
    {
        accessToken.Visibility = !string.IsNullOrEmpty(accessToken.Content.ToString()) ? Visibility.Visible : Visibility.Collapsed;
        buttonCopy.Visibility = !string.IsNullOrEmpty(accessToken.Content.ToString()) ? Visibility.Visible : Visibility.Collapsed;
        expiresIn.Content = GetExpiryDate();
        expiresIn.Visibility = !string.IsNullOrEmpty(expiresIn.Content.ToString()) ? Visibility.Visible : Visibility.Collapsed;
    }

    private void ButtonCopy_Click(object sender, EventArgs e)
    {
        if (BearerTokenParams.Token is not null)
            Clipboard.SetText(BearerTokenParams.Token.AccessToken?.Value);
    }

    /// <summary>
    /// Returns empty when there is no token or ExpiresIn equals DateTime.MinValue, which is taken
    /// as unset. Otherwise it returns the long date and long time in the current culture, joined by
    /// ", ".
    /// </summary>
    public override string GetExpiryDate()
    {
        return BearerTokenParams.Token is null || BearerTokenParams.Token?.ExpiresIn == DateTime.MinValue ? string.Empty : BearerTokenParams.Token.ExpiresIn.ToLongDateString() + ", " + BearerTokenParams.Token.ExpiresIn.ToLongTimeString();
    }

    private void TxtSecret_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Unlike the basic-mode handlers, the manual-mode handlers do not call
        // RaiseAuthListChanged.
        BearerTokenParams.ClientSecret.Value = txtSecret.Text;

        if (!string.IsNullOrEmpty(txtSecret.Text.Trim()))
        {
            ErrorHandlerWPF.ResetError(txtSecret);
        }
    }

    private void TxtClientId_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        BearerTokenParams.ClientId = txtClientId.Text;

        if (!string.IsNullOrEmpty(txtClientId.Text.Trim()))
        {
            ErrorHandlerWPF.ResetError(txtClientId);
        }
    }

    private void TxtTokenUrl_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        BearerTokenParams.AccesTokenUrl = txtTokenUrl.Text;

        if (!string.IsNullOrEmpty(txtTokenUrl.Text.Trim()))
        {
            ErrorHandlerWPF.ResetError(txtTokenUrl);
        }
    }

    private void TxtRefresh_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Creates the Token on first use, because manual entry may start from params that have
        // none.
        BearerTokenParams.Token ??= new Token();
        BearerTokenParams.Token.RefreshToken.Value = txtRefresh.Text;
        // The manual token URL can be edited only while a non-blank refresh token is present.
        txtTokenUrl.IsEnabled = !string.IsNullOrEmpty(txtRefresh.Text.Trim());
    }

    private void TxtToken_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        BearerTokenParams.Token ??= new Token();

        BearerTokenParams.Token.AccessToken.Value = txtToken.Text;

        // A non-blank token enables client ID and secret with the token box's own enabled state. A
        // blank token disables both.
        if (!string.IsNullOrEmpty(txtToken.Text.Trim()))
        {
            ErrorHandlerWPF.ResetError(txtToken);
            txtClientId.IsEnabled = txtToken.IsEnabled;
            txtSecret.IsEnabled = txtToken.IsEnabled;
        }
        else
        {
            txtClientId.IsEnabled = false;
            txtSecret.IsEnabled = false;
        }
    }

    public void SetSecurity(OAuthTokenParam bearerTokenParams)
    {
        // Raised first so that every field assignment below is ignored by the handlers. For null
        // params the ?. comparison yields null, which is not BearerToken, so the method returns
        // early and clears the flag.
        _ModifiedByRefresh = true;
        if (bearerTokenParams?.ApiSecuritySchemeType != ApiSecuritySchemeType.BearerToken)
        {
            _ModifiedByRefresh = false;
            return;
        }

        if (bearerTokenParams is not null)
        {
            // From here on, edits are written into the caller's object, not into a copy.
            BearerTokenParams = bearerTokenParams;
            if (bearerTokenParams.ProvideTokenManually)
            {
                txtToken.Text = BearerTokenParams.Token?.AccessToken?.Value;
                txtRefresh.Text = BearerTokenParams.Token?.RefreshToken?.Value;
                txtTokenUrl.Text = BearerTokenParams.AccesTokenUrl;
                txtClientId.Text = BearerTokenParams.ClientId;
                txtSecret.Text = BearerTokenParams.ClientSecret.Value;
                // Repeats the enabling rules of the TxtRefresh and TxtToken handlers, because
                // those handlers are suppressed during this load.
                txtTokenUrl.IsEnabled = !string.IsNullOrEmpty(txtRefresh.Text.Trim());

                if (!string.IsNullOrEmpty(txtToken.Text))
                {
                    txtClientId.IsEnabled = txtToken.IsEnabled;
                    txtSecret.IsEnabled = txtToken.IsEnabled;
                }
            }
            else
            {
                textBoxUserName.Text = BearerTokenParams.Username ?? string.Empty;
                textBoxPassword.Password = BearerTokenParams.Password.Value ?? string.Empty;
                textBoxTokenUrl.Text = BearerTokenParams.AccesTokenUrl ?? string.Empty;
                // Unlike the request path, this has no 5-character check before shortening the
                // stored token.
                accessToken.Content = BearerTokenParams.Token == null ? string.Empty : MinimizeTokenDisplay(BearerTokenParams.Token.AccessToken?.Value);
            }

            panelManuall.Visibility = bearerTokenParams.ProvideTokenManually ? Visibility.Visible : Visibility.Collapsed;
            panelBasic.Visibility = !bearerTokenParams.ProvideTokenManually ? Visibility.Visible : Visibility.Collapsed;
            if (bearerTokenParams.ProvideTokenManually)
            {
                // Setting IsChecked fires the radio handlers, but the flag makes them return,
                // which is why panel visibility is set directly above.
                radioManuall.IsChecked = true;
            }
            else
            {
                radioBasic.IsChecked = true;
            }

            if (!bearerTokenParams.ProvideTokenManually)
            {
                // Only basic mode has the token and expiry labels to update.
                CheckVisible();
            }
        }

        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// When called off the UI thread, it re-invokes itself synchronously through the Dispatcher.
    /// There CheckAccess is true, so ValidateFields runs on the thread that owns the controls.
    /// </summary>
    public override bool ApplyValidation()
    {
        return
          Dispatcher.CheckAccess()
                  ? ValidateFields()
                  : Dispatcher.Invoke(new Func<bool>(ApplyValidation));
    }

    private bool ValidateFields()
    {
        bool isValidated = true;

        // Basic validation runs only when params exist and ProvideTokenManually is false. Null
        // params fall through to manual validation.
        if (BearerTokenParams?.ProvideTokenManually == false)
        {
            isValidated = ValidateBasicTokenFields(isValidated);
        }
        else
        {
            isValidated = ValidateManualTokenFields(isValidated);
        }

        return isValidated;
    }

    /// <summary>
    /// Checks every field instead of stopping at the first failure, so all empty boxes get an error
    /// marker at once.
    /// </summary>
    private bool ValidateBasicTokenFields(bool isValidated)
    {
        if (string.IsNullOrEmpty(textBoxUserName.Text.Trim()))
        {
            ErrorHandlerWPF.SetError(textBoxUserName, Strings.NullUserName);
            isValidated = false;
        }

        if (string.IsNullOrEmpty(textBoxPassword.Password.Trim()))
        {
            ErrorHandlerWPF.SetError(textBoxPassword, Strings.NullPassword);
            isValidated = false;
        }

        // The URL must be absolute. For example, "/token" is rejected even though it is not empty.
        if (string.IsNullOrEmpty(textBoxTokenUrl.Text.Trim())
            || !Uri.IsWellFormedUriString(textBoxTokenUrl.Text, UriKind.Absolute))
        {
            ErrorHandlerWPF.SetError(textBoxTokenUrl, Strings.InvalidTokenUrl);
            isValidated = false;
        }

        return isValidated;
    }

    /// <summary>
    /// In manual mode only the access token is required. Refresh token, URL, client ID and secret
    /// may stay empty.
    /// </summary>
    private bool ValidateManualTokenFields(bool isValidated)
    {
        if (string.IsNullOrEmpty(txtToken.Text.Trim()))
        {
            ErrorHandlerWPF.SetError(txtToken, Strings.TokenIsNotProvided);
            isValidated = false;
        }

        return isValidated;
    }

    private void radioManuall_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (radioManuall.IsChecked == true)
        {
            panelBasic.Visibility = Visibility.Collapsed;
            panelManuall.Visibility = Visibility.Visible;
            BearerTokenParams.ProvideTokenManually = true;
        }
    }

    private void radioBasic_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (radioBasic.IsChecked == true)
        {
            panelBasic.Visibility = Visibility.Visible;
            panelManuall.Visibility = Visibility.Collapsed;
            BearerTokenParams.ProvideTokenManually = false;
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        radioManuall.Content = Selmerel.Localization.Localizable.Controls.FormProvideTokenManually_GroupText;
        radioBasic.Content = Selmerel.Localization.Localizable.Controls.Basic_Text;
        lblToken.Content = Selmerel.Localization.Localizable.Controls.OauthV1CredentialEditor_label2_Text;
        // The basic and manual token-URL labels share one string.
        labelTokenUrl.Content = lblTokenUrl.Content = Selmerel.Localization.Localizable.Controls.OauthV2CrednetialEditor_label5_Text;
        lblRefresh.Content = Selmerel.Localization.Localizable.Controls.OauthV2CrednetialEditor_label4_Text;
        labelUserName.Content = Selmerel.Localization.Localizable.Controls.Username;
        labelPassword.Content = Selmerel.Localization.Localizable.Controls.Password;
        labelAccessToken.Content = Selmerel.Localization.Localizable.Controls.AccessToken;
        labelExpiresIn.Content = Selmerel.Localization.Localizable.Controls.ExpiresOn;
        label1.Content = Selmerel.Localization.Localizable.Controls.ClientID;
        lblSecret.Content = Selmerel.Localization.Localizable.Controls.ClientSecret;
        buttonRequestToken.Content = Selmerel.Localization.Localizable.Controls.RequestToken;
    }
}
