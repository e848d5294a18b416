/*
 * A bounded parallel pool for function calls. Each added function becomes a processor item whose
 * unhandled exceptions are forwarded to the pool. Each item's completion stores a result record in
 * a concurrent bag, and GetReturnValues hands out a snapshot of those records.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.Transfer.AiAgent
{
    internal class LlmParallelFunctionProcessorPool : AsyncProcessorPool<LlmFunctionCallProcessorItem>, ISupportsFunctionProcessing
    {
        private readonly ConcurrentBag<FunctionCallResult> _returnValues;

        public LlmParallelFunctionProcessorPool(int maxConcurrent) : base(maxConcurrent)
        {
            _returnValues = new ConcurrentBag<FunctionCallResult>();
        }

        public void AddProcessor(FunctionDefinition function, string nodeName, AiAgentSessionBase session)
        {
            var item = new LlmFunctionCallProcessorItem(function, nodeName, session);

            item.UnhandledException += (_, e) =>
            {
                RaiseUnhandledException(e);
            };

            // ConcurrentBag keeps no insertion order, so results can come back in any order; the
            // tool call id in each message ties it to its call.
            item.Completed += (_, _) =>
            {
                _returnValues.Add(new FunctionCallResult(item.GetToolCallChatMessage(),
                    item.GetToolCallResponseChatMessage(), function));
            };

            AddItem(item);
        }

        protected override void OnItemTerminate(LlmFunctionCallProcessorItem item)
        {
        }

        public IEnumerable<FunctionCallResult> GetReturnValues()
        {
            return _returnValues.ToArray();
        }

        /// <summary>
        /// Clears stored results too, so a reused pool does not return results from an earlier
        /// batch.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            
            _returnValues.Clear();
        }
    }

    public record FunctionCallResult(LlmInteraction Call, LlmInteraction Response, FunctionDefinition function);
}
