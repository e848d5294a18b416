/*
 * Reports how many processes a server is now running as a ServerActivity event at Debug verbosity
 * by default; the count is fixed at construction because its setter is init-only.
 */
using System;
using Selmerel.Events.BaseEvents;

namespace Selmerel.Events.ServerEvents
{
    public class RunningProcessesUpdatedEvent : ServerEvent
    {
        public override EventType EventType => EventType.ServerActivity;

        public int UpdatedRunningProcesses { get; init; }

        public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Debug;

        [Obsolete("Only for reflection. Do not use.", true)]
        public RunningProcessesUpdatedEvent()
        {
        }

        public RunningProcessesUpdatedEvent(int updatedRunningProcesses, string serverName)
            : base(serverName)
        {
            UpdatedRunningProcesses = updatedRunningProcesses;
        }
    }
}
