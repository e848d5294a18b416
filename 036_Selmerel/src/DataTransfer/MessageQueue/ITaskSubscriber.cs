using Selmerel.Core;

namespace Selmerel.DataTransfer.MessageQueue
{
    /// <summary>
    /// Use this to subscribe for safely executing <see cref="DataflowTask"/> and <see cref="JobTask"/>.
    /// </summary>
    public interface ITaskSubscriber
    {
        /// <summary>
        /// Returns the Process Id of the subscribed event.
        /// </summary>
        long ProcessId { get; }

        /// <summary>
        /// This method is called after the subscribed event has finished executing.
        /// </summary>
        /// <param name="status">Represents the <see cref="Core.JobStatus"/> code of the <see cref="DataflowTask"/> or <see cref="JobTask"/>.</param>
        /// <param name="info">The monitoring information of the executed <see cref="DataflowTask"/> or <see cref="JobTask"/>.</param>
        void OnTaskExecuted(JobStatus status, IJobMonitoringInfo info);
    }
}
