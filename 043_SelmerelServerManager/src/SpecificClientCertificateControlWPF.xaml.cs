/*
 * Shows the domain, issuer, expiry and file path of one client certificate; setting
 * CurrentInstance stores it and at once copies those values into the four labels.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public partial class SpecificClientCertificateControlWPF : UserControl
    {
        public ClientCertificate CurrentInstance
        {
            get => _currentInstance;
            set
            {
                _currentInstance = value;
                RefreshItems();
            }
        }
        private ClientCertificate _currentInstance;
        public SpecificClientCertificateControlWPF()
        {
            InitializeComponent();
        }
        private void RefreshItems()
        {
            // With a null certificate each ?. yields null, so every label is cleared, including
            // the expiry, whose ToString is then never called.
            textBoxDomain.Content = _currentInstance?.Domain;
            textBoxIssuer.Content = _currentInstance?.Issuer;
            textBoxExpiry.Content = _currentInstance?.Expiry.ToString();
            textBoxCertPath.Content = _currentInstance?.CertificateFilePath;
        }
    }
}
