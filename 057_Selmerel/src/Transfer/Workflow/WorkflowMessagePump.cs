/*
 * Queues workflow messages in a thread-safe first-in, first-out queue. Each helper builds a
 * message of one type and enqueues it, and a consumer drains the queue with Dequeue or TryDequeue.
 * Only TaskCompleted, StartTask and TerminateTask messages carry a work item; the rest carry just
 * their type, an error or a force flag. Reset drops every message still queued.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkflowMessagePump
    {
        /// <summary>
        /// A ConcurrentQueue lets handlers on worker threads enqueue while another thread dequeues,
        /// without a lock.
        /// </summary>
        private readonly ConcurrentQueue<WorkflowMessage> _messageQueue;

        public WorkflowMessagePump(WorkflowEngine engine)
        {
            TraceWriter = engine.TraceWriter;
            _messageQueue = new ConcurrentQueue<WorkflowMessage>();
        }

        private TraceWriter TraceWriter { get; }

        public void QueueMessage(WorkflowMessage message)
        {
            _messageQueue.Enqueue(message);
        }

        public WorkflowMessage Dequeue()
        {
            // Returns null when the queue is empty, so callers must check; TryDequeue makes the
            // empty case explicit.
            _messageQueue.TryDequeue(out var result);

            return result;
        }


        public bool TryDequeue(out WorkflowMessage message)
        {
            return _messageQueue.TryDequeue(out message);
        }

        /// <summary>
        /// A snapshot that other threads may change right after it is read.
        /// </summary>
        public int Count => _messageQueue.Count;

        public void TaskCompleted(WorkItem item, ErrorInfo errorInfo = null)
        {
            // Without an explicit error, the item's monitoring-info error is used; an item that
            // ended through UpdateMonitoringInfoAndTerminate therefore carries that error.
            var message = new WorkflowMessage
            {
                MessageType = WorkflowMessageType.TaskCompleted,
                WorkItem = item,
                ErrorInfo = errorInfo ?? item.TaskMonitoringInfo.ErrorInfo
            };

            QueueMessage(message);
        }

        public void UnhandledException(ErrorInfo errorInfo)
        {
            var message = new WorkflowMessage
            {
                MessageType = WorkflowMessageType.UnhandledException,
                ErrorInfo = errorInfo,
            };

            QueueMessage(message);
        }

        public void StartTask(WorkItem item)
        {
            var message = new WorkflowMessage
            {
                MessageType = WorkflowMessageType.StartTask,
                WorkItem = item,
            };

            QueueMessage(message);
        }
        public void Reset()
        {
            _messageQueue.Clear();
        }

        public void TerminateTask(WorkItem item)
        {
            var message = new WorkflowMessage
            {
                MessageType = WorkflowMessageType.TerminateTask,
                WorkItem = item,
            };

            QueueMessage(message);
        }

        public void OrchestratorCompleted()
        {
            _messageQueue.Enqueue(new WorkflowMessage { MessageType = WorkflowMessageType.OrchestratorCompleted });
        }

        public void UpdateMonitoringInfo(bool forceUpdate = false)
        {
            _messageQueue.Enqueue(new WorkflowMessage { MessageType = WorkflowMessageType.UpdateMonitoringInfo, ForceUpdate = forceUpdate});
        }

        public void UserAbortedWorkflow()
        {
            _messageQueue.Enqueue(new WorkflowMessage { MessageType = WorkflowMessageType.UserAborted });
        }

        public void Complete()
        {
            _messageQueue.Enqueue(new WorkflowMessage(){MessageType = WorkflowMessageType.Completed});
        }
        
    }
}
