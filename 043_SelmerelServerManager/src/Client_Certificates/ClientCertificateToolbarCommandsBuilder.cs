/*
 * Fills toolbars with certificate commands. Each method creates new command instances bound to the
 * given control, adds their links in display order, and then assigns the IDE's shared bar manager.
 */
using Selmerel.ServerManager.Client_Certificates_Control;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.IDE;

namespace Selmerel.ServerManager.Client_Certificates;

public class ClientCertificateToolbarCommandsBuilder : ToolBarBuilderWPF
{
    /// <summary>
    /// Order of links is import, generate, export.
    /// </summary>
    public void BuildTopToolbar(ISelmerelToolBar toolBar, ClientCertificateControlWPF control)
    {
        ISelmerelBarManager barManager = IdeManager.Instance.BarManager;

        AddLink(toolBar.CommandLinks, new ClientCertificateCommandImportNewCertificate(control));
        AddLink(toolBar.CommandLinks, new ClientCertificateCommandGenerateNewCertificate(control));
        AddLink(toolBar.CommandLinks, new ClientCertificateCommandExportCertificate(control));

        toolBar.BarManager = barManager;
    }

    /// <summary>
    /// No commands are added here; the toolbar only receives the bar manager.
    /// </summary>
    public void BuildMidToolbar(ISelmerelToolBar toolBar, ClientCertificateControlWPF control)
    {
        ISelmerelBarManager barManager = IdeManager.Instance.BarManager;

        toolBar.BarManager = barManager;
    }

    /// <summary>
    /// Partner toolbar gets import followed by refresh, both bound to the partner control.
    /// </summary>
    public void Build(ISelmerelToolBar toolBar, PartnerCertificateControlWpf partnerCertificateControl)
    {
        ISelmerelBarManager barManager = IdeManager.Instance.BarManager;

        AddLink(toolBar.CommandLinks, new PartnerCertificateCommandImportNewCertificate(partnerCertificateControl));
        AddLink(toolBar.CommandLinks, new PartnerCertificateCommandRefresh(partnerCertificateControl));

        toolBar.BarManager = barManager;
    }
}
