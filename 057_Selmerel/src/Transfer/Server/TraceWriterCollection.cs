/*
 * Trace writer that keeps items in memory. Each Write stamps a sequential id, the server name, the
 * job id and the local time, then appends the item to the shared list under a lock.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class TraceWriterCollection : TraceWriter
    {
        /// <summary>
        /// A null job is accepted: path null, level Dataflow, JobId 0, no host.
        /// </summary>
        public TraceWriterCollection(Job job, TraceItemList items) : base(job?.FilePathResolved.UncPath, job?.TraceLevel ?? FileTraceLevel.Dataflow)
        {
            this.Items = items;
            this.JobId = job?.Id ?? 0;
            this.Job = job;
            this.Host = job?.Host;
        }

        readonly TraceItemList Items;
        readonly Job Job;
        readonly long JobId;

        readonly object _Locker = new();
        long LastId;

        public override void Write(TraceItem item)
        {
            // Interlocked gives unique increasing ids starting at 1 even with concurrent writers;
            // the list itself is guarded separately by the lock.
            item.Id = Interlocked.Increment(ref this.LastId);
            item.ServerName = this.Job?.Host?.Name ?? Environment.MachineName;
            item.JobId = this.JobId;
            item.CreateDtTm = DateTime.Now;

            lock (this._Locker)
            {
                this.Items.Add(item);
            }
        }
    }
}
