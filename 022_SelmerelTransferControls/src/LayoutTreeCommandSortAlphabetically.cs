/*
 * Two checkable commands switch a LayoutTree between alphabetical and original node order. Both
 * share the "SortOrder" check group and take their checked state from the tree's NodeOrder, so at
 * most one shows checked at a time. The sort command toggles the order, while the original-order
 * command only sets it.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class LayoutTreeCommandSortAlphabetically : LayoutTreeCommandBase
    {
        public LayoutTreeCommandSortAlphabetically()
        {
            Descriptor = Localizable.Commands.LayoutTreeCommandSortAlphabetically;
            IsCheckable = true;
            CheckGroupName = "SortOrder";
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.sort16);
        }

        public override bool Enabled => true;

        public override bool Checked => LayoutTree.NodeOrder == NodeOrder.Alphabetical;

        protected override void Perform()
        {
            // Alphabetical becomes OriginalSequence and any other order becomes Alphabetical, so a
            // second click undoes the first.
            LayoutTree.NodeOrder = LayoutTree.NodeOrder == NodeOrder.Alphabetical ? NodeOrder.OriginalSequence : NodeOrder.Alphabetical;

            // An empty tree with no top node is left unexpanded.
            if (LayoutTree.TopNode != null) LayoutTree.TopNode.Expand();
        }
    }


    public class LayoutTreeCommandOriginalOrder : LayoutTreeCommandBase
    {
        public LayoutTreeCommandOriginalOrder()
        {
            Name = "LayoutTreeCommandOriginalOrder";
            Descriptor = Localizable.Commands.LayoutTreeCommandOriginalOrder;
            IsCheckable = true;
            CheckGroupName = "SortOrder";
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.nosort16);
        }

        public override bool Checked => LayoutTree.NodeOrder == NodeOrder.OriginalSequence;

        protected override void Perform()
        {
            // Sets the order unconditionally, so clicking while the order is already original
            // leaves it unchanged.
            LayoutTree.NodeOrder = NodeOrder.OriginalSequence;
            if (LayoutTree.TopNode != null) LayoutTree.TopNode.Expand();
        }
    }

}
