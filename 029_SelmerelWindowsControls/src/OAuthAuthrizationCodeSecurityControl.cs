/*
 * A Windows Forms control for the OAuth2 authorization-code flow. It gathers the authorization
 * URL, token URL, client id and secret, and mirrors them into the shared OAuthInfo through
 * TextChanged handlers. Request Token validates the fields, rebuilds OAuthInfo and passes it with
 * this control to APITokenProvider.GetOAuth2Token. AuthFormClosed receives the closed
 * OAuth2LoginForm, exchanges its code for a token, stores the token on OAuthInfo and shows
 * shortened token text. SetSecurity restores a saved setup, and each token row is visible only
 * while its value label has text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class OAuthAuthrizationCodeSecurityControl : ApiSecurityBaseControl
    {
        /// <summary>
        /// Lets SetLabelandTokens pass itself to Invoke when called off the UI thread.
        /// </summary>
        private delegate void SetLabelandToken();

        /// <summary>
        /// Chaining to the parameterless constructor creates OAuthInfo and wires the handlers
        /// first, so the Text assignments below fire TextChanged and copy any non-empty URL into
        /// OAuthInfo; null URLs become empty boxes.
        /// </summary>
        public OAuthAuthrizationCodeSecurityControl(OAuthFlowObject oAuthFlow, RestApiSecurity restApiSecurity)
            : this()
        {
            textBoxAuthUrl.Text = oAuthFlow.AuthorizationUrl ?? string.Empty;
            textBoxAccessTokenUrl.Text = oAuthFlow.TokenUrl ?? string.Empty;
            SchemeType = restApiSecurity.Type;
            OAuthInfo.ApiSecuritySchemeType = SchemeType;
            OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.authorization_code;
        }

        /// <summary>
        /// Full access token, kept apart from the shortened label text so Copy puts the whole value
        /// on the clipboard; null when no token is held or after a failed exchange.
        /// </summary>
        private string _AccessToken { get; set; }
        public OAuthAuthrizationCodeSecurityControl()
        {
            InitializeComponent();
            buttonCopy.Image = Localizable.Images.Copy16_Image;
            buttonRequestToken.Click += ButtonRequestToken_Click;
            textBoxAuthUrl.TextChanged += TextBoxAuthUrl_TextChanged;
            textBoxAccessTokenUrl.TextChanged += TextBoxAccessTokenUrl_TextChanged;
            textBoxClientId.TextChanged += TextBoxClientId_TextChanged;
            textBoxClientSecret.TextChanged += TextBoxClientSecret_TextChanged;
            btnAdditional.Click += BtnAdditional_Click;
            buttonCopy.Click += ButtonCopy_Click;

            btnAdditional.Text = Localizable.Controls.FormAdditionalParameter_ButtonText;

            // Every TextChanged handler writes into OAuthInfo, so it must exist before any box
            // text changes.
            OAuthInfo = new OAuthTokenParam();
            toolTipManager.SetToolTip(buttonCopy, Localizable.Strings.CopyAccessTokenToClipboard);
        }

        private void ButtonCopy_Click(object sender, EventArgs e)
        {
            // With no token held, the clipboard is left untouched.
            if (!string.IsNullOrEmpty(_AccessToken))
            {
                Clipboard.SetText(_AccessToken);
            }
        }

        private void TextBoxClientSecret_TextChanged(object sender, EventArgs e)
        {
            // Unlike the other fields, the secret is copied even when empty, so clearing the box
            // clears the stored secret.
            OAuthInfo.ClientSecret.Value = textBoxClientSecret.Text;
        }

        private void TextBoxClientId_TextChanged(object sender, EventArgs e)
        {
            // Empty text neither clears the error nor updates OAuthInfo, so the last non-empty id
            // stays stored; typing "abc" then deleting it leaves ClientId "abc".
            if (!string.IsNullOrEmpty(textBoxClientId.Text))
            {
                errorProvider1.SetError(textBoxClientId, string.Empty);
                OAuthInfo.ClientId = textBoxClientId.Text;
            }
        }

        private void TextBoxAccessTokenUrl_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxAccessTokenUrl.Text))
            {
                errorProvider1.SetError(textBoxAccessTokenUrl, string.Empty);
                OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
            }
        }

        private void TextBoxAuthUrl_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxAuthUrl.Text))
            {
                errorProvider1.SetError(textBoxAuthUrl, string.Empty);
                OAuthInfo.AuthUrl = textBoxAuthUrl.Text;
            }
        }

        private void ButtonRequestToken_Click(object sender, EventArgs e)
        {
            if (ApplyValidtion())
            {

                // Resource, scope, state, certificate handling and callback have no box on this
                // control, so they are carried over before OAuthInfo is replaced; any other field
                // starts from a fresh OAuthTokenParam.
                var resource = OAuthInfo.Resource;
                var scopes = OAuthInfo.Scope;
                var state = OAuthInfo.State;
                var ignoreCertifcation = OAuthInfo.IgnoreCertificateErrors;
                var callbackUrl = OAuthInfo.CallbackUrl;
                // A missing callback falls back to a local address on port 8050, and ResponseType
                // "code" marks the authorization-code request.
                OAuthInfo = new OAuthTokenParam
                {
                    Name = SecurityName,
                    ApiSecuritySchemeType = SchemeType,
                    AuthUrl = textBoxAuthUrl.Text,
                    AccesTokenUrl = textBoxAccessTokenUrl.Text,
                    ClientId = textBoxClientId.Text,
                    Resource = resource,
                    Scope = scopes,
                    State = state,
                    IgnoreCertificateErrors = ignoreCertifcation,
                    CallbackUrl = callbackUrl ?? "http://localhost:8050/",
                    oAuthFlowObjectType = OAuthFlowObjectType.authorization_code,
                    ResponseType = "code"

                };
                // The secret is set after construction through its Value rather than in the
                // initializer.
                OAuthInfo.ClientSecret.Value = textBoxClientSecret.Text;

                // No token is stored here; the token arrives later through AuthFormClosed.
                APITokenProvider.GetOAuth2Token(this, OAuthInfo);
                RaiseAuthListChanged();
            }
        }

        /// <summary>
        /// Any exception here, from the cast, the exchange or the display, is shown to the user,
        /// and the token labels and the copied token are cleared.
        /// </summary>
        public override void AuthFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                var info = new OAuthTokenParam();
                info = OAuthInfo;
                var form = sender as OAuth2LoginForm;

                var token = APITokenProvider.AuthenticateByAuthCode(info, form.Code);
                OAuthInfo.Token = token;

                // The label shows the shortened form from MinimizeTokenDisplay, while the next
                // line keeps the full value for copying.
                accessToken.Text = info.Token?.AccessToken != null ? MinimizeTokenDisplay(info.Token?.AccessToken?.Value) : string.Empty;
                _AccessToken = info.Token?.AccessToken?.Value;
                refreshToken.Text = info.Token?.RefreshToken != null ? MinimizeTokenDisplay(info.Token?.RefreshToken?.Value) : string.Empty;
                expiresIn.Text = GetExpiryDate();
                SetTokenVisibility(info.Token);
                RaiseAuthListChanged();
            }
            catch (Exception ex)
            {
                // Emptying all three value labels makes SetLabelandTokens hide every token row and
                // the copy button.
                _AccessToken = null;
                accessToken.Text = string.Empty;
                refreshToken.Text = string.Empty;
                expiresIn.Text = string.Empty;
                SetLabelandTokens();
                MessageBox.Show(this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void SetSecurity(OAuthTokenParam oAuth2Info)
        {
            if (oAuth2Info == null) return;
            if (oAuth2Info is null)
            {
                return;
            }

            // Only an authorization-code flow on an OAuth2 scheme is loaded; anything else leaves
            // the control as it was.
            if (oAuth2Info.oAuthFlowObjectType == OAuthFlowObjectType.authorization_code && oAuth2Info.ApiSecuritySchemeType == ApiSecuritySchemeType.OAuth2)
            {
                OAuthInfo = oAuth2Info;
                OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.authorization_code;

                // Each assignment fires its TextChanged handler, which writes the value back into
                // the same OAuthInfo; an empty value leaves its error icon in place.
                textBoxAccessTokenUrl.Text = OAuthInfo.AccesTokenUrl;
                textBoxClientId.Text = OAuthInfo.ClientId;
                textBoxClientSecret.Text = OAuthInfo.ClientSecret.Value;
                textBoxAuthUrl.Text = OAuthInfo.AuthUrl;

                // Without a saved token the labels keep whatever they showed before.
                if (OAuthInfo.Token != null)
                {
                    accessToken.Text = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
                    _AccessToken = OAuthInfo.Token?.AccessToken?.Value;
                    refreshToken.Text = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
                    expiresIn.Text = GetExpiryDate();

                    SetTokenVisibility(OAuthInfo.Token);
                }
            }
        }

        /// <summary>
        /// All three fields are checked without stopping early, so each bad one gets its own error
        /// icon; an empty token URL plus an empty client id gives two errors and false. The raw
        /// text is still stored in OAuthInfo, and the client secret is not required.
        /// </summary>
        public bool ApplyValidtion()
        {
            var result = true;
            if (string.IsNullOrEmpty(textBoxAccessTokenUrl.Text) || !IsUrlFormatValid(textBoxAccessTokenUrl.Text))
            {
                errorProvider1.SetError(textBoxAccessTokenUrl, "Please enter a valid token URL.");
                OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
                result = false;
            }
            if (string.IsNullOrEmpty(textBoxAuthUrl.Text) || !IsUrlFormatValid(textBoxAuthUrl.Text))
            {
                errorProvider1.SetError(textBoxAuthUrl, "Please enter a valid Authentication URL.");
                OAuthInfo.AuthUrl = textBoxAuthUrl.Text;
                result = false;
            }
            if (string.IsNullOrEmpty(textBoxClientId.Text))
            {
                errorProvider1.SetError(textBoxClientId, "Please enter client id.");
                OAuthInfo.ClientId = textBoxClientId.Text;
                result = false;
            }

            return result;
        }

        private void SetLabelandTokens()
        {
            // When called off the UI thread it re-enters itself through Invoke, and the else
            // branch then runs on the UI thread.
            if (labelAccessToken.InvokeRequired && labelExpiresIn.InvokeRequired && labelRefreshToken.InvokeRequired)
            {
                var d = new SetLabelandToken(SetLabelandTokens);
                this.Invoke(d);
            }
            else
            {
                // Each row, label and value together, is shown exactly when its value text is
                // non-empty, and the copy button follows the access token row.
                if (!string.IsNullOrEmpty(accessToken.Text))
                {
                    labelAccessToken.Visible = true;
                    accessToken.Visible = true;
                    buttonCopy.Visible = true;
                }
                else
                {
                    labelAccessToken.Visible = false;
                    accessToken.Visible = false;
                    buttonCopy.Visible = false;
                }

                if (!string.IsNullOrEmpty(refreshToken.Text))
                {
                    labelRefreshToken.Visible = true;
                    refreshToken.Visible = true;
                }
                else
                {
                    labelRefreshToken.Visible = false;
                    refreshToken.Visible = false;
                }

                if (!string.IsNullOrEmpty(expiresIn.Text))
                {
                    labelExpiresIn.Visible = true;
                    expiresIn.Visible = true;
                }
                else
                {
                    labelExpiresIn.Visible = false;
                    expiresIn.Visible = false;
                }
            }
        }

        public void SetTokenVisibility(Token token)
        {
            // A token whose access token, refresh token, type and state are all null counts as
            // empty and changes nothing.
            if (token == null || IsTokenNull(token)) return;

            // Each check calls the same SetLabelandTokens, which sets all rows at once, so a
            // repeated call gives the same result.
            if (!string.IsNullOrEmpty(token.AccessToken?.Value))
            {
                SetLabelandTokens();
            }

            if (!string.IsNullOrEmpty(token.RefreshToken?.Value))
            {
                SetLabelandTokens();
            }

            if (!string.IsNullOrEmpty(token.ExpiresIn.ToLongDateString()))
            {
                SetLabelandTokens();
            }
        }

        /// <summary>
        /// ExpiresIn is not considered, so a token with only an expiry still counts as empty.
        /// </summary>
        private bool IsTokenNull(Token token)
        {
            return token.AccessToken == null && token.RefreshToken == null && token.TokenType == null &&
                   token.State == null;
        }

        private bool IsUrlFormatValid(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uriResult)
                   && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }
    }
}
