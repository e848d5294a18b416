using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Server.Server_Entities;

/// <summary>
/// Represents a message for a continuous scheduled job, containing information about its status, schedule ID, and hostname.
/// </summary>
/// <remarks>This class is an extension of the <see cref="LongWrapper"/> class, inheriting its immutability and
/// equality semantics. It is designed for use in distributed systems where scheduled job messages need to be passed
/// between components. The primary constructor allows for easy instantiation and deconstruction of the message.</remarks>
/// <param name="Status">The current status of the job.</param>
/// <param name="ScheduleId">The unique identifier for the job's schedule.</param>
/// <param name="Hostname">The hostname associated with the job execution.</param>
public record ContinuousScheduledJobMessage(JobStatus Status, long ScheduleId, string Hostname) : LongWrapper(ScheduleId, Hostname)
{
}
