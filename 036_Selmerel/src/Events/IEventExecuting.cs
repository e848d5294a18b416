namespace Selmerel.Events;

/// <summary>
/// Marks an event raised while a step is still in progress (e.g. before a file is read or a
/// command runs), as opposed to an event reporting a finished step.
/// </summary>
public interface IEventExecuting
{
}
