/*
 * Buffers JobInfo records keyed by JobSubmissionId for batched persistence, with buffer capacity,
 * batch size and flush interval taken from the cluster runtime config. WriteJobInfo only buffers
 * and returns a completed task. In QA, debug or instrumentation mode it first checks the new
 * status against the buffered record and raises a warning event if the status moved backwards.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Events;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Server;

public class JobInfoBulkWriter : UniqueKeyBulkEntityWriter<JobInfo, Guid>, IJobInfoBulkWriter
{
    public JobInfoBulkWriter(IServerComponentHost host)
        : base(host,
            new JobInfoPersisterWithParams(host.DbInfo, false),
            host.ClusterSettings.ServerRuntimeAdvanceConfig.JobInfoBufferCapacity,
            host.ClusterSettings.ServerRuntimeAdvanceConfig.JobInfoBatchSize,
            host.ClusterSettings.ServerRuntimeAdvanceConfig.JobInfoFlushInterval)
    {
    }

    protected override Guid GetEntityKey(JobInfo entity)
    {
        return entity.JobSubmissionId;
    }

    public Task WriteJobInfo(JobInfo jobInfo)
    {
        // The check runs before WriteToBuffer so the lookup finds the earlier record for this id.
        VerifyStatusSequence(jobInfo);
        WriteToBuffer(jobInfo);
        return Task.CompletedTask;
    }

    private void VerifyStatusSequence(JobInfo jobInfo)
    {
        // Outside those modes the check is skipped, so ordinary writes avoid the lookup and enum
        // parsing.
        if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn) return;

        var existingJobInfo = GetBufferedEntity(jobInfo.JobSubmissionId);
        if (existingJobInfo == null) return;

        // Statuses are stored as description strings, so both are mapped back to JobStatus to
        // compare their enum values.
        var newStatus = (JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), jobInfo.Status);
        var existingStatus = (JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), existingJobInfo.Status);

        // An equal or higher status passes silently; a lower one only raises a warning, and
        // WriteJobInfo still buffers the record.
        if (newStatus >= existingStatus) return;


        var message = $"JobInfoBulkWriter: Out-of-sequence status update for JobId {jobInfo.JobSubmissionId}. Existing status: {existingStatus}, New status: {newStatus}";
        var serverEvent = new ServerEvent()
        {
            Verbosity = EventVerbosity.Debug,
            SourceObjectName = nameof(JobInfoBulkWriter),
            Severity = ServerEventSeverity.Warning,
            Message = message,
            EventSource = EventSource.Server,
            ServerName = JaldaLinContext.ServiceName,
            Component = nameof(JobInfoBulkWriter),
            TenantName = _host.Name
        };
        _host.RaiseServerEvent(serverEvent);
    }
}
