/*
 * Runs a scheduled job on a given server host and returns a long.
 */
namespace Selmerel.Core;

public interface IRunScheduledTask
{
    long RunScheduledTask(IServerComponentHost host, ScheduledJob job);
}
