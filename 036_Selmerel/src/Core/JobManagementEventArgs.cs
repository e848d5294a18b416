/*
 * Serializable event data for a job management action: the job, its id, parent and session ids,
 * and the user.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class JobManagementEventArgs : EventArgs
    {
        public JobManagementAction Action;
        public IScheduledJob Job;
        public long JobId;
        public long ParentId;
        public long SessionId;
        public UserInfo UserInfo;
    }
}
