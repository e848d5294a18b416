namespace Selmerel.Core;

/// <summary>
/// This is the base interface for all schedulable items that can be run by the scheduler
/// </summary>
public interface ISchedulable
{
    /// <summary>
    /// Arguments are untyped, so each implementation must cast args to what it expects.
    /// </summary>
    void Run(object args);
}
