/*
 * Carries one event through the workflow message queue: its type, the item concerned, an error and
 * a forced-update flag.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowMessage
    {
        public WorkflowMessageType MessageType { get; set; }

        internal WorkItem WorkItem { get; set; }

        public ErrorInfo ErrorInfo { get; set; }

        public bool ForceUpdate { get; set; }
    }
}
