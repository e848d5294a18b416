/*
 * Renames a data model node, but only when exactly one item is selected and its data is a flow
 * node; the node runs its own rename against the diagram's component view.
 */
using Selmerel.TransferControls;
using System.Linq;

namespace Selmerel.TransferControls;

public class DataModelVirtualCommandRenameNode : DataModelVirtualCommandCacheBase
{

    public DataModelVirtualCommandRenameNode ()
        : base ()
    {
        Name = "DataModelVirtualCommandRenameNode";
        Descriptor = Localization.Localizable.Commands.FlowCommandRenameNode;
    }

    protected override void Perform ()
    {
        if (SelectedItems.Count == 1)
        {
            (SelectedItems.First().ItemData as IFlowNode)?.Rename(DiagramView.GetComponentView());
        }
    }
}
