/*
 * Passes each record through unchanged, as the base Process already does, and hands the stats
 * model to the base constructor.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow
{
    internal class DependentVariableProcessor : StatsHelperProcessor
    {
        public DependentVariableProcessor(DataflowItemDataMultiGroupTransformation statsModel) : base(statsModel)
        {
        }

        public override RecordObject Process(RecordObject processed)
        {
            return processed;
        }
    }
}
