/*
 * Document window that takes its title from the localized certificate-store caption and hands data
 * loading to its embedded client certificate management control.
 */
using System.Windows;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public partial class DocumentWindowClientCertificatesWPF : IClusterWindow
    {
        public DocumentWindowClientCertificatesWPF(IDocumentWindow holder) : base(holder, false)
        {
            InitializeComponent();
            Text = Localizable.Controls.CertificateStore;
        }

        public Task ShowDataAsync()
            => clientCertificateManagementControl.ShowData();
    }
}
