/*
 * Runs a background task that deletes old job history records, using settings deserialized from
 * the item's XML task info. StartTask suspends the host's pulse and hands the database info and
 * batch settings to JobInfoPurge. It then deletes jobs older than DaysToKeep and reports the
 * count. RaiseEvent sends each message both to the server event manager and to the workflow trace.
 * It is also passed to JobInfoPurge so that messages from the purge take the same route.
 */
#nullable enable
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow;

internal class JobHistoryPurgeProcessor : BackgroundTaskImpBase
{
    readonly WorkflowItemDataRunBackgroundTask _itemData;
    readonly PurgeHistoryContext _purgeContext;

    public JobHistoryPurgeProcessor(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask itemData)
        : base(context, itemData.TaskName)
    {
        _itemData = itemData;
        _purgeContext = XmlConverter.XmlToClassObject<PurgeHistoryContext>(itemData.TaskInfo);
    }

    public override void StartTask()
    {
        try
        {
            var dbInfo = Context.Host.DbInfo;

            // Paired with ResumePulse in finally, so the pulse restarts even when the purge
            // throws.
            Context.Host.SuspendPulse();

            var jobInfoPurge = new JobInfoPurge(
                dbInfo,
                _purgeContext.BatchSize,
                _purgeContext.PurgeCommandTimeoutInSeconds,
                RaiseEvent); // Pass the RaiseEvent method to handle events

            var deletedCount = jobInfoPurge.DeleteJobsOlderThanDays(_purgeContext.DaysToKeep);

            RaiseEvent(
                ServerEventSeverity.Info,
                $"Purged {deletedCount} job history records older than {_purgeContext.DaysToKeep} days.");
        }
        catch (Exception ex)
        {
            // The failure is logged as a server event and trace first, then passed on through
            // RaiseUnhandledException.
            RaiseEvent(ServerEventSeverity.Error, "Error purging job history: " + ex.Message);
            RaiseUnhandledException(ex);
        }
        finally
        {
            Context.Host.ResumePulse();
        }
    }

    void RaiseEvent(ServerEventSeverity severity, string message)
    {
        var serverEvent = new ServerEvent
        {
            Component = GetType().Name,
            Severity = severity,
            Message = message,
        };
        // Only Error severity gets Error verbosity; Warning and Info both use Information.
        serverEvent.Verbosity = severity == ServerEventSeverity.Error
            ? EventVerbosity.Error
            : EventVerbosity.Information;

        JaldaLinContext.EventManager.RaiseEvent(serverEvent);

        // Any severity not listed here falls back to Info in the trace.
        var traceSeverity = severity switch
        {
            ServerEventSeverity.Error   => TraceSeverity.Error,
            ServerEventSeverity.Warning => TraceSeverity.Warning,
            ServerEventSeverity.Info   => TraceSeverity.Info,
            _                           => TraceSeverity.Info,
        };

        Context.AddTrace(message, traceSeverity);
    }
}
