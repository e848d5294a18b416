/*
 * Setup control for Windows authentication that holds an LDAP server address taken from its text
 * box and raises ServerAddressChanged whenever the user edits it. Writing ServerAddress or calling
 * RefreshView changes the text box, which in turn runs the same handler.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.Core
{
    /// <summary>
    /// Interaction logic for WindowsAuthenticationSetupControlWpf.xaml
    /// </summary>
    public partial class WindowsAuthenticationSetupControlWpf: BaseUserControlWPF
    {
        private string? _serverAddress;

        public WindowsAuthenticationSetupControlWpf()
        {
            InitializeComponent();
            LdapPathTextBox.TextChanged += ldapPathTextBox_TextChanged;
        }

        private void ldapPathTextBox_TextChanged(object? sender, EventArgs e)
        {
            // Keeps the field in step with every text change, including ones made through
            // ServerAddress or RefreshView.
            _serverAddress = LdapPathTextBox.Text;
            RaiseServerAddressChanged();
        }

        public event EventHandler<EventArgs>? ServerAddressChanged;

        public void RaiseServerAddressChanged()
        {
            ServerAddressChanged?.Invoke(this, EventArgs.Empty);
        }
		
        public string? ServerAddress
        {
            get => _serverAddress;
            set
            {
                _serverAddress = value;
                // Setting a different text also fires TextChanged, so the handler stores the same
                // value again and raises ServerAddressChanged.
                LdapPathTextBox.Text = value;
            }
        }

        protected override void RefreshView()
        {
            // Clearing a non-empty box runs the TextChanged handler, which empties the stored
            // address and raises ServerAddressChanged.
            LdapPathTextBox.Text = string.Empty;
        }
    }
}
