/*
 * Classifies executed SQL commands as reads or writes, adds a measured elapsed time, and reports
 * failed commands as unhandled exception events. Read and write events share RecordsAffected from
 * the command base: reads pin it to 0, and writes expose it as RecordsWritten.
 */
using Selmerel.Core;
using Selmerel.Events.ErrorEvents;

namespace Selmerel.Events.DatabaseEvents;

public class DatabaseReadEvent : SqlCommandExecutedEvent
{
    [Obsolete("Only for reflection. Do not use.", true)]
    public DatabaseReadEvent() { }

    public DatabaseReadEvent(string commandText) : base(commandText)
    {
        RecordsAffected = 0;
    }

    /// <summary>
    /// Any RecordsAffected copied from databaseCommandEvent is overwritten with 0 below.
    /// </summary>
    public DatabaseReadEvent(DatabaseCommandEvent databaseCommandEvent) : base(databaseCommandEvent)
    {
        RecordsAffected = 0;
    }
}

public class DatabaseWriteEvent : SqlCommandExecutedEvent
{
    [Obsolete("Only for reflection. Do not use.", true)]
    public DatabaseWriteEvent() { }

    public int RecordsWritten
    {
        get => RecordsAffected;
        // Writes through to RecordsAffected, so both names always hold the same count.
        init => RecordsAffected = value;
    }

    public DatabaseWriteEvent(string commandText) : base(commandText)
    { }
}


public class SqlCommandExecutedEvent : DatabaseCommandEvent
{
    /// <summary>
    /// Zero when either stamp is missing, otherwise Ended minus Started. For example, 12:00:00.100
    /// to 12:00:00.350 gives 250 ms.
    /// </summary>
    public TimeSpan Elapsed => Ended.HasValue && Started.HasValue ? Ended.Value - Started.Value : TimeSpan.Zero;

    [Obsolete("Only for reflection. Do not use.", true)]
    public SqlCommandExecutedEvent() { }
    public SqlCommandExecutedEvent(string commandText) : base(commandText)
    { }

    public SqlCommandExecutedEvent(DatabaseCommandEvent databaseCommandEvent) : base(databaseCommandEvent)
    { }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(Elapsed, nameof(Elapsed)),
        ]);
    }
}

public class SqlCommandFailedEvent : UnhandledExceptionEvent, IEventExecuting
{
    /// <summary>
    /// These parameters have no caller-info attributes, so omitted caller arguments arrive as empty
    /// strings and 0 rather than the caller's member, file and line.
    /// </summary>
    public SqlCommandFailedEvent(Exception exception,
        object? sender = null,
        string callerName = "",
        string callerFilePath = "",
        int callerLineNumber = 0)
        : base(exception, sender, callerName, callerFilePath, callerLineNumber)
    { }

    public SqlCommandFailedEvent(HandledExceptionEvent handledExceptionEvent) : base(handledExceptionEvent)
    { }

    public SqlCommandFailedEvent(ErrorInfo errorInfo,
        object? sender = null,
        string callerName = "",
        string callerFilePath = "",
        int callerLineNumber = 0)
        : base(errorInfo, sender, callerName, callerFilePath, callerLineNumber)
    { }
}
