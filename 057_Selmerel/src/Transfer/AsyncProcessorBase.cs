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
        /// No-op by default; override to flush buffered work when the preceding actions finish.
        /// </summary>
        public virtual void EndOfInput(Dataflow.FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            
        }
    }
}
