/*
 * Portal submission action that adds or updates a transaction. It is identified by transaction id,
 * by interchange, function group and transaction set control numbers, and by a transaction set id,
 * and it carries content.
 */
namespace Selmerel.Transfer
{
    public interface IFlowItemDataAddUpdateSubmissionTransaction : IFlowItemDataSubmissionBase, IFlowItemDataPortalConnection
    {
        long TransactionId { get; set; }

        long InterchangeControlNumber { get; set; }

        long FunctionGroupControlNumber { get; set; }

        long TransactionSetControlNumber { get; set; }

        string TransactionSetId { get; set; }

        string Content { get; set; }
    }
}
