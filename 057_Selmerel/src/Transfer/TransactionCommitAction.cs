/*
 * Commit timing rules; CommitAtEnd is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum TransactionCommitAction
    {
        CommitAtEnd,
        CommitAtEndIfNoRecordErrors,
        CommitAtEndIfErrorLessThanSpecified,
    }
}
