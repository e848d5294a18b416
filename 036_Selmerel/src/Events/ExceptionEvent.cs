/*
 * Captures an exception or an ErrorInfo as event data. Each constructor snapshots the error into
 * an ExceptionDto, records the exception type name, and records where the error came from. That
 * origin is either the sender's type name or the calling member, file and line supplied by the
 * caller-info attributes. GetEventDataItems then appends the name, message, stack trace, inner
 * message and source after the base items. ExceptionDto is the serializable copy that travels with
 * the event, while OriginalException holds the live exception object.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;

namespace Selmerel.Events;

/// <summary>
/// Base type to record exceptions.
/// </summary>
public abstract class ExceptionEvent : BaseEvent
{
    public ExceptionDto? Exception { get; set; }
    public Exception? OriginalException { get; set; }
    public string? ExceptionSource { get; set; }

    public override EventCategory EventCategory => EventCategory.Exception;

    public string? ExceptionName { get; }

    [Obsolete("Only for reflection. Do not use.", true)]
    protected ExceptionEvent()
    {
        // Allows automatic mapping.
    }

    protected ExceptionEvent(ExceptionEvent exceptionEvent) : base(exceptionEvent)
    {
        Exception = exceptionEvent.Exception;
        ExceptionName = exceptionEvent.ExceptionName;
        ExceptionSource = exceptionEvent.Source;
    }
    
    /// <summary>
    /// ExceptionSource prefers the sender's type name. With no sender it becomes, for example,
    /// "Save in Repo.cs:42", because only the file name of the caller path is kept.
    /// </summary>
    protected ExceptionEvent(Exception exception, object? sender = null,
        [CallerMemberName] string callerName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        OriginalException = exception;
        Exception = new ExceptionDto(exception);
        ExceptionName = exception.GetType().Name;
        ExceptionSource = sender?.GetType().Name ?? $"{callerName} in {Path.GetFileName(callerFilePath)}:{callerLineNumber}";
    }
    
    protected ExceptionEvent(ErrorInfo errorInfo, object? sender = null,
        [CallerMemberName] string callerName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        OriginalException = errorInfo.OriginalException;
        Exception = new ExceptionDto(errorInfo);
        ExceptionName = errorInfo.ExceptionClassName;
        // When AdditionalData is present, it is put ahead of the stack trace on its own line, so
        // "id=7" gives "id=7", a newline, then the trace. This replaces the trace the DTO copied a
        // line earlier.
        if (!string.IsNullOrEmpty(errorInfo.AdditionalData))
        {
            Exception.StackTrace = errorInfo.AdditionalData + Environment.NewLine + errorInfo.StackTrace;
        }
        
        // Unlike the Exception constructor, this keeps the caller file path in full rather than
        // only its file name.
        ExceptionSource = sender?.GetType().Name ?? $"{callerName} in {callerFilePath}:{callerLineNumber}";
    }
    
    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(ExceptionName),
            Item(Exception.Message),
            Item(Exception.StackTrace),
            Item(Exception.InnerExceptionMessage),
            Item(ExceptionSource)
        ]);
    }

    public override int GetEventsDataHash() => CalculateEventsDataHash();
}

/// <summary>
/// Custom exception object used for serializing exceptions in an <see cref="ExceptionEvent"/>.
/// </summary>
public class ExceptionDto
{
    public string? Message { get; set; }
    public string? StackTrace { get; set; }
    public string? Source { get; set; }
    public DateTime Timestamp { get; set; }
    public string? InnerExceptionMessage { get; set; }

    public ExceptionDto(Exception exception)
    {
        Message = exception.Message;
        StackTrace = exception.StackTrace;
        Source = exception.Source;
        // Timestamp is the UTC time the DTO is built, not the time the exception was thrown.
        Timestamp = DateTime.UtcNow;
        // Only the immediate inner exception's message is kept; deeper inner exceptions are not
        // recorded.
        InnerExceptionMessage = exception.InnerException?.Message;
    }
    
    public ExceptionDto(ErrorInfo errorInfo)
    {
        Message = errorInfo.Message;
        StackTrace = errorInfo.StackTrace;
        // Source is taken from the ErrorInfo's SourceObject rather than from an exception's
        // Source.
        Source = errorInfo.SourceObject;
        Timestamp = DateTime.UtcNow;
        InnerExceptionMessage = errorInfo.InnerErrorInfo?.Message; 
    }
    
    [Obsolete("Only for reflection. Do not use.", true)]
    public ExceptionDto()
    {        
    }
}
