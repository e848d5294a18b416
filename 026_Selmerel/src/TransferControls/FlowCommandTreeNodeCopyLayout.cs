/*
 * Copies the layout at the node's path; offered only on header nodes.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class FlowCommandTreeNodeCopyLayout : FlowCommandTreeNodeBase
    {
        public FlowCommandTreeNodeCopyLayout(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
        {
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Copy16);
            Descriptor = Localizable.Commands.FlowCommandTreeNodeCopyLayout;

            FlowTreeNode = flowTreeNode;
        }

        public override bool PopupEnabled
        {
            get
            {
                return base.PopupEnabled && FlowTreeNode.IsHeader;
            }
        }

        protected override void Perform()
        {
            Document.CopyLayout(ObjectPath);
        }
    }
}
