/*
 * Strategy that runs a bulk operation on a data model document, given a context and an entity
 * field map.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public interface IDataModelBulkOperationStrategy
    {
        BulkOperationContext Context { get; set; }
        void Execute(DataModelDocument document, EntityFieldMap entityLayoutDict);
    }
}
