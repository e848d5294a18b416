/*
 * Context command on a selected lineage node that re-roots the lineage at that node with
 * MoveForward set to true. It also sets the item path to the node's name and switches the first
 * open lineage window's grid view to that name.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;


namespace Selmerel.TransferControls;

internal class ImpactDiagramCommandHideResetRoot : LineageDiagramNodeCommandBase
{
    public ImpactDiagramCommandHideResetRoot()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.ImpactDiagramCommandHideResetRoot;
        ToolbarImage = null;
         object imageSource = null;
        MenuImage = imageSource;
    }

    /// <summary>
    /// Needs both a lineage document and a selected node; the popup menu uses the same test.
    /// </summary>
    public override bool Enabled => LineageDocument != null && SelectedLineageNode != null;

    public override bool PopupEnabled => Enabled;

    protected override void Perform()
    {
        try
        {
            var actionName = SelectedLineageNode.Item.Name;
            LineageDocument.MoveForward = true;
            LineageDocument.ItemPath = actionName;
            var openLineageWindow = GetOpenLineageWindow() as DocumentWindowLineageWpf;
            openLineageWindow?.SetGridView (actionName);
        }
        catch (Exception ex)
        {
            // Failures are shown in an error box instead of being thrown.
            InfoBoxWPF.ShowError(ex);
        }
    }
}
