/*
 * Contract for a source of bulk operation context: a settable Context, a getter method and Reset.
 */
namespace Selmerel.TransferFlowUI
{
    public interface IProvidesBulkOperationContext
    {
        BulkOperationContext Context { get; set; }

        BulkOperationContext GetBulkOperationContext();

        void Reset();
    }
}
