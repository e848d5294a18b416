/*
 * A WPF control edits a connection's client ID, client secret and server URL, and gets OAuth2
 * access and refresh tokens for it. Typing in the boxes flows through change handlers into DbInfo.
 * RefreshView pushes DbInfo back into the boxes and raises _Refreshing so those handlers skip its
 * own writes. Requesting a token builds OAuth parameters from the boxes and starts the provider.
 * When the login form closes, AuthFormClosed trades the returned code for tokens, stores them on
 * DbInfo and remembers which credentials they belong to. RaiseCredsChanged uses that memory to
 * restore or clear the tokens whenever the ID or secret changes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.Core.RestApi;


namespace Selmerel.WindowsControls
{
    public partial class DynamicsCrmConnectionControlWPF : ApiSecurityBaseControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {

        /// <summary>
        /// OAuth2 authorization endpoint, passed as AuthUrl when a token is requested.
        /// </summary>
        private const string AuthURL = "https://login.windows.net/common/oauth2/authorize";
        /// <summary>
        /// OAuth2 token endpoint, passed as AccesTokenUrl and used for the code-for-token exchange.
        /// </summary>
        private const string TokenURL = "https://login.microsoftonline.com/common/oauth2/token";


        private DatabaseInfo _DbInfo;
        /// <summary>
        /// True only while RefreshView writes into the boxes, so the change handlers don't write
        /// those values back into DbInfo or clear the tokens.
        /// </summary>
        private bool _Refreshing;
        private string _LastRefresh = String.Empty;
        /// <summary>
        /// Set after a token exchange that lacked an access or refresh token, passed to the
        /// provider on the next request, then reset to false.
        /// </summary>
        private bool _RequireBrowserRefresh;
        /// <summary>
        /// This and the _Last fields around it hold the credentials and tokens from the last time
        /// DbInfo had an access token; they are the restore point used by RaiseCredsChanged.
        /// </summary>
        private string _LastClientID;
        private string _LastClientSecret;
        private string _LastToken;
        private DateTime _LastExpiry;

        public DynamicsCrmConnectionControlWPF()
        {
            InitializeComponent();
            ProviderType = DataProviderType.DynamicsCrm;
            buttonCopy.Image = Localizable.Images.Copy16_Image;
            buttonRefreshCopy.Image = Localizable.Images.Copy16_Image;
            // Event handlers are attached in Loaded and detached in Unloaded, so the control can
            // be loaded and unloaded more than once.
            Loaded += DynamicsCrmConnectionControlWPF_Loaded;
        }
           

        private void DynamicsCrmConnectionControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            buttonCopy.Click += ButtonCopy_Click;
            buttonRefreshCopy.Click += buttonRefreshCopy_Click;
            textBoxServer.TextChanged += textBoxServer_TextChanged;
            textBoxClientID.TextChanged += textBoxUser_TextChanged;
            textBoxClientSecret.PasswordChanged += textBoxPassword_TextChanged;
            buttonTestConnection.Click += buttonTestConnection_Click;
            buttonRequestToken.Click += buttonRequestToken_Click;
            // Unloaded is subscribed again on each Loaded.
            Unloaded += DynamicsCrmConnectionControlWPF_Unloaded;
        }

        private void DynamicsCrmConnectionControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            buttonCopy.Click -= ButtonCopy_Click;
            buttonRefreshCopy.Click -= buttonRefreshCopy_Click;
            textBoxClientID.TextChanged -= textBoxUser_TextChanged;
            textBoxClientSecret.PasswordChanged -= textBoxPassword_TextChanged;
            buttonTestConnection.Click -= buttonTestConnection_Click;
            buttonRequestToken.Click -= buttonRequestToken_Click;
        }

        #region Events

        void buttonTestConnection_Click(object sender, EventArgs e)
        {
            // CheckForDatabase is false, so the tester checks only the connection and not a
            // database name.
            var dataSourceTesterForm = new DataSourceTesterFormWPF()
            {
                CheckForDatabase = false,
                DatabaseInfo = DbInfo
            };

            dataSourceTesterForm.ShowDialog();
        }

        void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // A secret change goes through RaiseCredsChanged, which either restores or clears the
            // tokens.
            DbInfo.Password = textBoxClientSecret.Password;
            RaiseCredsChanged();
        }

        void textBoxUser_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.User = textBoxClientID.Text;
            RaiseCredsChanged();
        }

        void textBoxServer_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // A server change only updates DbInfo and does not touch the stored tokens.
            DbInfo.Server = textBoxServer.Text;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter redraws the whole view at once; RefreshView dereferences the value, so it
        /// must not be null.
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }

        public DataProviderType ProviderType { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Tokens stay tied to the credentials that produced them. Example: a token was obtained
        /// with ID "app" and secret "s1". Typing "app2" clears the access token, refresh token and
        /// expiry. Deleting the "2" again makes both values match the snapshot, so the old token,
        /// refresh token and expiry come back.
        /// </summary>
        void RaiseCredsChanged()
        {
            if (textBoxClientID.Text == _LastClientID 
                && textBoxClientSecret.Password == _LastClientSecret)
            {
                // if the client id and secret are back as they were
                // restore lastkeys
                DbInfo.AccessToken = _LastToken;
                DbInfo.WebAuthentication.RefreshToken = _LastRefresh;
                DbInfo.WebAuthentication.TokenExpiryDateTime = _LastExpiry;
            }
            else
            {
                // otherwise keys are invalid
                DbInfo.AccessToken = string.Empty;
                DbInfo.WebAuthentication.RefreshToken = string.Empty;
                DbInfo.WebAuthentication.TokenExpiryDateTime = new DateTime();
            }

            RefreshView();
        }

        private void RefreshView()
        {
            _Refreshing = true;
            textBoxClientID.Text = DbInfo.User;
            textBoxClientSecret.Password = DbInfo.Password;
            
            // default url
            textBoxServer.Text = DbInfo.Server =
                string.IsNullOrEmpty(DbInfo.Server) ? "https://dev.crm.dynamics.com" : DbInfo.Server;

            textAccessToken.Content = MinimizeTokenDisplay(DbInfo.AccessToken);
            // The snapshot is updated only while DbInfo holds an access token. When
            // RaiseCredsChanged has cleared the token, the earlier snapshot survives and can still
            // be restored.
            _LastClientID = String.IsNullOrEmpty(DbInfo.AccessToken) ? _LastClientID : DbInfo.User;
            _LastClientSecret = String.IsNullOrEmpty(DbInfo.AccessToken) ? _LastClientSecret : DbInfo.Password;
            _LastToken = String.IsNullOrEmpty(DbInfo.AccessToken) ? _LastToken : DbInfo.AccessToken;
            _LastRefresh = String.IsNullOrEmpty(DbInfo.AccessToken) ? _LastRefresh : DbInfo.WebAuthentication.RefreshToken;
            _LastExpiry = String.IsNullOrEmpty(DbInfo.AccessToken) ? _LastExpiry : DbInfo.WebAuthentication.TokenExpiryDateTime;

            textRefreshToken.Content = MinimizeTokenDisplay(DbInfo.WebAuthentication.RefreshToken);
            
            buttonCopy.Visibility = (!String.IsNullOrEmpty(DbInfo.AccessToken))
                ? Visibility.Visible 
                : Visibility.Hidden;

            buttonRefreshCopy.Visibility = (!String.IsNullOrEmpty(DbInfo.WebAuthentication.RefreshToken))
                ? Visibility.Visible
                : Visibility.Hidden;

            // A default DateTime means no expiry is known, and it is shown as an empty label.
            textExpiresIn.Content = DbInfo.WebAuthentication.TokenExpiryDateTime != new DateTime()                
                ? DbInfo.WebAuthentication.TokenExpiryDateTime.ToString()
                : String.Empty;

            _Refreshing = false;
        }

        void ButtonCopy_Click(object sender, EventArgs e)
        {
            // Copying is skipped when there is no token; the button is also hidden in that case.
            if (!String.IsNullOrEmpty(DbInfo.AccessToken)) 
                Clipboard.SetText(DbInfo.AccessToken);
        }

        void buttonRefreshCopy_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(DbInfo.WebAuthentication.RefreshToken)) 
                Clipboard.SetText(DbInfo.WebAuthentication.RefreshToken);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Content = Localizable.Controls.DynamicsCrmConnection_label1_Text;
            label2.Content = Localizable.Controls.DynamicsCrmConnection_label2_Text;
            buttonTestConnection.Content = Localizable.Controls.DynamicsCrmConnection_buttonTestConnection_Text;
            label8.Content = Localizable.Controls.DynamicsCrmConnection_label8_Text;
        }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

        public bool ShowAdditionalInfo { get; set; }

        public bool AskForDatabaseName { get; set; }

        public bool ShowSchema { get; set; }

        public IProvidesFileContext FileContextProvider { get; set; }

        #endregion
        /// <summary>
        /// Client secret, client ID and server must all be filled in, because the server is sent as
        /// the OAuth resource.
        /// </summary>
        private void buttonRequestToken_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(textBoxClientSecret.Password)
                || String.IsNullOrEmpty(textBoxClientID.Text)
                || String.IsNullOrEmpty(textBoxServer.Text))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.ErrorGeneratingAccessToken.Text);
                return;
            }

            // setup up keys for oauth
            this.apiSecurityControl.OAuthInfo = new OAuthTokenParam
            {
                ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2,
                AuthUrl = AuthURL,
                AccesTokenUrl = TokenURL,
                ClientId = textBoxClientID.Text,
                Resource = textBoxServer.Text,
                CallbackUrl = "http://localhost:" + FreeTcpPort() ?? "http://localhost:8050/",
                oAuthFlowObjectType = OAuthFlowObjectType.Implicit,
                IgnoreCertificateErrors = false,
                ResponseType = "code",
                ClientSecret = { Value = textBoxClientSecret.Password },
            };

            // go for it
            APITokenProviderWPF.GetOAuth2Token(this, apiSecurityControl.OAuthInfo, _RequireBrowserRefresh);
            // The browser refresh is forced for one request only.
            _RequireBrowserRefresh = false;
        }

        /// <summary>
        /// Runs when the OAuth2 login form closes. It returns silently if the sender is not that
        /// form or if no response came back. Any exception during the exchange or parsing is
        /// swallowed, and the fields set before it stay as they were.
        /// </summary>
        public override void AuthFormClosed(object sender, EventArgs eventArgs)
        {
            try
            {
                var oAuth2LoginForm = sender as OAuth2LoginFormWPF;

                if (oAuth2LoginForm?.Response is null) return;

                if (!string.IsNullOrEmpty(oAuth2LoginForm.Response.ErrorDescription))
                {
                    // server returned an error, stop here
                    InfoBoxWPF.ShowError(oAuth2LoginForm.Response.ErrorDescription);
                    return;
                }

                // we got a response, identify the token provider and ask for tokens
                var token = APITokenProviderWPF
                    .AuthenticateByAuthCode(apiSecurityControl.OAuthInfo, oAuth2LoginForm.Response.Code);

                // set the acquired token to the security control
                apiSecurityControl.OAuthInfo.Token = token;

                // Both an access token and a refresh token are required. If either is missing,
                // nothing is stored and the next request forces a browser refresh.
                if ((apiSecurityControl.OAuthInfo.Token?.AccessToken?.Value == null)
                     ||
                    (apiSecurityControl.OAuthInfo.Token?.RefreshToken?.Value == null))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.ErrorGeneratingAccessToken.Text);
                    _RequireBrowserRefresh = true;
                    return;
                }

                textAccessToken.Content = apiSecurityControl.OAuthInfo.Token?.AccessToken != null
                    ? MinimizeTokenDisplay(apiSecurityControl.OAuthInfo.Token?.AccessToken?.Value)
                    : "";

                // The token goes into DbInfo and into the restore snapshot at the same time.
                DbInfo.AccessToken = _LastToken = apiSecurityControl.OAuthInfo.Token?.AccessToken?.Value;

                textRefreshToken.Content = apiSecurityControl.OAuthInfo.Token?.RefreshToken != null
                    ? MinimizeTokenDisplay(apiSecurityControl.OAuthInfo.Token?.RefreshToken?.Value)
                    : "";

                DbInfo.WebAuthentication.RefreshToken =
                    _LastRefresh = apiSecurityControl.OAuthInfo.Token?.RefreshToken?.Value;

                // The expiry string from the security control is parsed with the current culture;
                // if parsing throws, the catch below ends the method before the copy buttons and
                // credential snapshot are updated.
                DbInfo.WebAuthentication.TokenExpiryDateTime
                    = _LastExpiry = DateTime.Parse(apiSecurityControl.GetExpiryDate());

                textExpiresIn.Content = DateTime.Parse(apiSecurityControl.GetExpiryDate()).ToString();

                buttonCopy.Visibility = (!String.IsNullOrEmpty(DbInfo.AccessToken))
                    ? Visibility.Visible
                    : Visibility.Hidden;

                buttonRefreshCopy.Visibility = (!String.IsNullOrEmpty(DbInfo.WebAuthentication.RefreshToken))
                    ? Visibility.Visible
                    : Visibility.Hidden;
                
                // Records the credentials these tokens belong to, so later edits are compared with
                // them in RaiseCredsChanged.
                _LastClientID = textBoxClientID.Text;
                _LastClientSecret = textBoxClientSecret.Password;

                // Tells listeners on the security control that the stored authentication changed.
                apiSecurityControl.RaiseAuthListChanged();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Example: "abcdefghijkl" becomes "abcde****************hijkl". A null token returns null,
        /// because the lifted length comparison is false.
        /// </summary>
        private string MinimizeTokenDisplay(string token)
        {
            var content = string.Empty;

            //Shows the full token if it is 5 characters or shorter, otherwise only its first and last 5 characters.
            if (token?.Length > 5)
            {
                content = token.Substring(0, 5) + "****************" + token.Substring(token.Length - 5);
            }
            else
            {
                content = token;
            }

            return content;
        }

        //Finds a free port for local web server
        private static int FreeTcpPort()
        {
            // Port 0 lets the operating system choose a free loopback port. The listener is
            // stopped right away, so the port is released for the local callback server to bind.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
