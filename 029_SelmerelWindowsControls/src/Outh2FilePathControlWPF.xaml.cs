/*
 * Obtains Google OAuth2 user tokens from a chosen client-secrets JSON file and stores them on one
 * of two targets: Connection.Authentication when Connection is set, otherwise
 * DbInfo.WebAuthentication. The user picks the file and a timeout; ButtonGetToken_Click reads the
 * file's secrets and runs the browser authorization flow under the cancellation timer from
 * GetCancellationToken. It reauthorizes if the token has already expired, then writes client ID,
 * secret, both tokens, project ID and UTC expiry through the matching Set method. RefreshView
 * copies the stored values back into the controls, showing tokens masked by MinimizeTokenDisplay,
 * while the copy buttons put the full tokens on the clipboard. The _Refreshing flag stops the
 * file-path and timeout handlers from writing back while RefreshView loads values.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Bigquery.v2;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for Outh2FilePathControlWPF.xaml
    /// </summary>
    public partial class Outh2FilePathControlWPF : BaseUserControlWPF
    {
        #region Fields (5)

        /// <summary>
        /// Passed as is to CancellationTokenSource.CancelAfter, whose int argument is in
        /// milliseconds, so it allows 500000 ms (500 seconds) when the timeout box is empty or not
        /// above zero.
        /// </summary>
        const int DefaultTimeoutInSeconds = 500000;
        /// <summary>
        /// Scope requested when Connection is the target; DbInfo targets get the BigQuery scope
        /// instead.
        /// </summary>
        private const string GoogleCloudScopeAccess = "https://www.googleapis.com/auth/cloud-platform";
        private FtpConnectInfo _Connection;
        /// <summary>
        /// True only while RefreshView loads the controls; the FilePathChanged and ValueChanged
        /// handlers return at once while it is set.
        /// </summary>
        private bool _Refreshing = false;
        private DatabaseInfo _DbInfo;

        #endregion Fields

        #region Constructors (1)

        public Outh2FilePathControlWPF()
        {
            InitializeComponent();

            // Sets up the picker for a single JSON file rather than a directory.
            filePathTextBoxAndButtonControlServicePath.AllowFileEdit = true;
            filePathTextBoxAndButtonControlServicePath.AllowSkinning = true;
            filePathTextBoxAndButtonControlServicePath.ApplyControlFormatting = false;
            filePathTextBoxAndButtonControlServicePath.DesignerContext = null;
            filePathTextBoxAndButtonControlServicePath.FileContext = null;
            filePathTextBoxAndButtonControlServicePath.FileTypes = new[] { Selmerel.Core.FileType.Json };
            filePathTextBoxAndButtonControlServicePath.FileUsage = Core.FileUsage.None;
            filePathTextBoxAndButtonControlServicePath.IsDirectory = false;
            filePathTextBoxAndButtonControlServicePath.SuspendFocusBasedNotification = false;

            buttonCopy.Image = Localizable.Images.Copy16_Image;
            buttonRefreshCopy.Image = Localizable.Images.Copy16_Image;

            buttonCopy.Click += ButtonCopy_Click;
            buttonRefreshCopy.Click += buttonRefreshCopy_Click;
            filePathTextBoxAndButtonControlServicePath.FilePathChanged += FilePathTextBoxAndButtonControlServicePath_FilePathChanged;
            buttonGetToken.Click += ButtonGetToken_Click;

            // The token and expiry labels stay empty until RefreshView fills them from a target.
            labelAccessValue.Content = string.Empty;

            labelExpiresAtValue.Content = string.Empty;

            labelOuthPath.Content = Localizable.Strings.OAuth2FilePath;

            // Timeout edits are stored on the target as whole numbers, which GetCancellationToken
            // later treats as seconds.
            numericUpDownTimeout.ValueChanged += NumericUpDownTimeout_ValueChanged;
        }
        #endregion Constructors

        #region Properties (2)

        public DatabaseInfo DbInfo
        {
            get => _DbInfo;
            set
            {
                // Assigning null stores it without refreshing.
                _DbInfo = value;
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        public FtpConnectInfo Connection
        {
            get => _Connection;
            set
            {
                // A non-null Connection takes priority over DbInfo throughout this control,
                // including the scope chosen in ButtonGetToken_Click.
                _Connection = value;
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        #endregion Properties

        #region Methods (12)

        // Private Methods (12) 

        private void NumericUpDownTimeout_ValueChanged(object sender, EventArgs e)
        {
            // Skips while RefreshView assigns the box and when the box is empty; the int cast
            // drops any fraction, so 12.9 is stored as 12.
            if (_Refreshing || !numericUpDownTimeout.Value.HasValue)
            {
                return;
            }

            if (Connection != null)
            {
                // Value is nullable. An empty box returns above, so .Value is set here.
                Connection.Authentication.RequestTokenTimeout = (int)numericUpDownTimeout.Value.Value;
                // Returning here leaves DbInfo unchanged when both targets are set.
                return;
            }

            if (DbInfo != null)
            {
                DbInfo.WebAuthentication.RequestTokenTimeout = (int)numericUpDownTimeout.Value.Value;
            }
        }

        /// <summary>
        /// Generates credentials using the selected OAuth2 client secrets file.
        /// </summary>
        private void ButtonGetToken_Click(object sender, EventArgs e)
        {
            try
            {
                // Connection targets ask for the cloud-platform scope; otherwise the BigQuery
                // scope from BigqueryService is requested.
                var scope = Connection != null ? GoogleCloudScopeAccess : BigqueryService.Scope.Bigquery;
                var scopes = new List<string>() { scope };
                // The same fixed user name is passed on every authorization call.
                const string UserUsedToCheckForAuthentication = "user";

                // An empty path fails before the file is read; the FSException is shown by the
                // general catch below.
                if (string.IsNullOrEmpty(filePathTextBoxAndButtonControlServicePath.FilePath.Path))
                {
                    throw new FSException(Localizable.Messages.PleaseProvideOAuth2File.Text);
                }

                // GetClientSecrets turns any read or parse failure into an InvalidOAuthFile
                // FSException.
                var secrets = GetClientSecrets();
                // The timeout starts here, before the browser flow, and the same token is passed
                // to both AuthorizeAsync and ReauthorizeAsync.
                var tokenSource = GetCancellationToken();
                // Prompt "consent" asks Google to show the consent screen on each run.
                var initializer =
                    new GoogleAuthorizationCodeFlow.Initializer
                    {
                        Prompt = "consent"
                    };
                initializer.ClientSecrets = secrets;

                // Blocks the UI thread until the user finishes the browser flow or the timeout
                // cancels it.
                var credential = GoogleWebAuthorizationBroker
                    .AuthorizeAsync(initializer, scopes, UserUsedToCheckForAuthentication, tokenSource.Token, null)
                    .GetAwaiter().GetResult();

                // Both tokens are required; a credential missing either one is reported as a
                // failed request.
                if (credential == null || string.IsNullOrEmpty(credential.Token.AccessToken) || string.IsNullOrEmpty(credential.Token.RefreshToken))
                {
                    throw new FSException(Localizable.Messages.ErrorObtainingTokenGCP.Text);
                }

                // Expiry is IssuedUtc plus ExpiresInSeconds, e.g. issued 10:00:00 UTC with 3599
                // seconds gives 10:59:59 UTC, compared against UtcNow so both sides are UTC.
                DateTime? tokenExpiringTime = credential?.Token?.IssuedUtc.AddSeconds((double)credential.Token.ExpiresInSeconds);
                var dateTimeUtcNow = DateTime.UtcNow;

                // Only a token that has already expired triggers ReauthorizeAsync on the same
                // credential.
                if (tokenExpiringTime < dateTimeUtcNow)
                {
                    GoogleWebAuthorizationBroker
                        .ReauthorizeAsync(credential, tokenSource.Token)
                        .GetAwaiter().GetResult();
                }

                // Shown in local time; when a target is set, RefreshView below rewrites this label
                // from the stored TokenExpiryDateTime as long date and long time.
                labelExpiresAtValue.Content = credential?.Token?.IssuedUtc.AddSeconds((double)credential.Token.ExpiresInSeconds).ToLocalTime().ToString();

                // Only one target is written, Connection first, matching the scope chosen at the
                // top.
                if (Connection != null)
                {
                    SetGoogleCloudCredentials(secrets, credential);
                }
                else
                {
                    SetGoogleBigQueryCredentials(secrets, credential);
                }

                // Redisplays the stored tokens masked, updates copy-button visibility and shows
                // the stored expiry.
                RefreshView();

            }
            catch (AggregateException)
            {
                // An AggregateException is reported as a timed-out request; every other exception,
                // including the FSExceptions thrown above, goes to the next catch and is shown
                // through InfoBoxWPF.
                InfoBoxWPF.ShowError(Localizable.Messages.RequestTimedOutPleaseTryAgain.Text);
            }
            catch (Exception ep)
            {
                InfoBoxWPF.ShowError(ep);
            }
        }

        /// <summary>
        /// Copies secrets and tokens onto Connection.Authentication; the expiry is kept in UTC and
        /// RefreshView converts it to local time for display.
        /// </summary>
        private void SetGoogleCloudCredentials(ClientSecrets secrets, UserCredential credential)
        {
            if (Connection is null)
            {
                return;
            }

            Connection.Authentication.ConsumerKey.Value = secrets.ClientId;
            Connection.Authentication.ConsumerSecret.Value = secrets.ClientSecret;
            Connection.Authentication.AccessToken = credential.Token.AccessToken;
            Connection.Authentication.RefreshToken = credential.Token.RefreshToken;
            Connection.Authentication.ProjectId = GetProjectIdForGCP();
            Connection.Authentication.TokenExpiryDateTime = credential.Token.IssuedUtc.AddSeconds((double)credential.Token.ExpiresInSeconds);
        }

        /// <summary>
        /// Same fields as SetGoogleCloudCredentials, written to DbInfo.WebAuthentication instead.
        /// </summary>
        private void SetGoogleBigQueryCredentials(ClientSecrets secrets, UserCredential credential)
        {
            if (DbInfo is null)
            {
                return;
            }

            DbInfo.WebAuthentication.ConsumerKey.Value = secrets.ClientId;
            DbInfo.WebAuthentication.ConsumerSecret.Value = secrets.ClientSecret;
            DbInfo.WebAuthentication.AccessToken = credential.Token.AccessToken;
            DbInfo.WebAuthentication.RefreshToken = credential.Token.RefreshToken;
            DbInfo.WebAuthentication.ProjectId = GetProjectIdForGCP();
            DbInfo.WebAuthentication.TokenExpiryDateTime = credential.Token.IssuedUtc.AddSeconds((double)credential.Token.ExpiresInSeconds);
        }

        private CancellationTokenSource GetCancellationToken()
        {
            var cancellationTokenSource = new CancellationTokenSource();

            // The box value counts as seconds: 30 becomes CancelAfter(30000), and decimal.ToInt32
            // truncates, so 2.7 gives 2000 ms. An empty box compares false against zero and falls
            // through to the default.
            if (numericUpDownTimeout.Value > 0d)
            {
                cancellationTokenSource.CancelAfter((decimal.ToInt32((decimal)numericUpDownTimeout.Value.Value)) * 1000);
            }
            else
            {
                cancellationTokenSource.CancelAfter(DefaultTimeoutInSeconds);
            }
            return cancellationTokenSource;
        }

        private ClientSecrets GetClientSecrets()
        {
            try
            {
                // GoogleClientSecrets.FromFile parses the JSON; only its Secrets part, client ID
                // and secret, is returned.
                return GoogleClientSecrets.FromFile(filePathTextBoxAndButtonControlServicePath.FilePath.Path).Secrets;
            }
            catch (Exception)
            {
                // Any exception, whether a missing file or bad JSON, becomes the same
                // InvalidOAuthFile message.
                throw new FSException(Localizable.Messages.InvalidOAuthFile.Text);
            }

        }

        /// <summary>
        /// Copies the full stored access token, not the masked label text, and does nothing when it
        /// is empty.
        /// </summary>
        private void ButtonCopy_Click(object sender, System.EventArgs e)
        {
            if (Connection != null)
            {
                if (!string.IsNullOrEmpty(Connection.Authentication.AccessToken))
                {
                    System.Windows.Clipboard.SetText(Connection.Authentication.AccessToken);
                }
            }
            else if (DbInfo != null)
            {
                if (!string.IsNullOrEmpty(DbInfo.WebAuthentication.AccessToken))
                {
                    System.Windows.Clipboard.SetText(DbInfo.WebAuthentication.AccessToken);
                }
            }
        }

        /// <summary>
        /// Same as ButtonCopy_Click, for the refresh token.
        /// </summary>
        private void buttonRefreshCopy_Click(object sender, System.EventArgs e)
        {
            if (Connection != null)
            {
                if (!string.IsNullOrEmpty(Connection.Authentication.RefreshToken))
                {
                    System.Windows.Clipboard.SetText(Connection.Authentication.RefreshToken);
                }
            }
            else if (DbInfo != null)
            {
                if (!string.IsNullOrEmpty(DbInfo.WebAuthentication.RefreshToken))
                {
                    System.Windows.Clipboard.SetText(DbInfo.WebAuthentication.RefreshToken);
                }
            }
        }

        /// <summary>
        /// Reads the file again and takes project_id from the "web" section, or from "installed"
        /// when "web" is absent. If neither section or project_id exists, the null token throws and
        /// the error reaches ButtonGetToken_Click's catch.
        /// </summary>
        private string GetProjectIdForGCP()
        {
            string fileContent = File.ReadAllText(filePathTextBoxAndButtonControlServicePath.FilePath.Path);
            var jsonObject = JObject.Parse(fileContent);
            var jsonObjectWeb = jsonObject.SelectToken("web");

            if (jsonObjectWeb is null)
            {
                jsonObjectWeb = jsonObject.SelectToken("installed");
            }

            var token = jsonObjectWeb.SelectToken("project_id");

            return token.ToString();
        }

        /// <summary>
        /// Keeps the first and last five characters around sixteen asterisks, so abcdefghijkl
        /// becomes abcde****************hijkl. Tokens of five characters or fewer are shown whole,
        /// and a 6-character token repeats its middle characters in both ends.
        /// </summary>
        private string MinimizeTokenDisplay(string token)
        {
            if (token == null)
            {
                return string.Empty;
            }
            var minimizedToken = string.Empty;

            if (token?.Length > 5)
            {
                minimizedToken = token.Substring(0, 5) + "****************" + token.Substring(token.Length - 5);
                return minimizedToken;
            }
            else
            {
                minimizedToken = token;
                return minimizedToken;
            }
        }

        /// <summary>
        /// Stores the picked path on the target, Connection first, while RefreshView is not
        /// loading.
        /// </summary>
        private void FilePathTextBoxAndButtonControlServicePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            if (Connection != null)
            {
                {
                    Connection.Authentication.FilePath = filePathTextBoxAndButtonControlServicePath.FilePath.Path;
                }
            }
            else
            {
                if (DbInfo != null)
                {
                    DbInfo.WebAuthentication.FilePath = filePathTextBoxAndButtonControlServicePath.FilePath.Path;
                }
            }
        }

        private void RefreshView()
        {
            // Set first so the handlers triggered by assigning the picker path and the timeout
            // value return without writing back.
            _Refreshing = true;
            filePathTextBoxAndButtonControlServicePath.FilePath = new FilePath(Connection != null ? Connection.Authentication.FilePath : DbInfo?.WebAuthentication.FilePath, true);

            if (Connection != null)
            {
                labelAccessValue.Content = string.IsNullOrEmpty(Connection.Authentication.AccessToken) ? string.Empty : MinimizeTokenDisplay(Connection.Authentication.AccessToken);
                labelRefreshValue.Content = string.IsNullOrEmpty(Connection.Authentication.RefreshToken) ? string.Empty : MinimizeTokenDisplay(Connection.Authentication.RefreshToken);
                // Hidden rather than Collapsed keeps the buttons' layout space when there is no
                // token to copy.
                buttonCopy.Visibility = !string.IsNullOrEmpty(Connection.Authentication.AccessToken) ? Visibility.Visible : Visibility.Hidden;
                buttonRefreshCopy.Visibility = !string.IsNullOrEmpty(Connection.Authentication.RefreshToken) ? Visibility.Visible : Visibility.Hidden;
                numericUpDownTimeout.Value = Connection.Authentication.RequestTokenTimeout;
                // An unset expiry (default DateTime) shows as empty; otherwise the stored UTC time
                // is converted to local and shown as long date plus long time.
                labelExpiresAtValue.Content = Connection.Authentication.TokenExpiryDateTime == default ? string.Empty : Connection.Authentication.TokenExpiryDateTime.ToLocalTime().ToLongDateString() + ", " + Connection.Authentication.TokenExpiryDateTime.ToLocalTime().ToLongTimeString();
            }
            else
            {
                // Only this branch calls UncPathLabelVisibility(false) on the picker.
                filePathTextBoxAndButtonControlServicePath.UncPathLabelVisibility(false);
                // This branch reads DbInfo directly, so it needs DbInfo to be set whenever
                // Connection is null.
                buttonCopy.Visibility = !string.IsNullOrEmpty(DbInfo.WebAuthentication.AccessToken) ? Visibility.Visible : Visibility.Hidden;
                buttonRefreshCopy.Visibility = !string.IsNullOrEmpty(DbInfo.WebAuthentication.RefreshToken) ? Visibility.Visible : Visibility.Hidden;
                labelAccessValue.Content = string.IsNullOrEmpty(DbInfo.WebAuthentication.AccessToken) ? string.Empty : MinimizeTokenDisplay(DbInfo.WebAuthentication.AccessToken);
                labelRefreshValue.Content = string.IsNullOrEmpty(DbInfo.WebAuthentication.RefreshToken) ? string.Empty : MinimizeTokenDisplay(DbInfo.WebAuthentication.RefreshToken);
                numericUpDownTimeout.Value = DbInfo.WebAuthentication.RequestTokenTimeout;
                labelExpiresAtValue.Content = DbInfo.WebAuthentication.TokenExpiryDateTime == default ? string.Empty : DbInfo.WebAuthentication.TokenExpiryDateTime.ToLocalTime().ToLongDateString() + ", " + DbInfo.WebAuthentication.TokenExpiryDateTime.ToLocalTime().ToLongTimeString();
            }
            // Cleared after every control is loaded, so later user edits are written to the
            // target.
            _Refreshing = false;
        }
        #endregion Methods
    }
}
