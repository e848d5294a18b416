/*
 * Base for processors that run asynchronously inside a flow, with a default scoped path:
 * CreateContext makes a context, ProcessScoped passes each task's mapped row into it, and Release
 * returns whatever the context yields for the transaction.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public abstract class AsyncProcessorBase : ProcessorBase, IAsyncProcessor
    {
        protected AsyncProcessorBase()
        {
        }

        protected AsyncProcessorBase(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to react when upstream input ends.
        /// </summary>
        public virtual void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            
        }

        /// <summary>
        /// Scoped processing: by default the context buffers the mapped rows and Release hands them
        /// back unchanged.
        /// </summary>
        public virtual IScopedProcessContext CreateContext()
        {
            return new ScopedProcessorContext();
        }

        public virtual void ProcessScoped(IRtDataflowTask task, IScopedProcessContext rtc)
        {
            rtc.Process(task.Mapped, 0, null);
        }

        public virtual IEnumerable<IDataObject> Release(IScopedProcessContext rtc, RtTransactionContext tc)
        {
            return rtc.Release(tc);
        }
    }
}
