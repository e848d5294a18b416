using System.Windows.Controls;
using Selmerel.Core;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// SFTP credentials panel: the authentication file and its passphrase, written into Details as
    /// they are edited.
    /// </summary>
    public class FTPAuthControlNamePasswordWPF : BaseUserControlWPF
    {
        private readonly FilePathTextBoxAndButtonControlWPF filePathAuthentication = new FilePathTextBoxAndButtonControlWPF();
        private readonly PasswordBox textBoxPassphrase = new PasswordBox();
        private SftpProtocolDetails _Details;
        private bool _Suspended;

        public FTPAuthControlNamePasswordWPF(string fileLabel)
        {
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = fileLabel });
            panel.Children.Add(filePathAuthentication);
            panel.Children.Add(new Label { Content = "Passphrase:" });
            panel.Children.Add(textBoxPassphrase);
            Content = panel;

            filePathAuthentication.FilePathChanged += (sender, e) =>
            {
                if (!_Suspended && _Details != null) _Details.AuthenticationFile = filePathAuthentication.FilePath;
            };
            textBoxPassphrase.PasswordChanged += (sender, e) =>
            {
                if (!_Suspended && _Details != null) _Details.AuthenticationFilePassphrase.Value = textBoxPassphrase.Password;
            };
        }

        public SftpProtocolDetails Details
        {
            get => _Details;
            set
            {
                _Details = value;
                _Suspended = true;
                filePathAuthentication.FilePath = value?.AuthenticationFile;
                textBoxPassphrase.Password = value?.AuthenticationFilePassphrase?.Value ?? string.Empty;
                _Suspended = false;
            }
        }
    }

    public class FTPAuthControlPrivateKeyWPF : FTPAuthControlNamePasswordWPF
    {
        public FTPAuthControlPrivateKeyWPF() : base("Private key file:") { }
    }

    public class FTPAuthControlCertWPF : FTPAuthControlNamePasswordWPF
    {
        public FTPAuthControlCertWPF() : base("Certificate file:") { }
    }
}
