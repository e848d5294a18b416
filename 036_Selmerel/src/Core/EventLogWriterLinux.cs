/*
 * Routes event-log style writes into the application's event pipeline rather than a system log.
 * Each message and entry type becomes one BaseEvent, which is wrapped in a single-item list and
 * handed to JaldaLinContext.EventManager.EventWriter. Any failure along the way is swallowed, so
 * logging never throws to the caller.
 */
using System.Diagnostics;
using Selmerel.DataContracts.Events;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;

namespace Selmerel.Core;

public class EventLogWriterLinux(
) : EventLogWriter()
{
    private readonly string linuxLogDirectory = @"/var/log";
    private readonly string logFileName = "AstIS_LOG.log";
    
    public override void Write(string message, EventLogEntryType type)
    {
        try
        {
            var eventToWrite = CreateEventFromType(message, type);
            var eventList = new List<BaseEvent> { eventToWrite };
            JaldaLinContext.EventManager.EventWriter.Write(eventList);
        }
        catch
        {
         // we cant do anything
        }
    }
    /// <summary>
    /// Error and FailureAudit become HandledExceptionEvents around a new, never-thrown Exception.
    /// Warning and the audit types become DebugLogEvents with a text prefix, and unknown types
    /// become plain information events.
    /// </summary>
    private BaseEvent CreateEventFromType(string message, EventLogEntryType type)
    {
        return type switch
        {
            EventLogEntryType.Error => new HandledExceptionEvent(new Exception(message)),
            EventLogEntryType.Warning => new DebugLogEvent($"WARNING: {message}") { Verbosity = EventVerbosity.Error },
            EventLogEntryType.Information => new DebugLogEvent(message) { Verbosity = EventVerbosity.Information },
            EventLogEntryType.FailureAudit => new HandledExceptionEvent(new Exception($"AUDIT FAILURE: {message}")),
            EventLogEntryType.SuccessAudit => new DebugLogEvent($"AUDIT SUCCESS: {message}") { Verbosity = EventVerbosity.Information },
            _ => new DebugLogEvent(message) { Verbosity = EventVerbosity.Information }
        };
    }

    protected override void WriteMessage(string message)
    {
        Write(message, EventLogEntryType.Error);
    }
}
