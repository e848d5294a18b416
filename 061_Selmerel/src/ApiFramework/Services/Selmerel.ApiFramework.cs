using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Implements the <see cref="IJobService" />.
    /// </summary>
    public class JobService : IJobService
    {
        /// <summary>
        /// Start the preview data for the TransferJob.
        /// </summary>
        /// <param name="job">The <see cref="Selmerel.Transfer.Server.Job" /> for the job to be previewed.</param>
        /// <param name="host">The <see cref="IServerComponentHost" />.</param>
        /// <returns>The process id for the job.</returns>
        public Response<long> StartPreviewJob(Selmerel.Transfer.Server.Job job,
            Selmerel.Core.IServerComponentHost host)
        {
            // The host must be a TransferServer; any other IServerComponentHost makes this cast
            // throw InvalidCastException. The job is started as UserInfo.CurrentUser, not as a
            // caller-supplied user.
            return ((TransferServer)host).StartPreviewJob(job, UserInfo.CurrentUser);
        }

        /// <summary>
        /// Gets the preview data for the specified sendRequest.
        /// </summary>
        /// <param name="requestInfo">The <see cref="PreviewDataRequest" /> for the data preview.</param>
        /// <param name="host">The <see cref="IServerComponentHost" />.</param>
        /// <returns>The <see cref="PreviewResponse" /> object.</returns>
        public Response<PreviewResponse> GetPreviewData(PreviewDataRequest requestInfo,
            Selmerel.Core.IServerComponentHost host)
        {
            // The same cast rule applies: the host has to be a TransferServer or the call throws
            // before any preview data is read.
            return ((TransferServer)host).GetPreviewData(requestInfo);
        }

        /// <summary>
        /// Gets the preview job monitoring information.
        /// </summary>
        /// <param name="requestInfo">The <see cref="MonitoringRequestInfo" />.</param>
        /// <param name="host">The <see cref="IServerComponentHost" />.</param>
        /// <returns>The <see cref="JobMonitoringInfoBase" />.</returns>
        public Response<JobMonitoringInfoBase> GetPreviewJobMonitoringInfo(
            MonitoringRequestInfo requestInfo, Selmerel.Core.IServerComponentHost host)
        {
            // Monitoring info comes straight from the TransferServer; this service adds no
            // filtering or caching of its own.
            return ((TransferServer)host).GetPreviewJobMonitoringInfo(requestInfo);
        }

        /// <summary>
        /// Terminates the requested preview process.
        /// </summary>
        /// <param name="processId">The process id of the preview process to terminate.</param>
        /// <param name="userInfo">The <see cref="UserInfo"/></param>
        /// <returns>The event id of the stop process request.</returns>
        public Response<long> TerminatePreviewProcess(long processId, UserInfo userInfo,
            Selmerel.Core.IServerComponentHost host)
        {
            // Unlike StartPreviewJob, the stop request is made as the userInfo passed in, so the
            // caller decides whose request it is.
            return ((TransferServer)host).TerminatePreviewProcess(processId, userInfo);
        }

        /// <summary>
        /// Disposes the event for the preview process if it's not needed.
        /// </summary>
        /// <param name="processId">The process id whose monitoring events to dispose.</param>
        /// <returns>The process id.</returns>
        public Response<long> DisposePreviewProcess(long processId, Selmerel.Core.IServerComponentHost host)
        {
            // Call this only after the process's monitoring events are no longer needed, because
            // it gives up those events.
            return ((TransferServer)host).DisposePreviewProcess(processId);
        }
    }
}
