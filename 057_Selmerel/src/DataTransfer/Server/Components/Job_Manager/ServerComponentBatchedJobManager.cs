/*
 * Job manager that takes jobs from the queue in batches. Top-level polling keeps dequeuing batches
 * until the process limit is reached or the queue returns nothing. Child polling dequeues one
 * batch per call. Before each job is started asynchronously, the pending count is incremented.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.Server.Components.Job_Manager;

internal class ServerComponentBatchedJobManager : ServerComponentJobManager
{
    /// <summary>
    /// A fixed upper bound on batch size; the effective size is the smallest of this value, the
    /// free process slots and the configured dequeue batch size.
    /// </summary>
    private const int MaxBatchSize = 50;

    protected ServerComponentBatchedJobManager(IServerComponentHost host)
        : base(host)
    {
    }

    protected override void PollJobs()
    {
        while (!IsMaxProcessCountReached)
        {
            var nextJobs = GetNextJobsToProcess();
            if (nextJobs.Count == 0)
            {
                break;
            }

            foreach (var nextJob in nextJobs)
            {
                IncrementPendingCount();
                StartProcessAsync(nextJob);
            }
        }
    }

    protected override void StartChildrenOfRunningProcesses()
    {
        var childJobs = GetNextChildJobsToProcess();
        if (childJobs.Count == 0)
        {
            return;
        }

        foreach (var childJob in childJobs)
        {
            IncrementPendingCount();
            StartProcessAsync(childJob);
        }
    }

    private IReadOnlyList<JobQueueItem> GetNextChildJobsToProcess()
    {
        // Free slots have a floor of 1, so a child job can still be taken when every slot is busy;
        // with 4 maximum, 4 running and a config of 10, the count is min(1, 50, 10) = 1.
        var count = new[]
        {
            Math.Max(1, Host.MaxRunningProcesses - RunningCount),
            MaxBatchSize,
            Host.ClusterSettings.ServerRuntimeAdvanceConfig.JobDequeueBatchSize
        }.Min();
        return count > 0 ? JobQueue.DequeueChildBatch(count) : Array.Empty<JobQueueItem>();
    }

    private IReadOnlyList<JobQueueItem> GetNextJobsToProcess()
    {
        // Unlike the child batch, free slots have no floor here; with 10 maximum, 7 running and a
        // config of 20, the count is min(3, 50, 20) = 3, and zero or less dequeues nothing.
        var count = new[]
        {
            Host.MaxRunningProcesses - RunningCount,
            MaxBatchSize,
            Host.ClusterSettings.ServerRuntimeAdvanceConfig.JobDequeueBatchSize
        }.Min();
        return count > 0 ? JobQueue.DequeueBatch(count) : Array.Empty<JobQueueItem>();
    }
}
