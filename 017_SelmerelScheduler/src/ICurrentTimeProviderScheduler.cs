/*
 * Declares a source of the current time, both as a value and as a database string.
 */
namespace Selmerel.Scheduler;

public interface ICurrentTimeProviderScheduler
{
    DateTime GetCurrentTime();
    
    string GetCurrentTimeDatabaseString();
}
