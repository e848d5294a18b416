/*
 * Every batch gets a parallel pool that allows as many concurrent calls as the machine has logical
 * processors.
 */
using System;

using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.AiAgent
{
    internal static class FunctionProcessorPoolFactory
    {
        public static ISupportsFunctionProcessing CreateFunctionProcessorPool(AiAgentSessionBase session) =>
                new LlmParallelFunctionProcessorPool(Environment.ProcessorCount);
    }
}
