/*
 * Builds the relational join processor for a join step, passing that step's JoinType to the shared
 * base processor.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    internal class RelationalJoinProcessor : RelationalJoinProcessorBase, INotifiesCompletion
    {
        public RelationalJoinProcessor(
            DataflowRuntimeContext context, DataflowItemDataRelationalJoin join)
            : base(context, join, join.JoinType)
        {
        }

    }
}
