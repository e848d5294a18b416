/*
 * Provides an abstract WPF form for entering a server host, port and timeout. Each edit is copied
 * into the bound ServerConnection, and the test button or Enter in the host box validates the
 * values and connects. Setting ServerConnection pushes its values into the text boxes, with
 * _ModifiedByRefresh set so the TextChanged handlers don't write them back. Save checks the input,
 * installs a transfer proxy for the connection's URI as the current server, refreshes an expiring
 * Azure token and resolves a tenant on cloud deployments. It then hands off to the subclass's
 * TestAndSaveConnectionAsync, using a token that a second button click can cancel.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.BaseControls;
using Selmerel.UserInterface.WPFWrappers.Helper;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System.Threading;
using Selmerel.DataContracts;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public abstract partial class ServerRegistrationControlWPF : BaseUserControlWPF
	{
		private bool _IsEditOperation;
		/// <summary>
		/// Set while the control rewrites text itself (RefreshView, digit stripping), so the
		/// TextChanged handlers return early instead of writing back into ServerConnection or
		/// re-entering.
		/// </summary>
		private bool _ModifiedByRefresh;
		private ServerConnection _ServerConnection;
		/// <summary>
		/// Recreated by each Save; CancelConnection cancels it, which makes the checks between
		/// Save's awaits throw OperationCanceledException.
		/// </summary>
		private CancellationTokenSource _connectionCts;
		/// <summary>
		/// True while Save is connecting; while set, the test button cancels instead of saving
		/// again and Enter in the host box is ignored.
		/// </summary>
		private bool _isConnecting;

		/// <summary>
		/// Caption restored by ResetButtonState; when null or empty, the localized Connect text is
		/// used instead.
		/// </summary>
		protected string buttonCaptionSaved;

		/// <summary>
		/// Last step of Save, run after the current server and tenant are set up; it receives the
		/// token from _connectionCts.
		/// </summary>
		protected abstract Task TestAndSaveConnectionAsync(CancellationToken cancellationToken);

		protected virtual string Title
		{
			get { return Localizable.Controls.ServerRegistrationControl_navigationBarPanel1_Text; }
		}

		protected ServerRegistrationControlWPF()
		{
			InitializeComponent();
			imageHelp.Source =
				WPFUIHelper.ToWpfImage(Properties.Resources.questionMark).Source;
            textBoxHost.KeyDown += TextBoxHost_KeyDown;
            textBoxTimeout.TextChanged += textBoxTimeout_TextChanged;
			buttonTestConnection.Click += buttonTestConnection_Click;
			textBoxPortNumber.TextChanged += textBoxPortNumber_TextChanged;
			textBoxHost.TextChanged += textBoxHost_TextChanged;
			buttonHelp.Click += buttonHelp_Click;
			Loaded += ServerRegistrationControlWPF_Loaded;
			Unloaded += ServerRegistrationControlWPF_Unloaded;
		}

		/// <summary>
		/// Only the Loaded handler is detached, so after an unload a later reload no longer moves
		/// focus to the host box.
		/// </summary>
		private void ServerRegistrationControlWPF_Unloaded(object sender, RoutedEventArgs e)
		{
			Loaded -= ServerRegistrationControlWPF_Loaded;
		}

		private void ServerRegistrationControlWPF_Loaded(object sender, RoutedEventArgs e)
		{
			// Selecting the host text lets the first keystroke replace it.
			Focus();
			textBoxHost.Focus();
			textBoxHost.SelectAll();
		}

		public ServerConnection ServerConnection
		{
			get { return _ServerConnection; }
			set
			{
				// Assigning null stores null and leaves the fields unchanged, because RefreshView
				// returns early.
				_ServerConnection = value;
				RefreshView();
			}
		}

		public string TestButtonText { set { buttonTestConnection.Content = value; } }
        
		public bool MustConnect { get; set; }

		public bool IsEditOperation
		{
			get { return _IsEditOperation; }
			set
			{
				_IsEditOperation = value;
				// The host is locked while editing an existing registration; port and timeout stay
				// editable.
				textBoxHost.IsEnabled = !value;
			}
		}

		public Visibility HelpButtonVisible
		{
			get { return buttonHelp.Visibility; }
			set { buttonHelp.Visibility = value; }
		}

		protected bool ButtonTestConnectionEnabled
		{
			get { return buttonTestConnection.IsEnabled; }
			set { buttonTestConnection.IsEnabled = value; }
		}

		protected string TextBoxTimeoutText
		{
			get { return textBoxTimeout.Text; }
			set { textBoxTimeout.Text = value; }
		}

		protected string TextBoxPortNumberText
		{
			get { return textBoxPortNumber.Text; }
			set { textBoxPortNumber.Text = value; }
		}

		protected string ButtonTestConnectionText
		{
			get { return (buttonTestConnection.Content.ToString()); }
			set { buttonTestConnection.Content = value; }
		}

		/// <summary>
		/// Raised only through RaiseConnectionResultPublished, which always reports
		/// ConnectionSucceeded as true.
		/// </summary>
		public event EventHandler<ConnectionStatusEventArgs> ConnectionResultPublished;
		#region Event Handlers

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			Process.Start(new ProcessStartInfo("https://docs.product.example/setting-up/connecting-to-a-server-using-the-client") { UseShellExecute = true, Verb = Localizable.Strings.open });
		}

		public void shift(int pixels)
		{
		}

		protected override void RefreshView()
		{
			if (ServerConnection == null)
			{
				return;
			}

			// Suppresses the three TextChanged handlers that the assignments below trigger, so a
			// refresh never writes values back into ServerConnection.
			_ModifiedByRefresh = true;

			textBoxHost.Text = ServerConnection.Host;
			textBoxPortNumber.Text = ServerConnection.Port.ToString();
			textBoxTimeout.Text = ServerConnection.Timeout.ToString();
			// Done once here because the suppressed handlers skip it.
			UpdateServerURIDisplayField();
			_ModifiedByRefresh = false;
		}

		private void textBoxHost_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh || ServerConnection == null)
			{
				return;
			}

			ServerConnection.Host = textBoxHost.Text;
			UpdateServerURIDisplayField();
		}

		private void textBoxPortNumber_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh || ServerConnection == null)
			{
				return;
			}

			// An empty port is stored as 0, which hides the ":port" suffix in the URI label and is
			// rejected by Validate.
			if (string.IsNullOrEmpty(textBoxPortNumber.Text))
			{
				ServerConnection.Port = 0;
				UpdateServerURIDisplayField();
				return;
			}

			try
			{
				// Strips non-digits, e.g. "80a8" becomes "808". The rewrite is flagged, so this
				// handler is not re-entered.
				ProcessNumberTextFieldValueOnChange(textBoxPortNumber);

				// Text like "abc" strips to empty and gives port 0. A digit string above
				// int.MaxValue, e.g. "99999999999", throws OverflowException, so Port keeps its
				// previous value and the error is shown.
				if (string.IsNullOrEmpty(textBoxPortNumber.Text))
					ServerConnection.Port = 0;
				else
					ServerConnection.Port = Convert.ToInt32(textBoxPortNumber.Text);
			}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException)
			{
				InfoBoxWPF.ShowError(ex);
			}

			UpdateServerURIDisplayField();
		}

		private async void buttonTestConnection_Click(object sender, EventArgs e)
		{
			try
			{
				if (_ModifiedByRefresh)
				{
					return;
				}

				// A click during a running attempt acts as cancel: the button is restored at once,
				// and the pending Save stops at its next cancellation check, where its own catch
				// resets the button again.
				if (_isConnecting)
				{
                    CancelConnection();
                    ResetButtonState();
                    return;
                }
                // A false result needs no handling here, since Validate and the tenant dialog
                // already show their own messages.
                await Save();
            }
			catch (OperationCanceledException)
			{
                // Cancellation restores the button without an error message.
                ResetButtonState();
            }
			catch (Exception ex)
			{
                ResetButtonState();
				InfoBoxWPF.ShowError(ex);
			}
		}

		protected void CancelConnection()
		{
			_connectionCts?.Cancel();
        }

        private void ResetButtonState()
        {
            _isConnecting = false;

            if (!string.IsNullOrEmpty(buttonCaptionSaved))
            {
                ButtonTestConnectionText = buttonCaptionSaved;
            }
            else
            {
                ButtonTestConnectionText = Localizable.Strings.Connect;
            }

            ButtonTestConnectionEnabled = true;
        }

        protected async virtual Task<bool> Save()
        {
            // On failure Validate has already shown a message and focused the offending field.
            if (!Validate())
			{
				return false;
			}

            // Each attempt gets a fresh source, so an earlier cancellation does not carry over.
            _connectionCts?.Dispose();
            _connectionCts = new CancellationTokenSource();
            var cancellationToken = _connectionCts.Token;

            try
            {
                _isConnecting = true;
 
                // The proxy, URI and timeout become the client's current server before any check,
                // so the later steps all talk to this server. They stay installed if a later step
                // fails or is cancelled.
                var serverProxy = JaldaLinContext.Client.Servers.CreateTransfer(ServerConnection.URI, ServerConnection.Timeout);
                JaldaLinContext.Client.Servers.Current = serverProxy;
                JaldaLinContext.Client.Servers.ConnectionTimeout = ServerConnection.Timeout;
                JaldaLinContext.Client.Servers.CurrentServerUri = ServerConnection.URI;

                if (JaldaLinContext.RunMonolithServer)
                    JaldaLinContext.MultiTenantServerUri = ServerConnection.URI;

                await RefreshUserSession();
                // Cancellation is only observed between steps; a step already awaited runs to
                // completion first.
                cancellationToken.ThrowIfCancellationRequested();

                if (!await TryGetTenantName())
				{
					return false;
				}

                cancellationToken.ThrowIfCancellationRequested();
                await TestAndSaveConnectionAsync(cancellationToken);
                return true;
            }
            finally
            {
                // Cleared on success, false return, cancellation or exception alike.
                _isConnecting = false;
            }
        }

        #endregion

        /// <summary>
        /// Stops at the first failing check, in this order: host present, host is an absolute URI,
        /// port positive, host:port parses, timeout positive. A null connection fails without a
        /// message.
        /// </summary>
        protected bool Validate()
		{
			if (ServerConnection == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(ServerConnection.Host))
			{
				InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseProvideHostName.Text);
				textBoxHost.Focus();
				return false;
			}

			if (!Uri.TryCreate(ServerConnection.Host, UriKind.Absolute, out Uri _))
			{
				InfoBoxWPF.ShowWarning(Localizable.Messages.PleaseProvideValidHostName.Text);
				textBoxHost.Focus();
				return false;
			}

			if (ServerConnection.Port <= 0)
			{
				InfoBoxWPF.ShowMessage(Localizable.Messages.PortNumberIsNotValid.Text);
				textBoxPortNumber.Focus();
				return false;
			}

			if (!Uri.TryCreate($"{ServerConnection.Host}:{ServerConnection.Port}", UriKind.Absolute, out Uri _))
			{
				InfoBoxWPF.ShowWarning(Localizable.Messages.PleaseProvideValidPort.Text);
				textBoxHost.Focus();
				return false;
			}

			if (ServerConnection.Timeout <= 0)
			{
				InfoBoxWPF.ShowMessage(Localizable.Messages.TimeoutIsNotValid.Text);
				textBoxTimeout.Focus();
				return false;
			}

			return true;
		}

		private static async Task<bool> TryGetTenantName()
		{
			// Non-cloud deployments skip tenant resolution entirely.
			if (!JaldaLinContext.IsCloudDeployment)
			{
				return true;
			}

			var tenants = await TenantHelper.LoadTenants();

			if (tenants.Length >= 1)
			{
				await TenantHelper.TryAutoConnectingWithTenant(tenants);
				TenantHelper.RefreshUserSession(JaldaLinContext.AuthToken, JaldaLinContext.UserContext.ToUser());
				return true;
			}

			// Only reached when no tenants were loaded, so the dialog receives an empty array.
			var formTenantInput = new FormTenantInputWPF(tenants) { WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen };

			// ShowDialog returns bool?, so only an explicit true counts; a false result makes Save
			// return false.
			var res = formTenantInput.ShowDialog() == true;
			if (!res)
				InfoBoxWPF.ShowError(Localizable.Messages.ConnectingToAnActiveServerIsRequired.Text);

			return res;
		}

		protected  void RaiseConnectionResultPublished()
		{
			ConnectionResultPublished?.Invoke(this, new ConnectionStatusEventArgs()
			{
				ConnectionSucceeded = true
			});
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings(); 
			groupBoxServerInfo.Header = Localizable.Controls.ServerRegistrationControl_groupBoxServerInfo_Text;
			label2.Content = Localizable.Controls.ServerRegistrationControl_label2_Text;
			label1.Content = Localizable.Controls.ServerRegistrationControl_label1_Text;
			label3.Content = Localizable.Controls.ServerRegistrationControl_label3_Text;
		}

        private async void TextBoxHost_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Enter starts the same Save as the button but never cancels a running attempt.
                if (e.Key == System.Windows.Input.Key.Enter && !_isConnecting)
                {
                    await Save();
                }
            }
            catch (OperationCanceledException)
            {
                ResetButtonState();
            }
            catch (Exception ex)
            {
                ResetButtonState();
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void ProcessNumberTextFieldValueOnChange(TextBox textbox)
		{
			var oldVal = textbox.Text;
			// char.IsDigit also accepts non-ASCII decimal digits such as Arabic-Indic ones, which
			// Convert.ToInt32 then rejects with FormatException, caught by the callers.
			var digitsOnly = new string(oldVal.Where(char.IsDigit).ToArray());
			if (digitsOnly != oldVal)
			{
				_ModifiedByRefresh = true;
				textbox.Text = digitsOnly;
				_ModifiedByRefresh = false;
			}
		}

		private void textBoxTimeout_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh || ServerConnection == null)
			{
				return;
			}

			// An empty timeout is stored as 0 and later rejected by Validate. The URI label is not
			// refreshed here because it shows only host and port.
			if (string.IsNullOrEmpty(textBoxTimeout.Text))
			{
				ServerConnection.Timeout = 0;
				return;
			}

			try
			{
				ProcessNumberTextFieldValueOnChange(textBoxTimeout);

				if (string.IsNullOrEmpty(textBoxTimeout.Text))
					ServerConnection.Timeout = 0;
				else
					ServerConnection.Timeout = Convert.ToInt32(textBoxTimeout.Text);
			}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		private void UpdateServerURIDisplayField()
		{
			textBoxServerURI.Content =
				(ServerConnection.Host +
				 (!string.IsNullOrEmpty(ServerConnection.Host) && ServerConnection.Port > 0
					 ? $":{ServerConnection.Port}"
					 : string.Empty)).ToUpper();
		}

		/// <summary>
		/// Applies the presence and positivity checks of Validate, without URI parsing or messages.
		/// </summary>
		private bool IsServerConnectionValid(ServerConnection serverConnection)
		{
			return serverConnection != null && !string.IsNullOrEmpty(serverConnection.Host) &&
				   serverConnection.Port > 0 && serverConnection.Timeout > 0;
		}

		private void EnableUI()
		{
			// Uses buttonCaptionSaved directly, without the Connect fallback that ResetButtonState
			// applies.
			buttonTestConnection.Content = buttonCaptionSaved;
			buttonTestConnection.IsEnabled = true;
		}

		private async Task RefreshUserSession()
		{
			// Only refreshes when Azure auth is used for the tenant and the token is reported as
			// expiring. B2C local accounts use the B2C authenticator, all others Azure; the new
			// token is stored in both contexts and the options are saved.
			if (JaldaLinContext.UseAzureAuthForTenant && JaldaLinContext.UserContext.WebAuthentication.IsAccessTokenExpiring(20))
			{
				var webAuth = await AzureAuthenticator.TryRefreshingAccessToken(JaldaLinContext.Client.UserContext.IsB2CLocalAccount == true ? OAuth2Authenticators.AzureB2C : OAuth2Authenticators.Azure);

				JaldaLinContext.UserContext.WebAuthentication = webAuth;
				JaldaLinContext.UserAccess.AuthToken = webAuth.AccessToken;
				UserOptions.SaveOptions(true);
			}
		}
	}

    public class ConnectionStatusEventArgs : EventArgs
    {
        public bool ConnectionSucceeded;
    }
}
