using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

/// <summary>
/// Used when querying the job queue for Job. Defines which string field to create
/// in the query string for the job.
/// </summary>
public enum JobStatusInfoType
{
    /// <summary>
    /// No field in the query.
    /// </summary>
    None,
    JobId,
    ParentId,
    Status,
    Message,
    /// <summary>
    /// Error detail field.
    /// </summary>
    ErrorDetail
}
