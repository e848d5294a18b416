/*
 * Common base for the client-certificate toolbar commands. It stores the list control they act on
 * and ties the command's enabled state to that control being present.
 */
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.ServerManager.Client_Certificates_Control;

namespace Selmerel.ServerManager.Client_Certificates;

public abstract class ClientCertificateCommandsCommandBase : CommandBaseWPF
{
    protected readonly ClientCertificateControlWPF ClientCertificateControl;

    public ClientCertificateCommandsCommandBase(ClientCertificateControlWPF clientCertificateControl)
    {
        Category = "ClientCertificateControl";
        // The runtime type name is used, so each subclass gets its own name, for example
        // ClientCertificateCommandExportCertificate.
        Name = GetType().Name;

        ClientCertificateControl = clientCertificateControl;

        ContextControl = ClientCertificateControl;
    }

    /// <summary>
    /// Commands built with a null control stay disabled both on the toolbar and in popups.
    /// </summary>
    public override bool Enabled => ClientCertificateControl != null;
    public override bool PopupEnabled => Enabled;
}
