/*
 * Insert container: base initialization has already built the value arrays, and they are built
 * once more, leaving empty BatchSize-sized columns.
 */
namespace Selmerel.Transfer
{
    internal class BulkLoadDataContainerParameterArraysInsert : BulkLoadDataContainerParamArrays
    {
        public BulkLoadDataContainerParameterArraysInsert(TableWriterContext writerContext) : base(writerContext)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            BuildArraysForInsertUpdateValues();
        }
    }
}
