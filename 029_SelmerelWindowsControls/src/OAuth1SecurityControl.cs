/*
 * Lets a user edit OAuth 1 settings, which are held in the inherited OAuthInfo object. TextChanged
 * handlers copy each box into OAuthInfo as the user types, and SetSecurity fills the boxes from an
 * existing parameter set. Request Token runs ApplyValidtion and then hands the control and
 * OAuthInfo to APITokenProvider. AuthFormClosed reads the code from an OAuth2LoginForm, gets a
 * token for it, and shows the token in shortened form. _AccessToken keeps the full access token so
 * that the copy button can put it on the clipboard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class OAuth1SecurityControl : ApiSecurityBaseControl
    {

        /// <summary>
        /// Chains to the parameterless constructor, so the designer controls and event handlers
        /// exist before OAuthInfo is created with this scheme type.
        /// </summary>
        public OAuth1SecurityControl(RestApiSecurity restApiSecurity) : this()
        {
            SchemeType = restApiSecurity.Type;
            OAuthInfo = new OAuthTokenParam { ApiSecuritySchemeType = SchemeType };
        }
        
        /// <summary>
        /// The accessToken label shows only the MinimizeTokenDisplay form of the token, so copying
        /// reads the full value from here.
        /// </summary>
        private string _AccessToken { get; set; }
        public OAuth1SecurityControl()
        {

            // Must come first, because every control wired below is created inside
            // InitializeComponent.
            InitializeComponent();
            buttonCopy.Image = Localizable.Images.Copy16_Image;
            buttonRequestToken.Click += ButtonRequestToken_Click;
            textBoxAuthUrl.TextChanged += TextBoxAuthUrl_TextChanged;
            textBoxAccessTokenUrl.TextChanged += TextBoxAccessTokenUrl_TextChanged;
            textBoxClientId.TextChanged += TextBoxClientId_TextChanged;
            textBoxClientSecret.TextChanged += TextBoxClientSecret_TextChanged;
            btnAdditional.Click += BtnAdditional_Click;
            btnAdditional.Text = Localizable.Controls.FormAdditionalParameter_ButtonText;
            buttonCopy.Click += ButtonCopy_Click;
        }

        private void ButtonCopy_Click(object sender, EventArgs e)
        {
            // Nothing is copied until SetSecurity or AuthFormClosed has stored a token.
            if (!string.IsNullOrEmpty(_AccessToken))
            {
                Clipboard.SetText(_AccessToken);
            }


        }

        private void TextBoxClientSecret_TextChanged(object sender, EventArgs e)
        {
            // Unlike the other boxes, an empty secret is also written, so clearing this box clears
            // the stored secret.
            OAuthInfo.ClientSecret.Value = textBoxClientSecret.Text;
        }

        private void TextBoxClientId_TextChanged(object sender, EventArgs e)
        {
            // Empty text is skipped, so the stored ClientId keeps its last non-empty value. For
            // example, typing "ab" and then deleting both characters leaves ClientId as "a".
            // Non-empty text also clears the error icon set by ApplyValidtion.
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

        /// <summary>
        /// The request URL is stored here but ApplyValidtion never checks it.
        /// </summary>
        private void textBoxRequestURL_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxRequestURL.Text))
            {
                errorProvider1.SetError(textBoxRequestURL, string.Empty);
                OAuthInfo.RequestTokenUrl = textBoxRequestURL.Text;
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
            // When validation fails, the error icons stay visible and no request is made.
            if(!ApplyValidtion()) return;
            
            APITokenProvider.GetOAuth1Token(this, OAuthInfo);
            // Listeners are notified as soon as GetOAuth1Token returns.
            RaiseAuthListChanged();
        }

        /// <summary>
        /// Any exception, including a sender that is not an OAuth2LoginForm, is shown to the user.
        /// The shown token then stays as it was and no list change is raised.
        /// </summary>
        public override void AuthFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                var oAuthInfo = new OAuthTokenParam();
                oAuthInfo = OAuthInfo;
                var authLogin = sender as OAuth2LoginForm;
                var token = APITokenProvider.AuthenticateByAuthCode(oAuthInfo, authLogin.Code);

                // oAuthInfo and OAuthInfo refer to the same object, so the reads through oAuthInfo
                // below see this token.
                OAuthInfo.Token = token;
                SetTokenVisibility(oAuthInfo.Token);

                // With no access token the label is emptied, while _AccessToken on the next line
                // becomes null, which also turns copying off.
                accessToken.Text = oAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(oAuthInfo.Token?.AccessToken?.Value) : string.Empty;
                _AccessToken= oAuthInfo.Token?.AccessToken?.Value;
                refreshToken.Text = oAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(oAuthInfo.Token?.RefreshToken.Value) : string.Empty;
                expiresIn.Text = GetExpiryDate();

                RaiseAuthListChanged();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void SetSecurity(OAuthTokenParam oAuthInfo)
        {            
            // A null parameter set, or one that is not OAuth1, is ignored and the current fields
            // stay as they are.
            if (oAuthInfo != null && oAuthInfo.ApiSecuritySchemeType == ApiSecuritySchemeType.OAuth1)
            {
                OAuthInfo = oAuthInfo;
                OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.client_credentials;
                // Setting Text fires the TextChanged handlers. They write the same values back
                // into OAuthInfo and clear the error icons of the non-empty boxes.
                textBoxAccessTokenUrl.Text = OAuthInfo.AccesTokenUrl;
                textBoxClientId.Text = OAuthInfo.ClientId;
                textBoxClientSecret.Text = OAuthInfo.ClientSecret.Value;
                textBoxAuthUrl.Text = OAuthInfo.AuthUrl;
                textBoxRequestURL.Text = oAuthInfo.RequestTokenUrl;
                SetTokenVisibility(OAuthInfo.Token);
                
                accessToken.Text = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
                _AccessToken = OAuthInfo.Token?.AccessToken?.Value;
                refreshToken.Text = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
                expiresIn.Text = GetExpiryDate();
            }
        }

        /// <summary>
        /// Each box is checked on its own, so one call marks every empty required field instead of
        /// stopping at the first. The secret and request URL are not required.
        /// </summary>
        public bool ApplyValidtion()
        {
            var isValid = true;
            if (String.IsNullOrEmpty(textBoxAccessTokenUrl.Text))
            {
                errorProvider1.SetError(textBoxAccessTokenUrl, "Please enter token url.");
                isValid = false;
            }
            if (String.IsNullOrEmpty(textBoxAuthUrl.Text))
            {
                errorProvider1.SetError(textBoxAuthUrl, "Please enter auth url.");
                isValid = false;
            }
            if (String.IsNullOrEmpty(textBoxClientId.Text))
            {
                errorProvider1.SetError(textBoxClientId, "Please enter client id.");
                isValid = false;
            }
            return isValid;
        }

        public void SetTokenVisibility(Token token)
        {
            // A null token changes nothing. This method only ever shows rows and never hides them,
            // so rows shown for an earlier token stay visible.
            if (token == null) return;

            // The access token row and the copy button appear together, because copying needs a
            // non-empty _AccessToken.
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
