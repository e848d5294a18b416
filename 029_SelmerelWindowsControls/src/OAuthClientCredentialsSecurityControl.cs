/*
 * A WinForms user control that collects the token URL, client id and client secret for an OAuth2
 * client-credentials flow, requests a token and shows the result. Text box handlers copy input
 * into the shared OAuthInfo object as the user types. The Request Token button runs the request on
 * a worker thread, which validates the fields, rebuilds OAuthInfo from the boxes, fetches the
 * token and marshals display updates back to the UI thread. SetSecurity loads a saved
 * client-credentials setting into the fields, and token rows start hidden until they have text.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public partial class OAuthClientCredentialsSecurityControl : ApiSecurityBaseControl
	{
        /// <summary>
        /// Chains to the parameterless constructor first, so the controls and a fresh OAuthInfo
        /// exist before the URL and flow type are written.
        /// </summary>
        public OAuthClientCredentialsSecurityControl(OAuthFlowObject oAuthFlow, RestApiSecurity restApiSecurity) : this()
        {
            // Assigning Text raises TextChanged, so a non-empty token URL is also copied into
            // OAuthInfo.AccesTokenUrl by the handler.
            textBoxAccessTokenUrl.Text = oAuthFlow.TokenUrl ?? String.Empty;
            SchemeType = restApiSecurity.Type;
            OAuthInfo.ApiSecuritySchemeType = SchemeType;
            OAuthInfo.oAuthFlowObjectType = Core.OAuthFlowObjectType.client_credentials;
        }

        /// <summary>
        /// Full access token value; the label only shows the shortened form, so the copy button
        /// reads this instead.
        /// </summary>
        private string _AccessToken { get; set; }

        public OAuthClientCredentialsSecurityControl()
		{
			InitializeComponent();
            buttonCopy.Image = Selmerel.Localization.Localizable.Images.Copy16_Image;
			buttonRequestToken.Click += ButtonRequestToken_Click;
			textBoxAccessTokenUrl.TextChanged += TextBoxAccessTokenUrl_TextChanged;
			textBoxClientId.TextChanged += TextBoxClientId_TextChanged;
			textBoxClientSecret.TextChanged += TextBoxClientSecret_TextChanged;
			btnAdditional.Click += BtnAdditional_Click;
			buttonCopy.Click += ButtonCopy_Click;

            btnAdditional.Text = Localizable.Controls.FormAdditionalParameter_ButtonText;

            // Created after the handlers are wired; every handler writes into this object, so it
            // must exist before any text changes.
            OAuthInfo = new OAuthTokenParam();
            toolTipManager.SetToolTip(buttonCopy,
                Localizable.Strings.CopyAccessTokenToClipboard);
        }

        private void ButtonCopy_Click(object sender, EventArgs e)
        {
            // An empty or missing token leaves the clipboard untouched.
            if (!string.IsNullOrEmpty(_AccessToken))
            {
                Clipboard.SetText(_AccessToken);
            }
        }

        private void TextBoxClientSecret_TextChanged(object sender, EventArgs e)
		{
			// Unlike the id and URL handlers, an empty secret is copied too.
			OAuthInfo.ClientSecret.Value = textBoxClientSecret.Text;
		}

        private void TextBoxClientId_TextChanged(object sender, EventArgs e)
        {
            // Clearing the box keeps the previous ClientId in OAuthInfo; only ApplyValidation
            // writes the empty value back.
            if (!String.IsNullOrEmpty(textBoxClientId.Text))
            {
                errorProvider1.SetError(textBoxClientId, String.Empty);
                OAuthInfo.ClientId = textBoxClientId.Text;
            }
        }

        private void TextBoxAccessTokenUrl_TextChanged(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(textBoxAccessTokenUrl.Text))
            {
                errorProvider1.SetError(textBoxAccessTokenUrl, String.Empty);
                OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
            }
        }

        /// <summary>
        /// Exceptions from validation or the token request surface here as a message box owned by
        /// this control.
        /// </summary>
        private async void ButtonRequestToken_Click(object sender, EventArgs e)
        {
            try
            {
                await RequestTokenAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
            }
        }

        private async Task RequestTokenAsync() 
        {
            // Runs on the thread pool so the form stays responsive, which is why ShowAccessToken
            // and ApplyValidation marshal to the UI thread.
            await Task.Run(RequestToken);
        }

        private void RequestToken()
        {
            // Invalid input returns silently; the error icons set by ApplyValidation explain why.
            if (!ApplyValidation())
            {
                return;
            }
            // These settings are captured before OAuthInfo is replaced, because the new object
            // only receives what is set below; every other field takes OAuthTokenParam's defaults.
            string resource = OAuthInfo.Resource;
            string scope = OAuthInfo.Scope;
            string state  = OAuthInfo.State;
            bool ignoreCert = OAuthInfo.IgnoreCertificateErrors;
            string callbackUrl = OAuthInfo.CallbackUrl;
            // When no callback URL was set, a fixed local one is used.
            OAuthInfo = new OAuthTokenParam() 
            { 
                Name = SecurityName, 
                ApiSecuritySchemeType = SchemeType,
                AccesTokenUrl = textBoxAccessTokenUrl.Text,
                ClientId = textBoxClientId.Text,
                Resource = resource,
                Scope = scope,
                State = state,
                IgnoreCertificateErrors = ignoreCert,
                CallbackUrl = callbackUrl ?? "http://localhost:8050/"
            };
            OAuthInfo.ClientSecret.Value = textBoxClientSecret.Text;
            // The new object needs the flow type again, since the one set in the constructor
            // belonged to the replaced instance.
            OAuthInfo.oAuthFlowObjectType = Core.OAuthFlowObjectType.client_credentials;

            var tempToken = APITokenProvider.GetOAuth2Token(this, OAuthInfo);

            // Stored even when null; ShowAccessToken copes with a missing token through
            // null-conditional access.
            OAuthInfo.Token = tempToken;
            ShowAccessToken();
            SetTokenVisibility(OAuthInfo.Token);

            // Listeners are notified only after the token is stored and displayed.
            RaiseAuthListChanged();
        }

        private void ShowAccessToken()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(ShowAccessToken));
                return;
            }
            // A missing token or access token gives an empty label, which keeps its row hidden.
            accessToken.Text = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : String.Empty;
            _AccessToken = OAuthInfo.Token?.AccessToken?.Value;
            refreshToken.Text = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : String.Empty;
            expiresIn.Text = GetExpiryDate();
            // Must run after the labels are filled, since it inspects their new text.
            checkRefreshTokenText();
        }

        public void SetSecurity(OAuthTokenParam oAuth2Info)
        {
            // Only OAuth2 client-credentials settings are loaded; anything else leaves the control
            // unchanged.
            if (oAuth2Info is not null && oAuth2Info != null &&
                oAuth2Info.oAuthFlowObjectType is Core.OAuthFlowObjectType.client_credentials &&
                oAuth2Info.ApiSecuritySchemeType is ApiSecuritySchemeType.OAuth2)
            {
                OAuthInfo = oAuth2Info;
                // These assignments fire the TextChanged handlers, which write the same values
                // back into OAuthInfo.
                textBoxAccessTokenUrl.Text = OAuthInfo.AccesTokenUrl;
                textBoxClientId.Text = OAuthInfo.ClientId;
                textBoxClientSecret.Text = OAuthInfo.ClientSecret.Value;
                accessToken.Text = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : String.Empty;
                _AccessToken = OAuthInfo.Token?.AccessToken?.Value;
                refreshToken.Text = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : String.Empty;
                expiresIn.Text = GetExpiryDate();
                SetTokenVisibility(OAuthInfo.Token);
                checkRefreshTokenText();
                OAuthInfo.oAuthFlowObjectType = Core.OAuthFlowObjectType.client_credentials;
            }

        }

        private void checkRefreshTokenText()
        {
            // An access token with no refresh token shows "N/A", so the refresh row has text and
            // gets revealed.
            if (!String.IsNullOrEmpty(accessToken.Text) && (String.IsNullOrEmpty(refreshToken.Text)))
            {
                refreshToken.Text = "N/A";
            }
        }

        public override bool ApplyValidation()
        {
            // Called from the worker thread by RequestToken, so it re-runs itself on the UI thread
            // and returns that result.
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<bool>(() =>
                {
                    return ApplyValidation();
                }));
            }

            bool valid = true;
            // Both fields are checked before returning, so both error icons can appear at once;
            // for example an empty URL with a filled id marks only the URL and returns false.
            if (String.IsNullOrEmpty(textBoxAccessTokenUrl.Text))
            {
                errorProvider1.SetError(textBoxAccessTokenUrl, "Please enter Token URL.");
                // Keeps the stored URL in step with the cleared box, which the TextChanged handler
                // does not do for empty text.
                OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
                valid = false;
            }

            if (String.IsNullOrEmpty(textBoxClientId.Text))
            {
                errorProvider1.SetError(textBoxClientId, "Please enter Client Id.");
                OAuthInfo.ClientId = textBoxClientId.Text;
                valid = false;
            }

            return valid;

        }

        private delegate void SetLabelandToken();
        /// <summary>
        /// Reveals each token row independently when its value label has text; this method never
        /// hides a row again.
        /// </summary>
        private void SetLabelandTokens()
        {
            if (labelAccessToken.InvokeRequired &&
                labelExpiresIn.InvokeRequired  &&
                labelRefreshToken.InvokeRequired)
            {
                var d = new SetLabelandToken(SetLabelandTokens);
                this.Invoke(d, new object[] { });
            }
            else
            {
                if (!String.IsNullOrEmpty(accessToken.Text))
                {
                    labelAccessToken.Visible = true;
                    accessToken.Visible = true;
                    buttonCopy.Visible = true;
                }
                if (!String.IsNullOrEmpty(refreshToken.Text))
                {
                    labelRefreshToken.Visible = true;
                    refreshToken.Visible = true;
                }
                if (!String.IsNullOrEmpty(expiresIn.Text))
                {
                    labelExpiresIn.Visible = true;
                    expiresIn.Visible = true;
                }
            }
        }

        public void SetTokenVisibility(Token token)
        {
            // A null token changes nothing; each non-empty part triggers the same reveal of all
            // rows that have text.
            if (token is not null)
            {
                if (!String.IsNullOrEmpty(token.AccessToken?.Value))
                {
                    SetLabelandTokens();
                }
                if (!String.IsNullOrEmpty(token.RefreshToken?.Value))
                {
                    SetLabelandTokens();
                }
                if (!String.IsNullOrEmpty(token.ExpiresIn.ToLongDateString()))
                {
                    SetLabelandTokens();
                }
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private TextBox textBoxClientId;
        private TextBox textBoxAccessTokenUrl;
        private Label labelClientId;
        private Label labelAccessTokenUrl;
        private TextBox textBoxClientSecret;
        private Label labelClientSecret;
        private Button buttonRequestToken;
        private Label labelExpiresIn;
        private Label labelRefreshToken;
        /// <summary>
        /// Value label for the shortened access token; labelAccessToken is its caption.
        /// </summary>
        private Label accessToken;
        private Label labelAccessToken;
        private Label refreshToken;
        private Label expiresIn;
        private ErrorProvider errorProvider1;
        private Button btnAdditional;
        private BitmapButton buttonCopy;
        private ToolTip toolTipManager;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
		{
			// Frees the container that owns the error provider and tooltip.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.textBoxClientId = new System.Windows.Forms.TextBox();
            this.textBoxAccessTokenUrl = new System.Windows.Forms.TextBox();
            this.labelClientId = new System.Windows.Forms.Label();
            this.labelAccessTokenUrl = new System.Windows.Forms.Label();
            this.textBoxClientSecret = new System.Windows.Forms.TextBox();
            this.labelClientSecret = new System.Windows.Forms.Label();
            this.buttonRequestToken = new System.Windows.Forms.Button();
            this.labelExpiresIn = new System.Windows.Forms.Label();
            this.labelRefreshToken = new System.Windows.Forms.Label();
            this.accessToken = new System.Windows.Forms.Label();
            this.labelAccessToken = new System.Windows.Forms.Label();
            this.refreshToken = new System.Windows.Forms.Label();
            this.expiresIn = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnAdditional = new System.Windows.Forms.Button();
            this.buttonCopy = new Selmerel.WindowsControls.BitmapButton();
            this.toolTipManager = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxClientId
            // 
            this.textBoxClientId.Location = new System.Drawing.Point(174, 46);
            this.textBoxClientId.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxClientId.Name = "textBoxClientId";
            this.textBoxClientId.Size = new System.Drawing.Size(343, 22);
            this.textBoxClientId.TabIndex = 7;
            // 
            // textBoxAccessTokenUrl
            // 
            this.textBoxAccessTokenUrl.Location = new System.Drawing.Point(174, 13);
            this.textBoxAccessTokenUrl.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxAccessTokenUrl.Name = "textBoxAccessTokenUrl";
            this.textBoxAccessTokenUrl.Size = new System.Drawing.Size(343, 22);
            this.textBoxAccessTokenUrl.TabIndex = 6;
            // 
            // labelClientId
            // 
            this.labelClientId.AutoSize = true;
            this.labelClientId.Location = new System.Drawing.Point(21, 49);
            this.labelClientId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelClientId.Name = "labelClientId";
            this.labelClientId.Size = new System.Drawing.Size(64, 17);
            this.labelClientId.TabIndex = 5;
            this.labelClientId.Text = "Client ID:";
            // 
            // labelAccessTokenUrl
            // 
            this.labelAccessTokenUrl.AutoSize = true;
            this.labelAccessTokenUrl.Location = new System.Drawing.Point(20, 16);
            this.labelAccessTokenUrl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAccessTokenUrl.Name = "labelAccessTokenUrl";
            this.labelAccessTokenUrl.Size = new System.Drawing.Size(133, 17);
            this.labelAccessTokenUrl.TabIndex = 4;
            this.labelAccessTokenUrl.Text = "Access Token URL:";
            // 
            // textBoxClientSecret
            // 
            this.textBoxClientSecret.Location = new System.Drawing.Point(174, 79);
            this.textBoxClientSecret.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxClientSecret.Name = "textBoxClientSecret";
            this.textBoxClientSecret.PasswordChar = '*';
            this.textBoxClientSecret.Size = new System.Drawing.Size(343, 22);
            this.textBoxClientSecret.TabIndex = 9;
            // 
            // labelClientSecret
            // 
            this.labelClientSecret.AutoSize = true;
            this.labelClientSecret.Location = new System.Drawing.Point(21, 82);
            this.labelClientSecret.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelClientSecret.Name = "labelClientSecret";
            this.labelClientSecret.Size = new System.Drawing.Size(92, 17);
            this.labelClientSecret.TabIndex = 8;
            this.labelClientSecret.Text = "Client Secret:";
            // 
            // buttonRequestToken
            // 
            this.buttonRequestToken.Location = new System.Drawing.Point(377, 111);
            this.buttonRequestToken.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRequestToken.Name = "buttonRequestToken";
            this.buttonRequestToken.Size = new System.Drawing.Size(141, 28);
            this.buttonRequestToken.TabIndex = 39;
            this.buttonRequestToken.Text = "Request Token";
            this.buttonRequestToken.UseVisualStyleBackColor = true;
            // 
            // labelExpiresIn
            // 
            this.labelExpiresIn.AutoSize = true;
            this.labelExpiresIn.Location = new System.Drawing.Point(21, 170);
            this.labelExpiresIn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelExpiresIn.Name = "labelExpiresIn";
            this.labelExpiresIn.Size = new System.Drawing.Size(174, 17);
            this.labelExpiresIn.TabIndex = 51;
            this.labelExpiresIn.Text = "Access Token Expires On:";
            this.labelExpiresIn.Visible = false;
            // 
            // labelRefreshToken
            // 
            this.labelRefreshToken.AutoSize = true;
            this.labelRefreshToken.Location = new System.Drawing.Point(21, 194);
            this.labelRefreshToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRefreshToken.Name = "labelRefreshToken";
            this.labelRefreshToken.Size = new System.Drawing.Size(106, 17);
            this.labelRefreshToken.TabIndex = 50;
            this.labelRefreshToken.Text = "Refresh Token:";
            this.labelRefreshToken.Visible = false;
            // 
            // accessToken
            // 
            this.accessToken.AutoSize = true;
            this.accessToken.Location = new System.Drawing.Point(195, 145);
            this.accessToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.accessToken.Name = "accessToken";
            this.accessToken.Size = new System.Drawing.Size(0, 17);
            this.accessToken.TabIndex = 49;
            this.accessToken.Visible = false;
            // 
            // labelAccessToken
            // 
            this.labelAccessToken.AutoSize = true;
            this.labelAccessToken.Location = new System.Drawing.Point(21, 145);
            this.labelAccessToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAccessToken.Name = "labelAccessToken";
            this.labelAccessToken.Size = new System.Drawing.Size(101, 17);
            this.labelAccessToken.TabIndex = 48;
            this.labelAccessToken.Text = "Access Token:";
            this.labelAccessToken.Visible = false;
            // 
            // refreshToken
            // 
            this.refreshToken.AutoSize = true;
            this.refreshToken.Location = new System.Drawing.Point(195, 194);
            this.refreshToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.refreshToken.Name = "refreshToken";
            this.refreshToken.Size = new System.Drawing.Size(0, 17);
            this.refreshToken.TabIndex = 52;
            this.refreshToken.Visible = false;
            // 
            // expiresIn
            // 
            this.expiresIn.AutoSize = true;
            this.expiresIn.Location = new System.Drawing.Point(195, 170);
            this.expiresIn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.expiresIn.Name = "expiresIn";
            this.expiresIn.Size = new System.Drawing.Size(0, 17);
            this.expiresIn.TabIndex = 53;
            this.expiresIn.Visible = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // btnAdditional
            // 
            this.btnAdditional.Location = new System.Drawing.Point(228, 111);
            this.btnAdditional.Margin = new System.Windows.Forms.Padding(4);
            this.btnAdditional.Name = "btnAdditional";
            this.btnAdditional.Size = new System.Drawing.Size(141, 28);
            this.btnAdditional.TabIndex = 55;
            this.btnAdditional.Text = "Additional Info";
            this.btnAdditional.UseVisualStyleBackColor = true;
            // 
            // buttonCopy
            // 
            this.buttonCopy.DisabledImage = null;
            this.buttonCopy.Image = null;
            this.buttonCopy.Location = new System.Drawing.Point(475, 145);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(43, 28);
            this.buttonCopy.TabIndex = 56;
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Visible = false;
            // 
            // OAuthClientCredentialsSecurityControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.btnAdditional);
            this.Controls.Add(this.expiresIn);
            this.Controls.Add(this.refreshToken);
            this.Controls.Add(this.labelExpiresIn);
            this.Controls.Add(this.labelRefreshToken);
            this.Controls.Add(this.accessToken);
            this.Controls.Add(this.labelAccessToken);
            this.Controls.Add(this.buttonRequestToken);
            this.Controls.Add(this.textBoxClientSecret);
            this.Controls.Add(this.labelClientSecret);
            this.Controls.Add(this.textBoxClientId);
            this.Controls.Add(this.textBoxAccessTokenUrl);
            this.Controls.Add(this.labelClientId);
            this.Controls.Add(this.labelAccessTokenUrl);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "OAuthClientCredentialsSecurityControl";
            this.Size = new System.Drawing.Size(588, 369);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
