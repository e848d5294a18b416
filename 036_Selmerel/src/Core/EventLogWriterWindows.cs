using System.Diagnostics;

namespace Selmerel.Core;

/// <summary>
/// Writes to the Windows event log under the given source name, in the given log, which defaults to
/// the Application log.
/// </summary>
public class EventLogWriterWindows : EventLogWriter
{
    protected readonly string AppName;
    protected readonly string LogName;
    private const string STR_Application = "Application";

    private EventLog? _eventLogWriter;

    public EventLogWriterWindows(string appName, string logName = STR_Application)
    {
        AppName = appName;
        LogName = logName;
        InitializeEventLogWriter();
    }

    private void InitializeEventLogWriter()
    {
        // The source is registered when it is missing; registering it also creates the log if needed.
        EventSourceCreationData creationData = new(AppName, LogName) { MachineName = Environment.MachineName };

        try
        {
            if (!EventLog.SourceExists(AppName, Environment.MachineName))
            {
                EventLog.CreateEventSource(creationData);
            }
        }
        catch
        {
            // Checking for and creating an event source usually need administrative rights;
            // without them the writer goes on with an unregistered source, as before.
        }

        _eventLogWriter = new EventLog(LogName, Environment.MachineName, AppName);
    }

    public override void Write(string message, EventLogEntryType type)
    {
        try
        {
            // The null check covers use after OnClose; any write failure is dropped.
            _eventLogWriter?.WriteEntry(message, type);
        }
        catch
        {
            // Since eventlogwriter is a must when running as a windows service, we have to make sure
            // that it doesnt prevent the process from going on... So catching... annnd not doing anything at all.. Sad.
            // hope the disk isn't full...
        }
    }

    protected override void WriteMessage(string message)
    {
        // Unlike Write, this call has no catch, so a failure reaches the caller; 7 is the event id
        // and 0 the category.
        _eventLogWriter?.WriteEntry(message, EventLogEntryType.Error, 7, 0);
    }

    /// <summary>
    /// Close and Dispose leave the field set, so later writes still go to the disposed instance.
    /// </summary>
    protected override void OnClose()
    {
        _eventLogWriter?.Close();
        _eventLogWriter?.Dispose();
    }
}
