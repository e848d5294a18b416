/*
 * Collects an HTTP username and password for Git and converts them to and from an OAuthTokenParam
 * of the Http scheme. The parent authentication control loads it with SetAuthInfo, checks it with
 * ValidateControl and reads it with GetAuthInfo.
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
    ///     Interaction logic for GitAuthenticationHttpControlWPF.xaml
    /// </summary>
    public partial class GitAuthenticationHttpControlWPF : BaseUserControlWPF
    {
        public GitAuthenticationHttpControlWPF()
        {
            InitializeComponent();
        }

        public string Username
        {
            get => selmerelTextBoxUsername.Text;
            set => selmerelTextBoxUsername.Text = value;
        }

        public string Password
        {
            get => selmerelTextBoxPassword.Text;
            set => selmerelTextBoxPassword.Text = value;
        }

        /// <summary>
        /// Expects Password to be non-null on authInfo; it also makes this control visible.
        /// </summary>
        public void SetAuthInfo(OAuthTokenParam authInfo)
        {
            Visibility = Visibility.Visible;
            Username = authInfo.Username;
            Password = authInfo.Password.Value;
        }

        public OAuthTokenParam GetAuthInfo()
        {
            // The password text is wrapped in a new EncryptedString, while the username is stored
            // as typed.
            return new OAuthTokenParam
            {
                ApiSecuritySchemeType = ApiSecuritySchemeType.Http,
                Username = Username,
                Password = new EncryptedString
                {
                    Value = Password
                }
            };
        }

        public ValidationResult ValidateControl()
        {
            // The username is checked before the password, so when both are blank only the
            // username message comes back; values of only whitespace also fail.
            if (string.IsNullOrWhiteSpace(Username))
            {
                return new ValidationResult(false, Localizable.Messages.GitEmptyUsernameExceptionMessage.Text);
            }

            if (string.IsNullOrWhiteSpace(Password))
            {
                return new ValidationResult(false, Localizable.Messages.GitEmptyPasswordExceptionMessage.Text);
            }

            return new ValidationResult(true, string.Empty);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            selmerelLabelPassword.Content = Localizable.Controls.Password;
            selmerelLabelUsername.Content = Localizable.Controls.Username;
        }
    }
}
