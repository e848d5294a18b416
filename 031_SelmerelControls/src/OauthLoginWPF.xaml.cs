/*
 * Runs an OAuth 1.0a style login inside an embedded browser: get a request token, show the
 * service's authorize page, then exchange the request token and verifier for an access token. The
 * generated welcome and error pages link to two sentinel addresses. Navigating intercepts those
 * links and starts the login or shows the welcome page again. After every page load the address is
 * checked for a verifier or a token pair, and success is recorded in TokenInfo. TokenInfo must be
 * assigned before any login step, because each step reads or writes its fields.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Navigation;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using OauthTokenData = Selmerel.TransferControls.OauthTokenData;
using OauthRequestTokenProperties = Selmerel.TransferControls.OauthRequestTokenProperties;

namespace Selmerel.Controls
{
    public partial class OauthLoginWPF : BaseUserControlWPF
    {
        /// <summary>
        /// These addresses are never loaded: navigation to either one is cancelled and turned into
        /// an action.
        /// </summary>
        private const string DummyLoginUrl = "http://localhost:9258/lorlavia/oauth/login";
        private const string ErrorDummyResetUrl = "http://localhost:9258/lorlavia/oauth/start";

        /// <summary>
        /// This default is replaced each time BaseUrl is set.
        /// </summary>
        private OauthRequestTokenProperties RequestTokenProperties { get; set; } = new OauthRequestTokenProperties();

        public OauthLoginWPF()
        {
            InitializeComponent();

            SetWelcomeText();

            // Browser and text box handlers are attached on Loaded and removed on Unloaded, so
            // each load/unload cycle leaves exactly one subscription.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            webBrowser1.Navigating += webBrowser1_Navigating;
            webBrowser1.LoadCompleted += webBrowser1_DocumentCompleted;
            textBox1.TextChanged += textBox1_TextChanged;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            webBrowser1.Navigating -= webBrowser1_Navigating;
            webBrowser1.LoadCompleted -= webBrowser1_DocumentCompleted;
            textBox1.TextChanged -= textBox1_TextChanged;
            Unloaded -= OnUnloaded;
        }

        public OauthTokenData TokenInfo { get; set; }

        private string _baseUrl = string.Empty;
        public string BaseUrl
        {
            get => _baseUrl;
            set
            {
                _baseUrl = value;
                // This rebuilds the request-token settings from the new URL and points the
                // property grid at them. Any endpoint edits made in the grid beforehand are
                // discarded.
                RequestTokenProperties = new OauthRequestTokenProperties(value);
                RefreshPropertyGrid();
            }
        }


        private void webBrowser1_DocumentCompleted(object sender, NavigationEventArgs e)
        {
            // This runs after every load, including the pages this control builds itself. A load
            // with no address is dropped by the null check below.
            CheckUrlForAuthSuccess(e.Uri);
        }

        private void webBrowser1_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Cancelling keeps the current page shown while the matching action runs.
            if (e.Uri.AbsoluteUri == DummyLoginUrl)
            {
                e.Cancel = true;
                Login();
            }
            else if (e.Uri.AbsoluteUri == ErrorDummyResetUrl)
            {
                e.Cancel = true;
                SetWelcomeText();
            }
        }


        private void CheckUrlForAuthSuccess(Uri uri)
        {
            if (uri == null)
                return;

            // Turning '?' into '&' makes the query start look like any other pair separator. For
            // example, "cb?oauth_token=a&oauth_verifier=b" becomes
            // "cb&oauth_token=a&oauth_verifier=b".
            var qs = DataflowItemDataRestBase.ParseQueryString(uri.AbsoluteUri.Replace('?', '&'));

            string oauthVerifierValue = null;

            // The verifier parameter name is optional; when it is blank the verifier stays null
            // and only the token branch below can apply.
            if (!string.IsNullOrWhiteSpace(RequestTokenProperties.CurrentInstance.OauthVerifierQueryStringParameter))
            {
                oauthVerifierValue = qs[RequestTokenProperties.CurrentInstance.OauthVerifierQueryStringParameter];
            }

            var oauthToken = qs[RequestTokenProperties.CurrentInstance.OauthTokenQueryStringParameter];

            // A redirect that already carries a new token and secret is taken as the access token,
            // and no exchange is made.
            if (CheckForAccessToken(qs))
                return;

            // An exchange runs when a verifier came back. Otherwise it runs when the page is off
            // the service's own domain and returns the same request token this control obtained.
            if (!string.IsNullOrWhiteSpace(oauthVerifierValue))
            {
                TokenInfo.Verifier = oauthVerifierValue;
                GetAccessToken();
            }
            else if (!string.IsNullOrWhiteSpace(oauthToken) && uri.Host != string.Empty && !IsSameDomain(RequestTokenProperties.CurrentInstance.BaseUrl, uri.AbsoluteUri) &&
                     //test to ensure they actually logged in with different account
                     oauthToken == TokenInfo.RequestToken)
            {
                GetAccessToken();
            }
        }

        private bool IsSameDomain(string url1, string url2)
        {
            // The TryCreate results are not checked; the URIs are used as parsed.
            Uri.TryCreate(url1, UriKind.RelativeOrAbsolute, out var u1);
            Uri.TryCreate(url2, UriKind.RelativeOrAbsolute, out var u2);

            return GetTopLevelDomain(u1).ToLowerInvariant() == GetTopLevelDomain(u2).ToLowerInvariant();
        }

        /// <summary>
        /// Returns the last two host labels, so "login.example.com" gives "example.com"; a host
        /// with no dots, such as "localhost", is returned whole.
        /// </summary>
        private string GetTopLevelDomain(Uri uri)
        {
            var host = uri.Host;
            var parts = host.Split('.');

            if (parts.Length >= 2)
                return parts[parts.Length - 2] + "." + parts[parts.Length - 1];

            return parts[0];
        }

        private void RefreshPropertyGrid()
        {
            // The grid edits this instance directly, so changed endpoints and parameter names
            // apply to the next Login or exchange.
            propertyGrid1.PropertyGrid.DataObject = RequestTokenProperties.CurrentInstance;
        }


        private void buttonRequestLogin_Click(object sender, System.EventArgs e)
        {
            Login();
        }

        private void Login()
        {
            try
            {
                // The response is read by the configured parameter names; a missing token or
                // secret is stored as an empty string.
                var requestResponse = DataflowItemDataRestBase.GetRequestToken(RequestTokenProperties.CurrentInstance.BaseUrl,
                    RequestTokenProperties.CurrentInstance.RequestTokenEndpoint, TokenInfo.ConsumerKey, TokenInfo.ConsuerSecret);

                var requestToken = requestResponse[RequestTokenProperties.CurrentInstance.OauthTokenQueryStringParameter];
                var oauthTokenSecret = requestResponse[RequestTokenProperties.CurrentInstance.OauthTokenSecretQueryStringParameter];

                TokenInfo.RequestToken = requestToken ?? string.Empty;
                TokenInfo.RequestTokenSecret = oauthTokenSecret ?? string.Empty;

                var url = DataflowItemDataRestBase.GetLoginUrl(RequestTokenProperties.CurrentInstance.BaseUrl, RequestTokenProperties.CurrentInstance.AuthorizeEndpoint, TokenInfo.ConsumerKey,
                    TokenInfo.ConsuerSecret, RequestTokenProperties.CurrentInstance.OauthTokenQueryStringParameter, requestToken);

                if (RequestTokenProperties.CurrentInstance.IncludeConsumerKeyInLoginGet)
                {
                    // This adds the consumer key to the login URL as one more query parameter when
                    // the settings ask for it.
                    url = url + "&oauth_consumer_key=" + TokenInfo.ConsumerKey;
                }

                // Setting Source navigates to the service's page, and each load that follows goes
                // through CheckUrlForAuthSuccess.
                webBrowser1.Source = new Uri(url);

            }
            catch (TransferException ex)
            {
                // Only TransferException is turned into an error page; any other exception leaves
                // this method.
                SetErrorText(ex.Message);
            }
        }

        private void SetErrorText(string p)
        {
            // The message is HTML-encoded so that server text shows literally. The Go Back link
            // uses the reset sentinel, which brings back the welcome page.
            var htmlError = string.Concat("<html><head><title></title>",
                    "<style type='text/css'>body {background-color:#5599BB;color:#ffffff;font-family:arial;}",
                    "img{border:none}</style></head><body><h1>Error Getting Token</h1><p></p>",
                    "<p>", WebUtility.HtmlEncode(p), "</p>",
                    "<p></p><p>Check the endpoints and parameter names and try again.</p>",
                    "<p><a href=\"", ErrorDummyResetUrl, "\">Go Back</a></p>",
                    "</body></html>")
                    ;
            webBrowser1.NavigateToString(htmlError);
        }

        private void GetAccessToken()
        {
            try
            {
                // This exchanges the consumer credentials, the request token and secret, and the
                // verifier for an access token pair.
                var atr = DataflowItemDataRestBase.GetAccessToken(RequestTokenProperties.CurrentInstance.BaseUrl,
                    RequestTokenProperties.CurrentInstance.AccessEndpoint, TokenInfo.ConsumerKey, TokenInfo.ConsuerSecret, TokenInfo.RequestToken,
                    TokenInfo.RequestTokenSecret, TokenInfo.Verifier);

                // A response without a new token pair is ignored: no page change and no error.
                CheckForAccessToken(atr);
            }
            catch (TransferException e)
            {
                SetErrorText(e.Message);
            }
        }

        private bool CheckForAccessToken(NameValueCollection nvp)
        {
            var token = nvp[RequestTokenProperties.CurrentInstance.OauthTokenQueryStringParameter];
            var secret = nvp[RequestTokenProperties.CurrentInstance.OauthTokenSecretQueryStringParameter];

            // The redirect back carries the request token under the same parameter name, so a
            // token equal to it is not an access token. For example, with request token "r1",
            // "oauth_token=r1" is rejected, while "oauth_token=a9" plus a secret is stored.
            if ((!string.IsNullOrEmpty(token)) && (!string.IsNullOrEmpty(secret)) && token != TokenInfo.RequestToken)
            {
                TokenInfo.AccessToken = token;
                TokenInfo.AccessTokenSecret = secret;
                SetSuccessText();
                return true;
            }

            return false;
        }


        private void SetWelcomeText()
        {
            // The sign-in link points at the login sentinel, so clicking it runs Login.
            var htmlError = string.Concat("<html><head><title></title>",
                "<style type='text/css'>",
                "body {",
                "background-color:#5599BB;",
                "color:#ffffff;font-family:arial;",
                "}",
                "img{border:none}",
                "</style>",
                "</head><body>",
                "<h1>Generate OAuth Access Tokens for Lorlavia</h1>",
                "<p>To use this application, you must first login to the specified service.</p>",
                "<p>Click the login button below and the service login page will appear.</p>",
                "<p>After you login, you will be provided with an access token.</p>",
                "<p>Click OK once you've successfully approved access.  ",
                "The token will be automatically pasted onto previous window.</p>",
                "<p><a href=\"", DummyLoginUrl, "\">Sign into service</a></p>",
                "</body></html>");

            webBrowser1.NavigateToString(htmlError);
        }

        private void SetSuccessText()
        {
            var htmlError = string.Concat("<html><head><title></title>",
                    "<style type='text/css'>body {background-color:#5599BB;color:#ffffff;font-family:arial;}",
                    "img{border:none}</style></head><body>",
                    "<h1>OAuth Access Token Obtained</h1>",
                    "<p>Click OK to copy to previous window.</p>",
                    "</body></html>");

            webBrowser1.NavigateToString(htmlError);
        }

        private void textBox1_TextChanged(object sender, System.EventArgs e)
        {
            // A verifier typed here, rather than taken from a redirect, is what the manual
            // exchange button uses.
            TokenInfo.Verifier = textBox1.Text;
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            try
            {
                GetAccessToken();
            }
            catch (Exception ex)
            {
                // Transfer errors are already shown as a page by GetAccessToken; this box shows
                // any other exception.
                InfoBoxWPF.ShowError(ex);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            buttonRequestLogin.Content = Localizable.Controls.OauthLogin_buttonRequestLogin_Text;
            button1.Content = Localizable.Controls.OauthLogin_button1_Text;
            groupBox1.Header = Localizable.Controls.OauthLogin_groupBox1_Text;
            label1.Content = Localizable.Controls.OauthLogin_label1_Text;
        }
    }
}
