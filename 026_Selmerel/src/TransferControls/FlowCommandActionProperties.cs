/*
 * Opens the property editor for the single selected flow node once the selection, editing state
 * and node kind allow it. Perform runs two checks in order before ShowEditor. First, when the
 * product runs as a monolith server, a current server must exist. Second, the node's action
 * template must be licensed, and where the node carries set database info, its provider must be
 * licensed and installed. Each failed check shows an error box and stops the command.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferFlowUI;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandActionProperties : FlowCommandBase
{
    public FlowCommandActionProperties()
    {
        Descriptor = Commands.FlowCommandActionProperties;
        ToolbarImage = IconManager.GetImage(Localizable.Images.Edit16);
    }

    public override bool Enabled
    {
        get
        {
            // Disabled while the diagram view is editing and for AND/OR nodes of AI flows; a view
            // that is not a DiagramViewFlowBaseWpf also disables it.
            return base.Enabled && DiagramView is DiagramViewFlowBaseWpf { CurrentlyEditingWPF: false }
                && SelectedFlowNode is not BaseNodeControl { Item.ItemData: AiFlowItemDataAnd or AiFlowItemDataOr };
        }
    }

    /// <summary>
    /// Calls Perform directly, so the checks and editor opening run without Enabled being read
    /// here.
    /// </summary>
    public void Run()
    {
        Perform();
    }

    protected override void Perform()
    {
        IDiagramSelection selection = DiagramView.Selection;
        if (selection.Count == 1 && selection.First.TopLevelObject is IFlowNode)
        {
            if (!CheckServerConnnection())
            {
                return;
            }

            if (!CheckConnectorInstalledAndLicensed())
            {
                return;
            }

            FlowView.ShowEditor(selection.First.TopLevelObject);
        }
    }

    private bool CheckServerConnnection()
    {
        if (JaldaLinContext.ProductType == ProductType.MonolithServer
            && JaldaLinContext.Client.Servers.Current is null)
        {
            InfoBoxWPF.ShowError(
                Messages.ThereAreNoActiveServersAvailableForThisCluster_PleaseMakeSureThatAtLeastOneActiveServerIsAvailableAndTryAgain.Text);
            return false;
        }

        return true;
    }

    private static bool IsFlowTemplateLicensed(IFlowActionTemplate task)
    {
        ILicenseManager licenseManager = JaldaLinContext.Client.LicenseManager;

        // Templates that are not FlowActionTemplateBaseBuiltIn count as licensed; built-in ones
        // are checked against the current license package.
        return task is not FlowActionTemplateBaseBuiltIn actionTemplateBaseBuiltIn
            || licenseManager.CurrentPackage.IsItemLicensed(actionTemplateBaseBuiltIn);
    }

    private bool CheckConnectorInstalledAndLicensed()
    {
        // A top-level object that is not a flow node passes this check unchanged.
        if (DiagramView.Selection.First.TopLevelObject is not IFlowNode selectedActionNode)
        {
            return true;
        }

        // Checking licensing
        IFlowActionTemplate task = FlowTemplateLoader.Instance.Get(selectedActionNode.Item.ActionTemplateName);

        if (!IsFlowTemplateLicensed(task))
        {
            InfoBoxWPF.ShowError(string.Format(Messages.ObjectNotLicensedOnMachine.Text, task.Name));
            return false;
        }

        // Checking provider installed and licensed
        if (selectedActionNode?.Item?.ItemData is not IHasDbInfo itemDatabase)
        {
            return true;
        }

        // A node with no database info, or info still marked as not set, needs no provider check.
        if (itemDatabase.DbInfo == null || itemDatabase.DbInfo?.IsNotSet != false)
        {
            return true;
        }

        string providerType = itemDatabase.DbInfo?.GetProvider().ProviderType.ToString();
        if (providerType == null)
        {
            return true;
        }

        // The license check comes before the install check, so an unlicensed provider reports only
        // the license error.
        if (!JaldaLinContext.Client.DbProviders.IsProviderLicensed(providerType))
        {
            InfoBoxWPF.ShowError(string.Format(Messages.ProviderP0IsNotLicensedOnThisMachine.Text, providerType));
            return false;
        }

        if (!JaldaLinContext.Client.DbProviders.IsProviderInstalled(providerType))
        {
            // The server name is cut at its first ':' so only the machine part appears in the
            // message, e.g. 'host:1234' yields 'host'.
            var serverMachineName = JaldaLinContext.Client?.Servers?.Current?.ServerInfo.ServerName.Split(':')[0];
            InfoBoxWPF.ShowError(string.Format(Messages.ProviderP0IsNotInstalledOnThisMachine.Text,
                providerType,
                serverMachineName));

            return false;
        }

        return true;
    }
}
