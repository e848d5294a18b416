using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Action carried out by the current transaction in the data service
/// </summary>
public enum DatabaseAction
{
    /// <summary>
    /// Outcomes recorded per transaction; the Skipped values give the reason a row was not written.
    /// </summary>
    Unknown,
    Skipped,
    SkippedUpdateConditionFailed,
    SkippedDatabaseRecordIdentical,
    Inserted,
    Deleted,
    Updated,
    DeletedAndInserted,
    Rejected,
    /// <summary>
    /// Upsert is used when the result does not say whether a row was inserted or updated.
    /// </summary>
    Upsert
}
