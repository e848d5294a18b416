/*
 * A TreeRenderer subclass whose constructor ignores the item data it receives and whose
 * GetDisplayText defers entirely to the base implementation.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls;

    internal class MutliGroupTreeRenderer:TreeRenderer
    {
        public MutliGroupTreeRenderer(IFlowItemData itemData)
        {
        }

        public override DisplayText GetDisplayText(IMetaObject meta, MemberType memberType)
        {
            return base.GetDisplayText(meta, memberType);
        }
    }
