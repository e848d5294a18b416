/*
 * Lets the user choose OauthV2, JwtWebToken or AccessToken authentication for a cloud connection
 * and shows the matching credential editor. Setting Connection saves its current authentication
 * into a per-method slot and fills the combo box, and that selection runs the SelectionChanged
 * handler. The handler maps the chosen text back to an AuthenticationMethod. It then makes that
 * method's slot the connection's authentication through UpdateConnection and replaces the panel's
 * content with a new editor bound to the same connection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControlsWPF;
using ICloudControl = Selmerel.WindowsControlsWPF.ICloudControl;
using Task = System.Threading.Tasks.Task;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for GoogleCloudProviderCloudConnectionControlWPF.xaml
	/// </summary>
	public partial class GoogleCloudProviderCloudConnectionControlWPF : BaseUserControlWPF, ICloudControl
    {
        private bool _Refreshing;
        /// <summary>
        /// Each of these three fields holds the saved authentication for one method.
        /// UpdateConnection fills and swaps them, so switching methods does not lose what was
        /// entered for another method.
        /// </summary>
        private WebAuthentication _ConnectOAuth = new WebAuthentication();
        private WebAuthentication _ConnectService = new WebAuthentication();
        private WebAuthentication _ConnectBearer = new WebAuthentication();
        private FtpConnectInfo _Connection;

        public FtpConnectInfo Connection
        {
            get => _Connection;

            set
            {
                if (value != null)
                {
                    _Connection = value;
                    // The current authentication is saved into its slot before FillComboBox
                    // selects an item, because that selection runs the handler that swaps in a
                    // slot.
                    UpdateConnection();
                    FillComboBox();
                }
            }
        }

        public GoogleCloudProviderCloudConnectionControlWPF()
        {
            InitializeComponent();
            comboBoxAuthType.SelectionChanged += ComboBoxAuthType_SelectionChanged;
        }

        /// <summary>
        /// Treats sender as an FtpConnectInfo and copies its consumer key and secret onto this
        /// control's connection. It then re-raises OnAuthenticated with this control as sender.
        /// </summary>
        private void KeySecretProviderCloudConnectionControl1_OnAuthenticated(object sender, EventArgs e)
        {
            Connection.Authentication.ConsumerKey = ((FtpConnectInfo)sender).Authentication.ConsumerKey;
            Connection.Authentication.ConsumerSecret = ((FtpConnectInfo)sender).Authentication.ConsumerSecret;
            OnAuthenticated?.Invoke(this, e);
        }

        public event EventHandler OnAuthenticated;
        public delegate void NoParamDelegate();
        public NoParamDelegate OnAuthicationMethodChanged;

        void FillComboBox()
        {
            comboBoxAuthType.Items.Add(AuthenticationMethod.OauthV2.GetDescription());
            comboBoxAuthType.Items.Add(AuthenticationMethod.JwtWebToken.GetDescription());
            comboBoxAuthType.Items.Add(AuthenticationMethod.AccessToken.GetDescription());

            // Setting SelectedIndex raises SelectionChanged, which builds the editor. A method
            // that is not among the three gives IndexOf -1, so nothing is selected.
            comboBoxAuthType.SelectedIndex = comboBoxAuthType.Items.IndexOf(Connection.Authentication.AuthenticationMethod.GetDescription());
        }

        private void ComboBoxAuthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            if (comboBoxAuthType.SelectedItem == null)
            {
                // Given the order in which FillComboBox adds items, index 1 is the JwtWebToken
                // entry. Setting it raises this handler again before the code below runs.
                comboBoxAuthType.SelectedIndex = 1;
            }

            // GetValueForDescription maps displayed text back to its enum value; for example, the
            // text added for JwtWebToken yields AuthenticationMethod.JwtWebToken.
            var selectedItem = (AuthenticationMethod)AuthenticationMethod.None.GetValueForDescription(comboBoxAuthType.SelectedItem.ToString());

            if (Connection.Authentication.AuthenticationMethod != selectedItem)
            {
                OnAuthicationMethodChanged?.Invoke();
            }
            if (selectedItem is AuthenticationMethod)
            {
                var method = selectedItem;
                switch (method)
                {
	                case AuthenticationMethod.JwtWebToken:
                    {
                        // Each case first makes the method's slot the connection's authentication,
                        // so the new editor, given the same connection, edits that slot.
                        UpdateConnection(AuthenticationMethod.JwtWebToken);
						var serviceFilePathControl = new ServiceFilePathControlWPF {Connection = _Connection};
                        AddAuthenticationControl(serviceFilePathControl);
                        break;
                    }
                    case AuthenticationMethod.OauthV2:
                    {
                        UpdateConnection(AuthenticationMethod.OauthV2);
						Outh2FilePathControlWPF oauth2Control = new() { Connection = _Connection };
						AddAuthenticationControl(oauth2Control);
                        break;
                    }
                    case AuthenticationMethod.AccessToken:
                    {
                        UpdateConnection(AuthenticationMethod.AccessToken);
						var accessTokenAuthenticationControl = new AccessTokenAuthenticationControlWPF() { Connection = _Connection };
                        AddAuthenticationControl(accessTokenAuthenticationControl);
                        break;
                    }
                }
			}
		}

		/// <summary>
		/// With the default None argument, only saves the connection's current authentication into
		/// the slot for its method; with a specific method, makes that slot the connection's
		/// authentication and stamps the method on it.
		/// </summary>
		private void UpdateConnection(AuthenticationMethod methodCase = AuthenticationMethod.None)
		{
			// Example: when Connection is set with an OauthV2 connection, the setter's call takes
			// this branch and saves its authentication into _ConnectOAuth. A later pick of
			// JwtWebToken skips this branch and installs _ConnectService instead.
			if (methodCase == AuthenticationMethod.None)
			{
				switch (Connection.Authentication.AuthenticationMethod)
				{
					case AuthenticationMethod.JwtWebToken:
						_ConnectService = Connection.Authentication;
						break;
                    case AuthenticationMethod.OauthV2:
						_ConnectOAuth = Connection.Authentication;
						break;
					case AuthenticationMethod.AccessToken:
						_ConnectBearer = Connection.Authentication;
						break;
					default:
						break;
				}
			}

			switch (methodCase)
			{
				case AuthenticationMethod.OauthV2:
					{
						_ConnectOAuth.AuthenticationMethod = AuthenticationMethod.OauthV2;
						Connection.Authentication = _ConnectOAuth;
						break;
					}
				case AuthenticationMethod.JwtWebToken:
					{
						_ConnectService.AuthenticationMethod = AuthenticationMethod.JwtWebToken;
						Connection.Authentication = _ConnectService;
						break;
					}
				case AuthenticationMethod.AccessToken:
					{
						_ConnectBearer.AuthenticationMethod = AuthenticationMethod.AccessToken;
						Connection.Authentication = _ConnectBearer;
						break;
					}
				default:
					break;
			}
		}

		/// <summary>
		/// Adds authentication control to the panel containing it
		/// </summary>
		private void AddAuthenticationControl(UserControl control)
        {
            // Clearing first keeps exactly one credential editor in the panel.
            panelAuthCredential.Children.Clear();
            panelAuthCredential.Children.Add(control);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelAuthMethod.Content = Localizable.Controls.AuthenticationMethod;
        }
    }
}
