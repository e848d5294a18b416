/*
 * Exports the public part of the selected client certificate to a .cer file in a folder the user
 * picks. The selected row only supplies the domain. The full certificate record is fetched again
 * from the server, read into an X509 object through the reader factory, and written out without
 * its private key. Any failure after the selection check is shown as an error box and does not
 * reach the caller.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager.Client_Certificates_Control;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Client_Certificates;

public class ClientCertificateCommandExportCertificate : ClientCertificateCommandsCommandBase
{
    public ClientCertificateCommandExportCertificate(ClientCertificateControlWPF clientCertificateControl) : base(clientCertificateControl)
    {
        Descriptor = Commands.ClientCertificateCommandExportCertificate;
        ToolbarImage = MenuImage = IconManager.GetImage(Images.Export);
    }

    protected override void Perform()
    {
        var clientCertificate = ClientCertificateControl.CurrentClientCertificate;

        if (clientCertificate == null)
        {
            InfoBoxWPF.ShowMessage(Strings.CertificateIsNotSelected);
            return;
        }

        try
        {
            // A null or empty path ends the command with no message, as when the folder pick is
            // abandoned.
            var path = GetDirectory(null, FileUsage.Write);

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // Re-read by domain so the export uses the server's stored record, not the grid row; a
            // null result ends the command silently.
            var clientCertificates = Server.GetClientCertificate(clientCertificate.Domain);

            if (clientCertificates == null)
            {
                return;
            }

            var reader = ClientCertificateReaderFactory.CreateReader(clientCertificates);

            var certificateX509 = reader.ReadCertificate();
            // X509ContentType.Cert produces only the certificate itself, with no private key.
            var publicCertificate = certificateX509.Export(X509ContentType.Cert);

            WriteToFile(clientCertificates.CertificateFilePath, path, publicCertificate);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    private void WriteToFile(string certificatePath, string certificateExportPath, byte[] publicCertificate)
    {
        // The name is the stored file name cut at its first dot, so "alpha.v2.pfx" gives "alpha"
        // and the export becomes "<folder>/alpha.cer"; File.WriteAllBytes overwrites a file of the
        // same name.
        var certName = Path.GetFileName(certificatePath).Split(".")[0];
        var exportPath = certificateExportPath + "/" + certName + ".cer";
        File.WriteAllBytes(exportPath, publicCertificate);
        InfoBoxWPF.Show(string.Format(Strings.CertificateExportedSuccessfully, exportPath));
    }
}
