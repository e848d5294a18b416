/*
 * A handled exception raised from a job and reported as EventType.Job.
 */
using Selmerel.Core;

namespace Selmerel.Events.ErrorEvents;

public class JobExceptionEvent : HandledExceptionEvent
{
    /// <summary>
    /// Overrides only the getter, so reads always return Critical; assigning Verbosity runs the
    /// inherited setter, whose value this getter ignores.
    /// </summary>
    public override EventVerbosity Verbosity => EventVerbosity.Critical;

    public sealed override EventType EventType => EventType.Job;

    /// <summary>
    /// Without caller-info attributes, omitted caller arguments stay empty and 0.
    /// </summary>
    public JobExceptionEvent(Exception exception,
        object? sender = null,
        string callerName = "",
        string callerFilePath = "",
        int callerLineNumber = 0)
        : base(exception, sender, callerName, callerFilePath, callerLineNumber)
    { }


    public JobExceptionEvent(HandledExceptionEvent handledExceptionEvent) : base(handledExceptionEvent)
    { }

    public JobExceptionEvent(ErrorInfo errorInfo,
        object? sender = null,
        string callerName = "",
        string callerFilePath = "",
        int callerLineNumber = 0)
        : base(errorInfo, sender, callerName, callerFilePath, callerLineNumber)
    { }
}
