/*
 * Base for diagram commands that act on one node, exposing the view's primary selection when it is
 * a lineage node.
 */
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    internal abstract class LineageDiagramNodeCommandBase
        : LineageCommandBase
    {
        protected LineageNodeControl SelectedLineageNode
        {
            // Null when nothing is selected or the primary item is not a LineageNodeControl, which
            // is why derived Enabled checks test it.
            get => LineageView.Selection.Primary as LineageNodeControl;
        }
        
        protected LineageDiagramNodeCommandBase()
        {
        }
    }
}
