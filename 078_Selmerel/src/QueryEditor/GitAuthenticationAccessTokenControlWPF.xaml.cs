/*
 * Holds a Git access token typed by the user and converts between it and an OAuthTokenParam of the
 * AccessToken scheme. The parent authentication control loads it through SetAuthInfo, checks it
 * with ValidateControl and reads it through GetAuthInfo.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using System.Windows;

namespace Selmerel.QueryEditor
{
    /// <summary>
    ///     Interaction logic for GitAuthenticationAccessTokenControlWPF.xaml
    /// </summary>
    public partial class GitAuthenticationAccessTokenControlWPF : BaseUserControlWPF
    {
        public GitAuthenticationAccessTokenControlWPF()
        {
            InitializeComponent();
        }

        public string AccessToken
        {
            get => accessTokenTextBox.Text;
            set => accessTokenTextBox.Text = value;
        }

        /// <summary>
        /// Expects Token and its AccessToken to be set on authInfo; it also makes this control
        /// visible.
        /// </summary>
        public void SetAuthInfo(OAuthTokenParam authInfo)
        {
            Visibility = Visibility.Visible;
            AccessToken = authInfo.Token.AccessToken.Value;
        }

        public OAuthTokenParam GetAuthInfo()
        {
            // Builds a new parameter from the text box alone, so fields of a previously loaded
            // parameter other than the token are not carried over.
            return new OAuthTokenParam
            {
                ApiSecuritySchemeType = ApiSecuritySchemeType.AccessToken,
                Token = new Token
                {
                    AccessToken = new EncryptedString
                    {
                        Value = AccessToken
                    }
                }
            };
        }

        public ValidationResult ValidateControl()
        {
            // Only a null or empty token fails; the text is not trimmed first.
            if (string.IsNullOrEmpty(AccessToken))
            {
                return new ValidationResult(false, Localizable.Messages.GitEmptyAccessTokenExceptionMessage.Text);
            }

            return new ValidationResult(true, string.Empty);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            accessTokenLabel.Content = Localizable.Controls.GitAccessTokenLabel_Text;
        }
    }
}
