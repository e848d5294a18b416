/*
 * Request for monitoring a process, naming the session, process, preview queue and user, with a
 * trace filter and a flag for per-action detail.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class MonitoringRequestInfo
    {
        public string PreviewQueueName { get; set; }
        public UserInfo UserInfo { get; set; }
        public long SessionId { get; set; }
        public long ProcessId { get; set; }
        public TraceItemFilter TraceFilter { get; set; }
        public bool ReturnActionLevelInfo { get; set; }

        public MonitoringRequestInfo() { }
    }
}
