/*
 * Event argument types that carry data from the server manager to its handlers. They cover command
 * completion and processing, transfer monitoring and trace filtering, editor position, database
 * info and verification errors. Most of them just hold their constructor values in public fields.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.ServerManager;

public class CommandCompletionEventArgs : EventArgs
{
    public readonly string CommandText;
    public readonly DataSet DataSet;
    public readonly ErrorInfo ErrorInfo;
    public DateTime StartTime;
    public readonly int RowsProcessed;

    public CommandCompletionEventArgs(string commandText, ErrorInfo errorInfo, int rowsProcessed, DataSet dataSet)
    {
        CommandText = commandText;
        DataSet = dataSet;
        ErrorInfo = errorInfo;
        // StartTime is the local time at which these args are built, not a value passed in.
        StartTime = DateTime.Now;
        RowsProcessed = rowsProcessed;
    }

    /// <summary>
    /// Returns an empty string rather than null when there is no error.
    /// </summary>
    public string Message => ErrorInfo is not null ? ErrorInfo.Message : string.Empty;
}

public class TransferMonitorEventArgs : EventArgs
{
    public readonly ErrorInfo ErrorInfo;
    public IJobMonitoringInfo MonitoringInfo;

    /// <summary>
    /// Each constructor sets one payload and leaves the other null. The parameterless one leaves
    /// both null, for subclasses that set MonitoringInfo themselves.
    /// </summary>
    public TransferMonitorEventArgs() { }

    public TransferMonitorEventArgs(IJobMonitoringInfo monitoringInfo)
    {
        MonitoringInfo = monitoringInfo;
    }

    public TransferMonitorEventArgs(ErrorInfo errorInfo)
    {
        ErrorInfo = errorInfo;
    }
}

public class MonitorScrollUpdateEventArgs : TransferMonitorEventArgs
{
    public TraceItemList TraceItems { get; init; }
    /// <summary>
    /// Defaults to true.
    /// </summary>
    public bool AtBottom = true;
}

public class CommandEditorPositionEventArgs : EventArgs
{
    public Position Position;

    public CommandEditorPositionEventArgs(Position position)
    {
        Position = position;
    }
}

public class CommandEditorDbInfoEventArgs : EventArgs
{
    public readonly DatabaseInfo DbInfo;

    public CommandEditorDbInfoEventArgs(DatabaseInfo dbInfo)
    {
        DbInfo = dbInfo;
    }
}

public class CommandMonitoringEventArgs : EventArgs
{
    public DateTime StartTime;
    public int temp;

    public CommandMonitoringEventArgs(DateTime startTime)
    {
        StartTime = startTime;
    }
}

public class TransferVerificationEventArgs : EventArgs
{
    public VerificationMessageList Errors;

    public TransferVerificationEventArgs(VerificationMessageList errors)
    {
        Errors = errors;
    }
}

public class CommandMonitoringFilterEventArgs : TransferMonitorEventArgs
{
    public TraceItemFilter TraceFilter;

    public CommandMonitoringFilterEventArgs(IJobMonitoringInfo monitoringInfo, TraceItemFilter traceFilter)
    {
        // The base parameterless constructor runs first, so ErrorInfo stays null here.
        MonitoringInfo = monitoringInfo;
        TraceFilter = traceFilter;
    }
}

public class CommandProcessingEventArgs : TransferMonitorEventArgs
{
    public readonly int Count;

    public CommandProcessingEventArgs(int index)
    {
        // Count holds the index argument exactly as given.
        Count = index;
    }
}
