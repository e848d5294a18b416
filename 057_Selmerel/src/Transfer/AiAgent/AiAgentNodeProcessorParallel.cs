/*
 * Lets agent-call processors run in a bounded asynchronous pool and collects their results. Each
 * item re-raises its processor's exception and completion events with itself as sender. The pool
 * reports those exceptions upward and, when an item completes, adds that item's ReturnValue to a
 * thread-safe bag. GetReturnValues then returns a snapshot of the bag.
 */
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent
{
    internal class AiAgentParallelProcessorItem : IAiParallelProcessorItem
    {
        private readonly AiAgentCallProcessor _processor;
        private readonly AiAgentSession _session;
        private readonly AiAgentNode _previousNode;
        private readonly object _additionalData;

        public event EventHandler<UnhandledErrorEventArgs> UnhandledException;
        public event EventHandler Completed;

        public AiAgentParallelProcessorItem(AiAgentCallProcessor processor, AiAgentSession session, AiAgentNode previousNode = null, object additionalData = null)
        {
            _processor = processor;
            _session = session;
            _previousNode = previousNode;
            _additionalData = additionalData;

            // Events are re-raised with the item as sender, so pool handlers see the item rather
            // than the inner processor.
            _processor.UnhandledException += (s, e) => UnhandledException?.Invoke(this, e);
            _processor.Completed += (s, e) => Completed?.Invoke(this, e);
        }

        public Task Process()
        {
            return _processor.Process(_session, _previousNode, _additionalData);
        }

        public void Terminate()
        {
            _processor.Terminate();
        }

        public RecordObject ReturnValue => _processor.ReturnValue;
    }

    internal class AiAgentProcessorPool : AsyncProcessorPool<AiAgentParallelProcessorItem>
    {
        readonly ConcurrentBag<RecordObject> _returnValues;

        public AiAgentProcessorPool(int maxConcurrent) : base(maxConcurrent)
        {
            _returnValues = new ConcurrentBag<RecordObject>();
        }

        public void AddProcessor(AiAgentCallProcessor processor, AiAgentSession session, AiAgentNode previousNode, object additionalData = null)
        {
            var item = new AiAgentParallelProcessorItem(processor, session, previousNode, additionalData);

            item.UnhandledException += (s, e) => RaiseUnhandledException(e);
            // A ConcurrentBag is used because items may complete on different threads. The return
            // value is captured at completion time, and the bag keeps no order.
            item.Completed += (s, e) => _returnValues.Add(item.ReturnValue);

            AddItem(item);
        }

        /// <summary>
        /// Terminating the pool terminates each item's underlying processor.
        /// </summary>
        protected override void OnItemTerminate(AiAgentParallelProcessorItem item)
        {
            item.Terminate();
        }

        public IEnumerable<RecordObject> GetReturnValues()
        {
            // Returns a snapshot copy; values added after this call are not included.
            return _returnValues.ToArray();
        }
    }
}
