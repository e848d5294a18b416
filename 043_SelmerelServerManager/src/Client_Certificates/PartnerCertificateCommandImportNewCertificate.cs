/*
 * Imports a partner certificate through a modal dialog and then reloads the partner list. The list
 * is reloaded only when the dialog reports success. The command is flagged async, so its work runs
 * in PerformAsync.
 */
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.SchedulerUI;
using Selmerel.Sdk;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager.Client_Certificates;

public class PartnerCertificateCommandImportNewCertificate : CommandBaseWPF
{
    private readonly PartnerCertificateControlWpf _partnerCertificateControl;

    public PartnerCertificateCommandImportNewCertificate(PartnerCertificateControlWpf partnerCertificateControl)
    {
        Descriptor = Commands.ClientCertificateCommandImportCertificate;
        ToolbarImage = MenuImage = IconManager.GetImage(Images.Import);

        _partnerCertificateControl = partnerCertificateControl;
        IsAsync = true;
    }

    protected override async Task PerformAsync()
    {
        if (string.IsNullOrWhiteSpace(Server.ClusterSettings?.DeploymentDirectory?.Path))
        {
            InfoBoxWPF.ShowValidation(Strings.ClusterDirectoryNotDefined);
            return;
        }

        var form = new FormImportPartnersCertificateWPF();

        // ShowDialog returns bool?, so a cancelled or closed dialog (false or null) skips the
        // reload.
        if (form.ShowDialog() == true)
        {
           await _partnerCertificateControl.FillPartners();
        }
    }
}
