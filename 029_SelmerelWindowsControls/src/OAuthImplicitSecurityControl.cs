/*
 * A WinForms panel for the OAuth2 implicit flow: it collects an authorization URL and client ID,
 * requests a token, and shows the access token, refresh token and expiry. As the user types, the
 * text boxes write into the shared OAuthInfo object. The Request Token button validates the
 * fields, rebuilds OAuthInfo and asks APITokenProvider for a token. A token can also arrive
 * through SetSecurity, when saved settings are loaded, or through AuthFormClosed, when a login
 * form closes. All three paths fill the same labels, keep the full access token for copying and
 * reveal the token rows through SetTokenVisibility.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    public class OAuthImplicitSecurityControl : ApiSecurityBaseControl
    {
        private IContainer components;
        private Label labelAuthUrl;
        private Label labelClientId;
        private TextBox textBoxAuthUrl;
        private TextBox textBoxClientId;
        private Button buttonRequestToken;
        private Label expiresIn;
        private Label labelExpiresIn;
        private Label refreshToken;
        private Label labelRefreshToken;
        private Label accessToken;
        private Label labelAccessToken;
        private ErrorProvider errorProvider1;
        private Button btnAdditional;
        private BitmapButton buttonCopy;
        private ToolTip toolTipManager;

        /// <summary>
        /// Chaining to the parameterless constructor creates OAuthInfo and wires the handlers
        /// first. So setting textBoxAuthUrl here also fires TextBoxAuthUrl_TextChanged, which
        /// copies a non-empty URL into OAuthInfo.AuthUrl.
        /// </summary>
        public OAuthImplicitSecurityControl(OAuthFlowObject oAuthFlow, RestApiSecurity restApiSecurity)
            : this()
        {
            textBoxAuthUrl.Text = oAuthFlow.AuthorizationUrl ?? string.Empty;

            SchemeType = restApiSecurity.Type;

            OAuthInfo.ApiSecuritySchemeType = SchemeType;
            OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.Implicit;
        }

        /// <summary>
        /// Holds the untruncated access token. The label shows only the MinimizeTokenDisplay form,
        /// so the copy button reads from here.
        /// </summary>
        private string _AccessToken { get; set; }

        public OAuthImplicitSecurityControl()
        {
            InitializeComponent();
            buttonCopy.Image = Localizable.Images.Copy16_Image;

            buttonRequestToken.Click += ButtonRequestToken_Click;
            textBoxAuthUrl.TextChanged += TextBoxAuthUrl_TextChanged;
            textBoxClientId.TextChanged += TextBoxClientId_TextChanged;
            btnAdditional.Click += BtnAdditional_Click;
            buttonCopy.Click += ButtonCopy_Click;

            btnAdditional.Text = Localizable.Controls.FormAdditionalParameter_ButtonText;

            // Must exist before any text box changes, because the TextChanged handlers and the
            // other constructor write straight into it.
            OAuthInfo = new OAuthTokenParam();

            toolTipManager.SetToolTip(buttonCopy, Localizable.Strings.CopyAccessTokenToClipboard);
        }

        private void ButtonCopy_Click(object sender, EventArgs e)
        {
            // Before any token has been received this field is null, so clicking copy does
            // nothing.
            if (!string.IsNullOrEmpty(_AccessToken))
            {
                Clipboard.SetText(_AccessToken);
            }
        }

        private void TextBoxClientId_TextChanged(object sender, EventArgs e)
        {
            // Clearing the box leaves the old ClientId in OAuthInfo. Only ApplyValidation writes
            // the empty text back.
            if (!string.IsNullOrEmpty(textBoxClientId.Text))
            {
                errorProvider1.SetError(textBoxClientId, string.Empty);
                OAuthInfo.ClientId = textBoxClientId.Text;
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
            if (!ApplyValidation()) return;

            // These five settings are read before OAuthInfo is replaced so that the new object
            // keeps them. Every other field, including any earlier token, is dropped.
            var resource = OAuthInfo.Resource;
            var scope = OAuthInfo.Scope;
            var state = OAuthInfo.State;
            var ignore = OAuthInfo.IgnoreCertificateErrors;
            var callback = OAuthInfo.CallbackUrl;

            // ResponseType "token" is the OAuth2 implicit grant's response type. A null callback
            // falls back to the localhost URL.
            OAuthInfo = new OAuthTokenParam
            {
                AuthUrl = textBoxAuthUrl.Text,
                ApiSecuritySchemeType = SchemeType,
                Name = SecurityName,
                ClientId = textBoxClientId.Text,
                Resource = resource,
                Scope = scope,
                State = state,
                IgnoreCertificateErrors = ignore,
                CallbackUrl = callback ?? "http://localhost:8050/",
                oAuthFlowObjectType = OAuthFlowObjectType.Implicit,
                ResponseType = "token"
            };

            var token = APITokenProvider.GetOAuth2Token(this, OAuthInfo);
            OAuthInfo.Token = token;

            // If the provider returns no access token, the labels keep their earlier text, but
            // RaiseAuthListChanged is still raised.
            if (!string.IsNullOrEmpty(OAuthInfo.Token?.AccessToken?.Value))
            {
                SetTokenVisibility(OAuthInfo.Token);
                accessToken.Text = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
                _AccessToken = OAuthInfo.Token?.AccessToken?.Value;
                refreshToken.Text = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
                expiresIn.Text = GetExpiryDate();
            }

            RaiseAuthListChanged();
        }

        /// <summary>
        /// Ignores null input and any flow or scheme other than implicit OAuth2. It adopts the
        /// passed object itself. Setting the text boxes re-fires the TextChanged handlers, which
        /// write the same values back.
        /// </summary>
        public void SetSecurity(OAuthTokenParam oAuth2Info)
        {
            if (oAuth2Info != null && oAuth2Info.oAuthFlowObjectType == OAuthFlowObjectType.Implicit
                && oAuth2Info.ApiSecuritySchemeType == ApiSecuritySchemeType.OAuth2)
            {
                OAuthInfo = oAuth2Info;
                OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.Implicit;
                textBoxAuthUrl.Text = OAuthInfo.AuthUrl;
                textBoxClientId.Text = OAuthInfo.ClientId;
                // With a null token, nothing is revealed and the labels get empty strings. Rows
                // revealed earlier stay visible, because SetTokenVisibility never hides anything.
                SetTokenVisibility(OAuthInfo.Token);
                accessToken.Text = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
                _AccessToken = OAuthInfo.Token?.AccessToken?.Value;
                refreshToken.Text = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
                expiresIn.Text = GetExpiryDate();
            }
        }

        /// <summary>
        /// Any failure is swallowed and the previous display is left as it was. That includes a
        /// sender that is not an OAuth2LoginForm, or a new Token whose AccessToken or RefreshToken
        /// is null.
        /// </summary>
        public override void AuthFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                var form = (OAuth2LoginForm)sender;
                var token = new Token();
                token.AccessToken.Value = form.AccessToken;
                token.RefreshToken.Value = form.RefreshToken;
                OAuthInfo.Token = new Token
                {
                    AccessToken = token.AccessToken,
                    RefreshToken = token.RefreshToken,
                    ExpiresIn = form.ExpiresIn
                };
                if (!string.IsNullOrEmpty(OAuthInfo.Token?.AccessToken?.Value))
                {
                    SetTokenVisibility(OAuthInfo.Token);
                    accessToken.Text = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
                    _AccessToken = OAuthInfo.Token?.AccessToken?.Value;
                    refreshToken.Text = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
                    expiresIn.Text = GetExpiryDate();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-runs itself on the UI thread through Invoke and
        /// unboxes the bool result.
        /// </summary>
        public override bool ApplyValidation()
        {
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<bool>(ApplyValidation));
            }

            var valid = true;
            // Both fields are checked without returning early, so both error icons can show at
            // once.
            if (string.IsNullOrEmpty(textBoxAuthUrl.Text))
            {
                errorProvider1.SetError(textBoxAuthUrl, "Please enter Authentication URL.");
                // The TextChanged handlers skip empty text, so the empty value is pushed into
                // OAuthInfo here.
                OAuthInfo.AuthUrl = textBoxAuthUrl.Text;
                valid = false;
            }


            if (string.IsNullOrEmpty(textBoxClientId.Text))
            {
                errorProvider1.SetError(textBoxClientId, "Please enter Client Id.");
                OAuthInfo.ClientId = textBoxClientId.Text;
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Only ever makes controls visible. For example, a token with an access token but an empty
        /// refresh token reveals the access row and the copy button and leaves the refresh row as
        /// it was.
        /// </summary>
        public void SetTokenVisibility(Token token)
        {
            if (token != null)
            {
                if (!string.IsNullOrEmpty(token.AccessToken?.Value))
                {
                    labelAccessToken.Visible = true;
                    accessToken.Visible = true;
                    buttonCopy.Visible = true;
                }

                if (!string.IsNullOrEmpty(token.RefreshToken?.Value))
                {
                    labelRefreshToken.Visible = true;
                    refreshToken.Visible = true;
                }

                // The expiry row appears only when ExpiresIn is not DateTime.MinValue, the value
                // of an unset DateTime.
                if (!string.IsNullOrEmpty(token.ExpiresIn.ToLongDateString())
                    && token?.ExpiresIn != DateTime.MinValue)
                {
                    labelExpiresIn.Visible = true;
                    expiresIn.Visible = true;
                }
            }
        }

        /// <summary>
        /// components owns errorProvider1 and toolTipManager, so disposing it releases both.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The token labels, their captions and the copy button start hidden until
        /// SetTokenVisibility reveals them. The copy image and the Additional button's localized
        /// text are set after this call, in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelAuthUrl = new System.Windows.Forms.Label();
            this.labelClientId = new System.Windows.Forms.Label();
            this.textBoxAuthUrl = new System.Windows.Forms.TextBox();
            this.textBoxClientId = new System.Windows.Forms.TextBox();
            this.buttonRequestToken = new System.Windows.Forms.Button();
            this.expiresIn = new System.Windows.Forms.Label();
            this.labelExpiresIn = new System.Windows.Forms.Label();
            this.refreshToken = new System.Windows.Forms.Label();
            this.labelRefreshToken = new System.Windows.Forms.Label();
            this.accessToken = new System.Windows.Forms.Label();
            this.labelAccessToken = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnAdditional = new System.Windows.Forms.Button();
            this.buttonCopy = new BitmapButton();
            this.toolTipManager = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelAuthUrl
            // 
            this.labelAuthUrl.AutoSize = true;
            this.labelAuthUrl.Location = new System.Drawing.Point(7, 11);
            this.labelAuthUrl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAuthUrl.Name = "labelAuthUrl";
            this.labelAuthUrl.Size = new System.Drawing.Size(134, 17);
            this.labelAuthUrl.TabIndex = 0;
            this.labelAuthUrl.Text = "Authentication URL:";
            // 
            // labelClientId
            // 
            this.labelClientId.AutoSize = true;
            this.labelClientId.Location = new System.Drawing.Point(7, 43);
            this.labelClientId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelClientId.Name = "labelClientId";
            this.labelClientId.Size = new System.Drawing.Size(64, 17);
            this.labelClientId.TabIndex = 1;
            this.labelClientId.Text = "Client ID:";
            // 
            // textBoxAuthUrl
            // 
            this.textBoxAuthUrl.Location = new System.Drawing.Point(155, 6);
            this.textBoxAuthUrl.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxAuthUrl.Name = "textBoxAuthUrl";
            this.textBoxAuthUrl.Size = new System.Drawing.Size(343, 22);
            this.textBoxAuthUrl.TabIndex = 2;
            // 
            // textBoxClientId
            // 
            this.textBoxClientId.Location = new System.Drawing.Point(155, 39);
            this.textBoxClientId.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxClientId.Name = "textBoxClientId";
            this.textBoxClientId.Size = new System.Drawing.Size(342, 22);
            this.textBoxClientId.TabIndex = 3;
            // 
            // buttonRequestToken
            // 
            this.buttonRequestToken.Location = new System.Drawing.Point(357, 71);
            this.buttonRequestToken.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRequestToken.Name = "buttonRequestToken";
            this.buttonRequestToken.Size = new System.Drawing.Size(141, 28);
            this.buttonRequestToken.TabIndex = 41;
            this.buttonRequestToken.Text = "Request Token";
            this.buttonRequestToken.UseVisualStyleBackColor = true;
            // 
            // expiresIn
            // 
            this.expiresIn.AutoSize = true;
            this.expiresIn.Location = new System.Drawing.Point(190, 135);
            this.expiresIn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.expiresIn.Name = "expiresIn";
            this.expiresIn.Size = new System.Drawing.Size(0, 17);
            this.expiresIn.TabIndex = 54;
            this.expiresIn.Visible = false;
            // 
            // labelExpiresIn
            // 
            this.labelExpiresIn.AutoSize = true;
            this.labelExpiresIn.Location = new System.Drawing.Point(7, 135);
            this.labelExpiresIn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelExpiresIn.Name = "labelExpiresIn";
            this.labelExpiresIn.Size = new System.Drawing.Size(174, 17);
            this.labelExpiresIn.TabIndex = 53;
            this.labelExpiresIn.Text = "Access Token Expires On:";
            this.labelExpiresIn.Visible = false;
            // 
            // refreshToken
            // 
            this.refreshToken.AutoSize = true;
            this.refreshToken.Location = new System.Drawing.Point(190, 155);
            this.refreshToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.refreshToken.Name = "refreshToken";
            this.refreshToken.Size = new System.Drawing.Size(0, 17);
            this.refreshToken.TabIndex = 52;
            this.refreshToken.Visible = false;
            // 
            // labelRefreshToken
            // 
            this.labelRefreshToken.AutoSize = true;
            this.labelRefreshToken.Location = new System.Drawing.Point(7, 155);
            this.labelRefreshToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRefreshToken.Name = "labelRefreshToken";
            this.labelRefreshToken.Size = new System.Drawing.Size(106, 17);
            this.labelRefreshToken.TabIndex = 51;
            this.labelRefreshToken.Text = "Refresh Token:";
            this.labelRefreshToken.Visible = false;
            // 
            // accessToken
            // 
            this.accessToken.AutoSize = true;
            this.accessToken.Location = new System.Drawing.Point(190, 116);
            this.accessToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.accessToken.Name = "accessToken";
            this.accessToken.Size = new System.Drawing.Size(0, 17);
            this.accessToken.TabIndex = 50;
            this.accessToken.Visible = false;
            // 
            // labelAccessToken
            // 
            this.labelAccessToken.AutoSize = true;
            this.labelAccessToken.Location = new System.Drawing.Point(7, 116);
            this.labelAccessToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAccessToken.Name = "labelAccessToken";
            this.labelAccessToken.Size = new System.Drawing.Size(101, 17);
            this.labelAccessToken.TabIndex = 49;
            this.labelAccessToken.Text = "Access Token:";
            this.labelAccessToken.Visible = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // btnAdditional
            // 
            this.btnAdditional.Location = new System.Drawing.Point(208, 71);
            this.btnAdditional.Margin = new System.Windows.Forms.Padding(4);
            this.btnAdditional.Name = "btnAdditional";
            this.btnAdditional.Size = new System.Drawing.Size(141, 28);
            this.btnAdditional.TabIndex = 57;
            this.btnAdditional.Text = "Additional Info";
            this.btnAdditional.UseVisualStyleBackColor = true;
            // 
            // buttonCopy
            // 
            this.buttonCopy.DisabledImage = null;
            this.buttonCopy.Image = null;
            this.buttonCopy.Location = new System.Drawing.Point(455, 105);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(43, 28);
            this.buttonCopy.TabIndex = 58;
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Visible = false;
            // 
            // OAuthImplicitSecurityControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.btnAdditional);
            this.Controls.Add(this.expiresIn);
            this.Controls.Add(this.labelExpiresIn);
            this.Controls.Add(this.refreshToken);
            this.Controls.Add(this.labelRefreshToken);
            this.Controls.Add(this.accessToken);
            this.Controls.Add(this.labelAccessToken);
            this.Controls.Add(this.buttonRequestToken);
            this.Controls.Add(this.textBoxClientId);
            this.Controls.Add(this.textBoxAuthUrl);
            this.Controls.Add(this.labelClientId);
            this.Controls.Add(this.labelAuthUrl);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "OAuthImplicitSecurityControl";
            this.Size = new System.Drawing.Size(615, 369);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
