using System;
using System.IO;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Microsoft.Identity.Client;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for AzureSqlAuthenticationBaseControl.xaml
    /// </summary>
    public partial class AzureSqlAuthenticationBaseControlWPF : BaseUserControlWPF
    {
        #region Variables        
        private DatabaseInfo _dbInfo;
        /// <summary>
        /// Set while code fills the fields so the TextChanged handlers skip writing back to DbInfo.
        /// </summary>
        public bool ChangingProgrammatically;
        #endregion

        #region Properties
        public AuthenticationType AuthenticationType { get; set; }
        /// <summary>
        /// Supplied by the hosting control, which does the actual sign-in. If it is left null,
        /// GenerateToken awaits a null task and throws.
        /// </summary>
        public Func<DatabaseInfo, IPublicClientApplication, string[], Task<AuthenticationResult>> GenerateTokenHandler { get; set; }

        #endregion

        /// <summary>
        /// UI components constructor
        /// </summary>
        public AzureSqlAuthenticationBaseControlWPF()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Information object of the active connection
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get => _dbInfo;
            // Every assignment, null included, refreshes the view.
            set
            {
                _dbInfo = value;
                RefreshView();
            }
            
        }

        /// <summary>
        /// Placeholder method for refreshing the view
        /// </summary>
        protected virtual void RefreshView()
        {

        }

        /// <summary>
        /// This event fires when the redirect uri value changes by the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBoxRedirectURI_TextChanged(object sender, EventArgs e)
        {
            // Edits made while no DbInfo is set are not stored anywhere.
            if (ChangingProgrammatically) return;
            var textBox = sender as TextBox;
            if (_dbInfo != null)
            {
                _dbInfo.RedirectUri = textBox.Text;
            }
        }

        /// <summary>
        /// This event fires when the server name value changes by the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBoxServer_TextChanged(object sender, EventArgs e)
        {
            if (ChangingProgrammatically) return;
            var textBox = sender as TextBox;
            if (_dbInfo != null)
            {
                _dbInfo.Server = textBox.Text;
            }
        }

        /// <summary>
        /// This event fires when the client ID value changes by the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBoxClientID_TextChanged(object sender, EventArgs e)
        {
            if (ChangingProgrammatically) return;
            var textBox = sender as TextBox;
            if (_dbInfo != null)
            {
                _dbInfo.ClientId = textBox.Text;
            }
        }

        /// <summary>
        /// This event fires when the password value changes by the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBoxPwd_TextChanged(object sender, EventArgs e)
        {
            if (ChangingProgrammatically) return;
            var textBox = sender as PasswordBox;
            if (_dbInfo != null)
            {
                _dbInfo.Password = textBox.Password;
            }
        }

        /// <summary>
        /// This event fires when the username value changes by the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBoxUser_TextChanged(object sender, EventArgs e)
        {
            if (ChangingProgrammatically) return;
            var textBox = sender as TextBox;
            if (_dbInfo != null)
            {
                _dbInfo.User = textBox.Text;
            }
        }

        /// <summary>
        /// Raise the event handler for when authentication changes by the user
        /// </summary>
        public event AuthListChanged OnAuthListChanged;

        public void RaiseAuthListChanged()
        {
            OnAuthListChanged?.Invoke();
        }

        /// <summary>
        /// Triggered when the "Request Token" button is clicked, generate access token and store relevant info for further database connection
        /// </summary>
        /// <param name="dbInfo"></param>
        /// <param name="app"></param>
        /// <param name="scopes"></param>
        /// <returns></returns>
        protected async Task<AuthenticationResult> GenerateToken(DatabaseInfo dbInfo, IPublicClientApplication app, string[] scopes)
            => await GenerateTokenHandler?.Invoke(dbInfo, app, scopes);
        
        /// <summary>
        /// This event fires when the user clicks on the "Request Token" button - checks whether both username and access token match
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void buttonRequestToken_Click(object sender, EventArgs e)
        {
            // The cursor is reset in finally, so it is cleared on the early returns and on errors
            // as well.
            Cursor = Cursors.Wait;
            try
            {
                // The redirect address and server are checked before any provider call, and the
                // first missing one is reported.
                if (string.IsNullOrEmpty(_dbInfo?.RedirectUri))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.AzureSqlServer_RedirectIsRequired.Text);
                    return;
                }
                if (string.IsNullOrEmpty(_dbInfo?.Server))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.AzureSqlServer_ServerIsRequired.Text);
                    return;
                }

                AuthenticationResult result = await AcquireTokenAsync(_dbInfo);
                // The signed-in account must be the user typed in. Integrated authentication is
                // exempt because it signs in as the current Windows account. A null result makes
                // the names differ, so it is reported as a mismatch rather than raising the event.
                if (result?.Account.Username != _dbInfo?.User && AuthenticationType != AuthenticationType.ActiveDirectoryIntegrated)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AzureSqlServer_UserDoesNotMatch.Text, result?.Account.Username, _dbInfo?.User));
                    return;
                }

                // Raised only when a token came back and the user check passed.
                RaiseAuthListChanged();
            }
            catch (MsalClientException msalEx)
            {
                InfoBoxWPF.ShowError(msalEx.Message);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AzureSqlServer_AuthenticationError.Text, ex.Message));
            }
            finally
            {
                Cursor = null;
            }
        }
        #region Private Methods

        /// <summary>
        /// This method gets the authentication provider and gets the access token from it
        /// </summary>
        /// <param name="dbInfo"></param>
        /// <returns></returns>
        private async Task<AuthenticationResult> AcquireTokenAsync(DatabaseInfo dbInfo)
        {
            // The cast assumes the provider for this connection is an AzureSqlDbProvider. Any
            // other provider throws here, and the caller reports that as an authentication error.
            var authenticationProvider = ((AzureSqlDbProvider)dbInfo?.GetProvider()).AuthProvider;

            IPublicClientApplication app = await authenticationProvider.AuthenticationApiClient(dbInfo);

            var scopes = new[] { "https://database.windows.net//.default" };
            var result = await GenerateToken(dbInfo, app, scopes);

            // The token is stored and the cache uploaded only when a token came back for the
            // expected user. This is the same rule the button handler checks afterwards.
            if (result?.AccessToken != null 
                && (result.Account.Username == dbInfo.User || AuthenticationType == AuthenticationType.ActiveDirectoryIntegrated))
            {
                dbInfo.AccessToken = result.AccessToken;
                // Stored as display text in local time, for example a long date followed by ", "
                // and a long time. It is not parsed back anywhere shown here.
                dbInfo.ExpiresOn = result.ExpiresOn.LocalDateTime.ToLongDateString() + ", " + result.ExpiresOn.LocalDateTime.ToLongTimeString();

                // The local token cache file is copied to the matching path on the server, so the
                // server can use the same sign-in.
                var sourcePath = authenticationProvider.CacheFilePath(dbInfo);
                var targetFilePath = await authenticationProvider.GetServerFilePath(dbInfo);

                FileUploadSettings settings = new()
                {
                    UserFilePath = sourcePath,
                    TargetFilePath = targetFilePath,
                    TargetFileName = Path.GetFileName(targetFilePath),
                    EncryptFile = false
                };

                // The upload is awaited, so a failure surfaces through the button handler's error
                // display. The token has already been saved in dbInfo by then.
                await AsyncHelpers.Start(
                    () => JaldaLinContext.Client.Servers.CurrentAsync.UploadFileOnServer(settings));
            }
            return result;
        }

        #endregion

        /// <summary>
        /// This method reduces the token size for better display by maintaining the first and last five characters and hiding the rest
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public string MinimizeTokenDisplay(string token)
        {
            if (token == null) return null;
            // A token of 5 or fewer characters is shown unchanged. Longer tokens show the first 5
            // characters, 16 asterisks and the last 5. A 6-character token therefore shows
            // overlapping characters, 26 in all.
            return token.Length <= 5 ? token : token[..5] + "****************" + token[^5..];
        }

        /// <summary>
        /// Turns Visibility of relevant fields to Collapsed that are not required for AzureSQL connection
        /// </summary>
        public void VisibleAzureSqlServerAuthConnection()
        {
            // Hides everything except server, user and password.
            panelClient.Visibility = System.Windows.Visibility.Collapsed;
            panelRedirect.Visibility = System.Windows.Visibility.Collapsed;
            panelBtnRequest.Visibility = System.Windows.Visibility.Collapsed;
            panelAccess.Visibility = System.Windows.Visibility.Collapsed;
            panelExpires.Visibility = System.Windows.Visibility.Collapsed;
            panelNote.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        ///  Turns Visibility of relevant fields to Collapsed that are not required for AzureSQLActiveDirectoryMFA connection
        /// </summary>
        public void VisibleAzureSqlActiveDirectoryMFAConnection()
        {
            // Hides only the password; the user name is still needed as the login hint.
            panelPassword.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Turns Visibility of relevant fields to Collapsed that are not required for AzureSQLActiveDirectoryIntegrated connection
        /// </summary>
        public void VisibleAzureSqlActiveDirectoryIntegratedConnection()
        {
            // No user or password is entered because integrated sign-in uses the current Windows
            // account.
            panelUser.Visibility = System.Windows.Visibility.Collapsed;
            panelPassword.Visibility = System.Windows.Visibility.Collapsed;
            panelRedirect.Visibility = System.Windows.Visibility.Collapsed;
        }       
    }
}
