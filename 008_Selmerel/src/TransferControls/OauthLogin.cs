/*
 * Runs an OAuth request-token / access-token exchange inside an embedded WebBrowser. Setting
 * BaseUrl builds the settings for that URL and shows them in the property grid. The caller must
 * supply TokenInfo, which gives the consumer key and secret and receives every token. The browser
 * shows generated HTML pages whose links point at two local URLs, which Navigating cancels and
 * turns into Login or a return to the welcome page. Login fetches a request token and opens the
 * authorize page. Each completed page's URL, or a PIN typed by hand, can then lead to
 * GetAccessToken, and CheckForAccessToken stores the access token and shows the success page.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	public class OauthLogin : BaseUserControl
	{
		private string _BaseUrl;

		private IContainer components;

		private PropertyGrid propertyGrid1;

		private Button buttonRequestLogin;

		private Panel panel1;

		private GroupBox groupBox1;

		private TextBox textBox1;

		private Label label1;

		private Button button1;

		private WebBrowser webBrowser1;

		protected OauthRequestTokenProperties RequestTokenProperties
		{
			get
			{
				return _RequestTokenProperties;
			}
			set
			{
				_RequestTokenProperties = value;
			}
		}

		private OauthRequestTokenProperties _RequestTokenProperties = new OauthRequestTokenProperties();

		/// <summary>
		/// Used only as the link target on the welcome page; Navigating cancels any navigation to
		/// it and calls Login instead.
		/// </summary>
		private readonly string _DummyLoginURL = "http://localhost:9258/lorlavia/oauth/login";

		/// <summary>
		/// Link target of the error page's Go Back link; Navigating cancels it and shows the
		/// welcome page again.
		/// </summary>
		private readonly string _ErrorDummyResetURL = "http://localhost:9258/lorlavia/oauth/start";

		/// <summary>
		/// Dereferenced with no null check in Login, GetAccessToken, CheckForAccessToken and the
		/// verifier text handler, so it must be assigned before any of them runs.
		/// </summary>
		public OauthTokenData TokenInfo { get; set; }

		public string BaseUrl
		{
			get
			{
				return _BaseUrl;
			}
			set
			{
				_BaseUrl = value;
				// Builds a new settings object, dropping any grid edits made for the earlier URL;
				// known presets are chosen by an exact match on this value.
				RequestTokenProperties = new OauthRequestTokenProperties(value);
				RefreshPropertyGrid();
			}
		}

		public OauthLogin()
		{
			InitializeComponent();
			SetWelcomeText();
			webBrowser1.Navigated += webBrowser1_Navigated;
			webBrowser1.Navigating += webBrowser1_Navigating;
			webBrowser1.DocumentCompleted += webBrowser1_DocumentCompleted;
		}

		private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Every loaded page is inspected, including the generated ones; those carry no token
			// parameters, so they fall through without action.
			CheckUrlForAuthSuccess(e.Url);
		}

		private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			// The exact AbsoluteUri is compared, so only the two local link targets are
			// intercepted.
			if (e.Url.AbsoluteUri == _DummyLoginURL)
			{
				e.Cancel = true;
				Login();
			}
			else if (e.Url.AbsoluteUri == _ErrorDummyResetURL)
			{
				e.Cancel = true;
				SetWelcomeText();
			}
		}

		private void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
		}

		private void CheckUrlForAuthSuccess(Uri uri)
		{
			string input = uri.AbsoluteUri.Replace('?', '&');
			System.Collections.Specialized.NameValueCollection nameValueCollection = DataflowItemDataRestBase.ParseQueryString(input);
			string verifier = null;
			// A blank verifier parameter name leaves verifier null, so only the token check below
			// can start the exchange.
			if (!string.IsNullOrWhiteSpace(RequestTokenProperties.CurrentInstance.OauthVerifierQueryStringParameter))
			{
				verifier = nameValueCollection[RequestTokenProperties.CurrentInstance.OauthVerifierQueryStringParameter];
			}
			string text = nameValueCollection[RequestTokenProperties.CurrentInstance.OauthTokenQueryStringParameter];
			// A URL that already carries a new access token and secret is handled by
			// CheckForAccessToken alone. Otherwise a verifier starts the exchange. Failing that, a
			// token equal to the stored request token starts it, but only on a page with a host
			// (not a generated page) whose domain differs from the base URL's.
			if (!CheckForAccessToken(nameValueCollection))
			{
				if (!string.IsNullOrWhiteSpace(verifier))
				{
					TokenInfo.Verifier = verifier;
					GetAccessToken();
				}
				else if (!string.IsNullOrWhiteSpace(text) && uri.Host != string.Empty && !IsSameDomain(RequestTokenProperties.CurrentInstance.BaseUrl, uri.AbsoluteUri) && text == TokenInfo.RequestToken)
				{
					GetAccessToken();
				}
			}
		}

		private bool IsSameDomain(string url1, string url2)
		{
			Uri.TryCreate(url1, UriKind.RelativeOrAbsolute, out Uri result);
			Uri.TryCreate(url2, UriKind.RelativeOrAbsolute, out Uri result2);
			return GetTopLevelDomain(result).ToLowerInvariant() == GetTopLevelDomain(result2).ToLowerInvariant();
		}

		private string GetTopLevelDomain(Uri uri)
		{
			string[] array = uri.Host.Split('.');
			if (array.Length >= 2)
			{
				return array[array.Length - 2] + "." + array[array.Length - 1];
			}
			// A host with no dot, such as "localhost", is returned whole.
			return array[0];
		}

		private void RefreshPropertyGrid()
		{
			// The grid edits the settings object itself, so changes take effect on the next Login
			// or callback check.
			propertyGrid1.SelectedObject = RequestTokenProperties.CurrentInstance;
		}

		/// <summary>
		/// The button is created hidden, so login normally starts from the welcome page's link,
		/// which Navigating routes to Login.
		/// </summary>
		private void buttonRequestLogin_Click(object sender, EventArgs e)
		{
			Login();
		}

		/// <summary>
		/// Gets a request token, stores it and its secret in TokenInfo, builds the authorize URL
		/// from it and navigates there. A TransferException becomes the error page; other
		/// exceptions propagate to the caller.
		/// </summary>
		private void Login()
		{
			try
			{
				System.Collections.Specialized.NameValueCollection requestToken = DataflowItemDataRestBase.GetRequestToken(RequestTokenProperties.CurrentInstance.BaseUrl, RequestTokenProperties.CurrentInstance.RequestTokenEndpoint, TokenInfo.ConsumerKey, TokenInfo.ConsuerSecret);
				// The stored request token is what CheckForAccessToken and the callback check
				// compare against, because the request and access responses use the same parameter
				// name.
				string text = (TokenInfo.RequestToken = requestToken[RequestTokenProperties.CurrentInstance.OauthTokenQueryStringParameter]);
				string requestTokenSecret = (TokenInfo.RequestTokenSecret = requestToken[RequestTokenProperties.CurrentInstance.OauthTokenSecretQueryStringParameter]);
				string text2 = DataflowItemDataRestBase.GetLoginUrl(RequestTokenProperties.CurrentInstance.BaseUrl, RequestTokenProperties.CurrentInstance.AuthorizeEndpoint, TokenInfo.ConsumerKey, TokenInfo.ConsuerSecret, RequestTokenProperties.CurrentInstance.OauthTokenQueryStringParameter, text);
				if (RequestTokenProperties.CurrentInstance.IncludeConsumerKeyInLoginGet)
				{
					// When the setting is on, the consumer key is added as one more query pair on
					// the authorize URL.
					text2 = text2 + "&oauth_consumer_key=" + TokenInfo.ConsumerKey;
				}
				webBrowser1.Url = new Uri(text2);
			}
			catch (TransferException ex)
			{
				SetErrorText(ex.Message);
			}
		}

		private void SetErrorText(string p)
		{
			// The page's Go Back link targets the reset URL that Navigating intercepts.
			webBrowser1.DocumentText = "<html><head><title></title><style type='text/css'>body {background-color:#5599BB;color:#ffffff;font-family:arial;}img{border:none}</style></head><body><h1>Error Getting Token</h1><p></p><p>" + p + "</p><p></p><p>Check the endpoints and parameter names and try again.</p><p><a href=\"" + _ErrorDummyResetURL + "\">Go Back</a></p></body></html>";
		}

		private void GetAccessToken()
		{
			try
			{
				// If the response lacks a new token and secret, CheckForAccessToken returns false
				// and nothing on screen changes.
				CheckForAccessToken(DataflowItemDataRestBase.GetAccessToken(RequestTokenProperties.CurrentInstance.BaseUrl, RequestTokenProperties.CurrentInstance.AccessEndpoint, TokenInfo.ConsumerKey, TokenInfo.ConsuerSecret, TokenInfo.RequestToken, TokenInfo.RequestTokenSecret, TokenInfo.Verifier));
			}
			catch (TransferException ex)
			{
				SetErrorText(ex.Message);
			}
		}

		private bool CheckForAccessToken(System.Collections.Specialized.NameValueCollection nvp)
		{
			string text = nvp[RequestTokenProperties.CurrentInstance.OauthTokenQueryStringParameter];
			string text2 = nvp[RequestTokenProperties.CurrentInstance.OauthTokenSecretQueryStringParameter];
			// A token is taken as the access token only when a secret comes with it and it differs
			// from the stored request token, since both responses use the same parameter names.
			if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text2) && text != TokenInfo.RequestToken)
			{
				TokenInfo.AccessToken = text;
				TokenInfo.AccessTokenSecret = text2;
				SetSuccessText();
				return true;
			}
			return false;
		}

		private void SetWelcomeText()
		{
			webBrowser1.DocumentText = "<html><head><title></title><style type='text/css'>body {background-color:#5599BB;color:#ffffff;font-family:arial;}img{border:none}</style></head><body><h1>Generate OAuth Access Tokens for Lorlavia</h1><p>To use this application, you must first login to the specified service.</p><p>Click the login button below and the service login page will appear.</p><p>After you login, you will be provided with an access token.</p><p>Click OK once you've successfully approved access.  The token will be automatically pasted onto previous window.</p><p><a href=\"" + _DummyLoginURL + "\">Sign into service</a></p></body></html>";
		}

		private void SetSuccessText()
		{
			webBrowser1.DocumentText = "<html><head><title></title><style type='text/css'>body {background-color:#5599BB;color:#ffffff;font-family:arial;}img{border:none}</style></head><body><h1>OAuth Access Token Obtained</h1><p>Click OK to copy to previous window.</p></body></html>";
		}

		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			// Every keystroke overwrites Verifier, so the PIN button sends whatever the box holds.
			TokenInfo.Verifier = textBox1.Text;
		}

		/// <summary>
		/// Runs the exchange with the typed PIN as verifier. GetAccessToken catches only
		/// TransferException, so other errors reach this handler and are shown in a message box.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			try
			{
				GetAccessToken();
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception);
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			buttonRequestLogin.Text = Localizable.Controls.OauthLogin_buttonRequestLogin_Text;
			button1.Text = Localizable.Controls.OauthLogin_button1_Text;
			groupBox1.Text = Localizable.Controls.OauthLogin_groupBox1_Text;
			label1.Text = Localizable.Controls.OauthLogin_label1_Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			buttonRequestLogin = new System.Windows.Forms.Button();
			panel1 = new System.Windows.Forms.Panel();
			button1 = new System.Windows.Forms.Button();
			groupBox1 = new System.Windows.Forms.GroupBox();
			label1 = new System.Windows.Forms.Label();
			textBox1 = new System.Windows.Forms.TextBox();
			webBrowser1 = new System.Windows.Forms.WebBrowser();
			panel1.SuspendLayout();
			groupBox1.SuspendLayout();
			base.SuspendLayout();
			propertyGrid1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			propertyGrid1.Location = new System.Drawing.Point(3, 3);
			propertyGrid1.Name = "propertyGrid1";
			propertyGrid1.Size = new System.Drawing.Size(262, 480);
			propertyGrid1.TabIndex = 0;
			buttonRequestLogin.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			buttonRequestLogin.Location = new System.Drawing.Point(3, 566);
			buttonRequestLogin.Name = "buttonRequestLogin";
			buttonRequestLogin.Size = new System.Drawing.Size(106, 23);
			buttonRequestLogin.TabIndex = 2;
			buttonRequestLogin.Text = "Request Login";
			buttonRequestLogin.UseVisualStyleBackColor = true;
			buttonRequestLogin.Visible = false;
			buttonRequestLogin.Click += new System.EventHandler(buttonRequestLogin_Click);
			panel1.Controls.Add(groupBox1);
			panel1.Controls.Add(propertyGrid1);
			panel1.Dock = System.Windows.Forms.DockStyle.Left;
			panel1.Location = new System.Drawing.Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(268, 592);
			panel1.TabIndex = 3;
			button1.Location = new System.Drawing.Point(175, 72);
			button1.Name = "button1";
			button1.Size = new System.Drawing.Size(75, 23);
			button1.TabIndex = 1;
			button1.Text = "Enter PIN";
			button1.UseVisualStyleBackColor = true;
			button1.Click += new System.EventHandler(button1_Click);
			groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			groupBox1.Controls.Add(textBox1);
			groupBox1.Controls.Add(label1);
			groupBox1.Controls.Add(button1);
			groupBox1.Location = new System.Drawing.Point(3, 489);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(262, 100);
			groupBox1.TabIndex = 2;
			groupBox1.TabStop = false;
			groupBox1.Text = "Manual Token Request";
			label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			label1.ForeColor = System.Drawing.SystemColors.ControlDark;
			label1.Location = new System.Drawing.Point(7, 20);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(249, 48);
			label1.TabIndex = 2;
			label1.Text = "Use this button to submit the PIN if presented after loggin in.";
			textBox1.Location = new System.Drawing.Point(10, 73);
			textBox1.Name = "textBox1";
			textBox1.Size = new System.Drawing.Size(159, 20);
			textBox1.TabIndex = 3;
			textBox1.TextChanged += new System.EventHandler(textBox1_TextChanged);
			webBrowser1.AllowWebBrowserDrop = false;
			webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			webBrowser1.Location = new System.Drawing.Point(268, 0);
			webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			webBrowser1.Name = "webBrowser1";
			webBrowser1.ScriptErrorsSuppressed = true;
			webBrowser1.Size = new System.Drawing.Size(619, 592);
			webBrowser1.TabIndex = 5;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(webBrowser1);
			base.Controls.Add(panel1);
			base.Controls.Add(buttonRequestLogin);
			base.Name = "OauthLogin";
			base.Size = new System.Drawing.Size(887, 592);
			panel1.ResumeLayout(false);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
