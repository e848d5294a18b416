/*
 * Denormalize counterpart of apply-to-all-groups: it uses ApplyEndSimilar mode. The popup needs
 * denormalize item data on the tree and an existing map at the node's path.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class FlowCommandTreeNodeDenormalizeApplyToAllGroupsWithSimilarNames : FlowCommandTreeNodeBase
    {
        public FlowCommandTreeNodeDenormalizeApplyToAllGroupsWithSimilarNames(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
        {
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Edit16);
            Descriptor = Localizable.Commands.FlowCommandTreeNodeDenormalizeApplyToAllGroupsWithSimilarNames;

            FlowTreeNode = flowTreeNode;
        }

        
        public override bool PopupEnabled
        {
            get
            {
                return base.PopupEnabled && Tree.ItemData is DataflowItemDataDenormalize &&
                       Document.Maps[ObjectPath] != null;
            }
        }

        protected override void Perform()
        {
            Document.ApplyMapToAllGroups(ObjectPath, FlowDocument.ApplyToAllGroupsType.ApplyEndSimilar );
        }
    }
}
