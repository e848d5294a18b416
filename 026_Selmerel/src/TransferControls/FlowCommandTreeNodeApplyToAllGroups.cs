/*
 * For normalize trees, applies the map at this node's path to all groups in ApplyStartSame mode.
 * The popup needs normalize item data on the tree and an existing map at that path.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class FlowCommandTreeNodeApplyToAllGroups: FlowCommandTreeNodeBase
    {
        public FlowCommandTreeNodeApplyToAllGroups(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
        {
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Edit16);
            Descriptor = Localizable.Commands.FlowCommandTreeNodeApplyToAllGroups;

            FlowTreeNode = flowTreeNode;
        }

     
        public override bool PopupEnabled
        {
            get
            {
                return base.PopupEnabled && Tree.ItemData is DataflowItemDataNormalize &&
                       Document.Maps[ObjectPath] != null;
            }
        }

        protected override void Perform()
        {
            Document.ApplyMapToAllGroups(ObjectPath, FlowDocument.ApplyToAllGroupsType.ApplyStartSame );
        }
    }
}
