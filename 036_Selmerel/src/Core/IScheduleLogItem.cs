/*
 * Log entry for one scheduled-item run: a start time that may be null, a status and error details.
 */
namespace Selmerel.Core;

public interface IScheduleLogItem
{
    long ScheduleItemId { get; set; }

    DateTime? StartTime { get; set; }

    string ErrorMessage { get; set; }

    string Status { get; set; }

    ErrorInfo ErrorInfo { get; set; }
}
