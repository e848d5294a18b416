/*
 * Base class that adapts data model operations to the background task framework. Cancellation is
 * read from the runtime context's monitoring status, termination calls the overridable Cancel
 * hook, and progress messages are written to the context's trace.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Base class for executing tasks in background tasks
    /// </summary>
    public abstract class DataModelBackgroundTask : BackgroundTaskImpBase, IDataModelOperation
    {
        protected DataModelBackgroundTask(IFlowRuntimeContext context, string name) : base(context, name)
        {
        }

        public virtual string Description => Name;

        /// <summary>
        /// True while the job is terminating or after it has terminated. Subclass loops poll it
        /// between items.
        /// </summary>
        public bool CancelRequested =>
            Context.MonitoringInfo.Status == JobStatus.Terminating || Context.MonitoringInfo.Status.HasTerminated();

        public event EventHandler<ProgressEventArgs> Progress;

        protected override void OnTerminate()
        {
            base.OnTerminate();
            // Base termination runs first, then the subclass's Cancel hook.
            Cancel();
        }

        public virtual void Cancel()
        {
        }

        public virtual void RaiseProgressEvent(string message, params object[] args)
        {
            // The message is a composite format string filled from args. Nothing is traced when
            // Context is null.
            Context?.AddTrace(string.Format(message, args));
        }

        protected void RaiseProgressEvent(string message, bool completed = false,
            TraceSeverity severity = TraceSeverity.Info)
        {
            // Writes the message unformatted with the given severity.
            Context?.AddTrace(message, severity);
        }
    }
}
