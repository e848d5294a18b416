using Selmerel.DataContracts.Server.Server_Interfaces;
using System.Text.Json;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a message for a file drop job that completed the job and has pending file drops to be processed.
    /// </summary>
    [Serializable]
    public sealed record FileDropJobQueueMessage : IQueueMessage, IHasHostname
    {
        /// <summary>
        /// Positional-style constructor; parameter names match the property names so JSON binding
        /// can map them by name.
        /// </summary>
        public FileDropJobQueueMessage(string TenantName, long ScheduleId, IReadOnlyList<Scheduler.PendingFileDrop> CompletedFileDrops)
        {
            this.ScheduleId = ScheduleId;
            this.CompletedFileDrops = CompletedFileDrops;
            this.TenantName = TenantName;
        }

        public long ScheduleId { get; init; }
        public IReadOnlyList<Scheduler.PendingFileDrop> CompletedFileDrops { get; init; }

        /// <summary>
        /// No args constructor for json deserialization
        /// </summary>
        public FileDropJobQueueMessage() : this(string.Empty, 0, [])
        {
        }

        /// <summary>
        /// Settable rather than init-only, so the tenant can be assigned after construction.
        /// </summary>
        public string TenantName { get; set; }
    }
}
