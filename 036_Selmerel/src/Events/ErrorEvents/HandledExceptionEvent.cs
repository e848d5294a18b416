/*
 * Exception event for errors the code caught. It is reported as EventType.Exception at Error
 * verbosity unless the verbosity is changed.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;

namespace Selmerel.Events.ErrorEvents;

public class HandledExceptionEvent : ExceptionEvent
{
    public override EventType EventType => EventType.Exception;

    public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Error;

    [Obsolete("Only for reflection. Do not use.", true)]
    public HandledExceptionEvent() { }

    /// <summary>
    /// The caller-info attributes make the compiler pass the calling member, source file and line
    /// when those arguments are omitted.
    /// </summary>
    public HandledExceptionEvent(Exception exception,
        object? sender = null,
        [CallerMemberName] string callerName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
        : base(exception, sender, callerName, callerFilePath, callerLineNumber)
    { }

    /// <summary>
    /// Copies another handled event, which lets derived types relabel one as a job, SQL or
    /// unhandled exception.
    /// </summary>
    public HandledExceptionEvent(HandledExceptionEvent handledExceptionEvent) : base(handledExceptionEvent) { }

    public HandledExceptionEvent(ErrorInfo errorInfo,
        object? sender = null,
        [CallerMemberName] string callerName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0) : base(errorInfo, sender, callerName, callerFilePath, callerLineNumber) { }
}
