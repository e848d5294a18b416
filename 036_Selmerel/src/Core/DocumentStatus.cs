/*
 * Tracks a document through processing; descriptions give camel-case text forms such as
 * pendingReview for PendingReview.
 */
namespace Selmerel.Core;

public enum DocumentStatus
{
    [EnumDescription("pending")] Pending,
    [EnumDescription("processing")] Processing,
    [EnumDescription("completed")] Completed,
    [EnumDescription("failed")] Failed,
    [EnumDescription("pendingReview")] PendingReview
}
