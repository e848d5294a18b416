/*
 * Internal contract exposing a process id and a read-only job status, which is changed through
 * SetJobStatus.
 */
namespace Selmerel.Transfer.Workflow
{
    internal interface IJobRunner
    {
        long ProcessId { get; }
        Selmerel.Core.JobStatus Status { get; }
        void SetJobStatus(Selmerel.Core.JobStatus status);
    }
}
