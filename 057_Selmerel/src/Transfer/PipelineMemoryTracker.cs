/*
 * Records memory use and start time when a pipeline run begins and later raises a job management
 * event with the before and after figures. The tracker captures the job's id as a string at
 * construction and, when RaiseMemoryEvent is called, compares it with the job's current id,
 * skipping the event on a mismatch or outside a cloud deployment. Any exception while building or
 * raising the event is written to the trace writer instead of propagating.
 */
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Transfer.Server;
using System;

namespace Selmerel.Transfer
{
    public class PipelineMemoryTracker
    {
        private readonly long _memoryBefore;
        private readonly string _jobId;
        private readonly DateTime _startTime;
        private readonly IServerComponentHost _host;
        private readonly Job _job;
        private readonly ProcessorBase _owner;
        private readonly TraceWriter _traceWriter;

        public PipelineMemoryTracker(long memoryBefore, Job job, IServerComponentHost host, ProcessorBase owner, TraceWriter traceWriter)
        {
            _memoryBefore = memoryBefore;
            // The id is copied as a string so a later change to the job's id can be detected.
            _jobId = job.Id.ToString();
            // UTC is used for both Started and Ended, keeping the duration free of local clock
            // shifts.
            _startTime = DateTime.UtcNow;
            _host = host;
            _job = job;
            _owner = owner;
            _traceWriter = traceWriter;
        }

        public void RaiseMemoryEvent()
        {
            try
            {
                if (_jobId != _job.Id.ToString() || !JaldaLinContext.IsCloudDeployment)
                    return;

                // False means no forced collection, so the figure can include garbage not yet
                // collected.
                var memoryAfter = GC.GetTotalMemory(false);

                var memoryEvent = new JobManagementEvent(@_host?.Name, @_owner, @_job,
                    JobManagementAction.Execution)
                {
                    Started = _startTime,
                    MemoryBefore = _memoryBefore,
                    MemoryAfter = memoryAfter,
                    Ended = DateTime.UtcNow,
                    Description = "Closing pipeline actions"
                };
                JaldaLinContext.EventManager.RaiseEvent(memoryEvent);
            }
            catch (Exception ex)
            {
                // Tracking failures are only traced, so closing the pipeline is never interrupted
                // by this method.
                _traceWriter.Write(new TraceItem($"Error in memory tracking: {ex.Message}"));
            }
        }
    }
}
