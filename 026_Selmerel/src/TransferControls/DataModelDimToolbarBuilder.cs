/*
 * Builds the data-model toolbar through the base class, then swaps its final link for a
 * dimension-model settings command.
 */
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.TransferControls;

public class DataModelDimToolbarBuilder : DataModelToolbarBuilder
{
    public override void BuildToolbar(ISelmerelToolBar toolBar, Selmerel.WindowsControls.DiagramViewBaseWPF view)
    {
        base.BuildToolbar(toolBar, view);

        // The base build always adds the provider combo box last, so this removes that combo box.
        RemoveLink(toolBar.CommandLinks, toolBar.CommandLinks[toolBar.CommandLinks.Count - 1].CommandCore.FullName);
        AddLink(toolBar.CommandLinks, typeof(DataModelCommandFormDimensionModelSettings));
    }
}
