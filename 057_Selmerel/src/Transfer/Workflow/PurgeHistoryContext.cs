/*
 * Purge settings deserialized from task XML; batch size defaults to 1000 and command timeout to 60
 * seconds.
 */
namespace Selmerel.Transfer.Workflow;

public class PurgeHistoryContext
{
    public int DaysToKeep { get; set; }
    public bool PauseServerDuringPurge { get; set; }
    public int BatchSize { get; set; } = 1000;
    public int PurgeCommandTimeoutInSeconds { get; set; } = 60;
}
