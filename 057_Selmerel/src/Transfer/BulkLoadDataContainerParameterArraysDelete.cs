/*
 * Delete container that takes the value and key arrays from its base unchanged.
 */
namespace Selmerel.Transfer
{
    internal class BulkLoadDataContainerParameterArraysDelete : BulkLoadDataContainerParameterArraysWithWhereKeyValues
    {
        public BulkLoadDataContainerParameterArraysDelete(TableWriterContext writerContext) : base(writerContext)
        {
        }
    }
}
