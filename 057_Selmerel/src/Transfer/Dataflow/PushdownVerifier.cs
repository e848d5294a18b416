using System.Collections.Generic;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Verifies a dataflow for pushdown optimization and holds the pushdown processors of its
    /// detached actions, which the pushdown runs as SQL expressions where they are called.
    /// </summary>
    public class PushdownVerifier : DataflowVerifier
    {
        public PushdownVerifier(FlowDocumentContext context, Job job = null, CancellationTokenSource cancellationTokenSource = null)
            : base(context, job, cancellationTokenSource)
        {
        }

        /// <summary>
        /// Stage the sources in tables when they cannot be pushed down themselves.
        /// </summary>
        public bool UseStagingTable { get; set; }

        /// <summary>
        /// The pushdown processors of the detached actions, by action name.
        /// </summary>
        internal Dictionary<string, PushdownActionProcessorBase> DetachedProcessors { get; } = new();

        /// <summary>
        /// Builds a detached pushdown processor for each item; an item whose processor cannot push
        /// a detached call down gets its processor's messages as verification errors.
        /// </summary>
        internal void CreateDetachedProcessors(DataflowChainItemBase[] items)
        {
            foreach (var item in items)
            {
                var processor = PushdownProcFactory.Create(item, null, true);

                if (processor is IDetachedPushdownProcessor detached && detached.CanPushdownDetached)
                {
                    DetachedProcessors[item.Name] = processor;
                    continue;
                }

                foreach (var message in processor.Messages)
                    AddMessage(item.Name, message);
            }
        }
    }
}
