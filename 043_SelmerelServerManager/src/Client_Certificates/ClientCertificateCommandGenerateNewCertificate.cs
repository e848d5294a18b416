/*
 * Opens the dialog for generating a new client certificate. It only opens once the cluster
 * deployment directory is set, and the list control is passed in so the dialog can add the result
 * to it.
 */
using Selmerel.ServerManager.Client_Certificates_Control;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Client_Certificates;

public class ClientCertificateCommandGenerateNewCertificate : ClientCertificateCommandsCommandBase
{
    public ClientCertificateCommandGenerateNewCertificate(ClientCertificateControlWPF clientCertificateControl) :
        base(clientCertificateControl)
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.ClientCertificateGenerateNewCertificate;
        ToolbarImage = MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Generate);
    }

    protected override void Perform()
    {
        // The null-conditional chain means a missing ClusterSettings or DeploymentDirectory counts
        // as blank, so the check also covers those cases without throwing.
        if (string.IsNullOrWhiteSpace(Server.ClusterSettings?.DeploymentDirectory?.Path))
        {
            InfoBoxWPF.ShowValidation(Selmerel.Localization.Localizable.Strings.ClusterDirectoryNotDefined);
            return;
        }

        var form = new FormGenerateNewClientCertificateWPF(ClientCertificateControl);
        form.ShowDialog();
    }
}
