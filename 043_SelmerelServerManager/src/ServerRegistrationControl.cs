/*
 * Edits a ServerConnection through host, port and timeout boxes, then validates it, tests it
 * against the server and stores it in user options. Assigning ServerConnection copies its values
 * into the boxes via RefreshView, and the TextChanged handlers write edits back into that same
 * object. The _ModifiedByRefresh flag stops the control's own text writes from echoing back into
 * the object. Save checks the fields in a fixed order and then calls TestConnection, which on
 * success makes the transfer current, saves the connection, raises ConnectionResultPublished and
 * closes the parent form.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager.Properties;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class ServerRegistrationControl : BaseUserControl
    {
        /// <summary>
        /// Set while the control itself writes into a text box, so the TextChanged handlers skip
        /// copying that text into ServerConnection; a button click in that window is ignored too.
        /// </summary>
        private bool _ModifiedByRefresh;

        /// <summary>
        /// Chooses, in SaveConnection, between updating the stored connection's port and timeout
        /// and replacing the stored connection.
        /// </summary>
        private bool _IsEditOperation;

        /// <summary>
        /// Edited in place by the handlers; while null, RefreshView, the handlers and Save return
        /// without doing anything.
        /// </summary>
        private ServerConnection _ServerConnection;

        /// <summary>
        /// Caption remembered by TestConnection before it shows the progress text, so EnableUI can
        /// put it back.
        /// </summary>
        private string buttonCaptionSaved;

        /// <summary>
        /// Raised only after a successful test, with ConnectionSucceeded true, just before the
        /// parent form closes.
        /// </summary>
        public event EventHandler<ConnectionStatusEventArgs> ConnectionResultPublished;

        public ServerRegistrationControl()
        {
            InitializeComponent();

            // Pressing Enter in the host box runs the same Save path as the button.
            textBoxHost.KeyDown += TextBoxHost_KeyDown;
        }

        /// <summary>
        /// Moves the group box sideways by the given pixel count; a negative value moves it left.
        /// </summary>
        public void shift(int pixels)
        {
            groupBoxServerInfo.Left += pixels;
        }

        public ServerConnection ServerConnection
        {
            get => _ServerConnection;
            set
            {
                // Keeps the reference and does not copy it, so later edits in the boxes change
                // this object; a null value leaves the boxes unchanged.
                _ServerConnection = value;
                RefreshView();
            }
        }

        public string TestButtonText
        {
            set => buttonTestConnection.Text = value;
        }

        public bool MustConnect { get; set; }

        public bool IsEditOperation
        {
            get => _IsEditOperation;
            set
            {
                _IsEditOperation = value;

                // Server name/ IP address cannot be modified when edit server is in progress.
                // Reason: Each server entry is unique based on its address, modifying
                // server name/ ip address would result in creating a new server.
                textBoxHost.Enabled = !value;
            }
        }

        private void RefreshView()
        {
            if (ServerConnection == null)
            {
                return;
            }

            // Each assignment below raises TextChanged; the flag has to be set first, or the
            // handlers would strip and re-save the text being shown.
            _ModifiedByRefresh = true;

            textBoxHost.Text = ServerConnection.Host;
            textBoxPortNumber.Text = ServerConnection.Port.ToString();
            textBoxTimeout.Text = ServerConnection.Timeout.ToString();

            UpdateServerURIDisplayField();

            _ModifiedByRefresh = false;
        }

        private void textBoxHost_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnection == null)
            {
                return;
            }

            // The host box upper-cases what is typed, so Host is stored in upper case.
            ServerConnection.Host = textBoxHost.Text;

            UpdateServerURIDisplayField();
        }

        private void textBoxPortNumber_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnection == null)
            {
                return;
            }

            // An empty box stores port 0, which Save later rejects.
            if (string.IsNullOrEmpty(textBoxPortNumber.Text))
            {
                ServerConnection.Port = 0;
                UpdateServerURIDisplayField();
                return;
            }

            try
            {
                // Non-digits are stripped first, e.g. "80a8" becomes "808"; a digit string too
                // long for an int, such as "99999999999", throws OverflowException, which is shown
                // and leaves Port at its previous value.
                ProcessNumberTextFieldValueOnChange(textBoxPortNumber);

                if (string.IsNullOrEmpty(textBoxPortNumber.Text))
                {
                    ServerConnection.Port = 0;
                }
                else
                {
                    ServerConnection.Port = Convert.ToInt32(textBoxPortNumber.Text);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                InfoBox.ShowError(ex);
            }

            UpdateServerURIDisplayField();
        }

        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Save();
        }

        /// <summary>
        /// Stops at the first failing check (host present, host is an absolute URI, port positive,
        /// "host:port" parses, timeout positive), shows a message and focuses the matching box. A
        /// bare name with no scheme, such as "SRV", fails the absolute-URI check. Returns true once
        /// TestConnection has been called, whatever the test's outcome.
        /// </summary>
        internal bool Save()
        {
            if (ServerConnection == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(ServerConnection.Host))
            {
                InfoBox.ShowMessage(this, Localizable.Messages.PleaseProvideHostName.Text);
                textBoxHost.Focus();
                return false;
            }

            if (!Uri.TryCreate(ServerConnection.Host, UriKind.Absolute, out _))
            {
                InfoBox.ShowWarning(this, Localizable.Messages.PleaseProvideValidHostName.Text);
                textBoxHost.Focus();
                return false;
            }

            if (ServerConnection.Port <= 0)
            {
                InfoBox.ShowMessage(this, Localizable.Messages.PortNumberIsNotValid.Text);
                textBoxPortNumber.Focus();
                return false;
            }

            if (!Uri.TryCreate($"{ServerConnection.Host}:{ServerConnection.Port}", UriKind.Absolute, out _))
            {
                InfoBox.ShowWarning(this, Localizable.Messages.PleaseProvideValidPort.Text);
                textBoxHost.Focus();
                return false;
            }

            if (ServerConnection.Timeout <= 0)
            {
                InfoBox.ShowMessage(this, Localizable.Messages.TimeoutIsNotValid.Text);
                textBoxTimeout.Focus();
                return false;
            }

            TestConnection();

            return true;
        }

        /// <summary>
        /// The server-info request runs on the calling thread, with the button disabled and a
        /// progress caption shown. If the server reports Disconnected, an error naming host, port
        /// and the server's message is shown, the button comes back with the Connect caption, and
        /// the form stays open.
        /// </summary>
        public void TestConnection()
        {
            buttonTestConnection.Enabled = false;
            buttonCaptionSaved = buttonTestConnection.Text;
            buttonTestConnection.Text = Localizable.Strings.AttemptingConnection;

            var transfer = JaldaLinContext.Client.Servers.CreateTransfer(ServerConnection.URI, ServerConnection.Timeout);
            ServerMonitoringInfo serverInfo = transfer.GetServerInfo();

            if (serverInfo.Status == ServerMonitoringStatus.Disconnected)
            {
                string errorText = string.Format(Localizable.Messages.CouldNotConnectToServerP0OnPortP1_P2DoYouWantToTryAnotherServer.Text,
                                                ServerConnection.Host,
                                                ServerConnection.Port,
                                                serverInfo == null ? string.Empty : " " + serverInfo.ErrorInfo.Message + " ");

                // Copies the server's error details and replaces only the message with the
                // combined text.
                ErrorInfo errorInfo = new ErrorInfo(serverInfo.ErrorInfo);
                errorInfo.Message = errorText;

                InfoBox.ShowError(this, errorInfo);
                buttonTestConnection.Text = Localizable.Strings.Connect;
                buttonTestConnection.Enabled = true;
                return;
            }

            // On success: the tested transfer becomes current, the connection is stored and the
            // options are marked for saving. The server's REST flag and name are then copied in,
            // and the timeout and URI are handed to the client's server list.
            JaldaLinContext.Client.ConnectAgain = false;
            JaldaLinContext.Client.Servers.Current = transfer;
            SaveConnection();
            UserOptions.NeedsSaving = true;
            ServerConnection.IsRestServer = serverInfo.IsRestServer;
            ServerConnection.ServerName = serverInfo.ServerName;
            JaldaLinContext.Client.Servers.ConnectionTimeout = ServerConnection.Timeout;
            JaldaLinContext.Client.Servers.CurrentServerUri = ServerConnection.URI;

            ConnectionResultPublished?.Invoke(this, new ConnectionStatusEventArgs() { ConnectionSucceeded = true });

            // The event runs synchronously, so subscribers see the result before the hosting form
            // closes.
            ParentForm.Close();
        }

        private void SaveConnection()
        {
            // When editing, only port and timeout are parsed from the boxes into the stored
            // connection; the host box is disabled, so the stored host stays. For a new server,
            // the stored connection is replaced by this control's object.
            if (IsEditOperation)
            {
                var serverConnection = UserOptions.Instance.ServerConnection;

                if (serverConnection != null)
                {
                    serverConnection.Port = Convert.ToInt32(textBoxPortNumber.Text);
                    serverConnection.Timeout = Convert.ToInt32(textBoxTimeout.Text);
                }
            }
            else
            {
                UserOptions.Instance.ServerConnection = ServerConnection;
            }
        }

        protected override void LocalizeStrings()
        {
            // Only these six captions are localized; label4 and the help button keep their
            // designer text.
            base.LocalizeStrings();

            navigationBarPanel1.Text = Localizable.Controls.ServerRegistrationControl_navigationBarPanel1_Text;
            groupBoxServerInfo.Text = Localizable.Controls.ServerRegistrationControl_groupBoxServerInfo_Text;
            buttonTestConnection.Text = Localizable.Controls.ServerRegistrationControl_buttonTestConnection_Text;
            label2.Text = Localizable.Controls.ServerRegistrationControl_label2_Text;
            label1.Text = Localizable.Controls.ServerRegistrationControl_label1_Text;
            label3.Text = Localizable.Controls.ServerRegistrationControl_label3_Text;
        }

        private void TextBoxHost_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Save();
            }
        }

        /// <summary>
        /// Walks from the last character to the first, so removing one does not shift indices still
        /// to be checked, e.g. "1x2y" becomes "1x2" and then "12". Each removal writes the box with
        /// the flag set, so the handler is not re-entered.
        /// </summary>
        private void ProcessNumberTextFieldValueOnChange(TextBox textbox)
        {
            string text = textbox.Text;
            var characters = textbox.Text.ToCharArray();
            for (int textIndex = characters.Length - 1; textIndex >= 0; textIndex--)
            {
                if (!char.IsDigit(characters[textIndex]))
                {
                    text = text.Remove(textIndex, 1);
                    _ModifiedByRefresh = true;
                    textbox.Text = text;
                    _ModifiedByRefresh = false;
                }
            }
        }

        /// <summary>
        /// Works like the port handler but does not refresh the URI label, since the timeout is not
        /// part of it.
        /// </summary>
        private void textBoxTimeout_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnection == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(textBoxTimeout.Text.ToString()))
            {
                ServerConnection.Timeout = 0;
                return;
            }

            try
            {
                ProcessNumberTextFieldValueOnChange(textBoxTimeout);
                if (string.IsNullOrEmpty(textBoxTimeout.Text.ToString()))
                {
                    ServerConnection.Timeout = 0;
                }
                else
                {
                    ServerConnection.Timeout = Convert.ToInt32(textBoxTimeout.Text);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                InfoBox.ShowError(ex);
            }
        }

        private void UpdateServerURIDisplayField()
        {
            textBoxServerURI.Text = ServerConnection.Host + (!string.IsNullOrEmpty(ServerConnection.Host) && ServerConnection.Port > 0 ? $":{ServerConnection.Port}" : string.Empty);
        }

        /// <summary>
        /// True only when the connection is non-null, has a host, and has a positive port and
        /// timeout.
        /// </summary>
        private bool IsServerConnectionValid(ServerConnection serverConnection)
        {
            return serverConnection != null &&
                   !string.IsNullOrEmpty(serverConnection.Host) &&
                   serverConnection.Port > 0 &&
                   serverConnection.Timeout > 0;
        }

        private void EnableUI()
        {
            buttonTestConnection.Text = buttonCaptionSaved;
            buttonTestConnection.Enabled = true;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://docs.example/getting-started/lean-client-server-connection.html") { UseShellExecute = true, Verb = "open" });
        }

        /// <summary>
        /// Opens the help page with the shell's default handler.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://docs.example/getting-started/lean-client-server-connection.html") { UseShellExecute = true, Verb = "open" });
        }
    }
}
