/*
 * Collects the remote file wrapper connections opened during a job in a thread-safe
 * BlockingCollection and disconnects each one when the manager closes.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    public class SharedRemoteFileConnectionManager : ProcessorBase
    {

        public BlockingCollection<RemoteFileWrapperConnectionInfoEntry> Connections { get; } = new BlockingCollection<RemoteFileWrapperConnectionInfoEntry>();
        public SharedRemoteFileConnectionManager(JobMonitoringInfoBase monitoringInfo)
        {
            _MonitoringInfo = monitoringInfo;
            _TraceWriter = monitoringInfo == null ? TraceWriter.Null : monitoringInfo.TraceWriter;
        }
        private JobMonitoringInfoBase _MonitoringInfo;
        private TraceWriter _TraceWriter;

        protected override void OnClose()
        {

            // Enumerating the collection reads its items without removing them. A Disconnect that
            // throws ends the loop before base.OnClose runs.
            foreach (var con in Connections)
            {
                con.RemoteWrapperObject.Disconnect();
            }

            base.OnClose();
        }

    }

    public class RemoteFileWrapperConnectionInfoEntry
    {
        /// <summary>
        /// Pairs a wrapper with the key it is stored under.
        /// </summary>
        public RemoteFileWrapperConnectionInfoEntry(string key, IRemoteFileWrapper wrapper)
        {
            Key = key;
            RemoteWrapperObject = wrapper;
        }
        public IRemoteFileWrapper RemoteWrapperObject { get; }
        public string Key { get; }
    }

}
