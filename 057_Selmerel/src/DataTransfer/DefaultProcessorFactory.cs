/*
 * Picks an IAiProcessor implementation from the item's AiProvider string. "Anthropic" and
 * "SageMaker" get their own processors, built from the shared connection name, connect info,
 * runtime context and SDK options. Any other value, including null, falls through to the OpenAI
 * processor.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.DataTransfer.AIFeatures.Features;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer
{
    public class DefaultProcessorFactory 
    {
        public static IAiProcessor Create(string sharedConnectionName, DataflowItemDataLlmGeneration itemData, IFlowRuntimeContext context)
        {
            return itemData.AiProvider switch
            {
                "Anthropic" => new AnthropicProcessor(sharedConnectionName, itemData.connectInfo,
                    context, itemData.AiSdkOptions),
                "SageMaker" => new SageMakerProcessor(sharedConnectionName, itemData.connectInfo,
                    context, itemData.AiSdkOptions),
                _ => CreateOpenAiProcessor(sharedConnectionName, itemData, context)
            };
        }

        private static IAiProcessor CreateOpenAiProcessor(string sharedConnectionName,
            DataflowItemDataLlmGeneration itemData, IFlowRuntimeContext context)
        {
            // With a non-empty shared connection name the OpenAI processor receives the item's
            // settings and its provider string. Otherwise it is built with nulls and the fixed
            // provider "OpenAi", ignoring itemData and context.
            if (!string.IsNullOrEmpty(sharedConnectionName))
            {
                return new OpenAiProcessor(sharedConnectionName, itemData.connectInfo, context, null, null,
                    itemData.AiSdkOptions, itemData.AiProvider);
            }

            return new OpenAiProcessor(null, null, null, "OpenAi");
        }
    }
}
