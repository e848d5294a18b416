/*
 * Reloads the partner certificate list from the control. It is an async command whose only step is
 * awaiting the control's partner fill.
 */
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.SchedulerUI;
using Selmerel.Sdk;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager.Client_Certificates;

public class PartnerCertificateCommandRefresh : CommandBaseWPF
{
    private readonly PartnerCertificateControlWpf _partnerCertificateControl;

    public PartnerCertificateCommandRefresh(PartnerCertificateControlWpf partnerCertificateControl)
    {
        Descriptor = Commands.ClientCertificateCommandRefresh;
        ToolbarImage = MenuImage = IconManager.GetImage(Images.Refresh16);

        _partnerCertificateControl = partnerCertificateControl;
        IsAsync = true;
    }

    protected override async Task PerformAsync()
    {
        await _partnerCertificateControl.FillPartners();
    }
}
