/*
 * Adds paging through mapping groups to a dataflow node whose item data is a multi-group
 * transformation. Init attaches a control node and registers it as an observer. The navigation
 * methods run a show-mapping-group command when the requested index is in range. Both navigation
 * and tree refreshes then copy the current index and the next/previous availability onto that
 * control node.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class MultiGroupDataflowNode : DataflowNode
    {
        public MultiGroupDataflowNode()
        {
        }

        public MultiGroupDataflowNode(IFlowActionTemplate taskTemplate, string name)
            : base(taskTemplate, name)
        {
        }

        public MultiGroupDataflowNode(FlowDocumentItemAction action)
            : base(action)
        {
        }

        private IMultiGroupTransformation MultiGroupTransformation => Item?.ItemData as IMultiGroupTransformation;

        private MultiGroupControlNode MultiGroupControlNode => ControlNode as MultiGroupControlNode;

        public override void Init()
        {
            base.Init();

            // Until Init runs, ControlNode is not a MultiGroupControlNode, so
            // RefreshControlDisplay returns without doing anything.
            ControlNode = new MultiGroupControlNode(this);
            AddObserver(ControlNode);
        }

        public override void RefreshTree(bool resetViewState = false, bool requiresExpand = false)
        {
            base.RefreshTree(resetViewState, requiresExpand);

            RefreshControlDisplay();
        }

        public void NextMappingGroup()
        {
            SetMappingGroupIndex(MultiGroupTransformation.CurrentMappingGroupIndex + 1);
        }

        public void PreviousMappingGroup()
        {
            SetMappingGroupIndex(MultiGroupTransformation.CurrentMappingGroupIndex - 1);
        }

        public void SetMappingGroupIndex(int index)
        {
            // An out-of-range index runs no command but still refreshes the display. For example,
            // with 3 groups at index 2, NextMappingGroup passes 3 and nothing changes.
            if (index >= 0 && index < MultiGroupTransformation.MappingGroupCount)
            {
                new FlowCommandShowMappingGroupItem(index.ToString())
                {
                    MultiGroupTransformation = MultiGroupTransformation
                }.RunCommand();
            }

            RefreshControlDisplay();
        }

        private void RefreshControlDisplay()
        {
            // This also covers item data that is not a multi-group transformation.
            if (MultiGroupTransformation == null || MultiGroupControlNode == null)
            {
                return;
            }

            MultiGroupControlNode.Index = MultiGroupTransformation.CurrentMappingGroupIndex;
            // With 3 groups at index 1, both flags are true. At index 2 only Previous stays
            // enabled.
            MultiGroupControlNode.NextEnabled = MultiGroupTransformation.CurrentMappingGroupIndex < MultiGroupTransformation.MappingGroupCount - 1;
            MultiGroupControlNode.PreviousEnabled = MultiGroupTransformation.CurrentMappingGroupIndex > 0;
            MultiGroupControlNode.LayoutChildren(null);
        }
    }
}
