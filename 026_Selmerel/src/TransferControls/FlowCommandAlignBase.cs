/*
 * Base for alignment commands: once two or more flow nodes are selected, they are aligned on the
 * side a subclass supplies.
 */
using Selmerel.Core;

namespace Selmerel.TransferControls;

public abstract class FlowCommandAlignBase : FlowCommandBase
{
    public abstract NodeSide Side { get; }

    public override bool PopupEnabled
    {
        get { return SelectedNodes.Length > 1; }
    }

    protected override void Perform()
    {
        FlowView.DiagramDocument.Align(SelectedNodes, Side);
    }
}
