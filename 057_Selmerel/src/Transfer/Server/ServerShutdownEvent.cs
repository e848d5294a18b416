using System.Collections.Generic;
using System.Linq;
using Selmerel.Events;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Represents an event that is raised when a Server shuts down.
/// </summary>
public class ServerShutdownEvent : IntegrationEvent
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ServerShutdownEvent"/> class.
    /// </summary>
    /// <param name="orphanedJobInfos">Job info objects representing orphaned jobs.</param>
    /// <param name="query">The query that was used to find these jobs.</param>
    /// <param name="jobTerminatedCount">The no. of orphaned jobs terminated by the server.</param>
    public ServerShutdownEvent(OrphanedJobInfos orphanedJobInfos, string query, int jobTerminatedCount)
    {
        JobIds = orphanedJobInfos;
        Query = query;
        JobTerminatedCount = jobTerminatedCount;
    }

    /// <summary>
    /// Orphaned Job Objects
    /// </summary>
    public OrphanedJobInfos JobIds { get; set; }

    /// <summary>
    /// Query used to find these jobs.
    /// </summary>
    public string Query { get; }

    /// <summary>
    /// No. of orphaned jobs terminated.
    /// </summary>
    public int JobTerminatedCount { get; init; }

    /// <inheritdoc />
    public override EventType EventType => EventType.Debug;

    /// <inheritdoc />
    public override EventVerbosity Verbosity => EventVerbosity.Critical;

    /// <summary>
    /// Only for reflection. Do not use!
    /// </summary>
    [System.Obsolete("Only for reflection. Do not use.", true)]
    public ServerShutdownEvent()
        : this(new OrphanedJobInfos(), string.Empty, 0) { }

    /// <inheritdoc />
    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
        => base.GetEventDataItems().Concat(new (string, string?)[]
        {
            Item(JobIds, nameof(JobIds)),
            Item(Query, nameof(Query)),
            Item(JobTerminatedCount, nameof(JobTerminatedCount)),
        });
}
