/*
 * Collects the token URL, username, password, client ID and client secret for an OAuth2 password
 * grant, copies them into OAuthInfo as the user types, and fetches a token on request. Clicking
 * Request Token moves the work to a thread-pool task. Validation and the rebuilding of OAuthInfo
 * from the text boxes are marshalled back to the UI thread with Invoke, while the token call
 * itself runs on the worker thread, and ShowAccessToken displays the result. SetSecurity loads a
 * saved OAuthTokenParam into the fields and token labels.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
namespace Selmerel.WindowsControls
{
    // This control requests an OAuth2 security token using the password credentials grant type.
    public partial class OAuthPasswordCredentialsSecurityControl : ApiSecurityBaseControl
    {
        /// <summary>
        /// Keeps the full access token for the copy button, since the access token label only shows
        /// the MinimizeTokenDisplay form.
        /// </summary>
        private string _AccessToken { get; set; }
        /// <summary>
        /// use this constructor when function is called from edit mapping link case
        /// </summary>
        /// <param name="oAuthFlow"></param>
        /// <param name="restApiSecurity"></param>
        public OAuthPasswordCredentialsSecurityControl(OAuthFlowObject oAuthFlow, RestApiSecurity restApiSecurity):
            this()
        {
            // Setting the text fires TextBoxAccessTokenUrl_TextChanged, so a non-empty URL also
            // lands in the OAuthInfo the chained constructor created.
            textBoxAccessTokenUrl.Text = oAuthFlow.TokenUrl ?? string.Empty;
            SchemeType = restApiSecurity.Type;
            // while book marking information set the fields which are
            // not set form control
            OAuthInfo.ApiSecuritySchemeType = SchemeType;
            OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.password; 
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OAuthPasswordCredentialsSecurityControl"/> class
        /// </summary>
        public OAuthPasswordCredentialsSecurityControl()
        {
            InitializeComponent();
            buttonRequestToken.Click += ButtonRequestToken_Click;
            buttonCopy.Image = Selmerel.Localization.Localizable.Images.Copy16_Image;
            textBoxAccessTokenUrl.TextChanged += TextBoxAccessTokenUrl_TextChanged;
            textBoxClientId.TextChanged += TextBoxClientId_TextChanged;
            textBoxUsername.TextChanged += TextBoxUsername_TextChanged;
            textBoxClientSecret.TextChanged += TextBoxClientSecret_TextChanged;
            textBoxPassword.TextChanged += TextBoxPassword_TextChanged;
            btnAdditional.Click += BtnAdditional_Click;
            buttonCopy.Click += ButtonCopy_Click;
            btnAdditional.Text = Localizable.Controls.FormAdditionalParameter_ButtonText;
            // Created here so the TextChanged handlers always have an object to write into,
            // including when the other constructor sets the URL text.
            OAuthInfo = new OAuthTokenParam();
            toolTipManager.SetToolTip(buttonCopy, Localizable.Strings.CopyAccessTokenToClipboard);
        }

        private void ButtonCopy_Click(object sender, EventArgs e)
        {
            // Does nothing until a token has been shown or loaded, because only ShowAccessToken
            // and SetSecurity set _AccessToken.
            if (!string.IsNullOrEmpty(_AccessToken))
            {
                Clipboard.SetText(_AccessToken);
            }
        }

        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            // Only non-empty text is copied into OAuthInfo and clears the error mark, so emptying
            // the box leaves the last password stored.
            if (!string.IsNullOrEmpty(textBoxPassword.Text))
            {
                errorProvider1.SetError(textBoxPassword, string.Empty);
                OAuthInfo.Password.Value = textBoxPassword.Text;
            }
        }

        private void TextBoxUsername_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxUsername.Text))
            {
                errorProvider1.SetError(textBoxUsername, string.Empty);
                OAuthInfo.Username = textBoxUsername.Text;
            }
        }

        private void TextBoxClientSecret_TextChanged(object sender, EventArgs e)
        {
            // Unlike username, password and URL, the client ID and secret are copied on every
            // change, so an emptied box empties the stored value.
            OAuthInfo.ClientSecret.Value = textBoxClientSecret.Text;
        }

        private void TextBoxClientId_TextChanged(object sender, EventArgs e)
        {
            OAuthInfo.ClientId = textBoxClientId.Text;
        }

        private void TextBoxAccessTokenUrl_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxAccessTokenUrl.Text))
            {
                errorProvider1.SetError(textBoxAccessTokenUrl, string.Empty);
                OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
            }
        }
        
        private async void ButtonRequestToken_Click(object sender, EventArgs e)
        {
            try
            {
                await RequestTokenAsync();
            }
            catch (Exception ex)
            {
                // The handler is async void, so an exception from validation, the token call or
                // display must be caught here; it is shown in a message box owned by this control.
                MessageBox.Show(this, ex.Message);
            }
        }

        private async Task RequestTokenAsync()
        {
            // Keeps the token request off the UI thread; every control access inside RequestToken
            // goes back through Invoke.
            await Task.Run(new Action(RequestToken));
        }

        /// <summary>
        /// Request token
        /// </summary>
        private void RequestToken()
        {
            // On failure nothing is requested and the error marks stay on the empty fields.
            if (!ApplyValidation())
            {
                return;
            }
            Invoke(new Action(() => {
            // These settings have no text box here, so they are copied from the old OAuthInfo
            // before it is replaced.
            var resource = OAuthInfo.Resource;
            var scope = OAuthInfo.Scope;
            var state = OAuthInfo.State;
            var ignoreCertificateError = OAuthInfo.IgnoreCertificateErrors;
            var callBackUrl = OAuthInfo.CallbackUrl;
            // The new object drops any token held by the old one; a null callback URL gets a fixed
            // local default.
            OAuthInfo = new OAuthTokenParam
            {
                Name = SecurityName,
                ApiSecuritySchemeType = SchemeType,
                AccesTokenUrl = textBoxAccessTokenUrl.Text,
                ClientId = textBoxClientId.Text,
                Username = textBoxUsername.Text,
                Password = { Value = textBoxPassword.Text },
                Resource = resource,
                Scope = scope,
                State = state,
                CallbackUrl = callBackUrl?? "http://localhost:8050/",
                IgnoreCertificateErrors = ignoreCertificateError,
                oAuthFlowObjectType = OAuthFlowObjectType.password
            };
            // Like Password in the nested initializer, this assigns into a member the new object
            // already holds.
            OAuthInfo.ClientSecret.Value = textBoxClientSecret.Text;
            }));
            var token = APITokenProvider.GetOAuth2Token(this, OAuthInfo);
            OAuthInfo.Token = token;
            ShowAccessToken();
            RaiseAuthListChanged();
        }

        private void ShowAccessToken()
        {
            // Re-enters itself on the UI thread when RequestToken calls it from the worker thread.
            if (InvokeRequired)
            {
                Invoke(new Action(ShowAccessToken));
                return;
            }

            // With no access token in the response, the labels keep whatever they showed before.
            if (!string.IsNullOrEmpty(OAuthInfo.Token?.AccessToken?.Value))
            {
                accessToken.Text = MinimizeTokenDisplay(OAuthInfo.Token.AccessToken?.Value);
                _AccessToken= OAuthInfo.Token?.AccessToken?.Value;
                refreshToken.Text = OAuthInfo.Token?.RefreshToken != null
                    ? MinimizeTokenDisplay(OAuthInfo.Token.RefreshToken.Value)
                    : string.Empty;
                expiresIn.Text = GetExpiryDate();
                SetTokenVisibility(OAuthInfo.Token);
            }
        }

        /// <summary>
        /// Set Security in control
        /// </summary>
        /// <param name="oAuth2Info"></param>
        public void SetSecurity(OAuthTokenParam oAuth2Info)
        {
            // Only a password-flow OAuth2 parameter is accepted; null or anything else leaves the
            // control unchanged.
            if (oAuth2Info != null && oAuth2Info is OAuthTokenParam auth2 && auth2.oAuthFlowObjectType == OAuthFlowObjectType.password && auth2.ApiSecuritySchemeType==ApiSecuritySchemeType.OAuth2)
            {
                // OAuthInfo is replaced before the text boxes are set, because each assignment
                // fires a TextChanged handler that writes back into OAuthInfo; in the other order
                // the values would go into the previous object.
                OAuthInfo = oAuth2Info;
                OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.password;
                textBoxAccessTokenUrl.Text = OAuthInfo.AccesTokenUrl;
                textBoxClientId.Text = OAuthInfo.ClientId;
                textBoxClientSecret.Text = OAuthInfo.ClientSecret.Value;
                textBoxUsername.Text = OAuthInfo.Username;
                textBoxPassword.Text = OAuthInfo.Password.Value;
                // Tokens shorter than five characters show as empty rather than going through
                // MinimizeTokenDisplay, while _AccessToken still keeps the full value.
                accessToken.Text = !string.IsNullOrWhiteSpace(OAuthInfo.Token?.AccessToken?.Value) && OAuthInfo.Token?.AccessToken?.Value.Length >= 5
                    ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value)
                    : string.Empty;
                _AccessToken = OAuthInfo.Token?.AccessToken?.Value;
                refreshToken.Text = !string.IsNullOrWhiteSpace(OAuthInfo.Token?.RefreshToken?.Value) && OAuthInfo.Token?.RefreshToken?.Value.Length >= 5
                    ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value)
                    : string.Empty;
                expiresIn.Text = GetExpiryDate();
                SetTokenVisibility(OAuthInfo.Token);
            }
        }

        /// <summary>
        /// Apply validation on control.
        /// </summary>
        /// <returns>true if apply else false</returns>
        public override bool ApplyValidation()
        {
            if (InvokeRequired)
            {
                // RequestToken calls this from a worker thread, so the check is rerun on the UI
                // thread and its result returned through Invoke.
                return (bool)Invoke(new Func<bool>(() =>
                {
                    return ApplyValidation();
                }));
            }
            // All three fields are checked without stopping at the first failure, so every empty
            // field is marked at once; the TextChanged handlers clear the marks as text is
            // entered.
            bool isSuccess = true;
            if (string.IsNullOrEmpty(textBoxAccessTokenUrl.Text))
            {
                errorProvider1.SetError(textBoxAccessTokenUrl, "Please enter token URL.");
                OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
                isSuccess = false;
            }
            if (string.IsNullOrEmpty(textBoxUsername.Text))
            {
                errorProvider1.SetError(textBoxUsername, "Please enter username.");
                OAuthInfo.Username = textBoxUsername.Text;
                isSuccess = false;
            }
            if (string.IsNullOrEmpty(textBoxPassword.Text))
            {
                errorProvider1.SetError(textBoxPassword, "Please enter password.");
                OAuthInfo.Password.Value = textBoxPassword.Text;
                isSuccess = false;
            }
            return isSuccess;
        }
        
        /// <summary>
        /// this method will set the the visibility of all labels
        /// related to Token
        /// </summary>
        /// <param name="token"></param>
        public void SetTokenVisibility(Token token)
        {
            // Labels and the copy button are only ever turned on here; a null token or an empty
            // part leaves visibility as it was.
            if (token!=null)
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
                if (!string.IsNullOrEmpty(token.ExpiresIn.ToLongDateString()))
                {
                    labelExpiresIn.Visible = true;
                    expiresIn.Visible = true;
                }
            }
        }
    }
}
