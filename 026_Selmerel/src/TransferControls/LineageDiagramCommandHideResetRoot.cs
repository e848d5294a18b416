/*
 * Context command on a selected lineage node that re-roots the lineage at that node with
 * MoveForward set to false. It also sets the item path to the node's name and switches the first
 * open lineage window's grid view to that name.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;


namespace Selmerel.TransferControls;

internal class LineageDiagramCommandHideResetRoot : LineageDiagramNodeCommandBase
{
    public LineageDiagramCommandHideResetRoot()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandHideResetRoot;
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
            // False here is the only difference from ImpactDiagramCommandHideResetRoot, which sets
            // it to true.
            LineageDocument.MoveForward = false;
            LineageDocument.ItemPath = actionName;
            var openLineageWindow = GetOpenLineageWindow() as DocumentWindowLineageWpf;
            openLineageWindow?.SetGridView(actionName);
        }
        catch (Exception ex)
        {
            // Failures are shown in an error box instead of being thrown.
            InfoBoxWPF.ShowError(ex);
        }
    }
}
