/*
 * Chooses what a bulk copy does on error, where InsertIndividualRecords is the default value 0.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public enum BulkCopyErrorAction
{
    InsertIndividualRecords,
    RejectBatchAndContinue,
    StopTransfer
}
