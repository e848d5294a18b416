/*
 * Provides a WPF control that gathers authorization-code OAuth settings (authorization URL, token
 * URL, client id and secret), gets a token through either an embedded login form or the system
 * default browser, and shows the resulting tokens. Change handlers copy non-empty field values
 * into the shared OAuthInfo object. SetAuthInfo then rebuilds OAuthInfo from the fields and
 * validates them, and both the token request and the embedded cache clearing run it first. The
 * embedded path hands off to APITokenProviderWPF and gets its result back in AuthFormClosed. The
 * default-browser path starts the browser, waits on a local port for the redirect query and
 * exchanges its code for a token. Two static flags keep the browser checkbox choices across every
 * instance of the control in the process.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.WindowsControlsWPF;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.Json;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for OAuthAuthorizationCodeSecurityControlWPF.xaml
    /// </summary>
    public partial class OAuthAuthorizationCodeSecurityControlWPF : ApiSecurityBaseControlWPF
    {
        /// <summary>
        /// Holds the full refresh token value, while the refreshToken label shows only a shortened
        /// form; the copy button reads this field.
        /// </summary>
        public string _RefreshToken;
        public bool IsCloudControl { get; set; }
        /// <summary>
        /// Holds the full access token value behind the shortened accessToken label, for the
        /// clipboard copy.
        /// </summary>
        public string _AccessToken {  get; set; }
        /// <summary>
        /// Static, so the choice made in one instance is restored by the constructor of the next
        /// instance.
        /// </summary>
        private static bool DefaultBrowserChecked { get; set; }
        private static bool DisableCookies { get; set; }

        /// <summary>
        /// Chains to the parameterless constructor first, so OAuthInfo already exists and the
        /// change handlers are wired before this body runs.
        /// </summary>
        public OAuthAuthorizationCodeSecurityControlWPF(OAuthFlowObject oAuthFlow, RestApiSecurity restApiSecurity) : this()
        {
            // Setting Text fires TextBoxAuthUrl_TextChanged, which copies a non-empty URL into
            // OAuthInfo.AuthUrl; a null flow URL becomes an empty box and leaves OAuthInfo
            // unchanged.
            textBoxAuthUrl.Text = oAuthFlow.AuthorizationUrl ?? string.Empty;
            textBoxAccessTokenUrl.Text = oAuthFlow.TokenUrl ?? string.Empty;
            SchemeType = restApiSecurity.Type;
            OAuthInfo.ApiSecuritySchemeType = SchemeType;
            OAuthInfo.oAuthFlowObjectType = OAuthFlowObjectType.authorization_code;   
        }

        public OAuthAuthorizationCodeSecurityControlWPF()
        {
            // Must run before any named control is touched below.
            InitializeComponent();
            buttonCopy.Content = new Image { Source = IconManager.GetIcon(Localizable.Images.Copy16_Image) };
            buttonCopyRefreshToken.Content = new Image { Source = IconManager.GetIcon(Localizable.Images.Copy16_Image) };
            checkboxDefaultBrowser.IsChecked = DefaultBrowserChecked;
            // The disable-cookies option is shown only while the default-browser option is on, and
            // its remembered value is applied only when it is visible.
            checkboxDisableCookies.Visibility = DefaultBrowserChecked ? Visibility.Visible : Visibility.Hidden;
            checkboxDisableCookies.IsChecked = DisableCookies && checkboxDisableCookies.Visibility == Visibility.Visible;
            // Handlers are attached after the restored checkbox states are set, so restoring state
            // does not run them.
            checkboxDefaultBrowser.Checked += DefaultBrowserChecked_CheckChanged;
            checkboxDefaultBrowser.Unchecked += DefaultBrowserChecked_CheckChanged;
            checkboxDisableCookies.Checked += CheckboxDisableCookies_Checked;
            checkboxDisableCookies.Unchecked += CheckboxDisableCookies_Checked;
            buttonRequestToken.Click += ButtonRequestToken_Click;
            btnClearCookies.Click += BtnClearCookies_Click;
            buttonCopyRefreshToken.Click += ButtonCopyRefreshToken_Click;
            textBoxAuthUrl.TextChanged += TextBoxAuthUrl_TextChanged;
            textBoxAccessTokenUrl.TextChanged += TextBoxAccessTokenUrl_TextChanged;
            textBoxClientId.TextChanged += TextBoxClientId_TextChanged;
            textBoxClientSecret.PasswordChanged += TextBoxClientSecret_TextChanged;
            btnAdditional.Click += BtnAdditional_Click;
            buttonCopy.Click += ButtonCopy_Click;
            btnAdditional.Content = Localizable.Controls.FormAdditionalParameter_ButtonText;
            // Created here because the text and password handlers write into it, including when
            // the other constructor fills the URL boxes.
            OAuthInfo = new OAuthTokenParam();
            buttonCopy.ToolTip = Localizable.Strings.CopyAccessTokenToClipboard;
            buttonCopyRefreshToken.ToolTip = Localizable.Strings.CopyRefreshTokenToClipboard;
        }

        private void CheckboxDisableCookies_Checked(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) state counts as false.
            DisableCookies = checkboxDisableCookies.IsChecked ?? false;
        }

        /// <summary>
        /// Builds a login form only to call ClearBrowserCache on it; the form is not shown here.
        /// </summary>
        private void ClearFormBrowserCookies(string url)
        {
            OAuth2LoginFormWPF formWPF = new OAuth2LoginFormWPF(url, OAuthInfo.CallbackUrl, OAuthInfo.IgnoreCertificateErrors);
            formWPF.ClearBrowserCache();

        }
        private void DeleteCefBrowserCookies()
        {
            // Rebuilds and validates OAuthInfo first, because the redirect URI passed below comes
            // from it; invalid fields abort with their errors marked.
            if (!SetAuthInfo())
                return;

            ClearFormBrowserCookies(APITokenProviderWPF.GetRedirectUri(OAuthInfo));

            InfoBoxWPF.ShowMessage(Localizable.Messages.ClearCookiesSuccess.Text);
        }
        /// <summary>
        /// Returns the cookie file path inside a profile folder, or null when the folder has no
        /// such file.
        /// </summary>
        private string CheckPathExistence(string profileDir)
        {
            string path = System.IO.Path.Combine(profileDir, "cookies.sqlite");
            return System.IO.File.Exists(path) ? path : null;
        }

        /// <summary>
        /// Checks only the immediate subfolders, in the order GetDirectories returns them, and
        /// returns the first one that has a cookie file, or null when none has one.
        /// </summary>
        private string FindFirefoxCookiesPath(string path, string searchPattern)
        {
            string[] subDirs = Directory.GetDirectories(path, searchPattern, SearchOption.TopDirectoryOnly);
            foreach (string profileDir in subDirs)
            {
                string cookiesPath = CheckPathExistence(profileDir);
                if (cookiesPath != null)
                    return cookiesPath;
            }

            return null;
        }

        private string ConstructFirefoxPath()
        {
            // Profile folders are looked up under the roaming application data folder; every
            // subfolder name matches the pattern.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Mozilla\Firefox\Profiles");
            string searchPattern = "*.*";

            return FindFirefoxCookiesPath(path, searchPattern);
        }

        /// <summary>
        /// Maps a default-browser identifier to its cookie file path. Two identifiers share one
        /// case. For "ChromeHTML" the result is the local app data folder joined with the vendor
        /// folder and "User Data\Default\Network\Cookies". Any other identifier gives null, which
        /// the caller reports as unsupported.
        /// </summary>
        private string GetDefaultBrowserCookiePath(string defaultBrowserName, string userDataPath, string localPath)
        {
            string cookiesPath;

            switch (defaultBrowserName)
            {
                case "ChromeHTML":
                    cookiesPath = Path.Combine(localPath, @"Google\Chrome", userDataPath);
                    break;

                case "FirefoxURL-308046B0AF4A39CB":
                    cookiesPath = ConstructFirefoxPath();
                    break;

                case "MSEdgeHTM":
                case "AppXq0fevzme2pys62n3e0fbqa7peapykr8v":
                    cookiesPath = Path.Combine(localPath, @"Microsoft\Edge", userDataPath);
                    break;

                default:
                    return null;
            }

            return cookiesPath;
        }

        private string ConstructCookiePath()
        {
            if (!DefaultBrowserOAuth.IsWindowsOs)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DefaultBrowserInvalidOS.Text);
            }

            // Its return value is not used here; only DefaultBrowserName is read afterwards.
            DefaultBrowserOAuth.GetDefaultBrowserPath();
            string defaultBrowserName = DefaultBrowserOAuth.DefaultBrowserName;

            string localPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string userDataPath = @"User Data\Default\Network\Cookies";

            return GetDefaultBrowserCookiePath(defaultBrowserName, userDataPath, localPath);
        }

        private void ConfirmBrowserCookieDeletion()
        {
            // Only an explicit No aborts; any other result goes on to delete the file.
            if (InfoBoxWPF.ShowYesNoWithCaption(string.Format(Localizable.Messages.ClearDefaultBrowserCookiesConfirm.Text), Localizable.Controls.FormOAuthSecurityControlClearCookies) == MessageBoxResult.No)
                return;

            DeleteDefaultBrowserCookies();
        }
        /// <summary>
        /// Any exception from the delete is caught and shown together with the error message, so
        /// the click handler does not throw.
        /// </summary>
        private void HandleFileDeletion(string cookiesPath)
        {
            try
            {
                File.Delete(cookiesPath);
                InfoBoxWPF.ShowMessage(Localizable.Messages.ClearCookiesSuccess.Text);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex, Localizable.Messages.ClearCookiesError.Text);
            }
        }
        private void DeleteDefaultBrowserCookies()
        {
            var cookiesPath = ConstructCookiePath();

            // A null path from an unknown browser and a file that is already gone both lead to the
            // same message.
            if (cookiesPath == null || !File.Exists(cookiesPath))
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.CookiesDeletedOrBrowserNotSupported.Text);
                return;
            }

            HandleFileDeletion(cookiesPath);
        }

        /// <summary>
        /// Checks against false, so an indeterminate checkbox state takes the default-browser path
        /// with its confirmation prompt, while the embedded cache is cleared without asking.
        /// </summary>
        private void BtnClearCookies_Click(object sender, EventArgs e)
        {
            if (checkboxDefaultBrowser.IsChecked == false)
            {
                DeleteCefBrowserCookies();

                return;
            }

            ConfirmBrowserCookieDeletion();
        }

        private void DefaultBrowserChecked_CheckChanged(object sender, EventArgs e)
        {
            // Clears any error that validation set on this checkbox.
            ErrorHandlerWPF.ResetError(checkboxDefaultBrowser);
            DefaultBrowserChecked = checkboxDefaultBrowser.IsChecked.Value;
            checkboxDisableCookies.Visibility = DefaultBrowserChecked ? Visibility.Visible : Visibility.Hidden;
            // Hiding the option sets IsChecked to false. When it was checked, this fires
            // CheckboxDisableCookies_Checked, which sets the static DisableCookies to false, so
            // the option is unchecked the next time it appears.
            checkboxDisableCookies.IsChecked = checkboxDisableCookies.Visibility == Visibility.Visible && DisableCookies;
        }

        private void ButtonCopyRefreshToken_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this._RefreshToken))
            {
                Clipboard.SetText(this._RefreshToken);
            }
        }

        private void ButtonCopy_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this._AccessToken))
            {
                Clipboard.SetText(this._AccessToken);
            }
        }

        /// <summary>
        /// Copies only non-empty values. Clearing the box leaves the old secret in OAuthInfo until
        /// SetAuthInfoToRequest rebuilds it from the fields; the same holds for the three handlers
        /// below.
        /// </summary>
        private void TextBoxClientSecret_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxClientSecret.Password))
            {
                ErrorHandlerWPF.ResetError(textBoxClientSecret);
                this.OAuthInfo.ClientSecret.Value = textBoxClientSecret.Password;
            }
        }

        private void TextBoxClientId_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxClientId.Text))
            {
                ErrorHandlerWPF.ResetError(textBoxClientId);
                this.OAuthInfo.ClientId = textBoxClientId.Text;
            }
        }

        private void TextBoxAccessTokenUrl_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxAccessTokenUrl.Text))
            {
                ErrorHandlerWPF.ResetError(textBoxAccessTokenUrl);
                this.OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
            }
        }

        private void TextBoxAuthUrl_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxAuthUrl.Text))
            {
                ErrorHandlerWPF.ResetError(textBoxAuthUrl);
                this.OAuthInfo.AuthUrl = textBoxAuthUrl.Text;
            }
        }

        /// <summary>
        /// The rebuild must come first: ApplyValidation reads OAuthInfo.CallbackUrl and
        /// oAuthFlowObjectType from the rebuilt object.
        /// </summary>
        private bool SetAuthInfo()
        {
            SetAuthInfoToRequest();
            return ApplyValidation();
        }

        private void ButtonRequestToken_Click(object sender, EventArgs e)
        {
            // Validation failure stops here, with the invalid fields already marked.
            if (!SetAuthInfo())
                return;

            InitiaiteOAuthInfoRequest();
            // Raised as soon as the request starts, whatever its result.
            RaiseAuthListChanged();
        }

        /// <summary>
        /// Replaces OAuthInfo with a new object built from the current fields. Resource, scope,
        /// state, certificate handling, callback URL and additional parameters carry over from the
        /// old object. An empty ResponseType becomes "code", and a null callback gets the default
        /// localhost URL. Inside the initializer OAuthInfo still refers to the old object, so
        /// OAuth2AdditionalParams is read from it.
        /// </summary>
        public void SetAuthInfoToRequest()
        {
            var resource = OAuthInfo.Resource;
            var scope = OAuthInfo.Scope;
            var state = OAuthInfo.State;
            var ignoreCert = OAuthInfo.IgnoreCertificateErrors;
            var callbackUrl = OAuthInfo.CallbackUrl;
            var responseType = string.IsNullOrEmpty(OAuthInfo.ResponseType) ? "code" : OAuthInfo.ResponseType;
            OAuthInfo = new OAuthTokenParam()
            {
                Name = SecurityName,
                ApiSecuritySchemeType = SchemeType,
                AuthUrl = textBoxAuthUrl.Text,
                AccesTokenUrl = textBoxAccessTokenUrl.Text,
                ClientId = textBoxClientId.Text,
                ClientSecret = { Value = textBoxClientSecret.Password },
                Resource = resource,
                Scope = scope,
                State = state,
                IgnoreCertificateErrors = ignoreCert,
                CallbackUrl = callbackUrl ?? "http://localhost:8050/",
                oAuthFlowObjectType = OAuthFlowObjectType.authorization_code,
                ResponseType = responseType,
                OAuth2AdditionalParams = OAuthInfo.OAuth2AdditionalParams
            };

        }

        /// <summary>
        /// Validation marks the default-browser checkbox when the callback uses https, so the error
        /// is cleared when the HTTPS option changes.
        /// </summary>
        protected override void CheckboxHttpsChanged()
        {
            ErrorHandlerWPF.ResetError(checkboxDefaultBrowser);
        }

        private void InitiaiteOAuthInfoRequest()
        {
            // Stored in the static flags so that later instances restore these choices.
            DefaultBrowserChecked = checkboxDefaultBrowser.IsChecked.Value;
            DisableCookies = checkboxDisableCookies.IsChecked ?? false;

            if (checkboxDefaultBrowser.IsChecked == true)
            {
                // SetAuthInfoToRequest always sets authorization_code, so after SetAuthInfo this
                // check passes. A checked box with any other flow type starts nothing.
                if (OAuthInfo.oAuthFlowObjectType == Selmerel.Core.OAuthFlowObjectType.authorization_code
                    || OAuthInfo.oAuthFlowObjectType == Selmerel.Core.OAuthFlowObjectType.authorization_code_PKCE)
                {
                    DefaultBrowserGetOAuth2Token();
                    return;
                }
            }
            else
            {
                APITokenProviderWPF.GetOAuth2Token(this, this.OAuthInfo, false);
            }
        }
        /// <summary>
        /// A browser path that is empty, or a browser name that is not allowed, stops the flow with
        /// an error and no process is started.
        /// </summary>
        private void DefaultBrowserGetOAuth2Token()
        {
            if (!DefaultBrowserOAuth.IsWindowsOs)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DefaultBrowserInvalidOS.Text);
            }

            string defaultBrowserExePath = DefaultBrowserOAuth.GetDefaultBrowserPath();

            if (!defaultBrowserExePath.Equals(string.Empty) && DefaultBrowserOAuth.AllowedDefaultBrowserName())
            {
                // The redirect URI built from OAuthInfo is quoted and wrapped into the arguments
                // for the detected browser.
                var url = GetDefaultBrowserAuthUrl(APITokenProviderWPF.GetRedirectUri(OAuthInfo));
                
                ManageDefaultBrowser(defaultBrowserExePath, url);
            }
            else
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DefaultBrowserInvalidBrowser.Text);
            }
        }

        /// <summary>
        /// Runs CleanTask only when IsCleared reports that cleanup has not yet happened.
        /// </summary>
        private static void ClearResources()
        {
            if (!DefaultBrowserOAuth.IsCleared)
            {
                DefaultBrowserOAuth.CleanTask();
            }
        }

        private void ManageDefaultBrowser(string defaultBrowserExePath, string url)
        {
            // The port comes from the callback URL, and it is the port the redirect will be
            // received on.
            var port = GetPortNumber(OAuthInfo.CallbackUrl);

            if (IsPortListening(port))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DefaultBrowserPortUnavailable.Text);
                return;
            }

            if (port == -1)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DefaultBrowserWrongCallBackFormat.Text);
                return;
            }

            // The flag is appended to the argument string for the browser.
            if (checkboxDisableCookies.IsChecked.Value)
            {
                url += " --incognito";
            }

            // Process.Start can return null when no new process is started; in that case nothing
            // further happens and no message is shown.
            Process process = Process.Start(defaultBrowserExePath, url);
            if (process != null)
            {
                // Replaces the stored default-browser identifier with the name of the started
                // process.
                DefaultBrowserOAuth.DefaultBrowserName = process.ProcessName;
                string query = EstablishSocketConnection(port, process);

                // Resources are released after the query arrives and before it is parsed.
                ClearResources();

                GetDefaultBrowserAuthUrlResponse(query);
            }
        }

        /// <summary>
        /// Returns the browser arguments for the auth url based on the default browser name.
        /// </summary>
        /// <param name="url"></param>
        /// <returns>url</returns>
        private static string GetDefaultBrowserAuthUrl(string url)
        {
            string authUrl;
            string quotedUrl = QuoteArgument(url);
            switch (DefaultBrowserOAuth.DefaultBrowserName)
            {
                case "MSEdgeHTM":
                    authUrl = $"--new-window {quotedUrl}";
                    break;

                case "FirefoxURL-308046B0AF4A39CB":
                    authUrl = $"-new-window {quotedUrl}";
                    break;
                case "ChromeHTML":
                    authUrl = $"{quotedUrl} -new-window";
                    break;
                default:
                    authUrl = string.Empty;
                    break;
            }

            return authUrl;
        }

        private static string QuoteArgument(string url)
        {
            // Wraps the URL in double quotes and escapes inner quotes as %22 so it stays one
            // command-line argument; null becomes "\"\"".
            return "\"" + (url ?? string.Empty).Replace("\"", "%22") + "\"";
        }

        /// <summary>
        /// Checks if port is alive 
        /// </summary>
        /// <param name="port">The port Number</param>
        /// <returns> bool </returns>

        private static bool IsPortListening(int port)
        {
            IPAddress ipAddress = IPAddress.Parse("127.0.0.1");
            return IPGlobalProperties.GetIPGlobalProperties()
                .GetActiveTcpListeners()
                .Any(endpoint => endpoint.Port == port && ipAddress.Equals(endpoint.Address));

        }

        /// <summary>
        /// Gets the port number from the callBackUrl
        /// </summary>
        /// <param name="callbackUrl">The callbackUrl of the OAuthInfo</param>
        /// <returns>int PortNumber </returns>

        private static int GetPortNumber(string callbackUrl)
        {
            string[] split;
            if (callbackUrl.StartsWith("http") && callbackUrl.Contains(':'))
            {
                split = callbackUrl.Split(':');

                if (split.Length > 2)
                {
                    string portStr = split[2];

                    if (portStr[portStr.Length - 1].Equals('/'))
                    {
                        string portSubstring = split[2];
                        return int.TryParse(portSubstring.Substring(0, portSubstring.Length - 1), out int trimmedPort) ? trimmedPort : -1;
                    }
                    return int.TryParse(split[2], out int port) ? port : -1;
                }
            }

            return -1; // Invalid port
        }


        /// <summary>
        /// Receives data from the socket
        /// </summary>
        /// <param name="portNumber">The Port Number to listen on</param>
        /// <param name="process">The Process to initiate</param>
        /// <returns> query full of token</returns>

        private static string EstablishSocketConnection(int portNumber, Process process)
        {
            // The handler window gets the port and the started process, and its ReceiveData result
            // is returned as the redirect query.
            var defaultBrowserOAuth2Handler = new DefaultBrowserOAuth2HandlerWPF(portNumber, process)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            return defaultBrowserOAuth2Handler.ReceiveData();
        }

        /// <summary>
        /// Updates the access token obtained through the default browser.
        /// </summary>
        /// <param name="oAuth2Info"></param>
        /// <param name="authCode"></param>

        private void DefaultBrowserUpdateAccessToken(OAuthTokenParam oAuth2Info, string authCode)
        {
            // The caller passes OAuthInfo itself as oAuth2Info, so the token stored below is the
            // same one read back through oAuth2Info.
            var token = APITokenProviderWPF.AuthenticateByAuthCode(oAuth2Info, authCode);

            OAuthInfo.Token = token;
            // The label shows a shortened form of the token, and the full value goes to the field
            // used for copying.
            accessToken.Content = oAuth2Info.Token?.AccessToken != null ? MinimizeTokenDisplay(oAuth2Info.Token?.AccessToken?.Value) : string.Empty;
            this._AccessToken = oAuth2Info.Token?.AccessToken?.Value;

            refreshToken.Content = oAuth2Info.Token?.RefreshToken != null ? MinimizeTokenDisplay(oAuth2Info.Token?.RefreshToken?.Value) : string.Empty;
            this._RefreshToken = oAuth2Info.Token?.RefreshToken?.Value;
            // Called after the token is stored, so the expiry shown is for the new token.
            expiresIn.Content = GetExpiryDate();

            SetTokenVisibility(oAuth2Info.Token);

            RaiseAuthListChanged();
        }

        public void GetDefaultBrowserAuthUrlResponse(string query)
        {
            // A null or empty query, for example when nothing was received, shows a generic token
            // failure.
            if (string.IsNullOrEmpty(query))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.AccessTokenGenerationFailed.Text);
                return;
            }

            HandleAuthUrlResponse(query);
        }

        private void HandleAuthUrlResponse(string query)
        {
            // All three handlers run in order. "code=abc" gets a token exchange.
            // "error=access_denied" shows "access_denied". A query with both keys does both. A
            // query with neither key, such as "foo=1", shows the failure message.
            NameValueCollection queryParsed = HttpUtility.ParseQueryString(query);
            OAuthTokenParam oAuth2Info = OAuthInfo;

            HandleSuccessResponse(queryParsed, oAuth2Info);
            HandleErrorResponse(queryParsed, oAuth2Info);
            HandleQueryParsingFailure(queryParsed);
        }

        private void HandleQueryParsingFailure(NameValueCollection queryParsed)
        {
            if (queryParsed["error"] != null || queryParsed["code"] != null)
            {
                return;
            }

            InfoBoxWPF.ShowError(Localizable.Messages.FailedToObtainAuthorizationCode.Text);
        }

        private void HandleErrorResponse(NameValueCollection queryParsed, OAuthTokenParam oAuth2Info)
        {
            if (queryParsed["error"] == null)
            {
                return;
            }

            // Shows the raw error value from the query as the message text.
            InfoBoxWPF.ShowError(queryParsed["error"]);
        }

        private void HandleSuccessResponse(NameValueCollection queryParsed, OAuthTokenParam oAuth2Info)
        {
            if (queryParsed["code"] == null)
            {
                return;
            }

            DefaultBrowserUpdateAccessToken(oAuth2Info, queryParsed["code"]);
        }

        public override void AuthFormClosed(object sender, EventArgs eventArgs)
        {
            try
            {
                // A sender of another type gives null, and the dereference in HandleResponse then
                // throws. That exception, and any from the token exchange, is swallowed by the
                // catch below, and RaiseAuthListChanged is skipped.
                var loginForm = sender as OAuth2LoginFormWPF;

                HandleResponse(loginForm);
                RaiseAuthListChanged();
            }
            catch
            {
                // ignored
            }
        }

        private void HandleResponse(OAuth2LoginFormWPF loginForm)
        {
            // A non-empty code takes priority over any error fields. With neither present,
            // including a null Response, a generic failure message is shown.
            if (ResponseIsSuccessful(loginForm))
            {
                HandleSuccessfulResponse(loginForm);
                return;
            }

            if (ResponseHasErrors(loginForm))
            {
                HandleErrorResponse(loginForm);
                return;
            }

            InfoBoxWPF.ShowError(Localizable.Messages.AccessTokenGenerationFailed.Text);
        }

        private void HandleErrorResponse(OAuth2LoginFormWPF loginForm)
        {
            // Only ErrorDescription is shown; when only Error is set, no message appears.
            if (!string.IsNullOrEmpty(loginForm.Response?.ErrorDescription))
            {
                InfoBoxWPF.ShowError(loginForm.Response?.ErrorDescription);
            }

        }

        private void HandleSuccessfulResponse(OAuth2LoginFormWPF loginForm)
        {
            // Exchanges the authorization code for a token using the current OAuthInfo settings.
            var token =
                APITokenProviderWPF.AuthenticateByAuthCode(OAuthInfo,
                    loginForm.Response.Code);
            OAuthInfo.Token = token;
            accessToken.Content = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
            this._AccessToken = OAuthInfo.Token?.AccessToken?.Value;
            refreshToken.Content = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
            this._RefreshToken = OAuthInfo.Token?.RefreshToken?.Value;
            expiresIn.Content = GetExpiryDate();

            SetTokenVisibility(OAuthInfo.Token);
        }

        private bool ResponseIsSuccessful(OAuth2LoginFormWPF loginForm)
        {
            return loginForm.Response != null && !string.IsNullOrEmpty(loginForm.Response.Code);
        }

        private bool ResponseHasErrors(OAuth2LoginFormWPF loginForm)
        {
            return loginForm.Response != null &&
                   (!string.IsNullOrEmpty(loginForm.Response.ErrorDescription) ||
                    !string.IsNullOrEmpty(loginForm.Response.Error));
        }

        public void SetSecurity(OAuthTokenParam oAuth2Info)
        {
            // A null argument leaves the control unchanged.
            if (oAuth2Info == null)
                return;

            // Adopts the passed object itself, then lets subclasses set the flow type through
            // GetOAuthFlowObjectType.
            OAuthInfo = oAuth2Info;
            OAuthInfo.oAuthFlowObjectType = GetOAuthFlowObjectType();

            // Setting these fields fires the change handlers, which write the same non-empty
            // values back into OAuthInfo.
            textBoxAccessTokenUrl.Text = OAuthInfo.AccesTokenUrl;
            textBoxClientId.Text = OAuthInfo.ClientId;
            textBoxClientSecret.Password = OAuthInfo.ClientSecret.Value;
            textBoxAuthUrl.Text = OAuthInfo.AuthUrl;
            accessToken.Content = OAuthInfo.Token?.AccessToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.AccessToken?.Value) : string.Empty;
            this._AccessToken = OAuthInfo.Token?.AccessToken?.Value;
            refreshToken.Content = OAuthInfo.Token?.RefreshToken != null ? MinimizeTokenDisplay(OAuthInfo.Token?.RefreshToken?.Value) : string.Empty;
            this._RefreshToken = oAuth2Info.Token?.RefreshToken?.Value;

            expiresIn.Content = GetExpiryDate();

            SetTokenVisibility(OAuthInfo.Token);
        }

        /// <summary>
        /// Subclasses override this to report a different flow type for SetSecurity.
        /// </summary>
        protected virtual OAuthFlowObjectType GetOAuthFlowObjectType() => OAuthFlowObjectType.authorization_code;

        public void HideClientSecret()
        {
            // A hidden secret box also turns off the client-secret check in ApplyValidation.
            labelClientSecret.Visibility = textBoxClientSecret.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Every check runs, so all invalid fields are marked at once rather than only the first.
        /// The base validation runs only when every local check has passed, because of the
        /// short-circuit &amp;&amp; at the end.
        /// </summary>
        public override bool ApplyValidation()
        {
            bool result = true;

            if (string.IsNullOrEmpty(textBoxAccessTokenUrl.Text) || !IsUrlFormatValid(textBoxAccessTokenUrl.Text))
            {
                ErrorHandlerWPF.SetError(textBoxAccessTokenUrl, Localizable.Strings.InvalidTokenUrl);
                OAuthInfo.AccesTokenUrl = textBoxAccessTokenUrl.Text;
                result = false;
            }

            if (string.IsNullOrEmpty(textBoxAuthUrl.Text) || !IsUrlFormatValid(textBoxAuthUrl.Text))
            {
                ErrorHandlerWPF.SetError(textBoxAuthUrl, Localizable.Strings.InvalidAuthUrl);
                OAuthInfo.AuthUrl = textBoxAuthUrl.Text;
                result = false;
            }

            if (string.IsNullOrEmpty(textBoxClientId.Text))
            {
                ErrorHandlerWPF.SetError(textBoxClientId, Localizable.Strings.NullClientId);
                OAuthInfo.ClientId = textBoxClientId.Text;
                result = false;
            }

            // The secret is required unless the flow is Implicit or the secret box has been
            // hidden.
            if (string.IsNullOrEmpty(textBoxClientSecret.Password)
                && OAuthInfo.oAuthFlowObjectType != OAuthFlowObjectType.Implicit && textBoxClientSecret.Visibility == Visibility.Visible)
            {
                ErrorHandlerWPF.SetError(textBoxClientSecret, Localizable.Strings.ClientSecretIsNotProvided);
                OAuthInfo.ClientSecret.Value = textBoxClientSecret.Password;
                result = false;
            }
            // An exact string match: only this https callback blocks the default-browser option.
            if (this.OAuthInfo.CallbackUrl?.Equals("https://localhost:8050/") == true)
            {
                 if (checkboxDefaultBrowser.IsChecked == true)
                {
                    ErrorHandlerWPF.SetError(checkboxDefaultBrowser, Localizable.Strings.CanNotUseDeafultBrowserWithHttps);
                    result = false;
                }
            }

            return result && base.ApplyValidation();
        }

        private delegate void SetLabelandToken();

        public void SetLabelandTokens()
        {
            if (!labelAccessToken.Dispatcher.CheckAccess() && !labelExpiresIn.Dispatcher.CheckAccess() && !labelRefreshToken.Dispatcher.CheckAccess())
            {
                SetLabelandToken stt = SetLabelandTokens;
                Dispatcher.Invoke(stt);
                return;
            }
            // Each row is shown only when its value label has non-empty content, and hidden
            // otherwise.
            bool hasToken = !string.IsNullOrEmpty(this.accessToken.Content?.ToString());
            labelAccessToken.Visibility = hasToken ? Visibility.Visible : Visibility.Hidden;
            accessToken.Visibility = hasToken ? Visibility.Visible : Visibility.Hidden;
            buttonCopy.Visibility = hasToken ? Visibility.Visible : Visibility.Hidden;

            bool hasRefreshToken = !string.IsNullOrEmpty(this.refreshToken.Content?.ToString());
            labelRefreshToken.Visibility = hasRefreshToken ? Visibility.Visible : Visibility.Hidden;
            refreshToken.Visibility = hasRefreshToken ? Visibility.Visible : Visibility.Hidden;
            buttonCopyRefreshToken.Visibility = hasRefreshToken ? Visibility.Visible : Visibility.Hidden;

            bool hasExpiresIn = !string.IsNullOrEmpty(this.expiresIn.Content?.ToString());
            labelExpiresIn.Visibility = hasExpiresIn ? Visibility.Visible : Visibility.Hidden;
            expiresIn.Visibility = hasExpiresIn ? Visibility.Visible : Visibility.Hidden;
        }

        public void SetTokenVisibility(Token token)
        {
            // A null token returns early, leaving the current row visibility as it is.
            if (token == null || IsTokenNull(token))
            {
                return;
            }

            SetLabelandTokens();
        }

        private bool IsTokenNull(Token token)
        {
            return token.AccessToken == null
                   && token.RefreshToken == null
                   && token.TokenType == null
                   && token.ExpiresIn != DateTime.MinValue
                   && token.State == null;
        }

        /// <summary>
        /// Validates that the URL is absolute and uses the http or https scheme.
        /// </summary>
        /// <param name="url">absolute url string</param>
        /// <returns>return true or false</returns>
        private bool IsUrlFormatValid(string url)
        {
            var isValidFormat = Uri.TryCreate(url, UriKind.Absolute, out var parsedUrl);

            return isValidFormat && (parsedUrl.Scheme == Uri.UriSchemeHttp || parsedUrl.Scheme == Uri.UriSchemeHttps);
        }

        protected override void LocalizeStrings()
        {
            // The base strings are set first, then the labels of this control.
            base.LocalizeStrings();
            labelAuthUrl.Content = Localizable.Controls.AuthURL;
            labelAccessTokenUrl.Content = Localizable.Controls.AccessTokenUrl;
            labelClientId.Content = Localizable.Controls.ClientID;
            labelClientSecret.Content = Localizable.Controls.ClientSecret;
            checkboxDefaultBrowser.Content = Localizable.Controls.DefaultBrowser;
            buttonRequestToken.Content = Localizable.Controls.AzureSqlServerConnectionControl_Request_Token_Text;
        }
    }


}
