/*
 * Opens the dialog for importing a client certificate. Like the generate command, it refuses with
 * a validation message while the cluster deployment directory path is null, empty or blank.
 */
using Selmerel.ServerManager.Client_Certificates_Control;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Client_Certificates;

public class ClientCertificateCommandImportNewCertificate : ClientCertificateCommandsCommandBase
{
    public ClientCertificateCommandImportNewCertificate(ClientCertificateControlWPF clientCertificateControl) :
        base(clientCertificateControl)
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.ClientCertificateCommandImportCertificate;
        ToolbarImage = MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Import);
    }

    protected override void Perform()
    {
        // A missing ClusterSettings or DeploymentDirectory falls into the same blank case as an
        // empty path.
        if (string.IsNullOrWhiteSpace(Server.ClusterSettings?.DeploymentDirectory?.Path))
        {
            InfoBoxWPF.ShowValidation(Selmerel.Localization.Localizable.Strings.ClusterDirectoryNotDefined);
            return;
        }

        var form = new FormImportClientCertificateWPF(ClientCertificateControl);
        form.ShowDialog();
    }
}
