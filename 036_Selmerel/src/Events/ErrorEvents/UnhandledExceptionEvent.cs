/*
 * Exception event for errors that were not caught. It is fixed to EventType.UnhandledException and
 * defaults to Critical verbosity.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;

namespace Selmerel.Events.ErrorEvents;

public class UnhandledExceptionEvent : ExceptionEvent
{
    /// <summary>
    /// Sealed, so subclasses such as the SQL failure event keep this type.
    /// </summary>
    public sealed override EventType EventType => EventType.UnhandledException;
    /// <summary>
    /// An optional flag that stays null unless set in an initializer; no constructor assigns it.
    /// </summary>
    public bool? IsCritical { get; init; }
    [Obsolete("Only for reflection. Do not use.", true)]
    public UnhandledExceptionEvent() { }

    public UnhandledExceptionEvent(Exception exception,
        object? sender = null,
        [CallerMemberName] string callerName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
        : base(exception, sender, callerName, callerFilePath, callerLineNumber)
    { }

    /// <summary>
    /// Turns a handled exception event into an unhandled one, reported under this class's
    /// EventType.
    /// </summary>
    public UnhandledExceptionEvent(HandledExceptionEvent handledExceptionEvent) : base(handledExceptionEvent) { }

    public UnhandledExceptionEvent(ErrorInfo errorInfo,
        object? sender = null,
        [CallerMemberName] string callerName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
        : base(errorInfo, sender, callerName, callerFilePath, callerLineNumber)
    { }

    public sealed override EventVerbosity Verbosity { get; set; } = EventVerbosity.Critical;
}
