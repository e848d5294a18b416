using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Server;

public abstract class JobInfoWriterBase : DisposableBase
{
    protected readonly ProcessBase _process;

    protected JobInfoWriterBase(ProcessBase process)
    {
        _process = process;
        // Subscribes on construction. Dispose removes the handler, so a writer that is never
        // disposed stays reachable from the process.
        process.StatusChanged += process_StatusChanged;
    }

    public abstract void SaveJobInfo(bool saveMonitoringInfo = false, int tryCount = 1);

    private void process_StatusChanged(object sender, EventArgs e)
    {
        // Status changes save without monitoring info and allow up to five attempts when no row is
        // updated.
        SaveJobInfo(false, 5);
    }

    protected void LogJobInfoSaveFailure(long jobId, Exception ex)
    {
        string errorMessage = string.Format(Localizable.Messages.UpdateOfJobInfoFailedForJobP0_P1.Text, jobId, ex.Message);
        var errorInfo = new ErrorInfo(ex)
        {
            Message = errorMessage
        };

        _process.Host.EventLogWriter.Write(errorInfo);
    }

    protected override void Dispose(bool disposing)
    {
        // The handler is detached only for managed disposal. A finalizer path leaves the
        // subscription in place.
        base.Dispose(disposing);

        if (disposing)
        {
            _process.StatusChanged -= process_StatusChanged;
        }
    }
}

[Serializable]
public class JobInfoWriter : JobInfoWriterBase
{
    private readonly JobInfoPersisterWithParams _persister;
        
    public JobInfoWriter(ProcessBase process) : base(process)
    {
        _persister = new JobInfoPersisterWithParams(process.Host.DbInfo, true);
    }

    /// <summary>
    /// Saves job info to database
    /// </summary>
    /// <param name="saveMonitoringInfo">Determines if monitoring information should be saved.</param>
    /// <param name="tryCount">How many attempts should be made when no row was updated.</param>
    public override void SaveJobInfo(bool saveMonitoringInfo = false, int tryCount = 1)
    {
        var jobInfo = new JobInfoBuilder().BuildJobInfo(_process, saveMonitoringInfo);

        try
        {
            // A result of 0 means no row matched the update yet. The loop waits 50 ms and tries
            // again, up to tryCount times, each time on a fresh connection.
            for (int i = 0; i < tryCount; i++)
            {
                //Pull the update query from the persister and execute it
                using var connection = _process.Host.CreateAndOpenConnection(HostConnectionUsage.SaveJobInfo);
                // A result of 0 comes back instead of an error, so the loop can try again.
                var result = _persister.UpdateWithParameters(jobInfo, connection, suppressError: true);

                // If all attempts return 0, the method ends without an error or a log entry. Only
                // exceptions are reported.
                if (result is 0)
                {
                    Task.Delay(50).Wait();
                }
                else
                {
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed, so a save failure never reaches the
            // status-change event or the caller.
            LogJobInfoSaveFailure(jobInfo.Id, ex);
        }
    }
}

public class JobInfoWriterForBulkWrite : JobInfoWriterBase
{
    public JobInfoWriterForBulkWrite(ProcessBase process) : base(process)
    {
    }

    public override void SaveJobInfo(bool saveMonitoringInfo = false, int tryCount = 1)
    {
        var jobInfo = new JobInfoBuilder().BuildJobInfo(_process, saveMonitoringInfo);
        // Hands the record to the host's bulk writer. tryCount is ignored, and any exception
        // reaches the caller unlogged.
        _process.Host.JobInfoBulkWriter.WriteJobInfo(jobInfo);
    }
}

public class JobInfoWriterPreview : JobInfoWriterBase
{
    private readonly PreviewJobInfoPersister _persister;

    public JobInfoWriterPreview(ProcessBase process) : base(process)
    {
        // Created with createUpdateCommand false, unlike JobInfoWriter, which passes true.
        _persister = new PreviewJobInfoPersister(process.Host.DbInfo, false);
    }

    /// <summary>
    /// Saves job info to database
    /// </summary>
    /// <param name="saveMonitoringInfo">Determines if monitoring information should be saved.</param>
    /// <param name="tryCount">How many attempts should be made when no row was updated.</param>
    public override void SaveJobInfo(bool saveMonitoringInfo = false, int tryCount = 1)
    {
        var jobInfo = new JobInfoBuilderPreview().BuildJobInfo(_process, saveMonitoringInfo);

        try
        {
            for (int i = 0; i < tryCount; i++)
            {
                //Pull the update query from the persister and execute it
                using var connection = _process.Host.CreateAndOpenConnection(HostConnectionUsage.SaveJobInfo);
                var result = _persister.UpdateWithParameters(jobInfo, connection, suppressError: true);

                if (result is 0)
                {
                    Task.Delay(50).Wait();
                }
                else
                {
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            LogJobInfoSaveFailure(jobInfo.Id, ex);
        }
    }
}

/// <summary>
/// Tracks performance of partition purge operations for diagnostics and optimization.
/// </summary>
public class PartitionPurgePerformanceTracker
{
    private readonly DateTime _startTime;
    private readonly List<PerformanceEvent> _events = new();

    public PartitionPurgePerformanceTracker()
    {
        _startTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Records a performance event with a description.
    /// </summary>
    public void RecordEvent(string description)
    {
        // The clock is read twice, so Timestamp can be slightly later than _startTime plus
        // ElapsedMs.
        var elapsed = DateTime.UtcNow - _startTime;
        _events.Add(new PerformanceEvent
        {
            Timestamp = DateTime.UtcNow,
            ElapsedMs = elapsed.TotalMilliseconds,
            Description = description
        });
    }

    /// <summary>
    /// Records a performance event with a description and elapsed time since last event.
    /// </summary>
    public void RecordEvent(string description, double elapsedMsSinceLastEvent)
    {
        var elapsed = DateTime.UtcNow - _startTime;
        _events.Add(new PerformanceEvent
        {
            Timestamp = DateTime.UtcNow,
            ElapsedMs = elapsed.TotalMilliseconds,
            ElapsedSinceLastMs = elapsedMsSinceLastEvent,
            Description = description
        });
    }

    /// <summary>
    /// Gets all recorded events.
    /// </summary>
    public IReadOnlyList<PerformanceEvent> Events => _events;

    /// <summary>
    /// Gets the total elapsed time in milliseconds.
    /// </summary>
    public double TotalElapsedMs => _events.Count > 0 ? _events[_events.Count - 1].ElapsedMs : 0;

    /// <summary>
    /// Formats the performance report as a string.
    /// </summary>
    public string GetReport()
    {
        if (_events.Count == 0)
        {
            return "No performance events recorded.";
        }

        var report = new System.Text.StringBuilder();
        report.AppendLine("=== Partition Purge Performance Report ===");
        report.AppendLine($"Total elapsed time: {TotalElapsedMs:F2}ms");
        report.AppendLine();
        report.AppendLine("Event Timeline:");
        report.AppendLine("  Time (ms)  |  Delta (ms)  |  Description");
        report.AppendLine("  -----------|---------------|----------------------------------------");

        double? lastElapsed = null;
        foreach (var evt in _events)
        {
            // The first row shows "-" because it has no previous event; later rows show the gap to
            // the row above, for example 120.50 minus 100.00 gives 20.50.
            var delta = lastElapsed.HasValue ? $"{evt.ElapsedMs - lastElapsed.Value:F2}" : "-";
            report.AppendLine($"  {evt.ElapsedMs,10:F2}  |  {delta,11}  |  {evt.Description}");
            lastElapsed = evt.ElapsedMs;
        }

        // Summary
        if (_events.Count > 1)
        {
            report.AppendLine();
            report.AppendLine("Summary:");
            // Each entry is the gap between an event and the one before it, paired with the index
            // of the later event whose description names it.
            var shortEvents = new List<(double Elapsed, int Index)>();

            for (int i = 1; i < _events.Count; i++)
            {
                var delta = _events[i].ElapsedMs - _events[i - 1].ElapsedMs;
                shortEvents.Add((delta, i));
            }

            if (shortEvents.Count > 0)
            {
                report.AppendLine($"  Average event duration: {shortEvents.Average(d => d.Elapsed):F2}ms");
                // For equal gaps, OrderBy and OrderByDescending are stable, so the earliest event
                // with that gap is reported.
                var longest = shortEvents.OrderByDescending(d => d.Elapsed).First();
                var shortest = shortEvents.OrderBy(d => d.Elapsed).First();
                report.AppendLine($"  Longest event: {longest.Elapsed:F2}ms ({_events[longest.Index].Description})");
                report.AppendLine($"  Shortest event: {shortest.Elapsed:F2}ms ({_events[shortest.Index].Description})");
            }
        }

        return report.ToString();
    }

    /// <summary>
    /// Gets a summary of performance metrics.
    /// </summary>
    public string GetSummary()
    {
        if (_events.Count == 0)
        {
            return "No performance events recorded.";
        }

        var summary = new System.Text.StringBuilder();
        summary.AppendLine($"Total purge time: {TotalElapsedMs:F2}ms");

        // With a single event, only the total is printed.
        if (_events.Count > 1)
        {
            summary.AppendLine("Key milestones:");
            foreach (var evt in _events)
            {
                summary.AppendLine($"  [{evt.ElapsedMs:F2}ms] {evt.Description}");
            }
        }

        return summary.ToString();
    }
}

/// <summary>
/// Represents a performance event during partition purge operations.
/// </summary>
public class PerformanceEvent
{
    public DateTime Timestamp { get; set; }
    public double ElapsedMs { get; set; }
    public double? ElapsedSinceLastMs { get; set; }
    public string Description { get; set; } = string.Empty;
}
