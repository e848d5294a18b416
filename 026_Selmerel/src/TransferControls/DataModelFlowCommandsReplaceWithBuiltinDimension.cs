/*
 * Shared base for commands that replace selected data-model elements with a built-in dimension. It
 * gates the menu entry and turns the selected object paths into element names. PopupEnabled
 * requires an Entity-type table that is not a date or time dimension, with all paths on one table,
 * and the item and document must accept those paths.
 */
using System.Collections.Generic;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{

    internal abstract class DataModelFlowCommandsReplaceWithBuiltinDimension : FlowCommandTreeNodeBase
    {
        public DataModelFlowCommandsReplaceWithBuiltinDimension(IFlowTreeNode flowTreeNode)
            : base(flowTreeNode)
        {
            this.FlowTreeNode = flowTreeNode;
        }

        public override bool PopupEnabled => base.PopupEnabled && (Tree.ItemData as DataModelItemDataEntityTable).EntityType ==
                                          Core.DataModelEntityType.Entity && !(Tree.ItemData is IDateTimeDimension)
                                              && EnsureSameTable()
                                              && Tree.ItemData.CanAddRemoveElements(ObjectPaths) &&
                                              Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData) ;

        protected List<string> ElementNames => ExtractElementNamesFromPaths();

        protected List<string> ExtractElementNamesFromPaths()
        {
            var elementNames = new List<string>();

            foreach (var path in ObjectPaths)
            {
                // Each path is split on dots and its second segment kept: "Orders.OrderDate" gives
                // "OrderDate", and "A.B.C" gives "B".
                elementNames.Add(path.Split('.')[1]);
            }
            return elementNames;
        }

        public bool EnsureSameTable()
        {
            foreach (var path in ObjectPaths)
            {
                // Every path's first segment must match the first path's; an empty list returns
                // true without reading ObjectPaths[0].
                if (path.Split('.')[0] != ObjectPaths[0].Split('.')[0])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
