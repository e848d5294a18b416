/*
 * Timer-driven wrapper that owns a ContinuousJobs collection for one scheduler. Reader rows from
 * the scheduler are passed to ContinuousJobs, and each Elapsed tick starts any due continuous
 * jobs.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class ContinuousScheduleManager<T> : SelmerelTimer
        where T:ScheduledJob
    {
        private readonly ContinuousJobs<T> ContinuousJobs;
        private readonly IServerComponentHost Host;

        public ContinuousScheduleManager(ServerComponentJobScheduler<T> scheduler, IServerComponentHost host) : base(5000)
        {
            Host = host;
            ContinuousJobs = new ContinuousJobs<T>(host, scheduler);
            Elapsed += ContinuousScheduleManager_Elapsed;
        }

        private void ContinuousScheduleManager_Elapsed(object sender, EventArgs e)
        {
            // Ticks do nothing while no continuous jobs are known, the host is not in the Running
            // state, or its pulse is suspended.
            if (ContinuousJobs.Count == 0 || Host.Status != ServerMonitoringStatus.Running || Host.IsPulseSuspended)
            {
                return;
            }
            
            ContinuousJobs.RunQueuedContinuousItems();
        }

        public void ManageContinuousProcess(JobStatusEventArgs e)
        {
        }

        public void ProcessContinuousScheduleItems(IDataReader reader, IDbConnection connection, IDbTransaction transaction)
        {
           ContinuousJobs.ProcessContinuousScheduleItems(reader);
        }
    }
}
