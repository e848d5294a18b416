/*
 * Returns every record it receives unchanged. All other behavior comes from the
 * StatsHelperProcessor base.
 */
namespace Selmerel.Transfer.Dataflow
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
