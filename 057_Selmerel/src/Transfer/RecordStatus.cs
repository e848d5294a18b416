/*
 * Outcome of processing a record. Success is zero, so an unset or default status reads as Success,
 * and each failure or skip reason has its own value.
 */
namespace Selmerel.Transfer
{
    public enum RecordStatus
    {
        Success,
        Error,
        RangeCheckFailed,
        SourceFilterFailed,
        SourceValidationFailed,
        DestinationValidationFailed,
        DestinationFilterFailed,
        DbUpdateConditionFailed,
        Skipped,
        SkippedByError,
        SkippedByFilter,
        SkippedByLookup,
        SkippedDueToError,
        DatabaseSaveFailed,
        DatabaseIdentityConditionFailed,
    }
}
