/*
 * Update container: base initialization builds value and key arrays, then the value arrays are
 * rebuilt while key arrays stay untouched.
 */
namespace Selmerel.Transfer
{
    internal class BulkLoadDataContainerParameterArraysUpdate : BulkLoadDataContainerParameterArraysWithWhereKeyValues
    {
        public BulkLoadDataContainerParameterArraysUpdate(TableWriterContext writerContext) : base(writerContext)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            BuildArraysForInsertUpdateValues();
        }
    }
}
