/*
 * Keeps TransferMonitoringInfo items in a CollectionBase list, addressed by position or by job id.
 * AddOrReplace overwrites the entry whose Id matches or appends a new one. Add and AddOrReplace
 * take the same lock.
 */
using System.Collections;

namespace Selmerel.Core
{
    [Serializable]
    public class MonitoringInfoList : CollectionBase
    {
        readonly object _Locker = new object();

        public TransferMonitoringInfo this[int index]
        {
            get { return (TransferMonitoringInfo)List[index]; }
            set { List[index] = value; }
        }

        public void Add(TransferMonitoringInfo info)
        {
            lock (_Locker)
            {
                List.Add(info);
            }
        }

        /// <summary>
        /// The argument must be a TransferMonitoringInfo, or the cast throws. Add re-enters
        /// _Locker, which does not block because Monitor locks are reentrant.
        /// </summary>
        public void AddOrReplace(IJobMonitoringInfo info)
        {
            lock (_Locker)
            {
                var transferMonitoringInfo = (TransferMonitoringInfo)info;
                int index = IndexOf(transferMonitoringInfo.Id);
                if (index >= 0)
                {
                    this[index] = transferMonitoringInfo;
                    return;
                }
                Add(transferMonitoringInfo);
            }
        }


        public int IndexOf(long jobId)
        {
            // Searches from the end, so when ids repeat, the last matching entry is the one found
            // and replaced.
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].Id == jobId)
                {
                    return i;
                }
            }
            return -1;
        }

        public TransferMonitoringInfo[] ToArray()
        {
            TransferMonitoringInfo[] ar = new TransferMonitoringInfo[Count];
            for (int i = 0; i < Count; i++)
            {
                ar[i] = this[i];
            }
            return ar;
        }
    }
}
