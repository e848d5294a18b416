/*
 * Data quality rule states, from errors and scheduling to rule changes.
 */
namespace Selmerel.DataTransfer;

public enum DataQualityRuleStatus
{
    ERROR,
    SCHEDULED,
    ADDED,
    UPDATED,
    DELETED,
    RUNRULEUPDATED,
    RUNRULEDELETED
}
